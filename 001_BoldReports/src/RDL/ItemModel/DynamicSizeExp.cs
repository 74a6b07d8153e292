using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Expression key of the dynamic height or width of a chart, with the size of the item it falls back to.
    /// </summary>
    [JsonObject]
    internal class DynamicSizeExp
    {
        [JsonProperty]
        public string Value { get; set; }

        [JsonProperty]
        public Size DefaultSize { get; set; }
    }
}
