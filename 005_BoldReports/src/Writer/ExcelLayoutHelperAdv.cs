/*
 * Turns one page of report item models into Excel cell models grouped in sections, then fits those
 * cells onto a column grid and a list of row heights. GetReportItemCellModels runs once for the
 * header and once for the body. It sets updateSection before each pass, and that field decides
 * which page margins are read and how cell tops are rebased. Tablix items recurse through
 * GetTablixCellModels and GetRectCellModels, which open sections in the shared sectionItemModel
 * list through AddSectionCollection. MaxColumCount and MaxModelWidth only grow across calls and
 * feed UpdateLayoutWidths, which must fill columnWidths before UpdateSectionColumns or
 * UpdateCellModelIndexes read it. UpdateSectionRowHeights assigns row indexes and stores the
 * heights in rowHeights.
 */
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Layout;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoldReports.Writer
{
    /// <summary>
    /// ExcelLayoutHelper class which is used to get Excel writer cell models.
    /// </summary>
    internal class ExcelLayoutHelperAdv
    {
        #region Fields

        /// <summary>
        /// Tallest height given to one Excel row. Taller heights are split into rows of this value
        /// plus a remainder; for example, 900 becomes 409, 409 and 82.
        /// </summary>
        private const double maxRowSpanValue = 409;
        /// <summary>
        /// Header or body pass in progress. It is set by GetReportItemCellModels before each pass
        /// and read elsewhere to pick page 0 or the item's own page for margins, to set
        /// IsHeaderItem and to decide whether child section tops are rebased.
        /// </summary>
        private BoldReports.RDL.Internal.UpdateSection updateSection;
        /// <summary>
        /// Column grid widths in left-to-right order, rebuilt by UpdateLayoutWidths and read by
        /// UpdateSectionColumns and UpdateCellModelIndexes.
        /// </summary>
        List<double> columnWidths = new List<double>();
        /// <summary>
        /// Row heights produced by the most recent UpdateSectionRowHeights call.
        /// </summary>
        internal List<double> rowHeights = new List<double>();

        #endregion Fields

        #region Properties

        /// <summary>
        /// It holds Report model
        /// </summary>
        internal PageModelFactory PageModelFactory { get; set; }

        /// <summary>
        /// no header
        /// </summary>
        internal bool NoHeader { get; set; }

        /// <summary>
        /// Get or set value for reportitemView
        /// </summary>
        internal ReportItemViewMode ReportItemViewMode { get; set; }

        /// <summary>
        /// SectionItemModels
        /// </summary>
        internal List<ExcelSectionItemModel> sectionItemModel { get; set; }

        /// <summary>
        /// Largest visible column count seen on any tablix page that became a single cell. It is
        /// raised in GetTablixCellModels and never lowered, and it sets the number of grid columns.
        /// </summary>
        internal int MaxColumCount { get; set; }

        /// <summary>
        /// Largest right edge (Left + Width) among all collected cells, raised by
        /// UpdateMaxPageWidth and never lowered. UpdateLayoutWidths divides it into the grid
        /// columns.
        /// </summary>
        internal double MaxModelWidth { get; set; }

        internal int MaxColumnWidth { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// This public  Method  take page as parameter and return the container with all excel cell models on the page.
        /// </summary>
        /// <param name="pageNo">Integer pageNo</param>
        ///  <returns> List of Excel SectionItemModel</returns> 
        public List<ExcelSectionItemModel> GetReportItemCellModels(int pageNo)
        {
            ReportModelContentCollection contentCollection = new ReportModelContentCollection();
            List<ExcelSectionItemModel> reportItemModels = new List<ExcelSectionItemModel>();

            // Update Header
            if (PageModelFactory.Model.HeaderReportItemModels != null)
            {
                // Must be set before GetSectionItemCellModels, because header items read their
                // margin from page 0 and only the header pass marks its first section IsHeader.
                updateSection = UpdateSection.Header;

                contentCollection = PageModelFactory.Model.HeaderReportItemModels;

                List<ExcelSectionItemModel> headerModels = GetSectionItemCellModels(contentCollection, pageNo);

                // A null result means the header had no content collection. UpdateMaxPageWidth
                // also ignores null.
                if (headerModels != null) reportItemModels.AddRange(headerModels);

                UpdateMaxPageWidth(headerModels);
            }

            //Update body
            updateSection = UpdateSection.Body;
            // Body content is looked up by page number in the print layout or flow layout pages,
            // matching the view mode.
            if (this.ReportItemViewMode == ReportItemViewMode.Print)
                contentCollection = PageModelFactory.PrintLayoutPageDictionary[pageNo].ReportModelCollection;
            else
                contentCollection = PageModelFactory.FlowLayoutDictionary[pageNo].ReportModelCollection;

            var bodyModels = GetSectionItemCellModels(contentCollection, pageNo);

            // Header widths were already counted, so MaxModelWidth ends as the widest right edge
            // across both sections.
            UpdateMaxPageWidth(bodyModels);
            if (bodyModels != null)
                reportItemModels.AddRange(bodyModels);

            return reportItemModels;
        }

        /// <summary>
        /// This method  take pageNo as parameter  and  return the container with all excel cell models on the page.
        /// </summary>
        /// <param name="pageNo">Integer pageNo</param> 
        ///  <returns> List of Excel SectionItemModel</returns>
        private List<ExcelSectionItemModel> GetSectionItemCellModels(ReportModelContentCollection contentCollection, int pageNo)
        {
            // A null collection gives null, which the caller skips when adding sections.
            if (contentCollection != null)
            {
                List<ExcelLayoutCellModel> cellModels = new List<ExcelLayoutCellModel>();

                // A new list is created on each call, so header and body sections are built
                // separately. AddSectionCollection and the recursive tablix methods all append to
                // this list.
                sectionItemModel = new List<ExcelSectionItemModel>();

                List<IReportItemModeler> collection = new List<IReportItemModeler>();

                // Sorting by ActualTop places items and their sections in top-down order.
                if (ReportItemViewMode == ReportItemViewMode.Print)
                    collection = contentCollection.OrderBy(model => model.PrintPageInfo.ActualTop).ToList();
                else
                    collection = contentCollection.OrderBy(model => model.FlowLayoutInfo.ActualTop).ToList();

                // Plain items before any tablix go in this first section. Only this section gets
                // the IsHeader flag.
                int modelIndex = AddSectionCollection();
                sectionItemModel[modelIndex].IsHeader = updateSection == UpdateSection.Header;

                // Items that are hidden themselves or through a hidden container produce no cells.
                foreach (IReportItemModeler modeler in collection.Where(item => !item.Hidden && !item.GetContainerHidden()))
                {
                    if (modeler != null && modeler.HasError(modeler.ErrorInformation))
                        continue;

                    // Each non-tablix item becomes one cell in the current section.
                    if (modeler.ModelType != ModelType.TablixModel)
                    {
                        ExcelLayoutCellModel cellModel = new ExcelLayoutCellModel();
                        int currentPage = modeler.GetPage(pageNo, ReportItemViewMode);
                        cellModel.ModelType = modeler.ModelType;
                        bool roundMeasure = modeler.Model.RoundLayoutMeasures;
                        // A subreport that has a NoRowItemModel is represented by that model in
                        // place of the subreport.
                        if (modeler.ModelType == ModelType.SubReportModel && (modeler as SubReportModel).NoRowItemModel != null)
                        {
                            cellModel.ReportItemModel = (modeler as SubReportModel).NoRowItemModel;
                        }
                        else
                        {
                            cellModel.ReportItemModel = modeler;
                        }

                        // In the body, the margin comes from the page the item falls on; in the
                        // header, it comes from page 0.
                        ReportItemLocationInfo margin = modeler.GetMargin(updateSection == UpdateSection.Body ? currentPage : 0, ReportItemViewMode);
                        cellModel.IsHeaderItem = (updateSection != UpdateSection.Body);
                        if (margin != null)
                        {
                            // Margin geometry, when present, takes precedence over the item's own
                            // Height, Width, Left and Top. Values pass through
                            // ReportUtil.GetRoundValue according to RoundLayoutMeasures.
                            cellModel.Height = ReportUtil.GetRoundValue(roundMeasure, margin.Height, 0);
                            cellModel.Width = ReportUtil.GetRoundValue(roundMeasure, margin.Width, 0);
                            cellModel.Left = ReportUtil.GetRoundValue(roundMeasure, margin.Left, 0);
                            cellModel.Top = ReportUtil.GetRoundValue(roundMeasure, margin.Top, 0);
                        }
                        else
                        {
                            cellModel.Height = ReportUtil.GetRoundValue(roundMeasure, modeler.Height, 0);
                            cellModel.Width = ReportUtil.GetRoundValue(roundMeasure, modeler.Width, 0);
                            cellModel.Left = ReportUtil.GetRoundValue(roundMeasure, modeler.Left, 0);
                            cellModel.Top = ReportUtil.GetRoundValue(roundMeasure, modeler.Top, 0);
                        }

                        // TotalHeight and TotalWidth are the bottom and right edges, which later
                        // adjacency checks and width tracking use.
                        cellModel.TotalHeight = cellModel.Top + cellModel.Height;
                        cellModel.TotalWidth = cellModel.Left + cellModel.Width;
                        // Top-level rectangles and subreports are not added as cells, and neither
                        // is any item with zero height or zero width.
                        if (modeler.ModelType != ModelType.RectangleModel && modeler.ModelType != ModelType.SubReportModel && (cellModel.Height != 0 && cellModel.Width != 0))
                        {
                            sectionItemModel[modelIndex].ItemModels.Add(cellModel);
                        }
                    }
                    else
                    {
                        // Each tablix starts a fresh section so its cells do not mix with the
                        // plain items collected before it.
                        modelIndex = AddSectionCollection();

                        this.GetTablixCellModels(cellModels, modeler, 0, 0, pageNo, modelIndex);

                        // If the recursion appended further sections, a new one is opened so later
                        // items do not land in an inner section. For example, a tablix at index 1
                        // whose recursion adds sections 2 and 3 gives 1 < 3, so section 4 is
                        // opened.
                        if (sectionItemModel.Count > 0 && modelIndex < sectionItemModel.Count - 1)
                            modelIndex = AddSectionCollection();
                    }
                }

                // Sections left empty are dropped here.
                return GetReorderedModels(sectionItemModel);
            }

            return null;
        }

        /// <summary>
        /// Produces the final section list in the original order. It keeps only non-empty sections,
        /// clears the child flag on child sections that hold only text boxes, pushes cells that
        /// start at another cell's right edge 5 units further right, and rebases tops.
        /// </summary>
        private List<ExcelSectionItemModel> GetReorderedModels(List<ExcelSectionItemModel> sectionModels)
        {
            List<ExcelSectionItemModel> sectionItemModels = new List<ExcelSectionItemModel>();
            foreach (var item in sectionModels)
            {
                if (item.ItemModels.Count > 0)
                {
                    if (item.IsChildModel)
                    {
                        // A child section holding nothing but text boxes is treated as a regular
                        // section.
                        if (item.ItemModels.Where(cell => !(cell.ModelType == ModelType.TextBoxModel)).Count() == 0)
                            item.IsChildModel = false;
                    }

                    foreach (var cell in item.ItemModels)
                    {
                        // Looks for cells whose left edge lies within 5 units of this cell's right
                        // edge. If any exist, every cell starting at or past that edge minus 5
                        // moves right by 5. For example, a right edge of 100 and a neighbour at
                        // Left 102 moves the neighbour to 107 and everything beyond it by 5 as
                        // well.
                        var collItems = item.ItemModels.Where(element => element.Left >= cell.TotalWidth - 5 && element.Left <= cell.TotalWidth + 5);
                        if (collItems.Count() > 0)
                        {
                            var remainingItems = item.ItemModels.Where(element => element.Left >= cell.TotalWidth - 5);
                            foreach (var rem in remainingItems)
                            {
                                rem.Left = rem.Left + 5;
                                rem.TotalWidth = rem.TotalWidth + 5;
                            }
                        }
                    }

                    // Only child sections in the body pass are rebased here, because updateTop is
                    // false.
                    this.UpdateChildModelsTop(item, false);
                    sectionItemModels.Add(item);
                }
            }

            return sectionItemModels;
        }

        /// <summary>
        /// Shifts every cell up by the smallest Top in the section so the section starts at 0; tops
        /// of 120 and 150 become 0 and 30. This runs for body child sections, or for any section
        /// when updateTop is true. A section whose smallest Top is already 0 or less is left as is.
        /// </summary>
        private void UpdateChildModelsTop(ExcelSectionItemModel itemColl, bool updateTop)
        {
            if ((itemColl.IsChildModel && updateSection == UpdateSection.Body) || updateTop)
            {
                var minTop = itemColl.ItemModels.Min(element => element.Top);
                if (minTop > 0)
                {
                    foreach (var element in itemColl.ItemModels)
                    {
                        element.Top = element.Top - minTop;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the visible rows and columns of the tablix on the page. Cells holding a nested
        /// tablix recurse back into this method, and cells holding a rectangle or subreport with
        /// children go to GetRectCellModels. Only when neither occurs does the whole tablix become
        /// one cell, appended to section modelIndex.
        /// </summary>
        private void GetTablixCellModels(List<ExcelLayoutCellModel> cellModels, RDL.Data.IReportItemModeler model, double top, double left, int pageNo, int modelIndex)
        {
            var tablixModel = model as BoldReports.RDL.ItemModel.TablixModel;
            bool roundMeasure = model.Model.RoundLayoutMeasures;
            double height = 0;
            double width = 0;
            int currentPage = model.GetPage(pageNo, ReportItemViewMode);
            BoldReports.RDL.Layout.ReportItemLocationInfo margin = model.GetMargin(updateSection == UpdateSection.Body ? currentPage : 0, ReportItemViewMode);

            // A tablix with no page sizes for the current view mode produces nothing.
            if ((ReportItemViewMode == ReportItemViewMode.Print && tablixModel.PrintPageSizes == null) || (ReportItemViewMode == ReportItemViewMode.Flow && tablixModel.FlowPageSizes == null))
                return;

            if (model.HasError(model.ErrorInformation))
                return;

            // currentPage is the tablix's own page index for this report page and selects that
            // page's visible row and column indices.
            BoldReports.RDL.Internal.TablixPageInfo pageInfo = ReportItemViewMode == ReportItemViewMode.Print ? tablixModel.PrintPageSizes[currentPage] : tablixModel.FlowPageSizes[currentPage];

            // Page info that is missing, has zero size or has no visible rows or columns produces
            // nothing.
            if (pageInfo == null || pageInfo.ColumnIndices == null || pageInfo.Height <= 0 || pageInfo.Width <= 0
                || pageInfo.RowIndices.Count <= 0 || pageInfo.ColumnIndices.Count <= 0)
                return;

            bool isChildAvailable = false;

            for (int rowCount = 0; rowCount < pageInfo.RowIndices.Count(); rowCount++)
            {
                for (int columnIndiceCount = 0; columnIndiceCount < pageInfo.ColumnIndices.Count; columnIndiceCount++)
                {
                    BoldReports.RDL.Internal.TablixCellInfo cellInfo = null;
                    int rIndex = pageInfo.RowIndices[rowCount].Index;
                    int cIndex = pageInfo.ColumnIndices[columnIndiceCount].Index;

                    // A column index past the end of the row's cell list leaves cellInfo null, so
                    // that position is skipped.
                    if (cIndex < tablixModel.Data[rIndex].CellInfo.Count)
                        cellInfo = tablixModel.Data[rIndex].CellInfo[cIndex];

                    if (cellInfo != null && cellInfo.ItemModel.HasError(cellInfo.ItemModel.ErrorInformation))
                        continue;

                    // Only direct tablix children that are not inner children and that hold items
                    // are expanded. Each gets its own section, unless the tablix belongs to a
                    // subreport, in which case it shares modelIndex.
                    if (cellInfo != null && (cellInfo.ItemModel.ModelType == ModelType.RectangleModel || cellInfo.ItemModel.ModelType == ModelType.SubReportModel))
                    {
                        if (cellInfo.ItemModel.IsTablixChild && !cellInfo.ItemModel.IsTablixInnerChild && cellInfo.ItemModel.ReportItemModelers.Count > 0)
                        {
                            int rectModelIndex = modelIndex;
                            isChildAvailable = true;

                            if (!tablixModel.IsSubReportChild)
                                rectModelIndex = AddSectionCollection();
                            sectionItemModel[rectModelIndex].IsChildModel = true;
                            this.GetRectCellModels(cellModels, cellInfo.ItemModel, top, width, height, cellInfo, pageNo, rectModelIndex, tablixModel, pageInfo.RowIndices[rowCount].Index, pageInfo.ColumnIndices[columnIndiceCount].Index);
                        }
                    }
                    else if (cellInfo != null && cellInfo.ItemModel.ModelType == ModelType.TablixModel)
                    {
                        // The cell is evaluated for this row and column before its nested tablix
                        // is walked. The nested cells are added to the same section index.
                        cellInfo.Evaluate(tablixModel, pageInfo.RowIndices[rowCount].Index, pageInfo.ColumnIndices[columnIndiceCount].Index, false);
                        isChildAvailable = true;
                        this.GetTablixCellModels(cellModels, cellInfo.ItemModel, (top + height), (left + width), pageNo, modelIndex);
                    }

                    // After any recursion that appended sections, a new section is opened so later
                    // cells do not go into an inner one.
                    if (sectionItemModel.Count > 0 && modelIndex < sectionItemModel.Count - 1)
                        modelIndex = AddSectionCollection();
                }
            }

            // Reached only when no cell held a nested tablix or an expandable container. The
            // tablix is then represented by one cell whose ModelRowCount is the visible row count
            // on this page.
            if (!isChildAvailable)
            {
                ExcelLayoutCellModel cellModel = new ExcelLayoutCellModel();
                cellModel.ModelType = model.ModelType;
                cellModel.ReportItemModel = model;
                cellModel.ModelRowCount = pageInfo.RowIndices.Count();
                // Raises the grid column count to this page's visible column count when larger.
                if (MaxColumCount < pageInfo.ColumnIndices.Count())
                    MaxColumCount = pageInfo.ColumnIndices.Count();
                if (margin != null)
                {
                    cellModel.Height = ReportUtil.GetRoundValue(roundMeasure, margin.Height, 0);
                    cellModel.Width = ReportUtil.GetRoundValue(roundMeasure, margin.Width, 0);
                    // The top passed down from enclosing tablixes or containers is added to the
                    // tablix's own top.
                    cellModel.Top = ReportUtil.GetRoundValue(roundMeasure, (margin.Top + height + top), 0);
                    cellModel.Left = ReportUtil.GetRoundValue(roundMeasure, (margin.Left + width), 0);
                }
                else
                {
                    cellModel.Height = ReportUtil.GetRoundValue(roundMeasure, model.Height, 0);
                    cellModel.Width = ReportUtil.GetRoundValue(roundMeasure, model.Width, 0);
                    cellModel.Top = ReportUtil.GetRoundValue(roundMeasure, (model.Top + height + top), 0);
                    cellModel.Left = ReportUtil.GetRoundValue(roundMeasure, (model.Left + width), 0);
                }

                cellModel.TotalHeight = cellModel.Top + cellModel.Height;
                cellModel.TotalWidth = cellModel.Left + cellModel.Width;

                // The section holding the single tablix cell is marked as a child section.
                sectionItemModel[modelIndex].IsChildModel = true;
                sectionItemModel[modelIndex].ItemModels.Add(cellModel);
            }
        }

        /// <summary>
        /// Places the visible children of a rectangle or subreport found inside a tablix cell. Each
        /// child's margin is offset by the container position and the cellLeft and cellTop passed
        /// in. The cell keeps CellInfo, ParentModel and the evaluated row and column indexes so it
        /// can be related back to its tablix cell. Nested expandable containers recurse with
        /// accumulated offsets, and nested tablixes go to GetTablixCellModels.
        /// </summary>
        private void GetRectCellModels(List<ExcelLayoutCellModel> cellModels, RDL.Data.IReportItemModeler model, double top, double cellLeft, double cellTop, TablixCellInfo cellInfo, int pageNo, int modelIndex, TablixModel parentModel, int evalRowIndex, int evalColumnIndex)
        {
            var collection = new List<IReportItemModeler>();
            bool roundMeasure = model.Model.RoundLayoutMeasures;
            if (ReportItemViewMode == ReportItemViewMode.Print) collection = model.ReportItemModelers.Where(item => !item.Hidden && !item.GetContainerHidden()).OrderBy(cell => cell.PrintPageInfo.ActualTop).ToList();
            else collection = model.ReportItemModelers.Where(item => !item.Hidden && !item.GetContainerHidden()).OrderBy(cell => cell.FlowLayoutInfo.ActualTop).ToList();

            foreach (var cell in collection.Where(item => !item.Hidden && !item.GetContainerHidden()))
            {
                int currentPage = cell.GetPage(pageNo, ReportItemViewMode);
                ReportItemLocationInfo margin = cell.GetMargin(updateSection == UpdateSection.Body ? currentPage : 0, ReportItemViewMode);
                if (cell != null && cell.HasError(cell.ErrorInformation))
                    continue;

                if (cell.ModelType == ModelType.TablixModel)
                {
                    // Inner tablix children are offset only by the passed-in cell position. Other
                    // tablixes also add the container's Left and Top.
                    if (cell.IsTablixChild && cell.IsTablixInnerChild)
                    {
                        this.GetTablixCellModels(cellModels, cell, top + cellTop, cellLeft, pageNo, modelIndex);
                    }
                    else
                    {
                        this.GetTablixCellModels(cellModels, cell, top + cellTop + model.Top, model.Left + cellLeft, pageNo, modelIndex);
                    }

                    // A new section is opened when the nested tablix appended sections, as in
                    // GetTablixCellModels.
                    if (sectionItemModel.Count > 0 && modelIndex < sectionItemModel.Count - 1)
                        modelIndex = AddSectionCollection();
                }
                else
                {
                    ExcelLayoutCellModel cellModel = new ExcelLayoutCellModel();
                    cellModel.ReportItemModel = cell;
                    cellModel.ModelType = cell.ModelType;
                    cellModel.Height = ReportUtil.GetRoundValue(roundMeasure, margin.Height, 0);
                    cellModel.Width = ReportUtil.GetRoundValue(roundMeasure, margin.Width, 0);
                    // The same rule applies as for a nested tablix: inner children skip the
                    // container's Left.
                    if (cell.IsTablixChild && cell.IsTablixInnerChild)
                    {
                        cellModel.Left = ReportUtil.GetRoundValue(roundMeasure, margin.Left + cellLeft, 0);
                    }
                    else
                    {
                        cellModel.Left = ReportUtil.GetRoundValue(roundMeasure, margin.Left + model.Left + cellLeft, 0);
                    }

                    cellModel.IsHeaderItem = (updateSection != UpdateSection.Body);
                    // Vertical position is the child margin top plus the cell top plus the outer
                    // top.
                    cellModel.Top = ReportUtil.GetRoundValue(roundMeasure, (margin.Top + cellTop + top), 0);
                    cellModel.TotalHeight = cellModel.Top + cellModel.Height;
                    cellModel.TotalWidth = cellModel.Left + cellModel.Width;
                    cellModel.CellInfo = cellInfo;
                    cellModel.ParentModel = parentModel;
                    cellModel.EvalRowIndex = evalRowIndex;
                    cellModel.EvalColumnIndex = evalColumnIndex;

                    // A nested expandable container is not added itself. Its children are placed
                    // with cellLeft = container Left + cellLeft and cellTop = container Left's
                    // counterpart Top + margin Top + cellTop; for example, Left 10 and cellLeft 5
                    // give 15.
                    if ((cell.ModelType == ModelType.RectangleModel || cell.ModelType == ModelType.SubReportModel) &&
                        (cell.IsTablixChild && !cell.IsTablixInnerChild && cell.ReportItemModelers.Count > 0))
                    {
                        this.GetRectCellModels(cellModels, cell, top, ReportUtil.GetRoundValue(roundMeasure, model.Left + cellLeft, 0), ReportUtil.GetRoundValue(roundMeasure, model.Top + margin.Top + cellTop, 0), cellInfo, pageNo, modelIndex, parentModel, evalRowIndex, evalColumnIndex);
                        continue;
                    }

                    // Only non-container children with non-zero height and width are added.
                    if ((cell.ModelType != ModelType.RectangleModel && cell.ModelType != ModelType.SubReportModel) && cellModel.Height != 0 && cellModel.Width != 0)
                        sectionItemModel[modelIndex].ItemModels.Add(cellModel);
                }
            }
        }

        /// <summary>
        /// Splits a section around its tablix cells. For each tablix at index i, the cells from
        /// minIndex up to i form one section and the tablix its own child section; cells after the
        /// last tablix form a trailing section. A section with two or fewer cells, or with no
        /// tablix, is returned alone and unchanged.
        /// </summary>
        internal List<ExcelSectionItemModel> GetInnerSections(ExcelSectionItemModel parentSection)
        {
            var innerSections = new List<ExcelSectionItemModel>();
            var tablixAvail = parentSection.ItemModels.Where(cell => cell.ModelType == ModelType.TablixModel).ToList();
            if (parentSection.ItemModels.Count > 2 && tablixAvail.Count() > 0)
            {
                int minIndex = 0;
                foreach (var cell in tablixAvail)
                {
                    int innerindex = parentSection.ItemModels.IndexOf(cell);
                    // When the tablix sits at minIndex or minIndex+1, those one or two cells,
                    // tablix included, form a single child section. For example, minIndex 0 and a
                    // tablix at 1 take cells 0 and 1.
                    if (innerindex <= minIndex + 1)
                    {
                        ExcelSectionItemModel itemModels = new ExcelSectionItemModel()
                        {
                            ItemModels = parentSection.ItemModels.GetRange(minIndex, innerindex - minIndex + 1).ToList(),
                            IsChildModel = true
                        };

                        innerSections.Add(itemModels);
                    }
                    else
                    {
                        // Otherwise the cells before the tablix are grouped into consecutive runs
                        // that share a ContainerModel, starting a new run whenever the container
                        // changes. A run holding one cell is marked as a child.
                        var itemCollection = parentSection.ItemModels.GetRange(minIndex, (innerindex - minIndex)).ToList();

                        ExcelSectionItemModel mainCollection = new ExcelSectionItemModel();
                        ExcelSectionItemModel firstSection = new ExcelSectionItemModel();
                        mainCollection.ContainerModel = firstSection.ContainerModel = itemCollection[0].ReportItemModel.ContainerModel;

                        foreach (var element in itemCollection)
                        {
                            if (element.ReportItemModel.ContainerModel != firstSection.ContainerModel)
                            {
                                if (mainCollection.InnerSectionModels == null)
                                    mainCollection.InnerSectionModels = new List<ExcelSectionItemModel>();
                                firstSection.IsChildModel = firstSection.ItemModels.Count == 1;
                                mainCollection.InnerSectionModels.Add(firstSection);
                                firstSection = new ExcelSectionItemModel { ContainerModel = element.ReportItemModel.ContainerModel };
                            }
                            firstSection.ItemModels.Add(element);
                            // The last cell closes the current run. If the container never
                            // changed, that run's cells go straight into mainCollection and no
                            // inner sections are created.
                            if (element == itemCollection.Last())
                            {
                                firstSection.IsChildModel = firstSection.ItemModels.Count == 1;
                                if (mainCollection.InnerSectionModels != null) mainCollection.InnerSectionModels.Add(firstSection);
                                else
                                {
                                    mainCollection.ContainerModel = firstSection.ContainerModel;
                                    mainCollection.ItemModels.AddRange(firstSection.ItemModels);
                                    mainCollection.IsChildModel = firstSection.IsChildModel;
                                }
                            }
                        }

                        innerSections.Add(mainCollection);
                        ExcelSectionItemModel itemModel = new ExcelSectionItemModel()
                        {
                            IsChildModel = true
                        };
                        // The tablix cell itself forms a separate child section.
                        itemModel.ItemModels.Add(parentSection.ItemModels.ElementAt(innerindex));
                        innerSections.Add(itemModel);

                        // Every section collected so far is rebased to Top 0. Sections already
                        // rebased stay the same, because their smallest Top is already 0.
                        foreach (var section in innerSections)
                        {
                            if (section.InnerSectionModels != null)
                            {
                                foreach (var innerSection in section.InnerSectionModels)
                                {
                                    this.UpdateChildModelsTop(innerSection, true);
                                }
                            }
                            else
                            {
                                this.UpdateChildModelsTop(section, true);
                            }
                        }
                    }

                    // The next segment starts right after this tablix cell.
                    minIndex = innerindex + 1;
                }

                // Cells after the last tablix form a final section with the default child flag.
                if (minIndex < parentSection.ItemModels.Count)
                {
                    ExcelSectionItemModel itemModel = new ExcelSectionItemModel()
                    {
                        ItemModels = parentSection.ItemModels.GetRange(minIndex, parentSection.ItemModels.Count - minIndex).ToList()
                    };

                    innerSections.Add(itemModel);
                }
            }
            else
            {
                innerSections.Add(parentSection);
            }

            return innerSections;
        }

        /// <summary>
        /// This method add a new models collection in the excelSectionItemModel
        /// </summary>
        /// <returns>Index of the container added newly as integer</returns>
        private int AddSectionCollection()
        {
            // Callers keep the returned index to add cells to this section, even after later
            // sections are appended.
            sectionItemModel.Add(new ExcelSectionItemModel());
            return sectionItemModel.Count - 1;
        }

        /// <summary>
        /// Updating column index and column span of excel layout cell models.
        /// </summary>
        /// <param name="reportItemCellModels"></param>
        internal void UpdateSectionColumns(List<ExcelLayoutCellModel> reportItemCellModels)
        {
            // Assigns ColumnIndex (1-based) and ColumnSpan to non-tablix cells, one RowIndex at a
            // time from the smallest to the largest, each row in Left order. It reads
            // columnWidths, so UpdateLayoutWidths must run first.
            IEnumerable<ExcelLayoutCellModel> cellModels = reportItemCellModels.Where(model => model.ModelType != ModelType.TablixModel);
            if (cellModels.Count() > 0)
            {
                int minRowIndex = cellModels.Min(model => model.RowIndex);
                int maxRowIndex = cellModels.Max(model => model.RowIndex);

                int count = 0;
                do
                {
                    IOrderedEnumerable<ExcelLayoutCellModel> collection = cellModels.Where(model => model.RowIndex == minRowIndex).OrderBy(model => model.Left);

                    foreach (ExcelLayoutCellModel excelLayoutCellModel in collection)
                    {
                        int colSpanCnt = 0;
                        int colIndex = 1;
                        double columnDifferenceAvailable = 0;
                        // Sums widths until the total reaches the cell's Left. If the total passes
                        // Left while Left is nearer the previous column start, it steps back one
                        // column. With widths of 100, Left 130 gives column 2 and Left 160 gives
                        // column 3.
                        foreach (double columnWidth in columnWidths)
                        {
                            if (columnDifferenceAvailable == excelLayoutCellModel.Left)
                                break;
                            else if (columnDifferenceAvailable > excelLayoutCellModel.Left && columnDifferenceAvailable - columnWidth + (columnWidth / 2) > excelLayoutCellModel.Left)
                            {
                                colIndex--;
                                columnDifferenceAvailable = columnDifferenceAvailable - columnWidth;
                                break;
                            }

                            columnDifferenceAvailable = columnDifferenceAvailable + columnWidth;
                            colIndex++;
                        }
                        // A Left past the last column leaves colIndex at Count+1, so the span loop
                        // does not run and the span stays 0.
                        columnDifferenceAvailable = 0;
                        // ColumnSpan counts the columns the width covers beyond the first. With
                        // widths of 100, Width 200 gives 1 and Width 300 gives 2.
                        for (int index = colIndex - 1; index < columnWidths.Count; index++)
                        {
                            columnDifferenceAvailable = columnDifferenceAvailable + columnWidths[index];
                            if (columnDifferenceAvailable == excelLayoutCellModel.Width)
                                break;
                            else if (colSpanCnt > 0 && columnDifferenceAvailable > excelLayoutCellModel.Width
                                && (columnDifferenceAvailable - columnWidths[index] + (columnWidths[index] / 2) > excelLayoutCellModel.Width))
                            {
                                colSpanCnt--;
                                break;
                            }
                            else if (columnDifferenceAvailable < excelLayoutCellModel.Width)
                            {
                                colSpanCnt++;
                            }
                        }

                        excelLayoutCellModel.ColumnIndex = colIndex;
                        excelLayoutCellModel.ColumnSpan = colSpanCnt;
                    }

                    if (collection.Count() > 0)
                    {
                        count++;
                    }
                } while (count <= cellModels.Count() && ++minRowIndex <= maxRowIndex);
            }
        }

        /// <summary>
        /// Recomputes only ColumnSpan from the existing 1-based ColumnIndex, so columnWidths is
        /// read at index - 1. It also counts a column when the width reaches past three quarters of
        /// it, and a negative result is stored as 0. With widths of 100, starting at column 1,
        /// Width 300 gives 2.
        /// </summary>
        internal void UpdateCellModelIndexes(ExcelLayoutCellModel reportModel)
        {
            int colSpanCnt = 0;
            double columnDifferenceAvailable = 0;
            for (int index = reportModel.ColumnIndex; index - 1 < columnWidths.Count; index++)
            {
                columnDifferenceAvailable = columnDifferenceAvailable + columnWidths[index - 1];
                if (columnDifferenceAvailable == reportModel.Width)
                    break;
                else if (columnDifferenceAvailable > reportModel.Width
                    && (columnDifferenceAvailable - columnWidths[index - 1] + (columnWidths[index - 1] / 2) > reportModel.Width))
                {
                    colSpanCnt--;
                    break;
                }
                else if (columnDifferenceAvailable < reportModel.Width)
                {
                    colSpanCnt++;
                }
                else if (columnDifferenceAvailable - columnWidths[index - 1] + (columnWidths[index - 1] / 4 * 3) < reportModel.Width)
                {
                    colSpanCnt++;
                }
            }

            reportModel.ColumnSpan = colSpanCnt < 0 ? 0 : colSpanCnt;
        }

        /// <summary>
        /// Updating RowIndex and RowSpan of excel layout cell models and returns row height collection.
        /// </summary>
        /// <param name="reportItemCellModels"></param>
        public List<double> UpdateSectionRowHeights(List<ExcelLayoutCellModel> reportItemCellModels, bool isChildModel)
        {
            // Builds row heights for the non-tablix cells and sets their RowIndex (1-based) and
            // RowSpan, where RowSpan counts extra rows. A single cell is split into 409-unit rows;
            // Height 900 gives 409, 409, 82 with RowSpan 2.
            rowHeights.Clear();
            List<double> heights = new List<double>();
            IEnumerable<ExcelLayoutCellModel> cellModels = reportItemCellModels.Where(model => model.ModelType != ModelType.TablixModel);

            int cellModelCnt = cellModels.Count();
            if (cellModelCnt > 0)
            {
                if (cellModelCnt == 1)
                {
                    double height = cellModels.First().Height;
                    while (height > maxRowSpanValue)
                    {
                        heights.Add(maxRowSpanValue);
                        height = height - maxRowSpanValue;
                    }

                    heights.Add(height);
                    cellModels.First().RowIndex = 1;
                    cellModels.First().RowSpan = heights.Count() - 1;
                }
                else
                {
                    int count = 0;
                    int rowIndex = 1;
                    double rowDiff = 0;
                    // Starts from the first cell in list order and finds the next current cell by
                    // Top. Cells whose Top lies inside the current cell's vertical range share its
                    // row, and the row height is the tallest of them.
                    ExcelLayoutCellModel currentModel = cellModels.First();
                    int eleCount = 0;

                    do
                    {
                        if (currentModel != null)
                        {
                            IEnumerable<ExcelLayoutCellModel> eleModels = cellModels.Where(model => model != currentModel && model.Top >= currentModel.Top && model.Top < (currentModel.Top + currentModel.Height));
                            double height = currentModel.Height;
                            if (eleModels.Count() > 0)
                            {
                                var eleHeight = eleModels.Max(model => model.Height);
                                if (eleHeight > height)
                                    height = eleHeight;
                            }

                            while (height > maxRowSpanValue)
                            {
                                heights.Add(maxRowSpanValue);
                                height = height - maxRowSpanValue;
                            }

                            heights.Add(height);
                            currentModel.RowIndex = rowIndex;
                            currentModel.RowSpan = heights.Count() - rowIndex;
                            count++;

                            foreach (var rowModel in eleModels)
                            {
                                rowModel.RowIndex = currentModel.RowIndex;
                                rowModel.RowSpan = currentModel.RowSpan;
                                count++;
                            }

                            // The next current cell is the first, in list order, whose Top is at
                            // or below the current Top plus the row height worked out above. A
                            // vertical gap becomes its own row unless isChildModel is true. For
                            // example, A (Top 0, Height 20), B (Top 10, Height 30) and C (Top 60,
                            // Height 15) give heights 30, 30, 15: A and B share row 1, and C gets
                            // row 3.
                            rowDiff = (currentModel.Top + height);
                            currentModel = cellModels.Where(model => model != currentModel && model.Top >= rowDiff).FirstOrDefault();
                            if (currentModel != null && currentModel.Top - rowDiff > 0 && !isChildModel)
                            {
                                heights.Add(currentModel.Top - rowDiff);
                            }

                            rowIndex = heights.Count() + 1;
                            // When no next cell is found and exactly one cell remains unplaced,
                            // the last cell in the list gets its own rows.
                            if (currentModel == null && count + 1 == cellModelCnt)
                            {
                                height = cellModels.Last().Height;
                                while (height > maxRowSpanValue)
                                {
                                    heights.Add(maxRowSpanValue);
                                    height = height - maxRowSpanValue;
                                }

                                heights.Add(height);
                                cellModels.Last().RowIndex = rowIndex;
                                cellModels.Last().RowSpan = heights.Count() - rowIndex;
                                rowIndex = heights.Count() + 1;
                                count++;
                            }
                        }

                        // The loop also stops after cellModelCnt + 1 passes, even if some cells
                        // were never placed.
                        eleCount++;
                    } while (eleCount <= cellModelCnt && count < cellModelCnt);
                }
            }

            // The cleared list is replaced by the new one, and the same list is returned.
            this.rowHeights = heights;

            return heights;
        }

        /// <summary>
        /// Divides MaxModelWidth into MaxColumCount equal columns, or into 10 when no tablix raised
        /// that count; MaxModelWidth 600 with 4 columns gives 150 each. It returns the helper's own
        /// list, which the next call clears and refills.
        /// </summary>
        internal List<double> UpdateLayoutWidths()
        {
            bool roundMeasure = this.PageModelFactory.Model.RoundLayoutMeasures;
            this.columnWidths.Clear();
            if (MaxColumCount > 0)
            {
                var colWidth = MaxModelWidth / MaxColumCount;
                for (int i = 0; i < MaxColumCount; i++)
                {
                    columnWidths.Add(ReportUtil.GetRoundValue(roundMeasure, colWidth, 0));
                }
            }
            else
            {
                var colWidth = MaxModelWidth / 10;
                for (int i = 0; i < 10; i++)
                {
                    columnWidths.Add(ReportUtil.GetRoundValue(roundMeasure, colWidth, 0));
                }
            }

            return columnWidths;
        }

        /// <summary>
        /// Recursively walks sections and their InnerSectionModels, raising MaxModelWidth to the
        /// largest cell TotalWidth. It never lowers the value, so results add up across header,
        /// body and pages.
        /// </summary>
        internal void UpdateMaxPageWidth(List<ExcelSectionItemModel> cellModels)
        {
            if (cellModels != null)
            {
                foreach (var containermodel in cellModels)
                {
                    if (containermodel.ItemModels != null)
                    {
                        foreach (var model in containermodel.ItemModels)
                        {
                            if (model.TotalWidth > MaxModelWidth)
                                MaxModelWidth = model.TotalWidth;
                        }
                    }

                    if (containermodel.InnerSectionModels != null && containermodel.InnerSectionModels.Count > 0)
                        UpdateMaxPageWidth(containermodel.InnerSectionModels);
                }
            }
        }

        #endregion Methods
    }
}
