using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the expression keys of the text style of an item or a text run.
    /// </summary>
    [JsonObject]
    internal class StyleExp
    {
        public StyleExp()
        {
            this.Font = new FontExp();
        }

        [JsonProperty]
        public FontExp Font { get; set; }

        [JsonProperty]
        public string Format { get; set; }

        [JsonProperty]
        public string Language { get; set; }

        [JsonProperty]
        public string TextColor { get; set; }

        [JsonProperty]
        public string TextDecoration { get; set; }
    }

    /// <summary>
    /// Holds the expression keys of a font and its defined size.
    /// </summary>
    [JsonObject]
    internal class FontExp
    {
        [JsonProperty]
        public string FontFamily { get; set; }

        [JsonProperty]
        public string FontSize { get; set; }

        [JsonProperty]
        public Size FontSizeValue { get; set; }

        [JsonProperty]
        public string FontStyle { get; set; }

        [JsonProperty]
        public string FontWeight { get; set; }
    }
}
