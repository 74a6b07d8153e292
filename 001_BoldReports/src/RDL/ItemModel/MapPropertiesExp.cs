/*
 * Two serializable shapes of a map are defined here. MapPropertiesExp keeps the unevaluated
 * settings as string expression keys, and MapPropertiesExpVal keeps the typed results, so Hidden
 * goes from a key string to a bool. Each property carries JsonProperty on a JsonObject class, so
 * Newtonsoft.Json writes all of them. Each map part pairs an Exp type with an ExpVal type of the
 * same stem. The evaluated shape also holds settings with no key in MapPropertiesExp, such as
 * DataSetName, Zindex, anti-aliasing and the two count limits.
 */
using System.Collections.Generic;
using BoldReports.ItemModels;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Expression keys of a map and its parts; the models cloned for the rows of a data region share it.
    /// </summary>
    [JsonObject]
    internal class MapPropertiesExp
    {
        /// <summary>
        /// Holds the key of the visibility expression, not its result; the result is the bool
        /// Hidden of MapPropertiesExpVal.
        /// </summary>
        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public string Bookmark { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        [JsonProperty]
        public string PageName { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public BackGroundExp Background { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }

        /// <summary>
        /// These part properties keep the Exp suffix, so their JSON names differ from the matching
        /// evaluated names, for example MapViewportExp against MapViewport.
        /// </summary>
        [JsonProperty]
        public MapViewportExp MapViewportExp { get; set; }

        [JsonProperty]
        public List<MapTitleExp> MapTitlesExp { get; set; }

        [JsonProperty]
        public List<MapLegendExp> MapLegendsExp { get; set; }

        [JsonProperty]
        public MapColorScaleExp MapColorScaleExp { get; set; }

        [JsonProperty]
        public MapDistanceScaleExp MapDistanceScaleExp { get; set; }

        [JsonProperty]
        public MapBorderSkinExp MapBorderSkinExp { get; set; }

        /// <summary>
        /// Lists allow any number of vector and tile layers, each with its own keys.
        /// </summary>
        [JsonProperty]
        public List<MapVectorLayerExp> MapVectorLayersExp { get; set; }

        [JsonProperty]
        public List<MapTileLayerExp> MapTileLayersExp { get; set; }
    }

    /// <summary>
    /// Evaluated map: its style, its sub items and its layers with the data bound to their spatial elements.
    /// </summary>
    [JsonObject]
    internal class MapPropertiesExpVal
    {
        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        [JsonProperty]
        public string PageName { get; set; }

        [JsonProperty]
        public string DataSetName { get; set; }

        /// <summary>
        /// Zindex is a plain int here, with no key counterpart in MapPropertiesExp.
        /// </summary>
        [JsonProperty]
        public int Zindex { get; set; }

        [JsonProperty]
        public BorderExpval Border { get; set; }

        [JsonProperty]
        public BackGroundExpVal Background { get; set; }

        [JsonProperty]
        public ReportActionInfoExpVal ActionInfo { get; set; }

        [JsonProperty]
        public AntiAliasing AntiAliasing { get; set; }

        [JsonProperty]
        public TextAntiAliasingQuality TextAntiAliasingQuality { get; set; }

        [JsonProperty]
        public float ShadowIntensity { get; set; }

        [JsonProperty]
        public string TileLanguage { get; set; }

        /// <summary>
        /// Both limits are plain ints rather than evaluated keys.
        /// </summary>
        [JsonProperty]
        public int MaximumSpatialElementCount { get; set; }

        [JsonProperty]
        public int MaximumTotalPointCount { get; set; }

        [JsonProperty]
        public MapViewportExpVal MapViewport { get; set; }

        [JsonProperty]
        public List<MapTitleExpVal> MapTitles { get; set; }

        [JsonProperty]
        public List<MapLegendExpVal> MapLegends { get; set; }

        [JsonProperty]
        public MapColorScaleExpVal MapColorScale { get; set; }

        [JsonProperty]
        public MapDistanceScaleExpVal MapDistanceScale { get; set; }

        [JsonProperty]
        public MapBorderSkinExpVal MapBorderSkin { get; set; }

        [JsonProperty]
        public List<MapVectorLayerExpVal> MapVectorLayers { get; set; }

        [JsonProperty]
        public List<MapTileLayerExpVal> MapTileLayers { get; set; }
    }
}
