/*
 * One series of a chart: its data points, chart type and subtype, style, empty points, the
 * legend, area and axes it belongs to, smart labels, data labels, markers and legend entry.
 * ChartSeriesCollection and ChartDerivedSeries hold series; the reading constructor starts on the
 * ChartSeries start tag, which carries the Name attribute.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A series of data points in a chart.
    /// </summary>
    public class ChartSeries
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartSeries class.
        /// </summary>
        public ChartSeries()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartSeries class from the ChartSeries element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ChartSeries(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartSeries"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsElement("ChartDataPoints"))
                        this.ChartDataPoints = new ChartDataPoints(serializer);
                    else if (serializer.IsValueElement("Type"))
                        this.Type = ReportEnumConverter.GetVisualizationType(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Subtype"))
                        this.Subtype = ReportEnumConverter.GetVisualizationSubType(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("Style"))
                        this.Style = new Style(serializer);
                    else if (serializer.IsElement("ChartEmptyPoints"))
                        this.ChartEmptyPoints = new ChartEmptyPoints(serializer);
                    else if (serializer.IsValueElement("LegendName"))
                        this.LegendName = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("ChartAreaName"))
                        this.ChartAreaName = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("ValueAxisName"))
                        this.ValueAxisName = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("CategoryAxisName"))
                        this.CategoryAxisName = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("ChartSmartLabel"))
                        this.ChartSmartLabel = new ChartSmartLabel(serializer);
                    else if (serializer.IsElement("ChartDataLabel"))
                        this.ChartDataLabel = new ChartDataLabel(serializer);
                    else if (serializer.IsElement("ChartMarker"))
                        this.ChartMarker = new ChartMarker(serializer);
                    else if (serializer.IsElement("ChartItemInLegend"))
                        this.ChartItemInLegend = new ChartItemInLegend(serializer);
                    else if (serializer.IsElement("CustomProperties"))
                        this.CustomProperties = new CustomProperties(serializer);
                    else if (serializer.IsValueElement("Hidden"))
                        this.Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the series.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the data points of the series.
        /// </summary>
        public ChartDataPoints ChartDataPoints { get; set; }

        /// <summary>
        /// Gets or sets the chart type of the series.
        /// </summary>
        public VisualizationType Type { get; set; }

        /// <summary>
        /// Gets or sets the chart subtype of the series.
        /// </summary>
        public VisualizationSubType Subtype { get; set; }

        /// <summary>
        /// Gets or sets the style of the series.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets how points without a value are drawn.
        /// </summary>
        public ChartEmptyPoints ChartEmptyPoints { get; set; }

        /// <summary>
        /// Gets or sets the name of the legend the series is listed in.
        /// </summary>
        public string LegendName { get; set; }

        /// <summary>
        /// Gets or sets the name of the area the series is drawn in.
        /// </summary>
        public string ChartAreaName { get; set; }

        /// <summary>
        /// Gets or sets the name of the value axis of the series.
        /// </summary>
        public string ValueAxisName { get; set; }

        /// <summary>
        /// Gets or sets the name of the category axis of the series.
        /// </summary>
        public string CategoryAxisName { get; set; }

        /// <summary>
        /// Gets or sets how data labels are kept from overlapping.
        /// </summary>
        public ChartSmartLabel ChartSmartLabel { get; set; }

        /// <summary>
        /// Gets or sets the data labels of the series.
        /// </summary>
        public ChartDataLabel ChartDataLabel { get; set; }

        /// <summary>
        /// Gets or sets the markers of the series.
        /// </summary>
        public ChartMarker ChartMarker { get; set; }

        /// <summary>
        /// Gets or sets the legend entry of the series.
        /// </summary>
        public ChartItemInLegend ChartItemInLegend { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the series.
        /// </summary>
        public CustomProperties CustomProperties { get; set; }

        /// <summary>
        /// Gets or sets whether the series is hidden.
        /// </summary>
        public string Hidden { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartSeries");
            serializer.WriteAttributeString("Name", this.Name);
            if (this.ChartDataPoints != null && this.ChartDataPoints.Count > 0)
                this.ChartDataPoints.WriteElement(serializer);
            serializer.WriteElementString("Type", ReportUtil.GetString(this.Type));
            if (this.Subtype != VisualizationSubType.Plain)
                serializer.WriteElementString("Subtype", ReportUtil.GetString(this.Subtype));
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (this.ChartEmptyPoints != null)
                this.ChartEmptyPoints.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.LegendName))
                serializer.WriteElementString("LegendName", this.LegendName);
            if (!string.IsNullOrEmpty(this.ChartAreaName))
                serializer.WriteElementString("ChartAreaName", this.ChartAreaName);
            if (!string.IsNullOrEmpty(this.ValueAxisName))
                serializer.WriteElementString("ValueAxisName", this.ValueAxisName);
            if (!string.IsNullOrEmpty(this.CategoryAxisName))
                serializer.WriteElementString("CategoryAxisName", this.CategoryAxisName);
            if (this.ChartSmartLabel != null)
                this.ChartSmartLabel.WriteElement(serializer);
            if (this.ChartDataLabel != null)
                this.ChartDataLabel.WriteElement(serializer);
            if (this.ChartMarker != null)
                this.ChartMarker.WriteElement(serializer);
            if (this.ChartItemInLegend != null)
                this.ChartItemInLegend.WriteElement(serializer);
            if (this.CustomProperties != null && this.CustomProperties.Count > 0)
                this.CustomProperties.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Hidden))
                serializer.WriteElementString("Hidden", ReportUtil.GetBoolString(this.Hidden));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
