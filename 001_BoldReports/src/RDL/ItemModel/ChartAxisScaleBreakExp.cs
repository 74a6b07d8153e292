/*
 * Holds an axis scale-break setting: an enabled flag, line type, threshold, break count, spacing
 * and zero handling, all as strings, plus a BorderExp style.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartAxisScaleBreakExp
    {
        [JsonProperty]
        public string Enabled { get; set; }
        [JsonProperty]
        public string BreakLineType { get; set; }
        [JsonProperty]
        public string CollapsibleSpaceThreshold { get; set; }
        [JsonProperty]
        public string MaxNumberOfBreaks { get; set; }
        [JsonProperty]
        public string Spacing { get; set; }
        [JsonProperty]
        public string IncludeZero { get; set; }
        [JsonProperty]
        public BorderExp Style { get; set; }
    }
}
