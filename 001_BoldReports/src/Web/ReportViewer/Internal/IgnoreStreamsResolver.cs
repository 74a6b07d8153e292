/*
 * Contract resolver that drops stream-typed members from Json.NET serialization. Any property
 * whose type is Stream, a Stream subclass, or Dictionary<string, Stream> (or a subclass of it) is
 * marked ignored.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;


namespace BoldReports.Web.ReportViewer.Internal
{
    /// <summary>
    /// This class is used to Ignore stream objects during serialization
    /// </summary>
    public class IgnoreStreamsResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            if (typeof(Stream).IsAssignableFrom(property.PropertyType) || typeof(Dictionary<string, Stream>).IsAssignableFrom(property.PropertyType))
            {
                property.Ignored = true;
            }
            // Clearing these predicates means no ShouldSerialize or ShouldDeserialize condition
            // gates the remaining properties, so only Ignored and the serializer settings decide
            // whether each one is written or read.
            property.ShouldSerialize = null;
            property.ShouldDeserialize = null;
            return property;
        }
    }

}
