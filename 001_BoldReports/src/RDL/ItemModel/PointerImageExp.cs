using BoldReports.RDL.DOM;
using BoldReports.ItemModels;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the PointerImageExp.
    /// </summary>
    [JsonObject]
    internal class PointerImageExp
    {
        /// <summary>
        /// Gets or sets the PivotX.
        /// </summary>
        [JsonProperty]
        public string PivotX { get; set; }


        /// <summary>
        /// Gets or sets the PivotY.
        /// </summary>
        [JsonProperty]
        public string PivotY { get; set; }

        /// <summary>
        /// Gets or sets the PointerImage.
        /// </summary>
        [JsonProperty]
        public BaseImageExp PointerImage { get; set; }

    }
}
