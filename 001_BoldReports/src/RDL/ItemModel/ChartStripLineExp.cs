/*
 * Describes one strip line on an axis: style, title, orientation, action, tooltip, interval and
 * offset with their types, and strip width with its type. ChartAreaAxisExp holds these in its
 * ChartStripLines list.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartStripLineExp
    {
        [JsonProperty]
        public ItemStyleExp Style { get; set; }
        [JsonProperty]
        public string Title { get; set; }
        [JsonProperty]
        public string TextOrientation { get; set; }
        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }
        [JsonProperty]
        public string ToolTip { get; set; }
        [JsonProperty]
        public string Interval { get; set; }
        [JsonProperty]
        public string IntervalType { get; set; }
        [JsonProperty]
        public string IntervalOffset { get; set; }
        [JsonProperty]
        public string IntervalOffsetType { get; set; }
        /// <summary>
        /// StripWidth and StripWidthType pair up like the interval fields, each value having a
        /// separate type string.
        /// </summary>
        [JsonProperty]
        public string StripWidth { get; set; }
        [JsonProperty]
        public string StripWidthType { get; set; }
    }
}
