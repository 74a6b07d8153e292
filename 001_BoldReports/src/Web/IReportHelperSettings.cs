namespace BoldReports.Web
{
    /// <summary>
    /// The interface a controller implements to give the viewer and designer helpers their settings for each request.
    /// </summary>
    public interface IReportHelperSettings
    {
        /// <summary>
        /// Fills the settings used for the current request.
        /// </summary>
        /// <param name="helperSettings">The settings to fill.</param>
        void InitializeSettings(ReportHelperSettings helperSettings);
    }
}
