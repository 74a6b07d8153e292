/*
 * The appearance shared by gauge tick marks: distance from the scale, placement, gradient, image,
 * length, width, shape, visibility and style. GaugeTickMarks hands the nodes it does not handle
 * to UpdateBaseProperty; WriteBaseElement writes these children into the element the caller has
 * opened.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for the tick marks of a gauge scale.
    /// </summary>
    public class TickMarkStyle
    {
        #region Properties

        /// <summary>
        /// Gets or sets the distance of the tick marks from the scale, in percent.
        /// </summary>
        public float DistanceFromScale { get; set; }

        /// <summary>
        /// Gets or sets where the tick marks are placed against the scale.
        /// </summary>
        public string Placement { get; set; }

        /// <summary>
        /// Gets or sets whether the tick marks are drawn with a gradient.
        /// </summary>
        public bool EnableGradient { get; set; }

        /// <summary>
        /// Gets or sets the density of the gradient.
        /// </summary>
        public float GradientDensity { get; set; }

        /// <summary>
        /// Gets or sets the image of the tick marks.
        /// </summary>
        public TickMarkImage TickMarkImage { get; set; }

        /// <summary>
        /// Gets or sets the length of the tick marks, in percent.
        /// </summary>
        public float Length { get; set; }

        /// <summary>
        /// Gets or sets the width of the tick marks, in percent.
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// Gets or sets the shape of the tick marks.
        /// </summary>
        public Shape Shape { get; set; }

        /// <summary>
        /// Gets or sets whether the tick marks are hidden.
        /// </summary>
        public string Hidden { get; set; }

        /// <summary>
        /// Gets or sets the style of the tick marks.
        /// </summary>
        public Style Style { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the TickMarkStyle properties.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("DistanceFromScale"))
                this.DistanceFromScale = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Placement"))
                this.Placement = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("EnableGradient"))
                this.EnableGradient = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("GradientDensity"))
                this.GradientDensity = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsElement("TickMarkImage"))
                this.TickMarkImage = new TickMarkImage(serializer);
            else if (serializer.IsValueElement("Length"))
                this.Length = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Width"))
                this.Width = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Shape"))
                this.Shape = ReportEnumConverter.GetShape(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Hidden"))
                this.Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
            else if (serializer.IsElement("Style"))
                this.Style = new Style(serializer);
        }

        /// <summary>
        /// Writes the TickMarkStyle properties into the element the caller has opened.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            if (this.DistanceFromScale != 0)
                serializer.WriteElementString("DistanceFromScale", ReportUtil.GetString(this.DistanceFromScale));
            if (!string.IsNullOrEmpty(this.Placement))
                serializer.WriteElementString("Placement", this.Placement);
            if (this.EnableGradient)
                serializer.WriteElementString("EnableGradient", ReportUtil.GetString(this.EnableGradient));
            if (this.GradientDensity != 0)
                serializer.WriteElementString("GradientDensity", ReportUtil.GetString(this.GradientDensity));
            if (this.TickMarkImage != null)
                this.TickMarkImage.WriteElement(serializer);
            if (this.Length != 0)
                serializer.WriteElementString("Length", ReportUtil.GetString(this.Length));
            if (this.Width != 0)
                serializer.WriteElementString("Width", ReportUtil.GetString(this.Width));
            if (this.Shape != Shape.Rectangle)
                serializer.WriteElementString("Shape", ReportUtil.GetString(this.Shape));
            if (!string.IsNullOrEmpty(this.Hidden))
                serializer.WriteElementString("Hidden", ReportUtil.GetBoolString(this.Hidden));
            if (this.Style != null)
                this.Style.WriteElement(serializer);
        }

        #endregion
    }
}
