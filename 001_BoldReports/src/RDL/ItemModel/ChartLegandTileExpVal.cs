/*
 * Holds a legend title's caption, separator, alignment, separator style and separator color,
 * together with an ItemStyleExpVal style, as serializable properties without any behavior.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartLegandTileExpVal
    {


        #region Properties
        [JsonProperty]
        public string Caption { get; set; }
        [JsonProperty]
        public string TitleSeparator { get; set; }
        [JsonProperty]
        public string TileAlignment { get; set; }
        [JsonProperty]
        public string SeperatorStyle { get; set; }
        [JsonProperty]
        public string SeperatorColor { get; set; }
        [JsonProperty]
        public ItemStyleExpVal Style { get; set; }
        #endregion

    }
}
