/*
 * One area of a chart, in which series are drawn against its category and value axes: visibility,
 * axes, 3D settings, style, alignment with another area and its position, read from and written
 * to a ChartArea element. The reading constructor starts on the ChartArea start tag, which
 * carries the Name attribute.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// An area of a chart with its own axes.
    /// </summary>
    public class ChartArea
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartArea class.
        /// </summary>
        public ChartArea()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartArea class from the ChartArea element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ChartArea(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartArea"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsValueElement("Hidden"))
                        this.Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("ChartCategoryAxes"))
                        this.ChartCategoryAxes = new ChartCategoryAxes(serializer);
                    else if (serializer.IsElement("ChartValueAxes"))
                        this.ChartValueAxes = new ChartValueAxes(serializer);
                    else if (serializer.IsElement("ChartThreeDProperties"))
                        this.ChartThreeDProperties = new ChartThreeDProperties(serializer);
                    else if (serializer.IsElement("Style"))
                        this.Style = new Style(serializer);
                    else if (serializer.IsValueElement("AlignWithChartArea"))
                        this.AlignWithChartArea = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("ChartAlignType"))
                        this.ChartAlignType = new ChartAlignType(serializer);
                    else if (serializer.IsElement("ChartElementPosition"))
                        this.ChartElementPosition = new ChartElementPosition(serializer);
                    else if (serializer.IsElement("ChartInnerPlotPosition"))
                        this.ChartInnerPlotPosition = new ChartInnerPlotPosition(serializer);
                    else if (serializer.IsValueElement("EquallySizedAxesFont"))
                        this.EquallySizedAxesFont = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the chart area.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the area is hidden.
        /// </summary>
        public string Hidden { get; set; }

        /// <summary>
        /// Gets or sets the category axes of the area.
        /// </summary>
        public ChartCategoryAxes ChartCategoryAxes { get; set; }

        /// <summary>
        /// Gets or sets the value axes of the area.
        /// </summary>
        public ChartValueAxes ChartValueAxes { get; set; }

        /// <summary>
        /// Gets or sets the 3D settings of the area.
        /// </summary>
        public ChartThreeDProperties ChartThreeDProperties { get; set; }

        /// <summary>
        /// Gets or sets the style of the area.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the name of the area this area is aligned with.
        /// </summary>
        public string AlignWithChartArea { get; set; }

        /// <summary>
        /// Gets or sets how the area is aligned with that area.
        /// </summary>
        public ChartAlignType ChartAlignType { get; set; }

        /// <summary>
        /// Gets or sets the position of the area within the chart.
        /// </summary>
        public ChartElementPosition ChartElementPosition { get; set; }

        /// <summary>
        /// Gets or sets the position of the plot within the area.
        /// </summary>
        public ChartInnerPlotPosition ChartInnerPlotPosition { get; set; }

        /// <summary>
        /// Gets or sets whether all axes of the area use the same font size.
        /// </summary>
        public bool EquallySizedAxesFont { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartArea");
            serializer.WriteAttributeString("Name", this.Name);
            if (!string.IsNullOrEmpty(this.Hidden))
                serializer.WriteElementString("Hidden", ReportUtil.GetBoolString(this.Hidden));
            if (this.ChartCategoryAxes != null && this.ChartCategoryAxes.Count > 0)
                this.ChartCategoryAxes.WriteElement(serializer);
            if (this.ChartValueAxes != null && this.ChartValueAxes.Count > 0)
                this.ChartValueAxes.WriteElement(serializer);
            if (this.ChartThreeDProperties != null)
                this.ChartThreeDProperties.WriteElement(serializer);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.AlignWithChartArea))
                serializer.WriteElementString("AlignWithChartArea", this.AlignWithChartArea);
            if (this.ChartAlignType != null)
                this.ChartAlignType.WriteElement(serializer);
            if (this.ChartElementPosition != null)
            {
                serializer.WriteStartElement("ChartElementPosition");
                this.ChartElementPosition.WriteBaseElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.ChartInnerPlotPosition != null)
                this.ChartInnerPlotPosition.WriteElement(serializer);
            if (this.EquallySizedAxesFont)
                serializer.WriteElementString("EquallySizedAxesFont", ReportUtil.GetString(this.EquallySizedAxesFont));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
