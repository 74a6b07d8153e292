/*
 * Pairs an item style with a ChartMarkerExp marker. ChartSeriesExp uses it for data-point and
 * empty-point styling.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class PointStylesExp
    {
        [JsonProperty]
        public ItemStyleExp Style { get; set; }
        [JsonProperty]
        public ChartMarkerExp ChartMarker { get; set; }
    }
}
