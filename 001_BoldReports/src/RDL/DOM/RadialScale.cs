/*
 * Extends the shared gauge scale model with the circle a radial scale is drawn on: radius, start
 * angle and sweep angle, all kept as text. Reading takes these three values itself and passes
 * other children to UpdateBaseProperty. Writing emits the base scale content first, then the three
 * values, inside a RadialScale element.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Definition instance of RadialScale value.
    /// </summary>
    public class RadialScale : GaugeScale
    {
        #region Fields

        /// <summary>
        /// The defaults "37", "20" and "320" apply when the markup omits these elements. They are
        /// written back because they are non-empty.
        /// </summary>
        private string radius = "37";

        private string startAngle = "20";

        private string sweepAngle = "320";

        #endregion // Fields
        #region Properties

        /// <summary>
        /// Gets or sets the instance of Radius value.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        /// <summary>
        /// Gets or sets the instance of StartAngle.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string StartAngle
        {
            get { return startAngle; }
            set { startAngle = value; }
        }

        /// <summary>
        /// Gets or sets the instance of SweepAngle value.
        /// </summary>
        /// <value>Instacne value of type string.</value>
        public string SweepAngle
        {
            get { return sweepAngle; }
            set { sweepAngle = value; }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="RadialScale"/> class.
        /// </summary>
        public RadialScale()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadialScale"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public RadialScale(ReportSerializer serializer)
        {
            // Reads nodes until the closing RadialScale tag, advancing once per pass at the bottom
            // of the loop.
            while (!serializer.IsEndElement("RadialScale"))
            {
                if (!serializer.CanIgnore())
                {
                    // Values are stored exactly as read. Anything that is not one of the three is
                    // passed to the base scale's UpdateBaseProperty.
                    if (serializer.IsValueElement("Radius"))
                        Radius = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("StartAngle"))
                        StartAngle = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("SweepAngle"))
                        SweepAngle = serializer.ReadValueElementValue();
                    else
                        UpdateBaseProperty(serializer);
                }

                // Advances after every node, whether or not it was matched.
                serializer.Read();
            }
        }

        #endregion //Construction

        #region Implementation
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("RadialScale");
            // Base scale elements are written before the radial values.
            WriteBaseElement(serializer);
            // A value cleared to null or empty is left out; no numeric check is made on the text.
            if (!string.IsNullOrEmpty(Radius))
                serializer.WriteElementString("Radius", Radius);
            if (!string.IsNullOrEmpty(StartAngle))
                serializer.WriteElementString("StartAngle", StartAngle);
            if (!string.IsNullOrEmpty(SweepAngle))
                serializer.WriteElementString("SweepAngle", SweepAngle);

            // Closes the RadialScale element.
            serializer.WriteEndElement();
        }
        #endregion
    }
}
