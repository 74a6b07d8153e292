/*
 * Holds a rectangle as Top, Left, Height and Width floats. Each is written as a JSON number and is
 * 0 when unset.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartElementPositionExp
    {
        [JsonProperty]
        public float Top { get; set; }
        [JsonProperty]
        public float Left { get; set; }
        [JsonProperty]
        public float Height { get; set; }
        [JsonProperty]
        public float Width { get; set; }
    }
}
