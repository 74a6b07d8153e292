/*
 * Chart evaluation state, serialized with Newtonsoft.Json: the base item data plus a list of
 * per-series evaluated values.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartEvaluationItems : ReportItemEvaluationItems
    {
        [JsonProperty]
        internal List<SeriesEvaulatedValueInfo> SeriesEvaulatedValueInfos { get; set; }
    }
}
