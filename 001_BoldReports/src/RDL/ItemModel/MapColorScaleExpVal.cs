/*
 * Holds a map's color scale in two forms: MapColorScaleExp keeps the expression keys and fixed
 * settings read from the report definition, and MapColorScaleExpVal keeps the same settings after
 * evaluation. MapModel fills the first while parsing the map and builds the second from it during
 * evaluation. Tick mark length, label interval, placement, behavior and the hide-end-labels flag
 * are copied unchanged, while the bar border color, label format, range gap color and no-data text
 * are evaluated.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Expression keys of the color scale of a map.
    /// </summary>
    [JsonObject]
    internal class MapColorScaleExp : MapDockableSubItemExp
    {
        [JsonProperty]
        public MapColorScaleTitleExp MapColorScaleTitle { get; set; }

        [JsonProperty]
        public Size TickMarkLength { get; set; }

        [JsonProperty]
        public string ColorBarBorderColor { get; set; }

        [JsonProperty]
        public int LabelInterval { get; set; }

        [JsonProperty]
        public string LabelFormat { get; set; }

        [JsonProperty]
        public string LabelPlacement { get; set; }

        [JsonProperty]
        public string LabelBehavior { get; set; }

        [JsonProperty]
        public bool HideEndLabels { get; set; }

        [JsonProperty]
        public string RangeGapColor { get; set; }

        [JsonProperty]
        public string NoDataText { get; set; }
    }

    /// <summary>
    /// Evaluated color scale of a map: the bar that shows the colors of the color rules with their labels.
    /// </summary>
    [JsonObject]
    internal class MapColorScaleExpVal : MapDockableSubItemExpVal
    {
        [JsonProperty]
        public MapColorScaleTitleExpVal MapColorScaleTitle { get; set; }

        [JsonProperty]
        public Size TickMarkLength { get; set; }

        [JsonProperty]
        public string ColorBarBorderColor { get; set; }

        [JsonProperty]
        public int LabelInterval { get; set; }

        [JsonProperty]
        public string LabelFormat { get; set; }

        [JsonProperty]
        public string LabelPlacement { get; set; }

        /// <summary>
        /// Filled from LabelBehavior of the key class; the two classes spell the name differently.
        /// </summary>
        [JsonProperty]
        public string LabelBehaviour { get; set; }

        [JsonProperty]
        public bool HideEndLabels { get; set; }

        [JsonProperty]
        public string RangeGapColor { get; set; }

        [JsonProperty]
        public string NoDataText { get; set; }
    }
}
