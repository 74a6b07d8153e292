/*
 * Describes one chart series: grouping, labels, point list, axis names, smart-label and legend
 * settings, styles, custom properties and chart type. Points come in through PointValues, each a
 * ChartPointValueExp. DataPointsStyle and EmptyPointsStyle carry PointStylesExp styling.
 */
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartSeriesExp
    {
        [JsonProperty]
        public ChartGroupInfo GroupInfo { get; set; }
        [JsonProperty]
        public string Label { get; set; }
        [JsonProperty]
        public string XLabel { get; set; }
        /// <summary>
        /// A null list and an empty list serialize differently, as null and as [].
        /// </summary>
        [JsonProperty]
        public List<ChartPointValueExp> PointValues { get; set; }
        [JsonProperty]
        public string ValueAxisName { get; set; }
        [JsonProperty]
        public string CategoryAxisName { get; set; }
        [JsonProperty]
        public ChartSmartLabelExp ChartSmartLabel { get; set; }
        [JsonProperty]
        public string LegendName { get; set; }
        [JsonProperty]
        public ChartItemInLegendExp Legend { get; set; }
        [JsonProperty]
        public ItemStyleExp Style { get; set; }
        [JsonProperty]
        public List<PointStylesExp> DataPointsStyle { get; set; }
        [JsonProperty]
        public PointStylesExp EmptyPointsStyle { get; set; }
        [JsonProperty]
        public CustomPropertiesExp CustomProperties { get; set; }
        [JsonProperty]
        public string Hidden { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public VisualizationType Type { get; set; }
        [JsonProperty]
        public VisualizationSubType SubType { get; set; }
        //Action_Drill-through
        [JsonProperty]
        public bool IsDrillThrough { get; set; }
        [JsonProperty]
        public bool IsPointStyle { get; set; }

        [JsonProperty]
        public string TooltipX { get; set; }
    }
}
