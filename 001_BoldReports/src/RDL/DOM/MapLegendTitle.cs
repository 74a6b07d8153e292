/*
 * Turns the map legend title, map limits, line layer, line rules, line list, single lines, line
 * template and map location elements of a report definition into objects, and writes them back.
 * Every reading constructor uses the same pull loop. It is handed a serializer positioned inside
 * its element and inspects each node until the matching end tag, passing over nodes that CanIgnore
 * accepts. It builds nested objects through their own reading constructors and advances with Read.
 * A nested constructor stops on its own end tag, so the caller's next Read steps past it. Each
 * WriteElement emits the start tag, the set children in a fixed order, and the end tag, leaving
 * out empty strings and null objects.
 */
namespace BoldReports.RDL.DOM
{
    using BoldReports.Base.Utils;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// An instance of the <see cref="MapLegendTitle"/>.
    /// </summary>
    public class MapLegendTitle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapLegendTitle"/> class.
        /// </summary>
        public MapLegendTitle() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapLegendTitle"/> class.
        /// </summary>
        /// <param name="serializer">An instance of <see cref="ReportSerializer"/></param>
        public MapLegendTitle(ReportSerializer serializer)
        {
            // Loops until the closing MapLegendTitle tag. The reader must already be inside that
            // element, and it is left on the end tag for the caller's next Read.
            while (!serializer.IsEndElement("MapLegendTitle"))
            {
                // Nodes accepted by CanIgnore are passed over, so only real children reach the
                // name checks below. Children with unknown names also fall through and are
                // skipped.
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Caption"))
                    {
                        // A repeated Caption element replaces the earlier value, so the last one
                        // in the document wins. The other single-valued children follow the same
                        // rule.
                        Caption = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("TitleSeparator"))
                    {
                        TitleSeparator = serializer.ReadValueElementValue();
                    }
                    else if(serializer.IsValueElement("TitleSeparatorColor"))
                    {
                        TitleSeparatorColor = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("Style"))
                    {
                        // Style reads its own subtree up to its end tag, after which the Read
                        // below moves past it.
                        this.Style = new Style(serializer);
                    }
                }
                // Read runs on every pass, including after a nested object was built, so the loop
                // always moves on to the next node.
                serializer.Read();
            }
        }

        /// <summary>
        /// Serializes datas to <see cref="MapLegendTitle"/> instance.
        /// </summary>
        /// <param name="serializer">An instance of <see cref="ReportSerializer"/></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // Children are written in a fixed order (Caption, TitleSeparator, TitleSeparatorColor,
            // Style), whatever order they had when read.
            serializer.WriteStartElement("MapLegendTitle");
            // A null or empty Caption emits nothing, so an empty Caption element read from the
            // document is dropped on save. The two separator values follow the same rule.
            if (!string.IsNullOrEmpty(Caption))
            {
                serializer.WriteElementString("Caption", Caption);
            }
            if (!string.IsNullOrEmpty(TitleSeparator))
            {
                serializer.WriteElementString("TitleSeparator", TitleSeparator);
            }
            if (!string.IsNullOrEmpty(TitleSeparatorColor))
            {
                serializer.WriteElementString("TitleSeparatorColor", TitleSeparatorColor);
            }
            // Style is written only when one was read or assigned, and it writes its own enclosing
            // element.
            if (this.Style != null)
            {
                this.Style.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the Caption value 
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the legend TitleSeperator value 
        /// </summary>
        public string TitleSeparator { get; set; }

        /// <summary>
        /// Gets or sets the Style value 
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the MapLegendTitle TitleSeparatorColor value 
        /// </summary>
        public string TitleSeparatorColor { get; set; }
    }
}

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// An instance of the MapLimits class.
    /// </summary>
    public class MapLimits
    {
        /// <summary>
        /// Initializes a new instance of the MapLimits class.
        /// </summary>
        public MapLimits() { }

        /// <summary>
        /// Initializes a new instance of the MapLimits class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapLimits(ReportSerializer serializer)
        {
            // Reads the four limit values as raw strings. No number parsing happens here, so any
            // text, including NaN, is stored as given.
            while (!serializer.IsEndElement("MapLimits"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("MinimumX"))
                    {
                        MinimumX = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("MinimumY"))
                    {
                        MinimumY = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("MaximumX"))
                    {
                        MaximumX = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("MaximumY"))
                    {
                        MaximumY = serializer.ReadValueElementValue();
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Serializes datas to MapLimits instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapLimits");
            // These checks go through the properties, not the fields, so a limit stored as NaN
            // reads back as null and is left out. Example: with MinimumX set to NaN and MaximumX
            // set to 100, only a MaximumX element with 100 is written.
            if (!string.IsNullOrEmpty(MinimumX))
            {
                serializer.WriteElementString("MinimumX", MinimumX);
            }
            if (!string.IsNullOrEmpty(MinimumY))
            {
                serializer.WriteElementString("MinimumY", MinimumY);
            }
            if (!string.IsNullOrEmpty(MaximumX))
            {
                serializer.WriteElementString("MaximumX", MaximumX);
            }
            if (!string.IsNullOrEmpty(MaximumY))
            {
                serializer.WriteElementString("MaximumY", MaximumY);
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Backing field holding the raw text; the property getter hides the exact value NaN.
        /// </summary>
        private string minimumX;
        /// <summary>
        /// Gets or sets the Limits for the minimum x value.
        /// </summary>
        public string MinimumX
        {
            get
            {
                // Only the exact, case-sensitive text NaN maps to null. Other text such as nan or
                // an empty string is returned unchanged.
                if (minimumX == "NaN")
                {
                    return null;
                }
                else
                {
                    return minimumX;
                }
            }
            set
            {
                // The setter stores NaN as given, so the field still holds it while the getter
                // reports null.
                minimumX = value;
            }
        }

        /// <summary>
        /// Backing field for MinimumY; its getter applies the same NaN-to-null rule as MinimumX.
        /// </summary>
        private string minimumY;
        /// <summary>
        /// Gets or sets the Limits for the minimum y value.
        /// </summary>
        public string MinimumY
        {
            get
            {
                if (minimumY == "NaN")
                {
                    return null;
                }
                else
                {
                    return minimumY;
                }
            }
            set
            {
                minimumY = value;
            }
        }

        /// <summary>
        /// Backing field for MaximumX; its getter applies the same NaN-to-null rule as MinimumX.
        /// </summary>
        private string maximumX;
        /// <summary>
        /// Gets or sets the Limits for the maximum x value.
        /// </summary>
        public string MaximumX
        {
            get
            {
                if (maximumX == "NaN")
                {
                    return null;
                }
                else
                {
                    return maximumX;
                }
            }
            set
            {
                maximumX = value;
            }
        }

        /// <summary>
        /// Backing field for MaximumY; its getter applies the same NaN-to-null rule as MinimumX.
        /// </summary>
        private string maximumY;
        /// <summary>
        /// Gets or sets the Limits for the maximum y value.
        /// </summary>
        public string MaximumY
        {
            get
            {
                if (maximumY == "NaN")
                {
                    return null;
                }
                else
                {
                    return maximumY;
                }
            }
            set
            {
                maximumY = value;
            }
        }
    }
}

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// An instance of the MapLineLayer class.
    /// </summary>
    public class MapLineLayer : MapVectorLayer
    {
        /// <summary>
        /// Initializes a new instance of the MapLineLayer class.
        /// </summary>
        public MapLineLayer() { }

        /// <summary>
        /// Initializes a new instance of the MapLineLayer class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapLineLayer(ReportSerializer serializer)
        {
            // Reads a line layer. The template, rules and lines are recognised here, and every
            // other child goes to the inherited vector layer handling.
            while (!serializer.IsEndElement("MapLineLayer"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapLineTemplate"))
                    {
                        // The template reads its own subtree to its end tag, and a second
                        // MapLineTemplate element replaces the first.
                        this.MapLineTemplate = new MapLineTemplate(serializer);
                    }
                    else if (serializer.IsElement("MapLineRules"))
                    {
                        this.MapLineRules = new MapLineRules(serializer);
                    }
                    else if (serializer.IsElement("MapLines"))
                    {
                        this.MapLines = new MapLines(serializer);
                    }
                    else
                    {
                        // Any child not named above is handed to the inherited
                        // UpdateMapVectorLayerProperty. The Read below still runs afterwards,
                        // whether or not that call used the node.
                        UpdateMapVectorLayerProperty(serializer);
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Serializes datas to MapLineLayer instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapLineLayer");
            // Shared vector layer children are written before the line-specific ones, so on save
            // they always come first inside MapLineLayer, whatever their order on load.
            WriteMapVectorLayerElement(serializer);
            if (this.MapLineTemplate != null)
            {
                this.MapLineTemplate.WriteElement(serializer);
            }
            if (this.MapLineRules != null)
            {
                this.MapLineRules.WriteElement (serializer);
            }
            // MapLines is written whenever the list object exists, even when it is empty, which
            // produces an empty MapLines element. The point layer instead skips an empty point
            // list.
            if (this.MapLines != null)
            {
                this.MapLines.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the Map line template.
        /// </summary>
        public MapLineTemplate MapLineTemplate { get; set; }

        /// <summary>
        /// Gets or sets the Map line rules.
        /// </summary>
        public MapLineRules MapLineRules { get; set; }

        /// <summary>
        /// Gets or sets the Map lines.
        /// </summary>
        public MapLines MapLines { get; set; }
    }
}

namespace BoldReports.RDL.DOM
{
    using System.Xml.Serialization;
    /// <summary>
    /// An instance of the MapLineRules class.
    /// </summary>
    [System.Serializable]
    public class MapLineRules
    {
        /// <summary>
        /// Initializes a new instance of the MapLineRules class.
        /// </summary>
        public MapLineRules() { }

        /// <summary>
        /// Initializes a new instance of the MapLineRules class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapLineRules(ReportSerializer serializer)
        {
            // Reads an optional size rule and one colour rule. Three different element names all
            // map onto the single MapColorRule property.
            while (!serializer.IsEndElement("MapLineRules"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapSizeRule"))
                    {
                        this.MapSizeRule = new MapSizeRule(serializer);
                    }
                    else if (serializer.IsElement("MapColorRangeRule"))
                    {
                        // Range, custom and palette colour rules all land in MapColorRule, so when
                        // the document holds more than one, only the last one read survives.
                        // Example: a MapColorRangeRule followed by a MapColorPaletteRule keeps
                        // only the palette rule.
                        this.MapColorRule = new MapColorRangeRule(serializer);
                    }
                    else if(serializer.IsElement("MapCustomColorRule"))
                    {
                        this.MapColorRule = new MapCustomColorRule(serializer);
                    }
                    else if(serializer.IsElement("MapColorPaletteRule"))
                    {
                        this.MapColorRule = new MapColorPaletteRule(serializer);
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Serializes datas to MapLineRules instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // The size rule is written before the colour rule, giving a fixed order on save.
            serializer.WriteStartElement("MapLineRules");
            if (this.MapSizeRule != null)
            {
                this.MapSizeRule.WriteElement(serializer);
            }
            // The runtime type of MapColorRule selects which WriteElement runs, and so which
            // element name is written. A MapColorRule of any type other than these three produces
            // no element.
            if (this.MapColorRule != null)
            {
                if (this.MapColorRule is MapColorRangeRule)
                {
                    (this.MapColorRule as MapColorRangeRule).WriteElement(serializer);
                }
                else if (this.MapColorRule is MapCustomColorRule)
                {
                    (this.MapColorRule as MapCustomColorRule).WriteElement(serializer);
                }
                else if (this.MapColorRule is MapColorPaletteRule)
                {
                    (this.MapColorRule as MapColorPaletteRule).WriteElement(serializer);
                }
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the MapSizeRule.
        /// </summary>
        public MapSizeRule MapSizeRule { get; set; }


        /// <summary>
        /// Gets or sets the Map color rule.
        /// </summary>
        [XmlElement (nameof(MapColorRangeRule),typeof(MapColorRangeRule))]
        [XmlElement(nameof(MapCustomColorRule), typeof(MapCustomColorRule))]
        [XmlElement(nameof(MapColorPaletteRule), typeof(MapColorPaletteRule))]
        public MapColorRule MapColorRule { get; set; }
    }
}

namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;

    /// <summary>
    /// An instance of the MapLines class.
    /// </summary>
    public class MapLines : List<MapLine>
    {
        /// <summary>
        /// Initializes a new instance of the MapLines class.
        /// </summary>
        public MapLines() { }

        /// <summary>
        /// Initializes a new instance of the MapLines class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapLines(ReportSerializer serializer)
        {
            // Collects each MapLine child in document order and skips other nodes. An element with
            // no MapLine children leaves the list empty.
            while (!serializer.IsEndElement("MapLines"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapLine"))
                    {
                        Add(new MapLine(serializer));
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Serializes datas to MapLines instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapLines");
            // Lines are written in list order, so the order of items in the list becomes their
            // order in the saved document.
            foreach (MapLine item in this)
            {
                item.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}

namespace BoldReports.RDL.DOM
{
    using BoldReports.Base.Utils;

    /// <summary>
    /// An instance of the MapLine class.
    /// </summary>
    public class MapLine : MapSpatialElement
    {
        /// <summary>
        /// Initializes a new instance of the MapLine class.
        /// </summary>
        public MapLine() { }

        /// <summary>
        /// Initializes a new instance of the MapLine class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapLine(ReportSerializer serializer)
        {
            // Reads one line. Its own flag and template are handled here, and everything else is
            // passed to the inherited UpdateBaseProperty.
            while (!serializer.IsEndElement("MapLine"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("UseCustomLineTemplate"))
                    {
                        // The element text is converted by ReportUtil.GetBoolean. When the element
                        // is absent, the flag keeps its default of false.
                        UseCustomLineTemplate = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsElement("MapLineTemplate"))
                    {
                        // A line-level template read here is kept separately from the layer's own
                        // MapLineTemplate.
                        this.MapLineTemplate = new MapLineTemplate(serializer);
                    }
                    else
                    {
                        UpdateBaseProperty(serializer);
                    }
                }
                serializer.Read();
            }
        }
        /// <summary>
        /// Serializes datas to MapLine instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapLine");
            // Only true is written. False produces no element, which reads back as the default
            // false, so both values round-trip.
            if (UseCustomLineTemplate)
            {
                serializer.WriteElementString("UseCustomLineTemplate", ReportUtil.GetString(UseCustomLineTemplate));
            }
            if (this.MapLineTemplate != null)
            {
                this.MapLineTemplate.WriteElement(serializer);
            }
            // Base spatial element children follow the line's own children, giving a fixed order
            // on save.
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the UseCustomLineTemplate.
        /// </summary>
        public bool UseCustomLineTemplate { get; set; }

        /// <summary>
        /// Gets or sets the MapLineTemplate.
        /// </summary>
        public MapLineTemplate MapLineTemplate { get; set; }
    }
}

namespace BoldReports.RDL.DOM
{
    using BoldReports.Base.Utils;

    /// <summary>
    /// An instance of the MapLineTemplate class.
    /// </summary>
    public class MapLineTemplate : MapSpatialElementTemplate
    {

        /// <summary>
        /// Initializes a new instance of the MapLineTemplate class.
        /// </summary>
        public MapLineTemplate() { }

        /// <summary>
        /// Initializes a new instance of the MapLineTemplate class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapLineTemplate(ReportSerializer serializer)
        {
            // Reads Width and LabelPlacement, and hands every other child to the inherited
            // UpdateBaseProperty.
            while (!serializer.IsEndElement("MapLineTemplate"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Width"))
                    {
                        // Width is parsed from its text by the Size constructor, and a later Width
                        // element replaces the earlier object.
                        Width = new Size(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("LabelPlacement"))
                    {
                        this.LabelPlacement = serializer.ReadValueElementValue();
                    }
                    else
                    {
                        UpdateBaseProperty(serializer);
                    }
                }
                serializer.Read();
            }
        }
        /// <summary>
        /// Serializes datas to MapLineTemplate instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapLineTemplate");
            if (Width != null)
            {
                // Width is turned back into text through ReportUtil.GetSizeString rather than
                // written out as it was read.
                serializer.WriteElementString("Width", ReportUtil.GetSizeString(Width));
            }
            if (!string.IsNullOrEmpty(this.LabelPlacement))
            {
                serializer.WriteElementString("LabelPlacement", this.LabelPlacement);
            }
            // Template children common to all spatial element templates are written after Width
            // and LabelPlacement.
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        public Size Width { get; set; }

        /// <summary>
        /// Gets or sets the LabelPlacement.
        /// </summary>
        public string LabelPlacement { get; set; }
    }
}

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Holds Left, Top and Unit as plain strings for a MapLocation element, with no parsing or unit
    /// conversion in either direction.
    /// </summary>
    public class MapLocation
    {
        /// <summary>
        /// Parameterless constructor for building a location in code. All three values start null
        /// and are omitted on write until they are set.
        /// </summary>
        public MapLocation() { }

        /// <summary>
        /// Reads from a serializer positioned inside MapLocation and stops on its end tag. A
        /// repeated child keeps the last value.
        /// </summary>
        public MapLocation(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapLocation"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Left"))
                    {
                        Left = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Top"))
                    {
                        Top = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Unit"))
                    {
                        this.Unit = serializer.ReadValueElementValue();
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Writes Left, Top and Unit in that order, each only when it is non-empty, inside one
        /// MapLocation element.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapLocation");
            if (!string.IsNullOrEmpty(Left))
            {
                serializer.WriteElementString("Left", Left);
            }
            if (!string.IsNullOrEmpty(Top))
            {
                serializer.WriteElementString("Top", Top);
            }
            if (!string.IsNullOrEmpty(this.Unit))
            {
                serializer.WriteElementString("Unit", this.Unit);
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the MapLocation left value 
        /// </summary>
        public string Left { get; set; }

        /// <summary>
        /// Gets or sets the MapLocation top value 
        /// </summary>
        public string Top { get; set; }

        /// <summary>
        /// Gets or sets the MapLocation unit value 
        /// </summary>
        public string Unit { get; set; }
    }
}
