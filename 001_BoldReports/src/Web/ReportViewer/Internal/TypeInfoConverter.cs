/*
 * When ReportUtil.IsSerializer is set, WriteJson turns a value into a JSON string that carries the
 * value's own JSON plus a "$type" entry with its assembly-qualified type name. ReadJson parses
 * such a string, resolves that type name and deserializes the rest into the resolved type. Arrays
 * carry the type as an extra trailing object, and other values carry it as a property. When the
 * flag is off, both directions hand the work to the supplied serializer.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BoldReports.Base.Utils;

namespace BoldReports.Web.ReportViewer.Internal
{
    /// <summary>
    /// Custom convertor for ReportUI.
    /// </summary>
    public class TypeInfoConverter : JsonConverter
    {
        /// <summary>
        /// Get value indicating whether the JSON serializer can write out.
        /// </summary>
        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// Get value indicating whether the JSON serializer can read in.
        /// </summary>
        public override bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// Return the value indicating whether JSON serializer can convert object.
        /// </summary>
        /// <param name="objectType">Specify object type.</param>
        /// <returns>Rturn value.</returns>
        public override bool CanConvert(Type objectType)
        {
            // Returning true for every type means the converter applies wherever it is attached.
            return true;
        }

        /// <summary>
        /// Read Json Serialized object.
        /// </summary>
        /// <param name="reader">Specify Json reader.</param>
        /// <param name="objectType">Specify object type.</param>
        /// <param name="existingValue">Specify existing value.</param>
        /// <param name="serializer">Specify JSON serializer.</param>
        /// <returns>Return the object.</returns>
        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer)
        {
            if (ReportUtil.IsSerializer)
            {
                // A non-empty string is the wrapped text that WriteJson produces, so it is parsed.
                // A null or empty value instead loads the token at the reader's position, so plain
                // objects and arrays are also accepted.
                var str = (string)reader.Value;
                string typeName = null;
                string value = null;
                JToken token = null;

                if (!string.IsNullOrEmpty(str))
                {
                    token = JToken.Parse(str);
                }
                else
                {
                    token = JToken.Load(reader);
                }
                
                // Only object and array tokens carry a type name, so any other token leaves
                // typeName and value null.
                switch (token.Type)
                {   
                    case JTokenType.Object:
                        ReadObjectTypeFromJObject((JObject)token, out typeName, out value);
                        break;
                    case JTokenType.Array:
                        ReadObjectTypeFromJArray((JArray)token, out typeName, out value);
                        break;
                    default:
                        break;
                }            

                // This resolves the assembly-qualified name that WriteJson stored. It yields null
                // when no such type can be found.
                var type = Type.GetType(typeName);

                // The resolved type must be assignable to the requested type. For example, a
                // List<string> read for an IEnumerable<string> target passes, while an unrelated
                // type raises JsonSerializationException.
                if (type != null && objectType != null && !objectType.IsAssignableFrom(type))
                {
                    throw new JsonSerializationException(
                        string.Format("Type '{0}' is not compatible with '{1}'.", type.FullName, objectType.FullName));
                }

                // The value is the token text after the type marker has been removed.
                return JsonConvert.DeserializeObject(value, type);
            }
            else
            {
                return serializer.Deserialize(reader);
            } 
        }

        private void ReadObjectTypeFromJArray(JArray jArray, out string typeName, out string value)
        {
            // The marker is expected as the final element, matching what WriteJson appends. For
            // example, ["a","b",{"$type":"T"}] gives typeName T and value ["a","b"].
            var lastToken = jArray[jArray.Count - 1];
            typeName = (lastToken as JObject).GetValue("$type").ToString();
            jArray.RemoveAt(jArray.Count - 1);
            value = jArray.ToString();
        }

        private void ReadObjectTypeFromJObject(JObject jObject, out string typeName, out string value)
        {
            typeName = jObject.GetValue("$type").ToString();
            // Removing the marker keeps it from being read as a member of the target type.
            jObject.Remove("$type");
            value = jObject.ToString();
        }

        /// <summary>
        /// Write json serializaed object.
        /// </summary>
        /// <param name="writer">Specify Json writer.</param>
        /// <param name="value">Specify value.</param>
        /// <param name="serializer">Specify JSON serializer.</param>
        public override void WriteJson(
            JsonWriter writer,
            object value,
            JsonSerializer serializer)
        {
            if (ReportUtil.IsSerializer)
            {
                string stringValue = null;
                try
                {
                    // JArray.FromObject throws for values that do not serialize to a JSON array,
                    // which sends them to the object path below.
                    var arrayArchetype = JArray.FromObject(value);
                    var type = value.GetType();
                    arrayArchetype.Add(new JObject(new JProperty("$type", type.AssemblyQualifiedName)));
                    stringValue = JsonConvert.SerializeObject(arrayArchetype);
                }
                catch
                {
                    var objectArchetype = JObject.FromObject(value);
                    var type = value.GetType();
                    objectArchetype.Add(new JProperty("$type", type.AssemblyQualifiedName));
                    stringValue = JsonConvert.SerializeObject(objectArchetype);
                }                
                // The wrapped JSON is written as one string value, so the outer document holds
                // escaped JSON text that ReadJson parses a second time.
                writer.WriteValue(stringValue);
            }
            else
            {
                serializer.Serialize(writer, value);
            }
        }
    }
}
