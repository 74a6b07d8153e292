/*
 * Maps the gauge parts of a report definition between XML and an in-memory object model. Each
 * class reads itself from a ReportSerializer in a constructor and writes itself back through an
 * internal writer method. Reading descends recursively: when a parent meets a child element, it
 * hands the same serializer to the child's constructor, which stops positioned on its own end tag
 * so the parent can carry on with the next sibling. Element classes test the current node and then
 * call Read, while the two list classes call Read first to step off the node they start on. Many
 * writers leave out values that are null, empty or at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using BoldReports.Base.Utils;
using System.Diagnostics.CodeAnalysis;
using BoldReports.RDL.Utils;
using System.Xml;

namespace BoldReports.RDL.DOM
{
    #region Class Gauges
    /// <summary>
    /// A GaugeScales list holds scales of both concrete kinds in document order; the reading
    /// constructor fills it and WriteElement emits them back in the same order.
    /// </summary>
    public class GaugeScales : List<GaugeScale>
    {
        #region Constructors

        /// <summary>
        /// Construct a GaugeScales object with out any specific initialization.
        /// </summary>
        public GaugeScales()
        { }

        /// <summary>
        /// Construct a GaugeScales object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public GaugeScales(ReportSerializer serializer)
        {
            // Reading before testing lets the loop step off the node that is current when the
            // constructor starts; the loop ends with the reader positioned on the GaugeScales end
            // tag.
            while (!serializer.IsEndElement("GaugeScales"))
            {
                serializer.Read();

                if (serializer.CanIgnore())
                    continue;

                // Each scale constructor consumes its own subtree and returns on that scale's end
                // tag, so the next Read moves to the following sibling; elements with any other
                // name are passed over node by node and not stored.
                if (serializer.IsElement("RadialScale"))
                {
                    this.Add(new RadialScale(serializer));
                }
                else if (serializer.IsElement("LinearScale"))
                {
                    this.Add(new LinearScale(serializer));
                }
            }
        }
        #endregion

        #region Writer
        /// <summary>
        /// Wraps every item in a single GaugeScales element; an empty list still produces an empty
        /// GaugeScales element.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("GaugeScales");
            foreach (GaugeScale scale in this)
            {
                // Only the two known subtypes are written; an item of any other GaugeScale type
                // contributes nothing to the output.
                if (scale is RadialScale)
                {
                    (scale as RadialScale).WriteElement(serializer);
                }
                else if (scale is LinearScale)
                {
                    (scale as LinearScale).WriteElement(serializer);
                }
            }
            serializer.WriteEndElement();
        }
        #endregion
    }
    #endregion
    #region Class Gauge

    /// <summary>
    /// GaugeTickMarks adds an interval and an interval offset to the inherited tick-mark style;
    /// both are kept as the raw text read, numeric or not.
    /// </summary>
    public class GaugeTickMarks : TickMarkStyle
    {
        #region Fields

        private string interval;
        private string intervalOffset;

        #endregion

        #region Properties

        public string Interval
        {
            get { return this.interval; }
            set { this.interval = value; }
        }

        public string IntervalOffset
        {
            get { return this.intervalOffset; }
            set { this.intervalOffset = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Construct a GaugeTickMarks object with out any specific initialization.
        /// </summary>
        public GaugeTickMarks()
        { }

        /// <summary>
        /// Construct a GaugeTickMarks object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public GaugeTickMarks(ReportSerializer serializer)
        {
            // The current node is examined first and Read comes last, so the node the reader is on
            // when the constructor starts is itself tested; on the end tag the loop exits without
            // reading past it.
            while (!serializer.IsEndElement("GaugeTickMarks"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Interval"))
                    {
                        this.Interval = serializer.ReadValueElementValue();
                    }
                    else
                    if (serializer.IsValueElement("IntervalOffset"))
                    {
                        this.IntervalOffset = serializer.ReadValueElementValue();
                    }
                    else
                    {
                        // Any node that is neither Interval nor IntervalOffset is offered to the
                        // inherited UpdateBaseProperty, which reads the current node.
                        UpdateBaseProperty(serializer);
                    }

                }
                serializer.Read();
            }
        }
        #endregion

        #region Serializing
        /// <summary>
        /// Applies the constructor's dispatch to a single node and never calls Read itself, so
        /// whoever calls it must advance the reader between nodes.
        /// </summary>
        internal void UpdateGaugeTickMarksProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Interval"))
            {
                this.Interval = serializer.ReadValueElementValue();
            }
            else if (serializer.IsValueElement("IntervalOffset"))
            {
                this.IntervalOffset = serializer.ReadValueElementValue();
            }
            else
            {
                UpdateBaseProperty(serializer);
            }

        }

        /// <summary>
        /// Writes child elements only, with no start or end tag of its own, so the caller must open
        /// and close the enclosing element; inherited content comes first, then Interval and
        /// IntervalOffset.
        /// </summary>
        internal void WriteGaugeTickMarksElement(ReportSerializer serializer)
        {
            this.WriteBaseElement(serializer);
            // Null and empty strings are both omitted, so an Interval set to an empty string reads
            // back as null.
            if (!string.IsNullOrEmpty(this.Interval))
            {
                serializer.WriteElementString("Interval", this.Interval);
            }
            if (!string.IsNullOrEmpty(this.IntervalOffset))
            {
                serializer.WriteElementString("IntervalOffset", this.IntervalOffset);
            }
        }
        #endregion
    }
    #endregion
    #region Class Image
    /// <summary>
    /// IndicatorImage extends the base gauge image with a hue colour and a transparency, and it is
    /// read and written under its own IndicatorImage element.
    /// </summary>
    public class IndicatorImage : BaseGaugeImage
    {
        #region Fields

        private string hugeColor;
        /// <summary>
        /// Transparency starts at 0, which the writer treats as unset.
        /// </summary>
        private double transparency;

        #endregion

        #region Properties

        public string HueColor
        {
            get { return this.hugeColor; }
            set { this.hugeColor = value; }
        }

        public double Transparency
        {
            get { return this.transparency; }
            set { this.transparency = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Construct a IndicatorImage object with out any specific initialization.
        /// </summary>
        public IndicatorImage()
        { }

        /// <summary>
        /// Construct a IndicatorImage object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public IndicatorImage(ReportSerializer serializer)
        {
            // Same element-style loop as the other classes here: test the current node, then Read,
            // and stop on the IndicatorImage end tag.
            while (!serializer.IsEndElement("IndicatorImage"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("HueColor"))
                    {
                        this.HueColor = serializer.ReadValueElementValue();
                    }
                    else
                    if (serializer.IsValueElement("Transparency"))
                    {
                        // The text is converted through ReportUtil.GetDouble; the writer turns the
                        // value back into text with ReportUtil.GetString.
                        this.Transparency = ReportUtil.GetDouble(serializer.ReadValueElementValue());
                    }
                    else
                    {
                        this.UpdateBaseProperty(serializer);
                    }

                }
                serializer.Read();
            }
        }
        #endregion

        #region Serializing

        /// <summary>
        /// Base image content is written before Transparency and HueColor, so the output order is
        /// fixed whatever order the input used.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("IndicatorImage");
            this.WriteBaseElement(serializer);
            // A transparency of exactly 0 is not written. For example, 25 is written and reads
            // back as 25, while 0 is dropped and reads back as the field's starting value of 0.
            if (this.Transparency != 0)
            {
                serializer.WriteElementString(
                 "Transparency",
                 ReportUtil.GetString(this.Transparency));
            }
            if (!string.IsNullOrEmpty(this.HueColor))
            {
                serializer.WriteElementString("HueColor", this.HueColor);
            }
            serializer.WriteEndElement();
        }

        #endregion

    }
    #endregion

    #region Class IndicatorState

    /// <summary>
    /// IndicatorState describes one state of an indicator, bounded by StartValue and EndValue child
    /// objects, together with colour, scaling, style and an optional image.
    /// </summary>
    public class IndicatorState
    {
        #region Fields

        private string name;
        private StartValue startValue;
        private EndValue endValue;
        private string color;
        /// <summary>
        /// ScaleFactor starts as the string "1" and is written whenever it is non-empty, so a new
        /// state emits ScaleFactor 1 unless it is cleared to null or an empty string.
        /// </summary>
        private string scaleFactor = "1";
        /// <summary>
        /// Until it is assigned, resizeMode holds the default value of ResizeModes, while
        /// WriteElement and ShouldSerializeResizeMode compare against AutoFit.
        /// </summary>
        private ResizeModes resizeMode;
        private string indicatorStyle;
        private IndicatorImage indicatorImage;
        #endregion

        #region Properties

        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public StartValue StartValue
        {
            get { return this.startValue; }
            set { this.startValue = value; }
        }

        public EndValue EndValue
        {
            get { return this.endValue; }
            set { this.endValue = value; }
        }

        public string Color
        {
            get { return this.color; }
            set { this.color = value; }
        }


        /// <summary>
        /// Sets the resizing mode for the object.
        /// </summary>
        public ResizeModes ResizeMode
        {
            get { return this.resizeMode; }
            set { this.resizeMode = value; }
        }

        public string ScaleFactor
        {
            get { return this.scaleFactor; }
            set { this.scaleFactor = value; }
        }


        public string IndicatorStyle
        {
            get { return this.indicatorStyle; }
            set { this.indicatorStyle = value; }
        }

        public IndicatorImage IndicatorImage
        {
            get { return this.indicatorImage; }
            set { this.indicatorImage = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Construct a IndicatorState object with out any specific initialization.
        /// </summary>
        public IndicatorState()
        { }

        /// <summary>
        /// Construct a IndicatorState object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public IndicatorState(ReportSerializer serializer)
        {
            // The loop has no final else branch, so a node that matches none of the tests is
            // passed over and does not appear on rewrite.
            while (!serializer.IsEndElement("IndicatorState"))
            {
                if (!serializer.CanIgnore())
                {
                    // The attribute test runs before the element tests and applies to whichever
                    // node is current; on the first pass that is the IndicatorState start tag,
                    // which supplies Name.
                    if (serializer.HasAttribute("Name"))
                    {
                        this.Name = serializer.GetAttribute("Name");
                    }
                    else
                    if (serializer.IsElement("StartValue"))
                    {
                        // StartValue and EndValue build themselves from the same serializer and
                        // return on their own end tags, after which the trailing Read continues
                        // with the next sibling.
                        this.StartValue = new StartValue(serializer);
                    }
                    else
                    if (serializer.IsElement("EndValue"))
                    {
                        this.EndValue = new EndValue(serializer);
                    }
                    else
                    if (serializer.IsValueElement("Color"))
                    {
                        this.Color = serializer.ReadValueElementValue();
                    }
                    else
                    if (serializer.IsValueElement("ResizeMode"))
                    {
                        // ReportEnumConverter maps the text to a ResizeModes value; the writer
                        // reverses this with ReportUtil.GetString.
                        this.ResizeMode = ReportEnumConverter.GetResizeModes(serializer.ReadValueElementValue());
                    }
                    else
                    if (serializer.IsValueElement("ScaleFactor"))
                    {
                        this.ScaleFactor = serializer.ReadValueElementValue();
                    }
                    else
                    if (serializer.IsValueElement("IndicatorStyle"))
                    {
                        this.IndicatorStyle = serializer.ReadValueElementValue();
                    }
                    else
                    if (serializer.IsElement("IndicatorImage"))
                    {
                        this.IndicatorImage = new IndicatorImage(serializer);
                    }
                }
                serializer.Read();
            }
        }

        #endregion

        #region Serializing

        /// <summary>
        /// Writes a fixed order: the Name attribute first, then StartValue, EndValue, Color,
        /// ScaleFactor, ResizeMode, IndicatorStyle and IndicatorImage, each child only when its
        /// test below passes.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
        
            serializer.WriteStartElement("IndicatorState");
            // Name is written as an attribute on every state without a null test, unlike the child
            // elements that follow.
            serializer.WriteAttributeString("Name", Name);

            if (this.StartValue != null)
            {
                this.StartValue.WriteElement(serializer);
            }
            if (this.EndValue != null)
            {
                this.EndValue.WriteElement(serializer);
            }
            if (!string.IsNullOrEmpty(this.Color))
            {
                serializer.WriteElementString("Color", this.Color);
            }
            if (!string.IsNullOrEmpty(this.ScaleFactor))
            {
                serializer.WriteElementString("ScaleFactor", this.ScaleFactor);
            }
            // ResizeMode is left out when it equals AutoFit, which matches
            // ShouldSerializeResizeMode below.
            if (this.ResizeMode != ResizeModes.AutoFit)
            {
                serializer.WriteElementString(
                    "ResizeMode",
                    ReportUtil.GetString(this.ResizeMode));
            }
            // IndicatorStyle is tested only for null, so an empty string is still written as an
            // empty element, whereas an empty Color is skipped.
            if (this.IndicatorStyle != null)
            {
                serializer.WriteElementString("IndicatorStyle", this.IndicatorStyle);
            }
            if (this.IndicatorImage != null)
            {
                this.IndicatorImage.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
        #endregion

        #region Should Serialize and Reset

        /// <summary>
        /// Determine whether the ResizeMode property should be serialized.
        /// </summary>
        /// <returns>A System.Boolean value.</returns>
        public bool ShouldSerializeResizeMode()
        {
            // Follows the .NET ShouldSerialize{Property} and Reset{Property} naming pattern, so
            // serializers and designers that honour it treat AutoFit as the default.
            return this.ResizeMode != ResizeModes.AutoFit;
        }

        /// <summary>
        /// Resets the ResizeMode to its default value (ResizeModes.AutoFit).
        /// </summary>
        public void ResetResizeMode()
        {
            // Resets to AutoFit rather than to the enum's default value, so after this call the
            // writer leaves ResizeMode out.
            this.ResizeMode = ResizeModes.AutoFit;
        }

        #endregion
    }
    #endregion
    #region Class LinearGauge

    /// <summary>
    /// LinearGauge adds an orientation to the shared Gauge members, which the inherited
    /// UpdateGaugeProperty and WriteGaugeElement handle.
    /// </summary>
    public class LinearGauge : Gauge
    {
        #region Fields

        private Orientation orientation;

        #endregion

        #region Properties

        public Orientation Orientation
        {
            get { return this.orientation; }
            set { this.orientation = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Construct a LinearGauge object with out any specific initialization.
        /// </summary>
        public LinearGauge()
        { }

        /// <summary>
        /// Construct a LinearGauge object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public LinearGauge(ReportSerializer serializer)
        {
            // Orientation is the only element read here; every other non-ignorable node goes to
            // UpdateGaugeProperty at its current position.
            while (!serializer.IsEndElement("LinearGauge"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Orientation"))
                    {
                        this.Orientation =
                            ReportEnumConverter.GetOrientation(serializer.ReadValueElementValue());
                    }
                    else
                    {
                        UpdateGaugeProperty(serializer);
                    }

                }
                serializer.Read();
            }
        }
        #endregion

        #region Serializing


        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("LinearGauge");
            // Inherited gauge content is written before Orientation, so Orientation comes last
            // inside LinearGauge.
            WriteGaugeElement(serializer);
            // Orientation is skipped when it equals default(Orientation), the enum value 0, so
            // that value and a missing element read back the same.
            if (this.Orientation != default(Orientation))
            {
                serializer.WriteElementString("Orientation", ReportUtil.GetString(this.Orientation));
            }
            serializer.WriteEndElement();
        }
        #endregion
    }
    #endregion

    #region Class LinearGauges
    /// <summary>
    /// LinearGauges collects LinearGauge items in document order and writes them back in that order
    /// inside one LinearGauges element.
    /// </summary>
    public class LinearGauges : List<LinearGauge>
    {
        #region Constructors

        /// <summary>
        /// Construct a LinearGauges object with out any specific initialization.
        /// </summary>
        public LinearGauges()
        { }

        /// <summary>
        /// Construct a LinearGauges object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public LinearGauges(ReportSerializer serializer)
        {
            // Same read-first loop as GaugeScales: the first Read steps off the node that is
            // current at entry, and elements not named LinearGauge are skipped.
            while (!serializer.IsEndElement("LinearGauges"))
            {
                serializer.Read();

                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("LinearGauge"))
                {
                    // The child returns on its own LinearGauge end tag; the Read at the top of the
                    // next pass moves past it.
                    this.Add(new LinearGauge(serializer));
                }
            }
        }
        #endregion

        #region Writer
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("LinearGauges");
            foreach (LinearGauge linearGauge in this)
            {
                linearGauge.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
        #endregion
    }
    #endregion
    #region Class LinearPointer

    /// <summary>
    /// LinearPointer extends the common pointer with a pointer type and an optional Thermometer
    /// child.
    /// </summary>
    public class LinearPointer : GaugePointer
    {
        #region Fields

        private Thermometer thermometer;
        private LinearPointerType type;

        #endregion

        #region Properties

        public Thermometer Thermometer
        {
            get { return this.thermometer; }
            set { this.thermometer = value; }
        }

        [SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public LinearPointerType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Construct a LinearPointer object with out any specific initialization.
        /// </summary>
        public LinearPointer()
        { }

        /// <summary>
        /// Construct a LinearPointer object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public LinearPointer(ReportSerializer serializer)
        {
            // A Thermometer element is handed to its own constructor, Type is read as a value
            // element, and anything else goes to the inherited UpdateBaseProperty.
            while (!serializer.IsEndElement("LinearPointer"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("Thermometer"))
                    {
                        this.Thermometer = new Thermometer(serializer);
                    }
                    else
                    if (serializer.IsValueElement("Type"))
                    {
                        // ReportEnumConverter.GetLinearPointerType converts the Type text into the
                        // enum.
                        this.Type = ReportEnumConverter.GetLinearPointerType(serializer.ReadValueElementValue());
                    }
                    else
                    {
                        UpdateBaseProperty(serializer);
                    }

                }
                serializer.Read();
            }
        }

        #endregion

        #region Serializing

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("LinearPointer");
            WriteBaseElement(serializer);
            // Type is written unconditionally, so even the enum's default value appears in the
            // output, while Thermometer is written only when present.
            serializer.WriteElementString("Type", ReportUtil.GetString(this.Type));
            if (this.Thermometer != null)
            { this.Thermometer.WriteElement(serializer); }
            serializer.WriteEndElement();
        }

        #endregion

    }
    #endregion
    #region Class LinearScale

    /// <summary>
    /// LinearScale adds start and end margins and a position to the common scale, all stored as
    /// floats with non-zero starting values.
    /// </summary>
    public class LinearScale : GaugeScale
    {
        #region Fields

        /// <summary>
        /// The starting values are 4, 4 and 50; a reader keeps these whenever the matching element
        /// is absent.
        /// </summary>
        private float startMargin = 4F;
        private float endMargin = 4F;
        private float position = 50F;

        #endregion

        #region Properties

        public float StartMargin
        {
            get { return this.startMargin; }
            set { this.startMargin = value; }
        }

        public float EndMargin
        {
            get { return this.endMargin; }
            set { this.endMargin = value; }
        }

        public float Position
        {
            get { return this.position; }
            set { this.position = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Construct a LinearScale object with out any specific initialization.
        /// </summary>
        public LinearScale()
        { }

        /// <summary>
        /// Construct a LinearScale object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public LinearScale(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("LinearScale"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("StartMargin"))
                    {

                        // ReportUtil.GetFloat converts the element text to a float; the writer
                        // uses ReportUtil.GetString for the reverse.
                        this.StartMargin = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }
                    else
                    if (serializer.IsValueElement("EndMargin"))
                    {
                        this.EndMargin = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }
                    else
                    if (serializer.IsValueElement("Position"))
                    {
                        this.Position = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }
                    else
                    {
                        UpdateBaseProperty(serializer);
                    }

                }
                serializer.Read();
            }
        }
        #endregion

        #region Serializing


        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("LinearScale");
            this.WriteBaseElement(serializer);
            // Position is always written, even when it still holds 50.
            serializer.WriteElementString("Position", ReportUtil.GetString(this.Position));

            // Margins are written only when they are zero or positive. For example, a StartMargin
            // of -2 is not written, and a fresh reader restores the starting value of 4.
            if (this.StartMargin >= 0)
            {
                serializer.WriteElementString("StartMargin", ReportUtil.GetString(this.StartMargin));
            }
            if (this.EndMargin >= 0)
            {
                serializer.WriteElementString("EndMargin", ReportUtil.GetString(this.EndMargin));
            }
            serializer.WriteEndElement();
        }

        #endregion
    }
    #endregion



    #region Class MaximumPin
    /// <summary>
    /// MaximumPin has no members of its own; the inherited UpdateBaseProperty and WriteBaseElement
    /// handle all of its content.
    /// </summary>
    public class MaximumPin : ScalePin
    {
        #region Constructors

        /// <summary>
        /// Construct a MaximumPin object with out any specific initialization.
        /// </summary>
        public MaximumPin()
        { }

        /// <summary>
        /// Construct a MaximumPin object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public MaximumPin(ReportSerializer serializer)
        {
            // Every non-ignorable node inside MaximumPin goes to UpdateBaseProperty; only the
            // element name sets it apart from MinimumPin.
            while (!serializer.IsEndElement("MaximumPin"))
            {
                if (!serializer.CanIgnore())
                {
                    this.UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }
        #endregion

        #region Serializing


        internal void WriteElement(ReportSerializer serializer)
        {
            // The MaximumPin tag wraps whatever the inherited WriteBaseElement produces.
            serializer.WriteStartElement("MaximumPin");
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion
    }
    #endregion

    #region Class MaximumValue
    /// <summary>
    /// MaximumValue is a GaugeInputValue that differs from MinimumValue only in its element name;
    /// inherited members read and write all of its content.
    /// </summary>
    public class MaximumValue : GaugeInputValue
    {
        #region Constructors

        /// <summary>
        /// Construct a MaximumValue object with out any specific initialization.
        /// </summary>
        public MaximumValue()
        { }

        /// <summary>
        /// Construct a MaximumValue object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public MaximumValue(ReportSerializer serializer)
        {
            // Only an end tag named MaximumValue stops the loop; other nodes, including end tags
            // with other names, go through CanIgnore and UpdateBaseProperty.
            while (!serializer.IsEndElement("MaximumValue"))
            {
                if (!serializer.CanIgnore())
                {
                    this.UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }
        #endregion

        #region Serializing


        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MaximumValue");
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion
    }
    #endregion

    #region Class MinimumPin
    /// <summary>
    /// Counterpart of MaximumPin: the same body under the MinimumPin element name.
    /// </summary>
    public class MinimumPin : ScalePin
    {
        #region Constructors

        /// <summary>
        /// Construct a MinimumPin object with out any specific initialization.
        /// </summary>
        public MinimumPin()
        { }

        /// <summary>
        /// Construct a MinimumPin object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public MinimumPin(ReportSerializer serializer)
        {
            // Stops on the MinimumPin end tag and passes every other non-ignorable node to
            // UpdateBaseProperty.
            while (!serializer.IsEndElement("MinimumPin"))
            {
                if (!serializer.CanIgnore())
                {
                    this.UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }
        #endregion

        #region Serializing


        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MinimumPin");
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion
    }
    #endregion

    #region Class MinimumValue
    /// <summary>
    /// Counterpart of MaximumValue under the MinimumValue element name.
    /// </summary>
    public class MinimumValue : GaugeInputValue
    {
        #region Constructors

        /// <summary>
        /// Construct a MinimumValue object with out any specific initialization.
        /// </summary>
        public MinimumValue()
        { }

        /// <summary>
        /// Construct a MinimumValue object from an deserializer.
        /// </summary>
        /// <param name="serializer">the report serializer which exposes the XML stream of data to create the object from.</param>
        public MinimumValue(ReportSerializer serializer)
        {
            // Same delegate-everything loop as MaximumValue, ending on the MinimumValue end tag.
            while (!serializer.IsEndElement("MinimumValue"))
            {
                if (!serializer.CanIgnore())
                {
                    this.UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }
        #endregion

        #region Serializing

        /// <summary>
        /// Opens MinimumValue, delegates all content to WriteBaseElement and closes the element,
        /// mirroring the reading loop above.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MinimumValue");
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion
    }
    #endregion



}
