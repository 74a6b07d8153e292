/*
 * A gauge panel data region: its linear and radial gauges, state indicators and labels, the
 * layout and frame of the panel, its top image and rendering quality, on top of the DataRegion
 * and ReportItem properties. The reading constructor starts on the GaugePanel start tag, takes
 * the panel children itself and hands every other node to UpdateDataRegionProperty.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A data region that shows data as gauges.
    /// </summary>
    public class GaugePanel : DataRegion
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GaugePanel class.
        /// </summary>
        public GaugePanel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GaugePanel class from the GaugePanel element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public GaugePanel(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("GaugePanel"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("LinearGauges"))
                        this.LinearGauges = new LinearGauges(serializer);
                    else if (serializer.IsElement("RadialGauges"))
                        this.RadialGauges = new RadialGauges(serializer);
                    else if (serializer.IsElement("StateIndicators"))
                        this.StateIndicators = new StateIndicators(serializer);
                    else if (serializer.IsElement("GaugeLabels"))
                        this.GaugeLabels = new GaugeLabels(serializer);
                    else if (serializer.IsValueElement("AutoLayout"))
                        this.AutoLayout = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("BackFrame"))
                        this.BackFrame = new BackFrame(serializer);
                    else if (serializer.IsElement("TopImage"))
                        this.TopImage = new TopImage(serializer);
                    else if (serializer.IsValueElement("AntiAliasing"))
                        this.AntiAliasing = ReportEnumConverter.GetAntiAliasing(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("ShadowIntensity"))
                        this.ShadowIntensity = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("TextAntiAliasingQuality"))
                        this.TextAntiAliasingQuality = ReportEnumConverter.GetTextAntiAliasingQuality(serializer.ReadValueElementValue());
                    else
                        UpdateDataRegionProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the linear gauges of the panel.
        /// </summary>
        public LinearGauges LinearGauges { get; set; }

        /// <summary>
        /// Gets or sets the radial gauges of the panel.
        /// </summary>
        public RadialGauges RadialGauges { get; set; }

        /// <summary>
        /// Gets or sets the state indicators of the panel.
        /// </summary>
        public StateIndicators StateIndicators { get; set; }

        /// <summary>
        /// Gets or sets the labels of the panel.
        /// </summary>
        public GaugeLabels GaugeLabels { get; set; }

        /// <summary>
        /// Gets or sets whether the gauges are laid out automatically.
        /// </summary>
        public bool AutoLayout { get; set; }

        /// <summary>
        /// Gets or sets the frame of the panel.
        /// </summary>
        public BackFrame BackFrame { get; set; }

        /// <summary>
        /// Gets or sets the image drawn over the panel.
        /// </summary>
        public TopImage TopImage { get; set; }

        /// <summary>
        /// Gets or sets which parts are drawn anti-aliased.
        /// </summary>
        public AntiAliasing AntiAliasing { get; set; }

        /// <summary>
        /// Gets or sets the intensity of shadows.
        /// </summary>
        public float ShadowIntensity { get; set; }

        /// <summary>
        /// Gets or sets the quality of anti-aliased text.
        /// </summary>
        public TextAntiAliasingQuality TextAntiAliasingQuality { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("GaugePanel");
            WriteDataRegionElement(serializer);
            if (this.LinearGauges != null && this.LinearGauges.Count > 0)
                this.LinearGauges.WriteElement(serializer);
            if (this.RadialGauges != null && this.RadialGauges.Count > 0)
                this.RadialGauges.WriteElement(serializer);
            if (this.StateIndicators != null && this.StateIndicators.Count > 0)
                this.StateIndicators.WriteElement(serializer);
            if (this.GaugeLabels != null && this.GaugeLabels.Count > 0)
                this.GaugeLabels.WriteElement(serializer);
            if (this.AutoLayout)
                serializer.WriteElementString("AutoLayout", ReportUtil.GetString(this.AutoLayout));
            if (this.BackFrame != null)
                this.BackFrame.WriteElement(serializer);
            if (this.TopImage != null)
                this.TopImage.WriteElement(serializer);
            if (this.AntiAliasing != AntiAliasing.All)
                serializer.WriteElementString("AntiAliasing", ReportUtil.GetString(this.AntiAliasing));
            if (this.ShadowIntensity != 0)
                serializer.WriteElementString("ShadowIntensity", ReportUtil.GetString(this.ShadowIntensity));
            if (this.TextAntiAliasingQuality != TextAntiAliasingQuality.High)
                serializer.WriteElementString("TextAntiAliasingQuality", ReportUtil.GetString(this.TextAntiAliasingQuality));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
