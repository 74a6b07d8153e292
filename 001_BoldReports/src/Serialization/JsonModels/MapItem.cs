/*
 * Holds every setting of one report map as plain properties that can be written to JSON for a web
 * viewer, with child models for the viewport, titles, legends, polygon, point, tile and line
 * layers, scales and border skin. Dispose walks this tree from the top. It drops the map's own
 * strings, then asks each non-null child or list entry to release its own data before dropping the
 * reference to it. One call on the map therefore empties the whole nested model, and the
 * properties it clears read as null afterwards.
 */
using System.Collections.Generic;
using BoldReports.RDL.DOM;
using BoldReports.ItemModels;

namespace BoldReports.Serialization.JsonModels
{
    /// <summary>
    /// The Reporting Map View data model
    /// </summary>
    public class MapItem : IReportDispose
    {
        /// <summary>
        /// Text displayed by user when mouse pointer hovers over map
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Map area border
        /// </summary>
        public BorderVal Border { get; set; }

        /// <summary>
        /// Background settings for the map
        /// </summary>
        public BackgroundVal Background { get; set; }

        /// <summary>
        /// Controls how map projects spatial data to a plane and how the content area fits into the control borders
        /// </summary>
        public MapViewportVal MapViewport { get; set; }

        /// <summary>
        /// Labels that appear near the map area
        /// </summary>
        public List<MapTitleVal>  MapTitles { get; set; }

        /// <summary>
        /// Legends that are displayed in the map area
        /// </summary>
        public List<MapLegendVal>  MapLegends { get; set; }

        /// <summary>
        /// A collection of polygonal spatial data binding rules
        /// </summary>
        public List<MapPolygonLayerVal>  MapPolygonLayers { get; set; }
        
        /// <summary>
        /// Provides navigation from the map to another report, bookmark or URL
        /// </summary>
        public ReportActionInfoExpVal ActionInfo { get; set; }

        /// <summary>
        /// Anti-aliasing type
        /// </summary>
        public AntiAliasing AntiAliasing { get; set; }

        /// <summary>
        /// Indicates whether map is visible or hidden
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Shadow intensity from 0 - 100 (percent)
        /// </summary>
        public float ShadowIntensity { get; set; }

        /// <summary>
        /// Text anti-aliasing quality
        /// </summary>
        public TextAntiAliasingQuality TextAntiAliasingQuality { get; set; }

        /// <summary>
        /// The maximum number of geometric spatial elements to render
        /// </summary>
        public int MaximumSpatialElementCount { get; set; }

        /// <summary>
        /// The maximum number of points to display
        /// </summary>
        public int MaximumTotalPointCount { get; set; }
        /// <summary>
        /// The language to use when retrieving tiles
        /// </summary>
        public string TileLanguage { get; set; }

        /// <summary>
        /// A collection of tile layers to display
        /// </summary>
        public List<MapTileLayer>  MapTileLayers { get; set; }

        /// <summary>
        /// A collection of point spatial data binding rules
        /// </summary>
        public List<MapPointLayer>  MapPointLayers { get; set; }

        /// <summary>
        /// Contains options for the distance scale which allow you to display a scale that approximate the distance on the map
        /// </summary>
        public MapDistanceScale MapDistanceScale { get; set; }

        /// <summary>
        /// Contains options for the color scale
        /// </summary>
        public MapColorScale MapColorScale { get; set; }

        /// <summary>
        /// Contains the visual border around the map with the option of setting it as a gradient
        /// </summary>
        public MapBorderSkin MapBorderSkin { get; set; }

        /// <summary>
        /// The dataset name for nonspatial data
        /// </summary>
        public string DataSetName { get; set; }

        /// <summary>
        /// To place a map across pages
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// Text that will appear in the document map
        /// </summary>
        public string DocumentMapLabel { get; set; }

        /// <summary>
        /// The zIndex CSS property sets the z-order of a positioned element and its descendants or flex items.
        /// Overlapping elements with a larger<property>zIndex</property> cover those with a smaller one.
        /// </summary>
        public int Zindex { get; set; }
        /// <summary>
        /// A collection of line layers to display
        /// </summary>
        public List<MapLineLayer>  MapLineLayers { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapItem
        /// </summary>
        public void Dispose()
        {
            // Plain strings hold no nested data, so dropping the references is all the release
            // they need.
            DataSetName = null;
            DocumentMapLabel = null;
            PageName = null;
            TileLanguage = null;
            ToolTip = null;
            // Each single child is disposed before its reference is dropped, because once nulled
            // it can no longer be reached from here to release its own nested data. The null check
            // lets a map that never set this child pass through without error.
            if (Background != null)
            {
                Background.Dispose();
                Background = null;
            }
            if (Border != null)
            {
                Border.Dispose();
                Border = null;
            }
            if (MapViewport != null)
            {
                MapViewport.Dispose();
                MapViewport = null;
            }
            ActionInfo = null;
            // Lists are released in two steps: each entry is disposed and its slot nulled, then
            // Clear empties the list before the list reference itself is dropped. Null entries are
            // skipped by the check, so a list with gaps does not throw.
            if (MapTitles != null)
            {
                for (int i = 0; i < MapTitles.Count; i++)
                {
                    if (MapTitles[i] != null)
                    {
                        MapTitles[i].Dispose();
                        MapTitles[i] = null;
                    }
                }
                MapTitles.Clear();
                MapTitles = null;
            }
            // Here every slot is nulled whether or not it held an object, while titles null only
            // the slots they disposed; the end result is the same because Clear follows either
            // way.
            if (MapLegends != null)
            {
                for (int i = 0; i < MapLegends.Count; i++)
                {
                    if (MapLegends[i] != null)
                    {
                        MapLegends[i].Dispose();
                    }
                    MapLegends[i] = null;
                }
                MapLegends.Clear();
                MapLegends = null;
            }
            // Polygon layers release their rules, field dictionary, color mappings, shape and
            // bubble settings, center point rules and polygon template through their own Dispose.
            if (MapPolygonLayers != null)
            {
                for (int i = 0; i < MapPolygonLayers.Count; i++)
                {
                    if (MapPolygonLayers[i] != null)
                    {
                        MapPolygonLayers[i].Dispose();
                    }
                    MapPolygonLayers[i] = null;
                }
                MapPolygonLayers.Clear();
                MapPolygonLayers = null;
            }
            // Each MapTileLayer in turn disposes its own tiles, so the tile content strings are
            // dropped as part of this loop too.
            if (MapTileLayers != null)
            {
                for (int i = 0; i < MapTileLayers.Count; i++)
                {
                    if (MapTileLayers[i] != null)
                    {
                        MapTileLayers[i].Dispose();
                    }
                    MapTileLayers[i] = null;
                }
                MapTileLayers.Clear();
                MapTileLayers = null;
            }
            // Point layers drop their template and release their rules and custom points the same
            // way.
            if (MapPointLayers != null)
            {
                for (int i = 0; i < MapPointLayers.Count; i++)
                {
                    if (MapPointLayers[i] != null)
                    {
                        MapPointLayers[i].Dispose();
                    }
                    MapPointLayers[i] = null;
                }
                MapPointLayers.Clear();
                MapPointLayers = null;
            }
            // The distance scale, color scale and border skin are single objects, so they need
            // only the dispose-then-drop step.
            if (MapDistanceScale != null)
            {
                MapDistanceScale.Dispose();
                MapDistanceScale = null;
            }
            if (MapColorScale != null)
            {
                MapColorScale.Dispose();
                MapColorScale = null;
            }
            if (MapBorderSkin != null)
            {
                MapBorderSkin.Dispose();
                MapBorderSkin = null;
            }
            // Line layers use the same entry-by-entry release as the other layer lists: dispose
            // when present, null the slot, then clear and drop the list.
            if (MapLineLayers != null)
            {
                for (int i = 0; i < MapLineLayers.Count; i++)
                {
                    if (MapLineLayers[i] != null)
                    {
                        MapLineLayers[i].Dispose();
                    }
                    MapLineLayers[i] = null;
                }
                MapLineLayers.Clear();
                MapLineLayers = null;
            }
        }
    }
}
