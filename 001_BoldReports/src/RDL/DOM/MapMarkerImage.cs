/*
 * Reads and writes the image used by a map marker as five plain string children kept exactly as
 * text. The reading constructor walks the element until its end tag and keeps the last value of
 * any repeated child. WriteElement emits the non-empty values in a fixed order.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// None of the five values is validated or converted. Source, Value and MIMEType are stored as
    /// read, and nothing here checks that they agree with one another.
    /// </summary>
    public class MapMarkerImage
    {
        public MapMarkerImage() { }

        /// <summary>
        /// Expects the reader inside MapMarkerImage and leaves it on the end tag. Unknown children
        /// and nodes accepted by CanIgnore are skipped.
        /// </summary>
        public MapMarkerImage(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapMarkerImage"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Source"))
                    {
                        this.Source = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Value"))
                    {
                        Value = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("MIMEType"))
                    {
                        MIMEType = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("TransparentColor"))
                    {
                        TransparentColor = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("ResizeMode"))
                    {
                        this.ResizeMode = serializer.ReadValueElementValue();
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Writes Source, Value, MIMEType, TransparentColor and ResizeMode in that order. Empty
        /// strings are omitted, so an empty child that was read in is lost on save.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapMarkerImage");
            if (!string.IsNullOrEmpty(this.Source))
            {
                serializer.WriteElementString("Source", this.Source);
            }
            if (!string.IsNullOrEmpty(Value))
            {
                serializer.WriteElementString("Value", Value);
            }
            if (!string.IsNullOrEmpty(MIMEType))
            {
                serializer.WriteElementString("MIMEType", MIMEType);
            }
            if (!string.IsNullOrEmpty(TransparentColor))
            {
                serializer.WriteElementString("TransparentColor", TransparentColor);
            }
            if (!string.IsNullOrEmpty(this.ResizeMode))
            {
                serializer.WriteElementString("ResizeMode", this.ResizeMode);
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the MapMarkerImage source value 
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the MapMarkerImage value 
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the MapMarkerImage MIMEType value 
        /// </summary>
        public string MIMEType { get; set; }

        /// <summary>
        /// Gets or sets the MapMarkerImage TransparentColor value 
        /// </summary>
        public string TransparentColor { get; set; }

        /// <summary>
        /// Gets or sets the MapMarkerImage ResizeMode value 
        /// </summary>
        public string ResizeMode { get; set; }
    }
}
