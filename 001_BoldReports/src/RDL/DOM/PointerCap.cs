/*
 * Models the cap drawn over a gauge pointer, read from and written to a PointerCap element. The
 * reading constructor consumes child nodes up to the closing PointerCap tag. It builds nested
 * Style and CapImage objects with the same serializer and converts text values into booleans, an
 * enum, or a normalised boolean string. WriteElement emits CapStyle first and always, then writes
 * each other value only when it is set.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Definition instance of PointerCap value.
    /// </summary>
    public class PointerCap
    {
        #region Fields

        private Style style;
        private CapImage capImage;
        private CapStyle capStyle;
        private bool onTop;
        private bool reflection;
        /// <summary>
        /// Hidden is kept as a string that starts as "false", so WriteElement writes a Hidden
        /// element by default unless the value is cleared to null or empty.
        /// </summary>
        private string hidden = "false";
        /// <summary>
        /// Stays null until it is read or assigned; while null, WriteElement leaves the Width
        /// element out.
        /// </summary>
        private string width;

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
        /// Gets or sets the definition of CapImage element
        /// </summary>
        /// <value>Instance value of <see cref="BoldReports.RDL.DOM.CapImage"/></value>
        public CapImage CapImage
        {
            get { return capImage; }
            set { capImage = value; }
        }
        /// <summary>
        /// Gets or sets the instance of CapStyle property.
        /// </summary>
        /// <value>Instance value of <see cref="CapStyle"/></value>
        public CapStyle CapStyle
        {
            get { return capStyle; }
            set { capStyle = value; }
        }
        /// <summary>
        /// Gets or sets the instacnce of OnTop property.
        /// </summary>
        /// <value>Instacnce value of type<see cref="bool"/></value>
        public bool OnTop
        {
            get { return onTop; }
            set { onTop = value; }
        }
        /// <summary>
        /// Gets or sets the instance of Reflection property.
        /// </summary>
        /// <value>Instance value of type <see cref="bool"/></value>
        public bool Reflection
        {
            get { return reflection; }
            set { reflection = value; }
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
        /// Gets or sets the instance of Width property.
        /// </summary>
        /// <value>Instance value of type<see cref="string"/></value>
        public string Width
        {
            get { return width; }
            set { width = value; }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PointerCap"/> class.
        /// </summary>
        public PointerCap()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointerCap"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public PointerCap(ReportSerializer serializer)
        {
            // Reads nodes until the closing PointerCap tag, advancing once per pass at the bottom
            // of the loop.
            while (!serializer.IsEndElement("PointerCap"))
            {
                if (!serializer.CanIgnore())
                {
                    // Style and CapImage are nested elements parsed by their own constructors from
                    // the shared serializer; the rest are single value elements. CapStyle text
                    // goes through ReportEnumConverter, so the enum is stored rather than the raw
                    // text. Hidden passes through GetBoolString both here and on write.
                    if (serializer.IsElement("Style"))
                        Style = new Style(serializer);
                    else if (serializer.IsElement("CapImage"))
                        CapImage = new CapImage(serializer);
                    else if (serializer.IsValueElement("CapStyle"))
                        CapStyle = ReportEnumConverter.GetCapStyle(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("OnTop"))
                        OnTop = Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Reflection"))
                        Reflection = Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Hidden"))
                        Hidden = Base.Utils.ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Width"))
                        Width = serializer.ReadValueElementValue();
                }

                // Moves past the current node so the next pass sees a new one.
                serializer.Read();
            }
        }

        #endregion //Construction

        #region Implementation

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("PointerCap");
            // CapStyle is written even when it was never set, using whatever the enum's default
            // value is.
            serializer.WriteElementString("CapStyle", Base.Utils.ReportUtil.GetString(CapStyle));

            // The nested Style and CapImage elements are written only when those objects exist.
            if (Style != null)
                Style.WriteElement(serializer);

            if (CapImage != null)
                CapImage.WriteElement(serializer);
            
            // OnTop and Reflection are emitted only when true; false is expressed by omission.
            if (OnTop)
                serializer.WriteElementString("OnTop", Base.Utils.ReportUtil.GetString(OnTop));
            if (Reflection)
                serializer.WriteElementString("Reflection", Base.Utils.ReportUtil.GetString(Reflection));
            // Hidden is written whenever it holds any text, which includes the initial "false".
            if (!string.IsNullOrEmpty(Hidden))
                serializer.WriteElementString("Hidden", Base.Utils.ReportUtil.GetBoolString(Hidden));
            if (!string.IsNullOrEmpty(Width))
                serializer.WriteElementString("Width", Width);
            // Closes the PointerCap element.
            serializer.WriteEndElement();
        }


        #endregion //Implementation
    }
}
