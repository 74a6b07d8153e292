/*
 * Describes major or minor tick marks for an axis: an enabled flag, type, BorderExp style, length,
 * and interval and offset with their types, all as strings. ChartAreaAxisExp holds one for major
 * and one for minor marks.
 */
using System;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartTickMarksExp
    {
        [JsonProperty]
        public string Enabled { get; set; }
        [JsonProperty]
        public string Type { get; set; }
        [JsonProperty]
        public BorderExp Style { get; set; }
        [JsonProperty]
        public string Length { get; set; }
        [JsonProperty]
        public string Interval { get; set; }
        [JsonProperty]
        public string IntervalType { get; set; }
        [JsonProperty]
        public string IntervalOffset { get; set; }
        [JsonProperty]
        public string IntervalOffsetType { get; set; }
    }
}
