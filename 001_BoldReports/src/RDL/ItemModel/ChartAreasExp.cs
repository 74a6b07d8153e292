/*
 * Describes one chart area: its series, its X and Y axis lists, 3D settings, alignment and
 * positions. ChartElementPosition and ChartInnerPlotPosition share ChartElementPositionExp, whose
 * four float fields are 0 when unset.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartAreasExp
    {
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Hidden { get; set; }
        [JsonProperty]
        public List<ChartSeriesExp> ChartSeries { get; set; }
        [JsonProperty]
        public ItemStyleExp Style { get; set; }
        [JsonProperty]
        public ChartThreeDPropertiesExp Chart3D { get; set; }
        /// <summary>
        /// Both axis directions are lists of ChartAreaAxisExp, so one area can carry more than one
        /// axis per direction.
        /// </summary>
        [JsonProperty]
        public List<ChartAreaAxisExp> ChartAreaYAxis { get; set; }
        [JsonProperty]
        public List<ChartAreaAxisExp> ChartAreaXAxis { get; set; }
        [JsonProperty]
        public string AlignOrientation { get; set; }
        [JsonProperty]
        public ChartAlignTypeExp ChartAlignType { get; set; }
        [JsonProperty]
        public string AlignWithChartArea { get; set; }
        [JsonProperty]
        public ChartElementPositionExp ChartElementPosition { get; set; }
        [JsonProperty]
        public ChartElementPositionExp ChartInnerPlotPosition { get; set; }
        [JsonProperty]
        public string EquallySizedAxesFont { get; set; }
    }
}
