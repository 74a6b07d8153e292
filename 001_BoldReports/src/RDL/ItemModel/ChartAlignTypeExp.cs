/*
 * Holds four alignment settings for a chart area as strings, serialized by Newtonsoft with each
 * property name as its JSON key.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartAlignTypeExp
    {
        [JsonProperty]
        public string AxesView { get; set; }
        [JsonProperty]
        public string Cursor { get; set; }
        [JsonProperty]
        public string Position { get; set; }
        [JsonProperty]
        public string InnerPlotPosition { get; set; }
    }
}
