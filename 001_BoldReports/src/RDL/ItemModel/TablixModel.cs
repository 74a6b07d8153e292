/*
 * Models a tablix in two phases. At construction, ParseProperties reads style and navigation into
 * TablixExp. ParseHierarchies turns the column and row member trees into template groups and
 * template cells, pushing each dynamic row group onto the expression engine as a scope while the
 * cells under it are created, and collects those groups in GroupCollection. At evaluation,
 * EvaluateData picks the records and lets TablixEngine populate the group helpers from them. It
 * then walks the templates: the column header rows first, then every row member instance, cloning
 * template cells into Data, a grid whose rows are each ColumnWidths.Count wide. The fields
 * openRow, documentMapNode and lastEvaulatedValueInfo carry the current row and data context
 * through these recursive calls, and the layout, navigation and data export methods then read
 * Data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.RDL.Layout;
using Newtonsoft.Json;
using SortExpression = BoldReports.RDL.Internal.SortExpression;
using TablixRow = BoldReports.RDL.Internal.TablixRow;
using TablixRows = BoldReports.RDL.Internal.TablixRows;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Represents the model of a tablix (table, matrix or list): its row and column hierarchies, grouped over the data
    /// of its dataset, evaluated into a grid of cells.
    /// </summary>
    [JsonObject]
    internal class TablixModel : ReportItemModeler
    {
        #region Template

        /// <summary>
        /// Gets or sets the scope of the whole tablix: the root of its groups, with one instance holding all rows.
        /// </summary>
        [JsonProperty]
        internal GroupInfo RootGroup { get; set; }

        /// <summary>
        /// Gets or sets the dynamic groups of the tablix, parents before children, as the grouping engine reads them.
        /// </summary>
        [JsonProperty]
        internal BaseGroupInfoCollection GroupCollection { get; set; }

        /// <summary>
        /// Gets or sets the row hierarchy: one group per tablix member, with its header cell and, for a leaf, its body row.
        /// </summary>
        [JsonProperty]
        public GroupInfo TablixGroup { get; set; }

        /// <summary>
        /// Gets or sets the column hierarchy: one group per tablix member, with its header cell.
        /// </summary>
        [JsonProperty]
        public GroupInfo ColumnGroup { get; set; }

        /// <summary>
        /// Gets or sets the cells of the column header rows, corner cells included, by row.
        /// </summary>
        [JsonProperty]
        internal List<GroupRow> HeaderRows { get; set; }

        /// <summary>
        /// Height in pixels of each column header row, indexed by header row number. A missing size
        /// is 0, which makes EvaluateCell keep the template height.
        /// </summary>
        [JsonProperty]
        internal List<double> HeaderRowHeights { get; set; }

        /// <summary>
        /// Widths in pixels of the grid columns: the row header columns first, then the body
        /// columns. Its count is the width of every header row and every row of Data.
        /// </summary>
        [JsonProperty]
        internal List<double> ColumnWidths { get; set; }

        /// <summary>
        /// Gets or sets the number of row header columns.
        /// </summary>
        [JsonProperty]
        internal int RowHeaderCount { get; set; }

        /// <summary>
        /// Expression keys from ParseProperties; a model made by GetModel shares the same instance.
        /// </summary>
        [JsonProperty]
        internal TablixItemExp TablixExp { get; set; }

        #endregion

        #region Evaluated data

        /// <summary>
        /// The evaluated grid, with DetailRowStartIndex column header rows followed by the body
        /// rows. A null entry is a position where no cell starts, such as one covered by another
        /// cell's span.
        /// </summary>
        [JsonProperty]
        public TablixRows Data { get; set; }

        /// <summary>
        /// One entry per top-level row member instance, with nested instances under Groups;
        /// StartIndex and Count give the instance's rows in Data.
        /// </summary>
        [JsonProperty]
        public List<TablixGroupInfo> RowCollection { get; set; }

        /// <summary>
        /// Mirror of the column member tree from BuildColumnCollection: StartIndex is the member's
        /// first grid column and Count its number of leaf columns.
        /// </summary>
        [JsonProperty]
        public List<TablixGroupInfo> ColumnCollection { get; set; }

        [JsonProperty]
        public Dictionary<string, TablixCellInfo> OnDemandCellInfo { get; set; }

        /// <summary>
        /// Gets or sets the data and aggregate values the next evaluated cell reads.
        /// </summary>
        [JsonProperty]
        public GroupEvaulatedValueInfo lastEvaulatedValueInfo { get; set; }

        /// <summary>
        /// Set from the grouping engine on each evaluation; together with a no-rows message, it
        /// replaces the body rows by that message.
        /// </summary>
        [JsonProperty]
        public bool IsEmptyDataSource { get; set; }

        [JsonProperty]
        public bool IsPerformanceIssue { get; set; }

        /// <summary>
        /// Gets or sets the index of the first row below the column headers.
        /// </summary>
        [JsonProperty]
        public int DetailRowStartIndex { get; set; }

        /// <summary>
        /// Gets or sets the text box shown in place of the rows when the dataset holds no rows.
        /// </summary>
        [JsonProperty]
        internal TextboxModel NoRowsMessageModel { get; set; }

        [JsonProperty]
        public List<TablixPageInfo> PageSizes { get; set; }

        [JsonProperty]
        public List<TablixPageInfo> PrintPageSizes { get; set; }

        [JsonProperty]
        public List<TablixPageInfo> FlowPageSizes { get; set; }

        #endregion

        #region Evaluated style

        [JsonProperty]
        public BorderExpval BorderExpVal { get; set; }

        [JsonProperty]
        public string BackGroundColorExpVal { get; set; }

        [JsonProperty]
        public string ColorExpVal { get; set; }

        [JsonProperty]
        public string FontFamilyExpVal { get; set; }

        /// <summary>
        /// In pixels; 10pt converted to pixels when the tablix sets no size.
        /// </summary>
        [JsonProperty]
        public double FontSizeExpVal { get; set; }

        [JsonProperty]
        public FontStyle FontStyleExpVal { get; set; }

        [JsonProperty]
        public FontWeight FontWeightExpVal { get; set; }

        [JsonProperty]
        public string TextDecorationExpVal { get; set; }

        [JsonProperty]
        public VerticalAlign VerticalAlignmentExpVal { get; set; }

        /// <summary>
        /// In pixels; 0 when unset.
        /// </summary>
        [JsonProperty]
        public double LineHeightExpVal { get; set; }

        [JsonProperty]
        public ThicknessExpval PaddingExpVal { get; set; }

        [JsonProperty]
        public ReportExpval BackgroundImageExpVal { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves everything unset; GetModel uses it and then copies the template fields in.
        /// </summary>
        internal TablixModel()
        {
        }

        /// <summary>
        /// Parses the definition with the tablix's dataset as the engine's current dataset, then
        /// restores the previous name even after an error, so items parsed later see their own
        /// dataset.
        /// </summary>
        internal TablixModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            // Declared outside the try so the restore below can use it after a failure. It stays
            // null if the failure comes before the engine's name is read, and the engine's dataset
            // name is then set to null.
            string previousDataSetName = null;
            try
            {
                Tablix tablix = reportItem as Tablix;
                this.IsTablixChild = isTablixChild;
                this.ModelType = ModelType.TablixModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = this.ItemName = reportItem.Name;
                this.DataSetName = tablix.DataSetName;
                this.Top = reportItem.Top != null ? reportItem.Top.PixelValue : 0;
                this.Left = reportItem.Left != null ? reportItem.Left.PixelValue : 0;
                this.Width = reportItem.Width != null ? reportItem.Width.PixelValue : 0;
                this.Height = reportItem.Height != null ? reportItem.Height.PixelValue : 0;
                this.KeepTogether = isKeepTogether || tablix.KeepTogether;
                // No page break definition means BreakLocation.None.
                this.PageBreak = tablix.PageBreak != null ? tablix.PageBreak.BreakLocation : BreakLocation.None;
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                previousDataSetName = this.Model.ExpressionEngine.DataSetName;
                // A tablix without a dataset name is parsed against whatever dataset the engine
                // already has, such as that of an outer data region.
                if (!string.IsNullOrEmpty(this.DataSetName))
                {
                    this.Model.ExpressionEngine.DataSetName = this.DataSetName;
                }
                // Properties come before hierarchies; ParseProperties also sets the tablix filters
                // and sorting that GetRecords applies later.
                this.ParseProperties(tablix);
                this.ParseHierarchies(tablix);
            }
            catch (Exception ex)
            {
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
            this.Model.ExpressionEngine.DataSetName = previousDataSetName;
            this.SetErrorInformation("RE0555");
        }

        #endregion

        #region Parsing

        /// <summary>
        /// Only keys and sizes are stored here; nothing is evaluated until EvaluateItemProperties
        /// runs.
        /// </summary>
        private void ParseProperties(Tablix tablix)
        {
            TablixItemExp exp = new TablixItemExp();
            this.TablixExp = exp;
            exp.Hidden = this.UpdateVisibility(tablix.Visibility);
            exp.Bookmark = GetExpressionKey(tablix.Bookmark);
            exp.DocumentMapLabel = GetExpressionKey(tablix.DocumentMapLabel);
            // Tells the report model whether this tablix defines a document map label.
            Model.UpdateOnDemandProcessLimitation(!string.IsNullOrEmpty(tablix.DocumentMapLabel));
            exp.PageName = GetExpressionKey(tablix.PageName);
            exp.NoRowsMessage = tablix.NoRowsMessage;
            // Tablix-level filters and sorts act on the records before any grouping, in
            // GetRecords.
            this.ExpFilters = this.Model.GetExpFilters(tablix.Filters);
            this.ExpSorting = this.GetSortExpressions(tablix.SortExpressions);

            Style style = tablix.Style;
            if (style != null)
            {
                exp.Border = GetBorderExp(style);
                exp.BackgroundColor = GetExpressionKey(style.BackgroundColor);
                exp.Color = GetExpressionKey(style.Color);
                exp.FontFamily = GetExpressionKey(style.FontFamily);
                exp.FontSize = style.FontSize;
                exp.FontStyle = GetExpressionKey(style.FontStyle);
                exp.FontWeight = GetExpressionKey(style.FontWeight);
                exp.TextDecoration = GetExpressionKey(style.TextDecoration);
                exp.VerticalAlign = GetExpressionKey(style.VerticalAlign);
                exp.LineHeight = style.LineHeight;
                // Each padding side stays a Size and is null when unset; EvaluateItemProperties
                // turns a null side into 0.
                exp.Padding = new ThicknessExp() { TopSize = style.PaddingTop, LeftSize = style.PaddingLeft, RightSize = style.PaddingRight, BottomSize = style.PaddingBottom };
                if (style.BackgroundImage != null)
                {
                    // The image source and MIME type are copied as they are; only the image value
                    // becomes an expression key.
                    exp.BackgroundImage = new ReportExp() { ImageSource = style.BackgroundImage.Source, ImageValue = GetExpressionKey(style.BackgroundImage.Value) };
                    exp.BackgroundImageFormat = style.BackgroundImage.MIMEType;
                }
            }
        }

        /// <summary>
        /// Builds the row and column hierarchies, creating the cell models with the groups they belong to as the scope
        /// of their aggregates.
        /// </summary>
        private void ParseHierarchies(Tablix tablix)
        {
            // The root has the tablix's name and no group expressions, and it is the first entry
            // of GroupCollection; EvaluateData uses its first value as the instance holding every
            // record.
            this.RootGroup = new GroupInfo() { Name = this.Name, Type = GroupType.Group, GroupExpressions = new List<string>(), IsRow = true, IsRoot = true };
            this.GroupCollection = new BaseGroupInfoCollection();
            this.GroupCollection.Add(this.RootGroup);
            // Pushed for the whole parse so expressions outside any group are scoped to the
            // tablix. The finally pops it even after a failure, keeping the engine's scope stack
            // balanced.
            this.Model.ExpressionEngine.PushScope(this.RootGroup);
            try
            {
                TablixMembers columnMembers = tablix.TablixColumnHierarchy != null ? tablix.TablixColumnHierarchy.TablixMembers : null;
                TablixMembers rowMembers = tablix.TablixRowHierarchy != null ? tablix.TablixRowHierarchy.TablixMembers : null;
                // A header depth is the largest number of headers on any path down the member
                // tree, e.g. a group header above a static header gives 2.
                int columnHeaderCount = GetHeaderDepth(columnMembers);
                this.RowHeaderCount = GetHeaderDepth(rowMembers);
                // Body rows in Data start right after the column header rows.
                this.DetailRowStartIndex = columnHeaderCount;

                this.ColumnWidths = new List<double>();
                // Row header columns take the row header sizes, then each body column its width.
                // E.g. one row header of 100 and body columns of 80 and 120 give 100, 80, 120 and
                // a grid 3 columns wide.
                this.ColumnWidths.AddRange(GetHeaderSizes(rowMembers, this.RowHeaderCount));
                if (tablix.TablixBody != null && tablix.TablixBody.TablixColumns != null)
                {
                    this.ColumnWidths.AddRange(tablix.TablixBody.TablixColumns.Select(column => column.Width != null ? column.Width.PixelValue : 0));
                }
                this.HeaderRowHeights = GetHeaderSizes(columnMembers, columnHeaderCount);

                // Column headers and corner.
                this.HeaderRows = new List<GroupRow>();
                // Each header row spans the whole grid width, so corner cells and column headers
                // share the same rows.
                for (int i = 0; i < columnHeaderCount; i++)
                {
                    GroupRow row = new GroupRow() { RowNumber = i };
                    row.AddRange(new TablixCellInfo[this.ColumnWidths.Count]);
                    this.HeaderRows.Add(row);
                }
                this.ColumnGroup = new GroupInfo() { Name = this.Name + "_Columns", IsRoot = true };
                // Column headers start after the row header columns; ParseColumnMembers advances
                // this index by one for each leaf column.
                int columnIndex = this.RowHeaderCount;
                if (columnMembers != null)
                {
                    this.ParseColumnMembers(columnMembers, this.ColumnGroup, 0, ref columnIndex);
                }
                // Corner cells fill the row header columns of the header rows, which the column
                // headers leave empty.
                this.ParseCorner(tablix.TablixCorner);

                // Rows.
                this.TablixGroup = new GroupInfo() { Name = this.Name + "_Rows", IsRoot = true, Groups = this.RootGroup.Groups };
                int bodyRowIndex = 0;
                if (rowMembers != null)
                {
                    // Top-level row members get the root group as both their dynamic parent and
                    // their scope.
                    this.ParseRowMembers(tablix, rowMembers, this.TablixGroup, this.RootGroup, 0, ref bodyRowIndex);
                }
                // Interactive sorts queued while cells were created are bound now that every group
                // exists.
                this.BindUserSorts();
            }
            finally
            {
                this.Model.ExpressionEngine.PopScope();
            }
        }

        /// <summary>
        /// Walks the column members depth first, giving each a grid column range and placing its
        /// header cell in the header row of its level.
        /// </summary>
        private void ParseColumnMembers(TablixMembers members, GroupInfo parent, int level, ref int columnIndex)
        {
            foreach (TablixMember member in members)
            {
                GroupInfo node = new GroupInfo();
                // An unnamed member gets the parent's name plus its position, e.g. the third child
                // of "T_Columns" becomes "T_Columns_2".
                node.Name = member.Group != null && !string.IsNullOrEmpty(member.Group.Name) ? member.Group.Name : parent.Name + "_" + parent.Groups.Count;
                // Column members all get type None and are not added to GroupCollection or pushed
                // as scopes.
                node.Type = GroupType.None;
                node.IsRow = false;
                node.Column = new GroupColumn() { TablixMemberColumnIndex = columnIndex };
                node.Hidden = member.Visibility != null ? GetExpressionKey(member.Visibility.Hidden) : null;
                node.ToggleItem = member.Visibility != null ? member.Visibility.ToggleItem : null;
                node.FixedData = member.FixedData;
                node.DataElementName = member.DataElementName ?? (member.Group != null ? member.Group.DataElementName ?? member.Group.Name : null);
                node.DataElementOutput = member.DataElementOutput;
                // startColumn and the index after the children bound the member's leaf columns,
                // which give its header's column span.
                int startColumn = columnIndex;
                int childLevel = level;
                // Only a member with a header moves its children one header row down.
                if (member.TablixHeader != null)
                {
                    node.HeaderLevel = level + 1;
                    childLevel = level + 1;
                }
                if (member.TablixMembers != null && member.TablixMembers.Count > 0)
                {
                    this.ParseColumnMembers(member.TablixMembers, node, childLevel, ref columnIndex);
                }
                else
                {
                    // Each leaf member takes exactly one grid column.
                    columnIndex++;
                }
                if (member.TablixHeader != null && member.TablixHeader.CellContents != null)
                {
                    // A header with children spans one row; a leaf's header spans down to the last
                    // header row, e.g. 3 header rows and a leaf at level 1 give 2. The defined row
                    // span is the lower bound in both cases.
                    int rowSpan = member.TablixMembers != null && member.TablixMembers.Count > 0 ? 1 : this.HeaderRows.Count - level;
                    node.HeaderInfo = this.CreateCell(member.TablixHeader.CellContents, columnIndex - startColumn, Math.Max(rowSpan, member.TablixHeader.CellContents.RowSpan));
                    // The cell is placed at its first column; the other columns it spans stay
                    // null.
                    this.HeaderRows[level][startColumn] = node.HeaderInfo;
                }
                parent.Groups.Add(node);
            }
        }

        /// <summary>
        /// Corner rows beyond the header rows and corner columns beyond the row header columns are
        /// ignored, and each cell keeps its defined spans.
        /// </summary>
        private void ParseCorner(TablixCorner corner)
        {
            if (corner == null || corner.TablixCornerRows == null)
            {
                return;
            }
            for (int rowIndex = 0; rowIndex < corner.TablixCornerRows.Count && rowIndex < this.HeaderRows.Count; rowIndex++)
            {
                TablixCornerRow cornerRow = corner.TablixCornerRows[rowIndex];
                for (int columnIndex = 0; columnIndex < cornerRow.Count && columnIndex < this.RowHeaderCount; columnIndex++)
                {
                    CellContents contents = cornerRow[columnIndex].CellContents;
                    if (contents != null && contents.ReportItem != null)
                    {
                        this.HeaderRows[rowIndex][columnIndex] = this.CreateCell(contents, contents.ColSpan, contents.RowSpan);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the row members depth first. parent is the structural parent in the row tree;
        /// dynamicParent is the nearest enclosing group, which is both the scope of the cell
        /// expressions and the ParentGroup the grouping engine sees.
        /// </summary>
        private void ParseRowMembers(Tablix tablix, TablixMembers members, GroupInfo parent, GroupInfo dynamicParent, int level, ref int bodyRowIndex)
        {
            foreach (TablixMember member in members)
            {
                GroupInfo node = new GroupInfo();
                node.IsRow = true;
                node.ParentGroup = dynamicParent;
                node.KeepWithGroup = member.KeepWithGroup;
                node.RepeatOnNewPage = member.RepeatOnNewPage;
                node.KeepTogether = member.KeepTogether;
                node.FixedData = member.FixedData;
                node.DataElementName = member.DataElementName ?? (member.Group != null ? member.Group.DataElementName ?? member.Group.Name : null);
                node.DataElementOutput = member.DataElementOutput;
                GroupInfo scope = dynamicParent;
                if (member.Group != null)
                {
                    Group group = member.Group;
                    // Inside a subreport the group name is prefixed, e.g. group "G" in subreport
                    // "S" becomes "S_G".
                    node.Name = Model.IsSubReport ? Model.SubReportName + "_" + group.Name : group.Name;
                    // A group with expressions forms one instance per distinct key; a group
                    // without any is a detail group, one instance per record.
                    node.Type = group.GroupExpressions != null && group.GroupExpressions.Count > 0 ? GroupType.Group : GroupType.Detail;
                    node.PageNameExp = GetExpressionKey(group.PageName);
                    node.DocumentMapKey = GetExpressionKey(group.DocumentMapLabel);
                    if (group.PageBreak != null)
                    {
                        node.GroupBreak = group.PageBreak.BreakLocation;
                        node.GroupBreakExp = new PageBreakExp()
                        {
                            BreakLocation = group.PageBreak.BreakLocation,
                            Disabled = GetExpressionKey(group.PageBreak.Disabled),
                            ResetPageNumber = GetExpressionKey(group.PageBreak.ResetPageNumber)
                        };
                    }
                    if (node.Type == GroupType.Group)
                    {
                        node.GroupExpressions = group.GroupExpressions.Select(expression => GetExpressionKey(expression.Value)).ToList();
                    }
                    // Only members with a group enter GroupCollection and are pushed as a scope;
                    // static members use the enclosing group's scope.
                    this.GroupCollection.Add(node);
                    this.Model.ExpressionEngine.PushScope(node);
                    scope = node;
                    // Filters and sorts are parsed with the group itself as their scope.
                    node.Filters = this.Model.GetExpFilters(group.Filters);
                    node.SortExpressions = this.GetSortExpressions(member.SortExpressions);
                }
                else
                {
                    // A static member is named like an unnamed column member, from its parent's
                    // name and its position.
                    node.Name = parent.Name + "_" + parent.Groups.Count;
                    node.Type = GroupType.None;
                }
                // The finally pops the scope pushed above, even when a child member fails.
                try
                {
                    if (member.Visibility != null)
                    {
                        node.Hidden = GetExpressionKey(member.Visibility.Hidden);
                        node.ToggleItem = member.Visibility.ToggleItem;
                        node.IsToggle = !string.IsNullOrEmpty(node.ToggleItem);
                        // Becomes true once any row member names a toggle item; GetModel copies
                        // it.
                        this.HasParentToggle |= node.IsToggle;
                    }
                    int childLevel = level;
                    if (member.TablixHeader != null)
                    {
                        node.HeaderLevel = level + 1;
                        childLevel = level + 1;
                        if (member.TablixHeader.CellContents != null)
                        {
                            // A row header with children spans one column, otherwise it spans to
                            // the last header column, e.g. 2 header columns and a leaf at level 0
                            // give 2. It is never less than the defined span.
                            int columnSpan = member.TablixMembers != null && member.TablixMembers.Count > 0 ? 1 : this.RowHeaderCount - level;
                            node.HeaderInfo = this.CreateCell(member.TablixHeader.CellContents, Math.Max(columnSpan, member.TablixHeader.CellContents.ColSpan), 1);
                        }
                    }
                    if (member.TablixMembers != null && member.TablixMembers.Count > 0)
                    {
                        this.ParseRowMembers(tablix, member.TablixMembers, node, scope, childLevel, ref bodyRowIndex);
                    }
                    else if (tablix.TablixBody != null && tablix.TablixBody.TablixRows != null && bodyRowIndex < tablix.TablixBody.TablixRows.Count)
                    {
                        DOM.TablixRow bodyRow = tablix.TablixBody.TablixRows[bodyRowIndex++];
                        node.Row = new GroupRow() { RowNumber = bodyRowIndex - 1 };
                        // A body row is as wide as the body columns, that is the grid width minus
                        // the row header columns.
                        node.Row.AddRange(new TablixCellInfo[this.ColumnWidths.Count - this.RowHeaderCount]);
                        for (int cellIndex = 0; bodyRow.TablixCells != null && cellIndex < bodyRow.TablixCells.Count && cellIndex < node.Row.Count; cellIndex++)
                        {
                            CellContents contents = bodyRow.TablixCells[cellIndex].CellContents;
                            if (contents != null && contents.ReportItem != null)
                            {
                                node.Row[cellIndex] = this.CreateCell(contents, contents.ColSpan, 1);
                                // Each body cell carries its row's height, which EvaluateCell
                                // later uses as the cell height.
                                node.Row[cellIndex].Height = bodyRow.Height != null ? bodyRow.Height.PixelValue : 0;
                            }
                        }
                    }
                }
                finally
                {
                    if (member.Group != null)
                    {
                        this.Model.ExpressionEngine.PopScope();
                    }
                }
                parent.Groups.Add(node);
            }
        }

        /// <summary>
        /// Spans are raised to at least 1. The item model gets the tablix's keep-together flag and
        /// dataset; when it is null the cell has no sizes. A text box with an interactive sort is
        /// queued for BindUserSorts.
        /// </summary>
        private TablixCellInfo CreateCell(CellContents contents, int columnSpan, int rowSpan)
        {
            TablixCellInfo cell = new TablixCellInfo();
            cell.TablixModel = this;
            cell.ColumnSpan = Math.Max(columnSpan, 1);
            cell.RowSpan = Math.Max(rowSpan, 1);
            cell.ItemModel = this.Model.GetModel(contents.ReportItem, true, this.KeepTogether, this.DataSetName);
            if (cell.ItemModel != null)
            {
                cell.Width = cell.ItemModel.Width;
                cell.Height = cell.ItemModel.Height;
                if (cell.ItemModel.HasVisualization)
                {
                    this.HasVisualization = true;
                }
                TextboxModel textbox = cell.ItemModel as TextboxModel;
                if (textbox != null && textbox.HasUserSort)
                {
                    this.AddUserSort(contents.ReportItem as TextBox);
                }
            }
            return cell;
        }

        /// <summary>
        /// Text boxes with interactive sorts, collected while cells are created and cleared once
        /// bound.
        /// </summary>
        [JsonIgnore]
        private List<TextBox> pendingUserSorts;

        /// <summary>
        /// Keeps a text box with an interactive sort until the groups it sorts are parsed.
        /// </summary>
        private void AddUserSort(TextBox textBox)
        {
            if (this.pendingUserSorts == null)
            {
                this.pendingUserSorts = new List<TextBox>();
            }
            this.pendingUserSorts.Add(textBox);
        }

        /// <summary>
        /// Binds each interactive sort to the groups it orders: the group its scope names, or else the outermost dynamic
        /// row groups of the tablix; the sort expression takes that group as its scope.
        /// </summary>
        private void BindUserSorts()
        {
            if (this.pendingUserSorts == null)
            {
                return;
            }
            foreach (TextBox textBox in this.pendingUserSorts)
            {
                UserSort userSort = textBox.UserSort;
                // The sort expression scope takes precedence over the sort target, e.g. an empty
                // scope and target "G1" select the group named G1.
                string scopeName = !string.IsNullOrEmpty(userSort.SortExpressionScope) ? userSort.SortExpressionScope : userSort.SortTarget;
                List<GroupInfo> targets = this.GroupCollection.OfType<GroupInfo>().Where(group => !string.IsNullOrEmpty(scopeName) && group.Name == scopeName).ToList();
                if (targets.Count == 0)
                {
                    // When no name is given or nothing matches, the sort applies to every group
                    // directly under the root.
                    targets = this.GroupCollection.OfType<GroupInfo>().Where(group => group.ParentGroup == this.RootGroup).ToList();
                }
                UserSortInfo sortInfo = this.Model.GetSortInfo(textBox.Name);
                sortInfo.DataRegionName = this.Name;
                sortInfo.UserSort = userSort;
                foreach (GroupInfo target in targets)
                {
                    // The sort expression is parsed with the target as scope, like the group's own
                    // sorts.
                    this.Model.ExpressionEngine.PushScope(target);
                    try
                    {
                        if (target.UserSortExpressions == null)
                        {
                            target.UserSortExpressions = new Dictionary<string, List<SortExpression>>();
                        }
                        // Keyed by text box name, so a later sort from the same text box replaces
                        // the earlier one on that group.
                        target.UserSortExpressions[textBox.Name] = new List<SortExpression>()
                        {
                            new SortExpression() { Expression = GetExpressionKey(userSort.SortExpression), SortOrder = userSort.SortDirection }
                        };
                    }
                    finally
                    {
                        this.Model.ExpressionEngine.PopScope();
                    }
                    // A group is recorded in the sort info only once.
                    if (!sortInfo.Groups.Contains(target))
                    {
                        sortInfo.Groups.Add(target);
                    }
                }
            }
            // Cleared so a later bind starts from an empty queue.
            this.pendingUserSorts = null;
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing is sorted; GetRecords skips sorting
        /// on null.
        /// </summary>
        private List<SortExpression> GetSortExpressions(SortExpressions sortExpressions)
        {
            if (sortExpressions == null || sortExpressions.Count == 0)
            {
                return null;
            }
            return sortExpressions.Select(sort => new SortExpression() { Expression = GetExpressionKey(sort.Value), SortOrder = sort.Direction }).ToList();
        }

        /// <summary>
        /// Counts headers along the deepest path. A member without a header adds nothing, and null
        /// or empty members give 0.
        /// </summary>
        private static int GetHeaderDepth(TablixMembers members)
        {
            int depth = 0;
            if (members != null)
            {
                foreach (TablixMember member in members)
                {
                    depth = Math.Max(depth, (member.TablixHeader != null ? 1 : 0) + GetHeaderDepth(member.TablixMembers));
                }
            }
            return depth;
        }

        /// <summary>
        /// Takes one size per level from the first member that has a header there, or from the
        /// first member otherwise, then goes down into the first member that has children. Levels
        /// it cannot reach are padded with 0, so the list always has exactly depth entries.
        /// </summary>
        private static List<double> GetHeaderSizes(TablixMembers members, int depth)
        {
            List<double> sizes = new List<double>();
            TablixMembers levelMembers = members;
            while (sizes.Count < depth && levelMembers != null && levelMembers.Count > 0)
            {
                TablixMember member = levelMembers.FirstOrDefault(item => item.TablixHeader != null) ?? levelMembers.First();
                if (member.TablixHeader != null)
                {
                    sizes.Add(member.TablixHeader.Size != null ? member.TablixHeader.Size.PixelValue : 0);
                }
                levelMembers = levelMembers.Where(item => item.TablixMembers != null && item.TablixMembers.Count > 0).Select(item => item.TablixMembers).FirstOrDefault();
            }
            while (sizes.Count < depth)
            {
                sizes.Add(0);
            }
            return sizes;
        }

        #endregion

        #region Evaluation

        /// <summary>
        /// Follows the same steps as the subreport model: visibility and navigation first, then
        /// style and data only when visible, with any error recorded and the base evaluation always
        /// run.
        /// </summary>
        public override void Evaluate()
        {
            try
            {
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                // A missing Hidden key means shown; otherwise the evaluated string is parsed to a
                // bool.
                this.Hidden = this.TablixExp.Hidden != null && this.TryParse<bool>(GetEvalExpressionString(this.TablixExp.Hidden));
                if (!string.IsNullOrEmpty(this.TablixExp.Bookmark))
                {
                    this.Bookmark = GetEvalExpressionString(this.TablixExp.Bookmark);
                    UpdateBookmarkModel();
                }
                if (!string.IsNullOrEmpty(this.TablixExp.DocumentMapLabel))
                {
                    this.DocumentMapLabel = GetEvalExpressionString(this.TablixExp.DocumentMapLabel);
                    // A label that evaluates to an empty string adds no document map entry for the
                    // tablix.
                    if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                    {
                        UpdateDocumentMapModel();
                    }
                }
                // A hidden tablix has neither its style nor its data evaluated here.
                if (!this.IsItemHidden())
                {
                    this.EvaluateItemProperties();
                    this.EvaluateData();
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
        /// Evaluates the style of the tablix.
        /// </summary>
        public override void EvaluateItemProperties()
        {
            TablixItemExp exp = this.TablixExp;
            this.PageName = GetEvalExpressionString(exp.PageName);
            this.BorderExpVal = GetBorderEval(exp.Border);
            this.BackGroundColorExpVal = GetEvalExpressionString(exp.BackgroundColor);
            this.ColorExpVal = GetEvalExpressionString(exp.Color);
            this.FontFamilyExpVal = GetEvalExpressionString(exp.FontFamily);
            // Without a size, 10pt converted to pixels is used.
            this.FontSizeExpVal = exp.FontSize != null ? exp.FontSize.PixelValue : new Size("10pt").PixelValue;
            this.FontStyleExpVal = TryEnum<FontStyle>(GetEvalExpressionString(exp.FontStyle));
            this.FontWeightExpVal = TryEnum<FontWeight>(GetEvalExpressionString(exp.FontWeight));
            this.TextDecorationExpVal = GetEvalExpressionString(exp.TextDecoration);
            this.VerticalAlignmentExpVal = TryEnum<VerticalAlign>(GetEvalExpressionString(exp.VerticalAlign));
            this.LineHeightExpVal = exp.LineHeight != null ? exp.LineHeight.PixelValue : 0;
            // Padding is always set; a side without a size is 0.
            this.PaddingExpVal = new ThicknessExpval();
            if (exp.Padding != null)
            {
                this.PaddingExpVal.Top = exp.Padding.TopSize != null ? exp.Padding.TopSize.PixelValue : 0;
                this.PaddingExpVal.Left = exp.Padding.LeftSize != null ? exp.Padding.LeftSize.PixelValue : 0;
                this.PaddingExpVal.Right = exp.Padding.RightSize != null ? exp.Padding.RightSize.PixelValue : 0;
                this.PaddingExpVal.Bottom = exp.Padding.BottomSize != null ? exp.Padding.BottomSize.PixelValue : 0;
            }
            if (exp.BackgroundImage != null)
            {
                this.BackgroundImageExpVal = new ReportExpval()
                {
                    ImageSource = exp.BackgroundImage.ImageSource,
                    ImageValue = GetEvalExpressionString(exp.BackgroundImage.ImageValue),
                    ImageFormat = exp.BackgroundImageFormat
                };
            }
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
        }

        /// <summary>
        /// Refreshes only the evaluated border from the keys.
        /// </summary>
        public override void EvaluateItemBorder()
        {
            this.BorderExpVal = GetBorderEval(this.TablixExp.Border);
        }

        /// <summary>
        /// Groups the data of the dataset, computes the aggregates of each group instance and builds the grid of evaluated
        /// cells: the column header rows, then the rows of each row member instance.
        /// </summary>
        private void EvaluateData()
        {
            // Saves the engine's dataset name, then pushes the data context and the dataset
            // engine. The outer finally undoes all three in reverse order, even after an error.
            ExpressionEngine engine = this.Model.ExpressionEngine;
            string previousDataSetName = engine.DataSetName;
            this.Model.PushData();
            this.Model.PushReportDataSetEngine(this.DataSetName);
            if (!string.IsNullOrEmpty(this.DataSetName))
            {
                engine.DataSetName = this.DataSetName;
            }
            try
            {
                // Records are chosen against the dataset that was current before this tablix's own
                // was set.
                IEnumerable records = this.GetRecords(previousDataSetName);
                // Helpers left from an earlier evaluation are dropped, and each group's
                // interactive sort is applied before grouping.
                foreach (GroupInfo group in this.GroupCollection.OfType<GroupInfo>())
                {
                    group.GroupHelper = null;
                    this.UpdateUserSort(group);
                }
                // The root gets a new helper, which the engine starts from.
                this.RootGroup.GroupHelper = new GroupingHelper() { GroupInfo = this.RootGroup };

                TablixEngine tablixEngine = new TablixEngine() { Model = this.Model, GroupCollection = this.GroupCollection };
                // Missing records become an empty list, so the engine always receives a list.
                tablixEngine.DataSource = records != null ? records.Cast<object>().ToList() : new List<object>();
                tablixEngine.PopulateTable();
                this.IsEmptyDataSource = tablixEngine.IsEmptyDataSource;
                // The engine is disposed right after reading whether its source was empty.
                tablixEngine.DisposeEngine();
                this.UpdateScopeSortFilter(this.RootGroup, this.RootGroup.GroupHelper, null, null);

                // The evaluated output is rebuilt from scratch on every evaluation.
                this.Data = new TablixRows();
                this.RowCollection = new List<TablixGroupInfo>();
                this.ColumnCollection = new List<TablixGroupInfo>();
                this.OnDemandCellInfo = null;
                this.NoRowsMessageModel = null;

                // The root's first value holds all records. Without one, an empty instance is used
                // so that header cells can still evaluate.
                GroupValueInfo rootValue = this.RootGroup.GroupHelper.Values != null && this.RootGroup.GroupHelper.Values.Count > 0
                    ? this.RootGroup.GroupHelper.Values[0] : new GroupValueInfo() { DataSources = new List<object>(), GroupInfo = this.RootGroup };
                // The root instance is the scope of the header rows and of every row member, and
                // it is exited in the finally.
                this.EnterScope(this.RootGroup, rootValue, rootValue.DataSources);
                try
                {
                    // Header rows go into Data first, so body rows begin at DetailRowStartIndex.
                    this.AddHeaderRows();
                    this.BuildColumnCollection(this.ColumnGroup, this.ColumnCollection);
                    // An empty source with a message set shows only the message. Without a message
                    // the row members still expand, so static rows can still appear.
                    if (this.IsEmptyDataSource && !string.IsNullOrEmpty(this.TablixExp.NoRowsMessage))
                    {
                        this.NoRowsMessageModel = TextboxModel.GetNoRowsMessageModel(this.ReportItem, this.TablixExp.NoRowsMessage, this.Model, this.IsTablixChild);
                        this.NoRowsMessageModel.Evaluate();
                    }
                    else
                    {
                        this.ExpandRows(this.TablixGroup.Groups, rootValue, this.RowCollection);
                    }
                }
                finally
                {
                    this.ExitScope(rootValue);
                }
                // Cleared so the next evaluation does not add cells to a row from this one.
                this.openRow = null;
            }
            finally
            {
                engine.DataSetName = previousDataSetName;
                this.Model.PopReportDataSetEngine(this.DataSetName);
                this.Model.PopData();
            }
        }

        /// <summary>
        /// Uses the item's own DataSource when the tablix is not inside a container or another
        /// tablix. Otherwise it uses DataSource when the tablix names no dataset or the one that
        /// was current outside it, and else the named dataset's processed data. Filters, then
        /// sorting, are applied on top.
        /// </summary>
        private IEnumerable GetRecords(string currentDataSetName)
        {
            IEnumerable records = null;
            if (this.DataSource is IEnumerable && this.ContainerModel == null && !this.IsTablixChild && !this.IsTablixInnerChild)
            {
                records = this.DataSource as IEnumerable;
            }
            else if (this.DataSource is IEnumerable && (string.IsNullOrEmpty(this.DataSetName) || this.DataSetName == currentDataSetName))
            {
                records = this.DataSource as IEnumerable;
            }
            else if (this.Model.ProcessedData != null && !string.IsNullOrEmpty(this.DataSetName))
            {
                records = this.Model.ProcessedData.GetDataSource(this.DataSetName);
            }
            if (records != null && this.ExpFilters != null && this.ExpFilters.Count > 0)
            {
                // Filtering runs before sorting, so only the kept records are sorted.
                records = this.Model.ProcessedData.FilterItemSoruce(records, this.ExpFilters);
            }
            if (records != null && this.ExpSorting != null && this.ExpSorting.Count > 0)
            {
                records = this.Model.ProcessedData.SortItemSource(records, this.ExpSorting);
            }
            return records;
        }

        /// <summary>
        /// Applies the interactive sort the user chose for a group, if any, in place of its defined sort.
        /// </summary>
        private void UpdateUserSort(GroupInfo group)
        {
            // Reset on every evaluation and set again only for a sort the user has chosen.
            group.UserSortName = null;
            if (group.UserSortExpressions == null)
            {
                return;
            }
            foreach (KeyValuePair<string, List<SortExpression>> userSort in group.UserSortExpressions)
            {
                UserSortInfo sortInfo = this.Model.GetSortInfo(userSort.Key);
                if (sortInfo != null && sortInfo.SortDirection != SortDirection.None)
                {
                    group.UserSortName = userSort.Key;
                    // The chosen direction overwrites each expression's stored order. When several
                    // sorts on one group are active, the last in dictionary order sets
                    // UserSortName.
                    userSort.Value.ForEach(sort => sort.SortOrder = sortInfo.SortDirection);
                }
            }
        }

        /// <summary>
        /// Makes a group instance the data context of the cells evaluated next: its rows, its aggregates and fresh running
        /// values of the group.
        /// </summary>
        private void EnterScope(GroupInfo group, GroupValueInfo value, object data)
        {
            ExpressionEngine engine = this.Model.ExpressionEngine;
            engine.PushScope(group);
            if (value != null && value.FieldValues != null && value.FieldValues.Count > 0)
            {
                engine.AddAggregationFieldValue(value.FieldValues);
            }
            // Each field listed on the group gets a new summary instance whenever an instance of
            // the group is entered.
            if (group.NonMiscellaneousFields != null && group.NonMiscellaneousFields.Count > 0)
            {
                if (engine.MiscellaneousValues == null)
                {
                    engine.MiscellaneousValues = new List<ReportingEngineFieldValue>();
                }
                foreach (DataField field in group.NonMiscellaneousFields)
                {
                    engine.RemoveMiscellaneousField(field);
                    engine.MiscellaneousValues.Add(new ReportingEngineFieldValue() { Field = field, Summary = field.GetSummaryInstance() });
                }
            }
            engine.Data = data;
            // A copy of the current field value list, taken on entry, that the cells evaluated
            // next read.
            this.lastEvaulatedValueInfo = new GroupEvaulatedValueInfo()
            {
                DataSource = data,
                FieldValues = engine.ExpressionFieldValues != null ? new List<ReportFieldValue>(engine.ExpressionFieldValues) : null
            };
        }

        /// <summary>
        /// Undoes EnterScope's aggregate values and its scope push; the miscellaneous values and
        /// the engine's Data are left as they are.
        /// </summary>
        private void ExitScope(GroupValueInfo value)
        {
            if (value != null && value.FieldValues != null && value.FieldValues.Count > 0)
            {
                this.Model.ExpressionEngine.RemoveAggregateFiledValume(value.FieldValues);
            }
            this.Model.ExpressionEngine.PopScope();
        }

        /// <summary>
        /// The row the current member instance is filling, or null when the next cell must start a
        /// new row. A group header and the first row of its first child share one row.
        /// </summary>
        [JsonIgnore]
        private TablixRow openRow;

        /// <summary>
        /// Document map node of the innermost enclosing group instance that has a label, or null
        /// when there is none.
        /// </summary>
        [JsonIgnore]
        private DocumentMapNode documentMapNode;

        /// <summary>
        /// Gets the row the next cells of the current row member instance go to, adding it when the instance has none yet.
        /// </summary>
        private int GetOpenRow()
        {
            if (this.openRow == null)
            {
                this.openRow = new TablixRow();
                this.openRow.CellInfo.AddRange(new TablixCellInfo[this.ColumnWidths.Count]);
                this.Data.Add(this.openRow);
            }
            // The open row is always the last row of Data, so its index is Data.Count - 1.
            return this.Data.Count - 1;
        }

        /// <summary>
        /// Adds one full-width row per header row and evaluates its cells with that row's height,
        /// in the root scope that EvaluateData has entered.
        /// </summary>
        private void AddHeaderRows()
        {
            foreach (GroupRow headerRow in this.HeaderRows)
            {
                TablixRow row = new TablixRow();
                row.CellInfo.AddRange(new TablixCellInfo[this.ColumnWidths.Count]);
                this.Data.Add(row);
                for (int column = 0; column < headerRow.Count; column++)
                {
                    if (headerRow[column] != null)
                    {
                        this.EvaluateCell(headerRow[column], this.Data.Count - 1, column, this.HeaderRowHeights[headerRow.RowNumber]);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the column member tree. Header cells are read from the evaluated header row of
        /// their level at their start column, so this must run after AddHeaderRows.
        /// </summary>
        private void BuildColumnCollection(GroupInfo parent, List<TablixGroupInfo> collection)
        {
            foreach (GroupInfo node in parent.Groups)
            {
                TablixGroupInfo groupInfo = new TablixGroupInfo() { Info = node, Type = node.Type, HeaderLevel = node.HeaderLevel, StartIndex = node.Column.TablixMemberColumnIndex };
                // Column visibility is evaluated once, in the root scope.
                groupInfo.Hidden = node.Hidden != null && TryParse<bool>(GetEvalExpressionString(node.Hidden));
                groupInfo.IsToggle = !string.IsNullOrEmpty(node.ToggleItem);
                if (node.HeaderInfo != null && node.HeaderLevel > 0)
                {
                    groupInfo.HeaderInfo = this.Data[node.HeaderLevel - 1].CellInfo[groupInfo.StartIndex];
                }
                this.BuildColumnCollection(node, groupInfo.Groups);
                // Count is the number of leaf columns under the member, e.g. two leaves give 2,
                // and a leaf itself gives 1.
                groupInfo.Count = groupInfo.Groups.Count > 0 ? groupInfo.Groups.Sum(child => child.Count) : 1;
                groupInfo.IsDetailGroup = groupInfo.Groups.Count == 0;
                collection.Add(groupInfo);
            }
        }

        /// <summary>
        /// Adds the rows of the given row members under a parent group instance.
        /// </summary>
        private void ExpandRows(GroupInfoCollection nodes, GroupValueInfo parentValue, List<TablixGroupInfo> collection)
        {
            foreach (GroupInfo node in nodes)
            {
                if (node.Type == GroupType.None)
                {
                    // A static member adds one instance with its parent instance's data.
                    this.AddMemberInstance(node, parentValue, parentValue.DataSources, collection);
                }
                else
                {
                    // A group's instances come from the enclosing instance's helper for this node;
                    // without one, the member adds no rows.
                    GroupingHelper helper = parentValue.GroupHelpers != null ? parentValue.GroupHelpers.FirstOrDefault(item => item.GroupInfo == node) : null;
                    if (helper == null || helper.Values == null)
                    {
                        continue;
                    }
                    // Iterates a copy of the values, so changes to the helper's list during
                    // expansion do not affect this loop.
                    foreach (GroupValueInfo value in helper.Values.ToList())
                    {
                        this.EnterScope(node, value, value.DataSources);
                        try
                        {
                            // A detail group has one instance per row.
                            foreach (object data in node.Type == GroupType.Detail ? value.DataSources : new List<object>() { value.DataSources })
                            {
                                // A grouping level passes its whole record list as a single data
                                // item.
                                this.AddMemberInstance(node, value, data, collection);
                            }
                        }
                        finally
                        {
                            this.ExitScope(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one instance of a row member: its header cell, then its child members or its body row.
        /// </summary>
        private void AddMemberInstance(GroupInfo node, GroupValueInfo value, object data, List<TablixGroupInfo> collection)
        {
            // This instance's data becomes the engine's current data: one record for a detail
            // instance, otherwise the group's record list.
            this.Model.ExpressionEngine.Data = data;
            this.lastEvaulatedValueInfo = new GroupEvaulatedValueInfo()
            {
                DataSource = data,
                FieldValues = this.Model.ExpressionEngine.ExpressionFieldValues != null ? new List<ReportFieldValue>(this.Model.ExpressionEngine.ExpressionFieldValues) : null
            };
            // The instance starts at the open row when there is one, such as under a parent
            // header; otherwise it starts at the next row to be added.
            TablixGroupInfo groupInfo = new TablixGroupInfo() { Info = node, Type = node.Type, HeaderLevel = node.HeaderLevel, StartIndex = this.openRow != null ? this.Data.Count - 1 : this.Data.Count };
            groupInfo.KeepWithGroup = node.KeepWithGroup;
            groupInfo.RepeatOnNewPage = node.RepeatOnNewPage;
            groupInfo.KeepTogether = node.KeepTogether;
            groupInfo.GroupBreak = node.GroupBreak;
            groupInfo.IsToggle = node.IsToggle;
            // Visibility, page name and label are evaluated with this instance's data.
            groupInfo.Hidden = node.Hidden != null && TryParse<bool>(GetEvalExpressionString(node.Hidden));
            groupInfo.PageName = GetEvalExpressionString(node.PageNameExp);
            string label = GetEvalExpressionString(node.DocumentMapKey);
            // An empty label creates no document map entry.
            DocumentMapInfo documentMap = string.IsNullOrEmpty(label) ? null : new DocumentMapInfo() { Lable = label, ReportItem = this, ModelType = this.ModelType, IsTablixChild = true, Node = new DocumentMapNode() };
            DocumentMapNode parentNode = this.documentMapNode;
            // Entries of nested instances go under this instance's node while its children expand.
            this.documentMapNode = documentMap != null ? documentMap.Node : parentNode;
            if (node.IsToggle)
            {
                this.AddGroupToggle(node, groupInfo);
            }

            TablixCellInfo header = null;
            if (node.HeaderInfo != null)
            {
                // The header goes in column HeaderLevel - 1 and keeps the height of its template.
                int row = this.GetOpenRow();
                header = this.EvaluateCell(node.HeaderInfo, row, node.HeaderLevel - 1, node.HeaderInfo.Height);
                groupInfo.HeaderInfo = header;
            }
            if (node.Groups != null && node.Groups.Count > 0)
            {
                this.ExpandRows(node.Groups, value, groupInfo.Groups);
            }
            else if (node.Row != null)
            {
                int row = this.GetOpenRow();
                for (int cellIndex = 0; cellIndex < node.Row.Count; cellIndex++)
                {
                    if (node.Row[cellIndex] != null)
                    {
                        // Body cells are placed after the row header columns.
                        this.EvaluateCell(node.Row[cellIndex], row, this.RowHeaderCount + cellIndex, node.Row[cellIndex].Height);
                    }
                }
            }
            // Each instance closes its last row, so the next sibling starts a new one.
            this.openRow = null;
            this.documentMapNode = parentNode;
            // Count is the number of rows this instance added, e.g. a start at row 5 with Data now
            // at 8 rows gives 3.
            groupInfo.Count = this.Data.Count - groupInfo.StartIndex;
            // An instance that added no rows is left out of the collection and gets no document
            // map entry.
            if (groupInfo.Count <= 0)
            {
                return;
            }
            // Cells that already hold an entry from a nested instance, which finished first, are
            // skipped.
            TablixCellInfo firstCell = documentMap != null ? this.Data[groupInfo.StartIndex].CellInfo.FirstOrDefault(cell => cell != null && cell.DocumentMapDatas == null) : null;
            if (firstCell != null)
            {
                // The group instance's entry goes under its parent's, the tablix's own or the report's; its page is
                // the page of the first free cell of its first row.
                (parentNode ?? (this.DocumentMapInfo != null ? this.DocumentMapInfo.Node ?? (this.DocumentMapInfo.Node = new DocumentMapNode()) : this.Model.DocumentMapNode)).NodeInfo.Add(documentMap);
                firstCell.DocumentMapDatas = documentMap;
            }
            if (header != null)
            {
                // The header spans every row of the instance, e.g. 3 in the case above.
                header.RowSpan = groupInfo.Count;
            }
            groupInfo.IsDetailGroup = groupInfo.Groups.Count == 0;
            collection.Add(groupInfo);
        }

        /// <summary>
        /// Registers a group instance with the toggle of the text box that shows or hides it.
        /// </summary>
        private void AddGroupToggle(GroupInfo node, TablixGroupInfo groupInfo)
        {
            // Inside a subreport the toggle item is keyed with the subreport name as prefix. The
            // first group for a toggle item registers a new toggle info, and later groups join it.
            string toggleItem = this.Model.IsSubReport ? this.Model.SubReportName + "_" + node.ToggleItem : node.ToggleItem;
            if (!this.Model.ToggleItemsModel.Keys.Contains(toggleItem))
            {
                this.Model.ToggleItemsModel.Add(toggleItem, new ReportToggleInfo());
                this.Model.AddToggleInfo(this.Model.ToggleItemsModel[toggleItem]);
            }
            this.Model.ToggleItemsModel[toggleItem].Groups.Add(groupInfo);
            this.Model.isContainsToggle = true;
        }

        /// <summary>
        /// Clones a template cell into the grid and evaluates it with the current data context.
        /// </summary>
        private TablixCellInfo EvaluateCell(TablixCellInfo template, int row, int column, double height)
        {
            TablixCellInfo cell = template.Clone() as TablixCellInfo;
            if (cell == template)
            {
                // Virtual evaluation shares the item model; each position keeps its own spans and sizes.
                cell = new TablixCellInfo() { ItemModel = template.ItemModel, ColumnSpan = template.ColumnSpan, RowSpan = template.RowSpan };
            }
            cell.TablixModel = this;
            // A positive height from the caller wins; otherwise the template height is used.
            cell.Height = height > 0 ? height : template.Height;
            // The width is the sum of the spanned column widths, e.g. column 1 with span 2 over
            // 100, 80, 120 gives 200. A column outside the grid keeps the template width.
            cell.Width = column < this.ColumnWidths.Count ? this.ColumnWidths.Skip(column).Take(cell.ColumnSpan).Sum() : template.Width;
            // The item model takes on the size of the cell at this position.
            cell.ItemModel.Width = cell.Width;
            cell.ItemModel.Height = cell.Height;
            cell.ItemModel.ParentModel = this;
            cell.ItemModel.IsTablixChild = true;
            this.Data[row].CellInfo[column] = cell;
            TextboxModel textbox = cell.ItemModel as TextboxModel;
            if (textbox != null)
            {
                // A text box named as toggle item by any group or top-level row member is marked
                // as a toggle once for each such group.
                foreach (GroupInfo group in this.GroupCollection.OfType<GroupInfo>().Concat(this.TablixGroup.Groups).Where(group => group.ToggleItem == textbox.Name))
                {
                    textbox.IsToggle = true;
                    textbox.AddReportItemToggle(group.Name);
                }
            }
            // The cell is evaluated only after it is placed in Data at its position.
            cell.EvaluateCellInfo(this, row, column);
            return cell;
        }

        #endregion

        #region Layout helpers

        /// <summary>
        /// Gets the cells that start outside the given rows and columns but cover some of them, with the part they cover.
        /// </summary>
        public List<CoveredCellRange> GetCoveredCellRanges(List<SizeWH> rowIndices, List<SizeWH> columnIndices)
        {
            // Finds cells that start off the given rows or columns yet span into them. E.g. a cell
            // at row 2 spanning 3 rows, on a page showing rows 3 to 5, covers rows 3 and 4, giving
            // Top 3, RowSpan 2 and the sum of their sizes as Height.
            List<CoveredCellRange> ranges = new List<CoveredCellRange>();
            if (this.Data == null || rowIndices == null || columnIndices == null)
            {
                return ranges;
            }
            HashSet<int> rows = new HashSet<int>(rowIndices.Select(index => index.Index));
            HashSet<int> columns = new HashSet<int>(columnIndices.Select(index => index.Index));
            for (int rowIndex = 0; rowIndex < this.Data.Count; rowIndex++)
            {
                List<TablixCellInfo> cells = this.Data[rowIndex].CellInfo;
                for (int columnIndex = 0; columnIndex < cells.Count; columnIndex++)
                {
                    TablixCellInfo cell = cells[columnIndex];
                    if (cell == null || (cell.RowSpan <= 1 && cell.ColumnSpan <= 1) || (rows.Contains(rowIndex) && columns.Contains(columnIndex)))
                    {
                        continue;
                    }
                    List<SizeWH> coveredRows = rowIndices.Where(index => index.Index >= rowIndex && index.Index < rowIndex + cell.RowSpan).ToList();
                    List<SizeWH> coveredColumns = columnIndices.Where(index => index.Index >= columnIndex && index.Index < columnIndex + cell.ColumnSpan).ToList();
                    if (coveredRows.Count > 0 && coveredColumns.Count > 0)
                    {
                        ranges.Add(new CoveredCellRange()
                        {
                            CellInfo = cell,
                            CellRowIndex = rowIndex,
                            CellColumnIndex = columnIndex,
                            CellStartRowIndex = rowIndex,
                            Top = coveredRows[0].Index,
                            Left = coveredColumns[0].Index,
                            RowSpan = coveredRows.Count,
                            ColumnSpan = coveredColumns.Count,
                            Height = coveredRows.Sum(index => index.Size),
                            Width = coveredColumns.Sum(index => index.Size)
                        });
                    }
                }
            }
            // Ordered by top, then left.
            return ranges.OrderBy(range => range.Top).ThenBy(range => range.Left).ToList();
        }

        /// <summary>
        /// Gets how many of the rows or columns a cell spans from the given position are among the given ones.
        /// </summary>
        public int GetVisibleCellSpan(int position, List<SizeWH> indices, int span)
        {
            // Without indices, or with a position outside them, the full span is returned. E.g.
            // indices 4, 5, 7 with position 0 and span 3 count 4 and 5 in the range 4 to 6, giving
            // 2.
            if (indices == null || position < 0 || position >= indices.Count)
            {
                return span;
            }
            int start = indices[position].Index;
            return indices.Skip(position).Count(index => index.Index >= start && index.Index < start + span);
        }

        /// <summary>
        /// Gets the columns of the row headers, or the rows of the column headers.
        /// </summary>
        public HeaderRange GetHeaderIndexRange(bool isRow)
        {
            // Row headers are the first RowHeaderCount columns and column headers the first
            // DetailRowStartIndex rows, e.g. 2 gives 0 to 1; null when there are none.
            int count = isRow ? this.RowHeaderCount : this.DetailRowStartIndex;
            return count > 0 ? new HeaderRange() { StartIndex = 0, EndIndex = count - 1 } : null;
        }

        /// <summary>
        /// Gets whether the item is in a corner cell of the tablix.
        /// </summary>
        public bool IsCorenerCell(IReportItemModeler itemModel)
        {
            if (this.Data == null)
            {
                return false;
            }
            // Corner cells are those in the column header rows within the row header columns.
            for (int row = 0; row < this.DetailRowStartIndex && row < this.Data.Count; row++)
            {
                for (int column = 0; column < this.RowHeaderCount && column < this.Data[row].CellInfo.Count; column++)
                {
                    TablixCellInfo cell = this.Data[row].CellInfo[column];
                    if (cell != null && cell.ItemModel == itemModel)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region Data

        public override ReportDataResult GetItemData(Dictionary<string, List<string>> filterData = null, bool isSchema = false)
        {
            ReportDataResult result = new ReportDataResult() { Type = "Tablix", Name = this.Name, DataColumns = new List<object>() };
            if (this.Data == null)
            {
                return result;
            }
            // When the filter lists names for this tablix, only text boxes with those names are
            // exported.
            List<string> filterColumns = filterData != null && filterData.ContainsKey(this.Name) ? filterData[this.Name] : null;
            Dictionary<string, string> columnTypes = new Dictionary<string, string>();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            // One record per body row, keyed by text box name.
            for (int rowIndex = this.DetailRowStartIndex; rowIndex < this.Data.Count; rowIndex++)
            {
                rows.Add(new Dictionary<string, object>());
            }

            // A header cell gives its value to every row it spans.
            for (int rowIndex = this.DetailRowStartIndex; rowIndex < this.Data.Count; rowIndex++)
            {
                foreach (TablixCellInfo cell in this.Data[rowIndex].CellInfo)
                {
                    TextboxModel textbox = cell != null ? cell.ItemModel as TextboxModel : null;
                    // Only text boxes with an expression give values; static text is skipped.
                    if (textbox == null || !textbox.hasExpression || (filterColumns != null && !filterColumns.Contains(textbox.Name)))
                    {
                        continue;
                    }
                    ReportDataResult value = textbox.GetItemData();
                    for (int spanIndex = rowIndex; spanIndex < rowIndex + Math.Max(cell.RowSpan, 1) && spanIndex < this.Data.Count; spanIndex++)
                    {
                        rows[spanIndex - this.DetailRowStartIndex][textbox.Name] = value.Value;
                    }
                    // The first non-null value sets the column's type. A column seen only with
                    // nulls has a null type, which the schema reports as String.
                    if (!columnTypes.ContainsKey(textbox.Name) || (value.Value != null && columnTypes[textbox.Name] == null))
                    {
                        columnTypes[textbox.Name] = value.Value != null ? value.DataType : null;
                    }
                }
            }
            // Rows that received no values, such as rows with only static text, are dropped.
            rows.RemoveAll(values => values.Count == 0);
            foreach (KeyValuePair<string, string> column in columnTypes)
            {
                // A schema lists name and type objects; otherwise only the names are listed, and
                // the rows follow.
                result.DataColumns.Add(isSchema ? (object)new ReportDataResult() { Name = column.Key, DataType = column.Value ?? DataTypes.String.ToString() } : column.Key);
            }
            if (!isSchema)
            {
                result.DataRows = rows.Cast<object>().ToList();
            }
            return result;
        }

        #endregion

        #region Layout

        public override bool UpdateSize()
        {
            if (this.Data != null)
            {
                // Each cell's item updates its size before the tablix itself does.
                foreach (TablixCellInfo cell in this.Data.SelectMany(row => row.CellInfo).Where(cell => cell != null && cell.ItemModel != null))
                {
                    cell.ItemModel.UpdateSize();
                }
            }
            return base.UpdateSize();
        }

        public override bool UpdateWidth(double firstPageWidth, LayoutReportItemModel locationInfo, double preferredWidth, ReportItemViewMode itemViewMode)
        {
            // When the base returns true its result stands; otherwise TablixPageLayout computes
            // the width. Either way true is returned.
            if (base.UpdateWidth(firstPageWidth, locationInfo, preferredWidth, itemViewMode))
            {
                return true;
            }
            TablixPageLayout.UpdateWidth(this, firstPageWidth, locationInfo, preferredWidth, itemViewMode);
            return true;
        }

        public override bool UpdateHeight(double firstPageHeight, LayoutReportItemModel locationInfo, double preferredHeight, ReportItemViewMode itemViewMode)
        {
            // Same as UpdateWidth, for heights.
            if (base.UpdateHeight(firstPageHeight, locationInfo, preferredHeight, itemViewMode))
            {
                return true;
            }
            TablixPageLayout.UpdateHeight(this, firstPageHeight, locationInfo, preferredHeight, itemViewMode);
            return true;
        }

        public override List<ReportPageInfo> GetPageInfo(ReportItemViewMode updateMode)
        {
            return TablixPageLayout.GetPageInfo(this, updateMode);
        }

        /// <summary>
        /// Sets the page of the tablix's bookmark and document map entry, and those of the cells on the tablix's part
        /// of the page: the bookmarks of their items, at the place of the cell, and the entries of the group instances
        /// they start.
        /// </summary>
        public override void UpdateReportNavigationInfo(int pageNo, ReportItemViewMode layoutMode)
        {
            base.UpdateReportNavigationInfo(pageNo, layoutMode);
            // pageNo is zero-based here; the stored page numbers are one-based.
            int index = this.GetPage(pageNo, layoutMode);
            List<ReportPageInfo> pages = this.GetPageInfo(layoutMode);
            TablixPageInfo page = pages != null && index >= 0 && index < pages.Count ? pages[index] as TablixPageInfo : null;
            if (page == null || page.RowIndices == null || page.ColumnIndices == null)
            {
                return;
            }
            // Positions start at the tablix's margin on this page and advance by each column width
            // and row height, so a bookmark points at its cell's top-left corner.
            ReportItemLocationInfo location = this.GetMargin(index, layoutMode);
            double top = location.Top;
            foreach (SizeWH row in page.RowIndices)
            {
                double left = location.Left;
                foreach (SizeWH column in page.ColumnIndices)
                {
                    // Page row and column indices refer to positions in Data.
                    TablixCellInfo cell = this.Data[row.Index].CellInfo[column.Index];
                    BookmarkInfo bookmark = cell != null && cell.ItemModel != null ? this.Model.GetBookMarkLink(cell.ItemModel.Bookmark) : null;
                    if (bookmark != null)
                    {
                        bookmark.PageNo = pageNo + 1;
                        bookmark.LeftPosition = left;
                        bookmark.TopPosition = top;
                    }
                    if (cell != null && cell.DocumentMapDatas != null)
                    {
                        cell.DocumentMapDatas.PageNo = pageNo + 1;
                    }
                    left += column.Size;
                }
                top += row.Size;
            }
        }

        #endregion

        #region Model

        /// <summary>
        /// The new model shares this model's template (keys, group trees, header cells and sizes)
        /// as the same instances; the evaluated data is not copied.
        /// </summary>
        public override IReportItemModeler GetModel()
        {
            TablixModel tablix = new TablixModel();
            UpdateModel(tablix);
            tablix.TablixExp = this.TablixExp;
            tablix.RootGroup = this.RootGroup;
            tablix.GroupCollection = this.GroupCollection;
            tablix.TablixGroup = this.TablixGroup;
            tablix.ColumnGroup = this.ColumnGroup;
            tablix.HeaderRows = this.HeaderRows;
            tablix.HeaderRowHeights = this.HeaderRowHeights;
            tablix.ColumnWidths = this.ColumnWidths;
            tablix.RowHeaderCount = this.RowHeaderCount;
            tablix.DetailRowStartIndex = this.DetailRowStartIndex;
            tablix.HasParentToggle = this.HasParentToggle;
            return tablix;
        }

        public override void DisposeEvalObjects()
        {
            if (this.Data != null)
            {
                // Each cell releases its evaluation objects before the base runs.
                foreach (TablixCellInfo cell in this.Data.SelectMany(row => row.CellInfo).Where(cell => cell != null))
                {
                    cell.DisposeEvalObjects();
                }
            }
            base.DisposeEvalObjects();
        }

        /// <summary>
        /// Drops the evaluated grid, collections, page splits and no-rows text box; this method
        /// keeps the template fields set at parse time.
        /// </summary>
        public override void DisposeReportItemObj()
        {
            this.Data = null;
            this.RowCollection = null;
            this.ColumnCollection = null;
            this.OnDemandCellInfo = null;
            this.lastEvaulatedValueInfo = null;
            this.PageSizes = null;
            this.PrintPageSizes = null;
            this.FlowPageSizes = null;
            this.NoRowsMessageModel = null;
            base.DisposeReportItemObj();
        }

        #endregion
    }
}
