namespace BoldReports.Web
{
    using System.Collections.Generic;
    using BoldReports.RDL.Data;
    using BoldReports.ServerProcessor;

    /// <summary>
    /// The settings a controller gives the viewer and designer helpers through <see cref="IReportHelperSettings"/>.
    /// </summary>
    public class ReportHelperSettings
    {
        /// <summary>
        /// Gets or sets the report server used to open, list and save server reports.
        /// </summary>
        public ReportingServer ReportingServer { get; set; }

        /// <summary>
        /// Gets or sets the SSRS report server.
        /// </summary>
        internal Syncfusion.Reports.EJ.Server.ReportServer ReportServer { get; set; }

        /// <summary>
        /// Gets or sets the URL of the report service the viewer forwards its requests to.
        /// </summary>
        public string ReportServiceURL { get; set; }

        /// <summary>
        /// Gets or sets the URL of the report server.
        /// </summary>
        public string ReportServerURL { get; set; }

        /// <summary>
        /// Gets or sets the authorization token sent to the report service.
        /// </summary>
        public string ServiceAuthorizationToken { get; set; }

        /// <summary>
        /// Gets or sets the designer token.
        /// </summary>
        public string DesignerToken { get; set; }

        /// <summary>
        /// Gets or sets the application specific data handed to the data extensions.
        /// </summary>
        public object ApplicationData { get; set; }

        /// <summary>
        /// Gets or sets the firewall settings of the data extensions, by extension name.
        /// </summary>
        public Dictionary<string, FirewallSettings> FirewallSettings { get; set; }

        /// <summary>
        /// Gets or sets the font settings used to render the reports.
        /// </summary>
        public FontSettings Fontsettings { get; set; }

        /// <summary>
        /// Gets or sets where the viewer keeps its processed reports.
        /// </summary>
        public StorageSettings StorageSettings { get; set; }
    }
}
