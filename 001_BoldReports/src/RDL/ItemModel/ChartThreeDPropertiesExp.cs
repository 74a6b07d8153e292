/*
 * Holds 3D settings for a chart area, which stores them as Chart3D: an enabled flag, projection,
 * perspective, rotation, inclination, depth ratio, shading, gap depth, wall thickness and
 * clustering. Each is a string, so angles and ratios travel as text and no range is checked here.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartThreeDPropertiesExp
    {
        [JsonProperty]
        public string Enabled { get; set; }
        [JsonProperty]
        public string ProjectionMode { get; set; }
        [JsonProperty]
        public string Perspective { get; set; }
        [JsonProperty]
        public string Rotation { get; set; }
        [JsonProperty]
        public string Inclination { get; set; }
        [JsonProperty]
        public string DepthRatio { get; set; }
        [JsonProperty]
        public string Shading { get; set; }
        [JsonProperty]
        public string GapDepth { get; set; }
        [JsonProperty]
        public string WallThickness { get; set; }
        [JsonProperty]
        public string Clustered { get; set; }
    }
}
