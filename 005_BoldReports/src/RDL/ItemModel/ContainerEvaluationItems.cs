/*
 * Evaluation state for container items. It adds page-size lists for three layouts (page, print and
 * flow) and width lists for page and print only, since flow has no width list.
 */
using BoldReports.RDL.Layout;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ContainerEvaluationItems : ReportItemEvaluationItems
    {
        /// <summary>
        /// Each list is null until assigned, because this class has no constructor that creates it.
        /// </summary>
        [JsonProperty]
        internal List<ReportPageInfo> PageSizes { get; set; }

        [JsonProperty]
        internal List<ReportPageInfo> PrintPageSizes { get; set; }

        [JsonProperty]
        internal List<ReportPageInfo> FlowPageSizes { get; set; }

        [JsonProperty]
        internal List<double> PrintPageWidths { get; set; }

        [JsonProperty]
        internal List<double> PageWidths { get; set; }
    }
}
