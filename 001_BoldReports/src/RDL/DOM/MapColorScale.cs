/*
 * The color scale of a map: its title, tick marks, color bar border, label interval, format,
 * placement and behavior, the color of range gaps and the text for missing data. Children the
 * color scale does not handle go to MapDockableSubItem.UpdateMapDockableSubItemProperty.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The color scale of a map.
    /// </summary>
    public class MapColorScale : MapDockableSubItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MapColorScale class.
        /// </summary>
        public MapColorScale()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MapColorScale class from the MapColorScale element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public MapColorScale(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapColorScale"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapColorScaleTitle"))
                        this.MapColorScaleTitle = new MapColorScaleTitle(serializer);
                    else if (serializer.IsValueElement("TickMarkLength"))
                        this.TickMarkLength = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("ColorBarBorderColor"))
                        this.ColorBarBorderColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("LabelInterval"))
                        this.LabelInterval = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("LabelFormat"))
                        this.LabelFormat = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("LabelPlacement"))
                        this.LabelPlacement = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("LabelBehavior"))
                        this.LabelBehavior = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("HideEndLabels"))
                        this.HideEndLabels = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("RangeGapColor"))
                        this.RangeGapColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("NoDataText"))
                        this.NoDataText = serializer.ReadValueElementValue();
                    else
                        UpdateMapDockableSubItemProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the title of the color scale.
        /// </summary>
        public MapColorScaleTitle MapColorScaleTitle { get; set; }

        /// <summary>
        /// Gets or sets the length of the tick marks.
        /// </summary>
        public Size TickMarkLength { get; set; }

        /// <summary>
        /// Gets or sets the border color of the color bar.
        /// </summary>
        public string ColorBarBorderColor { get; set; }

        /// <summary>
        /// Gets or sets the interval between labels.
        /// </summary>
        public int LabelInterval { get; set; }

        /// <summary>
        /// Gets or sets the format of the labels.
        /// </summary>
        public string LabelFormat { get; set; }

        /// <summary>
        /// Gets or sets where the labels are placed.
        /// </summary>
        public string LabelPlacement { get; set; }

        /// <summary>
        /// Gets or sets which values the labels show.
        /// </summary>
        public string LabelBehavior { get; set; }

        /// <summary>
        /// Gets or sets whether the labels at the ends are hidden.
        /// </summary>
        public bool HideEndLabels { get; set; }

        /// <summary>
        /// Gets or sets the color of gaps between ranges.
        /// </summary>
        public string RangeGapColor { get; set; }

        /// <summary>
        /// Gets or sets the text shown for missing data.
        /// </summary>
        public string NoDataText { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapColorScale");
            WriteMapDockableSubItemElement(serializer);
            if (this.MapColorScaleTitle != null)
                this.MapColorScaleTitle.WriteElement(serializer);
            if (this.TickMarkLength != null)
                serializer.WriteElementString("TickMarkLength", ReportUtil.GetSizeString(this.TickMarkLength));
            if (!string.IsNullOrEmpty(this.ColorBarBorderColor))
                serializer.WriteElementString("ColorBarBorderColor", this.ColorBarBorderColor);
            if (this.LabelInterval != 0)
                serializer.WriteElementString("LabelInterval", ReportUtil.GetString(this.LabelInterval));
            if (!string.IsNullOrEmpty(this.LabelFormat))
                serializer.WriteElementString("LabelFormat", this.LabelFormat);
            if (!string.IsNullOrEmpty(this.LabelPlacement))
                serializer.WriteElementString("LabelPlacement", this.LabelPlacement);
            if (!string.IsNullOrEmpty(this.LabelBehavior))
                serializer.WriteElementString("LabelBehavior", this.LabelBehavior);
            if (this.HideEndLabels)
                serializer.WriteElementString("HideEndLabels", ReportUtil.GetString(this.HideEndLabels));
            if (!string.IsNullOrEmpty(this.RangeGapColor))
                serializer.WriteElementString("RangeGapColor", this.RangeGapColor);
            if (!string.IsNullOrEmpty(this.NoDataText))
                serializer.WriteElementString("NoDataText", this.NoDataText);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
