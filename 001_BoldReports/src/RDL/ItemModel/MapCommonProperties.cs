/*
 * Holds evaluated map settings as plain property bags that Newtonsoft.Json turns into nested JSON;
 * no class here computes or validates anything. Legends, titles and the distance scale share
 * margins, placement and styling through a two-level base chain. Vector layers, templates,
 * appearance rules and spatial elements each have a common base whose properties are written into
 * the same flat JSON object as the subclass's own. Because no JsonProperty gives an explicit name,
 * every property name becomes a JSON key, so renaming one changes what the viewer receives. The
 * CODE_ANALYSIS define keeps the SuppressMessage attribute below in the compiled assembly, since
 * that attribute is conditional on the symbol.
 */
#define CODE_ANALYSIS

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
using BoldReports.ItemModels;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Every member is written even when never assigned, so Zoom, CenterX and CenterY then appear
    /// as 0 and cannot be told apart from a deliberate zero.
    /// </summary>
    [JsonObject]
    internal class MapViewExpVal
    {
        [JsonProperty]
        public float Zoom { get; set; }

        [JsonProperty]
        public float CenterX { get; set; }

        [JsonProperty]
        public float CenterY { get; set; }

        [JsonProperty]
        public string LayerName { get; set; }
    }

    /// <summary>
    /// Declares its own Border, background and Style instead of deriving from MapSubItemExpVal, so
    /// properties added to that base never reach grid lines.
    /// </summary>
    [JsonObject]
    internal class MapGridLinesExpVal
    {
        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public BorderExpvalProperties Border { get; set; }

        [JsonProperty]
        public BackGroundExpVal BackGroundExpVal { get; set; }

        [JsonProperty]
        public StyleExpval Style { get; set; }

        [JsonProperty]
        public float Interval { get; set; }

        [JsonProperty]
        public bool ShowLabels { get; set; }

        /// <summary>
        /// Enum-typed properties such as this one are written as their numeric values unless the
        /// serializer settings add a string enum converter.
        /// </summary>
        [JsonProperty]
        public LabelPosition LabelPosition { get; set; }
    }

    /// <summary>
    /// Serialized as one flat object: Newtonsoft writes the inherited members of
    /// MapDockableSubItemExpVal and MapSubItemExpVal alongside the ones declared here.
    /// </summary>
    [JsonObject]
    internal class MapLegendExpVal : MapDockableSubItemExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// The attribute is kept only because CODE_ANALYSIS is defined at the top of the file; it
        /// silences a naming warning and has no effect on the JSON.
        /// </summary>
        [JsonProperty, SuppressMessage("Microsoft.Naming", @"CA1724: Type names should not match namespaces")]
        public DOM.Layout Layout { get; set; }

        [JsonProperty]
        public MapLegendTitleExpVal MapLegendTitle { get; set; }

        [JsonProperty]
        public string LegendMode { get; set; }

        [JsonProperty]
        public bool AutoFitTextDisabled { get; set; }

        [JsonProperty]
        public Size MinFontSize { get; set; }

        [JsonProperty]
        public bool InterlacedRows { get; set; }

        [JsonProperty]
        public string InterlacedRowsColor { get; set; }

        [JsonProperty]
        public bool EquallySpacedItems { get; set; }

        /// <summary>
        /// An int that is written as 0 when left unset, so 0 and "not provided" look the same to
        /// the reader.
        /// </summary>
        [JsonProperty]
        public int TextWrapThreshold { get; set; }

    }

    /// <summary>
    /// Middle level of the sub-item chain: it adds docking, visibility, action and tooltip, while
    /// size, location, margins and styling come from MapSubItemExpVal.
    /// </summary>
    [JsonObject]
    internal class MapDockableSubItemExpVal : MapSubItemExpVal
    {
        [JsonProperty]
        public Positions Position { get; set; }

        [JsonProperty]
        public bool DockOutsideViewport { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public ReportActionInfoExpVal ActionInfo { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }
    }

    /// <summary>
    /// Root of the sub-item chain, so any property added here appears in the JSON of every legend,
    /// title and distance scale.
    /// </summary>
    [JsonObject]
    internal class MapSubItemExpVal
    {
        [JsonProperty]
        public BorderExpvalProperties Border { get; set; }

        [JsonProperty]
        public BackGroundExpVal BackGroundExpVal { get; set; }

        [JsonProperty]
        public StyleExpval Style { get; set; }

        [JsonProperty]
        public MapLocationExpVal MapLocation { get; set; }

        [JsonProperty]
        public MapSizeExpVal MapSize { get; set; }

        [JsonProperty]
        public Size LeftMargin { get; set; }

        [JsonProperty]
        public Size RightMargin { get; set; }

        [JsonProperty]
        public Size TopMargin { get; set; }

        [JsonProperty]
        public Size BottomMargin { get; set; }

        /// <summary>
        /// Defaults to 0, so items whose ZIndex is never set share the same stacking value.
        /// </summary>
        [JsonProperty]
        public int ZIndex { get; set; }
    }

    /// <summary>
    /// Stands alone rather than deriving from a sub-item base, so it carries no border, margins or
    /// location of its own.
    /// </summary>
    [JsonObject]
    internal class MapLegendTitleExpVal
    {
        [JsonProperty]
        public string Caption { get; set; }

        [JsonProperty]
        public Separator TitleSeparator { get; set; }

        [JsonProperty]
        public string TitleSeparatorColor { get; set; }

        [JsonProperty]
        public BackGroundExpVal BackGroundExpVal { get; set; }

        [JsonProperty]
        public StyleExpval Style { get; set; }
    }

    /// <summary>
    /// Declares its own Name, separate from the one on MapLegendExpVal, because the shared bases
    /// have no name property.
    /// </summary>
    [JsonObject]
    internal class MapTitleExpVal : MapDockableSubItemExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Text { get; set; }

        [JsonProperty]
        public float Angle { get; set; }

        [JsonProperty]
        public Size TextShadowOffset { get; set; }
    }

    /// <summary>
    /// The colours are plain strings passed through unparsed, so their format is whatever the
    /// caller stored.
    /// </summary>
    [JsonObject]
    internal class MapDistanceScaleExpVal : MapDockableSubItemExpVal
    {
        [JsonProperty]
        public string ScaleColor { get; set; }

        [JsonProperty]
        public string ScaleBorderColor { get; set; }
    }

    [JsonObject]
    internal class MapColorScaleTitleExpVal
    {
        [JsonProperty]
        public string Caption { get; set; }

        [JsonProperty]
        public BorderExpvalProperties Border { get; set; }

        [JsonProperty]
        public BackGroundExpVal BackGroundExpVal { get; set; }

        [JsonProperty]
        public StyleExpval Style { get; set; }
    }

    /// <summary>
    /// Carries its own Border, background and Style, so it is independent of the sub-item chain.
    /// </summary>
    [JsonObject]
    internal class MapBorderSkinExpVal
    {
        [JsonProperty]
        public MapBorderSkinType MapBorderSkinType { get; set; }

        [JsonProperty]
        public BorderExpvalProperties Border { get; set; }

        [JsonProperty]
        public BackGroundExpVal BackGroundExpVal { get; set; }

        [JsonProperty]
        public StyleExpval Style { get; set; }
    }

    /// <summary>
    /// Tile layers inherit these members and carry them at their top level, whereas vector layers
    /// nest an instance in their MapLayerExpVal property, so the same settings sit at different
    /// depths in the JSON.
    /// </summary>
    [JsonObject]
    internal class MapLayerExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public VisibilityMode VisibilityMode { get; set; }

        /// <summary>
        /// No ordering between MinimumZoom and MaximumZoom is enforced here, and neither is a range
        /// on Transparency.
        /// </summary>
        [JsonProperty]
        public float MinimumZoom { get; set; }

        [JsonProperty]
        public float MaximumZoom { get; set; }

        [JsonProperty]
        public float Transparency { get; set; }
    }

    /// <summary>
    /// Reuses the point template and point rule types for polygon centre points, so changes to
    /// those types also change this layer's JSON.
    /// </summary>
    [JsonObject]
    internal class MapPolygonLayerExpVal : MapVectorLayerExpVal
    {
        [JsonProperty]
        public MapPolygonTemplateExpVal MapPolygonTemplate { get; set; }

        [JsonProperty]
        public MapPolygonRulesExpVal MapPolygonRules { get; set; }

        [JsonProperty]
        public MapPointTemplateExpVal MapCenterPointTemplate { get; set; }

        [JsonProperty]
        public MapPointRulesExpVal MapCenterPointRules { get; set; }

        /// <summary>
        /// Left unset, the list is written as null rather than as an empty array, and a reader must
        /// handle both.
        /// </summary>
        [JsonProperty]
        public List<MapPolygonExpVal> MapPolygons { get; set; }
    }

    [JsonObject]
    internal class MapPointLayerExpVal : MapVectorLayerExpVal
    {
        [JsonProperty]
        public MapPointTemplateExpVal MapPointTemplate { get; set; }

        [JsonProperty]
        public MapPointRulesExpVal MapPointRules { get; set; }

        [JsonProperty]
        public List<MapPointExpVal> MapPoints { get; set; }
    }

    [JsonObject]
    internal class MapLineLayerExpVal : MapVectorLayerExpVal
    {
        [JsonProperty]
        public MapLineTemplateExpVal MapLineTemplate { get; set; }

        [JsonProperty]
        public MapLineRulesExpVal MapLineRules { get; set; }

        [JsonProperty]
        public List<MapLineExpVal> MapLines { get; set; }
    }

    /// <summary>
    /// The UseCustom flags and their templates are set independently; nothing here ties a flag to a
    /// non-null template.
    /// </summary>
    [JsonObject]
    internal class MapPolygonExpVal : MapSpatialElementExpVal
    {
        [JsonProperty]
        public bool UseCustomPolygonTemplate { get; set; }

        [JsonProperty]
        public MapPolygonTemplateExpVal MapPolygonTemplate { get; set; }

        [JsonProperty]
        public bool UseCustomCenterPointTemplate { get; set; }

        [JsonProperty]
        public MapPointTemplateExpVal MapCenterPointTemplate { get; set; }
    }
    /// <summary>
    /// Base of the polygon, point and line elements, giving each one its geometry and its field
    /// values.
    /// </summary>
    [JsonObject]
    internal class MapSpatialElementExpVal
    {
        /// <summary>
        /// JsonProperty is what brings this internal property into the JSON, since Newtonsoft skips
        /// non-public members without it; its lower-case name is written as it stands.
        /// </summary>
        [JsonProperty]
        internal MapSpatialElement spatialElement { get; set; }

        /// <summary>
        /// Serialized as a nested object with one key per entry, and each value is written
        /// according to its runtime type.
        /// </summary>
        [JsonProperty]
        public System.Collections.Generic.Dictionary<string, object> MapFields { get; set; }
    }

    /// <summary>
    /// Shared base of the polygon, point and line layers; its members appear at the top level of
    /// each layer's JSON.
    /// </summary>
    [JsonObject]
    internal class MapVectorLayerExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public List<string> FieldNames { get; set; }

        [JsonProperty]
        public string LayerType { get; set; }

        /// <summary>
        /// Internal, so like spatialElement it reaches the JSON only through the explicit
        /// JsonProperty.
        /// </summary>
        [JsonProperty]
        internal List<ReportingMapData> MapModelData { get; set; }

        [JsonProperty]
        public MapSpatialDataExpVal MapSpatialData { get; set; }

        [JsonProperty]
        public string DataElementName { get; set; }

        [JsonProperty]
        public DataElementOutputs DataElementOutput { get; set; }

        [JsonProperty]
        public MapLayerExpVal MapLayerExpVal { get; set; }
    }

    /// <summary>
    /// Holds three alternative spatial sources side by side; nothing here requires exactly one to
    /// be set, so consumers must handle several being present or all being null.
    /// </summary>
    [JsonObject]
    internal class MapSpatialDataExpVal
    {
        [JsonProperty]
        public MapShapefileExpVal MapShapefile { get; set; }

        [JsonProperty]
        public MapSpatialDataSetExpVal MapSpatialDataSetExp { get; set; }

        [JsonProperty]
        public MapSpatialDataRegionExpVal MapSpatialDataRegionExp { get; set; }
    }

    [JsonObject]
    internal class MapShapefileExpVal
    {
        [JsonProperty]
        public string Source { get; set; }

        [JsonProperty]
        public List<string> MapFieldNames { get; set; }
    }

    [JsonObject]
    internal class MapSpatialDataRegionExpVal
    {
        /// <summary>
        /// The vector data is kept as a single string and is not parsed here.
        /// </summary>
        [JsonProperty]
        public string VectorData { get; set; }
    }

    [JsonObject]
    internal class MapSpatialDataSetExpVal
    {
        [JsonProperty]
        public string DataSetName { get; set; }

        [JsonProperty]
        public string SpatialField { get; set; }

        [JsonProperty]
        public List<string> MapFieldNames { get; set; }
    }

    /// <summary>
    /// Adds scale, centre-point offset and label settings to the shared template base;
    /// LabelPlacement is declared here because the base has none.
    /// </summary>
    [JsonObject]
    internal class MapPolygonTemplateExpVal : MapSpatialElementTemplateExpVal
    {
        [JsonProperty]
        public float ScaleFactor { get; set; }

        [JsonProperty]
        public float CenterPointOffsetX { get; set; }

        [JsonProperty]
        public float CenterPointOffsetY { get; set; }

        /// <summary>
        /// Uses the BooleanOptions type rather than bool, unlike Hidden on the base.
        /// </summary>
        [JsonProperty]
        public BooleanOptions ShowLabel { get; set; }

        [JsonProperty]
        public LabelPlacement LabelPlacement { get; set; }
    }

    /// <summary>
    /// Base of the polygon, point and line templates. Offsets, styling, label, tooltip, action and
    /// the Marker below are therefore written for all three, including lines and polygons.
    /// </summary>
    [JsonObject]
    internal class MapSpatialElementTemplateExpVal
    {
        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public float OffsetX { get; set; }

        [JsonProperty]
        public float OffsetY { get; set; }

        [JsonProperty]
        public BorderExpvalProperties BorderExpval { get; set; }

        [JsonProperty]
        public StyleExpval StyleExpval { get; set; }

        [JsonProperty]
        public BackGroundExpVal BackGroundExpVal { get; set; }

        [JsonProperty]
        public string Label { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public ReportActionInfoExpVal ActionInfo { get; set; }

        [JsonProperty]
        public string DataElementName { get; set; }

        [JsonProperty]
        public DataElementOutputs DataElementOutput { get; set; }

        [JsonProperty]
        public string DataElementLabel { get; set; }

        /// <summary>
        /// Kept as a string, unlike the float OffsetX and OffsetY above.
        /// </summary>
        [JsonProperty]
        public string ShadowOffset { get; set; }

        [JsonProperty]
        public MapMarkerExpVal Marker { get; set; }
    }

    /// <summary>
    /// Only a colour rule is carried for polygons; point rules additionally have size and marker
    /// rules.
    /// </summary>
    [JsonObject]
    internal class MapPolygonRulesExpVal
    {
        [JsonProperty]
        public MapColorRuleExpVal MapColorRule { get; set; }
    }


    /// <summary>
    /// Palette, custom colours and colour range are three separate options carried together; this
    /// class does not select between them.
    /// </summary>
    [JsonObject]
    internal class MapColorRuleExpVal : MapAppearanceRuleExpVal
    {
        [JsonProperty]
        public MapColorPaletteRuleExpVal ColorPalette { get; set; }

        [JsonProperty]
        public List<string> MapCustomColors { get; set; }

        [JsonProperty]
        public MapColorRangeRuleExpVal MapColorRangeRule { get; set; }

        [JsonProperty]
        public bool ShowInColorScale { get; set; }
    }

    [JsonObject]
    internal class MapColorPaletteRuleExpVal
    {
        [JsonProperty]
        public MapColorPalette Palette { get; set; }
    }

    [JsonObject]
    internal class MapColorRangeRuleExpVal
    {
        [JsonProperty]
        public string StartColor { get; set; }

        [JsonProperty]
        public string MiddleColor { get; set; }

        [JsonProperty]
        public string EndColor { get; set; }
    }

    /// <summary>
    /// Base of the colour, size and marker rules, holding the data binding, distribution and legend
    /// settings they share.
    /// </summary>
    [JsonObject]
    internal class MapAppearanceRuleExpVal
    {
        [JsonProperty]
        public List<DistributionResult> DistributionResult { get; set; }

        [JsonProperty]
        public string DataPath { get; set; }

        [JsonProperty]
        public string DataValue { get; set; }

        [JsonProperty]
        public DistributionType DistributionType { get; set; }

        [JsonProperty]
        public int BucketCount { get; set; }

        /// <summary>
        /// The start and end values are strings here, while the bucket bounds below are untyped
        /// objects.
        /// </summary>
        [JsonProperty]
        public string StartValue { get; set; }

        [JsonProperty]
        public string EndValue { get; set; }

        [JsonProperty]
        public List<MapBucketExpVal> MapBuckets { get; set; }

        [JsonProperty]
        public string LegendName { get; set; }

        [JsonProperty]
        public string LegendText { get; set; }

        [JsonProperty]
        public string DataElementName { get; set; }

        [JsonProperty]
        public DataElementOutputs DataElementOutput { get; set; }
    }

    /// <summary>
    /// Values are written according to their runtime type: a number stays a JSON number and a
    /// string a JSON string. When read back into object, Newtonsoft produces its own primitives, so
    /// a whole number returns as long.
    /// </summary>
    [JsonObject]
    internal class MapBucketExpVal
    {
        [JsonProperty]
        public object StartValue { get; set; }

        [JsonProperty]
        public object EndValue { get; set; }
    }
   /// <summary>
   /// Ends up with two marker properties, Marker inherited from the template base and MapMarker
   /// declared here, and each is serialized under its own key.
   /// </summary>
   [JsonObject]
    internal class MapMarkerTemplateExpVal : MapPointTemplateExpVal
   {

        [JsonProperty]
        public MapMarkerExpVal MapMarker { get; set; }
   }

    [JsonObject]
    internal class MapPointTemplateExpVal : MapSpatialElementTemplateExpVal
    {
        /// <summary>
        /// A double, whereas the line template's Width and the size rule's bounds use the Size
        /// type.
        /// </summary>
        [JsonProperty]
        public double Size { get; set; }

        [JsonProperty]
        public LabelPlacement LabelPlacement { get; set; }

        /// <summary>
        /// Coordinates stay as text, so no numeric parsing or range check happens in this class.
        /// </summary>
        [JsonProperty]
        public string Latitude { get; set; }

        [JsonProperty]
        public string Longitude { get; set; }

    }

    /// <summary>
    /// Adds a list of markers to the shared rule settings.
    /// </summary>
    [JsonObject]
    internal class MapMarkerRuleExpVal : MapAppearanceRuleExpVal
    {
        [JsonProperty]
        public List<MapMarkerExpVal> MapMarkers { get; set; }

    }

    /// <summary>
    /// Because this class is public, C# accessibility rules require MapMarkerStyle and
    /// MapMarkerImageExpVal to be public as well; making either of them internal would stop
    /// compilation.
    /// </summary>
    [JsonObject]
    public class MapMarkerExpVal
    {
        [JsonProperty]
        public MapMarkerStyle MapMarkerStyle { get; set; }

        [JsonProperty]
        public MapMarkerImageExpVal MapMarkerImage { get; set; }
    }


    /// <summary>
    /// Value is a plain string, and MIMEType travels beside it so the reader can interpret it
    /// according to Source.
    /// </summary>
    [JsonObject]
    public class MapMarkerImageExpVal
    {
        [JsonProperty]
        public Source Source { get; set; }

        [JsonProperty]
        public string Value { get; set; }

        [JsonProperty]
        public string MIMEType { get; set; }

        [JsonProperty]
        public string TransparentColor { get; set; }

        [JsonProperty]
        public ResizeMode ResizeMode { get; set; }

        
    }

    /// <summary>
    /// Size, colour and marker rules are independent properties, and any of them may be null.
    /// </summary>
    [JsonObject]
    internal class MapPointRulesExpVal
    {
        [JsonProperty]
        public MapSizeRuleExpVal MapSizeRule { get; set; }

        [JsonProperty]
        public MapColorRuleExpVal MapColorRule { get; set; }

        [JsonProperty]
        public MapMarkerRuleExpVal MapMarkerRule { get; set; }
    }

    [JsonObject]
    internal class MapSizeRuleExpVal : MapAppearanceRuleExpVal
    {
        [JsonProperty]
        public Size StartSize { get; set; }

        [JsonProperty]
        public Size EndSize { get; set; }
    }

    /// <summary>
    /// As with polygons, the flag and the per-point template are set independently of each other.
    /// </summary>
    [JsonObject]
    internal class MapPointExpVal : MapSpatialElementExpVal
    {
        [JsonProperty]
        public bool UseCustomPointTemplate { get; set; }

        [JsonProperty]
        public MapPointTemplateExpVal MapPointTemplate { get; set; }
    }

    [JsonObject]
    internal class MapLineTemplateExpVal : MapSpatialElementTemplateExpVal
    {
        [JsonProperty]
        public Size Width { get; set; }

        [JsonProperty]
        public LabelPlacement LabelPlacement { get; set; }
    }

    [JsonObject]
    internal class MapLineExpVal : MapSpatialElementExpVal
    {
        [JsonProperty]
        public bool UseCustomLineTemplate { get; set; }

        [JsonProperty]
        public MapLineTemplateExpVal MapLineTemplate { get; set; }
    }

    /// <summary>
    /// Has no marker rule, unlike the point rules, so line layers serialize only size and colour
    /// rules.
    /// </summary>
    [JsonObject]
    internal class MapLineRulesExpVal
    {
        [JsonProperty]
        public MapSizeRuleExpVal MapSizeRule { get; set; }

        [JsonProperty]
        public MapColorRuleExpVal MapColorRule { get; set; }
    }

    /// <summary>
    /// Inherits the MapLayerExpVal members directly, so they appear at the top level of a tile
    /// layer's JSON rather than nested.
    /// </summary>
    [JsonObject]
    internal class MapTileLayerExpVal : MapLayerExpVal
    {
        [JsonProperty]
        public TileStyle TileStyle { get; set; }

        [JsonProperty]
        public List<MapTileExpVal> MapTiles { get; set; }
    }

    /// <summary>
    /// TileData is an opaque string, and MIMEType is carried with it so the receiver knows its
    /// format.
    /// </summary>
    [JsonObject]
    internal class MapTileExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string TileData { get; set; }

        [JsonProperty]
        public string MIMEType { get; set; }
    }
}
