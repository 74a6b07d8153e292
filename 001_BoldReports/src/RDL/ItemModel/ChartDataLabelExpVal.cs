/*
 * Describes how a chart data label looks and behaves: border, text color, font, format, label
 * text, visibility, position, rotation, tooltip, action and background color. The values serialize
 * through Newtonsoft.Json. Clone gives a copy in which the nested Size, FontExpVal and ActionInfo
 * objects are replaced by their own Clone results and the rest are assigned across.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;


namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartDataLabelExpVal
    {
        #region Properties
        [JsonProperty]
        public string BorderColor { get; set; }
        [JsonProperty]
        public string BorderStyle { get; set; }
        [JsonProperty]
        public Size BorderWidth { get; set; }
        [JsonProperty]
        public string TextColor { get; set; }
        [JsonProperty]
        public FontExpVal Font { get; set; }
        [JsonProperty]
        public string Format { get; set; }
        [JsonProperty]
        public string Label { get; set; }
        [JsonProperty]
        public TextDecoration TextDecoration { get; set; }
        [JsonProperty]
        public bool UseValueAsLabel { get; set; }
        [JsonProperty]
        public bool Visible { get; set; }
        [JsonProperty]
        public Position Position { get; set; }
        [JsonProperty]
        public int Rotation { get; set; }
        [JsonProperty]
        public string ToolTip { get; set; }
        [JsonProperty]
        public ActionInfo ActionInfo { get; set; }
        [JsonProperty]
        public string BackGroundColor { get; set; }
        #endregion

        #region public method
        /// <summary>
        /// Builds a new instance and copies every property onto it. Members that offer Clone get
        /// the result of that call instead of this instance's object.
        /// </summary>
        internal object Clone()
        {
            ChartDataLabelExpVal chartDataLabelExpVal = new ChartDataLabelExpVal();
            chartDataLabelExpVal.BorderColor = this.BorderColor;
            chartDataLabelExpVal.BorderStyle = this.BorderStyle;
            // A null BorderWidth stays null. Otherwise its Clone result is cast with as, which
            // yields null rather than throwing if Clone returns some other type.
            chartDataLabelExpVal.BorderWidth = this.BorderWidth != null ? this.BorderWidth.Clone() as Size : null;
            chartDataLabelExpVal.TextColor = this.TextColor;
            chartDataLabelExpVal.Font = this.Font != null ? this.Font.Clone() as FontExpVal : null;
            chartDataLabelExpVal.Format = this.Format;
            chartDataLabelExpVal.Label = this.Label;
            chartDataLabelExpVal.TextDecoration = this.TextDecoration;
            chartDataLabelExpVal.UseValueAsLabel = this.UseValueAsLabel;
            chartDataLabelExpVal.Visible = this.Visible;
            // Position is assigned as is, with no Clone call.
            chartDataLabelExpVal.Position = this.Position;
            chartDataLabelExpVal.Rotation = this.Rotation;
            chartDataLabelExpVal.ToolTip = this.ToolTip;
            chartDataLabelExpVal.ActionInfo = this.ActionInfo != null ? this.ActionInfo.Clone() as ActionInfo : null;
            chartDataLabelExpVal.BackGroundColor = this.BackGroundColor;
            return chartDataLabelExpVal;
        }
        #endregion

    }
}
