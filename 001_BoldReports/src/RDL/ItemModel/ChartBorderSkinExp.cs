/*
 * Pairs a border skin type name with an ItemStyleExp style so the two serialize together as one
 * JSON object.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartBorderSkinExp
    {
        #region Properties
        [JsonProperty]
        public string ChartBorderSkinType { get; set; }
        [JsonProperty]
        public ItemStyleExp Style { get; set; }
        #endregion
    }
}
