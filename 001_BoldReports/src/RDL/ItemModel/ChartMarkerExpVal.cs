/*
 * Describes a chart point marker: border color and width, fill color, type names, size, shadow and
 * an optional image. Clone returns a new marker in which the two Size values and the image are
 * cloned and the strings are assigned.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;


namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartMarkerExpVal
    {
        
        #region Properties
        [JsonProperty]
        public string BorderColor { get; set; }
        [JsonProperty]
        public Size Borderwidth { get; set; }
        [JsonProperty]
        public string Color { get; set; }
        [JsonProperty]
        public string Type { get; set; }
        [JsonProperty]
        public string MarkerType { get; set; }
        [JsonProperty]
        public Size Size { get; set; }
        [JsonProperty]
        public string ShadowColor { get; set; }
        [JsonProperty]
        public string Shadowoffset { get; set; }
        [JsonProperty]
        public BackGroundImageExpVal Image { get; set; }
        #endregion

        #region public method
        /// <summary>
        /// Each nested object is cloned only if it is non-null; a null stays null. So a marker
        /// without an image or size clones without error.
        /// </summary>
        internal object Clone()
        {
            ChartMarkerExpVal chartExpMarkerVal = new ChartMarkerExpVal();
            chartExpMarkerVal.BorderColor = this.BorderColor;
            chartExpMarkerVal.Borderwidth = this.Borderwidth != null ? this.Borderwidth.Clone() as Size : null;
            chartExpMarkerVal.Color = this.Color;
            chartExpMarkerVal.Type = this.Type;
            chartExpMarkerVal.MarkerType = this.MarkerType;
            chartExpMarkerVal.Size = this.Size != null ? this.Size.Clone() as Size : null;
            chartExpMarkerVal.ShadowColor = this.ShadowColor;
            // Shadowoffset is a string here, unlike the Size-typed width and size, so it is
            // assigned directly.
            chartExpMarkerVal.Shadowoffset = this.Shadowoffset;
            chartExpMarkerVal.Image = this.Image != null ? this.Image.Clone() as BackGroundImageExpVal : null;
            return chartExpMarkerVal;
        }
        #endregion


    }
}
