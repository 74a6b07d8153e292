namespace BoldReports.Web
{
    using Newtonsoft.Json;
    using BoldReports.RDL.DOM;

    /// <summary>
    /// Represents the User profile of current user.
    /// </summary>
    [JsonObject]
    public class UserProfile : IReportDispose
    {
        /// <summary>
        /// Gets or sets the UserID.
        /// </summary>
        [JsonProperty]
        public string UserID { get; set; }

        /// <summary>
        /// Gets or sets the DateFormat.
        /// </summary>
        [JsonProperty]
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets the TimeFormat.
        /// </summary>
        [JsonProperty]
        public string TimeFormat { get; set; }

        /// <summary>
        /// Gets or sets the DisplayName.
        /// </summary>
        [JsonProperty]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the Email.
        /// </summary>
        [JsonProperty]
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the Language.
        /// </summary>
        [JsonProperty]
        public string Language { get; set; }

        /// <summary>
        /// The method to disposes all resources associated with the current instance of UserProfile class.
        /// </summary>
        public void Dispose()
        {
            this.UserID = null;
            this.DisplayName = null;
            this.Email = null;
            this.Language = null;
        }
    }
}
