namespace BoldReports.Web
{
    /// <summary>
    /// Holds the settings the host application gives the viewer and designer once, at start.
    /// </summary>
    public static class ReportConfig
    {
        /// <summary>
        /// Gets or sets the application wide report settings.
        /// </summary>
        public static ReportSettings DefaultSettings { get; set; }
    }
}
