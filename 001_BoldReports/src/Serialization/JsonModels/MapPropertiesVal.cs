/*
 * Defines the child models of a report map as settable properties for JSON output: legends and
 * titles docked around the viewport, the viewport with its grid lines and limits, polygon, point
 * and tile layers, color, size and marker rules with their buckets, and the styles, fonts,
 * backgrounds and border skins they share. Base classes carry common settings: MapSubItemVal gives
 * placement, size, margins and style, MapDockableSubItemVal adds docking, visibility, action and
 * tooltip, MapAppearanceRuleVal gives rules their data path, bucketing and legend link, and
 * MapSpatialElementTemplateVal gives templates offsets, label and styling. Models that implement
 * IReportDispose drop their strings and call Dispose on the child models they own, continuing the
 * chain the parent map starts. MapPolygonLayerValData copies a data row into this shape, and
 * ColorMapping trims its color text as it is set.
 */
using System.Collections.Generic;
using BoldReports.RDL.DOM;
using System;
using BoldReports.ItemModels;


namespace BoldReports.Serialization.JsonModels
{
    /// <summary>
    /// Represents a legend that is displayed in the map area
    /// </summary>
    public class MapLegendVal : MapDockableSubItemVal, IReportDispose
    {

        /// <summary>
        /// Name of the legend
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Layout of the legend: vertical, horizontal, or automatic.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
        public string Layout { get; set; }

        /// <summary>
        /// Legend title settings
        /// </summary>
        public MapLegendTitleVal MapLegendTitle { get; set; }
        /// <summary>
        /// Indicates whether the legend text can be automatically resized when it does not fit the specified legend size
        /// </summary>
        public bool AutoFitTextDisabled { get; set; }
        /// <summary>
        /// Gets or sets the minimum font size
        /// </summary>
        public Size MinFontSize { get; set; }
        /// <summary>
        /// Indicates whether the background color of even items should be differentiated from the background color of odd items
        /// </summary>
        public bool InterlacedRows { get; set; }
        /// <summary>
        /// Gets or sets the background color of interlaced rows
        /// </summary>
        public string InterlacedRowsColor { get; set; }
        /// <summary>
        /// Indicates whether to show the legend items in columns of equal width
        /// </summary>
        public bool EquallySpacedItems { get; set; }
        /// <summary>
        /// Text that does not occupy more space than this threshold
        /// </summary>
        public int TextWrapThreshold { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapLegendVal
        /// </summary>
        public void Dispose()
        {
            // Drops the legend's own strings, then hands the title to its Dispose so the title's
            // style and background are released too.
            Name = null;
            Layout = null;
            InterlacedRowsColor = null;
            if (MapLegendTitle != null)
            {
                MapLegendTitle.Dispose();
                MapLegendTitle = null;
            }
        }
    }

    /// <summary>
    /// Represents the title of a legend that is displayed in the map area
    /// </summary>
    public class MapLegendTitleVal : IReportDispose
    {
        /// <summary>
        /// Background color for the legend
        /// </summary>
        public BackgroundVal BackGroundExpVal { get; set; }

        /// <summary>
        /// Style of the legend title
        /// </summary>
        public StyleVal Style { get; set; }

        /// <summary>
        /// User-defined caption
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Text appended between each of the legend titles
        /// </summary>
        public string TitleSeparator { get; set; }

        /// <summary>
        /// Sets the title separator color as a web-safe color or color hex number
        /// </summary>
        public string TitleSeparatorColor { get; set; }


        /// <summary>
        /// Performs memory dispose operation for MapLegendTitleVal
        /// </summary>
        public void Dispose()
        {
            // The style is released first, which also releases its font model, and then the
            // background model.
            if (Style != null)
            {
                Style.Dispose();
                Style = null;
            }
            if (BackGroundExpVal != null)
            {
                BackGroundExpVal.Dispose();
                BackGroundExpVal = null;
            }
        }
    }
    /// <summary>
    /// Represents a label that appear near the map area
    /// </summary>
    public class MapTitleVal : MapDockableSubItemVal, IReportDispose
    {
        /// <summary>
        /// Name of the title
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Title text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Angle of rotation
        /// </summary>
        public float Angle { get; set; }

        /// <summary>
        /// The horizontal and vertical offset for the title text shadow
        /// </summary>
        public Size TextShadowOffset { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapTitleVal
        /// </summary>
        public void Dispose()
        {
            // Only the two strings are dropped; Angle is a float and holds nothing to release.
            Name = null;
            Text = null;
        }
    }

    /// <summary>
    /// Represents a map layout
    /// </summary>
    public class MapDockableSubItemVal : MapSubItemVal
    {
        /// <summary>
        /// Position of the legend in relation to the viewport
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// Defines how the element is laid out - Layout within the top, bottom, left, right or center region of the viewport
        /// </summary>
        public string LegendMode { get; set; }

        /// <summary>
        /// Value indicating whether to dock the legend outside viewport
        /// </summary>
        public bool DockOutsideViewport { get; set; }

        /// <summary>
        /// Indicates whether legend is visible or hidden.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Provides navigation from the legend to another report, bookmark or URL
        /// </summary>
        public ReportActionInfoExpVal ActionInfo { get; set; }

        /// <summary>
        /// Text that will be displayed when the mouse pointer hovers over the legend
        /// </summary>
        public string ToolTip { get; set; }
    }
    /// <summary>
    /// Represents dynamic data for polygon legend
    /// </summary>
    public class MapPolygonLayerValData: ReportingMapData
    {        
        /// <summary>
        /// Keeps the ReportingMapData this object was built from, next to the copied fields; being
        /// internal, it is reachable only from code in the same assembly.
        /// </summary>
        internal ReportingMapData ProcesedData { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPolygonLayerValData" /> class
        /// </summary>
        /// <param name="data">Map data</param>
        public MapPolygonLayerValData(ReportingMapData data)
        {
            // The source is stored first and its inherited fields are then copied one by one. A
            // null argument makes the read of data.Value on the next line throw
            // NullReferenceException, so construction fails.
            ProcesedData = data;
            Value = data.Value;
            DataValue = data.DataValue;
            ColorValue = data.ColorValue;
            BubbleValue = data.BubbleValue;
            BubbleColorValue = data.BubbleColorValue;
            BubbleDisplayLabel = data.BubbleDisplayLabel;
            BubbleMarkerValue = data.BubbleMarkerValue;
            ShapeActionInfo = data.ShapeActionInfo;
            DisplayLabel = data.DisplayLabel;
            // Copying ends with the tooltip path; the four Range values are not set by this
            // constructor, so they stay null until assigned afterwards.
            ToolTipPath = data.ToolTipPath;
        }
        /// <summary>
        /// Gets or sets data value of range color rule value
        /// </summary>
        public object RangeColorValue { get; set; }

        /// <summary>
        /// Gets or sets data value of range bubble color value
        /// </summary>
        public object RangeBubbleColorValue { get; set; }

        /// <summary>
        /// Gets or sets data value of range size value
        /// </summary>
        public object RangeSizeValue { get; set; }
        /// <summary>
        /// Gets or sets data value of range marker value
        /// </summary>
        public object RangeMarkerValue { get; set; }
    }

    /// <summary>
    /// Represents dynamic map marker value
    /// </summary>
    public class MapMarkerValData
    {
        /// <summary>
        /// The color of the spatial element. If the marker style is Image, the color is not used
        /// </summary>
        public object Color { get; set; }

        /// <summary>
        /// String containing the path to a value that returns the tooltip to be displayed on the points in the map
        /// </summary>
        public object ToolTipPath { get; set; }

        /// <summary>
        /// Rendering style of size and color of the spatial element. Possible values are Bubble, Cross, Pushpin, and Image. null is valid
        /// </summary>
        public string MapMarkerStyle { get; set; }

        /// <summary>
        /// Path to an image. The image will be rendered only if the marker style is image
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// Size of the spatial element marker. Vector elements have absolute size while others have a percentage size relative to the viewport size
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        /// Value of the marker
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// String containing the path to the latitude value associated with the map point to display
        /// </summary>
        public object LatitudeValuePath { get; set; }

        /// <summary>
        /// String containing the path to the longitude value associated with the map point to display
        /// </summary>
        public object LongitudeValuePath { get; set; }

    }

    /// <summary>
    /// Represents properties of the vector layer
    /// </summary>
    public class MapPolygonLayerVal : MapVectorLayerVal, IReportDispose
    {
        /// <summary>
        /// Holds the copied data rows for this layer as MapPolygonLayerValData entries; being
        /// internal, it is reachable only from code in the same assembly.
        /// </summary>
        internal List<MapPolygonLayerValData> MapModelData { get; set; }

        ///<summary>
        ///Color rule to render the elements within the layer
        ///</summary>
        public MapPolygonRulesVal MapPolygonRules { get; set; }

        /// <summary>
        /// Dictionary which holds the associated shape file and csv file binding field names
        /// </summary>
        public Dictionary<string, object> MapFields { get; set; }

        /// <summary>
        /// Holds shapefile data properties
        /// </summary>
        public List<ColorMapping> ShapeColorMappings { get; set; }

        /// <summary>
        /// Holds Bubble data properties
        /// </summary>
        public List<ColorMapping> BubbleColorMappings { get; set; }

        /// <summary>
        /// Holds Shape data properties
        /// </summary>
        public ShapeData ShapeSettings { get; set; }

        /// <summary>
        /// Holds Bubble data properties
        /// </summary>
        public ShapeData BubbleSettings { get; set; }

        /// <summary>
        /// Color rule to render the center point of the spatial element
        /// </summary>
        public MapPointRulesVal MapCenterPointRules { get; set; }

        /// <summary>
        /// Default marker display properties for points on the map 
        /// </summary>
        public MapPointTemplate MapCenterPointTemplate { get; set; }
        /// <summary>
        /// Sets the dynamic marker data
        /// </summary>
        public List<MapMarkerValData> MapMarkerData { get; set; }

        /// <summary>
        /// The base template for the spatial elements rendered as polygons
        /// </summary>
        public MapPolygonTemplateVal MapPolygonTemplate { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapPolygonLayerVal
        /// </summary>
        public void Dispose()
        {
            // Rules are released first; MapPolygonRulesVal passes disposal to its color rule,
            // which in turn releases its palette, custom colors and color range.
            if (MapPolygonRules != null)
            {
                MapPolygonRules.Dispose();
                MapPolygonRules = null;
            }
            // The dictionary values are not disposed; Clear removes every entry and the reference
            // is then dropped.
            if (MapFields != null)
            {
                MapFields.Clear();
                MapFields = null;
            }
            // Each shape color mapping is disposed and its slot nulled whether or not it held an
            // object, then the list is cleared and dropped.
            if (ShapeColorMappings != null)
            {
                for (int i = 0; i < ShapeColorMappings.Count; i++)
                {
                    if (ShapeColorMappings[i] != null)
                    {
                        ShapeColorMappings[i].Dispose();
                    }
                    ShapeColorMappings[i] = null;
                }
                ShapeColorMappings.Clear();
                ShapeColorMappings = null;
            }
            // Bubble color mappings are a separate list from the shape ones and get the same
            // release pass.
            if (BubbleColorMappings != null)
            {
                for (int i = 0; i < BubbleColorMappings.Count; i++)
                {
                    if (BubbleColorMappings[i] != null)
                    {
                        BubbleColorMappings[i].Dispose();
                    }
                    BubbleColorMappings[i] = null;
                }
                BubbleColorMappings.Clear();
                BubbleColorMappings = null;
            }
            // Shape and bubble settings are separate ShapeData objects, so each drops its own path
            // strings and fill.
            if (ShapeSettings != null)
            {
                ShapeSettings.Dispose();
                ShapeSettings = null;
            }
            if (BubbleSettings != null)
            {
                BubbleSettings.Dispose();
                BubbleSettings = null;
            }
            // Center point rules release their color and marker rules; their size rule is only
            // dropped.
            if (MapCenterPointRules != null)
            {
                MapCenterPointRules.Dispose();
                MapCenterPointRules = null;
            }
            // The polygon template drops only its label placement string.
            if (MapPolygonTemplate != null)
            {
                MapPolygonTemplate.Dispose();
                MapPolygonTemplate = null;
            }
        }
    }

    /// <summary>
    /// Groups the size, color and marker rules that style point elements; it serves as a point
    /// layer's rules and as a polygon layer's center point rules, so both owners release it the
    /// same way.
    /// </summary>
    public class MapPointRulesVal : IReportDispose
    {
        /// <summary>
        /// Gets or sets MapSize based on rule
        /// </summary>
        public MapSizeRuleVal MapSizeRule { get; set; }

        /// <summary>
        /// Gets or sets Map Color based on the rule
        /// </summary>
        public MapColorRuleVal MapColorRule { get; set; }

        /// <summary>
        /// The rule used to apply a marker-style to the spatial elements 
        /// </summary>
        public MapMarkerRuleVal MapMarkerRule { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapPointRulesVal
        /// </summary>
        public void Dispose()
        {
            // MapSizeRuleVal has no Dispose method, so the size rule is only dropped, while the
            // color and marker rules release their own contents before being dropped.
            if (MapSizeRule != null)
            {
                MapSizeRule = null;
            }
            if (MapColorRule != null)
            {
                MapColorRule.Dispose();
                MapColorRule = null;
            }
            if (MapMarkerRule != null)
            {
                MapMarkerRule.Dispose();
                MapMarkerRule = null;
            }
        }
    }

    /// <summary>
    /// Marker rule: the shared appearance rule fields (data value, distribution, buckets, legend
    /// link) plus the list of marker entries the rule can assign to spatial elements.
    /// </summary>
    public class MapMarkerRuleVal : MapAppearanceRuleVal, IReportDispose
    {
        /// <summary>
        /// Marker entries the rule chooses among; each entry names a style and may carry an image.
        /// </summary>
        public List<MapMarkerVal> MapMarkers { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapMarkerRuleVal
        /// </summary>
        public void Dispose()
        {
            // Each non-null marker is disposed and its slot nulled, then the list is cleared and
            // dropped; null slots are left as they are until Clear removes them.
            if (MapMarkers != null)
            {
                for (int i = 0; i < MapMarkers.Count; i++)
                {
                    if (MapMarkers[i] != null) {
                        MapMarkers[i].Dispose();
                        MapMarkers[i] = null;
                    }               
                }
                MapMarkers.Clear();
                MapMarkers = null;
            }
        }

    }
    /// <summary>
    /// Represents a map marker style and image
    /// </summary>
    public class MapMarkerVal : IReportDispose
    {
        /// <summary>
        /// Name of the marker style for this entry, kept as text.
        /// </summary>
        public string MapMarkerStyle { get; set; }

        /// <summary>
        /// Image settings used with this marker entry.
        /// </summary>
        public MapMarkerImageVal MapMarkerImageVal { get; set; }

        /// <summary>
        /// Clears both references, so this marker no longer keeps the style text or the image model
        /// reachable.
        /// </summary>
        public void Dispose()
        {
            MapMarkerStyle = null;
            MapMarkerImageVal = null;
        }
    }

    /// <summary>
    /// Describes a marker image by its source kind, its value, its MIME type, a color treated as
    /// transparent and how it is resized.
    /// </summary>
    public class MapMarkerImageVal : IReportDispose
    {
        /// <summary>
        /// Source kind of the image, kept next to Value.
        /// </summary>
        public Source Source { get; set; }

        /// <summary>
        /// Image value, kept as a string.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// MIME type of the image, as text.
        /// </summary>
        public string MIMEType { get; set; }

        /// <summary>
        /// Color to treat as transparent in the image, as text.
        /// </summary>
        public string TransparentColor { get; set; }

        public ResizeMode ResizeMode { get; set; }

        /// <summary>
        /// Drops the three strings; Source and ResizeMode are left as set.
        /// </summary>
        public void Dispose()
        {
            Value = null;
            MIMEType = null;
            TransparentColor = null;
        }
    }

    /// <summary>
    /// Size rule whose element diameters run from StartSize for the smallest to EndSize for the
    /// largest. It takes its data path, distribution and bucket settings from MapAppearanceRuleVal,
    /// and it has no Dispose, so owners only drop it.
    /// </summary>
    public class MapSizeRuleVal : MapAppearanceRuleVal
    {
        /// <summary>
        /// The smallest diameter of all of the spatial elements.
        /// </summary>
        public double StartSize { get; set; }


        /// <summary>
        /// The largest diameter of all of the spatial elements
        /// </summary>
        public double EndSize { get; set; }

    }
    /// <summary>
    /// Base for the color, size and marker rules. It names the data value to measure, how values
    /// are split into buckets (distribution type, bucket count, start and end value, or an explicit
    /// bucket list) and which legend shows the rule. BucketCount, StartValue and EndValue are
    /// strings, so they are carried as text, not as parsed numbers.
    /// </summary>
    public class MapAppearanceRuleVal
    {

        /// <summary>
        /// String containing the path to a value to use for determining the spatial element size
        /// </summary>
        public string DataValue { get; set; }

        /// <summary>
        /// A enum that contains distribution types such as Diverging, Sequential and Custom
        /// </summary>
        public DistributionType DistributionType { get; set; }
        /// <summary>
        /// Holds bucket count for rule type
        /// </summary>
        public string BucketCount { get; set; }

        /// <summary>
        /// The minimum value to find in the spatial data
        /// </summary>
        public string StartValue { get; set; }

        /// <summary>
        /// The maximum value to find in the spatial data
        /// </summary>
        public string EndValue { get; set; }

        /// <summary>
        /// A Collection for map bucket models
        /// </summary>
        public List<MapBucketVal> MapBuckets { get; set; }

        /// <summary>
        /// Legend name for the corresponding legend
        /// </summary>
        public string LegendName { get; set; }
        /// <summary>
        /// Legend text for the corresponding legend
        /// </summary>
        public string LegendText { get; set; }
    }

    /// <summary>
    /// One explicit bucket range for a rule; start and end are typed as object, so a bucket carries
    /// the value as given without conversion. It has no Dispose, and rules drop it together with
    /// their bucket list.
    /// </summary>
    public class MapBucketVal
    {
        /// <summary>
        /// The Start Value for the bucket
        /// </summary>
        public object StartValue { get; set; }

        /// <summary>
        /// The End Value for the bucket
        /// </summary>
        public object EndValue { get; set; }


    }

    /// <summary>
    /// Holds the shape and bubble data paths
    /// </summary>
    public class ShapeData : IReportDispose
    {
        /// <summary>
        /// Gets or sets the shape data path
        /// </summary>
        public string ShapeValuePath { get; set; }

        /// <summary>
        /// Gets or sets the shape color data path
        /// </summary>
        public string ShapeColorValuePath { get; set; }

        /// <summary>
        /// Gets or sets the shape label data path
        /// </summary>
        public string LabelPath { get; set; }

        /// <summary>
        /// Gets or sets the Minimum size of shape data path
        /// </summary>
        public double MinSize { get; set; }

        /// <summary>
        /// Gets or sets the Maximum size of shape data path
        /// </summary>
        public double MaxSize { get; set; }

        /// <summary>
        /// Gets or sets the value data path 
        /// </summary>
        public string ValuePath { get; set; }

        /// <summary>
        /// Gets or sets the Color value data path
        /// </summary>
        public string ColorValuePath { get; set; }

        /// <summary>
        /// Gets or sets the path of tool tip
        /// </summary>
        public string ToolTipPath { get; set; }

        /// <summary>
        /// Gets or sets the fill of shape
        /// </summary>
        public object Fill { get; set; }

        /// <summary>
        /// Performs memory dispose operation for ShapeData
        /// </summary>
        public void Dispose()
        {
            // Drops every path string and the fill; MinSize and MaxSize are doubles and keep their
            // values.
            ColorValuePath = null;
            LabelPath = null;
            ShapeColorValuePath = null;
            ShapeValuePath = null;
            ValuePath = null;
            Fill = null;
            ToolTipPath = null;
        }
    }

    /// <summary>
    /// Polygon template: adds a scale factor, center point offsets and label display settings to
    /// the shared spatial element template.
    /// </summary>
    public class MapPolygonTemplateVal : MapSpatialElementTemplateVal, IReportDispose
    {
        /// <summary>
        /// A value by which to scale spatial elements 
        /// </summary>
        public float ScaleFactor { get; set; }

        /// <summary>
        /// The base X offset
        /// </summary>
        public float CenterPointOffsetX { get; set; }

        /// <summary>
        /// The base Y offset
        /// </summary>
        public float CenterPointOffsetY { get; set; }

        /// <summary>
        /// Determines if the Label should be displayed
        /// </summary>
        public bool ShowLabel { get; set; }

        /// <summary>
        /// Determines where to place the Label
        /// </summary>
        public string LabelPlacement { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapPolygonTemplateVal
        /// </summary>
        public void Dispose()
        {
            // The other members declared here are numbers and flags, so the label placement string
            // is the only value this class drops.
            LabelPlacement = null;
        }
    }

    /// <summary>
    /// Shared base for polygon and point templates: visibility, pixel offsets, label, border,
    /// style, background, tooltip, action, shadow offset and marker settings for each spatial
    /// element. It has no Dispose of its own; the derived polygon template adds one, while the
    /// point template has none.
    /// </summary>
    public class MapSpatialElementTemplateVal
    {

        /// <summary>
        /// Whether the element is hidden or not
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Specifies the amount in pixels to move the spatial element horizontally
        /// </summary>
        public float OffsetX { get; set; }

        /// <summary>
        /// Specifies the amount in pixels to move the spatial element vertically
        /// </summary>
        public float OffsetY { get; set; }

        /// <summary>
        /// Specifies the Label 
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Border style
        /// </summary>
        public BorderProperties Border { get; set; }

        /// <summary>
        /// Background style
        /// </summary>
        public StyleVal Style { get; set; }

        /// <summary>
        /// Gets the colors used to paint the background 
        /// </summary>
        public BackgroundVal BackGround { get; set; }

        /// <summary>
        /// Gets the ToolTip to be displayed
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets the actionInfo to be displayed
        /// </summary>
        public ReportActionInfoExpVal ActionInfo { get; set; }


        /// <summary>
        /// Detemine the ShadowOffset
        /// </summary>
        public string ShadowOffset { get; set; }

        /// <summary>
        /// Gets the MapMarker details
        /// </summary>
        public RDL.ItemModel.MapMarkerExpVal MapMarker { get; set; }
    }

    /// <summary>
    /// Represents the Map vector layer binding rule
    /// </summary>
    public class MapVectorLayerVal
    {
        /// <summary>
        /// Binding between fields in the spatial element list and the MapViewData model
        /// </summary>
        public MapBindingFieldPair MapBindingFieldPairs { get; set; }

        /// <summary>
        /// Spatial data the layer draws from, typed as MapSpatialData.
        /// </summary>
        public MapSpatialData MapSpatialData { get; set; }

        /// <summary>
        /// Layer-level settings, typed as MapLayer, the same base that MapTileLayer derives from.
        /// </summary>
        public MapLayer MapLayerVal { get; set; }
    }

    /// <summary>
    /// Holds the single color rule applied to polygons; its Dispose passes straight on to that
    /// rule.
    /// </summary>
    public class MapPolygonRulesVal : IReportDispose
    {
        /// <summary>
        /// Rule to make spatial element has appearance
        /// </summary>
        public MapColorRuleVal MapColorRule { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapPolygonRulesVal
        /// </summary>
        public void Dispose()
        {
            if (MapColorRule != null)
            {
                MapColorRule.Dispose();
                MapColorRule = null;
            }
        }
    }
    /// <summary>
    /// Color rule: the shared appearance rule fields plus three ways to pick colors (a named
    /// palette, a custom color list, or a start, middle and end range) and a flag for showing the
    /// rule in the color scale.
    /// </summary>
    public class MapColorRuleVal : MapAppearanceRuleVal, IReportDispose
    {
        /// <summary>
        /// Predefined color palette for color ramping
        /// </summary>
        public MapColorPaletteRuleVal ColorPalette { get; set; }
        /// <summary>
        /// List Property to hold custom built color palette
        /// </summary>
        public List<string> MapCustomColors { get; set; }

        /// <summary>
        /// Color range between StartColor to MiddleColor to EndColor
        /// </summary>
        public MapColorRangeRuleVal MapColorRangeRule { get; set; }

        /// <summary>
        /// Whether the legend is included in the color scale
        /// </summary>
        public bool ShowInColorScale { get; set; }

        /// <summary>
        /// performs memory dispose operation for MapColorRuleVal
        /// </summary>
        public void Dispose()
        {
            // Each of the three color sources is released when present; nothing here requires only
            // one to be set, and any that are set are all handled.
            if (ColorPalette != null)
            {
                ColorPalette.Dispose();
                ColorPalette = null;
            }
            // Strings need no disposal, so entries are only nulled before Clear; the end state is
            // the same empty list that Clear alone would leave.
            if(MapCustomColors != null)
            {
                for (int i = 0; i < MapCustomColors.Count; i++)
                {
                    if (MapCustomColors[i] != null)
                    {
                        MapCustomColors[i] = null;
                    }
                }
                MapCustomColors.Clear();
                MapCustomColors = null;
            }
            if (MapColorRangeRule != null)
            {
                MapColorRangeRule.Dispose();
                MapColorRangeRule = null;
            }
        }
    }
    /// <summary>
    /// Represents a predefined color palette for color ramping
    /// </summary>
    public class MapColorPaletteRuleVal : IReportDispose
    {
        /// <summary>
        /// Predefined color palette for color ramping
        /// </summary>
        public string Palette { get; set; }


        /// <summary>
        /// Performs memory dispose operation for MapColorPaletteRuleVal
        /// </summary>
        public void Dispose()
        {
            Palette = null;
        }
    }

    /// <summary>
    /// Color range between StartColor to MiddleColor to EndColor
    /// </summary>
    public class MapColorRangeRuleVal : IReportDispose
    {
        /// <summary>
        /// Color at the start of the range.
        /// </summary>
        public string StartColor { get; set; }
        /// <summary>
        /// Color between the start and end colors.
        /// </summary>
        public string MiddleColor { get; set; }
        /// <summary>
        /// Color at the end of the range.
        /// </summary>
        public string EndColor { get; set; }

        /// <summary>
        /// Drops the three color strings; they are independent, so the order does not matter.
        /// </summary>
        public void Dispose()
        {
            StartColor = null;
            EndColor = null;
            MiddleColor = null;
        }
    }
    /// <summary>
    /// Maps viewport properties
    /// </summary>
    public class MapViewportVal : MapSubItemVal, IReportDispose
    {
        /// <summary>
        /// Center point of a projection zone on the x-axis
        /// </summary>
        public float ProjectionCenterX { get; set; }

        /// <summary>
        /// Center point of a projection zone on the Y-axis
        /// </summary>
        public float ProjectionCenterY { get; set; }

        /// <summary>
        /// Maximum zoom factor
        /// </summary>
        public float MaximumZoom { get; set; }

        /// <summary>
        /// Minimum zoom factor
        /// </summary>
        public float MinimumZoom { get; set; }

        /// <summary>
        /// Center and zoom of the viewport
        /// </summary>
        public MapViewVal MapView { get; set; }

        /// <summary>
        /// Margin around the viewport
        /// </summary>
        public Size ContentMargin { get; set; }

        /// <summary>
        /// Longitude line gradations
        /// </summary>
        public MapGridLines MapMeridians { get; set; }

        /// <summary>
        /// Latitude line gradations
        /// </summary>
        public MapGridLines MapParallels { get; set; }

        /// <summary>
        /// Whether the grid renders above or below the map content
        /// </summary>
        public bool GridUnderContent { get; set; }

        /// <summary>
        /// Resolution to use when simplifying points or polygons
        /// </summary>
        public float SimplificationResolution { get; set; }

        /// <summary>
        /// Minimum and maximum X and Y values of the spatial data on the map
        /// </summary>
        public MapLimits MapLimits { get; set; }

        /// <summary>
        /// Coordinate system to use for plots on the map
        /// </summary>
        public MapCoordinateSystem MapCoordinateSystem { get; set; }

        /// <summary>
        /// Map projection options for displaying the map
        /// </summary>
        public string MapProjection { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapViewportVal
        /// </summary>
        public void Dispose()
        {
            // The view, meridians and parallels each release their own data; disposing MapView
            // also empties its binding field pair list.
            if (MapView != null)
            {
                MapView.Dispose();
                MapView = null;
            }
            if (MapMeridians != null)
            {
                MapMeridians.Dispose();
                MapMeridians = null;
            }
            if (MapParallels != null)
            {
                MapParallels.Dispose();
                MapParallels = null;
            }
            // MapLimits is four floats with no Dispose, so it is only dropped.
            if (MapLimits != null)
            {
                MapLimits = null;
            }
        }
    }
    /// <summary>
    /// provide the Default properties for MapSubItem
    /// </summary>
    public class MapSubItemVal
    {
        /// <summary>
        /// Border style
        /// </summary>
        public BorderProperties Border { get; set; }
         /// <summary>
        /// Gets the colors used to paint the background 
        /// </summary>
        public BackgroundVal BackGround { get; set; }
        /// <summary>
        /// Background style
        /// </summary>
        public StyleVal Style { get; set; }

        /// <summary>
        /// The details about the map location, its relative X-Y position
        /// </summary>
        public MapLocation MapLocation { get; set; }

        /// <summary>
        /// Map Size
        /// </summary>
        public MapSize MapSize { get; set; }

        /// <summary>
        /// Left Margin
        /// </summary>
        public Size LeftMargin { get; set; }

        /// <summary>
        /// Right Margin
        /// </summary>
        public Size RightMargin { get; set; }

        /// <summary>
        /// Top Margin
        /// </summary>
        public Size TopMargin { get; set; }

        /// <summary>
        /// Bottom Margin
        /// </summary>
        public Size BottomMargin { get; set; }

        /// <summary>
        /// ZIndex type
        /// </summary>
        public int ZIndex { get; set; }
    }


    /// <summary>
    /// Data model class for Report Style definition
    /// </summary>
    public class StyleVal : IReportDispose
    {
        /// <summary>
        /// Text Color
        /// </summary>
        public string TextColor { get; set; }
        /// <summary>
        /// Text Align
        /// </summary>
        public string TextAlign { get; set; }
        /// <summary>
        /// Text decoration
        /// </summary>
        public string TextDecoration { get; set; }
        /// <summary>
        /// Reporting Data model for Writting mode
        /// </summary>
        public string WritingMode { get; set; }
        /// <summary>
        /// Reporting Data model for Format
        /// </summary>
        public string Format { get; set; }
        /// <summary>
        /// Report Data model for Language
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Represents the font setting for the style models
        /// </summary>
        public FontVal Font { get; set; }


        /// <summary>
        /// Performs memory dispose operation for StyleVal
        /// </summary>
        public void Dispose()
        {
            // Drops the style strings, then releases the font, whose Dispose drops its family,
            // style and weight.
            Format = null;
            Language = null;
            TextColor = null;
            TextDecoration = null;
            WritingMode = null;
            if (Font != null)
            {
                Font.Dispose();
                Font = null;
            }
        }
    }
    /// <summary>
    /// Represents the font settings for the style models
    /// </summary>
    public class FontVal : IReportDispose
    {
        /// <summary>
        /// Specifies the font size
        /// </summary>
        public double FontSize { get; set; }
        /// <summary>
        /// Specifies the font family
        /// </summary>
        public string FontFamily { get; set; }
        /// <summary>
        /// The font weight property specifies the weight or boldness of the font
        /// </summary>
        public string FontWeight { get; set; }
        /// <summary>
        /// Specifies the font style for the text, e.g. italic
        /// </summary>
        public string FontStyle { get; set; }


        /// <summary>
        /// Performs memory dispose operation for FontVal
        /// </summary>
        public void Dispose()
        {
            // FontSize is a double and keeps its value; only the three strings are dropped.
            FontFamily = null;
            FontStyle = null;
            FontWeight = null;

        }
    }

    /// <summary>
    /// Represents the set of location and zoom levels for certain point across Layers
    /// </summary>
    public class MapViewVal : IReportDispose
    {
        /// <summary>
        /// Zoom level
        /// </summary>
        public float Zoom { get; set; }

        /// <summary>
        /// CenterX of a view
        /// </summary>
        public float CenterX { get; set; }

        /// <summary>
        /// CenterY of a view
        /// </summary>
        public float CenterY { get; set; }

        /// <summary>
        /// The name of the map layer for which zoom and center are defined
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// A collection of fields to bind against the spatial elements in the corresponding shape file
        /// </summary>
        public List<MapBindingFieldPairVal>  MapBindingFieldPairs { get; set; }

        /// <summary>
        /// Contains the method to clear the memory used by this val class
        /// </summary>
        public void Dispose()
        {
            // Drops the layer name, then disposes and nulls each non-null binding pair before
            // clearing the list; null slots are left for Clear to remove.
            LayerName = null;
            if (MapBindingFieldPairs != null)
            {
                for (int i = 0; i < MapBindingFieldPairs.Count; i++)
                {
                    if (MapBindingFieldPairs[i] != null)
                    {
                        MapBindingFieldPairs[i].Dispose();
                        MapBindingFieldPairs[i] = null;
                    }
                }
                MapBindingFieldPairs.Clear();
                MapBindingFieldPairs = null;
            }
        }
    }

    /// <summary>
    /// Data model for Binding the spaial assets and data model
    /// </summary>
    public class MapBindingFieldPairVal : IReportDispose
    {
        /// <summary>
        /// FieldName to be displayed on the map
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapBindingFieldPairVal
        /// </summary>
        public void Dispose()
        {
            // Dropping the field name is the whole release for a pair.
            FieldName = null;
        }
    }


    /// <summary>
    /// Represents the background properties for UI style
    /// </summary>
    public class BackgroundVal : IReportDispose
    {
        /// <summary>
        /// Background color for the report item
        /// </summary>    
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Second background color for the background gradient
        /// </summary>
        public string BackgroundGradientEndColor { get; set; }

        /// <summary>
        /// Hatch type used to fill the background
        /// </summary>
        public BackgroundHatchTypes BackgroundHatchType { get; set; }

        /// <summary>
        /// Type by which to vary the two background colors
        /// </summary>
        public BackgroundGradientTypes BackgroundGradientType { get; set; }


        /// <summary>
        /// perform dispose operation for BackgroundVal
        /// </summary>
        public void Dispose()
        {
            // Drops the background color text.
            BackgroundColor = null;
        }
    }

    /// <summary>
    /// Provides the mapping between the data value,color and variable
    /// </summary>
    public class ColorMapping : IReportDispose
    {
        /// <summary>
        /// Trimmed color text behind the color property; it stays null until a non-null value is
        /// assigned.
        /// </summary>
        private string _clrval;
        /// <summary>
        /// Accepts any object but always returns the stored string produced by the setter.
        /// </summary>
        public object color
        {
            get { return _clrval; }
            set
            {
                // Null is ignored rather than stored, so an earlier color text stays in place
                // after a null assignment.
                if (value != null)
                {
                    // ToString gives the text, and Remove(1, 2) keeps the first character and cuts
                    // the next two: "abcdef" is stored as "adef". Text shorter than three
                    // characters makes Remove throw ArgumentOutOfRangeException.
                    _clrval = value.ToString().Remove(1, 2);
                }
            }
        }
        /// <summary>
        /// Data value this color is mapped to, stored as given without any trimming.
        /// </summary>
        public object value { get; set; }

        /// <summary>
        /// Performs dispose operation
        /// </summary>
        public void Dispose()
        {
            _clrval = null;
            value = null;
        }
    }

    /// <summary>
    /// Holds the color scale title and style
    /// </summary>
    public class MapColorScaleTitle : IReportDispose
    {
        /// <summary>
        /// User-defined caption
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Color scale title border
        /// </summary>
        public BorderProperties Border { get; set; }

        /// <summary>
        /// Color scale title background
        /// </summary>
        public BackgroundVal BackGroundVal { get; set; }

        /// <summary>
        /// Color scale title style
        /// </summary>
        public StyleVal Style { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapColorScaleTitle
        /// </summary>
        public void Dispose()
        {
            // Drops the caption, then releases the style (with its font), the border and the
            // background in turn.
            Caption = null;
            if (Style != null)
            {
                Style.Dispose();
                Style = null;
            }
            if (Border != null)
            {
                Border.Dispose();
                Border = null;
            }
            if (BackGroundVal != null)
            {
                BackGroundVal.Dispose();
                BackGroundVal = null;
            }
        }
    }

    /// <summary>
    /// Holds the map border skin settings
    /// </summary>
    public class MapBorderSkin : IReportDispose
    {
        /// <summary>
        /// Map border skin type
        /// </summary>
        public MapBorderSkinType MapBorderSkinType { get; set; }

        /// <summary>
        /// Map border skin
        /// </summary>
        public BorderProperties Border { get; set; }

        /// <summary>
        /// Map border skin background
        /// </summary>
        public BackgroundVal BackGroundVal { get; set; }

        /// <summary>
        /// Map border skin style
        /// </summary>
        public StyleVal Style { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapBorderSkin
        /// </summary>
        public void Dispose()
        {
            // Uses the same release order as the color scale title: style, border, background.
            if (Style != null)
            {
                Style.Dispose();
                Style = null;
            }
            if (Border != null)
            {
                Border.Dispose();
                Border = null;
            }
            if (BackGroundVal != null)
            {
                BackGroundVal.Dispose();
                BackGroundVal = null;
            }
        }
    }
    /// <summary>
    /// Point layer collections
    /// </summary>
    public class MapPointLayer : MapVectorLayerVal, IReportDispose
    {
        /// <summary>
        /// Default marker display properties for points on the map 
        /// </summary>
        public MapPointTemplate MapPointTemplate { get; set; }

        /// <summary>
        /// The rule used to apply a color and size to the spatial elements
        /// </summary>
        public MapPointRulesVal MapPointRules { get; set; }

        /// <summary>
        /// List Property to hold custom points
        /// </summary>
        public List<MapPoint>  MapPoints { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapPointLayer
        /// </summary>
        public void Dispose()
        {
            // MapPointTemplate has no Dispose, so the default template is only dropped.
            if (MapPointTemplate != null)
            {
                MapPointTemplate = null;
            }
            // Point rules release their color and marker rules; their size rule is only dropped.
            if (MapPointRules != null)
            {
                MapPointRules.Dispose();
                MapPointRules = null;
            }
            // Each point is disposed, which drops its custom template, then every slot is nulled
            // and the list is cleared and dropped.
            if (MapPoints != null)
            {
                for (int i = 0; i < MapPoints.Count; i++)
                {
                    if (MapPoints[i] != null)
                    {
                        MapPoints[i].Dispose();
                    }
                    MapPoints[i] = null;
                }
                MapPoints.Clear();
                MapPoints = null;
            }
        }
    }
    /// <summary>
    /// Represents a point on the map
    /// </summary>
    public class MapPoint : MapSpatialElement, IReportDispose
    {

        /// <summary>
        /// Whether to use the default point template or not
        /// </summary>
        public bool UseCustomPointTemplate { get; set; }

        /// <summary>
        /// Custom point template property of map point
        /// </summary>
        public MapPointTemplate MapPointTemplate { get; set; }
        
        /// <summary>
        /// Performs memory dispose operation for MapPoint
        /// </summary>
        public void Dispose()
        {
            // MapPointTemplate has no Dispose of its own, so the custom template reference is only
            // dropped.
            if (MapPointTemplate != null)
            {
                MapPointTemplate = null;
            }
        }
    }

    /// <summary>
    /// Base for spatial elements; its MapFields dictionary pairs field names with values for one
    /// element.
    /// </summary>
    public class MapSpatialElement
    {
        /// <summary>
        /// Dictionary containing field names and values to associate with the spatial element
        /// </summary>
        public Dictionary<string, object> MapFields { get; set; }
    }
    /// <summary>
    /// Point template: adds marker size and label placement to the shared spatial element template.
    /// It has no Dispose, so the layers and points that hold one only drop it.
    /// </summary>
    public class MapPointTemplate : MapSpatialElementTemplateVal
    {

        /// <summary>
        /// Size of the spatial element marker. Vector elements have absolute size while others have a percentage size relative to the viewport size
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        /// Location of the point label
        /// </summary>
        public LabelPlacement LabelPlacement { get; set; }
    }

    /// <summary>
    /// Collection of map Tile layer
    /// </summary>
    public class MapTileLayer : MapLayer, IReportDispose
    {
        /// <summary>
        /// The style to use when rendering tiles
        /// </summary>
        public TileStyle TileStyle { get; set; }

        /// <summary>
        /// List contains collection of map tile
        /// </summary>
        public List<MapTile>  MapTiles { get; set; }

        /// <summary>
        /// perform memory dispose for MapTileLayer
        /// </summary>
        public void Dispose()
        {
            // Each non-null tile is disposed and nulled, then the list is cleared and dropped;
            // when MapTiles is null the whole block is skipped.
            if (MapTiles != null)
            {
                for (int i = 0; i < MapTiles.Count; i++)
                {
                    if (MapTiles[i] != null)
                    {
                        MapTiles[i].Dispose();
                        MapTiles[i] = null;
                    }
                }
                MapTiles.Clear();
                MapTiles = null;
            }
        }
    }
    /// <summary>
    /// Held map tile properties
    /// </summary>
    public class MapTile : IReportDispose
    {
        /// <summary>
        /// The name of the tile layer defined by the TileLayerUrlTemplate. There are also custom url variables for name, with the format {custom:defaultLayerName}. 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The tile binary content data
        /// </summary>
        public string TileData { get; set; }

        /// <summary>
        /// The MIME Type of the tile. eg: JPEG, PNG ...
        /// </summary>
        public string MIMEType { get; set; }

        /// <summary>
        /// Perform memory dispose for MapTile
        /// </summary>
        public void Dispose()
        {
            // Drops the tile's name, its content text and its MIME type.
            Name = null;
            TileData = null;
            MIMEType = null;
        }


    }
    /// <summary>
    /// provides the properties for Distance scale
    /// </summary>
    public class MapDistanceScale : MapDockableSubItemVal, IReportDispose
    {
        /// <summary>
        /// Fill of scale box
        /// </summary>
        public string ScaleColor { get; set; }

        /// <summary>
        /// Border color of the map scale box
        /// </summary>
        public string ScaleBorderColor { get; set; }

        /// <summary>
        /// Performs memory dispose for MapDistanceScale
        /// </summary>
        public void Dispose()
        {
            // Drops both scale color strings.
            ScaleBorderColor = null;
            ScaleColor = null;
           
        }

    }

    /// <summary>
    /// Bounds of the spatial data as four floats, minimum and maximum X and Y. It holds no
    /// references and has no Dispose, so the viewport only drops it.
    /// </summary>
    public class MapLimits
    {
        /// <summary>
        /// Minimum X point on map
        /// </summary>
        public float MinimumX { get; set; }

        /// <summary>
        /// Minimum Y point on map
        /// </summary>
        public float MinimumY { get; set; }

        /// <summary>
        ///  Maximum X point on map
        /// </summary>
        public float MaximumX { get; set; }

        /// <summary>
        /// Maximum Y point on map
        /// </summary>
        public float MaximumY { get; set; }
    }

    /// <summary>
    /// Meridians - Longitude lines that run north and south, located east or west of the prime meridian
    /// Parallels - Latitude lines are drawn east or west of the equator
    /// </summary>
    public class MapGridLines : IReportDispose
    {
        /// <summary>
        /// Whether the grid is visible or hidden.
        /// </summary>       
        public bool Hidden { get; set; }

        /// <summary>
        /// Border style
        /// </summary>
        public BorderProperties Border { get; set; }

        /// <summary>
        /// Background style information
        /// </summary>
        public BackgroundVal BackGroundExpVal { get; set; }

        /// <summary>
        /// Style Information
        /// </summary>
        public StyleVal Style { get; set; }

        /// <summary>
        /// Interval between panes
        /// </summary>
        public float Interval { get; set; }

        /// <summary>
        /// Whether labels are shown for the gridline value
        /// </summary>
        public bool ShowLabels { get; set; }

        /// <summary>
        /// Determine on which side of the viewport labels are rendered.
        /// </summary>
        public LabelPosition LabelPosition { get; set; }

        ///<summary>
        ///perform dispose operation for MapGridlines
        ///</summary>
        public void Dispose()
        {
            // Releases the style, border and background, in the same order as the color scale
            // title and the border skin.
            if (Style != null)
            {

                Style.Dispose();
                Style = null;
            }
            if (Border != null)
            {
                Border.Dispose();
                Border = null;
            }
            if (BackGroundExpVal != null)
            {
                BackGroundExpVal.Dispose();
                BackGroundExpVal = null;
            }

        }
    }
}
