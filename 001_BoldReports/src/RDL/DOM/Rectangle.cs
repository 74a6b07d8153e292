/*
 * A rectangle report item, a container of other report items with its own page break, page name
 * and pagination options. The reading constructor takes the rectangle children itself and hands
 * every other node to ReportItem's UpdateBaseProperty.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A report item that draws a rectangle and may contain other report items.
    /// </summary>
    public class Rectangle : ReportItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Rectangle class.
        /// </summary>
        public Rectangle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Rectangle class from the Rectangle element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Rectangle(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Rectangle"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("ReportItems"))
                        this.ReportItems = new ReportItems(serializer);
                    else if (serializer.IsElement("PageBreak"))
                        this.PageBreak = new PageBreak(serializer);
                    else if (serializer.IsValueElement("PageName"))
                        this.PageName = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("KeepTogether"))
                        this.KeepTogether = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("OmitBorderOnPageBreak"))
                        this.OmitBorderOnPageBreak = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("LinkToChild"))
                        this.LinkToChild = serializer.ReadValueElementValue();
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the report items inside the rectangle.
        /// </summary>
        public ReportItems ReportItems { get; set; }

        /// <summary>
        /// Gets or sets the page break around the rectangle.
        /// </summary>
        public PageBreak PageBreak { get; set; }

        /// <summary>
        /// Gets or sets the name of the page the rectangle starts.
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets whether the rectangle is kept on one page where possible.
        /// </summary>
        public bool KeepTogether { get; set; }

        /// <summary>
        /// Gets or sets whether the border is left out where the rectangle breaks across pages.
        /// </summary>
        public bool OmitBorderOnPageBreak { get; set; }

        /// <summary>
        /// Gets or sets the child item the rectangle's document map entry links to.
        /// </summary>
        public string LinkToChild { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Rectangle");
            WriteBaseElement(serializer);
            if (this.ReportItems != null && this.ReportItems.Count > 0)
                this.ReportItems.WriteElement(serializer);
            if (this.PageBreak != null && this.PageBreak.BreakLocation != BreakLocation.None)
                this.PageBreak.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.PageName))
                serializer.WriteElementString("PageName", this.PageName);
            if (this.KeepTogether)
                serializer.WriteElementString("KeepTogether", ReportUtil.GetString(this.KeepTogether));
            if (this.OmitBorderOnPageBreak)
                serializer.WriteElementString("OmitBorderOnPageBreak", ReportUtil.GetString(this.OmitBorderOnPageBreak));
            if (!string.IsNullOrEmpty(this.LinkToChild))
                serializer.WriteElementString("LinkToChild", this.LinkToChild);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
