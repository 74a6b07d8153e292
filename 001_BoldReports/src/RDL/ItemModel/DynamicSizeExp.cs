using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Expression key of the dynamic height or width of a chart.
    /// </summary>
    [JsonObject]
    internal class DynamicSizeExp
    {
        [JsonProperty]
        public string Value { get; set; }
    }
}
