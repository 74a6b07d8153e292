/*
 * The image settings shared by gauge images (top, frame, cap, pointer, tick mark and indicator
 * images): where the image comes from, the image value, its MIME type and the color drawn
 * transparent. Derived readers hand the nodes they do not handle to UpdateBaseProperty;
 * WriteBaseElement writes these children into the element the derived writer has opened.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for the images of a gauge.
    /// </summary>
    public class BaseGaugeImage
    {
        #region Properties

        /// <summary>
        /// Gets or sets where the image comes from.
        /// </summary>
        public Source Source { get; set; }

        /// <summary>
        /// Gets or sets the image: a URL, the name of an embedded image or a field expression.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the MIME type of a database image.
        /// </summary>
        public string MIMEType { get; set; }

        /// <summary>
        /// Gets or sets the color drawn transparent.
        /// </summary>
        public string TransparentColor { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the BaseGaugeImage properties.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Source"))
                this.Source = ReportEnumConverter.GetImageSource(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Value"))
                this.Value = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("MIMEType"))
                this.MIMEType = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("TransparentColor"))
                this.TransparentColor = serializer.ReadValueElementValue();
        }

        /// <summary>
        /// Writes the BaseGaugeImage properties into the element the caller has opened.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            serializer.WriteElementString("Source", ReportUtil.GetString(this.Source));
            serializer.WriteElementString("Value", this.Value ?? string.Empty);
            if (!string.IsNullOrEmpty(this.MIMEType))
                serializer.WriteElementString("MIMEType", this.MIMEType);
            if (!string.IsNullOrEmpty(this.TransparentColor))
                serializer.WriteElementString("TransparentColor", this.TransparentColor);
        }

        #endregion
    }
}
