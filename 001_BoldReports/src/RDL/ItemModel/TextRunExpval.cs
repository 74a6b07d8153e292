using BoldReports.ItemModels;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds an evaluated text run: its value, the value formatted as text and its style.
    /// </summary>
    [JsonObject]
    internal class TextRunExpval
    {
        /// <summary>
        /// Gets or sets the evaluated value of the run.
        /// </summary>
        [JsonProperty]
        public object RunText { get; set; }

        /// <summary>
        /// Gets or sets the value formatted with the run's format and language.
        /// </summary>
        [JsonProperty]
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the part of the text shown on the current page when the text box is split over pages.
        /// </summary>
        [JsonProperty]
        public string SplitText { get; set; }

        [JsonProperty]
        public bool IsNumber { get; set; }

        [JsonProperty]
        public bool IsMarkup { get; set; }

        [JsonProperty]
        public StyleExpval Style { get; set; }

        [JsonProperty]
        public ReportActionInfoExpVal ActionInfoExpVal { get; set; }
    }
}
