/*
 * Reads and writes the PageFooter element of a report and hands every child node and all written
 * content to the shared PageSection logic.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Represents the bottom area of a report.
    /// </summary>
    public class PageFooter : PageSection
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public PageFooter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class with values specified by the XML serialization stream.
        /// </summary>
        /// <param name="serializer">Represents the instance of the serializer which holds properties for the instance of the PageFooter.</param>
        public PageFooter(ReportSerializer serializer)
        {
            // The item collection is set up first, so a footer defined without any items still
            // ends up with an empty, non-null ReportItems.
            this.ReportItems = new ReportItems();
            while (!serializer.IsEndElement("PageFooter"))
            {
                // The reader advances before each node is handled, and the loop stops on the
                // closing PageFooter tag.
                serializer.Read();
                if (!serializer.CanIgnore())
                    this.UpdatePageSectionProperty(serializer);
            }
        }
        #endregion

        #region XML serialization methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("PageFooter");
            this.WritePageSectionElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion
    }
}
