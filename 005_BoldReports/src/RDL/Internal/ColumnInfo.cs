/*
 * Holds a column's width, a list of index/size pairs and the covered cell ranges, all marked for
 * JSON serialization through Newtonsoft.Json attributes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace BoldReports.RDL.Internal
{
    [JsonObject]
    class ColumnInfo
    {
        [JsonProperty]
        internal double Width
        {
            get;
            set;
        }
        [JsonProperty]
        internal List<SizeWH> ColumnIndices
        {
            get;
            set;
        }
        [JsonProperty]
        public List<CoveredCellRange> CoveredRanges
        {
            get;
            set;
        }
    }
}
