using BoldReports.RDL.DOM;
using BoldReports.ItemModels;
using Newtonsoft.Json;


namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the LinearPointerExp.
    /// </summary>
    [JsonObject]
    internal class LinearPointerExp
    {
        /// <summary>
        /// Gets or sets the PointerType.
        /// </summary>
        [JsonProperty]
        public string PointerType { get; set; }


        /// <summary>
        /// Gets or sets the ThermometerProperty.
        /// </summary>
        [JsonProperty]
        public GaugeStyleExp ThermometerProperty { get; set; }


        /// <summary>
        /// Gets or sets the BulbSize.
        /// </summary>
        [JsonProperty]
        public string BulbSize { get; set; }


        /// <summary>
        /// Gets or sets the BulbOffset.
        /// </summary>
        [JsonProperty]
        public string BulbOffset { get; set; }

        /// <summary>
        /// Gets or sets the ThermometerStyle.
        /// </summary>
        [JsonProperty]
        public string ThermometerStyle { get; set; }

    }
}
