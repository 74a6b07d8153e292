/*
 * Holds smart-label settings for a series as strings: a disabled flag, whether labels may go
 * outside the plot area, callout colours, line and style, overlap handling and moving distances. A
 * ChartNoMoveDirectionExp holds the per-direction values.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartSmartLabelExp
    {
        [JsonProperty]
        public string Disabled { get; set; }
        [JsonProperty]
        public string AllowOutSidePlotArea { get; set; }
        [JsonProperty]
        public string CalloutBackColor { get; set; }
        [JsonProperty]
        public string CalloutLineAnchor { get; set; }
        [JsonProperty]
        public string CalloutLineColor { get; set; }
        [JsonProperty]
        public string CalloutLineStyle { get; set; }
        [JsonProperty]
        public string CalloutLineWidth { get; set; }
        [JsonProperty]
        public string CalloutStyle { get; set; }
        [JsonProperty]
        public string ShowOverlapped { get; set; }
        [JsonProperty]
        public string MarkerOverlapping { get; set; }
        /// <summary>
        /// MaxMovingDistance and MinMovingDistance are free text, and nothing here checks that the
        /// minimum is below the maximum.
        /// </summary>
        [JsonProperty]
        public string MaxMovingDistance { get; set; }
        [JsonProperty]
        public string MinMovingDistance { get; set; }
        [JsonProperty]
        public ChartNoMoveDirectionExp ChartNoMoveDirection { get; set; }
    }
}
