/*
 * Map evaluation state. LayerInfos maps a string key to a LayerEvaluationInfo, and each of these
 * holds a list of group evaluated values.
 */
using BoldReports.RDL.Internal;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class LayerEvaluationInfo
    {
        [JsonProperty]
        internal List<GroupEvaulatedValueInfo> MapValueInfos { get; set; }
    }

    [JsonObject]
    internal class MapEvaluationItems : ReportItemEvaluationItems
    {
        [JsonProperty]
        internal Dictionary<string, LayerEvaluationInfo> LayerInfos { get; set; }
    }
}
