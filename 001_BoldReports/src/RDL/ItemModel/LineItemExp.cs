using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the expression keys of a line; the models cloned for the rows of a data region share it.
    /// </summary>
    [JsonObject]
    internal class LineItemExp
    {
        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public string Bookmark { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        [JsonProperty]
        public string LineColor { get; set; }

        [JsonProperty]
        public string LineStyle { get; set; }

        [JsonProperty]
        public string LineWidth { get; set; }

        [JsonProperty]
        public Size LineWidthSize { get; set; }
    }

    /// <summary>
    /// Holds the evaluated color, style and width in pixels of a line.
    /// </summary>
    [JsonObject]
    internal class LineItemExpval
    {
        [JsonProperty]
        public string LineColor { get; set; }

        [JsonProperty]
        public LineStyle LineStyle { get; set; }

        [JsonProperty]
        public double LineWidth { get; set; }
    }
}
