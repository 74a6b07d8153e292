/*
 * Describes the parts of a map as plain property bags that Newtonsoft.Json fills from JSON and
 * writes back, with no logic of their own. Most settings are strings, so zoom levels, margins or
 * hidden flags pass through as text and are neither parsed nor range-checked here. Shared fields
 * come through inheritance: viewport, legend, title and distance scale take border, background,
 * style, location, size and margins from MapSubItemExp, and the three layer kinds take binding and
 * spatial data from MapVectorLayerExp. Nested objects and lists left out of the JSON stay null
 * after deserialization, so readers must expect null at every level.
 */
#define CODE_ANALYSIS

using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using System.Collections.Generic;
#pragma warning disable
namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Viewport settings added to the common sub-item fields. Limits, view and both grid-line sets
    /// are nested objects, so each can be absent while the scalar fields are present.
    /// </summary>
    [JsonObject]
    class MapViewportExp : MapSubItemExp
    {
        [JsonProperty]
        public string MapCoordinateSystem { get; set; }

        [JsonProperty]
        public string MapProjection { get; set; }

        [JsonProperty]
        public string ProjectionCenterX { get; set; }

        [JsonProperty]
        public string ProjectionCenterY { get; set; }

        [JsonProperty]
        public MapLimitsExp MapLimits { get; set; }

        [JsonProperty]
        public string MaximumZoom { get; set; }

        [JsonProperty]
        public string MinimumZoom { get; set; }

        [JsonProperty]
        public MapViewExp MapView { get; set; }

        [JsonProperty]
        public string ContentMargin { get; set; }

        /// <summary>
        /// Meridians and parallels share one class, so a field added to MapGridLinesExp appears on
        /// both.
        /// </summary>
        [JsonProperty]
        public MapGridLinesExp MapMeridians { get; set; }

        [JsonProperty]
        public MapGridLinesExp MapParallels { get; set; }

        [JsonProperty]
        public string GridUnderContent { get; set; }

        [JsonProperty]
        public string SimplificationResolution { get; set; }
    }

    /// <summary>
    /// The position and its unit are separate strings and nothing combines them, so Unit must be
    /// read together with Left and Top.
    /// </summary>
    [JsonObject]
    class MapLocationExp
    {
        [JsonProperty]
        public string Left { get; set; }

        [JsonProperty]
        public string Top { get; set; }

        [JsonProperty]
        public string Unit { get; set; }
    }

    [JsonObject]
    class MapSizeExp
    {
        [JsonProperty]
        public string Width { get; set; }

        [JsonProperty]
        public string Height { get; set; }

        [JsonProperty]
        public string Unit { get; set; }
    }

    /// <summary>
    /// The four bounds are independent strings, and nothing here keeps MinimumX below MaximumX or
    /// MinimumY below MaximumY.
    /// </summary>
    [JsonObject]
    class MapLimitsExp
    {

        [JsonProperty]
        public string MinimumX { get; set; }

        [JsonProperty]
        public string MinimumY { get; set; }

        [JsonProperty]
        public string MaximumX { get; set; }

        [JsonProperty]
        public string MaximumY { get; set; }
    }

    /// <summary>
    /// After deserializing {"Zoom":"50"}, only Zoom is set; CenterX, CenterY, LayerName and the
    /// pair list stay null.
    /// </summary>
    [JsonObject]
    class MapViewExp
    {
        [JsonProperty]
        public string Zoom { get; set; }

        [JsonProperty]
        public string CenterX { get; set; }

        [JsonProperty]
        public string CenterY { get; set; }

        [JsonProperty]
        public string LayerName { get; set; }

        [JsonProperty]
        public List<MapBindingFieldPairExp> MapBindingFieldPairs { get; set; }
    }

    /// <summary>
    /// One field-to-expression pair. The same type serves both the view and the vector layers, and
    /// each keeps its own list.
    /// </summary>
    [JsonObject]
    class MapBindingFieldPairExp
    {
        [JsonProperty]
        public string FieldName { get; set; }

        [JsonProperty]
        public string BindingExpression { get; set; }
    }

    /// <summary>
    /// Grid lines carry their own border, background and style, but they do not inherit
    /// MapSubItemExp, so they have no location, size, margins or ZIndex.
    /// </summary>
    [JsonObject]
    class MapGridLinesExp
    {
        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public BorderExpProperties Border { get; set; }

        [JsonProperty]
        public BackGroundExp BackGroundExp { get; set; }

        [JsonProperty]
        public StyleExp Style { get; set; }

        [JsonProperty]
        public string Interval { get; set; }

        [JsonProperty]
        public string ShowLabels { get; set; }

        [JsonProperty]
        public string LabelPosition { get; set; }
    }

    /// <summary>
    /// The legend title is a nested MapLegendTitleExp object, unlike MapTitleExp, which holds its
    /// text as a plain string.
    /// </summary>
    [JsonObject]
    class MapLegendExp : MapDockableSubItemExp
    {
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// The suppression attribute below stays in the compiled code only because CODE_ANALYSIS is
        /// defined at the top of this file; SuppressMessageAttribute is conditional on that symbol.
        /// </summary>
        [JsonProperty]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
        public string Layout { get; set; }

        [JsonProperty]
        public string LegendMode { get; set; }

        [JsonProperty]
        public MapLegendTitleExp MapLegendTitle { get; set; }

        [JsonProperty]
        public string AutoFitTextDisabled { get; set; }

        [JsonProperty]
        public string MinFontSize { get; set; }

        [JsonProperty]
        public string InterlacedRows { get; set; }

        [JsonProperty]
        public string InterlacedRowsColor { get; set; }

        [JsonProperty]
        public string EquallySpacedItems { get; set; }

        [JsonProperty]
        public string TextWrapThreshold { get; set; }
    }
    /// <summary>
    /// Newtonsoft.Json writes inherited properties flat, so a legend's JSON holds the fields of
    /// this class and of MapSubItemExp at the same level as its own.
    /// </summary>
    [JsonObject]
    class MapDockableSubItemExp : MapSubItemExp
    {

        [JsonProperty]
        public string Position { get; set; }

        [JsonProperty]
        public string DockOutsideViewport { get; set; }

        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }
    }

    /// <summary>
    /// This is the root of the sub-item hierarchy, so a property added here appears on the
    /// viewport, legend, title and distance scale alike.
    /// </summary>
    [JsonObject]
    class MapSubItemExp
    {
        [JsonProperty]
        public BorderExpProperties Border { get; set; }

        [JsonProperty]
        public BackGroundExp BackGroundExp { get; set; }

        [JsonProperty]
        public StyleExp Style { get; set; }

        [JsonProperty]
        public MapLocationExp MapLocation { get; set; }

        [JsonProperty]
        public MapSizeExp MapSize { get; set; }

        [JsonProperty]
        public string LeftMargin { get; set; }

        [JsonProperty]
        public string RightMargin { get; set; }

        [JsonProperty]
        public string TopMargin { get; set; }

        [JsonProperty]
        public string BottomMargin { get; set; }

        [JsonProperty]
        public string ZIndex { get; set; }

    }

    /// <summary>
    /// Unlike MapColorScaleTitleExp, the legend title has style and background but no border.
    /// </summary>
    [JsonObject]
    class MapLegendTitleExp
    {

        [JsonProperty]
        public string Caption { get; set; }

        [JsonProperty]
        public string TitleSeparator { get; set; }

        [JsonProperty]
        public string TitleSeparatorColor { get; set; }

        [JsonProperty]
        public StyleExp Style { get; set; }

        [JsonProperty]
        public BackGroundExp BackGroundExp { get; set; }

    }

    /// <summary>
    /// Name is declared both here and on MapLegendExp because the shared base classes have none.
    /// </summary>
    [JsonObject]
    class MapTitleExp : MapDockableSubItemExp
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Text { get; set; }

        [JsonProperty]
        public string Angle { get; set; }

        [JsonProperty]
        public string TextShadowOffset { get; set; }
    }

    [JsonObject]
    class MapDistanceScaleExp : MapDockableSubItemExp
    {

        [JsonProperty]
        public string ScaleColor { get; set; }

        [JsonProperty]
        public string ScaleBorderColor { get; set; }
    }

    [JsonObject]
    class MapColorScaleTitleExp
    {

        [JsonProperty]
        public string Caption { get; set; }

        [JsonProperty]
        public BorderExpProperties Border { get; set; }

        [JsonProperty]
        public BackGroundExp BackGroundExp { get; set; }

        [JsonProperty]
        public StyleExp Style { get; set; }
    }

    [JsonObject]
    class MapBorderSkinExp
    {
        [JsonProperty]
        public string MapBorderSkinType { get; set; }

        [JsonProperty]
        public BorderExpProperties Border { get; set; }

        [JsonProperty]
        public BackGroundExp BackGroundExp { get; set; }

        [JsonProperty]
        public StyleExp Style { get; set; }
    }

    /// <summary>
    /// Vector layers hold these settings in their nested MapLayerExp property rather than
    /// inheriting them. In JSON, these fields therefore sit one object deeper than the layer's own
    /// Name.
    /// </summary>
    [JsonObject]
    class MapLayerExp
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string VisibilityMode { get; set; }

        /// <summary>
        /// MinimumZoom and MaximumZoom are strings with no ordering check between them.
        /// </summary>
        [JsonProperty]
        public string MinimumZoom { get; set; }

        [JsonProperty]
        public string MaximumZoom { get; set; }

        [JsonProperty]
        public string Transparency { get; set; }
    }

    /// <summary>
    /// One template and rule pair applies to the shapes and a second pair to their centre points.
    /// Each entry in MapPolygons can also carry its own templates.
    /// </summary>
    [JsonObject]
    class MapPolygonLayerExp : MapVectorLayerExp
    {
        [JsonProperty]
        public MapPolygonTemplateExp MapPolygonTemplate { get; set; }

        [JsonProperty]
        public MapPolygonRulesExp MapPolygonRules { get; set; }

        [JsonProperty]
        public MapPointTemplateExp MapCenterPointTemplate { get; set; }

        [JsonProperty]
        public MapPointRulesExp MapCenterPointRules { get; set; }

        [JsonProperty]
        public List<MapPolygonExp> MapPolygons { get; set; }
    }
    [JsonObject]
    class MapPointLayerExp : MapVectorLayerExp
    {

        [JsonProperty]
        public MapPointTemplateExp MapPointTemplate { get; set; }

        [JsonProperty]
        public MapPointRulesExp MapPointRules { get; set; }

        [JsonProperty]
        public List<MapPointExp> MapPoints { get; set; }
    }

    [JsonObject]
    class MapLineLayerExp : MapVectorLayerExp
    {

        [JsonProperty]
        public MapLineTemplateExp MapLineTemplate { get; set; }

        [JsonProperty]
        public MapLineRulesExp MapLineRules { get; set; }

        [JsonProperty]
        public List<MapLineExp> MapLines { get; set; }
    }

    /// <summary>
    /// Each template sits beside a string flag of matching name. The flag and the template are
    /// independent properties, and nothing here links them.
    /// </summary>
    [JsonObject]
    class MapPolygonExp : MapSpatialElementExp
    {
        [JsonProperty]
        public string UseCustomPolygonTemplate { get; set; }

        [JsonProperty]
        public MapPolygonTemplateExp MapPolygonTemplate { get; set; }

        [JsonProperty]
        public string UseCustomCenterPointTemplate { get; set; }

        [JsonProperty]
        public MapPointTemplateExp MapCenterPointTemplate { get; set; }

    }

    /// <summary>
    /// The geometry is held as a MapSpatialElement rather than an Exp class, so its JSON shape
    /// follows that type.
    /// </summary>
    [JsonObject]
    class MapSpatialElementExp
    {
        [JsonProperty]
        public MapSpatialElement SpatialElement { get; set; }
    }

    [JsonObject]
    class MapVectorLayerExp
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public List<Data.ExpFilter> ExpFilters { get; set; }

        [JsonProperty]
        public Internal.MapGroupInfo GroupInfo { get; set; }

        /// <summary>
        /// DataSetName is internal, but JsonProperty still makes Newtonsoft.Json read and write it;
        /// without the attribute it would drop out of the JSON.
        /// </summary>
        [JsonProperty]
        internal string DataSetName { get; set; }

        [JsonProperty]
        public string MapDataRegionName { get; set; }

        [JsonProperty]
        public List<MapBindingFieldPairExp> MapBindingFieldPairs { get; set; }

        [JsonProperty]
        public MapFieldDefinitions MapFieldDefinitions { get; set; }

        [JsonProperty]
        public MapSpatialDataExp MapSpatialData { get; set; }

        [JsonProperty]
        public string DataElementName { get; set; }

        [JsonProperty]
        public string DataElementOutput { get; set; }

        [JsonProperty]
        public MapLayerExp MapLayerExp { get; set; }
    }

    /// <summary>
    /// Three sources of geometry (shapefile, dataset and data region) are held as sibling
    /// properties. No rule requires exactly one, so any combination, including none, deserializes.
    /// </summary>
    [JsonObject]
    class MapSpatialDataExp
    {
        [JsonProperty]
        public MapShapefileExp MapShapefile { get; set; }

        [JsonProperty]
        public MapSpatialDataSetExp MapSpatialDataSetExp { get; set; }

        [JsonProperty]
        public MapSpatialDataRegionExp MapSpatialDataRegionExp { get; set; }

    }

    /// <summary>
    /// A null field-name list and an empty one stay distinct after deserialization.
    /// </summary>
    [JsonObject]
    class MapShapefileExp
    {
        [JsonProperty]
        public string Source { get; set; }

        [JsonProperty]
        public List<string> MapFieldNames { get; set; }
    }
    [JsonObject]
    class MapSpatialDataRegionExp
    {
        /// <summary>
        /// VectorData is a single string, and any structure inside it is not modelled here.
        /// </summary>
        [JsonProperty]
        public string VectorData { get; set; }
    }
    [JsonObject]
    class MapSpatialDataSetExp
    {
        [JsonProperty]
        public string DataSetName { get; set; }

        [JsonProperty]
        public string SpatialField { get; set; }

        [JsonProperty]
        public List<string> MapFieldNames { get; set; }

    }

    [JsonObject]
    class MapPolygonTemplateExp : MapSpatialElementTemplateExp
    {
        [JsonProperty]
        public string ScaleFactor { get; set; }

        [JsonProperty]
        public string CenterPointOffsetX { get; set; }

        [JsonProperty]
        public string CenterPointOffsetY { get; set; }

        [JsonProperty]
        public string ShowLabel { get; set; }

        [JsonProperty]
        public string LabelPlacement { get; set; }

    }

    /// <summary>
    /// This base names its background Background, while the sub-items use BackGroundExp, so the
    /// JSON keys differ between the two families.
    /// </summary>
    [JsonObject]
    class MapSpatialElementTemplateExp
    {
        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public string OffsetX { get; set; }

        [JsonProperty]
        public string OffsetY { get; set; }

        [JsonProperty]
        public BorderExpProperties Border { get; set; }

        [JsonProperty]
        public BackGroundExp Background { get; set; }

        /// <summary>
        /// Style is exposed as StyleExp here but as Style on the sub-items, which again changes the
        /// JSON key.
        /// </summary>
        [JsonProperty]
        public StyleExp StyleExp { get; set; }

        [JsonProperty]
        public string Label { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }

        [JsonProperty]
        public string DataElementName { get; set; }

        [JsonProperty]
        public string DataElementOutput { get; set; }

        [JsonProperty]
        public string DataElementLabel { get; set; }

        [JsonProperty]
        public string ShadowOffset { get; set; }

        [JsonProperty]
        public MapMarkerExp Marker { get; set; }

    }

    [JsonObject]
    class MapPolygonRulesExp
    {
        [JsonProperty]
        public MapColorRuleExp MapColorRule { get; set; }
    }

    /// <summary>
    /// Besides the bucketing fields it inherits, this class holds three ways to pick colours: a
    /// custom list, a palette and a start/middle/end range. All three sit side by side, with no
    /// rule on which applies.
    /// </summary>
    [JsonObject]
    class MapColorRuleExp : MapAppearanceRuleExp
    {

        [JsonProperty]
        public List<string> MapCustomColors { get; set; }

        [JsonProperty]
        public MapColorPaletteRuleExp ColorPalette { get; set; }

        [JsonProperty]
        public MapColorRangeRuleExp MapColorRangeRule { get; set; }

        /// <summary>
        /// ShowInColorScale is a bool rather than a string, so it cannot carry expression text.
        /// When the JSON omits it, the value stays false.
        /// </summary>
        [JsonProperty]
        public bool ShowInColorScale { get; set; }
    }
    [JsonObject]
    class MapColorPaletteRuleExp
    {
        [JsonProperty]
        public string Palette { get; set; }
    }

    [JsonObject]
    class MapColorRangeRuleExp
    {
        [JsonProperty]
        public string StartColor { get; set; }

        [JsonProperty]
        public string MiddleColor { get; set; }

        [JsonProperty]
        public string EndColor { get; set; }
    }

    [JsonObject]
    class MapAppearanceRuleExp
    {
        [JsonProperty]
        public string DataValue { get; set; }

        [JsonProperty]
        public string DistributionType { get; set; }

        /// <summary>
        /// BucketCount arrives as text such as "5", and nothing here checks it against the length
        /// of MapBuckets.
        /// </summary>
        [JsonProperty]
        public string BucketCount { get; set; }

        [JsonProperty]
        public string StartValue { get; set; }

        [JsonProperty]
        public string EndValue { get; set; }

        [JsonProperty]
        public List<MapBucketExp> MapBuckets { get; set; }

        [JsonProperty]
        public string LegendName { get; set; }

        [JsonProperty]
        public string LegendText { get; set; }

        [JsonProperty]
        public string DataElementName { get; set; }

        [JsonProperty]
        public string DataElementOutput { get; set; }

    }

    /// <summary>
    /// A bucket is a start and end string, and nothing orders buckets or checks for overlap.
    /// </summary>
    [JsonObject]
    class MapBucketExp
    {
        [JsonProperty]
        public string StartValue { get; set; }

        [JsonProperty]
        public string EndValue { get; set; }

    }

    /// <summary>
    /// Adds a MapMarker object to the fields of MapPointTemplateExp.
    /// </summary>
    [JsonObject]
    class MapMarkerTemplateExp : MapPointTemplateExp
    {
        [JsonProperty]
        public MapMarkerExp MapMarker { get; set; }

    }

}
