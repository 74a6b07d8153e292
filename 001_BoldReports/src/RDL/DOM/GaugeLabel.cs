/*
 * A text label of a gauge panel: the item settings of GaugePanelItem plus its text, rotation,
 * font sizing, resize mode and text shadow. Other children go to
 * GaugePanelItem.UpdateBaseProperty, starting with the start tag, which carries the Name
 * attribute.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A text label of a gauge panel.
    /// </summary>
    public class GaugeLabel : GaugePanelItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GaugeLabel class.
        /// </summary>
        public GaugeLabel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GaugeLabel class from the GaugeLabel element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public GaugeLabel(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("GaugeLabel"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Text"))
                        this.Text = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("AngleOfRotation"))
                        this.AngleOfRotation = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("UseFontPercent"))
                        this.UseFontPercent = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("ResizeMode"))
                        this.ResizeMode = ReportEnumConverter.GetResizeModes(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("TextShadowOffset"))
                        this.TextShadowOffset = new Size(serializer.ReadValueElementValue());
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text of the label.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the rotation of the label, in degrees.
        /// </summary>
        public float AngleOfRotation { get; set; }

        /// <summary>
        /// Gets or sets whether the font size is a percentage of the label size.
        /// </summary>
        public bool UseFontPercent { get; set; }

        /// <summary>
        /// Gets or sets how the text is fitted into the label.
        /// </summary>
        public ResizeModes ResizeMode { get; set; }

        /// <summary>
        /// Gets or sets the offset of the text shadow.
        /// </summary>
        public Size TextShadowOffset { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("GaugeLabel");
            WriteBaseElement(serializer);
            if (!string.IsNullOrEmpty(this.Text))
                serializer.WriteElementString("Text", this.Text);
            if (this.AngleOfRotation != 0)
                serializer.WriteElementString("AngleOfRotation", ReportUtil.GetString(this.AngleOfRotation));
            if (this.UseFontPercent)
                serializer.WriteElementString("UseFontPercent", ReportUtil.GetString(this.UseFontPercent));
            if (this.ResizeMode != ResizeModes.AutoFit)
                serializer.WriteElementString("ResizeMode", ReportUtil.GetString(this.ResizeMode));
            if (this.TextShadowOffset != null)
                serializer.WriteElementString("TextShadowOffset", ReportUtil.GetSizeString(this.TextShadowOffset));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
