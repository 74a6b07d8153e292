/*
 * One section of an RDL 2010 or 2016 report: its body, width and page settings, read from and
 * written to a ReportSection element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A section of a report, with its own body, width and page.
    /// </summary>
    public class ReportSection
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ReportSection class.
        /// </summary>
        public ReportSection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ReportSection class from the ReportSection element the
        /// serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ReportSection(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ReportSection"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Body"))
                    this.Body = new Body(serializer);
                else if (serializer.IsValueElement("Width"))
                    this.Width = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsElement("Page"))
                    this.Page = new Page(serializer);
                else if (serializer.IsValueElement("DataElementName"))
                    this.DataElementName = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("DataElementOutput"))
                    this.DataElementOutput = ReportEnumConverter.GetDataElementOutput(serializer.ReadValueElementValue());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the body of the section.
        /// </summary>
        public Body Body { get; set; }

        /// <summary>
        /// Gets or sets the width of the section.
        /// </summary>
        public Size Width { get; set; }

        /// <summary>
        /// Gets or sets the page settings of the section.
        /// </summary>
        public Page Page { get; set; }

        /// <summary>
        /// Gets or sets the name of the section in data renderings.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets whether the section appears in data renderings.
        /// </summary>
        public DataElementOutputs DataElementOutput { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ReportSection");
            if (this.Body != null)
                this.Body.WriteElement(serializer);
            if (this.Width != null)
                serializer.WriteElementString("Width", ReportUtil.GetSizeString(this.Width));
            if (this.Page != null)
                this.Page.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            if (this.DataElementOutput != DataElementOutputs.Auto)
                serializer.WriteElementString("DataElementOutput", ReportUtil.GetString(this.DataElementOutput));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
