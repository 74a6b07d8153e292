using BoldReports.RDL.DOM;
using BoldReports.ItemModels;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the PointerCapExp.
    /// </summary>
    [JsonObject]
    internal class PointerCapExp
    {
        /// <summary>
        /// Gets or sets the Hidden.
        /// </summary>
        [JsonProperty]
        public string Hidden { get; set; }

        /// <summary>
        /// Gets or sets the OnTop.
        /// </summary>
        [JsonProperty]
        public bool OnTop { get; set; }

        /// <summary>
        /// Gets or sets the Reflection.
        /// </summary>
        [JsonProperty]
        public bool Reflection { get; set; }


        /// <summary>
        /// Gets or sets the PointerCapStyle.
        /// </summary>
        [JsonProperty]
        public string PointerCapStyle { get; set; }

        /// <summary>
        /// Gets or sets the PointerCapWidth.
        /// </summary>
        [JsonProperty]
        public string PointerCapWidth { get; set; }

        /// <summary>
        /// Gets or sets the CapStyle.
        /// </summary>
        [JsonProperty]
        public GaugeStyleExp CapStyle { get; set; }

        /// <summary>
        /// Gets or sets the CapImage.
        /// </summary>
        [JsonProperty]
        public BaseImageExp CapImage { get; set; }


        /// <summary>
        /// Gets or sets the OffsetX.
        /// </summary>
        [JsonProperty]
        public string OffsetX { get; set; }


        /// <summary>
        /// Gets or sets the OffsetY.
        /// </summary>
        [JsonProperty]
        public string OffsetY { get; set; }
    }
}
