/*
 * Subreport evaluation state: container page-size data plus a flag recording that no data was
 * found.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class SubReportModelEvaluationItems: ContainerEvaluationItems
    {
        [JsonProperty]
        internal bool NoData { get; set; }
    }
}
