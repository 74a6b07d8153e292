/*
 * Holds the label settings for a gauge pin, filled from a PinLabel element and written back into
 * one. The reading constructor walks the markup node by node until the closing PinLabel tag and
 * hands each recognised child to the matching property. WriteElement emits a PinLabel element that
 * always contains Placement; the other values appear only when they are set or fall within range.
 * ScalePin creates and writes this type for its own PinLabel child.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Definition instance of PinLabel value.
    /// </summary>
    public class PinLabel
    {
        #region Fields

        /// <summary>
        /// Stays null unless a Style child is read or a style is assigned; while it is null,
        /// WriteElement leaves the style block out.
        /// </summary>
        private Style style;

        private bool allowUpsideDown;

        private float distanceFromScale;

        private float fontAngle;

        /// <summary>
        /// Default placement, kept when the markup has no Placement element. It is always written
        /// back, even when unchanged.
        /// </summary>
        private string placement = "Inside";

        private string rotateLabel;

        /// <summary>
        /// Starts empty, so WriteElement skips the Text element until a non-empty value is set.
        /// </summary>
        private string text = string.Empty;

        private bool useFontPercent;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Gets or sets the definition of style property.
        /// </summary>
        /// <value>Instance value of <see cref="BoldReports.RDL.DOM.Style"/></value>
        public Style Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Gets or sets the value of PinLabel placement.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string Placement
        {
            get { return placement; }
            set { placement = value; }
        }

        /// <summary>
        /// Gets or sets the text value of PinLabel.
        /// </summary>
        /// <value>Instance value of type string</value>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets the value of AllowUpsideDown.
        /// </summary>
        /// <value>Instance value of type bool.</value>
        public bool AllowUpsideDown
        {
            get { return allowUpsideDown; }
            set { allowUpsideDown = value; }
        }

        /// <summary>
        /// Gets or sets the value of DistanceFromScale.
        /// </summary>
        /// <value>Instance value of type float.</value>
        public float DistanceFromScale
        {
            get { return distanceFromScale; }
            set { distanceFromScale = value; }
        }

        /// <summary>
        /// Gets or sets the value of FontAngle.
        /// </summary>
        /// <value>Instacnce value of type float.</value>
        public float FontAngle
        {
            get { return fontAngle; }
            set { fontAngle = value; }
        }

        /// <summary>
        /// Gets or sets the value of Rotate label.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string RotateLabel
        {
            get { return rotateLabel; }
            set { rotateLabel = value; }
        }

        /// <summary>
        /// Gets or sets the value of whether to use the FontPercent.
        /// </summary>
        /// <value>Instance value of type bool.</value>
        public bool UseFontPercent
        {
            get { return useFontPercent; }
            set { useFontPercent = value; }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PinLabel"/> class.
        /// </summary>
        public PinLabel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PinLabel"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public PinLabel(ReportSerializer serializer)
        {
            // Each pass examines the current node and then advances with Read at the bottom. The
            // loop stops on the closing PinLabel tag, which leaves the caller's serializer
            // positioned on that tag.
            while (!serializer.IsEndElement("PinLabel"))
            {
                // Nodes that the serializer reports as ignorable are passed over without being
                // matched.
                if (!serializer.CanIgnore())
                {
                    // Children are matched by name in any order. A repeated child overwrites the
                    // earlier value, and unknown names are skipped silently. The Style constructor
                    // receives the same serializer and reads its own subtree before control
                    // returns here.
                    if (serializer.IsElement("Style"))
                        Style = new Style(serializer);
                    else if (serializer.IsValueElement("Placement"))
                        Placement = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Text"))
                        Text = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("AllowUpsideDown"))
                        AllowUpsideDown = Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("DistanceFromScale"))
                        DistanceFromScale = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("FontAngle"))
                        FontAngle = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("UseFontPercent"))
                        UseFontPercent = Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("RotateLabel"))
                        RotateLabel = serializer.ReadValueElementValue();
                }

                // Advances after every node, whether or not it was matched, so the loop always
                // moves forward.
                serializer.Read();
            }
        }

        #endregion //Construction

        #region Implementation

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("PinLabel");
            // Placement is written unconditionally, even when it still holds the default.
            serializer.WriteElementString("Placement", Base.Utils.ReportUtil.GetString(Placement));

            // Negative angles are left out, but the default of zero is still written. For example,
            // 0 produces a FontAngle element, while -5 produces none.
            if (FontAngle >= 0)
                serializer.WriteElementString("FontAngle", Base.Utils.ReportUtil.GetString(FontAngle));

            // Only distances from -100 to 100 inclusive are written. A value of 150 or -101 drops
            // the element, while the default of zero is kept.
            if (DistanceFromScale >= -100 && DistanceFromScale <= 100)
                serializer.WriteElementString("DistanceFromScale", Base.Utils.ReportUtil.GetString(DistanceFromScale));

            if (Style != null)
                Style.WriteElement(serializer);

            if (!string.IsNullOrEmpty(Text))
                serializer.WriteElementString("Text", Text);
            // Booleans are written only when true, so a false value is expressed by leaving the
            // element out.
            if (AllowUpsideDown)
                serializer.WriteElementString("AllowUpsideDown", Base.Utils.ReportUtil.GetString(AllowUpsideDown));
            if (UseFontPercent)
                serializer.WriteElementString("UseFontPercent", Base.Utils.ReportUtil.GetString(UseFontPercent));

            if (!string.IsNullOrEmpty(RotateLabel))
                serializer.WriteElementString("RotateLabel", Base.Utils.ReportUtil.GetString(RotateLabel));
            // Closes the PinLabel element opened at the start of this method.
            serializer.WriteEndElement();
        }


        #endregion //Implementation
    }
}
