using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the source and the value expression key of an image used as a background.
    /// </summary>
    [JsonObject]
    internal class ReportExp
    {
        [JsonProperty]
        public Source ImageSource { get; set; }

        [JsonProperty]
        public string ImageValue { get; set; }
    }

    /// <summary>
    /// Holds the evaluated source, value and format of an image used as a background.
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
    }
}
