/*
 * An image a gauge frame is drawn from: the image settings of BaseGaugeImage plus a hue color,
 * transparency and whether the gauge is clipped to the image. Other children go to
 * BaseGaugeImage.UpdateBaseProperty.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The image of a gauge frame.
    /// </summary>
    public class FrameImage : BaseGaugeImage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the FrameImage class.
        /// </summary>
        public FrameImage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the FrameImage class from the FrameImage element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public FrameImage(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("FrameImage"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("HueColor"))
                        this.HueColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Transparency"))
                        this.Transparency = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("ClipImage"))
                        this.ClipImage = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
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
        /// Gets or sets the transparency of the image, in percent.
        /// </summary>
        public float Transparency { get; set; }

        /// <summary>
        /// Gets or sets whether the gauge is clipped to the image.
        /// </summary>
        public bool ClipImage { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("FrameImage");
            WriteBaseElement(serializer);
            if (!string.IsNullOrEmpty(this.HueColor))
                serializer.WriteElementString("HueColor", this.HueColor);
            if (this.Transparency != 0)
                serializer.WriteElementString("Transparency", ReportUtil.GetString(this.Transparency));
            if (this.ClipImage)
                serializer.WriteElementString("ClipImage", ReportUtil.GetString(this.ClipImage));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
