/*
 * Json.NET converter that writes a MemoryStream as a Base64 string and reads such a string back
 * into a new MemoryStream over the decoded bytes. It applies only to values declared exactly as
 * Stream.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;

namespace BoldReports.Web.ReportViewer.Internal
{
    public class StreamToBase64StringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Stream);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string base64String = (string)reader.Value;
            if (!string.IsNullOrEmpty(base64String))
            {
                // Decode from Base64
                byte[] bytes = Convert.FromBase64String(base64String);
                MemoryStream stream = new MemoryStream(bytes);
                return stream;
            }
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            MemoryStream stream = (MemoryStream)value;
            // A null or empty stream is written as JSON null, so it reads back as null rather than
            // an empty stream. Writing rewinds to position 0 and leaves the position at the end.
            if (stream != null && stream.Length > 0)
            {
                byte[] bytes = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(bytes, 0, ((int)stream.Length));
                // Encode to Base64
                string base64String = Convert.ToBase64String(bytes);
                writer.WriteValue(base64String);
            }
            else
            {
                writer.WriteNull();
            }
        }
    }

}
