using System;
using System.Security.Cryptography;
using System.Text;

namespace BoldReports.Server.Report.CustomSecurity
{
    /// <summary>
    /// Encrypts and decrypts the server token and the stored data source passwords with the report server's token key.
    /// </summary>
    public class TokenCryptography
    {
        private readonly byte[] keyBytes;
        private readonly byte[] initVectorBytes;

        /// <summary>
        /// Initialize the instance for the <see cref="TokenCryptography"/> class.
        /// </summary>
        /// <param name="keyBytes">AES key of the report server's token crypto service.</param>
        /// <param name="initVectorBytes">Initialisation vector of the report server's token crypto service.</param>
        public TokenCryptography(byte[] keyBytes, byte[] initVectorBytes)
        {
            this.keyBytes = keyBytes;
            this.initVectorBytes = initVectorBytes;
        }

        /// <summary>
        /// Encrypts a text.
        /// </summary>
        /// <param name="plainText">Text to encrypt.</param>
        /// <returns>Base64 text of the encrypted UTF-8 bytes.</returns>
        public string DoEncryption(string plainText)
        {
            byte[] data = Encoding.UTF8.GetBytes(plainText);
            using (Aes aes = this.CreateAes())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Decrypts a text encrypted by <see cref="DoEncryption"/> with the same key.
        /// </summary>
        /// <param name="encryptedText">Base64 text of the encrypted bytes.</param>
        /// <returns>The plain text.</returns>
        public string Decrypt(string encryptedText)
        {
            byte[] data = Convert.FromBase64String(encryptedText);
            using (Aes aes = this.CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = this.keyBytes;
            aes.IV = this.initVectorBytes;
            return aes;
        }
    }
}
