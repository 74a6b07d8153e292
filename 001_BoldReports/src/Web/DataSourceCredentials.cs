namespace BoldReports.Web
{
    using Newtonsoft.Json;

    /// <summary>
    /// The credentials given for a data source of the report.
    /// </summary>
    [JsonObject]
    public class DataSourceCredentials
    {
        /// <summary>
        /// Gets or sets the name of the data source.
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        [JsonProperty]
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [JsonProperty]
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data source is connected with the process' own (Windows) credentials.
        /// </summary>
        [JsonProperty]
        public bool IntegratedSecurity { get; set; }
    }
}
