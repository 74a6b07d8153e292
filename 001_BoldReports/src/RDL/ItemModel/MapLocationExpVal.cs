using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Evaluated position of a map sub item, relative to the map in the given unit.
    /// </summary>
    [JsonObject]
    internal class MapLocationExpVal
    {
        [JsonProperty]
        public float Left { get; set; }

        [JsonProperty]
        public float Top { get; set; }

        [JsonProperty]
        public Unit Unit { get; set; }
    }

    /// <summary>
    /// Evaluated size of a map sub item in the given unit.
    /// </summary>
    [JsonObject]
    internal class MapSizeExpVal
    {
        [JsonProperty]
        public float Width { get; set; }

        [JsonProperty]
        public float Height { get; set; }

        [JsonProperty]
        public Unit Unit { get; set; }
    }
}
