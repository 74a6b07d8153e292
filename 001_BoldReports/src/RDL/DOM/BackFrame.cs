/*
 * The frame of a gauge or gauge panel: its style, frame style and shape, width, glass effect,
 * background and image, read from and written to a BackFrame element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The frame drawn around a gauge.
    /// </summary>
    public class BackFrame
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the BackFrame class.
        /// </summary>
        public BackFrame()
        {
        }

        /// <summary>
        /// Initializes a new instance of the BackFrame class from the BackFrame element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public BackFrame(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("BackFrame"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Style"))
                    this.Style = new Style(serializer);
                else if (serializer.IsValueElement("FrameStyle"))
                    this.FrameStyle = ReportEnumConverter.GetFrameStyle(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("FrameShape"))
                    this.FrameShape = ReportEnumConverter.GetFrameShape(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("FrameWidth"))
                    this.FrameWidth = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("GlassEffect"))
                    this.GlassEffect = ReportEnumConverter.GetGlassEffect(serializer.ReadValueElementValue());
                else if (serializer.IsElement("FrameBackground"))
                    this.FrameBackground = new FrameBackground(serializer);
                else if (serializer.IsElement("FrameImage"))
                    this.FrameImage = new FrameImage(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the style of the frame.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the style of the frame edge.
        /// </summary>
        public FrameStyle FrameStyle { get; set; }

        /// <summary>
        /// Gets or sets the shape of the frame.
        /// </summary>
        public FrameShape FrameShape { get; set; }

        /// <summary>
        /// Gets or sets the width of the frame, in percent.
        /// </summary>
        public string FrameWidth { get; set; }

        /// <summary>
        /// Gets or sets the glass effect over the frame.
        /// </summary>
        public GlassEffect GlassEffect { get; set; }

        /// <summary>
        /// Gets or sets the background inside the frame.
        /// </summary>
        public FrameBackground FrameBackground { get; set; }

        /// <summary>
        /// Gets or sets the image the frame is drawn from.
        /// </summary>
        public FrameImage FrameImage { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("BackFrame");
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (this.FrameStyle != FrameStyle.None)
                serializer.WriteElementString("FrameStyle", ReportUtil.GetString(this.FrameStyle));
            if (this.FrameShape != FrameShape.Default)
                serializer.WriteElementString("FrameShape", ReportUtil.GetString(this.FrameShape));
            if (!string.IsNullOrEmpty(this.FrameWidth))
                serializer.WriteElementString("FrameWidth", this.FrameWidth);
            if (this.GlassEffect != GlassEffect.None)
                serializer.WriteElementString("GlassEffect", ReportUtil.GetString(this.GlassEffect));
            if (this.FrameBackground != null)
                this.FrameBackground.WriteElement(serializer);
            if (this.FrameImage != null)
                this.FrameImage.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
