/*
 * Abstract base for items placed on a map, holding a style, location, size, four margins and a
 * z-order. Subclasses pass unmatched children to UpdateBaseProperty and call WriteBaseElement to
 * emit these shared settings. The settings are always written in a fixed order, whatever the input
 * order.
 */
using BoldReports.Base.Utils;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public abstract class MapSubItem
    {
        #region Properties

        public Style Style { get; set; }

        public MapLocation MapLocation { get; set; }

        public MapSize MapSize { get; set; }

        public Size LeftMargin { get; set; }

        public Size RightMargin { get; set; }

        public Size TopMargin { get; set; }

        public Size BottomMargin { get; set; }

        public int ZIndex { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Margins become Size objects built from the raw text, and ZIndex is converted with
        /// GetInt. Names not listed here are ignored, so callers can pass in every leftover child.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsElement("Style"))
                this.Style = new Style(serializer);
            else if (serializer.IsElement("MapLocation"))
                this.MapLocation = new MapLocation(serializer);
            else if (serializer.IsElement("MapSize"))
                this.MapSize = new MapSize(serializer);
            else if (serializer.IsValueElement("LeftMargin"))
                this.LeftMargin = new Size(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("RightMargin"))
                this.RightMargin = new Size(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("TopMargin"))
                this.TopMargin = new Size(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("BottomMargin"))
                this.BottomMargin = new Size(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("ZIndex"))
                this.ZIndex = serializer.ReadValueElementValue().GetInt();

        }
        #endregion

        #region Methods

        internal void WriteBaseElement(ReportSerializer serializer)
        {
            // Nested elements Style, MapLocation and MapSize come first, then the margins, then
            // ZIndex.
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (this.MapLocation != null)
                this.MapLocation.WriteElement(serializer);
            if (this.MapSize != null)
                this.MapSize.WriteElement(serializer);
            // Margins are formatted back with ReportUtil.GetSizeString and left out when null, so
            // a margin that was never read stays absent on write.
            if (this.LeftMargin != null)
                serializer.WriteElementString("LeftMargin", ReportUtil.GetSizeString(this.LeftMargin));
            if (this.RightMargin != null)
                serializer.WriteElementString("RightMargin", ReportUtil.GetSizeString(this.RightMargin));
            if (this.TopMargin != null)
                serializer.WriteElementString("TopMargin", ReportUtil.GetSizeString(this.TopMargin));
            if (this.BottomMargin != null)
                serializer.WriteElementString("BottomMargin", ReportUtil.GetSizeString(this.BottomMargin));
            // Only a positive ZIndex is written. Zero and negative values are left out, so an item
            // written with ZIndex -1 reads back as 0.
            if (this.ZIndex > 0)
                serializer.WriteElementString("ZIndex", ReportUtil.GetString(this.ZIndex));

        }
        #endregion

    }
}
