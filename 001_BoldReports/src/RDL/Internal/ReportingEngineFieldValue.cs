using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Engine field values
    /// </summary>
    [JsonObject]
    internal class ReportingEngineFieldValue : IReportClone, IReportDispose
    {
        #region Public Members
        /// <summary>
        /// Field
        /// </summary>
        [JsonProperty]
        public DataField Field { get; set; }

        /// <summary>
        /// summary
        /// </summary>
        [JsonProperty]
        public SummaryBase Summary { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Clone the Reporting Engine field values.
        /// </summary>
        public object Clone()
        {
            var clonedObj = new ReportingEngineFieldValue();
            clonedObj.Field = this.Field;
            clonedObj.Summary = this.Summary;
            return clonedObj;
        }

        /// <summary>
        /// Method to Dispose
        /// </summary>
        public void Dispose()
        {
            if (this.Field != null)
            {
                this.Field.Dispose();
                this.Field = null;
            }
            this.Summary = null;
        }
        #endregion
    }
}
