/*
 * Models an image report item, with its source kind, value, MIME type and sizing added to the
 * ReportItem properties. The serializer constructor reads children until the Image end tag and
 * sends anything that is not specific to images to ReportItem's UpdateBaseProperty. WriteElement
 * writes the shared ReportItem children first and then the image's own.
 */
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    #region Image
    /// <summary>
    /// Defines the properties of Image.
    /// </summary>
    public class Image : ReportItem
    {
        /// <summary>
        /// Sets or gets the Source for Image.
        /// </summary>
        public Source Source { get; set; }
        #region Properties
        /// <summary>
        /// Sets or gets the MIMEType for Image.
        /// </summary>
        public string MIMEType { get; set; }
        /// <summary>
        /// Sets or gets the Sizing for Image.
        /// </summary>
        public Sizing Sizing { get; set; }
        string _value = string.Empty;
        /// <summary>
        /// Sets or gets the Value for Image.
        /// </summary>
        public string Value
        {
            // A null backing field is returned as an empty string, so Value never returns null,
            // even after being set to null.
            get
            {
                if (!string.IsNullOrEmpty(_value))
                    return _value;
                return string.Empty;
            }
            set
            {
                _value = value;
            }
        } 
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Image"/> class.
        /// </summary>
        public Image() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Image"/> class.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        public Image(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Image"))
            {
                if (!serializer.CanIgnore())
                {
                    // Source text is converted to the enum by ReportEnumConverter rather than kept
                    // as text.
                    if (serializer.IsValueElement("Source"))
                        this.Source = ReportEnumConverter.GetImageSource(serializer.ReadValueElementValue());      
                    else if (serializer.IsValueElement("Value"))
                        this.Value = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("MIMEType"))
                        this.MIMEType = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Sizing"))
                        this.Sizing = ReportEnumConverter.GetSizing(serializer.ReadValueElementValue());
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Write the Image element to report rdl.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Image");
            WriteBaseElement(serializer);

            // Source is always written, even at its enum default, unlike Sizing below.
            serializer.WriteElementString("Source", Base.Utils.ReportUtil.GetString(Source));

            // Value is always written, and with no value it becomes an empty element. The getter
            // already never returns null, so this check only restates that.
            serializer.WriteElementString("Value", !string.IsNullOrEmpty(Value) ? Value : string.Empty);

            if (!string.IsNullOrEmpty(MIMEType))
                serializer.WriteElementString("MIMEType", MIMEType);

            // AutoSize is the default and is left out. Any other sizing is written through
            // ReportUtil.GetString.
            if (Sizing != Sizing.AutoSize)
                serializer.WriteElementString("Sizing", Base.Utils.ReportUtil.GetString(Sizing));

            serializer.WriteEndElement();   //Image End
        }
    }
    #endregion
}
