/*
 * Describes one filter (expression, field value, select flag, operator) for Json.NET serialization
 * and can copy itself via Clone.
 */
using Newtonsoft.Json;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.Data
{
    [JsonObject]
    internal class ExpFilter : IReportClone
    {

        [JsonProperty]
        public string FilterExp { get; set; }

        [JsonProperty]
        public string FieldValue { get; set; }

        [JsonProperty]
        public bool IsSelectType { get; set; }

        [JsonProperty]
        public FilterOperators OperatorType { get; set; }

        /// <summary>
        /// Builds a new ExpFilter with all four properties copied, so editing the copy leaves this
        /// filter unchanged.
        /// </summary>
        public object Clone()
        {
            return new ExpFilter() { FilterExp = this.FilterExp, FieldValue = this.FieldValue, IsSelectType = IsSelectType, OperatorType = this.OperatorType };
        }
    }
}
