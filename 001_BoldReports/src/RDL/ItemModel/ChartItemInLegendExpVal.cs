/*
 * Holds how a chart item appears in the legend: its text, tooltip, action and whether it is
 * hidden. Clone produces a copy.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartItemInLegendExpVal
    {
        #region Properties
        [JsonProperty]
        public string LegendText { get; set; }
        [JsonProperty]
        public string ToolTip { get; set; }
        [JsonProperty]
        public ActionInfo ActionInfo { get; set; }
        [JsonProperty]
        public bool Hidden { get; set; }
        #endregion

        /// <summary>
        /// The strings and the Hidden flag are assigned directly. ActionInfo is replaced by its own
        /// Clone result, or left null when this instance has none.
        /// </summary>
        internal object Clone()
        {
            ChartItemInLegendExpVal chartItemInLegendExpVal = new ChartItemInLegendExpVal();
            chartItemInLegendExpVal.LegendText = this.LegendText;
            chartItemInLegendExpVal.ToolTip = this.ToolTip;
            chartItemInLegendExpVal.ActionInfo = this.ActionInfo != null ? this.ActionInfo.Clone() as ActionInfo : null;
            chartItemInLegendExpVal.Hidden = this.Hidden;
            return chartItemInLegendExpVal;
        }
    }
}
