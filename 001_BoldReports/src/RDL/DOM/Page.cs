/*
 * The page settings of a report or report section: header and footer, page and interactive size,
 * margins, columns and the page style, read from and written to a Page element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The page layout of a report.
    /// </summary>
    public class Page
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Page class.
        /// </summary>
        public Page()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Page class from the Page element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Page(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Page"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("PageHeader"))
                    this.PageHeader = new PageHeader(serializer);
                else if (serializer.IsElement("PageFooter"))
                    this.PageFooter = new PageFooter(serializer);
                else if (serializer.IsValueElement("PageHeight"))
                    this.PageHeight = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("PageWidth"))
                    this.PageWidth = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("InteractiveHeight"))
                    this.InteractiveHeight = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("InteractiveWidth"))
                    this.InteractiveWidth = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("LeftMargin"))
                    this.LeftMargin = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("RightMargin"))
                    this.RightMargin = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("TopMargin"))
                    this.TopMargin = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("BottomMargin"))
                    this.BottomMargin = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("Columns"))
                    this.Columns = ReportUtil.GetInt(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("ColumnSpacing"))
                    this.ColumnSpacing = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsElement("Style"))
                    this.Style = new Style(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the page header.
        /// </summary>
        public PageHeader PageHeader { get; set; }

        /// <summary>
        /// Gets or sets the page footer.
        /// </summary>
        public PageFooter PageFooter { get; set; }

        /// <summary>
        /// Gets or sets the height of a printed page.
        /// </summary>
        public Size PageHeight { get; set; }

        /// <summary>
        /// Gets or sets the width of a printed page.
        /// </summary>
        public Size PageWidth { get; set; }

        /// <summary>
        /// Gets or sets the height of a page in interactive renderings.
        /// </summary>
        public Size InteractiveHeight { get; set; }

        /// <summary>
        /// Gets or sets the width of a page in interactive renderings.
        /// </summary>
        public Size InteractiveWidth { get; set; }

        /// <summary>
        /// Gets or sets the left margin.
        /// </summary>
        public Size LeftMargin { get; set; }

        /// <summary>
        /// Gets or sets the right margin.
        /// </summary>
        public Size RightMargin { get; set; }

        /// <summary>
        /// Gets or sets the top margin.
        /// </summary>
        public Size TopMargin { get; set; }

        /// <summary>
        /// Gets or sets the bottom margin.
        /// </summary>
        public Size BottomMargin { get; set; }

        /// <summary>
        /// Gets or sets the number of columns on a page (0 when not given).
        /// </summary>
        public int Columns { get; set; }

        /// <summary>
        /// Gets or sets the space between columns.
        /// </summary>
        public Size ColumnSpacing { get; set; }

        /// <summary>
        /// Gets or sets the style of the page.
        /// </summary>
        public Style Style { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Page");
            if (this.PageHeader != null)
                this.PageHeader.WriteElement(serializer);
            if (this.PageFooter != null)
                this.PageFooter.WriteElement(serializer);
            WriteSize(serializer, "PageHeight", this.PageHeight);
            WriteSize(serializer, "PageWidth", this.PageWidth);
            WriteSize(serializer, "InteractiveHeight", this.InteractiveHeight);
            WriteSize(serializer, "InteractiveWidth", this.InteractiveWidth);
            WriteSize(serializer, "LeftMargin", this.LeftMargin);
            WriteSize(serializer, "RightMargin", this.RightMargin);
            WriteSize(serializer, "TopMargin", this.TopMargin);
            WriteSize(serializer, "BottomMargin", this.BottomMargin);
            if (this.Columns > 0)
                serializer.WriteElementString("Columns", ReportUtil.GetString(this.Columns));
            WriteSize(serializer, "ColumnSpacing", this.ColumnSpacing);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        private static void WriteSize(ReportSerializer serializer, string name, Size value)
        {
            if (value != null)
                serializer.WriteElementString(name, ReportUtil.GetSizeString(value));
        }

        #endregion
    }
}
