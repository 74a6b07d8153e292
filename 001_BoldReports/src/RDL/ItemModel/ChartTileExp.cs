/*
 * Holds a name, caption, hidden flag, style, position, docking settings, tooltip, text orientation
 * and action. DockOutChartArea, DocToChartArea and DockOffset are independent strings. Each key
 * keeps the property's spelling, so TextOerientation is written under exactly that name.
 */
using BoldReports.RDL.Internal;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartTileExp
    {
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Caption { get; set; }
        [JsonProperty]
        public string Hidden { get; set; }
        [JsonProperty]
        public ItemStyleExp Style { get; set; }
        [JsonProperty]
        public string Position { get; set; }
        [JsonProperty]
        public string DockOutChartArea { get; set; }
        [JsonProperty]
        public string DocToChartArea { get; set; }
        [JsonProperty]
        public string DockOffset { get; set; }
        [JsonProperty]
        public string ToolTip { get; set; }
        [JsonProperty]
        public string TextOerientation { get; set; }
        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }
    }
}
