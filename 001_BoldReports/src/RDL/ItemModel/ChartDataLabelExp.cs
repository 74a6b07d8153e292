/*
 * Describes the label drawn for a chart point: border, text colour, font, format, text,
 * visibility, position, rotation, tooltip and background. BorderWidth uses the Size type from the
 * imported DOM namespace and is the one property that is neither a string nor a FontExp.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartDataLabelExp
    {
        [JsonProperty]
        public string BorderColor { get; set; }
        [JsonProperty]
        public string BorderStyle { get; set; }
        [JsonProperty]
        public Size BorderWidth { get; set; }
        [JsonProperty]
        public string TextColor { get; set; }
        [JsonProperty]
        public FontExp Font { get; set; }
        [JsonProperty]
        public string Format { get; set; }
        [JsonProperty]
        public string Label { get; set; }
        [JsonProperty]
        public string ExpressionLabel { get; set; }
        [JsonProperty]
        public string TextDecoration { get; set; }
        [JsonProperty]
        public string UseValueAsLabel { get; set; }
        [JsonProperty]
        public string Visible { get; set; }
        [JsonProperty]
        public string Position { get; set; }
        [JsonProperty]
        public string Rotation { get; set; }
        [JsonProperty]
        public string ToolTip { get; set; }
        /// <summary>
        /// ActionInfo is a plain string here, unlike the ReportActionInfoExp object that
        /// ChartPointValueExp and ChartStripLineExp use.
        /// </summary>
        [JsonProperty]
        public string ActionInfo { get; set; }
        [JsonProperty]
        public string BackGroundColor { get; set; }
    }
}
