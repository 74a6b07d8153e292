/*
 * Models the point parts of a map: point layers, their rule sets, the point list, single points
 * and the shared point template base. Point layers and points use the same pull-style reading loop
 * as the other map elements. They recognise their own children and hand the rest to inherited
 * layer or spatial element handlers. MapPointRules keeps one size rule, one marker rule and one
 * colour rule, and MapCenterPointRules reuses its UpdateBaseProperty and WriteBaseElement under
 * its own element name. On save, empty point lists and marker rules without markers are left out.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// An instance of the MapPointLayer class.
    /// </summary>
    public class MapPointLayer : MapVectorLayer
    {
        /// <summary>
        /// Initializes a new instance of the MapPointLayer class.
        /// </summary>
        public MapPointLayer() { }

        /// <summary>
        /// Initializes a new instance of the MapPointLayer class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapPointLayer(ReportSerializer serializer)
        {
            // Reads the template, rules and points of a point layer, and passes every other child
            // to the inherited UpdateMapVectorLayerProperty.
            while (!serializer.IsEndElement("MapPointLayer"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapMarkerTemplate"))
                    {
                        this.MapMarkerTemplate = new MapMarkerTemplate(serializer);
                    }
                    else if (serializer.IsElement("MapPointRules"))
                    {
                        // The rule set reads through its own constructor, which stops on the
                        // MapPointRules end tag.
                        this.MapPointRules = new MapPointRules(serializer);
                    }
                    else if (serializer.IsElement("MapPoints"))
                    {
                        this.MapPoints = new MapPoints(serializer);
                    }
                    else
                    {
                        UpdateMapVectorLayerProperty(serializer);
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Serializes the MapPointLayer data.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapPointLayer");
            // Shared vector layer children go first, followed by the template, the rules and the
            // points.
            WriteMapVectorLayerElement(serializer);
            if (this.MapMarkerTemplate != null)
            {
                this.MapMarkerTemplate.WriteElement(serializer);
            }
            if (this.MapPointRules != null)
            {
                // MapPointRules has no WriteElement of its own, so the layer writes the start and
                // end tags and fills them with WriteBaseElement. The wrapper is written even when
                // no rule inside is set, which gives an empty MapPointRules element.
                serializer.WriteStartElement("MapPointRules");
                this.MapPointRules.WriteBaseElement(serializer);
                serializer.WriteEndElement();
            }
            // An empty point list is skipped here, whereas the line layer writes MapLines whenever
            // the list object exists.
            if (this.MapPoints != null && this.MapPoints.Count > 0)
            {
                this.MapPoints.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the Map marker template.
        /// </summary>
        public MapMarkerTemplate MapMarkerTemplate { get; set; }

        /// <summary>
        /// Gets or sets the Map point rules.
        /// </summary>
        public MapPointRules MapPointRules { get; set; }

        /// <summary>
        /// Gets or sets the Map points.
        /// </summary>
        public MapPoints MapPoints { get; set; }
    }
}

namespace BoldReports.RDL.DOM
{
    using System.Xml.Serialization;

    /// <summary>
    /// An instance of the MapPointRules class.
    /// </summary>
    [System.Serializable]
    public class MapPointRules
    {
        /// <summary>
        /// Initializes a new instance of the MapPointRules class.
        /// </summary>
        public MapPointRules() { }

        /// <summary>
        /// Initializes a new instance of the MapPointRules class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapPointRules(ReportSerializer serializer)
        {
            // Reads the rule set until the MapPointRules end tag. The child handling here matches
            // UpdateBaseProperty.
            while (!serializer.IsEndElement("MapPointRules"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapSizeRule"))
                    {
                        this.MapSizeRule = new MapSizeRule(serializer);
                    }
                    else if (serializer.IsElement("MapMarkerRule"))
                    {
                        // The marker rule is stored even when it has no markers, although
                        // WriteBaseElement leaves such a rule out.
                        this.MapMarkerRule = new MapMarkerRule(serializer);
                    }
                    else if (serializer.IsElement("MapColorRangeRule"))
                    {
                        // The three kinds of colour rule share MapColorRule, so only the last one
                        // in the document is kept.
                        this.MapColorRule = new MapColorRangeRule(serializer);
                    }
                    else if (serializer.IsElement("MapCustomColorRule"))
                    {
                        this.MapColorRule = new MapCustomColorRule(serializer);
                    }
                    else if (serializer.IsElement("MapColorPaletteRule"))
                    {
                        this.MapColorRule = new MapColorPaletteRule(serializer);
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Handles a single child node of a rule set and leaves any other node untouched. It
        /// neither loops nor calls Read, so MapCenterPointRules calls it once per node from its own
        /// loop.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsElement("MapSizeRule"))
            {
                this.MapSizeRule = new MapSizeRule(serializer);
            }
            else if (serializer.IsElement("MapMarkerRule"))
            {
                this.MapMarkerRule = new MapMarkerRule(serializer);
            }
            else if (serializer.IsElement("MapColorRangeRule"))
            {
                this.MapColorRule = new MapColorRangeRule(serializer);
            }
            else if (serializer.IsElement("MapCustomColorRule"))
            {
                this.MapColorRule = new MapCustomColorRule(serializer);
            }
            else if (serializer.IsElement("MapColorPaletteRule"))
            {
                this.MapColorRule = new MapColorPaletteRule(serializer);
            }
        }
        /// <summary>
        /// Writes only the rule children, without an enclosing element, so the caller writes the
        /// start and end tags around it. The point layer and MapCenterPointRules both do so.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            if (this.MapSizeRule != null)
            {
                this.MapSizeRule.WriteElement(serializer);
            }
            // A marker rule is written only when it has at least one marker, so a rule with other
            // settings but no markers is dropped on save. Example: a MapMarkerRule whose
            // MapMarkers list is empty writes nothing here.
            if (this.MapMarkerRule != null && this.MapMarkerRule.MapMarkers != null && this.MapMarkerRule.MapMarkers.Count > 0)
            {
                this.MapMarkerRule.WriteElement(serializer);
            }
            if (this.MapColorRule != null)
            {
                // The runtime type picks the element name that is written. A MapColorRule of any
                // other type produces no element.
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
        }
        /// <summary>
        /// Gets or sets MapColorRule.
        /// </summary>
        [XmlElement (nameof(MapColorRangeRule),typeof(MapColorRangeRule))]
        [XmlElement(nameof(MapCustomColorRule), typeof(MapCustomColorRule))]
        [XmlElement(nameof(MapColorPaletteRule), typeof(MapColorPaletteRule))]
        public MapColorRule MapColorRule { get; set; }

        /// <summary>
        /// Gets or sets the MapSizeRule.
        /// </summary>
        public MapSizeRule MapSizeRule { get; set; }

        /// <summary>
        /// Gets or sets the MapMarkerRule.
        /// </summary>
        public MapMarkerRule MapMarkerRule { get; set; }

        /// <summary>
        /// Uses the same condition as the marker check in WriteBaseElement, so serializers that
        /// honour the ShouldSerialize pattern omit MapMarkerRule in the same cases.
        /// </summary>
        public bool ShouldSerializeMapMarkerRule()
        {
            return this.MapMarkerRule != null && this.MapMarkerRule.MapMarkers != null && this.MapMarkerRule.MapMarkers.Count > 0;
        }

        /// <summary>
        /// Clears the marker rule, and pairs with ShouldSerializeMapMarkerRule through the Reset
        /// naming pattern.
        /// </summary>
        public void ResetMapMarkerRule()
        {
            this.MapMarkerRule = null;
        }
    }
}

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// An instance of the MapCenterPointRules class.
    /// </summary>
    public class MapCenterPointRules : MapPointRules
    {
        /// <summary>
        /// Initializes a new instance of the MapCenterPointRules class.
        /// </summary>
        public MapCenterPointRules() { }

        /// <summary>
        /// Initializes a new instance of the MapCenterPointRules class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapCenterPointRules(ReportSerializer serializer)
        {
            // Reads the same rule set under the MapCenterPointRules element name, after the base
            // parameterless constructor has run. Every node not accepted by CanIgnore goes through
            // the inherited UpdateBaseProperty.
            while (!serializer.IsEndElement("MapCenterPointRules"))
            {
                if (!serializer.CanIgnore())
                {
                    UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Serializes datas to MapCenterPointRules instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapCenterPointRules");
            // Wraps the inherited WriteBaseElement in its own start and end tags. The children and
            // the marker rule omission are the same as for the point layer's rules.
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
    }
}

namespace BoldReports.RDL.DOM
{
    using System.Collections.Generic;

    /// <summary>
    /// An instance of the MapPoints class.
    /// </summary>
    public class MapPoints : List<MapPoint>
    {
        /// <summary>
        /// Initializes a new instance of the MapPoints class.
        /// </summary>
        public MapPoints() { }

        /// <summary>
        /// Initializes a new instance of the MapPoints class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapPoints(ReportSerializer serializer)
        {
            // Collects MapPoint children in document order and skips everything else.
            while (!serializer.IsEndElement("MapPoints"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapPoint"))
                    {
                        Add(new MapPoint(serializer));
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Serializes datas to MapPoints instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapPoints");
            // Each point writes its own MapPoint element, in list order.
            foreach (MapPoint item in this)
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
    /// An instance of the MapPoint class.
    /// </summary>
    public class MapPoint : MapSpatialElement
    {
        /// <summary>
        /// Initializes a new instance of the MapPoint class.
        /// </summary>
        public MapPoint() { }

        /// <summary>
        /// Initializes a new instance of the MapPoint class.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        public MapPoint(ReportSerializer serializer)
        {
            // Reads one point. Its flag and either kind of point template are handled here, and
            // other children go to the inherited UpdateBaseProperty.
            while (!serializer.IsEndElement("MapPoint"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("UseCustomPointTemplate"))
                    {
                        // The element text is converted by ReportUtil.GetBoolean, and without this
                        // element the flag stays false.
                        UseCustomPointTemplate = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsElement("MapMarkerTemplate"))
                    {
                        // Marker templates and centre point templates share the MapPointTemplate
                        // property, so whichever appears last in the document is kept.
                        this.MapPointTemplate = new MapMarkerTemplate(serializer);
                    }
                    else if (serializer.IsElement("MapCenterPointTemplate"))
                    {
                        this.MapPointTemplate = new MapCenterPointTemplate(serializer);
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
        /// Serializes datas to MapPoint instance.
        /// </summary>
        /// <param name="serializer">An instance of ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapPoint");
            // Only a true flag is written; false is represented by the element being absent.
            if (UseCustomPointTemplate)
            {
                serializer.WriteElementString("UseCustomPointTemplate", ReportUtil.GetString(UseCustomPointTemplate));
            }
            if (this.MapPointTemplate != null)
            {
                // The runtime type of the template decides which element is written.
                if (this.MapPointTemplate is MapMarkerTemplate)
                {
                    (this.MapPointTemplate as MapMarkerTemplate).WriteElement(serializer);
                }
                if (this.MapPointTemplate is MapCenterPointTemplate)
                {
                    (this.MapPointTemplate as MapCenterPointTemplate).WriteElement(serializer);
                }
            }
            // Base spatial element children are written last, after the flag and the template.
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the UseCustomPointTemplate.
        /// </summary>
        public bool UseCustomPointTemplate { get; set; }

        /// <summary>
        /// Gets or sets the MapPointTemplate.
        /// </summary>
        public MapPointTemplate MapPointTemplate { get; set; }
    }
}
namespace BoldReports.RDL.DOM
{
    using BoldReports.Base.Utils;
    using System.Xml.Serialization;
    /// <summary>
    /// An instance of MapPointTemplate class.
    /// </summary>
    public abstract class MapPointTemplate : MapSpatialElementTemplate
    {
        /// <summary>
        /// Handles one child node of a point template: the size, the label placement, and the
        /// rd:Latitude and rd:Longitude values, with anything else passed to the inherited
        /// UpdateBaseProperty. It neither loops nor calls Read, so reading and advancing stay with
        /// the caller.
        /// </summary>
        internal void UpdateMapPointTemplateProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Size"))
            {
                // Size is parsed from its text by the Size constructor and is written back through
                // ReportUtil.GetSizeString.
                this.Size = new Size(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("LabelPlacement"))
            {
                this.LabelPlacement = serializer.ReadValueElementValue();
            }
            else if(serializer.IsValueElement("rd:Latitude"))
            {
                // Latitude and longitude are matched by their rd-prefixed names and are kept as
                // text without parsing.
                Latitude = serializer.ReadValueElementValue();
            }
            else if(serializer.IsValueElement("rd:Longitude"))
            {
                Longitude = serializer.ReadValueElementValue();
            }
            else
            {
                UpdateBaseProperty(serializer);
            }
        }
        /// <summary>
        /// Writes the point template children without an enclosing element, in the order Size,
        /// LabelPlacement, Latitude, Longitude and then the base template children.
        /// </summary>
        internal void WriteMapPointTemplateElement(ReportSerializer serializer)
        {
            if (this.Size != null)
            {
                serializer.WriteElementString("Size", ReportUtil.GetSizeString(this.Size));
            }
            if (!string.IsNullOrEmpty(this.LabelPlacement))
            {
                serializer.WriteElementString("LabelPlacement", this.LabelPlacement);
            }
            if (!string.IsNullOrEmpty(Latitude))
            {
                // Coordinates go out with the rd prefix in the report designer namespace, matching
                // the prefixed names checked when reading. Empty values are not written.
                serializer.WriteElementString("rd", "Latitude", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", Latitude);
            }
            if (!string.IsNullOrEmpty(Longitude))
            {
                serializer.WriteElementString("rd", "Longitude", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", Longitude);
            }
            WriteBaseElement(serializer);
        }

        /// <summary>
        /// Gets or sets the MapPointTemplate size.
        /// </summary>
        public Size Size { get; set; }

        /// <summary>
        /// Gets or sets the MapPointTemplate LabelPlacement.
        /// </summary>
        public string LabelPlacement { get; set; }

        /// <summary>
        /// Places Latitude in the report designer namespace for XmlSerializer as well.
        /// </summary>
        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public string Latitude { get; set; }

        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public string Longitude { get; set; }

        /// <summary>
        /// Lets serializers that honour the ShouldSerialize pattern omit an empty latitude,
        /// matching the check in WriteMapPointTemplateElement.
        /// </summary>
        public bool ShouldSerializeLatitude()
        {
            return !string.IsNullOrEmpty(Latitude);
        }

        public void ResetLatitude()
        {
            Latitude = null;
        }

        /// <summary>
        /// Applies the same empty check to Longitude.
        /// </summary>
        public bool ShouldSerializeLongitude()
        {
            return !string.IsNullOrEmpty(Longitude);
        }

        public void ResetLongitude()
        {
            Longitude = null;
        }
    }
}
