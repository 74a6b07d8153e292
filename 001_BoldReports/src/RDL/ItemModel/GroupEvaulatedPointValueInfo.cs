/*
 * Pairs the evaluated value information of a point's category with that of its value, both as
 * GroupEvaulatedValueInfo objects.
 */
using BoldReports.RDL.Internal;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class GroupEvaulatedPointValueInfo
    {
        #region Properties
        [JsonProperty]
        public GroupEvaulatedValueInfo CatagoryValueInfo { get; set; }
        [JsonProperty]
        public GroupEvaulatedValueInfo ValueInfo { get; set; }
    
        #endregion
    }
}
