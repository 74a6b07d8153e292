using System.Collections.Generic;
using Newtonsoft.Json;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Specifies the Map Point Template Exp
    /// </summary>
    [JsonObject]
    class MapPointTemplateExp : MapSpatialElementTemplateExp {
        #region Properties

        /// <summary>
        /// Gets or sets the Size prop
        /// </summary>
        [JsonProperty]
        public string Size { get; set; }

        /// <summary>
        /// Gets or sets the LabelPlacement prop
        /// </summary>
        [JsonProperty]
        public string LabelPlacement { get; set; }

        /// <summary>
        /// Gets or sets the Latitude prop
        /// </summary>
        [JsonProperty]
        public string Latitude { get; set; }

        /// <summary>
        /// Gets or sets the Longitude prop
        /// </summary>
        [JsonProperty]
        public string Longitude { get; set; }

        /// <summary>
        ///  Gets or sets the HasTooltipExpression prop
        /// </summary>
        [JsonProperty]
        internal bool HasTooltipExpression { get; set; }

        #endregion Properties

    }

    /// <summary>
    /// Specifies the MapMarkerRule prop
    /// </summary>
    [JsonObject]
    class MapMarkerRuleExp : MapAppearanceRuleExp
    {
        /// <summary>
        /// gets or sets Mapmarker prop
        /// </summary>
        [JsonProperty]
        public List<MapMarkerExp> MapMarkers { get; set; }
    }

    /// <summary>
    /// Specifies the MapMarker prop
    /// </summary>
    [JsonObject]
    class MapMarkerExp
    {
        /// <summary>
        /// gets or sets MapMarkerStyle prop
        /// </summary>
        [JsonProperty]
        public string MapMarkerStyle { get; set; }

        /// <summary>
        /// gets or sets MapMarkerImage prop
        /// </summary>
        [JsonProperty]
        public MapMarkerImageExp MapMarkerImage { get; set; }
    }

    /// <summary>
    /// Specifies the Map MarkerImage prop
    /// </summary>
    [JsonObject]
    class MapMarkerImageExp
    {
        /// <summary>
        /// gets or sets the Source prop
        /// </summary>
        [JsonProperty]
        public string Source { get; set; }

        /// <summary>
        /// gets or sets the Value prop
        /// </summary>
        [JsonProperty]
        public string Value { get; set; }

        /// <summary>
        /// gets or sets the MIMEType prop
        /// </summary>
        [JsonProperty]
        public string MIMEType { get; set; }

        /// <summary>
        /// gets or sets the TransparentColor prop
        /// </summary>
        [JsonProperty]
        public string TransparentColor { get; set; }

        /// <summary>
        /// gets or sets the ResizeMode prop
        /// </summary>
        [JsonProperty]
        public string ResizeMode { get; set; }
    }

    /// <summary>
    /// Specifies the Point Rules Exp
    /// </summary>
    [JsonObject]
    class MapPointRulesExp
    {
        /// <summary>
        /// gets or sets the Map Size Rule
        /// </summary>
        [JsonProperty]
        public MapSizeRuleExp MapSizeRule { get; set; }

        /// <summary>
        /// gets or sets the Map Color Rule
        /// </summary>
        [JsonProperty]
        public MapColorRuleExp MapColorRule { get; set; }

        /// <summary>
        /// gets or sets the Map Marker Rule
        /// </summary>
        [JsonProperty]
        public MapMarkerRuleExp MapMarkerRule { get; set; }
    }

    /// <summary>
    /// Specifies the Map Size Rule Exp
    /// </summary>
    [JsonObject]
    class MapSizeRuleExp : MapAppearanceRuleExp
    {
        /// <summary>
        /// gets or sets the  start size prop
        /// </summary>
        [JsonProperty]
        public string StartSize { get; set; }

        /// <summary>
        /// gets or sets the end size prop
        /// </summary>
        [JsonProperty]
        public string EndSize { get; set; }
    }

    /// <summary>
    /// Specifies the Map Point Exp
    /// </summary>
    [JsonObject]
    class MapPointExp:MapSpatialElementExp
    {
        #region properties

        /// <summary>
        /// Gets or sets the UseCustomPointTemplate prop
        /// </summary>
        [JsonProperty]
        public string UseCustomPointTemplate { get; set; }

        /// <summary>
        /// Gets or sets the MapPointTemplate prop
        /// </summary>
        [JsonProperty]
        public MapPointTemplateExp MapPointTemplate { get; set; }

        #endregion
    }

    /// <summary>
    /// Specifies the Map Line Template Exp
    /// </summary>
    [JsonObject]
    class MapLineTemplateExp : MapSpatialElementTemplateExp
    {
        #region Properties

        /// <summary>
        /// Gets or sets the width prop
        /// </summary>
        [JsonProperty]
        public string Width { get; set; }

        /// <summary>
        /// Gets or sets the LabelPlacement prop
        /// </summary>
        [JsonProperty]
        public string LabelPlacement { get; set; }

        #endregion Properties
    }

    /// <summary>
    /// Specifies the Map Line Exp
    /// </summary>
    [JsonObject]
    class MapLineExp:MapSpatialElementExp
    {
        #region properties

        /// <summary>
        /// Gets or sets the UseCustomLineTemplate prop
        /// </summary>
        [JsonProperty]
        public string UseCustomLineTemplate { get; set; }

        /// <summary>
        /// Gets or sets the MapLineTemplate prop
        /// </summary>
        [JsonProperty]
        public MapLineTemplateExp MapLineTemplate { get; set; }

        #endregion
    }

    /// <summary>
    /// Specifies the Map Line Rules Exp
    /// </summary>
    [JsonObject]
    class MapLineRulesExp
    {
        /// <summary>
        /// gets or sets the Map Size Rule
        /// </summary>
        [JsonProperty]
        public MapSizeRuleExp MapSizeRule { get; set; }

        /// <summary>
        /// gets or sets the Map Color Rule
        /// </summary>
        [JsonProperty]
        public MapColorRuleExp MapColorRule { get; set; }
    }

    /// <summary>
    /// Specifies the Map Tile Layer Exp
    /// </summary>
    [JsonObject]
    class MapTileLayerExp : MapLayerExp
    {
        /// <summary>
        /// Gets or sets the TileStyle prop
        /// </summary>
        [JsonProperty]
        public string TileStyle { get; set; }

        [JsonProperty]
        public List<MapTileExp> MapTiles { get; set; }
    }

    /// <summary>
    /// Specifies the  List of MapTile
    /// </summary>
    [JsonObject]
    class MapTileExp
    {
        /// <summary>
        /// Gets or sets the Name prop
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the TileData prop
        /// </summary>
        [JsonProperty]
        public string TileData { get; set; }

        /// <summary>
        /// Gets or sets the MIMEType prop
        /// </summary>
        [JsonProperty]
        public string MIMEType { get; set; }
    }

    /// <summary>
    /// Specifies the BackGround Exp
    /// </summary>
    [JsonObject]
    class BackGroundExp
    {
        /// <summary>
        /// Gets or sets the BackgroundColor prop
        /// </summary>
        [JsonProperty]
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the BackgroundHatchType prop
        /// </summary>
        [JsonProperty]
        public string BackgroundHatchType { get; set; }

        /// <summary>
        /// Gets or sets the BackgroundGradientType prop
        /// </summary>
        [JsonProperty]
        public string BackgroundGradientType { get; set; }

        /// <summary>
        /// Gets or sets the BackgroundGradientEndColor prop
        /// </summary>
        [JsonProperty]
        public string BackgroundGradientEndColor { get; set; }
    }

    /// <summary>
    /// Specifies the RectangleItemExprVal
    /// </summary>
    [JsonObject]
    class RectangleItemExpVal
    {
        /// <summary>
        /// Gets or sets the DataElementName prop
        /// </summary>
        [JsonProperty]
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets the OmitBorderOnPageBreak prop
        /// </summary>
        [JsonProperty]
        public bool OmitBorderOnPageBreak { get; set; }

        /// <summary>
        /// Gets or sets the ToolTip prop
        /// </summary>
        [JsonProperty]
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the PageName prop
        /// </summary>
        [JsonProperty]
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets the Bookmark prop
        /// </summary>
        [JsonProperty]
        public string Bookmark { get; set; }

        /// <summary>
        /// Gets or sets the Zindex prop
        /// </summary>
        [JsonProperty]
        public int Zindex { get; set; }

        /// <summary>
        /// Gets or sets the LinkToChild prop
        /// </summary>
        [JsonProperty]
        public string LinkToChild { get; set; }

        /// <summary>
        /// Gets or sets the RepeatWidth prop
        /// </summary>
        [JsonProperty]
        public string RepeatWidth { get; set; }

        /// <summary>
        /// Gets or sets the Border prop
        /// </summary>
        [JsonProperty]
        public BorderExpval Border { get; set; }

        /// <summary>
        /// Gets or sets the Background prop
        /// </summary>
        [JsonProperty]
        public string BackgroundColor { get; set; }

        /// <summary>
        ///  Gets or sets the BackgroundImage prop
        /// </summary>
        [JsonProperty]
        public BackGroundImageExpVal BackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets the DocumentMapLabel prop
        /// </summary>
        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        /// <summary>
        /// Gets or sets the PageBreak prop
        /// </summary>
        [JsonProperty]
        public PageBreakExpVal PageBreakExpVal { get; set; }

        /// <summary>
        /// Gets or sets the CustomProperties prop
        /// </summary>
        [JsonProperty]
        public CustomPropertiesExpVal CustomProperties { get; set; }
    }
    #region SubReportItem

    /// <summary>
    /// Specifies the Sub Report Item prop
    /// </summary>
    [JsonObject]
    class SubReportItemExpVal : RectangleItemExpVal
    {

        #region Property

        /// <summary>
        /// Gets or sets the NoRowsMessage prop
        /// </summary>
        [JsonProperty]
        public string NoRowsMessage { get; set; }

        /// <summary>
        /// Gets or sets the FontFamily prop
        /// </summary>
        [JsonProperty]
        public string FontFamily { get; set; }

        /// <summary>
        /// Gets or sets the FontSize prop
        /// </summary>
        [JsonProperty]
        public Size FontSize { get; set; }

        /// <summary>
        /// Gets or sets the FontStyle prop
        /// </summary>
        [JsonProperty]
        public string FontStyle { get; set; }

        /// <summary>
        /// Gets or sets the FontWeight prop
        /// </summary>
        [JsonProperty]
        public string FontWeight { get; set; }

        /// <summary>
        /// Gets or sets the Format prop
        /// </summary>
        [JsonProperty]
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets the TextDecoration prop
        /// </summary>
        [JsonProperty]
        public string TextDecoration { get; set; }

        /// <summary>
        /// Gets or sets the TextAlign prop
        /// </summary>
        [JsonProperty]
        public string TextAlign { get; set; }

        /// <summary>
        /// Gets or sets the TextVerticalAlign prop
        /// </summary>
        [JsonProperty]
        public string VerticalAlign { get; set; }

        /// <summary>
        /// Gets or sets the Color prop
        /// </summary>
        [JsonProperty]
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the PaddingLeft prop
        /// </summary>
        [JsonProperty]
        public Size PaddingLeft { get; set; }


        /// <summary>
        /// Gets or sets the PaddingRight prop
        /// </summary>
        [JsonProperty]
        public Size PaddingRight { get; set; }

        /// <summary>
        /// Gets or sets the PaddingTop prop
        /// </summary>
        [JsonProperty]
        public Size PaddingTop { get; set; }


        /// <summary>
        /// Gets or sets the PaddingBottom prop
        /// </summary>
        [JsonProperty]
        public Size PaddingBottom { get; set; }

        /// <summary>
        /// Gets or sets the LineHeight prop
        /// </summary>
        [JsonProperty]
        public Size LineHeight { get; set; }

        /// <summary>
        /// Gets or sets the Direction  prop
        /// </summary>
        [JsonProperty]
        public string Direction { get; set; }

        /// <summary>
        /// Gets or sets the WritingMode  prop
        /// </summary>
        [JsonProperty]
        public string WritingMode { get; set; }

        /// <summary>
        /// Gets or sets the Language  prop
        /// </summary>
        [JsonProperty]
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the Calendar  prop
        /// </summary>
        [JsonProperty]
        public string Calendar { get; set; }

        /// <summary>
        /// Gets or sets the NumeralLanguage  prop
        /// </summary>
        [JsonProperty]
        public string NumeralLanguage { get; set; }

        /// <summary>
        /// Gets or sets the Text Effect  prop
        /// </summary>
        [JsonProperty]
        public string TextEffect { get; set; }

        /// <summary>
        /// Gets or sets the BackgroundHatchType  prop
        /// </summary>
        [JsonProperty]
        public string BackgroundHatchType { get; set; }

        /// <summary>
        /// Gets or sets the ShadowColor  prop
        /// </summary>
        [JsonProperty]
        public string ShadowColor { get; set; }

        #endregion Property
    }

    #endregion SubReportItem


    /// <summary>
    /// Specifies the RectangleItemExp
    /// </summary>
    [JsonObject]
    class RectangleItemExp
    {
        /// <summary>
        /// Gets or sets the ReportName prop
        /// </summary>
        [JsonProperty]
        public string ReportName { get; set; }
        /// <summary>
        /// Gets or sets the DataElementName prop
        /// </summary>
        [JsonProperty]
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets the OmitBorderOnPageBreak prop
        /// </summary>
        [JsonProperty]
        public bool OmitBorderOnPageBreak { get; set; }

        /// <summary>
        /// Gets or sets the LinkToChild prop
        /// </summary>
        [JsonProperty]
        public string LinkToChild { get; set; }

        /// <summary>
        /// Gets or sets the ToolTip prop
        /// </summary>
        [JsonProperty]
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the PageName prop
        /// </summary>
        [JsonProperty]
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets the Bookmark prop
        /// </summary>
        [JsonProperty]
        public string Bookmark { get; set; }

        /// <summary>
        /// Gets or sets the Hidden prop
        /// </summary>
        [JsonProperty]
        public string Hidden { get; set; }

        /// <summary>
        /// Gets or sets the ZIndex prop
        /// </summary>
        [JsonProperty]
        public string Zindex { get; set; }

        /// <summary>
        /// Gets or sets the RepeatWidth prop
        /// </summary>
        [JsonProperty]
        public string RepeatWidth { get; set; }

        /// <summary>
        /// Gets or sets the Border prop
        /// </summary>
        [JsonProperty]
        public BorderExp Border { get; set; }

        /// <summary>
        /// Gets or sets the Background prop
        /// </summary>
        [JsonProperty]
        public string BackgroundColor { get; set; }


        /// <summary>
        ///  Gets or sets the BackgroundImage prop
        /// </summary>
        [JsonProperty]
        public BackGroundImageExp BackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets the DocumentMapLabel prop
        /// </summary>
        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        /// <summary>
        /// Gets or sets the PageBreak prop
        /// </summary>
        [JsonProperty]
        public PageBreakExp PageBreakExp { get; set; }

        /// <summary>
        /// Gets or sets the CustomProperties prop
        /// </summary>
        [JsonProperty]
        public CustomPropertiesExp CustomPropertiesExp { get; set; }
    }
    #region SubReportItem

    /// <summary>
    /// Specifies the Sub Report Item prop
    /// </summary>
    [JsonObject]
    class SubReportItemExp : RectangleItemExp
    {

        #region Property

        /// <summary>
        /// Gets or sets the NoRowsMessage prop
        /// </summary>
        [JsonProperty]
        public string NoRowsMessage { get; set; }

        /// <summary>
        /// Gets or sets the FontFamily prop
        /// </summary>
        [JsonProperty]
        public string FontFamily { get; set; }

        /// <summary>
        /// Gets or sets the FontSize prop
        /// </summary>
        [JsonProperty]
        public Size FontSize { get; set; }

        /// <summary>
        /// Gets or sets the FontStyle prop
        /// </summary>
        [JsonProperty]
        public string FontStyle { get; set; }

        /// <summary>
        /// Gets or sets the FontWeight prop
        /// </summary>
        [JsonProperty]
        public string FontWeight { get; set; }

        /// <summary>
        /// Gets or sets the Format prop
        /// </summary>
        [JsonProperty]
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets the TextDecoration prop
        /// </summary>
        [JsonProperty]
        public string TextDecoration { get; set; }

        /// <summary>
        /// Gets or sets the TextAlign prop
        /// </summary>
        [JsonProperty]
        public string TextAlign { get; set; }

        /// <summary>
        /// Gets or sets the TextVerticalAlign prop
        /// </summary>
        [JsonProperty]
        public string VerticalAlign { get; set; }

        /// <summary>
        /// Gets or sets the Color prop
        /// </summary>
        [JsonProperty]
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the PaddingLeft prop
        /// </summary>
        [JsonProperty]
        public Size PaddingLeft { get; set; }


        /// <summary>
        /// Gets or sets the PaddingRight prop
        /// </summary>
        [JsonProperty]
        public Size PaddingRight { get; set; }


        /// <summary>
        /// Gets or sets the PaddingTop prop
        /// </summary>
        [JsonProperty]
        public Size PaddingTop { get; set; }


        /// <summary>
        /// Gets or sets the PaddingBottom prop
        /// </summary>
        [JsonProperty]
        public Size PaddingBottom { get; set; }

        /// <summary>
        /// Gets or sets the LineHeight prop
        /// </summary>
        [JsonProperty]
        public Size LineHeight { get; set; }

        /// <summary>
        /// Gets or sets the Direction  prop
        /// </summary>
        [JsonProperty]
        public Direction Direction { get; set; }

        /// <summary>
        /// Gets or sets the WritingMode  prop
        /// </summary>
        [JsonProperty]
        public string WritingMode { get; set; }

        /// <summary>
        /// Gets or sets the Language  prop
        /// </summary>
        [JsonProperty]
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the Calendar  prop
        /// </summary>
        [JsonProperty]
        public Calendar Calendar { get; set; }

        /// <summary>
        /// Gets or sets the NumeralLanguage  prop
        /// </summary>
        [JsonProperty]
        public string NumeralLanguage { get; set; }

        /// <summary>
        /// Gets or sets the Text Effect  prop
        /// </summary>
        [JsonProperty]
        public string TextEffect { get; set; }

        /// <summary>
        /// Gets or sets the BackgroundHatchType  prop
        /// </summary>
        [JsonProperty]
        public BackgroundHatchTypes BackgroundHatchType { get; set; }

        /// <summary>
        /// Gets or sets the ShadowColor  prop
        /// </summary>
        [JsonProperty]
        public string ShadowColor { get; set; }

        /// <summary>
        /// Gets or sets the SubReportParameter Exp props
        /// </summary>
        [JsonProperty]
        public List<SubReportParameterExp> SubReportParameterExp { get; set; }

        #endregion Property

    }

    [JsonObject]
    class SubReportParameterExp
    {
        /// <summary>
        /// Gets or sets the Name prop
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the Value prop
        /// </summary>
        [JsonProperty]
        public string Value { get; set; }
    }

    #endregion SubReportItem
}
