/*
 * Bundles a name with a DataSet and its DataSource so Json.NET serializes all three as one object.
 */
using Newtonsoft.Json;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.Data
{
    [JsonObject]
    internal class DataSetInformation
    {

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public DataSet DataSet { get; set; }

        [JsonProperty]
        public DataSource DataSource { get; set; }
    }
}
