/*
 * Holds a fill: a background color, a gradient end color, a gradient type and a hatch type. Clone
 * produces a new fill carrying the same values.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class FillStyleExpVal
    {
        #region Properties
        [JsonProperty]
        public string BackgroundColor { get; set; }
        [JsonProperty]
        public string BackgroundGradientEndcolor { get; set; }
        [JsonProperty]
        public BackgroundGradientTypes BackgroundGradientType { get; set; }
        [JsonProperty]
        public BackgroundHatchTypes BackgroundHatchType { get; set; }
       
        #endregion

        /// <summary>
        /// All four members are assigned directly. The two strings are immutable, and the other two
        /// are assigned without a Clone call.
        /// </summary>
        internal object Clone()
        {
            FillStyleExpVal fillStyleExpVal = new FillStyleExpVal();
            fillStyleExpVal.BackgroundColor = this.BackgroundColor;
            fillStyleExpVal.BackgroundGradientEndcolor = this.BackgroundGradientEndcolor;
            fillStyleExpVal.BackgroundGradientType = this.BackgroundGradientType;
            fillStyleExpVal.BackgroundHatchType = this.BackgroundHatchType;
            return fillStyleExpVal;
        }

    }
}
