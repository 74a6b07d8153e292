using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Evaluated viewport of a map: the sub item settings plus the projection, the view and the zoom range.
    /// </summary>
    [JsonObject]
    internal class MapViewportExpVal : MapSubItemExpVal
    {
        [JsonProperty]
        public string MapProjection { get; set; }

        [JsonProperty]
        public MapViewExpVal MapView { get; set; }

        [JsonProperty]
        public float MaximumZoom { get; set; }

        [JsonProperty]
        public float MinimumZoom { get; set; }
    }
}
