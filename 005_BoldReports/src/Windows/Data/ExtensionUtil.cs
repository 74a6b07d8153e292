/*
 * Static helpers for data access that share no state and can be called in any order. They pull
 * $BR…$ data set placeholders out of query text, read a named custom connection property, pick a
 * data extension for a provider name, and read a design-state value with a fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using BoldReports.Web;

namespace BoldReports.Data
{
    public static class ExtensionUtil
    {
        public static List<string> GetDataSetNamesInQuery(string commandText)
        {
            // The Name group captures word characters only, so "$BRSales$" yields "Sales" while
            // "$BRSales-2$" does not match at all.
            var regexPatten = @"\$BR(?<Name>\w+)\$";
            var dataSetNames = new List<string>();
            try
            {
                // Each pass removes every copy of the placeholder it found, so duplicates are
                // listed once, in order of first appearance: "$BRA$ $BRB$ $BRA$" gives [A, B]. A
                // null commandText throws inside the try, and the method then returns an empty
                // list.
                while (true)
                {
                    Match match = Regex.Match(commandText, regexPatten);
                    if (!match.Success)
                    {
                        break;
                    }
                    var d = match.Groups["Name"].ToString();
                    dataSetNames.Add(d);
                    commandText = commandText.Replace("$BR" + d + "$", "");
                }
            }
            catch
            {
            }
            return dataSetNames;
        }

        public static string GetCustomProperty(string key,ConnectionProperties connectionProperties)
        {
            string value = string.Empty;
            if (connectionProperties != null && connectionProperties.CustomProperties != null)
            {
                // The name comparison is ordinal and case-sensitive. An absent key gives null,
                // while null properties or null custom properties give an empty string.
                value = connectionProperties.CustomProperties.FirstOrDefault(prop => prop.Name == key)?.Value;
            }
            return value;
        }

        public static IDataExtension GetDataExtensionObject(string dataProvider)
        {
            // Matching ignores case, so "SQL" and "SqlAzure" both get the SQL extension, and a
            // null dataProvider throws here. Other names go to ReportExtensionHelper, and any
            // result that is not an IDataExtension becomes null.
            if (dataProvider.ToLower() == "sql" || dataProvider.ToLower() == "sqlazure" || dataProvider.ToLower() == "amazonrds_sqlserver")
            {
                return new SqlDataExtension();
            }
            else if (dataProvider.ToLower() == "odbc")
            {
                return new OdbcDataExtension();
            }
            else if (dataProvider.ToLower() == "oledb")
            {
                return new OleDbDataExtension();
            }
            else
            {
                return ReportExtensionHelper.GetExtensionObject(dataProvider, ExtensionType.Datasource) as IDataExtension;
            }
        }

        public static string GetDesignStateProperty(this System.Collections.Generic.IDictionary<string, object> properties, string key, string defaultValue)
        {
            // A null dictionary, a missing key and a null value all fall back to defaultValue; any
            // other value goes through ToString.
            if (properties != null && properties.TryGetValue(key, out var value) && value != null)
            {
                return value.ToString();
            }
            return defaultValue;
        }
    }
}
