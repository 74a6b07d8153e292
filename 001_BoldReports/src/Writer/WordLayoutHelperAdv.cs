/*
 * Turns the report items of a page body, header or footer into positioned cell models grouped into
 * sections, and then into grid row heights and column widths with row and column indices and spans
 * for each cell, for Word output. GetReportItemCellModels picks the item collection, orders it by
 * actual top and walks it. Tablix items are flattened by GetTablixCellModels and
 * GetRectCellModels, which call each other recursively and append to the shared sectionItemModel
 * list at indices handed out by AddSectionCollection. UpdateRowHeightValues must run before
 * UpdateColumnWidthValues on the same cells, because the column pass looks up the cell values the
 * row pass created. GetInnerSections splits a section around its tablix cells, and
 * MeasureSectionHeight sets each section's height.
 */
namespace BoldReports.Writer
{
    using System.Collections.Generic;
    using System.Linq;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.Layout;
    using System;
    using BoldReports.RDL.ItemModel;

    /// <summary>
    /// Holds the state of one layout pass: the model factory, the view mode, the section being
    /// built and the section list that the recursive helpers fill.
    /// </summary>
    class WordLayoutHelperAdv
    {
        #region Internal Properties

        /// <summary>
        /// Supplies the per-page layout dictionaries, the header and footer item collections and
        /// the body bottom and right gaps. Dispose disposes it and sets it to null.
        /// </summary>
        internal PageModelFactory PageModelFactory { get; set; }
        /// <summary>
        /// Print reads PrintLayoutPageDictionary and orders by PrintPageInfo; any other mode reads
        /// FlowLayoutDictionary and orders by FlowLayoutInfo.
        /// </summary>
        internal ReportItemViewMode ReportItemViewMode { get; set; }
        /// <summary>
        /// Set by GetReportItemCellModels and read by the recursive helpers and
        /// UpdateChildModelsTop. Only the Body section uses per-page margins; header and footer use
        /// page 0.
        /// </summary>
        UpdateSection updateSection { get; set; }
        /// <summary>
        /// Reset to zero at the start of each GetReportItemCellModels call.
        /// </summary>
        internal double CurrentTop { get; set; }
        /// <summary>
        /// Divisor in IsMultipageRowHeight, so it must be positive to give meaningful page indices.
        /// </summary>
        internal double MaxPageHeight { get; set; }
        /// <summary>
        /// Recreated on every GetReportItemCellModels call. Entries are addressed by the integer
        /// indices AddSectionCollection returns, so entries must only be appended, never removed or
        /// reordered, during a pass.
        /// </summary>
        internal List<SectionItemModel> sectionItemModel { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the sections for one page. pageNo is a key into the page dictionaries for the
        /// body and is ignored for header and footer. Only non-empty sections are returned, after
        /// horizontal overlap correction.
        /// </summary>
        public List<SectionItemModel> GetReportItemCellModels(UpdateSection section, int pageNo)
        {
            this.CurrentTop = 0;
            sectionItemModel = new List<SectionItemModel>();
            var models = new ReportModelContentCollection();
            updateSection = section;
            // Body items come from the page's own entry. Header and footer items come from
            // collections shared by every page. With any other section value, models stays empty,
            // one empty section is added and then dropped, so the result is an empty list.
            if (updateSection == UpdateSection.Body)
            {
                if (this.ReportItemViewMode == ReportItemViewMode.Print)
                    models = PageModelFactory.PrintLayoutPageDictionary[pageNo].ReportModelCollection;
                else
                    models = PageModelFactory.FlowLayoutDictionary[pageNo].ReportModelCollection;
            }
            else if (updateSection == UpdateSection.Footer)
                models = PageModelFactory.Model.FooterReportItemModels;
            else if (updateSection == UpdateSection.Header)
                models = PageModelFactory.Model.HeaderReportItemModels;

            var tablixCellModels = new List<ReportItemCellModel>();
            if (models != null)
            {
                // OrderBy is stable, so items with equal ActualTop keep their collection order.
                // The top-down order sets the order of items within each section.
                var orderedModels = new List<IReportItemModeler>();
                if (this.ReportItemViewMode == ReportItemViewMode.Print)
                    orderedModels = models.OrderBy(model => model.PrintPageInfo.ActualTop).ToList();
                else
                    orderedModels = models.OrderBy(model => model.FlowLayoutInfo.ActualTop).ToList();
                // Section for free items that appear before the first tablix. After a tablix,
                // sectionModelIndex points at that tablix's section, so later free items are added
                // there rather than to a new section.
                var sectionModelIndex = AddSectionCollection();
                // Hidden items and items whose container is hidden are skipped along with
                // everything inside them.
                foreach (var model in orderedModels.Where(item => !item.Hidden && !item.GetContainerHidden()))
                {
                    if (model != null && model.HasError(model.ErrorInformation))
                        continue;

                    if (model.ModelType == ModelType.TablixModel)
                    {
                        // Each top-level tablix opens its own section before it is flattened;
                        // offsets start at zero and there is no parent cell.
                        sectionModelIndex = AddSectionCollection();
                        GetTablixCellModels(tablixCellModels, model, 0, 0, pageNo, sectionModelIndex, null, null, 0, 0);
                    }
                    else
                    {
                        ReportItemCellModel cellModel = new ReportItemCellModel();
                        // Maps the requested page to this item's own page index, which selects the
                        // matching margin entry.
                        var pageIndex = model.GetPage(pageNo, this.ReportItemViewMode);
                        var roundMeasures = model.Model.RoundLayoutMeasures;
                        // A subreport with a no-rows item is replaced by that item and typed as a
                        // text box, so it passes the filter below, which drops subreports.
                        if (model.ModelType == ModelType.SubReportModel &&
                            ((SubReportModel)model).NoRowItemModel != null)
                        {
                            cellModel.ReportItemModel = ((SubReportModel)model).NoRowItemModel;
                            cellModel.ModelType = ModelType.TextBoxModel;
                        }
                        else
                        {
                            cellModel.ModelType = model.ModelType;
                            cellModel.ReportItemModel = model;
                        }

                        // The per-page margin gives the item's position on this page and is
                        // preferred; without it the model's own Top, Left, Width and Height are
                        // used.
                        ReportItemLocationInfo margin = model.GetMargin((updateSection == UpdateSection.Body) ?
                            pageIndex : 0, this.ReportItemViewMode);

                        cellModel.IsHeaderItem = updateSection != UpdateSection.Body;
                        if (margin != null)
                        {
                            cellModel.Height = ReportUtil.GetRoundValue(roundMeasures, margin.Height);
                            cellModel.Width = ReportUtil.GetRoundValue(roundMeasures, margin.Width);
                            cellModel.Left = ReportUtil.GetRoundValue(roundMeasures, margin.Left);
                            cellModel.Top = ReportUtil.GetRoundValue(roundMeasures, margin.Top);
                        }
                        else
                        {
                            cellModel.Height = ReportUtil.GetRoundValue(roundMeasures, model.Height);
                            cellModel.Width = ReportUtil.GetRoundValue(roundMeasures, model.Width);
                            cellModel.Left = ReportUtil.GetRoundValue(roundMeasures, model.Left);
                            cellModel.Top = ReportUtil.GetRoundValue(roundMeasures, model.Top);
                        }

                        // TotalHeight and TotalWidth are the bottom and right edges, not sizes:
                        // Top 10 and Height 20 give TotalHeight 30.
                        cellModel.TotalHeight = cellModel.Top + cellModel.Height;
                        cellModel.TotalWidth = cellModel.Left + cellModel.Width;
                        // Rectangles, subreports without a no-rows item, and items with zero width
                        // or height are not added. Their children are not walked at this level.
                        if (cellModel.ModelType != ModelType.RectangleModel && cellModel.ModelType != ModelType.SubReportModel &&
                        cellModel.Height != 0 && cellModel.Width != 0)
                            sectionItemModel[sectionModelIndex].ItemModels.Add(cellModel);
                    }
                }
            }
            return GetReorderedModels(sectionItemModel);
        }

        /// <summary>
        /// Drops empty sections and pushes items right so none starts within 10 units left of, or 5
        /// units right of, another item's right edge. Then rebases body child sections to a top of
        /// zero.
        /// </summary>
        private List<SectionItemModel> GetReorderedModels(List<SectionItemModel> sectionModels)
        {
            List<SectionItemModel> reorderedSections = new List<SectionItemModel>();
            foreach (SectionItemModel itemColl in sectionModels)
            {
                if (itemColl.ItemModels.Count <= 0)
                    continue;
                else if (itemColl.IsChildModel)
                {
                    // A child section that holds only text boxes is treated as a normal section,
                    // so its tops are kept as laid out and its height is measured by the lowest
                    // bottom.
                    if (itemColl.ItemModels.Where(cell => cell.ModelType != ModelType.TextBoxModel).Count() == 0)
                        itemColl.IsChildModel = false;
                }

                foreach (var cell in itemColl.ItemModels)
                {
                    if (itemColl.ItemModels.Where(element => element.Left >= cell.TotalWidth - 10 && element.Left <=
                        cell.TotalWidth + 10).Count() < 0)
                        continue;
                    // Example: a cell with right edge 100 selects items with Left at least 90. An
                    // item at Left 95 or 104 moves to 105; one at 106 stays. Edges are updated in
                    // place while the list is walked in order, so a moved item can push items
                    // further right when its own turn comes.
                    var elements = itemColl.ItemModels.Where(element => element.Left >= cell.TotalWidth - 10);
                    foreach (var element in elements)
                    {
                        if (cell.TotalWidth + 5 > element.Left)
                        {
                            element.Left = cell.TotalWidth + 5;
                            element.TotalWidth = element.Left + element.Width;
                        }
                    }
                }
                // Passing false limits the shift to body sections marked as child models.
                UpdateChildModelsTop(itemColl, false);
                reorderedSections.Add(itemColl);
            }
            return reorderedSections;
        }

        /// <summary>
        /// Shifts every item up by the smallest Top so the highest item sits at 0: tops 40 and 55
        /// become 0 and 15. Only a positive minimum is applied. Min throws on an empty list;
        /// GetReorderedModels only passes non-empty sections.
        /// </summary>
        private void UpdateChildModelsTop(SectionItemModel itemColl, bool updateTop)
        {
            if ((itemColl.IsChildModel && updateSection == UpdateSection.Body) || updateTop)
            {
                var minTop = itemColl.ItemModels.Min(element => element.Top);
                if (minTop > 0)
                {
                    foreach (var element in itemColl.ItemModels)
                        element.Top -= minTop;
                }
            }
        }

        /// <summary>
        /// Flattens one tablix for the page. Container cells with children are expanded through
        /// GetRectCellModels, and nested tablixes recurse with accumulated offsets. Only when no
        /// such child is found is the tablix emitted as a single cell. top and left are offsets
        /// from enclosing containers. parentCellInfo, parentModel and the eval indices record the
        /// outer tablix cell the items came from and are passed through unchanged.
        /// </summary>
        void GetTablixCellModels(List<ReportItemCellModel> cellModels, IReportItemModeler model, double top,
            double left, int pageNo, int modelIndex, TablixCellInfo parentCellInfo, TablixModel parentModel, int evalRowIndex, int evalColumnIndex)
        {
            var tablixModel = model as TablixModel;
            var roundMeasures = model.Model.RoundLayoutMeasures;
            double internalTop = 0;
            double internalLeft = 0;
            var pageIndex = model.GetPage(pageNo, this.ReportItemViewMode);
            var margin = model.GetMargin((updateSection == UpdateSection.Body) ?
                    pageIndex : 0, this.ReportItemViewMode);
            // A tablix with no page sizes for the current mode yields nothing.
            if ((this.ReportItemViewMode == ReportItemViewMode.Print &&
                tablixModel.PrintPageSizes == null) ||
                (this.ReportItemViewMode == ReportItemViewMode.FlowDesign &&
                tablixModel.FlowPageSizes == null))
                return;
            if (model != null && model.HasError(model.ErrorInformation))
                return;

            // pageIndex from GetPage picks this tablix's slice of rows and columns for the page.
            var pageSizes = this.ReportItemViewMode == ReportItemViewMode.Print ?
                tablixModel.PrintPageSizes[pageIndex] : tablixModel.FlowPageSizes[pageIndex];
            // A slice with no size or no rows or columns yields nothing.
            if (pageSizes == null || pageSizes.ColumnIndices == null || pageSizes.Height <= 0 ||
                pageSizes.Width <= 0 || pageSizes.RowIndices.Count <= 0 || pageSizes.ColumnIndices.Count <= 0)
                return;
            bool hasChild = false;
            for (int rowIndex = 0; rowIndex < pageSizes.RowIndices.Count(); rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < pageSizes.ColumnIndices.Count; columnIndex++)
                {
                    // RowIndices and ColumnIndices map slice positions to rows and columns of the
                    // tablix data.
                    int modelRowIndex = pageSizes.RowIndices[rowIndex].Index;
                    int modelColumnIndex = pageSizes.ColumnIndices[columnIndex].Index;
                    TablixCellInfo cellInfo = null;
                    // A column index past the row's cell count leaves cellInfo null, and that
                    // position is skipped.
                    if (modelColumnIndex < tablixModel.Data[modelRowIndex].CellInfo.Count)
                        cellInfo = tablixModel.Data[modelRowIndex].CellInfo[modelColumnIndex];
                    if (cellInfo != null && cellInfo.ItemModel.HasError(cellInfo.ItemModel.ErrorInformation))
                        continue;
                    // Rectangle or subreport cells are only expanded when they are direct tablix
                    // children that have child items. Other containers are skipped without setting
                    // hasChild.
                    if (cellInfo != null &&
                        (cellInfo.ItemModel.ModelType == ModelType.RectangleModel || cellInfo.ItemModel.ModelType == ModelType.SubReportModel))
                    {
                        //Should not consider tablix inner child RectangleModel
                        if (cellInfo.ItemModel.IsTablixChild && !cellInfo.ItemModel.IsTablixInnerChild &&
                            cellInfo.ItemModel.ReportItemModelers.Count > 0)
                        {
                            // Inside a top-level tablix each expanded container gets its own new
                            // section. Inside a subreport or tablix it shares the caller's
                            // section.
                            var tempModelIndex = modelIndex;
                            // Evaluate runs for this data row and column before the container's
                            // children are read.
                            cellInfo.Evaluate(tablixModel, pageSizes.RowIndices[rowIndex].Index,
                            pageSizes.ColumnIndices[columnIndex].Index);
                            hasChild = true;
                            if (!tablixModel.IsSubReportChild && !tablixModel.IsTablixChild && !tablixModel.IsTablixInnerChild)
                                tempModelIndex = AddSectionCollection();
                            this.sectionItemModel[tempModelIndex].IsChildModel = true;
                            GetRectCellModels(cellModels, cellInfo.ItemModel, top, internalLeft, internalTop, cellInfo, pageNo,
                            tempModelIndex, tablixModel, pageSizes.RowIndices[rowIndex].Index, pageSizes.ColumnIndices[columnIndex].Index);
                        }
                        // Container cells never fall through to the nested tablix branch.
                        continue;
                    }
                    else if (cellInfo != null && cellInfo.ItemModel.ModelType == ModelType.TablixModel)
                    {
                        // A nested tablix keeps the caller's section and parent cell data, so its
                        // cells are tied to the outermost cell that led here.
                        hasChild = true;
                        cellInfo.Evaluate(tablixModel, pageSizes.RowIndices[rowIndex].Index,
                        pageSizes.ColumnIndices[columnIndex].Index);
                        GetTablixCellModels(cellModels, cellInfo.ItemModel, top + internalTop, left + internalLeft, pageNo, modelIndex,
                            parentCellInfo, parentModel, evalRowIndex, evalColumnIndex);
                    }
                }
            }
            // Without any expandable child, the whole tablix is one cell at its margin position
            // plus offsets, and ModelRowCount is the number of visible rows on this page. When any
            // child was expanded, no cell for the tablix itself is emitted.
            if (!hasChild)
            {
                ReportItemCellModel cellModel = new ReportItemCellModel();
                cellModel.ModelType = model.ModelType;
                cellModel.ReportItemModel = model;

                cellModel.ModelRowCount = pageSizes.RowIndices.Count();
                if (margin != null)
                {
                    cellModel.Height = ReportUtil.GetRoundValue(roundMeasures, margin.Height);
                    cellModel.Width = ReportUtil.GetRoundValue(roundMeasures, margin.Width);
                    cellModel.Top = ReportUtil.GetRoundValue(roundMeasures, margin.Top + internalTop + top);
                    cellModel.Left = ReportUtil.GetRoundValue(roundMeasures, margin.Left + internalLeft + left);
                }
                else
                {
                    cellModel.Height = ReportUtil.GetRoundValue(roundMeasures, model.Height);
                    cellModel.Width = ReportUtil.GetRoundValue(roundMeasures, model.Width);
                    cellModel.Top = ReportUtil.GetRoundValue(roundMeasures, model.Top + internalTop + top);
                    cellModel.Left = ReportUtil.GetRoundValue(roundMeasures, model.Left + internalLeft + left);
                }

                cellModel.ParentModel = parentModel;

                cellModel.CellInfo = parentCellInfo;
                cellModel.EvalRowIndex = evalRowIndex;
                cellModel.EvalColumnIndex = evalColumnIndex;
                cellModel.TotalHeight = cellModel.Top + cellModel.Height;
                cellModel.TotalWidth = cellModel.Left + cellModel.Width;
                // Marks the section as a child section, so body sections are later rebased to a
                // top of zero.
                this.sectionItemModel[modelIndex].IsChildModel = true;
                this.sectionItemModel[modelIndex].ItemModels.Add(cellModel);
            }
        }

        /// <summary>
        /// Emits the visible leaf items of a rectangle or subreport inside a tablix cell, ordered
        /// by actual top. The position is the child's margin plus offsets. cellTop and cellLeft are
        /// the cell offsets, and top is the accumulated outer top, which is passed on unchanged.
        /// </summary>
        private void GetRectCellModels(List<ReportItemCellModel> cellModels, IReportItemModeler model, double top,
            double cellLeft, double cellTop, TablixCellInfo cellInfo, int pageNo, int modelIndex, TablixModel parentModel,
            int evalRowIndex, int evalColumnIndex)
        {
            var orderedModels = new List<IReportItemModeler>();
            if (this.ReportItemViewMode == ReportItemViewMode.Print)
                orderedModels = model.ReportItemModelers.Where(item => !item.Hidden && !item.GetContainerHidden()).OrderBy(cell => cell.PrintPageInfo.ActualTop)
                    .ToList();
            else
                orderedModels = model.ReportItemModelers.Where(item => !item.Hidden && !item.GetContainerHidden()).OrderBy(cell => cell.FlowLayoutInfo.ActualTop)
                    .ToList();
            foreach (var rModel in orderedModels.Where(item => !item.Hidden && !item.GetContainerHidden()))
            {
                var pageIndex = rModel.GetPage(pageNo, this.ReportItemViewMode);
                var margin = rModel.GetMargin((updateSection == UpdateSection.Body) ?
                    pageIndex : 0, this.ReportItemViewMode);
                if (rModel != null && rModel.HasError(rModel.ErrorInformation))
                    continue;
                if (rModel.ModelType == ModelType.TablixModel)
                {
                    // A tablix that is an inner child gets only the cell offsets. Other tablixes
                    // also get the container's own Top and Left.
                    if (rModel.IsTablixChild && rModel.IsTablixInnerChild)
                    {
                        GetTablixCellModels(cellModels, rModel, top + cellTop, cellLeft, pageNo, modelIndex, cellInfo, parentModel,
                            evalRowIndex, evalColumnIndex);
                    }
                    else
                    {
                        GetTablixCellModels(cellModels, rModel, top + cellTop + model.Top, model.Left + cellLeft, pageNo, modelIndex,
                            cellInfo, parentModel, evalRowIndex, evalColumnIndex);
                    }
                }
                else
                {
                    ReportItemCellModel cellModel = new ReportItemCellModel();
                    cellModel.ReportItemModel = rModel;
                    cellModel.ModelType = rModel.ModelType;

                    var roundmeasures = rModel.Model.RoundLayoutMeasures;
                    // Size always comes from the child's per-page margin here, with no fallback to
                    // the model size.
                    cellModel.Height = ReportUtil.GetRoundValue(roundmeasures, margin.Height);
                    cellModel.Width = ReportUtil.GetRoundValue(roundmeasures, margin.Width);
                    // Inner tablix children are positioned relative to the cell only. Other
                    // children also add the container's Left.
                    if (rModel.IsTablixChild && rModel.IsTablixInnerChild)
                    {
                        cellModel.Left = ReportUtil.GetRoundValue(roundmeasures, margin.Left + cellLeft);
                    }
                    else
                    {
                        cellModel.Left = ReportUtil.GetRoundValue(roundmeasures, margin.Left + model.Left + cellLeft);
                    }

                    cellModel.IsHeaderItem = updateSection != UpdateSection.Body;
                    // The container's Top is not added here; for nested containers it is folded
                    // into cellTop when recursing.
                    cellModel.Top = ReportUtil.GetRoundValue(roundmeasures, margin.Top + cellTop + top);

                    cellModel.TotalHeight = cellModel.Top + cellModel.Height;
                    cellModel.TotalWidth = cellModel.Left + cellModel.Width;

                    cellModel.CellInfo = cellInfo;
                    cellModel.ParentModel = parentModel;
                    cellModel.EvalRowIndex = evalRowIndex;
                    cellModel.EvalColumnIndex = evalColumnIndex;

                    if (rModel.ModelType == ModelType.RectangleModel || rModel.ModelType == ModelType.SubReportModel)
                    {
                        if (rModel.IsTablixChild && !rModel.IsTablixInnerChild && rModel.ReportItemModelers.Count() > 0)
                        {
                            // A nested container with children recurses with new offsets:
                            // container Left 10 and cellLeft 5 give a child cellLeft of 15. The
                            // container itself is never emitted.
                            GetRectCellModels(cellModels, rModel, top,
                            ReportUtil.GetRoundValue(roundmeasures, model.Left + cellLeft),
                            ReportUtil.GetRoundValue(roundmeasures, model.Top + margin.Top + cellTop),
                            cellInfo, pageNo, modelIndex, parentModel, evalRowIndex, evalColumnIndex);
                            continue;
                        }
                    }
                    // Same leaf filter as the top level: no rectangles, no subreports, no
                    // zero-size items.
                    if (rModel.ModelType != ModelType.RectangleModel && rModel.ModelType != ModelType.SubReportModel &&
                    cellModel.Height != 0 && cellModel.Width != 0)
                        this.sectionItemModel[modelIndex].ItemModels.Add(cellModel);
                }
            }
        }
        /// <summary>
        /// Appends an empty section and returns its index: with two sections present it returns 2.
        /// </summary>
        private int AddSectionCollection()
        {
            this.sectionItemModel.Add(new SectionItemModel());
            return this.sectionItemModel.Count - 1;
        }

        /// <summary>
        /// Sorts the cells by Top in place, builds row bands from all distinct edges, then adds one
        /// cell value per cell to cellModels with a 1-based RowIndex. RowSpan is the count of extra
        /// rows after the first: for A at 0–20 and B at 10–30 with parentHeight 30, the rows are
        /// [10,10,10], A gets row 1 with span 1 and B gets row 2 with span 1.
        /// </summary>
        public List<double> UpdateRowHeightValues(List<ReportItemCellModel> reportItemCellModels, List<ReportItemCellValue>
            cellModels, UpdateSection updateSection, bool isContainerModel, double parentHeight)
        {
            List<double> rowHeights = new List<double>();

            // Sorting and finding RowHeights
            reportItemCellModels.Sort((first, second) => first.Top.CompareTo(second.Top));
            GetRowHeights(rowHeights, reportItemCellModels, parentHeight);

            //Assine RowIndex and RowSpan
            foreach (ReportItemCellModel reportModel in reportItemCellModels)
            {
                int rowSpan = 0;
                int rowIndex = 1;
                double measuredHeight = 0;

                ReportItemCellValue cellModel = new ReportItemCellValue();
                cellModel.ReportItemCellModel = reportModel;
                cellModel.IsHeaderItem = reportModel.IsHeaderItem;
                // Adds rows until the running sum equals Top exactly. If no sum ever matches, the
                // loop runs through all rows.
                foreach (double height in rowHeights)
                {
                    if (measuredHeight == reportModel.Top)
                        break;
                    measuredHeight += height;
                    rowIndex++;
                }

                // Continues from the start row, counting rows until the running sum equals the
                // bottom edge exactly.
                for (int i = rowIndex - 1; i < rowHeights.Count; i++)
                {
                    measuredHeight += rowHeights[i];
                    if (measuredHeight == reportModel.TotalHeight)
                        break;
                    rowSpan++;
                }
                cellModel.RowIndex = rowIndex;
                cellModel.RowSpan = rowSpan;
                cellModels.Add(cellModel);
            }

            // The body bottom gap row is added after indices are assigned, so no cell spans it.
            if (updateSection == UpdateSection.Body && !isContainerModel)
                rowHeights.Add(this.PageModelFactory.BodyBottomGap);

            return rowHeights;
        }

        /// <summary>
        /// Sorts the cells by Left in place and assigns column index and span the same way as the
        /// row pass. First() throws if cellModels has no value created for a cell, so
        /// UpdateRowHeightValues must have run on the same cell objects.
        /// </summary>
        public List<double> UpdateColumnWidthValues(List<ReportItemCellModel> reportItemCellModels,
            List<ReportItemCellValue> cellModels, UpdateSection updateSection, bool isContainerModel, double parentWidth)
        {

            List<double> columnWidths = new List<double>();

            // Sorting and finding ColumnWidths
            reportItemCellModels.Sort((first, second) => first.Left.CompareTo(second.Left));
            GetColumnWidths(columnWidths, reportItemCellModels, parentWidth);

            // Assign ColumnIndex and ColumnSpan
            foreach (ReportItemCellModel reportModel in reportItemCellModels)
            {
                int columnSpan = 0;
                int columnIndex = 1;
                double measuredWidth = 0;
                var cellModel = cellModels.Where(item => item.ReportItemCellModel == reportModel).First();
                foreach (double width in columnWidths)
                {
                    if (measuredWidth == reportModel.Left)
                        break;
                    measuredWidth += width;
                    columnIndex++;
                }

                for (int i = columnIndex - 1; i < columnWidths.Count; i++)
                {
                    measuredWidth += columnWidths[i];
                    if (measuredWidth == reportModel.TotalWidth)
                        break;
                    columnSpan++;
                }

                cellModel.ColumnIndex = columnIndex;
                cellModel.ColumnSpan = columnSpan;
            }

            // For top-level body content, a trailing column of the body right gap follows the
            // indexed columns.
            if (updateSection == UpdateSection.Body && !isContainerModel)
                columnWidths.Add(this.PageModelFactory.BodyRightGap);

            return columnWidths;

        }

        /// <summary>
        /// Sorts the distinct tops, bottoms and parentHeight, then stores the gaps between them.
        /// The first entry is the distance from 0 to the first edge, so top spacing becomes a
        /// leading row; edges 0, 10, 20 and 30 give [10,10,10] once the leading zero is removed.
        /// </summary>
        private void GetRowHeights(List<double> rowHeights, List<ReportItemCellModel> reportItemCellModels, double parentHeight)
        {
            List<double> points = new List<double>();
            foreach (ReportItemCellModel cellModel in reportItemCellModels)
            {
                points.Add(cellModel.Top);
                points.Add(cellModel.TotalHeight);
            }
            points.Add(parentHeight);
            points = points.Distinct().ToList();
            points.Sort();
            if (points.Count > 0)
            {
                rowHeights.Add(points.First());
                for (int i = 1; i < points.Count; i++)
                {
                    if ((points[i] - points[i - 1]) > 0)
                        rowHeights.Add(points[i] - points[i - 1]);
                }
                // Iterates a copy because removing zero entries from the list being enumerated
                // would throw.
                foreach (double height in rowHeights.ToList())
                {
                    if (height == 0)
                        rowHeights.Remove(height);
                }
            }
        }

        /// <summary>
        /// Reports whether a row's top and bottom fall on different pages: with MaxPageHeight 100,
        /// top 90 and height 20 give pages 0 and 1, so the result is true. A bottom exactly on a
        /// boundary, such as top 10 and height 90, also counts as crossing.
        /// </summary>
        internal bool IsMultipageRowHeight(double top, double height)
        {
            int topPageIndex = (int)Math.Floor(top / this.MaxPageHeight);
            int bottomPageIndex = (int)Math.Floor((top + height) / this.MaxPageHeight);
            if (topPageIndex != bottomPageIndex)
                return true;
            return false;
        }

        /// <summary>
        /// Same edge scheme as GetRowHeights, except that each gap wider than 2104 is split into
        /// 2104-wide pieces plus the remainder: 5000 becomes 2104, 2104 and 792. The leading entry
        /// is not split. The extra pieces are ordinary columns, so spans count them.
        /// </summary>
        private void GetColumnWidths(List<double> columnWidths, List<ReportItemCellModel> reportItemCellModels, double parentWidth)
        {
            List<double> points = new List<double>();
            foreach (ReportItemCellModel cellModel in reportItemCellModels)
            {
                points.Add(cellModel.Left);
                points.Add(cellModel.TotalWidth);
            }
            points.Add(parentWidth);
            points = points.Distinct().ToList();
            points.Sort();
            if (points.Count > 0)
            {
                columnWidths.Add(points.First());
                for (int i = 1; i < points.Count; i++)
                {
                    var currentWidth = points[i] - points[i - 1];

                    while (currentWidth > 2104d)
                    {
                        columnWidths.Add(2104d);
                        currentWidth = currentWidth - 2104d;
                    }
                    columnWidths.Add(currentWidth);
                }
                foreach (double width in columnWidths.ToList())
                {
                    if (width == 0)
                        columnWidths.Remove(width);
                }
            }
        }

        /// <summary>
        /// An alternative row pass that moves items instead of spanning them. Cells are sorted by
        /// Top, and a new row starts where an item begins below the current anchor's bottom. An
        /// item starting more than half way down the anchor is snapped to the anchor's bottom. Tops
        /// are then rebased to their row and RowIndex is set, starting at 0.
        /// </summary>
        public List<double> UpdateModelTopValues(List<ReportItemCellModel> reportItemCellModels, UpdateSection updateSection,
            bool isContainerModel, double parentHeight)
        {
            List<double> rowHeight = new List<double>();
            if (reportItemCellModels.Count > 0)
            {
                List<double> rowHeights = new List<double>();
                // Sorting and finding RowHeights
                reportItemCellModels.Sort((first, second) => first.Top.CompareTo(second.Top));
                var parentHeightModel = reportItemCellModels[0];
                rowHeights.Add(parentHeightModel.Top);
                foreach (var model in reportItemCellModels)
                {
                    // Example: A at 0–20, B at 15–25, C at 40–50. B is past A's midpoint, so it
                    // moves to 20–30 and becomes the anchor. C starts below 30 and starts a new
                    // row, giving rows [40], padded later to [40,10].
                    if (model.Top > parentHeightModel.TotalHeight)
                    {
                        rowHeights.Add(model.Top);
                        parentHeightModel = model;
                    }
                    else if (model.Top != parentHeightModel.Top && model.Top >
                        parentHeightModel.Top + (parentHeightModel.Height / 2))
                    {
                        // An item starting exactly at the anchor's bottom also lands here. Its Top
                        // is unchanged, but it becomes the anchor without starting a row.
                        model.Top = parentHeightModel.TotalHeight;
                        model.TotalHeight = model.Top + model.Height;
                        parentHeightModel = model;
                    }
                }
                if (rowHeights.Count > 0)
                {
                    rowHeight.Add(rowHeights.First());
                    for (int i = 1; i < rowHeights.Count; i++)
                    {
                        if (rowHeights[i] - rowHeights[i - 1] > 0)
                            rowHeight.Add(rowHeights[i] - rowHeights[i - 1]);
                    }
                    foreach (double height in rowHeight.ToList())
                    {
                        if (height == 0)
                            rowHeight.Remove(height);
                    }
                }

                // Pads a final row so the rows reach the lowest bottom, or parentHeight for a
                // container if that is larger.
                var measuredHeight = reportItemCellModels.Max(model => model.TotalHeight);
                if (isContainerModel && parentHeight > measuredHeight)
                    measuredHeight = parentHeight;
                if (measuredHeight > rowHeight.Sum())
                    rowHeight.Add(measuredHeight - rowHeight.Sum());

                int rowIndex = 0;
                double tempHeight = 0;
                foreach (var rowModelHeight in rowHeight)
                {
                    // Each cell whose Top falls in the band [tempHeight, tempHeight + height) gets
                    // its Top made relative to the band and the band's index.
                    var cellModels = reportItemCellModels.Where(model => model.Top >= tempHeight && model.Top < tempHeight + rowModelHeight);
                    foreach (var cellModel in cellModels)
                    {
                        cellModel.Top -= tempHeight;
                        cellModel.RowIndex = rowIndex;
                    }
                    tempHeight += rowModelHeight;
                    rowIndex++;
                }
            }
            // For top-level body content the bottom gap row is added last.
            if (updateSection == UpdateSection.Body && !isContainerModel)
                rowHeight.Add(this.PageModelFactory.BodyBottomGap);
            return rowHeight;
        }

        /// <summary>
        /// Splits a section with more than two items and at least one tablix into consecutive
        /// pieces in list order: the items before each tablix, the tablix itself, and any items
        /// after the last tablix. Any other section is returned as is. Every result section has its
        /// height measured.
        /// </summary>
        internal List<SectionItemModel> GetInnerSections(SectionItemModel parentSection)
        {
            List<SectionItemModel> resultSections = new List<SectionItemModel>();
            var tablixModels = parentSection.ItemModels.Where(cell => cell.ModelType == ModelType.TablixModel).ToList();
            if (parentSection.ItemModels.Count > 2 && tablixModels.Count() > 0)
            {

                int index = 0;
                foreach (var tablixModel in tablixModels)
                {
                    int tTablixIndex = parentSection.ItemModels.IndexOf(tablixModel);
                    // Two or more items before the tablix become their own section. With zero or
                    // one, that item and the tablix share one child section: a tablix at 1 after
                    // index 0 takes the range (0, 2).
                    if (tTablixIndex > index + 1)
                    {
                        var itemModels = parentSection.ItemModels.GetRange(index, (tTablixIndex - index)).ToList();
                        SectionItemModel sectionModel = new SectionItemModel();
                        SectionItemModel innerSectionModel = new SectionItemModel();
                        // Consecutive items with the same ContainerModel reference form one inner
                        // group, and a change of container starts a new group. A group with
                        // exactly one item is marked as a child. When every item shares one
                        // container, no inner groups are kept and the items go directly into the
                        // section.
                        sectionModel.ContainerModel = innerSectionModel.ContainerModel = itemModels[0].ReportItemModel.ContainerModel;
                        foreach (var model in itemModels)
                        {
                            if (model.ReportItemModel.ContainerModel != innerSectionModel.ContainerModel)
                            {
                                if (sectionModel.InnerSectionModels == null)
                                    sectionModel.InnerSectionModels = new List<SectionItemModel>();
                                innerSectionModel.IsChildModel = innerSectionModel.ItemModels.Count == 1;
                                sectionModel.InnerSectionModels.Add(innerSectionModel);
                                innerSectionModel = new SectionItemModel();
                                innerSectionModel.ContainerModel = model.ReportItemModel.ContainerModel;
                            }

                            innerSectionModel.ItemModels.Add(model);
                            if (model == itemModels.Last())
                            {
                                innerSectionModel.IsChildModel = innerSectionModel.ItemModels.Count == 1;
                                if (sectionModel.InnerSectionModels != null)
                                    sectionModel.InnerSectionModels.Add(innerSectionModel);
                                else
                                {
                                    sectionModel.ContainerModel = innerSectionModel.ContainerModel;
                                    sectionModel.ItemModels.AddRange(innerSectionModel.ItemModels);
                                    sectionModel.IsChildModel = innerSectionModel.IsChildModel;
                                }
                            }
                        }

                        resultSections.Add(sectionModel);
                        sectionModel = new SectionItemModel();
                        sectionModel.IsChildModel = true;
                        sectionModel.ItemModels.Add(parentSection.ItemModels.ElementAt(tTablixIndex));
                        resultSections.Add(sectionModel);
                        // Rebases every section built so far, including those from earlier
                        // tablixes. Repeating this is harmless because a group already starting at
                        // 0 is not shifted.
                        foreach (var section in resultSections)
                        {
                            if (section.InnerSectionModels != null)
                            {
                                foreach (var innerSection in section.InnerSectionModels)
                                    this.UpdateChildModelsTop(innerSection, true);
                            }
                            else
                                this.UpdateChildModelsTop(section, true);
                        }
                    }
                    else
                    {
                        SectionItemModel sectionModel = new SectionItemModel();
                        sectionModel.ItemModels = parentSection.ItemModels.GetRange(index, (tTablixIndex - index + 1)).ToList();
                        sectionModel.IsChildModel = true;
                        resultSections.Add(sectionModel);
                    }
                    // The next range starts just after this tablix.
                    index = tTablixIndex + 1;
                }
                // Items after the last tablix become one trailing child section.
                if (index < parentSection.ItemModels.Count)
                {
                    SectionItemModel sectionModel = new SectionItemModel();
                    sectionModel.ItemModels = parentSection.ItemModels.GetRange(index, parentSection.ItemModels.Count - index).ToList();
                    sectionModel.IsChildModel = true;
                    resultSections.Add(sectionModel);
                }
            }
            else
            {
                resultSections.Add(parentSection);
            }

            foreach (var sectionModel in resultSections)
            {
                // Measure SectionModel Height
                MeasureSectionHeight(sectionModel);
            }

            return resultSections;
        }

        /// <summary>
        /// A non-child section's height is its lowest bottom; a child section's height is the sum
        /// of its item heights, as if stacked. Items at 0–20 and 10–40 give 40 and 50. Inner groups
        /// are measured the same way and added. Max throws when a non-child section is empty.
        /// </summary>
        internal void MeasureSectionHeight(SectionItemModel sectionModel)
        {
            if (sectionModel.InnerSectionModels == null)
            {
                if (!sectionModel.IsChildModel)
                    sectionModel.SectionHeight = sectionModel.ItemModels.Max(model => model.Top + model.Height);
                else
                    sectionModel.SectionHeight = sectionModel.ItemModels.Sum(model => model.Height);
            }
            else
            {
                double totalHeight = 0;
                foreach (var innerSectionModel in sectionModel.InnerSectionModels)
                {
                    if (!innerSectionModel.IsChildModel)
                        totalHeight += innerSectionModel.ItemModels.Max(model => model.Top + model.Height);
                    else
                        totalHeight += innerSectionModel.ItemModels.Sum(model => model.Height);
                }
                sectionModel.SectionHeight = totalHeight;
            }
        }

        /// <summary>
        /// Disposes the factory and every section, then clears references. GetReportItemCellModels
        /// needs PageModelFactory for body pages, so the helper must not be reused for the body
        /// after this.
        /// </summary>
        internal void Dispose()
        {
            if (this.PageModelFactory != null)
            {
                this.PageModelFactory.Dispose();
                this.PageModelFactory = null;
            }
            if (this.sectionItemModel != null)
            {
                foreach (var sectionItem in this.sectionItemModel)
                {
                    sectionItem.Dispose();
                }
                this.sectionItemModel.Clear();
                this.sectionItemModel = null;
            }
        }
        #endregion
    }
}
