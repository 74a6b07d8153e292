/*
 * Models a polygon layer of a map and the colour rules for its polygons. The reading constructor
 * builds the templates, rules and polygon list from the children of MapPolygonLayer and passes
 * everything else to the vector layer base. Assigning ShapeType to a layer with no polygons fills
 * MapPolygons and MapFieldDefinitions through ReportUtil and then clears the shape type.
 * WriteElement repeats that load if a shape type is still stored. MapPolygonRules holds one colour
 * rule of three possible kinds and writes it under that kind's element name.
 */
using System;
using Bold.Licensing;
using System.Xml.Serialization;
using BoldReports.RDL.DOM;
using BoldReports.Web.ReportDesigner.Internal.Util;
using System.Linq;

namespace BoldReports.RDL.DOM
{
    public class MapPolygonLayer : MapVectorLayer
    {
        #region Properties

        public MapPolygonTemplate MapPolygonTemplate { get; set; }

        public MapPolygonRules MapPolygonRules { get; set; }

        public MapMarkerTemplate MapMarkerTemplate { get; set; }

        public MapCenterPointRules MapCenterPointRules { get; set; }

        private string _shapeType;

        private MapPolygons _polygons;

        /// <summary>
        /// The setter never keeps the given list. It builds a new MapPolygons holding only polygons
        /// with non-empty VectorData, so null or empty input gives an empty list, not null. For
        /// example, three polygons where one has empty VectorData leave two.
        /// </summary>
        public MapPolygons MapPolygons
        {
            get
            {
                return _polygons;
            }
            set
            {
                _polygons = new MapPolygons();
                if (value != null && value.Count > 0)
                {
                    foreach (var polygon in value)
                        if (polygon.VectorData != null && polygon.VectorData.Length > 0)
                            _polygons.Add(polygon);
                }

            }
        }

        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public string ShapeType
        {
            get
            {
                return _shapeType;
            }
            set
            {
                _shapeType = value;
                // The load runs only when a shape type is given and the layer has no polygons yet.
                // MapPolygons is set first because the field definitions are built from the
                // filtered _polygons. Clearing _shapeType afterwards makes the getter return null,
                // so WriteElement does not load again. When polygons already exist, the value is
                // kept as given.
                if (!string.IsNullOrEmpty(_shapeType) && (this._polygons == null || this._polygons.Count == 0))
                {
                    MapPolygons = ReportUtil.GetMapPolygonsDOM(_shapeType);
                    MapFieldDefinitions = ReportUtil.GetMapFieldsDOM(_polygons);
                    _shapeType = null;
                }
            }
        }        

        #endregion

        #region Constructor

        public MapPolygonLayer()
            : base()
        {
        }

        /// <summary>
        /// Child order in the XML does not matter, because each nested constructor reads up to its
        /// own closing tag and the Read at the end of the loop steps past it. Polygons pass through
        /// the filtering setter, so polygons without VectorData are dropped on load.
        /// </summary>
        public MapPolygonLayer(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapPolygonLayer"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapPolygonTemplate"))
                        this.MapPolygonTemplate = new MapPolygonTemplate(serializer);
                    else if (serializer.IsElement("MapPolygonRules"))
                        this.MapPolygonRules = new MapPolygonRules(serializer);
                    else if (serializer.IsElement("MapMarkerTemplate"))
                        this.MapMarkerTemplate = new MapMarkerTemplate(serializer);
                    else if (serializer.IsElement("MapCenterPointRules"))
                        this.MapCenterPointRules = new MapCenterPointRules(serializer);
                    else if (serializer.IsElement("MapPolygons"))
                        MapPolygons = new MapPolygons(serializer);
                    else 
                        this.UpdateMapVectorLayerProperty(serializer);

                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            // A shape type is still stored only if it was set while polygons existed. In that case
            // the polygons and field definitions are rebuilt from it here, replacing the current
            // ones, before anything is written.
            if (ShapeType != null)
            {
                MapPolygons = ReportUtil.GetMapPolygonsDOM(_shapeType);
                MapFieldDefinitions = ReportUtil.GetMapFieldsDOM(_polygons);               
            }
            serializer.WriteStartElement("MapPolygonLayer");
            this.WriteMapVectorLayerElement(serializer);
            if (this.MapPolygonTemplate != null)
                this.MapPolygonTemplate.WriteElement(serializer);

            if (this.MapPolygonRules != null)
                this.MapPolygonRules.WriteElement(serializer);

            if (this.MapMarkerTemplate != null)
                this.MapMarkerTemplate.WriteElement(serializer);

            if (this.MapCenterPointRules != null)
                this.MapCenterPointRules.WriteElement(serializer);

            // An empty polygon list writes no MapPolygons element at all.
            if (this.MapPolygons != null && this.MapPolygons.Count() > 0)
                this.MapPolygons.WriteElement(serializer);

            serializer.WriteEndElement();
        }

        /// <summary>
        /// Follows the ShouldSerializeX and ResetX naming pattern that .NET serialization and
        /// designer tools look up by name. Reset goes through the setter, so it leaves an empty
        /// list rather than null.
        /// </summary>
        public bool ShouldSerializeMapPolygons()
        {
            return (MapPolygons != null) && (MapPolygons.Count > 0);
        }

        public void ResetMapPolygons()
        {
            this.MapPolygons = null;
        }

        #endregion
    }


    [Serializable]
    public class MapPolygonRules
    {
        #region Properties

        /// <summary>
        /// The three XmlElement attributes let XmlSerializer map each concrete colour rule type to
        /// its own element name.
        /// </summary>
        [XmlElement("MapColorRangeRule", typeof(MapColorRangeRule))]
        [XmlElement("MapCustomColorRule", typeof(MapCustomColorRule))]
        [XmlElement("MapColorPaletteRule", typeof(MapColorPaletteRule))]
        public MapColorRule MapColorRule { get; set; }


        #endregion

        #region Constructor

        public MapPolygonRules()
        {
        }

        public MapPolygonRules(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapPolygonRules"))
            {
                if (!serializer.CanIgnore())
                {
                    // Only the last colour rule element read is kept; other children are skipped.
                    if (serializer.IsElement("MapColorRangeRule"))
                        this.MapColorRule = new MapColorRangeRule(serializer);
                    else if (serializer.IsElement("MapCustomColorRule"))
                        this.MapColorRule = new MapCustomColorRule(serializer);
                    else if (serializer.IsElement("MapColorPaletteRule"))
                        this.MapColorRule = new MapColorPaletteRule(serializer);
                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapPolygonRules");
            // The rule is written under the element name of its runtime type. A null rule leaves
            // an empty MapPolygonRules element.
            if (this.MapColorRule != null)
            {
                if (this.MapColorRule is MapColorRangeRule)
                    (this.MapColorRule as MapColorRangeRule).WriteElement(serializer);
                if (this.MapColorRule is MapCustomColorRule)
                    (this.MapColorRule as MapCustomColorRule).WriteElement(serializer);
                if (this.MapColorRule is MapColorPaletteRule)
                    (this.MapColorRule as MapColorPaletteRule).WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion
    }
}
