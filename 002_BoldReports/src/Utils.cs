using System;
using System.Collections.Generic;
using System.Reflection;
using BoldReports.Models;
using BoldReports.Shared.Serializer;

namespace BoldReports
{
    /// <summary>
    /// Helper methods shared by the controls and their models.
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Gets whether the controls render unobtrusively, each with its own script element: the
        /// AppContext switch "BoldReports.UnObtrusive" (off unless set).
        /// </summary>
        internal static bool IsUnObtrusive()
        {
            bool enabled;
            return AppContext.TryGetSwitch("BoldReports.UnObtrusive", out enabled) && enabled;
        }

        /// <summary>
        /// Gets whether the unobtrusive scripts are collected and rendered by the script manager: the
        /// AppContext switch "BoldReports.UnObtrusiveInScriptManager" (off unless set).
        /// </summary>
        internal static bool IsUnObtrusiveInScriptManager()
        {
            bool enabled;
            return AppContext.TryGetSwitch("BoldReports.UnObtrusiveInScriptManager", out enabled) && enabled;
        }

        /// <summary>
        /// Escapes a value for the unobtrusive markup.
        /// </summary>
        internal static string EscapeString(string value)
        {
            return HttpUtility.HtmlAttributeEncode(value);
        }

        /// <summary>
        /// Fills the key value list from the dictionaries, one entry for each of their pairs.
        /// </summary>
        internal static void KeyValueToDictionary(List<KeyValue> keyValues, List<Dictionary<string, object>> dictionaries)
        {
            keyValues.Clear();
            foreach (var dictionary in dictionaries)
            {
                foreach (var pair in dictionary)
                {
                    keyValues.Add(new KeyValue { Key = pair.Key, Value = pair.Value });
                }
            }
        }

        /// <summary>
        /// Returns true when the two models differ in a serialized property.
        /// </summary>
        internal static bool PropertyCompare(object first, object second)
        {
            var serializer = new SerializeObject();
            return serializer.SerializeToJson(first) != serializer.SerializeToJson(second);
        }

        /// <summary>
        /// Gets the type info of the type.
        /// </summary>
        internal static TypeInfo GetTypeInfo(Type type)
        {
            return type.GetTypeInfo();
        }
    }
}
