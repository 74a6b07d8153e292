/*
 * Holds the evaluated values of one chart axis. ChartModel.GetAxisExpVal fills it from the
 * expression keys of a ChartAreaAxisExp, and every marked property is written when the object is
 * serialized with Json.NET.
 */
using System.Collections.Generic;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Evaluated category or value axis of a chart area. Minimum and Maximum stay null and Interval 0 when the chart sets
    /// them to Auto.
    /// </summary>
    [JsonObject]
    internal class ChartAreaAxisExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// True unless the evaluated visible expression is False in any letter case, so an empty
        /// result leaves the axis shown.
        /// </summary>
        [JsonProperty]
        public bool Visible { get; set; }

        [JsonProperty]
        public BorderExpval Style { get; set; }

        [JsonProperty]
        public ChartAxiesExpVal ChartAxisTitle { get; set; }

        [JsonProperty]
        public string Margin { get; set; }

        /// <summary>
        /// The evaluated double, with 0 passed as the fallback, cast to float; the offset and label
        /// interval are made the same way.
        /// </summary>
        [JsonProperty]
        public float Interval { get; set; }

        [JsonProperty]
        public IntervalType IntervalType { get; set; }

        [JsonProperty]
        public float IntervalOffset { get; set; }

        [JsonProperty]
        public IntervalType IntervalOffsetType { get; set; }

        [JsonProperty]
        public float LabelInterval { get; set; }

        [JsonProperty]
        public IntervalType LabelIntervalType { get; set; }

        [JsonProperty]
        public ChartGridLinesExpVal ChartMajorGridLines { get; set; }

        [JsonProperty]
        public ChartGridLinesExpVal ChartMinorGridLines { get; set; }

        [JsonProperty]
        public ChartTickMarksExpVal ChartMajorTickMarks { get; set; }

        [JsonProperty]
        public ChartTickMarksExpVal ChartMinorTickMarks { get; set; }

        [JsonProperty]
        public bool Reverse { get; set; }

        [JsonProperty]
        public string CrossAt { get; set; }

        [JsonProperty]
        public string Location { get; set; }

        [JsonProperty]
        public bool Interlaced { get; set; }

        [JsonProperty]
        public string InterlacedColor { get; set; }

        [JsonProperty]
        public List<ChartStripLineExpVal> ChartStripLines { get; set; }

        [JsonProperty]
        public bool Scalar { get; set; }

        /// <summary>
        /// An object rather than a number, so it keeps whatever type the expression evaluated to.
        /// </summary>
        [JsonProperty]
        public object Minimum { get; set; }

        [JsonProperty]
        public object Maximum { get; set; }

        [JsonProperty]
        public bool LogScale { get; set; }

        /// <summary>
        /// GetAxisExpVal passes 10 as the fallback when it evaluates this.
        /// </summary>
        [JsonProperty]
        public double LogBase { get; set; }

        [JsonProperty]
        public bool HideLabels { get; set; }

        /// <summary>
        /// The evaluated double truncated by an int cast, so 45.9 becomes 45.
        /// </summary>
        [JsonProperty]
        public int Angle { get; set; }

        /// <summary>
        /// Follows the same rule as Visible: only an evaluated False turns it off.
        /// </summary>
        [JsonProperty]
        public bool IncludeZero { get; set; }

        [JsonProperty]
        public string LabelColor { get; set; }

        [JsonProperty]
        public FontExpVal LabelFont { get; set; }

        [JsonProperty]
        public string LabelFormat { get; set; }

        [JsonProperty]
        public TextDecoration TextDecoration { get; set; }

        [JsonProperty]
        public string LineColor { get; set; }

        /// <summary>
        /// Converted by ReportUtil.GetBorderStyles from the evaluated border style text of the axis
        /// style.
        /// </summary>
        [JsonProperty]
        public BorderStyles LineStyle { get; set; }

        /// <summary>
        /// The pixel value of a Size parsed from the evaluated border width text; 0 when that text
        /// is empty.
        /// </summary>
        [JsonProperty]
        public double LineWidth { get; set; }

        [JsonProperty]
        public CustomPropertiesExpVal CustomProperties { get; set; }
    }
}
