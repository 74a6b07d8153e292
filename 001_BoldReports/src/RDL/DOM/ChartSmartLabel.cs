/*
 * How the data labels of a chart series are moved to keep them from overlapping: whether they may
 * leave the plot area, callout line and style, overlap and moving distance limits, the directions
 * they must not move in and whether smart labels are off, read from and written to a
 * ChartSmartLabel element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The overlap handling of the data labels of a chart series.
    /// </summary>
    public class ChartSmartLabel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartSmartLabel class.
        /// </summary>
        public ChartSmartLabel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartSmartLabel class from the ChartSmartLabel element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ChartSmartLabel(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartSmartLabel"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("AllowOutSidePlotArea"))
                    this.AllowOutSidePlotArea = ReportEnumConverter.GetAllowOutSidePlotArea(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("CalloutBackColor"))
                    this.CalloutBackColor = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("CalloutLineAnchor"))
                    this.CalloutLineAnchor = ReportEnumConverter.GetCalloutLineAnchor(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("CalloutLineColor"))
                    this.CalloutLineColor = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("CalloutLineStyle"))
                    this.CalloutLineStyle = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("CalloutLineWidth"))
                    this.CalloutLineWidth = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("CalloutStyle"))
                    this.CalloutStyle = ReportEnumConverter.GetCalloutStyle(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("ShowOverlapped"))
                    this.ShowOverlapped = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("MarkerOverlapping"))
                    this.MarkerOverlapping = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("MaxMovingDistance"))
                    this.MaxMovingDistance = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("MinMovingDistance"))
                    this.MinMovingDistance = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsElement("ChartNoMoveDirection"))
                    this.ChartNoMoveDirection = new ChartNoMoveDirection(serializer);
                else if (serializer.IsValueElement("Disabled"))
                    this.Disabled = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether labels may be placed outside the plot area.
        /// </summary>
        public AllowOutSidePlotArea AllowOutSidePlotArea { get; set; }

        /// <summary>
        /// Gets or sets the background color of callouts.
        /// </summary>
        public string CalloutBackColor { get; set; }

        /// <summary>
        /// Gets or sets the anchor at the point end of callout lines.
        /// </summary>
        public CalloutLineAnchor CalloutLineAnchor { get; set; }

        /// <summary>
        /// Gets or sets the color of callout lines.
        /// </summary>
        public string CalloutLineColor { get; set; }

        /// <summary>
        /// Gets or sets the line style of callout lines.
        /// </summary>
        public string CalloutLineStyle { get; set; }

        /// <summary>
        /// Gets or sets the width of callout lines.
        /// </summary>
        public Size CalloutLineWidth { get; set; }

        /// <summary>
        /// Gets or sets the style of callouts.
        /// </summary>
        public CalloutStyle CalloutStyle { get; set; }

        /// <summary>
        /// Gets or sets whether labels that still overlap are shown.
        /// </summary>
        public string ShowOverlapped { get; set; }

        /// <summary>
        /// Gets or sets whether labels may overlap markers.
        /// </summary>
        public string MarkerOverlapping { get; set; }

        /// <summary>
        /// Gets or sets the farthest a label may be moved.
        /// </summary>
        public Size MaxMovingDistance { get; set; }

        /// <summary>
        /// Gets or sets the least a label is moved.
        /// </summary>
        public Size MinMovingDistance { get; set; }

        /// <summary>
        /// Gets or sets the directions labels must not be moved in.
        /// </summary>
        public ChartNoMoveDirection ChartNoMoveDirection { get; set; }

        /// <summary>
        /// Gets or sets whether smart labels are off.
        /// </summary>
        public string Disabled { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartSmartLabel");
            if (this.AllowOutSidePlotArea != AllowOutSidePlotArea.Partial)
                serializer.WriteElementString("AllowOutSidePlotArea", ReportUtil.GetString(this.AllowOutSidePlotArea));
            if (!string.IsNullOrEmpty(this.CalloutBackColor))
                serializer.WriteElementString("CalloutBackColor", this.CalloutBackColor);
            if (this.CalloutLineAnchor != CalloutLineAnchor.None)
                serializer.WriteElementString("CalloutLineAnchor", ReportUtil.GetString(this.CalloutLineAnchor));
            if (!string.IsNullOrEmpty(this.CalloutLineColor))
                serializer.WriteElementString("CalloutLineColor", this.CalloutLineColor);
            if (!string.IsNullOrEmpty(this.CalloutLineStyle))
                serializer.WriteElementString("CalloutLineStyle", this.CalloutLineStyle);
            if (this.CalloutLineWidth != null)
                serializer.WriteElementString("CalloutLineWidth", ReportUtil.GetSizeString(this.CalloutLineWidth));
            if (this.CalloutStyle != CalloutStyle.Underline)
                serializer.WriteElementString("CalloutStyle", ReportUtil.GetString(this.CalloutStyle));
            if (!string.IsNullOrEmpty(this.ShowOverlapped))
                serializer.WriteElementString("ShowOverlapped", ReportUtil.GetBoolString(this.ShowOverlapped));
            if (!string.IsNullOrEmpty(this.MarkerOverlapping))
                serializer.WriteElementString("MarkerOverlapping", ReportUtil.GetBoolString(this.MarkerOverlapping));
            if (this.MaxMovingDistance != null)
                serializer.WriteElementString("MaxMovingDistance", ReportUtil.GetSizeString(this.MaxMovingDistance));
            if (this.MinMovingDistance != null)
                serializer.WriteElementString("MinMovingDistance", ReportUtil.GetSizeString(this.MinMovingDistance));
            if (this.ChartNoMoveDirection != null)
                this.ChartNoMoveDirection.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Disabled))
                serializer.WriteElementString("Disabled", ReportUtil.GetBoolString(this.Disabled));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
