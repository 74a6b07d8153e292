using System.Collections.Generic;
using BoldReports.Shared.Serializer.Introspection;

namespace BoldReports.Shared.Serializer
{
    /// <summary>
    /// Base of the converters that turn a value into its client-side JSON text.
    /// </summary>
    public abstract class Converter
    {
        /// <summary>
        /// Builds the dictionary of the values written for the object: each [JsonProperty] member that is to be
        /// serialized, keyed by its JSON name.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected internal virtual IDictionary<string, object> BuildJsonDictionary(object value)
        {
            IDictionary<string, object> dic = new Dictionary<string, object>();
            foreach (JsonMember member in JsonMember.Of(value.GetType()))
            {
                object memberValue;
                if (member.TryGetValue(value, out memberValue))
                    dic[member.Name] = memberValue;
            }
            return dic;
        }

        /// <summary>
        /// Serializes to json.
        /// </summary>
        /// <param name="inputObject">The value to write.</param>
        /// <param name="serializerMode">The serializer mode.</param>
        /// <param name="serializerSettings">The serializer settings.</param>
        /// <returns>The JSON text of the value.</returns>
        public abstract string SerializeToJson(object inputObject, string serializerMode, object serializerSettings);
    }
}
