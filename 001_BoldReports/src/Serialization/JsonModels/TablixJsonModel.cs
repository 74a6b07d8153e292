/*
 * Turns a laid-out tablix model into the serializable shape the viewer renders for one page.
 * GetModel picks the page's visible rows and columns from the print or web page sizes, copies the
 * tablix's own size, position and styles, then walks every visible row and column to build a
 * CellInfo grid. Merged cells are resolved per row from the covered cell ranges, and spans are
 * recounted against what is visible on the page. Each cell's item goes to the JSON model that
 * matches its type. The object GetModel is called on keeps the paging state, while the new
 * instance it returns carries the output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BoldReports.RDL;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Layout;
using BoldReports.Web;

namespace BoldReports.Serialization.JsonModels
{
    /// <summary>
    /// Provides the data to generate a series of rows and cells to be rendered.
    /// </summary>
    public class TablixJsonModel : ReportItemBaseModel
    {
        /// <summary>
        /// Set by GetModel. PageCount, PageSizes and GetPage all read it, so they only give
        /// meaningful results after GetModel has run on this object.
        /// </summary>
        private TablixModel tablixModel;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is print mode.
        /// </summary>
        internal bool IsPrintMode { get; set; }

        /// <summary>
        /// String Parent Report Item Name.
        /// </summary>
        internal string ParentName { get; set; }

        /// <summary>
        /// String PageName.
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating tooltip.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Position in PageSizes of the tablix page being rendered. GetModel fills it from the
        /// tablix model for the current report page, and it then indexes the print or web page
        /// list.
        /// </summary>
        private int pageIndex;
        /// <summary>
        /// Gets or sets a value indicating the page index.
        /// </summary>
        public int PageIndex
        {
            get
            {
                return pageIndex;
            }

            set
            {
                pageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the current page.
        /// </summary>
        internal int CurrentPage { get; set; }

        /// <summary>
        /// Return the number of pages available for the current item.
        /// </summary>
        internal int PageCount
        {
            get
            {
                // Print and web layouts keep separate page lists, so the count comes from
                // whichever list matches IsPrintMode.
                if (IsPrintMode)
                {
                    return tablixModel.PrintPageSizes.Count;
                }
                else
                {
                    return tablixModel.PageSizes.Count;
                }
            }
        }

        /// <summary>
        /// Gets a collection of information related to the rendering characteristics of repeating rows.
        /// </summary>
        internal List<TablixPageInfo> PageSizes
        {
            get
            {
                // Returns the live list from the tablix model without copying, chosen by
                // IsPrintMode the same way as PageCount.
                if (IsPrintMode)
                {
                    return tablixModel.PrintPageSizes;
                }
                else
                {
                    return tablixModel.PageSizes;
                }
            }
        }

        /// <summary>
        /// Maps a report page number to the tablix page it belongs to through the BelongsTo lookup
        /// of the print or web page info. The page must be a key in that lookup.
        /// </summary>
        internal int GetPage(int page)
        {
            if (IsPrintMode)
            {
                return tablixModel.PrintPageInfo.BelongsTo[page];
            }
            else
            {
                return tablixModel.PageInfo.BelongsTo[page];
            }
        }

        /// <summary>
        /// One array per visible row, each sized to the page's visible column count. It stays null
        /// in client export mode, where no grid is built.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819: Properties should not return arrays")]
        public CellInfo[][] CellModels { get; set; }

        /// <summary>
        /// Filled from the Size of each visible column on the page, in the same order as the
        /// columns of CellModels.
        /// </summary>
        public List<double> ColWidths { get; set; }

        /// <summary>
        /// Filled one entry per visible row from the row's Size, in step with the rows of
        /// CellModels.
        /// </summary>
        public List<double> RowHeights { get; set; }

        public List<CoveredRanges> CoveredRanges { get; set; }

        public BorderVal Border { get; set; }

        public string BackgroundColor { get; set; }

        public string BackgroundImageSrc { get; set; }

        public string BackgroundImageFormat { get; set; }

        public StyleEval StyleVal { get; set; }

        public string VerticalAlign { get; set; }

        public string TextAlign { get; set; }

        public string LineHeight { get; set; }

        public ThicknessExval Padding { get; set; }

        /// <summary>
        /// Number of visible rows on the page, which is the length of CellModels when the grid is
        /// built.
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// Index range of the row headers, obtained from the tablix model with the argument true.
        /// ColHeaderRange uses false.
        /// </summary>
        public HeaderRange RowHeaderRange { get; set; }

        public HeaderRange ColHeaderRange { get; set; }

        /// <summary>
        /// Number of visible columns on the page, matching ColWidths and each row array of
        /// CellModels.
        /// </summary>
        public int ColumnCount { get; set; }

        /// <summary>
        /// Returns corresponding JSON serialized model object.
        /// </summary>
        /// <param name="model">Specifies ItemModel instance.</param>
        /// <param name="isPrintMode">Specifies isPrintMode.</param>
        /// <param name="pageno">Specifies page number.</param>
        /// <returns>Serialized item instance.</returns>
        internal ReportItemBaseModel GetModel(IReportItemModeler model, bool isPrintMode, int pageno, List<object> visualModels)
        {
            // The result is a fresh instance. The properties set on this object just below (print
            // mode, current page, page index, tablix model) are working state that the page
            // lookups and nested cell models read during the build.
            TablixJsonModel instance = new TablixJsonModel();
            // Appends rather than assigns. A ParentName already seeded by an enclosing tablix
            // gains this tablix's name, which chains nested names together.
            ParentName += model.Name;
            IsPrintMode = isPrintMode;
            CurrentPage = pageno;
            tablixModel = model as TablixModel;

            instance.PageName = model.PageName;
            // Resolves which tablix page the current report page maps to, in the print or web
            // view. Every later PageSizes lookup relies on this index.
            PageIndex = tablixModel.GetPage(CurrentPage, IsPrintMode ? ReportItemViewMode.Print : ReportItemViewMode.Web);

            // Fixed type tag that marks the serialized item as a tablix for the renderer.
            instance.ItemType = "TablixModel";
            instance.Name = model.Name;
            instance.ItemName = model.ItemName;
            instance.Hidden = model.Hidden;
            // Image embedding follows the setting of the object doing the build, not anything on
            // the model.
            instance.EmbedImageData = this.EmbedImageData;
            instance.ErrorInformation = model.ErrorInformation;
            instance.Bookmark = tablixModel.Bookmark;


            // The tooltip is copied only when the report item exists and has non-empty text, so it
            // stays null otherwise.
            if (model.ReportItem != null && !string.IsNullOrEmpty(model.ReportItem.ToolTip))
                instance.ToolTip = model.ReportItem.ToolTip;

            // When the model reports an error, the result carries only the error details plus the
            // model's actual size and position. No styles or cells are produced.
            if (model.HasError(instance.ErrorInformation))
            {
                instance.Height = model.ActualHeight;
                instance.Width = model.ActualWidth;
                instance.Left = model.Left;
                instance.Top = model.Top;
                instance.IsTablixChild = model.IsTablixChild;
                return instance;
            }

            // PageIndex must be a valid index into the page list. The null check on the entry
            // covers pages with no size info, which leave Height and Width unset.
            if (PageSizes != null && PageSizes[PageIndex] != null)
            {
                instance.Height = PixelUtil.GetPixel(PageSizes[PageIndex].Height);
                instance.Width = PixelUtil.GetPixel(PageSizes[PageIndex].Width);
            }

            // Kept in a local so the cell loop below can work from the page's row and column index
            // lists. A null here skips the grid entirely.
            TablixPageInfo tablixPageInfo = PageSizes != null ? PageSizes[PageIndex] : null;

            // Position comes from the tablix model for this page and view mode, so a tablix split
            // across pages can sit at a different offset on each.
            ReportItemLocationInfo location = tablixModel.GetMargin(PageIndex, IsPrintMode ? ReportItemViewMode.Print : ReportItemViewMode.Web);
            instance.Left = location.Left;
            instance.Top = location.Top;
            instance.IsTablixChild = tablixModel.IsTablixChild;
            // A tablix nested in another tablix, but not marked as an inner child, takes its size
            // from the location info instead of the page size set above.
            if (tablixModel.IsTablixChild && !tablixModel.IsTablixInnerChild)
            {
                instance.Height = location.Height;
                instance.Width = location.Width;
            }

            // To enable use styles while resize the window in Web viewer, we skipped the styles when its creating for client
            if (tablixModel != null && !IsClientExport)
            {
                // Style and font holders are created up front so the optional font settings below
                // can be assigned without null checks.
                instance.StyleVal = new StyleEval();
                instance.StyleVal.Font = new FontEval();
                // Each style is copied only when its evaluated value is present. Anything left
                // unset stays null in the output.
                if (tablixModel.BackGroundColorExpVal != null)
                    instance.BackgroundColor = tablixModel.BackGroundColorExpVal;

                if (tablixModel.BorderExpVal != null)
                    instance.Border = GetBorderModel(tablixModel.BorderExpVal);
                if (tablixModel.FontFamilyExpVal != null)
                    instance.StyleVal.Font.FontFamily = tablixModel.FontFamilyExpVal.ToString();
                if (tablixModel.FontSizeExpVal != null)
                {
                    double fontsize = tablixModel.FontSizeExpVal;
                    instance.StyleVal.Font.FontSize = (double?)tablixModel.FontSizeExpVal;
                }

                if (tablixModel.FontStyleExpVal != null)
                {
                    instance.StyleVal.Font.FontStyle = tablixModel.FontStyleExpVal.ToString();
                }

                if (tablixModel.FontWeightExpVal != null)
                {
                    instance.StyleVal.Font.FontWeight = tablixModel.FontWeightExpVal.ToString();
                }

                // Text decoration and color are applied at tablix level only when the data source
                // is empty, the case where the tablix itself shows text and not its cells.
                if (tablixModel.IsEmptyDataSource)
                {
                    if (tablixModel.TextDecorationExpVal != null)
                    {
                        // The comparison is done in lower case. For example "Underline" or
                        // "baseline" both become "underline", and "LineThrough" becomes
                        // "line-through". Any unrecognized value becomes "none".
                        string decoration = tablixModel.TextDecorationExpVal.ToLower();
                        if (decoration == "underline" || decoration == "baseline")
                        {
                            instance.StyleVal.TextDecoration = "underline";
                        }
                        else if (decoration == "overline")
                        {
                            instance.StyleVal.TextDecoration = "overline";
                        }
                        else if (decoration == "strikethrough" || decoration == "linethrough")
                        {
                            instance.StyleVal.TextDecoration = "line-through";
                        }
                        else
                        {
                            instance.StyleVal.TextDecoration = "none";
                        }
                    }
                    if (tablixModel.ColorExpVal != null)
                        instance.StyleVal.TextColor = tablixModel.ColorExpVal;
                }

                // A "default" vertical alignment, in any letter case, is sent as "middle". Any
                // other value is passed through unchanged.
                if (tablixModel.VerticalAlignmentExpVal != null)
                    instance.VerticalAlign = tablixModel.VerticalAlignmentExpVal.ToString().ToLower() == "default" ? "middle" : tablixModel.VerticalAlignmentExpVal.ToString();

                if (tablixModel.LineHeightExpVal != null)
                    instance.LineHeight = PixelUtil.GetPixelString(tablixModel.LineHeightExpVal);

                // A new thickness object is created, and only the sides that have a value are
                // converted to pixels. Missing sides keep the object's defaults.
                if (tablixModel.PaddingExpVal != null)
                {
                    instance.Padding = new ThicknessExval();
                    if (tablixModel.PaddingExpVal.Top != null)
                        instance.Padding.Top = PixelUtil.GetPixel(tablixModel.PaddingExpVal.Top);
                    if (tablixModel.PaddingExpVal.Right != null)
                        instance.Padding.Right = PixelUtil.GetPixel(tablixModel.PaddingExpVal.Right);
                    if (tablixModel.PaddingExpVal.Bottom != null)
                        instance.Padding.Bottom = PixelUtil.GetPixel(tablixModel.PaddingExpVal.Bottom);
                    if (tablixModel.PaddingExpVal.Left != null)
                        instance.Padding.Left = PixelUtil.GetPixel(tablixModel.PaddingExpVal.Left);
                }

                // The image source is resolved through the report model. The format is "svg" only
                // when a format is given and maps to SVG; a missing or other format yields "png".
                if (tablixModel.BackgroundImageExpVal != null)
                {
                    instance.BackgroundImageSrc = GetEmbeddedImageResource(tablixModel.BackgroundImageExpVal.ImageValue, tablixModel.Model);
                    instance.BackgroundImageFormat = tablixModel.BackgroundImageExpVal.ImageFormat != null && ReportUtil.GetImageFormat(tablixModel.BackgroundImageExpVal.ImageFormat).Equals(ImageFormats.Svg) ? "svg" : "png";
                }
            }

            // The cell grid is built only when the page has page info and at least one visible
            // column.
            if (tablixPageInfo != null && tablixPageInfo.ColumnIndices != null && tablixPageInfo.ColumnIndices.Count() > 0)
            {
                int rowCount = tablixPageInfo.RowIndices.Count();
                int columnCount = tablixPageInfo.ColumnIndices.Count();
                // Covered ranges describe merged areas for the visible rows and columns. The scan
                // below steps through them in list order and stops at the first range whose Top is
                // past the current row, so it relies on the list being ordered by Top.
                List<CoveredCellRange> coveredCellRanges = tablixModel.GetCoveredCellRanges(tablixPageInfo.RowIndices, tablixPageInfo.ColumnIndices);
                instance.RowCount = rowCount;
                instance.ColumnCount = columnCount;
                instance.RowHeaderRange = tablixModel.GetHeaderIndexRange(true);
                instance.ColHeaderRange = tablixModel.GetHeaderIndexRange(false);
                // Index of the last covered range already matched to a row. Each row resumes its
                // scan just after it, so earlier ranges are not rescanned.
                int j = -1;
                // In client export mode no widths, heights or cell grid are allocated. Only the
                // visualModels list receives output.
                if (!IsClientExport)
                {
                    instance.ColWidths = new List<double>();
                    instance.RowHeights = new List<double>();
                    for (int ColIndex = 0; ColIndex < columnCount; ColIndex++)
                    {
                        instance.ColWidths.Add(tablixPageInfo.ColumnIndices[ColIndex].Size);
                    }
                    instance.CellModels = new CellInfo[rowCount][];
                }

                for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                {
                    // Maps the page-relative row position to the row index in the tablix data,
                    // which is what covered ranges and cell data are keyed on.
                    int dataRowIndex = tablixPageInfo.RowIndices[rowIndex].Index;
                    List<CoveredCellRange> currentColumnCoveredCellRanges = new List<CoveredCellRange>();
                    if (coveredCellRanges != null && coveredCellRanges.Count > 0)
                    {
                        // Collects every covered range whose Top is this data row. For example,
                        // with range Tops 0,0,2,5 and data row 2, the third range is taken, j
                        // moves to 2, and the scan stops at the range with Top 5.
                        for (int k = j + 1; k < coveredCellRanges.Count; k++)
                        {
                            CoveredCellRange coveredCellRange = coveredCellRanges[k];
                            if (coveredCellRange.Top == dataRowIndex)
                            {
                                currentColumnCoveredCellRanges.Add(coveredCellRange);
                                j = k;
                            }
                            else if (coveredCellRange.Top > dataRowIndex)
                                break;
                        }
                        // Sorting by Left lets the column loop below consume this row's ranges in
                        // step with the columns, moving left to right.
                        if (currentColumnCoveredCellRanges.Count > 0)
                            currentColumnCoveredCellRanges.Sort((first, second) => first.Left.CompareTo(second.Left));
                    }
                    if (!IsClientExport)
                    {
                        instance.RowHeights.Add(tablixPageInfo.RowIndices[rowIndex].Size);
                        // Each row array has one slot per visible column, whatever the spans.
                        // Slots under a merged cell are still filled.
                        instance.CellModels[rowIndex] = new CellInfo[tablixPageInfo.ColumnIndices.Count];
                    }
                    int arrayIndex = 0;
                    // Position of the last range in currentColumnCoveredCellRanges used by a
                    // column of this row. The next column resumes after it.
                    int coveredCellRangeIndex = -1;
                    for (int colIndex = 0; colIndex < columnCount; colIndex++)
                    {
                        dataRowIndex = tablixPageInfo.RowIndices[rowIndex].Index;
                        bool showToggle = true;
                        int colSpan = 1;
                        int rowSpan = 1;
                        int serverColSpan = 0;
                        int serverRowSpan = 0;
                        // Page-relative column position mapped to the data column index used for
                        // cell data and covered range matching.
                        int dataColumnIndex = tablixPageInfo.ColumnIndices[colIndex].Index;
                        TablixCellInfo cellInfo = null;
                        // The guard compares the column position with the row's cell count before
                        // the row's cell list is indexed by the data column index.
                        if (arrayIndex < tablixModel.Data[dataRowIndex].CellInfo.Count)
                        {
                            // With virtual evaluation and a non-default page creation setting, the
                            // cell used for rendering is the object returned by CloneOnDemand, not
                            // the stored cell.
                            if (tablixModel.Model.EnableVirtualEvaluation && tablixModel.Model.PerformanceSetting != null && tablixModel.Model.PerformanceSetting.PageCreation != PageCreation.Default && tablixModel.Data[dataRowIndex].CellInfo[dataColumnIndex] != null)
                                cellInfo = tablixModel.Data[dataRowIndex].CellInfo[dataColumnIndex].CloneOnDemand("TablixJsonModel") as TablixCellInfo;
                            else
                                cellInfo = tablixModel.Data[dataRowIndex].CellInfo[dataColumnIndex];
                        }
                        if (!IsClientExport)
                            instance.CellModels[rowIndex][arrayIndex] = new CellInfo();
                        // Start as this position. A covered range below can redirect evaluation to
                        // the row and column of the cell that owns the merged area.
                        int originalDataRowIndex = dataRowIndex;
                        int originalDataColumnIndex = dataColumnIndex;
                        CoveredCellRange coveredRange = null;
                        // Only empty positions and header cells look for a covered range. The scan
                        // takes ranges whose Left equals this data column and stops at the first
                        // that does not; when several match, the last one wins.
                        if (cellInfo == null || cellInfo.IsHeader)
                        {
                            if (currentColumnCoveredCellRanges.Count > 0)
                            {
                                for (int k = coveredCellRangeIndex + 1; k < currentColumnCoveredCellRanges.Count; k++)
                                {
                                    if (currentColumnCoveredCellRanges[k].Left != dataColumnIndex)
                                        break;
                                    coveredRange = currentColumnCoveredCellRanges[k];
                                    coveredCellRangeIndex = k;
                                }
                            }
                        }
                        if (coveredRange != null)
                        {
                            cellInfo = coveredRange.CellInfo;
                            originalDataRowIndex = coveredRange.CellRowIndex;
                            originalDataColumnIndex = coveredRange.CellColumnIndex;
                            // showToggle turns off when this position is not the owning cell and
                            // the range's start row is recorded (not -1) and differs from this
                            // row. Only the start row then shows the toggle.
                            if (originalDataRowIndex != dataRowIndex || originalDataColumnIndex != dataColumnIndex)
                            {
                                if (coveredRange.CellStartRowIndex != dataRowIndex && coveredRange.CellStartRowIndex != -1)
                                    showToggle = false;
                            }
                            // The owning cell's item takes the full size of the merged area before
                            // it is evaluated and serialized.
                            cellInfo.ItemModel.Height = coveredRange.Height;
                            cellInfo.ItemModel.Width = coveredRange.Width;
                            // Taken together, the three branches copy each span from the range
                            // only when it is greater than 1. Otherwise it keeps the default of 1.
                            if (coveredRange.RowSpan > 1 && coveredRange.ColumnSpan > 1)
                            {
                                colSpan = coveredRange.ColumnSpan;
                                rowSpan = coveredRange.RowSpan;
                            }
                            else if (coveredRange.RowSpan > 1)
                            {
                                rowSpan = coveredRange.RowSpan;
                            }
                            else if (coveredRange.ColumnSpan > 1)
                            {
                                colSpan = coveredRange.ColumnSpan;
                            }
                        }

                        if (cellInfo != null)
                        {
                            if (cellInfo.ItemModel != null && cellInfo.ItemModel.HasCumulative)
                            {
                                // Picks the base count for cumulative expressions. Rows past
                                // DetailRowStartIndex use the current page's data index, others
                                // use the previous page's. The expression engine reads the value
                                // during evaluation.
                                double previousCondition = 0;
                                if (originalDataRowIndex > tablixModel.DetailRowStartIndex)
                                    previousCondition = tablixPageInfo.CurrentPageDataIndex;
                                else
                                    previousCondition = tablixPageInfo.PreviousPageDataIndex;
                                model.Model.ExpressionEngine.CumulativeRowCount = previousCondition;

                            }
                            // Virtual evaluation evaluates every cell. Otherwise only cells with
                            // cumulative expressions are evaluated again, here with the extra
                            // false argument.
                            if (tablixModel.Model.EnableVirtualEvaluation)
                                cellInfo.Evaluate(tablixModel, originalDataRowIndex, originalDataColumnIndex);
                            else if (cellInfo.ItemModel != null && cellInfo.ItemModel.HasCumulative)
                                cellInfo.Evaluate(tablixModel, originalDataRowIndex, originalDataColumnIndex, false);

                            // Under virtual evaluation, header cells that own a covered range get
                            // the range's size set again after evaluation, so the merged size is
                            // what gets serialized.
                            if (tablixModel.Model.EnableVirtualEvaluation && coveredRange != null && cellInfo.IsHeader && cellInfo.ItemModel != null)
                            {
                                cellInfo.ItemModel.Height = coveredRange.Height;
                                cellInfo.ItemModel.Width = coveredRange.Width;
                            }
                            // Spans from the cell itself are recounted for the visible page
                            // through GetVisibleCellSpan, starting at this page position. Each
                            // recounted span greater than 1 replaces the span taken from a covered
                            // range.
                            if (cellInfo.ColumnSpan > 1)
                            {
                                serverColSpan = tablixModel.GetVisibleCellSpan(colIndex, tablixPageInfo.ColumnIndices, cellInfo.ColumnSpan);
                            }
                            if (cellInfo.RowSpan > 1)
                            {
                                serverRowSpan = tablixModel.GetVisibleCellSpan(rowIndex, tablixPageInfo.RowIndices, cellInfo.RowSpan);
                            }
                            if (serverRowSpan > 1 && serverColSpan > 1)
                            {
                                colSpan = serverColSpan;
                                rowSpan = serverRowSpan;
                            }
                            else if (serverRowSpan > 1)
                            {
                                rowSpan = serverRowSpan;
                            }
                            else if (serverColSpan > 1)
                            {
                                colSpan = serverColSpan;
                            }
                            // Span, fixed-data flag and border are written for every non-null
                            // cell, before the item model itself is produced.
                            if (!IsClientExport)
                            {
                                instance.CellModels[rowIndex][arrayIndex].ColSpan = colSpan;
                                instance.CellModels[rowIndex][arrayIndex].RowSpan = rowSpan;
                                instance.CellModels[rowIndex][arrayIndex].FixedData = cellInfo.FixedData;
                                if (cellInfo.Border != null)
                                    instance.CellModels[rowIndex][arrayIndex].Border = GetBorderModel(cellInfo.Border);
                            }
                            if (cellInfo.ItemModel != null)
                            {
                                // A failure while building one cell's item is logged and added to
                                // the report's exception details with the item's name. The loop
                                // then continues with the next cell, so one bad item does not stop
                                // the page.
                                try
                                {
                                    // Text boxes, images, custom report items and lines are
                                    // produced only for the grid. In client export mode they are
                                    // skipped.
                                    if (cellInfo.ItemModel.ModelType == ModelType.TextBoxModel && !IsClientExport)
                                    {
                                        TextBoxJsonModel textInstance = new TextBoxJsonModel();
                                        textInstance.IsClient = IsClient;
                                        textInstance.EmbedImageData = EmbedImageData;
                                        textInstance.ResourceHandler = this.ResourceHandler;
                                        textInstance.ShowToggle = showToggle;
                                        instance.CellModels[rowIndex][arrayIndex].ItemModel = textInstance.GetModel(cellInfo.ItemModel, IsPrintMode, CurrentPage);
                                        TextboxModel textModel = cellInfo.ItemModel as TextboxModel;
                                        // Toggle and interactive sort text boxes need extra client
                                        // info tied to this tablix, so that toggling can update
                                        // linked items elsewhere in the report.
                                        if (textModel.IsToggle || textModel.HasUserSort)
                                        {
                                            // Need to updated linked charts across the report to toggle the charts visibility.
                                            textInstance.UpdateClientInfo(instance.CellModels[rowIndex][arrayIndex].ItemModel as TextBoxJsonModel, textModel, tablixModel, tablixModel.Name);
                                        }
                                        // The helper is disposed right after use. The built item
                                        // model stays referenced from the grid cell.
                                        textInstance.Dispose();
                                        textInstance = null;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.ImageModel && !IsClientExport)
                                    {
                                        ImageJsonModel imageInstance = new ImageJsonModel();
                                        imageInstance.IsClient = IsClient;
                                        imageInstance.EmbedImageData = EmbedImageData;
                                        imageInstance.ResourceHandler = this.ResourceHandler;
                                        instance.CellModels[rowIndex][arrayIndex].ItemModel = imageInstance.GetModel(cellInfo.ItemModel, IsPrintMode);
                                        imageInstance.Dispose();
                                        imageInstance = null;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.CustomReportItemModel && !IsClientExport)
                                    {
                                        CustomReportItemJsonModel customReportItemInstance = new CustomReportItemJsonModel();
                                        customReportItemInstance.IsClient = IsClient;
                                        customReportItemInstance.EmbedImageData = EmbedImageData;
                                        customReportItemInstance.ResourceHandler = this.ResourceHandler;
                                        instance.CellModels[rowIndex][arrayIndex].ItemModel = customReportItemInstance.GetModel(cellInfo.ItemModel, IsPrintMode);
                                        customReportItemInstance.Dispose();
                                        customReportItemInstance = null;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.RectangleModel || cellInfo.ItemModel.ModelType == ModelType.SubReportModel)
                                    {
                                        RectangleJsonModel rectangleInstance = new RectangleJsonModel()
                                        {
                                            IsClient = IsClient,
                                            IsClientExport = IsClientExport,
                                            EmbedImageData = EmbedImageData,
                                            ResourceHandler = this.ResourceHandler,
                                            IsPrintMode = this.IsPrintMode,
                                            CurrentPage = this.CurrentPage
                                        };
                                        // Builds a position-scoped name from this tablix's name
                                        // and the cell position. For example, ParentName "Table1"
                                        // at row 2, column 3 gives "Table1~2x3^".
                                        rectangleInstance.ParentName = rectangleInstance.ParentName + ParentName + "~" + rowIndex + "x" + arrayIndex + "^";

                                        // A result of -1 means the item is not on the current
                                        // page. For a corner cell, the first page the item belongs
                                        // to is used instead.
                                        rectangleInstance.PageIndex = cellInfo.ItemModel.GetPage(CurrentPage, IsPrintMode ? ReportItemViewMode.Print : ReportItemViewMode.Web);
                                        if (rectangleInstance.PageIndex == -1 && tablixModel.IsCorenerCell(cellInfo.ItemModel))
                                            rectangleInstance.PageIndex = IsPrintMode ? cellInfo.ItemModel.PrintPageInfo.BelongsTo.Values.First() : cellInfo.ItemModel.PageInfo.BelongsTo.Values.FirstOrDefault();

                                        // In client export mode the rectangle is given its
                                        // container model directly, and its inner report items are
                                        // added to visualModels. Otherwise its model goes into the
                                        // grid.
                                        if (IsClientExport)
                                        {
                                            rectangleInstance._containerModel = cellInfo.ItemModel as ContainerItemModel;
                                            rectangleInstance.InnerReportItems(visualModels);
                                        }
                                        else
                                        {
                                            instance.CellModels[rowIndex][arrayIndex].ItemModel = rectangleInstance.GetModel(cellInfo.ItemModel, IsPrintMode, CurrentPage);
                                            rectangleInstance.InnerReportItems(null);
                                        }
                                        rectangleInstance.Dispose();
                                        rectangleInstance = null;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.TablixModel)
                                    {
                                        // A nested tablix gets a fresh instance carrying client
                                        // flags and paging state. Its grid is built only outside
                                        // client export, passing a null visual model list.
                                        TablixJsonModel tablixInstance = new TablixJsonModel() { IsClient = IsClient, EmbedImageData = EmbedImageData, IsClientExport = this.IsClientExport };
                                        // Uses the data row index and column position for the
                                        // nested name, e.g. "Table1~7x0^" for data row 7, first
                                        // column.
                                        tablixInstance.ParentName = tablixInstance.ParentName + ParentName + "~" + dataRowIndex + "x" + arrayIndex + "^";
                                        tablixInstance.ResourceHandler = this.ResourceHandler;
                                        tablixInstance.CurrentPage = this.CurrentPage;
                                        tablixInstance.PageIndex = cellInfo.ItemModel.GetPage(CurrentPage, IsPrintMode ? ReportItemViewMode.Print : ReportItemViewMode.Web);
                                        if (!IsClientExport)
                                        {
                                            instance.CellModels[rowIndex][arrayIndex].ItemModel = tablixInstance.GetModel(cellInfo.ItemModel, IsPrintMode, CurrentPage, null);
                                        }
                                        tablixInstance.Dispose();
                                        tablixInstance = null;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.ChartModel)
                                    {
                                        ChartJsonModel chartInstance = new ChartJsonModel();
                                        chartInstance.IsClient = this.IsClient;
                                        chartInstance.EmbedImageData = this.EmbedImageData;
                                        chartInstance.ResourceHandler = this.ResourceHandler;
                                        // In client export mode chart models are added to the
                                        // caller's visualModels list instead of the grid.
                                        if (IsClientExport)
                                        {
                                            ReportItemBaseModel model1 = chartInstance.GetModel(cellInfo.ItemModel, IsPrintMode);
                                            visualModels.Add(model1);
                                        }
                                        else
                                        {
                                            instance.CellModels[rowIndex][arrayIndex].ItemModel = chartInstance.GetModel(cellInfo.ItemModel, IsPrintMode);
                                        }
                                        chartInstance.Dispose();
                                        chartInstance = null;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.GaugeModel)
                                    {
                                        // Inside a web browser model a gauge cell is skipped
                                        // entirely. The position counter still advances, the grid
                                        // slot keeps an empty CellInfo, and no evaluation cleanup
                                        // runs for it.
                                        if (cellInfo.ItemModel.Model.IsWebBrowser)
                                        {
                                            arrayIndex++;
                                            continue;
                                        }
                                        GaugeJsonModel gaugeInstance = new GaugeJsonModel();
                                        gaugeInstance.IsClient = this.IsClient;
                                        gaugeInstance.EmbedImageData = this.EmbedImageData;
                                        gaugeInstance.ResourceHandler = this.ResourceHandler;
                                        // Gauges follow the chart pattern: into visualModels in
                                        // client export mode, otherwise into the grid.
                                        if (IsClientExport)
                                        {
                                            ReportItemBaseModel model1 = gaugeInstance.GetModel(cellInfo.ItemModel, IsPrintMode);
                                            visualModels.Add(model1);
                                        }
                                        else
                                        {
                                            instance.CellModels[rowIndex][arrayIndex].ItemModel = gaugeInstance.GetModel(cellInfo.ItemModel, IsPrintMode);
                                        }
                                        gaugeInstance.Dispose();
                                        gaugeInstance = null;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.LineModel && !IsClientExport)
                                    {
                                        LineJsonModel lineInstance = new LineJsonModel();
                                        lineInstance.IsClient = IsClient;
                                        lineInstance.EmbedImageData = EmbedImageData;

                                        instance.CellModels[rowIndex][arrayIndex].ItemModel = lineInstance.GetModel(cellInfo.ItemModel, IsPrintMode);
                                        lineInstance.Dispose();
                                        lineInstance = null;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.MapModel)
                                    {
                                        MapJsonModel mapInstance = new MapJsonModel();
                                        mapInstance.IsClient = IsClient;
                                        mapInstance.EmbedImageData = EmbedImageData;
                                        mapInstance.ResourceHandler = this.ResourceHandler;
                                        // Maps follow the same pattern as charts and gauges.
                                        if (IsClientExport)
                                        {
                                            ReportItemBaseModel model1 = mapInstance.GetModel(cellInfo.ItemModel, IsPrintMode);
                                            visualModels.Add(model1);
                                        }
                                        else
                                        {
                                            instance.CellModels[rowIndex][arrayIndex].ItemModel = mapInstance.GetModel(cellInfo.ItemModel, IsPrintMode);
                                        }
                                        mapInstance.Dispose();
                                        mapInstance = null;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ReportUtil.LogUnknownException(model.Model?.CommonProperties,"RE0581","Tablix -" + cellInfo.ItemModel.Name, ex, "GetModel", "TablixJsonModel");
                                    tablixModel.Model.ExceptionDetails.Add(new ErrorInformation() { Message = "Unable to load Tablix Inner Reportitem " + cellInfo.ItemModel.Name + " Getting following error : " + ex.Message });
                                }
                                // A cell spanning columns gets the summed width of the visible
                                // columns it covers. For example, sizes 50 and 70 with colSpan 2
                                // give 120. The loop assumes the span stays within the page's
                                // columns.
                                if (!IsClientExport && colSpan > 1 && instance.CellModels[rowIndex][arrayIndex].ItemModel != null)
                                {
                                    double totalWidth = 0;
                                    for (int i = colIndex; i < colIndex + colSpan; i++)
                                        totalWidth += tablixPageInfo.ColumnIndices[i].Size;
                                    instance.CellModels[rowIndex][arrayIndex].ItemModel.Width = totalWidth;
                                }
                            }
                            // Under virtual evaluation the evaluated objects are released once the
                            // cell is serialized. Nested tablix cells are left alone.
                            if (tablixModel.Model.EnableVirtualEvaluation && (cellInfo.ItemModel == null || cellInfo.ItemModel.ModelType != ModelType.TablixModel))
                            {
                                cellInfo.DisposeEvalObjects();
                            }
                        }
                        // Advances once per column, so grid slots line up with the page's visible
                        // columns.
                        arrayIndex++;
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Converts each border side that is present. Sides that are null stay null in the result,
        /// so the renderer can fall back to Default.
        /// </summary>
        internal static BorderVal GetBorderModel(BorderExpval border)
        {
            BorderVal instance = new BorderVal();
            if (border.Default != null)
            {
                instance.Default = GetBorderProperties(border.Default);
            }
            if (border.BottomBorder != null)
            {
                instance.BottomBorder = GetBorderProperties(border.BottomBorder);
            }
            if (border.LeftBorder != null)
            {
                instance.LeftBorder = GetBorderProperties(border.LeftBorder);
            }
            if (border.RightBorder != null)
            {
                instance.RightBorder = GetBorderProperties(border.RightBorder);
            }
            if (border.TopBorder != null)
            {
                instance.TopBorder = GetBorderProperties(border.TopBorder);
            }
            return instance;
        }

        private static BorderProperties GetBorderProperties(BorderExpvalProperties border)
        {
            BorderProperties instance = new BorderProperties();
            // A 9-character "#" color drops its first two digits after "#", and the rest is
            // lower-cased. For example "#FF00AA11" becomes "#00aa11". The new value is written
            // back to the source border object as well.
            if (border.BorderBrush != null && border.BorderBrush.StartsWith("#") && border.BorderBrush.Length == 9)
            {
                border.BorderBrush = "#" + border.BorderBrush.Substring(3).ToLower();
            }
            instance.BorderBrush = border.BorderBrush;
            // The style is sent as the name of the style value. Thickness defaults to 1 in
            // BorderProperties but is overwritten here.
            instance.BorderStyle = border.BorderStyle.ToString();
            instance.Thickness = border.Thickness;
            instance.BorderRadius = border.BorderRadius;
            return instance;
        }

        /// <summary>
        /// Drops the reference to the tablix model so this object no longer holds the layout data,
        /// then lets the base class release its own references.
        /// </summary>
        internal override void RemoveReferences()
        {
            tablixModel = null;
            base.RemoveReferences();
        }

        /// <summary>
        /// Releases the built output: strings are nulled, every cell in the grid is disposed, and
        /// the lists are emptied before their references are dropped.
        /// </summary>
        public override void Dispose()
        {
            ParentName = null;
            PageName = null;
            ToolTip = null;
            BackgroundColor = null;
            BackgroundImageSrc = null;
            VerticalAlign = null;
            TextAlign = null;
            LineHeight = null;
            if (CellModels != null)
            {
                // Each non-null cell is disposed, which also disposes its border and item model,
                // before the outer array is cleared.
                for (int i = 0; i < CellModels.Length; i++)
                {
                    CellInfo[] items = CellModels[i];
                    for (int j = 0; j < items.Length; j++)
                    {
                        if (items[j] != null)
                        {
                            items[j].Dispose();
                            items[j] = null;
                        }
                    }
                }
                Array.Clear(CellModels, 0, CellModels.Length);
                CellModels = null;
            }
            if (ColWidths != null)
            {
                ColWidths.Clear();
                ColWidths = null;
            }
            if (RowHeights != null)
            {
                RowHeights.Clear();
                RowHeights = null;
            }
            // Entries are nulled one by one and the list is then cleared and dropped.
            if (this.CoveredRanges != null)
            {
                for (int i = 0; i < this.CoveredRanges.Count; i++)
                {
                    this.CoveredRanges[i] = null;
                }
                this.CoveredRanges.Clear();
                this.CoveredRanges = null;
            }
            if (Border != null)
            {
                Border.Dispose();
                Border = null;
            }
            if (this.StyleVal != null)
            {
                this.StyleVal.Dispose();
                this.StyleVal = null;
            }
            if (Padding != null)
            {
                Padding = null;
            }
            base.Dispose();
        }
    }

    /// <summary>
    /// One slot in the serialized grid. It holds the cell's span, fixed-data flag, border and the
    /// item model built for its contents.
    /// </summary>
    public class CellInfo : IReportDispose
    {
        public BorderVal Border { get; set; }

        public ReportItemBaseModel ItemModel { get; set; }

        public int RowSpan { get; set; }

        public int ColSpan { get; set; }

        public bool FixedData { get; set; }

        /// <summary>
        /// Disposes the border and the item model, including any nested tablix or rectangle output,
        /// then drops both references.
        /// </summary>
        public void Dispose()
        {
            if (Border != null)
            {
                Border.Dispose();
                Border = null;
            }
            if (ItemModel != null)
            {
                ItemModel.Dispose();
                ItemModel = null;
            }
        }
    }

    /// <summary>
    /// Border settings per side, plus a Default. Sides left null by GetBorderModel were absent on
    /// the source.
    /// </summary>
    public class BorderVal : IReportDispose
    {
        public BorderProperties Default { get; set; }

        public BorderProperties TopBorder { get; set; }

        public BorderProperties LeftBorder { get; set; }

        public BorderProperties RightBorder { get; set; }

        public BorderProperties BottomBorder { get; set; }

        public void Dispose()
        {
            Default = null;
            LeftBorder = null;
            BottomBorder = null;
            TopBorder = null;
            RightBorder = null;
        }
    }

    /// <summary>
    /// Rectangle bounds with a cell key. Dispose releases the list of these, and nothing in
    /// GetModel fills it.
    /// </summary>
    public class CoveredRanges
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public double Bottom { get; set; }

        public double Right { get; set; }

        public string CellKey { get; set; }
    }

    public class BorderProperties : IReportDispose
    {
        /// <summary>
        /// Defaults to 1, so a BorderProperties created without a thickness still describes a
        /// visible border width.
        /// </summary>
        private double thickness = 1;
        
        public double Thickness
        {
            get
            {
                return thickness;
            }
            set
            {
                thickness = value;
            }
        }


        public double BorderRadius { get; set; }

        public string BorderBrush { get; set; }

        public string BorderStyle { get; set; }


        /// <summary>
        /// Only the string fields are released. Thickness and radius are values and need no
        /// cleanup.
        /// </summary>
        public void Dispose()
        {
            BorderBrush = null;
            BorderStyle = null;
        }
    }
}
