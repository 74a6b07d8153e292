/*
 * Holds the report's embedded images as a list. It reads an EmbeddedImages element by handing each
 * EmbeddedImage child to that class's parser. It writes the same wrapper back with each image in
 * list order.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements EmbeddedImages element of RDL.
    /// </summary>
    public class EmbeddedImages : List<EmbeddedImage>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the EmbeddedImages element of RDL.
        /// </summary>
        public EmbeddedImages()
        {
        }
        /// <summary>
        /// Initializes a new instance of the EmbeddedImages element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public EmbeddedImages(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("EmbeddedImages"))
            {
                // Read advances before each test, so the wrapper's own start tag is passed over.
                // Children other than EmbeddedImage, and nodes that CanIgnore accepts, are
                // skipped.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("EmbeddedImage"))
                    Add(new EmbeddedImage(serializer));
            }
        }

        #endregion //Constructor

        /// <summary>
        /// Writes the EmbeddedImages element to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper is written even when the list is empty.
            serializer.WriteStartElement("EmbeddedImages");

            foreach (var embeddedImage in this)
            {
                embeddedImage.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }
    }
}
