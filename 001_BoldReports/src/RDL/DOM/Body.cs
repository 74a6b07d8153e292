/*
 * The body of a report or report section: its report items, height and style, read from and
 * written to a Body element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The body of a report, which holds the report items between the page header and footer.
    /// </summary>
    public class Body
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Body class.
        /// </summary>
        public Body()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Body class from the Body element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Body(ReportSerializer serializer)
        {
            this.ReportItems = new ReportItems();
            while (!serializer.IsEndElement("Body"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("ReportItems"))
                    this.ReportItems = new ReportItems(serializer);
                else if (serializer.IsValueElement("Height"))
                    this.Height = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsElement("Style"))
                    this.Style = new Style(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the report items of the body.
        /// </summary>
        public ReportItems ReportItems { get; set; }

        /// <summary>
        /// Gets or sets the height of the body.
        /// </summary>
        public Size Height { get; set; }

        /// <summary>
        /// Gets or sets the style of the body.
        /// </summary>
        public Style Style { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Body");
            if (this.ReportItems != null && this.ReportItems.Count > 0)
                this.ReportItems.WriteElement(serializer);
            if (this.Height != null)
                serializer.WriteElementString("Height", ReportUtil.GetSizeString(this.Height));
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
