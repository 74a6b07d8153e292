using System.Collections.Generic;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Expression keys of a gauge panel: its style, its radial and linear gauges and its labels.
    /// </summary>
    [JsonObject]
    internal class GaugePanelExp
    {
        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public string Bookmark { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        [JsonProperty]
        public string PageName { get; set; }

        [JsonProperty]
        public string BackgroundColor { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }

        [JsonProperty]
        public List<GaugePropertiesExp> RadialGauges { get; set; }

        [JsonProperty]
        public List<GaugePropertiesExp> LinearGauges { get; set; }

        [JsonProperty]
        public List<GaugeLabelExp> GaugeLabels { get; set; }
    }

    /// <summary>
    /// Evaluated gauge panel; a list of gauges stays null when the panel holds none of that kind.
    /// </summary>
    [JsonObject]
    internal class GaugePanelExpVal
    {
        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public string PageName { get; set; }

        [JsonProperty]
        public string BackgroundColor { get; set; }

        [JsonProperty]
        public BorderExpval Border { get; set; }

        [JsonProperty]
        public BoldReports.ItemModels.ReportActionInfoExpVal ActionInfo { get; set; }

        [JsonProperty]
        public List<GaugePropertiesExpVal> RadialGauges { get; set; }

        [JsonProperty]
        public List<GaugePropertiesExpVal> LinearGauges { get; set; }

        [JsonProperty]
        public List<GaugeLabelExpVal> GaugeLabels { get; set; }
    }
}
