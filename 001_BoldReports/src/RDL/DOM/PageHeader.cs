/*
 * Reads and writes the PageHeader element of a report and leaves all section content to the shared
 * PageSection reader and writer.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Represents the top area of a report.
    /// </summary>
    public class PageHeader : PageSection
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public PageHeader()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class with values specified by the XML serialization stream.
        /// </summary>
        /// <param name = "serializer"> Represents the instance of the serializer holds properties for the instance of the PageHeader.</param>
        public PageHeader(ReportSerializer serializer)
        {
            // The item collection is created before reading, so a header with no items still has a
            // non-null, empty ReportItems.
            this.ReportItems = new ReportItems();
            while (!serializer.IsEndElement("PageHeader"))
            {
                // Read runs before each check, so the loop ends as soon as the reader reaches the
                // closing PageHeader tag.
                serializer.Read();
                if (!serializer.CanIgnore())
                    this.UpdatePageSectionProperty(serializer);
            }
        }
        #endregion

        #region Serializing/Deserializing methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("PageHeader");
            this.WritePageSectionElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
