// Stand-in for the remote report server (see Program.cs): its keys and tokens.
// - Machine keys: the validation and decryption keys of the report service's Web.config (<machineKey>), which the
//   service sends with get-user-key and decrypt-token and puts into its X-Server-Token.
// - Token key: an AES key and IV made on first start (keys.xml in the store). The service reads them from
//   PrivateKeys.dat, written here as stubs/Syncfusion.Server.Base.Encryption reads it: Base64(salt[16] | AES-256-CBC
//   of the key XML), key and IV from PBKDF2-HMAC-SHA256(decryption key, salt, 10000). The service encrypts its
//   X-Server-Token and the stored data source passwords with that key (AES-CBC, PKCS7, Base64).
// - User tokens: Base64Url(JSON {u, e}) "." Base64Url(HMAC-SHA256), with a secret made on first start.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReportServer;

public sealed class Security
{
    private readonly byte[] tokenKey;
    private readonly byte[] tokenIv;
    private readonly byte[] tokenSecret;

    public Security(string storePath, string siteConfigPath)
    {
        XElement machineKey = XDocument.Load(siteConfigPath).Descendants("machineKey").FirstOrDefault()
            ?? throw new InvalidOperationException("No <machineKey> in " + siteConfigPath);
        ValidationKey = (string)machineKey.Attribute("validationKey");
        DecryptionKey = (string)machineKey.Attribute("decryptionKey");

        string keysPath = Path.Combine(storePath, "keys.xml");
        if (!File.Exists(keysPath))
        {
            new XElement("CryptoServiceKeys",
                new XElement("TokenCryptoServiceKeys",
                    new XElement("KeyBytes", Convert.ToBase64String(RandomNumberGenerator.GetBytes(32))),
                    new XElement("InitVectorBytes", Convert.ToBase64String(RandomNumberGenerator.GetBytes(16))))).Save(keysPath);
        }
        KeyXml = File.ReadAllText(keysPath);
        XElement keys = XElement.Parse(KeyXml).Element("TokenCryptoServiceKeys");
        tokenKey = Convert.FromBase64String((string)keys.Element("KeyBytes"));
        tokenIv = Convert.FromBase64String((string)keys.Element("InitVectorBytes"));

        string secretPath = Path.Combine(storePath, "token.secret");
        if (!File.Exists(secretPath))
            File.WriteAllBytes(secretPath, RandomNumberGenerator.GetBytes(32));
        tokenSecret = File.ReadAllBytes(secretPath);
    }

    public string ValidationKey { get; }

    public string DecryptionKey { get; }

    public string KeyXml { get; }

    public bool AreMachineKeys(string validationKey, string decryptionKey)
    {
        return string.Equals(validationKey, ValidationKey, StringComparison.OrdinalIgnoreCase)
            && string.Equals(decryptionKey, DecryptionKey, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Writes PrivateKeys.dat for the report service.</summary>
    public void WritePrivateKeys(string path)
    {
        byte[] salt = RandomNumberGenerator.GetBytes(16);
        byte[] derived = Rfc2898DeriveBytes.Pbkdf2(DecryptionKey, salt, 10000, HashAlgorithmName.SHA256, 48);
        using Aes aes = Aes.Create();
        aes.Key = derived[..32];
        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(KeyXml), derived[32..], PaddingMode.PKCS7);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllText(path, Convert.ToBase64String([.. salt, .. cipher]) + Environment.NewLine);
    }

    public string Encrypt(string text)
    {
        using Aes aes = Aes.Create();
        aes.Key = tokenKey;
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), tokenIv, PaddingMode.PKCS7));
    }

    public string Decrypt(string text)
    {
        using Aes aes = Aes.Create();
        aes.Key = tokenKey;
        return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), tokenIv, PaddingMode.PKCS7));
    }

    /// <summary>True when the X-Server-Token is the service's own: encrypted with the token key, holding the machine keys and a time stamp of the last 300 seconds.</summary>
    public bool IsServiceToken(string xServerToken)
    {
        try
        {
            JObject token = JObject.Parse(Decrypt(xServerToken));
            DateTime stamp = DateTime.ParseExact((string)token["timeStamp"], "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            return AreMachineKeys((string)token["validationKey"], (string)token["decryptionKey"])
                && Math.Abs((DateTime.UtcNow - stamp).TotalSeconds) <= 300;
        }
        catch (Exception ex) when (ex is FormatException or CryptographicException or JsonException or ArgumentException)
        {
            return false;
        }
    }

    public string IssueToken(string userId, TimeSpan lifetime)
    {
        DateTime expires = DateTime.UtcNow.Add(lifetime);
        byte[] payload = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { u = userId, e = new DateTimeOffset(expires).ToUnixTimeSeconds() }));
        return Base64Url(payload) + "." + Base64Url(HMACSHA256.HashData(tokenSecret, payload));
    }

    /// <summary>Gives the user id of a valid, unexpired token, else null. A leading scheme ("bearer ") is ignored.</summary>
    public string ValidateToken(string token, out DateTime expires)
    {
        expires = DateTime.MinValue;
        if (string.IsNullOrWhiteSpace(token))
            return null;
        token = token.Trim();
        token = token.Substring(token.IndexOf(' ') + 1);
        string[] parts = token.Split('.');
        try
        {
            if (parts.Length != 2)
                return null;
            byte[] payload = FromBase64Url(parts[0]);
            if (!CryptographicOperations.FixedTimeEquals(HMACSHA256.HashData(tokenSecret, payload), FromBase64Url(parts[1])))
                return null;
            JObject claims = JObject.Parse(Encoding.UTF8.GetString(payload));
            expires = DateTimeOffset.FromUnixTimeSeconds((long)claims["e"]).UtcDateTime;
            return expires > DateTime.UtcNow ? (string)claims["u"] : null;
        }
        catch (FormatException)
        {
            return null;
        }
    }

    private static string Base64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static byte[] FromBase64Url(string text)
    {
        text = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
    }
}
