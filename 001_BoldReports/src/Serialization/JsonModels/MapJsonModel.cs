/*
 * Turns a report engine's map item model into a flat model of plain value objects. GetModel copies
 * name, position and size, then walks the map's properties and hands each part (borders, titles,
 * legends, polygon layers, tile layers, scales) to a private converter that copies fields into a
 * value object. Polygon layers carry most of the logic: a ShapeDataConverter supplies shape
 * geometry and center points, color rules become color mappings with generated gradients, and one
 * marker is built per data row from rules and templates. GetModel must run before the other
 * converters on an instance, because they read the stored map model for bookmark and layer
 * lookups. Colors are normalized to #AARRGGBB text through ConvertFromInvariantString and
 * GetColorString.
 */
namespace BoldReports.Serialization.JsonModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BoldReports.ItemModels;
    using BoldReports.Util.Shape;
    
    /// <summary>
    /// Represents model of map item.
    /// </summary>
    public class MapJsonModel : ReportItemBaseModel
    {
        /// <summary>
        /// Stores ``MapItem`` object
        /// </summary>
        private BoldReports.RDL.ItemModel.MapModel _mapmodel;
        /// <summary>
        /// Collects the color values of all bucketed rows while a GetColorMapping call sorts string
        /// color values. It is created only on that call's string path and is cleared and set back
        /// to null before the call returns.
        /// </summary>
        private List<object> _mapColorValues;
        /// <summary>
        /// Holds the center points from the most recent ShapeDataConverter, keyed by shape index as
        /// text. GetPolygonLayerVal reads entries by row index to place markers whose rows have no
        /// latitude and longitude of their own.
        /// </summary>
        private Dictionary<string, object> _polygonCenterPoints;

        /// <summary>
        /// Gets or sets Map item properties.
        /// </summary>
        public MapItem MapProperties { get; set; }

        /// <sumary>
        /// Get or set the IsPrintMode option.
        /// </sumary>
        internal bool IsPrintMode { get; set; }

        /// <summary>
        /// Gets or sets MapModelData.
        /// </summary>
        public List<MapPolygonLayerValData> MapModelData { get; set; }

        /// <summary>
        /// Gets or sets MapMarkerData.
        /// </summary>
        public List<MapMarkerValData> MapMarkerData { get; set; }

        #region Private Methods
        /// <summary>
        /// Converts each of the five border sides separately. A side that is null in the source is
        /// left at its default, so only configured sides are carried over.
        /// </summary>
        private BorderVal GetBorderModel(BoldReports.RDL.ItemModel.BorderExpval border)
        {
            BorderVal brd = new BorderVal();
            if (border.Default != null)
            {
                brd.Default = GetBorderProperties(border.Default);
            }

            if (border.BottomBorder != null)
            {
                brd.BottomBorder = GetBorderProperties(border.BottomBorder);
            }

            if (border.LeftBorder != null)
            {
                brd.LeftBorder = GetBorderProperties(border.LeftBorder);
            }

            if (border.RightBorder != null)
            {
                brd.RightBorder = GetBorderProperties(border.RightBorder);
            }

            if (border.TopBorder != null)
            {
                brd.TopBorder = GetBorderProperties(border.TopBorder);
            }

            return brd;
        }

        /// <summary>
        /// Copies one border side and turns the border style enum into its name text. A null side
        /// returns null, so callers can pass optional borders straight through.
        /// </summary>
        private BorderProperties GetBorderProperties(BoldReports.RDL.ItemModel.BorderExpvalProperties border)
        {
            if (border != null)
            {
                BorderProperties brd = new BorderProperties();
                brd.BorderBrush = border.BorderBrush;
                brd.BorderStyle = border.BorderStyle.ToString();
                brd.Thickness = border.Thickness;
                brd.BorderRadius = border.BorderRadius;
                return brd;
            }

            return null;
        }

        /// <summary>
        /// Copies the background color, gradient type, gradient end color and hatch type unchanged.
        /// A null source yields null rather than an empty object.
        /// </summary>
        private BackgroundVal GetBackgroundVal(BoldReports.RDL.ItemModel.BackGroundExpVal backGroundExp)
        {
            if (backGroundExp != null)
            {
                BackgroundVal bgVal = new BackgroundVal();
                bgVal.BackgroundColor = backGroundExp.BackgroundColor;
                bgVal.BackgroundGradientType = backGroundExp.BackgroundGradientType;
                bgVal.BackgroundGradientEndColor = backGroundExp.BackgroundGradientEndColor;
                bgVal.BackgroundHatchType = backGroundExp.BackgroundHatchType;
                return bgVal;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Gets current ``MapItem`` object model.
        /// </summary>
        /// <param name="model">ReportItemModeler object.</param>
        /// <param name="isPrintMode">PrintLayout mode.</param>
        /// <returns>Returns ``MapItem`` object.</returns>
        internal ReportItemBaseModel GetModel(BoldReports.RDL.Data.IReportItemModeler model, bool isPrintMode)
        {
            // Both values are stored on this converter instance, not on the returned model,
            // because the converters called below read _mapmodel (the bookmark lookup in
            // GetActionInfo and the layer lookup in GetPolygonLayerVal). The model must be a
            // MapModel; otherwise the cast gives null and the layout lookup below fails.
            this.IsPrintMode = isPrintMode;
            this._mapmodel = model as BoldReports.RDL.ItemModel.MapModel;

            // A new model is filled and returned. This instance acts only as the converter and
            // keeps the state that the conversion needs.
            MapJsonModel jsonModel = new MapJsonModel();

            jsonModel.Name = model.Name;
            jsonModel.ItemName = model.ItemName;
            jsonModel.Hidden = model.Hidden;
            jsonModel.ItemType = "MapModel";
            // The image embedding setting comes from this converter instance, not from the source
            // model.
            jsonModel.EmbedImageData = this.EmbedImageData;
            jsonModel.ErrorInformation = model.ErrorInformation;

            // Print layout uses the print page geometry; other modes use the interactive page
            // geometry.
            BoldReports.RDL.Layout.LayoutReportItemModel layoutModel = this.IsPrintMode ? this._mapmodel.PrintPageInfo : this._mapmodel.PageInfo;
            // A map placed directly in a tablix cell, but not nested deeper, takes only its
            // declared width and height in pixels and gets no left or top offset.
            if (this._mapmodel.IsTablixChild && !this._mapmodel.IsTablixInnerChild)
            {
                jsonModel.Width = BoldReports.RDL.Internal.PixelUtil.GetPixel(this._mapmodel.Width);
                jsonModel.Height = BoldReports.RDL.Internal.PixelUtil.GetPixel(this._mapmodel.Height);
            }
            else
            {
                // The flow layout geometry replaces the page geometry only when the page geometry
                // for the current mode is null.
                if (this._mapmodel.FlowLayoutInfo != null && layoutModel == null)
                {
                    layoutModel = this._mapmodel.FlowLayoutInfo;
                }

                jsonModel.Left = BoldReports.RDL.Internal.PixelUtil.GetPixel(layoutModel.ActualLeft);
                jsonModel.Top = BoldReports.RDL.Internal.PixelUtil.GetPixel(layoutModel.ActualTop);
                jsonModel.Width = BoldReports.RDL.Internal.PixelUtil.GetPixel(layoutModel.ActualWidth);
                jsonModel.Height = BoldReports.RDL.Internal.PixelUtil.GetPixel(layoutModel.ActualHeight);
            }

            jsonModel.IsTablixChild = this._mapmodel.IsTablixChild;
            jsonModel.IsTablixInnerChild = this._mapmodel.IsTablixInnerChild;

            // The converter's own MapProperties is reset to an empty item. It is separate from the
            // object that the returned model receives.
            this.MapProperties = new MapItem();
            // Properties are built into this local object, which becomes the returned model's
            // MapProperties. When the source has no map properties, the returned model gets an
            // empty MapItem.
            MapItem mapProperties = new MapItem();
            if (this._mapmodel.MapProperties != null)
            {
                mapProperties.ToolTip = this._mapmodel.MapProperties.ToolTip;
                if (this._mapmodel.MapProperties.Border != null)
                {
                    mapProperties.Border = this.GetBorderModel(this._mapmodel.MapProperties.Border);
                }

                if (this._mapmodel.MapProperties.Background != null)
                {
                    mapProperties.Background = this.GetBackgroundVal(this._mapmodel.MapProperties.Background);
                }

                if (this._mapmodel.MapProperties.MapViewport != null)
                {
                    mapProperties.MapViewport = this.GetMapViewportVal(this._mapmodel.MapProperties.MapViewport);
                }

                // Titles and legends are converted one per source entry, in source order.
                if (this._mapmodel.MapProperties.MapTitles != null)
                {
                    mapProperties.MapTitles = new List<MapTitleVal>();
                    foreach (BoldReports.RDL.ItemModel.MapTitleExpVal titleExp in this._mapmodel.MapProperties.MapTitles)
                    {
                        mapProperties.MapTitles.Add(this.GetMapTitleVal(titleExp));
                    }
                }

                if (this._mapmodel.MapProperties.MapLegends != null)
                {
                    mapProperties.MapLegends = new List<MapLegendVal>();
                    foreach (BoldReports.RDL.ItemModel.MapLegendExpVal maplegend in this._mapmodel.MapProperties.MapLegends)
                    {
                        mapProperties.MapLegends.Add(this.GetMapLegendExpVal(maplegend));
                    }
                }

                if (this._mapmodel.MapProperties.MapVectorLayers != null)
                {
                    mapProperties.MapPolygonLayers = new List<MapPolygonLayerVal>();
                    // Only vector layers whose LayerType is null are treated as polygon layers
                    // here. Vector layers with any other type are not added to MapPolygonLayers.
                    foreach (BoldReports.RDL.ItemModel.MapPolygonLayerExpVal polygonLayerExp in _mapmodel.MapProperties.MapVectorLayers.Where(vectorLayer => vectorLayer.LayerType == null))
                    {                        
                        mapProperties.MapPolygonLayers.Add(this.GetPolygonLayerVal(polygonLayerExp));
                    }

                    // The first polygon layer's data rows and markers are also exposed at the top
                    // level of the returned model. Later layers keep theirs only inside
                    // MapPolygonLayers.
                    if (mapProperties.MapPolygonLayers.Count > 0)
                    {
                        jsonModel.MapModelData = mapProperties.MapPolygonLayers.First().MapModelData;
                        jsonModel.MapMarkerData = mapProperties.MapPolygonLayers.First().MapMarkerData;
                    }
                }

                if (this._mapmodel.MapProperties.MapBorderSkin != null)
                {
                    mapProperties.MapBorderSkin = this.GetBorderSkin(this._mapmodel.MapProperties.MapBorderSkin);
                }

                // Tile layers are converted only when the list exists and its first entry is
                // non-null.
                if (this._mapmodel.MapProperties.MapTileLayers != null && this._mapmodel.MapProperties.MapTileLayers.FirstOrDefault() != null)
                {
                    mapProperties.MapTileLayers = this.GetMapTileLayer(this._mapmodel.MapProperties.MapTileLayers);
                }

                if (this._mapmodel.MapProperties.MapDistanceScale != null)
                {
                    mapProperties.MapDistanceScale = this.GetMapDistanceScale(this._mapmodel.MapProperties.MapDistanceScale);
                }

                if (this._mapmodel.MapProperties.MapColorScale != null)
                {
                    mapProperties.MapColorScale = this.GetMapColorScale(this._mapmodel.MapProperties.MapColorScale);
                }

                if (this._mapmodel.MapProperties.MapBorderSkin != null)
                {
                    mapProperties.MapBorderSkin = this.GetMapBorderSkin(this._mapmodel.MapProperties.MapBorderSkin);
                }

                // The remaining scalar settings are copied as they stand.
                mapProperties.AntiAliasing = this._mapmodel.MapProperties.AntiAliasing;
                mapProperties.Hidden = this._mapmodel.MapProperties.Hidden;
                mapProperties.ShadowIntensity = this._mapmodel.MapProperties.ShadowIntensity;
                mapProperties.TileLanguage = this._mapmodel.MapProperties.TileLanguage;
                mapProperties.Zindex = this._mapmodel.MapProperties.Zindex;
                mapProperties.DocumentMapLabel = this._mapmodel.MapProperties.DocumentMapLabel;
                mapProperties.PageName = this._mapmodel.MapProperties.PageName;
                mapProperties.DataSetName = this._mapmodel.MapProperties.DataSetName;
                mapProperties.MaximumTotalPointCount = this._mapmodel.MapProperties.MaximumTotalPointCount;
                mapProperties.MaximumSpatialElementCount = this._mapmodel.MapProperties.MaximumSpatialElementCount;
                mapProperties.TextAntiAliasingQuality = this._mapmodel.MapProperties.TextAntiAliasingQuality;
                // ActionInfo goes through GetActionInfo, which fills in the bookmark target on the
                // same object.
                mapProperties.ActionInfo = this.GetActionInfo(this._mapmodel.MapProperties.ActionInfo);
            }

            // The bookmark is copied even when the map has no properties.
            jsonModel.Bookmark = this._mapmodel.Bookmark;
            jsonModel.MapProperties = mapProperties;
            return jsonModel;
        }

        /// <summary>
        /// Converts a border skin with its type, background, single border and font style. Each
        /// part is converted only when present, and a null skin yields null.
        /// </summary>
        private MapBorderSkin GetBorderSkin(BoldReports.RDL.ItemModel.MapBorderSkinExpVal mapBorderSkin)
        {
            if (mapBorderSkin != null)
            {
                MapBorderSkin mapBorderSkinVal = new MapBorderSkin();
                mapBorderSkinVal.MapBorderSkinType = mapBorderSkin.MapBorderSkinType;
                if (mapBorderSkin.BackGroundExpVal != null)
                {
                    mapBorderSkinVal.BackGroundVal = this.GetBackgroundVal(mapBorderSkin.BackGroundExpVal);
                }

                if (mapBorderSkin.Border != null)
                {
                    mapBorderSkinVal.Border = this.GetBorderProperties(mapBorderSkin.Border);
                }

                if (mapBorderSkin.Style != null)
                {
                    mapBorderSkinVal.Style = this.GetFontStyleVal(mapBorderSkin.Style);
                }

                return mapBorderSkinVal;
            }

            return null;
        }

        /// <summary>
        /// Builds one tile layer per source layer, each with its converted tile list and its style.
        /// An empty source list gives an empty result list.
        /// </summary>
        private List<MapTileLayer> GetMapTileLayer(List<BoldReports.RDL.ItemModel.MapTileLayerExpVal> mapTileLayerExpVal)
        {
            List<MapTileLayer> mapVectorLayers = new List<MapTileLayer>();
            foreach (BoldReports.RDL.ItemModel.MapTileLayerExpVal tileLayerExp in mapTileLayerExpVal)
            {
                MapTileLayer tileLayer = new MapTileLayer();
                tileLayer.MapTiles = this.GetMapTile(tileLayerExp.MapTiles);
                tileLayer.TileStyle = tileLayerExp.TileStyle;
                mapVectorLayers.Add(tileLayer);
            }

            return mapVectorLayers;
        }

        /// <summary>
        /// Copies each tile's name, MIME type and tile data unchanged, keeping source order.
        /// </summary>
        private List<MapTile> GetMapTile(List<BoldReports.RDL.ItemModel.MapTileExpVal> MapTiles)
        {
            List<MapTile> mapTiles = new List<MapTile>();
            foreach (BoldReports.RDL.ItemModel.MapTileExpVal tileExp in MapTiles)
            {
                MapTile mapTile = new MapTile();
                mapTile.Name = tileExp.Name;
                mapTile.MIMEType = tileExp.MIMEType;
                mapTile.TileData = tileExp.TileData;
                mapTiles.Add(mapTile);
            }

            return mapTiles;
        }
        
        /// <summary>
        /// Converts point layers. Each layer gets its rules and its point template; when the source
        /// has points, it also gets one MapPoint per source point with that point's fields,
        /// custom-template flag and own template.
        /// </summary>
        private List<MapPointLayer> GetMapPointLayers(List<BoldReports.RDL.ItemModel.MapPointLayerExpVal> mapPointLayerExpVal)
        {
            List<MapPointLayer> mapVectorLayers = new List<MapPointLayer>();
            foreach (BoldReports.RDL.ItemModel.MapPointLayerExpVal pointLayerExp in mapPointLayerExpVal)
            {
                MapPointLayer pointLayer = new MapPointLayer();
                pointLayer.MapPointRules = this.GetMapPointRules(pointLayerExp.MapPointRules);

                if (pointLayerExp.MapPoints != null)
                {
                    List<MapPoint> mapPoints = new List<MapPoint>();
                    foreach (BoldReports.RDL.ItemModel.MapPointExpVal pointExp in pointLayerExp.MapPoints)
                    {
                        MapPoint mapPoint = new MapPoint();
                        mapPoint.MapFields = pointExp.MapFields;
                        mapPoint.UseCustomPointTemplate = pointExp.UseCustomPointTemplate;
                        mapPoint.MapPointTemplate = this.GetMapPointTemplateVal(pointExp.MapPointTemplate);
                        mapPoints.Add(mapPoint);
                    }

                    pointLayer.MapPoints = mapPoints;
                }

                pointLayer.MapPointTemplate = this.GetMapPointTemplateVal(pointLayerExp.MapPointTemplate);
                mapVectorLayers.Add(pointLayer);
            }

            return mapVectorLayers;
        }

        /// <summary>
        /// Copies a point template field by field and resolves its action, background, single
        /// border and font style through the shared converters. Null input gives null.
        /// </summary>
        private MapPointTemplate GetMapPointTemplateVal(BoldReports.RDL.ItemModel.MapPointTemplateExpVal mapPointTemplateExpVal)
        {
            if (mapPointTemplateExpVal != null)
            {
                MapPointTemplate mapPointTempalte = new MapPointTemplate();
                if (mapPointTemplateExpVal != null)
                {
                    mapPointTempalte.ActionInfo = this.GetActionInfo(mapPointTemplateExpVal.ActionInfo);
                    mapPointTempalte.BackGround = this.GetBackgroundVal(mapPointTemplateExpVal.BackGroundExpVal);
                    mapPointTempalte.Border = this.GetBorderProperties(mapPointTemplateExpVal.BorderExpval);
                    mapPointTempalte.Label = mapPointTemplateExpVal.Label;
                    mapPointTempalte.LabelPlacement = mapPointTemplateExpVal.LabelPlacement;
                    mapPointTempalte.Size = mapPointTemplateExpVal.Size;
                    mapPointTempalte.Style = this.GetFontStyleVal(mapPointTemplateExpVal.StyleExpval);
                    mapPointTempalte.ToolTip = mapPointTemplateExpVal.ToolTip;
                    mapPointTempalte.MapMarker = mapPointTemplateExpVal.Marker;
                    mapPointTempalte.Hidden = mapPointTemplateExpVal.Hidden;
                    mapPointTempalte.OffsetX = mapPointTemplateExpVal.OffsetX;
                    mapPointTempalte.OffsetY = mapPointTemplateExpVal.OffsetY;
                    mapPointTempalte.ShadowOffset = mapPointTemplateExpVal.ShadowOffset;
                }

                return mapPointTempalte;
            }

            return null;
        }

        /// <summary>
        /// Rules are produced only when a color rule exists, and then the size and marker rules are
        /// converted as well. Without a color rule the whole rules object is null.
        /// </summary>
        private MapPointRulesVal GetMapPointRules(BoldReports.RDL.ItemModel.MapPointRulesExpVal polygonLayer)
        {
            if (polygonLayer.MapColorRule != null)
            {
                MapPointRulesVal pointRules = new MapPointRulesVal();
                pointRules.MapColorRule = this.GetMapColorRuleExpVal(polygonLayer.MapColorRule);
                pointRules.MapSizeRule = this.GetMapSizeRuleExpVal(polygonLayer.MapSizeRule);
                pointRules.MapMarkerRule = this.GetMapMarkerRuleExpVal(polygonLayer.MapMarkerRule);
                return pointRules;
            }

            return null;
        }

        /// <summary>
        /// Copies the distance scale's colors and tooltip and converts its background, border and
        /// font style. Null input gives null.
        /// </summary>
        private MapDistanceScale GetMapDistanceScale(BoldReports.RDL.ItemModel.MapDistanceScaleExpVal mapDistanceScaleExpVal)
        {
            if (mapDistanceScaleExpVal != null)
            {
                MapDistanceScale mapDstScaleVal = new MapDistanceScale();
                mapDstScaleVal.BackGround = this.GetBackgroundVal(mapDistanceScaleExpVal.BackGroundExpVal);
                mapDstScaleVal.Border = this.GetBorderProperties(mapDistanceScaleExpVal.Border);
                mapDstScaleVal.ScaleBorderColor = mapDistanceScaleExpVal.ScaleBorderColor;
                mapDstScaleVal.ScaleColor = mapDistanceScaleExpVal.ScaleColor;
                mapDstScaleVal.Style = this.GetFontStyleVal(mapDistanceScaleExpVal.Style);
                mapDstScaleVal.ToolTip = mapDistanceScaleExpVal.ToolTip;
                return mapDstScaleVal;
            }

            return null;
        }

        /// <summary>
        /// Unlike most converters here, a null color scale still yields an empty MapColorScale
        /// object rather than null.
        /// </summary>
        private MapColorScale GetMapColorScale(BoldReports.RDL.ItemModel.MapColorScaleExpVal mapColorScaleExpVal)
        {
            MapColorScale mapColorCaleVal = new MapColorScale();
            if (mapColorScaleExpVal != null)
            {
                mapColorCaleVal.ColorBarBorderColor = mapColorScaleExpVal.ColorBarBorderColor;
                mapColorCaleVal.HideEndLabels = mapColorScaleExpVal.HideEndLabels;
                mapColorCaleVal.LabelBehaviour = mapColorScaleExpVal.LabelBehaviour;
                mapColorCaleVal.LabelFormat = mapColorScaleExpVal.LabelFormat;
                mapColorCaleVal.LabelInterval = mapColorScaleExpVal.LabelInterval;
                mapColorCaleVal.LabelPlacement = mapColorScaleExpVal.LabelPlacement;
                mapColorCaleVal.NoDataText = mapColorScaleExpVal.NoDataText;
                // The position enum is stored as its name text.
                mapColorCaleVal.Position = mapColorScaleExpVal.Position.ToString();
                mapColorCaleVal.RangeGapColor = mapColorScaleExpVal.RangeGapColor;
                mapColorCaleVal.TickMarkLength = mapColorScaleExpVal.TickMarkLength;
                mapColorCaleVal.ToolTip = mapColorScaleExpVal.ToolTip;
                mapColorCaleVal.ActionInfo = this.GetActionInfo(mapColorScaleExpVal.ActionInfo);
                mapColorCaleVal.BackGround = this.GetBackgroundVal(mapColorScaleExpVal.BackGroundExpVal);
                mapColorCaleVal.Border = this.GetBorderProperties(mapColorScaleExpVal.Border);
                mapColorCaleVal.BottomMargin = mapColorScaleExpVal.BottomMargin;
                mapColorCaleVal.DockOutsideViewport = mapColorScaleExpVal.DockOutsideViewport;
                mapColorCaleVal.Hidden = mapColorScaleExpVal.Hidden;
                mapColorCaleVal.HideEndLabels = mapColorScaleExpVal.HideEndLabels;
                mapColorCaleVal.LeftMargin = mapColorScaleExpVal.LeftMargin;
                mapColorCaleVal.RightMargin = mapColorScaleExpVal.RightMargin;
                mapColorCaleVal.Style = this.GetFontStyleVal(mapColorScaleExpVal.Style);
                mapColorCaleVal.TickMarkLength = mapColorScaleExpVal.TickMarkLength;
                mapColorCaleVal.ToolTip = mapColorScaleExpVal.ToolTip;                
                mapColorCaleVal.TopMargin = mapColorScaleExpVal.TopMargin;
                mapColorCaleVal.ZIndex = mapColorScaleExpVal.ZIndex;

                // Location and size are copied only when set, each keeping its own unit.
                if (mapColorScaleExpVal.MapLocation != null)
                {
                    mapColorCaleVal.MapLocation = new MapLocation();
                    mapColorCaleVal.MapLocation.Left = mapColorScaleExpVal.MapLocation.Left;
                    mapColorCaleVal.MapLocation.Top = mapColorScaleExpVal.MapLocation.Top;
                    mapColorCaleVal.MapLocation.Unit = mapColorScaleExpVal.MapLocation.Unit;
                }

                if (mapColorScaleExpVal.MapSize != null)
                {
                    mapColorCaleVal.MapSize = new MapSize();
                    mapColorCaleVal.MapSize.Height = mapColorScaleExpVal.MapSize.Height;
                    mapColorCaleVal.MapSize.Unit = mapColorScaleExpVal.MapSize.Unit;
                    mapColorCaleVal.MapSize.Width = mapColorScaleExpVal.MapSize.Width;
                }
            }

            return mapColorCaleVal;
        }

        /// <summary>
        /// Converts a border skin's type, border and font style, without its background. Null input
        /// gives null.
        /// </summary>
        private MapBorderSkin GetMapBorderSkin(BoldReports.RDL.ItemModel.MapBorderSkinExpVal mapBorderSkin)
        {
            if (mapBorderSkin != null)
            {
                MapBorderSkin mapBorderSkinVal = new MapBorderSkin();
                mapBorderSkinVal.Border = this.GetBorderProperties(mapBorderSkin.Border);
                mapBorderSkinVal.MapBorderSkinType = mapBorderSkin.MapBorderSkinType;
                mapBorderSkinVal.Style = this.GetFontStyleVal(mapBorderSkin.Style);
                return mapBorderSkinVal;
            }

            return null;
        }

        /// <summary>
        /// Converts line layers. Each gets its layer settings, its shared line template, color and
        /// size rules when present, and one MapLine per source line with that line's fields,
        /// custom-template flag and own template.
        /// </summary>
        private List<MapLineLayer> GetMapLineLayers(List<BoldReports.RDL.ItemModel.MapLineLayerExpVal> mapLineLayerExpVal)
        {
            List<MapLineLayer> mapVectorLayers = new List<MapLineLayer>();
            foreach (BoldReports.RDL.ItemModel.MapLineLayerExpVal lineLayerExp in mapLineLayerExpVal)
            {
                MapLineLayer lineLayer = new MapLineLayer();
                lineLayer.MapLayerVal = this.GetMapLayer(lineLayerExp.MapLayerExpVal);
                lineLayer.MapLineTemplate = this.GetMapLineTemplate(lineLayerExp.MapLineTemplate);

                if (lineLayerExp.MapLineRules != null)
                {
                    lineLayer.MapLineRules = new MapLineRules();
                    lineLayer.MapLineRules.MapColorRule = this.GetMapColorRuleExpVal(lineLayerExp.MapLineRules.MapColorRule);
                    lineLayer.MapLineRules.MapSizeRule = this.GetMapSizeRuleExpVal(lineLayerExp.MapLineRules.MapSizeRule);
                }

                // Lines are added to the list that the new MapLineLayer already holds. The loop
                // runs only when the first source line is non-null.
                if (lineLayerExp.MapLines.FirstOrDefault() != null)
                {
                    foreach (BoldReports.RDL.ItemModel.MapLineExpVal mapLineExp in lineLayerExp.MapLines)
                    {
                        MapLine mapLineVal = new MapLine();
                        mapLineVal.MapFields = mapLineExp.MapFields;
                        mapLineVal.MapLineTemplate = this.GetMapLineTemplate(mapLineExp.MapLineTemplate);
                        mapLineVal.UseCustomLineTemplate = mapLineExp.UseCustomLineTemplate;
                        lineLayer.MapLines.Add(mapLineVal);
                    }
                }

                mapVectorLayers.Add(lineLayer);
            }

            return mapVectorLayers;
        }

        /// <summary>
        /// Copies a line template, including width and offsets, and resolves its action,
        /// background, border and style. Null input gives null.
        /// </summary>
        private MapLineTemplate GetMapLineTemplate(BoldReports.RDL.ItemModel.MapLineTemplateExpVal MapLineTemplateExpVal)
        {
            if (MapLineTemplateExpVal != null)
            {
                MapLineTemplate mapLineTemplate = new MapLineTemplate();
                mapLineTemplate.ActionInfo = this.GetActionInfo(MapLineTemplateExpVal.ActionInfo);
                mapLineTemplate.BackGround = this.GetBackgroundVal(MapLineTemplateExpVal.BackGroundExpVal);
                mapLineTemplate.Border = this.GetBorderProperties(MapLineTemplateExpVal.BorderExpval);
                mapLineTemplate.Hidden = MapLineTemplateExpVal.Hidden;
                mapLineTemplate.Label = MapLineTemplateExpVal.Label;
                mapLineTemplate.LabelPlacement = MapLineTemplateExpVal.LabelPlacement;
                mapLineTemplate.OffsetX = MapLineTemplateExpVal.OffsetX;
                mapLineTemplate.OffsetY = MapLineTemplateExpVal.OffsetY;
                mapLineTemplate.ShadowOffset = MapLineTemplateExpVal.ShadowOffset;
                mapLineTemplate.Style = this.GetFontStyleVal(MapLineTemplateExpVal.StyleExpval);
                mapLineTemplate.ToolTip = MapLineTemplateExpVal.ToolTip;
                mapLineTemplate.Width = MapLineTemplateExpVal.Width;
                return mapLineTemplate;
            }

            return null;
        }

        /// <summary>
        /// Changes and returns the same action object. When it has a bookmark link, the report
        /// model resolves that link into BookmarkInfo. This relies on _mapmodel having been set by
        /// GetModel; a null action is returned as null.
        /// </summary>
        private BoldReports.ItemModels.ReportActionInfoExpVal GetActionInfo(BoldReports.ItemModels.ReportActionInfoExpVal actionInfo)
        {
            if (actionInfo != null && !string.IsNullOrEmpty(actionInfo.BookmarkLink))
            {
                actionInfo.BookmarkInfo = this._mapmodel.Model.GetBookMarkLink(actionInfo.BookmarkLink);
            }

            return actionInfo;
        }

        /// <summary>
        /// Copies a vector layer's zoom limits, name, transparency and visibility mode. Null input
        /// gives null.
        /// </summary>
        private MapLayer GetMapLayer(BoldReports.RDL.ItemModel.MapLayerExpVal mapLayerExpVal)
        {
            if (mapLayerExpVal != null)
            {
                MapLayer map = new MapLayer();
                map.MaximumZoom = mapLayerExpVal.MaximumZoom;
                map.MinimumZoom = mapLayerExpVal.MinimumZoom;
                map.Name = mapLayerExpVal.Name;
                map.Transparency = mapLayerExpVal.Transparency;
                map.VisibilityMode = mapLayerExpVal.VisibilityMode;
                return map;
            }

            return null;
        }

        /// <summary>
        /// Converts a legend. A missing name becomes "Legend_1" and a missing legend mode becomes
        /// "Default"; the layout and position enums become their name text.
        /// </summary>
        private MapLegendVal GetMapLegendExpVal(BoldReports.RDL.ItemModel.MapLegendExpVal maplegend)
        {
            MapLegendVal mapVal = new MapLegendVal();
            mapVal.Name = maplegend.Name != null ? maplegend.Name : "Legend_1";
            mapVal.Hidden = maplegend.Hidden;
            mapVal.ActionInfo = this.GetActionInfo(maplegend.ActionInfo);
            mapVal.Layout = maplegend.Layout.ToString();
            mapVal.DockOutsideViewport = maplegend.DockOutsideViewport;
            mapVal.AutoFitTextDisabled = maplegend.AutoFitTextDisabled;
            mapVal.MinFontSize = maplegend.MinFontSize;
            mapVal.InterlacedRows = maplegend.InterlacedRows;
            mapVal.EquallySpacedItems = maplegend.EquallySpacedItems;
            mapVal.InterlacedRowsColor = maplegend.InterlacedRowsColor;
            mapVal.TextWrapThreshold = maplegend.TextWrapThreshold;
            mapVal.Position = maplegend.Position.ToString();
            mapVal.LegendMode = maplegend.LegendMode != null ? maplegend.LegendMode : "Default";
            mapVal.BottomMargin = maplegend.BottomMargin;
            mapVal.TopMargin = maplegend.TopMargin;
            mapVal.RightMargin = maplegend.RightMargin;
            mapVal.LeftMargin = maplegend.LeftMargin;
            if (maplegend.MapSize != null)
            {
                mapVal.MapSize = new MapSize() { Height = maplegend.MapSize.Height, Width = maplegend.MapSize.Width, Unit = maplegend.MapSize.Unit };
            }

            // The legend title is built only when present, and its background and style are
            // converted only when set.
            if (maplegend.MapLegendTitle != null)
            {
                mapVal.MapLegendTitle = new MapLegendTitleVal();
                mapVal.MapLegendTitle.Caption = maplegend.MapLegendTitle.Caption;
                mapVal.MapLegendTitle.TitleSeparatorColor = maplegend.MapLegendTitle.TitleSeparatorColor;
                mapVal.MapLegendTitle.TitleSeparator = maplegend.MapLegendTitle.TitleSeparatorColor;
                if (maplegend.MapLegendTitle.BackGroundExpVal != null)
                {
                    mapVal.MapLegendTitle.BackGroundExpVal = this.GetBackgroundVal(maplegend.MapLegendTitle.BackGroundExpVal);
                }

                if (maplegend.MapLegendTitle.Style != null)
                {
                    mapVal.MapLegendTitle.Style = this.GetFontStyleVal(maplegend.MapLegendTitle.Style);
                }
            }

            // The legend's border and background are copied only when the legend has a style, so a
            // legend without a style gets none of the three.
            if (maplegend.Style != null)
            {
                mapVal.Border = this.GetBorderProperties(maplegend.Border);
                mapVal.BackGround = this.GetBackgroundVal(maplegend.BackGroundExpVal);
                mapVal.Style = this.GetFontStyleVal(maplegend.Style);
            }

            return mapVal;
        }

        /// <summary>
        /// Converts a map title. Border, background and style are set only when present, the
        /// position becomes its enum name, and null input gives null.
        /// </summary>
        private MapTitleVal GetMapTitleVal(BoldReports.RDL.ItemModel.MapTitleExpVal titleExp)
        {
            if (titleExp != null)
            {
                MapTitleVal title = new MapTitleVal();
                if (titleExp.Border != null)
                {
                    title.Border = this.GetBorderProperties(titleExp.Border);
                }

                if (titleExp.BackGroundExpVal != null)
                {
                    title.BackGround = this.GetBackgroundVal(titleExp.BackGroundExpVal);
                }

                if (titleExp.Style != null)
                {
                    title.Style = this.GetFontStyleVal(titleExp.Style);
                }

                title.Name = titleExp.Name;
                title.Position = titleExp.Position.ToString();
                title.Text = titleExp.Text;
                title.ToolTip = titleExp.ToolTip;
                title.Hidden = titleExp.Hidden;
                return title;
            }

            return null;
        }

        /// <summary>
        /// Picks one property from every data row by path name. "ColorValue", "BubbleValue" and
        /// "BubbleColorValue" select those properties, while null or any other path selects Value;
        /// for example, a path of "Size" returns every row's Value.
        /// </summary>
        private List<object> GetData(List<ReportingMapData> mapModelData, string path)
        {
            List<object> modelDatas = null;
            if (path == null)
            {
                modelDatas = mapModelData.Select(data => data.Value).ToList();
            }
            else if (path == "ColorValue")
            {
                modelDatas = mapModelData.Select(data => data.ColorValue).ToList();
            }
            else if (path == "BubbleValue")
            {
                modelDatas = mapModelData.Select(data => data.BubbleValue).ToList();
            }
            else if (path == "BubbleColorValue")
            {
                modelDatas = mapModelData.Select(data => data.BubbleColorValue).ToList();
            }
            else
            {
                modelDatas = mapModelData.Select(data => data.Value).ToList();
            }

            return modelDatas;
        }

        /// <summary>
        /// Converts one polygon layer in a fixed order: wrap the data rows, load shapes and center
        /// points, apply templates and field paths, build the shape and bubble color mappings,
        /// clear the rows' processed-data links, then build one marker per row. The color mapping
        /// steps must run before the marker step, because the bubble mapping writes color text back
        /// into the center-point color rule's distribution results, and the marker step reads them.
        /// </summary>
        private MapPolygonLayerVal GetPolygonLayerVal(BoldReports.RDL.ItemModel.MapPolygonLayerExpVal polygonLayer)
        {
            List<BoldReports.ItemModels.ReportingMapData> modelData = polygonLayer.MapModelData;
            // The matching expression layer is found by name. First throws
            // InvalidOperationException when no layer has this name.
            BoldReports.RDL.ItemModel.MapPolygonLayerExp polygonLayerExp = this._mapmodel.mapPropertiesExp.MapVectorLayersExp.Where(expLayer => expLayer.Name == polygonLayer.Name).First() as BoldReports.RDL.ItemModel.MapPolygonLayerExp;
            MapPolygonLayerVal polygonLayerValue = new MapPolygonLayerVal();
            List<MapPolygonLayerValData> polygonLayerValData = new List<MapPolygonLayerValData>();
            System.Drawing.Color polygonBackgroundColor;
            // Each data row is wrapped so that the color mapping step can later set range values
            // on the wrapper that belongs to that row.
            foreach (BoldReports.ItemModels.ReportingMapData data in modelData)
            {
                MapPolygonLayerValData val = new MapPolygonLayerValData(data);
                polygonLayerValData.Add(val);
            }

            polygonLayerValue.MapModelData = polygonLayerValData;
            // A shapefile source takes precedence over inline polygons. When neither exists, no
            // ShapeDataConverter runs and MapFields is left unset.
            if (polygonLayer.MapSpatialData != null && polygonLayer.MapSpatialData.MapShapefile != null)
            {
                using (ShapeDataConverter converter = new ShapeDataConverter() { CommonProperties = this._mapmodel != null ? this._mapmodel.Model.CommonProperties : null })
                {
                    // An absolute URI source, such as a file URI, is turned into a local file
                    // path. A relative source is passed to the converter as written.
                    System.Uri source = new System.Uri(polygonLayer.MapSpatialData.MapShapefile.Source, System.UriKind.RelativeOrAbsolute);
                    converter.ShapeFileLocation = source.IsAbsoluteUri ? source.LocalPath : polygonLayer.MapSpatialData.MapShapefile.Source;
                    Dictionary<string, object> polygons = converter.GetShapeJsonData();
                    this._polygonCenterPoints = converter.GetCenterPoints();
                    // The converter's dictionary is copied into a new one before the converter is
                    // disposed at the end of the using block.
                    polygonLayerValue.MapFields = new Dictionary<string, object>(polygons);
                }
            }

            else if (polygonLayer.MapPolygons != null && polygonLayer.MapPolygons.Count > 0)
            {
                // Inline polygons are handed to the converter as their field dictionaries, in
                // polygon order, with ShapeData set to "VectorData" instead of a file location.
                IEnumerable<Dictionary<string, object>> shapeValues = polygonLayer.MapPolygons.Select(t => t.MapFields);
                using (ShapeDataConverter converter = new ShapeDataConverter() { CommonProperties = this._mapmodel != null ? this._mapmodel.Model.CommonProperties : null })
                {
                    converter.ShapeValues = shapeValues;
                    converter.ShapeData = "VectorData";
                    Dictionary<string, object> polygons = converter.GetShapeJsonData();
                    this._polygonCenterPoints = converter.GetCenterPoints();
                    polygonLayerValue.MapFields = new Dictionary<string, object>(polygons);
                }
            }

            // Shapes default to a white fill. A polygon template with a background replaces it
            // with that color as parsed by ConvertFromInvariantString, where an unreadable color
            // becomes transparent.
            polygonBackgroundColor = System.Drawing.Color.White;
            if (polygonLayer.MapPolygonTemplate != null)
            {
                polygonLayerValue.MapPolygonTemplate = this.GetMapPolygonTemplateExpVal(polygonLayer.MapPolygonTemplate);
                if (polygonLayerValue.MapPolygonTemplate.BackGround != null)
                {
                    polygonBackgroundColor = this.ConvertFromInvariantString(polygonLayerValue.MapPolygonTemplate.BackGround.BackgroundColor);
                }
            }

            if (polygonLayer.MapCenterPointTemplate != null)
            {
                polygonLayerValue.MapCenterPointTemplate = this.GetMapPointTemplateVal(polygonLayer.MapCenterPointTemplate);
            }

            // Shape values are read from each row's "Value" property.
            polygonLayerValue.ShapeSettings = new ShapeData();
            polygonLayerValue.ShapeSettings.ShapeValuePath = "Value";
            // When binding field pairs exist, the layer gets a single pair whose field name is
            // "ShapeMapField", whatever the source pairs contain.
            if (polygonLayerExp.MapBindingFieldPairs != null)
            {
                polygonLayerValue.MapBindingFieldPairs = new BoldReports.RDL.DOM.MapBindingFieldPair();
                polygonLayerValue.MapBindingFieldPairs.FieldName = "ShapeMapField";
            }

            // A label path is set only when the template has a non-empty label and ShowLabel is
            // not explicitly False, so both Auto and True show labels.
            if (polygonLayer.MapPolygonTemplate != null && !string.IsNullOrEmpty(polygonLayer.MapPolygonTemplate.Label) && polygonLayer.MapPolygonTemplate.ShowLabel != BoldReports.RDL.DOM.BooleanOptions.False)
            {
                polygonLayerValue.ShapeSettings.LabelPath = "DisplayLabel";
            }

            // A tooltip path is set only when the polygon template has a non-empty tooltip.
            if (polygonLayer.MapPolygonTemplate != null && !string.IsNullOrEmpty(polygonLayer.MapPolygonTemplate.ToolTip))
            {
                polygonLayerValue.ShapeSettings.ToolTipPath = "ToolTipPath";
            }

            // The shape color path is "DataValue" by default, "ColorValue" when the color rule has
            // a data value, and "RangeColorValue" when the rule has distribution results. The last
            // check wins, so a rule with both uses "RangeColorValue".
            string shapeColorValuePath = "DataValue";
            BoldReports.RDL.ItemModel.MapColorRuleExpVal colorRule = null;
            if (polygonLayer.MapPolygonRules != null)
            {
                colorRule = polygonLayer.MapPolygonRules.MapColorRule;
            }

            // Returns null when the rule has no distribution results. Otherwise it also sets each
            // row wrapper's RangeColorValue to the value of the bucket the row falls in.
            polygonLayerValue.ShapeColorMappings = this.GetColorMapping(colorRule, polygonLayerValData, dataProperty: "RangeColorValue", mappingItemType: "ShapeColorMappings");
            // The fill is stored as #AARRGGBB text, so white becomes "#FFFFFFFF".
            polygonLayerValue.ShapeSettings.Fill = this.GetColorString(polygonBackgroundColor);
            if (colorRule != null && colorRule.DataValue != null)
            {
                shapeColorValuePath = "ColorValue";
            }

            if (colorRule != null && colorRule.DistributionResult != null && colorRule.DistributionResult.Count > 0)
            {
                shapeColorValuePath = "RangeColorValue";
            }

            polygonLayerValue.ShapeSettings.ShapeColorValuePath = shapeColorValuePath;
            // Center point rules turn on bubbles. Their color path is "DataValue" by default and
            // "BubbleColorValue" with a data value. It becomes "RangeBubbleColor" only when the
            // rule has both a data value and distribution results, which differs from the shape
            // path above.
            if (polygonLayer.MapCenterPointRules != null)
            {
                polygonLayerValue.MapCenterPointRules = new MapPointRulesVal();
                polygonLayerValue.BubbleSettings = new ShapeData();
                string bubbleColorValuePath = "DataValue";
                colorRule = polygonLayer.MapCenterPointRules.MapColorRule;
                if (colorRule != null && colorRule.DataValue != null)
                {
                    bubbleColorValuePath = "BubbleColorValue";

                    if (colorRule.DistributionResult != null && colorRule.DistributionResult.Count > 0)
                    {
                        bubbleColorValuePath = "RangeBubbleColor";
                    }
                }

                // colorRule now refers to the center point color rule, so the bubble mapping and
                // the later marker lookups use the same distribution results.
                polygonLayerValue.MapCenterPointRules.MapColorRule = this.GetMapColorRuleExpVal(colorRule);
                polygonLayerValue.BubbleSettings.ColorValuePath = bubbleColorValuePath;
                // Besides building the mappings, this call writes each bucket's color text into
                // its MatchValue, which GetDistributionResults reads later when coloring markers.
                polygonLayerValue.BubbleColorMappings = this.GetColorMapping(colorRule, polygonLayerValData, dataProperty: "RangeBubbleColor", mappingItemType: "BubbleColorMappings");
                if (polygonLayer.MapCenterPointRules.MapMarkerRule != null)
                {
                    polygonLayerValue.MapCenterPointRules.MapMarkerRule = this.GetMapMarkerRuleExpVal(polygonLayer.MapCenterPointRules.MapMarkerRule);
                }

                if (polygonLayer.MapCenterPointRules.MapSizeRule != null)
                {
                    polygonLayerValue.MapCenterPointRules.MapSizeRule = this.GetMapSizeRuleExpVal(polygonLayer.MapCenterPointRules.MapSizeRule);
                    // A size rule makes bubble sizes read from "BubbleValuePath".
                    polygonLayerValue.BubbleSettings.ValuePath = "BubbleValuePath";
                }
            }

            // Processed-data links are cleared only at this point, because both GetColorMapping
            // calls above find each row's wrapper through ProcesedData.
            foreach (MapPolygonLayerValData data in polygonLayerValData)
            {
                data.ProcesedData = null;
            }

            // Markers are built only for layers with a center point template. Without one,
            // MapMarkerData stays unset.
            if (polygonLayer.MapCenterPointTemplate != null)
            {
                BoldReports.RDL.ItemModel.MapPointTemplateExpVal pointTemplate = polygonLayer.MapCenterPointTemplate;
                BoldReports.RDL.ItemModel.MapPointRulesExpVal pointRules = polygonLayer.MapCenterPointRules;
                List<BoldReports.ItemModels.ReportingMapData> datas = polygonLayer.MapModelData;
                List<MapMarkerValData> mapMarkers = new List<MapMarkerValData>();
                Dictionary<object, object> mapMarkerRules = new Dictionary<object, object>();
                Dictionary<object, object> mapSizeRules = new Dictionary<object, object>();
                Dictionary<object, object> polygonColorRules = new Dictionary<object, object>();
                // Each rule with distribution results becomes a lookup from a row's Value to its
                // bucket result. Marker and color rules map to MatchValue; the size rule maps to
                // the bucket's Value.
                if (pointRules != null)
                {
                    if (pointRules.MapMarkerRule != null && pointRules.MapMarkerRule.DistributionResult != null && pointRules.MapMarkerRule.DistributionResult.Count > 0)
                    {
                        mapMarkerRules = this.GetDistributionResults(pointRules.MapMarkerRule.DistributionResult);
                    }

                    if (pointRules.MapSizeRule != null && pointRules.MapSizeRule.DistributionResult != null && pointRules.MapSizeRule.DistributionResult.Count > 0)
                    {
                        mapSizeRules = this.GetDistributionResults(pointRules.MapSizeRule.DistributionResult, ruleName: "sizerule");
                    }

                    if (pointRules.MapColorRule != null && pointRules.MapColorRule.DistributionResult != null && pointRules.MapColorRule.DistributionResult.Count > 0)
                    {
                        polygonColorRules = this.GetDistributionResults(pointRules.MapColorRule.DistributionResult);
                    }
                }

                // Rows and polygons are paired by index, so row i is drawn at polygon i.
                // MapPolygons needs at least as many entries as MapModelData.
                for (int i = 0; i < datas.Count; ++i)
                {
                    BoldReports.RDL.ItemModel.MapPolygonExpVal polygon = polygonLayer.MapPolygons[i];
                    MapMarkerValData marker = new MapMarkerValData();
                    marker.ToolTipPath = datas[i].BubbleToolTipPath;
                    marker.Value = datas[i].Value;
                    // Marker color comes first from the color rule lookup, where a stored
                    // "#FFFFFF" becomes "Transparent". Rows with no match fall back to the
                    // template background color, and with neither the color stays unset.
                    if (polygonColorRules != null && polygonColorRules.Count > 0 && polygonColorRules.ContainsKey(datas[i].Value) && polygonColorRules[datas[i].Value] != null)
                    {
                        if (polygonColorRules[datas[i].Value].ToString() == "#FFFFFF")
                        {
                            marker.Color = "Transparent";
                        }
                        else
                        {
                            marker.Color = polygonColorRules[datas[i].Value];
                        }
                    }
                    else if (pointTemplate.BackGroundExpVal != null)
                    {
                        marker.Color = pointTemplate.BackGroundExpVal.BackgroundColor;
                    }

                    // When marker rules exist, a row found in the lookup with a MapMarkerExpVal
                    // takes that marker's style and, if present, its image; a row missing from the
                    // lookup gets style "None". Without marker rules, the template marker applies.
                    if (mapMarkerRules != null && mapMarkerRules.Count > 0)
                    {
                        if (mapMarkerRules.ContainsKey(datas[i].Value) && mapMarkerRules[datas[i].Value] != null)
                        {
                            BoldReports.RDL.ItemModel.MapMarkerExpVal mapMarkerExp = mapMarkerRules[datas[i].Value] as BoldReports.RDL.ItemModel.MapMarkerExpVal;
                            if (mapMarkerExp != null)
                            {
                                marker.MapMarkerStyle = mapMarkerExp.MapMarkerStyle.ToString();
                                if (mapMarkerExp.MapMarkerImage != null)
                                {
                                    marker.ImagePath = mapMarkerExp.MapMarkerImage.Value;
                                }
                            }
                        }
                        else
                        {
                            marker.MapMarkerStyle = "None";
                        }
                    }
                    else
                    {
                        if (pointTemplate.Marker != null)
                        {
                            if (pointTemplate.Marker.MapMarkerImage != null)
                            {
                                marker.ImagePath = pointTemplate.Marker.MapMarkerImage.Value;
                            }

                            marker.MapMarkerStyle = pointTemplate.Marker.MapMarkerStyle.ToString();
                        }
                    }

                    // The size comes from the size rule's bucket value, parsed by double.Parse
                    // under the current culture; otherwise it comes from the template size. For
                    // example, a bucket value of 12 gives a size of 12.
                    if (mapSizeRules != null && mapSizeRules.Count > 0 && mapSizeRules.ContainsKey(datas[i].Value))
                    {
                        marker.Size = double.Parse(mapSizeRules[datas[i].Value].ToString());
                    }
                    else
                    {
                        marker.Size = pointTemplate.Size;
                    }

                    // Explicit latitude and longitude on the row take priority. Otherwise the
                    // center point stored under the row index text (for example "0" for the first
                    // row) supplies x as longitude and y as latitude. With neither, the position
                    // stays unset.
                    if (datas[i].Latitude != null && datas[i].Longitude != null)
                    {
                        marker.LongitudeValuePath = datas[i].Longitude;
                        marker.LatitudeValuePath = datas[i].Latitude;
                    }
                    else if (this._polygonCenterPoints != null && this._polygonCenterPoints.Count > 0)
                    {
                        Dictionary<string, object> centerPoint = this._polygonCenterPoints[i.ToString()] as Dictionary<string, object>;
                        marker.LongitudeValuePath = centerPoint["x"];
                        marker.LatitudeValuePath = centerPoint["y"];
                    }

                    // A polygon with its own custom center point template overrides size and
                    // tooltip, and also marker style, image and color when they are set. These
                    // overrides apply after all the rule-based values.
                    if (polygon.UseCustomCenterPointTemplate && polygon.MapCenterPointTemplate != null)
                    {
                        BoldReports.RDL.ItemModel.MapPointTemplateExpVal pointTempate = polygon.MapCenterPointTemplate;
                        marker.Size = pointTempate.Size;
                        if (pointTempate.Marker != null)
                        {
                            if (pointTempate.Marker.MapMarkerImage != null)
                            {
                                marker.ImagePath = pointTempate.Marker.MapMarkerImage.Value;
                            }

                            marker.MapMarkerStyle = pointTempate.Marker.MapMarkerStyle.ToString();
                        }

                        if (pointTempate.BackGroundExpVal != null)
                        {
                            marker.Color = pointTempate.BackGroundExpVal.BackgroundColor;
                        }

                        marker.ToolTipPath = pointTempate.ToolTip;
                    }

                    mapMarkers.Add(marker);
                }

                polygonLayerValue.MapMarkerData = mapMarkers;
            }

            return polygonLayerValue;
        }

        /// <summary>
        /// Copies a size rule: the bucket count as text, its buckets' start and end values, and the
        /// start and end sizes as pixel values when set. The rule must be non-null.
        /// </summary>
        private MapSizeRuleVal GetMapSizeRuleExpVal(BoldReports.RDL.ItemModel.MapSizeRuleExpVal mapSizeRuleExp)
        {
            MapSizeRuleVal mapSizeRuleVal = new MapSizeRuleVal();
            mapSizeRuleVal.BucketCount = mapSizeRuleExp.BucketCount.ToString();
            mapSizeRuleVal.DataValue = mapSizeRuleExp.DataValue;
            mapSizeRuleVal.DistributionType = mapSizeRuleExp.DistributionType;
            mapSizeRuleVal.StartValue = mapSizeRuleExp.StartValue;
            mapSizeRuleVal.EndValue = mapSizeRuleExp.EndValue;
            mapSizeRuleVal.LegendName = mapSizeRuleExp.LegendName;
            mapSizeRuleVal.LegendText = mapSizeRuleExp.LegendText;
            if (mapSizeRuleExp.MapBuckets != null && mapSizeRuleExp.MapBuckets.Count > 0)
            {
                mapSizeRuleVal.MapBuckets = new List<MapBucketVal>();
                foreach (BoldReports.RDL.ItemModel.MapBucketExpVal bucketExp in mapSizeRuleExp.MapBuckets)
                {
                    MapBucketVal mapBucketVal = new MapBucketVal();
                    mapBucketVal.StartValue = bucketExp.StartValue;
                    mapBucketVal.EndValue = bucketExp.EndValue;
                    mapSizeRuleVal.MapBuckets.Add(mapBucketVal);
                }
            }

            if (mapSizeRuleExp.StartSize != null)
            {
                mapSizeRuleVal.StartSize = mapSizeRuleExp.StartSize.PixelValue;
            }

            if (mapSizeRuleExp.EndSize != null)
            {
                mapSizeRuleVal.EndSize = mapSizeRuleExp.EndSize.PixelValue;
            }

            return mapSizeRuleVal;
        }

        /// <summary>
        /// Converts a center point template field by field, in the same way GetMapPointTemplateVal
        /// handles point templates. Null input gives null.
        /// </summary>
        private MapPointTemplate GetMapCenterPointTemplate(BoldReports.RDL.ItemModel.MapPointTemplateExpVal mapPointTemplateExpVal)
        {
            if (mapPointTemplateExpVal != null)
            {
                MapPointTemplate mapPointTemplate = new MapPointTemplate();
                mapPointTemplate.ActionInfo = this.GetActionInfo(mapPointTemplateExpVal.ActionInfo);
                mapPointTemplate.BackGround = this.GetBackgroundVal(mapPointTemplateExpVal.BackGroundExpVal);
                mapPointTemplate.Border = this.GetBorderProperties(mapPointTemplateExpVal.BorderExpval);
                mapPointTemplate.Hidden = mapPointTemplateExpVal.Hidden;
                mapPointTemplate.Label = mapPointTemplateExpVal.Label;
                mapPointTemplate.LabelPlacement = mapPointTemplateExpVal.LabelPlacement;
                mapPointTemplate.OffsetX = mapPointTemplateExpVal.OffsetX;
                mapPointTemplate.OffsetY = mapPointTemplateExpVal.OffsetY;
                mapPointTemplate.ShadowOffset = mapPointTemplateExpVal.ShadowOffset;
                mapPointTemplate.Style = this.GetFontStyleVal(mapPointTemplateExpVal.StyleExpval);
                mapPointTemplate.ToolTip = mapPointTemplateExpVal.ToolTip;
                mapPointTemplate.Size = mapPointTemplateExpVal.Size;
                mapPointTemplate.MapMarker = mapPointTemplateExpVal.Marker;
                return mapPointTemplate;
            }

            return null;
        }

        /// <summary>
        /// Copies a marker rule: the bucket count as text, its buckets, and each marker's style
        /// name together with the image source, value and MIME type when an image is set. The rule
        /// must be non-null.
        /// </summary>
        private MapMarkerRuleVal GetMapMarkerRuleExpVal(BoldReports.RDL.ItemModel.MapMarkerRuleExpVal mapMarkerRuleExp)
        {
            MapMarkerRuleVal mapMarkerRuleVal = new MapMarkerRuleVal();
            mapMarkerRuleVal.BucketCount = mapMarkerRuleExp.BucketCount.ToString();
            mapMarkerRuleVal.DataValue = mapMarkerRuleExp.DataValue;
            mapMarkerRuleVal.DistributionType = mapMarkerRuleExp.DistributionType;
            mapMarkerRuleVal.StartValue = mapMarkerRuleExp.StartValue;
            mapMarkerRuleVal.EndValue = mapMarkerRuleExp.EndValue;
            mapMarkerRuleVal.LegendName = mapMarkerRuleExp.LegendName;
            mapMarkerRuleVal.LegendText = mapMarkerRuleExp.LegendText;
            if (mapMarkerRuleExp.MapBuckets != null && mapMarkerRuleExp.MapBuckets.Count > 0)
            {
                mapMarkerRuleVal.MapBuckets = new List<MapBucketVal>();
                foreach (BoldReports.RDL.ItemModel.MapBucketExpVal bucketExp in mapMarkerRuleExp.MapBuckets)
                {
                    MapBucketVal mapBucketVal = new MapBucketVal();
                    mapBucketVal.StartValue = bucketExp.StartValue;
                    mapBucketVal.EndValue = bucketExp.EndValue;
                    mapMarkerRuleVal.MapBuckets.Add(mapBucketVal);
                }
            }

            if (mapMarkerRuleExp.MapMarkers != null)
            {
                mapMarkerRuleVal.MapMarkers = new List<MapMarkerVal>();
                foreach (BoldReports.RDL.ItemModel.MapMarkerExpVal mapMarkersExp in mapMarkerRuleExp.MapMarkers)
                {
                    MapMarkerVal mapMarkerVal = new MapMarkerVal();
                    if (mapMarkersExp.MapMarkerImage != null)
                    {
                        mapMarkerVal.MapMarkerImageVal = new MapMarkerImageVal();
                        mapMarkerVal.MapMarkerImageVal.Source = mapMarkersExp.MapMarkerImage.Source;
                        mapMarkerVal.MapMarkerImageVal.Value = mapMarkersExp.MapMarkerImage.Value;
                        mapMarkerVal.MapMarkerImageVal.MIMEType = mapMarkersExp.MapMarkerImage.MIMEType;
                    }

                    mapMarkerVal.MapMarkerStyle = mapMarkersExp.MapMarkerStyle.ToString();
                    mapMarkerRuleVal.MapMarkers.Add(mapMarkerVal);
                }
            }

            return mapMarkerRuleVal;
        }

        /// <summary>
        /// Copies a color rule but keeps only one color source, checked in the order range rule,
        /// then palette, then custom colors. A rule with a range rule therefore drops any palette.
        /// Null input gives null.
        /// </summary>
        private MapColorRuleVal GetMapColorRuleExpVal(BoldReports.RDL.ItemModel.MapColorRuleExpVal mapColorRuleExp)
        {
            if (mapColorRuleExp == null)
            {
                return null;
            }

            MapColorRuleVal mapColorVal = new MapColorRuleVal();
            mapColorVal.BucketCount = mapColorRuleExp.BucketCount.ToString();
            mapColorVal.DataValue = mapColorRuleExp.DataValue;
            mapColorVal.DistributionType = mapColorRuleExp.DistributionType;
            mapColorVal.StartValue = mapColorRuleExp.StartValue;
            mapColorVal.EndValue = mapColorRuleExp.EndValue;
            mapColorVal.LegendName = mapColorRuleExp.LegendName;
            mapColorVal.LegendText = mapColorRuleExp.LegendText;
            if (mapColorRuleExp.MapBuckets != null && mapColorRuleExp.MapBuckets.Count > 0)
            {
                mapColorVal.MapBuckets = new List<MapBucketVal>();
                foreach (BoldReports.RDL.ItemModel.MapBucketExpVal bucketExp in mapColorRuleExp.MapBuckets)
                {
                    MapBucketVal mapBucketVal = new MapBucketVal();
                    mapBucketVal.StartValue = bucketExp.StartValue;
                    mapBucketVal.EndValue = bucketExp.EndValue;
                    mapColorVal.MapBuckets.Add(mapBucketVal);
                }
            }

            if (mapColorRuleExp.MapColorRangeRule != null)
            {
                mapColorVal.MapColorRangeRule = new MapColorRangeRuleVal();
                mapColorVal.MapColorRangeRule.StartColor = mapColorRuleExp.MapColorRangeRule.StartColor;
                mapColorVal.MapColorRangeRule.EndColor = mapColorRuleExp.MapColorRangeRule.EndColor;
                mapColorVal.MapColorRangeRule.MiddleColor = mapColorRuleExp.MapColorRangeRule.MiddleColor;
            }
            else if (mapColorRuleExp.ColorPalette != null)
            {
                mapColorVal.ColorPalette = new MapColorPaletteRuleVal();
                mapColorVal.ColorPalette.Palette = mapColorRuleExp.ColorPalette.Palette.ToString();
            }
            else if (mapColorRuleExp.MapCustomColors != null)
            {
                mapColorVal.MapCustomColors = new List<string>();
                foreach (string color in mapColorRuleExp.MapCustomColors)
                {
                    mapColorVal.MapCustomColors.Add(color);
                }
            }

            return mapColorVal;
        }

        /// <summary>
        /// Converts a polygon template. ShowLabel is true only when the label is non-null and the
        /// source setting is Auto or True. A null template still yields an empty template object.
        /// </summary>
        private MapPolygonTemplateVal GetMapPolygonTemplateExpVal(BoldReports.RDL.ItemModel.MapPolygonTemplateExpVal mapPolygonTemplate)
        {
            MapPolygonTemplateVal polygonTemplateVal = new MapPolygonTemplateVal();
            if (mapPolygonTemplate != null)
            {
                polygonTemplateVal.Border = this.GetBorderProperties(mapPolygonTemplate.BorderExpval);
                polygonTemplateVal.BackGround = this.GetBackgroundVal(mapPolygonTemplate.BackGroundExpVal);
                polygonTemplateVal.Style = this.GetFontStyleVal(mapPolygonTemplate.StyleExpval);
                polygonTemplateVal.Label = mapPolygonTemplate.Label;
                polygonTemplateVal.LabelPlacement = mapPolygonTemplate.LabelPlacement.ToString();
                polygonTemplateVal.CenterPointOffsetX = mapPolygonTemplate.CenterPointOffsetX;
                polygonTemplateVal.CenterPointOffsetY = mapPolygonTemplate.CenterPointOffsetY;
                polygonTemplateVal.ToolTip = mapPolygonTemplate.ToolTip;
                polygonTemplateVal.ShowLabel = polygonTemplateVal.Label == null ? false : mapPolygonTemplate.ShowLabel.ToString() == "Auto" || mapPolygonTemplate.ShowLabel.ToString() == "True";
                polygonTemplateVal.ScaleFactor = mapPolygonTemplate.ScaleFactor;
                polygonTemplateVal.ActionInfo = this.GetActionInfo(mapPolygonTemplate.ActionInfo);
                polygonTemplateVal.Hidden = mapPolygonTemplate.Hidden;
            }

            return polygonTemplateVal;
        }

        /// <summary>
        /// Overload for the expression form of a template. Only the label, label placement and
        /// tooltip are copied.
        /// </summary>
        private MapPolygonTemplateVal GetMapPolygonTemplateExpVal(BoldReports.RDL.ItemModel.MapPolygonTemplateExp mapPolygonTemplate)
        {
            MapPolygonTemplateVal polygonTemplateVal = new MapPolygonTemplateVal();
            polygonTemplateVal.Label = mapPolygonTemplate.Label;
            polygonTemplateVal.LabelPlacement = mapPolygonTemplate.LabelPlacement;
            polygonTemplateVal.ToolTip = mapPolygonTemplate.ToolTip;
            return polygonTemplateVal;
        }

        /// <summary>
        /// Copies the viewport's border, background and view only when set, plus its zoom limits
        /// and projection. The viewport itself must be non-null, which GetModel checks before
        /// calling.
        /// </summary>
        private MapViewportVal GetMapViewportVal(BoldReports.RDL.ItemModel.MapViewportExpVal mapViewportExp)
        {
            MapViewportVal mapViewportVal = new MapViewportVal();
            if (mapViewportExp.Border != null)
            {
                mapViewportVal.Border = this.GetBorderProperties(mapViewportExp.Border);
            }

            if (mapViewportExp.BackGroundExpVal != null)
            {
                mapViewportVal.BackGround = this.GetBackgroundVal(mapViewportExp.BackGroundExpVal);
            }

            if (mapViewportExp.MapView != null)
            {
                mapViewportVal.MapView = this.GetMapViewVal(mapViewportExp.MapView);
            }

            mapViewportVal.MaximumZoom = mapViewportExp.MaximumZoom;
            mapViewportVal.MinimumZoom = mapViewportExp.MinimumZoom;
            mapViewportVal.MapProjection = mapViewportExp.MapProjection;
            return mapViewportVal;
        }

        /// <summary>
        /// Copies the view's center coordinates and zoom.
        /// </summary>
        private MapViewVal GetMapViewVal(BoldReports.RDL.ItemModel.MapViewExpVal mapViewExp)
        {
            MapViewVal mapViewVal = new MapViewVal();
            mapViewVal.CenterX = mapViewExp.CenterX;
            mapViewVal.CenterY = mapViewExp.CenterY;
            mapViewVal.Zoom = mapViewExp.Zoom;
            return mapViewVal;
        }

        /// <summary>
        /// Copies format, language, text color and alignment, and the font only when present, with
        /// font style and weight as enum names. Null input gives null.
        /// </summary>
        private StyleVal GetFontStyleVal(BoldReports.RDL.ItemModel.StyleExpval styleExp)
        {
            if (styleExp != null)
            {
                StyleVal styleVal = new StyleVal();
                if (styleExp.Font != null)
                {
                    styleVal.Font = new FontVal();
                    styleVal.Font.FontFamily = styleExp.Font.FontFamily;
                    styleVal.Font.FontSize = styleExp.Font.FontSize;
                    styleVal.Font.FontStyle = styleExp.Font.FontStyle.ToString();
                    styleVal.Font.FontWeight = styleExp.Font.FontWeight.ToString();
                }

                styleVal.Format = styleExp.Format;
                styleVal.Language = styleExp.Language;
                styleVal.TextColor = styleExp.TextColor;
                styleVal.TextAlign = styleExp.TextAlign;
                return styleVal;
            }

            return null;
        }

        #region Private Methods
        /// <summary>
        /// Builds one color mapping per distribution result and sets each row wrapper's range value
        /// to its bucket's value. Colors come from a generated gradient when the rule has a range
        /// rule; otherwise each result's MatchValue is parsed as a color. Returns null when there
        /// are no distribution results. For bubble mappings, the chosen color text is written back
        /// into each result's MatchValue.
        /// </summary>
        private List<ColorMapping> GetColorMapping(BoldReports.RDL.ItemModel.MapColorRuleExpVal colorRule, List<MapPolygonLayerValData> layerValueData, string dataProperty, string mappingItemType)
        {
            if (colorRule == null || colorRule.DistributionResult == null || colorRule.DistributionResult.Count == 0)
            {
                return null;
            }

            List<BoldReports.ItemModels.DistributionResult> distributionResults = colorRule.DistributionResult;
            System.Drawing.Color[] colors = null;
            // Empty range colors default to Green, Yellow and Red for start, middle and end. The
            // gradient has BucketCount entries, and one entry is used per distribution result, in
            // order, through before_colorIndex.
            if (colorRule.MapColorRangeRule != null)
            {
                System.Drawing.Color startColor = this.ConvertFromInvariantString(string.IsNullOrEmpty(colorRule.MapColorRangeRule.StartColor) ? "Green" : colorRule.MapColorRangeRule.StartColor);
                System.Drawing.Color endColor = this.ConvertFromInvariantString(string.IsNullOrEmpty(colorRule.MapColorRangeRule.EndColor) ? "Red" : colorRule.MapColorRangeRule.EndColor);
                System.Drawing.Color middleColor = this.ConvertFromInvariantString(string.IsNullOrEmpty(colorRule.MapColorRangeRule.MiddleColor) ? "Yellow" : colorRule.MapColorRangeRule.MiddleColor);
                colors = this.GetColors(startColor, middleColor, endColor, colorRule.BucketCount);
            }

            int before_colorIndex = 0;
            List<ColorMapping> colorMappings = new List<ColorMapping>();

            // With a range rule and string color values in the first row, the values are collected
            // for sorting, so gradient colors follow the sorted order of the values rather than
            // the order of the results. The && pairs bind before ||, so each mapping type checks
            // its own property.
            if (mappingItemType == "BubbleColorMappings" && layerValueData[0].BubbleColorValue != null &&
                    layerValueData[0].BubbleColorValue.GetType() == typeof(string) || mappingItemType == "ShapeColorMappings" && layerValueData[0].ColorValue != null &&
                    layerValueData[0].ColorValue.GetType() == typeof(string))
            {
                if (colors != null)
                {
                    this._mapColorValues = new List<object>();
                }
            }

            foreach (BoldReports.ItemModels.DistributionResult distributionResult in distributionResults)
            {
                ColorMapping mapping = new ColorMapping();
                if (colors == null)
                {
                    // Without a range rule, MatchValue is read as a color name or hex text and
                    // normalized. For example, "Red" becomes "#FFFF0000", and a non-string
                    // MatchValue becomes transparent "#00FFFFFF".
                    mapping.color = this.GetColorString(this.ConvertFromInvariantString(distributionResult.MatchValue as string));
                }
                else
                {
                    mapping.color = this.GetColorString(colors[before_colorIndex++]);
                }

                mapping.value = distributionResult.Value;
                // Bubble colors are written back here only when no sorting pass follows. When it
                // does, the sorting pass writes its own colors back later.
                if (mappingItemType == "BubbleColorMappings" && this._mapColorValues == null)
                {
                    distributionResult.MatchValue = mapping.color;
                }

                // Each data row of the bucket is recorded for sorting and matched against the row
                // wrappers. A matching wrapper gets the bucket's value as its range value, in the
                // property named by dataProperty.
                foreach (BoldReports.ItemModels.ReportingMapData data in distributionResult.Datas)
                {
                    if (this._mapColorValues != null)
                    {
                        if (mappingItemType == "BubbleColorMappings")
                        {
                            this._mapColorValues.Add(data.BubbleColorValue);
                        }
                        else
                        {
                            this._mapColorValues.Add(data.ColorValue);
                        }
                    }

                    foreach (MapPolygonLayerValData val in layerValueData)
                    {
                        if (val.ProcesedData == data)
                        {
                            if (dataProperty == "RangeBubbleColor")
                            {
                                val.RangeBubbleColorValue = mapping.value;
                            }
                            else if (dataProperty == "RangeColorValue")
                            {
                                val.RangeColorValue = mapping.value;
                            }
                        }
                    }
                }

                colorMappings.Add(mapping);
            }
            //Color mapping is not resolved correctly in bubble map while binding the color value as a string values.
            if (this._mapColorValues != null)
            {
                // Sorting puts all collected values in order, and each bucket then takes the
                // gradient color at the sorted position of its first row's value. For example,
                // with the values "b", "a" and "c" in three single-row buckets and colors start,
                // middle and end, the bucket for "a" gets start, "b" gets middle and "c" gets end.
                this._mapColorValues.Sort();
                for (int i = 0; i < distributionResults.Count; i++)
                {
                    List<BoldReports.ItemModels.ReportingMapData> dataList = distributionResults[i].Datas;
                    int cIndex = 0;
                    // Bubble mappings look up the bubble color value and fall back to the plain
                    // color value when it is null. A bucket whose first row has neither keeps
                    // position 0.
                    if (mappingItemType == "BubbleColorMappings" && dataList[0].BubbleColorValue != null)
                    {
                        cIndex = this._mapColorValues.IndexOf(dataList[0].BubbleColorValue);
                    }
                    else if (dataList[0].ColorValue != null)
                    {
                        cIndex = this._mapColorValues.IndexOf(dataList[0].ColorValue);
                    }
                    
                    // A position past the end of the gradient keeps the color from the first pass.
                    // When buckets hold several rows, positions count every collected value, not
                    // just one per bucket.
                    if (cIndex < colors.Length)
                    { 
                        colorMappings[i].color = this.GetColorString(colors[cIndex]);
                        if(mappingItemType == "BubbleColorMappings")
                        {
                            distributionResults[i].MatchValue = colorMappings[i].color;
                        }
                    }
                }

                // The list is cleared and dropped, so the next call takes the non-sorting path
                // unless it creates the list again.
                this._mapColorValues.Clear();
                this._mapColorValues = null;
            }

            return colorMappings;
        }

        /// <summary>
        /// Flattens distribution results into a lookup from each row's Value to its bucket's
        /// MatchValue, or to the bucket's Value when ruleName is "sizerule". A row value that
        /// appears in two buckets makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<object, object> GetDistributionResults(List<BoldReports.ItemModels.DistributionResult> distributionResults, string ruleName = null)
        {
            Dictionary<object, object> markerRule = new Dictionary<object, object>();
            foreach (BoldReports.ItemModels.DistributionResult result in distributionResults)
            {
                foreach (BoldReports.ItemModels.ReportingMapData data in result.Datas)
                {
                    if (ruleName == "sizerule")
                    {
                        markerRule.Add(data.Value, result.Value);
                    }
                    else
                    {
                        markerRule.Add(data.Value, result.MatchValue);
                    }
                }
            }

            return markerRule;
        }

        /// <summary>
        /// Builds colorCount gradient colors running from start through middle to end. Counts of 1
        /// to 3 use the given colors directly; larger counts split the blended steps around the
        /// middle entry at colorCount / 2. For example, 5 gives before 1 and after 1: start, a
        /// start-to-middle blend at 0.5, middle, a middle-to-end blend at 0.5, and end.
        /// </summary>
        private System.Drawing.Color[] GetColors(System.Drawing.Color startColor, System.Drawing.Color middleColor, System.Drawing.Color endColor, int colorCount)
        {
            System.Drawing.Color[] colors = new System.Drawing.Color[colorCount];
            colors[0] = startColor;
            if (colorCount <= 3)
            {
                if (colorCount == 2)
                {
                    colors[1] = endColor;
                }
                else if (colorCount == 3)
                {
                    colors[1] = middleColor;
                    colors[2] = endColor;
                }
            }
            else
            {
                // Rounding away from zero gives the first half the extra step when the split is
                // uneven. For 6 colors, before is 2 and after is 1, so the entries are start, 1/3
                // and 2/3 blends, middle, a 1/3 blend, and end.
                int before = (int)Math.Round((colorCount - 3) / 2.0, MidpointRounding.AwayFromZero);
                int after = colorCount - 3 - before;
                this.GetColorValues(startColor, middleColor, colors, before, 1);
                colors[colorCount / 2] = middleColor;
                this.GetColorValues(middleColor, endColor, colors, after, (colorCount / 2) + 1);
                colors[colorCount - 1] = endColor;
            }

            return colors;
        }

        /// <summary>
        /// Writes colorCount blended colors from startIndex onward, with blend step i equal to i
        /// divided by half the array length (integer division). For 6 colors that half is 3, giving
        /// 1/3 and 2/3. A count of 0 is treated as 1; for 4 colors, GetColors then overwrites that
        /// entry with the end color.
        /// </summary>
        private void GetColorValues(System.Drawing.Color startColor, System.Drawing.Color endColor, System.Drawing.Color[] colors, int colorCount, int startIndex)
        {
            colorCount = colorCount == 0 ? 1 : colorCount;
            for (int i = 1; i <= colorCount; i++)
            {
                colors[startIndex] = this.GetColorInterpolation(startColor, endColor, (double)i / (double)(colors.Length / 2));
                ++startIndex;
            }
        }

        /// <summary>
        /// Blends one channel, and the byte cast truncates the result, so blending 0 to 255 at 0.5
        /// gives 127.
        /// </summary>
        private byte GetLinearInterpolation(int start, int end, double percentage)
        {
            return (byte)(start + (percentage * (end - start)));
        }

        /// <summary>
        /// Blends the alpha, red, green and blue channels independently with the same fraction.
        /// </summary>
        private System.Drawing.Color GetColorInterpolation(System.Drawing.Color start, System.Drawing.Color end, double percentage)
        {
            return System.Drawing.Color.FromArgb(
                this.GetLinearInterpolation(start.A, end.A, percentage),
                this.GetLinearInterpolation(start.R, end.R, percentage),
                this.GetLinearInterpolation(start.G, end.G, percentage),
                this.GetLinearInterpolation(start.B, end.B, percentage));
        }
        #endregion

        #region Common Method
        /// <summary>
        /// Used to convert named color, #RGB, #ARGB, #RRGGBB or #AARRGGBB to ``System.Drawing.Color``; LightGrey reads as LightGray,
        /// "no color", an unknown name or a malformed value as Transparent.
        /// </summary>
        /// <param name="colorName">Represents color name in ``string``.</param>
        /// <returns>``System.Drawing.Color``.</returns>
        internal System.Drawing.Color ConvertFromInvariantString(string colorName)
        {
            // Any exception during parsing, such as a non-hex digit, is logged and results in
            // Transparent.
            try
            {
                // Empty text, "no color" in any letter case, and hex text longer than eight digits
                // all become Transparent.
                if (string.IsNullOrEmpty(colorName) || colorName.ToLower() == "no color" || (colorName.StartsWith("#") && colorName.Length > 9))
                {
                    return System.Drawing.Color.Transparent;
                }

                if (!colorName.StartsWith("#"))
                {
                    // Only known, non-system color names are accepted. System colors such as
                    // Control and unknown names become Transparent.
                    System.Drawing.Color namedColor = System.Drawing.Color.FromName(colorName.Equals("LightGrey") ? "LightGray" : colorName);
                    return namedColor.IsKnownColor && !namedColor.IsSystemColor ? namedColor : System.Drawing.Color.Transparent;
                }

                // Three- and four-digit hex forms double each digit, so "#F00" becomes "FF0000"
                // and "#8F00" becomes "88FF0000". Six digits get an opaque "FF" alpha prepended,
                // and any length other than eight after that gives Transparent.
                string hex = colorName.Length == 4 || colorName.Length == 5 ? string.Concat(colorName.Substring(1).Select(digit => new string(digit, 2))) : colorName.Substring(1);
                hex = hex.Length == 6 ? "FF" + hex : hex;
                // The parsed unsigned value is cast to int so its bits form the ARGB value, with
                // alpha in the high byte. For example, "#FF0000" gives opaque red.
                return hex.Length == 8 ? System.Drawing.Color.FromArgb((int)uint.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture)) : System.Drawing.Color.Transparent;
            }
            catch (Exception ae)
            {
                BoldReports.RDL.Internal.ReportUtil.LogUnknownException(null, "RE0582", "color string", ae, "ConvertFromInvariantString", "MapJsonModel");
                return System.Drawing.Color.Transparent;
            }
        }

        /// <summary>
        /// Used to get the #AARRGGBB text of a color.
        /// </summary>
        /// <param name="color">Represents the ``System.Drawing.Color``.</param>
        /// <returns>The color text.</returns>
        private string GetColorString(System.Drawing.Color color)
        {
            // Formats the ARGB value as eight uppercase hex digits, so Color.Red gives
            // "#FFFF0000".
            return "#" + color.ToArgb().ToString("X8");
        }

        #endregion

        /// <summary>
        /// This called when the render data is flushed from the memory.
        /// </summary>
        public override void Dispose()
        {
            // Releases the converter's own properties, color list and center points, setting each
            // field to null after it is released, and then disposes the base model.
            if (this.MapProperties != null)
            {
                this.MapProperties.Dispose();
                this.MapProperties = null;
            }

            if (this._mapColorValues != null)
            {
                this._mapColorValues.Clear();
                this._mapColorValues = null;
            }

            if (this._polygonCenterPoints != null)
            {
                this._polygonCenterPoints.Clear();
                this._polygonCenterPoints = null;
            }

            base.Dispose();
        }
    }
}
