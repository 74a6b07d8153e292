namespace BoldReports.Web
{
    using Newtonsoft.Json;

    /// <summary>
    /// The user name and password used to log on to a report server that uses forms authentication.
    /// </summary>
    [JsonObject]
    public class ReportServerFormsCredential
    {
        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        [JsonProperty]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [JsonProperty]
        public string Password { get; set; }

        /// <summary>
        /// Clears the user name and password.
        /// </summary>
        public void Dispose()
        {
            this.UserName = null;
            this.Password = null;
        }
    }
}
