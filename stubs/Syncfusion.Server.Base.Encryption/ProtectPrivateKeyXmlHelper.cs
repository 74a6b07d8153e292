// Stand-in for the maker's server encryption library: only the members that 004 calls
// (Report/ApiHelper/ServerApiHelper.cs, TokenCryptography property), doing the work with System.Security.Cryptography.
// The private key file (PrivateKeys.dat) holds on its first line the key XML protected with a password:
// Base64( salt[16] | AES-256-CBC, PKCS7, over the UTF-8 XML ), with key and IV (48 bytes) derived from the
// password and salt by PBKDF2-HMAC-SHA256 with 10000 iterations. The report-server stand-in (stubs/ReportServer)
// writes the file in this form.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Syncfusion.Server.Base.Encryption
{
    /// <summary>
    /// Reads the protected private key XML of the key file.
    /// </summary>
    public static class ProtectPrivateKeyXmlHelper
    {
        private const int SaltLength = 16;
        private const int Iterations = 10000;

        /// <summary>
        /// Removes the password protection from the private key XML.
        /// </summary>
        /// <param name="password">Password the XML was protected with (the machine decryption key).</param>
        /// <param name="protectedPrivateKeyXml">Base64 text of the protected XML.</param>
        /// <returns>The private key XML.</returns>
        public static string UnProtectPrivateKey(string password, string protectedPrivateKeyXml)
        {
            byte[] data = Convert.FromBase64String(protectedPrivateKeyXml.Trim());
            byte[] salt = new byte[SaltLength];
            Buffer.BlockCopy(data, 0, salt, 0, SaltLength);
            using (Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt, Iterations, HashAlgorithmName.SHA256))
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = deriveBytes.GetBytes(32);
                aes.IV = deriveBytes.GetBytes(16);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] xml = decryptor.TransformFinalBlock(data, SaltLength, data.Length - SaltLength);
                    return Encoding.UTF8.GetString(xml);
                }
            }
        }
    }

    /// <summary>
    /// Turns key XML into key objects.
    /// </summary>
    public static class EncryptionXmlSerializerHelper
    {
        /// <summary>
        /// Reads an object from its XML.
        /// </summary>
        /// <typeparam name="T">Type of the object.</typeparam>
        /// <param name="xml">XML written by an XmlSerializer of <typeparamref name="T"/>.</param>
        /// <returns>The object.</returns>
        public static T DeSerializeXmlToObject<T>(string xml)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
