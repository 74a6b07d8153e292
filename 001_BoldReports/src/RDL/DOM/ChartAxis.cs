/*
 * A category or value axis of a chart area: visibility, style and title, the interval of its
 * labels, tick marks and grid lines, scale (minimum, maximum, logarithmic, scale break), label
 * fitting, interlacing and strip lines. ChartCategoryAxes and ChartValueAxes hold axes of this
 * one type; the reading constructor starts on the ChartAxis start tag, which carries the Name
 * attribute. Values the schema allows to be expressions are kept as text.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// An axis of a chart area.
    /// </summary>
    public class ChartAxis
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartAxis class.
        /// </summary>
        public ChartAxis()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartAxis class from the ChartAxis element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ChartAxis(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartAxis"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsValueElement("Visible"))
                        this.Visible = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("Style"))
                        this.Style = new Style(serializer);
                    else if (serializer.IsElement("ChartAxisTitle"))
                        this.ChartAxisTitle = new ChartAxisTitle(serializer);
                    else if (serializer.IsValueElement("Margin"))
                        this.Margin = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Interval"))
                        this.Interval = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("IntervalType"))
                        this.IntervalType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("IntervalOffset"))
                        this.IntervalOffset = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("IntervalOffsetType"))
                        this.IntervalOffsetType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("ChartMajorTickMarks"))
                        this.ChartMajorTickMarks = new ChartMajorTickMarks(serializer);
                    else if (serializer.IsElement("ChartMinorTickMarks"))
                        this.ChartMinorTickMarks = new ChartMinorTickMarks(serializer);
                    else if (serializer.IsValueElement("MarksAlwaysAtPlotEdge"))
                        this.MarksAlwaysAtPlotEdge = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Reverse"))
                        this.Reverse = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("CrossAt"))
                        this.CrossAt = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Location"))
                        this.Location = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Interlaced"))
                        this.Interlaced = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("InterlacedColor"))
                        this.InterlacedColor = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("ChartStripLines"))
                        this.ChartStripLines = new ChartStripLines(serializer);
                    else if (serializer.IsValueElement("Arrows"))
                        this.Arrows = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Scalar"))
                        this.Scalar = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Minimum"))
                        this.Minimum = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Maximum"))
                        this.Maximum = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("LogScale"))
                        this.LogScale = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("LogBase"))
                        this.LogBase = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("HideLabels"))
                        this.HideLabels = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Angle"))
                        this.Angle = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("PreventFontShrink"))
                        this.PreventFontShrink = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("PreventFontGrow"))
                        this.PreventFontGrow = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("PreventLabelOffset"))
                        this.PreventLabelOffset = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("PreventWordWrap"))
                        this.PreventWordWrap = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("AllowLabelRotation"))
                        this.AllowLabelRotation = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("IncludeZero"))
                        this.IncludeZero = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("LabelsAutoFitDisabled"))
                        this.LabelsAutoFitDisabled = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("MinFontSize"))
                        this.MinFontSize = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("MaxFontSize"))
                        this.MaxFontSize = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("OffsetLabels"))
                        this.OffsetLabels = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("HideEndLabels"))
                        this.HideEndLabels = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("ChartAxisScaleBreak"))
                        this.ChartAxisScaleBreak = new ChartAxisScaleBreak(serializer);
                    else if (serializer.IsElement("ChartMajorGridLines"))
                        this.ChartMajorGridLines = new ChartMajorGridLines(serializer);
                    else if (serializer.IsElement("ChartMinorGridLines"))
                        this.ChartMinorGridLines = new ChartMinorGridLines(serializer);
                    else if (serializer.IsValueElement("VariableAutoInterval"))
                        this.VariableAutoInterval = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("LabelInterval"))
                        this.LabelInterval = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("LabelIntervalType"))
                        this.LabelIntervalType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("LabelIntervalOffset"))
                        this.LabelIntervalOffset = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("LabelIntervalOffsetType"))
                        this.LabelIntervalOffsetType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the axis.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the axis is shown (True, False or Auto).
        /// </summary>
        public string Visible { get; set; }

        /// <summary>
        /// Gets or sets the style of the axis line and labels.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the title of the axis.
        /// </summary>
        public ChartAxisTitle ChartAxisTitle { get; set; }

        /// <summary>
        /// Gets or sets whether the axis leaves a margin at its ends (True, False or Auto).
        /// </summary>
        public string Margin { get; set; }

        /// <summary>
        /// Gets or sets the interval between labels.
        /// </summary>
        public string Interval { get; set; }

        /// <summary>
        /// Gets or sets the unit of the interval.
        /// </summary>
        public IntervalType IntervalType { get; set; }

        /// <summary>
        /// Gets or sets the offset of the first label.
        /// </summary>
        public string IntervalOffset { get; set; }

        /// <summary>
        /// Gets or sets the unit of the interval offset.
        /// </summary>
        public IntervalType IntervalOffsetType { get; set; }

        /// <summary>
        /// Gets or sets the major tick marks.
        /// </summary>
        public ChartMajorTickMarks ChartMajorTickMarks { get; set; }

        /// <summary>
        /// Gets or sets the minor tick marks.
        /// </summary>
        public ChartMinorTickMarks ChartMinorTickMarks { get; set; }

        /// <summary>
        /// Gets or sets whether tick marks stay at the edge of the plot.
        /// </summary>
        public string MarksAlwaysAtPlotEdge { get; set; }

        /// <summary>
        /// Gets or sets whether the axis runs in reverse.
        /// </summary>
        public string Reverse { get; set; }

        /// <summary>
        /// Gets or sets the value at which the axis crosses the other axis.
        /// </summary>
        public string CrossAt { get; set; }

        /// <summary>
        /// Gets or sets where the axis is placed (Default or Opposite).
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets whether strips between labels are shaded.
        /// </summary>
        public string Interlaced { get; set; }

        /// <summary>
        /// Gets or sets the color of the interlaced strips.
        /// </summary>
        public string InterlacedColor { get; set; }

        /// <summary>
        /// Gets or sets the strip lines of the axis.
        /// </summary>
        public ChartStripLines ChartStripLines { get; set; }

        /// <summary>
        /// Gets or sets the arrows drawn at the end of the axis.
        /// </summary>
        public string Arrows { get; set; }

        /// <summary>
        /// Gets or sets whether the category axis is scalar.
        /// </summary>
        public bool Scalar { get; set; }

        /// <summary>
        /// Gets or sets the minimum value of the axis.
        /// </summary>
        public string Minimum { get; set; }

        /// <summary>
        /// Gets or sets the maximum value of the axis.
        /// </summary>
        public string Maximum { get; set; }

        /// <summary>
        /// Gets or sets whether the axis is logarithmic.
        /// </summary>
        public string LogScale { get; set; }

        /// <summary>
        /// Gets or sets the base of the logarithmic scale.
        /// </summary>
        public string LogBase { get; set; }

        /// <summary>
        /// Gets or sets whether the labels are hidden.
        /// </summary>
        public string HideLabels { get; set; }

        /// <summary>
        /// Gets or sets the angle of the labels.
        /// </summary>
        public string Angle { get; set; }

        /// <summary>
        /// Gets or sets whether label fitting may not shrink the font.
        /// </summary>
        public string PreventFontShrink { get; set; }

        /// <summary>
        /// Gets or sets whether label fitting may not grow the font.
        /// </summary>
        public string PreventFontGrow { get; set; }

        /// <summary>
        /// Gets or sets whether label fitting may not offset labels.
        /// </summary>
        public string PreventLabelOffset { get; set; }

        /// <summary>
        /// Gets or sets whether label fitting may not wrap words.
        /// </summary>
        public string PreventWordWrap { get; set; }

        /// <summary>
        /// Gets or sets the rotations label fitting may use.
        /// </summary>
        public string AllowLabelRotation { get; set; }

        /// <summary>
        /// Gets or sets whether the axis always includes zero.
        /// </summary>
        public string IncludeZero { get; set; }

        /// <summary>
        /// Gets or sets whether label fitting is off.
        /// </summary>
        public string LabelsAutoFitDisabled { get; set; }

        /// <summary>
        /// Gets or sets the smallest font size label fitting may use.
        /// </summary>
        public Size MinFontSize { get; set; }

        /// <summary>
        /// Gets or sets the largest font size label fitting may use.
        /// </summary>
        public Size MaxFontSize { get; set; }

        /// <summary>
        /// Gets or sets whether labels are offset to avoid overlaps.
        /// </summary>
        public string OffsetLabels { get; set; }

        /// <summary>
        /// Gets or sets whether the labels at the ends are hidden.
        /// </summary>
        public string HideEndLabels { get; set; }

        /// <summary>
        /// Gets or sets the scale break of the axis.
        /// </summary>
        public ChartAxisScaleBreak ChartAxisScaleBreak { get; set; }

        /// <summary>
        /// Gets or sets the major grid lines.
        /// </summary>
        public ChartMajorGridLines ChartMajorGridLines { get; set; }

        /// <summary>
        /// Gets or sets the minor grid lines.
        /// </summary>
        public ChartMinorGridLines ChartMinorGridLines { get; set; }

        /// <summary>
        /// Gets or sets whether the automatic interval depends on the axis size.
        /// </summary>
        public bool VariableAutoInterval { get; set; }

        /// <summary>
        /// Gets or sets the interval between labels, when it differs from Interval.
        /// </summary>
        public string LabelInterval { get; set; }

        /// <summary>
        /// Gets or sets the unit of the label interval.
        /// </summary>
        public IntervalType LabelIntervalType { get; set; }

        /// <summary>
        /// Gets or sets the offset of the first label of the label interval.
        /// </summary>
        public string LabelIntervalOffset { get; set; }

        /// <summary>
        /// Gets or sets the unit of the label interval offset.
        /// </summary>
        public IntervalType LabelIntervalOffsetType { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartAxis");
            serializer.WriteAttributeString("Name", this.Name);
            if (!string.IsNullOrEmpty(this.Visible))
                serializer.WriteElementString("Visible", this.Visible);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (this.ChartAxisTitle != null)
                this.ChartAxisTitle.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Margin))
                serializer.WriteElementString("Margin", this.Margin);
            if (!string.IsNullOrEmpty(this.Interval))
                serializer.WriteElementString("Interval", this.Interval);
            if (this.IntervalType != IntervalType.Auto)
                serializer.WriteElementString("IntervalType", ReportUtil.GetString(this.IntervalType));
            if (!string.IsNullOrEmpty(this.IntervalOffset))
                serializer.WriteElementString("IntervalOffset", this.IntervalOffset);
            if (this.IntervalOffsetType != IntervalType.Auto)
                serializer.WriteElementString("IntervalOffsetType", ReportUtil.GetString(this.IntervalOffsetType));
            if (this.ChartMajorTickMarks != null)
                this.ChartMajorTickMarks.WriteElement(serializer);
            if (this.ChartMinorTickMarks != null)
                this.ChartMinorTickMarks.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.MarksAlwaysAtPlotEdge))
                serializer.WriteElementString("MarksAlwaysAtPlotEdge", ReportUtil.GetBoolString(this.MarksAlwaysAtPlotEdge));
            if (!string.IsNullOrEmpty(this.Reverse))
                serializer.WriteElementString("Reverse", ReportUtil.GetBoolString(this.Reverse));
            if (!string.IsNullOrEmpty(this.CrossAt))
                serializer.WriteElementString("CrossAt", this.CrossAt);
            if (!string.IsNullOrEmpty(this.Location))
                serializer.WriteElementString("Location", this.Location);
            if (!string.IsNullOrEmpty(this.Interlaced))
                serializer.WriteElementString("Interlaced", ReportUtil.GetBoolString(this.Interlaced));
            if (!string.IsNullOrEmpty(this.InterlacedColor))
                serializer.WriteElementString("InterlacedColor", this.InterlacedColor);
            if (this.ChartStripLines != null && this.ChartStripLines.Count > 0)
                this.ChartStripLines.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Arrows))
                serializer.WriteElementString("Arrows", this.Arrows);
            if (this.Scalar)
                serializer.WriteElementString("Scalar", ReportUtil.GetString(this.Scalar));
            if (!string.IsNullOrEmpty(this.Minimum))
                serializer.WriteElementString("Minimum", this.Minimum);
            if (!string.IsNullOrEmpty(this.Maximum))
                serializer.WriteElementString("Maximum", this.Maximum);
            if (!string.IsNullOrEmpty(this.LogScale))
                serializer.WriteElementString("LogScale", ReportUtil.GetBoolString(this.LogScale));
            if (!string.IsNullOrEmpty(this.LogBase))
                serializer.WriteElementString("LogBase", this.LogBase);
            if (!string.IsNullOrEmpty(this.HideLabels))
                serializer.WriteElementString("HideLabels", ReportUtil.GetBoolString(this.HideLabels));
            if (!string.IsNullOrEmpty(this.Angle))
                serializer.WriteElementString("Angle", this.Angle);
            if (!string.IsNullOrEmpty(this.PreventFontShrink))
                serializer.WriteElementString("PreventFontShrink", ReportUtil.GetBoolString(this.PreventFontShrink));
            if (!string.IsNullOrEmpty(this.PreventFontGrow))
                serializer.WriteElementString("PreventFontGrow", ReportUtil.GetBoolString(this.PreventFontGrow));
            if (!string.IsNullOrEmpty(this.PreventLabelOffset))
                serializer.WriteElementString("PreventLabelOffset", ReportUtil.GetBoolString(this.PreventLabelOffset));
            if (!string.IsNullOrEmpty(this.PreventWordWrap))
                serializer.WriteElementString("PreventWordWrap", ReportUtil.GetBoolString(this.PreventWordWrap));
            if (!string.IsNullOrEmpty(this.AllowLabelRotation))
                serializer.WriteElementString("AllowLabelRotation", this.AllowLabelRotation);
            if (!string.IsNullOrEmpty(this.IncludeZero))
                serializer.WriteElementString("IncludeZero", ReportUtil.GetBoolString(this.IncludeZero));
            if (!string.IsNullOrEmpty(this.LabelsAutoFitDisabled))
                serializer.WriteElementString("LabelsAutoFitDisabled", ReportUtil.GetBoolString(this.LabelsAutoFitDisabled));
            if (this.MinFontSize != null)
                serializer.WriteElementString("MinFontSize", ReportUtil.GetSizeString(this.MinFontSize));
            if (this.MaxFontSize != null)
                serializer.WriteElementString("MaxFontSize", ReportUtil.GetSizeString(this.MaxFontSize));
            if (!string.IsNullOrEmpty(this.OffsetLabels))
                serializer.WriteElementString("OffsetLabels", ReportUtil.GetBoolString(this.OffsetLabels));
            if (!string.IsNullOrEmpty(this.HideEndLabels))
                serializer.WriteElementString("HideEndLabels", ReportUtil.GetBoolString(this.HideEndLabels));
            if (this.ChartAxisScaleBreak != null)
                this.ChartAxisScaleBreak.WriteElement(serializer);
            if (this.ChartMajorGridLines != null)
                this.ChartMajorGridLines.WriteElement(serializer);
            if (this.ChartMinorGridLines != null)
                this.ChartMinorGridLines.WriteElement(serializer);
            if (this.VariableAutoInterval)
                serializer.WriteElementString("VariableAutoInterval", ReportUtil.GetString(this.VariableAutoInterval));
            if (!string.IsNullOrEmpty(this.LabelInterval))
                serializer.WriteElementString("LabelInterval", this.LabelInterval);
            if (this.LabelIntervalType != IntervalType.Auto)
                serializer.WriteElementString("LabelIntervalType", ReportUtil.GetString(this.LabelIntervalType));
            if (!string.IsNullOrEmpty(this.LabelIntervalOffset))
                serializer.WriteElementString("LabelIntervalOffset", this.LabelIntervalOffset);
            if (this.LabelIntervalOffsetType != IntervalType.Auto)
                serializer.WriteElementString("LabelIntervalOffsetType", ReportUtil.GetString(this.LabelIntervalOffsetType));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
