/*
 * The background image of a style: where the image comes from (Source), the image value (a URL,
 * an embedded image name or a field expression), its MIME type, how it repeats, where it is
 * placed and which color is drawn transparent. Values that may be expressions are kept as text.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Contains information about the background image of a report item.
    /// </summary>
    public class BackgroundImage : IReportClone
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the BackgroundImage class.
        /// </summary>
        public BackgroundImage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the BackgroundImage class from the BackgroundImage element
        /// the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public BackgroundImage(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("BackgroundImage"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("Source"))
                    this.Source = ReportEnumConverter.GetImageSource(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("Value"))
                    this.Value = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("MIMEType"))
                    this.MIMEType = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("BackgroundRepeat"))
                    this.BackgroundRepeat = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Position"))
                    this.Position = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("TransparentColor"))
                    this.TransparentColor = serializer.ReadValueElementValue();
            }
        }

        #endregion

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
        /// Gets or sets how the image repeats to fill the background.
        /// </summary>
        public string BackgroundRepeat { get; set; }

        /// <summary>
        /// Gets or sets where the image is placed.
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// Gets or sets the color drawn transparent.
        /// </summary>
        public string TransparentColor { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("BackgroundImage");
            serializer.WriteElementString("Source", ReportUtil.GetString(this.Source));
            serializer.WriteElementString("Value", this.Value ?? string.Empty);
            if (!string.IsNullOrEmpty(this.MIMEType))
                serializer.WriteElementString("MIMEType", this.MIMEType);
            if (!string.IsNullOrEmpty(this.BackgroundRepeat))
                serializer.WriteElementString("BackgroundRepeat", this.BackgroundRepeat);
            if (!string.IsNullOrEmpty(this.Position))
                serializer.WriteElementString("Position", this.Position);
            if (!string.IsNullOrEmpty(this.TransparentColor))
                serializer.WriteElementString("TransparentColor", this.TransparentColor);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a copy of this background image.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
