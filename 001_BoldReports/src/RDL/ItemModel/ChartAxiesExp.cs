/*
 * Holds an axis title's caption, text colour, font, alignment, orientation and decoration.
 * ChartAreaAxisExp stores it as ChartAxisTitle.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartAxiesExp
    {
        [JsonProperty]
        public string Caption { get; set; }
        [JsonProperty]
        public string TextColor { get; set; }
        [JsonProperty]
        public FontExp Font { get; set; }
        /// <summary>
        /// Textalign and Textorientation appear in the JSON with exactly this casing.
        /// </summary>
        [JsonProperty]
        public string Textalign { get; set; }
        [JsonProperty]
        public string Textorientation { get; set; }
        [JsonProperty]
        public string TextDecoration { get; set; }
    }
}
