/*
 * Models a pin marker at a fixed spot on a gauge scale, with an optional label, style, tick image,
 * size, shape and placement. The reading constructor and UpdateBaseProperty apply the same
 * matching of child names. UpdateBaseProperty handles a single node, so a caller running its own
 * read loop can use it for each node. WriteBaseElement writes only the inner elements and leaves
 * the enclosing start and end tags to its caller.
 */
namespace BoldReports.RDL.DOM
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Represents ScalePin element of Report Gauge.
    /// </summary>
    public class ScalePin
    {
        #region Fields

        /// <summary>
        /// Stored as a float and always written, so zero appears when no Location was read.
        /// </summary>
        private float location;
        private bool enable;
        /// <summary>
        /// Stays null until a PinLabel child is read. The PinLabel constructor consumes that
        /// child's nodes up to its closing tag.
        /// </summary>
        private PinLabel pinLabel;
        private Style style;
        private TickMarkImage tickMarkImage;
        private float length;
        private float width;
        /// <summary>
        /// Shape.None marks a shape that has not been set; WriteBaseElement omits Shape while it
        /// holds this value.
        /// </summary>
        private Shape shape = Shape.None;
        /// <summary>
        /// Default placement, which is always written.
        /// </summary>
        private string placement = "Inside";
        #endregion // Fields

        #region Properties
        /// <summary>
        /// Gets or sets the value of location property.
        /// </summary>
        /// <value>Instance value of type float.</value>
        public float Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Gets or sets the instance of Enable property.
        /// </summary>
        /// <value>Instance value of type bool.</value>
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        /// <summary>
        /// Gets or sets the instance of PinLabel property.
        /// </summary>
        /// <value>Instance value of type PinLabel.</value>
        public PinLabel PinLabel
        {
            get { return pinLabel; }
            set { pinLabel = value; }
        }

        /// <summary>
        /// Gets or sets the instance of Style property.
        /// </summary>
        /// <value>Instacnce value of type Style.</value>
        public Style Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Gets or sets the instance of TickMarkImage value.
        /// </summary>
        /// <value>Instance value of type TickMarkImage.</value>
        public TickMarkImage TickMarkImage
        {
            get { return tickMarkImage; }
            set { tickMarkImage = value; }
        }

        /// <summary>
        /// Gets or sets the instance of Length property.
        /// </summary>
        /// <value>Instance value of type float.</value>
        public float Length
        {
            get { return length; }
            set { length = value; }
        }

        /// <summary>
        /// Gets or sets the instance of Width property.
        /// </summary>
        /// <value>Instance value of type float.</value>
        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Gets or sets the instance of Shape value.
        /// </summary>
        /// <value>Instance of <see cref="BoldReports.RDL.DOM.Shape"/>.</value>
        [SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
        public Shape Shape
        {
            get { return shape; }
            set { shape = value; }
        }

        /// <summary>
        /// Gets or sets the instance of Placement property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string Placement
        {
            get { return placement; }
            set { placement = value; }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ScalePin"/> class.
        /// </summary>
        public ScalePin()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScalePin"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public ScalePin(ReportSerializer serializer)
        {
            // Reads nodes until the closing ScalePin tag, advancing once per pass at the bottom of
            // the loop.
            while (!serializer.IsEndElement("ScalePin"))
            {
                if (!serializer.CanIgnore())
                {
                    // Location, Width and Length go through GetFloat, and Enable goes through
                    // GetBoolean. The nested PinLabel, Style and TickMarkImage children are parsed
                    // by their own constructors on the same serializer. Later duplicates overwrite
                    // earlier ones, and unknown names are skipped.
                    if (serializer.IsValueElement("Location"))
                        this.Location = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Enable"))
                        Enable = Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("PinLabel"))
                        PinLabel = new PinLabel(serializer);
                    else if (serializer.IsElement("Style"))
                        Style = new Style(serializer);
                    else if (serializer.IsElement("TickMarkImage"))
                        TickMarkImage = new TickMarkImage(serializer);
                    else if (serializer.IsValueElement("Width"))
                        Width = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Length"))
                        Length = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("Shape"))
                        this.Shape = ReportEnumConverter.GetShape(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("Placement"))
                        this.Placement = serializer.ReadValueElementValue();
                }

                // Advances after every node, whether or not it was matched.
                serializer.Read();
            }
        }
        #endregion //Construction

        #region Implementation
        /// <summary>
        /// Matches the serializer's current node against the pin's children and sets the matching
        /// property. It neither loops nor calls Read, so the caller must advance the serializer. A
        /// node that matches nothing is left untouched.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Location"))
                this.Location = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Enable"))
                Enable = Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsElement("PinLabel"))
                PinLabel = new PinLabel(serializer);
            else if (serializer.IsElement("Style"))
                Style = new Style(serializer);
            else if (serializer.IsElement("TickMarkImage"))
                TickMarkImage = new TickMarkImage(serializer);
            else if (serializer.IsValueElement("Width"))
                Width = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Length"))
                Length = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsElement("Shape"))
                this.Shape = ReportEnumConverter.GetShape(serializer.ReadValueElementValue());
            else if (serializer.IsElement("Placement"))
                this.Placement = serializer.ReadValueElementValue();
        }

        /// <summary>
        /// Writes the pin's child elements into whatever element the caller has opened. It writes
        /// no wrapper element of its own.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            // Location and Placement are written unconditionally.
            serializer.WriteElementString("Location", Base.Utils.ReportUtil.GetString(Location));
            serializer.WriteElementString("Placement", Base.Utils.ReportUtil.GetString(Placement));
            // Width and Length are written when they are zero or above, so unset values appear as
            // zero; a value of -1 drops the element.
            if (Width >= 0)
                serializer.WriteElementString("Width", Base.Utils.ReportUtil.GetString(Width));
            if (Length >= 0)
                serializer.WriteElementString("Length", Base.Utils.ReportUtil.GetString(Length));
            // Enable is emitted only when true.
            if (Enable)
                serializer.WriteElementString("Enable", Base.Utils.ReportUtil.GetString(Enable));

            // Nested elements follow in a fixed order, PinLabel, then Style, then TickMarkImage,
            // each only when present.
            if (PinLabel != null)
                PinLabel.WriteElement(serializer);

            if (Style != null)
                Style.WriteElement(serializer);

            if (TickMarkImage != null)
                TickMarkImage.WriteElement(serializer);


            // Shape is written only when it differs from Shape.None.
            if (Shape != Shape.None)
                serializer.WriteElementString("Shape", Base.Utils.ReportUtil.GetString(Shape));
        }
        #endregion
    }
}
