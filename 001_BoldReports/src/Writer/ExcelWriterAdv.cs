/*
 * Renders an RDL report model into an XlsIO workbook, with one worksheet per laid-out page, and
 * writes it as an Excel or CSV file, stream or HTTP response. The Save overloads initialize and
 * evaluate the report first. ConvertToExcel then runs page layout through a PageModelFactory, gets
 * section models for each page from ExcelLayoutHelperAdv and draws them cell by cell.
 * ProcessCellModel passes each item to a type-specific renderer, which writes text, pictures,
 * borders and fills and records merge ranges and bookmark targets in instance fields. The
 * renderers share the row counters, the current sheet and the caches, so drawing has to follow
 * page and section order.
 */
using BoldReports.Web;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using Syncfusion.XlsIO;
using Syncfusion.XlsIO.Implementation;
using Syncfusion.XlsIO.Implementation.Shapes;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Layout;

namespace BoldReports.Writer
{
    /// <summary>
    /// Exports the RDL report to EXCEL format.
    /// </summary>
    public class ExcelWriterAdv : WriterBase
    {
        /// <summary>
        /// When true, textbox cells get the formatted run text and an Excel number format built
        /// from the run's format string. When false, the raw RunText value is written and no number
        /// format is derived.
        /// </summary>
        internal bool useFormattedValues = true;

        #region Private Variables

        /// <summary>
        /// Zero-based index of the worksheet being filled. It doubles as the page index that tablix
        /// models use to look up their page sizes, and ProcessGlobals turns it into 1-based page
        /// numbers.
        /// </summary>
        private int currentSheet;

        /// <summary>
        /// Workbook under construction. GetFont and ProcessErrorModel create fonts through it, so
        /// they only work between its assignment in ConvertToExcel and the reset to null at the end
        /// of that method.
        /// </summary>
        private Syncfusion.XlsIO.IWorkbook workbook;

        private ExcelLayoutHelperAdv layoutHelper;

        /// <summary>
        /// Worksheet of the page being drawn. Every renderer addresses cells through it, and
        /// bookmark entries keep a reference to it so hyperlinks can be added on the right sheet
        /// later.
        /// </summary>
        private WorksheetImpl sheet;

        /// <summary>
        /// Count of worksheet rows already used by earlier sections on the current sheet. Rows that
        /// are relative to a section are offset by it, and it is reset to 0 for each page.
        /// </summary>
        private int TopRowIndex;

        /// <summary>
        /// Set once TopRowIndex already points past the rows just written, either by a tablix or by
        /// the section loop. DrawSectionElements checks it so that a section containing a tablix
        /// does not add its own row count on top.
        /// </summary>
        private bool _hasEndRow;

        /// <summary>
        /// Last worksheet row written by the most recent picture, line or textbox.
        /// ProcessTablixModel starts below this row when it lies further down than TopRowIndex.
        /// </summary>
        private int LastTopIndex = 1;

        /// <summary>
        /// Incremented each time GetFont creates a new font for a style key it has not seen before.
        /// </summary>
        private int fontCount;

        /// <summary>
        /// When true, newlines are removed from run text and no line break is inserted between
        /// paragraphs of a textbox.
        /// </summary>
        private bool suppressLineBreaks;

        /// <summary>
        /// Names of every sheet created so far by this instance. GetPageName uses it to make names
        /// unique, and GetExcelSheetName uses it to carry a page name forward. Only Dispose clears
        /// it.
        /// </summary>
        private List<string> excelSheetNames = new List<string>();

        private List<double> rowHeights;

        /// <summary>
        /// Pixel widths of the current sheet's columns, replaced for each page by
        /// layoutHelper.UpdateLayoutWidths. Tablix cell widths are summed from this list by page
        /// column position, so list index i matches worksheet column i + 1.
        /// </summary>
        private List<double> columnWidths;

        /// <summary>
        /// Maps each bookmark name to the items registered under it. Items that carry a Link to
        /// another bookmark are turned into workbook hyperlinks only after all sheets exist, so a
        /// link can point to a target on a later sheet.
        /// </summary>
        private Dictionary<string, List<ExcelBookmarkInfo>> NavigationInfos = new Dictionary<string, List<ExcelBookmarkInfo>>();

        /// <summary>
        /// Cell ranges to merge on the current sheet. Renderers collect them while drawing, and
        /// ConvertToExcel merges them in one pass after the page is complete and then clears the
        /// list.
        /// </summary>
        private List<IRange> ranges;

        /// <summary>
        /// When set, rectangle ranges of non-header items start one row lower, and textbox runs go
        /// through ProcessGlobals.
        /// </summary>
        private bool isHeader;

        /// <summary>
        /// Selects CSV output in Save, and makes ConvertToExcel force the Excel 97-2003 workbook
        /// version and apply the CSV qualifier and record delimiter.
        /// </summary>
        internal bool isCsvExportCall;

        /// <summary>
        /// Whether an Excel export is being made.
        /// </summary>
        internal static bool IsExcelExport;

        /// <summary>
        /// Embedded image streams keyed by image name, filled by UpdateExcelImages and read by
        /// GetImage for embedded background images. The dictionary is created once per instance and
        /// kept across conversions until Dispose.
        /// </summary>
        private Dictionary<string, System.IO.Stream> excelImages;

        /// <summary>
        /// Cache of parsed colors keyed by the exact color string from the report, so each distinct
        /// string is parsed only once per conversion.
        /// </summary>
        private Dictionary<string, Color> colorValues = new Dictionary<string, Color>();

        /// <summary>
        /// Cache of workbook fonts keyed by weight, style, color, size and family, so runs with the
        /// same style share one IFont.
        /// </summary>
        private Dictionary<string, IFont> fontValues = new Dictionary<string, IFont>();

        /// <summary>
        /// Print or Flow, taken from ExportLayout. It decides which page dictionary is walked and
        /// which of a tablix's page-size lists is read.
        /// </summary>
        private ReportItemViewMode _viewMode;

        #endregion Private Variables

        #region Constructor

        /// <summary>
        /// Constructor for ExcelWriter.
        /// </summary>
        public ExcelWriterAdv()
        {
            // Starts with an empty data source collection, so Save takes the path that initializes
            // the report from its own definitions unless sources are supplied later.
            this.DataSources = new ReportDataSourceCollection();
        }

        /// <summary>
        /// Constructor for ExcelWriter.
        /// </summary>
        /// <param name="rdlFileName">Filename which is in rdl format</param>
        public ExcelWriterAdv(string rdlFileName)
            : this()
        {
            // The path is only stored here; no file is opened by this constructor.
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }
            this.ReportPath = rdlFileName;
        }

        /// <summary>
        /// Constructor for ExcelWriter.
        /// </summary>
        /// <param name="rdlStream">Stream which is in rdl format</param>
        public ExcelWriterAdv(System.IO.Stream rdlStream)
            : this()
        {
            // Reading Length and setting Position both need a seekable stream.
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }
            // Rewinds the stream so LoadReport reads the definition from the start even if the
            // caller has already read from it.
            rdlStream.Position = 0;
            this.LoadReport(rdlStream);
        }

        /// <summary>
        /// Constructor for ExcelWriter.
        /// </summary>
        /// <param name="rdlFileName">RDL file name</param>
        /// <param name="reportDataSources">Datasources for the report</param>
        public ExcelWriterAdv(string rdlFileName, ReportDataSourceCollection reportDataSources)
            : this()
        {
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }
            // A non-null collection with one or more entries makes Save mark the report as RDLC
            // and evaluate it against these sources.
            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }
            this.ReportPath = rdlFileName;
            this.DataSources = reportDataSources;
        }

        /// <summary>
        /// Constructor for ExcelWriter.
        /// </summary>
        /// <param name="rdlStream">RDL report stream</param>
        /// <param name="reportDataSources">Datasources for the report</param>
        public ExcelWriterAdv(System.IO.Stream rdlStream, ReportDataSourceCollection reportDataSources)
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

            // Rewinds before loading, as the single-stream constructor does; the data sources are
            // attached only after the report is loaded.
            rdlStream.Position = 0;
            this.LoadReport(rdlStream);
            this.DataSources = reportDataSources;
        }

        #endregion Constructor

        #region Public_Methods

        /// <summary>
        /// Saves the rdl report to Excel format
        /// </summary>
        /// <param name="fileName">Excel Filename</param>
        /// <param name="response">Response of HttpResponse under web context</param>
        public void Save(string fileName, HttpResponse response)
        {
            // Only a loaded report can be exported; otherwise the method throws before any thread
            // is started.
            if (this.ReportModel.HasReport)
            {
                this.RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "Excel" });
                Syncfusion.XlsIO.IWorkbook tempworkbook = null;
                // 0x4000000 bytes is 64 MiB, used as the maximum stack size of the worker thread
                // below.
                int MAXSTACK_BYTES = 0x4000000;
                // Evaluation and conversion run on a dedicated thread with the larger stack in a
                // single-threaded apartment. Join blocks the caller until that thread finishes, so
                // the rest of the method sees the finished workbook.
                Thread t1 = new Thread(new ThreadStart(() =>
               {
                   // A report that has not been evaluated is initialized, evaluated and sized. A
                   // report that is already evaluated only has its render format re-evaluated.
                   if (!ReportModel.IsEvaluatedReport)
                   {
                       // With no supplied data sources, the report is initialized from its own
                       // definitions. Otherwise it is flagged as RDLC and given the supplied
                       // collection before initialization.
                       if (DataSources.Count == 0)
                       {
                           ReportModel.InitilizeReport();
                       }
                       else
                       {
                           ReportModel.IsRDLC = true;
                           ReportModel.DataSources = this.DataSources;
                           ReportModel.InitilizeReport();
                       }
                       this.RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "Excel" });
                       ReportModel.Evaluate();
                       ReportModel.UpdateSize();
                   }
                   else
                   {
                       this.RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "Excel" });
                       ReportModel.EvaluateRenderFormat();
                   }
                   // The workbook is assigned inside the thread and read only after Join below.
                   tempworkbook = this.ConvertToExcel(ReportModel);
               }), MAXSTACK_BYTES);
                t1.SetApartmentState(ApartmentState.STA);
                t1.Start();
                t1.Join();

                // The branches are checked in order. CSV with options appends the options' file
                // extension to the name and uses their delimiter and encoding. Plain CSV uses a
                // comma. Excel options whose save type is not 97-2003 pick the HTTP content type
                // by name. Anything else uses the default save.
                if (this.isCsvExportCall && this.CsvOptions != null)
                {
                    tempworkbook.SaveAs(fileName + this.CsvOptions.FileExtension, this.CsvOptions.FieldDelimiter, response, ExcelDownloadType.Open, ExcelHttpContentType.CSV, this.CsvOptions.Encoding);
                }
                else if (this.isCsvExportCall)
                {
                    tempworkbook.SaveAs(fileName, ",", response, ExcelDownloadType.PromptDialog, ExcelHttpContentType.CSV);
                }
                else if (this.ExcelOptions != null && this.ExcelOptions.ExcelSaveType != ExcelVersion.Excel97to2003)
                {
                    // Enum.Parse matches the ExcelSaveType member name against
                    // ExcelHttpContentType ignoring case, so both enums need a member with the
                    // same name.
                    tempworkbook.SaveAs(fileName, ExcelSaveType.SaveAsXLS, response, ExcelDownloadType.Open, (ExcelHttpContentType)Enum.Parse(typeof(ExcelHttpContentType), this.ExcelOptions.ExcelSaveType.ToString(), true));
                }
                else
                {
                    tempworkbook.SaveAs(fileName, response, ExcelDownloadType.PromptDialog);
                }
                // The completed event is raised after the response has been written and before the
                // workbook is closed.
                this.RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs() { Format = "Excel" });
                tempworkbook.Close(true);
            }
            else
                throw new Exception("Load the Report for PDF Writer");
        }

        /// <summary>
        /// Saves the rdl report to Excel format
        /// </summary>
        /// <param name="ExcelFileName">Excel Filename</param>
        public void Save(string ExcelFileName)
        {
            // FileMode.Create replaces any existing file. The stream overload does all the work,
            // and the using block closes the file even if conversion throws.
            using (FileStream fileStream = new FileStream(ExcelFileName, FileMode.Create))
            {
                this.Save(fileStream);
            }
        }

        /// <summary>
        /// Saves the rdl report to Excel format in Stream.
        /// </summary>
        /// <param name="excelStream">Excel Stream</param>
        public void Save(System.IO.Stream excelStream)
        {
            // Follows the same sequence as the HTTP overload but runs on the calling thread,
            // without the dedicated thread or apartment setting.
            if (this.ReportModel.HasReport)
            {
                this.RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "Excel" });
                if (!ReportModel.IsEvaluatedReport)
                {
                    if (DataSources.Count == 0)
                    {
                        ReportModel.InitilizeReport();
                    }
                    else
                    {
                        ReportModel.IsRDLC = true;
                        ReportModel.DataSources = this.DataSources;
                        ReportModel.InitilizeReport();
                    }
                    this.RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "Excel" });
                    ReportModel.Evaluate();
                    ReportModel.UpdateSize();
                }
                else
                {
                    this.RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "Excel" });
                    ReportModel.EvaluateRenderFormat();
                }
                // The workbook format used by the final SaveAs below is the Version set inside
                // ConvertToExcel.
                var tempworkbook = this.ConvertToExcel(ReportModel);

                // CSV output uses the options' delimiter and encoding when options exist and a
                // comma otherwise. Other output goes through the plain SaveAs, which writes in the
                // workbook's own version.
                if (this.isCsvExportCall && this.CsvOptions != null)
                {
                    tempworkbook.SaveAs(excelStream, this.CsvOptions.FieldDelimiter, this.CsvOptions.Encoding);
                }
                else if (this.isCsvExportCall)
                {
                    tempworkbook.SaveAs(excelStream, ",");
                }
                else
                {
                    tempworkbook.SaveAs(excelStream);
                }

                tempworkbook.Close(true);
            }
            else
                throw new Exception("Load the Report for PDF Writer");
        }

        #endregion Public_Methods

        # region Private_Methods

        /// <summary>
        /// Builds the workbook in this order: cell-format flags, images, page size and margins,
        /// header and footer layout, pagination, workbook version, then one sheet per page with
        /// merges, and finally bookmark hyperlinks. Per-call state is created at the start and
        /// released before the workbook is returned.
        /// </summary>
        internal IWorkbook ConvertToExcel(BoldReports.RDL.Data.ReportModel reportModel)
        {
            // Sets the static export flag and the style and border evaluation switches before any
            // layout or evaluation below reads them. The matching call at the end resets them.
            this.UpdateReportModel(true);
            layoutHelper = new ExcelLayoutHelperAdv();
            rowHeights = new List<double>();
            columnWidths = new List<double>();
            ranges = new List<IRange>();

            // The image dictionary is reused when it already exists, so images gathered by an
            // earlier conversion on this instance stay available.
            if (excelImages == null)
            {
                excelImages = new Dictionary<string, System.IO.Stream>();
            }

            // Fresh caches and bookmark storage for each call. NavigationInfos is set to null at
            // the end of the previous call, so it has to be recreated here.
            colorValues = new Dictionary<string, Color>();
            fontValues = new Dictionary<string, IFont>();
            NavigationInfos = new Dictionary<string, List<ExcelBookmarkInfo>>();
            _viewMode = (this.ExportLayout == ExportLayout.Print) ? ReportItemViewMode.Print : ReportItemViewMode.Flow;

            // The factory is attached to the report model before image processing and layout,
            // which take the model through it.
            PageModelFactory factory = new PageModelFactory(reportModel);
            reportModel.PageModelFactory = factory;
            ProcessExportImages(factory);
            UpdateExcelImages(reportModel);

            double left;
            double right;
            double top;
            double bottom;

            // A positive PageSettings value overrides the report page value, and zero or a
            // negative value falls back to it. A report margin with no size counts as 0. For
            // example, PageSettings.LeftMargin 0 with a report left margin of 96 px gives left =
            // 96.
            if (this.PageSettings != null)
            {
                factory.PageWidth = this.PageSettings.PageWidth > 0 ? this.PageSettings.PageWidth : ReportModel.Page.PageWidth.PixelValue;
                factory.PageHeight = this.PageSettings.PageHeight > 0 ? this.PageSettings.PageHeight : ReportModel.Page.PageHeight.PixelValue;

                left = this.PageSettings.LeftMargin > 0 ? this.PageSettings.LeftMargin : (ReportModel.Page.LeftMargin != null && ReportModel.Page.LeftMargin.size != null) ? ReportModel.Page.LeftMargin.PixelValue : 0;
                right = this.PageSettings.RightMargin > 0 ? this.PageSettings.RightMargin : (ReportModel.Page.RightMargin != null && ReportModel.Page.RightMargin.size != null) ? ReportModel.Page.RightMargin.PixelValue : 0;
                top = this.PageSettings.TopMargin > 0 ? this.PageSettings.TopMargin : (ReportModel.Page.TopMargin != null && ReportModel.Page.TopMargin.size != null) ? ReportModel.Page.TopMargin.PixelValue : 0;
                bottom = this.PageSettings.BottomMargin > 0 ? this.PageSettings.BottomMargin : (ReportModel.Page.BottomMargin != null && ReportModel.Page.BottomMargin.size != null) ? ReportModel.Page.BottomMargin.PixelValue : 0;
            }
            else
            {
                factory.PageWidth = ReportModel.Page.PageWidth.PixelValue;
                factory.PageHeight = ReportModel.Page.PageHeight.PixelValue;
                left = (ReportModel.Page.LeftMargin != null && ReportModel.Page.LeftMargin.size != null) ? ReportModel.Page.LeftMargin.PixelValue : 0;
                right = (ReportModel.Page.RightMargin != null && ReportModel.Page.RightMargin.size != null) ? ReportModel.Page.RightMargin.PixelValue : 0;
                top = (ReportModel.Page.TopMargin != null && ReportModel.Page.TopMargin.size != null) ? ReportModel.Page.TopMargin.PixelValue : 0;
                bottom = (ReportModel.Page.BottomMargin != null && ReportModel.Page.BottomMargin.size != null) ? ReportModel.Page.BottomMargin.PixelValue : 0;
            }

            // LayoutThicknessInfo takes left, top, right, bottom, which is not the order in which
            // the variables are declared above.
            factory.Margin = new LayoutThicknessInfo(left, top, right, bottom);

            // Tables record their groups here during layout. After all sheets are drawn, each
            // group's saved Size is written back and the list is dropped.
            this.ReportModel.TableGroups = new List<TableGroupInfo>();

            // Header and footer layout for the first sheet is computed before pagination when the
            // page has a header. It is recomputed for each sheet inside the page loop.
            if (reportModel.Page.PageHeader != null)
            {
                factory.UpdateHeaderFooterLayout(currentSheet, true, _viewMode == ReportItemViewMode.Print ? ReportItemViewMode.Print : ReportItemViewMode.Flow);
            }

            if (_viewMode == ReportItemViewMode.Print)
            {
                factory.UpdatePrintPageLayout();
            }
            else
            {
                factory.UpdateFlowPageLayout();
            }

            // Create(1) gives a workbook with exactly one worksheet. The page loop adds the
            // others.
            ExcelEngine excelEngine = new ExcelEngine();
            IWorkbook workbook = excelEngine.Excel.Workbooks.Create(1);
            this.workbook = workbook;

            this.workbook.BuiltInDocumentProperties.ApplicationName = "Excel";

            // The license message is stored both in the document comments and in a custom document
            // property.
            if (licenseMessage != null)
            {
                this.workbook.BuiltInDocumentProperties.Comments = licenseMessage;
                this.workbook.CustomDocumentProperties["BoldLicense"].Value = licenseMessage;
            }
            Dictionary<int, ReportPageInfo> pageDictionary;

            // CSV export forces the 97-2003 version. Qualifier and record delimiter are applied to
            // the engine's application only when CSV options are given.
            if (this.isCsvExportCall == true)
            {
                if (this.CsvOptions != null)
                {
                    IApplication excelApplication = excelEngine.Excel;
                    excelApplication.CsvQualifier = this.CsvOptions.Qualifier;
                    excelApplication.CsvRecordDelimiter = this.CsvOptions.RecordDelimiter;
                }

                workbook.Version = Syncfusion.XlsIO.ExcelVersion.Excel97to2003;
            }
            else if (this.ExcelOptions != null)
            {
                // The save type is mapped to XlsIO's ExcelVersion by member name, ignoring case,
                // so the two enums have to share member names.
                workbook.Version = (Syncfusion.XlsIO.ExcelVersion)Enum.Parse(typeof(Syncfusion.XlsIO.ExcelVersion), this.ExcelOptions.ExcelSaveType.ToString(), true);
            }
            else
            {
                workbook.Version = Syncfusion.XlsIO.ExcelVersion.Excel2013;
            }

            currentSheet = 0;
            layoutHelper.PageModelFactory = factory;
            layoutHelper.ReportItemViewMode = _viewMode;
            // 255 is the largest column width Excel allows in characters. The helper receives it
            // in pixels as the cap for column widths.
            layoutHelper.MaxColumnWidth = workbook.Worksheets[0].ColumnWidthToPixels(255);
            // Each entry of the chosen dictionary becomes one worksheet, in enumeration order.
            pageDictionary = _viewMode == ReportItemViewMode.Print ? layoutHelper.PageModelFactory.PrintLayoutPageDictionary : layoutHelper.PageModelFactory.FlowLayoutDictionary;

            foreach (KeyValuePair<int, ReportPageInfo> item in pageDictionary)
            {
                layoutHelper.PageModelFactory.UpdateHeaderFooterLayout(currentSheet, true, _viewMode == ReportItemViewMode.Print ? ReportItemViewMode.Print : ReportItemViewMode.Flow);
                // Row counters, column widths and pending merges all belong to one sheet, so they
                // start over for each page.
                TopRowIndex = 0;
                LastTopIndex = 0;
                rowHeights.Clear();
                columnWidths.Clear();
                ranges.Clear();

                // Sheet 0 already exists from Create(1). Creating one sheet per later page keeps
                // currentSheet equal to the index of the new sheet.
                if (currentSheet != 0)
                    workbook.Worksheets.Create();

                sheet = workbook.Worksheets[currentSheet] as WorksheetImpl;
                sheet.IsGridLinesVisible = false;

                // Draws every section of the page before the sheet is named and the collected
                // ranges are merged.
                this.ProcessPageElements(currentSheet);

                // The sheet is named from the page's content when a content collection exists.
                // Otherwise XlsIO's default name stays.
                if (item.Value.ReportModelCollection != null)
                {
                    sheet.Name = GetExcelSheetName(item.Value.ReportModelCollection);
                }

                // Every final name is recorded, including default ones, so later pages can avoid
                // it and GetExcelSheetName can inspect the last one.
                excelSheetNames.Add(sheet.Name);

                if (this.ExcelOptions != null)
                {
                    sheet.PageSetup.FitToPagesTall = this.ExcelOptions.FitToPagesTall;
                    sheet.PageSetup.FitToPagesWide = this.ExcelOptions.FitToPagesWide;
                    sheet.PageSetup.IsFitToPage = this.ExcelOptions.IsFitToPage;
                }

                // IRange bounds are 1-based, and each bound is reduced by one before it is passed
                // to MergeCells.AddMerge. For example, a range with rows 3–5 and columns 2–4 is
                // passed as rows 2–4 and columns 1–3.
                if (ranges != null)
                {
                    foreach (IRange range in ranges)
                    {
                        int row = range.Row - 1;
                        int column = range.Column - 1;
                        int lastRow = range.LastRow - 1;
                        int lastColumn = range.LastColumn - 1;
                        sheet.MergeCells.AddMerge(row, lastRow, column, lastColumn, ExcelMergeOperation.Leave);
                    }
                }

                currentSheet++;
            }

            // Runs after every sheet exists. Each registered item whose Link names a known
            // bookmark gets a workbook hyperlink, placed on its picture when it has one and on its
            // cell range otherwise. Links to bookmarks that were never registered are skipped.
            if (NavigationInfos != null)
            {
                foreach (KeyValuePair<string, List<ExcelBookmarkInfo>> kv in NavigationInfos)
                {
                    foreach (ExcelBookmarkInfo navigationInfo in kv.Value)
                    {
                        var currrrange = navigationInfo.Range;

                        if (!string.IsNullOrEmpty(navigationInfo.Link) && NavigationInfos.ContainsKey(navigationInfo.Link))
                        {
                            IHyperLink linkRange = navigationInfo.Shape != null ? navigationInfo.Sheet.HyperLinks.Add(navigationInfo.Shape) : navigationInfo.Sheet.HyperLinks.Add(currrrange);
                            linkRange.Type = ExcelHyperLinkType.Workbook;
                            // The target is the first range registered under the linked bookmark
                            // name. Only the part before ':' is kept, so "$A$5:$C$7" becomes
                            // "$A$5" and the link jumps to the top-left cell.
                            string range = NavigationInfos[navigationInfo.Link][0].Range.Address;
                            int index = range.IndexOf(":");

                            if (index > 0)
                            {
                                linkRange.Address = range.Substring(0, index);
                            }
                            else
                            {
                                linkRange.Address = range;
                            }
                        }
                    }
                }
            }
            // The bookmark entries are disposed and the dictionary is dropped once all links
            // exist. The next call to this method creates a new one.
            if (NavigationInfos != null)
            {
                foreach (KeyValuePair<string, List<ExcelBookmarkInfo>> kv in NavigationInfos)
                {
                    for (int i = 0; i < kv.Value.Count; i++)
                    {
                        if (kv.Value[i] != null)
                            kv.Value[i].Dispose();
                        kv.Value[i] = null;
                    }
                    kv.Value.Clear();
                }
                NavigationInfos.Clear();
                NavigationInfos = null;
            }
            // Each recorded group gets back its saved Size. The list is then set to null, which
            // ends group recording for this export.
            if (this.ReportModel.TableGroups != null)
            {
                foreach (TableGroupInfo tableGroupInfo in this.ReportModel.TableGroups)
                {
                    tableGroupInfo.GroupInfo.Size = tableGroupInfo.Size;
                }
                this.ReportModel.TableGroups = null;
            }

            // With IncludeRawData set, the report's raw data is added to the workbook after all
            // pages are drawn.
            if (this.ExcelOptions != null && this.ExcelOptions.IncludeRawData == true)
            {
                BoldReports.Base.Utils.ReportUtil.IncludeRawData(reportModel, this.workbook);
            }
            // Per-call caches and references are released. The local workbook variable still holds
            // the result, so clearing the field does not affect the return value.
            colorValues.Clear();
            fontValues.Clear();

            colorValues = null;
            fontValues = null;
            rowHeights = null;
            columnWidths = null;
            ranges = null;
            sheet = null;
            layoutHelper.PageModelFactory = null;
            this.workbook = null;
            layoutHelper = null;
            // Resets the static export flag and the evaluation switches, whatever
            // DisableCellFormat had set at the start.
            this.UpdateReportModel(false);
            return workbook;
        }

        /// <summary>
        /// True sets the static export flag and applies DisableCellFormat: All disables both style
        /// and border evaluation, while Border or Style disables only that one. False clears the
        /// flag and re-enables both. The flag is static, so every instance of the class sees the
        /// same value.
        /// </summary>
        private void UpdateReportModel(bool isUpdate)
        {
            if (isUpdate)
            {
                ExcelWriterAdv.IsExcelExport = true;
                if (this.ExcelOptions != null && this.ExcelOptions.DisableCellFormat != DisableCellFormat.None)
                {
                    switch (this.ExcelOptions.DisableCellFormat)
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
                ExcelWriterAdv.IsExcelExport = false;
                ReportModel.DisableStyleEval = false;
                ReportModel.DisableBorderEval = false;
            }
        }

        /// <summary>
        /// Method to add tooltip for the cell
        /// </summary>
        /// <param name="range">CellRange</param>
        /// <param name="tooltipText">tooltip text</param>
        public void AddComments(Syncfusion.XlsIO.IRange range, string tooltipText)
        {
            // Null or empty text adds no comment, so callers can pass tooltips without checking
            // them first.
            if (!string.IsNullOrEmpty(tooltipText))
            {
                IComment comment = range.AddComment();
                comment.Text = tooltipText;
                comment.AutoSize = true;
            }
        }

        /// <summary>
        /// Gets the excel sheet name for the report.
        /// </summary>
        /// <param name="pageModelCollection">Collection Of Report Models</param>
        /// <returns></returns>
        private string GetExcelSheetName(BoldReports.RDL.Data.ReportModelContentCollection pageModelCollection)
        {
            // Tries three sources in order: the page name of the content on this page, then the
            // base name of the previous sheet unless that name contains "Sheet", then the sheet's
            // current default name.
            string pageName = this.GetReportItemPageName(pageModelCollection);
            if (!string.IsNullOrEmpty(pageName))
            {
                return this.GetPageName(pageName);
            }
            else if (excelSheetNames.Count > 0 && !excelSheetNames.Last().Contains("Sheet"))
            {
                // Anything from the first "(" on is cut from the previous name, so the numbering
                // suffix starts again from the base. If the previous sheet is "Sales(2)", the base
                // "Sales" is checked, "Sales" and "Sales(2)" are taken, and the result is
                // "Sales(3)".
                pageName = excelSheetNames.Last();
                if (pageName.Contains("("))
                {
                    string[] splits = pageName.Split('(');
                    pageName = splits[0];
                }
                return GetPageName(pageName);
            }

            return sheet.Name;
        }

        /// <summary>
        /// Gets the report item page name.
        /// </summary>
        /// <param name="pageModelCollection">Collection of Report Models</param>
        /// <returns></returns>
        private string GetReportItemPageName(BoldReports.RDL.Data.ReportModelContentCollection pageModelCollection)
        {
            // Returns the first page name found among the page's items, or null when none has one.
            string pageName = null;
            if (pageModelCollection != null && pageModelCollection.Count > 0)
            {
                foreach (IReportItemModeler reportItemModel in pageModelCollection)
                {
                    if (reportItemModel != null && reportItemModel.ModelType == ModelType.TablixModel)
                    {
                        var model = reportItemModel as TablixModel;
                        // Page index of this tablix for the current sheet. The tablix's own
                        // PageName applies only on its first page; later pages take the name
                        // stored in that page's size entry for the current view mode.
                        int pageindex = model.GetPage(currentSheet, _viewMode);

                        if (model.PageName != null && pageindex == 0)
                        {
                            pageName = model.PageName;
                        }
                        else if (_viewMode == ReportItemViewMode.Print && model.PrintPageSizes != null && model.PrintPageSizes[pageindex] != null)
                        {
                            pageName = model.PrintPageSizes[pageindex].PageName;
                        }
                        else if (_viewMode == ReportItemViewMode.Flow && model.FlowPageSizes != null && model.FlowPageSizes[pageindex] != null)
                        {
                            pageName = model.FlowPageSizes[pageindex].PageName;
                        }

                        if (pageName != null)
                            return pageName;
                    }
                    else if (reportItemModel.ModelType == ModelType.ChartModel
                        || reportItemModel.ModelType == ModelType.GaugeModel
                        || reportItemModel.ModelType == ModelType.MapModel
                        || reportItemModel.ModelType == ModelType.RectangleModel)
                    {
                        // Charts, gauges, maps and rectangles carry a single page name, which is
                        // used when it is non-null.
                        var reportItem = reportItemModel;
                        if (reportItem.PageName != null)
                        {
                            return reportItem.PageName;
                        }
                    }
                }
            }

            return pageName;
        }

        /// <summary>
        /// Gets the page name of the Excel sheet.
        /// </summary>
        /// <param name="pageName">Page name of Report</param>
        /// <returns></returns>
        private string GetPageName(string pageName)
        {
            // Adds a "(n)" suffix starting at 2 until the name is unused. "Sales" becomes
            // "Sales(2)" when "Sales" is taken, and "Sales(3)" when both are taken.
            int i = 1;
            string resultName = pageName;

            while (excelSheetNames.Contains(resultName))
            {
                i++;
                resultName = pageName + "(" + i + ")";
            }
            return resultName;
        }

        /// <summary>
        /// Update the embedded images in the model
        /// </summary>
        private void UpdateExcelImages(ReportModel model)
        {
            // Each embedded image is copied into a MemoryStream once per name, and names already
            // present are left untouched. A failure on one image is logged and the loop continues.
            // The outer handler logs a failure of the image enumeration itself.
            try
            {
                foreach (EmbeddedImageInfo eInfo in model.GetEmbeddedImageInfo().Values)
                {
                    try
                    {
                        if (!excelImages.ContainsKey(eInfo.Name))
                        {
                            System.IO.Stream memoryImageStream = new System.IO.MemoryStream(eInfo.Data, 0, eInfo.Data.Length);
                            excelImages.Add(eInfo.Name, memoryImageStream);
                        }
                    }
                    catch (Exception ex)
                    {
                        BoldReports.RDL.Internal.ReportUtil.LogUnknownException(
                            this.ReportModel.CommonProperties, "RE0580", "EXCEL Export", ex, "UpdateExcelImages", "ExcelWriterAdv");
                    }
                }
            }
            catch (Exception exe)
            {
                BoldReports.RDL.Internal.ReportUtil.LogUnknownException(
                    this.ReportModel.CommonProperties, "RE0580", "EXCEL Export", exe, "UpdateExcelImages", "ExcelWriterAdv");
            }
        }

        /// <summary>
        /// Process the page elements.
        /// </summary>
        /// <param name="pageNo">current page index</param>
        private void ProcessPageElements(int pageNo)
        {
            // The helper lays out the page into sections. The column widths it then returns apply
            // to the whole sheet and are written before any cell is drawn.
            List<ExcelSectionItemModel> sectionItemModels = new List<ExcelSectionItemModel>();
            sectionItemModels = layoutHelper.GetReportItemCellModels(pageNo);
            this.columnWidths = layoutHelper.UpdateLayoutWidths();
            // Worksheet columns are 1-based, so list index i sets column i + 1. Widths are rounded
            // up to whole pixels, for example 64.2 becomes 65.
            for (int i = 0; i < columnWidths.Count; i++)
                sheet.SetColumnWidthInPixels(i + 1, (int)Math.Ceiling(columnWidths[i]));
            if (sectionItemModels.Count > 0)
            {
                foreach (ExcelSectionItemModel section in sectionItemModels)
                {
                    bool innerModelDrawn = false;
                    // A child section that holds at least one textbox may be split into inner
                    // sections by the helper. These are drawn instead of the section, and the
                    // whole section is drawn only if none come back.
                    if (section.IsChildModel)
                    {
                        if (section.ItemModels.Where(cell => cell.ModelType == ModelType.TextBoxModel).Count() >= 1)
                        {
                            List<ExcelSectionItemModel> innerSectionModels =
                                layoutHelper.GetInnerSections(section);
                            if (innerSectionModels.Count > 0)
                            {
                                innerModelDrawn = true;
                                foreach (ExcelSectionItemModel innerSectionModel in innerSectionModels)
                                {
                                    DrawSectionElements(innerSectionModel);
                                }
                            }
                        }
                    }
                    if (!innerModelDrawn)
                    {
                        DrawSectionElements(section);
                    }
                }
            }
        }

        private void DrawSectionElements(ExcelSectionItemModel sectionModel)
        {
            // Cleared for each section so that only a tablix drawn inside this section can stop
            // the row count from being added below.
            _hasEndRow = false;
            int containerModelRowIndex;
            int containerModelColumnIndex;
            // A section without inner sections is drawn as one block. Otherwise each inner section
            // is drawn in turn with the same steps.
            if (sectionModel.InnerSectionModels == null)
            {
                // First worksheet row of the section, kept for the container border drawn after
                // the cells.
                containerModelRowIndex = TopRowIndex + 1;
                containerModelColumnIndex = 1;
                // Row heights are computed and written before the cells are drawn, and column
                // spans are worked out before processing because renderers rely on them.
                layoutHelper.UpdateSectionRowHeights(sectionModel.ItemModels, sectionModel.IsChildModel);
                UpdateSectionCellHeights();
                layoutHelper.UpdateSectionColumns(sectionModel.ItemModels);
                foreach (ExcelLayoutCellModel cell in sectionModel.ItemModels)
                    ProcessCellModel(cell, false);
                // When no tablix already moved TopRowIndex, the section's own row count is added.
                // A section with 4 rows starting after row 10 leaves TopRowIndex at 14.
                if (!_hasEndRow)
                {
                    TopRowIndex += layoutHelper.rowHeights.Count;
                    _hasEndRow = true;
                }
                // A top-level section inside a rectangle gets the rectangle's border around all
                // rows it used.
                if (!sectionModel.IsChildModel && sectionModel.ContainerModel != null
                    && sectionModel.ContainerModel.ModelType == ModelType.RectangleModel)
                {
                    ApplyContainerStyle(sectionModel, containerModelRowIndex, containerModelColumnIndex);
                }
                // A header section uses one extra row, and panes are frozen at column A of that
                // row. The next section therefore starts one row further down.
                if (sectionModel.IsHeader)
                {
                    TopRowIndex++;
                    this.sheet.Range[TopRowIndex, 1].FreezePanes();
                }
            }
            else
            {
                foreach (ExcelSectionItemModel section in sectionModel.InnerSectionModels)
                {
                    containerModelRowIndex = TopRowIndex + 1;
                    containerModelColumnIndex = 1;
                    // Reset for each inner section, so a tablix in one inner section does not stop
                    // the row count of the next one from being added.
                    _hasEndRow = false;
                    layoutHelper.UpdateSectionRowHeights(section.ItemModels, section.IsChildModel);
                    UpdateSectionCellHeights();
                    layoutHelper.UpdateSectionColumns(section.ItemModels);
                    foreach (ExcelLayoutCellModel cell in section.ItemModels)
                        ProcessCellModel(cell, false);
                    if (!_hasEndRow)
                    {
                        TopRowIndex += layoutHelper.rowHeights.Count;
                        _hasEndRow = true;
                    }
                    if (!section.IsChildModel && section.ContainerModel != null
                        && section.ContainerModel.ModelType == ModelType.RectangleModel)
                    {
                        ApplyContainerStyle(section, containerModelRowIndex, containerModelColumnIndex);
                    }
                }
            }
        }

        private void ApplyContainerStyle(ExcelSectionItemModel sectionModel, int row, int column)
        {
            // The border spans the widest item in the section, or the container's own width when
            // that is larger.
            double containerWidth = sectionModel.ItemModels.Max(model => model.TotalWidth);

            if (sectionModel.ContainerModel != null
                && sectionModel.ContainerModel.Width > containerWidth)
            {
                containerWidth = sectionModel.ContainerModel.Width;
            }
            // Temporary cell used only so the helper can turn the width into a column span
            // starting at the given column.
            ExcelLayoutCellModel rectangleLayout = new ExcelLayoutCellModel()
            {
                ColumnIndex = column,
                ModelType = ModelType.RectangleModel,
                Width = containerWidth
            };
            layoutHelper.UpdateCellModelIndexes(rectangleLayout);

            RectangleItemExpVal rectItemStyle = null;
            if (sectionModel.ContainerModel is RectangleModel)
            {
                rectItemStyle = (sectionModel.ContainerModel as RectangleModel).RectItemExpPro;
            }
            else if (sectionModel.ContainerModel is SubReportModel)
            {
                rectItemStyle = (sectionModel.ContainerModel as SubReportModel).SubReportItemExpVal;
            }

            // The box runs from the section's first row down to the current TopRowIndex, which is
            // the section's last row at this point, and from the start column across the computed
            // span.
            if (rectItemStyle.Border != null)
            {
                ApplyContainerBorder(row, column,
                    TopRowIndex, column + rectangleLayout.ColumnSpan, rectItemStyle.Border);
            }
        }

        private void UpdateSectionCellHeights()
        {
            try
            {
                // Heights are written to the rows just below the rows already used, starting at
                // TopRowIndex + 1. A failure is logged and the remaining heights are not written.
                int index = TopRowIndex + 1;
                foreach (double currentCellHeight in layoutHelper.rowHeights)
                    sheet.SetRowHeight(index++, currentCellHeight);
            }
            catch (Exception exp)
            {
                BoldReports.RDL.Internal.ReportUtil.LogUnknownException(
                    this.ReportModel.CommonProperties, "RE0580", "EXCEL Export", exp, "UpdateSectionCellHeights", "ExcelWriterAdv");
            }
        }

        /// <summary>
        /// Drops the model and cell-info references of layout cells so they no longer keep
        /// evaluated objects reachable.
        /// </summary>
        private void DisposeCellModels(List<ExcelReportItemCellModel> disposeModels)
        {
            foreach (ExcelReportItemCellModel cell in disposeModels)
            {
                cell.ReportItemModel = null;
                cell.CellInfo = null;
            }
        }

        private void DisposeCellModels(List<ExcelLayoutCellModel> disposeValues)
        {
            foreach (ExcelLayoutCellModel cell in disposeValues)
            {
                cell.ReportItemModel = null;
            }
        }

        /// <summary>
        /// Converts pixels to points, assuming 96 px and 72 pt per inch: a 16 px font becomes 12
        /// pt.
        /// </summary>
        private float PixelToPoint(double paramValue)
        {
            float pixelValue = Convert.ToSingle(paramValue);
            return PixelToPoint(pixelValue);
        }

        private float PixelToPoint(float paramValue)
        {
            return (float)paramValue * 0.75f;
        }

        /// <summary>
        /// Items without a model write nothing. Items that already carry an error, or whose
        /// renderer throws, are replaced by an "#Error" cell. The ex variable is still null on the
        /// already-failed path, so ProcessErrorModel reads the item's own error information there.
        /// </summary>
        private void ProcessCellModel(ExcelLayoutCellModel cellModel, bool isTablixCell)
        {
            Exception ex = null;
            if (cellModel.ReportItemModel != null)
            {
                if (!cellModel.ReportItemModel.HasError(cellModel.ReportItemModel.ErrorInformation))
                {
                    try
                    {
                        switch (cellModel.ReportItemModel.ModelType)
                        {
                            case ModelType.TextBoxModel: this.ProcessTextBox(cellModel, isTablixCell); break;
                            case ModelType.ImageModel: this.ProcessImageModel(cellModel, isTablixCell); break;
                            case ModelType.TablixModel: this.ProcessTablixModel(cellModel); break;
                            case ModelType.LineModel: this.ProcessLineModel(cellModel, isTablixCell); break;
                            case ModelType.CustomReportItemModel: this.ProcessCustomReportItemModel(cellModel, isTablixCell); break;
                            case ModelType.GaugeModel: this.ProcessGaugeModel(cellModel, isTablixCell); break;
                            case ModelType.ChartModel: this.ProcessChartModel(cellModel, isTablixCell); break;
                            case ModelType.MapModel: this.ProcessMapModel(cellModel); break;
                            // Rectangles and subreports are drawn here only as tablix cells. At
                            // section level their border comes from ApplyContainerStyle.
                            case ModelType.RectangleModel:
                            case ModelType.SubReportModel: if (isTablixCell) this.ProcessRectangleModel(cellModel); break;
                        }
                    }
                    catch (Exception exe)
                    {
                        // The failure is logged before the error cell is drawn, so it is recorded
                        // even if drawing the error cell also fails.
                        BoldReports.RDL.Internal.ReportUtil.LogUnknownException(
                            this.ReportModel.CommonProperties, "RE0580", "EXCEL Export", exe, "ProcessCellModel", "ExcelWriterAdv");
                        ex = exe;
                        this.ProcessErrorModel(cellModel, isTablixCell, ex);
                    }
                }
                else
                {
                    this.ProcessErrorModel(cellModel, isTablixCell, ex);
                }
            }
        }

        /// <summary>
        /// Writes the rows and columns of this tablix that belong to the current sheet's page. Each
        /// page cell is evaluated and sent back through ProcessCellModel with absolute worksheet
        /// coordinates. Spans are clipped to the rows and columns on the page.
        /// </summary>
        private void ProcessTablixModel(ExcelLayoutCellModel cellValue)
        {
            TablixModel tablix = cellValue.ReportItemModel as TablixModel;
            int pageIndex = tablix.GetPage(currentSheet, _viewMode);

            // With no page sizes for the current view mode, nothing is drawn and the row counters
            // stay as they are.
            if (_viewMode == ReportItemViewMode.Print && tablix.PrintPageSizes == null
                || _viewMode == ReportItemViewMode.Flow && tablix.FlowPageSizes == null)
            {
                return;
            }
            TablixPageInfo pageInfo = _viewMode == ReportItemViewMode.Print ? tablix.PrintPageSizes[pageIndex] :
                tablix.FlowPageSizes[pageIndex];

            // Empty or zero-sized pages are skipped, again leaving the row counters untouched.
            if (pageInfo == null || pageInfo.ColumnIndices == null || pageInfo.Height <= 0 || pageInfo.Width <= 0
                || pageInfo.RowIndices.Count <= 0 || pageInfo.ColumnIndices.Count <= 0)
            {
                return;
            }

            // The tablix starts below whichever is lower, the section's used rows or the last
            // written item. When no earlier tablix set _hasEndRow, it moves down one more row.
            if (LastTopIndex > TopRowIndex)
            {
                TopRowIndex = LastTopIndex;
            }
            if (!_hasEndRow)
            {
                TopRowIndex++;
            }
            // First worksheet row of the tablix area, used for the outer border.
            int currentCellRow = TopRowIndex;
            // Incremented before each row, so the first tablix row is written at LastTopIndex + 1.
            int tablixStartRow = LastTopIndex;
            int tablixStartColumn = 1;
            int maxColumnIndex = 0;
            int currentColumnIndex = 0;
            // Covered cell ranges describe cells that start in rows or columns not on this page
            // but reach into it. The scan below expects them ordered by Top.
            List<CoveredCellRange> tranparentCellRanges = tablix.GetCoveredCellRanges(pageInfo.RowIndices, pageInfo.ColumnIndices);
            // Position of the last covered range already consumed. Each row resumes after it, so
            // the list is read once from start to end across all rows.
            int lastCoveredCellIndex = -1;
            for (int rowIndex = 0; rowIndex < pageInfo.RowIndices.Count(); rowIndex++)
            {
                int rowDataIndex = pageInfo.RowIndices[rowIndex].Index;
                int rowSpan = 0;
                tablixStartRow++;
                // Row height is the row size plus 2 pixels, capped at 409. A size of 420 gives
                // 422, which is capped to 409.
                if (pageInfo.RowIndices[rowIndex].Size + 2 > 409)
                {
                    this.sheet.SetRowHeightInPixels(tablixStartRow + rowSpan, 409);
                }
                else
                {
                    this.sheet.SetRowHeightInPixels(tablixStartRow + rowSpan, pageInfo.RowIndices[rowIndex].Size + 2);
                }

                maxColumnIndex = 0;
                int currentRowIndex = pageInfo.RowIndices[rowIndex].Index;
                // Collects the covered ranges whose Top equals this row's data index. The scan
                // stops at the first range further down, and the collected ranges are sorted by
                // Left so they can be consumed left to right.
                List<CoveredCellRange> tranparentCellList = new List<CoveredCellRange>();
                if (tranparentCellRanges != null && tranparentCellRanges.Count > 0)
                {
                    for (int currentCoveredCellIndex = lastCoveredCellIndex + 1; currentCoveredCellIndex < tranparentCellRanges.Count; currentCoveredCellIndex++)
                    {
                        CoveredCellRange coveredCell = tranparentCellRanges[currentCoveredCellIndex];
                        if (coveredCell.Top == currentRowIndex)
                        {
                            tranparentCellList.Add(coveredCell);
                            lastCoveredCellIndex = currentCoveredCellIndex;
                        }
                        else if (coveredCell.Top > currentRowIndex)
                            break;
                    }

                    if (tranparentCellList.Count > 0)
                    {
                        tranparentCellList.Sort(new Comparison<CoveredCellRange>((CoveredCellRange first, CoveredCellRange second) =>
                        {
                            return first.Left.CompareTo(second.Left);
                        }));
                    }
                }
                // Index of the last covered range used in this row, so each column only looks at
                // the ranges after it.
                int outerTranparentListIndex = -1;

                for (int columnIndex = 0; columnIndex < pageInfo.ColumnIndices.Count(); columnIndex++)
                {
                    rowDataIndex = pageInfo.RowIndices[rowIndex].Index;
                    int columnDataIndex = pageInfo.ColumnIndices[columnIndex].Index;
                    TablixCellInfo cellInfo = null;

                    // A column data index beyond the row's cell list means the row has no cell
                    // there, and cellInfo stays null.
                    if (columnDataIndex < tablix.Data[rowDataIndex].CellInfo.Count)
                    {
                        cellInfo = tablix.Data[rowDataIndex].CellInfo[columnDataIndex];
                    }
                    int columnSpan = 1;

                    int cellRowSpan = 1;
                    int totalColumnSpan = 0;
                    int totalRowSpan = 0;
                    CoveredCellRange innerTranparentCellInfo = null;
                    int cellColumnIndex = pageInfo.ColumnIndices[columnIndex].Index;
                    // An empty or header position takes the covered range whose Left is this
                    // column's data index. With several consecutive matches the last one wins. Its
                    // data indexes, size and spans replace the position's own.
                    if (cellInfo == null || cellInfo.IsHeader)
                    {
                        if (tranparentCellList.Count > 0)
                        {
                            for (int innerTranparentListIndex = outerTranparentListIndex + 1; innerTranparentListIndex < tranparentCellList.Count; innerTranparentListIndex++)
                            {
                                if (tranparentCellList[innerTranparentListIndex].Left != cellColumnIndex)
                                    break;
                                else
                                {
                                    innerTranparentCellInfo = tranparentCellList[innerTranparentListIndex];
                                    outerTranparentListIndex = innerTranparentListIndex;
                                }
                            }
                            if (innerTranparentCellInfo != null)
                            {
                                cellInfo = innerTranparentCellInfo.CellInfo;
                                cellInfo.ItemModel.Height = innerTranparentCellInfo.Height;
                                cellInfo.ItemModel.Width = innerTranparentCellInfo.Width;
                                rowDataIndex = innerTranparentCellInfo.CellRowIndex;
                                columnDataIndex = innerTranparentCellInfo.CellColumnIndex;
                                if (innerTranparentCellInfo.RowSpan > 1 && innerTranparentCellInfo.ColumnSpan > 1)
                                {
                                    columnSpan = innerTranparentCellInfo.ColumnSpan;
                                    cellRowSpan = innerTranparentCellInfo.RowSpan;
                                }
                                else
                                {
                                    if (innerTranparentCellInfo.RowSpan > 1)
                                    {
                                        cellRowSpan = innerTranparentCellInfo.RowSpan;
                                    }
                                    else if (innerTranparentCellInfo.ColumnSpan > 1)
                                    {
                                        columnSpan = innerTranparentCellInfo.ColumnSpan;
                                    }
                                }
                            }
                        }
                    }
                    if (cellInfo != null)
                    {
                        // For cumulative expressions the running count comes from the current
                        // page's data index for detail rows after DetailRowStartIndex, and from
                        // the previous page's index for rows up to it.
                        if (cellInfo.ItemModel != null && cellInfo.ItemModel.HasCumulative)
                        {
                            double cummulativecurrentRowCount = 0;
                            if (rowDataIndex > tablix.DetailRowStartIndex)
                            {
                                cummulativecurrentRowCount = pageInfo.CurrentPageDataIndex;
                            }
                            else
                            {
                                cummulativecurrentRowCount = pageInfo.PreviousPageDataIndex;
                            }
                            tablix.Model.ExpressionEngine.CumulativeRowCount = cummulativecurrentRowCount;
                        }

                        bool RoundLayoutMeasures = cellInfo.TablixModel.Model.RoundLayoutMeasures;
                        // Evaluated at this cell's data row and column, which for a covered cell
                        // are the origin cell's indexes.
                        cellInfo.Evaluate(tablix, rowDataIndex, columnDataIndex);

                        // Counts page columns from this one until the column whose data index is
                        // the span's last column. Data column 2 spanning 3 needs index 4: with
                        // page columns 2, 3, 4 the count is 3, but if column 3 is absent from the
                        // page (2, 4) it is 2.
                        if (cellInfo.ColumnSpan > 1)
                        {
                            int neededMergeIndex = columnDataIndex + cellInfo.ColumnSpan - 1;
                            for (int i = columnIndex; i <= columnIndex + cellInfo.ColumnSpan - 1; i++)
                            {
                                totalColumnSpan += 1;
                                if (pageInfo.ColumnIndices.Count > i && neededMergeIndex == pageInfo.ColumnIndices[i].Index)
                                {
                                    break;
                                }
                            }
                        }

                        // Row spans are clipped the same way against the row data indexes on this
                        // page.
                        if (cellInfo.RowSpan > 1)
                        {
                            int neededMergeIndex = rowDataIndex + cellInfo.RowSpan - 1;
                            for (int i = rowIndex; i <= rowIndex + cellInfo.RowSpan - 1; i++)
                            {
                                totalRowSpan += 1;
                                if (pageInfo.RowIndices.Count > i && neededMergeIndex == pageInfo.RowIndices[i].Index)
                                {
                                    break;
                                }
                            }
                        }

                        if (cellInfo.RowSpan > 1 && cellInfo.ColumnSpan > 1)
                        {
                            columnSpan = totalColumnSpan;
                            cellRowSpan = totalRowSpan;
                        }
                        else
                        {
                            if (cellInfo.RowSpan > 1)
                            {
                                cellRowSpan = totalRowSpan;
                            }
                            else if (cellInfo.ColumnSpan > 1)
                            {
                                columnSpan = totalColumnSpan;
                            }
                        }

                        // Merged sizes add up the rounded row sizes and column widths the cell
                        // covers. A cell without a span takes its own row size and column width.
                        double cellWidth = 0;
                        double cellHeight = 0;

                        for (int i = rowIndex; i < rowIndex + cellRowSpan; i++)
                        {
                            cellHeight = cellHeight + BoldReports.RDL.Internal.ReportUtil.GetRoundValue(RoundLayoutMeasures, pageInfo.RowIndices[i].Size, 0);
                        }

                        for (int i = columnIndex; i < columnIndex + columnSpan; i++)
                        {
                            cellWidth += BoldReports.RDL.Internal.ReportUtil.GetRoundValue(RoundLayoutMeasures, this.columnWidths[i], 0);
                        }

                        cellWidth = columnSpan > 1 ? cellWidth : BoldReports.RDL.Internal.ReportUtil.GetRoundValue(RoundLayoutMeasures, this.columnWidths[columnIndex], 0);
                        cellHeight = cellRowSpan > 1 ? cellHeight : BoldReports.RDL.Internal.ReportUtil.GetRoundValue(RoundLayoutMeasures, pageInfo.RowIndices[rowIndex].Size, 0);

                        cellRowSpan += ((rowSpan > 0) ? rowSpan - 1 : 0);

                        // RowSpan holds extra rows beyond the first. The cell starts one column
                        // past the previous cell's last column, and the renderer computes
                        // ColumnSpan from Width.
                        ExcelLayoutCellModel cellmodel = new ExcelLayoutCellModel()
                        {
                            ReportItemModel = cellInfo.ItemModel,
                            RowIndex = tablixStartRow,
                            RowSpan = (cellRowSpan > 1) ? cellRowSpan - 1 : 0,
                            ColumnIndex = maxColumnIndex + 1,
                            ModelType = cellInfo.ItemModel.ModelType,
                            Width = cellWidth,
                            Height = cellHeight
                        };

                        // Processed as a tablix cell, so renderers use these coordinates as
                        // absolute and call UpdateCellModelIndexes first. ColumnSpan counts extra
                        // columns, so a cell at column 3 with span 1 ends at column 4, and the
                        // next cell starts at 5.
                        ProcessCellModel(cellmodel, true);
                        maxColumnIndex = cellmodel.ColumnIndex + cellmodel.ColumnSpan;
                    }
                    else
                    {
                        // An empty position still moves the column cursor. With maxColumnIndex 2
                        // at position 5 it jumps to 5; at equal values, 3 and 3, it advances by
                        // one to 4. If earlier cells already reach past the position, it is reset
                        // to position + 1.
                        if (maxColumnIndex > columnIndex)
                        {
                            maxColumnIndex = columnIndex + 1;
                        }
                        else
                        {
                            maxColumnIndex += ((columnIndex - maxColumnIndex) > 0) ? (columnIndex - maxColumnIndex) : 1;
                        }
                    }

                    // Widest column reached in any row, used as the right edge of the tablix
                    // border.
                    currentColumnIndex = maxColumnIndex > currentColumnIndex ? maxColumnIndex : currentColumnIndex;
                }
                tablixStartRow = tablixStartRow + rowSpan;
            }

            // The tablix border surrounds everything drawn, from the first row to the last row and
            // from column 1 to the widest column.
            if (tablix.BorderExpVal != null && !tablix.Model.DisableBorderEval)
            {
                ApplyContainerBorder(currentCellRow, tablixStartColumn,
                    tablixStartRow, currentColumnIndex, tablix.BorderExpVal);
            }
            // Moving TopRowIndex to the last tablix row and setting _hasEndRow stops the enclosing
            // section from adding its row count again.
            TopRowIndex = tablixStartRow;
            _hasEndRow = true;
        }

        /// <summary>
        /// Draws a rectangle or subreport that sits in a tablix cell as a styled cell range. The
        /// range gets a bookmark, an optional comment, borders, a fill and an optional background
        /// picture, but it is not added to the merge list.
        /// </summary>
        private void ProcessRectangleModel(ExcelLayoutCellModel cellValue)
        {
            int cellStateRowIndex = 0;
            IReportItemModeler reportItem = cellValue.ReportItemModel;
            RectangleItemExpVal style = null;

            // Cells inside a tablix with cell info are re-evaluated at their stored row and column
            // before their style is read.
            if (reportItem == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex,
                    cellValue.EvalColumnIndex);
            }

            if (reportItem is RectangleModel)
            {
                style = (reportItem as RectangleModel).RectItemExpPro;
            }
            else if (reportItem is SubReportModel)
            {
                SubReportModel subReport = reportItem as SubReportModel;
                style = subReport.SubReportItemExpVal;
                // Images embedded in the subreport's definition are added to the shared image
                // dictionary, so background images can be found by name.
                UpdateExcelImages(subReport.SubreportReportModel);
            }

            // In header mode, items that are not header items start one row lower.
            if (isHeader && !cellValue.IsHeaderItem)
            {
                cellStateRowIndex = cellValue.RowIndex + 1;
            }
            else
            {
                cellStateRowIndex = cellValue.RowIndex;
            }
            int lastRow = 0;

            // A negative RowSpan is treated as zero, so the range covers only the start row.
            if (cellValue.RowSpan >= 0)
            {
                lastRow = cellStateRowIndex + cellValue.RowSpan;
            }
            else
            {
                lastRow = cellStateRowIndex;
            }

            int colIndex = cellValue.ColumnIndex;
            int lastCol = colIndex + cellValue.ColumnSpan;

            IRange cellStyle = this.sheet.Range[cellStateRowIndex, colIndex, lastRow, lastCol];
            this.UpdateBookmarkLink(reportItem.Bookmark, cellStyle);

            // Tooltips become cell comments only when ExcelOptions exists and enables comments.
            if (!string.IsNullOrEmpty(reportItem.ReportItem.ToolTip) && this.ExcelOptions != null && this.ExcelOptions.EnableCommentsForExcel == true)
            {
                this.AddComments(cellStyle, reportItem.ReportItem.ToolTip);
            }

            // Each side is drawn on the matching edge strip of the range: the left column, the
            // right column, the top row and the bottom row. Sides without their own setting fall
            // back to the border's Default.
            if (!reportItem.Model.DisableBorderEval && style.Border != null)
            {
                ApplySideBorder((this.sheet.Range[cellStateRowIndex, colIndex, lastRow, colIndex].CellStyle).Borders, style.Border.LeftBorder, ExcelBordersIndex.EdgeLeft);
                ApplySideBorder((this.sheet.Range[cellStateRowIndex, lastCol, lastRow, lastCol].CellStyle).Borders, style.Border.RightBorder, ExcelBordersIndex.EdgeRight);
                ApplySideBorder((this.sheet.Range[cellStateRowIndex, colIndex, cellStateRowIndex, lastCol].CellStyle).Borders, style.Border.TopBorder, ExcelBordersIndex.EdgeTop);
                ApplySideBorder((this.sheet.Range[lastRow, colIndex, lastRow, lastCol].CellStyle).Borders, style.Border.BottomBorder, ExcelBordersIndex.EdgeBottom);
                if (style.Border.LeftBorder == null)
                {
                    ApplyDefaultBorder(this.sheet.Range[cellStateRowIndex, colIndex, lastRow, colIndex].CellStyle.Borders, style.Border.Default, ExcelBordersIndex.EdgeLeft);
                }
                if (style.Border.RightBorder == null)
                {
                    ApplyDefaultBorder(this.sheet.Range[cellStateRowIndex, lastCol, lastRow, lastCol].CellStyle.Borders, style.Border.Default, ExcelBordersIndex.EdgeRight);
                }
                if (style.Border.TopBorder == null)
                {
                    ApplyDefaultBorder(this.sheet.Range[cellStateRowIndex, colIndex, cellStateRowIndex, lastCol].CellStyle.Borders, style.Border.Default, ExcelBordersIndex.EdgeTop);
                }
                if (style.Border.BottomBorder == null)
                {
                    ApplyDefaultBorder(this.sheet.Range[lastRow, colIndex, lastRow, lastCol].CellStyle.Borders, style.Border.Default, ExcelBordersIndex.EdgeBottom);
                }
            }
            // A transparent item inside a rectangle or subreport takes its container's background
            // color. In every other case the evaluated style color is used, and transparent or
            // empty results leave the cells unfilled.
            if (!reportItem.Model.DisableStyleEval && style.BackgroundColor != null)
            {
                string BackGroundColor = null;
                //Here Container level would have the BackgroundColor set so for BackgroundColor== transparent, Container BG must be considered.
                if (reportItem.ContainerModel != null)
                {
                    if (reportItem.ContainerModel.ModelType == ModelType.RectangleModel ||
                        reportItem.ContainerModel.ModelType == ModelType.SubReportModel)
                    {
                        if (reportItem.ReportItem.Style.BackgroundColor == "Transparent")
                        {
                            if (reportItem.ContainerModel.ModelType == ModelType.RectangleModel)
                                BackGroundColor = (reportItem.ContainerModel as RectangleModel).RectItemExpPro.BackgroundColor;
                            else
                                BackGroundColor = (reportItem.ContainerModel as SubReportModel).SubReportItemExpVal.BackgroundColor;
                        }
                        else
                            BackGroundColor = style.BackgroundColor;
                    }
                    else
                    {
                        BackGroundColor = style.BackgroundColor;
                    }
                }
                else //if Container is not there, Rectangle BG Color would have been evaluated.
                {
                    BackGroundColor = style.BackgroundColor;
                }
                if (!string.IsNullOrEmpty(BackGroundColor) && BackGroundColor != "Transparent")
                {
                    this.SetBackColor(cellStyle, BackGroundColor);
                }
            }
            // The background image is placed at the range's top-left cell and sized to the item's
            // width and height, with the picture outline hidden.
            if (style.BackgroundImage != null && !string.IsNullOrEmpty(style.BackgroundImage.Value))
            {
                System.IO.Stream excelImage = GetImage(style.BackgroundImage.Source, style.BackgroundImage.Value);
                if (excelImage != null)
                {
                    IPictureShape excelPicture = this.sheet.Pictures.AddPicture(cellStateRowIndex, colIndex, excelImage);
                    excelPicture.Height = Convert.ToInt32(reportItem.Height);
                    excelPicture.Width = Convert.ToInt32(reportItem.Width);
                    ShapeImpl shapeImpl = excelPicture as ShapeImpl;
                    shapeImpl.Line.Visible = false;
                }
            }

            // Under virtual evaluation, the evaluated objects of a tablix cell item are released
            // once it is drawn.
            if (cellValue.IsTablixCell && ReportModel.EnableVirtualEvaluation)
            {
                reportItem.DisposeEvalObjects();
            }
        }

        /// <summary>
        /// Embedded images come from excelImages by name, external ones are downloaded from the
        /// given value, and database images are decoded by Base64ImageConverter. Any other source
        /// returns null.
        /// </summary>
        private System.IO.Stream GetImage(Source imageSource, string backgroundImageValue)
        {
            if (imageSource == Source.Embedded)
            {
                return excelImages[backgroundImageValue];
            }
            else if (imageSource == Source.External)
            {
                Base64ImageConverter converter = new Base64ImageConverter();
                System.IO.Stream urlimageStream = new MemoryStream(converter.DownloadExternalImage(backgroundImageValue));
                return urlimageStream;
            }
            else if (imageSource == Source.Database)
            {
                Base64ImageConverter base64converter = new Base64ImageConverter();
                var imageSources = base64converter.ConvertToImage(backgroundImageValue);
                System.IO.Stream dbimageStream = imageSources.StreamSource;
                return dbimageStream;
            }
            return null;
        }

        /// <summary>
        /// Draws a line as a cell border. A horizontal line becomes a top border, a vertical line a
        /// left border, and a slanted line a diagonal border across a merged range.
        /// </summary>
        private void ProcessLineModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler reportItem = cellValue.ReportItemModel;
            LineModel line = null;
            int firstRow = 0;
            int lastRow = 0;
            int firstColumn = 0;
            int lastColumn = 0;
            // Tablix cells already carry absolute rows. Section items carry rows relative to the
            // section and are shifted by TopRowIndex.
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                firstRow = cellValue.RowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            else
            {
                firstRow = cellValue.RowIndex + TopRowIndex;
                firstColumn = cellValue.ColumnIndex;
            }

            // A line from a section that is an inner child of a tablix is evaluated here before
            // its properties are read.
            if (!isTablixCell && reportItem.IsTablixInnerChild)
            {
                reportItem.Evaluate();
            }
            lastRow = firstRow + cellValue.RowSpan;
            lastColumn = firstColumn + cellValue.ColumnSpan;
            // Every renderer records its last row here, so a tablix that follows starts below it.
            this.LastTopIndex = lastRow;
            line = reportItem as LineModel;
            IRange range = this.sheet.Range[firstRow, firstColumn, lastRow, lastColumn];
            this.UpdateBookmarkLink(line.Bookmark, range);

            // The line color stays Color.Empty when none is set. Only its red, green and blue
            // parts are used below, so alpha is dropped.
            Color color = Color.Empty;
            if (line.LineProperties.LineColor != null)
            {
                color = this.GetColorValue(line.LineProperties.LineColor);
            }
            if (line.Y1 == line.Y2)
            {
                range.CellStyle.Borders[ExcelBordersIndex.EdgeTop].LineStyle = GetLineStyle(line.LineProperties.LineStyle, line.LineProperties.LineWidth);
                range.CellStyle.Borders[ExcelBordersIndex.EdgeTop].ColorRGB = Color.FromArgb(color.R, color.G, color.B);
            }
            else if (line.X1 == line.X2)
            {
                // A vertical line is drawn as the left border of the range.
                range.CellStyle.Borders[ExcelBordersIndex.EdgeLeft].LineStyle = GetLineStyle(line.LineProperties.LineStyle, line.LineProperties.LineWidth);
                range.CellStyle.Borders[ExcelBordersIndex.EdgeLeft].ColorRGB = Color.FromArgb(color.R, color.G, color.B);
            }
            else if ((line.X1 == 0.0 && line.Y1 < line.Y2) || (line.X2 == 0.0d && line.Y2 < line.Y1))
            {
                // A line that starts at the left edge and runs downward, or ends at the left edge
                // having come from below, uses DiagonalDown. For example X1 = 0, Y1 = 0, X2 = 50,
                // Y2 = 30 gives DiagonalDown. The range is merged so one diagonal crosses the
                // whole area.
                this.ranges.Add(range);
                range.CellStyle.Borders[ExcelBordersIndex.DiagonalDown].LineStyle = GetLineStyle(line.LineProperties.LineStyle, line.LineProperties.LineWidth);
                range.CellStyle.Borders[ExcelBordersIndex.DiagonalDown].ColorRGB = Color.FromArgb(color.R, color.G, color.B);
            }
            else
            {
                // All other slanted lines use DiagonalUp, again on a merged range.
                this.ranges.Add(range);
                range.CellStyle.Borders[ExcelBordersIndex.DiagonalUp].LineStyle = GetLineStyle(line.LineProperties.LineStyle, line.LineProperties.LineWidth);
                range.CellStyle.Borders[ExcelBordersIndex.DiagonalUp].ColorRGB = Color.FromArgb(color.R, color.G, color.B);
            }
        }

        /// <summary>
        /// Places an image item as a picture at the top-left cell of its range. It loads external
        /// data when the model has none, applies rotation, registers bookmark links on the picture
        /// and draws the border.
        /// </summary>
        private void ProcessImageModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int firstRow = 0;
            int firstColumn = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                firstRow = cellValue.RowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            else
            {
                firstRow = cellValue.RowIndex + TopRowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex,
                    cellValue.EvalColumnIndex);
            }

            int lastRow = 0;
            lastRow = firstRow + cellValue.RowSpan;
            int lastColumn = 0;
            lastColumn = firstColumn + cellValue.ColumnSpan;
            this.LastTopIndex = lastRow;

            IRange range = this.sheet.Range[firstRow, firstColumn, lastRow, lastColumn];

            ImageModel imageModel = model as ImageModel;

            if (imageModel != null && !string.IsNullOrEmpty(imageModel.ImageProperties.ToolTip) && this.ExcelOptions != null && this.ExcelOptions.EnableCommentsForExcel == true)
            {
                this.AddComments(range, imageModel.ImageProperties.ToolTip);
            }

            // Only ranges larger than one cell are merged.
            if (firstRow != lastRow || firstColumn != lastColumn)
            {
                this.ranges.Add(range);
            }

            if (imageModel != null)
            {
                // External images without data are taken from the shared ExternalImageDatas cache
                // by item name when present, and fetched from the URL otherwise.
                if (imageModel.ImageData == null && BoldReports.RDL.Internal.ReportUtil.IsExternalImage(imageModel.ImageProperties.Value))
                {
                    if (WriterBase.ExternalImageDatas != null && WriterBase.ExternalImageDatas.Count > 0 && WriterBase.ExternalImageDatas.Keys.Contains(imageModel.Name))
                    {
                        imageModel.ImageData = WriterBase.ExternalImageDatas[imageModel.Name];
                    }
                    else
                    {
                        imageModel.ImageData = GetImageDataFromUrl(imageModel.ImageProperties.Value, imageModel.Model.IsServerReport, imageModel.Name, imageModel.Model.ReportServerCredential);
                    }
                }
                object imageData = null;
                // A non-zero rotation angle produces a rotated copy of the image data before
                // conversion.
                int value = BoldReports.RDL.Internal.ReportUtil.GetImageRotateAngle(imageModel.ImageProperties.Angle);

                if (value != 0)
                {
                    imageData = BoldReports.RDL.Internal.ReportUtil.GetRotateImage(imageModel.ImageData, value);
                }
                else
                {
                    imageData = imageModel.ImageData;
                }
                System.IO.Stream imageStream = null;

                // Without image data nothing is placed, and the method returns before the border
                // and the disposal step.
                if (imageData == null)
                    return;
                BoldReports.RDL.Internal.Base64ImageConverter base64Converter = new BoldReports.RDL.Internal.Base64ImageConverter();

                // The data is first decoded through Base64ImageConverter. If that throws,
                // BufferImage builds the stream instead.
                try
                {
                    imageStream = base64Converter.ConvertToImage(imageData).StreamSource;
                }
                catch
                {
                    imageStream = this.BufferImage(imageData).StreamSource;
                }
                if (imageStream != null)
                {
                    // The picture is sized to the cell's width and height, with its outline
                    // hidden.
                    IPictureShape excelPicture = this.sheet.Pictures.AddPicture(firstRow, firstColumn, imageStream);
                    excelPicture.Height = Convert.ToInt32(cellValue.Height);
                    excelPicture.Width = Convert.ToInt32(cellValue.Width);
                    ShapeImpl shapeImpl = excelPicture as ShapeImpl;
                    shapeImpl.Line.Visible = false;
                    // The picture is passed along so a later workbook hyperlink is attached to the
                    // picture rather than to the cells under it.
                    this.UpdateBookmarkLink(imageModel.Bookmark, range, imageModel.ImageProperties.ImageActionInfo != null ? imageModel.ImageProperties.ImageActionInfo.BookmarkLink : null, excelPicture);
                }
                if (!imageModel.Model.DisableBorderEval && imageModel.ImageProperties != null && imageModel.ImageProperties.Border != null)
                {
                    this.ApplyRangeBorder(range, imageModel.ImageProperties.Border);
                }
            }
            if (model != null && cellValue.IsTablixCell && this.ReportModel.EnableVirtualEvaluation)
            {
                model.DisposeEvalObjects();
            }
        }

        /// <summary>
        /// Draws a custom report item from its pre-rendered image bytes, then applies its
        /// background color and border to the range.
        /// </summary>
        private void ProcessCustomReportItemModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int firstRow = 0;
            int firstColumn = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                firstRow = cellValue.RowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            else
            {
                firstRow = cellValue.RowIndex + TopRowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            int lastRow = 0;
            lastRow = firstRow + cellValue.RowSpan;
            int lastColumn = 0;
            lastColumn = firstColumn + cellValue.ColumnSpan;
            this.LastTopIndex = lastRow;

            IRange range = this.sheet.Range[firstRow, firstColumn, lastRow, lastColumn];
            CustomReportItemModel customModel = model as CustomReportItemModel;

            if (customModel != null && !string.IsNullOrEmpty(customModel.ReportItem.ToolTip) && this.ExcelOptions != null && this.ExcelOptions.EnableCommentsForExcel == true)
            {
                this.AddComments(range, customModel.ReportItem.ToolTip);
            }

            if (firstRow != lastRow || firstColumn != lastColumn)
            {
                this.ranges.Add(range);
            }

            if (customModel != null)
            {
                string BackGroundColor = null;

                if (customModel.ImageData != null)
                {
                    System.IO.Stream imageStream = new MemoryStream(customModel.ImageData);
                    if (imageStream != null)
                    {
                        IPictureShape excelPicture = this.sheet.Pictures.AddPicture(firstRow, firstColumn, imageStream);
                        excelPicture.Height = Convert.ToInt32(model.Height);
                        excelPicture.Width = Convert.ToInt32((model.Width));
                        ShapeImpl shapeImpl = excelPicture as ShapeImpl;
                        shapeImpl.Line.Visible = false;
                        this.UpdateBookmarkLink(customModel.Bookmark, range, customModel.ItemProperties.ItemActionInfo != null ? customModel.ItemProperties.ItemActionInfo.BookmarkLink : null, excelPicture);
                    }
                }

                // A transparent item inside a rectangle takes the rectangle's style background
                // color. Otherwise the evaluated item color is used.
                if (model.ContainerModel != null && model.ContainerModel.ModelType == ModelType.RectangleModel
                    && customModel.ReportItem.Style.BackgroundColor == "Transparent")
                {
                    BackGroundColor = customModel.ContainerModel.ReportItem.Style.BackgroundColor;
                }
                else
                {
                    BackGroundColor = customModel.ItemProperties.BackGroundColor;
                }

                this.SetBackColor(range, BackGroundColor);

                if (!model.Model.DisableBorderEval)
                {
                    this.ApplyRangeBorder(range, customModel.ItemProperties.Border);
                }
            }

            if (model != null && cellValue.IsTablixCell && this.ReportModel.EnableVirtualEvaluation)
            {
                model.DisposeEvalObjects();
            }
        }

        /// <summary>
        /// Raises the error event and marks the item's position with a single red "#Error" cell.
        /// Event data comes from the caught exception when there is one, and from the item's stored
        /// error information otherwise. Any failure while doing this is logged.
        /// </summary>
        private void ProcessErrorModel(ExcelLayoutCellModel cellValue, bool isTablixCell, Exception exception)
        {
            try
            {
                ReportErrorOccurredEventArgs excelEventArgs = null;
                IReportItemModeler reportItem = null;
                if (cellValue != null)
                {
                    reportItem = cellValue.ReportItemModel;
                }
                if (exception != null)
                {
                    excelEventArgs = new ReportErrorOccurredEventArgs() { Exception = exception };
                }
                else if (reportItem.ErrorInformation != null)
                {
                    excelEventArgs = new ReportErrorOccurredEventArgs()
                    {
                        Exception = reportItem.ErrorInformation.Exception,
                        Message = reportItem.ErrorInformation.Message,
                        ErrorCode = reportItem.ErrorInformation.Code,
                        MethodName = BoldReports.RDL.Internal.ReportUtil.MethodName,
                        ClassName = BoldReports.RDL.Internal.ReportUtil.ClassName,
                        ErrorDetail = reportItem.ErrorInformation.Detail,
                    };
                }
                this.RaiseReportErrorOccurredEvent(excelEventArgs);
                int firstRow = 0;
                int firstColumn = 0;
                if (isTablixCell)
                {
                    layoutHelper.UpdateCellModelIndexes(cellValue);
                    firstRow = cellValue.RowIndex;
                    firstColumn = cellValue.ColumnIndex;
                }
                else
                {
                    firstRow = cellValue.RowIndex + TopRowIndex;
                    firstColumn = cellValue.ColumnIndex;
                }
                // The error cell is always a single cell, so the merge check below never adds a
                // range.
                int lastRow = 0;
                lastRow = firstRow;
                int lastColumn = 0;
                lastColumn = firstColumn;

                IRange range = this.sheet.Range[firstRow, firstColumn, lastRow, lastColumn];
                if (firstRow != lastRow || firstColumn != lastColumn)
                {
                    this.ranges.Add(range);
                }

                // A new 14 pt red font is created for each error cell, applied to the whole text,
                // with the cell centered and given a light red fill.
                IFont font = this.workbook.CreateFont();
                font.RGBColor = Color.Red;
                font.Size = 14;
                range.Text = "#Error";
                range.RichText.SetFont(0, range.Text.Length, font);
                range.CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;
                range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
                this.SetBackColor(range, "#FBE7E9");
                if (reportItem != null && cellValue.IsTablixCell && this.ReportModel.EnableVirtualEvaluation)
                {
                    reportItem.DisposeEvalObjects();
                }
            }
            catch (Exception exe)
            {
                BoldReports.RDL.Internal.ReportUtil.LogUnknownException(
                    this.ReportModel.CommonProperties, "RE0580", "EXCEL Export", exe, "ProcessErrorModel", "ExcelWriterAdv");
            }
        }

        /// <summary>
        /// Places a gauge as a picture over its range. Tooltips from all radial gauges, or from all
        /// linear gauges when there are no radial ones, become comments, and bookmark links are
        /// registered once for each gauge label.
        /// </summary>
        private void ProcessGaugeModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int firstRow = 0;
            int firstColumn = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                firstRow = cellValue.RowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            else
            {
                firstRow = cellValue.RowIndex + TopRowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex,
                    cellValue.EvalColumnIndex);
            }
            int lastRow = 0;
            lastRow = firstRow + cellValue.RowSpan;
            int lastColumn = 0;
            lastColumn = firstColumn + cellValue.ColumnSpan;
            this.LastTopIndex = lastRow;
            IRange range = this.sheet.Range[firstRow, firstColumn, lastRow, lastColumn];

            GaugeModel gaugeModel = model as GaugeModel;

            if (gaugeModel != null)
            {
                if (gaugeModel.GaugePanelProperties.RadialGauges != null)
                {
                    foreach (BoldReports.RDL.ItemModel.GaugePropertiesExpVal gaugePanelStyle in gaugeModel.GaugePanelProperties.RadialGauges)
                    {
                        if (!string.IsNullOrEmpty(gaugePanelStyle.GaugeTooltip) && this.ExcelOptions != null && this.ExcelOptions.EnableCommentsForExcel == true)
                        {
                            this.AddComments(range, gaugePanelStyle.GaugeTooltip);
                        }
                    }
                }
                else if (gaugeModel.GaugePanelProperties.LinearGauges != null)
                {
                    foreach (BoldReports.RDL.ItemModel.GaugePropertiesExpVal gaugePanelStyle in gaugeModel.GaugePanelProperties.LinearGauges)
                    {
                        if (!string.IsNullOrEmpty(gaugePanelStyle.GaugeTooltip) && this.ExcelOptions != null && this.ExcelOptions.EnableCommentsForExcel == true)
                        {
                            this.AddComments(range, gaugePanelStyle.GaugeTooltip);
                        }
                    }
                }
            }

            if (firstRow != lastRow || firstColumn != lastColumn)
            {
                this.ranges.Add(range);
            }

            if (!gaugeModel.Model.DisableBorderEval && gaugeModel.GaugePanelProperties != null && gaugeModel.GaugePanelProperties.Border != null)
            {
                this.ApplyRangeBorder(range, gaugeModel.GaugePanelProperties.Border);
            }

            // A fill is applied only when the item's style has a background color. The evaluated
            // gauge panel color is used then, and transparent or empty values are skipped.
            if (!gaugeModel.Model.DisableStyleEval)
            {
                string BackGroundColor = null;
                if (gaugeModel.ReportItem.Style.BackgroundColor == null)
                {
                    if (gaugeModel.ContainerModel != null && gaugeModel.ContainerModel.ModelType == ModelType.RectangleModel
                        && gaugeModel.ReportItem.Style.BackgroundColor == "Transparent")
                    {
                        BackGroundColor = gaugeModel.ContainerModel.ReportItem.Style.BackgroundColor;
                    }
                }
                else
                {
                    BackGroundColor = gaugeModel.GaugePanelProperties.BackgroundColor;
                }

                if (!string.IsNullOrEmpty(BackGroundColor) && BackGroundColor != "Transparent")
                {
                    this.SetBackColor(range, BackGroundColor);
                }
            }

            System.IO.Stream imageStream = null;
            imageStream = gaugeModel.GetImageStream();

            if (imageStream != null)
            {
                IPictureShape excelPicture =
                    this.sheet.Pictures.AddPicture(firstRow, firstColumn, imageStream);
                ShapeImpl shapeImpl = excelPicture as ShapeImpl;

                // Each label with an action adds its own bookmark entry for the same picture.
                // Without labels, one entry is added with no link.
                if (gaugeModel.GaugePanelProperties.GaugeLabels != null && gaugeModel.GaugePanelProperties.GaugeLabels.Count > 0)
                {
                    foreach (GaugeLabelExpVal gaugeLabelStyle in gaugeModel.GaugePanelProperties.GaugeLabels)
                    {
                        this.UpdateBookmarkLink(gaugeModel.Bookmark, range, gaugeLabelStyle.ActionInfo != null ? gaugeLabelStyle.ActionInfo.BookmarkLink : null, excelPicture);
                    }
                }
                else
                {
                    this.UpdateBookmarkLink(gaugeModel.Bookmark, range, null, excelPicture);
                }

                // The picture outline is hidden unless the item's style defines a border with
                // color, style other than "none" and width.
                if (gaugeModel.ReportItem.Style == null || gaugeModel.ReportItem.Style.Border == null || gaugeModel.ReportItem.Style.Border.Color == null ||
                    gaugeModel.ReportItem.Style.Border.Style.ToLower() == "none" || gaugeModel.ReportItem.Style.Border.Width == null)
                {
                    shapeImpl.Line.Visible = false;
                }

                // The picture is sized to the item's size minus one pixel in each direction.
                excelPicture.Height = Convert.ToInt32(model.Height) - 1;
                excelPicture.Width = Convert.ToInt32(model.Width) - 1;
            }
        }

        /// <summary>
        /// Places a chart as a picture over its range, adding an optional tooltip comment, a border
        /// and a bookmark link taken from the no-data message's action.
        /// </summary>
        private void ProcessChartModel(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int firstRow = 0;
            int firstColumn = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                firstRow = cellValue.RowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            else
            {
                firstRow = cellValue.RowIndex + TopRowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex,
                    cellValue.EvalColumnIndex);
            }
            int lastRow = 0;
            lastRow = firstRow + cellValue.RowSpan;
            int lastColumn = 0;
            lastColumn = firstColumn + cellValue.ColumnSpan;
            this.LastTopIndex = lastRow;
            IRange range = this.sheet.Range[firstRow, firstColumn, lastRow, lastColumn];
            ChartModel chart = model as ChartModel;
            if (chart != null && !string.IsNullOrEmpty(chart.ChartProperties.ToolTip) && this.ExcelOptions != null && this.ExcelOptions.EnableCommentsForExcel == true)
            {
                this.AddComments(range, chart.ChartProperties.ToolTip);
            }

            if (firstRow != lastRow || firstColumn != lastColumn)
            {
                this.ranges.Add(range);
            }

            if (!chart.Model.DisableBorderEval && chart.ChartProperties != null && chart.ChartProperties.Border != null)
            {
                this.ApplyRangeBorder(range, chart.ChartProperties.Border);
            }

            System.IO.Stream imageStream = null;
            // An image already prepared for the model is preferred. The chart renders its own
            // image only when none is found.
            imageStream = this.GetModelImageStream(chart);

            if (imageStream == null)
            {
                imageStream = chart.GetImageStream();
            }
            if (imageStream != null)
            {
                IPictureShape excelPicture =
                    this.sheet.Pictures.AddPicture(firstRow, firstColumn, imageStream);
                ShapeImpl shapeImpl = excelPicture as ShapeImpl;
                if (chart.ReportItem.Style == null || chart.ReportItem.Style.Border == null || chart.ReportItem.Style.Border.Color == null ||
                    chart.ReportItem.Style.Border.Style.ToLower() == "none" || chart.ReportItem.Style.Border.Width == null)
                {
                    shapeImpl.Line.Visible = false;
                }
                if (chart.ChartProperties != null)
                    this.UpdateBookmarkLink(chart.Bookmark, range, chart.ChartProperties.ChartNoDataMessage != null && chart.ChartProperties.ChartNoDataMessage.ActionInfo != null ? chart.ChartProperties.ChartNoDataMessage.ActionInfo.BookmarkLink : null, excelPicture);
                excelPicture.Height = Convert.ToInt32(model.Height) - 1;
                excelPicture.Width = Convert.ToInt32(model.Width) - 1;
            }
        }

        /// <summary>
        /// Places a map as a picture, sized to its flow layout's actual size minus one pixel.
        /// </summary>
        private void ProcessMapModel(ExcelLayoutCellModel cellValue)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            // Maps check IsTablixCell on the cell model for coordinates and do not call
            // UpdateCellModelIndexes. A negative RowSpan collapses the range to one row.
            int firstRow = cellValue.IsTablixCell ? cellValue.RowIndex : cellValue.RowIndex + TopRowIndex;
            int lastRow = 0;
            if (cellValue.RowSpan < 0)
            {
                lastRow = firstRow;
            }
            else
            {
                lastRow = firstRow + cellValue.RowSpan;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex,
                    cellValue.EvalColumnIndex);
            }
            int firstColumn = cellValue.ColumnIndex;
            int lastColumn = firstColumn + cellValue.ColumnSpan;
            IRange range = this.sheet.Range[firstRow, firstColumn, lastRow, lastColumn];

            MapModel map = model as MapModel;

            if (map != null && !string.IsNullOrEmpty(map.MapProperties.ToolTip) && this.ExcelOptions != null && this.ExcelOptions.EnableCommentsForExcel == true)
            {
                this.AddComments(range, map.MapProperties.ToolTip);
            }

            if (firstRow != lastRow || firstColumn != lastColumn)
            {
                this.ranges.Add(range);
            }

            if (map.MapProperties != null)
            {
                this.ApplyRangeBorder(range, map.MapProperties.Border);
            }

            System.IO.Stream imageStream = null;
            imageStream = this.GetModelImageStream(map);

            if (imageStream == null)
            {
                imageStream = map.GetImageStream();
            }
            if (imageStream != null)
            {
                IPictureShape excelPicture =
                    this.sheet.Pictures.AddPicture(firstRow, firstColumn, imageStream);
                ShapeImpl shapeImpl = excelPicture as ShapeImpl;
                this.UpdateBookmarkLink(map.Bookmark, range, map.MapProperties.ActionInfo != null ? map.MapProperties.ActionInfo.BookmarkLink : null, excelPicture);
                if (map.ReportItem.Style == null || map.ReportItem.Style.Border == null || map.ReportItem.Style.Border.Color == null ||
                    map.ReportItem.Style.Border.Style.ToLower() == "none" || map.ReportItem.Style.Border.Width == null)
                {
                    shapeImpl.Line.Visible = false;
                }
                excelPicture.Height = Convert.ToInt32(model.FlowLayoutInfo.ActualHeight) - 1;
                excelPicture.Width = Convert.ToInt32(model.FlowLayoutInfo.ActualWidth) - 1;
            }
        }

        /// <summary>
        /// Writes a textbox into the top-left cell of its range. Runs are appended with per-run
        /// fonts set by character offsets. A textbox with one run is then rewritten as a typed
        /// number, date or text value with an Excel number format, and hyperlinks, bookmarks, fill,
        /// alignment and borders are applied.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1820:AvoidStringConcatenation", Justification = "Reviewed.")]
        private void ProcessTextBox(ExcelLayoutCellModel cellValue, bool isTablixCell)
        {
            IReportItemModeler model = cellValue.ReportItemModel;
            int firstRow = 0;
            int firstColumn = 0;
            if (isTablixCell)
            {
                layoutHelper.UpdateCellModelIndexes(cellValue);
                firstRow = cellValue.RowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            else
            {
                firstRow = cellValue.RowIndex + TopRowIndex;
                firstColumn = cellValue.ColumnIndex;
            }
            if (model == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
            }

            int lastRow = 0;
            lastRow = firstRow + cellValue.RowSpan;
            int lastColumn = 0;
            lastColumn = firstColumn + cellValue.ColumnSpan;
            this.LastTopIndex = lastRow;

            // The whole range receives borders, alignment and the comment, while text and fill go
            // only to the top-left cell.
            IRange mergedRange = this.sheet.Range[firstRow, firstColumn, lastRow, lastColumn];
            IRange textRange = this.sheet.Range[firstRow, firstColumn];

            if (firstRow != lastRow || firstColumn != lastColumn)
            {
                this.ranges.Add(mergedRange);
            }

            var textbox = (TextboxModel)model;

            if (textbox.TextBoxProperties != null && !string.IsNullOrEmpty(textbox.TextBoxProperties.ToolTip) && this.ExcelOptions != null && this.ExcelOptions.EnableCommentsForExcel == true)
            {
                this.AddComments(mergedRange, textbox.TextBoxProperties.ToolTip);
            }

            // Character offset where the next run begins. It is not reset between paragraphs, so
            // the first run of each later paragraph starts its font range right after the previous
            // run and also covers the line break between them.
            int startIndex = 0;
            List<int> startIndexValues = new List<int>();
            List<int> endIndexValues = new List<int>();
            List<IFont> excelFontValues = new List<IFont>();
            bool includeFormatValue = false;
            bool isHyperLinkAdded = false;

            foreach (ParagraphExpval para in ((TextboxModel)model).ParaExpval)
            {
                startIndexValues.Clear();
                endIndexValues.Clear();
                excelFontValues.Clear();
                foreach (TextRunExpval textRun in para.Runs)
                {
                    string textValue = textRun.Text;
                    // With unformatted values requested, the raw value's string form replaces the
                    // formatted text.
                    if (!this.useFormattedValues && textRun.RunText != null)
                    {
                        textValue = textRun.RunText.ToString();
                    }
                    if (isHeader && !string.IsNullOrEmpty(textValue))
                    {
                        textValue = ProcessGlobals(textValue);
                    }
                    if (!string.IsNullOrEmpty(textValue))
                    {
                        if (this.suppressLineBreaks)
                        {
                            textValue = textValue.Replace(System.Environment.NewLine, "");
                            textValue = textValue.Replace("\n", "");
                        }
                        // Any run with a format sets this flag, which is only acted on in the
                        // single-run case below.
                        if (!string.IsNullOrEmpty(textRun.Style.Format) && this.useFormattedValues)
                        {
                            includeFormatValue = true;
                        }

                        textRange.WrapText = true;
                        textRange.Text += textValue;
                        if (!model.Model.DisableStyleEval)
                        {
                            // Offsets are recorded as [start, end) per run. For runs "Total: " and
                            // "42", the first is 0–7 and the second 7–9, applied below as
                            // SetFont(0, 6) and SetFont(7, 8).
                            startIndexValues.Add(startIndex);
                            startIndex = textRange.Text.Length;
                            endIndexValues.Add(startIndex);
                            excelFontValues.Add(this.GetFont(textRun));
                        }
                        // Only the first run with a hyperlink adds one, so the cell gets at most
                        // one link from its runs.
                        if (!isHyperLinkAdded)
                        {
                            if (textRun.ActionInfoExpVal != null && !string.IsNullOrEmpty(textRun.ActionInfoExpVal.Hyperlink))
                            {
                                this.UpdateHyperlink(textRange, textRun.ActionInfoExpVal.Hyperlink);
                                isHyperLinkAdded = true;
                            }
                        }
                    }
                }

                // Paragraphs are separated by a line break, except after the last one or when line
                // breaks are suppressed.
                if (para != ((TextboxModel)model).ParaExpval.Last() && !this.suppressLineBreaks)
                {
                    textRange.Text += System.Environment.NewLine;
                }

                // Each paragraph sets the horizontal alignment of the whole range, so the last
                // paragraph's alignment is the one that remains.
                this.SetParagraphAlign(mergedRange, para);
                var richTextString = textRange.RichText;

                if (!model.Model.DisableStyleEval)
                {
                    for (int i = 0; i < startIndexValues.Count; i++)
                    {
                        // If an end offset is ever below its start, the two are swapped before the
                        // font is applied.
                        if (startIndexValues[i] > endIndexValues[i])
                        {
                            int temp = startIndexValues[i];
                            startIndexValues[i] = endIndexValues[i];
                            endIndexValues[i] = temp;
                        }
                        // A font range that does not fit the text is logged and skipped, and the
                        // remaining runs still get their fonts.
                        try
                        {
                            richTextString.SetFont(startIndexValues[i], endIndexValues[i] - 1, excelFontValues[i]);
                        }
                        catch (Exception exe)
                        {
                            BoldReports.RDL.Internal.ReportUtil.LogUnknownException(
                                this.ReportModel.CommonProperties, "RE0580", "EXCEL Export", exe, "ProcessTextBox", "ExcelWriterAdv");
                        }
                    }
                }
            }

            // Only a single-run textbox is converted to a typed cell value. Multi-run text stays
            // rich text.
            if (((TextboxModel)model).ParaExpval.Count == 1 && ((TextboxModel)model).ParaExpval.First().Runs.Count == 1)
            {
                TextRunExpval run = ((TextboxModel)model).ParaExpval.First().Runs.First();
                if (includeFormatValue && this.useFormattedValues && run.RunText != null)
                {
                    string valuetext = run.RunText.ToString();
                    if (run.Style.Format.Contains("'"))// [$-ar-BH]          dd/M/yyyy hh:mm:ss AM/PM - Arabic Replace "'" with "\""
                    {
                        textRange.NumberFormat = run.Style.Format.Replace("'", "\"");
                    }

                    // Currency, percent, number and fixed-point formats are rebuilt as Excel
                    // formats. Digits after the letter give the decimal places, and "00" is used
                    // when there are no digits. "C2" gives two places, "N0" gives none, so
                    // "#,##0", and "P" gives "#,##0.00%".
                    if (run.Style.Format.ToLower().StartsWith("c") || run.Style.Format.ToLower().StartsWith("p")
                        || run.Style.Format.ToLower().StartsWith("p2")
                        || run.Style.Format.ToLower().StartsWith("n") || run.Style.Format.ToLower().StartsWith("f"))
                    {
                        string decimalCount = "00";
                        if (run.Style.Format.Length > 1)
                        {
                            try
                            {
                                // If the part after the letter is not a whole number, conversion
                                // fails, the failure is logged and the "00" default stays.
                                int count = Convert.ToInt32(run.Style.Format.Substring(1));
                                decimalCount = string.Empty;
                                for (int i = 0; i < count; i++)
                                {
                                    decimalCount += "0";
                                }
                            }
                            catch (Exception exp)
                            {
                                BoldReports.RDL.Internal.ReportUtil.LogUnknownException(
                                    this.ReportModel.CommonProperties, "RE0580", "EXCEL Export", exp, "ProcessTextBox", "ExcelWriterAdv");
                            }
                        }

                        if (run.Style.Format.ToLower().StartsWith("c"))
                        {
                            CultureInfo cultureInfo = new CultureInfo("en-US");
                            // The currency symbol comes from the run language, then the report
                            // language, then en-US. For en-US, "C2" gives "\"$\"#,##0.00".
                            string textLocale = (!string.IsNullOrEmpty(run.Style.Language)) ? run.Style.Language : (ReportModel).ReportLanguageVal;
                            if (!string.IsNullOrEmpty(textLocale))
                            {
                                cultureInfo = new CultureInfo(textLocale);
                            }

                            textRange.NumberFormat = (decimalCount != string.Empty) ? string.Format("\"" + cultureInfo.NumberFormat.CurrencySymbol + "\"#,##0.{0}", decimalCount) : "\"" + cultureInfo.NumberFormat.CurrencySymbol + "\"#,##0";
                        }
                        else if (run.Style.Format.ToLower().StartsWith("n") || run.Style.Format.ToLower().StartsWith("f"))
                        {
                            textRange.NumberFormat = (decimalCount != string.Empty) ? string.Format("#,##0.{0}", decimalCount) : "#,##0";
                        }
                        else
                        {
                            textRange.NumberFormat = (decimalCount != string.Empty) ? string.Format("#,##0.{0}%", decimalCount) : "#,##0%";
                        }
                    }
                    else
                    {
                        // Any other format string is passed to Excel unchanged.
                        textRange.NumberFormat = run.Style.Format;
                    }

                    // Date values get a culture-aware date format and are stored as real Excel
                    // dates.
                    if (run.RunText is DateTime)
                    {
                        textRange.NumberFormat = SetDateTimeFormat(run, run.Style.Format);
                        textRange.DateTime = (DateTime)run.RunText;
                    }
                    else if (string.Equals(valuetext, run.Text) || run.IsNumber)
                    {
                        // Text that parses as a double is stored as a number under the chosen
                        // format. Text that does not parse falls back to the General format as
                        // plain text.
                        double number = 0;
                        if (double.TryParse(valuetext, out number))
                        {
                            textRange.Number = number;
                        }
                        else
                        {
                            textRange.NumberFormat = "General";
                            textRange.Text = valuetext;
                        }
                    }
                    else
                    {
                        textRange.Text = run.Text;
                    }
                }
                else if (run.RunText != null && !string.IsNullOrEmpty(run.Text) && run.IsNumber)
                {
                    // Without formatting, numeric runs that parse are still stored as numbers, and
                    // date values as dates.
                    string valuetext = run.RunText.ToString();
                    double number = 0;
                    if (double.TryParse(valuetext, out number))
                    {
                        textRange.Number = number;
                    }
                    else
                    {
                        textRange.Text = valuetext;
                    }
                }
                else if (run.RunText != null && run.RunText is DateTime)
                {
                    textRange.NumberFormat = SetDateTimeFormat(run, run.Style.Format);
                    textRange.DateTime = (DateTime)run.RunText;
                }
                else
                {
                    // Assigning Text replaces the text built from the runs, so a single-run cell
                    // ends up holding only this value.
                    textRange.Text = run.Text;
                }
            }
            // A textbox-level hyperlink is added to the cell, even when a run already added one.
            if (textbox.TextBoxProperties != null && textbox.TextBoxProperties.ItemActionInfo != null && textbox.TextBoxProperties.ItemActionInfo.Hyperlink != null)
            {
                this.UpdateHyperlink(textRange, textbox.TextBoxProperties.ItemActionInfo.Hyperlink);
            }

            // Registers the textbox's bookmark and any bookmark link on the whole range, to be
            // resolved after all sheets exist.
            this.UpdateBookmarkLink(textbox.Bookmark, mergedRange, textbox.TextBoxProperties.ItemActionInfo != null ? textbox.TextBoxProperties.ItemActionInfo.BookmarkLink : null);

            if (!model.Model.DisableStyleEval)
            {
                string backGroundColor = null;
                // A fill is applied only when the item's style has a background color. The
                // evaluated textbox color is used then.
                if (textbox.ReportItem.Style?.BackgroundColor == null)
                {
                    if (textbox.ContainerModel?.ModelType == ModelType.RectangleModel
                        && textbox.ReportItem.Style?.BackgroundColor == "Transparent")
                    {
                        backGroundColor = textbox.ContainerModel.ReportItem.Style.BackgroundColor;
                    }
                }
                else
                {
                    backGroundColor = textbox.TextBoxProperties.BackGroundColor;
                }

                this.SetBackColor(textRange, backGroundColor);
            }
            // Vertical alignment and text rotation apply to the top-left cell.
            this.SetTextBoxProperties(textRange, textbox.TextBoxProperties);

            if (!model.Model.DisableBorderEval)
            {
                if (textbox.TextBoxProperties.Border != null)
                {
                    this.ApplyRangeBorder(mergedRange, textbox.TextBoxProperties.Border);
                }
                else
                {
                    // Without a border definition, all four edges are set to no line.
                    this.ApplyNoBorder(mergedRange);
                }
            }

            // Under virtual evaluation the textbox's evaluated objects are released once it is
            // written.
            if (this.ReportModel.EnableVirtualEvaluation)
            {
                model.DisposeEvalObjects();
            }
        }

        /// <summary>
        /// Update the bookmark link for the cell.
        /// </summary>
        /// <param name="bookmark">Bookmark name</param>
        /// <param name="range">Excel cell range</param>
        /// <param name="bookmarkLink">Bookmark link for the current cell</param>
        /// <param name="image">Excel shape in it (if any)</param>
        private void UpdateBookmarkLink(string bookmark, IRange range, string bookmarkLink = null, IShape image = null)
        {
            // Items with only a link are stored under the key "NoBookmark", so their link can
            // still be resolved. Several items may share a bookmark; the first one registered is
            // the target of links to it.
            if (!string.IsNullOrEmpty(bookmarkLink) || !string.IsNullOrEmpty(bookmark))
            {
                if (string.IsNullOrEmpty(bookmark))
                {
                    bookmark = "NoBookmark";
                }
                if (!NavigationInfos.ContainsKey(bookmark))
                {
                    NavigationInfos.Add(bookmark, new List<ExcelBookmarkInfo>());
                }
                NavigationInfos[bookmark].Add(new ExcelBookmarkInfo() { Link = bookmarkLink, Range = range, Sheet = this.sheet, Shape = image });
            }
        }

        /// <summary>
        /// Sets the date time format of the excel cell
        /// </summary>
        /// <param name="run">TextRun object</param>
        /// <param name="runFormat">Run format of the value</param>
        /// <returns></returns>
        private string SetDateTimeFormat(TextRunExpval run, string runFormat)
        {
            // Culture comes from the run language, then the report language, and defaults to
            // en-US. An unknown culture name is logged and en-US is kept. The current culture is
            // used only for the prefix when no language is given.
            CultureInfo cultureInfo = new CultureInfo("en-US");
            CultureInfo locale = new CultureInfo(System.Globalization.CultureInfo.CurrentCulture.ToString());
            string textLocale = (!string.IsNullOrEmpty(run.Style.Language)) ? run.Style.Language : (ReportModel).ReportLanguageVal;

            if (!string.IsNullOrEmpty(textLocale))
            {
                try
                {
                    cultureInfo = new CultureInfo(textLocale);
                }
                catch (Exception exp)
                {
                    BoldReports.RDL.Internal.ReportUtil.LogUnknownException(
                        this.ReportModel.CommonProperties, "RE0580", "EXCEL Export", exp, "SetDateTimeFormat", "ExcelWriterAdv");
                }
            }

            // .NET standard date specifiers become the culture's patterns, with "tt" replaced by
            // the AM and PM designators. For en-US, "t" gives "h:mm tt", which becomes "h:mm
            // AM/PM".
            switch (runFormat)
            {
                case "D": runFormat = cultureInfo.DateTimeFormat.LongDatePattern; break;
                case "d": runFormat = cultureInfo.DateTimeFormat.ShortDatePattern; break;

                case "t": runFormat = cultureInfo.DateTimeFormat.ShortTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;
                case "T": runFormat = cultureInfo.DateTimeFormat.LongTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;

                case "f": runFormat = cultureInfo.DateTimeFormat.LongDatePattern + " " + cultureInfo.DateTimeFormat.ShortTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;
                case "F": runFormat = cultureInfo.DateTimeFormat.FullDateTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;

                case "g": runFormat = cultureInfo.DateTimeFormat.ShortDatePattern + " " + cultureInfo.DateTimeFormat.ShortTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;
                case "G": runFormat = cultureInfo.DateTimeFormat.ShortDatePattern + " " + cultureInfo.DateTimeFormat.LongTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator); break;

                case "s": runFormat = cultureInfo.DateTimeFormat.SortableDateTimePattern; break;
                case "u": runFormat = cultureInfo.DateTimeFormat.UniversalSortableDateTimePattern; break;
                case "r": runFormat = cultureInfo.DateTimeFormat.RFC1123Pattern; break;

                default:
                    // Custom formats keep their pattern, with "tt" replaced. An empty format
                    // becomes short date plus long time.
                    if (!string.IsNullOrEmpty(runFormat))
                    {
                        runFormat = runFormat.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator);
                        break;
                    }
                    else
                        runFormat = cultureInfo.DateTimeFormat.ShortDatePattern + " " + cultureInfo.DateTimeFormat.LongTimePattern.Replace("tt", cultureInfo.DateTimeFormat.AMDesignator + "/" + cultureInfo.DateTimeFormat.PMDesignator);
                    break;
            }

            // A non-en-US locale adds an Excel locale prefix with the LCID in four hex digits.
            // fr-FR, LCID 0x040C, gives "[$-040C]" in front of the pattern.
            if ((!string.IsNullOrEmpty(textLocale)) && (textLocale != "en-US"))
            {
                return runFormat = "[$-" + cultureInfo.LCID.ToString("X4") + "]" + runFormat;
            }

            // Without an explicit language, a current culture other than en-US adds its LCID in
            // lowercase hex instead.
            if (locale.Name != "en-US")
            {
                return runFormat = "[$-" + locale.LCID.ToString("x4") + "]" +
                    runFormat;
            }
            return runFormat;
        }

        /// <summary>
        /// Updates the hyper link for the respective TextBox model value.
        /// </summary>
        /// <param name="range">CellRange of the Value</param>
        /// <param name="address">Hyper link to be added</param>
        private void UpdateHyperlink(IRange range, string address)
        {
            // The hyperlink is added to the given cell as an external URL.
            IHyperLink hyperLink = this.sheet.HyperLinks.Add(range);
            hyperLink.Type = ExcelHyperLinkType.Url;
            hyperLink.Address = address;
        }

        /// <summary>
        /// Convert the Globals, Print Totalpages to Excel Sheet Count
        /// </summary>
        /// <param name="textRun"></param>
        /// <returns></returns>
        private string ProcessGlobals(string textRun)
        {
            // Page tokens are replaced by the 1-based number of the current sheet, so on the third
            // sheet (currentSheet 2) both become "3". Execution time and user language come from
            // the current culture.
            if (textRun.Contains("Globals.TotalPages"))
            {
                textRun = textRun.Replace("Globals.TotalPages", (currentSheet + 1).ToString());
            }
            if (textRun.Contains("Globals.ExecutionTime"))
            {
                textRun = textRun.Replace("Globals.ExecutionTime", DateTime.Now.ToLocalTime().ToString(CultureInfo.CurrentCulture));
            }
            if (textRun.Contains("User.Language"))
            {
                textRun = textRun.Replace("User.Language", System.Globalization.CultureInfo.CurrentCulture.Name.ToString());
            }
            if (textRun.Contains("Globals.PageNumber"))
            {
                textRun = textRun.Replace("Globals.PageNumber", (currentSheet + 1).ToString());
            }
            return textRun;
        }

        /// <summary>
        /// Sets the Back color of the particular excel cell
        /// </summary>
        /// <param name="range">CellRange of the Excel Worksheet</param>
        /// <param name="backGroundColor">Background color of the Model Item</param>
        private void SetBackColor(IRange range, string backGroundColor)
        {
            // "Transparent" and "white", in any case, leave the cell unfilled. Every other color
            // is parsed through the cache and used as the fill.
            if (!string.IsNullOrEmpty(backGroundColor))
            {
                if (backGroundColor == "Transparent")
                    backGroundColor = "white";
                Color bgColor = GetColorValue(backGroundColor);
                if (backGroundColor.ToLower() != "white")
                    range.CellStyle.Color = bgColor;
            }
        }

        /// <summary>
        /// Get the Color Value of the particular model Item
        /// </summary>
        /// <param name="colorName">Model Color Name</param>
        /// <returns></returns>
        private System.Drawing.Color GetColorValue(string colorName)
        {
            // The color is parsed and stored on first use; later calls with the same string return
            // the stored value.
            if (colorValues != null && !colorValues.ContainsKey(colorName))
            {
                Color color = WriterBase.GetColorFromHexa(colorName);
                colorValues.Add(colorName, color);
                return color;
            }

            return colorValues[colorName];
        }

        /// <summary>
        /// Get the excel font style for the TextRun
        /// </summary>
        /// <param name="run">TextRun for the particular value</param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1309: Use ordinal StringComparison")]
        private IFont GetFont(TextRunExpval run)
        {
            // An empty text color contributes an extra empty field, so keys keep the same shape
            // whether or not a color is set.
            string key = run.Style.Font.FontWeight + "," + run.Style.Font.FontStyle + "," +
                (string.IsNullOrEmpty(run.Style.TextColor) ? "," : run.Style.TextColor);
            key = key + "," + run.Style.Font.FontSize + "," + run.Style.Font.FontFamily;
            IFont font = null;
            // Fonts are created only for new keys, with bold, italic, underline or strikethrough,
            // color, size and family taken from the run. The size is converted from pixels to
            // points.
            if (!fontValues.ContainsKey(key))
            {
                font = this.workbook.CreateFont();
                if (run.Style.Font.FontWeight == FontWeight.Bold)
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
                fontValues.Add(key, font);
                fontCount++;
            }
            else
            {
                font = fontValues[key];
            }
            return font;
        }

        /// <summary>
        /// Set the paragraph Style to the particular excel cell.
        /// </summary>
        /// <param name="range">Excel CellRange</param>
        /// <param name="paragraph">Paragraph which is to be projected in Excel WorkSheet</param>
        private void SetParagraphAlign(IRange range, ParagraphExpval paragraph)
        {
            // "Stretch" is shown centered, and unknown values leave the alignment unchanged.
            switch (paragraph.TextAlignment)
            {
                case "Right": range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignRight; break;
                case "Left": range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignLeft; break;
                case "Center": range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter; break;
                case "Justify": range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignJustify; break;
                case "Stretch": range.CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter; break;
                default: break;
            }
        }

        /// <summary>
        /// Set the TextBox properties to the respective Excel Cell.
        /// </summary>
        /// <param name="expVal">Expression Values for TextboxItem</param>
        private void SetTextBoxProperties(IRange textRange, ReportItemExpval expVal)
        {
            // Default vertical alignment is treated as top.
            switch (expVal.VerticalAlignment)
            {
                case VerticalAlign.Bottom: textRange.CellStyle.VerticalAlignment = ExcelVAlign.VAlignBottom; break;
                case VerticalAlign.Middle: textRange.CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter; break;
                case VerticalAlign.Default: textRange.CellStyle.VerticalAlignment = ExcelVAlign.VAlignTop; break;
                case VerticalAlign.Top: textRange.CellStyle.VerticalAlignment = ExcelVAlign.VAlignTop; break;
            }
            if (expVal.WritingMode != null)
            {
                // "vertical" sets rotation to 180 and "rotate270" sets it to 90; other writing
                // modes leave rotation alone.
                switch (expVal.WritingMode)
                {
                    case "vertical": textRange.CellStyle.Rotation = 180; break;
                    case "rotate270": textRange.CellStyle.Rotation = 90; break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Apply border to the particular cell or Range.
        /// </summary>
        /// <param name="range">range to be bordered</param>
        /// <param name="border">Border Values to be bordered</param>
        private void ApplyRangeBorder(IRange range, BorderExpval borderExp)
        {
            // Sides with their own setting are drawn first. Sides without one get the Default
            // border. A null definition changes nothing.
            if (borderExp != null)
            {
                ApplySideBorder((range.CellStyle).Borders, borderExp.LeftBorder, ExcelBordersIndex.EdgeLeft);
                ApplySideBorder((range.CellStyle).Borders, borderExp.RightBorder, ExcelBordersIndex.EdgeRight);
                ApplySideBorder((range.CellStyle).Borders, borderExp.TopBorder, ExcelBordersIndex.EdgeTop);
                ApplySideBorder((range.CellStyle).Borders, borderExp.BottomBorder, ExcelBordersIndex.EdgeBottom);

                if (borderExp.LeftBorder == null)
                {
                    ApplyDefaultBorder((range.CellStyle).Borders, borderExp.Default, ExcelBordersIndex.EdgeLeft);
                }
                if (borderExp.RightBorder == null)
                {
                    ApplyDefaultBorder((range.CellStyle).Borders, borderExp.Default, ExcelBordersIndex.EdgeRight);
                }
                if (borderExp.TopBorder == null)
                {
                    ApplyDefaultBorder((range.CellStyle).Borders, borderExp.Default, ExcelBordersIndex.EdgeTop);
                }
                if (borderExp.BottomBorder == null)
                {
                    ApplyDefaultBorder((range.CellStyle).Borders, borderExp.Default, ExcelBordersIndex.EdgeBottom);
                }
            }
        }

        /// <summary>
        /// Applies Border to a particular cell of Excel Work Sheet.
        /// </summary>
        /// <param name="cellBorders">Borders of a Excel Cell</param>
        /// <param name="border">Border Value for a particular side.</param>
        /// <param name="borderSide">Border Index of the Excel Border</param>
        private void ApplyDefaultBorder(IBorders cellBorders, BorderExpvalProperties border, ExcelBordersIndex borderSide)
        {
            // The Default border is skipped when its style is None or the enum's default value.
            if (border == null || border.BorderStyle == BorderStyles.None || border.BorderStyle == default(BorderStyles))
            {
                return;
            }

            ApplyBorderValues(cellBorders, border, borderSide);
        }

        /// <summary>
        /// Applies Border to a particular cell of Excel Work Sheet.
        /// </summary>
        /// <param name="cellBorders">Borders of a Excel Cell</param>
        /// <param name="border">Border Value for a particular side.</param>
        /// <param name="borderSide">Border Index of the Excel Border</param>
        private void ApplySideBorder(IBorders cellBorders, BorderExpvalProperties border, ExcelBordersIndex borderSide)
        {
            // An explicit side is skipped only when it is missing or its style is None.
            if (border == null || border.BorderStyle == BorderStyles.None)
            {
                return;
            }
            ApplyBorderValues(cellBorders, border, borderSide);
        }

        /// <summary>
        /// Applies the Border Style to a particular cell
        /// </summary>
        /// <param name="cellBorders">Borders of a Excel Cell</param>
        /// <param name="border">Border Value for a particular side.</param>
        /// <param name="borderSide">Border Index of the Excel Border</param>
        private void ApplyBorderValues(IBorders cellBorders, BorderExpvalProperties border, ExcelBordersIndex borderSide)
        {
            // Without a brush color nothing is drawn. A thickness of 0 sets the color but removes
            // the line.
            if (string.IsNullOrEmpty(border.BorderBrush))
                return;
            Color color = GetColorValue(border.BorderBrush);

            cellBorders[borderSide].ColorRGB = Color.FromArgb(color.R, color.G, color.B);
            if (border.Thickness == 0)
            {
                cellBorders[borderSide].LineStyle = ExcelLineStyle.None;
                return;
            }

            cellBorders[borderSide].LineStyle = GetBorderStyle(border.BorderStyle, border.Thickness);
        }

        /// <summary>
        /// Applied for No Border range.
        /// </summary>
        /// <param name="range">range of the cell or range.</param>
        private void ApplyNoBorder(IRange range)
        {
            range.CellStyle.Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.None;
            range.CellStyle.Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.None;
            range.CellStyle.Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.None;
            range.CellStyle.Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.None;
        }

        /// <summary>
        /// Apply the container style border to the particular range for the excel worksheet
        /// </summary>
        /// <param name="row">Starting row index for this particular worksheet</param>
        /// <param name="column">Starting column index for this particular worksheet</param>
        /// <param name="lastRow">last row index for this particular worksheet</param>
        /// <param name="lastColumn">last column index for this particular worksheet</param>
        /// <param name="borderExpval">Border style for the controls</param>
        private void ApplyContainerBorder(int row, int column, int lastRow, int lastColumn, BorderExpval borderExpval)
        {
            // Each side is drawn on an edge strip: rows row to lastRow of the first and last
            // columns, and columns column to lastColumn of the first and last rows. For rows 3–10
            // and columns 1–4 the left edge is A3:A10 and the top edge is A3:D3.
            ApplySideBorder((this.sheet.Range[row, column, lastRow, column].CellStyle).Borders, borderExpval.LeftBorder, ExcelBordersIndex.EdgeLeft);
            ApplySideBorder((this.sheet.Range[row, lastColumn, lastRow, lastColumn].CellStyle).Borders, borderExpval.RightBorder, ExcelBordersIndex.EdgeRight);
            ApplySideBorder((this.sheet.Range[row, column, row, lastColumn].CellStyle).Borders, borderExpval.TopBorder, ExcelBordersIndex.EdgeTop);
            ApplySideBorder((this.sheet.Range[lastRow, column, lastRow, lastColumn].CellStyle).Borders, borderExpval.BottomBorder, ExcelBordersIndex.EdgeBottom);
            if (borderExpval.LeftBorder == null)
            {
                ApplyDefaultBorder(this.sheet.Range[row, column, lastRow, column].CellStyle.Borders, borderExpval.Default, ExcelBordersIndex.EdgeLeft);
            }
            if (borderExpval.RightBorder == null)
            {
                ApplyDefaultBorder(this.sheet.Range[row, lastColumn, lastRow, lastColumn].CellStyle.Borders, borderExpval.Default, ExcelBordersIndex.EdgeRight);
            }
            if (borderExpval.TopBorder == null)
            {
                ApplyDefaultBorder(this.sheet.Range[row, column, row, lastColumn].CellStyle.Borders, borderExpval.Default, ExcelBordersIndex.EdgeTop);
            }
            if (borderExpval.BottomBorder == null)
            {
                ApplyDefaultBorder(this.sheet.Range[lastRow, column, lastRow, lastColumn].CellStyle.Borders, borderExpval.Default, ExcelBordersIndex.EdgeBottom);
            }
        }

        /// <summary>
        /// Get the Border Style for the types of Report Border Styles.
        /// </summary>
        /// <param name="borderStyles"></param>
        /// <returns></returns>
        private ExcelLineStyle GetBorderStyle(BorderStyles borderStyles, double thickness)
        {
            // Dotted and Double keep their style. For the dashed styles, a thickness of 3 or more
            // gives the plain dashed style and anything thinner gives the medium one. Other styles
            // give Thick from 3, Medium from 2 and Thin below that, so a solid border of 2.5
            // becomes Medium.
            switch (borderStyles)
            {
                case BorderStyles.Dotted: return ExcelLineStyle.Dotted;
                case BorderStyles.Double: return ExcelLineStyle.Double;

                case BorderStyles.Dashed:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dashed;
                    else
                        return ExcelLineStyle.Medium_dashed;
                case BorderStyles.DashDot:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dash_dot;
                    else
                        return ExcelLineStyle.Medium_dash_dot;

                case BorderStyles.DashDotDot:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dash_dot_dot;
                    else
                        return ExcelLineStyle.Medium_dash_dot_dot;

                default:
                    if (thickness >= 3)
                        return ExcelLineStyle.Thick;
                    else if (thickness >= 2)
                        return ExcelLineStyle.Medium;
                    return ExcelLineStyle.Thin;
            }
        }

        /// <summary>
        /// Get the Excel Line Style for the particular Line
        /// </summary>
        /// <param name="lineStyles"></param>
        /// <param name="thickness"></param>
        /// <returns></returns>
        private ExcelLineStyle GetLineStyle(LineStyle lineStyles, double thickness)
        {
            // Uses the same thickness thresholds as GetBorderStyle, applied to line styles; Solid
            // and unknown styles share the Thick, Medium and Thin rule.
            switch (lineStyles)
            {
                case LineStyle.Dotted: return ExcelLineStyle.Dotted;
                case LineStyle.Double: return ExcelLineStyle.Double;

                case LineStyle.Dashed:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dashed;
                    else
                        return ExcelLineStyle.Medium_dashed;
                case LineStyle.DashDot:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dash_dot;
                    else
                        return ExcelLineStyle.Medium_dash_dot;

                case LineStyle.DashDotDot:
                    if (thickness >= 3)
                        return ExcelLineStyle.Dash_dot_dot;
                    else
                        return ExcelLineStyle.Medium_dash_dot_dot;

                case LineStyle.Solid:
                default:
                    if (thickness >= 3)
                        return ExcelLineStyle.Thick;
                    else if (thickness >= 2)
                        return ExcelLineStyle.Medium;
                    return ExcelLineStyle.Thin;
            }
        }

        /// <summary>
        /// Buffers the image data in the bitmap image
        /// </summary>
        /// <param name="imageData">image data in byte[] method</param>
        /// <returns></returns>
        private System.Windows.Media.Imaging.BitmapImage BufferImage(object imageData)
        {
            return this.Buffer(imageData);
        }

        /// <summary>
        /// Buffers the image data in the bitmap form
        /// </summary>
        /// <param name="value">image data in byte[] value</param>
        /// <returns></returns>
        private System.Windows.Media.Imaging.BitmapImage Buffer(object value)
        {
            // A string is decoded as Base64 and a byte array is used as is. Other types return
            // null. An empty array gives a bitmap image with no source.
            byte[] bytes = null;

            string type = value as string;
            if (type != null)
            {
                bytes = System.Convert.FromBase64String(type);
            }
            if ((value is byte[]) == true)
            {
                bytes = value as byte[];
            }

            if (bytes != null)
            {
                System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                int length = 78;
                if (bytes.Length == 0)
                    return image;
                // The stream receives the data starting at byte offset 78, and is rewound so the
                // bitmap reads it from its start.
                stream.Write(bytes, length, bytes.Length - length);
                stream.Seek(0, System.IO.SeekOrigin.Begin);

                image.BeginInit();
                image.StreamSource = stream;
                image.EndInit();
                return image;
            }

            return null;
        }

        #endregion

        #region IDisposable Implementation
        /// <summary>
        ///  Dispose method for this object.
        /// </summary>
        public void Dispose()
        {
            // Clears and drops the caches, the sheet name list, the image dictionary and the
            // workbook references. Returned workbooks are not closed here; Save closes them after
            // writing.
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

            if (this.workbook != null)
            {
                this.workbook = null;
            }

            if (this.sheet != null)
            {
                this.sheet = null;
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
        #endregion IDisposable Implementation
    }

}
