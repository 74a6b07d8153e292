/*
 * Describes one chart point: its X, Y and Size values, further named values, legend settings and
 * per-point style. Every value field is a string. A chart that uses only X and Y leaves the rest
 * null, and by default they serialize as null keys.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartPointValueExp
    {
        [JsonProperty]
        public string X { get; set; }
        [JsonProperty]
        public string Y { get; set; }
        [JsonProperty]
        public string Size { get; set; }
        //Financial Chart
        [JsonProperty]
        public string Mean { get; set; }
        [JsonProperty]
        public string Median { get; set; }
        [JsonProperty]
        public string Low { get; set; }
        [JsonProperty]
        public string High { get; set; }
        [JsonProperty]
        public string End { get; set; }
        [JsonProperty]
        public string Start { get; set; }
        //Point in Legend
        [JsonProperty]
        public string LegendHidden { get; set; }
        [JsonProperty]
        public string LegendText { get; set; }
        // DataPointStyle
        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }
        [JsonProperty]
        public ChartDataLabelExp ChartDataLabel { get; set; }
        [JsonProperty]
        public ItemStyleExp Style { get; set; }
        [JsonProperty]
        public string ToolTip { get; set; }
        /// <summary>
        /// MarkerStyle reuses ChartMarkerExp, the same marker type that PointStylesExp holds.
        /// </summary>
        [JsonProperty]
        public ChartMarkerExp MarkerStyle { get; set; }
    }
}
