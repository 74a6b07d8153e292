/*
 * A legend of a map: its layout, title, text fitting, interlaced rows, item spacing and text
 * wrapping. The reading constructor starts on the MapLegend start tag, which carries the Name
 * attribute; children the legend does not handle go to
 * MapDockableSubItem.UpdateMapDockableSubItemProperty.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A legend of a map.
    /// </summary>
    public class MapLegend : MapDockableSubItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MapLegend class.
        /// </summary>
        public MapLegend()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MapLegend class from the MapLegend element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public MapLegend(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapLegend"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsValueElement("Layout"))
                        this.Layout = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("MapLegendTitle"))
                        this.MapLegendTitle = new MapLegendTitle(serializer);
                    else if (serializer.IsValueElement("AutoFitTextDisabled"))
                        this.AutoFitTextDisabled = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("MinFontSize"))
                        this.MinFontSize = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("InterlacedRows"))
                        this.InterlacedRows = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("InterlacedRowsColor"))
                        this.InterlacedRowsColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("EquallySpacedItems"))
                        this.EquallySpacedItems = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("TextWrapThreshold"))
                        this.TextWrapThreshold = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    else
                        UpdateMapDockableSubItemProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the legend.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the layout of the legend items.
        /// </summary>
        public string Layout { get; set; }

        /// <summary>
        /// Gets or sets the title of the legend.
        /// </summary>
        public MapLegendTitle MapLegendTitle { get; set; }

        /// <summary>
        /// Gets or sets whether text fitting is off.
        /// </summary>
        public bool AutoFitTextDisabled { get; set; }

        /// <summary>
        /// Gets or sets the smallest font size text fitting may use.
        /// </summary>
        public Size MinFontSize { get; set; }

        /// <summary>
        /// Gets or sets whether alternate rows are shaded.
        /// </summary>
        public bool InterlacedRows { get; set; }

        /// <summary>
        /// Gets or sets the color of the shaded rows.
        /// </summary>
        public string InterlacedRowsColor { get; set; }

        /// <summary>
        /// Gets or sets whether the items are spaced equally.
        /// </summary>
        public bool EquallySpacedItems { get; set; }

        /// <summary>
        /// Gets or sets the number of characters after which text wraps.
        /// </summary>
        public int TextWrapThreshold { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapLegend");
            serializer.WriteAttributeString("Name", this.Name);
            WriteMapDockableSubItemElement(serializer);
            if (!string.IsNullOrEmpty(this.Layout))
                serializer.WriteElementString("Layout", this.Layout);
            if (this.MapLegendTitle != null)
                this.MapLegendTitle.WriteElement(serializer);
            if (this.AutoFitTextDisabled)
                serializer.WriteElementString("AutoFitTextDisabled", ReportUtil.GetString(this.AutoFitTextDisabled));
            if (this.MinFontSize != null)
                serializer.WriteElementString("MinFontSize", ReportUtil.GetSizeString(this.MinFontSize));
            if (this.InterlacedRows)
                serializer.WriteElementString("InterlacedRows", ReportUtil.GetString(this.InterlacedRows));
            if (!string.IsNullOrEmpty(this.InterlacedRowsColor))
                serializer.WriteElementString("InterlacedRowsColor", this.InterlacedRowsColor);
            if (this.EquallySpacedItems)
                serializer.WriteElementString("EquallySpacedItems", ReportUtil.GetString(this.EquallySpacedItems));
            if (this.TextWrapThreshold != 0)
                serializer.WriteElementString("TextWrapThreshold", ReportUtil.GetString(this.TextWrapThreshold));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
