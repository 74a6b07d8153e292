/*
 * Describes one chart axis as a JSON object: visibility, title, interval and label-interval
 * settings, grid lines, tick marks, strip lines, range and log scale, label fitting, scale break,
 * custom properties and line styling. Nearly every setting is a string, so numbers and flags pass
 * through as text, and nothing here parses them or checks their range. Nested objects and the
 * strip-line list stay null unless assigned, and Newtonsoft writes them as null by default. Each
 * JSON key is the property name, so renaming a property changes the serialized form.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    class ChartAreaAxisExp
    {
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Visible { get; set; }
        /// <summary>
        /// Style reuses BorderExp, the same type that the grid lines, tick marks and scale break
        /// use for their own Style.
        /// </summary>
        [JsonProperty]
        public BorderExp Style { get; set; }
        /// <summary>
        /// The title is a ChartAxiesExp, which carries the caption, colour, font, alignment,
        /// orientation and decoration.
        /// </summary>
        [JsonProperty]
        public ChartAxiesExp ChartAxisTitle { get; set; }
        [JsonProperty]
        public string Margin { get; set; }
        /// <summary>
        /// Interval, IntervalType and their offset pair belong to the axis itself. The
        /// label-interval fields below are separate properties, so the two can hold different
        /// values.
        /// </summary>
        [JsonProperty]
        public string Interval { get; set; }
        [JsonProperty]
        public string IntervalType { get; set; }
        [JsonProperty]
        public string IntervalOffset { get; set; }
        [JsonProperty]
        public string IntervalOffsetType { get; set; }
        [JsonProperty]
        public string VariableAutoInterval { get; set; }
        [JsonProperty]
        public string LabelInterval { get; set; }
        [JsonProperty]
        public string LabelIntervalType { get; set; }
        [JsonProperty]
        public string LabelIntervalOffset { get; set; }
        [JsonProperty]
        public string LabelIntervalOffsetType { get; set; }
        [JsonProperty]
        public string LabelOverFlowMode { get; set; }
        /// <summary>
        /// Major and minor grid lines share one type, and each keeps its own interval fields apart
        /// from the axis ones.
        /// </summary>
        [JsonProperty]
        public ChartGridLinesExp ChartMajorGridLines { get; set; }
        [JsonProperty]
        public ChartGridLinesExp ChartMinorGridLines { get; set; }
        [JsonProperty]
        public ChartTickMarksExp ChartMajorTickMarks { get; set; }
        [JsonProperty]
        public ChartTickMarksExp ChartMinorTickMarks { get; set; }
        [JsonProperty]
        public string MarksAlwaysAtPlotEdge { get; set; }
        [JsonProperty]
        public string Reverse { get; set; }
        [JsonProperty]
        public string CrossAt { get; set; }
        [JsonProperty]
        public string Location { get; set; }
        [JsonProperty]
        public string Interlaced { get; set; }
        [JsonProperty]
        public string InterlacedColor { get; set; }
        /// <summary>
        /// A null list and an empty list are distinct: the first serializes as null and the second
        /// as [].
        /// </summary>
        [JsonProperty]
        public List<ChartStripLineExp> ChartStripLines { get; set; }
        [JsonProperty]
        public string Arrows { get; set; }
        /// <summary>
        /// Scalar is the only bool here, so it is always written, and it is false when never set.
        /// </summary>
        [JsonProperty]
        public bool Scalar { get; set; }
        [JsonProperty]
        public string Minimum { get; set; }
        [JsonProperty]
        public string Maximum { get; set; }
        [JsonProperty]
        public string LogScale { get; set; }
        [JsonProperty]
        public string LogBase { get; set; }
        [JsonProperty]
        public string HideLabels { get; set; }
        [JsonProperty]
        public string Angle { get; set; }
        [JsonProperty]
        public string PreventFontShrink { get; set; }
        [JsonProperty]
        public string PreventFontGrow { get; set; }
        [JsonProperty]
        public string PreventLabelOffset { get; set; }
        [JsonProperty]
        public string PreventWordWrap { get; set; }
        [JsonProperty]
        public string AllowLabelRotation { get; set; }
        [JsonProperty]
        public string IncludeZero { get; set; }
        [JsonProperty]
        public string LabelsAutoFitDisabled { get; set; }
        [JsonProperty]
        public string MinFontSize { get; set; }
        [JsonProperty]
        public string MaxFontSize { get; set; }
        [JsonProperty]
        public string OffsetLabels { get; set; }
        [JsonProperty]
        public string HideEndLabels { get; set; }
        [JsonProperty]
        public ChartAxisScaleBreakExp ChartAxisScaleBreak { get; set; }
        [JsonProperty]
        public CustomPropertiesExp CustomProperties { get; set; }
        [JsonProperty]
        public string LabelColor { get; set; }
        [JsonProperty]
        public FontExp LabelFont { get; set; }
        [JsonProperty]
        public string LabelFormat { get; set; }
        [JsonProperty]
        public string LabelFormatRepresentation { get; set; }
        [JsonProperty]
        public string TextDecoration { get; set; }
        [JsonProperty]
        public string LineColor { get; set; }
        [JsonProperty]
        public string LineStyle { get; set; }
        [JsonProperty]
        public string LineWidth { get; set; }
    }
}
