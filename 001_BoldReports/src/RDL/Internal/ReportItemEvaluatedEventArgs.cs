namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;

    /// <summary>
    /// ReportItemEvaluatedEventArgs
    /// </summary>
    [JsonObject]
    internal class ReportItemEvaluatedEventArgs
    {
        #region Public Properties

        /// <summary>
        /// Exception Properties
        /// </summary>
        [JsonProperty]
        public System.Exception Exception { get; set; }

        #endregion
    }
}
