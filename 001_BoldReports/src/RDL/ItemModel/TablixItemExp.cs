/*
 * Holds the tablix's expression keys, and its sizes unevaluated; TablixModel.ParseProperties fills
 * them once and its evaluation methods read them.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the expression keys of a tablix and its style; the models cloned for the rows of an outer data region share it.
    /// </summary>
    [JsonObject]
    internal class TablixItemExp
    {
        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public string Bookmark { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        [JsonProperty]
        public string PageName { get; set; }

        /// <summary>
        /// Raw text, not a key. When the dataset is empty it is handed to the no-rows text box as
        /// is.
        /// </summary>
        [JsonProperty]
        public string NoRowsMessage { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public string BackgroundColor { get; set; }

        [JsonProperty]
        public string Color { get; set; }

        [JsonProperty]
        public string FontFamily { get; set; }

        /// <summary>
        /// Kept as a Size; when it is null, evaluation falls back to 10pt.
        /// </summary>
        [JsonProperty]
        public Size FontSize { get; set; }

        [JsonProperty]
        public string FontStyle { get; set; }

        [JsonProperty]
        public string FontWeight { get; set; }

        [JsonProperty]
        public string TextDecoration { get; set; }

        [JsonProperty]
        public string VerticalAlign { get; set; }

        [JsonProperty]
        public Size LineHeight { get; set; }

        [JsonProperty]
        public ThicknessExp Padding { get; set; }

        [JsonProperty]
        public ReportExp BackgroundImage { get; set; }

        /// <summary>
        /// The MIME type of the background image, copied into the evaluated format without
        /// evaluation.
        /// </summary>
        [JsonProperty]
        public string BackgroundImageFormat { get; set; }
    }
}
