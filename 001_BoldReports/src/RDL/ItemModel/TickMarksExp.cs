using BoldReports.RDL.DOM;
using BoldReports.ItemModels;
using Newtonsoft.Json;


namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the TickMarksExp.
    /// </summary>
    [JsonObject]
    internal class TickMarksExp
    {
        /// <summary>
        /// Gets or sets the HideTickMark.
        /// </summary>
        [JsonProperty]
        public string HideTickMark { get; set; }

        /// <summary>
        /// Gets or sets the TickmarkShape.
        /// </summary>
        [JsonProperty]
        public string TickMarkShape { get; set; }


        /// <summary>
        /// Gets or sets the TickMarkPlacement.
        /// </summary>
        [JsonProperty]
        public string TickMarkPlacement { get; set; }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        [JsonProperty]
        public string Width { get; set; }

        /// <summary>
        /// Gets or sets the Length.
        /// </summary>
        [JsonProperty]
        public string Length { get; set; }


        /// <summary>
        /// Gets or sets the Interval.
        /// </summary>
        [JsonProperty]
        public string Interval { get; set; }


        /// <summary>
        /// Gets or sets the IntervalOffset.
        /// </summary>
        [JsonProperty]
        public string IntervalOffset { get; set; }


        /// <summary>
        /// Gets or sets the TickMarkImage.
        /// </summary>
        [JsonProperty]
        public BaseImageExp TickMarkImage { get; set; }


        /// <summary>
        /// Gets or sets the TickMarkStyle.
        /// </summary>
        [JsonProperty]
        public GaugeStyleExp TickMarkStyle { get; set; }

        /// <summary>
        /// Gets or sets the DistanceFromScale.
        /// </summary>
        [JsonProperty]
        public string DistanceFromScale { get; set; }

        /// <summary>
        /// Gets or sets the EnableGradient.
        /// </summary>
        [JsonProperty]
        public bool EnableGradient { get; set; }

        /// <summary>
        /// Gets or sets the GradientDensity.
        /// </summary>
        [JsonProperty]
        public string GradientDensity { get; set; }

        /// <summary>
        /// Gets or sets the FillColor.
        /// </summary>
        [JsonProperty]
        public string FillColor { get; set; }

    }
}
