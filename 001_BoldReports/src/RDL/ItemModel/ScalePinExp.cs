using System;

using BoldReports.RDL.DOM;
using BoldReports.ItemModels;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the ScalePinExp.
    /// </summary>
    [JsonObject]
    internal class ScalePinExp
    {
        /// <summary>
        /// Gets or sets the PinStyle.
        /// </summary>
        [JsonProperty]
        public GaugeStyleExp PinStyle { get; set; }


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
        /// Gets or sets the FillColor.
        /// </summary>
        [JsonProperty]
        public string FillColor { get; set; }

        /// <summary>
        /// Gets or sets the GradientDensity.
        /// </summary>
        [JsonProperty]
        public string GradientDensity { get; set; }

        /// <summary>
        /// Gets or sets the Hidden.
        /// </summary>
        [JsonProperty]
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets the Length.
        /// </summary>
        [JsonProperty]
        public string Length { get; set; }

        /// <summary>
        /// Gets or sets the Location.
        /// </summary>
        [JsonProperty]
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the PinLocation.
        /// </summary>
        [JsonProperty]
        public string PinLocation { get; set; }


        /// <summary>
        /// Gets or sets the Enable.
        /// </summary>
        [JsonProperty]
        public bool Enable { get; set; }

        /// <summary>
        /// Gets or sets the Placement.
        /// </summary>
        [JsonProperty]
        public string Placement { get; set; }

        /// <summary>
        /// Gets or sets the Shape.
        /// </summary>
        [JsonProperty]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Naming",
            "CA1724: Type names should not match namespaces")]
        public string Shape { get; set; }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        [JsonProperty]
        public string Width { get; set; }

        /// <summary>
        /// Gets or sets the PinImage.
        /// </summary>
        [JsonProperty]
        public BaseImageExp PinImage { get; set; }

        /// <summary>
        /// Gets or sets the PinLabel.
        /// </summary>
        [JsonProperty]
        public GaugeLabelExp PinLabel { get; set; }


    }
}
