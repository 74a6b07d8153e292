/*
 * Turns a chart report item into expression keys when it is built, and into evaluated series and
 * points when it is evaluated. Building parses styles, titles, legends and axes, then a group
 * tree: the series hierarchy is parsed first as a template, then the category hierarchy, and under
 * every category leaf a renamed copy of the template is hung whose leaves take that category's
 * data point expressions. Evaluation groups the dataset rows through GroupCollection, walks each
 * category instance and, inside it, each series instance, and gathers per series instance one
 * point per evaluated category, filling gaps with points that carry only X. Scopes pushed on the
 * expression engine or entered on the evaluator are popped or exited in reverse order, and the
 * engine's dataset name is switched to the chart's and restored around both phases.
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
using Newtonsoft.Json;
using SortExpression = BoldReports.RDL.Internal.SortExpression;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Represents the model of a chart: its category and series hierarchies grouped over the data of its dataset, and the
    /// evaluated chart with a series per series group instance and a point per category group instance.
    /// </summary>
    [JsonObject]
    internal class ChartModel : ReportItemModeler
    {
        #region Properties

        /// <summary>
        /// The parsed expression keys of the whole chart; EvaluateItemProperties and
        /// EvaluateItemBorder read it, and its ChartAreas list runs index for index with the
        /// evaluated ChartProperties.ChartAreas.
        /// </summary>
        [JsonProperty]
        internal ChartItemExp ChartItemExp { get; set; }

        /// <summary>
        /// Gets or sets the evaluated chart.
        /// </summary>
        [JsonProperty]
        public ChartItemExpVal ChartProperties { get; set; }

        /// <summary>
        /// Gets or sets the root of the category hierarchy; it is also the root group the data is grouped by, and the
        /// series groups are grouped again under each category leaf.
        /// </summary>
        [JsonProperty]
        internal ChartGroupInfo CatagoryGroup { get; set; }

        /// <summary>
        /// Gets or sets the root of the series hierarchy as the chart defines it.
        /// </summary>
        [JsonProperty]
        internal ChartGroupInfo ChartGroup { get; set; }

        /// <summary>
        /// The nodes the rows are grouped by: the root, each dynamic category group and each
        /// dynamic series copy under a category leaf, but none of the series template nodes, since
        /// those are made with no dynamic parent. EvaluateData hands it to PopulateGroups.
        /// </summary>
        [JsonProperty]
        internal BaseGroupInfoCollection GroupCollection { get; set; }

        /// <summary>
        /// Gets or sets the series of the chart data, one per leaf of the series hierarchy; each holds a point per leaf of
        /// the category hierarchy.
        /// </summary>
        [JsonProperty]
        internal List<ChartSeriesExp> SeriesExps { get; set; }

        /// <summary>
        /// Gets or sets the labels of the evaluated category group instances, in the order of the points.
        /// </summary>
        [JsonProperty]
        internal List<object> Categories { get; set; }

        [JsonProperty]
        public bool IsPerformanceIssue { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Used by GetModel to make a copy that shares the parsed trees without parsing again.
        /// </summary>
        internal ChartModel()
        {
        }

        /// <summary>
        /// Converts the layout sizes to pixels, with 0 for an absent size, and catches every
        /// parsing failure, storing it as error information on the item instead of throwing, so the
        /// model exists even for a chart that failed to parse.
        /// </summary>
        internal ChartModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            // Declared outside the try so the restore after the catch can use it; if a failure
            // comes before the engine's dataset name is read, null is what gets restored.
            string previousDataSetName = null;
            try
            {
                Chart chart = reportItem as Chart;
                this.IsTablixChild = isTablixChild;
                this.ModelType = ModelType.ChartModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = this.ItemName = reportItem.Name;
                this.DataSetName = chart.DataSetName;
                this.Top = reportItem.Top != null ? reportItem.Top.PixelValue : 0;
                this.Left = reportItem.Left != null ? reportItem.Left.PixelValue : 0;
                this.Width = reportItem.Width != null ? reportItem.Width.PixelValue : 0;
                this.Height = reportItem.Height != null ? reportItem.Height.PixelValue : 0;
                this.KeepTogether = isKeepTogether;
                this.PageBreak = chart.PageBreak != null ? chart.PageBreak.BreakLocation : BreakLocation.None;
                this.HasVisualization = true;
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                // The engine's dataset name is saved, and replaced only when the chart names a
                // dataset; with no name the chart parses against whatever dataset the engine
                // already holds.
                previousDataSetName = this.Model.ExpressionEngine.DataSetName;
                if (!string.IsNullOrEmpty(this.DataSetName))
                {
                    this.Model.ExpressionEngine.DataSetName = this.DataSetName;
                }
                // Properties go first: ParseHierarchies attaches each series to a ChartAreasExp
                // that ParseProperties creates, and with no areas yet every series would be left
                // out of all areas.
                this.ParseProperties(chart);
                this.ParseHierarchies(chart);
            }
            catch (Exception ex)
            {
                // A ReportException keeps its own error information; any other exception is
                // wrapped with code RE0556, the item name and its stack trace.
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    ReportException reportException = ReportUtil.UpdateException(Model.CommonProperties, "RE0556", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            // Runs whether or not parsing failed, because the catch above takes every exception.
            this.Model.ExpressionEngine.DataSetName = previousDataSetName;
            this.SetErrorInformation("RE0555");
        }

        #endregion

        #region Parsing

        /// <summary>
        /// Only turns properties into expression keys with GetExpressionKey; nothing is evaluated
        /// here, and the keys are resolved later in EvaluateItemProperties.
        /// </summary>
        private void ParseProperties(Chart chart)
        {
            ChartItemExp exp = new ChartItemExp();
            this.ChartItemExp = exp;
            exp.Visibility = this.UpdateVisibility(chart.Visibility);
            exp.ToolTip = GetExpressionKey(chart.ToolTip);
            exp.Bookmark = GetExpressionKey(chart.Bookmark);
            exp.DocumentMapLable = GetExpressionKey(chart.DocumentMapLabel);
            Model.UpdateOnDemandProcessLimitation(!string.IsNullOrEmpty(chart.DocumentMapLabel));
            exp.PageName = GetExpressionKey(chart.PageName);
            this.ExpFilters = this.Model.GetExpFilters(chart.Filters);
            exp.Border = GetBorderExp(chart.Style);
            exp.ChartStyle = GetItemStyleExp(chart.Style);
            exp.Language = chart.Style != null ? GetExpressionKey(chart.Style.Language) : null;
            // The palette is kept as the enum's name and copied unchanged when evaluated; only the
            // custom palette colours are expressions.
            exp.ColorPalette = chart.Palette.ToString();
            exp.CustomPaletteColors = chart.ChartCustomPaletteColors != null ? chart.ChartCustomPaletteColors.Select(color => GetExpressionKey(color.Color)).ToList() : null;
            exp.CustomPropertiesExp = GetCustomPropertiesExp(chart.CustomProperties);
            // Titles, legends, the no-data message and the border skin stay null when the chart
            // defines none, and EvaluateItemProperties checks each for null.
            exp.ChartTiles = chart.ChartTitles != null ? chart.ChartTitles.Select(title => GetTileExp(title)).ToList() : null;
            exp.ChartNoDataMessage = chart.ChartNoDataMessage != null ? GetTileExp(chart.ChartNoDataMessage) : null;
            exp.ChartLegends = chart.ChartLegends != null ? chart.ChartLegends.Select(legend => GetLegendExp(legend)).ToList() : null;
            if (chart.ChartBorderSkin != null)
            {
                exp.ChartBorderSkin = new ChartBorderSkinExp() { ChartBorderSkinType = GetExpressionKey(chart.ChartBorderSkin.ChartBorderSkinType), Style = GetItemStyleExp(chart.ChartBorderSkin.Style) };
            }
            exp.DynamicHeight = new DynamicSizeExp() { Value = GetExpressionKey(chart.DynamicHeight) };
            exp.DynamicWidth = new DynamicSizeExp() { Value = GetExpressionKey(chart.DynamicWidth) };
            // The list exists even when the chart defines no areas, so the area lookups in
            // ParseDataPoint and the loop in EvaluateItemProperties never meet null.
            exp.ChartAreas = new List<ChartAreasExp>();
            if (chart.ChartAreas != null)
            {
                foreach (ChartArea area in chart.ChartAreas)
                {
                    ChartAreasExp areaExp = new ChartAreasExp();
                    areaExp.Name = area.Name;
                    areaExp.Hidden = GetExpressionKey(area.Hidden);
                    areaExp.Style = GetItemStyleExp(area.Style);
                    areaExp.AlignWithChartArea = area.AlignWithChartArea;
                    areaExp.EquallySizedAxesFont = area.EquallySizedAxesFont.ToString();
                    areaExp.ChartAreaXAxis = area.ChartCategoryAxes != null ? area.ChartCategoryAxes.Select(axis => GetAxisExp(axis)).ToList() : null;
                    areaExp.ChartAreaYAxis = area.ChartValueAxes != null ? area.ChartValueAxes.Select(axis => GetAxisExp(axis)).ToList() : null;
                    // Starts empty; ParseDataPoint adds each series here the first time its index
                    // is met.
                    areaExp.ChartSeries = new List<ChartSeriesExp>();
                    exp.ChartAreas.Add(areaExp);
                }
            }
            // The chart-level type and subtype are those of the first series only; each series
            // keeps its own in its ChartSeriesExp.
            ChartSeries firstSeries = chart.ChartData != null && chart.ChartData.ChartSeriesCollection != null ? chart.ChartData.ChartSeriesCollection.FirstOrDefault() : null;
            if (firstSeries != null)
            {
                exp.Type = firstSeries.Type;
                exp.SubType = firstSeries.Subtype;
            }
        }

        /// <summary>
        /// Builds the category hierarchy under the root group and, under each category leaf, a copy of the series
        /// hierarchy, so that the rows of a data point are those of its category and its series. The data points are
        /// parsed with their category and series groups as the scope of their aggregates.
        /// </summary>
        private void ParseHierarchies(Chart chart)
        {
            // The root is dynamic with an empty expression list, is the first entry of
            // GroupCollection, and is the aggregate scope for any member that has no dynamic
            // ancestor of its own.
            this.CatagoryGroup = new ChartGroupInfo() { Name = this.Name, Type = GroupType.Group, GroupExpressions = new List<string>(), IsRow = true, IsRoot = true, GroupType = ChartGroupType.Category };
            // The series root is static, is never added to GroupCollection and never pushed; it
            // only holds the template that ParseCategoryLeaf copies.
            this.ChartGroup = new ChartGroupInfo() { Name = this.Name + "_Series", Type = GroupType.None, IsRoot = true, GroupType = ChartGroupType.Series };
            this.GroupCollection = new BaseGroupInfoCollection();
            this.GroupCollection.Add(this.CatagoryGroup);
            this.SeriesExps = new List<ChartSeriesExp>();
            ChartSeriesCollection seriesCollection = chart.ChartData != null ? chart.ChartData.ChartSeriesCollection : null;
            ChartMembers categoryMembers = chart.ChartCategoryHierarchy != null ? chart.ChartCategoryHierarchy.ChartMembers : null;
            ChartMembers seriesMembers = chart.ChartSeriesHierarchy != null ? chart.ChartSeriesHierarchy.ChartMembers : null;
            // Counts category leaves in depth-first order over the whole category tree; the n-th
            // leaf uses the n-th data point of each series, so this order must match the one
            // CountCategoryLeaves gives at evaluation.
            int categoryIndex = 0;
            // The root scope stays pushed for the whole parse and is popped in the finally, so a
            // failure still leaves the engine's scope stack balanced.
            this.Model.ExpressionEngine.PushScope(this.CatagoryGroup);
            try
            {
                // The series template must exist before any category leaf is parsed, since
                // ParseCategoryLeaf copies ChartGroup.Groups; parsed later, each leaf would see an
                // empty template and give points to series 0 alone.
                if (seriesMembers != null)
                {
                    this.ParseMembers(seriesMembers, this.ChartGroup, null, ChartGroupType.Series, string.Empty);
                }
                if (categoryMembers != null && categoryMembers.Count > 0)
                {
                    this.ParseCategoryMembers(categoryMembers, this.CatagoryGroup, this.CatagoryGroup, seriesCollection, ref categoryIndex);
                }
                else
                {
                    // With no category members the root itself is the only category leaf, so each
                    // series leaf gets exactly one point, from the first data point of its series.
                    this.ParseCategoryLeaf(this.CatagoryGroup, this.CatagoryGroup, seriesCollection, ref categoryIndex);
                }
            }
            finally
            {
                this.Model.ExpressionEngine.PopScope();
            }
        }

        /// <summary>
        /// Walks the category members depth first. CreateNode pushes a dynamic node's scope, and
        /// the finally below pops it once the node's subtree is done, so the node's children are
        /// parsed in its scope.
        /// </summary>
        private void ParseCategoryMembers(ChartMembers members, ChartGroupInfo parent, ChartGroupInfo dynamicParent, ChartSeriesCollection seriesCollection, ref int categoryIndex)
        {
            foreach (ChartMember member in members)
            {
                ChartGroupInfo node = this.CreateNode(member, parent, dynamicParent, ChartGroupType.Category, string.Empty);
                try
                {
                    // A static member passes on its nearest dynamic ancestor as the scope, so
                    // aggregates under it stay in that ancestor's group; a dynamic member becomes
                    // the scope itself.
                    ChartGroupInfo scope = node.Type != GroupType.None ? node : dynamicParent;
                    if (member.ChartMembers != null && member.ChartMembers.Count > 0)
                    {
                        this.ParseCategoryMembers(member.ChartMembers, node, scope, seriesCollection, ref categoryIndex);
                    }
                    else
                    {
                        this.ParseCategoryLeaf(node, scope, seriesCollection, ref categoryIndex);
                    }
                }
                finally
                {
                    if (node.Type != GroupType.None)
                    {
                        this.Model.ExpressionEngine.PopScope();
                    }
                }
            }
        }

        /// <summary>
        /// Adds the copy of the series hierarchy under a category leaf and parses the data points of that category.
        /// </summary>
        private void ParseCategoryLeaf(ChartGroupInfo leaf, ChartGroupInfo dynamicParent, ChartSeriesCollection seriesCollection, ref int categoryIndex)
        {
            // The series index restarts at 0 for every leaf, so the n-th series leaf under any
            // category maps to the same ChartSeries.
            int seriesIndex = 0;
            // Copies under the first leaf keep the template names, and later ones get the leaf
            // number: a series group Region under the third leaf becomes Region_2, keeping group
            // names unique across copies.
            string suffix = categoryIndex == 0 ? string.Empty : "_" + categoryIndex;
            if (this.ChartGroup.Groups.Count > 0)
            {
                this.ParseSeriesMembers(this.ChartGroup.Groups, leaf, dynamicParent, seriesCollection, categoryIndex, suffix, ref seriesIndex);
            }
            else
            {
                // With no series hierarchy the category leaf is itself the series leaf, and its
                // point goes to series 0.
                this.ParseDataPoint(leaf, seriesCollection, seriesIndex, categoryIndex);
            }
            // Incremented on both branches, so the indexes of later leaves stay aligned with the
            // data points of every series.
            categoryIndex++;
        }

        /// <summary>
        /// Copies the template definitions under a category leaf, recursing over the template's
        /// children rather than the copy's, and numbers the series leaves in template order.
        /// </summary>
        private void ParseSeriesMembers(ChartGroupInfoCollection definitions, ChartGroupInfo parent, ChartGroupInfo dynamicParent, ChartSeriesCollection seriesCollection, int categoryIndex, string suffix, ref int seriesIndex)
        {
            foreach (ChartGroupInfo definition in definitions)
            {
                // The copy gets a fresh child list, so children added below belong to this copy
                // and not to the template or to other copies.
                ChartGroupInfo node = definition.Clone() as ChartGroupInfo;
                node.Groups = new ChartGroupInfoCollection();
                node.Name = definition.Name + suffix;
                node.GroupType = ChartGroupType.Series;
                node.IsRow = true;
                // The parent link is the nearest dynamic ancestor, which can be a category group,
                // so the copy's rows are nested in its category's rows.
                node.ParentGroup = dynamicParent;
                node.OrgName = null;
                // The filters are taken explicitly from the template definition.
                node.Filters = definition.Filters;
                parent.Groups.Add(node);
                // Only dynamic copies take part in grouping and are pushed as scope; the finally
                // below pops exactly those.
                if (node.Type != GroupType.None)
                {
                    this.GroupCollection.Add(node);
                    this.Model.ExpressionEngine.PushScope(node);
                }
                try
                {
                    ChartGroupInfo scope = node.Type != GroupType.None ? node : dynamicParent;
                    if (definition.Groups.Count > 0)
                    {
                        this.ParseSeriesMembers(definition.Groups, node, scope, seriesCollection, categoryIndex, suffix, ref seriesIndex);
                    }
                    else
                    {
                        // A template leaf is a series leaf: it receives the data point of this
                        // category, and only leaves move the series index on.
                        this.ParseDataPoint(node, seriesCollection, seriesIndex, categoryIndex);
                        seriesIndex++;
                    }
                }
                finally
                {
                    if (node.Type != GroupType.None)
                    {
                        this.Model.ExpressionEngine.PopScope();
                    }
                }
            }
        }

        /// <summary>
        /// Parses the series hierarchy as the chart defines it; the copies under the category leaves are made from it.
        /// </summary>
        private void ParseMembers(ChartMembers members, ChartGroupInfo parent, ChartGroupInfo dynamicParent, ChartGroupType groupType, string suffix)
        {
            foreach (ChartMember member in members)
            {
                ChartGroupInfo node = this.CreateNode(member, parent, dynamicParent, groupType, suffix);
                // CreateNode pushed a dynamic node's scope; it is popped at once, so template
                // nodes never stay in scope and their children are parsed in the category root's
                // scope.
                if (node.Type != GroupType.None)
                {
                    this.Model.ExpressionEngine.PopScope();
                }
                if (member.ChartMembers != null && member.ChartMembers.Count > 0)
                {
                    // The dynamic parent is passed on unchanged, null from ParseHierarchies, so no
                    // template node gets a parent link or enters GroupCollection.
                    this.ParseMembers(member.ChartMembers, node, dynamicParent, groupType, suffix);
                }
            }
        }

        /// <summary>
        /// Makes the group node of a member; a dynamic node becomes the scope of what is parsed under it until the caller
        /// pops it.
        /// </summary>
        private ChartGroupInfo CreateNode(ChartMember member, ChartGroupInfo parent, ChartGroupInfo dynamicParent, ChartGroupType groupType, string suffix)
        {
            ChartGroupInfo node = new ChartGroupInfo();
            node.GroupType = groupType;
            node.IsRow = true;
            node.ParentGroup = dynamicParent;
            node.DataElementName = member.DataElementName;
            node.DataElementOutput = member.DataElementOutput;
            if (member.Group != null)
            {
                Group group = member.Group;
                // Inside a subreport the group name is prefixed with the subreport name before the
                // suffix is added, so group Region in subreport Sub1 becomes Sub1_Region.
                node.Name = (Model.IsSubReport ? Model.SubReportName + "_" + group.Name : group.Name) + suffix;
                // A group with expressions is a Group; a group with none is the Detail group.
                node.Type = group.GroupExpressions != null && group.GroupExpressions.Count > 0 ? GroupType.Group : GroupType.Detail;
                if (node.Type == GroupType.Group)
                {
                    node.GroupExpressions = group.GroupExpressions.Select(expression => GetExpressionKey(expression.Value)).ToList();
                }
                node.DocumentMapKey = GetExpressionKey(group.DocumentMapLabel);
                node.Filters = this.Model.GetExpFilters(group.Filters);
                // Only nodes with a dynamic parent are grouped, which leaves out the series
                // template nodes made with none.
                if (dynamicParent != null)
                {
                    this.GroupCollection.Add(node);
                }
                // Pushed for every member that has a group; the caller pops it.
                this.Model.ExpressionEngine.PushScope(node);
            }
            else
            {
                // A static member is named after its parent and the number of children the parent
                // already has, so the third child of Chart1 becomes Chart1_2.
                node.Name = parent.Name + "_" + parent.Groups.Count + suffix;
                node.Type = GroupType.None;
            }
            // Sort expressions are null, not an empty list, when the member has none.
            node.SortExpressions = member.SortExpressions != null && member.SortExpressions.Count > 0
                ? member.SortExpressions.Select(sort => new SortExpression() { Expression = GetExpressionKey(sort.Value), SortOrder = sort.Direction }).ToList() : null;
            node.ChartMember = new ChartMemberExp() { Label = GetExpressionKey(member.Label), CustomProperties = GetCustomPropertiesExp(member.CustomProperties) };
            // Added to the parent only after it is filled in, so the parent's child count used for
            // static names above still excludes it.
            parent.Groups.Add(node);
            return node;
        }

        /// <summary>
        /// Parses the series of a series leaf, once, and its data point of the given category leaf.
        /// </summary>
        private void ParseDataPoint(ChartGroupInfo seriesLeaf, ChartSeriesCollection seriesCollection, int seriesIndex, int categoryIndex)
        {
            // A series leaf past the end of the series collection has no series and records
            // nothing.
            ChartSeries series = seriesCollection != null && seriesIndex < seriesCollection.Count ? seriesCollection[seriesIndex] : null;
            if (series == null)
            {
                return;
            }
            ChartSeriesExp seriesExp;
            // The first category leaf to reach a series index creates its ChartSeriesExp; later
            // leaves reuse it and only add points.
            if (seriesIndex < this.SeriesExps.Count)
            {
                seriesExp = this.SeriesExps[seriesIndex];
            }
            else
            {
                seriesExp = this.GetSeriesExp(series, seriesLeaf);
                this.SeriesExps.Add(seriesExp);
                // A series goes to the area named by its ChartAreaName, else to the first area;
                // with no areas it is in SeriesExps but in no area.
                ChartAreasExp area = this.ChartItemExp.ChartAreas.FirstOrDefault(item => item.Name == series.ChartAreaName) ?? this.ChartItemExp.ChartAreas.FirstOrDefault();
                if (area != null)
                {
                    area.ChartSeries.Add(seriesExp);
                }
            }
            // The data point of this category leaf when the series has that many points; a missing
            // one is stored as null.
            ChartDataPoint dataPoint = series.ChartDataPoints != null && categoryIndex < series.ChartDataPoints.Count ? series.ChartDataPoints[categoryIndex] : null;
            // Pads with nulls so PointValues at index i is always the point of category leaf i: a
            // series first reached at leaf 2 holds null, null, then its point.
            while (seriesExp.PointValues.Count < categoryIndex)
            {
                seriesExp.PointValues.Add(null);
            }
            seriesExp.PointValues.Add(dataPoint != null ? this.GetPointValueExp(dataPoint) : null);
        }

        private ChartSeriesExp GetSeriesExp(ChartSeries series, ChartGroupInfo seriesLeaf)
        {
            ChartSeriesExp exp = new ChartSeriesExp();
            // The series keeps the leaf where it was first met as its group.
            exp.GroupInfo = seriesLeaf;
            exp.Name = series.Name;
            // The label is the member label of that leaf; with no series hierarchy the leaf is the
            // category leaf, so the category member's label is taken.
            exp.Label = seriesLeaf.ChartMember != null ? seriesLeaf.ChartMember.Label : null;
            exp.Type = series.Type;
            exp.SubType = series.Subtype;
            exp.Hidden = GetExpressionKey(series.Hidden);
            exp.LegendName = series.LegendName;
            exp.ValueAxisName = series.ValueAxisName;
            exp.CategoryAxisName = series.CategoryAxisName;
            exp.Style = GetItemStyleExp(series.Style);
            exp.CustomProperties = GetCustomPropertiesExp(series.CustomProperties);
            if (series.ChartItemInLegend != null)
            {
                exp.Legend = new ChartItemInLegendExp()
                {
                    LegendText = GetExpressionKey(series.ChartItemInLegend.LegendText),
                    ToolTip = GetExpressionKey(series.ChartItemInLegend.ToolTip),
                    Hidden = GetExpressionKey(series.ChartItemInLegend.Hidden)
                };
            }
            if (series.ChartEmptyPoints != null)
            {
                exp.EmptyPointsStyle = new PointStylesExp() { Style = GetItemStyleExp(series.ChartEmptyPoints.Style), ChartMarker = GetMarkerExp(series.ChartEmptyPoints.ChartMarker) };
            }
            // Created empty here; ParseDataPoint fills it index for index with the category
            // leaves.
            exp.PointValues = new List<ChartPointValueExp>();
            return exp;
        }

        private ChartPointValueExp GetPointValueExp(ChartDataPoint dataPoint)
        {
            // Keeps an expression key for each value the point defines; the values themselves are
            // evaluated per instance in GetPointValue.
            ChartPointValueExp exp = new ChartPointValueExp();
            ChartDataPointValues values = dataPoint.ChartDataPointValues;
            if (values != null)
            {
                exp.X = GetExpressionKey(values.X);
                exp.Y = GetExpressionKey(values.Y);
                exp.Size = GetExpressionKey(values.Size);
                exp.High = GetExpressionKey(values.High);
                exp.Low = GetExpressionKey(values.Low);
                exp.Start = GetExpressionKey(values.Start);
                exp.End = GetExpressionKey(values.End);
                exp.Mean = GetExpressionKey(values.Mean);
                exp.Median = GetExpressionKey(values.Median);
            }
            exp.ToolTip = GetExpressionKey(dataPoint.ToolTip);
            exp.ActionInfo = GetActionInfo(dataPoint.ActionInfo);
            exp.Style = GetItemStyleExp(dataPoint.Style);
            exp.MarkerStyle = GetMarkerExp(dataPoint.ChartMarker);
            if (dataPoint.ChartItemInLegend != null)
            {
                exp.LegendText = GetExpressionKey(dataPoint.ChartItemInLegend.LegendText);
                exp.LegendHidden = GetExpressionKey(dataPoint.ChartItemInLegend.Hidden);
            }
            if (dataPoint.ChartDataLabel != null)
            {
                ChartDataLabel label = dataPoint.ChartDataLabel;
                exp.ChartDataLabel = new ChartDataLabelExp()
                {
                    Label = GetExpressionKey(label.Label),
                    UseValueAsLabel = GetExpressionKey(label.UseValueAsLabel),
                    Visible = GetExpressionKey(label.Visible),
                    Position = GetExpressionKey(label.Position),
                    Rotation = GetExpressionKey(label.Rotation),
                    ToolTip = GetExpressionKey(label.ToolTip)
                };
                if (label.Style != null)
                {
                    exp.ChartDataLabel.Format = GetExpressionKey(label.Style.Format);
                    exp.ChartDataLabel.TextColor = GetExpressionKey(label.Style.Color);
                    exp.ChartDataLabel.TextDecoration = GetExpressionKey(label.Style.TextDecoration);
                    exp.ChartDataLabel.BackGroundColor = GetExpressionKey(label.Style.BackgroundColor);
                    exp.ChartDataLabel.Font = GetFontExp(label.Style);
                    if (label.Style.Border != null)
                    {
                        exp.ChartDataLabel.BorderColor = GetExpressionKey(label.Style.Border.Color);
                        exp.ChartDataLabel.BorderStyle = GetExpressionKey(label.Style.Border.Style);
                        // The border width is kept as the parsed size, not as an expression key,
                        // and is copied unevaluated later.
                        exp.ChartDataLabel.BorderWidth = label.Style.Border.Width;
                    }
                }
            }
            return exp;
        }

        private ChartMarkerExp GetMarkerExp(ChartMarker marker)
        {
            if (marker == null)
            {
                return null;
            }
            ChartMarkerExp exp = new ChartMarkerExp();
            exp.Type = GetExpressionKey(marker.Type);
            // The marker type is kept twice: as an expression key and as the parsed value.
            exp.MarkerType = marker.Type;
            exp.Size = marker.Size != null ? GetExpressionKey(marker.Size.size) : null;
            if (marker.Style != null)
            {
                exp.Color = GetExpressionKey(marker.Style.BackgroundColor);
                exp.ShadowColor = GetExpressionKey(marker.Style.ShadowColor);
                exp.Shadowoffset = marker.Style.ShadowOffset != null ? GetExpressionKey(marker.Style.ShadowOffset.size) : null;
                if (marker.Style.Border != null)
                {
                    exp.BorderColor = GetExpressionKey(marker.Style.Border.Color);
                    exp.Borderwidth = marker.Style.Border.Width != null ? GetExpressionKey(marker.Style.Border.Width.size) : null;
                }
            }
            return exp;
        }

        private ChartTileExp GetTileExp(ChartTitle title)
        {
            ChartTileExp exp = new ChartTileExp();
            exp.Name = title.Name;
            exp.Caption = GetExpressionKey(title.Caption);
            exp.Hidden = GetExpressionKey(title.Hidden);
            exp.Style = GetItemStyleExp(title.Style);
            exp.Position = title.Position;
            exp.DocToChartArea = title.DockToChartArea;
            exp.DockOutChartArea = GetExpressionKey(title.DockOutsideChartArea);
            // The dock offset is stored as an invariant-culture string and parsed back to int when
            // evaluated.
            exp.DockOffset = title.DockOffset.ToString(CultureInfo.InvariantCulture);
            exp.ToolTip = GetExpressionKey(title.ToolTip);
            exp.TextOerientation = title.TextOrientation.ToString();
            exp.ActionInfo = GetActionInfo(title.ActionInfo);
            return exp;
        }

        private ChartLegendExp GetLegendExp(ChartLegend legend)
        {
            ChartLegendExp exp = new ChartLegendExp();
            exp.Name = legend.Name;
            exp.Position = legend.Position;
            exp.Hidden = GetExpressionKey(legend.Hidden);
            exp.Style = GetItemStyleExp(legend.Style);
            exp.Layout = legend.Layout;
            exp.DockToChartArea = legend.DockToChartArea;
            exp.DockOutsideChartArea = GetExpressionKey(legend.DockOutsideChartArea);
            exp.AutoFitTextDisabled = GetExpressionKey(legend.AutoFitTextDisabled);
            // The minimum font size is kept as its size text and copied unevaluated by
            // GetLegendExpVal.
            exp.MinFontSize = legend.MinFontSize != null ? legend.MinFontSize.size : null;
            exp.HeaderSeparator = legend.HeaderSeparator.ToString();
            exp.HeaderSeparatorColor = GetExpressionKey(legend.HeaderSeparatorColor);
            exp.ColumnSeparator = legend.ColumnSeparator.ToString();
            exp.ColumnSeparatorColor = GetExpressionKey(legend.ColumnSeparatorColor);
            // Stored as an invariant-culture string and parsed back with TryParse of int when
            // evaluated.
            exp.ColumnSpacing = legend.ColumnSpacing.ToString(CultureInfo.InvariantCulture);
            exp.InterlacedRows = GetExpressionKey(legend.InterlacedRows);
            exp.InterlacedRowsColor = GetExpressionKey(legend.InterlacedRowsColor);
            exp.EquallySpacedItems = GetExpressionKey(legend.EquallySpacedItems);
            exp.Reversed = GetExpressionKey(legend.Reversed);
            exp.MaxAutoSize = GetExpressionKey(legend.MaxAutoSize);
            exp.TextWrapThreshold = GetExpressionKey(legend.TextWrapThreshold);
            if (legend.ChartLegendTitle != null)
            {
                exp.LegendTile = new ChartLegandTileExp()
                {
                    Caption = GetExpressionKey(legend.ChartLegendTitle.Caption),
                    TitleSeparator = legend.ChartLegendTitle.TitleSeparator.ToString(),
                    Style = GetItemStyleExp(legend.ChartLegendTitle.Style)
                };
            }
            return exp;
        }

        private ChartAreaAxisExp GetAxisExp(ChartAxis axis)
        {
            ChartAreaAxisExp exp = new ChartAreaAxisExp();
            exp.Name = axis.Name;
            exp.Visible = GetExpressionKey(axis.Visible);
            // The axis style serves twice: its border gives Style here, and below its colour,
            // font, format and border give the axis labels and line.
            exp.Style = GetBorderExp(axis.Style);
            exp.Margin = GetExpressionKey(axis.Margin);
            exp.Interval = GetExpressionKey(axis.Interval);
            // Interval types are kept as enum names and turned back with TryEnum; only the
            // interval values are expressions.
            exp.IntervalType = axis.IntervalType.ToString();
            exp.IntervalOffset = GetExpressionKey(axis.IntervalOffset);
            exp.IntervalOffsetType = axis.IntervalOffsetType.ToString();
            exp.LabelInterval = GetExpressionKey(axis.LabelInterval);
            exp.LabelIntervalType = axis.LabelIntervalType.ToString();
            exp.ChartMajorGridLines = GetGridLinesExp(axis.ChartMajorGridLines);
            exp.ChartMinorGridLines = GetGridLinesExp(axis.ChartMinorGridLines);
            exp.ChartMajorTickMarks = GetTickMarksExp(axis.ChartMajorTickMarks);
            exp.ChartMinorTickMarks = GetTickMarksExp(axis.ChartMinorTickMarks);
            exp.Reverse = GetExpressionKey(axis.Reverse);
            exp.CrossAt = GetExpressionKey(axis.CrossAt);
            exp.Location = GetExpressionKey(axis.Location);
            exp.Interlaced = GetExpressionKey(axis.Interlaced);
            exp.InterlacedColor = GetExpressionKey(axis.InterlacedColor);
            exp.Scalar = axis.Scalar;
            exp.Minimum = GetExpressionKey(axis.Minimum);
            exp.Maximum = GetExpressionKey(axis.Maximum);
            exp.LogScale = GetExpressionKey(axis.LogScale);
            exp.LogBase = GetExpressionKey(axis.LogBase);
            exp.HideLabels = GetExpressionKey(axis.HideLabels);
            exp.Angle = GetExpressionKey(axis.Angle);
            exp.IncludeZero = GetExpressionKey(axis.IncludeZero);
            if (axis.ChartAxisTitle != null)
            {
                exp.ChartAxisTitle = new ChartAxiesExp()
                {
                    Caption = GetExpressionKey(axis.ChartAxisTitle.Caption),
                    Textalign = axis.ChartAxisTitle.Position,
                    Textorientation = axis.ChartAxisTitle.TextOrientation.ToString(),
                    TextColor = axis.ChartAxisTitle.Style != null ? GetExpressionKey(axis.ChartAxisTitle.Style.Color) : null,
                    TextDecoration = axis.ChartAxisTitle.Style != null ? GetExpressionKey(axis.ChartAxisTitle.Style.TextDecoration) : null,
                    Font = GetFontExp(axis.ChartAxisTitle.Style)
                };
            }
            if (axis.ChartStripLines != null)
            {
                exp.ChartStripLines = axis.ChartStripLines.Select(stripLine => new ChartStripLineExp()
                {
                    Style = GetItemStyleExp(stripLine.Style),
                    Title = GetExpressionKey(stripLine.Title),
                    TextOrientation = stripLine.TextOrientation.ToString(),
                    ActionInfo = GetActionInfo(stripLine.ActionInfo),
                    ToolTip = GetExpressionKey(stripLine.ToolTip),
                    Interval = GetExpressionKey(stripLine.Interval),
                    IntervalType = stripLine.IntervalType.ToString(),
                    IntervalOffset = GetExpressionKey(stripLine.IntervalOffset),
                    IntervalOffsetType = stripLine.IntervalOffsetType.ToString(),
                    StripWidth = GetExpressionKey(stripLine.StripWidth),
                    StripWidthType = stripLine.StripWidthType.ToString()
                }).ToList();
            }
            if (axis.Style != null)
            {
                exp.LabelColor = GetExpressionKey(axis.Style.Color);
                exp.LabelFont = GetFontExp(axis.Style);
                exp.LabelFormat = GetExpressionKey(axis.Style.Format);
                exp.TextDecoration = GetExpressionKey(axis.Style.TextDecoration);
                if (axis.Style.Border != null)
                {
                    exp.LineColor = GetExpressionKey(axis.Style.Border.Color);
                    exp.LineStyle = GetExpressionKey(axis.Style.Border.Style);
                    // Only the width's size text becomes a key; GetAxisExpVal turns its evaluated
                    // text into pixels.
                    exp.LineWidth = axis.Style.Border.Width != null ? GetExpressionKey(axis.Style.Border.Width.size) : null;
                }
            }
            return exp;
        }

        private ChartGridLinesExp GetGridLinesExp(ChartGridLines gridLines)
        {
            if (gridLines == null)
            {
                return null;
            }
            return new ChartGridLinesExp()
            {
                Enabled = GetExpressionKey(gridLines.Enabled),
                Style = GetBorderExp(gridLines.Style),
                Interval = GetExpressionKey(gridLines.Interval),
                IntervalType = gridLines.IntervalType.ToString(),
                IntervalOffset = GetExpressionKey(gridLines.IntervalOffset),
                IntervalOffsetType = gridLines.IntervalOffsetType.ToString()
            };
        }

        private ChartTickMarksExp GetTickMarksExp(ChartTickMarks tickMarks)
        {
            if (tickMarks == null)
            {
                return null;
            }
            // Length and the intervals are plain numbers written in the invariant culture, so
            // GetTickMarksExpVal can parse them back whatever the current culture is.
            return new ChartTickMarksExp()
            {
                Enabled = GetExpressionKey(tickMarks.Enabled),
                Type = GetExpressionKey(tickMarks.Type),
                Style = GetBorderExp(tickMarks.Style),
                Length = tickMarks.Length.ToString(CultureInfo.InvariantCulture),
                Interval = tickMarks.Interval.ToString(CultureInfo.InvariantCulture),
                IntervalType = tickMarks.IntervalType.ToString(),
                IntervalOffset = tickMarks.IntervalOffset.ToString(CultureInfo.InvariantCulture),
                IntervalOffsetType = tickMarks.IntervalOffsetType.ToString()
            };
        }

        private FontExp GetFontExp(Style style)
        {
            // An absent style still gives an empty FontExp rather than null.
            FontExp font = new FontExp();
            if (style != null)
            {
                font.FontFamily = GetExpressionKey(style.FontFamily);
                font.FontStyle = GetExpressionKey(style.FontStyle);
                font.FontWeight = GetExpressionKey(style.FontWeight);
                // The size object is kept beside its key so evaluation can reuse it when it is not
                // an expression.
                font.FontSizeValue = style.FontSize;
                font.FontSize = style.FontSize != null ? GetExpressionKey(style.FontSize.size) : null;
            }
            return font;
        }

        private ItemStyleExp GetItemStyleExp(Style style)
        {
            if (style == null)
            {
                return null;
            }
            ItemStyleExp exp = new ItemStyleExp();
            exp.FillStyle = new FillStyleExp()
            {
                BackgroundColor = GetExpressionKey(style.BackgroundColor),
                BackgroundGradientEndcolor = GetExpressionKey(style.BackgroundGradientEndColor),
                BackgroundGradientType = GetExpressionKey(style.BackgroundGradientType),
                BackgroundHatchType = GetExpressionKey(style.BackgroundHatchType)
            };
            exp.Border = GetBorderExp(style);
            exp.Color = GetExpressionKey(style.Color);
            exp.Font = GetFontExp(style);
            exp.TextEffect = GetExpressionKey(style.TextEffect);
            exp.TextDecoration = GetExpressionKey(style.TextDecoration);
            exp.ShadowColor = GetExpressionKey(style.ShadowColor);
            exp.ShadowOffset = style.ShadowOffset != null ? GetExpressionKey(style.ShadowOffset.size) : null;
            exp.TextAlign = GetExpressionKey(style.TextAlign);
            exp.VerticalAlign = GetExpressionKey(style.VerticalAlign);
            return exp;
        }

        #endregion

        #region Evaluation

        public override void Evaluate()
        {
            try
            {
                // A chart that failed to parse is not evaluated; only the base evaluation runs.
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                // Hidden only when a visibility expression exists and its evaluated text parses as
                // true.
                this.Hidden = this.ChartItemExp.Visibility != null && this.TryParse<bool>(GetEvalExpressionString(this.ChartItemExp.Visibility));
                if (!string.IsNullOrEmpty(this.ChartItemExp.Bookmark))
                {
                    this.Bookmark = GetEvalExpressionString(this.ChartItemExp.Bookmark);
                    UpdateBookmarkModel();
                }
                if (!string.IsNullOrEmpty(this.ChartItemExp.DocumentMapLable))
                {
                    this.DocumentMapLabel = GetEvalExpressionString(this.ChartItemExp.DocumentMapLable);
                    // The document map entry is added only when the label evaluates to a non-empty
                    // string.
                    if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                    {
                        UpdateDocumentMapModel();
                    }
                }
                // Hidden charts skip property evaluation, and so does a chart inside a tablix when
                // virtual evaluation is on; ChartProperties is then left as it was.
                if (!this.IsItemHidden() && (!this.Model.EnableVirtualEvaluation || (!this.IsTablixChild && !this.IsTablixInnerChild)))
                {
                    this.EvaluateItemProperties();
                }
            }
            catch (Exception ex)
            {
                // Failures are stored as error information, with code RE0559 for exceptions that
                // are not report exceptions, and are not rethrown.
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
        /// Evaluates the chart: its style, titles, legends and areas with their axes, then the series and points of its
        /// data.
        /// </summary>
        public override void EvaluateItemProperties()
        {
            ChartItemExp exp = this.ChartItemExp;
            ChartItemExpVal value = new ChartItemExpVal();
            // A new ChartItemExpVal replaces any earlier one on every evaluation.
            this.ChartProperties = value;
            value.Visibility = !this.Hidden;
            value.ToolTip = GetEvalExpressionString(exp.ToolTip);
            value.Language = GetEvalExpressionString(exp.Language);
            value.PageName = this.PageName = GetEvalExpressionString(exp.PageName);
            value.DocumentMapLable = this.DocumentMapLabel;
            value.Border = GetBorderEval(exp.Border);
            value.ChartStyle = GetItemStyleExpVal(exp.ChartStyle);
            value.ColorPalette = exp.ColorPalette;
            value.PaletteColors = exp.CustomPaletteColors != null ? exp.CustomPaletteColors.Select(color => GetEvalExpressionString(color)).ToList() : null;
            value.Type = exp.Type;
            value.SubType = exp.SubType;
            value.CustomPropertyExpVal = GetCustomPropertiesEval(exp.CustomPropertiesExp);
            value.ChartTiles = exp.ChartTiles != null ? exp.ChartTiles.Select(title => GetTileExpVal(title)).ToList() : null;
            value.ChartLegends = exp.ChartLegends != null ? exp.ChartLegends.Select(legend => GetLegendExpVal(legend)).ToList() : null;
            if (exp.ChartBorderSkin != null)
            {
                ItemStyleExpVal skinStyle = GetItemStyleExpVal(exp.ChartBorderSkin.Style);
                value.ChartBorderSkin = new ChartBorderSkinExpVal() { ChartBorderSkinType = GetEvalExpressionString(exp.ChartBorderSkin.ChartBorderSkinType) };
                if (skinStyle != null)
                {
                    // Only the border, fill and background parts of the skin's style are kept.
                    value.ChartBorderSkin.Style = new ChartStyleExpVal() { Border = skinStyle.Border, FillStyle = skinStyle.FillStyle, BackgroundImage = skinStyle.BackgroundImage, BackgroundPattern = skinStyle.BackgroundPattern };
                }
            }
            // Areas are evaluated before the data because EvaluateData adds each series at the
            // index its ChartAreasExp has in ChartItemExp.ChartAreas, so both lists must keep the
            // same length and order.
            value.ChartAreas = new List<ChartAreasExpVal>();
            foreach (ChartAreasExp areaExp in exp.ChartAreas)
            {
                ChartAreasExpVal area = new ChartAreasExpVal();
                area.Name = areaExp.Name;
                area.Hidden = DataRegionEvaluator.GetBool(this, areaExp.Hidden);
                area.Style = GetItemStyleExpVal(areaExp.Style);
                area.AlignWithChartArea = areaExp.AlignWithChartArea;
                // EquallySizedAxesFont was stored as a plain enum string, not a key, so it is
                // parsed directly.
                area.EquallySizedAxesFont = TryParse<bool>(areaExp.EquallySizedAxesFont);
                area.ChartAreaXAxis = areaExp.ChartAreaXAxis != null ? areaExp.ChartAreaXAxis.Select(axis => GetAxisExpVal(axis)).ToList() : null;
                area.ChartAreaYAxis = areaExp.ChartAreaYAxis != null ? areaExp.ChartAreaYAxis.Select(axis => GetAxisExpVal(axis)).ToList() : null;
                area.ChartSeries = new List<ChartSeriesExpVal>();
                value.ChartAreas.Add(area);
            }
            this.EvaluateData();
            if (exp.ChartNoDataMessage != null)
            {
                // The no-data message is evaluated after the data, once the chart's group scopes
                // have been exited.
                value.ChartNoDataMessage = GetTileExpVal(exp.ChartNoDataMessage);
            }
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
        }

        public override void EvaluateItemBorder()
        {
            // The border can be evaluated alone, without EvaluateItemProperties, so the properties
            // object is created when missing.
            if (this.ChartProperties == null)
            {
                this.ChartProperties = new ChartItemExpVal();
            }
            this.ChartProperties.Border = GetBorderEval(this.ChartItemExp.Border);
        }

        /// <summary>
        /// Groups the data of the dataset, then walks the category instances and, under each, the series instances,
        /// evaluating the data point of each pair; a series misses no category: where it has no rows its point is empty.
        /// </summary>
        private void EvaluateData()
        {
            ExpressionEngine engine = this.Model.ExpressionEngine;
            string previousDataSetName = engine.DataSetName;
            // Records are fetched with the engine's dataset name as it was before the chart's own
            // is set below.
            IEnumerable records = DataRegionEvaluator.GetRecords(this, previousDataSetName);
            // The data and dataset engine pushed here are popped in reverse order in the finally,
            // and the engine's dataset name restored, even if grouping throws.
            this.Model.PushData();
            this.Model.PushReportDataSetEngine(this.DataSetName);
            if (!string.IsNullOrEmpty(this.DataSetName))
            {
                engine.DataSetName = this.DataSetName;
            }
            Dictionary<string, SeriesInstance> instances = new Dictionary<string, SeriesInstance>();
            List<SeriesInstance> seriesOrder = new List<SeriesInstance>();
            try
            {
                bool isEmptyDataSource;
                // Groups the records through every node of GroupCollection and returns the root
                // instance, reporting whether there were no rows.
                GroupValueInfo rootValue = DataRegionEvaluator.PopulateGroups(this, new ChartEvalEngine(), this.GroupCollection, records, out isEmptyDataSource);
                this.Categories = new List<object>();
                // The root instance is entered before any category and exited last.
                DataRegionEvaluator.EnterScope(this, this.CatagoryGroup, rootValue, rootValue.DataSources);
                try
                {
                    // With no rows nothing is expanded: Categories stays empty and no series is
                    // made.
                    if (!isEmptyDataSource)
                    {
                        // Only category children are expanded here; the root's other children are
                        // series copies, used when the root is the only category leaf.
                        if (this.CatagoryGroup.Groups.Any(group => group.GroupType == ChartGroupType.Category))
                        {
                            this.ExpandCategories(this.CatagoryGroup.Groups, rootValue, 0, instances, seriesOrder);
                        }
                        else
                        {
                            // With no category hierarchy the root is the single category, with a
                            // null label.
                            this.Categories.Add(null);
                            this.ExpandCategoryLeaf(this.CatagoryGroup, rootValue, 0, instances, seriesOrder);
                        }
                    }
                }
                finally
                {
                    DataRegionEvaluator.ExitScope(this, rootValue);
                }
            }
            finally
            {
                engine.DataSetName = previousDataSetName;
                this.Model.PopReportDataSetEngine(this.DataSetName);
                this.Model.PopData();
            }
            // Series are filled in the order first met. Each gets a point per category, and a
            // category it has no rows in gets a point holding only X: with categories A, B, C and
            // rows only in A and C, the point at B has X B and no Y.
            foreach (SeriesInstance instance in seriesOrder)
            {
                List<ChartPointValue> points = new List<ChartPointValue>();
                for (int index = 0; index < this.Categories.Count; index++)
                {
                    ChartPointValue point;
                    if (!instance.Points.TryGetValue(index, out point))
                    {
                        point = new ChartPointValue() { X = this.Categories[index], FormatedXLabel = Convert.ToString(this.Categories[index], CultureInfo.InvariantCulture) };
                    }
                    points.Add(point);
                }
                instance.Value.PointValues = points;
                // The series data type comes from the first non-null Y among its points.
                object firstValue = points.Select(point => point.Y).FirstOrDefault(item => item != null);
                instance.Value.DataType = TryEnum<DataTypes>(TextboxModel.GetDataType(firstValue));
                // The series goes to the evaluated area at the index of the area its
                // ChartSeriesExp was attached to; a series in no area is dropped.
                ChartAreasExp areaExp = this.ChartItemExp.ChartAreas.FirstOrDefault(area => area.ChartSeries.Contains(instance.Exp));
                if (areaExp != null)
                {
                    this.ChartProperties.ChartAreas[this.ChartItemExp.ChartAreas.IndexOf(areaExp)].ChartSeries.Add(instance.Value);
                }
            }
        }

        /// <summary>
        /// leafIndex is the index of a category leaf in the parsed tree and picks the point
        /// expressions, while each instance also takes the next index in Categories. With leaves
        /// Year and Total, Year's instances 2020 and 2021 use leaf 0 at categories 0 and 1, and
        /// Total uses leaf 1 at category 2.
        /// </summary>
        private void ExpandCategories(ChartGroupInfoCollection nodes, GroupValueInfo parentValue, int firstLeafIndex, Dictionary<string, SeriesInstance> instances, List<SeriesInstance> seriesOrder)
        {
            int leafIndex = firstLeafIndex;
            // Only category children; a node's series copies are handled by ExpandCategoryLeaf.
            foreach (ChartGroupInfo node in nodes.Where(group => group.GroupType == ChartGroupType.Category))
            {
                foreach (KeyValuePair<GroupValueInfo, object> instance in this.GetInstances(node, parentValue))
                {
                    this.EnterInstance(node, instance.Key, instance.Value);
                    try
                    {
                        if (node.Groups.Any(group => group.GroupType == ChartGroupType.Category))
                        {
                            this.ExpandCategories(node.Groups, instance.Key, leafIndex, instances, seriesOrder);
                        }
                        else
                        {
                            // The label is added before the leaf is expanded, because
                            // ExpandCategoryLeaf takes the last entry of Categories as its index.
                            this.Categories.Add(this.GetMemberLabel(node));
                            this.ExpandCategoryLeaf(node, instance.Key, leafIndex, instances, seriesOrder);
                        }
                    }
                    finally
                    {
                        this.ExitInstance(node, instance.Key);
                    }
                }
                // All instances of a node share its leaf indexes; the next sibling starts after
                // every leaf of this node, whether or not it had instances.
                leafIndex += this.CountCategoryLeaves(node);
            }
        }

        private int CountCategoryLeaves(ChartGroupInfo node)
        {
            List<ChartGroupInfo> children = node.Groups.Where(group => group.GroupType == ChartGroupType.Category).ToList();
            // A node with no category children is one leaf; otherwise it counts the sum of its
            // children, so children with 2 and 1 leaves give 3, the order categoryIndex counted in
            // at parse time.
            return children.Count == 0 ? 1 : children.Sum(child => this.CountCategoryLeaves(child));
        }

        /// <summary>
        /// Evaluates the points of a category instance: one for each series instance under it.
        /// </summary>
        private void ExpandCategoryLeaf(ChartGroupInfo leaf, GroupValueInfo leafValue, int leafIndex, Dictionary<string, SeriesInstance> instances, List<SeriesInstance> seriesOrder)
        {
            int categoryIndex = this.Categories.Count - 1;
            List<ChartGroupInfo> seriesNodes = leaf.Groups.Where(group => group.GroupType == ChartGroupType.Series).ToList();
            // Without series copies this category's point goes to series 0, under one instance
            // with no label path.
            if (seriesNodes.Count == 0)
            {
                if (this.SeriesExps.Count > 0)
                {
                    this.AddPoint(this.SeriesExps[0], null, leafIndex, categoryIndex, instances, seriesOrder);
                }
                return;
            }
            int seriesIndex = 0;
            this.ExpandSeries(seriesNodes, leafValue, string.Empty, leafIndex, categoryIndex, instances, seriesOrder, ref seriesIndex);
        }

        private void ExpandSeries(List<ChartGroupInfo> nodes, GroupValueInfo parentValue, string labelPath, int leafIndex, int categoryIndex, Dictionary<string, SeriesInstance> instances, List<SeriesInstance> seriesOrder, ref int seriesIndex)
        {
            foreach (ChartGroupInfo node in nodes)
            {
                // A node covers the series leaves from its start index up to, not including, its
                // end index. Every instance restarts at the start, so all instances of a dynamic
                // group map to the same series, and the next node begins at the end. With nodes
                // Region, one leaf, and Total: East and West both use series 0, and Total uses
                // series 1.
                int startSeriesIndex = seriesIndex;
                int endSeriesIndex = seriesIndex + this.CountSeriesLeaves(node);
                foreach (KeyValuePair<GroupValueInfo, object> instance in this.GetInstances(node, parentValue))
                {
                    this.EnterInstance(node, instance.Key, instance.Value);
                    try
                    {
                        object label = this.GetMemberLabel(node);
                        // Labels are joined from outer to inner with a spaced hyphen, so 2020 and
                        // East give 2020 - East; the path tells apart the instances of one series.
                        string path = string.IsNullOrEmpty(labelPath) ? Convert.ToString(label, CultureInfo.InvariantCulture) : labelPath + " - " + Convert.ToString(label, CultureInfo.InvariantCulture);
                        int instanceSeriesIndex = startSeriesIndex;
                        if (node.Groups.Count > 0)
                        {
                            this.ExpandSeries(node.Groups.Cast<ChartGroupInfo>().ToList(), instance.Key, path, leafIndex, categoryIndex, instances, seriesOrder, ref instanceSeriesIndex);
                        }
                        else if (instanceSeriesIndex < this.SeriesExps.Count)
                        {
                            // Reached only when the leaf index is within SeriesExps; a leaf past
                            // its end gets no point.
                            this.AddPoint(this.SeriesExps[instanceSeriesIndex], path, leafIndex, categoryIndex, instances, seriesOrder);
                        }
                    }
                    finally
                    {
                        this.ExitInstance(node, instance.Key);
                    }
                }
                seriesIndex = endSeriesIndex;
            }
        }

        private int CountSeriesLeaves(ChartGroupInfo node)
        {
            // A node with no children is one leaf; otherwise it counts the leaves of all its
            // children.
            return node.Groups.Count == 0 ? 1 : node.Groups.Sum(child => this.CountSeriesLeaves(child));
        }

        /// <summary>
        /// Evaluates a data point in the scope of its series instance and adds it to that series, making the series the
        /// first time its instance is met.
        /// </summary>
        private void AddPoint(ChartSeriesExp seriesExp, string labelPath, int leafIndex, int categoryIndex, Dictionary<string, SeriesInstance> instances, List<SeriesInstance> seriesOrder)
        {
            // The key is the series index plus the label path, such as 0|2020 - East; the same
            // pair under a later category reuses the series, and with no path the key ends at the
            // bar.
            string key = this.SeriesExps.IndexOf(seriesExp) + "|" + labelPath;
            SeriesInstance instance;
            if (!instances.TryGetValue(key, out instance))
            {
                // A new series is evaluated in the scope of the category and series instance where
                // it is first met.
                instance = new SeriesInstance() { Exp = seriesExp, Value = this.GetSeriesExpVal(seriesExp, labelPath) };
                instances.Add(key, instance);
                seriesOrder.Add(instance);
            }
            // The point expression is that of the category leaf; a null pad gives no point here,
            // and EvaluateData later fills the gap with an X-only point.
            ChartPointValueExp pointExp = leafIndex < seriesExp.PointValues.Count ? seriesExp.PointValues[leafIndex] : null;
            if (pointExp != null)
            {
                // Points are stored by category; a second hit of the same series and category, as
                // with several detail rows sharing a label, replaces the first.
                instance.Points[categoryIndex] = this.GetPointValue(pointExp, this.Categories[categoryIndex]);
            }
        }

        private ChartSeriesExpVal GetSeriesExpVal(ChartSeriesExp exp, string labelPath)
        {
            ChartSeriesExpVal value = new ChartSeriesExpVal();
            string label = exp.Label != null ? GetEvalExpressionString(exp.Label) : null;
            // The name prefers the label path, then the evaluated member label, then the series
            // name from the definition.
            value.Name = !string.IsNullOrEmpty(labelPath) ? labelPath : !string.IsNullOrEmpty(label) ? label : exp.Name;
            value.Label = label;
            value.Type = exp.Type;
            value.SubType = exp.SubType;
            value.Hidden = DataRegionEvaluator.GetBool(this, exp.Hidden);
            value.LegendName = exp.LegendName;
            value.ValueAxisName = exp.ValueAxisName;
            value.CategoryAxisName = exp.CategoryAxisName;
            value.Style = GetItemStyleExpVal(exp.Style);
            value.CustomProperties = GetCustomPropertiesEval(exp.CustomProperties);
            if (exp.Legend != null)
            {
                value.Legend = new ChartItemInLegendExpVal()
                {
                    LegendText = GetEvalExpressionString(exp.Legend.LegendText),
                    ToolTip = GetEvalExpressionString(exp.Legend.ToolTip),
                    Hidden = DataRegionEvaluator.GetBool(this, exp.Legend.Hidden)
                };
            }
            if (exp.EmptyPointsStyle != null)
            {
                value.EmptyPointsStyle = new PointStylesExpVal() { Style = GetItemStyleExpVal(exp.EmptyPointsStyle.Style), ChartMarker = GetMarkerExpVal(exp.EmptyPointsStyle.ChartMarker) };
            }
            return value;
        }

        private ChartPointValue GetPointValue(ChartPointValueExp exp, object category)
        {
            ChartPointValue point = new ChartPointValue();
            // X falls back to the category label when the point has no X expression.
            point.X = exp.X != null ? DataRegionEvaluator.GetValue(this, exp.X) : category;
            point.Y = DataRegionEvaluator.GetValue(this, exp.Y);
            point.Size = DataRegionEvaluator.GetValue(this, exp.Size);
            point.High = DataRegionEvaluator.GetValue(this, exp.High);
            point.Low = DataRegionEvaluator.GetValue(this, exp.Low);
            point.Start = DataRegionEvaluator.GetValue(this, exp.Start);
            point.End = DataRegionEvaluator.GetValue(this, exp.End);
            point.Mean = DataRegionEvaluator.GetValue(this, exp.Mean);
            point.Median = DataRegionEvaluator.GetValue(this, exp.Median);
            point.ToolTip = GetEvalExpressionString(exp.ToolTip);
            point.LegendText = GetEvalExpressionString(exp.LegendText);
            point.LegendHidden = GetEvalExpressionString(exp.LegendHidden);
            point.ActionInfo = GetActionInfoVal(exp.ActionInfo);
            point.Style = GetItemStyleExpVal(exp.Style);
            point.MarkerStyle = GetMarkerExpVal(exp.MarkerStyle);
            // The formatted X and Y labels use the invariant culture; the data label below uses
            // the current culture.
            point.FormatedXLabel = Convert.ToString(point.X, CultureInfo.InvariantCulture);
            point.FormatedYLabel = Convert.ToString(point.Y, CultureInfo.InvariantCulture);
            if (exp.ChartDataLabel != null)
            {
                ChartDataLabelExp labelExp = exp.ChartDataLabel;
                ChartDataLabelExpVal label = new ChartDataLabelExpVal();
                label.UseValueAsLabel = DataRegionEvaluator.GetBool(this, labelExp.UseValueAsLabel);
                label.Visible = DataRegionEvaluator.GetBool(this, labelExp.Visible);
                label.Position = TryEnum<Position>(GetEvalExpressionString(labelExp.Position));
                // Evaluated as a double with 0 passed as the fallback and truncated by the cast,
                // so 45.9 gives 45.
                label.Rotation = (int)DataRegionEvaluator.GetDouble(this, labelExp.Rotation, 0);
                label.ToolTip = GetEvalExpressionString(labelExp.ToolTip);
                label.Format = GetEvalExpressionString(labelExp.Format);
                label.TextColor = GetEvalExpressionString(labelExp.TextColor);
                label.TextDecoration = TryEnum<TextDecoration>(GetEvalExpressionString(labelExp.TextDecoration));
                label.BackGroundColor = GetEvalExpressionString(labelExp.BackGroundColor);
                label.Font = GetFontExpVal(labelExp.Font);
                label.BorderColor = GetEvalExpressionString(labelExp.BorderColor);
                label.BorderStyle = GetEvalExpressionString(labelExp.BorderStyle);
                label.BorderWidth = labelExp.BorderWidth;
                // The label value is Y when UseValueAsLabel holds, else the Label expression's
                // value; it is formatted with Format when it is IFormattable, so 1234.56 with N1
                // gives 1,234.6 under en-US.
                object labelValue = label.UseValueAsLabel ? point.Y : DataRegionEvaluator.GetValue(this, labelExp.Label);
                point.LabelValue = labelValue;
                point.Label = labelValue != null ? (!string.IsNullOrEmpty(label.Format) && labelValue is IFormattable
                    ? ((IFormattable)labelValue).ToString(label.Format, CultureInfo.CurrentCulture) : Convert.ToString(labelValue, CultureInfo.CurrentCulture)) : null;
                label.Label = point.Label;
                point.ChartDataLabel = label;
            }
            return point;
        }

        private ChartMarkerExpVal GetMarkerExpVal(ChartMarkerExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            ChartMarkerExpVal marker = new ChartMarkerExpVal();
            marker.Type = GetEvalExpressionString(exp.Type);
            marker.MarkerType = exp.MarkerType;
            string size = GetEvalExpressionString(exp.Size);
            // An empty evaluated size gives null rather than a Size.
            marker.Size = !string.IsNullOrEmpty(size) ? new Size(size) : null;
            marker.Color = GetEvalExpressionString(exp.Color);
            marker.BorderColor = GetEvalExpressionString(exp.BorderColor);
            string borderWidth = GetEvalExpressionString(exp.Borderwidth);
            marker.Borderwidth = !string.IsNullOrEmpty(borderWidth) ? new Size(borderWidth) : null;
            marker.ShadowColor = GetEvalExpressionString(exp.ShadowColor);
            marker.Shadowoffset = GetEvalExpressionString(exp.Shadowoffset);
            return marker;
        }

        private ChartTileExpVal GetTileExpVal(ChartTileExp exp)
        {
            return new ChartTileExpVal()
            {
                Name = exp.Name,
                Caption = GetEvalExpressionString(exp.Caption),
                Hidden = DataRegionEvaluator.GetBool(this, exp.Hidden),
                Style = GetItemStyleExpVal(exp.Style),
                Position = TryEnum<Positions>(exp.Position),
                DocToChartArea = exp.DocToChartArea,
                DockOutChartArea = DataRegionEvaluator.GetBool(this, exp.DockOutChartArea),
                DockOffset = TryParse<int>(exp.DockOffset),
                ToolTip = GetEvalExpressionString(exp.ToolTip),
                TextOrientation = TryEnum<TextOrientation>(exp.TextOerientation),
                ActionInfo = GetActionInfoVal(exp.ActionInfo)
            };
        }

        private ChartLegendExpVal GetLegendExpVal(ChartLegendExp exp)
        {
            ChartLegendExpVal legend = new ChartLegendExpVal();
            legend.Name = exp.Name;
            legend.Position = TryEnum<Positions>(exp.Position);
            legend.Hidden = DataRegionEvaluator.GetBool(this, exp.Hidden);
            legend.Style = GetItemStyleExpVal(exp.Style);
            legend.Layout = exp.Layout;
            legend.DockToChartArea = exp.DockToChartArea;
            legend.DockOutsideChartArea = DataRegionEvaluator.GetBool(this, exp.DockOutsideChartArea);
            legend.AutoFitTextDisabled = GetEvalExpressionString(exp.AutoFitTextDisabled);
            legend.MinFontSize = exp.MinFontSize;
            legend.HeaderSeparator = exp.HeaderSeparator;
            legend.HeaderSeparatorColor = GetEvalExpressionString(exp.HeaderSeparatorColor);
            legend.ColumnSeparator = exp.ColumnSeparator;
            legend.ColumnSeparatorColor = GetEvalExpressionString(exp.ColumnSeparatorColor);
            legend.ColumnSpacing = TryParse<int>(exp.ColumnSpacing);
            legend.InterlacedRows = GetEvalExpressionString(exp.InterlacedRows);
            legend.InterlacedRowsColor = GetEvalExpressionString(exp.InterlacedRowsColor);
            legend.EquallySpacedItems = GetEvalExpressionString(exp.EquallySpacedItems);
            legend.Reversed = GetEvalExpressionString(exp.Reversed);
            // The evaluated double, with 0 passed as the fallback, truncated to int;
            // TextWrapThreshold below is made the same way.
            legend.MaxAutoSize = (int)DataRegionEvaluator.GetDouble(this, exp.MaxAutoSize, 0);
            legend.TextWrapThreshold = (int)DataRegionEvaluator.GetDouble(this, exp.TextWrapThreshold, 0);
            if (exp.LegendTile != null)
            {
                legend.LegendTile = new ChartLegandTileExpVal()
                {
                    Caption = GetEvalExpressionString(exp.LegendTile.Caption),
                    TitleSeparator = exp.LegendTile.TitleSeparator,
                    Style = GetItemStyleExpVal(exp.LegendTile.Style)
                };
            }
            return legend;
        }

        private ChartAreaAxisExpVal GetAxisExpVal(ChartAreaAxisExp exp)
        {
            ChartAreaAxisExpVal axis = new ChartAreaAxisExpVal();
            axis.Name = exp.Name;
            string visible = GetEvalExpressionString(exp.Visible);
            // Any value but False, in any letter case, leaves the axis visible, so an empty result
            // shows it.
            axis.Visible = string.IsNullOrEmpty(visible) || !string.Equals(visible, "False", StringComparison.OrdinalIgnoreCase);
            axis.Style = GetBorderEval(exp.Style);
            axis.Margin = GetEvalExpressionString(exp.Margin);
            axis.Interval = (float)DataRegionEvaluator.GetDouble(this, exp.Interval, 0);
            axis.IntervalType = TryEnum<IntervalType>(exp.IntervalType);
            axis.IntervalOffset = (float)DataRegionEvaluator.GetDouble(this, exp.IntervalOffset, 0);
            axis.IntervalOffsetType = TryEnum<IntervalType>(exp.IntervalOffsetType);
            axis.LabelInterval = (float)DataRegionEvaluator.GetDouble(this, exp.LabelInterval, 0);
            axis.LabelIntervalType = TryEnum<IntervalType>(exp.LabelIntervalType);
            axis.ChartMajorGridLines = GetGridLinesExpVal(exp.ChartMajorGridLines);
            axis.ChartMinorGridLines = GetGridLinesExpVal(exp.ChartMinorGridLines);
            axis.ChartMajorTickMarks = GetTickMarksExpVal(exp.ChartMajorTickMarks);
            axis.ChartMinorTickMarks = GetTickMarksExpVal(exp.ChartMinorTickMarks);
            axis.Reverse = DataRegionEvaluator.GetBool(this, exp.Reverse);
            axis.CrossAt = GetEvalExpressionString(exp.CrossAt);
            axis.Location = GetEvalExpressionString(exp.Location);
            axis.Interlaced = DataRegionEvaluator.GetBool(this, exp.Interlaced);
            axis.InterlacedColor = GetEvalExpressionString(exp.InterlacedColor);
            axis.Scalar = exp.Scalar;
            axis.Minimum = GetAxisBound(exp.Minimum);
            axis.Maximum = GetAxisBound(exp.Maximum);
            axis.LogScale = DataRegionEvaluator.GetBool(this, exp.LogScale);
            // 10 is passed as the fallback of the log base.
            axis.LogBase = DataRegionEvaluator.GetDouble(this, exp.LogBase, 10);
            axis.HideLabels = DataRegionEvaluator.GetBool(this, exp.HideLabels);
            axis.Angle = (int)DataRegionEvaluator.GetDouble(this, exp.Angle, 0);
            string includeZero = GetEvalExpressionString(exp.IncludeZero);
            // IncludeZero keeps the same rule as Visible: only False turns it off.
            axis.IncludeZero = string.IsNullOrEmpty(includeZero) || !string.Equals(includeZero, "False", StringComparison.OrdinalIgnoreCase);
            axis.LabelColor = GetEvalExpressionString(exp.LabelColor);
            axis.LabelFont = GetFontExpVal(exp.LabelFont);
            axis.LabelFormat = GetEvalExpressionString(exp.LabelFormat);
            axis.TextDecoration = TryEnum<TextDecoration>(GetEvalExpressionString(exp.TextDecoration));
            axis.LineColor = GetEvalExpressionString(exp.LineColor);
            axis.LineStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(exp.LineStyle));
            string lineWidth = GetEvalExpressionString(exp.LineWidth);
            // The line width text is parsed as a Size and stored in pixels; an empty text gives 0.
            axis.LineWidth = !string.IsNullOrEmpty(lineWidth) ? new Size(lineWidth).PixelValue : 0;
            axis.CustomProperties = GetCustomPropertiesEval(exp.CustomProperties);
            if (exp.ChartAxisTitle != null)
            {
                axis.ChartAxisTitle = new ChartAxiesExpVal()
                {
                    Caption = GetEvalExpressionString(exp.ChartAxisTitle.Caption),
                    TextColor = GetEvalExpressionString(exp.ChartAxisTitle.TextColor),
                    Font = GetFontExpVal(exp.ChartAxisTitle.Font),
                    Textalign = TryEnum<TextAlign>(exp.ChartAxisTitle.Textalign),
                    Textorientation = TryEnum<TextOrientation>(exp.ChartAxisTitle.Textorientation),
                    TextDecoration = TryEnum<TextDecoration>(GetEvalExpressionString(exp.ChartAxisTitle.TextDecoration))
                };
            }
            if (exp.ChartStripLines != null)
            {
                axis.ChartStripLines = exp.ChartStripLines.Select(stripLine => new ChartStripLineExpVal()
                {
                    Style = GetItemStyleExpVal(stripLine.Style),
                    Title = GetEvalExpressionString(stripLine.Title),
                    TextOrientation = TryEnum<TextOrientation>(stripLine.TextOrientation),
                    ActionInfo = GetActionInfoVal(stripLine.ActionInfo),
                    ToolTip = GetEvalExpressionString(stripLine.ToolTip),
                    Interval = (float)DataRegionEvaluator.GetDouble(this, stripLine.Interval, 0),
                    IntervalType = TryEnum<IntervalType>(stripLine.IntervalType),
                    IntervalOffset = (float)DataRegionEvaluator.GetDouble(this, stripLine.IntervalOffset, 0),
                    IntervalOffsetType = TryEnum<IntervalType>(stripLine.IntervalOffsetType),
                    StripWidth = (float)DataRegionEvaluator.GetDouble(this, stripLine.StripWidth, 0),
                    StripWidthType = TryEnum<IntervalType>(stripLine.StripWidthType)
                }).ToList();
            }
            return axis;
        }

        /// <summary>
        /// Evaluates the minimum or maximum of an axis; Auto and an empty value give null.
        /// </summary>
        private object GetAxisBound(string key)
        {
            object value = DataRegionEvaluator.GetValue(this, key);
            // Auto in any letter case and an empty string both give null, while 100 stays 100 with
            // the type the expression gave.
            if (value == null || (value is string && (((string)value).Length == 0 || string.Equals((string)value, "Auto", StringComparison.OrdinalIgnoreCase))))
            {
                return null;
            }
            return value;
        }

        private ChartGridLinesExpVal GetGridLinesExpVal(ChartGridLinesExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            return new ChartGridLinesExpVal()
            {
                Enabled = TryEnum<BooleanOptions>(GetEvalExpressionString(exp.Enabled)),
                Style = GetBorderEval(exp.Style),
                Interval = (float)DataRegionEvaluator.GetDouble(this, exp.Interval, 0),
                IntervalType = TryEnum<IntervalType>(exp.IntervalType),
                IntervalOffset = (float)DataRegionEvaluator.GetDouble(this, exp.IntervalOffset, 0),
                IntervalOffsetType = TryEnum<IntervalType>(exp.IntervalOffsetType)
            };
        }

        private ChartTickMarksExpVal GetTickMarksExpVal(ChartTickMarksExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            // Length and intervals parse back the invariant strings written by GetTickMarksExp.
            return new ChartTickMarksExpVal()
            {
                Enabled = TryEnum<BooleanOptions>(GetEvalExpressionString(exp.Enabled)),
                Type = TryEnum<ChartTickMarksType>(GetEvalExpressionString(exp.Type)),
                Style = GetBorderEval(exp.Style),
                Length = TryParse<float>(exp.Length),
                Interval = TryParse<float>(exp.Interval),
                IntervalType = TryEnum<IntervalType>(exp.IntervalType),
                IntervalOffset = TryParse<float>(exp.IntervalOffset),
                IntervalOffsetType = TryEnum<IntervalType>(exp.IntervalOffsetType)
            };
        }

        private FontExpVal GetFontExpVal(FontExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            FontExpVal font = new FontExpVal();
            font.FontFamily = GetEvalExpressionString(exp.FontFamily);
            font.FontStyle = TryEnum<FontStyle>(GetEvalExpressionString(exp.FontStyle));
            font.FontWeight = TryEnum<FontWeight>(GetEvalExpressionString(exp.FontWeight));
            // A size that is an expression is evaluated into a new Size; a fixed size is reused as
            // parsed, and no size stays null.
            font.FontSize = exp.FontSizeValue != null && exp.FontSizeValue.IsExpression ? new Size(GetEvalExpressionString(exp.FontSize)) : exp.FontSizeValue;
            return font;
        }

        private ItemStyleExpVal GetItemStyleExpVal(ItemStyleExp exp)
        {
            if (exp == null)
            {
                return null;
            }
            ItemStyleExpVal style = new ItemStyleExpVal();
            // The fill is evaluated only when the parsed style had one.
            if (exp.FillStyle != null)
            {
                style.FillStyle = new FillStyleExpVal()
                {
                    BackgroundColor = GetEvalExpressionString(exp.FillStyle.BackgroundColor),
                    BackgroundGradientEndcolor = GetEvalExpressionString(exp.FillStyle.BackgroundGradientEndcolor),
                    BackgroundGradientType = TryEnum<BackgroundGradientTypes>(GetEvalExpressionString(exp.FillStyle.BackgroundGradientType)),
                    BackgroundHatchType = TryEnum<BackgroundHatchTypes>(GetEvalExpressionString(exp.FillStyle.BackgroundHatchType))
                };
            }
            style.Border = GetBorderEval(exp.Border);
            style.Color = GetEvalExpressionString(exp.Color);
            style.Font = GetFontExpVal(exp.Font);
            style.TextEffect = TryEnum<TextEffects>(GetEvalExpressionString(exp.TextEffect));
            style.TextDecoration = TryEnum<TextDecoration>(GetEvalExpressionString(exp.TextDecoration));
            style.ShadowColor = GetEvalExpressionString(exp.ShadowColor);
            string shadowOffset = GetEvalExpressionString(exp.ShadowOffset);
            style.ShadowOffset = !string.IsNullOrEmpty(shadowOffset) ? new Size(shadowOffset) : null;
            style.TextAlign = TryEnum<TextAlign>(GetEvalExpressionString(exp.TextAlign));
            style.VerticalAlign = TryEnum<VerticalAlign>(GetEvalExpressionString(exp.VerticalAlign));
            return style;
        }

        /// <summary>
        /// Gets the group instances of a node under the instance of its parent: the instance itself for a static member,
        /// each row for a detail group.
        /// </summary>
        private IEnumerable<KeyValuePair<GroupValueInfo, object>> GetInstances(ChartGroupInfo node, GroupValueInfo parentValue)
        {
            // A static member yields its parent's instance once, with the parent's rows, so its
            // children evaluate in the parent's scope.
            if (node.Type == GroupType.None)
            {
                yield return new KeyValuePair<GroupValueInfo, object>(parentValue, parentValue.DataSources);
                yield break;
            }
            // The instances of a dynamic node are on the parent instance's helper whose GroupInfo
            // is this node; with none, nothing is yielded and the node's subtree is skipped.
            GroupingHelper helper = parentValue.GroupHelpers != null ? parentValue.GroupHelpers.FirstOrDefault(item => item.GroupInfo == node) : null;
            if (helper == null || helper.Values == null)
            {
                yield break;
            }
            // Iterates a copy of the values, so the sequence does not read the live collection
            // while callers evaluate under each instance.
            foreach (GroupValueInfo value in helper.Values.ToList())
            {
                if (node.Type == GroupType.Detail)
                {
                    // A detail group yields one pair per row, all with the same group value.
                    foreach (object record in value.DataSources)
                    {
                        yield return new KeyValuePair<GroupValueInfo, object>(value, record);
                    }
                }
                else
                {
                    yield return new KeyValuePair<GroupValueInfo, object>(value, value.DataSources);
                }
            }
        }

        private void EnterInstance(ChartGroupInfo node, GroupValueInfo value, object data)
        {
            // Static nodes enter no scope, as they pushed none at parse time, so entering and
            // exiting stay paired.
            if (node.Type != GroupType.None)
            {
                DataRegionEvaluator.EnterScope(this, node, value, data);
            }
        }

        private void ExitInstance(ChartGroupInfo node, GroupValueInfo value)
        {
            if (node.Type != GroupType.None)
            {
                DataRegionEvaluator.ExitScope(this, value);
            }
        }

        /// <summary>
        /// Evaluates the label of a member in the scope of its instance; a group without a label shows the value of its
        /// first group expression.
        /// </summary>
        private object GetMemberLabel(ChartGroupInfo node)
        {
            object label = node.ChartMember != null ? DataRegionEvaluator.GetValue(this, node.ChartMember.Label) : null;
            if (label == null && node.GroupExpressions != null && node.GroupExpressions.Count > 0)
            {
                // A Year group with no label therefore shows its first group expression's value,
                // such as 2020.
                label = DataRegionEvaluator.GetValue(this, node.GroupExpressions[0]);
            }
            return label;
        }

        /// <summary>
        /// A series of the chart data and the series instance it was evaluated to, with its points by category index.
        /// </summary>
        private class SeriesInstance
        {
            internal ChartSeriesExp Exp;
            internal ChartSeriesExpVal Value;
            /// <summary>
            /// Points keyed by index in Categories; missing indexes are filled with X-only points
            /// in EvaluateData.
            /// </summary>
            internal Dictionary<int, ChartPointValue> Points = new Dictionary<int, ChartPointValue>();
        }

        #endregion

        #region Data

        /// <summary>
        /// Gets the evaluated data of the chart: for each series the value of its point at each category, as JSON.
        /// </summary>
        public override ReportDataResult GetItemData(Dictionary<string, List<string>> filterData = null, bool isSchema = false)
        {
            ReportDataResult result = new ReportDataResult() { Type = "Chart", Name = this.Name };
            if (this.ChartProperties == null || this.ChartProperties.ChartAreas == null)
            {
                return result;
            }
            // The filter entry for this chart lists the series names to keep; no entry or an empty
            // list keeps every series.
            List<string> filterSeries = filterData != null && filterData.ContainsKey(this.Name) ? filterData[this.Name] : null;
            Dictionary<string, Dictionary<string, object>> data = new Dictionary<string, Dictionary<string, object>>();
            foreach (ChartSeriesExpVal series in this.ChartProperties.ChartAreas.Where(area => area.ChartSeries != null).SelectMany(area => area.ChartSeries))
            {
                if (filterSeries != null && filterSeries.Count > 0 && !filterSeries.Contains(series.Name))
                {
                    continue;
                }
                Dictionary<string, object> points = new Dictionary<string, object>();
                // For a schema only the series names are returned, each with an empty point map.
                if (!isSchema && series.PointValues != null)
                {
                    foreach (ChartPointValue point in series.PointValues)
                    {
                        // Points are keyed by X as invariant text, so two points with the same X
                        // keep the later Y, and a null X gives an empty key.
                        points[Convert.ToString(point.X, CultureInfo.InvariantCulture) ?? string.Empty] = point.Y;
                    }
                }
                // Series with the same name in different areas collapse to the last one.
                data[series.Name ?? string.Empty] = points;
            }
            result.DataColumns = data.Keys.Cast<object>().ToList();
            result.ChartData = JsonConvert.SerializeObject(data);
            return result;
        }

        #endregion

        #region Model

        public override IReportItemModeler GetModel()
        {
            // The copy shares the parsed expression trees by reference; ChartProperties and
            // Categories are not carried over, so the copy must be evaluated before use.
            ChartModel chart = new ChartModel();
            UpdateModel(chart);
            chart.ChartItemExp = this.ChartItemExp;
            chart.CatagoryGroup = this.CatagoryGroup;
            chart.ChartGroup = this.ChartGroup;
            chart.GroupCollection = this.GroupCollection;
            chart.SeriesExps = this.SeriesExps;
            return chart;
        }

        /// <summary>
        /// Draws the evaluated chart for a writer that has no image of it from the viewer.
        /// </summary>
        public Stream GetImageStream()
        {
            return VisualizationImage.DrawChart(this);
        }

        public override void DisposeReportItemObj()
        {
            // Only the references are dropped, so a copy made by GetModel keeps its own references
            // to the shared trees; ChartProperties alone is disposed.
            this.ChartItemExp = null;
            if (this.ChartProperties != null)
            {
                this.ChartProperties.Dispose();
                this.ChartProperties = null;
            }
            this.CatagoryGroup = null;
            this.ChartGroup = null;
            this.GroupCollection = null;
            this.SeriesExps = null;
            this.Categories = null;
            base.DisposeReportItemObj();
        }

        #endregion
    }
}
