/*
 * Holds one background setting as four JSON-mapped properties: two colours kept as strings, and
 * the hatch and gradient styles kept as enum values rather than text.
 */
using BoldReports.RDL;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

#pragma warning disable
namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class BackGroundExpVal
    {
        [JsonProperty]
        public string BackgroundColor { get; set; }

        [JsonProperty]
        public string BackgroundGradientEndColor { get; set; }

        [JsonProperty]
        public BackgroundHatchTypes BackgroundHatchType { get; set; }
        [JsonProperty]
        public BackgroundGradientTypes BackgroundGradientType { get; set; }

    }
}
