using BoldReports.RDL.DOM;
using BoldReports.ItemModels;
using Newtonsoft.Json;


namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the RadialPointerExp.
    /// </summary>
    [JsonObject]
    internal class RadialPointerExp
    {
        /// <summary>
        /// Gets or sets the PointerType.
        /// </summary>
        [JsonProperty]
        public string PointerType { get; set; }


        /// <summary>
        /// Gets or sets the NeedleStyle.
        /// </summary>
        [JsonProperty]
        public string NeedleStyle { get; set; }


        /// <summary>
        /// Gets or sets the MarkerStyle.
        /// </summary>
        [JsonProperty]
        public string MarkerStyle { get; set; }


        /// <summary>
        /// Gets or sets the CapProperties.
        /// </summary>
        [JsonProperty]
        public PointerCapExp CapProperties { get; set; }

    }
}
