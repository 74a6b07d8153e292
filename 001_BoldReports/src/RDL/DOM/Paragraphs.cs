/*
 * Keeps the ordered list of paragraphs of a text element and moves it to and from a Paragraphs XML
 * element.
 */
namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the collection of Paragraph elements.
    /// </summary>
    public class Paragraphs : List<Paragraph>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public Paragraphs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class with values specified by the XML serialization stream.
        /// </summary>
        /// <param name = "serializer">Represents the instance of the serializer which holds the properties for an instance of the Paragraphs.</param>
        public Paragraphs(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Paragraphs"))
            {
                serializer.Read();
                // Only Paragraph child elements are added, in document order; any other node is
                // skipped.
                if (!serializer.CanIgnore() && serializer.IsElement("Paragraph"))
                    this.Add(new Paragraph(serializer));
            }
        }
        #endregion

        #region Serializing/Deserializing methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Paragraphs");
            // Paragraphs are written in list order, and an empty list still writes an empty
            // Paragraphs element; every entry must be non-null because WriteElement is called on
            // it.
            foreach (Paragraph p in this)
            {
                p.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion
    }
}
