/*
 * Gauge evaluation state: the base item data plus a single group evaluated-value holder,
 * serialized as JSON.
 */
using BoldReports.RDL.Internal;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class GaugeEvaluationItems : ReportItemEvaluationItems
    {
        [JsonProperty]
        internal GroupEvaulatedValueInfo GroupEvaulatedValueInfo { get; set; }
    }
}
