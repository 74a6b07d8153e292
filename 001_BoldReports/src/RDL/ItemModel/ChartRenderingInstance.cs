/*
 * Models an evaluated chart as a tree of Json.NET objects. ChartItemExpVal is the root and holds
 * legends, titles, a border skin and a list of ChartAreasExpVal. Each area holds its series,
 * separate X and Y axis lists, 3D settings and two position boxes, and each series carries point
 * values, styles and a ChartSmartLabelExpVal. Scale breaks, strip lines, tick marks and grid lines
 * are separate models that none of the classes here reference directly. Every class uses
 * [JsonObject] with no member-serialization argument, so Json.NET writes every public property,
 * whether or not it carries JsonProperty. Copying is per type: ChartSeriesExpVal.Clone calls
 * ChartSmartLabelExpVal.Clone and the Clone methods of its other nested models, while
 * ChartItemExpVal.Dispose drops the root's references.
 */
using BoldReports.ItemModels;
using BoldReports.RDL.DOM;
using System;
using System.Collections.Generic;
using System.Linq;


namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// ChartItem instanceTextbox Item
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartItemExpVal
    {
        /// <summary>
        /// Gets or sets the chart item tool tip
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the chart item textboxlanguage value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the chart item Border
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public BorderExpval Border { get; set; }

        /// <summary>
        /// Gets or sets the chart item color platte
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string ColorPalette { get; set; }

        /// <summary>
        /// Gets or sets the chart item Palette colors
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public List<string> PaletteColors { get; set; }

        /// <summary>
        /// Gets or sets the chart item Visibility
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool Visibility { get; set; }

        /// <summary>
        /// Gets or sets the chart item ChartLegends
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public List<ChartLegendExpVal> ChartLegends { get; set; }

        /// <summary>
        /// Gets or sets the chart item ChartAreas
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public List<ChartAreasExpVal> ChartAreas { get; set; }

        /// <summary>
        /// Gets or sets the chart item Type
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public VisualizationType Type { get; set; }

        /// <summary>
        /// Gets or sets the chart item SubType
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public VisualizationSubType SubType { get; set; }

        /// <summary>
        /// Gets or sets the chart item ChartTiles
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public List<ChartTileExpVal> ChartTiles { get; set; }

        /// <summary>
        /// Gets or sets the chart item ChartBorderSkin
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ChartBorderSkinExpVal ChartBorderSkin { get; set; }

        /// <summary>
        /// Gets or sets the chart Tile Text.
        /// </summary>		
        public ChartTileExpVal ChartNoDataMessage { get; set; }
        /// <summary>
        /// Gets or sets the ChartStyle 
        /// </summary>
        public ItemStyleExpVal ChartStyle { get; set; }
        /// <summary>
        /// Internal and without JsonProperty, so under the opt-out rules Json.NET ignores it. The
        /// label stays on the server-side object and is absent from the serialized chart, while
        /// Dispose still clears it with the other references.
        /// </summary>
        internal string DocumentMapLable { get; set; }
        /// <summary>
        /// Gets or sets the PageBreak expression
        /// </summary>
        public PageBreakExpVal PageBreakExpVal { get; set; }
        /// <summary>
        /// Gets or sets the value for CustomPropertyExpVal
        /// </summary>
        public CustomPropertiesExpVal CustomPropertyExpVal { get; set; }
        /// <summary>
        /// Gets or sets the value for DesignerMode
        /// </summary>
        public string DesignerMode { get; set; }
        /// <summary>
        /// Gets or sets the value for PageName
        /// </summary>
        public string PageName { get; set; }
        /// <summary>
        /// Drops the root's references to strings, lists and nested models by setting them to null,
        /// so the graph can be released before the object itself. The class does not implement
        /// IDisposable, so a using block will not call this; it runs only when called by name. Bool
        /// and enum members keep their values, and ToolTip, Language and PageName are not touched.
        /// Code that reads the object after this call must expect null for every member cleared
        /// below.
        /// </summary>
        public void Dispose()
        {
            // Only the references are cleared. The nested lists and models are not emptied or
            // disposed, so any other holder of the same list still sees its entries.
            DesignerMode = null;
            DocumentMapLable = null;
            Border = null;
            ColorPalette = null;
            PaletteColors = null;
            // ChartLegends and ChartAreas become null rather than empty lists, so a foreach over
            // them after Dispose throws unless it is guarded by a null check.
            ChartLegends = null;
            ChartAreas = null;
            ChartTiles = null;
            ChartBorderSkin = null;
            ChartNoDataMessage = null;
            ChartStyle = null;
            CustomPropertyExpVal = null;
            // The order of these assignments does not matter, because none of them reads another
            // member.
            PageBreakExpVal = null;


        }
    }

    /// <summary>
    /// Border skin of the chart: a skin type held as free text plus a ChartStyleExpVal. Neither is
    /// validated here, and an unset skin type stays null.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartBorderSkinExpVal
    {
        /// <summary>
        /// Gets or sets the ChartBorderSkinType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string ChartBorderSkinType { get; set; }
        /// <summary>
        /// Gets or sets the ChartStyle value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ChartStyleExpVal Style { get; set; }

    }


    /// <summary>
    /// Category label settings. Border and alignment values are kept as strings, not parsed units
    /// or enums, so they pass through serialization unchanged. LabelPoints groups LabelPoint lists
    /// under string keys; Json.NET writes the dictionary as a JSON object whose property names are
    /// those keys, and Dictionary itself rejects a null or duplicate key on Add.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class CategoryLabel
    {
        /// <summary>
        /// Switch for the whole label. The other members are not cleared or ignored by this class
        /// when it is false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool Enable { get; set; }
        /// <summary>
        /// Gets or sets the border style of the category label.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string BorderStyle { get; set; }

        /// <summary>
        /// Gets or sets the border color of the category label.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the border width of the LabelPoint.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string BorderWidth { get; set; }

        /// <summary>
        /// Gets or sets the text alignment of the category label.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string TextAlignment { get; set; }

        /// <summary>
        /// Gets or sets the list of LabelPoint values of the category label.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public Dictionary<string, List<LabelPoint>> LabelPoints { get; set; }
    }

    /// <summary>
    /// One entry of a category label: a Text with a Start and End value and a SpanCount. Nothing
    /// here checks that Start is not after End or that SpanCount is positive. An unset entry has
    /// SpanCount 0, Start and End 0.0, and a null Text.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class LabelPoint
    {
        /// <summary>
        /// Gets or sets SpanCount of category label
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int SpanCount { get; set; }

        /// <summary>
        /// Gets or sets Text of category label
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets Start value of category label
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public double Start { get; set; }

        /// <summary>
        /// Gets or sets End value of category label
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public double End { get; set; }
    }

    /// <summary>
    /// Scale break settings. Enabled is a string while IncludeZero is a BooleanOptions enum, so the
    /// first is compared as text and the second by enum member. CollapsibleSpaceThreshold and
    /// MaxNumberOfBreaks are plain ints with no range check, and Spacing is a float. All three
    /// default to 0.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartAxisScaleBreakExpVal
    {
        /// <summary>
        /// Gets or sets the Enabled value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string Enabled { get; set; }
        /// <summary>
        /// Gets or sets the BreakLineType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public BreakLineType BreakLineType { get; set; }
        /// <summary>
        /// Gets or sets the CollapsibleSpaceThreshold value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int CollapsibleSpaceThreshold { get; set; }
        /// <summary>
        /// Gets or sets the MaxNumberOfBreaks value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int MaxNumberOfBreaks { get; set; }
        /// <summary>
        /// Gets or sets the Spacing value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float Spacing { get; set; }
        /// <summary>
        /// Gets or sets the IncludeZero value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public BooleanOptions IncludeZero { get; set; }
        /// <summary>
        /// Gets or sets the Style value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public BorderExpval Style { get; set; }


    }

    /// <summary>
    /// Strip line settings. Interval, IntervalOffset and StripWidth are each a bare float paired
    /// with its own IntervalType, so a value is only read together with its type: the same Interval
    /// of 2 is interpreted through whichever IntervalType sits beside it. ActionInfo uses
    /// ReportActionInfoExpVal from BoldReports.ItemModels. Style, Title, ToolTip and ActionInfo
    /// stay null when never set.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartStripLineExpVal
    {
        /// <summary>
        /// Gets or sets the ItemStyleExpVal value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ItemStyleExpVal Style { get; set; }
        /// <summary>
        /// Gets or sets the Title value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string Title { get; set; }
        /// <summary>
        /// Gets or sets the TextOrientation value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public TextOrientation TextOrientation { get; set; }
        /// <summary>
        /// Gets or sets the ActionInfo value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public BoldReports.ItemModels.ReportActionInfoExpVal ActionInfo { get; set; }
        /// <summary>
        /// Gets or sets the ToolTip value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string ToolTip { get; set; }
        /// <summary>
        /// Gets or sets the Interval value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float Interval { get; set; }
        /// <summary>
        /// Gets or sets the IntervalType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public IntervalType IntervalType { get; set; }
        /// <summary>
        /// Gets or sets the IntervalOffset value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float IntervalOffset { get; set; }
        /// <summary>
        /// Gets or sets the IntervalOffsetType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public IntervalType IntervalOffsetType { get; set; }
        /// <summary>
        /// Gets or sets the StripWidth value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float StripWidth { get; set; }
        /// <summary>
        /// Gets or sets the StripWidthType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public IntervalType StripWidthType { get; set; }
    }

    /// <summary>
    /// Tick mark settings. Enabled is a BooleanOptions rather than a bool, so when it is never set
    /// it holds that enum's zero member. As with strip lines, Interval and IntervalOffset each pair
    /// a float with an IntervalType. Length is a float, and no unit or range is fixed here.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartTickMarksExpVal
    {
        /// <summary>
        /// Gets or sets the Enabled value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public BooleanOptions Enabled { get; set; }
        /// <summary>
        /// Gets or sets the Type value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ChartTickMarksType Type { get; set; }
        /// <summary>
        /// Gets or sets the Style value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public BorderExpval Style { get; set; }
        /// <summary>
        /// Gets or sets the Length value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float Length { get; set; }
        /// <summary>
        /// Gets or sets the Interval value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float Interval { get; set; }
        /// <summary>
        /// Gets or sets the IntervalType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public IntervalType IntervalType { get; set; }
        /// <summary>
        /// Gets or sets the IntervalOffset value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float IntervalOffset { get; set; }
        /// <summary>
        /// Gets or sets the IntervalOffsetType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public IntervalType IntervalOffsetType { get; set; }
    }

    /// <summary>
    /// Grid line settings: the same members as ChartTickMarksExpVal minus Type and Length, with a
    /// BorderExpval for the line style. When a property is never set, the floats read 0 and the
    /// enums their zero members.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartGridLinesExpVal
    {
        /// <summary>
        /// Gets or sets the Enabled value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public BooleanOptions Enabled { get; set; }
        /// <summary>
        /// Gets or sets the Style value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public BorderExpval Style { get; set; }
        /// <summary>
        /// Gets or sets the Interval value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float Interval { get; set; }
        /// <summary>
        /// Gets or sets the IntervalType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public IntervalType IntervalType { get; set; }
        /// <summary>
        /// Gets or sets the IntervalOffset value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float IntervalOffset { get; set; }
        /// <summary>
        /// Gets or sets the IntervalOffsetType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public IntervalType IntervalOffsetType { get; set; }
    }

    /// <summary>
    /// One chart area. ChartAreaXAxis and ChartAreaYAxis are separate lists of the same
    /// ChartAreaAxisExpVal type, so an area can hold several axes in each direction.
    /// AlignWithChartArea is kept as a plain string, and nothing here checks it against another
    /// area's Name. ChartElementPosition and ChartInnerPlotPosition share the
    /// ChartElementPositionExpVal type. The class has no Clone, so copying an area means building a
    /// new one member by member.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartAreasExpVal
    {
        /// <summary>
        /// Gets or sets the Name value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the Hidden value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool Hidden { get; set; }
        /// <summary>
        /// Gets or sets the ChartSeries value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public List<ChartSeriesExpVal> ChartSeries { get; set; }
        /// <summary>
        /// Gets or sets the Style value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ItemStyleExpVal Style { get; set; }
        /// <summary>
        /// Gets or sets the Chart3D value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ChartThreeDPropertiesExpVal Chart3D { get; set; }

        /// <summary>
        /// Gets or sets the ChartAreaAxesExpVal value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public List<ChartAreaAxisExpVal> ChartAreaXAxis { get; set; }
        /// <summary>
        /// Gets or sets the ChartAreaAxesExpVal value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public List<ChartAreaAxisExpVal> ChartAreaYAxis { get; set; }

        /// <summary>
        /// Gets or sets the AlignOrientation value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public AlignOrientation AlignOrientation { get; set; }
        /// <summary>
        /// Gets or sets the ChartAlignType value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ChartAlignTypeExpVal ChartAlignType { get; set; }
        /// <summary>
        /// Gets or sets the AlignWithChartArea value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string AlignWithChartArea { get; set; }
        /// <summary>
        /// Gets or sets the ChartElementPositionExpVal value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ChartElementPositionExpVal ChartElementPosition { get; set; }
        /// <summary>
        /// Gets or sets the ChartInnerPlotPosition value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ChartElementPositionExpVal ChartInnerPlotPosition { get; set; }
        /// <summary>
        /// Gets or sets the EquallySizedAxesFont value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool EquallySizedAxesFont { get; set; }
    }

    /// <summary>
    /// A box of four floats: Top, Left, Height and Width. No unit or range is enforced, so a Width
    /// of 0 or a negative Left is stored as given. A box whose properties were never set reads 0,
    /// 0, 0, 0, the same as one set to those values explicitly.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartElementPositionExpVal
    {
        /// <summary>
        /// Gets or sets the Top value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float Top { get; set; }
        /// <summary>
        /// Gets or sets the Left value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float Left { get; set; }
        /// <summary>
        /// Gets or sets the Height value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float Height { get; set; }
        /// <summary>
        /// Gets or sets the Width value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float Width { get; set; }
    }

    /// <summary>
    /// Alignment settings for a chart area: two booleans, AxesView and Cursor, and two strings,
    /// Position and InnerPlotPosition.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartAlignTypeExpVal
    {
        /// <summary>
        /// Gets or sets the AxesView value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool AxesView { get; set; }
        /// <summary>
        /// Gets or sets the Cursor value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool Cursor { get; set; }
        /// <summary>
        /// Gets or sets the Position value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string Position { get; set; }
        /// <summary>
        /// Gets or sets the InnerPlotPosition value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string InnerPlotPosition { get; set; }

        /// <summary>
        /// Returns a new instance with every member copied. All four members are bools or strings,
        /// and .NET strings are immutable, so sharing the string references still gives a copy that
        /// later changes to the original cannot reach. The return type is object, so callers cast
        /// the result, e.g. with as ChartAlignTypeExpVal.
        /// </summary>
        internal object Clone()
        {
            // The object initializer runs the parameterless constructor first, then sets each
            // property in the order listed.
            return new ChartAlignTypeExpVal
            {
                AxesView = this.AxesView,
                Cursor = this.Cursor,
                Position = this.Position,
                InnerPlotPosition = this.InnerPlotPosition
            };
        }
    }

    /// <summary>
    /// 3D settings of a chart area. Perspective, Rotation, Inclination, DepthRatio, GapDepth and
    /// WallThickness are plain ints with no range check here, so a Rotation of 400 or a negative
    /// DepthRatio is stored as given. Enabled and Clustered default to false, so an object whose
    /// members were never set has 3D turned off. There is no Clone for this type.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartThreeDPropertiesExpVal
    {
        /// <summary>
        /// Gets or sets the Is3D value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool Enabled { get; set; }
        /// <summary>
        /// Gets or sets the ProjectionMode value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ProjectionMode ProjectionMode { get; set; }
        /// <summary>
        /// Gets or sets the ThreeDProperties Perspective value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int Perspective { get; set; }
        /// <summary>
        /// Gets or sets the Rotation value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int Rotation { get; set; }
        /// <summary>
        /// Gets or sets the ThreeDProperties Inclination field value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int Inclination { get; set; }
        /// <summary>
        /// Gets or sets the ThreeDProperties DepthRatio field value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int DepthRatio { get; set; }
        /// <summary>
        /// Gets or sets the ThreeDProperties Shading field value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public Shading Shading { get; set; }
        /// <summary>
        /// Gets or sets the ThreeDProperties GapDepth field value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int GapDepth { get; set; }
        /// <summary>
        /// Gets or sets the ThreeDProperties WallThickness field value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int WallThickness { get; set; }
        /// <summary>
        /// Gets or sets the ThreeDProperties Clustered field value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool Clustered { get; set; }

    }

    /// <summary>
    /// One series of a chart area, with its point values, axis names, legend entry, styles and
    /// smart label. ValueAxisName, CategoryAxisName and LegendName are plain strings, and nothing
    /// here resolves them. DataPointsStyle holds per-point styles, EmptyPointsStyle holds a single
    /// style for empty points, and IsPointStyle is a separate flag beside them.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartSeriesExpVal
    {
        /// <summary>
        /// Gets or sets the chart series Data Point values
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public List<ChartPointValue> PointValues { get; set; }
        /// <summary>
        /// Gets or sets the value axisname of series
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public string ValueAxisName { get; set; }
        /// <summary>
        /// Gets or sets the categoryaxisname of series
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public string CategoryAxisName { get; set; }
        /// <summary>
        /// Gets or sets the smart label value of series
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public ChartSmartLabelExpVal ChartSmartLabel { get; set; }
        /// <summary>
        /// Gets or sets the legend name of series
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public string LegendName { get; set; }
        /// <summary>
        /// Gets or sets the value of ItemInLegend
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public ChartItemInLegendExpVal Legend { get; set; }
        /// <summary>
        /// Gets or sets the value of series style
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public ItemStyleExpVal Style { get; set; }
        /// <summary>
        /// Gets or sets the value series datapoint styles
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public List<PointStylesExpVal> DataPointsStyle { get; set; }
        /// <summary>
        /// Gets or sets the value series empty point style
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public PointStylesExpVal EmptyPointsStyle { get; set; }

        /// <summary>
        /// Gets or sets the value custom propertys
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public CustomPropertiesExpVal CustomProperties { get; set; }
        /// <summary>
        /// Gets or sets the value for hidden
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public bool Hidden { get; set; }
        /// <summary>
        /// Gets or sets the value for Name
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the value for Type
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public VisualizationType Type { get; set; }
        /// <summary>
        /// Gets or sets the value for SubType
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public VisualizationSubType SubType { get; set; }
        /// <summary>
        /// Gets or sets the value for Lable
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public string Label { get; set; }
        /// <summary>
        /// Gets or sets the value for IsDrillThrough
        /// </summary> 
        [Newtonsoft.Json.JsonProperty]
        public bool IsDrillThrough { get; set; }
        /// <summary>
        /// Gets or sets the value for IsPointStyle
        /// </summary>   
        [Newtonsoft.Json.JsonProperty]
        public bool IsPointStyle { get; set; }
        /// <summary>
        /// Gets or sets the value for XTooltip
        /// </summary>   
        [Newtonsoft.Json.JsonProperty]
        public string TooltipX { get; set; }
        /// <summary>
        /// Gets or sets the value fr datatype
        /// </summary>   
        [Newtonsoft.Json.JsonProperty]
        public DataTypes DataType { get; set; }


        /// <summary>
        /// Builds a new series from this one. PointValues and DataPointsStyle become new lists
        /// whose entries are each the result of that entry's own Clone, and ChartSmartLabel,
        /// Legend, Style and EmptyPointsStyle are cloned the same way. A null source member stays
        /// null. Strings, bools and enums are copied by value. Because of the as casts, a Clone
        /// that returns some other type yields null instead of throwing, but a null entry inside a
        /// list throws NullReferenceException when Clone is called on it.
        /// </summary>
        internal object Clone()
        {
            // Select plus ToList walks each source list once and keeps its order. For example, a
            // series with 500 points makes 500 ChartPointValue.Clone calls and a new list of 500
            // entries.
            return new ChartSeriesExpVal
            {
                PointValues = this.PointValues != null ? this.PointValues.Select(item => item.Clone() as ChartPointValue).ToList() : null,
                ValueAxisName = this.ValueAxisName,
                CategoryAxisName = this.CategoryAxisName,
                ChartSmartLabel = this.ChartSmartLabel != null ? this.ChartSmartLabel.Clone() as ChartSmartLabelExpVal : null,
                LegendName = this.LegendName,
                Legend = this.Legend != null ? this.Legend.Clone() as ChartItemInLegendExpVal : null,
                Style = this.Style != null ? this.Style.Clone() as ItemStyleExpVal : null,
                DataPointsStyle = this.DataPointsStyle != null ? this.DataPointsStyle.Select(item => item.Clone() as PointStylesExpVal).ToList() : null,
                EmptyPointsStyle = this.EmptyPointsStyle != null ? this.EmptyPointsStyle.Clone() as PointStylesExpVal : null,
                CustomProperties = this.CustomProperties != null ? CloneCustomProperties(this.CustomProperties) : null,
                Hidden = this.Hidden,
                Name = this.Name,
                Type = this.Type,
                SubType = this.SubType,
                Label = this.Label,
                IsDrillThrough = this.IsDrillThrough,
                IsPointStyle = this.IsPointStyle,
                TooltipX = this.TooltipX,
                DataType = this.DataType,
            };
        }

        private static CustomPropertiesExpVal CloneCustomProperties(CustomPropertiesExpVal source)
        {
            CustomPropertiesExpVal result = new CustomPropertiesExpVal();
            foreach (CustomPropertyExpVal item in source)
            {
                result.Add(item.Clone() as CustomPropertyExpVal);
            }
            return result;
        }

    }

    /// <summary>
    /// Smart label settings of a series: how overlapping labels and markers are moved and how
    /// callout lines are drawn. CalloutLineWidth, MaxMovingDistance and MinMovingDistance are Size
    /// objects rather than numbers, and Clone copies each with its own Clone. Nothing here checks
    /// that MinMovingDistance is not larger than MaxMovingDistance.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    internal class ChartSmartLabelExpVal
    {
        /// <summary>
        /// Gets or sets the Disabled value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool Disabled { get; set; }
        /// <summary>
        /// Gets or sets the Allow text outsided from plot area
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public AllowOutSidePlotArea AllowOutSidePlotArea { get; set; }
        /// <summary>
        /// Gets or sets the color for the callout background color.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string CalloutBackColor { get; set; }
        /// <summary>
        /// Gets or sets the callout line anchor.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public CalloutLineAnchor CalloutLineAnchor { get; set; }
        /// <summary>
        /// Gets or sets the color for the callout line.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string CalloutLineColor { get; set; }
        /// <summary>
        /// Gets or sets the chart label callout style.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public LineStyle CalloutLineStyle { get; set; }
        /// <summary>
        /// Gets or sets the width of the callout line.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public Size CalloutLineWidth { get; set; }
        /// <summary>
        /// Gets or sets the chart label callout style.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public CalloutStyle CalloutStyle { get; set; }

        /// <summary>
        /// Gets or sets the ShowOverlapped value
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool ShowOverlapped { get; set; }
        /// <summary>
        /// Gets or sets the value that indicates whether markers are moved when the overlapping of markers is detected in the chart.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool MarkerOverlapping { get; set; }
        /// <summary>
        /// Gets or sets the value that indicates the maximum distance the labels and markers that are overlapping can move.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public Size MaxMovingDistance { get; set; }

        /// <summary>
        /// Gets or sets the value that indicates the minimum distance the labels and markers that are overlapping can move.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public Size MinMovingDistance { get; set; }

        /// <summary>
        /// Gets or sets the direction where the smart label cannot be moved during overlapping resolution.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ChartNoMoveDirectionExpVal ChartNoMoveDirection { get; set; }


        /// <summary>
        /// Public, unlike the internal Clone methods of the other models here;
        /// ChartSeriesExpVal.Clone calls it. It builds the copy with one assignment per member:
        /// value members directly and reference members through their own Clone.
        /// </summary>
        public object Clone()
        {
            // Starts from default values, which are then overwritten below; every member gets an
            // assignment, so none keeps its default.
            ChartSmartLabelExpVal chartSmartLabel = new ChartSmartLabelExpVal();
            chartSmartLabel.Disabled = Disabled;
            chartSmartLabel.AllowOutSidePlotArea = AllowOutSidePlotArea;
            chartSmartLabel.CalloutBackColor = CalloutBackColor;
            chartSmartLabel.CalloutLineAnchor = CalloutLineAnchor;
            chartSmartLabel.CalloutLineColor = CalloutLineColor;
            chartSmartLabel.CalloutLineStyle = CalloutLineStyle;
            // A null Size stays null. A non-null one is replaced by the result of its Clone, and
            // if that result is not a Size, the as cast gives null.
            chartSmartLabel.CalloutLineWidth = CalloutLineWidth != null ? CalloutLineWidth.Clone() as Size : null;
            chartSmartLabel.CalloutStyle = CalloutStyle;
            chartSmartLabel.ShowOverlapped = ShowOverlapped;
            chartSmartLabel.MarkerOverlapping = MarkerOverlapping;
            chartSmartLabel.MaxMovingDistance = MaxMovingDistance != null ? MaxMovingDistance.Clone() as Size : null;
            chartSmartLabel.MinMovingDistance = MinMovingDistance != null ? MinMovingDistance.Clone() as Size : null;
            // ChartNoMoveDirection is handled like the Size members, so the copy receives the
            // result of that Clone rather than the source's reference.
            chartSmartLabel.ChartNoMoveDirection = ChartNoMoveDirection != null ? ChartNoMoveDirection.Clone() as ChartNoMoveDirectionExpVal : null;
            // Returned as object; ChartSeriesExpVal.Clone casts it back with as
            // ChartSmartLabelExpVal.
            return chartSmartLabel;
        }
    }
}
