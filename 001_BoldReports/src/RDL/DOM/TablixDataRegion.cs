/*
 * The tablix data region (table, matrix and list): its corner, body, column and row hierarchies
 * and the layout and header repetition options, on top of the DataRegion and ReportItem
 * properties. The reading constructor starts on the Tablix start tag, takes the tablix children
 * itself and hands every other node to UpdateDataRegionProperty. WriteElement writes the data
 * region children first and then the tablix's own.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A data region laid out as rows and columns of cells, grouped by its row and column hierarchies.
    /// </summary>
    public class Tablix : DataRegion
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Tablix class.
        /// </summary>
        public Tablix()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Tablix class from the Tablix element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Tablix(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Tablix"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("TablixCorner"))
                        this.TablixCorner = new TablixCorner(serializer);
                    else if (serializer.IsElement("TablixBody"))
                        this.TablixBody = new TablixBody(serializer);
                    else if (serializer.IsElement("TablixColumnHierarchy"))
                        this.TablixColumnHierarchy = new TablixColumnHierarchy(serializer);
                    else if (serializer.IsElement("TablixRowHierarchy"))
                        this.TablixRowHierarchy = new TablixRowHierarchy(serializer);
                    else if (serializer.IsValueElement("LayoutDirection"))
                        this.LayoutDirection = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("GroupsBeforeRowHeaders"))
                        this.GroupsBeforeRowHeaders = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("RepeatColumnHeaders"))
                        this.RepeatColumnHeaders = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("RepeatRowHeaders"))
                        this.RepeatRowHeaders = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("FixedColumnHeaders"))
                        this.FixedColumnHeaders = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("FixedRowHeaders"))
                        this.FixedRowHeaders = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("KeepTogether"))
                        this.KeepTogether = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("OmitBorderOnPageBreak"))
                        this.OmitBorderOnPageBreak = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("TopMargin"))
                        this.TopMargin = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("BottomMargin"))
                        this.BottomMargin = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("LeftMargin"))
                        this.LeftMargin = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("RightMargin"))
                        this.RightMargin = new Size(serializer.ReadValueElementValue());
                    else
                        UpdateDataRegionProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the corner cells above the row headers.
        /// </summary>
        public TablixCorner TablixCorner { get; set; }

        /// <summary>
        /// Gets or sets the body columns and rows.
        /// </summary>
        public TablixBody TablixBody { get; set; }

        /// <summary>
        /// Gets or sets the column hierarchy.
        /// </summary>
        public TablixColumnHierarchy TablixColumnHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the row hierarchy.
        /// </summary>
        public TablixRowHierarchy TablixRowHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the direction columns are laid out in (LTR or RTL).
        /// </summary>
        public string LayoutDirection { get; set; }

        /// <summary>
        /// Gets or sets the number of column groups shown before the row headers.
        /// </summary>
        public int GroupsBeforeRowHeaders { get; set; }

        /// <summary>
        /// Gets or sets whether column headers repeat on each page.
        /// </summary>
        public bool RepeatColumnHeaders { get; set; }

        /// <summary>
        /// Gets or sets whether row headers repeat on each page.
        /// </summary>
        public bool RepeatRowHeaders { get; set; }

        /// <summary>
        /// Gets or sets whether column headers stay in view while scrolling.
        /// </summary>
        public bool FixedColumnHeaders { get; set; }

        /// <summary>
        /// Gets or sets whether row headers stay in view while scrolling.
        /// </summary>
        public bool FixedRowHeaders { get; set; }

        /// <summary>
        /// Gets or sets whether the tablix is kept on one page where possible.
        /// </summary>
        public bool KeepTogether { get; set; }

        /// <summary>
        /// Gets or sets whether the border is left out where the tablix breaks across pages.
        /// </summary>
        public bool OmitBorderOnPageBreak { get; set; }

        /// <summary>
        /// Gets or sets the top margin of the tablix.
        /// </summary>
        public Size TopMargin { get; set; }

        /// <summary>
        /// Gets or sets the bottom margin of the tablix.
        /// </summary>
        public Size BottomMargin { get; set; }

        /// <summary>
        /// Gets or sets the left margin of the tablix.
        /// </summary>
        public Size LeftMargin { get; set; }

        /// <summary>
        /// Gets or sets the right margin of the tablix.
        /// </summary>
        public Size RightMargin { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Tablix");
            WriteDataRegionElement(serializer);
            if (this.TablixCorner != null)
                this.TablixCorner.WriteElement(serializer);
            if (this.TablixBody != null)
                this.TablixBody.WriteElement(serializer);
            if (this.TablixColumnHierarchy != null)
                this.TablixColumnHierarchy.WriteElement(serializer);
            if (this.TablixRowHierarchy != null)
                this.TablixRowHierarchy.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.LayoutDirection))
                serializer.WriteElementString("LayoutDirection", this.LayoutDirection);
            if (this.GroupsBeforeRowHeaders != 0)
                serializer.WriteElementString("GroupsBeforeRowHeaders", ReportUtil.GetString(this.GroupsBeforeRowHeaders));
            if (this.RepeatColumnHeaders)
                serializer.WriteElementString("RepeatColumnHeaders", ReportUtil.GetString(this.RepeatColumnHeaders));
            if (this.RepeatRowHeaders)
                serializer.WriteElementString("RepeatRowHeaders", ReportUtil.GetString(this.RepeatRowHeaders));
            if (this.FixedColumnHeaders)
                serializer.WriteElementString("FixedColumnHeaders", ReportUtil.GetString(this.FixedColumnHeaders));
            if (this.FixedRowHeaders)
                serializer.WriteElementString("FixedRowHeaders", ReportUtil.GetString(this.FixedRowHeaders));
            if (this.KeepTogether)
                serializer.WriteElementString("KeepTogether", ReportUtil.GetString(this.KeepTogether));
            if (this.OmitBorderOnPageBreak)
                serializer.WriteElementString("OmitBorderOnPageBreak", ReportUtil.GetString(this.OmitBorderOnPageBreak));
            if (this.TopMargin != null)
                serializer.WriteElementString("TopMargin", ReportUtil.GetSizeString(this.TopMargin));
            if (this.BottomMargin != null)
                serializer.WriteElementString("BottomMargin", ReportUtil.GetSizeString(this.BottomMargin));
            if (this.LeftMargin != null)
                serializer.WriteElementString("LeftMargin", ReportUtil.GetSizeString(this.LeftMargin));
            if (this.RightMargin != null)
                serializer.WriteElementString("RightMargin", ReportUtil.GetSizeString(this.RightMargin));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
