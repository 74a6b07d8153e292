/*
 * Bundles a chart's background image, hatch pattern, border and fill style into one serializable
 * object. The pattern is a BackgroundHatchTypes value rather than a string.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartStyleExpVal
    {
        #region Properties
        [JsonProperty]
        public BackGroundImageExpVal BackgroundImage { get; set; }
        [JsonProperty]
        public BackgroundHatchTypes BackgroundPattern { get; set; }
        [JsonProperty]
        public BorderExpval Border { get; set; }
        [JsonProperty]
        public FillStyleExpVal FillStyle { get; set; }
        #endregion
    }
}
