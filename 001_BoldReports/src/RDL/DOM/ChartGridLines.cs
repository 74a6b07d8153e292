/*
 * The settings shared by the major and minor grid lines of a chart axis: whether they are drawn,
 * their style and their interval. ChartMajorGridLines and ChartMinorGridLines run the read loop
 * of their own element and hand each node to UpdateBaseProperty; WriteBaseElement writes the
 * children into the element they have opened.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for the major and minor grid lines of a chart axis.
    /// </summary>
    public class ChartGridLines
    {
        #region Properties

        /// <summary>
        /// Gets or sets whether the grid lines are drawn (True, False or Auto).
        /// </summary>
        public string Enabled { get; set; }

        /// <summary>
        /// Gets or sets the style of the grid lines.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the interval between grid lines.
        /// </summary>
        public string Interval { get; set; }

        /// <summary>
        /// Gets or sets the unit of the interval.
        /// </summary>
        public IntervalType IntervalType { get; set; }

        /// <summary>
        /// Gets or sets the offset of the first grid line.
        /// </summary>
        public string IntervalOffset { get; set; }

        /// <summary>
        /// Gets or sets the unit of the interval offset.
        /// </summary>
        public IntervalType IntervalOffsetType { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the ChartGridLines properties.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Enabled"))
                this.Enabled = serializer.ReadValueElementValue();
            else if (serializer.IsElement("Style"))
                this.Style = new Style(serializer);
            else if (serializer.IsValueElement("Interval"))
                this.Interval = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("IntervalType"))
                this.IntervalType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("IntervalOffset"))
                this.IntervalOffset = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("IntervalOffsetType"))
                this.IntervalOffsetType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
        }

        /// <summary>
        /// Writes the ChartGridLines properties into the element the caller has opened.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            if (!string.IsNullOrEmpty(this.Enabled))
                serializer.WriteElementString("Enabled", this.Enabled);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Interval))
                serializer.WriteElementString("Interval", this.Interval);
            if (this.IntervalType != IntervalType.Auto)
                serializer.WriteElementString("IntervalType", ReportUtil.GetString(this.IntervalType));
            if (!string.IsNullOrEmpty(this.IntervalOffset))
                serializer.WriteElementString("IntervalOffset", this.IntervalOffset);
            if (this.IntervalOffsetType != IntervalType.Auto)
                serializer.WriteElementString("IntervalOffsetType", ReportUtil.GetString(this.IntervalOffsetType));
        }

        #endregion
    }
}
