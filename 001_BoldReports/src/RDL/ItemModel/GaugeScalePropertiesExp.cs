/*
 * Holds one gauge scale in two JSON-serialized forms. GaugeScalePropertiesExp keeps most settings
 * as strings, which are expression keys, and holds its parts (style, label, minimum and maximum
 * values, pins, tick marks, ranges, pointers, action) as nested expression objects.
 * GaugeScalePropertiesExpVal is the evaluated form: the same settings become doubles or bools, and
 * each part becomes its matching evaluated type. The two classes do not match member for member.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Expression keys of a radial or linear gauge scale with its pins, tick marks, labels, ranges and pointers.
    /// </summary>
    [JsonObject]
    internal class GaugeScalePropertiesExp
    {
        /// <summary>
        /// Name has no member in the evaluated class.
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Hidden is an expression key here but a plain bool in the evaluated class.
        /// </summary>
        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public string LabelMultiplier { get; set; }

        /// <summary>
        /// Unlike most settings, this is a plain bool rather than an expression key, and the
        /// evaluated class has no member for it.
        /// </summary>
        [JsonProperty]
        public bool LogrithmicScale { get; set; }

        [JsonProperty]
        public string LogBase { get; set; }

        /// <summary>
        /// ReverseDirection is a plain bool in both classes, so it is set directly rather than
        /// through an expression.
        /// </summary>
        [JsonProperty]
        public bool ReverseDirection { get; set; }

        [JsonProperty]
        public string ScaleInterval { get; set; }

        [JsonProperty]
        public string ScaleIntervaloffset { get; set; }

        [JsonProperty]
        public string StartAngle { get; set; }

        [JsonProperty]
        public string SweepAngle { get; set; }

        [JsonProperty]
        public string Radius { get; set; }

        [JsonProperty]
        public string Position { get; set; }

        [JsonProperty]
        public string StartMargin { get; set; }

        [JsonProperty]
        public string EndMargin { get; set; }

        /// <summary>
        /// Also a plain bool, and the evaluated class has no member for it.
        /// </summary>
        [JsonProperty]
        public bool TickMarksonTop { get; set; }

        [JsonProperty]
        public string ScaleWidth { get; set; }

        [JsonProperty]
        public GaugeStyleExp ScaleStyle { get; set; }

        [JsonProperty]
        public GaugeLabelExp ScaleLabel { get; set; }

        [JsonProperty]
        public GaugeInputValueExp MinimumValue { get; set; }

        [JsonProperty]
        public GaugeInputValueExp MaximumValue { get; set; }

        [JsonProperty]
        public ScalePinExp MinimumPin { get; set; }

        [JsonProperty]
        public ScalePinExp MaximumPin { get; set; }

        [JsonProperty]
        public TickMarksExp MajorTickMarks { get; set; }

        [JsonProperty]
        public TickMarksExp MinorTickMarks { get; set; }

        /// <summary>
        /// Ranges and pointers are lists, so one scale can hold several of each; each entry has its
        /// own evaluated counterpart in the lists below.
        /// </summary>
        [JsonProperty]
        public List<ScaleRangeExp> ScaleRange { get; set; }

        [JsonProperty]
        public List<PointerExp> ScalePointer { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }
    }

    /// <summary>
    /// Evaluated gauge scale: its bounds, its look and the evaluated values of its ranges and pointers.
    /// </summary>
    [JsonObject]
    internal class GaugeScalePropertiesExpVal
    {
        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        /// <summary>
        /// Numeric settings that are string keys in the expression class are doubles here, one for
        /// each key, from LabelMultiplier through ScaleWidth.
        /// </summary>
        [JsonProperty]
        public double LabelMultiplier { get; set; }

        [JsonProperty]
        public double LogBase { get; set; }

        [JsonProperty]
        public bool ReverseDirection { get; set; }

        [JsonProperty]
        public double ScaleInterval { get; set; }

        [JsonProperty]
        public double ScaleIntervaloffset { get; set; }

        [JsonProperty]
        public double StartAngle { get; set; }

        [JsonProperty]
        public double SweepAngle { get; set; }

        [JsonProperty]
        public double Radius { get; set; }

        [JsonProperty]
        public double Position { get; set; }

        [JsonProperty]
        public double StartMargin { get; set; }

        [JsonProperty]
        public double EndMargin { get; set; }

        [JsonProperty]
        public double ScaleWidth { get; set; }

        [JsonProperty]
        public GaugeStyleExpVal ScaleStyle { get; set; }

        [JsonProperty]
        public GaugeLabelExpVal ScaleLabel { get; set; }

        [JsonProperty]
        public GaugeInputValueExpVal MinimumValue { get; set; }

        [JsonProperty]
        public GaugeInputValueExpVal MaximumValue { get; set; }

        [JsonProperty]
        public ScalePinExpVal MinimumPin { get; set; }

        [JsonProperty]
        public ScalePinExpVal MaximumPin { get; set; }

        [JsonProperty]
        public TickMarksExpVal MajorTickMarks { get; set; }

        [JsonProperty]
        public TickMarksExpVal MinorTickMarks { get; set; }

        [JsonProperty]
        public List<ScaleRangeExpVal> ScaleRange { get; set; }

        [JsonProperty]
        public List<PointerExpVal> ScalePointer { get; set; }

        /// <summary>
        /// The evaluated action type comes from a different namespace than the expression action
        /// type.
        /// </summary>
        [JsonProperty]
        public BoldReports.ItemModels.ReportActionInfoExpVal ActionInfo { get; set; }
    }
}
