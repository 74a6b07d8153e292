/*
 * Groups the serializable parts of a border skin: a fill style, a background image, a pattern
 * name, a border and a page color, held as plain properties with no copy method.
 */
using Newtonsoft.Json;


namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class BorderSkinExpVal
    {


        #region Properties
        [JsonProperty]
        public FillStyleExpVal FillStyle { get; set; }
        [JsonProperty]
        public BackGroundImageExpVal BackgroundImage { get; set; }
        [JsonProperty]
        public string BackgroundPattern { get; set; }
        [JsonProperty]
        public BorderExpval Border { get; set; }
        [JsonProperty]
        public string PageColor { get; set; }
        #endregion


    }
}
