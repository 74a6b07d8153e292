/*
 * Writes the data bound to a DataManager or a report data source (a collection, a DataTable, an
 * anonymous object) as JSON text through JavaScriptSerializer, with the caller's
 * Newtonsoft.Json serializer settings when given.
 */
using Newtonsoft.Json;

namespace BoldReports.Shared.Serializer
{
    /// <summary>
    /// Represents the DataManagerConverter class.
    /// </summary>
    public class DataManagerConverter : Converter
    {
        /// <summary>
        /// Serializes the data to json.
        /// </summary>
        /// <param name="inputObject">The data.</param>
        /// <param name="serializerMode">The serializer mode.</param>
        /// <param name="serializerSettings">The Newtonsoft.Json serializer settings, or null.</param>
        /// <returns></returns>
        public override string SerializeToJson(object inputObject, string serializerMode, object serializerSettings)
        {
            return new JavaScriptSerializer().Serialize(inputObject, serializerSettings as JsonSerializerSettings);
        }
    }
}
