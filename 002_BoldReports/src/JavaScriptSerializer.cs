/*
 * Wraps Newtonsoft JsonConvert. Serialize passes optional settings through, Deserialize targets a
 * given runtime type, and DeserializeObject returns Json.NET's untyped result, such as a JObject.
 */
using global::Newtonsoft.Json;
using System;

namespace BoldReports
{
	internal class JavaScriptSerializer
	{
        public int MaxJsonLength { get; internal set; }
        internal string Serialize(object obj, JsonSerializerSettings settings = null)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }
        internal object Deserialize(string str, System.Type type)
        {
            return JsonConvert.DeserializeObject(str, type);
        }
        internal object DeserializeObject(string str)
        {
            return JsonConvert.DeserializeObject(str);
        }
    }
}
