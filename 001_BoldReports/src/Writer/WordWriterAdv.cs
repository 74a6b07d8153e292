/*
 * Turns an evaluated report model into a Word document with the DocIO library, placing report
 * items in tables and paragraphs. A Save call first runs UpdatePageLayoutForWord, which evaluates
 * the report if needed and builds a print or flow page layout. That layout goes to
 * CreateNonLayeredDocument, which sets up one section, draws the header and footer once and then
 * walks the sections of each layout page. Top-level sections become borderless wrapper tables, and
 * ProcessReportItemModels sends each item to a Draw method that puts it in its own one-cell table
 * or, inside a tablix, straight into a tablix cell. Vertical space is tracked in _currentTop
 * against _maxPageHeight, so a section that would overflow starts a new page, and spacer
 * paragraphs sized from WordOptions separate the blocks.
 */
using BoldReports.RDL.Internal;
using System;
using System.IO;
using System.Collections.Generic;
using BoldReports.Web;
using BoldReports.RDL.Data;
using System.Web;
using BoldReports.RDL.Layout;
using System.Threading;
using BoldReports.RDL.ItemModel;
using System.Windows.Media.Imaging;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIO.Rendering;
using System.Linq;
using Syncfusion.DocIO;
using System.Drawing;
using Syncfusion;
using System.Globalization;
using BoldReports.RDL.DOM;

namespace BoldReports.Writer
{
    /// <summary>
    /// Writes a report to Word. Report loading, the progress and error events, the page, layout and
    /// Word options, and the image helpers come from WriterBase. The class owns a DocIO document,
    /// which Dispose releases.
    /// </summary>
    public class WordWriterAdv : WriterBase, IDisposable
    {
        #region Member Variables

        /// <summary>
        /// One-based number of the layout page being written. CreateNonLayeredDocument sets it from
        /// each page key plus one, and DrawTable subtracts one to ask the tablix which of its pages
        /// belongs here.
        /// </summary>
        private int CurrentPage { get; set; }
        /// <summary>
        /// Row heights in pixels that the layout helper returns for the current header or footer
        /// table. DrawRectangleModel clears and refills the same list.
        /// </summary>
        private List<double> _rowHeights = null;
        /// <summary>
        /// Document being built. Each Save replaces it with a new one from
        /// CreateNonLayeredDocument, and Dispose releases it.
        /// </summary>
        private WordDocument _document = null;
        /// <summary>
        /// The single section that receives all body content, page breaks, page numbering settings
        /// and page setup.
        /// </summary>
        private Syncfusion.DocIO.DLS.IWSection _pageSection = null;
        /// <summary>
        /// Supplies section and cell models from the page layout. CreateNonLayeredDocument disposes
        /// and nulls it at the end of each build and creates a new one when it finds it null at the
        /// start of the next.
        /// </summary>
        private WordLayoutHelperAdv layoutHelper = new WordLayoutHelperAdv();
        /// <summary>
        /// Most recent paragraph added inside a table cell. The draw methods reuse it while they
        /// append text, fields, links and pictures.
        /// </summary>
        private Syncfusion.DocIO.DLS.IWParagraph _paragraph = null;
        /// <summary>
        /// Cache of resolved colours keyed by the colour name after ConvertStringToColor's spelling
        /// fixes, so each distinct name is resolved once per writer.
        /// </summary>
        private Dictionary<string, Color> colorValues = new Dictionary<string,Color>();
        /// <summary>
        /// Part of the page being laid out: header, footer or body. It is handed to the layout
        /// helper so the helper returns the matching cell models and row heights.
        /// </summary>
        private UpdateSection _updateSection;
        /// <summary>
        /// Starting page width in points for the page setup. CreateNonLayeredDocument uses the
        /// factory's page width instead when this value is smaller.
        /// </summary>
        private double _pagewidth;
        /// <summary>
        /// Print or Flow, chosen from ExportLayout in UpdatePageLayoutForWord. It selects the page
        /// dictionary that is walked and which tablix page sizes DrawTable reads.
        /// </summary>
        private ReportItemViewMode _viewMode;
        /// <summary>
        /// True when the last body element written was a trailing spacer paragraph. This stops a
        /// second spacer from being added and lets a page break reuse that paragraph.
        /// </summary>
        private bool _hasEndPara;
        /// <summary>
        /// Running estimate, in points, of how far down the current Word page the body has reached.
        /// It is reset to zero at each page break.
        /// </summary>
        private double _currentTop;
        /// <summary>
        /// Usable body height in points: the page height less the top and bottom margins and a
        /// further 20 points.
        /// </summary>
        private double _maxPageHeight;

        #endregion

        #region Events

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Starts with an empty data source collection. An empty collection later makes
        /// UpdatePageLayoutForWord initialize the report from its own data sources.
        /// </summary>
        public WordWriterAdv()
        {
            DataSources = new ReportDataSourceCollection();
        }

        /// <summary>
        /// Stores the report definition path for later loading. A null or empty path throws
        /// ArgumentException before anything is stored.
        /// </summary>
        public WordWriterAdv(string rdlFileName) : this()
        {
            if (rdlFileName == null || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }
            ReportPath = rdlFileName;
        }

        /// <summary>
        /// Loads the report definition at once from a non-empty stream. A null stream, or one whose
        /// Length is zero, throws ArgumentException.
        /// </summary>
        public WordWriterAdv(Stream rdlStream) : this()
        {
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }

            // Rewinds the stream so LoadReport reads from the start, even when the caller has
            // already read or written it.
            rdlStream.Position = 0;
            LoadReport(rdlStream);
        }

        /// <summary>
        /// Stores a path together with caller-supplied data. A non-empty collection later makes the
        /// report evaluate as RDLC with these data sources.
        /// </summary>
        public WordWriterAdv(string rdlFileName, ReportDataSourceCollection reportDataSources) : this()
        {
            if (rdlFileName == null || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }

            // An empty collection is accepted, but a null one throws, so DataSources is never left
            // null by this constructor.
            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }

            ReportPath = rdlFileName;
            DataSources = reportDataSources;
        }

        /// <summary>
        /// Stream form of the data-source constructor. The report is loaded first and the data
        /// sources are attached afterwards, before any evaluation takes place.
        /// </summary>
        public WordWriterAdv(Stream rdlStream, ReportDataSourceCollection reportDataSources) : this()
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
            DataSources = reportDataSources;
        }

        #endregion


        /// <summary>
        /// Saves the single page report in to WORD.
        /// </summary>
        /// <param name="fileName">WORD File path</param>
        public void Save(string fileName, HttpResponse response)
        {
            // Nothing is written unless a report has been loaded; otherwise an exception is thrown
            // and no progress event is raised.
            if (ReportModel.HasReport)
            {
                // Progress events bracket the export: started before layout, changed when layout
                // begins on the worker thread, completed after the document is saved.
                this.RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "Word" });
                // 64 MB stack for the worker thread (67,108,864 bytes).
                int StackSize = 64 * 1024 * 1024;
                // Layout and document building run on a separate single-threaded-apartment thread.
                // Join blocks the caller until that thread ends, so _document is set before it is
                // saved below.
                Thread thread = new Thread(() =>
                {
                    this.RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "Word" });
                    var factory = UpdatePageLayoutForWord(this.ReportModel);
                    _document = CreateNonLayeredDocument(factory, ReportModel);
                }, StackSize);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
                // The configured format name is parsed into DocIO's FormatType by name, ignoring
                // case, so it must match a FormatType member; without options the output is Docx.
                // The document is sent to the HTTP response as an attachment named by fileName.
                if (this.WordOptions != null)
                    _document.Save(fileName, (FormatType)Enum.Parse(typeof(FormatType), this.WordOptions.FormatType.ToString(), true), response, Syncfusion.DocIO.HttpContentDisposition.Attachment);
                else
                    _document.Save(fileName, FormatType.Docx, response, Syncfusion.DocIO.HttpContentDisposition.Attachment);
                this.RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs() { Format = "Word" });
            }
            else
                throw new Exception("Load the Report for PDF Writer");
        }

        /// <summary>
        /// Creates or truncates the file and writes the document through the stream overload. The
        /// using block closes the file stream even when writing throws.
        /// </summary>
        public void Save(string docFileName)
        {
            using (FileStream stream = new FileStream(docFileName, FileMode.Create))
            {
                Save(stream);
            }
        }
        public void Save(Stream docStream)
        {
            // Same pipeline as the HTTP overload, but on the calling thread: evaluate and lay out,
            // build the document, then write it to the stream in the chosen format.
            if (ReportModel.HasReport)
            {
                this.RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "Word" });
                this.RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "Word" });
                var factory = this.UpdatePageLayoutForWord(this.ReportModel);
                _document = CreateNonLayeredDocument(factory, ReportModel);
                // Without WordOptions the format is Docx. A set option is parsed by name, ignoring
                // case, into DocIO's FormatType.
                if (this.WordOptions != null)
                    _document.Save(docStream, (FormatType)Enum.Parse(typeof(FormatType), this.WordOptions.FormatType.ToString(), true));
                else
                    _document.Save(docStream, FormatType.Docx);
                this.RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs() { Format = "Word" });
            }
            else
                throw new Exception("Load the Report for PDF Writer");
        }

        /// <summary>
        /// Prepares the report model and returns a page model factory. The factory's page size,
        /// margins and page dictionaries drive CreateNonLayeredDocument.
        /// </summary>
        private PageModelFactory UpdatePageLayoutForWord(ReportModel reportModel)
        {
            // Evaluation happens once. An already evaluated model skips straight to building the
            // factory, so a second Save reuses the earlier values.
            if (!ReportModel.IsEvaluatedReport)
            {
                if (DataSources.Count == 0)
                {
                    reportModel.InitilizeReport();
                }
                else
                {
                    // Supplied data sources mark the report as RDLC and replace the model's own
                    // before initialization, so evaluation reads the caller's data.
                    reportModel.IsRDLC = true;
                    reportModel.DataSources = DataSources;
                    reportModel.InitilizeReport();
                }
                // Items are evaluated and then sized, both after initialization has set up the
                // data.
                ReportModel.Evaluate();
                ReportModel.UpdateSize();
            }
            PageModelFactory factory = new PageModelFactory(this.ReportModel);
            // The factory is attached to the model so that model code and the layout helper work
            // on the same layout.
            this.ReportModel.PageModelFactory = factory;

            if (this.PageSettings != null)
            {
                // Each PageSettings value wins only when it is positive. Otherwise the report's
                // page value is used, and a margin the report leaves unset becomes 0. Example:
                // PageSettings.LeftMargin 0 with a report left margin of 96 px gives left 96.
                factory.PageWidth = this.PageSettings.PageWidth > 0.0 ? this.PageSettings.PageWidth : this.ReportModel.Page.PageWidth.PixelValue;
                factory.PageHeight = this.PageSettings.PageHeight > 0.0 ? this.PageSettings.PageHeight : this.ReportModel.Page.PageHeight.PixelValue;
                var left = this.PageSettings.LeftMargin > 0.0 ? this.PageSettings.LeftMargin : (this.ReportModel.Page.LeftMargin != null && this.ReportModel.Page.LeftMargin.size != null ? this.ReportModel.Page.LeftMargin.PixelValue : 0.0);
                var right = this.PageSettings.RightMargin > 0.0 ? this.PageSettings.RightMargin : (this.ReportModel.Page.RightMargin != null && this.ReportModel.Page.RightMargin.size != null ? this.ReportModel.Page.RightMargin.PixelValue : 0.0);
                var top = this.PageSettings.TopMargin > 0.0 ? this.PageSettings.TopMargin : (this.ReportModel.Page.TopMargin != null && this.ReportModel.Page.TopMargin.size != null ? this.ReportModel.Page.TopMargin.PixelValue : 0.0);
                var bottom = this.PageSettings.BottomMargin > 0.0 ? this.PageSettings.BottomMargin : (this.ReportModel.Page.BottomMargin != null && this.ReportModel.Page.BottomMargin.size != null ? this.ReportModel.Page.BottomMargin.PixelValue : 0.0);
                factory.Margin = new LayoutThicknessInfo(left, top, right, bottom);
            }
            else
            {
                // Without PageSettings the report's own page size and margins are used, all in
                // pixels. Missing margins still fall back to 0.
                factory.PageWidth = this.ReportModel.Page.PageWidth.PixelValue;
                factory.PageHeight = this.ReportModel.Page.PageHeight.PixelValue;

                var left = this.ReportModel.Page.LeftMargin != null && this.ReportModel.Page.LeftMargin.size != null ? this.ReportModel.Page.LeftMargin.PixelValue : 0.0;
                var right = this.ReportModel.Page.RightMargin != null && this.ReportModel.Page.RightMargin.size != null ? this.ReportModel.Page.RightMargin.PixelValue : 0.0;
                var top = this.ReportModel.Page.TopMargin != null && this.ReportModel.Page.TopMargin.size != null ? this.ReportModel.Page.TopMargin.PixelValue : 0.0;
                var bottom = this.ReportModel.Page.BottomMargin != null && this.ReportModel.Page.BottomMargin.size != null ? this.ReportModel.Page.BottomMargin.PixelValue : 0.0;
                factory.Margin = new LayoutThicknessInfo(left, top, right, bottom);
            }
            // ExportLayout.Print selects fixed print pages; any other value selects flow layout.
            // The matching layout is then computed on the factory.
            this._viewMode = (this.ExportLayout == ExportLayout.Print) ? ReportItemViewMode.Print : ReportItemViewMode.Flow;
            if (this._viewMode == ReportItemViewMode.Print)
                factory.UpdatePrintPageLayout();
            else
                factory.UpdateFlowPageLayout();

            return factory;
        }

        #region "Dispose"

        public void Dispose()
        {
           
            // Releases the layout helper and the document and clears the cached lists. Each
            // released field is set to null, so a second call skips it.
            if (layoutHelper != null)
            {
                layoutHelper.Dispose();
                layoutHelper = null;
            }
            if (_pageSection != null)
            {
                _pageSection = null;
            }
            if (_document != null)
            {
                 _document.Dispose();
                _document=null;
            }
            if (_rowHeights != null)
            {
                _rowHeights.Clear();
                _rowHeights = null;
            }
            if (_paragraph != null)
            {
                // Removes the child items of the last cell paragraph before dropping the
                // reference.
                if (_paragraph.Items != null)
                {
                    _paragraph.Items.Clear();
                }
                _paragraph = null;
            }
        }

        #endregion

        #region "Style"
        /// <summary>
        /// Copies a rectangle's or subreport's border and background onto a section wrapper table.
        /// A hidden container leaves the table unstyled.
        /// </summary>
        private void ApplyContainerStyle(IReportItemModeler reportModel, Syncfusion.DocIO.DLS.IWTable innerTable)
        {
            RectangleItemExpVal reportStyle = null;
            if (reportModel.Hidden)
            {
                return;
            }
            if (reportModel is RectangleModel)
            {
                reportStyle = (reportModel as RectangleModel).RectItemExpPro;
            }
            else if (reportModel is SubReportModel)
            {
                reportStyle = (reportModel as SubReportModel).SubReportItemExpVal;
            }

            // When the style values are not evaluated yet, the model is evaluated and the lookup
            // repeated. Other container types still end with no style, and nothing is applied.
            if (reportStyle == null)
            {
                reportModel.Evaluate();
                if (reportModel is RectangleModel)
                {
                    reportStyle = (reportModel as RectangleModel).RectItemExpPro;
                }
                else if (reportModel is SubReportModel)
                {
                    reportStyle = (reportModel as SubReportModel).SubReportItemExpVal;
                }
            }
            if (reportStyle != null)
            {
                if (reportStyle.Border != null)
                {
                    ApplyBorders(innerTable.TableFormat.Borders, reportStyle.Border);
                }
                if (!string.IsNullOrEmpty(reportStyle.BackgroundColor))
                {
                    Color backColor = ConvertStringToColor(reportStyle.BackgroundColor);
                    // Only the RGB channels are copied, so the background is written fully opaque
                    // whatever alpha the colour carries.
                    innerTable.TableFormat.BackColor = Color.FromArgb(backColor.R, backColor.G, backColor.B);
                }
            }
            
        }
        
        #endregion

        #region "Section and Table"

        /// <summary>
        /// Decides whether a section fits on the current Word page and returns its estimated height
        /// in points through sectionHeight. The estimate is the section height converted to points
        /// plus 2 points per model row. The section fits only when both the running top and the
        /// section bottom lie in the first band of _maxPageHeight. Example: max 628, top 500, a 300
        /// px section with 5 rows gives 225 + 10 = 235; 735 is past 628, so the result is false.
        /// </summary>
        private bool IsFitToPage(SectionItemModel sectionModel, ref double sectionHeight)
        {
            sectionHeight = sectionModel.SectionHeight;
            int sectionTopPage = (int)Math.Floor(_currentTop / _maxPageHeight);
            double totalModelRowCount = sectionModel.ItemModels.Sum(model => model.ModelRowCount);
            sectionHeight = this.PixelToPoint(sectionHeight) + (totalModelRowCount * 2);
            int contentBottomPage = (int)Math.Floor((_currentTop + sectionHeight) / _maxPageHeight);
            if (sectionTopPage == 0 && sectionTopPage == contentBottomPage)
            {
                return true;
            }
            // A section that does not fit starts a fresh page, so the running top restarts at
            // zero. The caller then inserts the page break and adds the section's height.
            _currentTop = 0;
            return false;
        }

        /// <summary>
        /// Turns a cell's one-based row and column and its spans into zero-based merge bounds. A
        /// negative RowSpan keeps the merge to one row. Example: row 2, column 1, RowSpan 1 and
        /// ColumnSpan 2 give rows 1 to 2 and columns 0 to 2.
        /// </summary>
        private void UpdateMergeBorder(ReportItemCellValue cellValue, Syncfusion.DocIO.DLS.IWTable innerTable)
        {
            int row = cellValue.RowIndex - 1;
            int column = cellValue.ColumnIndex - 1;
            int lastRow = 0, lastColumn;
            if (cellValue.RowSpan < 0)
                lastRow = row;
            else
                lastRow = row + cellValue.RowSpan;
            lastColumn = column + cellValue.ColumnSpan;
            ApplyMergeRange(row, column, lastRow, lastColumn, innerTable);
        }

        /// <summary>
        /// Sets Word cell merges over the inclusive block from (row, column) to (lastRow,
        /// lastColumn). When both bounds equal the start, nothing changes.
        /// </summary>
        private void ApplyMergeRange(int row, int column, int lastRow, int lastColumn, Syncfusion.DocIO.DLS.IWTable innerTable)
        {
            // A block over several rows and columns is merged vertically in its first column, then
            // each of its rows is merged horizontally from that column. The inner loop stops at
            // the row's cell count, so a shorter row is not indexed past its end.
            if (row != lastRow && column != lastColumn)
            {
                innerTable.Rows[row].Cells[column].CellFormat.VerticalMerge = CellMerge.Start;
                for (int i = row + 1; i <= lastRow; i++)
                {
                    innerTable.Rows[i].Cells[column].CellFormat.VerticalMerge = CellMerge.Continue;
                }

                for (int i = row; i <= lastRow; i++)
                {
                    innerTable.Rows[i].Cells[column].CellFormat.HorizontalMerge = CellMerge.Start;
                    for (int j = column + 1; j <= lastColumn && j < innerTable.Rows[i].Cells.Count; j++)
                    {
                        innerTable.Rows[i].Cells[j].CellFormat.HorizontalMerge = CellMerge.Continue;
                    }
                }
            }
            else if (column != lastColumn)
            {
                innerTable.Rows[row].Cells[column].CellFormat.HorizontalMerge = CellMerge.Start;
                for (int i = column + 1; i <= lastColumn; i++)
                {
                    innerTable.Rows[row].Cells[i].CellFormat.HorizontalMerge = CellMerge.Continue;
                }
            }
            else if (row != lastRow)
            {
                innerTable.Rows[row].Cells[column].CellFormat.VerticalMerge = CellMerge.Start;
                for (int i = row + 1; i <= lastRow; i++)
                {
                    innerTable.Rows[i].Cells[lastColumn].CellFormat.VerticalMerge = CellMerge.Continue;
                }
            }
        }

        /// <summary>
        /// Clears the cell model and Right links held by each cell value, so the values no longer
        /// hold those objects.
        /// </summary>
        private void DisposeCellModels(List<ReportItemCellValue> disposeValues)
        {
            foreach (ReportItemCellValue cellValue in disposeValues)
            {
                cellValue.ReportItemCellModel = null;
                cellValue.Right = null;
            }
        }

        #endregion

        #region "General Conversion"

        /// <summary>
        /// Converts to float so both overloads share one formula.
        /// </summary>
        private float PixelToPoint(double paramValue)
        {
            float currentPixel = Convert.ToSingle(paramValue);
            return this.PixelToPoint(currentPixel);
        }

        /// <summary>
        /// Pixels at 96 per inch to points at 72 per inch, which is 0.75 points per pixel: 20 px
        /// becomes 15 pt.
        /// </summary>
        private float PixelToPoint(float paramValue)
        {
            return paramValue * 0.75f;
        }

        /// <summary>
        /// SemiBold, ExtraBold and Heavy count as bold too, because the Word run's Bold setting is
        /// only on or off.
        /// </summary>
        private bool HasBoldFontWeight(TextRunExpval run)
        {
            return run.Style.Font.FontWeight == FontWeight.Bold || run.Style.Font.FontWeight == FontWeight.SemiBold || 
                run.Style.Font.FontWeight == FontWeight.ExtraBold || run.Style.Font.FontWeight == FontWeight.Heavy;
        }

        /// <summary>
        /// Replaces the literal tokens for execution time and user language with the current local
        /// time and the current culture's name. The run's text is changed in place, so later calls
        /// find nothing left to replace. Null text is returned as null.
        /// </summary>
        private string GetTextRun(TextRunExpval run)
        {
            if (run.Text != null)
            {
                // Example: "Run at Globals.ExecutionTime" becomes "Run at " followed by the
                // current time in the current culture's format.
                if (run.Text.Contains("Globals.ExecutionTime"))
                {
                    run.Text = run.Text.Replace("Globals.ExecutionTime", DateTime.Now.ToLocalTime().ToString(System.Globalization.CultureInfo.CurrentCulture));
                }
                if (run.Text.Contains("User.Language"))
                {
                    run.Text = run.Text.Replace("User.Language", System.Globalization.CultureInfo.CurrentCulture.Name);
                }
            }
            return run.Text;
        }

        /// <summary>
        /// Maps the report's vertical alignment to Word's. Any value other than Top, Middle or
        /// Bottom falls back to Top.
        /// </summary>
        private VerticalAlignment GetVerticalAlignment(VerticalAlign verticalAlign)
        {
            switch (verticalAlign)
            {
                case VerticalAlign.Top:
                    return VerticalAlignment.Top;
                case VerticalAlign.Bottom:
                    return VerticalAlignment.Bottom;
                case VerticalAlign.Middle:
                    return VerticalAlignment.Middle;
                default:
                    return VerticalAlignment.Top;
            }
        }

        /// <summary>
        /// Applies each side of a report border to the Word borders. A side with its own setting
        /// uses it, and a side left null takes the border's Default. A null border changes nothing.
        /// </summary>
        private void ApplyBorders(Borders borders, BorderExpval border)
        {
            if (border != null)
            {
                ApplySideBorder(borders.Left, border.LeftBorder);
                ApplySideBorder(borders.Right, border.RightBorder);
                ApplySideBorder(borders.Top, border.TopBorder);
                ApplySideBorder(borders.Bottom, border.BottomBorder);
                if (border.LeftBorder == null)
                {
                    ApplyDefaultBorder(borders.Left, border.Default);
                }
                if (border.RightBorder == null)
                {
                    ApplyDefaultBorder(borders.Right, border.Default);
                }
                if (border.TopBorder == null)
                {
                    ApplyDefaultBorder(borders.Top, border.Default);
                }
                if (border.BottomBorder == null)
                {
                    ApplyDefaultBorder(borders.Bottom, border.Default);
                }
            }
        }

        /// <summary>
        /// Borders only the outer edge of a merged block. The top and bottom edges go on every
        /// column of the first and last rows, the left and right edges on every row of the first
        /// and last columns. Each edge falls back to Default when its side is null.
        /// </summary>
        private void ApplyRangeBorders(Syncfusion.DocIO.DLS.IWTable innerTable, BorderExpval border, int row, int column, int lastRow, int lastColumn)
        {
            if (border != null)
            {
                for (int i = column; i <= lastColumn; i++)
                {
                    ApplySideBorder(innerTable.Rows[row].Cells[i].CellFormat.Borders.Top, border.TopBorder);
                    ApplySideBorder(innerTable.Rows[lastRow].Cells[i].CellFormat.Borders.Bottom, border.BottomBorder);
                    if (border.TopBorder == null)
                    {
                        ApplyDefaultBorder(innerTable.Rows[row].Cells[i].CellFormat.Borders.Top, border.Default);
                    }
                    if (border.BottomBorder == null)
                    {
                        ApplyDefaultBorder(innerTable.Rows[lastRow].Cells[i].CellFormat.Borders.Bottom, border.Default);
                    }
                }
                for (int i = row; i <= lastRow; i++)
                {
                    ApplySideBorder(innerTable.Rows[i].Cells[column].CellFormat.Borders.Left, border.LeftBorder);
                    ApplySideBorder(innerTable.Rows[i].Cells[lastColumn].CellFormat.Borders.Right, border.RightBorder);
                    if (border.LeftBorder == null)
                    {
                        ApplyDefaultBorder(innerTable.Rows[i].Cells[column].CellFormat.Borders.Left, border.Default);
                    }
                    if (border.RightBorder == null)
                    {
                        ApplyDefaultBorder(innerTable.Rows[i].Cells[lastColumn].CellFormat.Borders.Right, border.Default);
                    }
                }
            }
        }

        private void ApplyDefaultBorder(Syncfusion.DocIO.DLS.Border tableBorder, BorderExpvalProperties border)
        {
            // Default borders are skipped when the style is None or has the numeric value zero, so
            // an unset default draws nothing.
            if (border != null && border.BorderStyle != BoldReports.RDL.DOM.BorderStyles.None && (int)border.BorderStyle != 0)
            {
                ApplyBorder(tableBorder, border);
            }
        }

        private void ApplySideBorder(Syncfusion.DocIO.DLS.Border tableBorder, BorderExpvalProperties border)
        {
            // Explicit side borders are skipped only for style None.
            if (border != null && border.BorderStyle != BoldReports.RDL.DOM.BorderStyles.None)
            {
                ApplyBorder(tableBorder, border);
            }
        }

        /// <summary>
        /// A border without a brush colour is left untouched. Otherwise the colour is copied
        /// without its alpha, the thickness is converted from pixels to points and the line type is
        /// mapped. Example: a thickness of 2 px gives 1.5 pt.
        /// </summary>
        private void ApplyBorder(Syncfusion.DocIO.DLS.Border tableBorder, BorderExpvalProperties border)
        {
            if (String.IsNullOrEmpty(border.BorderBrush))
                return;
            Color borderColor = ConvertStringToColor(border.BorderBrush);
            tableBorder.Color = Color.FromArgb(borderColor.R, borderColor.G, borderColor.B);
            tableBorder.LineWidth = PixelToPoint(border.Thickness);
            tableBorder.BorderType = GetBorderStyle(border.BorderStyle);
        }


        /// <summary>
        /// Report border styles to Word line types. Groove and any unmapped style become a single
        /// line.
        /// </summary>
        private Syncfusion.DocIO.DLS.BorderStyle GetBorderStyle(BoldReports.RDL.DOM.BorderStyles borderStyles)
        {
            switch (borderStyles)
            {
                case BoldReports.RDL.DOM.BorderStyles.Dotted:
                    return Syncfusion.DocIO.DLS.BorderStyle.Dot;
                case BoldReports.RDL.DOM.BorderStyles.Double:
                    return Syncfusion.DocIO.DLS.BorderStyle.Double;
                case BoldReports.RDL.DOM.BorderStyles.Dashed:
                    return Syncfusion.DocIO.DLS.BorderStyle.DashSmallGap;
                case BoldReports.RDL.DOM.BorderStyles.DashDot:
                    return Syncfusion.DocIO.DLS.BorderStyle.DashDot;
                case BoldReports.RDL.DOM.BorderStyles.DashDotDot:
                    return Syncfusion.DocIO.DLS.BorderStyle.LargeDashDotDot;
                case BoldReports.RDL.DOM.BorderStyles.Groove:
                default:
                    return Syncfusion.DocIO.DLS.BorderStyle.Single;
            }
        }

        /// <summary>
        /// The same mapping for line items. Solid and any unmapped style become a single line.
        /// </summary>
        private Syncfusion.DocIO.DLS.BorderStyle GetLineStyle(BoldReports.RDL.DOM.LineStyle lineStyles)
        {
            switch (lineStyles)
            {
                case BoldReports.RDL.DOM.LineStyle.Dotted:
                    return Syncfusion.DocIO.DLS.BorderStyle.Dot;
                case BoldReports.RDL.DOM.LineStyle.Double:
                    return Syncfusion.DocIO.DLS.BorderStyle.Double;
                case BoldReports.RDL.DOM.LineStyle.Dashed:
                    return Syncfusion.DocIO.DLS.BorderStyle.DashSmallGap;
                case BoldReports.RDL.DOM.LineStyle.DashDot:
                    return Syncfusion.DocIO.DLS.BorderStyle.DashDot;
                case BoldReports.RDL.DOM.LineStyle.DashDotDot:
                    return Syncfusion.DocIO.DLS.BorderStyle.LargeDashDotDot;
                case BoldReports.RDL.DOM.LineStyle.Solid:
                default:
                    return Syncfusion.DocIO.DLS.BorderStyle.Single;
            }
        }

        /// <summary>
        /// Resolves a colour name through the per-writer cache. A null or empty name gives
        /// Transparent without touching the cache.
        /// </summary>
        private Color ConvertStringToColor(string colorName)
        {
            if (!string.IsNullOrEmpty(colorName))
            {
                // The comparisons ignore case, and the two spellings are replaced before the cache
                // lookup. So "lightgrey" and "LightGray" share one entry, while other names are
                // keyed with the caller's casing.
                if (colorName.ToLower() == "lightgrey")
                {
                    colorName = "LightGray";
                }

                if (colorName.ToLower() == "no color")
                {
                    colorName = "Transparent";
                }

                // On a miss the name is resolved once through GetColorFromHexa and the result
                // stored.
                if (!colorValues.ContainsKey(colorName))
                {
                    Color colorValue = GetColorFromHexa(colorName);
                    colorValues.Add(colorName, colorValue);
                    return colorValue;
                }
                else
                {
                    return colorValues[colorName];
                }
            }
            return System.Drawing.Color.Transparent;
        }

        #endregion

        #region Buffer Image

        /// <summary>
        /// Fallback decoder used when the base64 converter in DrawImageModel throws.
        /// </summary>
        private BitmapImage BufferImage(object imageData)
        {
            return this.Buffer(imageData);
        }

        /// <summary>
        /// Accepts a base64 string, which is decoded, or a raw byte array. Any other value returns
        /// null.
        /// </summary>
        private BitmapImage Buffer(object value)
        {
            byte[] imageBytes = null;
            string result = value as string;
            if (result != null)
            {
                imageBytes = System.Convert.FromBase64String(result);
            }
            if (value is byte[])
            {
                imageBytes = value as byte[];
            }

            if (imageBytes != null)
            {
                BitmapImage bitmapimage = new BitmapImage();

                MemoryStream memorystream = new MemoryStream();
                // The first 78 bytes are skipped and the rest become the image stream. The memory
                // stream is left open because the bitmap reads from it, and DrawImageModel later
                // takes it back through StreamSource.
                int highPart = 78;
                // An empty array returns a BitmapImage that was never initialized and has no
                // stream.
                if(imageBytes.Length != 0)
                {
                    memorystream.Write(imageBytes, highPart, (imageBytes.Length - highPart));
                    memorystream.Seek(0, SeekOrigin.Begin);

                    bitmapimage.BeginInit();
                    bitmapimage.StreamSource = memorystream;
                    bitmapimage.EndInit();
                }
                
                return bitmapimage;
            }
            else
            {
                return null;
            }
        }
        #endregion


        #region "Document"

        /// <summary>
        /// Builds the whole Word document from the factory's layout pages and returns it.
        /// layoutHelper is disposed before returning, so each build works with a new helper.
        /// </summary>
        internal Syncfusion.DocIO.DLS.WordDocument CreateNonLayeredDocument(PageModelFactory factory, ReportModel reportModel)
        {
            // External images are prepared before any item is drawn.
            this.ProcessExportImages(factory);         
            _document = new Syncfusion.DocIO.DLS.WordDocument();
            _document.ViewSetup.DocumentViewType = DocumentViewType.PrintLayout;
            if (layoutHelper == null)
                layoutHelper = new WordLayoutHelperAdv();
            layoutHelper.PageModelFactory = factory;
            layoutHelper.ReportItemViewMode = this._viewMode;
            // Body height in pixels left after the margins, header and footer, for the layout
            // helper's own page splitting.
            layoutHelper.MaxPageHeight = factory.PageHeight - (factory.Margin.Top + factory.Margin.Bottom + factory.HeaderHeight + factory.FooterHeight);
            _pageSection = _document.AddSection();
            // Header and footer distances are zero; their space is reserved through the page
            // margins set below.
            _pageSection.PageSetup.FooterDistance = 0;
            _pageSection.PageSetup.HeaderDistance = 0;
            // The top margin is the larger of the header height and the top margin, converted to
            // points, so the header fits above the body. The bottom margin uses the footer the
            // same way. Example: a 100 px header with a 96 px margin gives 75 pt.
            float lefttopValue=this.PixelToPoint(layoutHelper.PageModelFactory.HeaderHeight > factory.Margin.Top?layoutHelper.PageModelFactory.HeaderHeight : factory.Margin.Top);
            float bottomValue =this.PixelToPoint(layoutHelper.PageModelFactory.FooterHeight > factory.Margin.Bottom ?layoutHelper.PageModelFactory.FooterHeight: factory.Margin.Bottom);
            float left = this.PixelToPoint(factory.Margin.Left);
            float right = this.PixelToPoint(factory.Margin.Right);
            float height = this.PixelToPoint(factory.PageHeight);
            // _pagewidth is in points while factory.PageWidth is in pixels. When the former is
            // smaller, the converted page width is used.
            float width = (float)_pagewidth;
            if (width < factory.PageWidth)
                width = this.PixelToPoint(factory.PageWidth);
            // WordOptions is created when missing, and the spacing defaults to 8 points above and
            // below. A configured spacing below 1 is raised to 1, because these values become the
            // font sizes of spacer paragraphs.
            this.WordOptions = this.WordOptions ?? new WordOptions();
            if (this.WordOptions.ParagraphSpacing == null)
                this.WordOptions.ParagraphSpacing = new BoldReports.Writer.ParagraphSpacing() { Top = 8, Bottom = 8 };
            else
            {
                if (this.WordOptions.ParagraphSpacing.Top < 1)
                    this.WordOptions.ParagraphSpacing.Top = 1;
                if (this.WordOptions.ParagraphSpacing.Bottom < 1)
                    this.WordOptions.ParagraphSpacing.Bottom = 1;
            }
            // The header is drawn once into the odd-page header of the only section. Its source is
            // the report's page definition or, failing that, the model's page; with no items in
            // either, nothing is drawn.
            if (layoutHelper.PageModelFactory.HeaderHeight > 0)
            {
                this._updateSection = UpdateSection.Header;
                if (reportModel.Report.Page != null && reportModel.Report.Page.PageHeader != null && reportModel.Report.Page.PageHeader.ReportItems.Count != 0)
                {
                    this.DrawHeaderFooter(_document.Sections[0].HeadersFooters.OddHeader);
                }
                else if (reportModel.Page != null && reportModel.Page.PageHeader != null && reportModel.Page.PageHeader.ReportItems.Count != 0)
                {
                    this.DrawHeaderFooter(_document.Sections[0].HeadersFooters.OddHeader);
                }
            }

            // The footer follows the same rule as the header, into the odd-page footer.
            if (layoutHelper.PageModelFactory.FooterHeight > 0)
            {
                this._updateSection = UpdateSection.Footer;
                if (reportModel.Report.Page != null && reportModel.Report.Page.PageFooter != null&& reportModel.Report.Page.PageFooter.ReportItems.Count != 0)
                {
                    this.DrawHeaderFooter(_document.Sections[0].HeadersFooters.OddFooter);
                }
                else if (reportModel.Page != null && reportModel.Page.PageFooter != null && reportModel.Page.PageFooter.ReportItems.Count != 0)
                {
                    this.DrawHeaderFooter(_document.Sections[0].HeadersFooters.OddFooter);
                }
            }

            // Zero top or bottom margins become 5 points.
            if (lefttopValue == 0)
            {
                lefttopValue = 5;
            }

            if (bottomValue == 0)
            {
                bottomValue = 5;
            }
               
            _pageSection.PageSetup.PageSize = new SizeF(width, height);
            _pageSection.PageSetup.Margins = new MarginsF(left, lefttopValue, right, bottomValue);
            // Example: an 11-inch page of 1056 px is 792 pt. With 72 pt top and bottom margins,
            // the usable height is 792 - (144 + 20) = 628 pt.
            this._maxPageHeight = height - (lefttopValue + bottomValue + 20);
            // Print mode walks the fixed print pages, flow mode the flow pages. Keys are
            // zero-based page numbers.
            Dictionary<int, ReportPageInfo> pageSectionModel = this._viewMode == ReportItemViewMode.Print ? layoutHelper.PageModelFactory.PrintLayoutPageDictionary : layoutHelper.PageModelFactory.FlowLayoutDictionary;
           foreach (var kvp in pageSectionModel)
            {
                // Every page after the first starts with a spacer paragraph that carries
                // PageBreakBefore, and the running top resets for the new page.
                if (kvp.Key + 1 > 1)
                {
                    this._currentTop = 0;
                    var paragraph = AppendParagraph(true, false);
                    paragraph.ParagraphFormat.PageBreakBefore = true;
                    
                    
                }
                this.CurrentPage = kvp.Key + 1;
                
                // Body is selected before each page so the layout helper returns body cells;
                // drawing the header and footer left the state on them.
                this._updateSection = UpdateSection.Body;
                this.ProcessSectionElements(kvp.Key);
                // Once a page is in the document, its items release their evaluated objects.
                if (kvp.Value.ReportModelCollection != null)
                {
                    foreach (IReportItemModeler reportItemModel in kvp.Value.ReportModelCollection)
                    {
                        reportItemModel.DisposeEvalObjects();
                    }
                }
            }
            if (layoutHelper != null)
            {
                layoutHelper.Dispose();
                layoutHelper = null;
            }
           
            return this._document;
        }

        private void ProcessSectionElements(int pageNo)
        {
            // Writes the body sections of one layout page, in the order the layout helper returns
            // them.
            List<SectionItemModel> sectionCellModels = new List<SectionItemModel>();
            sectionCellModels = layoutHelper.GetReportItemCellModels(this._updateSection, pageNo);
            if (sectionCellModels.Count > 0)
            {
                foreach (SectionItemModel sectionModel in sectionCellModels)
                {
                    bool drawInnerSection = false;
                    // A child section holding at least one text box may be split by the layout
                    // helper into inner sections. When the split yields any, each inner section is
                    // drawn and disposed in place of the whole section.
                    if (sectionModel.IsChildModel)
                    {
                        //inner section check
                        if (sectionModel.ItemModels.Where(cell => cell.ModelType == ModelType.TextBoxModel).Count() >= 1)
                        {
                            List<SectionItemModel> innerSectionModels = layoutHelper.GetInnerSections(sectionModel);
                            if (innerSectionModels.Count > 0)
                            {
                                drawInnerSection = true;
                                foreach (SectionItemModel innerSectionModel in innerSectionModels)
                                {
                                    this.DrawSectionElements(innerSectionModel);
                                    innerSectionModel.Dispose();
                                }
                            }
                            innerSectionModels.Clear();
                            innerSectionModels = null;
                        }
                    }
                    // Sections that were not split are measured by the layout helper and then
                    // drawn whole.
                    if (!drawInnerSection)
                    {
                        layoutHelper.MeasureSectionHeight(sectionModel);
                        this.DrawSectionElements(sectionModel);
                    }
                    // Each section model is disposed after it is written, whether or not it was
                    // split.
                    sectionModel.Dispose();
                }
            }
            sectionCellModels.Clear();
            sectionCellModels = null;
        }

        private void DrawSectionElements(SectionItemModel sectionModel)
        {
            // Writes one section into the page section. A page break comes first if the section
            // does not fit, then a wrapper table for top-level sections, then each item, then a
            // trailing spacer.
            Syncfusion.DocIO.DLS.IWTable innerTable = null;
            double contentheight = 0;
            // When the section does not fit, the previous spacer paragraph, or a new minimal one,
            // becomes 8-point no-spacing text. A new spacer with PageBreakBefore then starts the
            // next page. Each step adds to the reset _currentTop: 10 for the minimal paragraph,
            // then the top spacing plus 2.
            if (!this.IsFitToPage(sectionModel, ref contentheight))
            {
                Syncfusion.DocIO.DLS.IWParagraph para;
                if (this._hasEndPara)
                {
                    para =this._pageSection.Paragraphs[_pageSection.Paragraphs.Count - 1];
                    para.ApplyStyle(BuiltinStyle.NoSpacing);
                    Syncfusion.DocIO.DLS.IWParagraphStyle style = para.GetStyle();
                    style.CharacterFormat.FontSize = 8f;
                    _currentTop = _currentTop + 10;
                }
                else
                {
                    para = AppendParagraph(true, true);
                }
                para = AppendParagraph(true, false);
                para.ParagraphFormat.PageBreakBefore = true;
            }
            // The section's estimated height in points is added after any page break, so the next
            // section's fit test starts below it.
            this._currentTop = this._currentTop + contentheight;
            this._hasEndPara = false;
            if (sectionModel.InnerSectionModels == null)
            {
                // Top-level sections get a one-cell wrapper table. Child sections leave innerTable
                // null, so their items become body tables indented from the left rather than
                // floating tables.
                if (!sectionModel.IsChildModel)
                {
                    innerTable = DrawSectionTable();
                    // The wrapper is as wide as the widest item's TotalWidth or the container,
                    // whichever is larger. Example: items 300 and 450 px wide in a 500 px
                    // rectangle give 375 pt.
                    double maxWidth = sectionModel.ItemModels.Max(model => model.TotalWidth);
                    if (sectionModel.ContainerModel != null && sectionModel.ContainerModel.Width > maxWidth)
                    {
                        maxWidth = sectionModel.ContainerModel.Width;
                    }
                    innerTable[0, 0].Width = PixelToPoint(maxWidth);
                    if (sectionModel.ContainerModel != null && sectionModel.ContainerModel.ModelType == ModelType.RectangleModel)
                    {
                        ApplyContainerStyle(sectionModel.ContainerModel, innerTable);
                    }
                }
                // With exactly two items, both text boxes, the items are sorted by Left so the
                // left one is written first.
                if (sectionModel.ItemModels.Count() == 2)
                {
                    if (sectionModel.ItemModels.TrueForAll(model => model.ModelType == ModelType.TextBoxModel))
                    {
                        sectionModel.ItemModels.Sort((first, second) => first.Left.CompareTo(second.Left));
                    }
                }
                foreach (ReportItemCellModel cellModel in sectionModel.ItemModels)
                {
                    this.ProcessReportItemModels(cellModel, innerTable, null, 0, false);
                }
                // DrawTable adds its own trailing spacer and sets _hasEndPara, so only sections
                // ending in other items get one here.
                if (!this._hasEndPara)
                {
                    AppendParagraph(false, false);
                   this._hasEndPara = true;
                }
            }
            else
            {
                // Inner sections are written one after another with the same steps. _hasEndPara is
                // reset for each, so each gets its own trailing spacer.
                foreach (SectionItemModel sectionItemModel in sectionModel.InnerSectionModels)
                {
                   this._hasEndPara = false;
                    if (!sectionItemModel.IsChildModel)
                    {
                        innerTable = DrawSectionTable();
                        double maxWidth = sectionItemModel.ItemModels.Max(model => model.TotalWidth);
                        if (sectionItemModel.ContainerModel != null && sectionItemModel.ContainerModel.Width > maxWidth)
                        {
                            maxWidth = sectionItemModel.ContainerModel.Width;
                        }
                        innerTable[0, 0].Width = PixelToPoint(maxWidth);
                        if (sectionItemModel.ContainerModel != null && sectionItemModel.ContainerModel.ModelType == ModelType.RectangleModel)
                        {
                            ApplyContainerStyle(sectionItemModel.ContainerModel, innerTable);
                        }
                    }
                    if (sectionItemModel.ItemModels.Count() == 2)
                    {
                        if (sectionItemModel.ItemModels.TrueForAll(model => model.ModelType == ModelType.TextBoxModel))
                        {
                            sectionItemModel.ItemModels.Sort((first, second) => first.Left.CompareTo(second.Left));
                        }
                    }
                    foreach (ReportItemCellModel cellModel in sectionItemModel.ItemModels)
                    {
                        this.ProcessReportItemModels(cellModel, innerTable, null, 0, false);
                    }
                    if (!_hasEndPara)
                    {
                        AppendParagraph(false, false);
                        _hasEndPara = true;
                    }
                }
            }
        }

        Syncfusion.DocIO.DLS.IWParagraph AppendParagraph(bool isTop, bool setMin)
        {
            // Adds an empty body paragraph as vertical spacing and advances _currentTop by its
            // estimated height. Before and after spacing are zero, so the gap comes from the font
            // size. setMin gives 8-point no-spacing text counted as 10; otherwise the top or
            // bottom spacing option is the size, counted with 2 extra. Example: bottom spacing 8
            // adds 10.
            Syncfusion.DocIO.DLS.IWParagraph para = _pageSection.AddParagraph();
            para.ParagraphFormat.BeforeSpacing = para.ParagraphFormat.AfterSpacing = 0f;
            if (setMin)
            {
                para.ApplyStyle(BuiltinStyle.NoSpacing);
                Syncfusion.DocIO.DLS.IWParagraphStyle style = para.GetStyle();
                style.CharacterFormat.FontSize = 8f;
                _currentTop = _currentTop + 10;
            }
            else
            {
                para.GetStyle().CharacterFormat.FontSize = isTop ? this.WordOptions.ParagraphSpacing.Top : this.WordOptions.ParagraphSpacing.Bottom;
                _currentTop = _currentTop + (isTop ? this.WordOptions.ParagraphSpacing.Top : this.WordOptions.ParagraphSpacing.Bottom) + 2;
            }
            return para;
        }


        /// <summary>
        /// Create header and footer.
        /// </summary>
        private void DrawHeaderFooter(HeaderFooter headerFooter)
        {
            List<SectionItemModel> sectionCellModels = new List<SectionItemModel>();
            // Header and footer items are laid out for the first page only. The result is written
            // once, and the section's header or footer then appears on each of its pages.
            layoutHelper.PageModelFactory.UpdateHeaderFooterLayout(0, _updateSection == UpdateSection.Header, this._viewMode);
            sectionCellModels = layoutHelper.GetReportItemCellModels(_updateSection, 0);
            if (sectionCellModels.Count > 0)
            {
                foreach (SectionItemModel sectionModel in sectionCellModels)
                {
                    // Each section becomes its own table in the header or footer body.
                    Syncfusion.DocIO.DLS.IWTable innerTable = (headerFooter as WTextBody).AddTable();
                    UpdateHeaderFooterTable(innerTable, sectionModel.ItemModels);
                }
            }
            sectionCellModels.Clear();
            sectionCellModels = null;
        }

        private void UpdateHeaderFooterTable(Syncfusion.DocIO.DLS.IWTable innerTable, List<ReportItemCellModel> reportItemCellModels)
        {
            // Builds a one-column table with a row for each layout row, then sends each item into
            // the row matching its RowIndex. Row heights come in pixels and are set in points, for
            // example 40 px becomes 30 pt.
            this._rowHeights = layoutHelper.UpdateModelTopValues(reportItemCellModels, this._updateSection, false, 0);
            innerTable.Rows.Clear();
            // Rows are cleared before ResetCells so the table has exactly one cell per row height.
            innerTable.ResetCells(this._rowHeights.Count, 1);
            innerTable.TableFormat.Borders.BorderType = Syncfusion.DocIO.DLS.BorderStyle.None;
            innerTable.TableFormat.IsBreakAcrossPages = true;
            innerTable.TableFormat.Positioning.DistanceFromBottom = innerTable.TableFormat.Positioning.DistanceFromLeft = innerTable.TableFormat.Positioning.DistanceFromRight = innerTable.TableFormat.Positioning.DistanceFromTop = 0f;
            innerTable.TableFormat.Paddings.All = 0;
            innerTable.TableFormat.IsAutoResized = true;
            for (int i = 0; i < this._rowHeights.Count; i++)
            {
                Syncfusion.DocIO.DLS.WTableRow row = innerTable.Rows[i];
                row.Height = PixelToPoint(this._rowHeights[i]);
                if (this.WordOptions != null)
                    row.HeightType = this.WordOptions.RowHeightType;
            }
            foreach (ReportItemCellModel cellValue in reportItemCellModels)
            {
                this.ProcessReportItemModels(cellValue, innerTable, null ,0, false);
            }
        }

        private Syncfusion.DocIO.DLS.IWTable DrawSectionTable()
        {
            // Creates the one-cell, borderless wrapper table that holds a section. It may break
            // across pages and has no paddings or outside distances, and its width is set by the
            // caller.
            Syncfusion.DocIO.DLS.IWTable innerTable = _pageSection.AddTable();
            innerTable.Rows.Clear();
            innerTable.ResetCells(1, 1);
            innerTable.TableFormat.Borders.BorderType = Syncfusion.DocIO.DLS.BorderStyle.None;
            innerTable.TableFormat.IsBreakAcrossPages = true;
            innerTable.TableFormat.Positioning.DistanceFromBottom = innerTable.TableFormat.Positioning.DistanceFromLeft = innerTable.TableFormat.Positioning.DistanceFromRight = innerTable.TableFormat.Positioning.DistanceFromTop = 0f;
            innerTable.TableFormat.IsBreakAcrossPages = true;
            innerTable.TableFormat.Paddings.All = 0;
            innerTable.TableFormat.IsAutoResized = true;
            return innerTable;
        }

        private void ProcessReportItemModels(ReportItemCellModel cellModel, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell tableCell, double parentWidth, bool isTablixChild)
        {
            // Draws one cell model by type, or writes the error placeholder when the model already
            // reports an error or drawing throws. tableCell and isTablixChild are set only for
            // cells inside a tablix. parentWidth reaches only DrawTable, which adds it to the
            // tablix's own top.
            Exception exception = null;
            if (!(cellModel.ReportItemModel.HasError(cellModel.ReportItemModel.ErrorInformation)))
            {
                try
                {
                    // Header items are evaluated here, just before drawing.
                    if (cellModel.IsHeaderItem)
                    { cellModel.ReportItemModel.Evaluate(); }
                    // Model types without a case here, such as rectangles, add nothing at this
                    // point. Rectangle styling reaches the document through the section wrapper.
                    switch (cellModel.ReportItemModel.ModelType)
                    {
                        case ModelType.TextBoxModel:
                            this.DrawTextBox(cellModel, innerTable, tableCell, isTablixChild);
                            break;
                        case ModelType.ImageModel:
                            this.DrawImageModel(cellModel, innerTable, tableCell, isTablixChild);
                            break;
                        case ModelType.CustomReportItemModel:
                            this.DrawCustomReportItemModel(cellModel, innerTable, tableCell, isTablixChild);
                            break;
                        case ModelType.LineModel:
                            this.DrawLineModel(cellModel, innerTable, tableCell, isTablixChild);
                            break;
                        case ModelType.GaugeModel:
                            this.DrawGaugeModel(cellModel, innerTable, tableCell, isTablixChild);
                            break;
                        case ModelType.ChartModel:
                            this.DrawChartModel(cellModel, innerTable, tableCell, isTablixChild);
                            break;
                        case ModelType.TablixModel:
                            this.DrawTable(cellModel, parentWidth);
                            break;
                        case ModelType.MapModel:
                            this.DrawMapModel(cellModel, innerTable, tableCell, isTablixChild);
                            break;
                    }

                    // With virtual evaluation, evaluated objects are released as soon as the item
                    // is written.
                    if (ReportModel.EnableVirtualEvaluation)
                    {
                        cellModel.ReportItemModel.DisposeEvalObjects();
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged under code RE0580 and the item is replaced by the error
                    // placeholder, so one failing item does not stop the export.
                    ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "WORD Export", e, "ProcessReportItemModels", "WordWriterAdv");
                    exception = e;
                    this.ProcessErrorModel(cellModel, innerTable, tableCell, isTablixChild, exception);
                }
            }
            else
            {
                this.ProcessErrorModel(cellModel, innerTable, tableCell, isTablixChild, exception);
            }
        }

        private Syncfusion.DocIO.DLS.WTableCell GetItemTableCell(Syncfusion.DocIO.DLS.IWTable innerTable, ReportItemCellModel cellValue)
        {
            // Creates a one-cell table for a single item and returns its cell. With a wrapper
            // table, the item table is nested in the wrapper row given by RowIndex and floats at
            // the item's Left and Top. Without one, it is added to the body and only indented by
            // Left, so its vertical place follows the order of writing.
            if (innerTable != null)
            {
                Syncfusion.DocIO.DLS.IWTable itemTable = (innerTable[cellValue.RowIndex, 0] as WTextBody).AddTable() as Syncfusion.DocIO.DLS.IWTable;
                // An item at the origin is moved 1 px right and narrowed by 1 px. Example: Left 0,
                // Top 0 and Width 100 give position 0.75 pt and width 74.25 pt.
                bool isZeroValue = ((cellValue.Left == 0) && (cellValue.Top == 0));
                itemTable.ResetCells(1, 1);
                itemTable.TableFormat.WrapTextAround = true;
                itemTable.TableFormat.Positioning.HorizPosition = PixelToPoint((isZeroValue) ? 1 : cellValue.Left);
                itemTable.TableFormat.Positioning.VertPosition = PixelToPoint(cellValue.Top);
                itemTable.TableFormat.Positioning.DistanceFromBottom = itemTable.TableFormat.Positioning.DistanceFromLeft = itemTable.TableFormat.Positioning.DistanceFromRight = itemTable.TableFormat.Positioning.DistanceFromTop = 0f;
                itemTable.TableFormat.Paddings.All = 0f;
                itemTable.TableFormat.Borders.BorderType = Syncfusion.DocIO.DLS.BorderStyle.None;
                // The row height follows the item height, with the row height type from
                // WordOptions when it is set.
                itemTable.Rows[0].Height = PixelToPoint(cellValue.Height);
                if (this.WordOptions != null)
                    itemTable.Rows[0].HeightType = this.WordOptions.RowHeightType;
                itemTable[0, 0].Width = PixelToPoint((isZeroValue) ? cellValue.Width - 1 : cellValue.Width);
                return itemTable[0, 0];
            }
            else
            {
                Syncfusion.DocIO.DLS.IWTable itemTable = _pageSection.AddTable();
                // At the origin the body variant indents 1 px and narrows by 2 px: a width of 100
                // becomes 73.5 pt.
                bool isZeroValue = ((cellValue.Left == 0) && (cellValue.Top == 0));
                itemTable.ResetCells(1, 1);
                itemTable.TableFormat.LeftIndent = PixelToPoint((isZeroValue) ? 1 : cellValue.Left);
                itemTable.TableFormat.Paddings.All = 0f;
                itemTable.TableFormat.Borders.BorderType = Syncfusion.DocIO.DLS.BorderStyle.None;
                itemTable.Rows[0].Height = PixelToPoint(cellValue.Height);
                if (this.WordOptions != null)
                    itemTable.Rows[0].HeightType = this.WordOptions.RowHeightType;
                itemTable[0, 0].Width = PixelToPoint((isZeroValue) ? cellValue.Width - 2 : cellValue.Width);
                return itemTable[0, 0];
            }
        }

        #endregion

        #region "Textbox"

        private void DrawTextBox(ReportItemCellModel cellValue, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell tableCell, bool isTablixChild)
        {
            // Writes a text box into its own positioned cell, or into the given tablix cell.
            // Tablix cells carry a parent model and cell info and are evaluated for their row and
            // column before drawing.
            if (cellValue.ReportItemModel == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
            }
            Syncfusion.DocIO.DLS.WTableCell cell = tableCell;
            TextboxModel textBoxModel = cellValue.ReportItemModel as TextboxModel;
            if (!isTablixChild)
                cell = this.GetItemTableCell(innerTable, cellValue);
            // rotate270 turns the text to read bottom to top and vertical to read top to bottom;
            // both switch off wrapping. Other writing modes leave the cell unchanged.
            if (textBoxModel.TextBoxProperties != null && textBoxModel.TextBoxProperties.WritingMode != null)
            {
                switch (textBoxModel.TextBoxProperties.WritingMode)
                {
                    case "rotate270":
                        cell.CellFormat.TextWrap = false;
                        cell.CellFormat.TextDirection = Syncfusion.DocIO.DLS.TextDirection.VerticalBottomToTop;
                        break;
                    case "vertical":
                        cell.CellFormat.TextWrap = false;
                        cell.CellFormat.TextDirection = Syncfusion.DocIO.DLS.TextDirection.VerticalTopToBottom;
                        break;
                }
            }
            if (textBoxModel.ParaExpval != null)
            {
                // A hyperlink on the text box itself applies to the runs that have none of their
                // own.
                bool checkTextBoxHyperlink = (textBoxModel.TextBoxProperties != null && textBoxModel.TextBoxProperties.ItemActionInfo != null && textBoxModel.TextBoxProperties.ItemActionInfo.Hyperlink != null);
                foreach (var paragraph in textBoxModel.ParaExpval)
                {
                    // Each report paragraph becomes a new Word paragraph in the cell, and its runs
                    // are appended to it in order.
                    this._paragraph = (cell as WTextBody).AddParagraph();
                    foreach (var run in paragraph.Runs)
                    {
                        Syncfusion.DocIO.DLS.IWTextRange range = null;
                        Syncfusion.DocIO.DLS.IWTextRange pagerange = null;
                        // Run text first has its tokens replaced, then is formatted by the
                        // expression engine with the run's format string and language.
                        string runText = (textBoxModel.Model.ExpressionEngine.GetFormattedText(GetTextRun(run), run.Style.Format, run.Style.Language));
                        // Page tokens become live Word fields, and the section restarts Arabic
                        // numbering at 1. The loop splits the text at each token: "Page
                        // Globals.PageNumber of Globals.TotalPages" becomes "Page ", a PAGE field,
                        // " of ", a NUMPAGES field and then the empty remainder.
                        if (runText.Contains("Globals.PageNumber") || runText.Contains("Globals.TotalPages"))
                        {
                            _pageSection.PageSetup.RestartPageNumbering = true;
                            _pageSection.PageSetup.PageStartingNumber = 1;
                            _pageSection.PageSetup.PageNumberStyle = Syncfusion.DocIO.DLS.PageNumberStyle.Arabic;
                            string remainingText = string.Empty;
                            do
                            {
                                int index = runText.IndexOf("Globals.PageNumber");
                                if (index != -1)
                                {
                                    remainingText = runText.Remove(index);
                                    range = _paragraph.AppendText(remainingText);
                                    runText = runText.Substring((remainingText + "Globals.PageNumber").Length);
                                    pagerange = _paragraph.AppendField("", Syncfusion.DocIO.FieldType.FieldPage);
                                    // Each text piece and the field after it get the run's font as
                                    // soon as they are added.
                                    ApplyTextRunStyle(range, pagerange, run);
                                }
                                index = runText.IndexOf("Globals.TotalPages");
                                if (index != -1)
                                {
                                    remainingText = runText.Remove(index);
                                    range = _paragraph.AppendText(remainingText);
                                    runText = runText.Substring((remainingText + "Globals.TotalPages").Length);
                                    pagerange = _paragraph.AppendField("", Syncfusion.DocIO.FieldType.FieldNumPages);
                                    ApplyTextRunStyle(range, pagerange, run);
                                }
                            } while (runText.Contains("Globals.PageNumber") || runText.Contains("Globals.TotalPages"));
                            range = _paragraph.AppendText(runText);
                        }
                        else if (run.ActionInfoExpVal != null && !string.IsNullOrEmpty(run.ActionInfoExpVal.Hyperlink))
                        {
                            range = _paragraph.AppendHyperlink(run.ActionInfoExpVal.Hyperlink, runText, HyperlinkType.WebLink);
                        }
                        else if (checkTextBoxHyperlink)
                        {
                            range = _paragraph.AppendHyperlink(textBoxModel.TextBoxProperties.ItemActionInfo.Hyperlink, runText, HyperlinkType.WebLink);
                        }
                        else
                        {
                            range = _paragraph.AppendText(runText);
                        }
                        // For page-token runs this styles the remainder and the last field again.
                        ApplyTextRunStyle(range, pagerange, run);
                        // Alignment belongs to the Word paragraph, so it is set again for each
                        // run. Unknown values leave it unchanged.
                        switch (paragraph.TextAlignment)
                        {
                            case "Left":
                                _paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Left;
                                break;
                            case "Right":
                                _paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                                break;
                            case "Center":
                                _paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Center;
                                break;
                            case "Justify":
                                _paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Justify;
                                break;
                        }
                        // The text colour is written opaque to the run and, when one was added, to
                        // its last field.
                        if (run.Style.TextColor != null)
                        {
                            Color fontColor = ConvertStringToColor(run.Style.TextColor);
                            range.CharacterFormat.TextColor = Color.FromArgb(fontColor.R, fontColor.G, fontColor.B);
                            if (pagerange != null)
                            {
                                pagerange.CharacterFormat.TextColor = Color.FromArgb(fontColor.R, fontColor.G, fontColor.B);
                            }
                        }
                    }

                }
                if (textBoxModel.TextBoxProperties != null)
                {
                    this.ApplyBorders(cell.CellFormat.Borders, textBoxModel.TextBoxProperties.Border);
                    cell.CellFormat.VerticalAlignment = this.GetVerticalAlignment(textBoxModel.TextBoxProperties.VerticalAlignment);
                    // Cell paddings come from the text box, not the table. Bottom padding is kept
                    // only inside a tablix and set to 0 for positioned cells.
                    cell.CellFormat.SamePaddingsAsTable = false;
                    if (textBoxModel.TextBoxProperties.Padding != null)
                    {
                        cell.CellFormat.Paddings.Bottom = isTablixChild ? PixelToPoint(textBoxModel.TextBoxProperties.Padding.Bottom) : 0;
                        cell.CellFormat.Paddings.Left = PixelToPoint(textBoxModel.TextBoxProperties.Padding.Left);
                        cell.CellFormat.Paddings.Right = PixelToPoint(textBoxModel.TextBoxProperties.Padding.Right);
                        cell.CellFormat.Paddings.Top = PixelToPoint(textBoxModel.TextBoxProperties.Padding.Top);
                    }
                    if (textBoxModel.TextBoxProperties.BackGroundColor != null)
                    {
                        string backGroundColor = null;
                        backGroundColor = (string)textBoxModel.TextBoxProperties.BackGroundColor;
                        Color backColor = ConvertStringToColor(backGroundColor);
                        // The background is applied unless the colour string is exactly
                        // "Transparent".
                        if (backGroundColor != "Transparent")
                        {
                            cell.CellFormat.BackColor = Color.FromArgb(backColor.R, backColor.G, backColor.B);
                        }
                    }
                }
            }
            // With virtual evaluation, tablix children release their evaluated objects as soon as
            // they are written.
            if (cellValue.ReportItemModel.IsTablixChild && ReportModel.EnableVirtualEvaluation)
            {
                cellValue.ReportItemModel.DisposeEvalObjects();
            }
        }

        private void ApplyTextRunStyle(Syncfusion.DocIO.DLS.IWTextRange range, Syncfusion.DocIO.DLS.IWTextRange pagerange, TextRunExpval run)
        {
            // Copies the run's font family, its size in points, bold and italic onto the text
            // range. When a field was added, the field range and the element after it get the same
            // font, so the field's text matches the run. Example: 16 px becomes 12 pt.
            range.CharacterFormat.FontName = run.Style.Font.FontFamily;
            range.CharacterFormat.FontSize = PixelToPoint(run.Style.Font.FontSize);
            range.CharacterFormat.Bold = HasBoldFontWeight(run);
            range.CharacterFormat.Italic = (run.Style.Font.FontStyle == BoldReports.RDL.DOM.FontStyle.Italic);
            if (pagerange != null)
            {
                pagerange.CharacterFormat.FontName = run.Style.Font.FontFamily;
                pagerange.CharacterFormat.FontSize = PixelToPoint(run.Style.Font.FontSize);
                pagerange.CharacterFormat.Bold = HasBoldFontWeight(run);
                pagerange.CharacterFormat.Italic = (run.Style.Font.FontStyle == BoldReports.RDL.DOM.FontStyle.Italic);
                if (pagerange.NextSibling != null)
                {
                    WCharacterFormat format = (pagerange.NextSibling as WTextRange).CharacterFormat;
                    format.FontName = run.Style.Font.FontFamily;
                    format.FontSize = PixelToPoint(run.Style.Font.FontSize);
                    format.Bold = HasBoldFontWeight(run);
                    format.Italic = (run.Style.Font.FontStyle == BoldReports.RDL.DOM.FontStyle.Italic);
                }
            }
        }
        #endregion

        #region "Tablix"
        private void DrawTable(ReportItemCellModel cellValue, double parentWidth)
        {
            // Writes the part of a tablix that belongs on the current page as a Word table, with
            // cell merges, borders and each cell's item.
            TablixModel tablix = cellValue.ReportItemModel as TablixModel;
            // The tablix's own page index for this writer page, in the current view mode.
            int pageIndex = tablix.GetPage(this.CurrentPage - 1, this._viewMode);
            if ((this._viewMode == ReportItemViewMode.Print && tablix.PrintPageSizes == null) || (this._viewMode == ReportItemViewMode.Flow && tablix.FlowPageSizes == null))
                return;

            TablixPageInfo pageInfo = null;
            // parentWidth carries the parent's top offset. Adding the tablix's own top gives the
            // offset passed on to nested items.
            double parentTop = parentWidth;
            if (this._viewMode == ReportItemViewMode.Print)
            {
                pageInfo = tablix.PrintPageSizes[pageIndex];
                parentTop = parentTop + tablix.PrintPageInfo.ActualTop;
            }
            else
            {
                pageInfo = tablix.FlowPageSizes[pageIndex];
                parentTop = parentTop + tablix.FlowLayoutInfo.ActualTop;
            }
            // Nothing is written when the page has no rows, no columns or no size.
            if (pageInfo == null || pageInfo.ColumnIndices == null || pageInfo.Height <= 0 || pageInfo.Width <= 0 || pageInfo.RowIndices.Count <= 0 || pageInfo.ColumnIndices.Count <= 0)
                return;
            Syncfusion.DocIO.DLS.IWTable innerTable;
            if (cellValue.ParentModel != null && cellValue.CellInfo != null)
            {
                // For a tablix nested in a cell with cumulative expressions, the running row count
                // is set before evaluation. Rows past the detail start use this page's data index,
                // other rows on later pages the previous page's index, and the first page 0.
                if (cellValue.CellInfo.ItemModel.HasCumulative)
                {
                    double cumulativeCount = 0;

                    if (cellValue.EvalRowIndex > cellValue.ParentModel.DetailRowStartIndex)
                    {
                        cumulativeCount = pageInfo.CurrentPageDataIndex;
                    }
                    else if (pageIndex - 1 >= 0)
                    {
                        cumulativeCount = pageInfo.PreviousPageDataIndex;
                    }
                    tablix.Model.ExpressionEngine.CumulativeRowCount = cumulativeCount;
                }
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
             }
            // A top spacer separates the table from what came before, unless a trailing spacer is
            // already there.
            if (!_hasEndPara)
            {
                AppendParagraph(true, false);
            }
            innerTable = _pageSection.AddTable();
            innerTable.Rows.Clear();
            // One Word row per page row and one column per page column; the left indent puts the
            // table at the item's Left.
            innerTable.ResetCells(pageInfo.RowIndices.Count, pageInfo.ColumnIndices.Count);
            innerTable.TableFormat.Positioning.DistanceFromBottom = innerTable.TableFormat.Positioning.DistanceFromLeft = innerTable.TableFormat.Positioning.DistanceFromRight = innerTable.TableFormat.Positioning.DistanceFromTop = 0f;
            innerTable.TableFormat.LeftIndent = PixelToPoint(cellValue.Left);
            innerTable.TableFormat.Paddings.All = 0;
            innerTable.TableFormat.Borders.BorderType = Syncfusion.DocIO.DLS.BorderStyle.None;
            ApplyBorders(innerTable.TableFormat.Borders, tablix.BorderExpVal);
            // Covered ranges are spanning header regions for this page's rows and columns.
            // previousTop remembers how far through the list earlier rows have read.
            var ranges = tablix.GetCoveredCellRanges(pageInfo.RowIndices, pageInfo.ColumnIndices);
            int previousTop = -1;
            for (int k = 0; k < pageInfo.RowIndices.Count(); k++)
            {
                Syncfusion.DocIO.DLS.WTableRow row = innerTable.Rows[k];
                int rowIndex = pageInfo.RowIndices[k].Index, dataRowIndex = pageInfo.RowIndices[k].Index;
                List<CoveredCellRange> topHeaders = new List<CoveredCellRange>();
                if (ranges != null && ranges.Count > 0)
                {
                    // Ranges are read in order, and reading stops at the first one below this row,
                    // so the list must be ordered by Top. The matches are then sorted by Left for
                    // the column scan.
                    for (int m = previousTop + 1; m < ranges.Count; m++)
                    {
                        CoveredCellRange cellRange = ranges[m];
                        if (cellRange.Top == dataRowIndex)
                        {
                            topHeaders.Add(cellRange);
                            previousTop = m;
                        }
                        else if (cellRange.Top > dataRowIndex)
                            break;
                    }

                    if (topHeaders.Count > 0)
                        topHeaders.Sort((first, second) => first.Left.CompareTo(second.Left));
                }

                int previousLeft = -1;
                for (int j = 0; j < pageInfo.ColumnIndices.Count; j++)
                {
                    rowIndex = pageInfo.RowIndices[k].Index;
                    int columnIndex = pageInfo.ColumnIndices[j].Index;
                    // Each column takes its page width, converted to points.
                    row.Cells[j].Width = this.PixelToPoint(pageInfo.ColumnIndices[j].Size);
                    TablixCellInfo info = null;
                    // info stays null when the data row has no cell at this column.
                    if (columnIndex < tablix.Data[rowIndex].CellInfo.Count)
                        info = tablix.Data[rowIndex].CellInfo[columnIndex];
                    int columnSpan = 1;
                    int rowSpan = 1;
                    int widthCount = 0;
                    int heightCount = 0;
                    CoveredCellRange newTopHeader = null;
                    int left = pageInfo.ColumnIndices[j].Index;
                    // Empty and header cells may start a covered range at this column. The scan
                    // continues from previousLeft and keeps the last consecutive range whose Left
                    // equals this column.
                    if (info == null || info.IsHeader)
                    {
                        if (topHeaders.Count > 0)
                        {
                            for (int m = previousLeft + 1; m < topHeaders.Count; m++)
                            {
                                if (topHeaders[m].Left != left)
                                    break;
                                newTopHeader = topHeaders[m];
                                previousLeft = m;
                            }
                            if (newTopHeader != null)
                            {
                                // The range supplies the cell info and its size, and the row and
                                // column used for evaluation move to the range's own cell.
                                info = newTopHeader.CellInfo;
                                info.ItemModel.Height = newTopHeader.Height;
                                info.ItemModel.Width = newTopHeader.Width;
                                rowIndex = newTopHeader.CellRowIndex;
                                columnIndex = newTopHeader.CellColumnIndex;
                                if (newTopHeader.RowSpan > 1 && newTopHeader.ColumnSpan > 1)
                                {
                                    columnSpan = newTopHeader.ColumnSpan;
                                    rowSpan = newTopHeader.RowSpan;
                                }
                                else if (newTopHeader.RowSpan > 1)
                                {
                                    rowSpan = newTopHeader.RowSpan;
                                }
                                else if (newTopHeader.ColumnSpan > 1)
                                {
                                    columnSpan = newTopHeader.ColumnSpan;
                                }
                                // The range's spans are merged and bordered at once, then reset to
                                // 1 so the span logic below works from the cell info alone.
                                if (rowSpan > 1 || columnSpan > 1)
                                {
                                    ApplyMergeRange(k, j, k + rowSpan - 1, j + columnSpan - 1, innerTable);
                                    ApplyRangeBorders(innerTable, info.Border, k, j, k + rowSpan - 1, j + columnSpan - 1);
                                    rowSpan = columnSpan = 1;
                                }
                            }
                        }
                    }
                    if (info != null)
                    {
                        info.Evaluate(tablix, rowIndex, columnIndex);
                        // Column spans are clipped to the columns on this page. Counting stops at
                        // the page column whose Index is the span's last column, or after
                        // ColumnSpan steps. Example: page columns 3, 4 and 5 with a cell at 3 and
                        // ColumnSpan 2 stop at 4, giving 2.
                        if (info.ColumnSpan > 1)
                        {
                            int width = columnIndex + info.ColumnSpan - 1;
                            for (int cellIndex = j; cellIndex <= j + info.ColumnSpan - 1; cellIndex++)
                            {
                                widthCount = widthCount + 1;
                                if (pageInfo.ColumnIndices.Count > cellIndex && width == pageInfo.ColumnIndices[cellIndex].Index)
                                {
                                    break;
                                }
                            }
                        }
                        // Row spans are counted the same way against the page's rows.
                        if (info.RowSpan > 1)
                        {
                            int height = rowIndex + info.RowSpan - 1;
                            for (int cellIndex = k; cellIndex <= k + info.RowSpan - 1; cellIndex++)
                            {
                                heightCount = heightCount + 1;
                                if (pageInfo.RowIndices.Count > cellIndex && height == pageInfo.RowIndices[cellIndex].Index)
                                {
                                    break;
                                }
                            }
                        }
                        if (info.RowSpan > 1 && info.ColumnSpan > 1)
                        {
                            columnSpan = widthCount;
                            rowSpan = heightCount;
                        }
                        else if (info.RowSpan > 1)
                        {
                            rowSpan = heightCount;
                        }
                        else if (info.ColumnSpan > 1)
                        {
                            columnSpan = widthCount;
                        }
                        if (rowSpan > 1 || columnSpan > 1)
                        {
                            ApplyMergeRange(k, j, k + rowSpan - 1, j + columnSpan - 1, innerTable);
                            ApplyRangeBorders(innerTable, info.Border, k, j, k + rowSpan - 1, j + columnSpan - 1);
                        }
                        // A temporary cell model sized to the page cell carries the item through
                        // the normal dispatch. It is marked as a tablix child, so it draws into
                        // this Word cell and not into a new positioned table.
                        ReportItemCellModel cellModel = new ReportItemCellModel() { ReportItemModel = info.ItemModel, ModelType = info.ItemModel.ModelType, Width = pageInfo.ColumnIndices[j].Size, Height = pageInfo.RowIndices[k].Size };
                        this.ProcessReportItemModels(cellModel, innerTable, row.Cells[j], parentTop, true);
                        cellModel = null;

                        // Evaluated objects are released after each cell is written.
                        info.DisposeEvalObjects();
                    }
                }
                // The row height is the page row size in points, with the row height type from
                // WordOptions when it is set.
                row.Height = PixelToPoint(pageInfo.RowIndices[k].Size);
                if (this.WordOptions != null)
                    row.HeightType = this.WordOptions.RowHeightType;
            }
            // The table is closed with a bottom spacer, and _hasEndPara tells the section code not
            // to add another.
            AppendParagraph(false, false);
            _hasEndPara = true;
        }

        #endregion

        #region "Rectangle"
        private void DrawRectangleModel(ReportItemCellModel cellValue, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell tableCell, bool isTablixChild)
        {
            // Styles a rectangle or subreport written as a cell. Its border goes on a nested table
            // when child cell models were gathered, or on the cell itself when it has no children;
            // the background goes on the cell.
            if (cellValue.ReportItemModel != null && ReportModel.EnableVirtualEvaluation)
            {
                cellValue.ReportItemModel.Evaluate();
            }
            Syncfusion.DocIO.DLS.WTableCell rectangleTableCell = tableCell;
            IReportItemModeler itemModel = cellValue.ReportItemModel;
            ContainerItemModel rectangleModel = itemModel as ContainerItemModel;
            RectangleItemExpVal rectangleStyle = null;
            if (itemModel is RectangleModel)
            {
                rectangleStyle = (itemModel as RectangleModel).RectItemExpPro;
            }
            else if (itemModel is SubReportModel)
            {
                rectangleStyle = (itemModel as SubReportModel).SubReportItemExpVal;
            }

            if (rectangleModel.ReportItemModelers != null && rectangleModel.ReportItemModelers.Count > 0)
            {
                // _rowHeights is emptied before the container's child rows are computed.
                this._rowHeights.Clear();
                List<ReportItemCellModel> itemCellModels = new List<ReportItemCellModel>();
                if (rectangleModel.IsTablixChild && !rectangleModel.IsTablixInnerChild)
                {
                    itemCellModels = this.PopulateContainerChildModels(cellValue.Height);
                }
                if (itemCellModels.Count > 0)
                {
                    if (!isTablixChild)
                        rectangleTableCell = this.GetItemTableCell(innerTable, cellValue);
                    Syncfusion.DocIO.DLS.IWTable tbleRectangle = (rectangleTableCell as WTextBody).AddTable();
                    ApplyBorders(tbleRectangle.TableFormat.Borders, rectangleStyle.Border);
                }
            }
            else
            {
                ApplyBorders(rectangleTableCell.CellFormat.Borders, rectangleStyle.Border);
            }
            if (rectangleTableCell != null && !string.IsNullOrEmpty(rectangleStyle.BackgroundColor))
            {
                Color backColor = ConvertStringToColor(rectangleStyle.BackgroundColor);
                rectangleTableCell.CellFormat.BackColor = Color.FromArgb(backColor.R, backColor.G, backColor.B);
            }
        }

        private List<ReportItemCellModel> PopulateContainerChildModels(double containerHeight)
        {
            // Stores in _rowHeights the row heights that the layout helper computes for a
            // container of the given height, in container mode.
            List<ReportItemCellModel> itemCellModels = null;
            this._rowHeights = layoutHelper.UpdateModelTopValues(itemCellModels, this._updateSection, true, containerHeight);
            return itemCellModels;
        }

        #endregion

        #region "Custom Report Item and Image"
        private void DrawCustomReportItemModel(ReportItemCellModel cellValue, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell tableCell, bool isTablixChild)
        {
            // Writes a custom report item's image into its cell, shrunk to fit, with borders and
            // background.
            if (cellValue.ReportItemModel != null && ReportModel.EnableVirtualEvaluation)
            {
                cellValue.ReportItemModel.Evaluate();
            }
            // A top spacer paragraph is added to the body before the item.
            this.AppendParagraph(true, false);
            Syncfusion.DocIO.DLS.WTableCell customCell = tableCell;
            CustomReportItemModel customItem = cellValue.ReportItemModel as CustomReportItemModel;
            if (!isTablixChild)
                customCell = this.GetItemTableCell(innerTable, cellValue);
            if (customItem.ImageData != null)
            {
                this._paragraph = (customCell as WTextBody).AddParagraph();
                Syncfusion.DocIO.DLS.IWPicture picture = _paragraph.AppendPicture(customItem.ImageData);
                if (picture != null)
                {
                    // The limits are the item's own size inside a tablix and the cell size
                    // elsewhere, less 1 px. The picture is only shrunk, never enlarged.
                    float height = PixelToPoint((isTablixChild) ? customItem.Height - 1 : cellValue.Height - 1);
                    float width = PixelToPoint((isTablixChild) ? customItem.Width - 1 : cellValue.Width - 1);
                    if (picture.Height > height)
                    {
                        picture.Height = height;
                    }
                    if (picture.Width > width)
                    {
                        picture.Width = width;
                    }
                }
                if (customItem.ItemProperties != null)
                {
                    this.ApplyBorders(customCell.CellFormat.Borders, customItem.ItemProperties.Border);
                }
                // A rectangle container's border is applied after the item's own, so sides the
                // container sets replace the item's.
                if (customItem.ContainerModel != null && customItem.ContainerModel.ModelType == ModelType.RectangleModel)
                {
                    RectangleModel containermodel = customItem.ContainerModel as RectangleModel;
                    if (containermodel.RectItemExpPro != null && containermodel.RectItemExpPro.Border != null)
                    {
                        this.ApplyBorders(customCell.CellFormat.Borders, containermodel.RectItemExpPro.Border);
                    }
                }
                if (customItem.ItemProperties != null && customItem.ItemProperties.BackGroundColor != null)
                {
                    string backGroundColor = null;
                    backGroundColor = (string)customItem.ItemProperties.BackGroundColor;
                    Color backColor = ConvertStringToColor(backGroundColor);
                    if (backGroundColor != "Transparent")
                    {
                        customCell.CellFormat.BackColor = Color.FromArgb(backColor.R, backColor.G, backColor.B);
                    }
                }
            }
            if (cellValue.ReportItemModel.IsTablixChild && ReportModel.EnableVirtualEvaluation)
            {
                cellValue.ReportItemModel.DisposeEvalObjects();
            }
        }

        private void DrawImageModel(ReportItemCellModel cellValue, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell tableCell, bool isTablixChild)
        {
            // Writes an image item: resolves external images, decodes the data and places the
            // picture shrunk to fit, with rotation and borders.
            if (cellValue.ReportItemModel == null || (cellValue.ParentModel != null && cellValue.CellInfo != null))
            {
                cellValue.CellInfo.Evaluate(cellValue.ParentModel, cellValue.EvalRowIndex, cellValue.EvalColumnIndex);
            }
            AppendParagraph(true, false);
            Syncfusion.DocIO.DLS.WTableCell imageTableCell = tableCell;
            ImageModel image = cellValue.ReportItemModel as ImageModel;
            // External images come from ExternalImageDatas by item name when supplied, otherwise
            // from the URL. The result is stored on the model.
            if (image.ImageData == null && ReportUtil.IsExternalImage(image.ImageProperties.Value))
            {
                if (ExternalImageDatas != null && ExternalImageDatas.Count > 0 && ExternalImageDatas.Keys.Contains(image.Name))
                {
                    image.ImageData = ExternalImageDatas[image.Name];
                }
                else
                {
                    image.ImageData = GetImageDataFromUrl(image.ImageProperties.Value, image.Model.IsServerReport, image.Name, image.Model.ReportServerCredential);
                }
            }

            object imageData = image.ImageData;
            if (!isTablixChild)
                imageTableCell = this.GetItemTableCell(innerTable, cellValue);
            if (imageData != null)
            {
                Base64ImageConverter converter = new Base64ImageConverter();
                System.IO.Stream stream = null;
                // The base64 converter is tried first. On any failure the data goes through
                // BufferImage instead.
                try
                {
                    stream = converter.ConvertToImage(image.ImageData).StreamSource;
                }
                catch
                {
                    stream = BufferImage(image.ImageData).StreamSource;
                }
                _paragraph = (imageTableCell as WTextBody).AddParagraph();
                Syncfusion.DocIO.DLS.IWPicture picture=null;
                if (stream != null)
                {
                    // The picture is built from a Bitmap over the stream, and both are disposed
                    // once the picture is appended.
                    using (Bitmap bitmap = new Bitmap(stream))
                        picture= _paragraph.AppendPicture(bitmap);
                    stream.Dispose();
                }
                if (picture != null)
                {
                    // Each side is capped at the cell size less 1 px. Example: a 101 px cell caps
                    // the picture at 75 pt in each direction it exceeds.
                    float height = PixelToPoint(cellValue.Height - 1);
                    float width = PixelToPoint(cellValue.Width - 1);
                    if (picture.Height > height)
                    {
                        picture.Height = height;
                    }
                    if (picture.Width > width)
                    {
                        picture.Width = width;
                    }
                }

                if (image.ImageProperties != null)
                {
                    // A non-zero rotation angle from the image properties is applied to the
                    // picture.
                    int imageRotateAngle = ReportUtil.GetImageRotateAngle(image.ImageProperties.Angle);
                    if (imageRotateAngle != 0 && picture != null)
                    {
                        picture.Rotation = imageRotateAngle;
                    }
                    ApplyBorders(imageTableCell.CellFormat.Borders, image.ImageProperties.Border);
                }
                if (image.ContainerModel != null && image.ContainerModel.ModelType == ModelType.RectangleModel)
                {
                    RectangleModel containermodel = image.ContainerModel as RectangleModel;
                    if (containermodel.RectItemExpPro != null && containermodel.RectItemExpPro.Border != null)
                    {
                        this.ApplyBorders(imageTableCell.CellFormat.Borders, containermodel.RectItemExpPro.Border);
                    }
                }
                if (cellValue.ReportItemModel.IsTablixChild && ReportModel.EnableVirtualEvaluation)
                {
                    cellValue.ReportItemModel.DisposeEvalObjects();
                }
            }
        }

        #endregion

        #region "Line"
        private void DrawLineModel(ReportItemCellModel cellValue, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell tableCell, bool isTablixChild)
        {
            // Draws a line item as a single border of its cell: the left border when the cell is
            // taller than wide, otherwise the top border.
            if (cellValue.ReportItemModel != null && ReportModel.EnableVirtualEvaluation)
            {
                cellValue.ReportItemModel.Evaluate();
            }
            Syncfusion.DocIO.DLS.WTableCell lineCell = tableCell;
            if (!isTablixChild)
                lineCell = this.GetItemTableCell(innerTable, cellValue);
            LineModel line = cellValue.ReportItemModel as LineModel;
            Color drawingColor = ConvertStringToColor(line.LineProperties.LineColor);
            if (cellValue.Height > cellValue.Width)
            {
                lineCell.CellFormat.Borders.Left.BorderType = this.GetLineStyle(line.LineProperties.LineStyle);
                // A width of 1 px maps to 1 pt; other widths are converted at 0.75, for example 4
                // px to 3 pt.
                if (line.LineProperties.LineWidth == 1)
                {
                    lineCell.CellFormat.Borders.Left.LineWidth = 1f;
                }
                else
                {
                    lineCell.CellFormat.Borders.Left.LineWidth = (float)(line.LineProperties.LineWidth * 0.75);
                }
                lineCell.CellFormat.Borders.Left.Color = Color.FromArgb(drawingColor.R, drawingColor.G, drawingColor.B);
            }
            else
            {
                lineCell.CellFormat.Borders.Top.BorderType = this.GetLineStyle(line.LineProperties.LineStyle);
                // Horizontal lines thinner than 1 px are raised to 1 pt unless their style is
                // None.
                if (line.LineProperties.LineWidth == 1 || (!(line.LineProperties.LineStyle == LineStyle.None) && line.LineProperties.LineWidth < 1))
                {
                    lineCell.CellFormat.Borders.Top.LineWidth = 1f;
                }
                else
                {
                    lineCell.CellFormat.Borders.Top.LineWidth = (float)(line.LineProperties.LineWidth * 0.75);
                }
                lineCell.CellFormat.Borders.Top.Color = Color.FromArgb(drawingColor.R, drawingColor.G, drawingColor.B);
            }
        }
        #endregion

        #region "Error Model"
        private void ProcessErrorModel(ReportItemCellModel cellValue, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell cell, bool isTablixChild, Exception exception)
        {
            // Raises the report error event and writes a centred "#Error" marker on a pale red
            // background in the item's cell. The event details come from the caught exception or,
            // when there is none, from the model's error information.
            try
            {
                ReportErrorOccurredEventArgs eventArgs = null;
                IReportItemModeler reportModel = cellValue.ReportItemModel;
                if (exception != null)
                {
                    eventArgs = new ReportErrorOccurredEventArgs() { Exception = exception };
                }
                else if (reportModel != null && reportModel.ErrorInformation != null)
                {
                    eventArgs = new ReportErrorOccurredEventArgs()
                    {
                        Exception = reportModel.ErrorInformation.Exception,
                        Message = reportModel.ErrorInformation.Message,
                        ErrorCode = reportModel.ErrorInformation.Code,
                        MethodName = BoldReports.RDL.Internal.ReportUtil.MethodName,
                        ClassName = BoldReports.RDL.Internal.ReportUtil.ClassName,
                        ErrorDetail = reportModel.ErrorInformation.Detail
                    };
                }
                if (eventArgs != null)
                {
                    this.RaiseReportErrorOccurredEvent(eventArgs);
                }
                if (cellValue.ReportItemModel != null && ReportModel.EnableVirtualEvaluation)
                {
                    cellValue.ReportItemModel.Evaluate();
                }
                // Positioned items get a new cell; tablix children use the one they were given.
                if (!isTablixChild)
                    cell = this.GetItemTableCell(innerTable, cellValue);
                this._paragraph = (cell as WTextBody).AddParagraph();
                this._paragraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                cell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
                cell.CellFormat.BackColor = Color.FromArgb(251, 231, 233);
                Syncfusion.DocIO.DLS.IWTextRange range = _paragraph.AppendText("#Error");
                range.CharacterFormat.FontName = "Arial";
                // Arial at 14 px, which is 10.5 pt, in opaque red.
                range.CharacterFormat.FontSize = PixelToPoint(14);
                Color fntColor = ConvertStringToColor("Red");
                range.CharacterFormat.TextColor = Color.FromArgb(fntColor.R, fntColor.G, fntColor.B);
            }
            catch(Exception e)
            {
                // Failures while writing the marker are logged and swallowed, so the export
                // continues.
                RDL.Internal.ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "WORD Export", e, "ProcessErrorModel", "WordWriterAdv");
            }
        }
        #endregion

        #region "Gauge,Chart and Map"
        private void DrawGaugeModel(ReportItemCellModel cellValue, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell tableCell, bool isTablixChild)
        {
            // Writes a gauge as an image sized to its cell, or to its own size inside a tablix,
            // less 1 px, then applies the panel border.
            if (cellValue.ReportItemModel != null && ReportModel.EnableVirtualEvaluation)
            {
                cellValue.ReportItemModel.Evaluate();
            }
            Syncfusion.DocIO.DLS.WTableCell gaugeCell = tableCell;
            if (!isTablixChild)
                gaugeCell = this.GetItemTableCell(innerTable, cellValue);
            GaugeModel gaugeModel = cellValue.ReportItemModel as GaugeModel;
            // A prepared image stream is used when one is available; otherwise the gauge renders
            // its own.
            System.IO.Stream stream = GetModelImageStream(gaugeModel);
            if (stream == null)
            {
                stream = gaugeModel.GetImageStream();
            }
            if (stream != null)
            {
                _paragraph = (gaugeCell as WTextBody).AddParagraph();
                // The bitmap and stream are disposed right after the picture is appended.
                Bitmap bitmap = new Bitmap(stream);
                Syncfusion.DocIO.DLS.IWPicture picture = _paragraph.AppendPicture(bitmap);
                bitmap.Dispose();
                stream.Dispose();
                if (picture != null)
                {
                    if (!isTablixChild)
                    {
                        // Unlike image items, the picture is set to the full size on both sides,
                        // even when that enlarges it. Example: a 201 by 101 px cell gives 150 by
                        // 75 pt.
                        picture.Height = PixelToPoint(cellValue.Height - 1);
                        picture.Width = PixelToPoint(cellValue.Width - 1);
                    }
                    else
                    {
                        picture.Height = PixelToPoint(gaugeModel.Height - 1);
                        picture.Width = PixelToPoint(gaugeModel.Width - 1);
                    }
                }
            }
            if (gaugeModel.GaugePanelProperties != null)
            {
                this.ApplyBorders(gaugeCell.CellFormat.Borders, gaugeModel.GaugePanelProperties.Border);
            }
        }

        private void DrawChartModel(ReportItemCellModel cellValue, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell tableCell, bool isTablixChild)
        {
            // Chart counterpart of DrawGaugeModel: image from the prepared stream or from the
            // chart itself, sized to the cell less 1 px, then the chart border.
            if (cellValue.ReportItemModel != null && ReportModel.EnableVirtualEvaluation)
            {
                cellValue.ReportItemModel.Evaluate();
            }
            Syncfusion.DocIO.DLS.WTableCell chartCell = tableCell;
            if (!isTablixChild)
                chartCell = this.GetItemTableCell(innerTable, cellValue);
            ChartModel chartModel = cellValue.ReportItemModel as ChartModel;
            System.IO.Stream stream = GetModelImageStream(chartModel);
            if (stream == null)
            {
                stream = chartModel.GetImageStream();
            }
            if (stream != null)
            {
                _paragraph = (chartCell as WTextBody).AddParagraph();
                Bitmap bitmap = new Bitmap(stream);
                Syncfusion.DocIO.DLS.IWPicture picture = _paragraph.AppendPicture(bitmap);
                bitmap.Dispose();
                stream.Dispose();
                if (picture != null)
                {
                    if (!isTablixChild)
                    {
                        picture.Height = PixelToPoint(cellValue.Height - 1);
                        picture.Width = PixelToPoint(cellValue.Width - 1);
                    }
                    else
                    {
                        picture.Height = PixelToPoint(chartModel.Height - 1);
                        picture.Width = PixelToPoint(chartModel.Width - 1);
                    }
                }
            }
            if (chartModel.ChartProperties != null)
            {
                this.ApplyBorders(chartCell.CellFormat.Borders, chartModel.ChartProperties.Border);
            }
        }
        private void DrawMapModel(ReportItemCellModel cellValue, Syncfusion.DocIO.DLS.IWTable innerTable, Syncfusion.DocIO.DLS.WTableCell tableCell, bool isTablixChild)
        {
            // Map counterpart of DrawGaugeModel, taking the border from the map's properties.
            if (cellValue.ReportItemModel != null && ReportModel.EnableVirtualEvaluation)
            {
                cellValue.ReportItemModel.Evaluate();
            }
            Syncfusion.DocIO.DLS.WTableCell mapCell = tableCell;
            if (!isTablixChild)
                mapCell = this.GetItemTableCell(innerTable, cellValue);
            MapModel mapModel = cellValue.ReportItemModel as MapModel;
            System.IO.Stream stream = GetModelImageStream(mapModel);
            if (stream == null)
            {
                stream = mapModel.GetImageStream();
            }
            if (stream != null)
            {
                _paragraph = (mapCell as WTextBody).AddParagraph();
                Bitmap bitmap = new Bitmap(stream);
                Syncfusion.DocIO.DLS.IWPicture picture = _paragraph.AppendPicture(bitmap);
                bitmap.Dispose();
                stream.Dispose();
                if (picture != null)
                {
                    if (!isTablixChild)
                    {
                        picture.Height = PixelToPoint(cellValue.Height - 1);
                        picture.Width = PixelToPoint(cellValue.Width - 1);
                    }
                    else
                    {
                        picture.Height = PixelToPoint(mapModel.Height - 1);
                        picture.Width = PixelToPoint(mapModel.Width - 1);
                    }
                }
            }
            if (mapModel.MapProperties != null)
            {
                this.ApplyBorders(mapCell.CellFormat.Borders, mapModel.MapProperties.Border);
            }
        }

        #endregion
    }
}
