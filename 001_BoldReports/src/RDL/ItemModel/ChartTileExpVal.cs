/*
 * Describes a chart title: name, caption, visibility, style, position, docking to a chart area
 * with an offset, tooltip, text orientation and action. All are kept as Newtonsoft.Json
 * properties, with no logic.
 */
using BoldReports.ItemModels;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;


namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartTileExpVal
    {
        #region Properties
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Caption { get; set; }
        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public ItemStyleExpVal Style { get; set; }

        [JsonProperty]
        public Positions Position { get; set; }
        [JsonProperty]
        public string DocToChartArea { get; set; }
        [JsonProperty]
        public bool DockOutChartArea { get; set; }
        [JsonProperty]
        public int DockOffset { get; set; }
        [JsonProperty]
        public string ToolTip { get; set; }
        [JsonProperty]
        public TextOrientation TextOrientation { get; set; }
        /// <summary>
        /// The action is a ReportActionInfoExpVal, a different type from the ActionInfo used by
        /// data labels and legend items.
        /// </summary>
        [JsonProperty]
        public ReportActionInfoExpVal ActionInfo { get; set; }
        #endregion

    }
}
