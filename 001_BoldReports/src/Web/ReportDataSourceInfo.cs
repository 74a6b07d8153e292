namespace BoldReports.Web
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Describes a data source of the report with the prompt for its credentials.
    /// </summary>
    [JsonObject]
    public class ReportDataSourceInfo : BoldReports.Web.ReportViewer.DataSourceInfo
    {
        /// <summary>
        /// Gets or sets the prompt shown when the credentials are asked.
        /// </summary>
        [JsonProperty]
        public string Prompt { get; set; }
    }

    /// <summary>
    /// The data sources of a report.
    /// </summary>
    public class ReportDataSourceInfoCollection : List<ReportDataSourceInfo>
    {
    }
}
