namespace BoldReports.Web
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Describes a data source of the report, for asking its credentials.
    /// </summary>
    [JsonObject]
    public class ReportDataSourceInfo
    {
        /// <summary>
        /// Gets or sets the name of the data source in the report.
        /// </summary>
        [JsonProperty]
        public string DataSourceName { get; set; }

        /// <summary>
        /// Gets or sets the name of the shared data source it refers to, if any.
        /// </summary>
        [JsonProperty]
        public string SharedDataSourceName { get; set; }

        /// <summary>
        /// Gets or sets the data provider (extension) name.
        /// </summary>
        [JsonProperty]
        public string DataProvider { get; set; }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        [JsonProperty]
        public string ConnectString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data source uses integrated security.
        /// </summary>
        [JsonProperty]
        public bool IntegratedSecurity { get; set; }

        /// <summary>
        /// Gets or sets the user name stored for the data source.
        /// </summary>
        [JsonProperty]
        public string UserName { get; set; }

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
