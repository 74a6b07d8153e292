/*
 * Maps a gauge pointer between report definition markup and an object model. The GaugePointer
 * constructor walks nodes until the GaugePointer end element and sends each node to one property
 * by its name. UpdateBaseProperty does the same for a single node, for a caller that drives the
 * loop itself. WriteBaseElement writes the shared pointer properties inside an element the caller
 * has already opened, and leaves out many values that are at their defaults. GaugePointers
 * collects LinearPointer and RadialPointer entries from a GaugePointers element and writes them
 * back in list order, each through its own WriteElement.
 */
using BoldReports.Base;
using BoldReports.Base.Utils;
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Defines the GaugePointer.
    /// </summary>
    public class GaugePointer
    {
        /// <summary>
        /// The value-type fields start at 0 or false, so a pointer read from markup that lacks, for
        /// example, DistanceFromScale or Hidden keeps 0 or false. WriteBaseElement relies on this
        /// when it omits false flags.
        /// </summary>
        Style style;
        GaugeInputValue gaugeInputValue;
        PointerImage pointerImage;
        ActionInfo actionInfo;
        BarStart barStart;
        MarkerStyle markerStyle;
        string name;
        float distanceFromScale;
        string markerLength;
        bool snappingEnabled;
        float snappingInterval;
        string toolTip;
        bool hidden;
        string width;

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>The style.</value>
        public Style Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
            }
        }

        /// <summary>
        /// Gets or sets the gauge input value.
        /// </summary>
        /// <value>The gauge input value.</value>
        public GaugeInputValue GaugeInputValue
        {
            get
            {
                return gaugeInputValue;
            }
            set
            {
                gaugeInputValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the pointer image.
        /// </summary>
        /// <value>The pointer image.</value>
        public PointerImage PointerImage
        {
            get
            {
                return pointerImage;
            }
            set
            {
                pointerImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the action info.
        /// </summary>
        /// <value>The action info.</value>
        public ActionInfo ActionInfo
        {
            get
            {
                return actionInfo;
            }
            set
            {
                actionInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the bar start.
        /// </summary>
        /// <value>The bar start.</value>
        public BarStart BarStart
        {
            get
            {
                return barStart;
            }
            set
            {
                barStart = value;
            }
        }

        /// <summary>
        /// Gets or sets the marker style.
        /// </summary>
        /// <value>The marker style.</value>
        public MarkerStyle MarkerStyle
        {
            get
            {
                return markerStyle;
            }
            set
            {
                markerStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the placement.
        /// </summary>
        /// <value>The placement.</value>
        public string Placement
        {
            // Placement is kept as raw text with no enum conversion, unlike BarStart and
            // MarkerStyle, so any string read is written back unchanged.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [System.Xml.Serialization.XmlAttribute]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance from scale.
        /// </summary>
        /// <value>The distance from scale.</value>
        public float DistanceFromScale
        {
            get
            {
                return distanceFromScale;
            }
            set
            {
                distanceFromScale = value;
            }
        }

        /// <summary>
        /// Gets or sets the length of the marker.
        /// </summary>
        /// <value>The length of the marker.</value>
        public string MarkerLength
        {
            get
            {
                return markerLength;
            }
            set
            {
                markerLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the snapping enabled.
        /// </summary>
        /// <value>The snapping enabled.</value>
        public bool SnappingEnabled
        {
            get
            {
                return snappingEnabled;
            }
            set
            {
                snappingEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the snapping interval.
        /// </summary>
        /// <value>The snapping interval.</value>
        public float SnappingInterval
        {
            get
            {
                return snappingInterval;
            }
            set
            {
                snappingInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the tool tip.
        /// </summary>
        /// <value>The tool tip.</value>
        public string ToolTip
        {
            get
            {
                return toolTip;
            }
            set
            {
                toolTip = value;
            }
        }

        /// <summary>
        /// Gets or sets the hidden.
        /// </summary>
        /// <value>The hidden.</value>
        public bool Hidden
        {
            get
            {
                return hidden;
            }
            set
            {
                hidden = value;
            }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public string Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GaugePointer"/> class.
        /// </summary>
        public GaugePointer() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GaugePointer"/> class.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public GaugePointer(ReportSerializer serializer)
        {
            // Each pass handles one node, and the loop stops at the GaugePointer end element. Read
            // comes at the end of the pass, so the node that is current on entry is the first one
            // handled.
            while (!serializer.IsEndElement("GaugePointer"))
            {
                // Nodes for which CanIgnore is true are skipped, but the Read below still moves
                // past them.
                if (!serializer.CanIgnore())
                {
                    // The branches form one else-if chain, so each node sets at most one property.
                    // A node that carries a Name attribute is taken as the name without its
                    // element name being tested.
                    if (serializer.HasAttribute("Name"))
                    {
                        Name = serializer.GetAttribute("Name");
                    }
                    else if (serializer.IsElement("Style"))
                    {
                        // Structured children are built by their own constructors from the same
                        // serializer, so each one starts reading at the serializer's current
                        // position.
                        this.Style = new Style(serializer);
                    }
                    else if (serializer.IsElement("GaugeInputValue"))
                    {
                        this.GaugeInputValue = new GaugeInputValue(serializer);
                    }
                    else if (serializer.IsElement("PointerImage"))
                    {
                        this.PointerImage = new PointerImage(serializer);
                    }
                    else if (serializer.IsElement("ActionInfo"))
                    {
                        this.ActionInfo = new ActionInfo(serializer);
                    }
                    else if (serializer.IsValueElement("BarStart"))
                    {
                        // BarStart and MarkerStyle text is turned into enum values by
                        // ReportEnumConverter. The other simple values go through ReportUtil
                        // parsers or stay as strings.
                        this.BarStart = ReportEnumConverter.GetBarStart(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("MarkerStyle"))
                    {
                        this.MarkerStyle = ReportEnumConverter.GetMarkerStyle(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Placement"))
                    {
                        this.Placement = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("DistanceFromScale"))
                    {
                        // Numbers and flags are parsed with ReportUtil.GetFloat and GetBoolean, so
                        // the accepted text format is whatever those methods allow.
                        DistanceFromScale = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("MarkerLength"))
                    {
                        MarkerLength = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("SnappingEnabled"))
                    {
                        SnappingEnabled = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("SnappingInterval"))
                    {
                        SnappingInterval = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("ToolTip"))
                    {
                        ToolTip = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Hidden"))
                    {
                        Hidden = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Width"))
                    {
                        Width = serializer.ReadValueElementValue();
                    }
                }
                // This Read, after the node is handled, is what moves the loop forward. Without it
                // the reader stays on the same node and the end check never changes.
                serializer.Read();
            }
        }

        /// <summary>
        /// Updates the base property.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            // Uses the same branches as the constructor, but only for the current node. It neither
            // loops nor calls Read, so its caller must advance the serializer and detect the end
            // element. Keep these branches in step with the constructor's, or pointers read by the
            // two paths will end up with different properties.
            if (serializer.HasAttribute("Name"))
            {
                Name = serializer.GetAttribute("Name");
            }
            else if (serializer.IsElement("Style"))
            {
                this.Style = new Style(serializer);
            }
            else if (serializer.IsElement("GaugeInputValue"))
            {
                this.GaugeInputValue = new GaugeInputValue(serializer);
            }
            else if (serializer.IsElement("PointerImage"))
            {
                this.PointerImage = new PointerImage(serializer);
            }
            else if (serializer.IsElement("ActionInfo"))
            {
                this.ActionInfo = new ActionInfo(serializer);
            }
            else if (serializer.IsValueElement("BarStart"))
            {
                this.BarStart = ReportEnumConverter.GetBarStart(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("MarkerStyle"))
            {
                this.MarkerStyle = ReportEnumConverter.GetMarkerStyle(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("Placement"))
            {
                this.Placement = serializer.ReadValueElementValue();
            }
            else if (serializer.IsValueElement("DistanceFromScale"))
            {
                DistanceFromScale = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("MarkerLength"))
            {
                MarkerLength = serializer.ReadValueElementValue();
            }
            else if (serializer.IsValueElement("SnappingEnabled"))
            {
                SnappingEnabled = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("SnappingInterval"))
            {
                SnappingInterval = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("ToolTip"))
            {
                ToolTip = serializer.ReadValueElementValue();
            }
            else if (serializer.IsValueElement("Hidden"))
            {
                Hidden = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("Width"))
            {
                Width = serializer.ReadValueElementValue();
            }
        }

        /// <summary>
        /// Writes the base element.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            // Assumes the caller has opened the pointer element. Name is written first, as that
            // element's attribute, before any child element.
            serializer.WriteAttributeString("Name", Name);
            // BarStart and Placement are always written, even when Placement is null. Most of the
            // values that follow are written only when set or within range.
            serializer.WriteElementString("BarStart", ReportUtil.GetString(this.BarStart));
            serializer.WriteElementString("Placement", ReportUtil.GetString(this.Placement));
            // Width, MarkerLength and ToolTip are omitted when null or empty, so an empty value
            // read from markup is not written on the next save.
            if (!string.IsNullOrEmpty(Width))
            {
                serializer.WriteElementString("Width", Width);
            }
            // DistanceFromScale is written only when it lies between -100 and 100 inclusive. A
            // value of 150 is dropped, so reading the output back leaves the field at 0.
            if (DistanceFromScale >= -100 && DistanceFromScale <= 100)
            {
                serializer.WriteElementString("DistanceFromScale", ReportUtil.GetString(DistanceFromScale));
            }
            if (!string.IsNullOrEmpty(MarkerLength))
            {
                serializer.WriteElementString("MarkerLength", MarkerLength);
            }
            // Any non-negative interval is written, including the default 0. Only a negative value
            // such as -1 is left out.
            if (SnappingInterval >= 0)
            {
                serializer.WriteElementString("SnappingInterval", ReportUtil.GetString(SnappingInterval));
            }
            // Nested objects are written only when present. A pointer read without a Style,
            // PointerImage or ActionInfo element keeps them null and writes none.
            if (this.Style != null)
            {
                this.Style.WriteElement(serializer);
            }
            if (this.GaugeInputValue != null)
            {
                // GaugeInputValue is wrapped here in its own start and end element. Style,
                // PointerImage and ActionInfo are written through their own WriteElement instead.
                serializer.WriteStartElement("GaugeInputValue");
                this.GaugeInputValue.WriteBaseElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.PointerImage != null)
            {
                this.PointerImage.WriteElement(serializer);
            }
            if (this.ActionInfo != null)
            {
                this.ActionInfo.WriteElement(serializer);
            }
            // MarkerStyle.None produces no element. False SnappingEnabled and Hidden flags produce
            // none either, and they read back as false because the fields default to false.
            if (this.MarkerStyle != MarkerStyle.None)
            {
                serializer.WriteElementString("MarkerStyle", ReportUtil.GetString(this.MarkerStyle));
            }
            if (SnappingEnabled)
            {
                serializer.WriteElementString("SnappingEnabled", ReportUtil.GetString(SnappingEnabled));
            }
            if (!string.IsNullOrEmpty(ToolTip))
            {
                serializer.WriteElementString("ToolTip", ToolTip);
            }
            if (Hidden)
            {
                serializer.WriteElementString("Hidden", ReportUtil.GetString(Hidden));
            }
        }
    }

    /// <summary>
    /// Defines the GaugePointers.
    /// </summary>
    public class GaugePointers : List<GaugePointer>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GaugePointers"/> class.
        /// </summary>
        public GaugePointers() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GaugePointers"/> class.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public GaugePointers(ReportSerializer serializer)
        {
            // Unlike the pointer loop, Read comes first here, so the node that is current on entry
            // is stepped past before anything is handled. The end check then runs on the node just
            // handled.
            while (!serializer.IsEndElement("GaugePointers"))
            {
                serializer.Read();
                if (!serializer.CanIgnore() && !serializer.CanIgnore())
                {
                    // Only LinearPointer and RadialPointer children are added. Any other element
                    // is passed over without error and is lost on the next write.
                    if (serializer.IsElement("LinearPointer"))
                    {
                        // Each pointer constructor receives the serializer positioned on its start
                        // element.
                        Add(new LinearPointer(serializer));
                    }
                    else if (serializer.IsElement("RadialPointer"))
                    {
                        Add(new RadialPointer(serializer));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the GaugePointers wrapper, then each pointer in list order. An entry that is a
        /// plain GaugePointer, neither linear nor radial, is left out without error. An empty list
        /// still produces an empty GaugePointers element.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("GaugePointers");
            foreach (GaugePointer gaugePointer in this)
            {
                // Writing is chosen by runtime type, so the subclass's WriteElement decides the
                // element name and its content.
                if (gaugePointer is LinearPointer)
                {
                    (gaugePointer as LinearPointer).WriteElement(serializer);
                }
                else if (gaugePointer is RadialPointer)
                {
                    (gaugePointer as RadialPointer).WriteElement(serializer);
                }
            }
            // Closes the wrapper opened above. Every pointer's WriteElement must have closed its
            // own element by this point, or the wrapper's end lands inside a pointer.
            serializer.WriteEndElement();
        }
    }
}
