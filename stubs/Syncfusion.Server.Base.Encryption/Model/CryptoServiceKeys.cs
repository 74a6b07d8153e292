// Stand-in for the maker's server encryption library: the key model that 004 reads from the private key file
// (Report/ApiHelper/ServerApiHelper.cs). XML form:
// <CryptoServiceKeys><TokenCryptoServiceKeys><KeyBytes>Base64</KeyBytes><InitVectorBytes>Base64</InitVectorBytes></TokenCryptoServiceKeys></CryptoServiceKeys>
namespace Syncfusion.Server.Base.Encryption.Model
{
    /// <summary>
    /// Keys of the server's crypto services.
    /// </summary>
    public class CryptoServiceKeys
    {
        /// <summary>
        /// Gets or sets the key and initialisation vector of the token cryptography.
        /// </summary>
        public CryptoServiceKey TokenCryptoServiceKeys { get; set; }
    }

    /// <summary>
    /// A symmetric key and its initialisation vector.
    /// </summary>
    public class CryptoServiceKey
    {
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        public byte[] KeyBytes { get; set; }

        /// <summary>
        /// Gets or sets the initialisation vector.
        /// </summary>
        public byte[] InitVectorBytes { get; set; }
    }
}
