/*
 * The content shared by the page header and the page footer: height, print options, report items
 * and style. PageHeader and PageFooter run the read loop of their own element and hand each node
 * to UpdatePageSectionProperty; WritePageSectionElement writes the children into the element they
 * have opened.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for the page header and page footer.
    /// </summary>
    public class PageSection
    {
        #region Properties

        /// <summary>
        /// Gets or sets the height of the section.
        /// </summary>
        public Size Height { get; set; }

        /// <summary>
        /// Gets or sets whether the section is shown on the first page.
        /// </summary>
        public bool PrintOnFirstPage { get; set; }

        /// <summary>
        /// Gets or sets whether the section is shown on the last page.
        /// </summary>
        public bool PrintOnLastPage { get; set; }

        /// <summary>
        /// Gets or sets whether the section is shown on pages between report sections.
        /// </summary>
        public bool PrintBetweenSections { get; set; }

        /// <summary>
        /// Gets or sets the report items of the section.
        /// </summary>
        public ReportItems ReportItems { get; set; }

        /// <summary>
        /// Gets or sets the style of the section.
        /// </summary>
        public Style Style { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is a page section child.
        /// </summary>
        internal void UpdatePageSectionProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Height"))
                this.Height = new Size(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("PrintOnFirstPage"))
                this.PrintOnFirstPage = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("PrintOnLastPage"))
                this.PrintOnLastPage = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("PrintBetweenSections"))
                this.PrintBetweenSections = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsElement("ReportItems"))
                this.ReportItems = new ReportItems(serializer);
            else if (serializer.IsElement("Style"))
                this.Style = new Style(serializer);
        }

        /// <summary>
        /// Writes the page section children into the open element.
        /// </summary>
        internal void WritePageSectionElement(ReportSerializer serializer)
        {
            if (this.Height != null)
                serializer.WriteElementString("Height", ReportUtil.GetSizeString(this.Height));
            if (this.PrintOnFirstPage)
                serializer.WriteElementString("PrintOnFirstPage", ReportUtil.GetString(this.PrintOnFirstPage));
            if (this.PrintOnLastPage)
                serializer.WriteElementString("PrintOnLastPage", ReportUtil.GetString(this.PrintOnLastPage));
            if (this.PrintBetweenSections)
                serializer.WriteElementString("PrintBetweenSections", ReportUtil.GetString(this.PrintBetweenSections));
            if (this.ReportItems != null && this.ReportItems.Count > 0)
                this.ReportItems.WriteElement(serializer);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
        }

        #endregion
    }
}
