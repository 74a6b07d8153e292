/*
 * Extends ReportPageInfo with a page name and per-page row and column index/size lists; the lists
 * are internal but still serialized through their JsonProperty attributes.
 */
using System.Collections.Generic;
using BoldReports.RDL.Layout;
using Newtonsoft.Json;
namespace BoldReports.RDL.Internal
{
    [JsonObject]
    class TablixPageInfo : ReportPageInfo
    {
        [JsonProperty]
        internal List<SizeWH> RowIndices
        {
            get;
            set;
        }
        [JsonProperty]
        public string PageName { get; set; }
        [JsonProperty]
        internal List<SizeWH> ColumnIndices
        {
            get;
            set;
        }
    }
}
