/*
 * The properties shared by linear and radial gauge scales: ranges, style, interval, logarithmic
 * scale, minimum and maximum values and pins, multiplier, direction, major and minor tick marks,
 * labels, tooltip, actions, visibility, width and pointers. LinearScale and RadialScale hand each
 * node they do not handle to UpdateBaseProperty, starting with their own start tag, which carries
 * the Name attribute; WriteBaseElement writes the children into the element they have opened. The
 * major and minor tick marks are GaugeTickMarks read and written under their own element names.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for the scales of a gauge.
    /// </summary>
    public class GaugeScale
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the scale.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ranges of the scale.
        /// </summary>
        public ScaleRanges ScaleRanges { get; set; }

        /// <summary>
        /// Gets or sets the style of the scale.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the interval between labels and major tick marks.
        /// </summary>
        public string Interval { get; set; }

        /// <summary>
        /// Gets or sets the offset of the first label and tick mark.
        /// </summary>
        public string IntervalOffset { get; set; }

        /// <summary>
        /// Gets or sets whether the scale is logarithmic.
        /// </summary>
        public bool Logarithmic { get; set; }

        /// <summary>
        /// Gets or sets the base of the logarithmic scale.
        /// </summary>
        public string LogarithmicBase { get; set; }

        /// <summary>
        /// Gets or sets the maximum value of the scale.
        /// </summary>
        public MaximumValue MaximumValue { get; set; }

        /// <summary>
        /// Gets or sets the minimum value of the scale.
        /// </summary>
        public MinimumValue MinimumValue { get; set; }

        /// <summary>
        /// Gets or sets the factor the labels are multiplied by.
        /// </summary>
        public string Multiplier { get; set; }

        /// <summary>
        /// Gets or sets whether the scale runs in reverse.
        /// </summary>
        public bool Reversed { get; set; }

        /// <summary>
        /// Gets or sets the major tick marks.
        /// </summary>
        public GaugeTickMarks GaugeMajorTickMarks { get; set; }

        /// <summary>
        /// Gets or sets the minor tick marks.
        /// </summary>
        public GaugeTickMarks GaugeMinorTickMarks { get; set; }

        /// <summary>
        /// Gets or sets the pin at the maximum of the scale.
        /// </summary>
        public MaximumPin MaximumPin { get; set; }

        /// <summary>
        /// Gets or sets the pin at the minimum of the scale.
        /// </summary>
        public MinimumPin MinimumPin { get; set; }

        /// <summary>
        /// Gets or sets the labels of the scale.
        /// </summary>
        public ScaleLabels ScaleLabels { get; set; }

        /// <summary>
        /// Gets or sets whether tick marks are drawn over the pointers.
        /// </summary>
        public bool TickMarksOnTop { get; set; }

        /// <summary>
        /// Gets or sets the tooltip of the scale.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the actions of the scale.
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets whether the scale is hidden.
        /// </summary>
        public string Hidden { get; set; }

        /// <summary>
        /// Gets or sets the width of the scale, in percent.
        /// </summary>
        public string Width { get; set; }

        /// <summary>
        /// Gets or sets the pointers of the scale.
        /// </summary>
        public GaugePointers GaugePointers { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the GaugeScale properties.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.HasAttribute("Name"))
                this.Name = serializer.GetAttribute("Name");
            else if (serializer.IsElement("ScaleRanges"))
                this.ScaleRanges = new ScaleRanges(serializer);
            else if (serializer.IsElement("Style"))
                this.Style = new Style(serializer);
            else if (serializer.IsValueElement("Interval"))
                this.Interval = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("IntervalOffset"))
                this.IntervalOffset = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("Logarithmic"))
                this.Logarithmic = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("LogarithmicBase"))
                this.LogarithmicBase = serializer.ReadValueElementValue();
            else if (serializer.IsElement("MaximumValue"))
                this.MaximumValue = new MaximumValue(serializer);
            else if (serializer.IsElement("MinimumValue"))
                this.MinimumValue = new MinimumValue(serializer);
            else if (serializer.IsValueElement("Multiplier"))
                this.Multiplier = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("Reversed"))
                this.Reversed = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsElement("GaugeMajorTickMarks"))
                this.GaugeMajorTickMarks = ReadTickMarks(serializer, "GaugeMajorTickMarks");
            else if (serializer.IsElement("GaugeMinorTickMarks"))
                this.GaugeMinorTickMarks = ReadTickMarks(serializer, "GaugeMinorTickMarks");
            else if (serializer.IsElement("MaximumPin"))
                this.MaximumPin = new MaximumPin(serializer);
            else if (serializer.IsElement("MinimumPin"))
                this.MinimumPin = new MinimumPin(serializer);
            else if (serializer.IsElement("ScaleLabels"))
                this.ScaleLabels = new ScaleLabels(serializer);
            else if (serializer.IsValueElement("TickMarksOnTop"))
                this.TickMarksOnTop = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("ToolTip"))
                this.ToolTip = serializer.ReadValueElementValue();
            else if (serializer.IsElement("ActionInfo"))
                this.ActionInfo = new ActionInfo(serializer);
            else if (serializer.IsValueElement("Hidden"))
                this.Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Width"))
                this.Width = serializer.ReadValueElementValue();
            else if (serializer.IsElement("GaugePointers"))
                this.GaugePointers = new GaugePointers(serializer);
        }

        /// <summary>
        /// Writes the GaugeScale properties into the element the caller has opened.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            serializer.WriteAttributeString("Name", this.Name);
            if (this.ScaleRanges != null && this.ScaleRanges.Count > 0)
                this.ScaleRanges.WriteElement(serializer);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Interval))
                serializer.WriteElementString("Interval", this.Interval);
            if (!string.IsNullOrEmpty(this.IntervalOffset))
                serializer.WriteElementString("IntervalOffset", this.IntervalOffset);
            if (this.Logarithmic)
                serializer.WriteElementString("Logarithmic", ReportUtil.GetString(this.Logarithmic));
            if (!string.IsNullOrEmpty(this.LogarithmicBase))
                serializer.WriteElementString("LogarithmicBase", this.LogarithmicBase);
            if (this.MaximumValue != null)
                this.MaximumValue.WriteElement(serializer);
            if (this.MinimumValue != null)
                this.MinimumValue.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Multiplier))
                serializer.WriteElementString("Multiplier", this.Multiplier);
            if (this.Reversed)
                serializer.WriteElementString("Reversed", ReportUtil.GetString(this.Reversed));
            if (this.GaugeMajorTickMarks != null)
            {
                serializer.WriteStartElement("GaugeMajorTickMarks");
                this.GaugeMajorTickMarks.WriteGaugeTickMarksElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.GaugeMinorTickMarks != null)
            {
                serializer.WriteStartElement("GaugeMinorTickMarks");
                this.GaugeMinorTickMarks.WriteGaugeTickMarksElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.MaximumPin != null)
                this.MaximumPin.WriteElement(serializer);
            if (this.MinimumPin != null)
                this.MinimumPin.WriteElement(serializer);
            if (this.ScaleLabels != null)
                this.ScaleLabels.WriteElement(serializer);
            if (this.TickMarksOnTop)
                serializer.WriteElementString("TickMarksOnTop", ReportUtil.GetString(this.TickMarksOnTop));
            if (!string.IsNullOrEmpty(this.ToolTip))
                serializer.WriteElementString("ToolTip", this.ToolTip);
            if (this.ActionInfo != null)
                this.ActionInfo.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Hidden))
                serializer.WriteElementString("Hidden", ReportUtil.GetBoolString(this.Hidden));
            if (!string.IsNullOrEmpty(this.Width))
                serializer.WriteElementString("Width", this.Width);
            if (this.GaugePointers != null && this.GaugePointers.Count > 0)
                this.GaugePointers.WriteElement(serializer);
        }

        /// <summary>
        /// Reads tick marks written under the given element name into a GaugeTickMarks.
        /// </summary>
        private static GaugeTickMarks ReadTickMarks(ReportSerializer serializer, string name)
        {
            GaugeTickMarks tickMarks = new GaugeTickMarks();
            while (!serializer.IsEndElement(name))
            {
                if (!serializer.CanIgnore())
                    tickMarks.UpdateGaugeTickMarksProperty(serializer);
                serializer.Read();
            }
            return tickMarks;
        }

        #endregion
    }
}
