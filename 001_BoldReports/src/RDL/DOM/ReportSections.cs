/*
 * A list of ReportSection objects read from and written to a ReportSections element. The reader
 * moves forward first and then hands each ReportSection element to that type's constructor, until
 * the ReportSections end tag. The writer emits each section in list order inside one wrapper.
 */
namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the collection of pages in a report.
    /// </summary>
    public class ReportSections : List<ReportSection>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSections"/> class.
        /// </summary>
        public ReportSections()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSections"/> class.
        /// </summary>
        /// The Report serializer.
        public ReportSections(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ReportSections"))
            {
                // Read runs before the test, so the ReportSections start tag that is current on
                // entry is never matched; children with other names are passed over.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("ReportSection"))
                {
                    this.Add(new ReportSection(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ReportSections");
            // Sections are written in list order, so reordering the list reorders the sections in
            // the output.
            foreach (var section in this)
            {
                section.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }
    }
}
