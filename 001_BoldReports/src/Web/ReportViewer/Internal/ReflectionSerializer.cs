/*
 * Json.NET converter that stores reflection objects as file locations and reloads them from disk.
 * WriteJson turns a List<Assembly>, a Dictionary<string, object> holding Assembly or Type values,
 * or a single Assembly into one JSON string. That string is either the assembly's Location or a
 * JSON document of locations. ReadJson reverses this by loading each assembly by path through
 * GetAssemblyFromLocation, so the paths must still resolve when the value is read back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace BoldReports.Web.ReportViewer.Internal
{
    public class ReflectionSerializer : JsonConverter
    {
        /// <summary>
        /// Claims every type, so wherever this converter is registered it receives values of any
        /// type; ReadJson and WriteJson themselves only recognise the shapes described above.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The value is always a JSON string: a bare location for a single Assembly, otherwise
            // the nested JSON that WriteJson packed. A null or empty value returns null.
            string refValue = (string)reader.Value;
            if (!string.IsNullOrEmpty(refValue))
            {
                // When the target is Assembly, the string is a path and is loaded directly.
                if (objectType.FullName == "System.Reflection.Assembly")
                {
                    return GetAssemblyFromLocation(refValue);
                }
                else if (refValue.Contains("System.Reflection.Assembly") || refValue.Contains("System.Type"))
                {
                    // The string is a JSON object whose keys carry markers added by WriteJson;
                    // each entry is rebuilt into a new dictionary under its unmarked key.
                    Dictionary<string, object> assemblyList = JsonConvert.DeserializeObject<Dictionary<string, object>>(refValue);
                    Dictionary<string, object> assemblyCoulection = new Dictionary<string, object>();
                    foreach (var items in assemblyList)
                    {
                        // Example: key "LibSystem.Reflection.Assembly" with a path value becomes
                        // key "Lib" holding the loaded assembly. When the file is missing, the
                        // entry falls through to the last branch and is kept with its marked key
                        // and path string.
                        if (items.Value is string && items.Key.Contains("System.Reflection.Assembly") && File.Exists(items.Value as string))
                        {
                            Assembly assembly = GetAssemblyFromLocation(items.Value as string);
                            assemblyCoulection.Add(items.Key.ToString().Replace("System.Reflection.Assembly", ""), assembly);

                        }
                        else if (items.Value is string && items.Key.Contains("System.Type") && File.Exists(items.Value as string))
                        {
                            string itemKey = items.Key.ToString();
                            // Splits at the last "-System.Type-". For "Ref-System.Type-Ns.Foo" the
                            // index is 3, so key[0] is "Ref" and key[2] is "Ns.Foo", the full name
                            // looked up in the loaded assembly; GetType returns null if that
                            // assembly has no such type.
                            int separatorIndex = itemKey.LastIndexOf("-System.Type-", StringComparison.Ordinal);
                            string[] key = new string[] { itemKey.Substring(0, separatorIndex), "System.Type", itemKey.Substring(separatorIndex + "-System.Type-".Length) };
                            Assembly assembly = GetAssemblyFromLocation(items.Value as string);
                            assemblyCoulection.Add(key[0], assembly.GetType(key[2]));
                        }
                        else
                        {
                            // Any other entry, including non-string values, is copied unchanged.
                            assemblyCoulection.Add(items.Key, items.Value);
                        }

                    }
                    return assemblyCoulection;

                }
                else
                {
                    // No marker is present, so the string is a JSON array of paths, and the result
                    // is a List<Assembly> in the same order.
                    List<string> assemblyList = JsonConvert.DeserializeObject<List<string>>(refValue);
                    {
                        List<Assembly> assemblyCoulection = new List<Assembly>();
                        foreach (string loc in assemblyList)
                        {
                            Assembly assembly = GetAssemblyFromLocation(loc);
                            assemblyCoulection.Add(assembly);
                        }
                        return assemblyCoulection;

                    }
                }

            }
            return null;

        }

        // Use LoadFrom for cross-platform (windows-linux). Can be used https://learn.microsoft.com/en-us/dotnet/standard/assembly/find
        [SuppressMessage("Microsoft.Reliability", "CA2001: Avoid calling problematic methods")]
        private Assembly GetAssemblyFromLocation(string location)
        {
            return Assembly.LoadFrom(location);
        }

        /// <summary>
        /// Produces the formats ReadJson expects. List and dictionary results are serialized to
        /// JSON first and then written as one string value, which is why ReadJson reads
        /// reader.Value as a string and parses it again.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is List<Assembly>)
            {
                List<string> assemblyCollection = new List<string>();
                foreach (var assembly in value as List<Assembly>)
                {
                    assemblyCollection.Add(assembly.Location);
                }

                writer.WriteValue(JsonConvert.SerializeObject(assemblyCollection));
            }
            else if (value is Dictionary<string, object>)
            {
                Dictionary<string, object> items = new Dictionary<string, object>();
                foreach (var item in value as Dictionary<string, object>)
                {
                    if (item.Value is Assembly)
                    {
                        // The marker is appended with no separator, so key "Lib" becomes
                        // "LibSystem.Reflection.Assembly"; ReadJson strips it again with Replace.
                        items.Add(item.Key + "System.Reflection.Assembly", (item.Value as Assembly).Location);
                    }
                    else if (item.Value is Type)
                    {
                        Type type = (item.Value as Type);
                        // Key, separator and the type's full name are joined so ReadJson can
                        // recover both parts; the value is the location of the assembly that
                        // defines the type.
                        items.Add(item.Key + "-System.Type-" + type.FullName, type.Assembly.Location);
                    }
                    else
                    {
                        items.Add(item.Key, item.Value);
                    }

                }
                writer.WriteValue(JsonConvert.SerializeObject(items));
            }
            else
            {
                // A single Assembly is written as its bare location.
                Assembly assemblyItem = value as Assembly;
                if (assemblyItem != null && assemblyItem.Location != null)
                {
                    writer.WriteValue(assemblyItem.Location);
                }
            }
        }
    }
}
