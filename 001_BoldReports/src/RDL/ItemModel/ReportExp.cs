using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the source and the value expression key of an image used as a background; for the report, its body, page
    /// header and page footer, also the expression keys of their background color, border and custom properties.
    /// </summary>
    [JsonObject]
    internal class ReportExp
    {
        [JsonProperty]
        public Source ImageSource { get; set; }

        [JsonProperty]
        public string ImageValue { get; set; }

        [JsonProperty]
        public string BackgroundColor { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public CustomPropertiesExp CustomPropertiesExp { get; set; }
    }

    /// <summary>
    /// Holds the evaluated source, value and format of an image used as a background; for the report, its body, page
    /// header and page footer, also their background color, border and custom properties.
    /// </summary>
    [JsonObject]
    internal class ReportExpval
    {
        [JsonProperty]
        public Source ImageSource { get; set; }

        [JsonProperty]
        public string ImageValue { get; set; }

        [JsonProperty]
        public string ImageFormat { get; set; }

        [JsonProperty]
        public string BackgroundRepeat { get; set; }

        [JsonProperty]
        public string BackgroudColor { get; set; }

        [JsonProperty]
        public BorderExpval Border { get; set; }

        [JsonProperty]
        public CustomPropertiesExpVal CustomPropertiesExpVal { get; set; }
    }
}
