using BoldReports.RDL.DOM;
using BoldReports.ItemModels;
using Newtonsoft.Json;


namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the ScaleRangeExp.
    /// </summary>
    [JsonObject]
    internal class ScaleRangeExp
    {
        /// <summary>
        /// Gets or sets the StartValue.
        /// </summary>
        [JsonProperty]
        public GaugeInputValueExp StartValue { get; set; }


        /// <summary>
        /// Gets or sets the EndValue.
        /// </summary>
        [JsonProperty]
        public GaugeInputValueExp EndValue { get; set; }


        /// <summary>
        /// Gets or sets the RangePlacement.
        /// </summary>
        [JsonProperty]
        public string RangePlacement { get; set; }


        /// <summary>
        /// Gets or sets the ScaleDistance.
        /// </summary>
        [JsonProperty]
        public string ScaleDistance { get; set; }


        /// <summary>
        /// Gets or sets the StartWidth.
        /// </summary>
        [JsonProperty]
        public string StartWidth { get; set; }


        /// <summary>
        /// Gets or sets the EndWidth.
        /// </summary>
        [JsonProperty]
        public string EndWidth { get; set; }


        /// <summary>
        /// Gets or sets the RangeStyle.
        /// </summary>
        [JsonProperty]
        public GaugeStyleExp RangeStyle { get; set; }


        /// <summary>
        /// Gets or sets the ActionInfo.
        /// </summary>
        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }


        /// <summary>
        /// Gets or sets the Hidden.
        /// </summary>
        [JsonProperty]
        public bool Hidden { get; set; }


        /// <summary>
        /// Gets or sets the InRangeBarColor.
        /// </summary>
        [JsonProperty]
        public string InRangeBarColor { get; set; }


        /// <summary>
        /// Gets or sets the InRangeTickmarkColor.
        /// </summary>
        [JsonProperty]
        public string InRangeTickmarkColor { get; set; }


        /// <summary>
        /// Gets or sets the InRangeLabelColor.
        /// </summary>
        [JsonProperty]
        public string InRangeLabelColor { get; set; }


        /// <summary>
        /// Gets or sets the ToolTip.
        /// </summary>
        [JsonProperty]
        public string ToolTip { get; set; }

    }
}
