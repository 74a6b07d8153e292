/*
 * Holds font settings (size, family, weight and style) for serialization. Clone returns a new
 * font.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class FontExpVal
    {
        

        #region Properties
        [JsonProperty]
        public Size FontSize { get; set; }
        [JsonProperty]
        public string FontFamily { get; set; }
        [JsonProperty]
        public FontWeight FontWeight { get; set; }
        [JsonProperty]
        public FontStyle FontStyle { get; set; }
        #endregion

        /// <summary>
        /// FontSize is the only member cloned, through Size.Clone with a null check; family, weight
        /// and style are assigned as is. ItemStyleExpVal and ChartDataLabelExpVal call this when
        /// they clone.
        /// </summary>
        internal object Clone()
        {
            FontExpVal fontExpVal = new FontExpVal();
            fontExpVal.FontSize = this.FontSize != null ? this.FontSize.Clone() as Size : null;
            fontExpVal.FontFamily = this.FontFamily;
            fontExpVal.FontWeight = this.FontWeight;
            fontExpVal.FontStyle = this.FontStyle;
            return fontExpVal;
        }

    }
}
