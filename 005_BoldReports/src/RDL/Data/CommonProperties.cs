/*
 * Holds the logger, report writer and report viewer that report data code shares, and Dispose
 * drops all three references.
 */
using BoldReports.UI.Xaml;
using BoldReports.Windows;
using BoldReports.Writer;
using Newtonsoft.Json;

namespace BoldReports.RDL.Data
{
    [JsonObject]
    class CommonProperties
    {
        #region IReportLogger
        [JsonIgnore]
        internal IReportLogger Logger { get; set; }
        #endregion IReportLogger
        #region ReportWriter
        /// <summary>
        /// Json.NET skips internal properties unless they are marked, so this attribute puts the
        /// writer into serialized output while the logger stays out.
        /// </summary>
        [JsonProperty]
        internal ReportWriter ReportWriter { get; set; }
        #endregion ReportWriter
        /// <summary>
        /// Only sets each reference to null; it does not dispose the objects themselves.
        /// </summary>
        internal void Dispose()
        {
            if (Logger != null)
            {
                Logger = null;
            }
            if (ReportWriter != null)
            {
                ReportWriter = null;
            }
            if (ReportViewer != null)
            {
                ReportViewer = null;
            }
        }
        public ReportViewer ReportViewer { get; set; }
    }
}
