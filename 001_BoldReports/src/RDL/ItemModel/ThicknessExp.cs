using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the defined padding sizes of an item and, for sizes given as expressions, their expression keys.
    /// </summary>
    [JsonObject]
    internal class ThicknessExp
    {
        [JsonProperty]
        public string Top { get; set; }

        [JsonProperty]
        public string Left { get; set; }

        [JsonProperty]
        public string Right { get; set; }

        [JsonProperty]
        public string Bottom { get; set; }

        [JsonProperty]
        public Size TopSize { get; set; }

        [JsonProperty]
        public Size LeftSize { get; set; }

        [JsonProperty]
        public Size RightSize { get; set; }

        [JsonProperty]
        public Size BottomSize { get; set; }
    }
}
