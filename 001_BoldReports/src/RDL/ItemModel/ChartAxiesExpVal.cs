/*
 * Carries the caption text of a chart axis and its styling (color, font, alignment, orientation
 * and decoration) as properties that Newtonsoft.Json serializes. The class has no logic of its
 * own.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartAxiesExpVal
    {
        
        #region Properties
        [JsonProperty]
        public string Caption { get; set; }
        [JsonProperty]
        public string TextColor { get; set; }
        [JsonProperty]
        public FontExpVal Font { get; set; }
        [JsonProperty]
        public TextAlign Textalign { get; set; }
        [JsonProperty]
        public TextOrientation Textorientation { get; set; }
        [JsonProperty]
        public TextDecoration TextDecoration { get; set; }
        #endregion

    }
}
