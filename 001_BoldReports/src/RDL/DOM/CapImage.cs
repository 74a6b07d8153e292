/*
 * The image of the cap of a radial pointer: the image settings of BaseGaugeImage plus a hue color
 * and an offset. Other children go to BaseGaugeImage.UpdateBaseProperty.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The image of a pointer cap.
    /// </summary>
    public class CapImage : BaseGaugeImage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CapImage class.
        /// </summary>
        public CapImage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CapImage class from the CapImage element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public CapImage(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("CapImage"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("HueColor"))
                        this.HueColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("OffsetX"))
                        this.OffsetX = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("OffsetY"))
                        this.OffsetY = new Size(serializer.ReadValueElementValue());
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the color the image is tinted with.
        /// </summary>
        public string HueColor { get; set; }

        /// <summary>
        /// Gets or sets the horizontal offset of the image.
        /// </summary>
        public Size OffsetX { get; set; }

        /// <summary>
        /// Gets or sets the vertical offset of the image.
        /// </summary>
        public Size OffsetY { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("CapImage");
            WriteBaseElement(serializer);
            if (!string.IsNullOrEmpty(this.HueColor))
                serializer.WriteElementString("HueColor", this.HueColor);
            if (this.OffsetX != null)
                serializer.WriteElementString("OffsetX", ReportUtil.GetSizeString(this.OffsetX));
            if (this.OffsetY != null)
                serializer.WriteElementString("OffsetY", ReportUtil.GetSizeString(this.OffsetY));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
