/*
 * Holds the evaluated values of one chart series: the group information of the series itself and a
 * list of GroupEvaulatedPointValueInfo entries for its points.
 */
using BoldReports.RDL.Internal;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class SeriesEvaulatedValueInfo
    {
        #region Properties
        [JsonProperty]
        public GroupEvaulatedValueInfo EvaulatedValueInfo { get; set; }
        [JsonProperty]
        public List<GroupEvaulatedPointValueInfo> PointsValueInfo { get; set; }
        #endregion
    }
}
