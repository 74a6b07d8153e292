/*
 * One embedded image: a Name attribute, a MIMEType, and the ImageData text. The parser fills these
 * from the element as it reads through it. WriteElement always writes the Name attribute and
 * writes the two child elements only when they are non-empty.
 */
using BoldReports.Base.Utils;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements EmbeddedImage element of RDL.
    /// </summary>
    public class EmbeddedImage
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the EmbeddedImage element of RDL.
        /// </summary>
        public EmbeddedImage()
        {
        }
        /// <summary>
        /// Initializes a new instance of the EmbeddedImage element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public EmbeddedImage(ReportSerializer serializer)
        {
            // The current node is checked before Read, so the start tag the caller is positioned
            // on is examined first, and that is where the Name attribute is found.
            while (!serializer.IsEndElement("EmbeddedImage"))
            {
                if (!serializer.CanIgnore())
                {
                    // The attribute test comes first, so a node that reports a Name attribute sets
                    // Name and is never also checked as MIMEType or ImageData.
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsValueElement("MIMEType"))
                        this.MIMEType = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("ImageData"))
                    {
                        this.ImageData = serializer.ReadValueElementValue();
                    }
                }
                serializer.Read();
            }
        }

        #endregion //Constructor

        /// <summary>
        /// Writes the EmbeddedImage element to the output.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("EmbeddedImage");
            // Name is written as an attribute on every image with no empty check, while both child
            // elements are optional.
            serializer.WriteAttributeString("Name", this.Name);
            if (!string.IsNullOrEmpty(MIMEType))
            serializer.WriteElementString("MIMEType", this.MIMEType);
            if (!string.IsNullOrEmpty(ImageData))
            serializer.WriteElementString("ImageData", this.ImageData);
            serializer.WriteEndElement();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the MIMEType.
        /// </summary>
        public string MIMEType { get; set; }


        /// <summary>
        /// Gets or sets the ImageData.
        /// </summary>
        public string ImageData { get; set; }

        #endregion
    }
}
