namespace BoldReports.RDL.Layout
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.ItemModel;
    using Newtonsoft.Json;

    /// <summary>
    /// Lays the evaluated report items out on pages. A factory made for a report model lays out the body of the
    /// report; one made for a container item (a rectangle or sub report in a tablix cell) lays out the items of
    /// that container. The print layout splits the body by the page size, margins and page header and footer,
    /// horizontally and vertically; the interactive layout splits it by the interactive height only; the flow
    /// layout splits it at page breaks only. Each layout fills a dictionary of pages, keyed by page index, whose
    /// ReportModelCollection holds the items drawn on that page, and sets each item's layout info for the mode
    /// (position on its first page, the pages it belongs to and its page index there).
    /// </summary>
    [JsonObject]
    internal class PageModelFactory
    {
        #region Fields

        /// <summary>
        /// Height of the report's page header as defined in the report.
        /// </summary>
        [JsonProperty]
        internal double headerHeight;

        /// <summary>
        /// Height of the report's page footer as defined in the report.
        /// </summary>
        [JsonProperty]
        internal double footerHeight;

        /// <summary>
        /// Page indices, per layout mode, on which Globals!PageNumber starts again from one.
        /// </summary>
        [JsonProperty]
        private Dictionary<ReportItemViewMode, List<int>> resetPageIndices = new Dictionary<ReportItemViewMode, List<int>>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PageModelFactory"/> class for the body of a report. The page
        /// size, margins, header and footer heights, interactive height and columns are taken from the report.
        /// </summary>
        /// <param name="model">The evaluated report.</param>
        internal PageModelFactory(ReportModel model)
        {
            this.Model = model;
            this.InitializeDictionaries();
            this.InitializePageSettings(model != null ? model.Page : null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageModelFactory"/> class for the items of a container
        /// item. The caller copies the page settings of the report's factory.
        /// </summary>
        /// <param name="containerModel">The container whose items are laid out.</param>
        internal PageModelFactory(IReportItemModeler containerModel)
        {
            this.ContainerModel = containerModel;
            this.Model = containerModel.Model;
            this.InitializeDictionaries();
            this.Margin = new LayoutThicknessInfo(0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageModelFactory"/> class (deserialization).
        /// </summary>
        [JsonConstructor]
        internal PageModelFactory()
        {
            this.InitializeDictionaries();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the report model whose items are laid out.
        /// </summary>
        [JsonProperty]
        internal ReportModel Model { get; set; }

        /// <summary>
        /// Gets or sets the container item whose items are laid out; null for the body of the report.
        /// </summary>
        [JsonProperty]
        internal IReportItemModeler ContainerModel { get; set; }

        /// <summary>
        /// Gets or sets the page width in pixels.
        /// </summary>
        [JsonProperty]
        internal double PageWidth { get; set; }

        /// <summary>
        /// Gets or sets the page height in pixels.
        /// </summary>
        [JsonProperty]
        internal double PageHeight { get; set; }

        /// <summary>
        /// Gets or sets the page margins in pixels.
        /// </summary>
        [JsonProperty]
        internal LayoutThicknessInfo Margin { get; set; }

        /// <summary>
        /// Gets or sets the height of the page header used by the layout.
        /// </summary>
        [JsonProperty]
        internal double HeaderHeight { get; set; }

        /// <summary>
        /// Gets or sets the height of the page footer used by the layout.
        /// </summary>
        [JsonProperty]
        internal double FooterHeight { get; set; }

        /// <summary>
        /// Gets or sets the height of the body area of a printed page.
        /// </summary>
        [JsonProperty]
        internal double MaxHeight { get; set; }

        /// <summary>
        /// Gets or sets the height of an interactive page; zero makes the interactive layout a single page.
        /// </summary>
        [JsonProperty]
        internal double InteractiveHeight { get; set; }

        /// <summary>
        /// Gets or sets the number of columns of the report body.
        /// </summary>
        [JsonProperty]
        internal int Columns { get; set; }

        /// <summary>
        /// Gets or sets the spacing between the columns of the report body.
        /// </summary>
        [JsonProperty]
        internal double ColumnSpacing { get; set; }

        /// <summary>
        /// Gets a value indicating whether the body is printed in more than one column.
        /// </summary>
        internal bool IsMultiColumnReport
        {
            get { return this.Columns > 1; }
        }

        /// <summary>
        /// Gets or sets the number of pages the body spans horizontally.
        /// </summary>
        [JsonProperty]
        internal int WidthPageCount { get; set; }

        /// <summary>
        /// Gets or sets the horizontal page on which the layout starts.
        /// </summary>
        [JsonProperty]
        internal int LayoutLeftStartPage { get; set; }

        /// <summary>
        /// Gets or sets the vertical page on which the layout of the report body starts.
        /// </summary>
        [JsonProperty]
        internal int LayoutTopStartPage { get; set; }

        /// <summary>
        /// Gets or sets the space between the lowest item of the body and the bottom of the body.
        /// </summary>
        [JsonProperty]
        internal double BodyBottomGap { get; set; }

        /// <summary>
        /// Gets or sets the space between the rightmost item of the body and the right edge of the body.
        /// </summary>
        [JsonProperty]
        internal double BodyRightGap { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the pages are laid out for print.
        /// </summary>
        [JsonProperty]
        internal bool IsPrintMode { get; set; }

        /// <summary>
        /// Gets or sets the number of blank pages a writer has left out so far; the page numbers of the pages after
        /// them count without them.
        /// </summary>
        [JsonProperty]
        internal int RemovedPDFBlankPageCount { get; set; }

        /// <summary>
        /// Gets or sets the pages of the interactive layout.
        /// </summary>
        [JsonProperty]
        internal Dictionary<int, ReportPageInfo> PageDictionary { get; set; }

        /// <summary>
        /// Gets or sets the pages of the print layout.
        /// </summary>
        [JsonProperty]
        internal Dictionary<int, ReportPageInfo> PrintLayoutPageDictionary { get; set; }

        /// <summary>
        /// Gets or sets the pages of the flow layout.
        /// </summary>
        [JsonProperty]
        internal Dictionary<int, ReportPageInfo> FlowLayoutDictionary { get; set; }

        #endregion

        #region Layout Methods

        /// <summary>
        /// Lays the items out for print: widths first, then heights.
        /// </summary>
        internal void UpdatePrintPageLayout()
        {
            this.UpdatePrintPageLayout(true);
            this.UpdatePrintPageLayout(false);
        }

        /// <summary>
        /// Lays the items out for print.
        /// </summary>
        /// <param name="isWidthCall">True to lay out the widths and horizontal pages, false the heights and pages.</param>
        internal void UpdatePrintPageLayout(bool isWidthCall)
        {
            this.IsPrintMode = true;
            this.UpdateLayout(isWidthCall, ReportItemViewMode.Print);
        }

        /// <summary>
        /// Lays the items out for the interactive view: widths first, then heights.
        /// </summary>
        internal void UpdatePageLayout()
        {
            this.UpdatePageLayout(true);
            this.UpdatePageLayout(false);
        }

        /// <summary>
        /// Lays the items out for the interactive view.
        /// </summary>
        /// <param name="isWidthCall">True to lay out the widths, false the heights and pages.</param>
        internal void UpdatePageLayout(bool isWidthCall)
        {
            this.IsPrintMode = false;
            this.UpdateLayout(isWidthCall, ReportItemViewMode.Normal);
        }

        /// <summary>
        /// Lays the items out in flow: widths first, then heights.
        /// </summary>
        internal void UpdateFlowPageLayout()
        {
            this.UpdateFlowPageLayout(true);
            this.UpdateFlowPageLayout(false);
        }

        /// <summary>
        /// Lays the items out in flow, where only page breaks start a new page.
        /// </summary>
        /// <param name="isWidthCall">True to lay out the widths, false the heights and pages.</param>
        internal void UpdateFlowPageLayout(bool isWidthCall)
        {
            this.IsPrintMode = false;
            this.UpdateLayout(isWidthCall, ReportItemViewMode.Flow);
        }

        /// <summary>
        /// Evaluates and lays out the page header or footer for one page: sets Globals!PageNumber, TotalPages,
        /// OverallPageNumber, OverallTotalPages and PageName for the page, evaluates the section's items again and
        /// positions them within the section.
        /// </summary>
        /// <param name="pageIndex">Index of the page in the layout's page dictionary.</param>
        /// <param name="isHeader">True for the page header, false for the page footer.</param>
        /// <param name="viewMode">The layout the page belongs to.</param>
        internal void UpdateHeaderFooterLayout(int pageIndex, bool isHeader, ReportItemViewMode viewMode)
        {
            if (this.Model == null)
                return;

            this.UpdateGlobals(pageIndex, viewMode);

            ReportModelContentCollection sectionItems = isHeader ? this.Model.HeaderReportItemModels : this.Model.FooterReportItemModels;
            if (sectionItems == null || sectionItems.Count == 0)
                return;

            sectionItems.Evaluate();
            sectionItems.UpdateSize();

            List<ReportItemModeler> items = new List<ReportItemModeler>();
            HashSet<IReportItemModeler> added = new HashSet<IReportItemModeler>();
            foreach (IReportItemModeler item in sectionItems)
                AddLayoutItem(item, items, added);
            LayoutPass pass = new LayoutPass(this, viewMode, double.MaxValue, double.MaxValue, false, false);
            pass.Items = items;
            foreach (ReportItemModeler item in items)
            {
                this.ResetLocationInfo(item, viewMode);
                item.LayoutPageLeftNumber = 0;
            }

            int widthPages = 0;
            this.LayoutHorizontal(null, pass, new LayoutPosition(0, 0), ref widthPages);
            this.LayoutVertical(null, pass, new LayoutPosition(0, 0));

            foreach (ReportItemModeler item in pass.Placed)
            {
                LayoutReportItemModel info = GetLocationInfo(item, viewMode);
                info.BelongsTo = new Dictionary<int, int>();
                info.BelongsTo.Add(pageIndex, 0);
            }
        }

        /// <summary>
        /// Gets the number of pages of a layout, all sections together.
        /// </summary>
        /// <param name="viewMode">The layout.</param>
        /// <returns>The number of pages.</returns>
        internal int GetOverallTotalPages(ReportItemViewMode viewMode)
        {
            Dictionary<int, ReportPageInfo> pages = this.GetPageDictionary(viewMode);
            if (pages == null)
                return 0;
            if (viewMode == ReportItemViewMode.Print && this.IsMultiColumnReport)
                return (pages.Count + this.Columns - 1) / this.Columns;
            return pages.Count;
        }

        /// <summary>
        /// Releases the pages and the references to the report.
        /// </summary>
        internal void Dispose()
        {
            DisposePages(this.PageDictionary);
            DisposePages(this.PrintLayoutPageDictionary);
            DisposePages(this.FlowLayoutDictionary);
            this.PageDictionary = null;
            this.PrintLayoutPageDictionary = null;
            this.FlowLayoutDictionary = null;
            if (this.resetPageIndices != null)
                this.resetPageIndices.Clear();
            this.Margin = null;
            this.ContainerModel = null;
            this.Model = null;
        }

        #endregion

        #region Private Methods

        private void InitializeDictionaries()
        {
            this.PageDictionary = new Dictionary<int, ReportPageInfo>();
            this.PrintLayoutPageDictionary = new Dictionary<int, ReportPageInfo>();
            this.FlowLayoutDictionary = new Dictionary<int, ReportPageInfo>();
            this.WidthPageCount = 1;
        }

        private void InitializePageSettings(Page page)
        {
            this.PageWidth = GetPixel(page != null ? page.PageWidth : null, 816);
            this.PageHeight = GetPixel(page != null ? page.PageHeight : null, 1056);
            this.Margin = page == null ? new LayoutThicknessInfo(0) : new LayoutThicknessInfo(GetPixel(page.LeftMargin, 0), GetPixel(page.TopMargin, 0), GetPixel(page.RightMargin, 0), GetPixel(page.BottomMargin, 0));
            this.HeaderHeight = this.headerHeight = page != null && page.PageHeader != null ? GetPixel(page.PageHeader.Height, 0) : 0;
            this.FooterHeight = this.footerHeight = page != null && page.PageFooter != null ? GetPixel(page.PageFooter.Height, 0) : 0;
            this.InteractiveHeight = page != null ? GetPixel(page.InteractiveHeight, 0) : 0;
            this.Columns = page != null && page.Columns > 1 ? page.Columns : 1;
            this.ColumnSpacing = page != null ? GetPixel(page.ColumnSpacing, 0) : 0;
        }

        private static double GetPixel(Size size, double defaultValue)
        {
            if (size == null || string.IsNullOrEmpty(size.size))
                return defaultValue;
            return size.PixelValue;
        }

        private static void DisposePages(Dictionary<int, ReportPageInfo> pages)
        {
            if (pages == null)
                return;
            foreach (ReportPageInfo page in pages.Values)
            {
                if (page != null)
                    page.Dispose();
            }
            pages.Clear();
        }

        private Dictionary<int, ReportPageInfo> GetPageDictionary(ReportItemViewMode viewMode)
        {
            if (viewMode == ReportItemViewMode.Print)
                return this.PrintLayoutPageDictionary;
            if (viewMode == ReportItemViewMode.Flow)
                return this.FlowLayoutDictionary;
            return this.PageDictionary;
        }

        private void SetPageDictionary(ReportItemViewMode viewMode, Dictionary<int, ReportPageInfo> pages)
        {
            if (viewMode == ReportItemViewMode.Print)
                this.PrintLayoutPageDictionary = pages;
            else if (viewMode == ReportItemViewMode.Flow)
                this.FlowLayoutDictionary = pages;
            else
                this.PageDictionary = pages;
        }

        private static LayoutReportItemModel GetLocationInfo(ReportItemModeler item, ReportItemViewMode viewMode)
        {
            if (viewMode == ReportItemViewMode.Print)
                return item.PrintPageInfo;
            if (viewMode == ReportItemViewMode.Flow)
                return item.FlowLayoutInfo;
            return item.PageInfo;
        }

        private void ResetLocationInfo(ReportItemModeler item, ReportItemViewMode viewMode)
        {
            LayoutReportItemModel info = new LayoutReportItemModel() { BelongsTo = new Dictionary<int, int>() };
            if (viewMode == ReportItemViewMode.Print)
                item.PrintPageInfo = info;
            else if (viewMode == ReportItemViewMode.Flow)
                item.FlowLayoutInfo = info;
            else
                item.PageInfo = info;
        }

        /// <summary>
        /// Gets the width of the body area of one page, or of one column of a multi-column report.
        /// </summary>
        private double GetColumnWidth()
        {
            double width = this.PageWidth - (this.Margin != null ? this.Margin.Left + this.Margin.Right : 0);
            if (this.IsMultiColumnReport)
                width = (width - (this.Columns - 1) * this.ColumnSpacing) / this.Columns;
            return width > 0 ? width : double.MaxValue;
        }

        /// <summary>
        /// Gets the width after which items go on to the next horizontal page.
        /// </summary>
        private double GetLayoutWidth(ReportItemViewMode viewMode)
        {
            if (viewMode != ReportItemViewMode.Print || this.IsMultiColumnReport)
                return double.MaxValue;
            return this.GetColumnWidth();
        }

        /// <summary>
        /// Gets the height after which items go on to the next page.
        /// </summary>
        private double GetLayoutHeight(ReportItemViewMode viewMode)
        {
            double height = double.MaxValue;
            if (viewMode == ReportItemViewMode.Print)
            {
                height = this.PageHeight - (this.Margin != null ? this.Margin.Top + this.Margin.Bottom : 0) - this.HeaderHeight - this.FooterHeight;
                this.MaxHeight = height;
            }
            else if (viewMode == ReportItemViewMode.Normal && this.InteractiveHeight > 0)
            {
                height = this.InteractiveHeight - this.HeaderHeight - this.FooterHeight;
                if (height <= 0)
                    height = this.InteractiveHeight;
            }
            return height > 0 ? height : double.MaxValue;
        }

        /// <summary>
        /// Gets the items the factory lays out: the body items of the report, with the items of the containers
        /// among them, or the items of the container.
        /// </summary>
        private List<ReportItemModeler> GetLayoutItems()
        {
            List<ReportItemModeler> items = new List<ReportItemModeler>();
            HashSet<IReportItemModeler> added = new HashSet<IReportItemModeler>();
            IEnumerable<IReportItemModeler> roots = null;
            if (this.ContainerModel != null)
                roots = this.ContainerModel.ReportItemModelers;
            else if (this.Model != null)
                roots = this.Model.BodyReportItemModels;
            if (roots != null)
            {
                foreach (IReportItemModeler item in roots)
                    AddLayoutItem(item, items, added);
            }
            return items;
        }

        private static void AddLayoutItem(IReportItemModeler item, List<ReportItemModeler> items, HashSet<IReportItemModeler> added)
        {
            ReportItemModeler modeler = item as ReportItemModeler;
            if (modeler == null || !added.Add(item))
                return;
            items.Add(modeler);
            if (modeler is ContainerItemModel && modeler.ReportItemModelers != null)
            {
                foreach (IReportItemModeler child in modeler.ReportItemModelers)
                    AddLayoutItem(child, items, added);
            }
        }

        private void UpdateLayout(bool isWidthCall, ReportItemViewMode viewMode)
        {
            List<ReportItemModeler> items = this.GetLayoutItems();
            if (isWidthCall)
            {
                LayoutPass pass = this.CreateLayoutPass(viewMode);
                pass.Items = items;
                foreach (ReportItemModeler item in items)
                    this.ResetLocationInfo(item, viewMode);

                int lastPage = this.LayoutLeftStartPage;
                this.LayoutHorizontal(this.ContainerModel, pass, new LayoutPosition(this.LayoutLeftStartPage, 0), ref lastPage);
                if (this.ContainerModel == null)
                {
                    this.WidthPageCount = pass.IsColumnLayout ? 1 : lastPage - this.LayoutLeftStartPage + 1;
                    this.UpdateBodyGaps(items);
                }
            }
            else
            {
                LayoutPass pass = this.CreateLayoutPass(viewMode);
                pass.Items = items;
                int startPage = this.ContainerModel != null ? this.ContainerModel.LayoutPageTopNumber : this.LayoutTopStartPage;
                this.LayoutVertical(this.ContainerModel, pass, new LayoutPosition(startPage, 0));
                this.UpdateRepeatedItems(pass);
                this.CreatePages(pass);
            }
        }

        private LayoutPass CreateLayoutPass(ReportItemViewMode viewMode)
        {
            return new LayoutPass(this, viewMode, this.GetLayoutWidth(viewMode), this.GetLayoutHeight(viewMode), viewMode == ReportItemViewMode.Print && this.IsMultiColumnReport, true);
        }

        /// <summary>
        /// Places the items of a container from left to right: an item right of a growing rectangle, sub report,
        /// image or line keeps its distance to it, and an item that does not fit in the rest of a printed page goes on
        /// to the next horizontal page.
        /// </summary>
        private void LayoutHorizontal(IReportItemModeler container, LayoutPass pass, LayoutPosition origin, ref int lastPage)
        {
            List<ReportItemContiner> children = pass.GetChildren(container);
            if (children.Count == 0)
                return;

            Dictionary<string, LayoutPosition> rightEdges = new Dictionary<string, LayoutPosition>();
            foreach (ReportItemContiner itemContainer in ReportItemOrderHelper.GetLeftOrder(children))
            {
                ReportItemModeler item = itemContainer.ReportItem as ReportItemModeler;
                LayoutReportItemModel info = GetLocationInfo(item, pass.ViewMode);
                LayoutPosition start = origin.Add(item.Left, pass.Width);
                bool hasPrevious = false;
                if (itemContainer.PreviousLeftControlNames != null)
                {
                    foreach (string name in itemContainer.PreviousLeftControlNames)
                    {
                        LayoutPosition edge;
                        if (rightEdges.TryGetValue(name, out edge))
                        {
                            LayoutPosition candidate = edge.Add(itemContainer.LeftGap, pass.Width);
                            start = hasPrevious ? LayoutPosition.Max(start, candidate) : candidate;
                            hasPrevious = true;
                        }
                    }
                }

                if (pass.Width != double.MaxValue && start.Offset > 0 && !(item is ContainerItemModel) && !(item is TablixModel)
                    && start.Offset + item.Width > pass.Width && item.Width <= pass.Width)
                    start = start.NextPage();

                info.ActualLeft = ReportUtil.GetRoundValue(this.Model.RoundLayoutMeasures, start.Offset, 0);
                item.LayoutPageLeftNumber = start.Page;

                if (item is ContainerItemModel)
                    this.LayoutHorizontal(item, pass, start, ref lastPage);

                item.UpdateWidth(pass.Width - start.Offset, info, pass.Width, pass.ViewMode);

                int columnCount = pass.ViewMode == ReportItemViewMode.Print && item.PrintPageColumnCount > 1 ? item.PrintPageColumnCount : 1;
                List<double> widths = item.GetPageWidths(pass.ViewMode);
                LayoutPosition end;
                if (widths != null && widths.Count > 1)
                    end = new LayoutPosition(start.Page + widths.Count - 1, widths.Last());
                else if (columnCount > 1)
                    end = new LayoutPosition(start.Page + columnCount - 1, pass.Width);
                else
                    end = new LayoutPosition(start.Page, start.Offset + info.ActualWidth);

                if (end.Page > lastPage)
                    lastPage = end.Page;
                rightEdges[item.Name ?? string.Empty] = end;
            }
        }

        /// <summary>
        /// Places the items of a container from top to bottom: an item below others keeps its distance to the
        /// lowest of them as they grow or shrink (an item that can grow or shrink takes the height its size update
        /// measured); page breaks before and after items, keep-together items that don't fit in the rest of the
        /// page, and the pages of items that span pages decide the pages.
        /// </summary>
        private void LayoutVertical(IReportItemModeler container, LayoutPass pass, LayoutPosition origin)
        {
            List<ReportItemContiner> children = pass.GetChildren(container);
            if (children.Count == 0)
                return;

            ReportItemViewMode viewMode = pass.ViewMode;
            Dictionary<string, LayoutPosition> bottomEdges = new Dictionary<string, LayoutPosition>();
            HashSet<string> breaksAfter = new HashSet<string>();
            foreach (ReportItemContiner itemContainer in ReportItemOrderHelper.GetTopOrder(children))
            {
                ReportItemModeler item = itemContainer.ReportItem as ReportItemModeler;
                LayoutReportItemModel info = GetLocationInfo(item, viewMode);
                bool isVisible = !item.Hidden && !item.GetContainerHidden();

                LayoutPosition start = origin.Add(item.Top, pass.Height);
                bool hasPrevious = false;
                if (itemContainer.PreviousTopControlNames != null)
                {
                    foreach (string name in itemContainer.PreviousTopControlNames)
                    {
                        LayoutPosition edge;
                        if (bottomEdges.TryGetValue(name, out edge))
                        {
                            LayoutPosition candidate = breaksAfter.Contains(name) ? edge.NextPageAfter(pass.Height) : edge.Add(itemContainer.TopGap, pass.Height);
                            start = hasPrevious ? LayoutPosition.Max(start, candidate) : candidate;
                            hasPrevious = true;
                        }
                    }
                }

                if (isVisible && pass.BreaksPages)
                {
                    if ((item.PageBreak == BreakLocation.Start || item.PageBreak == BreakLocation.StartAndEnd) && pass.HasContent(start.Page))
                        start = start.NextPage();
                    if (pass.Height != double.MaxValue && start.Offset > 0 && this.KeepsTogether(item))
                    {
                        PageBreakInfo breakInfo = new PageBreakInfo();
                        item.UpdatePageBreak(breakInfo, false, 0, viewMode);
                        if (!breakInfo.HasBreak && start.Offset + breakInfo.Value > pass.Height
                            && (breakInfo.Value <= pass.Height || this.Model.DisablePageSplitting))
                            start = start.NextPage();
                    }
                }

                info.ActualTop = ReportUtil.GetRoundValue(this.Model.RoundLayoutMeasures, start.Offset, 0);
                item.LayoutPageTopNumber = start.Page;
                pass.Placed.Add(item);

                if (item is ContainerItemModel)
                    this.LayoutVertical(item, pass, start);

                double firstPageHeight = pass.Height == double.MaxValue ? double.MaxValue : pass.Height - start.Offset;
                item.UpdateHeight(firstPageHeight, info, pass.Height, viewMode);
                if (isVisible && (item.CanGrow || item.CanShrink) && !(item is ContainerItemModel) && !(item is TablixModel) && GetItemPages(item, viewMode) == null)
                    info.ActualHeight = ReportUtil.GetRoundValue(this.Model.RoundLayoutMeasures, item.ActualHeight, 0);

                LayoutPosition end = this.UpdatePages(item, info, pass, start, isVisible);
                bottomEdges[item.Name ?? string.Empty] = end;
                if (isVisible && pass.BreaksPages && (item.PageBreak == BreakLocation.End || item.PageBreak == BreakLocation.StartAndEnd))
                    breaksAfter.Add(item.Name ?? string.Empty);
            }
        }

        /// <summary>
        /// Gets whether an item moves whole to the next page when it does not fit in the rest of the page: data
        /// regions and containers that ask for it, and the items that are not split, such as text boxes and images.
        /// </summary>
        private bool KeepsTogether(ReportItemModeler item)
        {
            if (item is ContainerItemModel || item is TablixModel)
                return item.KeepTogether;
            return true;
        }

        /// <summary>
        /// Records the pages an item is drawn on, from the page its top is on and the pages its layout made, and
        /// returns the position of its bottom.
        /// </summary>
        private LayoutPosition UpdatePages(ReportItemModeler item, LayoutReportItemModel info, LayoutPass pass, LayoutPosition start, bool isVisible)
        {
            List<ReportPageInfo> pages = GetItemPages(item, pass.ViewMode);
            int columnCount = pass.ViewMode == ReportItemViewMode.Print && item.PrintPageColumnCount > 1 ? item.PrintPageColumnCount : 1;
            int pageCount = pages != null && pages.Count > 0 ? pages.Count : 1;
            if (info.TotalPages <= 0)
                info.TotalPages = pageCount;

            if (info.BelongsTo == null)
                info.BelongsTo = new Dictionary<int, int>();
            else
                info.BelongsTo.Clear();

            for (int index = 0; index < pageCount; index++)
            {
                if (pages != null && pages.Count > 0 && pages[index] == null)
                    continue;
                int verticalPage = start.Page + index / columnCount;
                int key = pass.GetPageKey(verticalPage, item.LayoutPageLeftNumber + index % columnCount);
                if (!info.BelongsTo.ContainsKey(key))
                    info.BelongsTo.Add(key, index);
                if (isVisible)
                    pass.AddContent(verticalPage);

                ReportPageInfo page = pages != null && pages.Count > 0 ? pages[index] : null;
                string pageName = page is TablixPageInfo ? (page as TablixPageInfo).PageName : (page != null ? page.PageName : null);
                if (index == 0 && string.IsNullOrEmpty(pageName))
                    pageName = item.PageName;
                if (isVisible && !string.IsNullOrEmpty(pageName) && !pass.PageNames.ContainsKey(key))
                    pass.PageNames.Add(key, pageName);
            }

            if (isVisible && item.ResetPageNumber)
                pass.ResetKeys.Add(pass.GetPageKey(start.Page, item.LayoutPageLeftNumber));

            int verticalCount = (pageCount + columnCount - 1) / columnCount;
            if (verticalCount <= 1)
            {
                double height = pages != null && pages.Count > 0 && pages[0] != null ? pages[0].Height : info.ActualHeight;
                return new LayoutPosition(start.Page, start.Offset + height);
            }

            ReportPageInfo lastPage = pages[(verticalCount - 1) * columnCount];
            return new LayoutPosition(start.Page + verticalCount - 1, lastPage != null ? lastPage.Height : 0);
        }

        /// <summary>
        /// Gets the pages an item's layout made for the mode; a tablix keeps them as tablix page infos.
        /// </summary>
        private static List<ReportPageInfo> GetItemPages(ReportItemModeler item, ReportItemViewMode viewMode)
        {
            List<ReportPageInfo> pages = item.GetPageInfo(viewMode);
            TablixModel tablix = item as TablixModel;
            if (pages == null && tablix != null)
            {
                List<TablixPageInfo> tablixPages = viewMode == ReportItemViewMode.Print ? tablix.PrintPageSizes : (viewMode == ReportItemViewMode.Flow ? tablix.FlowPageSizes : tablix.PageSizes);
                if (tablixPages != null)
                    pages = tablixPages.Cast<ReportPageInfo>().ToList();
            }
            return pages;
        }

        /// <summary>
        /// Adds an item that repeats with a data region (RepeatWith) to every page the data region is on.
        /// </summary>
        private void UpdateRepeatedItems(LayoutPass pass)
        {
            foreach (ReportItemModeler item in pass.Placed)
            {
                if (!item.IsRepeat || item.IsTablixChild || item.ReportItem == null || string.IsNullOrEmpty(item.ReportItem.RepeatWith))
                    continue;

                ReportItemModeler dataRegion = pass.Placed.FirstOrDefault(region => region.ReportItem != null && region.ReportItem.Name == item.ReportItem.RepeatWith && ReferenceEquals(region.ContainerModel, item.ContainerModel));
                LayoutReportItemModel regionInfo = dataRegion != null ? GetLocationInfo(dataRegion, pass.ViewMode) : null;
                if (regionInfo == null || regionInfo.BelongsTo == null)
                    continue;

                List<int> keys;
                if (!pass.RepeatedKeys.TryGetValue(item, out keys))
                {
                    keys = new List<int>();
                    pass.RepeatedKeys.Add(item, keys);
                }
                LayoutReportItemModel info = GetLocationInfo(item, pass.ViewMode);
                foreach (int key in regionInfo.BelongsTo.Keys)
                {
                    if (!info.BelongsTo.ContainsKey(key))
                        keys.Add(key);
                }
            }
        }

        /// <summary>
        /// Builds the page dictionary of the layout from the placed items, in the order they were placed, so that a
        /// container comes before its items.
        /// </summary>
        private void CreatePages(LayoutPass pass)
        {
            Dictionary<int, ReportPageInfo> pages = new Dictionary<int, ReportPageInfo>();
            Dictionary<int, double> bottoms = new Dictionary<int, double>();
            Dictionary<int, double> rights = new Dictionary<int, double>();
            foreach (ReportItemModeler item in pass.Placed)
            {
                LayoutReportItemModel info = GetLocationInfo(item, pass.ViewMode);
                List<ReportPageInfo> itemPages = GetItemPages(item, pass.ViewMode);
                foreach (KeyValuePair<int, int> belongsTo in info.BelongsTo)
                {
                    ReportPageInfo page = this.GetPage(pages, belongsTo.Key, pass);
                    page.ReportModelCollection.Add(item);
                    if (item.HasVisualization)
                        page.HasVisualizationItem = true;

                    ReportPageInfo itemPage = itemPages != null && belongsTo.Value < itemPages.Count ? itemPages[belongsTo.Value] : null;
                    int columnCount = pass.ViewMode == ReportItemViewMode.Print && item.PrintPageColumnCount > 1 ? item.PrintPageColumnCount : 1;
                    double top = belongsTo.Value < columnCount ? info.ActualTop : 0;
                    double left = belongsTo.Value % columnCount == 0 ? info.ActualLeft : 0;
                    UpdateExtent(bottoms, belongsTo.Key, top + (itemPage != null ? itemPage.Height : info.ActualHeight));
                    UpdateExtent(rights, belongsTo.Key, left + (itemPage != null ? itemPage.Width : info.ActualWidth));
                }
                List<int> repeatedKeys;
                if (pass.RepeatedKeys.TryGetValue(item, out repeatedKeys))
                {
                    foreach (int key in repeatedKeys)
                        this.GetPage(pages, key, pass).ReportModelCollection.Add(item);
                }
            }

            if (this.ContainerModel == null)
            {
                int lastKey = pages.Count > 0 ? pages.Keys.Max() : 0;
                if (!pass.IsColumnLayout)
                    lastKey = (lastKey / this.WidthPageCount + 1) * this.WidthPageCount - 1;
                for (int key = 0; key <= lastKey; key++)
                    this.GetPage(pages, key, pass);
            }

            string pageName = this.Model != null && this.Model.Report != null && !string.IsNullOrEmpty(this.Model.Report.InitialPageName) && !this.Model.Report.InitialPageName.StartsWith("=") ? this.Model.Report.InitialPageName : null;
            foreach (KeyValuePair<int, ReportPageInfo> page in pages)
            {
                string name;
                page.Value.PageName = pass.PageNames.TryGetValue(page.Key, out name) ? name : pageName;
                if (pass.ViewMode != ReportItemViewMode.Print)
                {
                    double extent;
                    page.Value.Height = bottoms.TryGetValue(page.Key, out extent) ? extent : 0;
                    page.Value.Width = rights.TryGetValue(page.Key, out extent) ? extent : 0;
                    page.Value.ColumnWidth = page.Value.Width;
                }
            }

            if (this.ContainerModel == null && pages.Count > 0 && pass.ViewMode != ReportItemViewMode.Print && this.Model != null && !this.Model.ConsumeContainerWhitespace)
            {
                ReportPageInfo lastPage = pages[pages.Keys.Max()];
                lastPage.Height += this.BodyBottomGap;
                lastPage.Width += this.BodyRightGap;
                lastPage.ColumnWidth = lastPage.Width;
            }

            List<int> resetPages = pass.ResetKeys.Where(key => key > 0).Select(key => pass.IsColumnLayout ? key / this.Columns : key).Distinct().OrderBy(key => key).ToList();
            this.resetPageIndices[pass.ViewMode] = resetPages;
            this.SetPageDictionary(pass.ViewMode, pages.OrderBy(page => page.Key).ToDictionary(page => page.Key, page => page.Value));
        }

        private static void UpdateExtent(Dictionary<int, double> extents, int key, double value)
        {
            double extent;
            if (!extents.TryGetValue(key, out extent) || value > extent)
                extents[key] = value;
        }

        private ReportPageInfo GetPage(Dictionary<int, ReportPageInfo> pages, int key, LayoutPass pass)
        {
            ReportPageInfo page;
            if (!pages.TryGetValue(key, out page))
            {
                double columnWidth = this.GetColumnWidth();
                page = new ReportPageInfo()
                {
                    ReportModelCollection = new ReportModelContentCollection(),
                    Width = columnWidth,
                    ColumnWidth = columnWidth,
                    Height = pass.Height
                };
                pages.Add(key, page);
            }
            return page;
        }

        /// <summary>
        /// Computes the space below and right of the body's items.
        /// </summary>
        private void UpdateBodyGaps(List<ReportItemModeler> items)
        {
            Body body = null;
            Size bodyWidth = null;
            if (this.Model != null && this.Model.Report != null)
            {
                ReportDefinition report = this.Model.Report;
                body = report.Body;
                bodyWidth = report.Width;
                if (report.ReportSections != null && report.ReportSections.Count > 0)
                {
                    if (body == null)
                        body = report.ReportSections[0].Body;
                    if (bodyWidth == null)
                        bodyWidth = report.ReportSections[0].Width;
                }
            }

            List<ReportItemModeler> bodyItems = items.Where(item => item.ContainerModel == null).ToList();
            double height = body != null ? GetPixel(body.Height, 0) : 0;
            double width = GetPixel(bodyWidth, 0);
            double bottom = bodyItems.Count > 0 ? bodyItems.Max(item => item.Top + item.Height) : 0;
            double right = bodyItems.Count > 0 ? bodyItems.Max(item => item.Left + item.Width) : 0;
            bool roundMeasures = this.Model != null && this.Model.RoundLayoutMeasures;
            this.BodyBottomGap = ReportUtil.GetRoundValue(roundMeasures, Math.Max(0, height - bottom), 0);
            this.BodyRightGap = ReportUtil.GetRoundValue(roundMeasures, Math.Max(0, width - right), 0);
        }

        /// <summary>
        /// Sets the page globals of the report for a page of a layout.
        /// </summary>
        private void UpdateGlobals(int pageIndex, ReportItemViewMode viewMode)
        {
            if (this.Model.Globals == null)
                return;

            Dictionary<int, ReportPageInfo> pages = this.GetPageDictionary(viewMode);
            int totalPages = this.GetOverallTotalPages(viewMode);
            int pageNumber = viewMode == ReportItemViewMode.Print && this.IsMultiColumnReport ? pageIndex / this.Columns : pageIndex;

            List<int> resetPages;
            if (!this.resetPageIndices.TryGetValue(viewMode, out resetPages) || resetPages == null)
                resetPages = new List<int>();
            int sectionStart = resetPages.Where(page => page <= pageNumber).DefaultIfEmpty(0).Max();
            int sectionEnd = resetPages.Where(page => page > pageNumber).DefaultIfEmpty(Math.Max(totalPages, pageNumber + 1)).Min();

            ReportPageInfo page;
            this.Model.Globals.OverallPageNumber = pageNumber + 1 - this.RemovedPDFBlankPageCount;
            this.Model.Globals.OverallTotalPages = Math.Max(totalPages, pageNumber + 1);
            this.Model.Globals.PageNumber = pageNumber - sectionStart + 1 - (sectionStart == 0 ? this.RemovedPDFBlankPageCount : 0);
            this.Model.Globals.TotalPages = sectionEnd - sectionStart;
            this.Model.Globals.PageName = pages != null && pages.TryGetValue(pageIndex, out page) && page != null ? page.PageName : null;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// A position in the layout: a page and the distance from the start of that page.
        /// </summary>
        private struct LayoutPosition
        {
            internal LayoutPosition(int page, double offset)
            {
                this.Page = page;
                this.Offset = offset;
            }

            internal int Page;

            internal double Offset;

            /// <summary>
            /// Moves the position by a distance, on to the following pages when it passes the page size.
            /// </summary>
            internal LayoutPosition Add(double distance, double pageSize)
            {
                LayoutPosition position = new LayoutPosition(this.Page, this.Offset + distance);
                if (pageSize != double.MaxValue && pageSize > 0)
                {
                    while (position.Offset >= pageSize)
                    {
                        position.Offset -= pageSize;
                        position.Page++;
                    }
                }
                return position;
            }

            internal LayoutPosition NextPage()
            {
                return new LayoutPosition(this.Page + 1, 0);
            }

            /// <summary>
            /// Gets the start of the page after the one this bottom edge ends on.
            /// </summary>
            internal LayoutPosition NextPageAfter(double pageSize)
            {
                int pages = pageSize != double.MaxValue && pageSize > 0 ? (int)Math.Ceiling(this.Offset / pageSize) : 1;
                return new LayoutPosition(this.Page + Math.Max(1, pages), 0);
            }

            internal static LayoutPosition Max(LayoutPosition first, LayoutPosition second)
            {
                if (first.Page != second.Page)
                    return first.Page > second.Page ? first : second;
                return first.Offset >= second.Offset ? first : second;
            }
        }

        /// <summary>
        /// The state of one layout of a set of items.
        /// </summary>
        private class LayoutPass
        {
            private readonly PageModelFactory factory;

            private readonly HashSet<int> contentPages = new HashSet<int>();

            internal LayoutPass(PageModelFactory factory, ReportItemViewMode viewMode, double width, double height, bool isColumnLayout, bool breaksPages)
            {
                this.factory = factory;
                this.ViewMode = viewMode;
                this.Width = width;
                this.Height = height;
                this.IsColumnLayout = isColumnLayout;
                this.BreaksPages = breaksPages;
                this.Placed = new List<ReportItemModeler>();
                this.PageNames = new Dictionary<int, string>();
                this.ResetKeys = new List<int>();
                this.RepeatedKeys = new Dictionary<ReportItemModeler, List<int>>();
            }

            internal ReportItemViewMode ViewMode { get; private set; }

            internal double Width { get; private set; }

            internal double Height { get; private set; }

            internal bool IsColumnLayout { get; private set; }

            /// <summary>
            /// Gets whether page breaks start new pages: in the layouts of a body, not in a page header or footer.
            /// </summary>
            internal bool BreaksPages { get; private set; }

            internal List<ReportItemModeler> Items { get; set; }

            internal List<ReportItemModeler> Placed { get; private set; }

            internal Dictionary<int, string> PageNames { get; private set; }

            internal List<int> ResetKeys { get; private set; }

            internal Dictionary<ReportItemModeler, List<int>> RepeatedKeys { get; private set; }

            /// <summary>
            /// Gets the items directly inside a container (the body when the container is null), skipping tablix cells.
            /// </summary>
            internal List<ReportItemContiner> GetChildren(IReportItemModeler container)
            {
                return this.Items.Where(item => ReferenceEquals(item.ContainerModel, container) && (container != null || !item.IsTablixChild || item.IsTablixInnerChild))
                    .Select(item => new ReportItemContiner() { Name = item.Name ?? string.Empty, ReportItem = item }).ToList();
            }

            /// <summary>
            /// Gets the page index of a vertical and horizontal page: pages run across, then down; a multi-column
            /// report has one page index per column.
            /// </summary>
            internal int GetPageKey(int verticalPage, int horizontalPage)
            {
                if (this.IsColumnLayout)
                    return verticalPage;
                return verticalPage * Math.Max(1, this.factory.WidthPageCount) + horizontalPage;
            }

            internal void AddContent(int verticalPage)
            {
                this.contentPages.Add(verticalPage);
            }

            internal bool HasContent(int verticalPage)
            {
                return this.contentPages.Contains(verticalPage);
            }
        }

        #endregion
    }
}
