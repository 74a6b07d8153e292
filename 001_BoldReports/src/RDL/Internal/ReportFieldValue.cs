/*
 * Pairs a dataset field with its computed value, in the form the aggregation engine returns;
 * Dispose drops both references.
 */
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;

    /// <summary>
    /// Report field value
    /// </summary>
    [JsonObject]
    internal class ReportFieldValue : IReportDispose
    {

        [JsonProperty]
        internal DataField Field { get; set; }

        #region Public Methods

        /// <summary>
        /// Holds the summary result or evaluated expression for Field, and may be null.
        /// </summary>
        [JsonProperty]
        public object Value { get; set; }

        /// <inheritdoc/>
        public void Dispose()
        {
            this.Value = null;
            this.Field = null;
        }
        #endregion
    }
}
