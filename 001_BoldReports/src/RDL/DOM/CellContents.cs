/*
 * The contents of a tablix cell, header or corner cell: the one report item it holds and how many
 * columns and rows it spans. The reader hands the report item element to the constructor of its
 * type, as ReportItems does.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The report item of a tablix cell and its span.
    /// </summary>
    public class CellContents
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CellContents class.
        /// </summary>
        public CellContents()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CellContents class from the CellContents element the
        /// serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public CellContents(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("CellContents"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("ColSpan"))
                    this.ColSpan = ReportUtil.GetInt(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("RowSpan"))
                    this.RowSpan = ReportUtil.GetInt(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("rd:Selected"))
                    this.Selected = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else
                {
                    ReportItem item = ReportItems.ReadReportItem(serializer);
                    if (item != null)
                        this.ReportItem = item;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the report item of the cell.
        /// </summary>
        public ReportItem ReportItem { get; set; }

        /// <summary>
        /// Gets or sets the number of columns the cell spans (0 when not given).
        /// </summary>
        public int ColSpan { get; set; }

        /// <summary>
        /// Gets or sets the number of rows the cell spans (0 when not given).
        /// </summary>
        public int RowSpan { get; set; }

        /// <summary>
        /// Gets or sets whether the cell was selected in the report designer (report designer setting).
        /// </summary>
        public bool Selected { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("CellContents");
            if (this.ReportItem != null)
                ReportItems.WriteReportItem(serializer, this.ReportItem);
            if (this.ColSpan > 0)
                serializer.WriteElementString("ColSpan", ReportUtil.GetString(this.ColSpan));
            if (this.RowSpan > 0)
                serializer.WriteElementString("RowSpan", ReportUtil.GetString(this.RowSpan));
            if (this.Selected)
                serializer.WriteElementString(DesignerConstants.RdPrefix, "Selected", DesignerConstants.RdNamespace, ReportUtil.GetString(this.Selected));
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a copy of the cell contents with a copy of its report item.
        /// </summary>
        public object Clone()
        {
            CellContents contents = (CellContents)this.MemberwiseClone();
            contents.ReportItem = this.ReportItem != null ? (ReportItem)this.ReportItem.Clone() : null;
            return contents;
        }

        #endregion
    }
}
