namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;

    /// <summary>
    /// ReportItemsEvaluatedEventArgs
    /// </summary>
    [JsonObject]
    internal class ReportItemsEvaluatedEventArgs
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
