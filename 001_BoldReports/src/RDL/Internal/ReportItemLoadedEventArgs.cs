using System;

namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;

    /// <summary>
    /// ReportItemLoadedEventArgs
    /// </summary>
    [JsonObject]
    internal class ReportItemLoadedEventArgs
    {
        #region Public Properties

        /// <summary>
        /// Exception Properties
        /// </summary>
        [JsonProperty]
        public Exception Exception { get; set; }

        #endregion
    }
}
