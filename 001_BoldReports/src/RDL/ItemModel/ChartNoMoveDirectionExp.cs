/*
 * Holds eight string values, one per direction: up, down, left, right and the four diagonals.
 * ChartSmartLabelExp holds one as ChartNoMoveDirection.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartNoMoveDirectionExp
    {
        [JsonProperty]
        public string Up { get; set; }
        [JsonProperty]
        public string Left { get; set; }
        [JsonProperty]
        public string Right { get; set; }
        [JsonProperty]
        public string Down { get; set; }
        [JsonProperty]
        public string UpLeft { get; set; }
        [JsonProperty]
        public string UpRight { get; set; }
        [JsonProperty]
        public string DownLeft { get; set; }
        [JsonProperty]
        public string DownRight { get; set; }
    }
}
