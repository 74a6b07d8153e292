using BoldReports.RDL.DOM;

using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the CustomLabelsExp.
    /// </summary>
    [JsonObject]
    internal class CustomLabelsExp
    {
        /// <summary>
        /// Gets or sets the CustomLabel.
        /// </summary>
        [JsonProperty]
        public GaugeLabelExp CustomLabel { get; set; }


        /// <summary>
        /// Gets or sets the TickMarkStyle.
        /// </summary>
        [JsonProperty]
        public TickMarksExp TickMarkStyle { get; set; }


        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        [JsonProperty]
        public string Value { get; set; }
    }
}
