namespace BoldReports.Server.Report.Model
{
    /// <summary>
    /// Response of the report server's item services.
    /// </summary>
    public class ItemResponse
    {
        /// <summary>
        /// Gets or sets response content (JSON of the requested items)
        /// </summary>
        public object ResponseContent { get; set; }

        /// <summary>
        /// Gets or sets file content
        /// </summary>
        public byte[] FileContent { get; set; }

        /// <summary>
        /// Gets or sets whether the item is public
        /// </summary>
        public bool IsPublic { get; set; }

        /// <summary>
        /// Gets or sets whether the item is a favorite of the user
        /// </summary>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Gets or sets single sign-on settings
        /// </summary>
        public object SSOSettingsResponse { get; set; }
    }

    /// <summary>
    /// Item of the report server's item lists.
    /// </summary>
    public class ItemDetail
    {
        /// <summary>
        /// Gets or sets item name
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// List of entities returned by the report server.
    /// </summary>
    public class EntityData<T>
    {
    }

    /// <summary>
    /// Response of the user key service.
    /// </summary>
    public class ApiServiceResponse
    {
        /// <summary>
        /// Gets or sets token (JSON of a <see cref="Model.Token"/>)
        /// </summary>
        public string Token { get; set; }
    }

    /// <summary>
    /// Authentication token of the report server.
    /// </summary>
    public class Token
    {
        /// <summary>
        /// Gets or sets access token
        /// </summary>
        public string access_token { get; set; }

        /// <summary>
        /// Gets or sets token type
        /// </summary>
        public string token_type { get; set; }
    }
}
