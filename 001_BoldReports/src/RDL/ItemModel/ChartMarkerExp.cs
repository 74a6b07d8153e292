/*
 * Describes a point marker: border, colour, type, size, shadow and an optional image held as a
 * BackGroundImageExp.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartMarkerExp
    {
        [JsonProperty]
        public string BorderColor { get; set; }
        [JsonProperty]
        public string Borderwidth { get; set; }
        [JsonProperty]
        public string Color { get; set; }
        [JsonProperty]
        public string Type { get; set; }
        /// <summary>
        /// Type and MarkerType are separate strings and serialize as two independent keys.
        /// </summary>
        [JsonProperty]
        public string MarkerType { get; set; }
        [JsonProperty]
        public string Size { get; set; }
        [JsonProperty]
        public string ShadowColor { get; set; }
        [JsonProperty]
        public string Shadowoffset { get; set; }
        [JsonProperty]
        public BackGroundImageExp Image { get; set; }
    }
}
