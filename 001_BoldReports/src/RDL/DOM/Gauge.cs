/*
 * The properties shared by linear and radial gauges on top of those of every gauge panel item:
 * scales, frame, clipping, top image and aspect ratio. LinearGauge and RadialGauge hand each node
 * they do not handle to UpdateGaugeProperty, which passes the rest to GaugePanelItem;
 * WriteGaugeElement writes the item and gauge children into the element they have opened.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for linear and radial gauges.
    /// </summary>
    public class Gauge : GaugePanelItem
    {
        #region Properties

        /// <summary>
        /// Gets or sets the scales of the gauge.
        /// </summary>
        public GaugeScales GaugeScales { get; set; }

        /// <summary>
        /// Gets or sets the frame of the gauge.
        /// </summary>
        public BackFrame BackFrame { get; set; }

        /// <summary>
        /// Gets or sets whether content is clipped to the frame.
        /// </summary>
        public bool ClipContent { get; set; } = true;

        /// <summary>
        /// Gets or sets the image drawn over the gauge.
        /// </summary>
        public TopImage TopImage { get; set; }

        /// <summary>
        /// Gets or sets the ratio of width to height the gauge keeps.
        /// </summary>
        public string AspectRatio { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the Gauge properties.
        /// </summary>
        internal void UpdateGaugeProperty(ReportSerializer serializer)
        {
            if (serializer.IsElement("GaugeScales"))
                this.GaugeScales = new GaugeScales(serializer);
            else if (serializer.IsElement("BackFrame"))
                this.BackFrame = new BackFrame(serializer);
            else if (serializer.IsValueElement("ClipContent"))
                this.ClipContent = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsElement("TopImage"))
                this.TopImage = new TopImage(serializer);
            else if (serializer.IsValueElement("AspectRatio"))
                this.AspectRatio = serializer.ReadValueElementValue();
            else
                UpdateBaseProperty(serializer);
        }

        /// <summary>
        /// Writes the Gauge properties into the element the caller has opened.
        /// </summary>
        internal void WriteGaugeElement(ReportSerializer serializer)
        {
            WriteBaseElement(serializer);
            if (this.GaugeScales != null && this.GaugeScales.Count > 0)
                this.GaugeScales.WriteElement(serializer);
            if (this.BackFrame != null)
                this.BackFrame.WriteElement(serializer);
            serializer.WriteElementString("ClipContent", ReportUtil.GetString(this.ClipContent));
            if (this.TopImage != null)
                this.TopImage.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.AspectRatio))
                serializer.WriteElementString("AspectRatio", this.AspectRatio);
        }

        #endregion
    }
}
