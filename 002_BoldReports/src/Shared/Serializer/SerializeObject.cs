/*
 * Writes a control model as the object literal its client-side widget is initialised with. Only
 * [JsonProperty] members are written, under their JSON names; a member whose value is null, equal
 * to its [DefaultValue], or refused by ShouldSerialize{Name}() is left out, and so is a nested
 * model with nothing to write. A member's [JsonConverter] writes its value; otherwise nested models
 * are written by the same rules, dictionaries as objects, lists as arrays and other values through
 * Newtonsoft.Json. The result is always an object literal, "{}" when nothing is written.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoldReports.Shared.Serializer.Introspection;
using Newtonsoft.Json;

namespace BoldReports.Shared.Serializer
{
    /// <summary>
    /// Serializes the control models to JSON.
    /// </summary>
    public class SerializeObject : Converter
    {
        /// <summary>
        /// Serializes the model to json.
        /// </summary>
        /// <param name="inputObject">The model.</param>
        /// <returns>The object literal.</returns>
        public string SerializeToJson(object inputObject)
        {
            return SerializeToJson(inputObject, null, null);
        }

        /// <summary>
        /// Serializes the model to json.
        /// </summary>
        /// <param name="inputObject">The model.</param>
        /// <param name="serializerMode">The serializer mode handed to the converters.</param>
        /// <param name="serializerSettings">The serializer settings handed to the converters.</param>
        /// <returns>The object literal.</returns>
        public override string SerializeToJson(object inputObject, string serializerMode, object serializerSettings)
        {
            IList<JsonMember> members = JsonMember.Of(inputObject.GetType());
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> pair in BuildJsonDictionary(inputObject))
            {
                Converter converter = members.First(member => member.Name == pair.Key).Converter;
                string json = converter != null ? converter.SerializeToJson(pair.Value, serializerMode, serializerSettings)
                    : WriteValue(pair.Value, serializerMode, serializerSettings);
                if (json != "{}")
                    pairs.Add(JsonConvert.ToString(pair.Key) + ":" + json);
            }
            return "{" + string.Join(",", pairs) + "}";
        }

        private string WriteValue(object value, string serializerMode, object serializerSettings)
        {
            if (value == null || value is string)
                return JsonConvert.SerializeObject(value);
            if (JsonMember.Of(value.GetType()).Count > 0)
                return SerializeToJson(value, serializerMode, serializerSettings);
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                List<string> pairs = new List<string>();
                foreach (DictionaryEntry entry in dictionary)
                    pairs.Add(JsonConvert.ToString(entry.Key.ToString()) + ":" + WriteValue(entry.Value, serializerMode, serializerSettings));
                return "{" + string.Join(",", pairs) + "}";
            }
            IEnumerable items = value as IEnumerable;
            if (items != null)
                return "[" + string.Join(",", items.Cast<object>().Select(item => WriteValue(item, serializerMode, serializerSettings))) + "]";
            return JsonConvert.SerializeObject(value);
        }
    }
}
