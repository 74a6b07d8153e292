using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Syncfusion.XlsIO;
using System.IO;
using System.Diagnostics;
using BoldReports.RDL.Data;
using BoldReports.RDL.ItemModel;
using Bold.Licensing;
using Syncfusion.Licensing;
using System.Data;
using System.Security.Cryptography;
using System.Reflection;

namespace BoldReports.Base.Utils
{
    /// <summary>
    /// Refers to inner engine setting
    /// </summary>
    [JsonObject]
    internal class ReportUtil
    {
#region Internal properties

        [ThreadStatic]
		[JsonProperty]
		internal static RDLType RDLType = RDLType.None;

		[ThreadStatic]
		[JsonProperty]
		internal static string? DefaultFontFamily;

		[ThreadStatic]
		[JsonProperty]
		internal static bool IsSerializer;

#endregion Internal properties

#region Internal Methods
		/// <summary>
		/// Reset the constant declared in ReportUtil
		/// </summary>
		internal static void ResetDefaults()
		{
			RDLType = RDLType.None;
			DefaultFontFamily = null;
		}


        /// <summary>
        /// Trim end of the given string
        /// </summary>
        /// <param name="Source">Soruce string</param>
        /// <param name="Find">String to find</param>
        /// <returns>Trimmed string</returns>
        public static string TrimEnd(string Source, string Find)
        {
            int i = Source.LastIndexOf(Find, StringComparison.Ordinal);

            if (i == -1 || i != Source.Length - Find.Length)
                return Source;

            return Source.Remove(i, Find.Length);
        }

        /// <summary>
        /// Parse the given string as an integer value.
        /// </summary>
        /// <param name="value">String to parse</param>
        /// <returns>Parsed value, or 0 when parsing fails</returns>
        public static int GetInt(string value)
        {
            try
            {
                return int.Parse(value);
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Parse the given string as a float value.
        /// </summary>
        /// <param name="value">String to parse</param>
        /// <returns>Parsed value, or 0 when parsing fails</returns>
        public static float GetFloat(string value)
        {
            try
            {
                return float.Parse(value, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return 0f;
        }

        /// <summary>
        /// Parse the given string as a double value.
        /// </summary>
        /// <param name="value">String to parse</param>
        /// <returns>Parsed value, or 0 when parsing fails</returns>
        public static double GetDouble(string value)
        {
            try
            {
                return double.Parse(value, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return 0d;
        }

        /// <summary>
        /// Parse the given string as a boolean value.
        /// </summary>
        /// <param name="value">String to parse</param>
        /// <returns>True when the string is "true" in any case, otherwise false</returns>
		public static bool GetBoolean(string value)
        {
            try
            {
                if (value.ToLower() == "true") return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Get the color string without an opaque alpha part.
        /// </summary>
        /// <param name="color">Color string</param>
        /// <returns>Converted color string</returns>
		public static string? GetColorString(string? color)
		{
			if (!string.IsNullOrEmpty(color))
			{
				if (color.ToLower().StartsWith("#ff") && color.Length == 9)
				{
					return string.Concat("#", color.Substring(3));
				}
				else if (color.Equals("#00ffffff"))
				{
					return "Transparent";
				}
				else
					return color;
			}
			return null;
		}

		public static string? GetARGBColorString(string? color)
		{
			if (!string.IsNullOrEmpty(color))
			{
				if (color.ToLower().StartsWith("#") && color.Length == 9)
				{
					string hexValue = color.Substring(1);
					string reversedHex = hexValue.Substring(2) + hexValue.Substring(0,2);
					return "#" + reversedHex;
				}
				else
					return color;
			}
			return null;
		}

		/// <summary>
		/// Get the invariant string value for the given value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string GetString(object value)
        {
			if (value != null)
			{
				if (value is bool)
				{
					return value.ToString().ToLower();
				}
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			return string.Empty;
        }

        /// <summary>
        /// Get capitalized boolean valued string "True" or "False" for true or false.
        /// </summary>
        /// <param name="value">Boolean value to convert</param>
        /// <returns>String "True" or "False"</returns>
		public static string GetBoolString(object value)
        {
            if (value != null && value is bool)
            {
                return ((bool)value) ? "True" : "False";
            }
            else if (value != null)
            {
                string stringValue = value.ToString();
                if (string.Equals(stringValue, "false", StringComparison.OrdinalIgnoreCase))
                {
                    return "False";
                }
                else if (string.Equals(stringValue, "true", StringComparison.OrdinalIgnoreCase))
                {
                    return "True";
                }
                return stringValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// Converts the string normal xml value to syncfusion value
        /// </summary>
        /// <param name="value">value to be converted</param>
        /// <returns>Returns the reversed value for the sampled value</returns>
        internal static string GetLegendReversed(object value)
        {
            if (value != null)
            {
                string stringValue = value.ToString();
                if (string.Equals(stringValue, "0", StringComparison.OrdinalIgnoreCase))
                {
                    return "Auto";
                }
                else if (string.Equals(stringValue, "1", StringComparison.OrdinalIgnoreCase))
                {
                    return "True";
                }
                else if (string.Equals(stringValue, "2", StringComparison.OrdinalIgnoreCase))
                {
                    return "False";
                }
                return stringValue;
            }
            return "Auto";
        }

        /// <summary>
        /// Get  boolean valued string "True" or "False" for true or false.
        /// </summary>
        /// <param name="value">Boolean value to convert</param>
        /// <returns>String "True" or "False"</returns>
        public static string GetBoolTypeString(object value)
        {
            if (value != null && value is bool)
            {
                return ((bool)value) ? "True" : "False";
            }
            else if (value != null)
            {
                string stringValue = value.ToString();

                if (string.Equals(stringValue, "false", StringComparison.OrdinalIgnoreCase))
                {
                    return "false";
                }
                else if (string.Equals(stringValue, "true", StringComparison.OrdinalIgnoreCase))
                {
                    return "true";
                }
                return stringValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// Check the placed value is numeric value or not. If it is numeric, return true else return false.
        /// </summary>
        /// <param name="value">value to check</param>
        /// <returns>Returns true if the placed value is numeric else returns false.</returns>
        public static bool IsNumeric(object value)
        {
            return value is sbyte
                   || value is byte
                   || value is short
                   || value is ushort
                   || value is int
                   || value is uint
                   || value is long
                   || value is ulong
                   || value is float
                   || value is double
                   || value is decimal;
        }

        /// <summary>
        /// Get size in string format.
        /// </summary>
        /// <param name="Size">Size value.</param>
        /// <returns>String representation of the given metric.</returns>
        internal static string GetSizeString(Size Size)
        {
            return Size.size;
        }

        /// <summary>
        /// Get the font family for the report item
        /// </summary>
        /// <param name="font_family"></param>
        /// <returns></returns>
        internal static string GetRDLFontFamily(string font_family)
        {
            if (RDLType == RDLType.RDL2016 && string.IsNullOrEmpty(font_family) && !string.IsNullOrEmpty(DefaultFontFamily))
            {
                return DefaultFontFamily!;
            }

            if (string.IsNullOrEmpty(font_family))
                return "Arial";

            return font_family;
        }

        /// <summary>
        /// Check the given font family is valid or not.
        /// </summary>
        /// <param name="fontFamily">Given font family.</param>
        /// <returns>True when font family is valid. Otherwise false.</returns>
        internal static bool IsValidFontFamily(string fontFamily)
        {
            if (RDLType == RDLType.RDL2016)
            {

                return !string.IsNullOrEmpty(fontFamily) && !fontFamily.Equals(DefaultFontFamily);
            }
            else
            {
                return fontFamily != null && !fontFamily.Equals("Arial");
            }

        }

		/// <summary>
		/// Get the credential retrieval for the report item
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal static Server.CredentialRetrievalEnum GetCredentialRetrieval(string value)
		{
			switch (value.ToLower())
			{
				case "integrated":
					return Server.CredentialRetrievalEnum.Integrated;
				case "prompt":
					return Server.CredentialRetrievalEnum.Prompt;
				case "store":
					return Server.CredentialRetrievalEnum.Store;
				default:
					return Server.CredentialRetrievalEnum.None;
			}
		}

		/// <summary>
		/// Run an active GC pass
		/// </summary>
		internal static void DoForceGC()
		{
			GC.Collect(1, GCCollectionMode.Forced, true);
			GC.Collect(2, GCCollectionMode.Forced, true);
			GC.Collect(3, GCCollectionMode.Forced, true);
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}
		#endregion Internal Methods

		/// <summary>
		/// Returns license validation status in Syncfusion
		/// </summary>
		/// <returns></returns>
		internal static BoldLicense GetLicenseValidation()
		{
			FusionLicenseProvider.IsBoldLicenseValidation = true;
			string licenseType = LicenseProvider.GetLicenseType();
			bool isESUser = false;
			bool isLicenseExpire = false;
			string eSLicenseMessage = string.Empty;
			if (BoldLicenseProvider.IsESUser)
			{
				eSLicenseMessage = licenseType;
				if (string.IsNullOrEmpty(licenseType))
				{
					eSLicenseMessage = "This application was built using an invalid license. Please include the reporting license to perform full-fledged report designing actions like open, save, and export the report. For more information, refer to this help topic (https://help.vendor.example/embedded-reporting/licensing/licensing-errors/#invalid-token).";
				}
				isESUser = true;
			}
			else if (!string.IsNullOrEmpty(licenseType))
			{
				isLicenseExpire = true;
			}
			return new BoldLicense()
			{
				IsESUser = isESUser,
				IsLicenseExpire = isLicenseExpire,
				LicenseMessage = licenseType,
				ESLicenseMessage = eSLicenseMessage
			};
		}

		/// <summary>
		/// Returns license validation status
		/// </summary>
		internal static BoldLicense GetLicenseMsg()
		{
			BoldLicense License = new BoldLicense();
			BoldLicense tempObject = null;
			tempObject = GetLicenseValidation();
			if (tempObject != null && !string.IsNullOrEmpty(tempObject.LicenseMessage))
			{
				License.LicenseMessage = tempObject.LicenseMessage;
				License.IsESUser = tempObject.IsESUser;
				License.IsLicenseExpire = tempObject.IsLicenseExpire;
			}
			return License;
		}

		/// <summary>
		/// Returns license validation status to Designer
		/// </summary>
		/// <param name="License">BoldLicense Validation</param>
		internal static BoldLicense GetDesignerLicenseMsg(BoldLicense License)
		{
			BoldLicense designerLicense = new BoldLicense();
			if (License != null && !string.IsNullOrEmpty(License.LicenseMessage))
			{
				designerLicense.IsESUser = License.IsESUser;
				designerLicense.ESLicenseMessage = License.ESLicenseMessage;
				designerLicense.IsLicenseExpire = License.IsLicenseExpire;
			}
			return designerLicense;
		}

		/// <summary>
		/// Get the string value of the given key from the dictionary
		/// </summary>
		/// <param name="jsonArray"></param>
		/// <param name="key"></param>
		internal static string? GetJsonValue(Dictionary<string, object?>? jsonArray, string key)
		{
			string? value = null;
			if (jsonArray != null && jsonArray.ContainsKey(key) && (jsonArray[key] != null))
			{
                value = jsonArray[key]!.ToString();
            }

			return value;
		}

		#region pdf rendering
		/// <summary>
		/// Check whether the text contains the UTF 8 characters or not.
		/// </summary>
		/// <param name="text">Text to check</param>
		/// <returns>Bool value representing whether the text contains UTF 8 characters or not</returns>
		internal static bool IsUnicode(string text)
		{
            try
            {
				if(!string.IsNullOrEmpty(text))
					return Encoding.UTF8.GetByteCount(text) != text.Length;
            }
            catch { }
			return false;
		}

		/// <summary>
		/// Get the font style of the text run
		/// </summary>
		/// <param name="run"></param>
		/// <returns></returns>
		internal static System.Drawing.FontStyle GetFontStyle(TextRunExpval run)
		{
			System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;

			if (run.Style.Font.FontStyle == FontStyle.Italic)
			{
				fontStyle |= System.Drawing.FontStyle.Italic;
			}

			if (!string.IsNullOrEmpty(run.Style.TextDecoration))
			{
				string decoration = run.Style.TextDecoration.ToLower();
				if (decoration == "underline")
				{
					fontStyle |= System.Drawing.FontStyle.Underline;
				}
				else if (decoration == "linethrough")
				{
					fontStyle |= System.Drawing.FontStyle.Strikeout;
				}
			}

			FontWeight fontWeight = run.Style.Font.FontWeight;
			if (fontWeight == FontWeight.Bold || fontWeight == FontWeight.Bolder || fontWeight == FontWeight.Heavy || fontWeight == FontWeight.SemiBold)
			{
				fontStyle |= System.Drawing.FontStyle.Bold;
			}

			return fontStyle;
		}
		#endregion

		/// <summary>
		/// Convert value from pixel to point.
		/// </summary>
		/// <param name="value">Pixel value</param>
		/// <returns>Converted point value</returns>
		internal static float PixelToPoint(double value)
		{
			return Convert.ToSingle(value) * 0.75f;
		}

		/// <summary>
		/// Convert value from point to pixel.
		/// </summary>
		/// <param name="value">Point value</param>
		/// <returns>Converted pixel value</returns>
		internal static float PointToPixel(double value)
		{
			return Convert.ToSingle(value) / 0.75f;
		}

		/// <summary>
		/// Check whether the text is having RTL culture.
		/// </summary>
		/// <param name="TextRunCulture">Language code for text</param>
		/// <returns>Bool indicates whether text is having RTL culture</returns>
		internal static bool IsRTL(string? TextRunCulture)
		{
			try
			{
				return !string.IsNullOrEmpty(TextRunCulture) && CultureInfo.GetCultureInfoByIetfLanguageTag(TextRunCulture).TextInfo.IsRightToLeft;
			}
			catch (CultureNotFoundException)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the text unchanged.
		/// </summary>
		/// <param name="value">Value to return</param>
		/// <returns>The given value</returns>
		internal static string? EncryptString(string? value)
		{
			return value;
		}

		/// <summary>
		/// Returns the text unchanged.
		/// </summary>
		/// <param name="value">Value to return</param>
		/// <returns>The given value</returns>
		internal static string? DecryptString(string? value)
		{
			return value;
		}

        /// <summary>
        /// Helps to include raw data into the excel.
        /// </summary>
        /// <param name="reportModel">Report model.</param>
        /// <param name="workbook">Workbook.</param>
        internal static void IncludeRawData(ReportModel reportModel, IWorkbook workbook)
        {
            if (workbook == null
                || reportModel == null
                || reportModel.BodyReportItemModels == null
                || reportModel.BodyReportItemModels.Count <= 0
                || reportModel.DataSetDetails == null
                || reportModel.DataSetDetails.Count <= 0)
            {
                return;
            }

            List<string> dataSetGeneratedSheetsName = new List<string>();
            List<string?> workbookSheetNames = new List<string?>();
            foreach (IWorksheet worksheet in workbook.Worksheets)
            {
                workbookSheetNames.Add(((ITabSheet)worksheet).Name);
            }
#nullable disable
            foreach (IReportItemModeler reportItemModel in reportModel.BodyReportItemModels)
            {
                if (reportItemModel.DataSetName == null || dataSetGeneratedSheetsName.Contains(reportItemModel.DataSetName))
                {
                    continue;
                }

                // Excel allows only 31 characters.
                string dataSetModifiedName = reportItemModel.DataSetName.Length > 28 ? reportItemModel.DataSetName.Substring(0, 28) : reportItemModel.DataSetName;
                if (workbookSheetNames.Contains(dataSetModifiedName, StringComparer.OrdinalIgnoreCase))
                {
                    for (int i = 1; i <= 99; i++)
                    {
                        if (!workbookSheetNames.Contains(dataSetModifiedName + "_" + i.ToString(), StringComparer.OrdinalIgnoreCase))
                        {
                            dataSetModifiedName = dataSetModifiedName + "_" + i.ToString();
                            break;
                        }
                    }
                }
                dataSetGeneratedSheetsName.Add(reportItemModel.DataSetName);
                workbookSheetNames.Add(dataSetModifiedName);
                IWorksheet worksheet1 = workbook.Worksheets.Create(dataSetModifiedName);
                DataSetInformation dataSetInformation = reportItemModel.Model.ProcessedData.dataSetCollection.Where(dataSet => dataSet.Name == reportItemModel.DataSetName).FirstOrDefault();
                if (dataSetInformation != null && dataSetInformation.DataSet != null && dataSetInformation.DataSet.Fields != null && dataSetInformation.DataSet.Fields.Count > 0)
                {
                    List<string> dataSetFields = dataSetInformation.DataSet.Fields.Select(field => field.Name).ToList();
                    List<ReportData> datas = reportItemModel.Model.ProcessedData.GetDataSource(reportItemModel.DataSetName) as List<ReportData>;
                    if (datas != null && datas.Count > 0)
                    {
                        for (int headerIndex = 0; headerIndex < dataSetFields.Count; headerIndex++)
                        {
                            worksheet1.Range[1, headerIndex + 1].Text = dataSetFields[headerIndex];
                        }
                        for (int rowIndex = 0; rowIndex < datas.Count; rowIndex++)
                        {
                            if (datas[rowIndex] != null)
                            {
                                for (int columnIndex = 0; columnIndex < dataSetFields.Count; columnIndex++)
                                {
                                    string name = dataSetFields[columnIndex];
                                    IRange? range = worksheet1.Range[rowIndex + 2, columnIndex + 1];
                                    object value = null;
                                    if (reportModel.IsRDLC)
                                    {
                                        if (datas[rowIndex].ObjectData != null)
                                        {
                                            switch (datas[rowIndex].ObjectData)
                                            {
                                                case DataRow row:
                                                    if (row.Table != null && row.Table.Columns.Contains(name))
                                                    {
                                                        value = row[name];
                                                    }

                                                    break;

                                                case DataRowView row:
                                                    if (row.Row?.Table != null && row.Row.Table.Columns.Contains(name))
                                                    {
                                                        value = row.Row[name];
                                                    }

                                                    break;

                                                case System.Collections.IDictionary dictionary:
                                                    if (dictionary.Contains(name))
                                                    {
                                                        value = dictionary[name];
                                                    }

                                                    break;

                                                default:
                                                    PropertyInfo property = datas[rowIndex].ObjectData.GetType().GetProperty(name);
                                                    if (property is not null && property.CanRead)
                                                    {
                                                        value = property.GetValue(datas[rowIndex].ObjectData);
                                                    }

                                                    break;
                                            }

                                            if (object.Equals(value, DBNull.Value))
                                            {
                                                value = null;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (datas[rowIndex].HashTable.ContainsKey(name))
                                        {
                                            value = datas[rowIndex].HashTable[name];
                                        }
                                    }

                                    if (value != null)
                                    {
                                        switch (value.GetType().FullName)
                                        {
                                            case "System.Decimal":
                                            case "System.Byte":
                                            case "System.SByte":
                                            case "System.UInt16":
                                            case "System.UInt32":
                                            case "System.UInt64":
                                            case "System.long":
                                            case "System.float":
                                            case "System.Int16":
                                            case "System.Int32":
                                            case "System.Int64":
                                            case "System.Single":
                                            case "System.Double":
                                                range.Number = Convert.ToDouble(value);

                                                break;
                                            case "System.DateTime":
                                                range.DateTime = (DateTime)value;

                                                break;
                                            case "System.Boolean":
                                                range.Boolean = (Boolean)value;

                                                break;
                                            case "System.String":
                                                range.Text = value as string;

                                                break;
                                            case "System.Guid":
                                            case "System.Char":
                                                range.Text = value.ToString();

                                                break;
                                        }
                                    }
                                }
                            }
                        }

                        worksheet1.ListObjects.Create(dataSetModifiedName, worksheet1[1, 1, (datas.Count + 1), dataSetFields.Count]);
                    }
                }
            }
#nullable enable
        }

        [JsonObject]
		public class BoldLicense
		{
			/// <summary>
			/// Specifies whether the license key is for embedded user or not.
			/// </summary>
			[JsonProperty]
			public bool IsESUser { get; set; }

			/// <summary>
			/// Specifies whether license is expired or not.
			/// </summary>
			[JsonProperty]
			public bool IsLicenseExpire { get; set; }

			/// <summary>
			/// License message.
			/// </summary>
			[JsonProperty]
			public string? LicenseMessage { get; set; }

            /// <summary>
            /// ESLiense message.
            /// </summary>
            [JsonProperty]
            public string? ESLicenseMessage { get; set; }

            /// <summary>
            /// License Title to show in the falback message.
            /// </summary>
            public string? LicenseTittle { get; set; }
		}
	}

    internal sealed class CryptoHelper
	{
		readonly byte[] encryptionKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
						0x00, 0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00 };

		internal string? EncryptData(string plainText)
		{
			try
			{
				using (Aes aes = Aes.Create())
				{
					aes.Key = encryptionKey;
					aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
					aes.GenerateIV();

					ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

					using (MemoryStream ms = new MemoryStream())
					{
						ms.Write(aes.IV, 0, aes.IV.Length);
						using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
						using (StreamWriter sw = new StreamWriter(cs))
						{
							sw.Write(plainText);
						}

						return Convert.ToBase64String(ms.ToArray());
					}
				}
			}
			catch (Exception ex)
			{
				BoldReports.RDL.Internal.ReportUtil.LogError(null, null, "Failed to encrypt the text", ex, ex.Message + ex.StackTrace, "EncryptData", "CryptoHelper");
			}

			return plainText;
		}

		internal string? DecryptData(string encryptedText)
		{
			try
			{
				using (Aes aes = Aes.Create())
				{
					byte[] cipherText = Convert.FromBase64String(encryptedText);

					aes.Key = encryptionKey;
					aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

					byte[] iv = new byte[aes.BlockSize / 8];
					Array.Copy(cipherText, 0, iv, 0, iv.Length);
					aes.IV = iv;

					ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

					using (MemoryStream ms = new MemoryStream(cipherText, iv.Length, cipherText.Length - iv.Length))
					using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
					using (StreamReader sr = new StreamReader(cs))
					{
						return sr.ReadToEnd();
					}
				}
			}
			catch (Exception ex)
			{
				BoldReports.RDL.Internal.ReportUtil.LogError(null, null, "Failed to decrypt the text", ex, ex.Message + ex.StackTrace, "DecryptData", "CryptoHelper");
			}
			return encryptedText;
		}
	}
}
