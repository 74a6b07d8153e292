/*
 * Reads a map's tile, polygon, line and point layers into one list and writes them back, and
 * defines the name, visibility mode, zoom range and transparency that every layer shares. The list
 * reader picks the layer type from each child element's name and lets that layer's reader consume
 * its markup. Writing checks each layer's runtime type to call the matching writer.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// XmlInclude lets XmlSerializer recognize the four layer subtypes stored in a list typed by
    /// the abstract MapLayer.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(MapPolygonLayer))]
    [XmlInclude(typeof(MapPointLayer))]
    [XmlInclude(typeof(MapLineLayer))]
    [XmlInclude(typeof(MapTileLayer))]
    public class MapLayers : List<MapLayer>
    {
        public MapLayers()
        {
        }

        public MapLayers(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapLayers"))
            {
                // Here the Read comes before the checks, unlike in the other map lists, so the
                // node the reader starts on is never tested as a layer.
                serializer.Read();
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapTileLayer"))
                        Add(new MapTileLayer(serializer));
                    else if (serializer.IsElement("MapPolygonLayer"))
                        Add(new MapPolygonLayer(serializer));
                    else if (serializer.IsElement("MapLineLayer"))
                        Add(new MapLineLayer(serializer));
                    else if (serializer.IsElement("MapPointLayer"))
                        Add(new MapPointLayer(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapLayers");
            foreach (MapLayer layer in this)
            {
                // A layer of any other MapLayer subtype matches no branch and writes nothing.
                if (layer is MapTileLayer)
                    (layer as MapTileLayer).WriteElement(serializer);
                else if (layer is MapPolygonLayer)
                    (layer as MapPolygonLayer).WriteElement(serializer);
                else if (layer is MapLineLayer)
                    (layer as MapLineLayer).WriteElement(serializer);
                else if (layer is MapPointLayer)
                    (layer as MapPointLayer).WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }

    public abstract class MapLayer
    {
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            // Name comes from an attribute and is tested first, so any node carrying a Name
            // attribute sets it; a node matching none of the checks is left for the caller's loop.
            if (serializer.HasAttribute("Name"))
                Name = serializer.GetAttribute("Name");
            else if (serializer.IsValueElement("VisibilityMode"))
                VisibilityMode = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("MinimumZoom"))
                MinimumZoom = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("MaximumZoom"))
                MaximumZoom = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("Transparency"))
                Transparency = serializer.ReadValueElementValue();
        }

        internal void WriteBaseElement(ReportSerializer serializer)
        {
            // Because this writes the Name attribute first, it must run right after the layer's
            // start tag and before any child element; Name has no emptiness check.
            serializer.WriteAttributeString("Name", Name);
            if (!string.IsNullOrEmpty(VisibilityMode))
                serializer.WriteElementString("VisibilityMode", VisibilityMode);
            if (!string.IsNullOrEmpty(MinimumZoom))
                serializer.WriteElementString("MinimumZoom", MinimumZoom);
            if (!string.IsNullOrEmpty(MaximumZoom))
                serializer.WriteElementString("MaximumZoom", MaximumZoom);
            if (!string.IsNullOrEmpty(Transparency))
                serializer.WriteElementString("Transparency", Transparency);
        }

        [XmlAttribute("Name")]
        public string Name { get; set; }
        public string VisibilityMode { get; set; }
        /// <summary>
        /// The zoom limits and transparency are kept as strings exactly as read, and no numeric
        /// range is enforced here.
        /// </summary>
        public string MinimumZoom { get; set; }
        public string MaximumZoom { get; set; }
        public string Transparency { get; set; }
    }
}
