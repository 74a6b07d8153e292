namespace BoldReports.RDL.Layout
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.ItemModel;

    /// <summary>
    /// Splits the rows and columns of an evaluated tablix into pages. The columns are split by the page width,
    /// repeating the row header columns when asked. The rows are split by the page height following the row
    /// groups: page breaks of group instances (start, end, start and end, between instances), kept-together
    /// groups, static members kept with the group after or before them, static header members repeated on each
    /// new page, the column header rows repeated on each new page, and page names.
    /// Each node of the row groups covers the data rows from StartIndex for Count rows when it has no child groups;
    /// a node with child groups covers the rows of its children.
    /// </summary>
    internal static class TablixPageLayout
    {
        #region Tablix Model Methods

        /// <summary>
        /// Lays out the columns of a tablix for its UpdateWidth: sets its width and, in print, the number of pages its
        /// columns take. The pages of columns wait in the tablix's page list of the mode for UpdateHeight.
        /// </summary>
        /// <param name="tablix">The evaluated tablix.</param>
        /// <param name="firstPageWidth">The width left on the page the tablix starts on.</param>
        /// <param name="locationInfo">The layout info of the tablix for the mode.</param>
        /// <param name="preferredWidth">The width of a page.</param>
        /// <param name="viewMode">The layout.</param>
        internal static void UpdateWidth(TablixModel tablix, double firstPageWidth, LayoutReportItemModel locationInfo, double preferredWidth, ReportItemViewMode viewMode)
        {
            Tablix definition = tablix.ReportItem as Tablix;
            List<ColumnInfo> columns = GetPageColumns(tablix.ColumnWidths, tablix.RowHeaderCount, definition != null && definition.RepeatRowHeaders, firstPageWidth, preferredWidth);
            locationInfo.ActualWidth = ReportUtil.GetRoundValue(tablix.Model.RoundLayoutMeasures, tablix.ColumnWidths != null ? tablix.ColumnWidths.Sum() : tablix.Width, 0);
            if (viewMode == ReportItemViewMode.Print)
                tablix.PrintPageColumnCount = Math.Max(1, columns.Count);
            SetPages(tablix, viewMode, columns.Select(column => new TablixPageInfo() { Width = column.Width, ColumnIndices = column.ColumnIndices }).ToList());
        }

        /// <summary>
        /// Lays out the rows of a tablix for its UpdateHeight: splits the evaluated rows into pages with the pages of
        /// columns UpdateWidth made, and sets the tablix's pages of the mode, its height and its page count.
        /// </summary>
        /// <param name="tablix">The evaluated tablix.</param>
        /// <param name="firstPageHeight">The height left on the page the tablix starts on.</param>
        /// <param name="locationInfo">The layout info of the tablix for the mode.</param>
        /// <param name="preferredHeight">The height of a page.</param>
        /// <param name="viewMode">The layout.</param>
        internal static void UpdateHeight(TablixModel tablix, double firstPageHeight, LayoutReportItemModel locationInfo, double preferredHeight, ReportItemViewMode viewMode)
        {
            if (tablix.Data == null || tablix.Data.Count == 0)
            {
                SetPages(tablix, viewMode, null);
                return;
            }

            Tablix definition = tablix.ReportItem as Tablix;
            List<TablixPageInfo> columnPages = GetPages(tablix, viewMode);
            List<ColumnInfo> columns = columnPages != null && columnPages.Count > 0 && columnPages.All(page => page != null && page.RowIndices == null)
                ? columnPages.Select(page => new ColumnInfo() { Width = page.Width, ColumnIndices = page.ColumnIndices }).ToList()
                : GetPageColumns(tablix.ColumnWidths, tablix.RowHeaderCount, definition != null && definition.RepeatRowHeaders, double.MaxValue, double.MaxValue);

            List<TablixPageInfo> pages = GetPages(GetRowHeights(tablix), tablix.RowCollection, tablix.DetailRowStartIndex, definition != null && definition.RepeatColumnHeaders, columns, firstPageHeight, preferredHeight);
            SetPages(tablix, viewMode, pages);
            locationInfo.TotalPages = pages.Count;
            int columnCount = Math.Max(1, columns.Count);
            locationInfo.ActualHeight = ReportUtil.GetRoundValue(tablix.Model.RoundLayoutMeasures, pages.Where((page, index) => page != null && index % columnCount == 0).Sum(page => page.Height), 0);
        }

        /// <summary>
        /// Gets the pages a tablix's layout made for a mode, for its GetPageInfo.
        /// </summary>
        /// <param name="tablix">The tablix.</param>
        /// <param name="viewMode">The layout.</param>
        /// <returns>The pages, or null before the layout.</returns>
        internal static List<ReportPageInfo> GetPageInfo(TablixModel tablix, ReportItemViewMode viewMode)
        {
            List<TablixPageInfo> pages = GetPages(tablix, viewMode);
            return pages != null ? pages.Cast<ReportPageInfo>().ToList() : null;
        }

        private static List<TablixPageInfo> GetPages(TablixModel tablix, ReportItemViewMode viewMode)
        {
            if (viewMode == ReportItemViewMode.Print)
                return tablix.PrintPageSizes;
            if (viewMode == ReportItemViewMode.Flow)
                return tablix.FlowPageSizes;
            return tablix.PageSizes;
        }

        private static void SetPages(TablixModel tablix, ReportItemViewMode viewMode, List<TablixPageInfo> pages)
        {
            if (viewMode == ReportItemViewMode.Print)
                tablix.PrintPageSizes = pages;
            else if (viewMode == ReportItemViewMode.Flow)
                tablix.FlowPageSizes = pages;
            else
                tablix.PageSizes = pages;
        }

        /// <summary>
        /// Gets the height of each evaluated row: the tallest of its cells that span one row, each as tall as its item
        /// grew or shrank to, or its row when the item has no size yet; a column header row is at least its defined height.
        /// </summary>
        private static List<double> GetRowHeights(TablixModel tablix)
        {
            List<double> heights = new List<double>(tablix.Data.Count);
            for (int row = 0; row < tablix.Data.Count; row++)
            {
                double height = row < tablix.DetailRowStartIndex && tablix.HeaderRowHeights != null && row < tablix.HeaderRowHeights.Count ? tablix.HeaderRowHeights[row] : 0;
                foreach (TablixCellInfo cell in tablix.Data[row].CellInfo)
                {
                    if (cell == null || cell.RowSpan > 1)
                        continue;
                    double cellHeight = cell.ItemModel != null && cell.ItemModel.ActualHeight > 0 ? cell.ItemModel.ActualHeight : cell.Height;
                    if (cellHeight > height)
                        height = cellHeight;
                }
                heights.Add(ReportUtil.GetRoundValue(tablix.Model.RoundLayoutMeasures, height, 0));
            }
            return heights;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Splits the columns into pages.
        /// </summary>
        /// <param name="columnWidths">The width of each column.</param>
        /// <param name="rowHeaderCount">The number of row header columns at the left.</param>
        /// <param name="repeatRowHeaders">Whether the row header columns repeat on each page.</param>
        /// <param name="firstPageWidth">The width left on the first page.</param>
        /// <param name="pageWidth">The width of the following pages.</param>
        /// <returns>The columns of each page, left to right.</returns>
        internal static List<ColumnInfo> GetPageColumns(List<double> columnWidths, int rowHeaderCount, bool repeatRowHeaders, double firstPageWidth, double pageWidth)
        {
            List<ColumnInfo> pages = new List<ColumnInfo>();
            List<SizeWH> columns = new List<SizeWH>();
            double usedWidth = 0;
            double availableWidth = firstPageWidth;
            bool hasDataColumn = false;
            int count = columnWidths != null ? columnWidths.Count : 0;
            for (int column = 0; column < count; column++)
            {
                double width = columnWidths[column];
                if (hasDataColumn && usedWidth + width > availableWidth)
                {
                    pages.Add(new ColumnInfo() { Width = usedWidth, ColumnIndices = columns });
                    columns = new List<SizeWH>();
                    usedWidth = 0;
                    availableWidth = pageWidth;
                    hasDataColumn = false;
                    if (repeatRowHeaders)
                    {
                        for (int header = 0; header < rowHeaderCount && header < count; header++)
                        {
                            columns.Add(new SizeWH() { Index = header, Size = columnWidths[header] });
                            usedWidth += columnWidths[header];
                        }
                    }
                }

                columns.Add(new SizeWH() { Index = column, Size = width });
                usedWidth += width;
                if (column >= rowHeaderCount)
                    hasDataColumn = true;
            }

            if (columns.Count > 0)
                pages.Add(new ColumnInfo() { Width = usedWidth, ColumnIndices = columns });
            return pages;
        }

        /// <summary>
        /// Splits the rows into pages and combines each with each page of columns, across then down. A first page
        /// on which not even the first rows fit is left empty (null entries), so the tablix starts on the next page.
        /// </summary>
        /// <param name="rowHeights">The height of each row.</param>
        /// <param name="rowGroups">The row group instances and static members, top to bottom.</param>
        /// <param name="columnHeaderCount">The number of column header rows at the top.</param>
        /// <param name="repeatColumnHeaders">Whether the column header rows repeat on each page.</param>
        /// <param name="pageColumns">The pages of columns.</param>
        /// <param name="firstPageHeight">The height left on the first page.</param>
        /// <param name="pageHeight">The height of the following pages.</param>
        /// <returns>The pages, one per page of rows and page of columns.</returns>
        internal static List<TablixPageInfo> GetPages(List<double> rowHeights, List<TablixGroupInfo> rowGroups, int columnHeaderCount, bool repeatColumnHeaders, List<ColumnInfo> pageColumns, double firstPageHeight, double pageHeight)
        {
            RowPaging paging = new RowPaging(rowHeights, columnHeaderCount, repeatColumnHeaders, firstPageHeight, pageHeight);
            int rowCount = rowHeights != null ? rowHeights.Count : 0;
            for (int row = 0; row < columnHeaderCount && row < rowCount; row++)
                paging.Emit(row, false);
            if (rowGroups != null)
                paging.Walk(rowGroups, false);
            paging.ClosePage();

            if (pageColumns == null || pageColumns.Count == 0)
                pageColumns = new List<ColumnInfo>() { new ColumnInfo() };

            List<TablixPageInfo> pages = new List<TablixPageInfo>();
            foreach (RowPage rowPage in paging.Pages)
            {
                foreach (ColumnInfo columns in pageColumns)
                {
                    if (rowPage.Rows.Count == 0)
                    {
                        pages.Add(null);
                        continue;
                    }
                    pages.Add(new TablixPageInfo()
                    {
                        Height = rowPage.Rows.Sum(row => row.Size),
                        Width = columns.Width,
                        RowIndices = rowPage.Rows,
                        ColumnIndices = columns.ColumnIndices,
                        PageName = rowPage.PageName,
                        PreviousPageDataIndex = rowPage.PreviousDataIndex,
                        CurrentPageDataIndex = rowPage.CurrentDataIndex
                    });
                }
            }
            return pages;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// The rows of one page.
        /// </summary>
        private class RowPage
        {
            internal List<SizeWH> Rows = new List<SizeWH>();

            internal string PageName;

            internal int PreviousDataIndex;

            internal int CurrentDataIndex;
        }

        /// <summary>
        /// The state of splitting the rows into pages.
        /// </summary>
        private class RowPaging
        {
            private readonly List<double> rowHeights;

            private readonly int columnHeaderCount;

            private readonly bool repeatColumnHeaders;

            private readonly double firstPageHeight;

            private readonly double pageHeight;

            private readonly List<List<int>> repeatedRows = new List<List<int>>();

            private RowPage current = new RowPage();

            private double usedHeight;

            private bool hasDataRow;

            private bool pendingBreak;

            private string pendingPageName;

            private int dataRowCount;

            private int instanceDepth;

            internal RowPaging(List<double> rowHeights, int columnHeaderCount, bool repeatColumnHeaders, double firstPageHeight, double pageHeight)
            {
                this.rowHeights = rowHeights ?? new List<double>();
                this.columnHeaderCount = columnHeaderCount;
                this.repeatColumnHeaders = repeatColumnHeaders;
                this.firstPageHeight = firstPageHeight;
                this.pageHeight = pageHeight;
                this.Pages = new List<RowPage>();
            }

            internal List<RowPage> Pages { get; private set; }

            private double AvailableHeight
            {
                get { return this.Pages.Count == 0 ? this.firstPageHeight : this.pageHeight; }
            }

            private bool IsPartialFirstPage
            {
                get { return this.Pages.Count == 0 && this.firstPageHeight < this.pageHeight; }
            }

            /// <summary>
            /// Lays out the nodes of one level of the row groups.
            /// </summary>
            internal void Walk(List<TablixGroupInfo> nodes, bool isHeader)
            {
                int repeatedLevel = this.repeatedRows.Count;
                TablixGroupInfo previous = null;
                for (int index = 0; index < nodes.Count; index++)
                {
                    TablixGroupInfo node = nodes[index];
                    if (node == null || node.Hidden)
                        continue;

                    bool isInstance = node.Type == GroupType.Group;
                    bool isStaticHeader = node.Type == GroupType.None && node.KeepWithGroup == KeepWithGroup.After;
                    if (node.Type == GroupType.None && !isStaticHeader && this.repeatedRows.Count > repeatedLevel)
                        this.repeatedRows.RemoveRange(repeatedLevel, this.repeatedRows.Count - repeatedLevel);

                    if (node.GroupBreak == BreakLocation.Start || node.GroupBreak == BreakLocation.StartAndEnd)
                        this.pendingBreak = true;
                    else if (node.GroupBreak == BreakLocation.Between && isInstance && previous != null && previous.Type == GroupType.Group && ReferenceEquals(previous.Info, node.Info))
                        this.pendingBreak = true;
                    if (!string.IsNullOrEmpty(node.PageName))
                        this.pendingPageName = node.PageName;

                    if (this.pendingBreak && this.hasDataRow)
                        this.NewPage(false);
                    this.pendingBreak = false;

                    if (isStaticHeader)
                        this.KeepSpace(this.GetHeight(node) + this.GetFirstRowHeight(nodes, index + 1));
                    else if (node.KeepTogether || (node.Type == GroupType.None && node.KeepWithGroup == KeepWithGroup.Before))
                        this.KeepSpace(this.GetHeight(node));

                    this.EmitNode(node, isHeader || (isStaticHeader && this.instanceDepth == 0));

                    if (isStaticHeader && node.RepeatOnNewPage)
                        this.repeatedRows.Add(this.GetRows(node));
                    if (node.GroupBreak == BreakLocation.End || node.GroupBreak == BreakLocation.StartAndEnd)
                        this.pendingBreak = true;
                    previous = node;
                }

                if (this.repeatedRows.Count > repeatedLevel)
                    this.repeatedRows.RemoveRange(repeatedLevel, this.repeatedRows.Count - repeatedLevel);
            }

            /// <summary>
            /// Adds a row to the current page, starting a new page first when it does not fit.
            /// </summary>
            internal void Emit(int row, bool isDataRow)
            {
                if (this.pendingBreak && this.hasDataRow)
                    this.NewPage(false);
                this.pendingBreak = false;

                double height = this.GetRowHeight(row);
                if (this.usedHeight + height > this.AvailableHeight)
                {
                    if (this.hasDataRow)
                        this.NewPage(false);
                    else if (this.IsPartialFirstPage)
                        this.NewPage(true);
                }

                this.current.Rows.Add(new SizeWH() { Index = row, Size = height });
                this.usedHeight += height;
                if (isDataRow)
                {
                    this.hasDataRow = true;
                    this.dataRowCount++;
                }
                if (this.pendingPageName != null)
                {
                    if (this.current.PageName == null)
                        this.current.PageName = this.pendingPageName;
                    this.pendingPageName = null;
                }
            }

            /// <summary>
            /// Closes the current page; an empty page is kept only as the first page.
            /// </summary>
            internal void ClosePage()
            {
                if (this.current.Rows.Count == 0 && this.Pages.Count > 0)
                    return;
                this.current.CurrentDataIndex = this.dataRowCount;
                this.Pages.Add(this.current);
            }

            /// <summary>
            /// Starts a new page with the repeated header rows; with carry the rows of the current page, which holds
            /// no data row, move to the new page.
            /// </summary>
            private void NewPage(bool carry)
            {
                List<SizeWH> carried = carry ? this.current.Rows : null;
                if (carry)
                    this.current.Rows = new List<SizeWH>();
                string pageName = carry ? this.current.PageName : null;
                this.ClosePage();

                this.current = new RowPage() { PreviousDataIndex = this.dataRowCount, PageName = pageName };
                this.usedHeight = 0;
                this.hasDataRow = false;
                if (carried != null)
                {
                    this.current.Rows.AddRange(carried);
                    this.usedHeight = carried.Sum(row => row.Size);
                    return;
                }

                if (this.repeatColumnHeaders)
                {
                    for (int row = 0; row < this.columnHeaderCount && row < this.rowHeights.Count; row++)
                        this.AddRepeatedRow(row);
                }
                foreach (List<int> rows in this.repeatedRows)
                {
                    foreach (int row in rows)
                        this.AddRepeatedRow(row);
                }
            }

            private void AddRepeatedRow(int row)
            {
                double height = this.GetRowHeight(row);
                this.current.Rows.Add(new SizeWH() { Index = row, Size = height });
                this.usedHeight += height;
            }

            /// <summary>
            /// Starts a new page when the given height does not fit in the rest of the page but fits on a new one.
            /// </summary>
            private void KeepSpace(double height)
            {
                if (this.usedHeight + height <= this.AvailableHeight || height > this.pageHeight)
                    return;
                if (this.hasDataRow)
                    this.NewPage(false);
                else if (this.IsPartialFirstPage)
                    this.NewPage(true);
            }

            private void EmitNode(TablixGroupInfo node, bool isHeader)
            {
                if (node.Groups != null && node.Groups.Count > 0)
                {
                    this.instanceDepth += node.Type != GroupType.None ? 1 : 0;
                    this.Walk(node.Groups, isHeader);
                    this.instanceDepth -= node.Type != GroupType.None ? 1 : 0;
                    return;
                }
                foreach (int row in this.GetLeafRows(node))
                    this.Emit(row, !isHeader);
            }

            private IEnumerable<int> GetLeafRows(TablixGroupInfo node)
            {
                for (int row = node.StartIndex; row < node.StartIndex + node.Count; row++)
                {
                    if (row >= this.columnHeaderCount)
                        yield return row;
                }
            }

            private List<int> GetRows(TablixGroupInfo node)
            {
                List<int> rows = new List<int>();
                if (node.Groups != null && node.Groups.Count > 0)
                {
                    foreach (TablixGroupInfo child in node.Groups.Where(child => child != null && !child.Hidden))
                        rows.AddRange(this.GetRows(child));
                }
                else
                    rows.AddRange(this.GetLeafRows(node));
                return rows;
            }

            private double GetHeight(TablixGroupInfo node)
            {
                return this.GetRows(node).Sum(row => this.GetRowHeight(row));
            }

            private double GetFirstRowHeight(List<TablixGroupInfo> nodes, int startIndex)
            {
                for (int index = startIndex; index < nodes.Count; index++)
                {
                    if (nodes[index] == null || nodes[index].Hidden)
                        continue;
                    List<int> rows = this.GetRows(nodes[index]);
                    if (rows.Count > 0)
                        return this.GetRowHeight(rows[0]);
                }
                return 0;
            }

            private double GetRowHeight(int row)
            {
                return row >= 0 && row < this.rowHeights.Count ? this.rowHeights[row] : 0;
            }
        }

        #endregion
    }
}
