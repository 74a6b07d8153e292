/*
 * One data point of a chart series: its values, data label, actions, style, marker, data
 * rendering settings, custom properties, axis label, legend entry and tooltip, read from and
 * written to a ChartDataPoint element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A data point of a chart series.
    /// </summary>
    public class ChartDataPoint
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartDataPoint class.
        /// </summary>
        public ChartDataPoint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartDataPoint class from the ChartDataPoint element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ChartDataPoint(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartDataPoint"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("ChartDataPointValues"))
                    this.ChartDataPointValues = new ChartDataPointValues(serializer);
                else if (serializer.IsElement("ChartDataLabel"))
                    this.ChartDataLabel = new ChartDataLabel(serializer);
                else if (serializer.IsElement("ActionInfo"))
                    this.ActionInfo = new ActionInfo(serializer);
                else if (serializer.IsElement("Style"))
                    this.Style = new Style(serializer);
                else if (serializer.IsElement("ChartMarker"))
                    this.ChartMarker = new ChartMarker(serializer);
                else if (serializer.IsValueElement("DataElementName"))
                    this.DataElementName = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("DataElementOutput"))
                    this.DataElementOutput = ReportEnumConverter.GetDataElementOutput(serializer.ReadValueElementValue());
                else if (serializer.IsElement("CustomProperties"))
                    this.CustomProperties = new CustomProperties(serializer);
                else if (serializer.IsValueElement("AxisLabel"))
                    this.AxisLabel = serializer.ReadValueElementValue();
                else if (serializer.IsElement("ChartItemInLegend"))
                    this.ChartItemInLegend = new ChartItemInLegend(serializer);
                else if (serializer.IsValueElement("ToolTip"))
                    this.ToolTip = serializer.ReadValueElementValue();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the values of the data point.
        /// </summary>
        public ChartDataPointValues ChartDataPointValues { get; set; }

        /// <summary>
        /// Gets or sets the data label of the data point.
        /// </summary>
        public ChartDataLabel ChartDataLabel { get; set; }

        /// <summary>
        /// Gets or sets the actions of the data point.
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the style of the data point.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the marker of the data point.
        /// </summary>
        public ChartMarker ChartMarker { get; set; }

        /// <summary>
        /// Gets or sets the name of the data point in data renderings.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets whether the data point appears in data renderings.
        /// </summary>
        public DataElementOutputs DataElementOutput { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the data point.
        /// </summary>
        public CustomProperties CustomProperties { get; set; }

        /// <summary>
        /// Gets or sets the label of the data point on the category axis.
        /// </summary>
        public string AxisLabel { get; set; }

        /// <summary>
        /// Gets or sets the legend entry of the data point.
        /// </summary>
        public ChartItemInLegend ChartItemInLegend { get; set; }

        /// <summary>
        /// Gets or sets the tooltip of the data point.
        /// </summary>
        public string ToolTip { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartDataPoint");
            if (this.ChartDataPointValues != null)
                this.ChartDataPointValues.WriteElement(serializer);
            if (this.ChartDataLabel != null)
                this.ChartDataLabel.WriteElement(serializer);
            if (this.ActionInfo != null)
                this.ActionInfo.WriteElement(serializer);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (this.ChartMarker != null)
                this.ChartMarker.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            if (this.DataElementOutput != DataElementOutputs.Auto)
                serializer.WriteElementString("DataElementOutput", ReportUtil.GetString(this.DataElementOutput));
            if (this.CustomProperties != null && this.CustomProperties.Count > 0)
                this.CustomProperties.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.AxisLabel))
                serializer.WriteElementString("AxisLabel", this.AxisLabel);
            if (this.ChartItemInLegend != null)
                this.ChartItemInLegend.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.ToolTip))
                serializer.WriteElementString("ToolTip", this.ToolTip);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
