namespace BoldReports.Server.Report.Model
{
    public class UserToken
    {
        /// <summary>
        /// Gets or sets expires in
        /// </summary>
        public string ExpiresIn { get; set; }

        /// <summary>
        /// Gets or sets user id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets validation key
        /// </summary>
        public string ValidationKey { get; set; }

        /// <summary>
        /// Gets or sets decryption key
        /// </summary>
        public string DecryptionKey { get; set; }
    }
}
