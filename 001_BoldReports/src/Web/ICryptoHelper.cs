namespace BoldReports.Web
{
    /// <summary>
    /// The interface a Report Designer controller implements to encrypt and decrypt the secrets (passwords, connection strings) of data sources.
    /// </summary>
    public interface ICryptoHelper
    {
        /// <summary>
        /// Encrypts a text.
        /// </summary>
        /// <param name="plainText">The text to encrypt.</param>
        /// <returns>The encrypted text.</returns>
        string EncryptData(string plainText);

        /// <summary>
        /// Decrypts a text encrypted by <see cref="EncryptData"/>.
        /// </summary>
        /// <param name="encodedData">The encrypted text.</param>
        /// <returns>The plain text.</returns>
        string DecryptData(string encodedData);
    }
}
