/*
 * A chart data region: its category and series hierarchies, the data of its series, its areas,
 * legends and titles, palette, border skin and no-data message, on top of the DataRegion and
 * ReportItem properties. The reading constructor starts on the Chart start tag, takes the chart
 * children itself and hands every other node to UpdateDataRegionProperty. WriteElement writes the
 * data region children first and then the chart's own.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A data region that shows data as a chart.
    /// </summary>
    public class Chart : DataRegion
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Chart class.
        /// </summary>
        public Chart()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Chart class from the Chart element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Chart(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Chart"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("ChartCategoryHierarchy"))
                        this.ChartCategoryHierarchy = new ChartCategoryHierarchy(serializer);
                    else if (serializer.IsElement("ChartSeriesHierarchy"))
                        this.ChartSeriesHierarchy = new ChartSeriesHierarchy(serializer);
                    else if (serializer.IsElement("ChartData"))
                        this.ChartData = new ChartData(serializer);
                    else if (serializer.IsElement("ChartAreas"))
                        this.ChartAreas = new ChartAreas(serializer);
                    else if (serializer.IsElement("ChartLegends"))
                        this.ChartLegends = new ChartLegends(serializer);
                    else if (serializer.IsElement("ChartTitles"))
                        this.ChartTitles = new ChartTitles(serializer);
                    else if (serializer.IsValueElement("Palette"))
                        this.Palette = ReportEnumConverter.GetPalette(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("ChartCustomPaletteColors"))
                        this.ChartCustomPaletteColors = new ChartCustomPaletteColors(serializer);
                    else if (serializer.IsValueElement("PaletteHatchBehavior"))
                        this.PaletteHatchBehavior = ReportEnumConverter.GetPaletteHatchBehavior(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("DynamicHeight"))
                        this.DynamicHeight = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("DynamicWidth"))
                        this.DynamicWidth = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("ChartBorderSkin"))
                        this.ChartBorderSkin = new ChartBorderSkin(serializer);
                    else if (serializer.IsElement("ChartNoDataMessage"))
                        this.ChartNoDataMessage = new ChartNoDataMessage(serializer);
                    else
                        UpdateDataRegionProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the category (x axis) hierarchy.
        /// </summary>
        public ChartCategoryHierarchy ChartCategoryHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the series hierarchy.
        /// </summary>
        public ChartSeriesHierarchy ChartSeriesHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the series and their data points.
        /// </summary>
        public ChartData ChartData { get; set; }

        /// <summary>
        /// Gets or sets the areas the series are drawn in.
        /// </summary>
        public ChartAreas ChartAreas { get; set; }

        /// <summary>
        /// Gets or sets the legends of the chart.
        /// </summary>
        public ChartLegends ChartLegends { get; set; }

        /// <summary>
        /// Gets or sets the titles of the chart.
        /// </summary>
        public ChartTitles ChartTitles { get; set; }

        /// <summary>
        /// Gets or sets the color palette of the series.
        /// </summary>
        public Palette Palette { get; set; }

        /// <summary>
        /// Gets or sets the colors of a custom palette.
        /// </summary>
        public ChartCustomPaletteColors ChartCustomPaletteColors { get; set; }

        /// <summary>
        /// Gets or sets whether series are drawn with hatching.
        /// </summary>
        public PaletteHatchBehavior PaletteHatchBehavior { get; set; }

        /// <summary>
        /// Gets or sets the height expression of a chart that grows with its data.
        /// </summary>
        public string DynamicHeight { get; set; }

        /// <summary>
        /// Gets or sets the width expression of a chart that grows with its data.
        /// </summary>
        public string DynamicWidth { get; set; }

        /// <summary>
        /// Gets or sets the border skin of the chart.
        /// </summary>
        public ChartBorderSkin ChartBorderSkin { get; set; }

        /// <summary>
        /// Gets or sets the message shown when the chart has no data.
        /// </summary>
        public ChartNoDataMessage ChartNoDataMessage { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Chart");
            WriteDataRegionElement(serializer);
            if (this.ChartCategoryHierarchy != null)
                this.ChartCategoryHierarchy.WriteElement(serializer);
            if (this.ChartSeriesHierarchy != null)
                this.ChartSeriesHierarchy.WriteElement(serializer);
            if (this.ChartData != null)
                this.ChartData.WriteElement(serializer);
            if (this.ChartAreas != null && this.ChartAreas.Count > 0)
                this.ChartAreas.WriteElement(serializer);
            if (this.ChartLegends != null && this.ChartLegends.Count > 0)
                this.ChartLegends.WriteElement(serializer);
            if (this.ChartTitles != null && this.ChartTitles.Count > 0)
                this.ChartTitles.WriteElement(serializer);
            if (this.Palette != Palette.Default)
                serializer.WriteElementString("Palette", ReportUtil.GetString(this.Palette));
            if (this.ChartCustomPaletteColors != null && this.ChartCustomPaletteColors.Count > 0)
                this.ChartCustomPaletteColors.WriteElement(serializer);
            if (this.PaletteHatchBehavior != PaletteHatchBehavior.Default)
                serializer.WriteElementString("PaletteHatchBehavior", ReportUtil.GetString(this.PaletteHatchBehavior));
            if (!string.IsNullOrEmpty(this.DynamicHeight))
                serializer.WriteElementString("DynamicHeight", this.DynamicHeight);
            if (!string.IsNullOrEmpty(this.DynamicWidth))
                serializer.WriteElementString("DynamicWidth", this.DynamicWidth);
            if (this.ChartBorderSkin != null)
                this.ChartBorderSkin.WriteElement(serializer);
            if (this.ChartNoDataMessage != null)
                this.ChartNoDataMessage.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
