/*
 * Collects the full style of a report item: fill, background image and pattern, border, text
 * color, orientation, font, text effect and decoration, shadow and alignment. Clone builds a copy
 * by calling the Clone methods of FillStyleExpVal, BackGroundImageExpVal, BorderExpval, FontExpVal
 * and Size for the nested objects and assigning the rest. PointStylesExpVal relies on it when it
 * clones.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ItemStyleExpVal
    {
        

        #region Properties

        [JsonProperty]
        public FillStyleExpVal FillStyle { get; set; }
        [JsonProperty]
        public BackGroundImageExpVal BackgroundImage { get; set; }
        [JsonProperty]
        public BackgroundHatchTypes BackgroundPattern { get; set; }
        [JsonProperty]
        public BorderExpval Border { get; set; }
        [JsonProperty]
        public string Color { get; set; }
        [JsonProperty]
        public TextOrientation TextOrientation { get; set; }
        [JsonProperty]
        public FontExpVal Font { get; set; }
        [JsonProperty]
        public TextEffects TextEffect { get; set; }
        [JsonProperty]
        public TextDecoration TextDecoration { get; set; }
        [JsonProperty]
        public string ShadowColor { get; set; }
        [JsonProperty]
        public Size ShadowOffset { get; set; }
        [JsonProperty]
        public TextAlign TextAlign { get; set; }
        [JsonProperty]
        public VerticalAlign VerticalAlign { get; set; }
        #endregion
        /// <summary>
        /// Each nested object follows the same pattern: a null stays null, otherwise its Clone
        /// result is cast back with as. The remaining members are assigned across.
        /// </summary>
        internal object Clone()
        {
            ItemStyleExpVal itemStyleExpVal = new ItemStyleExpVal();
            itemStyleExpVal.FillStyle = this.FillStyle != null ? this.FillStyle.Clone() as FillStyleExpVal : null;
            itemStyleExpVal.BackgroundImage = this.BackgroundImage != null ? this.BackgroundImage.Clone() as BackGroundImageExpVal : null;
            itemStyleExpVal.BackgroundPattern = this.BackgroundPattern;
            itemStyleExpVal.Border = this.Border != null ? this.Border.Clone() as BorderExpval : null;
            itemStyleExpVal.Color = this.Color;
            itemStyleExpVal.TextOrientation = this.TextOrientation;
            itemStyleExpVal.Font = this.Font != null ? this.Font.Clone() as FontExpVal : null;
            itemStyleExpVal.TextEffect = this.TextEffect;
            itemStyleExpVal.TextDecoration = this.TextDecoration;
            itemStyleExpVal.ShadowColor = this.ShadowColor;
            // ShadowOffset is a Size, so it is cloned like the font size, whereas ShadowColor is a
            // string and is assigned.
            itemStyleExpVal.ShadowOffset = this.ShadowOffset != null ? this.ShadowOffset.Clone() as Size : null;
            itemStyleExpVal.TextAlign = this.TextAlign;
            itemStyleExpVal.VerticalAlign = this.VerticalAlign;
            return itemStyleExpVal;
        }

    }
}
