using Newtonsoft.Json;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the GaugeStyleExp.
    /// </summary>
    [JsonObject]
    internal class GaugeStyleExp
    {
        /// <summary>
        /// Gets or sets the BackgroundColor.
        /// </summary>
        [JsonProperty]
        public string BackgroundColor { get; set; }


        /// <summary>
        /// Gets or sets the BackgroundGradientEndcolor.
        /// </summary>
        [JsonProperty]
        public string BackgroundGradientEndcolor { get; set; }


        /// <summary>
        /// Gets or sets the BackgroundGradientType.
        /// </summary>
        [JsonProperty]
        public string BackgroundGradientType { get; set; }


        /// <summary>
        /// Gets or sets the BackgroundHatchType.
        /// </summary>
        [JsonProperty]
        public string BackgroundHatchType { get; set; }


        /// <summary>
        /// Gets or sets the BorderWidth.
        /// </summary>
        [JsonProperty]
        public string BorderWidth { get; set; }


        /// <summary>
        /// Gets or sets the BorderStyle.
        /// </summary>
        [JsonProperty]
        public string BorderStyle { get; set; }


        /// <summary>
        /// Gets or sets the BorderColor.
        /// </summary>
        [JsonProperty]
        public string BorderColor { get; set; }


        /// <summary>
        /// Gets or sets the Offset.
        /// </summary>
        [JsonProperty]
        public string OffSet { get; set; }


        /// <summary>
        /// Gets or sets the Intensity.
        /// </summary>
        [JsonProperty]
        public string Intensity { get; set; }


        /// <summary>
        /// Gets or sets the FontStyle.
        /// </summary>
        [JsonProperty]
        public string FontStyle { get; set; }


        /// <summary>
        /// Gets or sets the FontSize.
        /// </summary>

        [JsonProperty]
        public string FontSize { get; set; }


        /// <summary>
        /// Gets or sets the FontSizeValue.
        /// </summary>

        [JsonProperty]
        public Size FontSizeValue { get; set; }


        /// <summary>
        /// Gets or sets the BorderWidthValue.
        /// </summary>

        [JsonProperty]
        public Size BorderWidthValue { get; set; }

        /// <summary>
        /// Gets or sets the Bold.
        /// </summary>
        [JsonProperty]
        public bool Bold { get; set; }


        /// <summary>
        /// Gets or sets the Italic.
        /// </summary>
        [JsonProperty]
        public bool Italic { get; set; }


        /// <summary>
        /// Gets or sets the FontBrush.
        /// </summary>
        [JsonProperty]
        public string FontBrush { get; set; }


        /// <summary>
        /// Gets or sets the FontEffect.
        /// </summary>
        [JsonProperty]
        public string FontEffect { get; set; }

        /// <summary>
        /// Gets or sets the FontFamily.
        /// </summary>
        [JsonProperty]
        public string FontFamily { get; set; }


        /// <summary>
        /// Gets or sets the FontWeight.
        /// </summary>
        [JsonProperty]
        public string FontWeight { get; set; }


        /// <summary>
        /// Gets or sets the FontAngle.
        /// </summary>
        [JsonProperty]
        public string FontAngle { get; set; }

    }
}
