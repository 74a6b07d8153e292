namespace BoldReports.Server.Report.Model
{
    public class ValidateToken
    {
        /// <summary>
        /// Gets or sets token value
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets validation key
        /// </summary>
        public string ValidationKey { get; set; }

        /// <summary>
        /// Gets or sets decryption key
        /// </summary>
        public string DecryptionKey { get; set; }
    }

    public class ValidatedUser
    {
        /// <summary>
        /// Gets or sets status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets expires in
        /// </summary>
        public string ExpiresIn { get; set; }

        /// <summary>
        /// Gets or sets user id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets user name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets email id
        /// </summary>
        public string Email { get; set; }
    }
}
