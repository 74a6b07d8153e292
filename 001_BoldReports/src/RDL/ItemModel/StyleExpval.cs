using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the evaluated text style of an item or a text run.
    /// </summary>
    [JsonObject]
    internal class StyleExpval
    {
        public StyleExpval()
        {
            this.Font = new TextFontExpval();
        }

        [JsonProperty]
        public TextFontExpval Font { get; set; }

        [JsonProperty]
        public string Format { get; set; }

        [JsonProperty]
        public string Language { get; set; }

        [JsonProperty]
        public string TextAlign { get; set; }

        [JsonProperty]
        public string TextColor { get; set; }

        [JsonProperty]
        public string TextDecoration { get; set; }
    }

    /// <summary>
    /// Holds an evaluated font; the size is in pixels.
    /// </summary>
    [JsonObject]
    internal class TextFontExpval
    {
        [JsonProperty]
        public string FontFamily { get; set; }

        [JsonProperty]
        public double FontSize { get; set; }

        [JsonProperty]
        public FontStyle FontStyle { get; set; }

        [JsonProperty]
        public FontWeight FontWeight { get; set; }
    }
}
