namespace BoldReports.Web
{
    using Newtonsoft.Json;

    /// <summary>
    /// An available value of a report parameter with its label and whether it is selected.
    /// </summary>
    [JsonObject]
    public class ParameterReportData
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [JsonProperty]
        public string ValueField { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        [JsonProperty]
        public string DisplayField { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the value is selected.
        /// </summary>
        [JsonProperty]
        public bool IsSelected { get; set; }
    }
}
