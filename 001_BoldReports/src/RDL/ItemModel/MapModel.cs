/*
 * Builds and evaluates the model of a map report item. The constructor parses the map definition
 * into a tree of expression keys covering the viewport, titles, legends, color and distance
 * scales, border skin, tile layers and vector layers. For a vector layer bound to a map data
 * region it also builds a chain of MapGroupInfo scopes and pushes them on the expression engine
 * while that layer's keys are made. EvaluateItemProperties turns the keys into a
 * MapPropertiesExpVal: for polygon layers it groups the data set rows, keys each innermost group
 * instance by its binding values, matches polygons by their binding field, and sorts the rule
 * values into color buckets. GetItemData exposes those bound values as JSON, and GetModel makes
 * copies that share the key tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BoldReports.ItemModels;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.Util.Shape;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Represents the model of a map: its viewport, titles, legends and scales, and its layers, whose spatial elements
    /// are bound to the group instances of their data regions and colored by their color rules.
    /// </summary>
    [JsonObject]
    internal class MapModel : ReportItemModeler
    {
        /// <summary>
        /// Five palettes of eight colors each; GetDistribution gives bucket i the color at index i
        /// mod 8, so with 10 buckets, buckets 8 and 9 reuse the first two colors.
        /// </summary>
        private static readonly Dictionary<MapColorPalette, string[]> Palettes = new Dictionary<MapColorPalette, string[]>()
        {
            { MapColorPalette.Random, new[] { "#E6194B", "#3CB44B", "#FFE119", "#4363D8", "#F58231", "#911EB4", "#46F0F0", "#F032E6" } },
            { MapColorPalette.Light, new[] { "#E6E6FA", "#FFF0F5", "#F0FFF0", "#FFFACD", "#E0FFFF", "#FFE4E1", "#F5F5DC", "#F0F8FF" } },
            { MapColorPalette.SemiTransparent, new[] { "#FF0000", "#00FF00", "#0000FF", "#FFFF00", "#00FFFF", "#FF00FF", "#AA7814", "#FF8C00" } },
            { MapColorPalette.BrightPastel, new[] { "#418CF0", "#FCB441", "#E0400A", "#056492", "#BFBFBF", "#1A3B69", "#FFE382", "#129CDD" } },
            { MapColorPalette.Pacific, new[] { "#0078B4", "#00A5DC", "#6EC8E6", "#00826E", "#00B496", "#78C8AA", "#4B4B96", "#8282C8" } }
        };

        #region Properties

        /// <summary>
        /// Gets or sets the expression keys of the map; the models cloned for the rows of a data region share them.
        /// </summary>
        [JsonProperty]
        internal MapPropertiesExp mapPropertiesExp { get; set; }

        /// <summary>
        /// Gets or sets the evaluated map.
        /// </summary>
        [JsonProperty]
        public MapPropertiesExpVal MapProperties { get; set; }

        [JsonProperty]
        public bool IsPerformanceIssue { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Used by GetModel, which fills the copy through UpdateModel and shares the parsed keys.
        /// </summary>
        internal MapModel()
        {
        }

        internal MapModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            // Declared outside the try so the engine's data set name can be restored after the
            // catch, whatever Parse did before it threw.
            string previousDataSetName = null;
            try
            {
                Map map = reportItem as Map;
                this.IsTablixChild = isTablixChild;
                this.ModelType = ModelType.MapModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = this.ItemName = reportItem.Name;
                this.Top = reportItem.Top != null ? reportItem.Top.PixelValue : 0;
                this.Left = reportItem.Left != null ? reportItem.Left.PixelValue : 0;
                this.Width = reportItem.Width != null ? reportItem.Width.PixelValue : 0;
                this.Height = reportItem.Height != null ? reportItem.Height.PixelValue : 0;
                this.KeepTogether = isKeepTogether;
                this.HasVisualization = true;
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                previousDataSetName = this.Model.ExpressionEngine.DataSetName;
                this.Parse(map);
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    // Any exception that is not a report exception is wrapped under code RE0556
                    // with its stack trace, so the constructor never throws and the model keeps
                    // whatever Parse had set before the failure.
                    ReportException reportException = ReportUtil.UpdateException(Model.CommonProperties, "RE0556", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            // Restores the engine's data set name on success and on failure alike, leaving the
            // engine as it was found for the next item.
            this.Model.ExpressionEngine.DataSetName = previousDataSetName;
            this.SetErrorInformation("RE0555");
        }

        #endregion

        #region Parsing

        /// <summary>
        /// Reads the keys of the map itself first, then the viewport and docked sub items, then the
        /// layers. Once the layer step is reached, both layer lists are non-null, even when the map
        /// has no layers, and EvaluateItemProperties enumerates them without a null check.
        /// </summary>
        private void Parse(Map map)
        {
            MapPropertiesExp exp = new MapPropertiesExp();
            this.mapPropertiesExp = exp;
            exp.Hidden = this.UpdateVisibility(map.Visibility);
            exp.ToolTip = GetExpressionKey(map.ToolTip);
            exp.Bookmark = GetExpressionKey(map.Bookmark);
            exp.DocumentMapLabel = GetExpressionKey(map.DocumentMapLabel);
            // Tells the page model whether this map has a document map label.
            Model.UpdateOnDemandProcessLimitation(!string.IsNullOrEmpty(map.DocumentMapLabel));
            exp.PageName = GetExpressionKey(map.PageName);
            exp.ActionInfo = GetActionInfo(map.ActionInfo);
            exp.Border = GetBorderExp(map.Style);
            exp.Background = this.GetBackGroundExp(map.Style);
            if (map.MapViewport != null)
            {
                MapViewport viewport = map.MapViewport;
                exp.MapViewportExp = new MapViewportExp();
                this.UpdateSubItemExp(exp.MapViewportExp, viewport);
                // The projection enum is stored as text and copied unchanged into the evaluated
                // viewport.
                exp.MapViewportExp.MapProjection = viewport.MapProjection.ToString();
                exp.MapViewportExp.MaximumZoom = GetExpressionKey(viewport.MaximumZoom);
                exp.MapViewportExp.MinimumZoom = GetExpressionKey(viewport.MinimumZoom);
                // A custom view supplies center coordinates and an element view supplies a layer
                // name; for any other view kind those fields stay null and only Zoom gets a key.
                if (viewport.MapView != null)
                {
                    MapCustomView customView = viewport.MapView as MapCustomView;
                    MapElementView elementView = viewport.MapView as MapElementView;
                    exp.MapViewportExp.MapView = new MapViewExp()
                    {
                        Zoom = GetExpressionKey(viewport.MapView.Zoom),
                        CenterX = customView != null ? GetExpressionKey(customView.CenterX) : null,
                        CenterY = customView != null ? GetExpressionKey(customView.CenterY) : null,
                        LayerName = elementView != null ? elementView.LayerName : null
                    };
                }
            }
            // Titles and legends stay null when the definition has none, and the evaluated lists
            // are then null as well.
            exp.MapTitlesExp = map.MapTitles != null ? map.MapTitles.Select(title =>
            {
                MapTitleExp titleExp = new MapTitleExp() { Name = title.Name, Text = GetExpressionKey(title.Text) };
                this.UpdateDockableExp(titleExp, title);
                return titleExp;
            }).ToList() : null;
            exp.MapLegendsExp = map.MapLegends != null ? map.MapLegends.Select(legend =>
            {
                MapLegendExp legendExp = new MapLegendExp() { Name = legend.Name, Layout = legend.Layout, InterlacedRowsColor = GetExpressionKey(legend.InterlacedRowsColor) };
                // Flags and numbers are stored as text and parsed back during evaluation; the
                // threshold is written with the invariant culture so it parses back the same way
                // whatever the current culture.
                legendExp.AutoFitTextDisabled = legend.AutoFitTextDisabled.ToString();
                legendExp.InterlacedRows = legend.InterlacedRows.ToString();
                legendExp.EquallySpacedItems = legend.EquallySpacedItems.ToString();
                legendExp.TextWrapThreshold = legend.TextWrapThreshold.ToString(CultureInfo.InvariantCulture);
                // Stores the raw size text rather than a key; evaluation rebuilds a Size from it.
                legendExp.MinFontSize = legend.MinFontSize != null ? legend.MinFontSize.size : null;
                if (legend.MapLegendTitle != null)
                {
                    legendExp.MapLegendTitle = new MapLegendTitleExp()
                    {
                        Caption = GetExpressionKey(legend.MapLegendTitle.Caption),
                        TitleSeparator = legend.MapLegendTitle.TitleSeparator,
                        TitleSeparatorColor = GetExpressionKey(legend.MapLegendTitle.TitleSeparatorColor),
                        Style = this.GetStyleExp(legend.MapLegendTitle.Style),
                        BackGroundExp = this.GetBackGroundExp(legend.MapLegendTitle.Style)
                    };
                }
                this.UpdateDockableExp(legendExp, legend);
                return legendExp;
            }).ToList() : null;
            if (map.MapColorScale != null)
            {
                MapColorScale colorScale = map.MapColorScale;
                // Tick mark length, label interval, label placement, label behavior and the
                // hide-end-labels flag are copied as they are; the colors, label format and
                // no-data text become keys.
                exp.MapColorScaleExp = new MapColorScaleExp()
                {
                    TickMarkLength = colorScale.TickMarkLength,
                    ColorBarBorderColor = GetExpressionKey(colorScale.ColorBarBorderColor),
                    LabelInterval = colorScale.LabelInterval,
                    LabelFormat = GetExpressionKey(colorScale.LabelFormat),
                    LabelPlacement = colorScale.LabelPlacement,
                    LabelBehavior = colorScale.LabelBehavior,
                    HideEndLabels = colorScale.HideEndLabels,
                    RangeGapColor = GetExpressionKey(colorScale.RangeGapColor),
                    NoDataText = GetExpressionKey(colorScale.NoDataText)
                };
                if (colorScale.MapColorScaleTitle != null)
                {
                    exp.MapColorScaleExp.MapColorScaleTitle = new MapColorScaleTitleExp()
                    {
                        Caption = GetExpressionKey(colorScale.MapColorScaleTitle.Caption),
                        Style = this.GetStyleExp(colorScale.MapColorScaleTitle.Style),
                        BackGroundExp = this.GetBackGroundExp(colorScale.MapColorScaleTitle.Style)
                    };
                }
                this.UpdateDockableExp(exp.MapColorScaleExp, colorScale);
            }
            if (map.MapDistanceScale != null)
            {
                exp.MapDistanceScaleExp = new MapDistanceScaleExp()
                {
                    ScaleColor = GetExpressionKey(map.MapDistanceScale.ScaleColor),
                    ScaleBorderColor = GetExpressionKey(map.MapDistanceScale.ScaleBorderColor)
                };
                this.UpdateDockableExp(exp.MapDistanceScaleExp, map.MapDistanceScale);
            }
            if (map.MapBorderSkin != null)
            {
                // Only the default side of the border is kept for the border skin, and the skin
                // type is copied as it is.
                exp.MapBorderSkinExp = new MapBorderSkinExp()
                {
                    MapBorderSkinType = map.MapBorderSkin.MapBorderSkinType,
                    Border = GetBorderExp(map.MapBorderSkin.Style).Default,
                    BackGroundExp = this.GetBackGroundExp(map.MapBorderSkin.Style),
                    Style = this.GetStyleExp(map.MapBorderSkin.Style)
                };
            }
            // Created here so that both lists exist even when the map has no layers.
            exp.MapVectorLayersExp = new List<MapVectorLayerExp>();
            exp.MapTileLayersExp = new List<MapTileLayerExp>();
            if (map.MapLayers != null)
            {
                foreach (MapLayer layer in map.MapLayers)
                {
                    // Tile layers are tested first; a layer that is neither a tile layer nor a
                    // vector layer is skipped.
                    if (layer is MapTileLayer)
                    {
                        MapTileLayer tileLayer = layer as MapTileLayer;
                        MapTileLayerExp tileLayerExp = new MapTileLayerExp() { TileStyle = tileLayer.TileStyle.ToString() };
                        this.UpdateLayerExp(tileLayerExp, layer);
                        // Tile data and MIME type are copied as they are, and a layer without
                        // tiles gets an empty list so evaluation can enumerate it directly.
                        tileLayerExp.MapTiles = tileLayer.MapTiles != null ? tileLayer.MapTiles.Select(tile => new MapTileExp() { Name = tile.Name, TileData = tile.TileData, MIMEType = tile.MIMEType }).ToList() : new List<MapTileExp>();
                        exp.MapTileLayersExp.Add(tileLayerExp);
                    }
                    else if (layer is MapVectorLayer)
                    {
                        exp.MapVectorLayersExp.Add(this.GetVectorLayerExp(map, layer as MapVectorLayer));
                    }
                }
            }
        }

        /// <summary>
        /// Reads a vector layer; when the layer is bound to a data region, its group becomes the scope of the binding
        /// expressions, the rule values and the template texts.
        /// </summary>
        private MapVectorLayerExp GetVectorLayerExp(Map map, MapVectorLayer layer)
        {
            // A vector layer that is neither a polygon layer nor a point layer is treated as a
            // line layer.
            MapVectorLayerExp layerExp = layer is MapPolygonLayer ? new MapPolygonLayerExp() : layer is MapPointLayer ? (MapVectorLayerExp)new MapPointLayerExp() : new MapLineLayerExp();
            layerExp.Name = layer.Name;
            layerExp.MapLayerExp = new MapLayerExp();
            this.UpdateLayerExp(layerExp.MapLayerExp, layer);
            layerExp.MapDataRegionName = layer.MapDataRegionName;
            layerExp.MapFieldDefinitions = layer.MapFieldDefinitions;
            layerExp.DataElementName = layer.DataElementName;
            layerExp.DataElementOutput = layer.DataElementOutput.ToString();
            layerExp.MapSpatialData = this.GetSpatialDataExp(layer.MapSpatialData);
            // The first data region whose name matches is used. With no regions, no region name or
            // no match, the layer's keys are made in the map's own scope and the layer gets no
            // GroupInfo, so EvaluateLayerData later binds no data to it.
            MapDataRegion region = map.MapDataRegions != null && layer.MapDataRegionName != null ? map.MapDataRegions.FirstOrDefault(item => item.Name == layer.MapDataRegionName) : null;
            string previousDataSetName = this.Model.ExpressionEngine.DataSetName;
            // Counts every scope pushed so the finally block pops exactly that many, even if a
            // later group or key throws midway.
            int scopeCount = 0;
            try
            {
                if (region != null)
                {
                    layerExp.DataSetName = region.DataSetName;
                    // An empty data set name leaves the engine's current data set in place.
                    if (!string.IsNullOrEmpty(region.DataSetName))
                    {
                        this.Model.ExpressionEngine.DataSetName = region.DataSetName;
                    }
                    layerExp.ExpFilters = this.Model.GetExpFilters(region.Filters);
                    // The root scope is named after the map and the layer, for example
                    // "Map1_States". It has no group expressions and is pushed before any binding,
                    // rule or template key of the layer is made.
                    layerExp.GroupInfo = new MapGroupInfo() { Name = this.Name + "_" + layer.Name, Type = GroupType.Group, GroupExpressions = new List<string>(), IsRow = true, IsRoot = true, Groups = new MapGroupInfoCollection() };
                    this.Model.ExpressionEngine.PushScope(layerExp.GroupInfo);
                    scopeCount++;
                    MapGroupInfo parent = layerExp.GroupInfo;
                    // Walks the nested members of the region. A member without a group is skipped,
                    // but the walk continues into its child. Each group becomes the only child of
                    // the previous one, so the groups form a single chain. Example: a member
                    // grouped on a state field with a nested member whose group has no expressions
                    // gives root, then a Group level, then a Detail level.
                    for (MapMember member = region.MapMember; member != null; member = member.MapMber)
                    {
                        if (member.Group == null)
                        {
                            continue;
                        }
                        MapGroupInfo group = new MapGroupInfo() { Name = member.Group.Name, IsRow = true, ParentGroup = parent, Groups = new MapGroupInfoCollection() };
                        group.Type = member.Group.GroupExpressions != null && member.Group.GroupExpressions.Count > 0 ? GroupType.Group : GroupType.Detail;
                        // Stays null for a group without expressions, which is also the case that
                        // makes it a Detail level.
                        group.GroupExpressions = member.Group.GroupExpressions != null ? member.Group.GroupExpressions.Select(expression => GetExpressionKey(expression.Value)).ToList() : null;
                        group.Filters = this.Model.GetExpFilters(member.Group.Filters);
                        parent.Groups.Add(group);
                        this.Model.ExpressionEngine.PushScope(group);
                        scopeCount++;
                        parent = group;
                    }
                }
                // Made only after all scopes are pushed, so binding expressions, rule values and
                // template texts are keyed in the innermost group's scope.
                layerExp.MapBindingFieldPairs = layer.MapBindingFieldPairs != null
                    ? layer.MapBindingFieldPairs.Select(pair => new MapBindingFieldPairExp() { FieldName = pair.FieldName, BindingExpression = GetExpressionKey(pair.BindingExpression) }).ToList() : null;
                MapPolygonLayer polygonLayer = layer as MapPolygonLayer;
                if (polygonLayer != null)
                {
                    MapPolygonLayerExp polygonLayerExp = layerExp as MapPolygonLayerExp;
                    polygonLayerExp.MapPolygonTemplate = this.GetPolygonTemplateExp(polygonLayer.MapPolygonTemplate);
                    // The layer's marker template serves as the template for the polygons' center
                    // points.
                    polygonLayerExp.MapCenterPointTemplate = this.GetPointTemplateExp(polygonLayer.MapMarkerTemplate);
                    if (polygonLayer.MapPolygonRules != null && polygonLayer.MapPolygonRules.MapColorRule != null)
                    {
                        polygonLayerExp.MapPolygonRules = new MapPolygonRulesExp() { MapColorRule = this.GetColorRuleExp(polygonLayer.MapPolygonRules.MapColorRule) };
                    }
                    // A polygon's own templates are read only when its flags ask for them; the
                    // flags are stored as text, and the spatial element itself is kept for
                    // evaluation, which reads its fields and vector data.
                    polygonLayerExp.MapPolygons = polygonLayer.MapPolygons != null ? polygonLayer.MapPolygons.Select(polygon => new MapPolygonExp()
                    {
                        SpatialElement = polygon,
                        UseCustomPolygonTemplate = polygon.UseCustomPolygonTemplate.ToString(),
                        MapPolygonTemplate = polygon.UseCustomPolygonTemplate ? this.GetPolygonTemplateExp(polygon.MapPolygonTemplate) : null,
                        UseCustomCenterPointTemplate = polygon.UseCustomCenterPointTemplate.ToString(),
                        MapCenterPointTemplate = polygon.UseCustomCenterPointTemplate ? this.GetPointTemplateExp(polygon.MapMarkerTemplate) : null
                    }).ToList() : new List<MapPolygonExp>();
                }
                else if (layer is MapPointLayer)
                {
                    MapPointLayer pointLayer = layer as MapPointLayer;
                    MapPointLayerExp pointLayerExp = layerExp as MapPointLayerExp;
                    pointLayerExp.MapPointTemplate = this.GetPointTemplateExp(pointLayer.MapMarkerTemplate);
                    // Point and line elements keep only their spatial element and custom template
                    // flag.
                    pointLayerExp.MapPoints = pointLayer.MapPoints != null ? pointLayer.MapPoints.Select(point => new MapPointExp() { SpatialElement = point, UseCustomPointTemplate = point.UseCustomPointTemplate.ToString() }).ToList() : new List<MapPointExp>();
                }
                else if (layer is MapLineLayer)
                {
                    MapLineLayer lineLayer = layer as MapLineLayer;
                    MapLineLayerExp lineLayerExp = layerExp as MapLineLayerExp;
                    lineLayerExp.MapLines = lineLayer.MapLines != null ? lineLayer.MapLines.Select(line => new MapLineExp() { SpatialElement = line, UseCustomLineTemplate = line.UseCustomLineTemplate.ToString() }).ToList() : new List<MapLineExp>();
                }
            }
            finally
            {
                // Pops the pushed scopes and restores the data set name even when reading the
                // layer throws, so the map's remaining keys are made in the scope the layer
                // started with.
                for (int index = 0; index < scopeCount; index++)
                {
                    this.Model.ExpressionEngine.PopScope();
                }
                this.Model.ExpressionEngine.DataSetName = previousDataSetName;
            }
            return layerExp;
        }

        /// <summary>
        /// Sets at most one of the three source kinds: a shape file with its source as a key, a
        /// spatial data set with its name and field copied, or a data region with its vector data
        /// as a key. An unrecognized kind yields an empty object, and a null source yields null.
        /// </summary>
        private MapSpatialDataExp GetSpatialDataExp(MapSpatialData spatialData)
        {
            if (spatialData == null)
            {
                return null;
            }
            MapSpatialDataExp exp = new MapSpatialDataExp();
            if (spatialData is MapShapefile)
            {
                MapShapefile shapefile = spatialData as MapShapefile;
                exp.MapShapefile = new MapShapefileExp() { Source = GetExpressionKey(shapefile.Source), MapFieldNames = shapefile.MapFieldNames != null ? shapefile.MapFieldNames.MapFieldName : null };
            }
            else if (spatialData is MapSpatialDataSet)
            {
                MapSpatialDataSet dataSet = spatialData as MapSpatialDataSet;
                exp.MapSpatialDataSetExp = new MapSpatialDataSetExp() { DataSetName = dataSet.DataSetName, SpatialField = dataSet.SpatialField, MapFieldNames = dataSet.MapFieldNames != null ? dataSet.MapFieldNames.MapFieldName : null };
            }
            else if (spatialData is MapSpatialDataRegion)
            {
                exp.MapSpatialDataRegionExp = new MapSpatialDataRegionExp() { VectorData = GetExpressionKey((spatialData as MapSpatialDataRegion).VectorData) };
            }
            return exp;
        }

        /// <summary>
        /// Reads the fields shared by all color rules, then at most one of the start, middle and
        /// end colors, a palette, or a list of custom colors, depending on the rule's type. A
        /// custom rule without colors gets no list.
        /// </summary>
        private MapColorRuleExp GetColorRuleExp(MapColorRule rule)
        {
            MapColorRuleExp exp = new MapColorRuleExp();
            exp.DataValue = GetExpressionKey(rule.DataValue);
            exp.DistributionType = rule.DistributionType;
            exp.BucketCount = GetExpressionKey(rule.BucketCount);
            exp.StartValue = GetExpressionKey(rule.StartValue);
            exp.EndValue = GetExpressionKey(rule.EndValue);
            exp.LegendName = rule.LegendName;
            exp.LegendText = GetExpressionKey(rule.LegendText);
            exp.DataElementName = rule.DataElementName;
            exp.DataElementOutput = rule.DataElementOutput.ToString();
            exp.ShowInColorScale = rule.ShowInColorScale;
            exp.MapBuckets = rule.MapBuckets != null ? rule.MapBuckets.Select(bucket => new MapBucketExp() { StartValue = GetExpressionKey(bucket.StartValue), EndValue = GetExpressionKey(bucket.EndValue) }).ToList() : null;
            if (rule is MapColorRangeRule)
            {
                MapColorRangeRule rangeRule = rule as MapColorRangeRule;
                exp.MapColorRangeRule = new MapColorRangeRuleExp() { StartColor = GetExpressionKey(rangeRule.StartColor), MiddleColor = GetExpressionKey(rangeRule.MiddleColor), EndColor = GetExpressionKey(rangeRule.EndColor) };
            }
            else if (rule is MapColorPaletteRule)
            {
                exp.ColorPalette = new MapColorPaletteRuleExp() { Palette = (rule as MapColorPaletteRule).Palette };
            }
            else if (rule is MapCustomColorRule && (rule as MapCustomColorRule).MapCustomColors != null)
            {
                exp.MapCustomColors = (rule as MapCustomColorRule).MapCustomColors.Select(color => GetExpressionKey(color.Value)).ToList();
            }
            return exp;
        }

        private MapPolygonTemplateExp GetPolygonTemplateExp(MapPolygonTemplate template)
        {
            // A missing template stays null through evaluation.
            if (template == null)
            {
                return null;
            }
            MapPolygonTemplateExp exp = new MapPolygonTemplateExp()
            {
                ScaleFactor = GetExpressionKey(template.ScaleFactor),
                CenterPointOffsetX = GetExpressionKey(template.CenterPointOffsetX),
                CenterPointOffsetY = GetExpressionKey(template.CenterPointOffsetY),
                ShowLabel = GetExpressionKey(template.ShowLabel),
                LabelPlacement = GetExpressionKey(template.LabelPlacement)
            };
            this.UpdateTemplateExp(exp, template);
            return exp;
        }

        private MapPointTemplateExp GetPointTemplateExp(MapPointTemplate template)
        {
            if (template == null)
            {
                return null;
            }
            // The point size keeps a key for its size text; evaluation converts the result to
            // pixels.
            MapPointTemplateExp exp = new MapPointTemplateExp()
            {
                Size = template.Size != null ? GetExpressionKey(template.Size.size) : null,
                LabelPlacement = GetExpressionKey(template.LabelPlacement),
                Latitude = GetExpressionKey(template.Latitude),
                Longitude = GetExpressionKey(template.Longitude)
            };
            this.UpdateTemplateExp(exp, template);
            return exp;
        }

        /// <summary>
        /// Reads the fields shared by polygon and point templates. The label and tooltip keys made
        /// here are evaluated once per group instance in AddBoundData rather than once for the
        /// template.
        /// </summary>
        private void UpdateTemplateExp(MapSpatialElementTemplateExp exp, MapSpatialElementTemplate template)
        {
            exp.Hidden = GetExpressionKey(template.Hidden);
            exp.OffsetX = GetExpressionKey(template.OffsetX);
            exp.OffsetY = GetExpressionKey(template.OffsetY);
            exp.Label = GetExpressionKey(template.Label);
            exp.ToolTip = GetExpressionKey(template.ToolTip);
            exp.ActionInfo = GetActionInfo(template.ActionInfo);
            exp.DataElementName = template.DataElementName;
            exp.DataElementOutput = template.DataElementOutput.ToString();
            exp.DataElementLabel = GetExpressionKey(template.DataElementLabel);
            exp.Border = GetBorderExp(template.Style).Default;
            exp.Background = this.GetBackGroundExp(template.Style);
            exp.StyleExp = this.GetStyleExp(template.Style);
            // A shadow offset key is made only when the style has a shadow offset.
            exp.ShadowOffset = template.Style != null && template.Style.ShadowOffset != null ? GetExpressionKey(template.Style.ShadowOffset.size) : null;
        }

        /// <summary>
        /// Zoom limits and transparency become keys, while the visibility mode is kept as text and
        /// parsed back during evaluation.
        /// </summary>
        private void UpdateLayerExp(MapLayerExp exp, MapLayer layer)
        {
            exp.Name = layer.Name;
            exp.VisibilityMode = layer.VisibilityMode;
            exp.MinimumZoom = GetExpressionKey(layer.MinimumZoom);
            exp.MaximumZoom = GetExpressionKey(layer.MaximumZoom);
            exp.Transparency = GetExpressionKey(layer.Transparency);
        }

        /// <summary>
        /// Position and the dock flag are stored as text; the border, background, style, location,
        /// size, margins and z-index come from UpdateSubItemExp.
        /// </summary>
        private void UpdateDockableExp(MapDockableSubItemExp exp, MapDockableSubItem item)
        {
            exp.Position = item.Position;
            exp.DockOutsideViewport = item.DockOutsideViewport.ToString();
            exp.Hidden = GetExpressionKey(item.Hidden);
            exp.ActionInfo = GetActionInfo(item.ActionInfo);
            exp.ToolTip = GetExpressionKey(item.ToolTip);
            this.UpdateSubItemExp(exp, item);
        }

        /// <summary>
        /// Location and size become keys with their unit kept as text. Margins keep their raw size
        /// text, and the z-index is written with the invariant culture so it parses back unchanged.
        /// </summary>
        private void UpdateSubItemExp(MapSubItemExp exp, MapSubItem item)
        {
            exp.Border = GetBorderExp(item.Style).Default;
            exp.BackGroundExp = this.GetBackGroundExp(item.Style);
            exp.Style = this.GetStyleExp(item.Style);
            if (item.MapLocation != null)
            {
                exp.MapLocation = new MapLocationExp() { Left = GetExpressionKey(item.MapLocation.Left), Top = GetExpressionKey(item.MapLocation.Top), Unit = item.MapLocation.Unit };
            }
            if (item.MapSize != null)
            {
                exp.MapSize = new MapSizeExp() { Width = GetExpressionKey(item.MapSize.Width), Height = GetExpressionKey(item.MapSize.Height), Unit = item.MapSize.Unit };
            }
            exp.LeftMargin = item.LeftMargin != null ? item.LeftMargin.size : null;
            exp.RightMargin = item.RightMargin != null ? item.RightMargin.size : null;
            exp.TopMargin = item.TopMargin != null ? item.TopMargin.size : null;
            exp.BottomMargin = item.BottomMargin != null ? item.BottomMargin.size : null;
            exp.ZIndex = item.ZIndex.ToString(CultureInfo.InvariantCulture);
        }

        private BackGroundExp GetBackGroundExp(Style style)
        {
            // A missing style gives null, and the evaluating methods return null for it in turn.
            if (style == null)
            {
                return null;
            }
            return new BackGroundExp()
            {
                BackgroundColor = GetExpressionKey(style.BackgroundColor),
                BackgroundGradientEndColor = GetExpressionKey(style.BackgroundGradientEndColor),
                BackgroundGradientType = GetExpressionKey(style.BackgroundGradientType),
                BackgroundHatchType = GetExpressionKey(style.BackgroundHatchType)
            };
        }

        private StyleExp GetStyleExp(Style style)
        {
            if (style == null)
            {
                return null;
            }
            StyleExp exp = new StyleExp();
            exp.Format = GetExpressionKey(style.Format);
            exp.Language = GetExpressionKey(style.Language);
            exp.TextColor = GetExpressionKey(style.Color);
            exp.TextDecoration = GetExpressionKey(style.TextDecoration);
            exp.Font.FontFamily = GetExpressionKey(style.FontFamily);
            exp.Font.FontStyle = GetExpressionKey(style.FontStyle);
            exp.Font.FontWeight = GetExpressionKey(style.FontWeight);
            // The Size object is kept so evaluation can tell an expression font size from a
            // literal one; the key is made only when a size exists.
            exp.Font.FontSizeValue = style.FontSize;
            exp.Font.FontSize = style.FontSize != null ? GetExpressionKey(style.FontSize.size) : null;
            return exp;
        }

        #endregion

        #region Evaluation

        public override void Evaluate()
        {
            try
            {
                // When construction recorded an error, only the base evaluation runs and the map's
                // properties are not evaluated.
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                // Hidden is true only when a visibility key exists and its evaluated text parses
                // as true.
                this.Hidden = this.mapPropertiesExp.Hidden != null && this.TryParse<bool>(GetEvalExpressionString(this.mapPropertiesExp.Hidden));
                if (!string.IsNullOrEmpty(this.mapPropertiesExp.Bookmark))
                {
                    this.Bookmark = GetEvalExpressionString(this.mapPropertiesExp.Bookmark);
                    UpdateBookmarkModel();
                }
                // A document map entry is added only when the label evaluates to non-empty text,
                // whereas the bookmark is updated whenever its key is set.
                if (!string.IsNullOrEmpty(this.mapPropertiesExp.DocumentMapLabel))
                {
                    this.DocumentMapLabel = GetEvalExpressionString(this.mapPropertiesExp.DocumentMapLabel);
                    if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                    {
                        UpdateDocumentMapModel();
                    }
                }
                // Properties are evaluated only for a visible map. When virtual evaluation is on,
                // they are also skipped for a map inside a tablix, leaving MapProperties unset by
                // this method.
                if (!this.IsItemHidden() && (!this.Model.EnableVirtualEvaluation || (!this.IsTablixChild && !this.IsTablixInnerChild)))
                {
                    this.EvaluateItemProperties();
                }
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    ReportException reportException = ReportUtil.UpdateException(this.Model.CommonProperties, "RE0559", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            SetErrorInformation("RE0560");
            base.Evaluate();
        }

        /// <summary>
        /// Evaluates the map: its style and sub items, then each layer with the data bound to its spatial elements.
        /// </summary>
        public override void EvaluateItemProperties()
        {
            // Evaluates in the same order as Parse: the map's own values first, then the viewport
            // and docked sub items, then the tile layers, and last the vector layers with their
            // bound data.
            Map map = this.ReportItem as Map;
            MapPropertiesExp exp = this.mapPropertiesExp;
            MapPropertiesExpVal value = new MapPropertiesExpVal();
            value.Hidden = this.Hidden;
            value.ToolTip = GetEvalExpressionString(exp.ToolTip);
            value.DocumentMapLabel = this.DocumentMapLabel;
            // The page name is kept on the model as well as in the evaluated properties.
            value.PageName = this.PageName = GetEvalExpressionString(exp.PageName);
            value.Zindex = map.ZIndex;
            value.Border = GetBorderEval(exp.Border);
            value.Background = this.GetBackGroundExpVal(exp.Background);
            value.ActionInfo = GetActionInfoVal(exp.ActionInfo);
            value.AntiAliasing = map.AntiAliasing;
            value.TextAntiAliasingQuality = map.TextAntiAliasingQuality;
            value.ShadowIntensity = map.ShadowIntensity;
            value.TileLanguage = map.TileLanguage;
            value.MaximumSpatialElementCount = map.MaximumSpatialElementCount;
            value.MaximumTotalPointCount = map.MaximumTotalPointCount;
            if (exp.MapViewportExp != null)
            {
                MapViewportExp viewportExp = exp.MapViewportExp;
                value.MapViewport = new MapViewportExpVal()
                {
                    MapProjection = viewportExp.MapProjection,
                    MaximumZoom = (float)DataRegionEvaluator.GetDouble(this, viewportExp.MaximumZoom, 0),
                    MinimumZoom = (float)DataRegionEvaluator.GetDouble(this, viewportExp.MinimumZoom, 0)
                };
                if (viewportExp.MapView != null)
                {
                    value.MapViewport.MapView = new MapViewExpVal()
                    {
                        Zoom = (float)DataRegionEvaluator.GetDouble(this, viewportExp.MapView.Zoom, 0),
                        CenterX = (float)DataRegionEvaluator.GetDouble(this, viewportExp.MapView.CenterX, 0),
                        CenterY = (float)DataRegionEvaluator.GetDouble(this, viewportExp.MapView.CenterY, 0),
                        LayerName = viewportExp.MapView.LayerName
                    };
                }
                this.UpdateSubItemExpVal(value.MapViewport, viewportExp);
            }
            value.MapTitles = exp.MapTitlesExp != null ? exp.MapTitlesExp.Select(titleExp =>
            {
                MapTitleExpVal title = new MapTitleExpVal() { Name = titleExp.Name, Text = GetEvalExpressionString(titleExp.Text) };
                this.UpdateDockableExpVal(title, titleExp);
                return title;
            }).ToList() : null;
            value.MapLegends = exp.MapLegendsExp != null ? exp.MapLegendsExp.Select(legendExp =>
            {
                MapLegendExpVal legend = new MapLegendExpVal()
                {
                    Name = legendExp.Name,
                    Layout = TryEnum<DOM.Layout>(legendExp.Layout),
                    AutoFitTextDisabled = TryParse<bool>(legendExp.AutoFitTextDisabled),
                    MinFontSize = !string.IsNullOrEmpty(legendExp.MinFontSize) ? new Size(legendExp.MinFontSize) : null,
                    InterlacedRows = TryParse<bool>(legendExp.InterlacedRows),
                    InterlacedRowsColor = GetEvalExpressionString(legendExp.InterlacedRowsColor),
                    EquallySpacedItems = TryParse<bool>(legendExp.EquallySpacedItems),
                    TextWrapThreshold = TryParse<int>(legendExp.TextWrapThreshold)
                };
                if (legendExp.MapLegendTitle != null)
                {
                    legend.MapLegendTitle = new MapLegendTitleExpVal()
                    {
                        Caption = GetEvalExpressionString(legendExp.MapLegendTitle.Caption),
                        TitleSeparator = TryEnum<Separator>(legendExp.MapLegendTitle.TitleSeparator),
                        TitleSeparatorColor = GetEvalExpressionString(legendExp.MapLegendTitle.TitleSeparatorColor),
                        Style = this.GetStyleExpVal(legendExp.MapLegendTitle.Style),
                        BackGroundExpVal = this.GetBackGroundExpVal(legendExp.MapLegendTitle.BackGroundExp)
                    };
                }
                this.UpdateDockableExpVal(legend, legendExp);
                return legend;
            }).ToList() : null;
            if (exp.MapColorScaleExp != null)
            {
                MapColorScaleExp colorScaleExp = exp.MapColorScaleExp;
                value.MapColorScale = new MapColorScaleExpVal()
                {
                    TickMarkLength = colorScaleExp.TickMarkLength,
                    ColorBarBorderColor = GetEvalExpressionString(colorScaleExp.ColorBarBorderColor),
                    LabelInterval = colorScaleExp.LabelInterval,
                    LabelFormat = GetEvalExpressionString(colorScaleExp.LabelFormat),
                    LabelPlacement = colorScaleExp.LabelPlacement,
                    LabelBehaviour = colorScaleExp.LabelBehavior,
                    HideEndLabels = colorScaleExp.HideEndLabels,
                    RangeGapColor = GetEvalExpressionString(colorScaleExp.RangeGapColor),
                    NoDataText = GetEvalExpressionString(colorScaleExp.NoDataText)
                };
                if (colorScaleExp.MapColorScaleTitle != null)
                {
                    value.MapColorScale.MapColorScaleTitle = new MapColorScaleTitleExpVal()
                    {
                        Caption = GetEvalExpressionString(colorScaleExp.MapColorScaleTitle.Caption),
                        Style = this.GetStyleExpVal(colorScaleExp.MapColorScaleTitle.Style),
                        BackGroundExpVal = this.GetBackGroundExpVal(colorScaleExp.MapColorScaleTitle.BackGroundExp)
                    };
                }
                this.UpdateDockableExpVal(value.MapColorScale, colorScaleExp);
            }
            if (exp.MapDistanceScaleExp != null)
            {
                value.MapDistanceScale = new MapDistanceScaleExpVal()
                {
                    ScaleColor = GetEvalExpressionString(exp.MapDistanceScaleExp.ScaleColor),
                    ScaleBorderColor = GetEvalExpressionString(exp.MapDistanceScaleExp.ScaleBorderColor)
                };
                this.UpdateDockableExpVal(value.MapDistanceScale, exp.MapDistanceScaleExp);
            }
            if (exp.MapBorderSkinExp != null)
            {
                value.MapBorderSkin = new MapBorderSkinExpVal()
                {
                    MapBorderSkinType = TryEnum<MapBorderSkinType>(exp.MapBorderSkinExp.MapBorderSkinType),
                    Border = this.GetBorderExpVal(exp.MapBorderSkinExp.Border),
                    BackGroundExpVal = this.GetBackGroundExpVal(exp.MapBorderSkinExp.BackGroundExp),
                    Style = this.GetStyleExpVal(exp.MapBorderSkinExp.Style)
                };
            }
            // No null check is needed here because Parse sets both layer lists before any layer is
            // read.
            value.MapTileLayers = exp.MapTileLayersExp.Select(tileLayerExp =>
            {
                MapTileLayerExpVal tileLayer = new MapTileLayerExpVal()
                {
                    TileStyle = TryEnum<TileStyle>(tileLayerExp.TileStyle),
                    MapTiles = tileLayerExp.MapTiles.Select(tile => new MapTileExpVal() { Name = tile.Name, TileData = tile.TileData, MIMEType = tile.MIMEType }).ToList()
                };
                this.UpdateLayerExpVal(tileLayer, tileLayerExp);
                return tileLayer;
            }).ToList();
            value.MapVectorLayers = new List<MapVectorLayerExpVal>();
            // MapProperties is assigned before the vector layers are evaluated; the layers are
            // then added to the same list in place.
            this.MapProperties = value;
            foreach (MapVectorLayerExp layerExp in exp.MapVectorLayersExp)
            {
                value.MapVectorLayers.Add(this.EvaluateVectorLayer(layerExp));
            }
            // The map takes the data set of the first layer that has one. Example: layers with
            // data sets null, "Sales" and "Geo" give "Sales".
            value.DataSetName = exp.MapVectorLayersExp.Select(layer => layer.DataSetName).FirstOrDefault(name => name != null);
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
        }

        public override void EvaluateItemBorder()
        {
            // Creates an empty evaluated object when none exists, so the border can be evaluated
            // even when full evaluation was skipped for a hidden map or under virtual evaluation.
            if (this.MapProperties == null)
            {
                this.MapProperties = new MapPropertiesExpVal();
            }
            this.MapProperties.Border = GetBorderEval(this.mapPropertiesExp.Border);
        }

        /// <summary>
        /// Evaluates a vector layer. A polygon layer gets one data entry per polygon: the polygon's binding field value,
        /// and, when a group instance of the data region has the same binding value, the instance's rule value, label and
        /// tooltip; its color rule then sorts the values into buckets.
        /// </summary>
        private MapVectorLayerExpVal EvaluateVectorLayer(MapVectorLayerExp layerExp)
        {
            MapPolygonLayerExp polygonLayerExp = layerExp as MapPolygonLayerExp;
            MapVectorLayerExpVal layer = polygonLayerExp != null ? new MapPolygonLayerExpVal() : layerExp is MapPointLayerExp ? (MapVectorLayerExpVal)new MapPointLayerExpVal() : new MapLineLayerExpVal();
            layer.Name = layerExp.Name;
            // Polygon layers get no layer type; point and line layers are marked with their kind.
            layer.LayerType = polygonLayerExp != null ? null : layerExp is MapPointLayerExp ? "PointLayer" : "LineLayer";
            layer.DataElementName = layerExp.DataElementName;
            layer.DataElementOutput = TryEnum<DataElementOutputs>(layerExp.DataElementOutput);
            layer.FieldNames = layerExp.MapFieldDefinitions != null ? layerExp.MapFieldDefinitions.Select(field => field.Name).ToList() : null;
            layer.MapLayerExpVal = new MapLayerExpVal();
            this.UpdateLayerExpVal(layer.MapLayerExpVal, layerExp.MapLayerExp);
            // Each source kind set at parse time is carried over; the shape file source and the
            // vector data are evaluated, while the data set name, spatial field and field names
            // are copied.
            if (layerExp.MapSpatialData != null)
            {
                layer.MapSpatialData = new MapSpatialDataExpVal();
                if (layerExp.MapSpatialData.MapShapefile != null)
                {
                    layer.MapSpatialData.MapShapefile = new MapShapefileExpVal() { Source = GetEvalExpressionString(layerExp.MapSpatialData.MapShapefile.Source), MapFieldNames = layerExp.MapSpatialData.MapShapefile.MapFieldNames };
                }
                if (layerExp.MapSpatialData.MapSpatialDataSetExp != null)
                {
                    MapSpatialDataSetExp dataSet = layerExp.MapSpatialData.MapSpatialDataSetExp;
                    layer.MapSpatialData.MapSpatialDataSetExp = new MapSpatialDataSetExpVal() { DataSetName = dataSet.DataSetName, SpatialField = dataSet.SpatialField, MapFieldNames = dataSet.MapFieldNames };
                }
                if (layerExp.MapSpatialData.MapSpatialDataRegionExp != null)
                {
                    layer.MapSpatialData.MapSpatialDataRegionExp = new MapSpatialDataRegionExpVal() { VectorData = GetEvalExpressionString(layerExp.MapSpatialData.MapSpatialDataRegionExp.VectorData) };
                }
            }
            // Point and line layers stop here, so no data is bound to them and no color rule is
            // evaluated for them.
            if (polygonLayerExp == null)
            {
                return layer;
            }
            MapPolygonLayerExpVal polygonLayer = layer as MapPolygonLayerExpVal;
            MapColorRuleExp ruleExp = polygonLayerExp.MapPolygonRules != null ? polygonLayerExp.MapPolygonRules.MapColorRule : null;
            // The bound data is evaluated before the templates, with the polygon template passed
            // in so its label and tooltip are evaluated per group instance.
            Dictionary<string, ReportingMapData> boundData = this.EvaluateLayerData(layerExp, ruleExp, polygonLayerExp.MapPolygonTemplate);
            polygonLayer.MapPolygonTemplate = this.GetPolygonTemplateExpVal(polygonLayerExp.MapPolygonTemplate);
            polygonLayer.MapCenterPointTemplate = this.GetPointTemplateExpVal(polygonLayerExp.MapCenterPointTemplate);
            polygonLayer.MapPolygons = new List<MapPolygonExpVal>();
            polygonLayer.MapModelData = new List<ReportingMapData>();
            // Only the first binding pair is used to read a polygon's field.
            MapBindingFieldPairExp bindingPair = layerExp.MapBindingFieldPairs != null ? layerExp.MapBindingFieldPairs.FirstOrDefault() : null;
            foreach (MapPolygonExp polygonExp in polygonLayerExp.MapPolygons)
            {
                MapPolygonExpVal polygon = new MapPolygonExpVal();
                polygon.spatialElement = polygonExp.SpatialElement;
                // Fields without a name are dropped, and a repeated name keeps its first value.
                // Example: fields Name=A and Name=B give Name=A.
                polygon.MapFields = polygonExp.SpatialElement.MapFields != null ? polygonExp.SpatialElement.MapFields.Where(field => field.Name != null).GroupBy(field => field.Name).ToDictionary(group => group.Key, group => (object)group.First().Value) : new Dictionary<string, object>();
                polygon.UseCustomPolygonTemplate = TryParse<bool>(polygonExp.UseCustomPolygonTemplate);
                polygon.MapPolygonTemplate = this.GetPolygonTemplateExpVal(polygonExp.MapPolygonTemplate);
                polygon.UseCustomCenterPointTemplate = TryParse<bool>(polygonExp.UseCustomCenterPointTemplate);
                polygon.MapCenterPointTemplate = this.GetPointTemplateExpVal(polygonExp.MapCenterPointTemplate);
                // The vector data is stored under the key "VectorData", replacing any field of
                // that name.
                polygon.MapFields["VectorData"] = polygonExp.SpatialElement.VectorData;
                this.AddPolygon(polygonLayer, polygon, bindingPair, boundData);
            }
            // This branch runs only when the layer embeds no polygons and its shape file source is
            // non-empty. Each row of the matching .dbf file becomes a polygon that carries only
            // that row's fields.
            if (polygonLayerExp.MapPolygons.Count == 0 && polygonLayer.MapSpatialData != null && polygonLayer.MapSpatialData.MapShapefile != null
                && !string.IsNullOrEmpty(polygonLayer.MapSpatialData.MapShapefile.Source))
            {
                // The shapes of a shape file are bound by the fields of their rows in the file's .dbf.
                Uri source = new Uri(polygonLayer.MapSpatialData.MapShapefile.Source, UriKind.RelativeOrAbsolute);
                ShapeFileDBFReader reader = new ShapeFileDBFReader();
                reader.ReadDBFData((source.IsAbsoluteUri ? source.LocalPath : polygonLayer.MapSpatialData.MapShapefile.Source).Replace(".shp", ".dbf"));
                foreach (DBFValues row in reader.DBFData.DBFFields)
                {
                    MapPolygonExpVal polygon = new MapPolygonExpVal();
                    polygon.MapFields = row.GroupBy(field => field.Key).ToDictionary(group => group.Key, group => (object)group.First().Value);
                    this.AddPolygon(polygonLayer, polygon, bindingPair, boundData);
                }
            }
            // The rule is evaluated after every polygon has been added, so its buckets see the
            // data entries of all of them.
            if (ruleExp != null)
            {
                polygonLayer.MapPolygonRules = new MapPolygonRulesExpVal() { MapColorRule = this.GetColorRuleExpVal(ruleExp, polygonLayer.MapModelData) };
            }
            return polygonLayer;
        }

        /// <summary>
        /// Adds a polygon and its data entry: its binding field value, with the data bound to that value if any.
        /// </summary>
        private void AddPolygon(MapPolygonLayerExpVal polygonLayer, MapPolygonExpVal polygon, MapBindingFieldPairExp bindingPair, Dictionary<string, ReportingMapData> boundData)
        {
            // The polygon is added even when it has no binding field; its data entry then carries
            // a null value.
            polygonLayer.MapPolygons.Add(polygon);
            object key = null;
            if (bindingPair != null && polygon.MapFields.ContainsKey(bindingPair.FieldName))
            {
                key = polygon.MapFields[bindingPair.FieldName];
            }
            ReportingMapData data;
            // The lookup compares invariant-culture text, so a field holding the number 42 matches
            // the group whose binding text is "42". The entry's Value keeps the field's own
            // object.
            string keyText = Convert.ToString(key, CultureInfo.InvariantCulture);
            if (keyText != null && boundData.TryGetValue(keyText, out data))
            {
                // Polygons with the same key share one data entry, and its Value is set again by
                // each of them.
                data.Value = key;
            }
            else
            {
                data = new ReportingMapData() { Value = key };
            }
            polygonLayer.MapModelData.Add(data);
        }

        /// <summary>
        /// Groups the rows of the layer's data region and evaluates, for each group instance, the binding value and the
        /// values the rule and the template show for it.
        /// </summary>
        private Dictionary<string, ReportingMapData> EvaluateLayerData(MapVectorLayerExp layerExp, MapColorRuleExp ruleExp, MapSpatialElementTemplateExp templateExp)
        {
            // Without a bound data region or without binding pairs there is nothing to match, so
            // an empty dictionary is returned.
            Dictionary<string, ReportingMapData> boundData = new Dictionary<string, ReportingMapData>();
            if (layerExp.GroupInfo == null || layerExp.MapBindingFieldPairs == null || layerExp.MapBindingFieldPairs.Count == 0)
            {
                return boundData;
            }
            ExpressionEngine engine = this.Model.ExpressionEngine;
            string previousDataSetName = engine.DataSetName;
            // Rows come from the processed data for the layer's data set, or else from the item's
            // own DataSource. The region's filters are applied only when there are rows and
            // filters.
            IEnumerable records = (this.Model.ProcessedData != null ? this.Model.ProcessedData.GetDataSource(layerExp.DataSetName) : null) ?? this.DataSource as IEnumerable;
            if (records != null && layerExp.ExpFilters != null && layerExp.ExpFilters.Count > 0)
            {
                records = this.Model.ProcessedData.FilterItemSoruce(records, layerExp.ExpFilters);
            }
            // Data and data set engine are pushed here and popped in reverse order in the finally
            // block, so grouping this layer does not disturb the state of the rest of the report.
            this.Model.PushData();
            this.Model.PushReportDataSetEngine(layerExp.DataSetName);
            if (!string.IsNullOrEmpty(layerExp.DataSetName))
            {
                engine.DataSetName = layerExp.DataSetName;
            }
            try
            {
                BaseGroupInfoCollection groups = new BaseGroupInfoCollection();
                // Follows the first child at each level; GetVectorLayerExp gives each group at
                // most one child, so this collects the whole chain from the root down.
                for (MapGroupInfo group = layerExp.GroupInfo; group != null; group = group.Groups != null ? group.Groups.FirstOrDefault() : null)
                {
                    groups.Add(group);
                }
                bool isEmptyDataSource;
                // Groups the rows on every level of the chain; the root instance's rows become the
                // data of level 0.
                GroupValueInfo rootValue = DataRegionEvaluator.PopulateGroups(this, new MapEngine(), groups, records, out isEmptyDataSource);
                this.AddBoundData(groups, 0, rootValue, rootValue.DataSources, layerExp, ruleExp, templateExp, boundData);
            }
            finally
            {
                engine.DataSetName = previousDataSetName;
                this.Model.PopReportDataSetEngine(layerExp.DataSetName);
                this.Model.PopData();
            }
            return boundData;
        }

        /// <summary>
        /// Walks the group instances depth-first, entering the scope of each level before its
        /// children. Only the last level produces entries, so binding and rule values are evaluated
        /// in the innermost scope.
        /// </summary>
        private void AddBoundData(BaseGroupInfoCollection groups, int level, GroupValueInfo value, object data, MapVectorLayerExp layerExp, MapColorRuleExp ruleExp, MapSpatialElementTemplateExp templateExp, Dictionary<string, ReportingMapData> boundData)
        {
            DataRegionEvaluator.EnterScope(this, groups[level], value, data);
            try
            {
                if (level + 1 < groups.Count)
                {
                    BaseGroupInfo child = groups[level + 1];
                    // The child's helper is found by reference; a branch without one adds no
                    // entries.
                    GroupingHelper helper = value.GroupHelpers != null ? value.GroupHelpers.FirstOrDefault(item => item.GroupInfo == child) : null;
                    if (helper != null && helper.Values != null)
                    {
                        foreach (GroupValueInfo childValue in helper.Values.ToList())
                        {
                            // At a Detail level each row is visited on its own, so the leaf
                            // expressions are evaluated once per row instead of once per group.
                            if (child.Type == GroupType.Detail)
                            {
                                foreach (object record in childValue.DataSources)
                                {
                                    this.AddBoundData(groups, level + 1, childValue, record, layerExp, ruleExp, templateExp, boundData);
                                }
                            }
                            else
                            {
                                this.AddBoundData(groups, level + 1, childValue, childValue.DataSources, layerExp, ruleExp, templateExp, boundData);
                            }
                        }
                    }
                    return;
                }
                // The binding values are joined with commas in invariant-culture text. Example:
                // two pairs giving "WA" and 3 make the key "WA,3". A later instance with the same
                // key replaces the earlier entry.
                string key = string.Join(",", layerExp.MapBindingFieldPairs.Select(pair => Convert.ToString(DataRegionEvaluator.GetValue(this, pair.BindingExpression), CultureInfo.InvariantCulture)));
                object ruleValue = ruleExp != null ? DataRegionEvaluator.GetValue(this, ruleExp.DataValue) : null;
                boundData[key] = new ReportingMapData()
                {
                    DataValue = key,
                    ColorValue = ruleValue,
                    DisplayLabel = templateExp != null ? DataRegionEvaluator.GetValue(this, templateExp.Label) : null,
                    ToolTipPath = templateExp != null ? GetEvalExpressionString(templateExp.ToolTip) : null,
                    ShapeActionInfo = templateExp != null ? GetActionInfoVal(templateExp.ActionInfo) : null
                };
            }
            finally
            {
                // Leaves the scope in a finally block so the scope entered above is left even when
                // an evaluation throws.
                DataRegionEvaluator.ExitScope(this, value);
            }
        }

        /// <summary>
        /// Evaluates a color rule and sorts the rule values of the layer's data into its buckets: ranges of numbers, or one
        /// bucket per text. A palette or custom color rule gives each bucket its color.
        /// </summary>
        private MapColorRuleExpVal GetColorRuleExpVal(MapColorRuleExp exp, List<ReportingMapData> mapData)
        {
            MapColorRuleExpVal rule = new MapColorRuleExpVal();
            // The rule keeps its value key, and DataPath names the property of the map data
            // entries that holds the evaluated rule values.
            rule.DataValue = exp.DataValue;
            rule.DataPath = "ColorValue";
            rule.DistributionType = TryEnum<DistributionType>(exp.DistributionType);
            // 5 is passed as the default bucket count, and the cast truncates, so an evaluated 4.7
            // gives 4 buckets.
            rule.BucketCount = (int)DataRegionEvaluator.GetDouble(this, exp.BucketCount, 5);
            rule.StartValue = GetEvalExpressionString(exp.StartValue);
            rule.EndValue = GetEvalExpressionString(exp.EndValue);
            rule.LegendName = exp.LegendName;
            rule.LegendText = GetEvalExpressionString(exp.LegendText);
            rule.DataElementName = exp.DataElementName;
            rule.DataElementOutput = TryEnum<DataElementOutputs>(exp.DataElementOutput);
            rule.ShowInColorScale = exp.ShowInColorScale;
            rule.MapBuckets = exp.MapBuckets != null ? exp.MapBuckets.Select(bucket => new MapBucketExpVal() { StartValue = DataRegionEvaluator.GetValue(this, bucket.StartValue), EndValue = DataRegionEvaluator.GetValue(this, bucket.EndValue) }).ToList() : null;
            List<string> colors = null;
            if (exp.MapColorRangeRule != null)
            {
                rule.MapColorRangeRule = new MapColorRangeRuleExpVal()
                {
                    StartColor = GetEvalExpressionString(exp.MapColorRangeRule.StartColor),
                    MiddleColor = GetEvalExpressionString(exp.MapColorRangeRule.MiddleColor),
                    EndColor = GetEvalExpressionString(exp.MapColorRangeRule.EndColor)
                };
            }
            else if (exp.ColorPalette != null)
            {
                rule.ColorPalette = new MapColorPaletteRuleExpVal() { Palette = TryEnum<MapColorPalette>(exp.ColorPalette.Palette) };
                // The palette rule takes its eight colors from the static table, and a custom rule
                // takes its evaluated colors; a range rule has no list and leaves the buckets
                // without colors.
                colors = Palettes[rule.ColorPalette.Palette].ToList();
            }
            else if (exp.MapCustomColors != null)
            {
                rule.MapCustomColors = exp.MapCustomColors.Select(color => GetEvalExpressionString(color)).ToList();
                colors = rule.MapCustomColors;
            }
            // Only entries with a rule value are distributed, so polygons without bound data stay
            // out of every bucket.
            rule.DistributionResult = this.GetDistribution(rule, mapData.Where(data => data.ColorValue != null).ToList(), colors);
            return rule;
        }

        private List<DistributionResult> GetDistribution(MapColorRuleExpVal rule, List<ReportingMapData> mapData, List<string> colors)
        {
            List<DistributionResult> results = new List<DistributionResult>();
            if (mapData.Count == 0)
            {
                return results;
            }
            // If any value is not a number, every value is treated as text, with one bucket per
            // distinct text in ordinal order. Example: "b", "A" and "10" give the buckets "10",
            // "A" and "b".
            if (mapData.Any(data => ToNumber(data.ColorValue) == null))
            {
                foreach (IGrouping<string, ReportingMapData> group in mapData.GroupBy(data => Convert.ToString(data.ColorValue, CultureInfo.InvariantCulture)).OrderBy(group => group.Key, StringComparer.Ordinal))
                {
                    results.Add(new DistributionResult() { Value = group.Key, Range = new ReportDistributionRange() { Start = group.Key, End = group.Key }, Datas = group.ToList() });
                }
            }
            else
            {
                List<double> values = mapData.Select(data => ToNumber(data.ColorValue).Value).OrderBy(number => number).ToList();
                List<double[]> ranges = new List<double[]>();
                // A bucket count below 1 is raised to 1.
                int count = Math.Max(1, rule.BucketCount);
                if (rule.DistributionType == DistributionType.Custom && rule.MapBuckets != null && rule.MapBuckets.Count > 0)
                {
                    // Custom buckets with a bound that is not a number use the smallest or largest
                    // rule value in its place.
                    ranges.AddRange(rule.MapBuckets.Select(bucket => new[] { ToNumber(bucket.StartValue) ?? values.First(), ToNumber(bucket.EndValue) ?? values.Last() }));
                }
                else if (rule.DistributionType == DistributionType.EqualDistribution)
                {
                    // Splits the sorted values into slices by position. Example: 7 values in 3
                    // buckets give positions 0 to 1, 2 to 3 and 4 to 6, and each range spans the
                    // values at those positions.
                    for (int index = 0; index < count && index * values.Count / count < values.Count; index++)
                    {
                        int start = index * values.Count / count;
                        int end = Math.Max(start, (index + 1) * values.Count / count - 1);
                        ranges.Add(new[] { values[start], values[end] });
                    }
                }
                else
                {
                    // Used for every other case, including a custom rule without buckets. The span
                    // from start to end, taken from the rule or else from the smallest and largest
                    // values, is cut into equal widths: 0 to 100 with 5 buckets gives 0-20, 20-40,
                    // 40-60, 60-80 and 80-100.
                    double start = ToNumber(rule.StartValue) ?? values.First();
                    double end = ToNumber(rule.EndValue) ?? values.Last();
                    double width = (end - start) / count;
                    for (int index = 0; index < count; index++)
                    {
                        // The last bucket ends exactly at the end value, so rounding in the width
                        // cannot leave the largest value outside it.
                        ranges.Add(new[] { start + width * index, index == count - 1 ? end : start + width * (index + 1) });
                    }
                }
                foreach (double[] range in ranges)
                {
                    int rangeIndex = results.Count;
                    List<ReportingMapData> datas = mapData.Where(data =>
                    {
                        double number = ToNumber(data.ColorValue).Value;
                        // A range takes values from its start up to but not including its end. The
                        // last range also takes its end value, and a range whose start equals its
                        // end takes any value not below its start. A value already placed in an
                        // earlier range is skipped, and a value no range accepts goes into no
                        // bucket.
                        return number >= range[0] && (number < range[1] || (rangeIndex == ranges.Count - 1 && number <= range[1]) || range[0] == range[1]);
                    }).Where(data => !results.Any(result => result.Datas.Contains(data))).ToList();
                    results.Add(new DistributionResult()
                    {
                        Value = range[0].ToString(CultureInfo.InvariantCulture) + " - " + range[1].ToString(CultureInfo.InvariantCulture),
                        Range = new ReportDistributionRange() { Start = range[0], End = range[1] },
                        Datas = datas
                    });
                }
            }
            for (int index = 0; index < results.Count; index++)
            {
                // Colors repeat in order when there are more buckets than colors; without a color
                // list each bucket's match value is null.
                results[index].MatchValue = colors != null && colors.Count > 0 ? colors[index % colors.Count] : null;
            }
            return results;
        }

        private static double? ToNumber(object value)
        {
            // Null and Boolean values never count as numbers.
            if (value == null || value is bool)
            {
                return null;
            }
            double number;
            if (value is string)
            {
                // Text is parsed with the invariant culture and any number style, so "1,234.5"
                // gives 1234.5.
                return double.TryParse((string)value, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number : (double?)null;
            }
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private MapPolygonTemplateExpVal GetPolygonTemplateExpVal(MapPolygonTemplateExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            // A scale factor of 1 and center offsets of 0.5 are passed as the defaults when their
            // keys give no number.
            MapPolygonTemplateExpVal template = new MapPolygonTemplateExpVal()
            {
                ScaleFactor = (float)DataRegionEvaluator.GetDouble(this, exp.ScaleFactor, 1),
                CenterPointOffsetX = (float)DataRegionEvaluator.GetDouble(this, exp.CenterPointOffsetX, 0.5),
                CenterPointOffsetY = (float)DataRegionEvaluator.GetDouble(this, exp.CenterPointOffsetY, 0.5),
                ShowLabel = TryEnum<BooleanOptions>(GetEvalExpressionString(exp.ShowLabel)),
                LabelPlacement = TryEnum<LabelPlacement>(GetEvalExpressionString(exp.LabelPlacement))
            };
            this.UpdateTemplateExpVal(template, exp);
            return template;
        }

        private MapPointTemplateExpVal GetPointTemplateExpVal(MapPointTemplateExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            // An empty size gives 0 pixels; other text is converted from its unit to pixels.
            string size = GetEvalExpressionString(exp.Size);
            MapPointTemplateExpVal template = new MapPointTemplateExpVal()
            {
                Size = !string.IsNullOrEmpty(size) ? new Size(size).PixelValue : 0,
                LabelPlacement = TryEnum<LabelPlacement>(GetEvalExpressionString(exp.LabelPlacement)),
                Latitude = GetEvalExpressionString(exp.Latitude),
                Longitude = GetEvalExpressionString(exp.Longitude)
            };
            this.UpdateTemplateExpVal(template, exp);
            return template;
        }

        /// <summary>
        /// Evaluates the look of a template. The label and tooltip keep their keys' texts: they are data-bound and were
        /// evaluated for each group instance.
        /// </summary>
        private void UpdateTemplateExpVal(MapSpatialElementTemplateExpVal template, MapSpatialElementTemplateExp exp)
        {
            template.Hidden = DataRegionEvaluator.GetBool(this, exp.Hidden);
            template.OffsetX = (float)DataRegionEvaluator.GetDouble(this, exp.OffsetX, 0);
            template.OffsetY = (float)DataRegionEvaluator.GetDouble(this, exp.OffsetY, 0);
            template.Label = exp.Label;
            template.ToolTip = exp.ToolTip;
            template.DataElementName = exp.DataElementName;
            template.DataElementOutput = TryEnum<DataElementOutputs>(exp.DataElementOutput);
            template.BorderExpval = this.GetBorderExpVal(exp.Border);
            template.BackGroundExpVal = this.GetBackGroundExpVal(exp.Background);
            template.StyleExpval = this.GetStyleExpVal(exp.StyleExp);
            template.ShadowOffset = GetEvalExpressionString(exp.ShadowOffset);
        }

        /// <summary>
        /// Zoom limits and transparency are read with 0 as the default, and the visibility mode
        /// text is parsed back to its enum.
        /// </summary>
        private void UpdateLayerExpVal(MapLayerExpVal layer, MapLayerExp exp)
        {
            layer.Name = exp.Name;
            layer.VisibilityMode = TryEnum<VisibilityMode>(exp.VisibilityMode);
            layer.MinimumZoom = (float)DataRegionEvaluator.GetDouble(this, exp.MinimumZoom, 0);
            layer.MaximumZoom = (float)DataRegionEvaluator.GetDouble(this, exp.MaximumZoom, 0);
            layer.Transparency = (float)DataRegionEvaluator.GetDouble(this, exp.Transparency, 0);
        }

        /// <summary>
        /// Restores the position and dock flag from text, and evaluates hidden, action and tooltip
        /// before the shared sub item fields.
        /// </summary>
        private void UpdateDockableExpVal(MapDockableSubItemExpVal item, MapDockableSubItemExp exp)
        {
            item.Position = TryEnum<Positions>(exp.Position);
            item.DockOutsideViewport = TryParse<bool>(exp.DockOutsideViewport);
            item.Hidden = DataRegionEvaluator.GetBool(this, exp.Hidden);
            item.ActionInfo = GetActionInfoVal(exp.ActionInfo);
            item.ToolTip = GetEvalExpressionString(exp.ToolTip);
            this.UpdateSubItemExpVal(item, exp);
        }

        private void UpdateSubItemExpVal(MapSubItemExpVal item, MapSubItemExp exp)
        {
            item.Border = this.GetBorderExpVal(exp.Border);
            item.BackGroundExpVal = this.GetBackGroundExpVal(exp.BackGroundExp);
            item.Style = this.GetStyleExpVal(exp.Style);
            if (exp.MapLocation != null)
            {
                item.MapLocation = new MapLocationExpVal()
                {
                    Left = (float)DataRegionEvaluator.GetDouble(this, exp.MapLocation.Left, 0),
                    Top = (float)DataRegionEvaluator.GetDouble(this, exp.MapLocation.Top, 0),
                    Unit = TryEnum<Unit>(exp.MapLocation.Unit)
                };
            }
            if (exp.MapSize != null)
            {
                item.MapSize = new MapSizeExpVal()
                {
                    Width = (float)DataRegionEvaluator.GetDouble(this, exp.MapSize.Width, 0),
                    Height = (float)DataRegionEvaluator.GetDouble(this, exp.MapSize.Height, 0),
                    Unit = TryEnum<Unit>(exp.MapSize.Unit)
                };
            }
            // Margins are rebuilt from their stored size text; an empty one stays null.
            item.LeftMargin = !string.IsNullOrEmpty(exp.LeftMargin) ? new Size(exp.LeftMargin) : null;
            item.RightMargin = !string.IsNullOrEmpty(exp.RightMargin) ? new Size(exp.RightMargin) : null;
            item.TopMargin = !string.IsNullOrEmpty(exp.TopMargin) ? new Size(exp.TopMargin) : null;
            item.BottomMargin = !string.IsNullOrEmpty(exp.BottomMargin) ? new Size(exp.BottomMargin) : null;
            // The z-index was written with the invariant culture in UpdateSubItemExp and is parsed
            // back here.
            item.ZIndex = TryParse<int>(exp.ZIndex);
        }

        private BorderExpvalProperties GetBorderExpVal(BorderExpProperties border)
        {
            // Wraps the single border in a BorderExp to reuse GetBorderEval, then takes back its
            // default side; a missing border stays null.
            return border != null ? GetBorderEval(new BorderExp() { Default = border }).Default : null;
        }

        private BackGroundExpVal GetBackGroundExpVal(BackGroundExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            return new BackGroundExpVal()
            {
                BackgroundColor = GetEvalExpressionString(exp.BackgroundColor),
                BackgroundGradientEndColor = GetEvalExpressionString(exp.BackgroundGradientEndColor),
                BackgroundGradientType = TryEnum<BackgroundGradientTypes>(GetEvalExpressionString(exp.BackgroundGradientType)),
                BackgroundHatchType = TryEnum<BackgroundHatchTypes>(GetEvalExpressionString(exp.BackgroundHatchType))
            };
        }

        private StyleExpval GetStyleExpVal(StyleExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            StyleExpval style = new StyleExpval();
            style.Format = GetEvalExpressionString(exp.Format);
            style.Language = GetEvalExpressionString(exp.Language);
            style.TextColor = GetEvalExpressionString(exp.TextColor);
            style.TextDecoration = GetEvalExpressionString(exp.TextDecoration);
            style.Font.FontFamily = GetEvalExpressionString(exp.Font.FontFamily);
            style.Font.FontStyle = TryEnum<FontStyle>(GetEvalExpressionString(exp.Font.FontStyle));
            style.Font.FontWeight = TryEnum<FontWeight>(GetEvalExpressionString(exp.Font.FontWeight));
            // An expression font size is evaluated to text and converted to pixels, a literal size
            // is converted directly, and a style without a font size gets 0.
            style.Font.FontSize = exp.Font.FontSizeValue != null ? (exp.Font.FontSizeValue.IsExpression ? new Size(GetEvalExpressionString(exp.Font.FontSize)).PixelValue : exp.Font.FontSizeValue.PixelValue) : 0;
            return style;
        }

        #endregion

        #region Data

        /// <summary>
        /// Gets the evaluated data of the map: for each polygon layer the rule value bound to each of its polygons, as
        /// JSON.
        /// </summary>
        public override ReportDataResult GetItemData(Dictionary<string, List<string>> filterData = null, bool isSchema = false)
        {
            // Covers polygon layers only; without evaluated properties the result carries just the
            // type and name.
            ReportDataResult result = new ReportDataResult() { Type = "Map", Name = this.Name };
            if (this.MapProperties == null || this.MapProperties.MapVectorLayers == null)
            {
                return result;
            }
            Dictionary<string, Dictionary<string, object>> data = new Dictionary<string, Dictionary<string, object>>();
            foreach (MapPolygonLayerExpVal layer in this.MapProperties.MapVectorLayers.OfType<MapPolygonLayerExpVal>())
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                foreach (ReportingMapData mapData in layer.MapModelData.Where(item => item.Value != null))
                {
                    // Each polygon value is keyed by its invariant-culture text, so duplicates
                    // keep the last entry. For a schema request the values are null. Example:
                    // {"States":{"WA":12,"OR":null}}.
                    values[Convert.ToString(mapData.Value, CultureInfo.InvariantCulture)] = isSchema ? null : mapData.ColorValue;
                }
                // A layer without a name is stored under the empty string.
                data[layer.Name ?? string.Empty] = values;
            }
            result.DataColumns = data.Keys.Cast<object>().ToList();
            result.MapData = JsonConvert.SerializeObject(data);
            return result;
        }

        #endregion

        #region Model

        public override IReportItemModeler GetModel()
        {
            MapModel map = new MapModel();
            UpdateModel(map);
            // The copy shares the parsed key tree but not MapProperties, so it must be evaluated
            // before it can be drawn.
            map.mapPropertiesExp = this.mapPropertiesExp;
            return map;
        }

        /// <summary>
        /// Draws the evaluated map for a writer that has no image of it from the viewer.
        /// </summary>
        public Stream GetImageStream()
        {
            return VisualizationImage.DrawMap(this);
        }

        public override void DisposeReportItemObj()
        {
            // Only the references are dropped; the key tree itself is still held by any copies
            // that share it.
            this.mapPropertiesExp = null;
            this.MapProperties = null;
            base.DisposeReportItemObj();
        }

        #endregion
    }
}
