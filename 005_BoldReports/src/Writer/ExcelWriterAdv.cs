/*
 * Renders a report model into an XlsIO workbook, or into CSV when isCsvExportCall is set, with one
 * worksheet per laid-out page. Save evaluates the report and calls ConvertToExcel, which sets page
 * size and margins, lays pages out in Print or Flow mode, and gets section models for each page
 * from ExcelLayoutHelperAdv. ProcessCellModel then sends each cell to a writer for its item type.
 * The writers share the current sheet, the row offsets TopRowIndex and LastTopIndex with the
 * _hasEndRow flag, a list of ranges merged once the page is done, and the NavigationInfos bookmark
 * table, which becomes hyperlinks after every sheet exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoldReports.RDL.Internal;
using System.Drawing;
using System.Windows;
using BoldReports.RDL.Layout;
using System.Globalization;
using BoldReports.RDL.DOM;
using BoldReports.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using BoldReports.RDL.Data;
using BoldReports.RDL.ItemModel;
using System.Data;
using System.Windows.Media.Effects;
using Color = System.Drawing.Color;
using BoldReports.UI.Xaml;
using Syncfusion.XlsIO;
using Syncfusion.XlsIO.Implementation;
using Syncfusion.XlsIO.Implementation.Shapes;


namespace BoldReports.Writer
{
    /// <summary>
    /// The Excel Writer class globalizes the Microsoft Excel functionalities and provides a way to build up Microsoft Excel documents.
    /// </summary>    
    public class ExcelWriterAdv : WriterBase
    {
        #region Fields
        /// <summary>
        /// Zero-based index of the worksheet being written. It is also the page index passed to
        /// tablix GetPage and header layout, and the value shown for page numbers in ProcessGlobals
        /// (currentSheet + 1).
        /// </summary>
        int currentSheet;
        /// <summary>
        /// Cache from a color string to its parsed Color, filled by GetColorValue. It is recreated
        /// at the start of each conversion and nulled at its end.
        /// </summary>
        Dictionary<string, Color> colorValues = new Dictionary<string, Color>();
        /// <summary>
        /// Bookmark table keyed by bookmark name; each entry records a range or shape on a sheet
        /// and an optional link. After all sheets are written, entries whose Link matches another
        /// key become in-workbook hyperlinks to the first range stored under that key.
        /// </summary>
        Dictionary<string, List<ExcelBookmarkInfo>> NavigationInfos = new Dictionary<string, List<ExcelBookmarkInfo>>();
        /// <summary>
        /// Set once a section's rows have been counted into TopRowIndex, or after a tablix has
        /// moved TopRowIndex itself. DrawSectionElements then skips adding the section's row count
        /// a second time, and ProcessTablixModel reads it to decide whether to leave one empty row
        /// before the table.
        /// </summary>
        bool _hasEndRow = false;
        /// <summary>
        /// Incremented each time GetFont creates a new workbook font rather than reusing a cached
        /// one.
        /// </summary>
        int fontCount = 0;
        /// <summary>
        /// Font cache keyed by a string built from weight, style, text color, size and family. Runs
        /// with the same style share one IFont, so the workbook does not get a new font per run.
        /// </summary>
        Dictionary<string, IFont> fontValues = new Dictionary<string, IFont>();
        /// <summary>
        /// When true, ProcessTextBox strips newlines from run text and does not insert a newline
        /// between paragraphs.
        /// </summary>
        bool suppressLineBreaks = false;
        /// <summary>
        /// Names given to sheets so far. GetPageName checks them to keep names unique, and
        /// GetExcelSheetName reuses the last one. The list is cleared only in Dispose.
        /// </summary>
        List<string> excelSheetNames = new List<string>();
        /// <summary>
        /// When true, text runs get their Globals and User placeholders replaced, and rectangles
        /// that are not header items are shifted down one row.
        /// </summary>
        bool isHeader = false;
        /// <summary>
        /// Switches Save to CSV output with a field delimiter, and makes ConvertToExcel apply the
        /// CSV qualifier and record delimiter and the Excel97to2003 version.
        /// </summary>
        internal bool isCsvExportCall = false;
        /// <summary>
        /// When true, text boxes write the formatted run text and map the run's format to an Excel
        /// number format; when false, the raw RunText value is written instead.
        /// </summary>
        internal bool useFormattedValues = true;
        /// <summary>
        /// Embedded images by name, as streams read by GetImage for Source.Embedded. The dictionary
        /// is created only when null, so images collected in earlier conversions on this instance
        /// stay available.
        /// </summary>
        private Dictionary<string, Stream> excelImages;
        /// <summary>
        /// Workbook and worksheet under construction; both are set inside ConvertToExcel and nulled
        /// before it returns.
        /// </summary>
        private IWorkbook workbook;
        private WorksheetImpl sheet;
        private ExcelLayoutHelperAdv layoutHelper;
        /// <summary>
        /// Number of worksheet rows already used on the current sheet. A cell outside a tablix
        /// lands on row cellValue.RowIndex + TopRowIndex (1-based), so a cell at layout row 2 after
        /// 5 used rows is written to row 7.
        /// </summary>
        private int TopRowIndex;
        private List<double> rowHeights;
        /// <summary>
        /// Pixel widths of the current sheet's columns from layoutHelper.UpdateLayoutWidths. Tablix
        /// cells sum these to get the width of spanned columns.
        /// </summary>
        private List<double> columnWidths;
        /// <summary>
        /// Multi-cell ranges collected while a page is written. ConvertToExcel merges them once the
        /// page's content is complete, and ProcessLineModel adds diagonal-line ranges here too.
        /// </summary>
        private List<IRange> ranges;
        /// <summary>
        /// Print when ExportLayout is Print, otherwise Flow. It chooses which page dictionary and
        /// which tablix page-size list are used.
        /// </summary>
        private ReportItemViewMode _viewMode;
        /// <summary>
        /// Last sheet row reached by the most recent positioned item (line, image, chart, gauge,
        /// text box, custom item). ProcessTablixModel moves TopRowIndex down to it so a table
        /// starts below items drawn just before it. It is reset to 0 for each sheet.
        /// </summary>
        private int LastTopIndex = 1;
        #endregion

        #region Constructors
        /// <summary> 
        /// Initialize <see cref="ExcelWriterAdv"/> instance.
        /// </summary>
        public ExcelWriterAdv()
            : base()
        {
            // Starts with an empty collection, so Save takes the path without caller data sources
            // unless a constructor replaces it.
            DataSources = new ReportDataSourceCollection();
        }

        /// <summary>
        /// Initialize <see cref="ExcelWriterAdv"/> instance with report path file.
        /// </summary>
        /// <param name="rdlFileName">The .rdl file name with path location.</param>
        public ExcelWriterAdv(string rdlFileName)
            : this()
        {
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }
            ReportPath = rdlFileName;
        }

        /// <summary>
        ///  Initialize <see cref="ExcelWriterAdv"/> instance with report path stream.
        /// </summary>
        /// <param name="rdlStream">The .rdl Stream.</param>
        public ExcelWriterAdv(Stream rdlStream)
            : this()
        {
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }
            // Rewinds the stream so LoadReport reads the definition from the start even if the
            // caller has already read from it.
            rdlStream.Position = 0;
            LoadReport(rdlStream);
        }

        /// <summary>
        /// Initialize <see cref="ExcelWriterAdv"/> instance with report path file and report data sources collection.
        /// </summary>
        /// <param name="rdlFileName">The .rdl file name with path location.</param>
        /// <param name="reportDataSources">The report data sources to set for report</param>
        public ExcelWriterAdv(string rdlFileName, ReportDataSourceCollection reportDataSources)
            : this()
        {
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }

            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }
            ReportPath = rdlFileName;
            DataSources = reportDataSources;
        }

        /// <summary>
        /// Initialize <see cref="ExcelWriterAdv"/> instance with report path stream and report data sources collection.
        /// </summary>
        /// <param name="rdlStream">The .rdl stream.</param>
        /// <param name="reportDataSources">The report data sources to set for report</param>
        public ExcelWriterAdv(Stream rdlStream, ReportDataSourceCollection reportDataSources)
            : this()
        {
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }

            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }
            rdlStream.Position = 0;
            LoadReport(rdlStream);
            // Data sources are assigned after the report is loaded; Save later hands them to the
            // model before it is initialized.
            DataSources = reportDataSources;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Saves the Report model as Excel document.
        /// </summary>
        /// <param name="excelStream">The excel output stream.</param>      
        public void Save(Stream excelStream)
        {

            // Save requires a loaded report; without one it throws instead of writing to the
            // stream.
            if (ReportModel.HasReport)
            {
                RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "Excel" });

                // A report that has not been evaluated is initialized, evaluated and sized here.
                // An already evaluated one only needs EvaluateRenderFormat before it is converted.
                if (!ReportModel.IsEvaluatedReport)
                {
                    if (DataSources.Count == 0)
                    {
                        ReportModel.InitilizeReport();
                    }
                    else
                    {
                        // Caller-supplied data sources mark the model as IsRDLC and are attached
                        // before InitilizeReport so evaluation can use them.
                        ReportModel.IsRDLC = true;
                        ReportModel.DataSources = DataSources;
                        ReportModel.InitilizeReport();
                    }
                    RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "Excel" });
                    ReportModel.Evaluate();                  
                    ReportModel.UpdateSize();
                }
                else
                {
                    RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "Excel" });
                    ReportModel.EvaluateRenderFormat();
                }


                IWorkbook _workbook = ConvertToExcel(ReportModel);
                // CSV output uses CsvOptions.FieldDelimiter when options exist, otherwise a comma;
                // any other output is saved in the workbook's own format.
                if (isCsvExportCall && CsvOptions != null)
                {
                    _workbook.SaveAs(excelStream, CsvOptions.FieldDelimiter);
                }
                else if (isCsvExportCall)
                {
                    _workbook.SaveAs(excelStream, ",");
                }
                else
                {
                    _workbook.SaveAs(excelStream);
                }
                // The workbook is closed right after saving; callers get only the bytes written to
                // excelStream.
                _workbook.Close(true);

            }
            else
            {
                throw new Exception("Load the Report for PDF Writer");
            }
        }

        /// <summary>
        /// Builds and returns the workbook. It sets the export flags, lays the report out into
        /// pages, writes one sheet per page, merges ranges, resolves bookmark links and restores
        /// table group sizes, then clears its per-run state. The returned workbook stays usable
        /// because only the field that refers to it is nulled.
        /// </summary>
        internal IWorkbook ConvertToExcel(ReportModel reportModel)
        {
            // Sets the static export flag and the style and border suppression switches. The
            // matching UpdateReportModel(false) call at the end of this method clears them.
            UpdateReportModel(true);
            layoutHelper = new ExcelLayoutHelperAdv();
            rowHeights = new List<double>();
            columnWidths = new List<double>();
            ranges = new List<IRange>();
            if (excelImages == null)
            {
                excelImages = new Dictionary<string, Stream>();
            }
            // The color and font caches start empty for each conversion, because GetFont creates
            // its fonts through the current workbook.
            colorValues = new Dictionary<string, Color>();
            fontValues = new Dictionary<string, IFont>();
            NavigationInfos = new Dictionary<string, List<ExcelBookmarkInfo>>();
            _viewMode = ExportLayout == ExportLayout.Print ? ReportItemViewMode.Print : ReportItemViewMode.Flow;
            PageModelFactory pageModelFactory = new PageModelFactory(reportModel);
            reportModel.PageModelFactory = pageModelFactory;
            ProcessExportImages(pageModelFactory);
            // Copies the report's embedded images into excelImages so GetImage can find them by
            // name.
            UpdateExcelImages(reportModel);

            double leftMargin, rightMargin, topMargin, bottomMargin;
            // PageSettings values are used only when greater than zero; otherwise the report
            // page's own size and margins apply. A margin is 0 when the report has none or its
            // size is missing. For example, PageSettings.LeftMargin = 0 with a report left margin
            // of 96 px gives leftMargin = 96.
            if (PageSettings != null)
            {
                pageModelFactory.PageWidth = PageSettings.PageWidth > 0 ? PageSettings.PageWidth : ReportModel.Page.PageWidth.PixelValue;
                pageModelFactory.PageHeight = PageSettings.PageHeight > 0 ? PageSettings.PageHeight : ReportModel.Page.PageHeight.PixelValue;

                if (PageSettings.LeftMargin > 0)
                {
                    leftMargin = PageSettings.LeftMargin;
                }
                else
                {
                    leftMargin = ReportModel.Page.LeftMargin != null && ReportModel.Page.LeftMargin.size != null ? ReportModel.Page.LeftMargin.PixelValue : 0;
                }

                if (PageSettings.RightMargin > 0)
                {
                    rightMargin = PageSettings.RightMargin;
                }
                else
                {
                    rightMargin = ReportModel.Page.RightMargin != null && ReportModel.Page.RightMargin.size != null ? ReportModel.Page.RightMargin.PixelValue : 0;
                }

                if (PageSettings.TopMargin > 0)
                {
                    topMargin = PageSettings.TopMargin;
                }
                else
                {
                    topMargin = ReportModel.Page.TopMargin != null && ReportModel.Page.TopMargin.size != null ? ReportModel.Page.TopMargin.PixelValue : 0;
                }

                if (PageSettings.BottomMargin > 0)
                {
                    bottomMargin = PageSettings.BottomMargin;
                }
                else
                {
                    bottomMargin = ReportModel.Page.BottomMargin != null && ReportModel.Page.BottomMargin.size != null ? ReportModel.Page.BottomMargin.PixelValue : 0;
                }
            }
            else
            {
                pageModelFactory.PageWidth = ReportModel.Page.PageWidth.PixelValue;
                pageModelFactory.PageHeight = ReportModel.Page.PageHeight.PixelValue;

                leftMargin = ReportModel.Page.LeftMargin != null && ReportModel.Page.LeftMargin.size != null ? ReportModel.Page.LeftMargin.PixelValue : 0;
                rightMargin = ReportModel.Page.RightMargin != null && ReportModel.Page.RightMargin.size != null ? ReportModel.Page.RightMargin.PixelValue : 0;
                topMargin = ReportModel.Page.TopMargin != null && ReportModel.Page.TopMargin.size != null ? ReportModel.Page.TopMargin.PixelValue : 0;
                bottomMargin = ReportModel.Page.BottomMargin != null && ReportModel.Page.BottomMargin.size != null ? ReportModel.Page.BottomMargin.PixelValue : 0;
            }
            // LayoutThicknessInfo takes left, top, right, bottom, which differs from the order in
            // which the margins were computed.
            pageModelFactory.Margin = new LayoutThicknessInfo(leftMargin, topMargin, rightMargin, bottomMargin);

            // Fresh list of table group sizes for this run. At the end, each group's Size is
            // restored from the recorded value and the list is released.
            ReportModel.TableGroups = new List<TableGroupInfo>();
            if (reportModel.Page.PageHeader != null)
            {
                pageModelFactory.UpdateHeaderFooterLayout(currentSheet, true, _viewMode == ReportItemViewMode.Print ? ReportItemViewMode.Print : ReportItemViewMode.Flow);
            }
            // Fills either PrintLayoutPageDictionary or FlowLayoutDictionary, which the sheet loop
            // below iterates.
            if (_viewMode == ReportItemViewMode.Print)
            {
                pageModelFactory.UpdatePrintPageLayout();
            }
            else
            {
                pageModelFactory.UpdateFlowPageLayout();
            }

            ExcelEngine excelEngine = new ExcelEngine();
            // A workbook with one worksheet; worksheets for later pages are created inside the
            // loop.
            IWorkbook resultWorkbook = excelEngine.Excel.Workbooks.Create(1);
            workbook = resultWorkbook;
            workbook.BuiltInDocumentProperties.ApplicationName = "Excel";
            // The license message is stored both as the document comment and as the custom
            // property "BoldLicense".
            if (licenseMessage != null)
            {
                workbook.BuiltInDocumentProperties.Comments = licenseMessage;
                workbook.CustomDocumentProperties["BoldLicense"].Value = licenseMessage;
            }
            if (isCsvExportCall)
            {
                if (CsvOptions != null)
                {
                    IApplication app = excelEngine.Excel;
                    app.CsvQualifier = CsvOptions.Qualifier;
                    app.CsvRecordDelimiter = CsvOptions.RecordDelimiter;
                }
                workbook.Version = Syncfusion.XlsIO.ExcelVersion.Excel97to2003;
            }
            else
            {
                if (ExcelOptions != null)
                {
                    // The ExcelSaveType name is parsed case-insensitively into XlsIO's
                    // ExcelVersion, so both enums must share member names; Enum.Parse throws
                    // ArgumentException for a name XlsIO lacks.
                    workbook.Version = (Syncfusion.XlsIO.ExcelVersion)Enum.Parse(typeof(Syncfusion.XlsIO.ExcelVersion), ExcelOptions.ExcelSaveType.ToString(), true);
                }
                else
                {
                    workbook.Version = Syncfusion.XlsIO.ExcelVersion.Excel2013;
                }
            }

            currentSheet = 0;
            layoutHelper.PageModelFactory = pageModelFactory;
            layoutHelper.ReportItemViewMode = _viewMode;
            // The pixel width of a column 255 characters wide, the widest Excel allows, caps how
            // wide the layout helper may make a column.
            layoutHelper.MaxColumnWidth = workbook.Worksheets[0].ColumnWidthToPixels((double)byte.MaxValue);
            // One iteration per laid-out page, and each page becomes one worksheet, so
            // currentSheet advances in step with the dictionary.
            foreach (var pageModels in _viewMode == ReportItemViewMode.Print ? layoutHelper.PageModelFactory.PrintLayoutPageDictionary : layoutHelper.PageModelFactory.FlowLayoutDictionary)
            {
                layoutHelper.PageModelFactory.UpdateHeaderFooterLayout(currentSheet, true, (_viewMode == ReportItemViewMode.Print ? ReportItemViewMode.Print : ReportItemViewMode.Flow));
                // Row offsets, sizes and pending merges belong to a single sheet and are reset
                // before each page.
                TopRowIndex = 0;
                LastTopIndex = 0;
                rowHeights.Clear();
                columnWidths.Clear();
                ranges.Clear();
                // The first page uses the worksheet created with the workbook; each later page
                // adds a new worksheet so the index currentSheet exists.
                if (currentSheet != 0)
                {
                    workbook.Worksheets.Create();
                }
                sheet = workbook.Worksheets[currentSheet] as WorksheetImpl;
                // Gridlines are hidden so only borders drawn from the report show on the sheet.
                sheet.IsGridLinesVisible = false;
                // Content is written before the sheet is named, but the name is looked up from the
                // page's report models, not from the written cells.
                ProcessPageElements(currentSheet);

                if (pageModels.Value.ReportModelCollection != null)
                {
                    sheet.Name = GetExcelSheetName(pageModels.Value.ReportModelCollection);
                }

                // Every sheet name is recorded, default ones included, so GetPageName and
                // GetExcelSheetName see all names already used.
                excelSheetNames.Add(sheet.Name);
                if (ExcelOptions != null)
                {
                    sheet.PageSetup.FitToPagesTall = ExcelOptions.FitToPagesTall;
                    sheet.PageSetup.FitToPagesWide = ExcelOptions.FitToPagesWide;
                    sheet.PageSetup.IsFitToPage = ExcelOptions.IsFitToPage;
                }
                // Merging happens after the page's content is written. Range rows and columns are
                // 1-based while AddMerge gets 0-based indices. For example, B2:D4 has Row 2,
                // Column 2, LastRow 4, LastColumn 4 and becomes AddMerge(1, 3, 1, 3).
                if (ranges != null)
                {
                    foreach (IRange range in ranges)
                    {
                        int startRow = range.Row - 1;
                        int startColumn = range.Column - 1;
                        int endRow = range.LastRow - 1;
                        int endColumn = range.LastColumn - 1;
                        sheet.MergeCells.AddMerge(startRow, endRow, startColumn, endColumn, ExcelMergeOperation.Leave);
                    }
                }
                currentSheet++;
            }

            // Links are resolved only after every sheet exists, so a link can point to a bookmark
            // on a later sheet. A link whose target bookmark was never registered gets no
            // hyperlink. The link goes on the picture shape when one was recorded, otherwise on
            // the cell range.
            if (NavigationInfos != null)
            {
                foreach (KeyValuePair<string, List<ExcelBookmarkInfo>> infos in NavigationInfos)
                {
                    foreach (ExcelBookmarkInfo info in infos.Value)
                    {
                        IRange refRange = info.Range;
                        if (!string.IsNullOrEmpty(info.Link))
                        {
                            if (NavigationInfos.ContainsKey(info.Link))
                            {
                                IHyperLink bookMarkLink;
                                if (info.Shape != null)
                                {
                                    bookMarkLink = info.Sheet.HyperLinks.Add(info.Shape);
                                }
                                else
                                {
                                    bookMarkLink = info.Sheet.HyperLinks.Add(refRange);
                                }
                                bookMarkLink.Type = ExcelHyperLinkType.Workbook;
                                // The target is the first range stored under the bookmark. For a
                                // multi-cell address, only the part before the colon is kept, so
                                // an address ending in "$B$5:$D$7" links to its top-left cell
                                // "$B$5".
                                var address = NavigationInfos[info.Link][0].Range.Address;
                                int _colonIndex = address.IndexOf(":");
                                if (_colonIndex > 0)
                                {
                                    bookMarkLink.Address = address.Substring(0, _colonIndex);
                                }
                                else
                                {
                                    bookMarkLink.Address = address;
                                }
                            }
                        }
                    }
                }
            }
            // Each bookmark entry is disposed and the table is dropped; the next conversion
            // creates a new one before any item registers a bookmark.
            if (NavigationInfos != null)
            {
                foreach (KeyValuePair<string, List<ExcelBookmarkInfo>> infos in NavigationInfos)
                {
                    for (int count = 0; count < infos.Value.Count; count++)
                    {
                        if (infos.Value[count] != null)
                        {
                            infos.Value[count].Dispose();
                        }
                        infos.Value[count] = null;
                    }
                    infos.Value.Clear();
                }
                NavigationInfos.Clear();
                NavigationInfos = null;
            }
            // Writes the recorded sizes back to each table group, then releases the list.
            if (ReportModel.TableGroups != null)
            {
                foreach (TableGroupInfo infos in ReportModel.TableGroups)
                {
                    infos.GroupInfo.Size = infos.Size;
                }
                ReportModel.TableGroups = null;
            }
            if (ExcelOptions != null && ExcelOptions.IncludeRawData)
            {
                BoldReports.Base.Utils.ReportUtil.IncludeRawData(reportModel, workbook);
            }
            // Per-run caches and references are released; resultWorkbook still refers to the
            // workbook that is returned.
            colorValues.Clear();
            fontValues.Clear();
            colorValues = null;
            fontValues = null;
            rowHeights = null;
            columnWidths = null;
            ranges = null;
            sheet = null;
            layoutHelper.PageModelFactory = null;
            workbook = null;
            layoutHelper = null;
            UpdateReportModel(false);
            return resultWorkbook;
        }

        /// <summary>
        /// With true, marks the Excel export as active and maps ExcelOptions.DisableCellFormat onto
        /// the model: All turns off style and border evaluation, Border only border evaluation,
        /// Style only style evaluation. With false, it clears the export flag and both switches
        /// whatever the options say.
        /// </summary>
        void UpdateReportModel(bool isUpdate)
        {
            if (isUpdate)
            {
                ExcelWriter.IsExcelExport = true;
                if (ExcelOptions != null && ExcelOptions.DisableCellFormat != DisableCellFormat.None)
                {
                    switch (ExcelOptions.DisableCellFormat)
                    {
                        case DisableCellFormat.All:
                            ReportModel.DisableStyleEval = true;
                            ReportModel.DisableBorderEval = true;
                            break;
                        case DisableCellFormat.Border:
                            ReportModel.DisableBorderEval = true;
                            break;
                        case DisableCellFormat.Style:
                            ReportModel.DisableStyleEval = true;
                            break;
                    }
                }
            }
            else
            {
                ExcelWriter.IsExcelExport = false;
                ReportModel.DisableStyleEval = false;
                ReportModel.DisableBorderEval = false;
            }
        }

        /// <summary>
        /// Attaches the tooltip to the range as an auto-sized cell comment. An empty or null
        /// tooltip adds nothing. The writers below call this only when
        /// ExcelOptions.EnableCommentsForExcel is set.
        /// </summary>
        public void AddComments(IRange range, string tooltipText)
        {
            if (!string.IsNullOrEmpty(tooltipText))
            {
                ICommentShape shape = range.AddComment();
                shape.Text = tooltipText;
                shape.AutoSize = true;
            }
        }

        /// <summary>
        /// Chooses a sheet name in this order: a page name from the page's report items, then the
        /// previous sheet's name when it does not contain "Sheet", then the worksheet's current
        /// name. A reused name is cut at its first "(" and made unique again. For example, with
        /// "Sales" and "Sales(2)" already used, the previous "Sales(2)" gives base "Sales" and the
        /// result "Sales(3)".
        /// </summary>
        string GetExcelSheetName(ReportModelContentCollection pageModelCollection)
        {
            string excelSheetName = GetReportItemPageName(pageModelCollection);
            if (!string.IsNullOrEmpty(excelSheetName))
            {
                return GetPageName(excelSheetName);
            }
            if (excelSheetNames.Count > 0 && !excelSheetNames.Last().Contains("Sheet"))
            {
                excelSheetName = excelSheetNames.Last();
                if (excelSheetName.Contains("("))
                {
                    excelSheetName = excelSheetName.Split('(')[0];
                }

                return GetPageName(excelSheetName);
            }
            return sheet.Name;
        }

        /// <summary>
        /// Returns the first non-null page name found among the page's tablix, chart, gauge, map
        /// and rectangle models, scanned in order; other item types are ignored. For a tablix,
        /// PageName is used only on its first page of output; on later pages the name comes from
        /// the page-size entry for the page index matching currentSheet. Returns null when nothing
        /// supplies a name.
        /// </summary>
        string GetReportItemPageName(ReportModelContentCollection pageModelCollection)
        {
            var retPageName = (string)null;
            if (pageModelCollection != null && pageModelCollection.Count > 0)
            {
                foreach (IReportItemModeler pageModel in pageModelCollection)
                {
                    if (pageModel != null)
                    {
                        switch (pageModel.ModelType)
                        {
                            case ModelType.TablixModel:
                                TablixModel tablix = pageModel as TablixModel;
                                if (tablix != null)
                                {
                                    int pageIndex = tablix.GetPage(currentSheet, _viewMode);
                                    if (tablix.PageName != null && pageIndex == 0)
                                        retPageName = tablix.PageName;
                                    else if (_viewMode == ReportItemViewMode.Print && tablix.PrintPageSizes != null && tablix.PrintPageSizes[pageIndex] != null)
                                        retPageName = tablix.PrintPageSizes[pageIndex].PageName;
                                    else if (_viewMode == ReportItemViewMode.Flow && tablix.FlowPageSizes != null && tablix.FlowPageSizes[pageIndex] != null)
                                        retPageName = tablix.FlowPageSizes[pageIndex].PageName;

                                    if (retPageName != null)
                                    {
                                        return retPageName;
                                    }
                                }

                                break;
                            default:
                                if (pageModel.ModelType == ModelType.ChartModel || pageModel.ModelType == ModelType.GaugeModel || pageModel.ModelType == ModelType.MapModel || pageModel.ModelType == ModelType.RectangleModel)
                                {
                                    retPageName = pageModel.PageName;
                                    if (retPageName != null)
                                    {
                                        return retPageName;
                                    }
                                }

                                break;
                        }
                    }
                }
            }

            return retPageName;
        }

        /// <summary>
        /// Makes a name unique by adding "(n)" starting at 2. For example, if "Report" and
        /// "Report(2)" are taken, "Report" becomes "Report(3)"; a free name is returned unchanged.
        /// </summary>
        string GetPageName(string pageName)
        {
            int count = 1;
            string actualSheetName = pageName;
            while (excelSheetNames.Contains(actualSheetName))
            {
                count++;
                actualSheetName = pageName + "(" + count.ToString() + ")";
            }
            return actualSheetName;
        }

        /// <summary>
        /// Copies each embedded image's bytes into a MemoryStream keyed by image name. A name
        /// already present is skipped, so the first image with a name wins. A failure on one image
        /// is logged and the rest still load; the outer catch logs a failure to read the image list
        /// itself. Subreports call this with their own model.
        /// </summary>
        void UpdateExcelImages(ReportModel model)
        {
            try
            {
                foreach (EmbeddedImageInfo imageInfo in model.GetEmbeddedImageInfo().Values)
                {
                    try
                    {
                        if (!excelImages.ContainsKey(imageInfo.Name))
                        {
                            Stream imageStream = new MemoryStream(imageInfo.Data, 0, imageInfo.Data.Length);
                            excelImages.Add(imageInfo.Name, imageStream);
                        }
                    }
                    catch (Exception ex)
                    {
                        ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "EXCEL Export", ex, "UpdateExcelImages", "ExcelWriterAdv");
                    }
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "EXCEL Export", ex, "UpdateExcelImages", "ExcelWriterAdv");
            }
        }

        /// <summary>
        /// Writes one page. The helper returns the page's section models; column widths are set
        /// first (1-based columns, pixels rounded up, so 64.2 px becomes 65). A child section
        /// containing at least one text box may be split by the helper into inner sections, and
        /// then those are drawn instead of the section itself.
        /// </summary>
        void ProcessPageElements(int pageNo)
        {
            List<ExcelSectionItemModel> sectionModels = new List<ExcelSectionItemModel>();
            sectionModels = layoutHelper.GetReportItemCellModels(pageNo);

            columnWidths = layoutHelper.UpdateLayoutWidths();
            for (int i = 0; i < columnWidths.Count; i++)
            {
                sheet.SetColumnWidthInPixels(i + 1, (int)Math.Ceiling(columnWidths[i]));
            }
            if (sectionModels.Count > 0)
            {
                foreach (ExcelSectionItemModel sectionModel in sectionModels)
                {
                    bool isInnerModified = false;
                    if (sectionModel.IsChildModel)
                    {
                        if (sectionModel.ItemModels.Where(cell => cell.ModelType == ModelType.TextBoxModel).Count() >= 1)
                        {
                            List<ExcelSectionItemModel> innerSectionModels = layoutHelper.GetInnerSections(sectionModel);
                            if (innerSectionModels.Count > 0)
                            {
                                isInnerModified = true;
                                foreach (ExcelSectionItemModel innerSectionModel in innerSectionModels)
                                {
                                    DrawSectionElements(innerSectionModel);
                                }
                            }
                        }

                    }
                    if (!isInnerModified)
                        DrawSectionElements(sectionModel);
                }
            }
        }

        /// <summary>
        /// Draws one section, or each of its inner sections, in sheet order. For each, row heights
        /// are set from TopRowIndex + 1, columns are resolved and every cell is written. If no cell
        /// moved TopRowIndex itself (a tablix does), TopRowIndex then advances by the section's row
        /// count. A rectangle container's border is drawn around the rows just used.
        /// </summary>
        void DrawSectionElements(ExcelSectionItemModel sectionModel)
        {
            _hasEndRow = false;
            if (sectionModel.InnerSectionModels == null)
            {
                int startRow = TopRowIndex + 1;
                int startColumn = 1;
                layoutHelper.UpdateSectionRowHeights(sectionModel.ItemModels, sectionModel.IsChildModel);
                UpdateSectionCellHeights();
                layoutHelper.UpdateSectionColumns(sectionModel.ItemModels);
                foreach (ExcelLayoutCellModel cellModel in sectionModel.ItemModels)
                {
                    ProcessCellModel(cellModel, false);
                }
                if (!_hasEndRow)
                {
                    TopRowIndex += layoutHelper.rowHeights.Count;
                    _hasEndRow = true;
                }
                if (!sectionModel.IsChildModel && sectionModel.ContainerModel != null && sectionModel.ContainerModel.ModelType == ModelType.RectangleModel)
                {
                    ApplyContainerStyle(sectionModel, startRow, startColumn);
                }
                // After a header section, one row is skipped and panes are frozen at that row in
                // column A. For example, a 3-row header at the top leaves TopRowIndex at 4,
                // freezes rows 1 to 3, and the next section starts at row 5.
                if (sectionModel.IsHeader)
                {
                    TopRowIndex++;
                    IRange frozenCell = sheet.Range[TopRowIndex, 1];
                    frozenCell.FreezePanes();
                }
            }
            else
            {
                foreach (ExcelSectionItemModel innerSectionModel in sectionModel.InnerSectionModels)
                {
                    int startRow = TopRowIndex + 1;
                    int startColumn = 1;
                    _hasEndRow = false;
                    layoutHelper.UpdateSectionRowHeights(innerSectionModel.ItemModels, innerSectionModel.IsChildModel);
                    UpdateSectionCellHeights();
                    layoutHelper.UpdateSectionColumns(innerSectionModel.ItemModels);
                    foreach (ExcelLayoutCellModel cellModel in innerSectionModel.ItemModels)
                    {
                        ProcessCellModel(cellModel, false);
                    }
                    if (!_hasEndRow)
                    {
                        TopRowIndex += layoutHelper.rowHeights.Count;
                        _hasEndRow = true;
                    }

                    if (!innerSectionModel.IsChildModel && innerSectionModel.ContainerModel != null && innerSectionModel.ContainerModel.ModelType == ModelType.RectangleModel)
                    {
                        ApplyContainerStyle(innerSectionModel, startRow, startColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a rectangle container's border around the block of rows from row to TopRowIndex.
        /// The width is the widest item row or the container's own width if that is larger. A
        /// temporary cell model lets the layout helper turn that width into a column span, and the
        /// border then runs from column to column + ColumnSpan. Callers pass only sections whose
        /// container is a RectangleModel.
        /// </summary>
        void ApplyContainerStyle(ExcelSectionItemModel sectionModel, int row, int column)
        {
            double width = sectionModel.ItemModels.Max(model => model.TotalWidth);
            if (sectionModel.ContainerModel != null && sectionModel.ContainerModel.Width > width)
            {
                width = sectionModel.ContainerModel.Width;
            }
            ExcelLayoutCellModel rectangleContainer = new ExcelLayoutCellModel()
            {
                ColumnIndex = column,
                ModelType = ModelType.RectangleModel,
                Width = width,
            };
            layoutHelper.UpdateCellModelIndexes(rectangleContainer);
            RectangleItemExpVal rectExpVal = null;
            if (sectionModel.ContainerModel as RectangleModel != null)
            {
                rectExpVal = (sectionModel.ContainerModel as RectangleModel).RectItemExpPro;
            }
            else if (sectionModel.ContainerModel as SubReportModel != null)
            {
                rectExpVal = (sectionModel.ContainerModel as SubReportModel).SubReportItemExpVal;
            }
            if (rectExpVal.Border != null)
            {
                ApplyContainerBorder(row, column, TopRowIndex, column + rectangleContainer.ColumnSpan, rectExpVal.Border);
            }
        }

        /// <summary>
        /// Applies the helper's row heights starting at row TopRowIndex + 1. A failure is logged so
        /// the export continues with default heights for the remaining rows.
        /// </summary>
        void UpdateSectionCellHeights()
        {
            try
            {
                int row = TopRowIndex + 1;
                foreach (double rowHeight in layoutHelper.rowHeights)
                {
                    sheet.SetRowHeight(row++, rowHeight);
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "EXCEL Export", ex, "UpdateSectionCellHeights", "ExcelWriterAdv");
            }
        }

        /// <summary>
        /// Drops the report item and cell info references held by each cell model so the models no
        /// longer keep them alive.
        /// </summary>
        private void DisposeCellModels(List<ExcelReportItemCellModel> disposeModels)
        {
            foreach (ExcelReportItemCellModel disposeModel in disposeModels)
            {
                disposeModel.ReportItemModel = null;
                disposeModel.CellInfo = null;
            }
        }

        private void DisposeCellModels(List<ExcelLayoutCellModel> disposeValues)
        {
            foreach (ExcelLayoutCellModel disposeValue in disposeValues)
            {
                disposeValue.ReportItemModel = null;
            }
        }

        /// <summary>
        /// Converts pixels to points at 0.75, that is 72 points per 96 pixels; a 16 px font becomes
        /// 12 pt.
        /// </summary>
        private float PixelToPoint(double paramValue)
        {
            float value = Convert.ToSingle(paramValue);
            return PixelToPoint(value);
        }

        private float PixelToPoint(float paramValue)
        {
            return paramValue * 0.75F;
        }

        /// <summary>
        /// Sends a cell to the writer for its item type. A null ReportItemModel writes nothing. A
        /// model that reports an error, or whose writer throws, is written as an error cell
        /// instead; a thrown exception is logged and passed on. Rectangles and subreports are drawn
        /// here only inside tablix cells; outside a tablix their borders come from
        /// ApplyContainerStyle.
        /// </summary>
        void ProcessCellModel(ExcelLayoutCellModel cellModel, bool isTablixCell)
        {
            Exception exception = null;
            if (cellModel.ReportItemModel != null)
            {
                if (!cellModel.ReportItemModel.HasError(cellModel.ReportItemModel.ErrorInformation))
                {
                    try
                    {
                        switch (cellModel.ReportItemModel.ModelType)
                        {
                            case ModelType.TextBoxModel:
                                ProcessTextBox(cellModel, isTablixCell);
                                break;
                            case ModelType.ImageModel:
                                ProcessImageModel(cellModel, isTablixCell);
                                break;
                            case ModelType.TablixModel:
                                ProcessTablixModel(cellModel);
                                break;
                            case ModelType.LineModel:
                                ProcessLineModel(cellModel, isTablixCell);
                                break;
                            case ModelType.CustomReportItemModel:
                                ProcessCustomReportItemModel(cellModel, isTablixCell);
                                break;
                            case ModelType.GaugeModel:
                                ProcessGaugeModel(cellModel, isTablixCell);
                                break;
                            case ModelType.ChartModel:
                                ProcessChartModel(cellModel, isTablixCell);
                                break;
                            case ModelType.MapModel:
                                ProcessMapModel(cellModel);
                                break;
                            case ModelType.RectangleModel:
                            case ModelType.SubReportModel:
                                if (isTablixCell)
                                    ProcessRectangleModel(cellModel);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "EXCEL Export", ex, "ProcessCellModel", "ExcelWriterAdv");
                        exception = ex;
                    }
                    if (exception == null)
                    {
                        return;
                    }
                }
                ProcessErrorModel(cellModel, isTablixCell, exception);
            }
        }

        /// <summary>
        /// Writes one page's share of a tablix row by row, starting below any item drawn before it.
        /// Row heights are the layout size plus 2 px, capped at 409 px; a 30 px row becomes 32 and
        /// a 450 px row becomes 409. Covered-cell ranges supply cells that start a span. Each cell
        /// becomes an ExcelLayoutCellModel written through ProcessCellModel in tablix mode. At the
        /// end the table's border is drawn and TopRowIndex moves past the last row.
        /// </summary>
        void ProcessTablixModel(ExcelLayoutCellModel cellValue)
        {
            TablixModel tablixModel = cellValue.ReportItemModel as TablixModel;
            int pageIndex = tablixModel.GetPage(currentSheet, _viewMode);
            // Nothing is written when the tablix has no page sizes for the current mode, or when
            // this page has no size, no rows or no columns.
            if ((_viewMode == ReportItemViewMode.Print && tablixModel.PrintPageSizes == null) || (_viewMode == ReportItemViewMode.Flow && tablixModel.FlowPageSizes == null))
                return;
            TablixPageInfo tablixPageInfo = _viewMode == ReportItemViewMode.Print ? tablixModel.PrintPageSizes[pageIndex] : tablixModel.FlowPageSizes[pageIndex];
            if (tablixPageInfo == null || tablixPageInfo.ColumnIndices == null || tablixPageInfo.Height <= 0 || tablixPageInfo.Width <= 0 || tablixPageInfo.RowIndices.Count <= 0 || tablixPageInfo.ColumnIndices.Count <= 0)
            {
                return;
            }
            // Without a preceding section end, one empty row is left before the table. For
            // example, with TopRowIndex and LastTopIndex both 0, startRow becomes 1 and the first
            // table row is written to row 1 after the pre-increment below.
            if (LastTopIndex > TopRowIndex)
            {
                TopRowIndex = LastTopIndex;
            }
            if (!_hasEndRow)
            {
                TopRowIndex++;
            }
            int startRow = TopRowIndex;
            int startRowIndex = LastTopIndex;
            int startColumn = 1;
            int lastColumnIndex = 0;
            int columnNo = 0;
            List<CoveredCellRange> coveredCells = tablixModel.GetCoveredCellRanges(tablixPageInfo.RowIndices, tablixPageInfo.ColumnIndices);
            int currentCoveredCellIndex = -1;
            for (int r = 0; r < tablixPageInfo.RowIndices.Count(); r++)
            {
                int rowIndex = tablixPageInfo.RowIndices[r].Index;
                int mergeRowCount = 0;
                int mergeColumnCount = 0;
                ++startRowIndex;
                if (tablixPageInfo.RowIndices[r].Size + 2 > 409)
                    sheet.SetRowHeightInPixels((startRowIndex + mergeRowCount), 409);
                else
                    sheet.SetRowHeightInPixels((startRowIndex + mergeRowCount), tablixPageInfo.RowIndices[r].Size + 2);
                columnNo = 0;

                int rowNo = tablixPageInfo.RowIndices[r].Index;
                List<CoveredCellRange> currentCoveredCells = new List<CoveredCellRange>();
                // Collects the covered ranges whose Top is this tablix row. The scan resumes after
                // the last range taken and stops at the first range below this row, so the list
                // must be ordered by Top. The ranges are then ordered by Left so columns can match
                // them in sequence.
                if (coveredCells != null && coveredCells.Count > 0)
                {
                    for (int i = currentCoveredCellIndex + 1; i < coveredCells.Count; i++)
                    {
                        CoveredCellRange range = coveredCells[i];
                        if (range.Top == rowNo)
                        {
                            currentCoveredCells.Add(range);
                            currentCoveredCellIndex = i;
                        }
                        else if (range.Top > rowNo)
                        {
                            break;
                        }
                    }
                    if (currentCoveredCells.Count > 0)
                    {
                        currentCoveredCells.Sort((CoveredCellRange first, CoveredCellRange second) =>
                        {
                            return first.Left.CompareTo(second.Left);
                        });

                    }
                }
                int covCellIndex = -1;
                for (int c = 0; c < tablixPageInfo.ColumnIndices.Count; c++)
                {
                    rowIndex = tablixPageInfo.RowIndices[r].Index;
                    int columnIndex = tablixPageInfo.ColumnIndices[c].Index;
                    TablixCellInfo rowValues = null;
                    if (columnIndex < tablixModel.Data[rowIndex].CellInfo.Count)
                    {
                        rowValues = tablixModel.Data[rowIndex].CellInfo[columnIndex];
                    }
                    int spannedColumns = 1;
                    int spannedRows = 1;
                    int tempSpanCnt = 0;
                    int tempSpanRowCnt = 0;
                    CoveredCellRange coveredRange = null;
                    int cellIndex = tablixPageInfo.ColumnIndices[c].Index;
                    // An empty cell or a header cell may be where a covered range starts.
                    // Consecutive covered ranges whose Left equals this column are consumed and
                    // the last one is kept. Its cell info, size, source indices and row or column
                    // spans replace the defaults.
                    if (rowValues == null || rowValues.IsHeader)
                    {
                        if (currentCoveredCells.Count > 0)
                        {
                            for (int cov = covCellIndex + 1; cov < currentCoveredCells.Count; cov++)
                            {
                                if (currentCoveredCells[cov].Left != cellIndex)
                                {
                                    break;
                                }
                                coveredRange = currentCoveredCells[cov];
                                covCellIndex = cov;
                            }
                            if (coveredRange != null)
                            {
                                rowValues = coveredRange.CellInfo;
                                rowValues.ItemModel.Height = coveredRange.Height;
                                rowValues.ItemModel.Width = coveredRange.Width;
                                rowIndex = coveredRange.CellRowIndex;
                                columnIndex = coveredRange.CellColumnIndex;
                                if (coveredRange.RowSpan > 1 && coveredRange.ColumnSpan > 1)
                                {
                                    spannedColumns = coveredRange.ColumnSpan;
                                    spannedRows = coveredRange.RowSpan;
                                }
                                else if (coveredRange.RowSpan > 1)
                                {
                                    spannedRows = coveredRange.RowSpan;
                                }
                                else if (coveredRange.ColumnSpan > 1)
                                {
                                    spannedColumns = coveredRange.ColumnSpan;
                                }
                            }
                        }
                    }
                    if (rowValues != null)
                    {
                        // Cumulative expressions count data rows across pages. Rows after the
                        // detail start use the current page's data index, and earlier rows use the
                        // previous page's index.
                        if (rowValues.ItemModel != null && rowValues.ItemModel.HasCumulative)
                        {
                            double cumulativeRowCount = 0;
                            if (rowIndex > tablixModel.DetailRowStartIndex)
                                cumulativeRowCount = tablixPageInfo.CurrentPageDataIndex;
                            else
                                cumulativeRowCount = tablixPageInfo.PreviousPageDataIndex;
                            tablixModel.Model.ExpressionEngine.CumulativeRowCount = cumulativeRowCount;
                            tablixModel.Model.ExpressionEngine.CumulativeRowsUpdated = true;
                        }        
                        bool roundLayoutMeasure = rowValues.TablixModel.Model.RoundLayoutMeasures;
                        rowValues.Evaluate(tablixModel, rowIndex, columnIndex);
                        // Hidden cumulative cells add up their column spans. Once they cover every
                        // column on the page, the row is collapsed to height 0 and the cell is
                        // skipped.
                        if (rowValues.ItemModel != null && rowValues.ItemModel.HasCumulative && rowValues.ItemModel.Hidden)
                        {
                            mergeColumnCount += rowValues.ColumnSpan;
                            if (mergeColumnCount == tablixPageInfo.ColumnIndices.Count)
                            {
                                sheet.SetRowHeightInPixels((startRowIndex + mergeRowCount), 0);
                                continue;
                            }
                        }
                        // Counts how many page columns the span covers. The count stops at the
                        // page column whose source index is the span's last column. For example, a
                        // cell at source column 2 with ColumnSpan 3 ends at source column 4; if
                        // the page shows columns 2 and 4 only, the count is 2. Rows are counted
                        // the same way below.
                        if (rowValues.ColumnSpan > 1)
                        {
                            int targetSum = columnIndex + rowValues.ColumnSpan - 1;
                            for (int t = c; t <= c + rowValues.ColumnSpan - 1; t++)
                            {
                                tempSpanCnt++;
                                if (tablixPageInfo.ColumnIndices.Count > t && targetSum == tablixPageInfo.ColumnIndices[t].Index)
                                {
                                    break;
                                }
                            }
                        }
                        if (rowValues.RowSpan > 1)
                        {
                            int targetRowCnt = rowIndex + rowValues.RowSpan - 1;
                            for (int t = r; t <= r + rowValues.RowSpan - 1; t++)
                            {
                                tempSpanRowCnt++;
                                if (tablixPageInfo.RowIndices.Count > t && targetRowCnt == tablixPageInfo.RowIndices[t].Index)
                                {
                                    break;
                                }
                            }
                        }
                        if (rowValues.RowSpan > 1 && rowValues.ColumnSpan > 1)
                        {
                            spannedColumns = tempSpanCnt;
                            spannedRows = tempSpanRowCnt;
                        }
                        else if (rowValues.RowSpan > 1)
                        {
                            spannedRows = tempSpanRowCnt;
                        }
                        else if (rowValues.ColumnSpan > 1)
                        {
                            spannedColumns = tempSpanCnt;
                        }
                        // Sums the spanned row sizes and column widths, each rounded when the
                        // report rounds layout measures. A cell without a span uses its own row
                        // size and column width.
                        double spannedWidth = 0;
                        double spannedHeight = 0;
                        for (int j = r; j < (r + spannedRows); j++)
                        {
                            spannedHeight += ReportUtil.GetRoundValue(roundLayoutMeasure, tablixPageInfo.RowIndices[j].Size, 0);
                        }
                        for (int j = c; j < (c + spannedColumns); j++)
                        {
                            spannedWidth += ReportUtil.GetRoundValue(roundLayoutMeasure, columnWidths[j], 0);
                        }
                        spannedWidth = spannedColumns > 1 ? spannedWidth : ReportUtil.GetRoundValue(roundLayoutMeasure, columnWidths[c], 0);
                        spannedHeight = spannedRows > 1 ? spannedHeight : ReportUtil.GetRoundValue(roundLayoutMeasure, tablixPageInfo.RowIndices[r].Size, 0);
                        spannedRows += mergeRowCount > 0 ? mergeRowCount - 1 : 0;
                        // RowSpan here counts extra rows beyond the first, so a cell covering 3
                        // rows gets RowSpan 2. Columns are 1-based and follow the previous cell,
                        // and the next column continues after this cell's column span as set while
                        // it was written.
                        ExcelLayoutCellModel tablixCellModel = new ExcelLayoutCellModel()
                        {
                            ReportItemModel = rowValues.ItemModel,
                            RowIndex = startRowIndex,
                            RowSpan = spannedRows > 1 ? spannedRows - 1 : 0,
                            ColumnIndex = columnNo + 1,
                            ModelType = rowValues.ItemModel.ModelType,
                            Width = spannedWidth,
                            Height = spannedHeight,
                            IsTablixCell = true
                        };
                        ProcessCellModel(tablixCellModel, true);
                        columnNo = tablixCellModel.ColumnIndex + tablixCellModel.ColumnSpan;
                    }
                    else
                    {
                        // With no cell at this position, columnNo is moved to c + 1 if it is
                        // already past c, otherwise forward by c - columnNo, or by 1 when that is
                        // not positive. For example, columnNo 0 at c 0 becomes 1, and columnNo 1
                        // at c 3 becomes 3.
                        if (columnNo > c)
                        {
                            columnNo = c + 1;
                        }
                        else
                        {
                            columnNo = columnNo + (c - columnNo > 0 ? (c - columnNo) : 1);
                        }
                    }
                    lastColumnIndex = columnNo > lastColumnIndex ? columnNo : lastColumnIndex;
                }
                startRowIndex += mergeRowCount;
            }

            // The table border spans from the first table row to the last row written, and from
            // column 1 to the furthest column reached.
            if (tablixModel.BorderExpVal != null && !tablixModel.Model.DisableBorderEval)
            {
                ApplyContainerBorder(startRow, startColumn, startRowIndex, lastColumnIndex, tablixModel.BorderExpVal);
            }
            TopRowIndex = startRowIndex;
            _hasEndRow = true;
        }

        /// <summary>
        /// Writes a rectangle or subreport inside a tablix cell: registers its bookmark, adds its
        /// tooltip comment, draws its borders on the outer edges of its cell block, fills its
        /// background and places any background image. Explicit side borders are drawn first, and
        /// the default border fills only sides without one. A subreport also adds its own embedded
        /// images so GetImage can find them.
        /// </summary>
        void ProcessRectangleModel(ExcelLayoutCellModel cellValue)
        {
            int startRowIndex = 0;

            IReportItemModeler model = cellValue.ReportItemModel;
            RectangleItemExpVal rectExpVal = null;
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
            }
            if (model as RectangleModel != null)
            {
                rectExpVal = (model as RectangleModel).RectItemExpPro;
            }
            else if (model as SubReportModel != null)
            {
                SubReportModel subReport = model as SubReportModel;
                rectExpVal = subReport.SubReportItemExpVal;
                UpdateExcelImages(((model) as SubReportModel).SubreportReportModel);
            }
            if (isHeader && !cellValue.IsHeaderItem)
            {
                startRowIndex = cellValue.RowIndex + 1;
            }
            else
            {
                startRowIndex = cellValue.RowIndex;
            }
            // A negative RowSpan keeps the block to a single row.
            int lastRowIndex = 0;
            if (cellValue.RowSpan >= 0)
            {
                lastRowIndex = startRowIndex + cellValue.RowSpan;
            }
            else
            {
                lastRowIndex = startRowIndex;
            }
            int startColumnIndex = cellValue.ColumnIndex;
            int lastColumnIndex = startColumnIndex + cellValue.ColumnSpan;
            IRange rectangleCell = sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex];

            UpdateBookmarkLink(model.Bookmark, rectangleCell);

            if (!string.IsNullOrEmpty(model.ReportItem.ToolTip) && ExcelOptions != null && ExcelOptions.EnableCommentsForExcel)
            {
                AddComments(rectangleCell, model.ReportItem.ToolTip);
            }

            if (!model.Model.DisableBorderEval && rectExpVal.Border != null)
            {
                ApplySideBorder(sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, startColumnIndex].CellStyle.Borders, rectExpVal.Border.LeftBorder, ExcelBordersIndex.EdgeLeft);
                ApplySideBorder(sheet.Range[startRowIndex, lastColumnIndex, lastRowIndex, lastColumnIndex].CellStyle.Borders, rectExpVal.Border.RightBorder, ExcelBordersIndex.EdgeRight);
                ApplySideBorder(sheet.Range[startRowIndex, startColumnIndex, startRowIndex, lastColumnIndex].CellStyle.Borders, rectExpVal.Border.TopBorder, ExcelBordersIndex.EdgeTop);
                ApplySideBorder(sheet.Range[lastRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex].CellStyle.Borders, rectExpVal.Border.BottomBorder, ExcelBordersIndex.EdgeBottom);
                if (rectExpVal.Border.LeftBorder == null)
                {
                    ApplyDefaultBorder(sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, startColumnIndex].CellStyle.Borders, rectExpVal.Border.Default, ExcelBordersIndex.EdgeLeft);
                }
                if (rectExpVal.Border.RightBorder == null)
                {
                    ApplyDefaultBorder(sheet.Range[startRowIndex, lastColumnIndex, lastRowIndex, lastColumnIndex].CellStyle.Borders, rectExpVal.Border.Default, ExcelBordersIndex.EdgeRight);
                }
                if (rectExpVal.Border.TopBorder == null)
                {
                    ApplyDefaultBorder(sheet.Range[startRowIndex, startColumnIndex, startRowIndex, lastColumnIndex].CellStyle.Borders, rectExpVal.Border.Default, ExcelBordersIndex.EdgeTop);
                }
                if (rectExpVal.Border.BottomBorder == null)
                {
                    ApplyDefaultBorder(sheet.Range[lastRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex].CellStyle.Borders, rectExpVal.Border.Default, ExcelBordersIndex.EdgeBottom);
                }
            }

            // A rectangle whose style background is "Transparent" and whose container is a
            // rectangle or subreport takes the container's evaluated background, so it shows its
            // parent's fill. An empty or "Transparent" result leaves the cells unfilled.
            if (!model.Model.DisableStyleEval && rectExpVal.BackgroundColor != null)
            {
                string backgroundImage = null;
                if (model.ContainerModel != null)
                {
                    if ((model.ContainerModel.ModelType == ModelType.RectangleModel || model.ContainerModel.ModelType == ModelType.SubReportModel) && model.ReportItem.Style.BackgroundColor == "Transparent")
                    {
                        if (model.ContainerModel.ModelType == ModelType.RectangleModel)
                            backgroundImage = (model.ContainerModel as RectangleModel).RectItemExpPro.BackgroundColor;
                        else
                            backgroundImage = (model.ContainerModel as SubReportModel).SubReportItemExpVal.BackgroundColor;

                    }
                    else
                        backgroundImage = rectExpVal.BackgroundColor;
                }
                else
                    backgroundImage = rectExpVal.BackgroundColor;
                if (!string.IsNullOrEmpty(backgroundImage) && backgroundImage != "Transparent")
                {
                    SetBackColor(rectangleCell, backgroundImage);
                }
            }
            // A background image is placed at the top-left cell, sized to the item, with no
            // outline.
            if (rectExpVal.BackgroundImage != null && rectExpVal.BackgroundImage.Value != null)
            {
                Stream stream = GetImage(rectExpVal.BackgroundImage.Source, rectExpVal.BackgroundImage.Value.ToString());
                if (stream != null)
                {
                    IPictureShape pictureShape = sheet.Pictures.AddPicture(startRowIndex, startColumnIndex, stream);
                    pictureShape.Height = Convert.ToInt32(model.Height);
                    pictureShape.Width = Convert.ToInt32(model.Width);
                    (pictureShape as ShapeImpl).Line.Visible = false;
                }
            }
        }

        /// <summary>
        /// Returns a stream for an image by its source. Embedded images come from excelImages, and
        /// the dictionary indexer throws KeyNotFoundException for a name not collected. External
        /// values are downloaded through Base64ImageConverter. Database values are converted to a
        /// bitmap whose StreamSource is returned. Any other source gives null.
        /// </summary>
        Stream GetImage(Source imageSource, string backgroundImageValue)
        {
            if (imageSource == Source.Embedded)
            {
                return excelImages[backgroundImageValue];
            }
            else if (imageSource == Source.External)
            {
                Base64ImageConverter base64Conv = new Base64ImageConverter();
                return new MemoryStream(base64Conv.DownloadExternalImage(backgroundImageValue));
            }
            else if (imageSource == Source.Database)
            {
                Base64ImageConverter base64Conv = new Base64ImageConverter();
                return base64Conv.ConvertToImage(backgroundImageValue).StreamSource;
            }
            return null;
        }

        /// <summary>
        /// Draws a line item as cell borders. A horizontal line (Y1 == Y2) becomes the top edge of
        /// its range and a vertical one (X1 == X2) the left edge. A diagonal from the top-left
        /// corner down, with either endpoint order, becomes DiagonalDown, and any other diagonal
        /// becomes DiagonalUp; diagonal ranges are merged so one stroke crosses the whole block.
        /// The color's alpha is dropped, and a missing line color gives Color.Empty, which is
        /// black.
        /// </summary>
        void ProcessLineModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;

            LineModel lineModel = null;
            int startRowIndex = 0;
            int lastRowIndex = 0;
            int startColumnIndex = 0;
            int lastColumnIndex = 0;
            // Inside a tablix, the helper computes the column span and the row is already
            // absolute; elsewhere the layout row is offset by TopRowIndex. The same positioning
            // rule appears in the other item writers.
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                startRowIndex = cellValue.RowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            else
            {
                startRowIndex = cellValue.RowIndex + TopRowIndex;

                startColumnIndex = cellValue.ColumnIndex;
            }
            // A tablix child drawn outside a tablix is evaluated here first, because no tablix
            // cell evaluation has run for it.
            if (!isTablixCell && model.IsTablixInnerChild)
            {
                model.Evaluate();
            }
            lastRowIndex = startRowIndex + cellValue.RowSpan;
            lastColumnIndex = startColumnIndex + cellValue.ColumnSpan;
            // Records the last row used, so a tablix that follows starts below this item.
            LastTopIndex = lastRowIndex;
            lineModel = model as LineModel;
            IRange lineRange = sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex];



            UpdateBookmarkLink(lineModel.Bookmark, lineRange);

            System.Drawing.Color borderColor = Color.Empty;
            if (lineModel.LineProperties.LineColor != null)
            {
                borderColor = GetColorValue(lineModel.LineProperties.LineColor);
            }

            if (lineModel.Y1 == lineModel.Y2)
            {
                lineRange.CellStyle.Borders[ExcelBordersIndex.EdgeTop].LineStyle = GetLineStyle(lineModel.LineProperties.LineStyle, lineModel.LineProperties.LineWidth);
                lineRange.CellStyle.Borders[ExcelBordersIndex.EdgeTop].ColorRGB = System.Drawing.Color.FromArgb(borderColor.R, borderColor.G, borderColor.B);
            }
            else if (lineModel.X1 == lineModel.X2)
            {
                lineRange.CellStyle.Borders[ExcelBordersIndex.EdgeLeft].LineStyle = GetLineStyle(lineModel.LineProperties.LineStyle, lineModel.LineProperties.LineWidth);
                lineRange.CellStyle.Borders[ExcelBordersIndex.EdgeLeft].ColorRGB = System.Drawing.Color.FromArgb(borderColor.R, borderColor.G, borderColor.B);
            }
            else if ((lineModel.X1 == 0 && lineModel.Y1 < lineModel.Y2) || (lineModel.X2 == 0 && lineModel.Y2 < lineModel.Y1))
            {
                ranges.Add(lineRange);
                lineRange.CellStyle.Borders[ExcelBordersIndex.DiagonalDown].LineStyle = GetLineStyle(lineModel.LineProperties.LineStyle, lineModel.LineProperties.LineWidth);
                lineRange.CellStyle.Borders[ExcelBordersIndex.DiagonalDown].ColorRGB = System.Drawing.Color.FromArgb(borderColor.R, borderColor.G, borderColor.B);
            }
            else
            {
                ranges.Add(lineRange);
                lineRange.CellStyle.Borders[ExcelBordersIndex.DiagonalUp].LineStyle = GetLineStyle(lineModel.LineProperties.LineStyle, lineModel.LineProperties.LineWidth);
                lineRange.CellStyle.Borders[ExcelBordersIndex.DiagonalUp].ColorRGB = System.Drawing.Color.FromArgb(borderColor.R, borderColor.G, borderColor.B);
            }

        }

        /// <summary>
        /// Places an image item as a picture over its cell block. External image data is taken from
        /// ExternalImageDatas by item name when present, otherwise fetched by URL. The data is
        /// rotated when an angle is set and then decoded, with Buffer as the fallback if the
        /// converter throws. With no image data the method returns before adding a picture, a
        /// bookmark or a border.
        /// </summary>
        void ProcessImageModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int startRowIndex = 0;
            int lastRowIndex = 0;
            int startColumnIndex = 0;
            int lastColumnIndex = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                startRowIndex = cellValue.RowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            else
            {
                startRowIndex = cellValue.RowIndex + TopRowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
            }
            lastRowIndex = startRowIndex + cellValue.RowSpan;
            lastColumnIndex = startColumnIndex + cellValue.ColumnSpan;
            LastTopIndex = lastRowIndex;
            IRange imageCell = sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex];
            ImageModel imageModel = model as ImageModel;
            if (imageModel != null && !string.IsNullOrEmpty(imageModel.ImageProperties.ToolTip) && ExcelOptions != null && ExcelOptions.EnableCommentsForExcel)
            {
                AddComments(imageCell, imageModel.ImageProperties.ToolTip);
            }
            // Only a block of more than one cell needs merging; the same test is used by the other
            // item writers.
            if (startRowIndex != lastRowIndex || startColumnIndex != lastColumnIndex)
            {
                ranges.Add(imageCell);
            }
            if (imageModel != null)
            {
                if (imageModel.ImageData == null && ReportUtil.IsExternalImage(imageModel.ImageProperties.Value))
                {
                    if (ExternalImageDatas != null && ExternalImageDatas.Count > 0 && ExternalImageDatas.Keys.Contains(imageModel.Name))
                    {
                        imageModel.ImageData = ExternalImageDatas[imageModel.Name];
                    }
                    else
                    {
                        imageModel.ImageData = GetImageDataFromUrl(imageModel.ImageProperties.Value, imageModel.Model.IsServerReport, imageModel.Name, imageModel.Model.ReportServerCredential);
                    }
                }
                object imageData = null;
                int imageAngle = ReportUtil.GetImageRotateAngle(imageModel.ImageProperties.Angle);
                if (imageAngle != 0)
                {
                    imageData = ReportUtil.GetRotateImage(imageModel.ImageData, imageAngle);
                }
                else
                {
                    imageData = imageModel.ImageData;
                }
                Stream imgStream = null;
                if (imageData == null)
                {
                    return;
                }
                Base64ImageConverter converter = new Base64ImageConverter();
                try
                {
                    imgStream = converter.ConvertToImage(imageData).StreamSource;

                }
                catch
                {
                    imgStream = BufferImage(imageData).StreamSource;
                }
                if (imgStream != null)
                {
                    // The picture is sized to the cell model's width and height and has no
                    // outline. Its bookmark is registered with the shape, so a link is attached to
                    // the picture rather than to the cells.
                    IShape pictureShape = sheet.Pictures.AddPicture(startRowIndex, startColumnIndex, imgStream);
                    pictureShape.Height = Convert.ToInt32(cellValue.Height);
                    pictureShape.Width = Convert.ToInt32(cellValue.Width);
                    (pictureShape as ShapeImpl).Line.Visible = false;
                    UpdateBookmarkLink(imageModel.Bookmark, imageCell, imageModel.ImageProperties.ImageActionInfo != null ? imageModel.ImageProperties.ImageActionInfo.BookmarkLink : null, pictureShape);
                }
                if (!imageModel.Model.DisableBorderEval && imageModel.ImageProperties != null && imageModel.ImageProperties.Border != null)
                {
                    ApplyRangeBorder(imageCell, imageModel.ImageProperties.Border);
                }

            }
        }

        /// <summary>
        /// Places a custom report item's images over its cell block. Items of type "PDFSIGNATURE"
        /// (compared case-insensitively) are skipped before any merge or comment. Images after the
        /// first are positioned by setting Top to the running total of earlier picture heights.
        /// With ImageSizing "Clip" each picture takes the item's size, otherwise its own pixel
        /// size. Only the first picture gets a hidden outline and the bookmark.
        /// </summary>
        void ProcessCustomReportItemModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int startRowIndex = 0;
            int lastRowIndex = 0;
            int startColumnIndex = 0;
            int lastColumnIndex = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                startRowIndex = cellValue.RowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            else
            {
                startRowIndex = cellValue.RowIndex + TopRowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }

            lastRowIndex = startRowIndex + cellValue.RowSpan;
            lastColumnIndex = startColumnIndex + cellValue.ColumnSpan;
            LastTopIndex = lastRowIndex;
            IRange imageCell = sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex];
            CustomReportItemModel criModel = model as CustomReportItemModel;

            if (criModel != null && criModel.CriModelDefinition != null && criModel.CriModelDefinition.Type.ToUpper() == "PDFSIGNATURE")
            {
                return;
            }

            if (criModel != null && !string.IsNullOrEmpty(criModel.ReportItem.ToolTip) && ExcelOptions != null && ExcelOptions.EnableCommentsForExcel)
            {
                AddComments(imageCell, criModel.ReportItem.ToolTip);
            }
            if (startRowIndex != lastRowIndex || startColumnIndex != lastColumnIndex)
            {
                ranges.Add(imageCell);
            }
            if (criModel != null)
            {
                string backGround = null;
                if (criModel.ImageData != null)
                {
                    double lastHeight = 0;
                    for (int i = 0; i < criModel.ImageData.Count; i++)
                    {
                        BoldReports.RDL.Data.Image imageData = criModel.GetCriImageData(i, false);

                        Stream imgStream = new MemoryStream(imageData.ImageData);
                        if (imgStream != null)
                        {
                            IShape pictureShape = sheet.Pictures.AddPicture(startRowIndex, startColumnIndex, imgStream);
                            pictureShape.Height = criModel.ImageSizing == "Clip" ? Convert.ToInt32(criModel.Height) : Convert.ToInt32(imageData.Height.PixelValue);
                            pictureShape.Width = criModel.ImageSizing == "Clip" ? Convert.ToInt32(criModel.Width) : Convert.ToInt32(imageData.Width.PixelValue);
                            if (i > 0)
                            {
                                pictureShape.Top = (int)lastHeight;
                            }
                            else
                            {
                                (pictureShape as ShapeImpl).Line.Visible = false;
                                UpdateBookmarkLink(criModel.Bookmark, imageCell, criModel.ItemProperties.ItemActionInfo != null ? criModel.ItemProperties.ItemActionInfo.BookmarkLink : null, pictureShape);

                            }
                            lastHeight += pictureShape.Height;
                        }
                    }

                }
                // A transparent item inside a rectangle uses the rectangle's style color,
                // converted to an ARGB string; otherwise the item's evaluated background is used.
                if (criModel.ContainerModel != null && criModel.ContainerModel.ModelType == ModelType.RectangleModel && criModel.ReportItem.Style.BackgroundColor == "Transparent")
                {
                    backGround = BoldReports.Base.Utils.ReportUtil.GetARGBColorString(criModel.ContainerModel.ReportItem.Style.BackgroundColor);

                }
                else
                {
                    backGround = criModel.ItemProperties.BackGroundColor;
                }
                SetBackColor(imageCell, backGround);

                if (!model.Model.DisableBorderEval)
                {
                    ApplyRangeBorder(imageCell, criModel.ItemProperties.Border);
                }
            }
        }

        /// <summary>
        /// Raises the report error event with the thrown exception or, if none, the model's stored
        /// error details. It then writes "#Error" in red 14 pt text, centered on a fixed background
        /// color, into the item's cell block, merged when it spans several cells. Any failure while
        /// doing so is logged and swallowed so the export continues.
        /// </summary>
        void ProcessErrorModel(ExcelLayoutCellModel cellValue, bool isTablixCell, Exception exception)
        {
            try
            {
                ReportErrorOccurredEventArgs exceptionInfo = null;
                IReportItemModeler model = null;
                if (cellValue != null)
                {
                    model = cellValue.ReportItemModel;
                }
                if (exception != null)
                {
                    exceptionInfo = new ReportErrorOccurredEventArgs() { Exception = exception };
                }
                else if (model.ErrorInformation != null)
                {
                    exceptionInfo = new ReportErrorOccurredEventArgs()
                    {
                        Exception = model.ErrorInformation.Exception,
                        Message = model.ErrorInformation.Message,
                        ErrorCode = model.ErrorInformation.Code,
                        MethodName = ReportUtil.MethodName,
                        ClassName = ReportUtil.ClassName,
                        ErrorDetail = model.ErrorInformation.Detail
                    };
                }
                RaiseReportErrorOccurredEvent(exceptionInfo);
                int startRowIndex = 0;
                int lastRowIndex = 0;
                int startColumnIndex = 0;
                int lastColumnIndex = 0;
                if (isTablixCell)
                {
                    layoutHelper.UpdateCellModelIndexes(cellValue);
                    startRowIndex = cellValue.RowIndex;
                    startColumnIndex = cellValue.ColumnIndex;
                }
                else
                {
                    startRowIndex = cellValue.RowIndex + TopRowIndex;
                    startColumnIndex = cellValue.ColumnIndex;
                }
                lastRowIndex = startRowIndex + cellValue.RowSpan;
                lastColumnIndex = startColumnIndex + cellValue.ColumnSpan;
                IRange errorCell = sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex];
                if (startRowIndex != lastRowIndex || startColumnIndex != lastColumnIndex)
                {
                    ranges.Add(errorCell);
                }

                IFont font = workbook.CreateFont();
                font.RGBColor = System.Drawing.Color.Red;
                font.Size = 14;
                errorCell.Text = "#Error";
                errorCell.RichText.SetFont(0, errorCell.Text.Length, font);
                errorCell.CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;
                errorCell.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                SetBackColor(errorCell, "#FBE7E9");
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "EXCEL Export", ex, "ProcessErrorModel", "ExcelWriterAdv");
            }
        }

        /// <summary>
        /// Places a gauge as a picture over its cell block. Tooltip comments come from the radial
        /// gauges, or from the linear gauges only when there are no radial ones. Background and
        /// border follow the report's style switches. The outline is hidden unless the item style
        /// has a complete border with a style other than none, and the picture is one pixel smaller
        /// than the item in each direction.
        /// </summary>
        void ProcessGaugeModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int startRowIndex = 0;
            int lastRowIndex = 0;
            int startColumnIndex = 0;
            int lastColumnIndex = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                startRowIndex = cellValue.RowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            else
            {
                startRowIndex = cellValue.RowIndex + TopRowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
            }
            lastRowIndex = startRowIndex + cellValue.RowSpan;
            lastColumnIndex = startColumnIndex + cellValue.ColumnSpan;
            LastTopIndex = lastRowIndex;
            IRange gaugeCell = sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex];
            GaugeModel gaugeModel = model as GaugeModel;

            if (gaugeModel != null)
            {
                if (gaugeModel.GaugePanelProperties.RadialGauges != null)
                {
                    foreach (GaugePropertiesExpVal gauge in gaugeModel.GaugePanelProperties.RadialGauges)
                    {
                        if (!string.IsNullOrEmpty(gauge.GaugeTooltip) && ExcelOptions != null && ExcelOptions.EnableCommentsForExcel)
                        {
                            AddComments(gaugeCell, gauge.GaugeTooltip);
                        }
                    }
                }
                else if (gaugeModel.GaugePanelProperties.LinearGauges != null)
                {

                    foreach (GaugePropertiesExpVal gauge in gaugeModel.GaugePanelProperties.LinearGauges)
                    {
                        if (!string.IsNullOrEmpty(gauge.GaugeTooltip) && ExcelOptions != null && ExcelOptions.EnableCommentsForExcel)
                        {
                            AddComments(gaugeCell, gauge.GaugeTooltip);
                        }
                    }
                }
            }
            if (startRowIndex != lastRowIndex || startColumnIndex != lastColumnIndex)
            {
                ranges.Add(gaugeCell);
            }

            if (!gaugeModel.Model.DisableBorderEval && gaugeModel.GaugePanelProperties != null && gaugeModel.GaugePanelProperties.Border != null)
            {
                ApplyRangeBorder(gaugeCell, gaugeModel.GaugePanelProperties.Border);
            }

            if (!gaugeModel.Model.DisableStyleEval)
            {
                string backgroundColor = null;
                if (gaugeModel.ReportItem.Style.BackgroundColor == null)
                {
                    if (gaugeModel.ContainerModel != null && gaugeModel.ContainerModel.ModelType == ModelType.RectangleModel && gaugeModel.ReportItem.Style.BackgroundColor == "Transparent")
                    {
                        backgroundColor = BoldReports.Base.Utils.ReportUtil.GetARGBColorString(gaugeModel.ContainerModel.ReportItem.Style.BackgroundColor);

                    }
                }
                else
                {
                    backgroundColor = gaugeModel.GaugePanelProperties.BackgroundColor;
                }

                if (!string.IsNullOrEmpty(backgroundColor) && backgroundColor != "Transparent")
                {
                    SetBackColor(gaugeCell, backgroundColor);
                }
            }
            Stream imgStream = null;

            imgStream = gaugeModel.GetImageStream();
            if (imgStream != null)
            {
                IPictureShape pictureShape = sheet.Pictures.AddPicture(startRowIndex, startColumnIndex, imgStream);
                ShapeImpl shapeImpl = pictureShape as ShapeImpl;
                if (gaugeModel.GaugePanelProperties.GaugeLabels != null && gaugeModel.GaugePanelProperties.GaugeLabels.Count > 0)
                {
                    // A bookmark entry is registered for each gauge label, each with that label's
                    // bookmark link; without labels a single entry without a link is registered.
                    foreach (GaugeLabelExpVal label in gaugeModel.GaugePanelProperties.GaugeLabels)
                    {
                        UpdateBookmarkLink(gaugeModel.Bookmark, gaugeCell, (label.ActionInfo != null ? label.ActionInfo.BookmarkLink : null), pictureShape);
                    }
                }
                else
                {
                    UpdateBookmarkLink(gaugeModel.Bookmark, gaugeCell, null, pictureShape);
                }
                if (gaugeModel.ReportItem.Style == null || gaugeModel.ReportItem.Style.Border == null || gaugeModel.ReportItem.Style.Border.Color == null || gaugeModel.ReportItem.Style.Border.Style.ToLower() == "none" || gaugeModel.ReportItem.Style.Border.Width == null)
                {
                    shapeImpl.Line.Visible = false;
                }
                pictureShape.Height = Convert.ToInt32(model.Height) - 1;
                pictureShape.Width = Convert.ToInt32(model.Width) - 1;
            }
        }

        /// <summary>
        /// Places a chart as a picture over its cell block. The image comes from
        /// GetModelImageStream, or from the chart itself when that returns null. The outline is
        /// hidden unless the chart has a complete border, a bookmark link comes from the no-data
        /// message's action, and the picture is one pixel smaller than the item in each direction.
        /// </summary>
        void ProcessChartModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int startRowIndex = 0;
            int lastRowIndex = 0;
            int startColumnIndex = 0;
            int lastColumnIndex = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                startRowIndex = cellValue.RowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            else
            {
                startRowIndex = cellValue.RowIndex + TopRowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
            }
            lastRowIndex = startRowIndex + cellValue.RowSpan;
            lastColumnIndex = startColumnIndex + cellValue.ColumnSpan;
            LastTopIndex = lastRowIndex;
            IRange chartCell = sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex];
            ChartModel chartModel = model as ChartModel;
            if (chartModel != null && !string.IsNullOrEmpty(chartModel.ChartProperties.ToolTip) && ExcelOptions != null && ExcelOptions.EnableCommentsForExcel)
            {
                AddComments(chartCell, chartModel.ChartProperties.ToolTip);
            }
            if (startRowIndex != lastRowIndex || startColumnIndex != lastColumnIndex)
            {
                ranges.Add(chartCell);
            }

            if (!chartModel.Model.DisableBorderEval && chartModel.ChartProperties != null && chartModel.ChartProperties.Border != null)
            {
                ApplyRangeBorder(chartCell, chartModel.ChartProperties.Border);
            }
            Stream imgStream = GetModelImageStream(chartModel);
            if (imgStream == null)
                imgStream = chartModel.GetImageStream();
            if (imgStream != null)
            {
                IPictureShape pictureShape = sheet.Pictures.AddPicture(startRowIndex, startColumnIndex, imgStream);
                ShapeImpl shapeImpl = pictureShape as ShapeImpl;
                if (chartModel.ReportItem.Style == null || chartModel.ReportItem.Style.Border == null || chartModel.ReportItem.Style.Border.Color == null || chartModel.ReportItem.Style.Border.Style.ToLower() == "none" || chartModel.ReportItem.Style.Border.Width == null)
                {
                    shapeImpl.Line.Visible = false;
                }
                if (chartModel.ChartProperties != null)
                {
                    UpdateBookmarkLink(chartModel.Bookmark, chartCell, chartModel.ChartProperties.ChartNoDataMessage != null && chartModel.ChartProperties.ChartNoDataMessage.ActionInfo != null ? chartModel.ChartProperties.ChartNoDataMessage.ActionInfo.BookmarkLink : null, pictureShape);
                }
                pictureShape.Height = Convert.ToInt32(model.Height) - 1;
                pictureShape.Width = Convert.ToInt32(model.Width) - 1;
            }
        }

        /// <summary>
        /// Places a map as a picture over its cell block. The row comes from the cell model's own
        /// IsTablixCell flag rather than a parameter, and a negative RowSpan keeps it to one row.
        /// The picture is sized from the map's flow layout size less one pixel, and its link comes
        /// from the map's action.
        /// </summary>
        void ProcessMapModel(ExcelLayoutCellModel cellValue)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int startRowIndex = cellValue.IsTablixCell ? cellValue.RowIndex : cellValue.RowIndex + TopRowIndex;
            int lastRowIndex = 0;
            if (cellValue.RowSpan < 0)
            {
                lastRowIndex = startRowIndex;
            }
            else
            {
                lastRowIndex = startRowIndex + cellValue.RowSpan;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
            }
            int startColumnIndex = cellValue.ColumnIndex;
            int lastColumnIndex = startColumnIndex + cellValue.ColumnSpan;
            IRange mapCell = sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex];
            MapModel mapModel = model as MapModel;
            if (mapModel != null && !string.IsNullOrEmpty(mapModel.MapProperties.ToolTip) && ExcelOptions != null && ExcelOptions.EnableCommentsForExcel)
            {
                AddComments(mapCell, mapModel.MapProperties.ToolTip);
            }
            if (startRowIndex != lastRowIndex || startColumnIndex != lastColumnIndex)
            {
                ranges.Add(mapCell);
            }
            if (mapModel.MapProperties != null)
            {
                ApplyRangeBorder(mapCell, mapModel.MapProperties.Border);
            }
            Stream imgStream = GetModelImageStream(mapModel);
            if (imgStream == null)
                imgStream = mapModel.GetImageStream();
            if (imgStream != null)
            {
                IPictureShape pictureShape = sheet.Pictures.AddPicture(startRowIndex, startColumnIndex, imgStream);
                ShapeImpl shapeImpl = pictureShape as ShapeImpl;
                UpdateBookmarkLink(mapModel.Bookmark, mapCell, mapModel.MapProperties.ActionInfo != null ? mapModel.MapProperties.ActionInfo.BookmarkLink : null, pictureShape);
                if (mapModel.ReportItem.Style == null || mapModel.ReportItem.Style.Border == null || mapModel.ReportItem.Style.Border.Color == null || mapModel.ReportItem.Style.Border.Style.ToLower() == "none" || mapModel.ReportItem.Style.Border.Width == null)
                {
                    shapeImpl.Line.Visible = false;
                }
                pictureShape.Height = Convert.ToInt32(model.FlowLayoutInfo.ActualHeight) - 1;
                pictureShape.Width = Convert.ToInt32(model.FlowLayoutInfo.ActualWidth) - 1;
            }
        }

        /// <summary>
        /// Writes a text box. All text goes into the top-left cell, while the full block gets
        /// merging, alignment, the comment and borders. Runs are appended paragraph by paragraph
        /// with newlines between them, and each run's font is applied to its character span. A box
        /// holding exactly one run is then rewritten as a typed number, date or text with an Excel
        /// number format. Hyperlinks, bookmarks, background, vertical alignment and rotation
        /// follow.
        /// </summary>
        void ProcessTextBox(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int startRowIndex = 0;
            int lastRowIndex = 0;
            int startColumnIndex = 0;
            int lastColumnIndex = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                startRowIndex = cellValue.RowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            else
            {
                startRowIndex = cellValue.RowIndex + TopRowIndex;
                startColumnIndex = cellValue.ColumnIndex;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
            }
            lastRowIndex = startRowIndex + cellValue.RowSpan;
            lastColumnIndex = startColumnIndex + cellValue.ColumnSpan;

            LastTopIndex = lastRowIndex;
            IRange fullRange = sheet.Range[startRowIndex, startColumnIndex, lastRowIndex, lastColumnIndex];
            IRange textRange = sheet.Range[startRowIndex, startColumnIndex];

            if (startRowIndex != lastRowIndex || startColumnIndex != lastColumnIndex)
            {
                ranges.Add(fullRange);
            }
            TextboxModel textModel = model as TextboxModel;

            if (textModel.TextBoxProperties != null && !string.IsNullOrEmpty(textModel.TextBoxProperties.ToolTip) && ExcelOptions != null && ExcelOptions.EnableCommentsForExcel)
            {
                AddComments(fullRange, textModel.TextBoxProperties.ToolTip);
            }
            int lastFontIndex = 0;
            List<int> startAt = new List<int>();
            List<int> endAt = new List<int>();
            List<IFont> currentFonts = new List<IFont>();
            bool hasExcelFormat = false;
            bool isHyperLink = false;
            foreach (ParagraphExpval para in textModel.ParaExpval)
            {
                startAt.Clear();
                endAt.Clear();
                currentFonts.Clear();
                foreach (TextRunExpval run in para.Runs)
                {
                    string textRun = run.Text;
                    // With raw values requested, the run's unformatted value is written instead of
                    // its display text.
                    if (!useFormattedValues && run.RunText != null)
                    {
                        textRun = run.RunText.ToString();
                    }
                    if (isHeader && !string.IsNullOrEmpty(textRun))
                    {
                        textRun = ProcessGlobals(textRun);
                    }
                    if (!string.IsNullOrEmpty(textRun))
                    {
                        if (suppressLineBreaks)
                        {
                            textRun = textRun.Replace(Environment.NewLine, "");
                            textRun = textRun.Replace("\n", "");
                        }
                        if (!string.IsNullOrEmpty(run.Style.Format) && useFormattedValues)
                        {
                            hasExcelFormat = true;
                        }
                        textRange.WrapText = true;
                        textRange.Text += textRun;
                        // Each run's span is recorded as [start, end) character positions with its
                        // font. For example, runs "Total: " and "42" record [0,7) and [7,9),
                        // applied below as SetFont(0,6) and SetFont(7,8) because SetFont takes an
                        // inclusive end.
                        if (!textModel.Model.DisableStyleEval)
                        {
                            startAt.Add(lastFontIndex);
                            lastFontIndex = textRange.Text.Length;
                            endAt.Add(lastFontIndex);
                            currentFonts.Add(GetFont(run));
                        }
                        // Only the first run with a hyperlink attaches a link, since a cell holds
                        // one hyperlink.
                        if (!isHyperLink)
                        {
                            ActionInfo action = run.ActionInfoExpVal;
                            if (action != null)
                            {
                                if (!string.IsNullOrEmpty(action.Hyperlink))
                                {
                                    UpdateHyperlink(textRange, action.Hyperlink);
                                    isHyperLink = true;
                                }
                            }
                        }
                    }
                }
                if (para != textModel.ParaExpval.Last<ParagraphExpval>() && !suppressLineBreaks)
                {
                    textRange.Text += Environment.NewLine;
                }


                // Alignment is set on the full range for each paragraph, so the last paragraph
                // with a recognized alignment decides it.
                SetParagraphAlign(fullRange, para);
                IRichTextString richText = textRange.RichText;
                if (!textModel.Model.DisableStyleEval)
                {
                    for (int i = 0; i < startAt.Count; i++)
                    {
                        if (startAt[i] > endAt[i])
                        {
                            int temp = startAt[i];
                            startAt[i] = endAt[i];
                            endAt[i] = temp;
                        }
                        try
                        {
                            richText.SetFont(startAt[i], endAt[i] - 1, currentFonts[i]);
                        }
                        catch (Exception ex)
                        {
                            ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "EXCEL Export", ex, "ProcessTextBox", "ExcelWriterAdv");
                        }
                    }
                }
            }
            // Only a box with one paragraph and one run gets a typed value, so Excel can calculate
            // with numbers and dates instead of holding them as text.
            if (textModel.ParaExpval.Count == 1 && textModel.ParaExpval.First<ParagraphExpval>().Runs.Count == 1)
            {
                TextRunExpval run = textModel.ParaExpval.First<ParagraphExpval>().Runs.First<TextRunExpval>();
                if (hasExcelFormat && useFormattedValues && run.RunText != null)
                {
                    string text = run.RunText.ToString();
                    // Single quotes in a custom format are turned into double quotes, which Excel
                    // uses for literal text.
                    if (run.Style.Format.Contains("\'"))
                    {
                        textRange.NumberFormat = run.Style.Format.Replace("\'", "\"");
                    }
                    else if (run.Style.Format.ToLower().StartsWith("c") || run.Style.Format.ToLower().StartsWith("p") || run.Style.Format.ToLower().StartsWith("p2") || run.Style.Format.ToLower().StartsWith("n") || run.Style.Format.ToLower().StartsWith("f"))
                    {

                        // Letter formats C, P, N and F take their decimal count from the digits
                        // after the letter, with two decimals when there are none or when they do
                        // not parse. For example, "N3" gives "#,##0.000", "P1" gives "#,##0.0%",
                        // "C0" in en-US gives "\"$\"#,##0", and "n" alone gives "#,##0.00".
                        string ext = "00";
                        if (run.Style.Format.Length > 1)
                        {
                            try
                            {
                                int decLength = Convert.ToInt32(run.Style.Format.Substring(1));
                                ext = "";
                                for (int i = 0; i < decLength; i++)
                                {
                                    ext = ext + "0";
                                }
                            }
                            catch (Exception ex)
                            {
                                ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "EXCEL Export", ex, "ProcessTextBox", "ExcelWriterAdv");
                            }
                        }

                        if (run.Style.Format.ToLower().StartsWith("c"))
                        {
                            // The currency symbol comes from the run's language, else the report
                            // language, else en-US. An unknown culture name throws here, and
                            // ProcessCellModel then writes an error cell.
                            CultureInfo cultureInfo = new CultureInfo("en-US");
                            string language = !string.IsNullOrEmpty(run.Style.Language) ? run.Style.Language : ReportModel.ReportLanguageVal;
                            if (!string.IsNullOrEmpty(language))
                            {
                                cultureInfo = new CultureInfo(language);
                            }
                            textRange.NumberFormat = (ext != string.Empty) ? string.Format("\"" + cultureInfo.NumberFormat.CurrencySymbol + "\"#,##0.{0}", ext) : "\"" + cultureInfo.NumberFormat.CurrencySymbol + "\"#,##0";
                        }
                        else if (run.Style.Format.ToLower().StartsWith("n") || run.Style.Format.ToLower().StartsWith("f"))
                        {
                            textRange.NumberFormat = (ext != string.Empty) ? string.Format("#,##0.{0}", ext) : "#,##0";
                        }
                        else
                        {
                            textRange.NumberFormat = (ext != string.Empty) ? string.Format("#,##0.{0}%", ext) : "#,##0%";
                        }
                    }
                    else
                    {
                        textRange.NumberFormat = run.Style.Format;
                    }
                    if (run.RunText is DateTime)
                    {
                        textRange.NumberFormat = SetDateTimeFormat(run, run.Style.Format);
                        textRange.DateTime = (DateTime)run.RunText;
                    }
                    else
                    {
                        // When the formatted text equals the raw text, or the run is a number, the
                        // raw value is parsed with the current culture. A parse gives a cell
                        // number; otherwise the text is kept. The format "#text" forces the Excel
                        // text format "@".
                        if (string.Equals(text, run.Text) || run.IsNumber)
                        {
                            double value = 0;
                            bool isText = run.Style.Format.ToLower() == "#text" ? true : false;
                            string textFormat = string.IsNullOrEmpty(run.Style.Format) ? "General" : textRange.NumberFormat;
                            if (double.TryParse(text, out value))
                            {
                                textRange.Number = value;
                            }
                            else
                            {
                                textRange.Text = run.Text;
                            }
                            textRange.NumberFormat = isText == true ? "@" : textFormat;
                        }
                        else
                        {
                            textRange.Text = run.Text;
                        }
                    }
                }
                else if (run.RunText != null && !string.IsNullOrEmpty(run.Text) && run.IsNumber)
                {
                    string text = run.RunText.ToString();
                    double value = 0;
                    if (double.TryParse(text, out value))
                    {
                        textRange.Number = value;
                    }
                    else
                    {
                        textRange.Text = text;
                    }
                }
                else if (run.RunText != null && run.RunText is DateTime)
                {
                    textRange.NumberFormat = SetDateTimeFormat(run, run.Style.Format);
                    textRange.DateTime = (DateTime)run.RunText;
                }
                else
                {
                    textRange.Text = run.Text;
                }
            }
            // A text box level hyperlink is added after the run links.
            if (textModel.TextBoxProperties != null && textModel.TextBoxProperties.ItemActionInfo != null && textModel.TextBoxProperties.ItemActionInfo.Hyperlink != null)
            {
                UpdateHyperlink(textRange, textModel.TextBoxProperties.ItemActionInfo.Hyperlink);
            }
            UpdateBookmarkLink(textModel.Bookmark, fullRange, textModel.TextBoxProperties.ItemActionInfo != null ? textModel.TextBoxProperties.ItemActionInfo.BookmarkLink : null);
            if (!textModel.Model.DisableStyleEval)
            {
                string backgroundColor = null;
                // When the item has a background color set, the evaluated text box background is
                // used; SetBackColor ignores null, "Transparent" and white.
                if (textModel.ReportItem.Style.BackgroundColor == null)
                {
                    if (textModel.ContainerModel != null && textModel.ContainerModel.ModelType == ModelType.RectangleModel && textModel.ReportItem.Style.BackgroundColor == "Transparent")
                    {
                        backgroundColor = textModel.ContainerModel.ReportItem.Style.BackgroundColor;
                    }
                }
                else
                {
                    backgroundColor = textModel.TextBoxProperties.BackGroundColor;
                }
                SetBackColor(textRange, backgroundColor);
            }
            SetTextBoxProperties(textRange, textModel.TextBoxProperties);
            // Without a border definition, all four edges are set to none.
            if (!textModel.Model.DisableBorderEval)
            {
                if (textModel.TextBoxProperties.Border != null)
                {
                    ApplyRangeBorder(fullRange, textModel.TextBoxProperties.Border);
                }
                else
                {
                    ApplyNoBorder(fullRange);
                }
            }
            // With virtual evaluation, the evaluated objects of a tablix cell are released once
            // the cell has been written.
            if (cellValue.IsTablixCell && model != null && (model.Model.EnableVirtualEvaluation))
            {
                model.DisposeEvalObjects();
            }
        }

        /// <summary>
        /// Records an item for link resolution when it has a bookmark or a bookmark link. Items
        /// with a link but no bookmark are stored under the key "NoBookmark". Each entry keeps the
        /// current sheet, range and optional shape so ConvertToExcel can add the hyperlink later.
        /// </summary>
        void UpdateBookmarkLink(string bookmark, IRange range, string bookmarkLink = null, IShape image = null)
        {
            if (!(string.IsNullOrEmpty(bookmarkLink)) || !string.IsNullOrEmpty(bookmark))
            {
                if (string.IsNullOrEmpty(bookmark))
                {
                    bookmark = "NoBookmark";
                }
                if (!(NavigationInfos.ContainsKey(bookmark)))
                {
                    NavigationInfos.Add(bookmark, new List<ExcelBookmarkInfo>());
                }
                NavigationInfos[bookmark].Add(new ExcelBookmarkInfo() { Link = bookmarkLink, Range = range, Sheet = sheet, Shape = image });
            }
        }
        #endregion

        #region Common Methods
        /// <summary>
        /// Turns a run's date format into an Excel format. A single-letter .NET standard specifier
        /// is expanded to the culture's pattern, and "tt" becomes the culture's AM/PM designators;
        /// en-US "t" yields "h:mm AM/PM". An empty format means short date plus long time. A
        /// language other than en-US adds a locale prefix from its LCID, so fr-FR gives "[$-040C]".
        /// Without a language, the current culture adds a prefix unless it is en-US. An invalid
        /// language is logged and en-US is used.
        /// </summary>
        string SetDateTimeFormat(TextRunExpval run, string runFormat)
        {
            CultureInfo cultureInfo = new CultureInfo("en-US");
            CultureInfo dtCultureInfo = new CultureInfo(CultureInfo.CurrentCulture.ToString());
            string language = !string.IsNullOrEmpty(run.Style.Language) ? run.Style.Language : ReportModel.ReportLanguageVal;
            if (!string.IsNullOrEmpty(language))
            {
                try
                {
                    cultureInfo = new CultureInfo(language);
                }
                catch (Exception ex)
                {
                    ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "EXCEL Export", ex, "SetDateTimeFormat", "ExcelWriterAdv");
                }
            }
            if (runFormat != null)
            {
                int n = runFormat.Length;
                if (n == 1)
                {
                    switch (runFormat[0])
                    {
                        // Represents the long date pattern.
                        case 'D':
                            runFormat = cultureInfo.DateTimeFormat.LongDatePattern; break;

                        // Represents the short date pattern.
                        case 'd': runFormat = cultureInfo.DateTimeFormat.ShortDatePattern; break;

                        // Represents the short time pattern.
                        case 't':
                            runFormat = cultureInfo.DateTimeFormat.ShortTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator);
                            break;

                        // Represents the long time pattern.
                        case 'T': runFormat = cultureInfo.DateTimeFormat.LongTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;

                        // Represents the full date/time pattern (long date followed by short time).
                        case 'f':
                            runFormat = cultureInfo.DateTimeFormat.LongDatePattern + " " + cultureInfo.DateTimeFormat.ShortTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;

                        // Represents the full date/time pattern (long date followed by long time).
                        case 'F':
                            runFormat = cultureInfo.DateTimeFormat.FullDateTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;

                        // Represents the general date/time pattern (short date followed by short time).
                        case 'g':
                            runFormat = cultureInfo.DateTimeFormat.ShortDatePattern + " " + cultureInfo.DateTimeFormat.ShortTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;

                        // Represents the general date/time pattern (short date followed by long time).
                        case 'G':
                            runFormat = cultureInfo.DateTimeFormat.ShortDatePattern + " " + cultureInfo.DateTimeFormat.LongTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;

                        // Represents the standard date and time format string for a sortable date/time pattern.
                        case 's': runFormat = cultureInfo.DateTimeFormat.SortableDateTimePattern; break;

                        // Represents the standard date and time format string for the a universal sortable date/time pattern.
                        case 'u': runFormat = cultureInfo.DateTimeFormat.UniversalSortableDateTimePattern; break;

                        // Represents the standard date and time format string to be used for RFC1123 patterns.
                        case 'r': runFormat = cultureInfo.DateTimeFormat.RFC1123Pattern; break;

                        default: break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(runFormat))
            {
                runFormat = runFormat.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator);
            }
            else
            {
                runFormat = cultureInfo.DateTimeFormat.ShortDatePattern + " " + cultureInfo.DateTimeFormat.LongTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator);
            }
            if (!string.IsNullOrEmpty(language) && language != "en-US")
            {
                return runFormat = "[$-" + cultureInfo.LCID.ToString("X4") + "]" + runFormat;
            }
            else
            {
                return runFormat = ((dtCultureInfo.Name != "en-US") ? "[$-" + dtCultureInfo.LCID.ToString("x4") + "]" + runFormat : runFormat);
            }
        }

        private void UpdateHyperlink(IRange range, string address)
        {
            // Adds a URL hyperlink over the range.
            IHyperLink hyperLink = sheet.HyperLinks.Add(range);
            hyperLink.Type = ExcelHyperLinkType.Url;
            hyperLink.Address = address;
        }

        /// <summary>
        /// Replaces placeholder text in header runs. Both the total pages and page number
        /// placeholders become currentSheet + 1, so on the third sheet both read "3". Execution
        /// time is the current local time in the current culture, and the user language is the
        /// current culture's name.
        /// </summary>
        private string ProcessGlobals(string textRun)
        {
            if (textRun.Contains("Globals.TotalPages"))
                textRun = textRun.Replace("Globals.TotalPages", (currentSheet + 1).ToString());
            if (textRun.Contains("Globals.ExecutionTime"))
                textRun = textRun.Replace("Globals.ExecutionTime", DateTime.Now.ToLocalTime().ToString(CultureInfo.CurrentCulture));
            if (textRun.Contains("User.Language"))
                textRun = textRun.Replace("User.Language", (CultureInfo.CurrentCulture.Name.ToString()));
            if (textRun.Contains("Globals.PageNumber"))
                textRun = textRun.Replace("Globals.PageNumber", (currentSheet + 1).ToString());
            return textRun;
        }

        /// <summary>
        /// "Transparent" is treated as white, and white (in any letter case) is never painted, so
        /// both leave the cell unfilled. Any other color is resolved through the cache and applied
        /// as the cell fill.
        /// </summary>
        void SetBackColor(IRange range, string backGroundColor)
        {
            if (!string.IsNullOrEmpty(backGroundColor))
            {
                if (backGroundColor == "Transparent")
                    backGroundColor = "white";
                System.Drawing.Color currentColor = GetColorValue(backGroundColor);
                if (backGroundColor.ToLower() != "white")
                    range.CellStyle.Color = currentColor;
            }
        }

        //This function will return the color value from the string by checking the hashtable
        System.Drawing.Color GetColorValue(string colorName)
        {
            // Parses a color string once and caches the result. Later calls with the same string
            // return the cached Color.
            if (colorValues != null && !colorValues.ContainsKey(colorName))
            {
                System.Drawing.Color color = GetColorFromHexa(colorName);
                colorValues.Add(colorName, color);
                return color;
            }
            else
            {
                return colorValues[colorName];
            }
        }

        /// <summary>
        /// Returns a cached font for the run's style, or creates one through the workbook.
        /// Underline and strikethrough are exclusive, with underline taking precedence. The size is
        /// converted from pixels to points, so 16 px becomes 12 pt.
        /// </summary>
        IFont GetFont(TextRunExpval run)
        {
            string fontType = run.Style.Font.FontWeight.ToString() + "," + run.Style.Font.FontStyle.ToString() + ",";
            fontType += string.IsNullOrEmpty(run.Style.TextColor) ? "," : run.Style.TextColor;
            fontType += "," + run.Style.Font.FontSize.ToString() + "," + run.Style.Font.FontFamily;
            IFont font = null;
            if (!fontValues.ContainsKey(fontType))
            {
                font = workbook.CreateFont();
                if (run.Style.Font.FontWeight == BoldReports.RDL.DOM.FontWeight.Bold)
                {
                    font.Bold = true;
                }
                if (run.Style.Font.FontStyle == BoldReports.RDL.DOM.FontStyle.Italic)
                {
                    font.Italic = true;
                }
                if (!string.IsNullOrEmpty(run.Style.TextDecoration))
                {
                    if (string.Equals(run.Style.TextDecoration, "Underline", StringComparison.InvariantCultureIgnoreCase))
                    {
                        font.Underline = ExcelUnderline.Single;
                    }
                    else if (string.Equals(run.Style.TextDecoration, "Strikethrough", StringComparison.InvariantCultureIgnoreCase))
                    {
                        font.Strikethrough = true;
                    }
                }
                if (run.Style.TextColor != null)
                {
                    font.RGBColor = GetColorValue(run.Style.TextColor);
                }
                font.Size = PixelToPoint(run.Style.Font.FontSize);
                font.FontName = run.Style.Font.FontFamily;
                fontValues.Add(fontType, font);
                fontCount++;
            }
            else
            {
                font = fontValues[fontType];
            }
            return font;
        }

        /// <summary>
        /// Maps paragraph alignment to horizontal cell alignment. "Stretch" is shown centered, and
        /// an unknown value leaves the alignment unchanged.
        /// </summary>
        void SetParagraphAlign(IRange range, ParagraphExpval paragraph)
        {
            switch (paragraph.TextAlignment)
            {
                case "Right":
                    range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignRight;
                    break;
                case "Left":
                    range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignLeft;
                    break;
                case "Center":
                    range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    break;
                case "Justify":
                    range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignJustify;
                    break;
                case "Stretch":
                    range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Default and Top both map to top alignment. "rotate270" becomes a 90 degree cell rotation
        /// and "vertical" a rotation value of 180; other writing modes leave the rotation
        /// unchanged.
        /// </summary>
        void SetTextBoxProperties(IRange textRange, ReportItemExpval expVal)
        {
            switch (expVal.VerticalAlignment)
            {
                case VerticalAlign.Bottom:
                    textRange.CellStyle.VerticalAlignment = ExcelVAlign.VAlignBottom;
                    break;
                case VerticalAlign.Middle:
                    textRange.CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;
                    break;
                case VerticalAlign.Default:
                case VerticalAlign.Top:
                    textRange.CellStyle.VerticalAlignment = ExcelVAlign.VAlignTop;
                    break;
            }
            if (expVal.WritingMode != null)
            {
                switch (expVal.WritingMode)
                {
                    case "vertical":
                        textRange.CellStyle.Rotation = 180;
                        break;
                    case "rotate270":
                        textRange.CellStyle.Rotation = 90;
                        break;
                }
            }
        }

        /// <summary>
        /// Draws each side from its explicit setting, and falls back to the default border only for
        /// sides with no setting. A null border definition changes nothing.
        /// </summary>
        void ApplyRangeBorder(IRange range, BorderExpval borderExp)
        {
            if (borderExp != null)
            {
                ApplySideBorder(range.CellStyle.Borders, borderExp.LeftBorder, ExcelBordersIndex.EdgeLeft);
                ApplySideBorder(range.CellStyle.Borders, borderExp.RightBorder, ExcelBordersIndex.EdgeRight);
                ApplySideBorder(range.CellStyle.Borders, borderExp.TopBorder, ExcelBordersIndex.EdgeTop);
                ApplySideBorder(range.CellStyle.Borders, borderExp.BottomBorder, ExcelBordersIndex.EdgeBottom);
                if (borderExp.LeftBorder == null)
                {
                    ApplyDefaultBorder(range.CellStyle.Borders, borderExp.Default, ExcelBordersIndex.EdgeLeft);
                }
                if (borderExp.RightBorder == null)
                {
                    ApplyDefaultBorder(range.CellStyle.Borders, borderExp.Default, ExcelBordersIndex.EdgeRight);
                }
                if (borderExp.TopBorder == null)
                {
                    ApplyDefaultBorder(range.CellStyle.Borders, borderExp.Default, ExcelBordersIndex.EdgeTop);
                }
                if (borderExp.BottomBorder == null)
                {
                    ApplyDefaultBorder(range.CellStyle.Borders, borderExp.Default, ExcelBordersIndex.EdgeBottom);
                }
            }
        }

        /// <summary>
        /// The default border is skipped when its style is None or Default, so an unset default
        /// does not draw a line.
        /// </summary>
        void ApplyDefaultBorder(IBorders cellBorders, BorderExpvalProperties border, ExcelBordersIndex borderSide)
        {
            if (border != null && border.BorderStyle != BorderStyles.None && border.BorderStyle != BorderStyles.Default)
            {
                ApplyBorderValues(cellBorders, border, borderSide);
            }
        }

        /// <summary>
        /// An explicit side is drawn unless its style is None.
        /// </summary>
        void ApplySideBorder(IBorders cellBorders, BorderExpvalProperties border, ExcelBordersIndex borderSide)
        {
            if (border != null && border.BorderStyle != BorderStyles.None)
            {
                ApplyBorderValues(cellBorders, border, borderSide);
            }
        }

        /// <summary>
        /// A side without a color is left unchanged. Thickness 0 turns the edge off; otherwise the
        /// style comes from GetBorderStyle, and the color is applied without its alpha.
        /// </summary>
        void ApplyBorderValues(IBorders cellBorders, BorderExpvalProperties border, ExcelBordersIndex borderSide)
        {
            if (string.IsNullOrEmpty(border.BorderBrush))
                return;
            System.Drawing.Color borderColor = GetColorValue(border.BorderBrush);
            cellBorders[borderSide].ColorRGB = System.Drawing.Color.FromArgb(borderColor.R, borderColor.G, borderColor.B);
            if (border.Thickness == 0)
            {
                cellBorders[borderSide].LineStyle = ExcelLineStyle.None;
            }
            else
            {
                cellBorders[borderSide].LineStyle = GetBorderStyle(border.BorderStyle, border.Thickness);
            }
        }

        /// <summary>
        /// Sets all four outer edges to no line.
        /// </summary>
        void ApplyNoBorder(IRange range)
        {
            range.CellStyle.Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.None;
            range.CellStyle.Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.None;
            range.CellStyle.Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.None;
            range.CellStyle.Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.None;
        }

        /// <summary>
        /// Draws a border around a block of cells by styling only its edge strips: the first column
        /// for the left edge, the last column for the right edge, the first row for the top edge
        /// and the last row for the bottom edge. Explicit sides are drawn first, and defaults fill
        /// missing sides.
        /// </summary>
        void ApplyContainerBorder(int row, int column, int lastRow, int lastColumn, BorderExpval borderExpval)
        {
            ApplySideBorder(sheet.Range[row, column, lastRow, column].CellStyle.Borders, borderExpval.LeftBorder, ExcelBordersIndex.EdgeLeft);
            ApplySideBorder(sheet.Range[row, lastColumn, lastRow, lastColumn].CellStyle.Borders, borderExpval.RightBorder, ExcelBordersIndex.EdgeRight);
            ApplySideBorder(sheet.Range[row, column, row, lastColumn].CellStyle.Borders, borderExpval.TopBorder, ExcelBordersIndex.EdgeTop);
            ApplySideBorder(sheet.Range[lastRow, column, lastRow, lastColumn].CellStyle.Borders, borderExpval.BottomBorder, ExcelBordersIndex.EdgeBottom);
            if (borderExpval.LeftBorder == null)
            {
                ApplyDefaultBorder(sheet.Range[row, column, lastRow, column].CellStyle.Borders, borderExpval.Default, ExcelBordersIndex.EdgeLeft);
            }
            if (borderExpval.RightBorder == null)
            {
                ApplyDefaultBorder(sheet.Range[row, lastColumn, lastRow, lastColumn].CellStyle.Borders, borderExpval.Default, ExcelBordersIndex.EdgeRight);
            }
            if (borderExpval.TopBorder == null)
            {
                ApplyDefaultBorder(sheet.Range[row, column, row, lastColumn].CellStyle.Borders, borderExpval.Default, ExcelBordersIndex.EdgeTop);
            }
            if (borderExpval.BottomBorder == null)
            {
                ApplyDefaultBorder(sheet.Range[lastRow, column, lastRow, lastColumn].CellStyle.Borders, borderExpval.Default, ExcelBordersIndex.EdgeBottom);
            }
        }

        /// <summary>
        /// Maps a border style and thickness in pixels to an Excel line style. Solid and other
        /// styles become Thick at 3 or more, Medium at 2 or more, and Thin otherwise. Dashed styles
        /// use the plain dash variant at 3 or more and the medium variant below, so a 1 px dashed
        /// border becomes Medium_dashed.
        /// </summary>
        ExcelLineStyle GetBorderStyle(BorderStyles borderStyles, double thickness)
        {
            switch (borderStyles)
            {
                case BorderStyles.Dotted: return ExcelLineStyle.Dotted;
                case BorderStyles.Double: return ExcelLineStyle.Double;
                case BorderStyles.Dashed:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dashed;
                    return ExcelLineStyle.Medium_dashed;
                case BorderStyles.DashDot:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dash_dot;
                    return ExcelLineStyle.Medium_dash_dot;
                case BorderStyles.DashDotDot:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dash_dot_dot;
                    return ExcelLineStyle.Medium_dash_dot_dot;
                default:
                    if (thickness >= 3)
                        return ExcelLineStyle.Thick;
                    if (thickness >= 2)
                        return ExcelLineStyle.Medium;
                    return ExcelLineStyle.Thin;
            }
        }

        /// <summary>
        /// Uses the same thresholds as GetBorderStyle, applied to line item styles.
        /// </summary>
        ExcelLineStyle GetLineStyle(LineStyle lineStyles, double thickness)
        {
            switch (lineStyles)
            {
                case LineStyle.Dotted:
                    return ExcelLineStyle.Dotted;
                case LineStyle.Double:
                    return ExcelLineStyle.Double;
                case LineStyle.Dashed:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dashed;
                    return ExcelLineStyle.Medium_dashed;
                case LineStyle.DashDot:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dash_dot;
                    return ExcelLineStyle.Medium_dash_dot;
                case LineStyle.DashDotDot:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dash_dot_dot;
                    return ExcelLineStyle.Medium_dash_dot_dot;
                default:
                    if (thickness >= 3)
                        return ExcelLineStyle.Thick;
                    if (thickness >= 2)
                        return ExcelLineStyle.Medium;
                    return ExcelLineStyle.Thin;
            }
        }

        BitmapImage BufferImage(object imageData)
        {
            return Buffer(imageData);
        }

        /// <summary>
        /// Decodes a Base64 string, or takes a byte array as is, and builds a bitmap from the bytes
        /// that follow the first 78. An empty buffer gives an uninitialized bitmap. A buffer
        /// shorter than 78 bytes makes the write throw. A value that is neither a string nor a byte
        /// array gives null.
        /// </summary>
        BitmapImage Buffer(object value)
        {
            Byte[] buffer = null;
            String textString = value as String;
            if (textString != null)
            {
                buffer = Convert.FromBase64String(textString);
            }
            if (value is byte[])
                buffer = value as byte[];
            if (buffer != null)
            {
                BitmapImage source = new BitmapImage();
                MemoryStream ms = new MemoryStream();

                int startIndex = 78;
                if (buffer.Length > 0)
                {
                    ms.Write(buffer, startIndex, buffer.Length - startIndex);
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    source.BeginInit();
                    source.StreamSource = ms;
                    source.EndInit();
                }
                return source;
            }
            return null;
        }
        /// <summary>
        /// Drops the caches, sheet names, image dictionary, workbook, sheet, layout helper and
        /// pending ranges held by this writer. It only clears collections and references.
        /// </summary>
        public void Dispose()
        {
            if (colorValues != null)
            {
                colorValues.Clear();
                colorValues = null;
            }
            if (fontValues != null)
            {
                fontValues.Clear();
                fontValues = null;
            }
            if (excelSheetNames != null)
            {
                for (int i = 0; i < excelSheetNames.Count; i++)
                {
                    if (excelSheetNames[i] != null)
                    {
                        excelSheetNames[i] = null;
                    }
                }
                excelSheetNames.Clear();
                excelSheetNames = null;
            }
            if (excelImages != null)
            {
                excelImages.Clear();
                excelImages = null;
            }
            if (workbook != null)
            {
                workbook = null;
            }
            if (sheet != null)
            {
                sheet = null;
            }
            if (layoutHelper != null)
            {
                layoutHelper = null;
            }
            if (ranges != null)
            {
                ranges.Clear();
                ranges = null;
            }
        }
        #endregion
    }
}
