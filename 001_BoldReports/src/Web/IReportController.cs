namespace BoldReports.Web
{
    using BoldReports.Web.ReportViewer;

    /// <summary>
    /// The interface a Report Viewer end-point controller implements to take part in loading a report.
    /// </summary>
    public interface IReportController
    {
        /// <summary>
        /// Called before the report is loaded, to set the report, its data and the server options.
        /// </summary>
        /// <param name="reportOption">The report viewer options of the request.</param>
        void OnInitReportOptions(ReportViewerOptions reportOption);

        /// <summary>
        /// Called after the report is loaded, to set parameters and data sources.
        /// </summary>
        /// <param name="reportOption">The report viewer options of the request.</param>
        void OnReportLoaded(ReportViewerOptions reportOption);
    }
}
