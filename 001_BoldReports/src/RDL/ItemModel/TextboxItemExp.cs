using System.Collections.Generic;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the expression keys of a text box; the models cloned for the rows of a data region share it.
    /// </summary>
    [JsonObject]
    internal class TextboxItemExp
    {
        public TextboxItemExp()
        {
            this.Paragraphs = new List<ParagraphExp>();
        }

        [JsonProperty]
        public List<ParagraphExp> Paragraphs { get; set; }

        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public string Bookmark { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public string BackgroundColor { get; set; }

        [JsonProperty]
        public string Color { get; set; }

        [JsonProperty]
        public string VerticalAlign { get; set; }

        [JsonProperty]
        public string WritingMode { get; set; }

        [JsonProperty]
        public string Direction { get; set; }

        [JsonProperty]
        public string InitialToggleState { get; set; }

        [JsonProperty]
        public string HideDuplicates { get; set; }

        /// <summary>
        /// Gets or sets the text last shown by the text box, read when duplicate values are hidden.
        /// </summary>
        [JsonProperty]
        public string PreviousText { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public ThicknessExp Padding { get; set; }

        [JsonProperty]
        public ReportExp BackgroundImage { get; set; }

        [JsonProperty]
        public string BackgroundImageFormat { get; set; }

        [JsonProperty]
        public string BackgroundRepeat { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }

        [JsonProperty]
        public CustomPropertiesExp CustomProperties { get; set; }
    }

    /// <summary>
    /// Holds the expression keys of a paragraph and its defined indents.
    /// </summary>
    [JsonObject]
    internal class ParagraphExp
    {
        public ParagraphExp()
        {
            this.Runs = new List<TextRunExp>();
        }

        [JsonProperty]
        public List<TextRunExp> Runs { get; set; }

        [JsonProperty]
        public string TextAlign { get; set; }

        [JsonProperty]
        public Size LeftIndent { get; set; }

        [JsonProperty]
        public Size RightIndent { get; set; }

        [JsonProperty]
        public Size HangingIndent { get; set; }

        [JsonProperty]
        public Size SpaceBefore { get; set; }

        [JsonProperty]
        public Size SpaceAfter { get; set; }

        [JsonProperty]
        public Size LineHeight { get; set; }

        [JsonProperty]
        public ListStyle ListStyle { get; set; }

        [JsonProperty]
        public int ListLevel { get; set; }
    }

    /// <summary>
    /// Holds the expression keys of a text run: its value, its style and its action.
    /// </summary>
    [JsonObject]
    internal class TextRunExp
    {
        [JsonProperty]
        public string Value { get; set; }

        [JsonProperty]
        public bool IsMarkup { get; set; }

        [JsonProperty]
        public StyleExp Style { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }
    }
}
