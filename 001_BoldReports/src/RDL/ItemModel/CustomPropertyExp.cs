/*
 * Holds one custom property as a name and value pair, both strings.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class CustomPropertyExp
    {
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Value { get; set; }
    }
}
