/*
 * ReportUtil holds helpers that turn parsed values and RDL model properties into strings, numbers,
 * colors and font settings. Two per-thread fields, RDLType and DefaultFontFamily, change the font
 * fallbacks until ResetDefaults clears them. For licensing, ValidateLicense caches the result of
 * GetLicenseValidation in ReportDesignerHelper.License, and GetLicenseMsg and
 * GetDesignerLicenseMsg turn that cached state into display messages. Those messages are filled
 * with branding text by UpdateCustomBrandInfo, which reads the settings stored by
 * SetCustomBrandSettings. IncludeRawData writes each dataset's rows into new worksheet tables of a
 * workbook, and CryptoHelper AES-encrypts text with a random IV placed in front, which DecryptData
 * expects to find.
 */
namespace BoldReports.Base.Utils
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web.Security;
    using System.Xml.Linq;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.DOM.Server;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.ItemModel;
    using BoldReports.Web;
    using BoldReports.Web.ReportDesigner;
    using BoldReports.Web.ReportDesigner.Internal.Util;
    using Bold.Licensing;
    using Newtonsoft.Json;
    using Syncfusion.XlsIO;
    /// <summary>
    ///  Report utility
    /// </summary>
    [JsonObject]
    internal class ReportUtil
    {
        /// <summary>
        /// Marked [ThreadStatic], so each thread has its own value, and it starts as the enum
        /// default on a new thread. GetRDLFontFamily and IsValidFontFamily use DefaultFontFamily
        /// only while this is RDL2016.
        /// </summary>
        [JsonProperty]
        [ThreadStatic]
        internal static RDLType RDLType;
        /// <summary>
        /// Per-thread fallback font, consulted only when RDLType is RDL2016; otherwise both font
        /// helpers fall back to "Arial".
        /// </summary>
        [ThreadStatic]
        [JsonProperty]
        internal static string DefaultFontFamily;
        /// <summary>
        /// Per-thread flag like the two fields above; ResetDefaults does not reset it.
        /// </summary>
        [ThreadStatic]
        [JsonProperty]
        internal static bool IsSerializer;
        /// <summary>
        /// Method to reset the defaults.
        /// </summary>
        internal static void ResetDefaults()
        {
            // Clears the per-thread font state so a later report processed on the same thread
            // falls back to "Arial" again.
            RDLType = RDLType.None;
            DefaultFontFamily = null;
        }
        /// <summary>
        /// Method to Trim End.
        /// </summary>
        /// <param name="Source">string</param>
        /// <param name="Find">string</param>
        public static string TrimEnd(string Source, string Find)
        {
            // Removes Find only once and only when it is the exact ordinal suffix. For example,
            // ("Report.rdl.rdl", ".rdl") finds index 10, which equals 14 - 4, so the result is
            // "Report.rdl". A match anywhere else returns Source unchanged.
            int index = Source.LastIndexOf(Find, StringComparison.Ordinal);
            if (index == -1 || index != Source.Length - Find.Length)
                return Source;
            string updatedSource = Source.Remove(index, Find.Length);
            return updatedSource;
        }

        /// <summary>
        /// Method to Get Int
        /// </summary>
        /// <param name="value">string</param>
        public static int GetInt(string value)
        {
            // Parses with the current culture. Any failure, whether null, non-numeric or out of
            // the Int32 range, is swallowed and yields 0, so callers cannot tell "0" from bad
            // input.
            try
            {
                return int.Parse(value);
            }
            catch
            {
                //// Continue.
            }
            return 0;
        }

        /// <summary>
        /// Method to Get Float
        /// </summary>
        /// <param name="value">string</param>
        public static float GetFloat(string value)
        {
            try
            {
                // Parses with the invariant culture, so "1.5" reads as 1.5 whatever the server
                // culture is; any parse failure returns 0.
                return float.Parse(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                //// Continue.
            }
            return 0;
        }

        /// <summary>
        /// Method to Get Double
        /// </summary>
        public static double GetDouble(string value)
        {
            try
            {
                // Same rule as GetFloat but at double precision: invariant culture, and 0 on any
                // failure.
                return double.Parse(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                //// Continue.
            }
            return 0;
        }

        /// <summary>
        /// Method to Get Boolean
        /// </summary>
        public static bool GetBoolean(string value)
        {
            try
            {
                // Only a case-insensitive "true" gives true; "1", "yes" and any other text give
                // false, and a null value throws inside the try and also gives false.
                if (value.ToLower() == "true")
                    return true;
            }
            catch
            {
                //// Continue.
            }
            return false;
        }

        /// <summary>
        /// Method to Get Color String
        /// </summary>
        public static string GetColorString(string color)
        {
            if (!string.IsNullOrEmpty(color))
            {
                // Drops a fully opaque alpha prefix, so "#FF112233" becomes "#112233". The prefix
                // check ignores case, but the "#00ffffff" comparison is exact and case-sensitive.
                // Other values come back unchanged, and null or empty input gives null.
                if ((color.ToLower().StartsWith("#ff")) && (color.Length == 9))
                    return "#" + color.Substring(3);
                else if (color == "#00ffffff")
                    return "Transparent";
                else
                    return color;
            }
            else
                return null;
        }

        /// <summary>
        /// Moves the alpha of an #AARRGGBB color to the end (#RRGGBBAA); other colors are returned as they are.
        /// </summary>
        public static string GetARGBColorString(string color)
        {
            if (!string.IsNullOrEmpty(color))
            {
                // For example, "#80112233" becomes "#11223380". Any nine-character value starting
                // with "#" is rearranged this way without checking its digits.
                if (color.StartsWith("#") && color.Length == 9)
                    return "#" + color.Substring(3) + color.Substring(1, 2);
                else
                    return color;
            }
            else
                return null;
        }

        /// <summary>
        /// Method to Get String
        /// </summary>
        public static string GetString(object value)
        {
            if (value != null)
            {
                // Booleans become lower-case "true"/"false"; every other value is converted with
                // the invariant culture, so 1.5 gives "1.5". Null gives an empty string.
                if (value is bool)
                {
                    return value.ToString().ToLower();
                }
                else
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Method to Get Boolean String
        /// </summary>
        public static string GetBoolString(object value)
        {
            if (value != null && value is bool)
            {
                bool returnVal = (bool)value;
                // Booleans and any case-insensitive "true"/"false" text are normalized to
                // "True"/"False"; other text passes through unchanged, and null gives an empty
                // string.
                return returnVal == false ? "False" : "True";
            }
            else if (value != null)
            {
                var returnVal = value.ToString();
                if (string.Equals(returnVal, "false", StringComparison.OrdinalIgnoreCase))
                {
                    return "False";
                }
                else if (string.Equals(returnVal, "true", StringComparison.OrdinalIgnoreCase))
                {
                    return "True";
                }
                else
                {
                    return returnVal;
                }
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Maps the stored codes "0", "1" and "2" to "Auto", "True" and "False". Null also maps to
        /// "Auto", and any other text is returned unchanged.
        /// </summary>
        internal static string GetLegendReversed(object value)
        {
            if (value != null)
            {
                var returnVal = value.ToString();
                if (string.Equals(returnVal, "0", StringComparison.OrdinalIgnoreCase))
                {
                    return "Auto";
                }
                else if (string.Equals(returnVal, "1", StringComparison.OrdinalIgnoreCase))
                {
                    return "True";
                }
                else if (string.Equals(returnVal, "2", StringComparison.OrdinalIgnoreCase))
                {
                    return "False";
                }
                else
                {
                    return returnVal;
                }
            }
            else
                return "Auto";
        }
        /// <summary>
        /// Method to Get Boolean Type String
        /// </summary>
        public static string GetBoolTypeString(object value)
        {
            if (value != null && value is bool)
            {
                // A boxed bool keeps its own casing ("True"/"False"), while string input is
                // lower-cased; so true gives "True" but "TRUE" gives "false"-style lower case,
                // here "true".
                return value.ToString();
            }
            else if (value != null)
            {
                var returnVal = value.ToString();
                if (string.Equals(returnVal, "false", StringComparison.OrdinalIgnoreCase))
                {
                    return "false";
                }
                else if (string.Equals(returnVal, "true", StringComparison.OrdinalIgnoreCase))
                {
                    return "true";
                }
                else
                {
                    return returnVal;
                }
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Method to IsNumeric
        /// </summary>
        public static bool IsNumeric(object value)
        {
            // True only for boxed numeric primitives; numeric strings, char, bool and null all
            // give false.
            return ((value is System.SByte)
                        || (value is Byte)
                        || (value is Int16)
                        || (value is UInt16)
                        || (value is Int32)
                        || (value is UInt32)
                        || (value is Int64)
                        || (value is UInt64)
                        || (value is Single)
                        || (value is Double)
                        || (value is Decimal));

        }

        /// <summary>
        /// Method to Get SizeString
        /// </summary>
        internal static string GetSizeString(BoldReports.RDL.DOM.Size Size)
        {
            return Size.size;
        }

        /// <summary>
        /// Method to return font family.
        /// </summary>
        /// <param name="font_family">The font family name.</param>
        /// <returns>Return the font family.</returns>
        internal static string GetRDLFontFamily(string font_family)
        {
            // The RDL2016 default font takes priority over "Arial" only when the input is empty
            // and a default is set. For example, with RDL2016 and DefaultFontFamily "Segoe UI", an
            // empty input gives "Segoe UI"; without a default it gives "Arial".
            if (RDLType == RDLType.RDL2016 && string.IsNullOrEmpty(font_family) && !string.IsNullOrEmpty(DefaultFontFamily))
            {
                return DefaultFontFamily;
            }

            if (string.IsNullOrEmpty(font_family))
            {
                return "Arial";
            }

            return font_family;
        }

        /// <summary>
        /// Method to check the font family.
        /// </summary>
        /// <param name="fontFamily">The font family name.</param>
        /// <returns>Return true when font family is not equal to default font.</returns>
        internal static bool IsValidFontFamily(string fontFamily)
        {
            if (RDLType == RDLType.RDL2016)
            {
                // For RDL2016 a font counts as valid when it is non-empty and differs,
                // case-sensitively, from DefaultFontFamily. Otherwise it is valid when non-null
                // and not exactly "Arial".
                return !string.IsNullOrEmpty(fontFamily) && !fontFamily.Equals(DefaultFontFamily);
            }

            return fontFamily != null && !fontFamily.Equals("Arial");
        }

        internal static CredentialRetrievalEnum GetCredentialRetrieval(string value)
        {
            // Matching ignores case; unknown values map to None, and a null value throws because
            // ToLower is called on it.
            switch (value.ToLower())
            {
                case "integrated":
                    return CredentialRetrievalEnum.Integrated;
                case "prompt":
                    return CredentialRetrievalEnum.Prompt;
                case "store":
                    return CredentialRetrievalEnum.Store;
                default:
                    return CredentialRetrievalEnum.None;
            }

        }

        /// <summary>
        /// Method to Set Custom Brand Settings.
        /// </summary>
        /// <param name="customBrandSettings">Get custom brand settings.</param>
        public static void SetCustomBrandSettings(string customBrandSettings)
        {
            // Null or empty input leaves the current settings untouched. Otherwise the settings
            // object is created if missing, and the branding is replaced by the deserialized JSON.
            if (!string.IsNullOrEmpty(customBrandSettings))
            {
                if (ReportConfig.DefaultSettings == null)
                {
                    ReportConfig.DefaultSettings = new ReportSettings();
                }

                if (ReportConfig.DefaultSettings.CustomBranding == null)
                {
                    ReportConfig.DefaultSettings.CustomBranding = new CustomBranding();
                }

                ReportConfig.DefaultSettings.CustomBranding = BoldReports.Web.ReportDesigner.Internal.Util.JsonConverter.Deserialize<CustomBranding>(customBrandSettings);
            }
        }

        /// <summary>
        /// Method to Get Custom Brand Settings.
        /// </summary>
        public static CustomBranding GetCustomBrandSettings()
        {
            // Returns null when no settings or no branding exist; UpdateCustomBrandInfo then
            // returns its input unchanged.
            if (ReportConfig.DefaultSettings != null && ReportConfig.DefaultSettings.CustomBranding != null)
            {
                return ReportConfig.DefaultSettings.CustomBranding;
            }
            return null;
        }
        /// <summary>
        /// Update Custom Brand Information  
        /// </summary>  
        /// <param name="content">The string.</param>
        internal static string UpdateCustomBrandInfo(string content)
        {
            CustomBranding customBranding = GetCustomBrandSettings();
            if (customBranding != null)
            {
                // With HideHelpLink set, each "<hideLink>…</hideLink>" span is removed together
                // with its text; otherwise only the tags go and the text stays. For example,
                // "Renew<hideLink> or help</hideLink>" becomes "Renew" or "Renew or help". The
                // pattern needs at least one character and does not cross line breaks.
                if (customBranding.HideHelpLink)
                {
                    content = Regex.Replace(content, @"<hideLink>(.+?)</hideLink>", "");
                }
                else
                {
                    content = Regex.Replace(content, @"<hideLink>", "");
                    content = Regex.Replace(content, @"</hideLink>", "");

                }
                // Empty brand name or domain values fall back to built-in defaults, so the
                // placeholders are always replaced once branding exists.
                var brandName = string.IsNullOrEmpty(customBranding.CustomBrandName) ? "Bold Reporting" : customBranding.CustomBrandName;
                var brandDomain = string.IsNullOrEmpty(customBranding.CustomDomain) ? "https://docs.example" : customBranding.CustomDomain;
                // The braces here are not a valid regex quantifier, so the pattern matches the
                // literal placeholder text.
                content = Regex.Replace(content, @"{customBrandName}", brandName);
                content = Regex.Replace(content, @"{customDomain}", brandDomain);
                if (customBranding.CustomLinks != null && customBranding.CustomLinks.Length > 0)
                {
                    // Each custom link replaces the placeholder "{Name}" with its Url. The name is
                    // inserted into a regex pattern as-is, so regex characters in a name change
                    // what matches.
                    for (int i = 0; i < customBranding.CustomLinks.Length; i++)
                    {
                        content = Regex.Replace(content, @"{" + customBranding.CustomLinks[i].Name + @"}", customBranding.CustomLinks[i].Url);
                    }
                }
            }

            return content;
        }

        /// <summary>
        /// Method to Validate License.
        /// </summary>
        internal static BoldLicense GetLicenseValidation()
        {
            // Sets the licensing provider flag before the type query, and passes the current
            // branding along with that query.
            Syncfusion.Licensing.FusionLicenseProvider.IsBoldLicenseValidation = true;
            string result = Bold.Licensing.LicenseProvider.GetLicenseType(Bold.Licensing.BoldPlatform.Blazor, GetCustomBrandSettings());
            bool isESUser = false;
            bool isLicenseExpire = false;
            string ESLicenseMessage = string.Empty;
            // For an ES user, the raw result becomes ESLicenseMessage. When it is empty, a
            // built-in message is used and run through UpdateCustomBrandInfo. Its
            // {ESLicenseMessage} placeholder is replaced only if a custom link carries that name,
            // and nothing is replaced when no branding is set.
            if (Bold.Licensing.BoldLicenseProvider.IsESUser)
            {
                ESLicenseMessage = result;
                if (string.IsNullOrEmpty(result))
                {
                    ESLicenseMessage = "This application was built using an invalid license. Please include the {customBrandName} license to perform full-fledged report designing actions like open, save, and export the report.<hideLink>For more information, refer to this help topic({customDomain}{ESLicenseMessage}).</hideLink>";

                    //// Modify the license message
                    ESLicenseMessage = ReportUtil.UpdateCustomBrandInfo(ESLicenseMessage);
                }
                isESUser = true;
            }
            else if (!string.IsNullOrEmpty(result))
            {
                // Any non-empty result for a non-ES user is flagged as expired, and an empty
                // result leaves both flags false.
                isLicenseExpire = true;
            }

            // LicenseMessage always carries the raw provider result, whichever branch ran.
            return new BoldLicense() { IsESUser = isESUser, IsLicenseExpire = isLicenseExpire, LicenseMessage = result, ESLicenseMessage = ESLicenseMessage };
        }

        /// <summary>
        /// Method to Validate License.
        /// </summary>
        internal static BoldLicense ValidateLicense()
        {

            // The provider is queried only when nothing is cached or the cached license is flagged
            // expired. A cached ES-user license that is not expired is returned as is.
            if (ReportDesignerHelper.License == null || ReportDesignerHelper.License.IsLicenseExpire)
            {
                var license = ReportUtil.GetLicenseValidation();
                // Changes made to assign license value only when the license is expired or ES user.
                if (license.IsESUser || license.IsLicenseExpire)
                {
                    // Only problem states are cached; a valid result does not overwrite the cache
                    // here.
                    ReportDesignerHelper.License = license;
                }
                else if (license != null && license.LicenseMessage == null)
                {
                    // A null message clears the cache, while an empty-string message leaves any
                    // earlier cached value in place.
                    ReportDesignerHelper.License = null;
                }
            }
            return ReportDesignerHelper.License;
        }

        /// <summary>
        /// Method to Get License Message.
        /// </summary>
        internal static BoldLicense GetLicenseMsg()
        {
            // Copies the message and flags only when there is a non-empty message; otherwise the
            // result has a null message and false flags. ESLicenseMessage is never copied here.
            var returnValue = new BoldLicense();
            BoldLicense result = null;
            result = ValidateLicense();

            if (result != null && !string.IsNullOrEmpty(result.LicenseMessage))
            {
                returnValue.LicenseMessage = result.LicenseMessage;
                returnValue.IsESUser = result.IsESUser;
                returnValue.IsLicenseExpire = result.IsLicenseExpire;
            }

            return returnValue;
        }

        /// <summary>
        /// Method to Get Designer License Message.
        /// </summary>
        internal static BoldLicense GetDesignerLicenseMsg(BoldLicense License)
        {
            var returnValue = new BoldLicense();

            // The raw message is classified by case-sensitive substring checks, and the first
            // match wins, so order matters. A message containing both "platform mismatch" and
            // "invalid" is reported as "Invalid Platform". An unmatched message leaves
            // LicenseMessage and LicenseTittle null but still copies the flags.
            if (License != null && !string.IsNullOrEmpty(License.LicenseMessage))
            {
                returnValue.IsESUser = License.IsESUser;
                returnValue.ESLicenseMessage = License.ESLicenseMessage;
                returnValue.IsLicenseExpire = License.IsLicenseExpire;

                if (License.LicenseMessage.Contains("license has expired"))
                {
                    returnValue.LicenseMessage = "The license for the {customBrandName} Designer component has expired. Please renew the license<hideLink> or { Contact Support }</hideLink>";
                    returnValue.LicenseTittle = "License Expired";
                    //// Update the content with customBrand information
                    returnValue.LicenseMessage = ReportUtil.UpdateCustomBrandInfo(returnValue.LicenseMessage);
                }
                else if (License.LicenseMessage.Contains("platform mismatch"))
                {
                    returnValue.LicenseMessage = "You are registered with a mismatched platform license token for {customBrandName} Designer Component. Please register the respective platform license token<hideLink> or { Contact Support }</hideLink>";
                    returnValue.LicenseTittle = "Invalid Platform";
                    //// Update the content with customBrand information
                    returnValue.LicenseMessage = ReportUtil.UpdateCustomBrandInfo(returnValue.LicenseMessage);
                }
                else if (License.LicenseMessage.Contains("invalid"))
                {
                    returnValue.LicenseMessage = "You are using an invalid license for the {customBrandName} Designer component. Please use a valid license<hideLink> or { Contact Support }</hideLink>";
                    returnValue.LicenseTittle = "Invalid License";
                    //// Update the content with customBrand information
                    returnValue.LicenseMessage = ReportUtil.UpdateCustomBrandInfo(returnValue.LicenseMessage);
                }
                else if (License.LicenseMessage.Contains("trial version"))
                {
                    returnValue.LicenseMessage = "You are using the trial version of the {customBrandName} Designer component. To use the software in production, you should purchase a license<hideLink> or { Contact Support }</hideLink>";
                    returnValue.LicenseTittle = "Trial Version";
                    //// Update the content with customBrand information
                    returnValue.LicenseMessage = ReportUtil.UpdateCustomBrandInfo(returnValue.LicenseMessage);
                }
                else if (License.LicenseMessage.Contains("firewall/proxy"))
                {
                    returnValue.LicenseMessage = "Failed to validate the {customBrandName} Designer component license. Please check your network connection<hideLink> or { Contact Support }</hideLink>";
                    returnValue.LicenseTittle = "Network Error";
                    //// Update the content with customBrand information
                    returnValue.LicenseMessage = ReportUtil.UpdateCustomBrandInfo(returnValue.LicenseMessage);
                }
                else if (License.LicenseMessage.Contains("not registered"))
                {
                    returnValue.LicenseMessage = "The license for the {customBrandName} Designer component has not been registered. Please register your license<hideLink> or { Contact Support }</hideLink>";
                    returnValue.LicenseTittle = "Register License";
                    returnValue.LicenseMessage = ReportUtil.UpdateCustomBrandInfo(returnValue.LicenseMessage);
                }
                else if (License.LicenseMessage.Contains("empty string"))
                {
                    returnValue.LicenseMessage = "License registration for the {customBrandName} Designer component failed due to an empty license token. Please provide a valid license token <hideLink> or { Contact Support }</hideLink>";
                    returnValue.LicenseTittle = "Empty License Key";
                    returnValue.LicenseMessage = ReportUtil.UpdateCustomBrandInfo(returnValue.LicenseMessage);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Method to Get Json Value. 
        /// </summary>   
        /// <param name="jsonArray">The type Dictionary.</param>
        /// <param name="key">The type string.</param>
        internal static string GetJsonValue(Dictionary<string, object> jsonArray, string key)
        {
            // Returns null for a null dictionary, a missing key or a null value, and otherwise the
            // value's ToString. For example, {"a": 5} with key "a" gives "5". A null key throws
            // from ContainsKey.
            string value = null;
            if (jsonArray != null && jsonArray.ContainsKey(key))
            {
                if (jsonArray[key] != null)
                {
                    value = jsonArray[key].ToString();
                }
            }
            return value;
        }

        /// <summary>
        /// Method to check whether a string is contains unicode character
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        internal static bool IsUnicode(string text)
        {
            try
            {
                // UTF-8 encodes each ASCII character in one byte, so the byte count exceeds the
                // character count only when non-ASCII text is present. For example, "abc" gives 3
                // against 3, so false, while "é" gives 2 bytes against 1 character, so true.
                if (!string.IsNullOrEmpty(text))
                {
                    var byteCount = Encoding.UTF8.GetByteCount(text);
                    return byteCount != text.Length;
                }
            }
            catch
            {
            }
            return false;
        }

        internal static System.Drawing.FontStyle GetFontStyle(TextRunExpval run)
        {
            // Starts from Regular and ORs in one flag per matching property. TextDecoration is
            // compared without case, and only "underline" and "linethrough" are mapped. Bold,
            // Bolder, SemiBold and ExtraBold all become Bold, and other weights leave the text
            // regular. Style and Font are dereferenced without null checks.
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            if (run.Style.Font.FontStyle == BoldReports.RDL.DOM.FontStyle.Italic)
            {
                style |= System.Drawing.FontStyle.Italic;
            }
            if (!string.IsNullOrEmpty(run.Style.TextDecoration))
            {
                var dec = run.Style.TextDecoration.ToLower();
                if (dec == "underline")
                {
                    style |= System.Drawing.FontStyle.Underline;
                }
                else if (dec == "linethrough")
                {
                    style |= System.Drawing.FontStyle.Strikeout;
                }
            }
            var weight = run.Style.Font.FontWeight;
            if (weight == BoldReports.RDL.DOM.FontWeight.Bold || weight == BoldReports.RDL.DOM.FontWeight.Bolder || weight == BoldReports.RDL.DOM.FontWeight.SemiBold || weight == BoldReports.RDL.DOM.FontWeight.ExtraBold)
            {
                style |= System.Drawing.FontStyle.Bold;
            }
            return style;
        }

        internal static float PixelToPoint(double value)
        {
            // At 96 DPI one pixel is 0.75 point, so 16 px gives 12 pt.
            return Convert.ToSingle(value) * 0.75f;
        }

        internal static float PointToPixel(double value)
        {
            // The inverse of PixelToPoint: 12 pt gives 16 px.
            return Convert.ToSingle(value) / 0.75f;
        }

        internal static bool IsRTL(string TextRunCulture)
        {
            try
            {
                // Takes an IETF tag: "ar-SA" gives true and "en-US" gives false. An empty tag
                // returns false without a lookup, and an unknown tag is caught and also gives
                // false.
                return !string.IsNullOrEmpty(TextRunCulture) && CultureInfo.GetCultureInfoByIetfLanguageTag(TextRunCulture).TextInfo.IsRightToLeft;
            }
            catch (CultureNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Method to encrypt all customer data
        /// </summary>      
        /// <returns>The type string.</returns>
        internal static string EncryptString(string value)
        {
            // MachineKeyProtection.All both encrypts and validates the bytes. Any failure,
            // including null input, returns the input unchanged, so the caller cannot tell plain
            // from protected output.
            try
            {
                var rawValue = Encoding.UTF8.GetBytes(value);
                return MachineKey.Encode(rawValue, MachineKeyProtection.All);
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// Method to decrypt all customer data
        /// </summary>      
        /// <returns>The type string.</returns>
        internal static string DecryptString(string value)
        {
            try
            {
                // When decoding fails, for example on text never produced by EncryptString, the
                // input is returned unchanged, so values that were never encrypted still read
                // back.
                var rawValue = MachineKey.Decode(value, MachineKeyProtection.All);
                return Encoding.UTF8.GetString(rawValue);
            }
            catch
            {
            }
            return value;
        }

        internal static void IncludeRawData(ReportModel reportModel, IWorkbook workbook)
        {
            // Nothing is written unless there is a workbook, at least one body report item and at
            // least one dataset.
            if (workbook == null || reportModel == null || reportModel.BodyReportItemModels == null || reportModel.BodyReportItemModels.Count == 0 || reportModel.DataSetDetails == null || reportModel.DataSetDetails.Count <= 0)
            {
                return;
            }

            List<string> reportItemNames = new List<string>();
            List<string> existingSheets = new List<string>();

            // Existing sheet names are collected first so new sheets never reuse one.
            foreach (IWorksheet worksheet in workbook.Worksheets)
            {
                existingSheets.Add(worksheet.Name);
            }

            foreach (IReportItemModeler reportItem in reportModel.BodyReportItemModels)
            {
                // Each dataset gets one sheet, even when several report items share it; items
                // without a dataset are skipped.
                if (reportItem.DataSetName != null && !reportItemNames.Contains(reportItem.DataSetName))
                {
                    // Truncating to 28 characters leaves room for a suffix of up to "_99" within a
                    // 31-character sheet name. A 40-character dataset name keeps its first 28
                    // characters, then tries "_1", "_2" and so on. Comparison ignores case, as
                    // sheet names do.
                    string sheetName = reportItem.DataSetName.Length > 28 ? reportItem.DataSetName.Substring(0, 28) : reportItem.DataSetName;

                    if (existingSheets.Contains(sheetName, StringComparer.OrdinalIgnoreCase))
                    {
                        for (int i = 1; i <= 99; i++)
                        {
                            if (!existingSheets.Contains(sheetName + "_" + i, StringComparer.OrdinalIgnoreCase))
                            {
                                sheetName += ("_" + i);
                                break;
                            }
                        }
                    }

                    // Both lists are updated before the sheet is created, so later items see the
                    // new name and the handled dataset.
                    reportItemNames.Add(reportItem.DataSetName);
                    existingSheets.Add(sheetName);

                    IWorksheet sheet = workbook.Worksheets.Create(sheetName);

                    // The rows come from the item's processed data. Anything that is not a
                    // List<ReportData>, or an empty list, leaves the new sheet blank with no
                    // header.
                    List<ReportData> results = reportItem.Model.ProcessedData.GetDataSource(reportItem.DataSetName) as List<ReportData>;

                    if (results != null && results.Count > 0)
                    {
                        // Column names are the keys of the first row's Hashtable, in its
                        // enumeration order. Later rows are read by these keys, so extra keys are
                        // ignored and missing keys leave blank cells.
                        List<string> fields = results[0].HashTable.Cast<DictionaryEntry>().Select(field => field.Key.ToString()).ToList();
                        if (fields != null && fields.Count > 0)
                        {
                            for (int j = 0; j < fields.Count; j++)
                            {
                                // Worksheet ranges are 1-based: the header fills row 1, and data
                                // rows start at row 2.
                                sheet.Range[1, j + 1].Text = fields[j];
                            }

                            for (int j = 0; j < results.Count; j++)
                            {
                                if (results[j] != null && results[j].HashTable != null)
                                {
                                    for (int k = 0; k < fields.Count; k++)
                                    {
                                        IRange range = sheet.Range[j + 2, k + 1];
                                        if (results[j].HashTable[fields[k]] != null)
                                        {
                                            // Cells are typed by the value's runtime type name.
                                            // All numeric types are written as double, so large
                                            // UInt64 or Decimal values can lose precision;
                                            // DateTime and Boolean keep their cell types, and Guid
                                            // and Char become text. Any other type leaves the cell
                                            // empty.
                                            switch (results[j].HashTable[fields[k]].GetType().FullName)
                                            {
                                                case "System.Decimal":
                                                case "System.Byte":
                                                case "System.SByte":
                                                case "System.UInt16":
                                                case "System.UInt32":
                                                case "System.UInt64":
                                                case "System.Single":
                                                case "System.Double":
                                                case "System.Int16":
                                                case "System.Int32":
                                                case "System.Int64":
                                                    range.Number = Convert.ToDouble(results[j].HashTable[fields[k]]);
                                                    break;
                                                case "System.DateTime":
                                                    range.DateTime = (DateTime)results[j].HashTable[fields[k]];
                                                    break;
                                                case "System.Boolean":
                                                    range.Boolean = (bool)results[j].HashTable[fields[k]];
                                                    break;
                                                case "System.String":
                                                    range.Text = results[j].HashTable[fields[k]] as string;
                                                    break;
                                                case "System.Guid":
                                                case "System.Char":
                                                    range.Text = results[j].HashTable[fields[k]].ToString();
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                            // The table covers the header plus every data row: for example, 10
                            // rows and 3 fields give rows 1–11 and columns 1–3. The table takes
                            // the sheet's name.
                            sheet.ListObjects.Create(sheetName, sheet[1, 1, results.Count + 1, fields.Count]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries license state between the helpers above. [JsonObject] defaults to opt-out
        /// serialization, so every public property, including LicenseTittle, is serialized.
        /// </summary>
        [JsonObject]
        public class BoldLicense
        {
            /// <summary>
            /// Gets or sets a value indicating whether whether the given user is valid for license or not.
            /// </summary>
            [JsonProperty]
            public bool IsESUser { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether whether the license is expired or not.
            /// </summary>
            [JsonProperty]
            public bool IsLicenseExpire { get; set; }

            /// <summary>
            /// Gets or sets license message.
            /// </summary>
            [JsonProperty]
            public string LicenseMessage { get; set; }
            /// <summary>
            /// Gets or sets license message.
            /// </summary>
            [JsonProperty]
            public string ESLicenseMessage { get; set; }
            /// <summary>
            /// Filled only by GetDesignerLicenseMsg, with a short heading that matches the message
            /// category.
            /// </summary>
            public string LicenseTittle { get; set; }
        }
    }

    /// <summary>
    /// The cryptography helper class to encrypt/decrypt and compare secure key.
    /// </summary>  
    internal sealed class CryptoHelper
    {
        /// <summary>
        /// Method to encrypt the text.
        /// </summary>
        /// <returns>Returns the encrypted text.</returns>
        internal string EncryptData(string plainText)
        {
            try
            {
                // The output is the IV followed by the ciphertext, Base64-encoded. Aes.Create
                // defaults to CBC mode, so the same key and IV must be used again when decrypting.
                using (Aes aesAlg = Aes.Create())
                {
                    // Both methods read the same key field; changing it makes earlier output
                    // undecryptable.
                    aesAlg.Key = this.encryptionKey;
                    aesAlg.Padding = PaddingMode.PKCS7;

                    // Generate random Initialization Vector (IV)
                    aesAlg.GenerateIV();

                    // Create encryptor object
                    ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                    // The IV goes into the stream before any ciphertext, so DecryptData can read
                    // it back from the first block.
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // Prepend IV to encrypted data
                        memoryStream.Write(aesAlg.IV, 0, aesAlg.IV.Length);

                        // Disposing the CryptoStream writes the final padded block; it must close
                        // before ToArray, or the output is cut short.
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            // The StreamWriter encodes as UTF-8 by default, and the StreamReader
                            // in DecryptData reads it back the same way.
                            using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                            {
                                streamWriter.Write(plainText);
                            }
                        }

                        // Convert encrypted byte array to Base64 string
                        return Convert.ToBase64String(memoryStream.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the plaintext is returned unchanged.
                BoldReports.RDL.Internal.ReportUtil.LogError(null, null, "Failed to encrypt the text", ex, ex.Message + ex.StackTrace, "EncryptData", "CryptoHelper");
            }

            return plainText;
        }

        /// <summary>
        /// Method to decrypt the text.
        /// </summary>
        /// <returns>Returns the decrypted text.</returns>
        internal string DecryptData(string encryptedText)
        {
            try
            {
                // Reverses EncryptData: Base64 decode, take the first block as the IV, then
                // decrypt the rest.
                using (Aes aesAlg = Aes.Create())
                {
                    // Convert encrypted text from Base64 string to byte array
                    byte[] encryptedBytes = Convert.FromBase64String(encryptedText);

                    aesAlg.Key = this.encryptionKey;
                    aesAlg.Padding = PaddingMode.PKCS7;

                    // Read IV from encrypted data byte array
                    byte[] iv = new byte[aesAlg.BlockSize / 8];
                    // BlockSize / 8 is 16 bytes for AES. Input shorter than that makes Array.Copy
                    // throw, which the catch below handles.
                    Array.Copy(encryptedBytes, 0, iv, 0, iv.Length);
                    // The IV comes from the payload itself, so each encrypted value carries its
                    // own random IV.
                    aesAlg.IV = iv;

                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    // Read actual encrypted data from byte array
                    using (MemoryStream memoryStream = new MemoryStream(encryptedBytes, iv.Length, encryptedBytes.Length - iv.Length))
                    {
                        // The stream reads only the bytes after the IV, and the length given
                        // matches the ciphertext size.
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader streamReader = new StreamReader(cryptoStream))
                            {
                                // Padding is checked when the last block is read, so a wrong key
                                // or corrupted data usually throws here.
                                return streamReader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Invalid Base64, a wrong key or bad padding is logged, and the input is returned
                // unchanged.
                BoldReports.RDL.Internal.ReportUtil.LogError(null, null, "Failed to decrypt the text", ex, ex.Message + ex.StackTrace, "DecryptData", "CryptoHelper");
            }

            return encryptedText;
        }

        /// <summary>
        /// The key is shared by EncryptData and DecryptData; both must see the same bytes for a
        /// round trip to work.
        /// </summary>
        private readonly byte[] encryptionKey = Encoding.ASCII.GetBytes("ENCRYPTION_KEY_PLACEHOLDER_32BYT");
    }
}
