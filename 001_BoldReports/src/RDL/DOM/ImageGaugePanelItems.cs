/*
 * Reads and writes the TickMarkImage and TopImage gauge elements, which add a hue colour to the
 * image settings held by BaseGaugeImage. Each constructor walks the element's children until its
 * own end tag, takes HueColor itself and passes every other child to the base reader. Each writer
 * opens the element, lets the base class write its children, then adds HueColor when it is set.
 */
namespace BoldReports.RDL.DOM
{
    #region TickMarkImage
    /// <summary>
    /// Define the properties for the TickMarkImage element of Gauge.
    /// </summary>
    public class TickMarkImage : BaseGaugeImage
    {
        /// <summary>
        /// Sets or gets the hueColor for TickMarkImage.
        /// </summary>
        public string HueColor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TickMarkImage"/> class.
        /// </summary>
        public TickMarkImage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TickMarkImage"/> class.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        public TickMarkImage(ReportSerializer serializer)
            : base()
        {
            // Every child other than HueColor, known or not, is offered to UpdateBaseProperty.
            while (!serializer.IsEndElement("TickMarkImage"))   //TickMarkImage End
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("HueColor"))
                        HueColor = serializer.ReadValueElementValue();
                    else
                        UpdateBaseProperty(serializer);
                }
                // Called after every node so the loop reaches the closing TickMarkImage tag, and
                // the cursor is left on that tag for the caller.
                serializer.Read();
            }
        }

        /// <summary>
        /// Write the TickMarkImage element to report.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("TickMarkImage");

            // The base image children are written before HueColor, so HueColor is always the last
            // child.
            WriteBaseElement(serializer);

            if (!string.IsNullOrEmpty(HueColor))
                serializer.WriteElementString("HueColor", HueColor);

            serializer.WriteEndElement();
        }
    }
    #endregion
    #region TopImage
    /// <summary>
    /// Define the properties for the TopImage element of Gauge.
    /// </summary>
    /// <seealso cref="BoldReports.RDL.DOM.BaseGaugeImage" />
    public class TopImage : BaseGaugeImage
    {
        /// <summary>
        /// Sets or gets the hueColor for TopImage.
        /// </summary>
        public string HueColor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TopImage"/> class.
        /// </summary>
        public TopImage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TopImage"/> class.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        public TopImage(ReportSerializer serializer)
            : base()
        {
            // Same pattern as TickMarkImage: HueColor is read here and everything else goes to the
            // base class.
            while (!serializer.IsEndElement("TopImage"))   //TopImage End
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("HueColor"))
                        HueColor = serializer.ReadValueElementValue();
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Write the TopImage element to report.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("TopImage");

            WriteBaseElement(serializer);

            // An empty or null hue colour writes nothing.
            if (!string.IsNullOrEmpty(HueColor))
                serializer.WriteElementString("HueColor", HueColor);

            serializer.WriteEndElement();
        }
    }
    #endregion
}
