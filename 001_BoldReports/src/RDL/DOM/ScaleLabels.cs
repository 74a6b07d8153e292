/*
 * Describes how the numbers along a gauge scale are labelled: spacing, offset, placement, angle,
 * distance from the scale, and visibility flags. The reading constructor walks child nodes until
 * the closing ScaleLabels tag, parsing floats and booleans and keeping RotateLabels, ShowEndLabels
 * and Hidden as text. WriteElement always writes Placement, then writes each other value only when
 * it passes its range check or is set.
 */
namespace BoldReports.RDL.DOM
{
    using System.Xml.Serialization;
    /// <summary>
    /// Definition instance of ScaleLabels value.
    /// </summary>
    public class ScaleLabels
    {
        #region Properties

        /// <summary>
        /// Gets or sets the definition of style property.
        /// </summary>
        /// <value>Instance value of <see cref="BoldReports.RDL.DOM.Style"/></value>
        public Style Style
        {
            // Stays null until a Style child is read; once set, it is written as a nested element.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of Interval value.
        /// </summary>
        /// <value>Instance value of type float.</value>
        public float Interval
        {
            // Interval and IntervalOffset start at zero. Because zero is not negative, both are
            // written even when never set.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of IntervalOffset value.
        /// </summary>
        /// <value>Instance value of type float.</value>
        public float IntervalOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of AllowUpsideDown value.
        /// </summary>
        /// <value>Instance value of type bool.</value>
        public bool AllowUpsideDown
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of DistanceFromScale value.
        /// </summary>
        /// <value>Instance value of type float.</value>
        public float DistanceFromScale
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of FontAngle value.
        /// </summary>
        /// <value>Instacne value of type float.</value>
        public float FontAngle
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of Placement property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string Placement
        {
            // Has no default, so it stays null when the markup has no Placement element;
            // WriteElement still passes it to GetString.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of RotateLabels property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string RotateLabels
        {
            // Backed by a field so it can start as "false". It is written whenever non-empty.
            get { return rotateLabels; }
            set { rotateLabels = value; }
        }

        /// <summary>
        /// Gets or sets the instance of ShowEndLabels.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string ShowEndLabels
        {
            get { return showEndLabels; }
            set { showEndLabels = value; }
        }

        /// <summary>
        /// Gets or sets the instance of Hidden property.
        /// </summary>
        /// <value>Instance value of type<see cref="string"/></value>
        public string Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }

        /// <summary>
        /// Gets or sets the value of whether to use the FontPercent.
        /// </summary>
        /// <value>Instance value of type bool.</value>
        public bool UseFontPercent
        {
            get;
            set;
        }
        #endregion
        #region Fields

        /// <summary>
        /// These three fields start as "false", so a new instance writes all three elements.
        /// </summary>
        private string rotateLabels = "false";
        private string showEndLabels = "false";
        private string hidden = "false";
        #endregion // Fields
        #region Construction


        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleLabels"/> class.
        /// </summary>
        public ScaleLabels()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleLabels"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public ScaleLabels(ReportSerializer serializer)
        {
            // Reads nodes until the closing ScaleLabels tag, advancing once per pass at the bottom
            // of the loop.
            while (!serializer.IsEndElement("ScaleLabels"))
            {
                if (!serializer.CanIgnore())
                {
                    // Children are matched in any order, and a later duplicate overwrites the
                    // earlier one. RotateLabels and ShowEndLabels are stored as read, while Hidden
                    // is normalised with GetBoolString. Unknown names are skipped.
                    if (serializer.IsElement("Style"))
                        Style = new Style(serializer);
                    else if (serializer.IsValueElement("Interval"))
                        Interval = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("IntervalOffset"))
                        IntervalOffset = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("AllowUpsideDown"))
                        AllowUpsideDown = Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("DistanceFromScale"))
                        DistanceFromScale = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("FontAngle"))
                        FontAngle = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Placement"))
                        Placement = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("RotateLabels"))
                        RotateLabels = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("ShowEndLabels"))
                        ShowEndLabels = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Hidden"))
                        Hidden = Base.Utils.ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("UseFontPercent"))
                        UseFontPercent = Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                }

                // Advances after every node, whether or not it was matched.
                serializer.Read();
            }
        }
        #endregion //Construction

        #region Implementation

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ScaleLabels");
            // Placement is written unconditionally.
            serializer.WriteElementString("Placement", Base.Utils.ReportUtil.GetString(Placement));
            // Negative values are dropped. For example, an Interval of -1 writes nothing, while 0
            // or 10 writes the element; IntervalOffset follows the same rule.
            if (Interval >= 0)
                serializer.WriteElementString("Interval", Base.Utils.ReportUtil.GetString(Interval));
            if (IntervalOffset >= 0)
                serializer.WriteElementString("IntervalOffset", Base.Utils.ReportUtil.GetString(IntervalOffset));
            // Only distances from -100 to 100 inclusive are written, so the default of zero
            // appears in the output.
            if (DistanceFromScale >= -100 && DistanceFromScale <= 100)
                serializer.WriteElementString("DistanceFromScale", Base.Utils.ReportUtil.GetString(DistanceFromScale));
            // A negative FontAngle is left out; zero and above are written.
            if (FontAngle >= 0)
                serializer.WriteElementString("FontAngle", Base.Utils.ReportUtil.GetString(FontAngle));

            if (Style != null)
                Style.WriteElement(serializer);
            // AllowUpsideDown appears only when true.
            if (AllowUpsideDown)
                serializer.WriteElementString("AllowUpsideDown", Base.Utils.ReportUtil.GetString(AllowUpsideDown));
            if (!string.IsNullOrEmpty(RotateLabels))
                serializer.WriteElementString("RotateLabels", RotateLabels);
            if (!string.IsNullOrEmpty(ShowEndLabels))
                serializer.WriteElementString("ShowEndLabels", ShowEndLabels);

            // Hidden is normalised through GetBoolString again on the way out.
            if (!string.IsNullOrEmpty(Hidden))
                serializer.WriteElementString("Hidden", Base.Utils.ReportUtil.GetBoolString(Hidden));
            if (UseFontPercent)
                serializer.WriteElementString("UseFontPercent", Base.Utils.ReportUtil.GetString(UseFontPercent));
            // Closes the ScaleLabels element.
            serializer.WriteEndElement();
        }


        #endregion //Implementation
    }
}
