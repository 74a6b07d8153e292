/*
 * Defines a data model that Json.NET reads and writes through its public properties, each marked
 * JsonProperty and serialized under its own name. Most entries are single string keys, while the
 * richer settings use nested expression types.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the expression keys of a custom report item; the models cloned for the rows of a data region share it.
    /// </summary>
    [JsonObject]
    internal class CustomItemExp
    {
        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public string Bookmark { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public string BackGroundColor { get; set; }

        /// <summary>
        /// Unlike the string keys around it, the background image uses its own ReportExp type.
        /// </summary>
        [JsonProperty]
        public ReportExp BackgroundImage { get; set; }

        [JsonProperty]
        public string Color { get; set; }

        [JsonProperty]
        public string TextVerticalAlignment { get; set; }

        [JsonProperty]
        public string Direction { get; set; }

        /// <summary>
        /// Style, padding, border, action info and custom properties each hold a nested expression
        /// object, which Json.NET writes as nested JSON, or as null when unset.
        /// </summary>
        [JsonProperty]
        public StyleExp Style { get; set; }

        [JsonProperty]
        public ThicknessExp Padding { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfoExp { get; set; }

        [JsonProperty]
        public CustomPropertiesExp CustomPropertiesExp { get; set; }
    }
}
