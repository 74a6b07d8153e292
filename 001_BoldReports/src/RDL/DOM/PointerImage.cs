/*
 * Extends the shared gauge image model with pointer-specific values: hue colour, transparency, and
 * X and Y offsets. When reading, this class handles those four elements itself and passes every
 * other child to the base class's UpdateBaseProperty, so the base image fields are filled in the
 * same pass. When writing, it emits the base image elements first through WriteBaseElement, then
 * adds these values inside the same PointerImage element.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Definition instance of PointerImage value.
    /// </summary>
    public class PointerImage : BaseGaugeImage
    {
        #region Fields

        /// <summary>
        /// Stays null until it is read; while null or empty, the HueColor element is omitted.
        /// </summary>
        private string hueColor;
        /// <summary>
        /// Defaults to zero and is always written, because WriteElement places no condition on it.
        /// </summary>
        private float transparency;
        /// <summary>
        /// Null means no offset was given. WriteElement writes OffsetX and OffsetY only when they
        /// have been set.
        /// </summary>
        private Size offsetX = null;
        private Size offsetY = null;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Gets or sets the instance of HueColor property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string HueColor
        {
            get { return hueColor; }
            set { hueColor = value; }
        }

        /// <summary>
        /// Gets or sets the instance of Transparency property.
        /// </summary>
        /// <value>Instance value of type float.</value>
        public float Transparency
        {
            get { return transparency; }
            set { transparency = value; }
        }

        /// <summary>
        /// Gets or sets the instance of OffsetX property.
        /// </summary>
        /// <value>Instance value of type Size.</value>
        public Size OffsetX
        {
            get { return offsetX; }
            set { offsetX = value; }
        }

        /// <summary>
        /// Gets or sets the instance of OffsetY property.
        /// </summary>
        /// <value>Instance value of type Size.</value>
        public Size OffsetY
        {
            get { return offsetY; }
            set { offsetY = value; }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PointerImage"/> class.
        /// </summary>
        public PointerImage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointerImage"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer.</param>
        public PointerImage(ReportSerializer serializer)
        {
            // Reads nodes until the closing PointerImage tag, advancing once per pass at the
            // bottom of the loop.
            while (!serializer.IsEndElement("PointerImage"))
            {
                if (!serializer.CanIgnore())
                {
                    // Offsets are wrapped in Size objects built from the element text. Any child
                    // not matched here falls through to UpdateBaseProperty on the base class.
                    if (serializer.IsValueElement("HueColor"))
                        HueColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Transparency"))
                        Transparency = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("OffsetX"))
                        OffsetX = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("OffsetY"))
                        OffsetY = new Size(serializer.ReadValueElementValue());
                    else
                        UpdateBaseProperty(serializer);
                }

                // Advances after every node, whether matched or not.
                serializer.Read();
            }
        }

        #endregion //Construction

        #region Implementation

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("PointerImage");
            // Base image elements go first, inside the PointerImage element opened on the line
            // above.
            WriteBaseElement(serializer);
            // Transparency is written unconditionally.
            serializer.WriteElementString("Transparency", Base.Utils.ReportUtil.GetString(Transparency));
            if (!string.IsNullOrEmpty(HueColor))
                serializer.WriteElementString("HueColor", HueColor);
            // Sizes are turned back into text with GetSizeString.
            if (OffsetX != null)
                serializer.WriteElementString("OffsetX", Base.Utils.ReportUtil.GetSizeString(OffsetX));
            if (OffsetY != null)
                serializer.WriteElementString("OffsetY", Base.Utils.ReportUtil.GetSizeString(OffsetY));

            // Closes the PointerImage element.
            serializer.WriteEndElement();
        }

        #endregion // Implementation
    }
}
