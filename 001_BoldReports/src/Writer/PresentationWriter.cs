/*
 * Renders a report into a PowerPoint presentation built with Syncfusion.Presentation, one slide
 * per print page. A Save overload evaluates the report and paginates it into a PageModelFactory,
 * then hands the factory to a fresh writer. That writer's ConvertToPPT adds a slide per page and
 * draws the page background, header, body (one or several columns) and footer. Each report item is
 * sent by model type to a Process method that places shapes, pictures or native tables at absolute
 * slide coordinates. Those coordinates come from a stack of parent offsets, where every Push plus
 * UpdateParentOffset must be matched by ClearParentOffset. Shared caches hold decoded images and
 * parsed colors.
 */
namespace BoldReports.Writer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Media.Imaging;
    using System.Diagnostics;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.Layout;
    using BoldReports.Web;
    using System.Linq;
    using System.Drawing;
    using Syncfusion.Presentation;
    using BoldReports.RDL.DOM;
    using System.Drawing.Imaging;
    using System.Globalization;
    using BoldReports.RDL.ItemModel;
    using System.Threading;
    using Image = System.Drawing.Image;

    /// <summary>
    /// Class for converting RDL layout to PowerPoint presentation document.
    /// </summary>
    public class PresentationWriter : WriterBase, IDisposable
    {
        /// <summary>
        /// Powerpoint presentation document.
        /// </summary>
        private IPresentation _document;

        /// <summary>
        /// Powerpoint presentation page.
        /// </summary>
        private ISlide _currentPage;

        /// <summary>
        /// Page Border.
        /// </summary>
        private BorderExpvalProperties _border;

        /// <summary>
        /// Parent offset.
        /// </summary>
        private float _parentX, _parentY;

        /// <summary>
        /// Parent offset.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823: Avoid unused private fields")]
        private double _parentLeft, _parentTop;

        /// <summary>
        /// Hold Parent item.
        /// </summary>
        private Stack<dynamic> _parentModel = new Stack<dynamic>();

        /// <summary>
        /// Page number used for powerpoint.
        /// </summary>
        private int _currentPageNumber;

        /// <summary>
        /// Page background image.
        /// </summary>
        private string _backgroundImage;

        /// <summary>
        /// Page background color name.
        /// </summary>
        private string _backColorname = string.Empty;

        /// <summary>
        /// Page Model.
        /// </summary>
        private PageModelFactory _pageModelFactory;

        /// <summary>
        /// Cache of colors parsed by GetColorFromHexa, keyed by the color name after
        /// ApplyFillColor's substitutions, so each distinct name is converted only once per writer.
        /// Dispose clears it and sets it to null.
        /// </summary>
        Dictionary<string, Color> colorValues = new Dictionary<string, Color>();

        /// <summary>
        /// Header offset.
        /// </summary>
        private double _headerOffset;

        /// <summary>
        /// True only while ProcessHeaderFooteritems runs for AddHeader or AddFooter. While it is
        /// set, every Process method and both offset helpers call GetMargin with page index 0
        /// rather than with the page the item falls on.
        /// </summary>
        private bool _IsHeaderFooterTemplate = false;
        /// <summary>
        /// Width of the printable area: page width minus the left and right margins, set once per
        /// conversion. The page, header, footer and single-column body rectangles all use it as
        /// their width, e.g. 816 - (48 + 48) = 720.
        /// </summary>
        private double _pageWidth;
        /// <summary>
        /// Decoded image streams keyed by embedded image name, or by an image value string.
        /// UpdateEmbeddedImages fills it, ApplyShapeStyle reads it for background fills and
        /// GetImageStream reads it for image items. ConvertToPPT creates it before the first
        /// UpdateEmbeddedImages call, which needs it to be non-null.
        /// </summary>
        private Dictionary<string, MemoryStream> _imageValues;

        /// <summary>
        /// Initializes a new instance of the PresentationWriter class.
        /// </summary>
        public PresentationWriter()
        {
            // Every constructor chains here, so DataSources is never null. While the collection
            // stays empty, UpdatePageModelLayout initialises the report without assigning data
            // sources or setting the RDLC flag.
            this.DataSources = new ReportDataSourceCollection();
        }

        /// <summary>
        /// Initializes a new instance of the PresentationWriter class.
        /// </summary>
        /// <param name="rdlFileName">RDL File Name.</param>
        public PresentationWriter(string rdlFileName)
            : this()
        {
            // Rejects a null or empty path. Unlike the stream constructors, this one only stores
            // the path and does not call LoadReport.
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }

            this.ReportPath = rdlFileName;
        }

        /// <summary>
        /// Initializes a new instance of the PresentationWriter class.
        /// </summary>
        /// <param name="rdlStream">RDL stream.</param>
        public PresentationWriter(Stream rdlStream)
            : this()
        {
            // A null or zero-length stream throws before anything is read. Reading Length and
            // setting Position both need a seekable stream.
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }

            // Rewinds so LoadReport reads the whole definition even if the caller already wrote to
            // or read from the stream.
            rdlStream.Position = 0;
            this.LoadReport(rdlStream);
        }

        /// <summary>
        /// Initializes a new instance of the PresentationWriter class.
        /// </summary>
        /// <param name="rdlFileName">RDL File Name.</param>
        /// <param name="reportDataSources">Report Datasource Collection.</param>
        public PresentationWriter(string rdlFileName, ReportDataSourceCollection reportDataSources)
            : this()
        {
            // Same path check as the single-argument constructor, plus a null check on the data
            // source collection. That collection replaces the empty one created by the chained
            // constructor.
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }

            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }

            this.ReportPath = rdlFileName;
            this.DataSources = reportDataSources;
        }

        /// <summary>
        /// Initializes a new instance of the PresentationWriter class.
        /// </summary>
        /// <param name="rdlStream">RDL stream.</param>
        /// <param name="reportDataSources">report Datasource Collection.</param>
        public PresentationWriter(Stream rdlStream, ReportDataSourceCollection reportDataSources)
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

            // The report is loaded before the data sources are assigned. The sources are only used
            // later, when UpdatePageModelLayout initialises the report during Save.
            rdlStream.Position = 0;
            this.LoadReport(rdlStream);
            this.DataSources = reportDataSources;
        }

        /// <summary>
        /// This method is to save PPT the result to file.
        /// </summary>
        /// <param name="fileName">PPT file name to be exported.</param>
        /// <param name="response">HttpResponse to be exported.</param>
        public void Save(string fileName, System.Web.HttpResponse response)
        {
            // Conversion runs on a dedicated thread while the caller blocks on Join, so
            // pptDocument is assigned before encryption and saving run on the calling thread.
            // Unlike Save(Stream), the progress-changed event is raised from inside the worker
            // thread.
            if (this.ReportModel.HasReport)
            {
                RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "PPT" });

                WriterProgressChangedEventArgs pptProgress = new WriterProgressChangedEventArgs() { Format = "PPT" };
                IPresentation pptDocument = null;
                // Maximum stack size in bytes for the worker thread (64 × 1024 × 1024), passed to
                // the Thread constructor. Rectangles, subreports and nested items are processed
                // recursively on this stack.
                int threadSize = 67108864;
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    RaiseWriterProgressChangedEvent(pptProgress);
                    PageModelFactory pageModelFactory = UpdatePageModelLayout(this.ReportModel);

                    // A fresh writer does the conversion, so its document, parent offset stack and
                    // caches start empty. It receives this instance's export images, license
                    // message, export settings and resources, and WireEvents and UnWireEvents
                    // bracket its conversion.
                    PresentationWriter pptWriter = new PresentationWriter();
                    this.WireEvents(pptWriter);
                    pptWriter.ExportImages = ExportImages;
                    pptWriter.licenseMessage = licenseMessage;
                    pptWriter.ExportSettings = this.ExportSettings;
                    pptWriter.ExportResources = this.ExportResources;
                    // ConvertToPPT returns the document it built. The lambda captures it so the
                    // calling thread can save it once Join returns.
                    pptDocument = pptWriter.ConvertToPPT(pageModelFactory, this.ReportModel);
                    this.UnWireEvents(pptWriter);
                }), threadSize);
                // SetApartmentState has to be called before Start. The worker runs in a
                // single-threaded apartment, and Join blocks until the conversion has finished.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
                // Encryption is applied after conversion and before saving, so the written output
                // is protected when a password is configured. The file name, automatic format and
                // HTTP response are then passed to the presentation's Save.
                SetDocumentSecurity(pptDocument);
                pptDocument.Save(fileName, FormatType.Automatic, response);
                RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs() { Format = "PPT" });

                // The document is disposed and closed only after the completed event has been
                // raised, so handlers of that event still run while it is open.
                pptDocument.Dispose();
                pptDocument.Close();
                pptDocument = null;
            }
            else
            {
                // Save needs a loaded report. When HasReport is false, it throws before any
                // progress event is raised.
                throw new Exception("Load the Report for PPT Writer");
            }
        }

        /// <summary>
        /// This method is to save PPT the result to file.
        /// </summary>
        /// <param name="fileName">PPT file name to be saved.</param>
        public void Save(string fileName)
        {
            // FileMode.Create truncates an existing file. The using block closes the file even if
            // conversion throws.
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                this.Save(stream);
            }
        }

        /// <summary>
        /// This method is to save the PPT result to stream.
        /// </summary>
        /// <param name="stream">stream where the result to be saved.</param>
        public void Save(Stream stream)
        {
            // Same pipeline as the response overload, but it runs on the calling thread, without
            // the enlarged stack or the STA apartment.
            if (this.ReportModel.HasReport)
            {
                RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "PPT" });

                WriterProgressChangedEventArgs pptProgress = new WriterProgressChangedEventArgs() { Format = "PPT" };
                RaiseWriterProgressChangedEvent(pptProgress);
                // Evaluation and print pagination happen here, once per Save, before the fresh
                // writer converts the result.
                PageModelFactory pageModelFactory = UpdatePageModelLayout(this.ReportModel);
                // Rewinds the target so the presentation is written from its start.
                stream.Position = 0;
                IPresentation pptDocument = null;
                PresentationWriter pptWriter = new PresentationWriter();
                this.WireEvents(pptWriter);
                pptWriter.ExportImages = ExportImages;
                pptWriter.licenseMessage = licenseMessage;
                pptWriter.ExportSettings = this.ExportSettings;
                pptWriter.ExportResources = this.ExportResources;
                pptDocument = pptWriter.ConvertToPPT(pageModelFactory, this.ReportModel);
                this.UnWireEvents(pptWriter);
                // Saving, the completed event and disposal happen only when conversion returned a
                // document. With no pages, the page loop never creates one.
                if (pptDocument != null)
                {
                    SetDocumentSecurity(pptDocument);
                    pptDocument.Save(stream);
                    RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs() { Format = "PPT" });

                    pptDocument.Dispose();
                    pptDocument.Close();
                    pptDocument = null;
                }
            }
            else
            {
                throw new Exception("Load the Report for PPT Writer");
            }
        }

        /// <summary>
        /// To use to clear the resources from PresentationWriter.
        /// </summary>
        public void Dispose()
        {
            // Disposes and closes the document if one is held. It then drops the style fields and
            // clears and nulls the parent stack, the image cache and the color cache.
            _backColorname = null;
            _backgroundImage = null;
            if (_document != null)
            {
                _document.Dispose();
                _document.Close();
                _document = null;
            }

            if (_currentPage != null)
            {
                _currentPage = null;
            }

            if (_border != null)
            {
                _border = null;
            }

            if (this._parentModel != null)
            {
                this._parentModel.Clear();
                this._parentModel = null;
            }

            if (this._imageValues != null)
            {
                this._imageValues.Clear();
                this._imageValues = null;
            }

            if (colorValues != null)
            {
                colorValues.Clear();
                colorValues = null;
            }
        }

        /// <summary>
        /// This method is to load the predefined layout and to organize with data for PPT generation.
        /// </summary>
        /// <param name="pageModelFactory">PageModelFactory for PPT generation.</param>
        /// <param name="reportModel">reportModel for PPT generation.</param>
        /// <returns>IPresentation</returns>
        internal IPresentation ConvertToPPT(PageModelFactory pageModelFactory, ReportModel reportModel)
        {
            // ProcessExportImages runs on the paginated factory first. The image cache is then
            // created if absent and filled with the report's embedded images, re-encoded as PNG,
            // before any slide refers to them.
            ProcessExportImages(pageModelFactory);
            if (_imageValues == null)
            {
                _imageValues = new Dictionary<string, MemoryStream>();
            }

            UpdateEmbeddedImages(reportModel);
            // Page count in print view. IsPrintMode is switched on before any layout is read, and
            // the page height and width become the size of every slide.
            int totalPages = pageModelFactory.GetOverallTotalPages(ReportItemViewMode.Print);
            pageModelFactory.IsPrintMode = true;
            double pageHeight = pageModelFactory.PageHeight;
            double pageWidth = pageModelFactory.PageWidth;
            double headerOffset = 0d;
            // Printable width shared by the page, header, footer and single-column body
            // rectangles, e.g. 816 - (48 + 48) = 720.
            _pageWidth = pageModelFactory.PageWidth - (pageModelFactory.Margin.Left + pageModelFactory.Margin.Right);
            // The header offset is recorded only when the report defines a header.
            // ProcessRectangleModel adds it to _parentTop for rectangles placed directly in tablix
            // cells.
            if (reportModel.Page.PageHeader != null)
            {
                headerOffset += pageModelFactory.HeaderHeight;
                _headerOffset = headerOffset;
            }

            // Stored so that ProcessGlobals, ProcessTable and ProcessRectangleModel can reach the
            // factory, its page count and its expression engine.
            this._pageModelFactory = pageModelFactory;
            for (int pageNumber = 0; pageNumber < totalPages; pageNumber++)
            {
                RaiseWriterPageProgressEvent(new WriterPageProgressEventArgs()
                { Format = "PPT", CurrentPage = pageNumber, TotalPageCount = totalPages, PreparationStage = "documentPreparation" });
                // The presentation is created lazily, when the first page is reached.
                if (_document == null)
                {
                    _document = Presentation.Create();
                }

                // Each print page becomes one blank slide. A4 is set as the size type, then the
                // height and width are overwritten with the report's page size.
                _currentPage = _document.Slides.Add(SlideLayoutType.Blank);

                _currentPage.SlideSize.Type = SlideSizeType.A4;
                _currentPage.SlideSize.Height = pageHeight;
                _currentPage.SlideSize.Width = pageWidth;
                // In a single-column layout, the page read here is the one at the loop index.
                ReportPageInfo printpage = pageModelFactory.PrintLayoutPageDictionary[pageNumber];

                // In a multi-column report each slide holds Columns consecutive layout pages, so
                // its first page sits at Columns × pageNumber. With 2 columns, slide 1 starts at
                // layout page 2. The key-count check keeps that index inside the dictionary.
                if (pageModelFactory.IsMultiColumnReport)
                {
                    _currentPageNumber = pageModelFactory.Columns * pageNumber;
                    if (pageModelFactory.PrintLayoutPageDictionary.Keys.Count > _currentPageNumber)
                    {
                        printpage = pageModelFactory.PrintLayoutPageDictionary[_currentPageNumber];
                    }
                }

                // After this increment, _currentPageNumber is one past the zero-based layout index
                // of the slide's first page. For single-column reports that is the one-based page
                // number. Every GetPage and GetMargin call uses _currentPageNumber - 1.
                _currentPageNumber++;

                // Pushes the top-left margin as the first parent offset, so the page background
                // and the header are placed inside the printable area. Margins of 48 and 48 give
                // _parentX = 48 and _parentY = 48.
                this._parentModel.Push(new PointF((float)pageModelFactory.Margin.Left, (float)pageModelFactory.Margin.Top));
                this.UpdateParentOffset();
                // Page background: a rectangle covering the printable area, using the report's
                // background color, border and image. Any exception while drawing it is swallowed,
                // so the rest of the slide is still produced.
                if (reportModel.ReportBehaviour != null)
                {
                    try
                    {
                        // The shared style fields are reset for each page, so values left by the
                        // previous slide's items cannot reach this rectangle.
                        _backgroundImage = null;
                        _backColorname = null;
                        _border = null;

                        // Printable height, e.g. 1056 - 48 - 48 = 960. With a 2-point border, half
                        // the thickness is removed, giving 959.
                        float height = (float)(pageModelFactory.PageHeight - pageModelFactory.Margin.Bottom - pageModelFactory.Margin.Top);

                        if (reportModel.ReportBehaviour.BackgroudColor != null)
                        {
                            _backColorname = reportModel.ReportBehaviour.BackgroudColor;
                        }

                        if (reportModel.ReportBehaviour.Border != null && reportModel.ReportBehaviour.Border.Default != null)
                        {
                            height = (float)(height - (reportModel.ReportBehaviour.Border.Default.Thickness / 2d));
                            _border = reportModel.ReportBehaviour.Border.Default;
                        }

                        IShape pageShape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, this._parentX, this._parentY, (float)this._pageWidth, height);

                        // Embedded images use the image name directly as the cache key. External
                        // ones go through GetImageData, which returns the value unchanged, so
                        // ApplyShapeStyle looks up both kinds in _imageValues.
                        if (!string.IsNullOrEmpty(reportModel.ReportBehaviour.ImageValue) && reportModel.ReportBehaviour.ImageSource == Source.Embedded)
                        {
                            _backgroundImage = reportModel.ReportBehaviour.ImageValue;
                        }
                        else if (!string.IsNullOrEmpty(reportModel.ReportBehaviour.ImageValue) && reportModel.ReportBehaviour.ImageSource == Source.External)
                        {
                            _backgroundImage = GetImageData(reportModel, reportModel.ReportBehaviour.ImageValue);
                        }

                        this.ApplyShapeStyle(pageShape, _backColorname, _border, _backgroundImage);
                    }
                    catch (Exception)
                    {
                    }
                }

                // The header is drawn while the margin offset is still on the stack, so header
                // items sit at the top margin.
                if (reportModel.Page.PageHeader != null)
                {
                    this.AddHeader(pageModelFactory, reportModel);
                }

                // Pops the margin offset, restoring _parentX and _parentY before the body pushes
                // its own origin.
                this.ClearParentOffset();

                // Each column body sits below the header and the top margin. It is shifted right
                // by the widths plus spacing of the columns before it: with 300-wide columns and a
                // spacing of 20, the second column starts at the left margin + 320. Indices past
                // the dictionary are skipped, so the last slide can hold fewer columns.
                if (pageModelFactory.IsMultiColumnReport)
                {
                    float columnLeftMargin = 0;
                    float columnSpacing = (float)pageModelFactory.ColumnSpacing;
                    int pageIndex = this._currentPageNumber - 1;
                    for (int index = pageIndex; index < pageIndex + pageModelFactory.Columns; index++)
                    {
                        if (pageModelFactory.PrintLayoutPageDictionary.Keys.Count > index)
                        {
                            ReportPageInfo page = pageModelFactory.PrintLayoutPageDictionary[index];
                            float columnWidth = (float)page.ColumnWidth;
                            RectangleF bound = new RectangleF((float)pageModelFactory.Margin.Left + columnLeftMargin, (float)pageModelFactory.HeaderHeight + (float)pageModelFactory.Margin.Top, (float)page.ColumnWidth, (float)page.Height);
                            AddBody(reportModel, page, bound);
                            columnLeftMargin = columnLeftMargin + columnWidth + columnSpacing;
                        }
                    }
                }
                else
                {
                    // The single-column body spans the printable width and the height of this
                    // layout page, and starts below the header.
                    RectangleF bound = new RectangleF(
                           (float)pageModelFactory.Margin.Left, // left
                           (float)pageModelFactory.HeaderHeight + (float)pageModelFactory.Margin.Top, // Top
                           (float)this._pageWidth, // Width
                           (float)printpage.Height); // Height
                    this.AddBody(reportModel, printpage, bound);
                }

                // The footer origin is the bottom of the printable area minus the footer height. A
                // page height of 1056, bottom margin of 48 and footer height of 96 give a top of
                // 912.
                if (reportModel.Page.PageFooter != null)
                {
                    float top = (float)(pageModelFactory.PageHeight - pageModelFactory.FooterHeight - pageModelFactory.Margin.Bottom);
                    this._parentModel.Push(new PointF((float)pageModelFactory.Margin.Left, top));
                    this.UpdateParentOffset();
                    this.AddFooter(pageModelFactory, reportModel);
                    this.ClearParentOffset();
                }
            }

            // When a license message is present, it is stored in the custom document property
            // BoldLicense.
            if (licenseMessage != null)
            {
                ICustomDocumentProperties customProperty = _document.CustomDocumentProperties;
                customProperty.Add("BoldLicense");
                customProperty["BoldLicense"].Value = licenseMessage;
            }

            return _document;
        }
        /// <summary>
        /// Append license message.
        /// </summary>
        /// <param name="slide">Slide.</param>
        private void AppendLicense(ISlide slide)
        {
            // Adds a full-width text box starting at half the slide height, rotated 315 degrees,
            // with the message in bold Arial in near-opaque black. The font size is 150 when the
            // message is exactly "Trial" and 100 otherwise. A null or empty message adds nothing.
            if (!string.IsNullOrEmpty(licenseMessage))
            {
                var licenseShape = slide.Shapes.AddTextBox(0, slide.SlideSize.Height/ 2, slide.SlideSize.Width, 150);
                licenseShape.ShapeName = "BoldLicense";
                licenseShape.Rotation = 315;
                licenseShape.TextBody.VerticalAlignment = VerticalAlignmentType.Middle;
                IParagraph paragraph = licenseShape.TextBody.AddParagraph(licenseMessage);
                paragraph.Font.Color.SystemColor = System.Drawing.Color.FromArgb(220,0, 0, 0);
                paragraph.Font.FontSize = licenseMessage == "Trial" ? 150 : 100;
                paragraph.Font.FontName = "Arial";
                paragraph.Font.Bold = true;
                paragraph.HorizontalAlignment = HorizontalAlignmentType.Center;
            }
        }

        /// <summary>
        /// Add Body.
        /// </summary>
        /// <param name="reportModel">Report model.</param>
        /// <param name="pageModel">Page model.</param>
        /// <param name="bound">Size value with location.</param>
        private void AddBody(ReportModel reportModel, ReportPageInfo pageModel, RectangleF bound)
        {
            // Pushes the body origin so every item on this layout page is placed relative to it.
            // The ClearParentOffset at the end pops it again.
            this._parentModel.Push(new PointF(bound.Left, (float)bound.Top));
            this.UpdateParentOffset();
            // The body background rectangle is added before any item, so the item shapes added
            // afterwards lie above it.
            if (reportModel.BodyBehaviour != null)
            {
                _backgroundImage = null;
                _border = null;
                _backColorname = null;
                if (reportModel.BodyBehaviour.BackgroudColor != null)
                {
                    _backColorname = reportModel.BodyBehaviour.BackgroudColor;
                }

                // Unlike the page, header and footer rectangles, the body rectangle keeps its full
                // height even when a border is set.
                if (reportModel.BodyBehaviour.Border != null && reportModel.BodyBehaviour.Border.Default != null)
                {
                    _border = reportModel.BodyBehaviour.Border.Default;
                }

                if (!string.IsNullOrEmpty(reportModel.BodyBehaviour.ImageValue) && reportModel.BodyBehaviour.ImageSource == Source.Embedded)
                {
                    _backgroundImage = reportModel.BodyBehaviour.ImageValue;
                }
                else if (!string.IsNullOrEmpty(reportModel.BodyBehaviour.ImageValue) && reportModel.BodyBehaviour.ImageSource == Source.External)
                {
                    _backgroundImage = GetImageData(reportModel, reportModel.BodyBehaviour.ImageValue);
                }

                var bodyShape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, bound.X, bound.Y, bound.Width, bound.Height);
                this.ApplyShapeStyle(bodyShape, _backColorname, _border, _backgroundImage);
            }

            // Each top-level item of this layout page is dispatched by type. Hidden or failing
            // items are handled inside ProcessReportItemModel.
            if (pageModel.ReportModelCollection != null)
            {
                foreach (IReportItemModeler itemModeler in pageModel.ReportModelCollection)
                {
                    this.ProcessReportItemModel(itemModeler);
                }
            }
            this.ClearParentOffset();
        }

        /// <summary>
        /// Add Footer.
        /// </summary>
        /// <param name="pageModelFactory">Page model factory.</param>
        /// <param name="report">Report model.</param>
        private void AddFooter(PageModelFactory pageModelFactory, ReportModel report)
        {
            // The footer is skipped when the report has neither a footer definition nor a footer
            // height. It is also skipped when HasHeaderFooter, given the current page number, the
            // page count and false for footer, rules it out for this page.
            if (((report.Page.PageFooter != null || pageModelFactory.FooterHeight > 0)
                && report.HasHeaderFooter(_currentPageNumber, pageModelFactory.PrintLayoutPageDictionary.Count, false)) == false)
            {
                return;
            }

            // A zero footer height draws nothing, neither the background nor the footer items.
            if (pageModelFactory.FooterHeight > 0)
            {
                if (report.FooterBehaviour != null)
                {
                    _backgroundImage = null;
                    _backColorname = null;
                    _border = null;
                    // The footer rectangle loses half the border thickness from its height, as the
                    // page rectangle does: 96 with a 4-point border becomes 94.
                    float footerHeight = (float)pageModelFactory.FooterHeight;
                    if (report.FooterBehaviour.BackgroudColor != null)
                    {
                        _backColorname = report.FooterBehaviour.BackgroudColor;
                    }

                    if (report.FooterBehaviour.Border != null && report.FooterBehaviour.Border.Default != null)
                    {
                        footerHeight = (float)(footerHeight - (report.FooterBehaviour.Border.Default.Thickness / 2d));
                        _border = report.FooterBehaviour.Border.Default;
                    }

                    IShape footerShape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, this._parentX, this._parentY, (float)this._pageWidth, (float)footerHeight);

                    if (!string.IsNullOrEmpty(report.FooterBehaviour.ImageValue) && report.FooterBehaviour.ImageSource == Source.Embedded)
                    {
                        _backgroundImage = report.FooterBehaviour.ImageValue;
                    }
                    else if (!string.IsNullOrEmpty(report.FooterBehaviour.ImageValue) && report.FooterBehaviour.ImageSource == Source.External)
                    {
                        _backgroundImage = GetImageData(report, report.FooterBehaviour.ImageValue);
                    }

                    this.ApplyShapeStyle(footerShape, _backColorname, _border, _backgroundImage);
                }

                // The flag is raised only around the item pass, so footer items and any parent
                // offsets pushed for them read their layout at page index 0.
                this._IsHeaderFooterTemplate = true;
                this.ProcessHeaderFooteritems(pageModelFactory, false);
                this._IsHeaderFooterTemplate = false;
            }
        }

        /// <summary>
        /// Add header.
        /// </summary>
        /// <param name="pageModelFactory">Page model factory.</param>
        /// <param name="report">Report model.</param>
        private void AddHeader(PageModelFactory pageModelFactory, ReportModel report)
        {
            // Works like AddFooter, but requires a header definition and passes true to
            // HasHeaderFooter. It draws at the top-margin offset that ConvertToPPT pushed.
            if (report.Page.PageHeader == null || report.HasHeaderFooter(_currentPageNumber, pageModelFactory.PrintLayoutPageDictionary.Count, true) == false)
            {
                return;
            }

            // A zero header height skips both the background rectangle and the header items.
            if (pageModelFactory.HeaderHeight > 0)
            {
                ISlide headerSlide = _currentPage;
                if (report.HeaderBehaviour != null)
                {
                    _backgroundImage = null;
                    _backColorname = null;
                    _border = null;
                    float headerHeight = (float)pageModelFactory.HeaderHeight;

                    if (report.HeaderBehaviour.BackgroudColor != null)
                    {
                        _backColorname = report.HeaderBehaviour.BackgroudColor;
                    }

                    if (report.HeaderBehaviour.Border != null && report.HeaderBehaviour.Border.Default != null)
                    {
                        headerHeight = (float)(headerHeight - (report.HeaderBehaviour.Border.Default.Thickness / 2d));
                        _border = report.HeaderBehaviour.Border.Default;
                    }

                    IShape headerShape = headerSlide.Shapes.AddShape(AutoShapeType.Rectangle, this._parentX, this._parentY, this._pageWidth, (float)headerHeight);

                    if (!string.IsNullOrEmpty(report.HeaderBehaviour.ImageValue) && report.HeaderBehaviour.ImageSource == Source.Embedded)
                    {
                        _backgroundImage = report.HeaderBehaviour.ImageValue;
                    }
                    else if (!string.IsNullOrEmpty(report.HeaderBehaviour.ImageValue) && report.HeaderBehaviour.ImageSource == Source.External)
                    {
                        _backgroundImage = GetImageData(report, report.HeaderBehaviour.ImageValue);
                    }

                    this.ApplyShapeStyle(headerShape, _backColorname, _border, _backgroundImage);
                }

                this._IsHeaderFooterTemplate = true;
                this.ProcessHeaderFooteritems(pageModelFactory, true);
                this._IsHeaderFooterTemplate = false;
            }
        }


        /// <summary>
        /// Decodes every embedded image of the given report with GDI+ and re-encodes it as PNG into
        /// a memory stream stored under the image name. Names already cached are skipped, so if a
        /// subreport has an image with the same name, the first one loaded stays. A failing image
        /// is logged and the rest still load, and a failure reading the image list is logged too.
        /// </summary>
        private void UpdateEmbeddedImages(ReportModel reportModel)
        {
            try
            {
                Dictionary<string, EmbeddedImageInfo> embeddedValues = reportModel.GetEmbeddedImageInfo();
                foreach (EmbeddedImageInfo embeddedImage in embeddedValues.Values)
                {
                    try
                    {
                        if (!_imageValues.ContainsKey(embeddedImage.Name))
                        {
                            Bitmap bitmap = new Bitmap(new MemoryStream(embeddedImage.Data));
                            MemoryStream memoryStream = new MemoryStream();
                            bitmap.Save(memoryStream, ImageFormat.Png);
                            _imageValues.Add(embeddedImage.Name, memoryStream);
                        }
                    }
                    catch (Exception exc)
                    {
                        ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0580", "PPT Export", exc, "UpdateEmbeddedImages", "PPTWriter");
                    }
                }
            }
            catch (Exception exc)
            {
                ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0580", "PPT Export", exc, "UpdateEmbeddedImages", "PPTWriter");
            }
        }

        /// <summary>
        /// Draws the image scaled onto a new bitmap whose size is truncated to whole pixels (120.7
        /// × 80.2 gives 120 × 80). It encodes the bitmap as BMP into a memory stream and builds the
        /// returned image from that stream.
        /// </summary>
        private Image ResizeImage(Image image, float newWidth, float newHeight)
        {
            Stream stream = new MemoryStream();
            Image thumb = new Bitmap((int)newWidth, (int)newHeight);
            Graphics graph = Graphics.FromImage(thumb);
            graph.DrawImage(image, 0, 0, (float)newWidth, (float)newHeight);
            thumb.Save(stream, ImageFormat.Bmp);
            return Image.FromStream(stream);
        }

        /// <summary>
        /// Create Header/Footer.
        /// </summary>
        /// <param name="PageModelFactory">Page Model Factory.</param>
        /// <param name="isHeader">is Header.</param>
        private void ProcessHeaderFooteritems(PageModelFactory PageModelFactory, bool isHeader)
        {
            // Chooses the header or footer item collection. It then asks the factory to lay that
            // collection out for the zero-based index of this slide's first layout page before any
            // item is drawn.
            ReportModelContentCollection reportElements = isHeader ? PageModelFactory.Model.HeaderReportItemModels : PageModelFactory.Model.FooterReportItemModels;

            if (reportElements != null)
            {
                PageModelFactory.UpdateHeaderFooterLayout(_currentPageNumber - 1, isHeader, ReportItemViewMode.Print);
                foreach (IReportItemModeler itemModeler in reportElements)
                {
                    Exception exception = null;
                    // Hidden items draw nothing. Visible items that have a recorded error, or
                    // whose rendering throws, are drawn as an error box instead.
                    if (!itemModeler.Hidden)
                    {
                        if (!itemModeler.HasError(itemModeler.ErrorInformation))
                        {
                            try
                            {
                                // Items with no height are skipped, except lines, which can be
                                // zero high. Only text boxes, rectangles, lines, images and custom
                                // items are drawn in headers and footers; other types pass
                                // silently.
                                if (itemModeler.Height > 0 || itemModeler.ModelType == ModelType.LineModel)
                                {
                                    switch (itemModeler.ModelType)
                                    {
                                        case ModelType.TextBoxModel:
                                            this.ProcessTextBox(itemModeler, null);
                                            break;
                                        case ModelType.RectangleModel:
                                            this.ProcessRectangleModel(itemModeler);
                                            break;
                                        case ModelType.LineModel:
                                            this.ProcessLineModel(itemModeler);
                                            break;
                                        case ModelType.ImageModel:
                                            this.ProcessImageModel(itemModeler);
                                            break;
                                        case ModelType.CustomReportItemModel:
                                            this.ProcessCustomReportItemModel(itemModeler);
                                            break;
                                    }
                                }

                                // After a successful or skipped item, this skips the error
                                // rendering below. Only the catch path and items with a recorded
                                // error reach ProcessErrorModel.
                                continue;
                            }
                            catch (Exception exc)
                            {
                                ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0580", "PPT Export", exc, "ProcessHeaderFooteritems", "PPTWriter");
                                exception = exc;
                            }
                        }

                        this.ProcessErrorModel(itemModeler, null, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Create Report Item Model.
        /// </summary>
        /// <param name="reportItemModel">Report item model to process.</param>
        private void ProcessReportItemModel(IReportItemModeler reportItemModel)
        {
            // Dispatches one body item by model type. Subreports are drawn as rectangles, unknown
            // types draw nothing, and hidden items return at once.
            if ((reportItemModel.Hidden))
            {
                return;
            }

            Exception exception = null;

            // Items with a recorded error skip rendering and go straight to the error box with a
            // null exception, so ProcessErrorModel reports the stored error information.
            if (((reportItemModel.HasError(reportItemModel.ErrorInformation)) == false))
            {
                try
                {
                    switch (reportItemModel.ModelType)
                    {
                        case ModelType.TextBoxModel:
                            this.ProcessTextBox(reportItemModel, null);
                            break;
                        case ModelType.ImageModel:
                            this.ProcessImageModel(reportItemModel);
                            break;
                        case ModelType.CustomReportItemModel:
                            this.ProcessCustomReportItemModel(reportItemModel);
                            break;
                        case ModelType.LineModel:
                            this.ProcessLineModel(reportItemModel);
                            break;
                        case ModelType.RectangleModel:
                        case ModelType.SubReportModel:
                            this.ProcessRectangleModel(reportItemModel);
                            break;
                        case ModelType.GaugeModel:
                            this.ProcessGaugeModel(reportItemModel);
                            break;
                        case ModelType.ChartModel:
                            this.ProcessChartModel(reportItemModel);
                            break;
                        case ModelType.TablixModel:
                            this.ProcessTable(reportItemModel, false);
                            break;
                        case ModelType.MapModel:
                            this.ProcessMapModel(reportItemModel);
                            break;
                        default: break;
                    }
                }
                catch (Exception exc)
                {
                    // An exception thrown during rendering is logged, then drawn as an error box
                    // that carries the exception. Shapes the failing method had already added stay
                    // on the slide.
                    ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0580", "PPT Export", exc, "ProcessReportItemModel", "PPTWriter");
                    exception = exc;
                    this.ProcessErrorModel(reportItemModel, null, exception);
                    return;
                }

                return;
            }

            this.ProcessErrorModel(reportItemModel, null, exception);
        }

        /// <summary>
        /// Create Table.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        /// <param name="isRecursive">is Recursive.</param>
        private ITable ProcessTable(IReportItemModeler reportItemModel, bool isRecursive)
        {
            // Finds the tablix's own page index for this slide and the visible row and column
            // indices on that page. If there are no print page sizes, or that page has no size,
            // rows or columns, nothing is drawn and null is returned.
            TablixModel table = reportItemModel as TablixModel;
            int currentPageNumber = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
            double tableLeft = 0d, tableTop = 0d, tableHeight, tableWidth;
            if (table.PrintPageSizes == null)
            {
                return null;
            }

            TablixPageInfo tablixPageInfo = table.PrintPageSizes[currentPageNumber];
            if (tablixPageInfo == null || tablixPageInfo.ColumnIndices == null || tablixPageInfo.Height <= 0 || tablixPageInfo.Width <= 0 || tablixPageInfo.RowIndices.Count <= 0 || tablixPageInfo.ColumnIndices.Count <= 0)
            {
                return null;
            }

            // A table nested in another tablix uses the position and size already set on its
            // model. A top-level table asks its layout for this page's margin box.
            if (table.IsTablixChild)
            {
                tableLeft = reportItemModel.Left;
                tableTop = reportItemModel.Top;
                tableHeight = reportItemModel.Height;
                tableWidth = reportItemModel.Width;
            }
            else
            {
                ReportItemLocationInfo coordinates = table.GetMargin(currentPageNumber, ReportItemViewMode.Print);
                tableLeft = coordinates.Left;
                tableTop = coordinates.Top;
                tableHeight = coordinates.Height;
                tableWidth = coordinates.Width;
            }

            int columnCount = tablixPageInfo.ColumnIndices.Count();
            int rowCount = tablixPageInfo.RowIndices.Count();
            double tableLocationLeft;
            double tableLocationTop;
            tableLocationLeft = tableLeft;
            tableLocationTop = tableTop;
            // A nested table gets the current parent offset added to its own position. A top-level
            // table gets the same offset added when its table shape is created.
            if (table.IsTablixChild && !isRecursive)
            {
                tableLocationLeft = tableLocationLeft + this._parentX;
                tableLocationTop = tableLocationTop + this._parentY;
            }

            ITable currentTable = null;

            if (table.IsTablixChild && !isRecursive)
            {
                currentTable = _currentPage.Shapes.AddTable(rowCount, columnCount, tableLocationLeft, tableLocationTop, tableWidth, tableHeight);
            }
            else
            {
                if (!table.IsTablixChild)
                {
                    currentTable = _currentPage.Shapes.AddTable(rowCount, columnCount, tableLocationLeft + this._parentX, tableLocationTop + this._parentY, tableWidth, tableHeight);
                }
            }

            // Covered ranges describe merged cells for the visible rows and columns.
            // lastRangeIndex lets each row resume scanning where the previous row stopped.
            List<CoveredCellRange> coveredRanges = table.GetCoveredCellRanges(tablixPageInfo.RowIndices, tablixPageInfo.ColumnIndices);
            int lastRangeIndex = -1;

            // Each visible row takes its height from the page's row entry. The entry's Index is
            // the row in the tablix data, which can differ from rowIndex.
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                IRow row = currentTable.Rows[rowIndex];
                row.Height = tablixPageInfo.RowIndices[rowIndex].Size;

                int coveredRowIndex = tablixPageInfo.RowIndices[rowIndex].Index;
                int actualRowIndex = tablixPageInfo.RowIndices[rowIndex].Index;
                List<CoveredCellRange> rowRanges = new List<CoveredCellRange>();

                if (coveredRanges != null && coveredRanges.Count > 0)
                {
                    // The scan relies on ranges being ordered by Top. Ranges that start on this
                    // data row are collected, and the first range that starts lower ends the scan.
                    for (int rangeIndex = lastRangeIndex + 1; rangeIndex < coveredRanges.Count; rangeIndex++)
                    {
                        CoveredCellRange range = coveredRanges[rangeIndex];
                        if (range.Top == actualRowIndex)
                        {
                            rowRanges.Add(range);
                            lastRangeIndex = rangeIndex;
                        }
                        else if (range.Top > actualRowIndex)
                        {
                            break;
                        }
                    }

                    if (rowRanges.Count > 0)
                    {
                        // Sorting the row's ranges by Left lets the column loop match them in a
                        // single forward pass.
                        rowRanges.Sort((first, second) => first.Left.CompareTo(second.Left));
                    }
                }

                int lastCellRangeIndex = -1;
                for (int colIndex = 0; colIndex < columnCount; colIndex++)
                {
                    // Reset for every column, because a covered range below may redirect it to the
                    // source row of a merge.
                    coveredRowIndex = tablixPageInfo.RowIndices[rowIndex].Index;

                    int coveredColumnIndex = tablixPageInfo.ColumnIndices[colIndex].Index;
                    TablixCellInfo cellInfo = null;
                    // A column index beyond the row's cells leaves cellInfo null. The
                    // covered-range lookup below may still supply one.
                    if (coveredColumnIndex < table.Data[coveredRowIndex].CellInfo.Count)
                    {
                        cellInfo = table.Data[coveredRowIndex].CellInfo[coveredColumnIndex];
                    }

                    // Column widths are set through each row's cell, so every row writes the same
                    // page column sizes.
                    row.Cells[colIndex].ColumnWidth = tablixPageInfo.ColumnIndices[colIndex].Size;

                    CoveredCellRange coveredRange = null;
                    int actualColumnIndex = tablixPageInfo.ColumnIndices[colIndex].Index;
                    // Empty positions and header cells may be the visible start of a merged cell.
                    // The range whose Left equals this data column then supplies the cell info and
                    // the merged size. It also supplies the source row and column used for
                    // evaluation and the PowerPoint cell's row and column spans.
                    if (cellInfo == null || cellInfo.IsHeader)
                    {
                        if (rowRanges.Count > 0)
                        {
                            // Consumes consecutive ranges that start at this column, and the last
                            // match wins. lastCellRangeIndex stops later columns from checking
                            // them again.
                            for (int cellRangeIndex = lastCellRangeIndex + 1; cellRangeIndex < rowRanges.Count; cellRangeIndex++)
                            {
                                if (rowRanges[cellRangeIndex].Left != actualColumnIndex)
                                {
                                    break;
                                }

                                coveredRange = rowRanges[cellRangeIndex];
                                lastCellRangeIndex = cellRangeIndex;
                            }

                            if (coveredRange != null)
                            {
                                cellInfo = coveredRange.CellInfo;
                                cellInfo.ItemModel.Height = coveredRange.Height;
                                cellInfo.ItemModel.Width = coveredRange.Width;
                                coveredRowIndex = coveredRange.CellRowIndex;
                                coveredColumnIndex = coveredRange.CellColumnIndex;
                                if (coveredRange.RowSpan > 1 && coveredRange.ColumnSpan > 1)
                                {
                                    row.Cells[colIndex].ColumnSpan = coveredRange.ColumnSpan;
                                    row.Cells[colIndex].RowSpan = coveredRange.RowSpan;
                                }
                                else if (coveredRange.RowSpan > 1)
                                {
                                    row.Cells[colIndex].RowSpan = coveredRange.RowSpan;
                                }
                                else if (coveredRange.ColumnSpan > 1)
                                {
                                    row.Cells[colIndex].ColumnSpan = coveredRange.ColumnSpan;
                                }
                            }
                        }
                    }

                    ICell cell = row.Cells[colIndex];
                    // Every cell starts with all four borders cleared to Color.Empty.
                    // ApplyCellStyle later sets the borders defined for the cell.
                    this.ApplyEmptyBorder(cell);

                    if (cellInfo != null)
                    {
                        // For items with cumulative aggregates, the expression engine gets a
                        // running row count before evaluation. Cells below the detail start row
                        // use the current page's data index, and the others use the previous
                        // page's.
                        if (cellInfo.ItemModel != null && cellInfo.ItemModel.HasCumulative)
                        {
                            double cumulativeRowCount = 0d;
                            if (coveredRowIndex > table.DetailRowStartIndex)
                            {
                                cumulativeRowCount = tablixPageInfo.CurrentPageDataIndex;
                            }
                            else
                            {
                                cumulativeRowCount = tablixPageInfo.PreviousPageDataIndex;
                            }

                            _pageModelFactory.Model.ExpressionEngine.CumulativeRowCount = cumulativeRowCount;
                        }

                        // Evaluates the cell item for its source row and column. After this, the
                        // item's Hidden flag, errors and content reflect the evaluated values.
                        cellInfo.Evaluate(table, coveredRowIndex, coveredColumnIndex);

                        if (!cellInfo.ItemModel.Hidden)
                        {
                            Exception exception = null;
                            if (!cellInfo.ItemModel.HasError(cellInfo.ItemModel.ErrorInformation))
                            {
                                try
                                {
                                    if (cellInfo.ItemModel.ModelType == ModelType.ImageModel)
                                    {
                                        Stream imageStream = null;
                                        ImageModel imageModel = (ImageModel)cellInfo.ItemModel;
                                        this.ApplyCellStyle(cell, cellInfo);
                                        // The image stream is fetched unless the image is a nested
                                        // SVG with non-empty byte data; in that case the cell
                                        // keeps only its borders. An image fills the cell as a
                                        // picture fill, re-encoded as PNG.
                                        if (!imageModel.IsTablixChild || imageModel.ImageFormat != ImageFormats.Svg || imageModel.ImageData == null || !(imageModel.ImageData is byte[]) || (imageModel.ImageData as byte[]).Length == 0)
                                        {
                                            imageStream = GetImageStream(imageModel);
                                        }

                                        if (imageStream != null)
                                        {
                                            cell.Fill.PictureFill.ImageBytes = this.ImageToByteArray(imageStream);
                                        }
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.CustomReportItemModel)
                                    {
                                        CustomReportItemModel customModel = (CustomReportItemModel)cellInfo.ItemModel;
                                        this.ApplyCellStyle(cell, cellInfo);
                                        if (customModel.ImageData != null)
                                        {
                                            cell.Fill.PictureFill.ImageBytes = customModel.ImageData;
                                        }
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.RectangleModel || cellInfo.ItemModel.ModelType == ModelType.SubReportModel)
                                    {
                                        // A rectangle in a cell is drawn as its own shape at the
                                        // cell's position: the table origin plus the sizes of all
                                        // earlier visible rows and columns. With a table top of
                                        // 100 and rows of 20 and 30, the third row's rectangle
                                        // starts at 150.
                                        float rectangleLeft = (float)tableLeft;
                                        float rectangleTop = (float)tableTop;
                                        for (int previousRow = 0; previousRow < rowIndex; previousRow++)
                                        {
                                            rectangleTop += (float)tablixPageInfo.RowIndices[previousRow].Size;
                                        }

                                        for (int previousColumn = 0; previousColumn < colIndex; previousColumn++)
                                        {
                                            rectangleLeft += (float)tablixPageInfo.ColumnIndices[previousColumn].Size;
                                        }

                                        // The computed position is stored on the item before
                                        // ProcessRectangleModel, which reads Top and Left for
                                        // tablix-child rectangles, and is written back afterwards.
                                        // The cell fill is then made fully transparent.
                                        double itemTop = cellInfo.ItemModel.Top = rectangleTop;
                                        double itemLeft = cellInfo.ItemModel.Left = rectangleLeft;
                                        this.ProcessRectangleModel(cellInfo.ItemModel);
                                        cellInfo.ItemModel.Top = itemTop;
                                        cellInfo.ItemModel.Left = itemLeft;
                                        this.ApplyCellStyle(cell, cellInfo);
                                        cell.Fill.SolidFill.Transparency = 100;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.TextBoxModel && !cellInfo.ItemModel.Hidden)
                                    {
                                        // A split text box loads the text part for the page it
                                        // falls on before rendering. Its text goes straight into
                                        // the cell's text body, and the cell fill takes the text
                                        // box background color.
                                        TextboxModel textboxModel = cellInfo.ItemModel as TextboxModel;
                                        if (textboxModel.IsMultiSplit)
                                        {
                                            int textPageNumber = textboxModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                                            textboxModel.UpdateSplitText(textPageNumber, ReportItemViewMode.Print);
                                        }

                                        this.ProcessTextBox(textboxModel, cell);
                                        this.ApplyCellStyle(cell, cellInfo);
                                        this.ApplyFillColor(textboxModel.TextBoxProperties.BackGroundColor, cell.Fill.SolidFill);
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.TablixModel && !cellInfo.ItemModel.Hidden)
                                    {
                                        // A nested tablix cell only receives borders and a fully
                                        // transparent fill here.
                                        this.ApplyCellStyle(cell, cellInfo);
                                        cell.Fill.SolidFill.Color.SystemColor = Color.Transparent;
                                        cell.Fill.SolidFill.Transparency = 100;
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.GaugeModel && !cellInfo.ItemModel.Hidden)
                                    {
                                        // Gauges and charts use the pre-exported image from
                                        // GetModelImageStream when there is one, and otherwise
                                        // render the model. The result becomes the cell's picture
                                        // fill.
                                        GaugeModel gaugeModel = cellInfo.ItemModel as GaugeModel;
                                        Stream gaugeStream = GetModelImageStream(gaugeModel);
                                        if (gaugeStream == null)
                                        {
                                            gaugeStream = gaugeModel.GetImageStream();
                                        }

                                        this.ApplyCellStyle(cell, cellInfo);
                                        if (gaugeStream != null)
                                        {
                                            cell.Fill.PictureFill.ImageBytes = this.ImageToByteArray(gaugeStream);
                                        }
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.ChartModel && !cellInfo.ItemModel.Hidden)
                                    {
                                        ChartModel chartModel = cellInfo.ItemModel as ChartModel;
                                        Stream chartStream = GetModelImageStream(chartModel);
                                        if (chartStream == null)
                                        {
                                            chartStream = chartModel.GetImageStream();
                                        }

                                        this.ApplyCellStyle(cell, cellInfo);
                                        if (chartStream != null)
                                        {
                                            cell.Fill.PictureFill.ImageBytes = this.ImageToByteArray(chartStream);
                                        }
                                    }
                                    else if (cellInfo.ItemModel.ModelType == ModelType.MapModel && !cellInfo.ItemModel.Hidden)
                                    {
                                        // A map cell gets its borders and picture only when the
                                        // map produced an image.
                                        MapModel mapModel = cellInfo.ItemModel as MapModel;
                                        Stream mapStream = null;
                                        mapStream = mapModel.GetImageStream();
                                        if (mapStream != null)
                                        {
                                            this.ApplyCellStyle(cell, cellInfo);
                                            cell.Fill.PictureFill.ImageBytes = this.ImageToByteArray(mapStream);
                                        }
                                    }
                                }
                                catch (Exception exc)
                                {
                                    ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0580", "PPT Export", exc, "ProcessTable", "PPTWriter");
                                    exception = exc;
                                }
                            }

                            // Errors recorded during evaluation, or an exception from the
                            // rendering above, replace the cell content with error text on a
                            // tinted fill.
                            if (cellInfo.ItemModel.HasError(cellInfo.ItemModel.ErrorInformation) || exception != null)
                            {
                                this.ProcessErrorModel(cellInfo.ItemModel, cell, exception);
                            }
                        }

                        // Spans are recounted with GetVisibleCellSpan against this page's row and
                        // column indices. rowSpan and cellSpan stay 0 when the cell spans only one
                        // row or column.
                        int cellSpan = 0, rowSpan = 0;
                        if (cellInfo.ColumnSpan > 1)
                        {
                            cellSpan = table.GetVisibleCellSpan(colIndex, tablixPageInfo.ColumnIndices, cellInfo.ColumnSpan);
                        }

                        if (cellInfo.RowSpan > 1)
                        {
                            rowSpan = table.GetVisibleCellSpan(rowIndex, tablixPageInfo.RowIndices, cellInfo.RowSpan);
                        }

                        // A column span that runs past the last column is clipped. With 5 columns,
                        // a cell at column 2 spanning 5 gets a span of 3, because the span is not
                        // smaller than the cell count. In the last column no span is applied.
                        int remainigColumns = columnCount - colIndex;

                        if (rowSpan > 1 && cellSpan > 1)
                        {
                            row.Cells[colIndex].ColumnSpan = cellSpan;
                            row.Cells[colIndex].RowSpan = rowSpan;
                        }
                        else if (rowSpan > 1)
                        {
                            row.Cells[colIndex].RowSpan = rowSpan;
                        }
                        else if (cellInfo.ColumnSpan > 1)
                        {

                            if (remainigColumns < cellSpan)
                            {
                                if (remainigColumns != 1)
                                {
                                    row.Cells[colIndex].ColumnSpan = cellSpan >= row.Cells.Count ? remainigColumns : cellSpan;
                                }
                            }
                            else
                            {
                                row.Cells[colIndex].ColumnSpan = cellSpan;
                            }
                        }

                        // Releases the values that Evaluate created, once the cell is finished.
                        cellInfo.DisposeEvalObjects();
                    }
                }
            }

            // Outer table borders: a side is drawn when its own border style is visible, or when
            // the default border is visible. Left and right go on the first and last cell of every
            // row; top and bottom go on every cell of the first and last row.
            if (table.BorderExpVal != null)
            {
                if (table.BorderExpVal.Default != null || table.BorderExpVal.LeftBorder != null || table.BorderExpVal.RightBorder != null || table.BorderExpVal.TopBorder != null || table.BorderExpVal.BottomBorder != null)
                {
                    // hasLeft and hasRight are reused further down for the top and bottom sides.
                    bool hasLeft = false, hasRight = false;
                    bool hasAll = (table.BorderExpVal.Default != null && table.BorderExpVal.Default.BorderStyle != BorderStyles.None
                                  && table.BorderExpVal.Default.BorderStyle != BorderStyles.NotSet);
                    hasLeft = table.BorderExpVal.LeftBorder != null && (table.BorderExpVal.LeftBorder.BorderStyle != BorderStyles.None
                                && table.BorderExpVal.LeftBorder.BorderStyle != BorderStyles.NotSet) ? true : hasAll;
                    hasRight = table.BorderExpVal.RightBorder != null && (table.BorderExpVal.RightBorder.BorderStyle != BorderStyles.None
                                && table.BorderExpVal.RightBorder.BorderStyle != BorderStyles.NotSet) ? true : hasAll;

                    foreach (Syncfusion.Presentation.IRow cellRow in currentTable.Rows)
                    {
                        if (hasLeft)
                        {
                            this.ApplyCellBorder(table.BorderExpVal.LeftBorder, table.BorderExpVal.Default, cellRow.Cells[0].CellBorders.BorderLeft);
                            // When a side border has no brush of its own, the default border's
                            // brush colors it.
                            if (table.BorderExpVal.LeftBorder != null && table.BorderExpVal.Default != null && string.IsNullOrEmpty(table.BorderExpVal.LeftBorder.BorderBrush))
                            {
                                this.ApplyFillColor(table.BorderExpVal.Default.BorderBrush, cellRow.Cells[0].CellBorders.BorderLeft.Fill.SolidFill);
                            }
                        }

                        if (hasRight)
                        {
                            this.ApplyCellBorder(table.BorderExpVal.RightBorder, table.BorderExpVal.Default, cellRow.Cells[cellRow.Cells.Count - 1].CellBorders.BorderRight);

                            if (table.BorderExpVal.RightBorder != null && table.BorderExpVal.Default != null && string.IsNullOrEmpty(table.BorderExpVal.RightBorder.BorderBrush))
                            {
                                this.ApplyFillColor(table.BorderExpVal.Default.BorderBrush, cellRow.Cells[cellRow.Cells.Count - 1].CellBorders.BorderRight.Fill.SolidFill);
                            }
                        }
                    }

                    hasLeft = (table.BorderExpVal.TopBorder != null && (table.BorderExpVal.TopBorder.BorderStyle != BorderStyles.None
                                && table.BorderExpVal.TopBorder.BorderStyle != BorderStyles.NotSet)) ? true : hasAll;
                    hasRight = (table.BorderExpVal.BottomBorder != null && (table.BorderExpVal.BottomBorder.BorderStyle != BorderStyles.None
                                                    && table.BorderExpVal.BottomBorder.BorderStyle != BorderStyles.NotSet)) ? true : hasAll;

                    if (hasLeft == true)
                    {
                        foreach (ICell cell in currentTable.Rows[0].Cells)
                        {
                            this.ApplyCellBorder(table.BorderExpVal.TopBorder, table.BorderExpVal.Default, cell.CellBorders.BorderTop);
                            if (table.BorderExpVal.TopBorder != null && table.BorderExpVal.Default != null && string.IsNullOrEmpty(table.BorderExpVal.TopBorder.BorderBrush))
                            {
                                this.ApplyFillColor(table.BorderExpVal.Default.BorderBrush, cell.CellBorders.BorderTop.Fill.SolidFill);
                            }
                        }
                    }

                    if (hasRight == true)
                    {
                        foreach (ICell cell in currentTable.Rows[currentTable.Rows.Count - 1].Cells)
                        {
                            this.ApplyCellBorder(table.BorderExpVal.BottomBorder, table.BorderExpVal.Default, cell.CellBorders.BorderBottom);
                            if (table.BorderExpVal.BottomBorder != null && table.BorderExpVal.Default != null && string.IsNullOrEmpty(table.BorderExpVal.BottomBorder.BorderBrush))
                            {
                                this.ApplyFillColor(table.BorderExpVal.Default.BorderBrush, cell.CellBorders.BorderBottom.Fill.SolidFill);
                            }
                        }
                    }

                    // HasHeaderRow is cleared only when a table border is defined.
                    currentTable.HasHeaderRow = false;
                }
            }

            return currentTable;
        }

        /// <summary>
        /// Create Rectangle Model.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        private void ProcessRectangleModel(IReportItemModeler reportItemModel)
        {
            // Draws a rectangle or a subreport frame, then its children. In headers and footers
            // the layout comes from page index 0. Elsewhere it comes from the item's page for this
            // slide, and a tablix child with no page falls back to the first page it belongs to.
            ContainerItemModel modeler = reportItemModel as ContainerItemModel;
            ReportItemLocationInfo elementLayout = null;
            RectangleItemExpVal rectElement = null;
            double top = 0, left = 0, height = 0, width = 0;

            if (this._IsHeaderFooterTemplate)
            {
                elementLayout = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
            }
            else
            {
                int currentPageNumber = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                if (currentPageNumber == -1 && modeler.IsTablixChild && !modeler.IsTablixInnerChild && modeler.PrintPageInfo != null && modeler.PrintPageInfo.BelongsTo != null)
                {
                    currentPageNumber = modeler.PrintPageInfo.BelongsTo.Values.First();
                }

                elementLayout = reportItemModel.GetMargin(currentPageNumber, ReportItemViewMode.Print);
            }

            if (elementLayout != null)
            {
                // Rectangles placed directly in a tablix cell use the Top and Left set by
                // ProcessTable. Those values are also stored in _parentTop and _parentLeft, with
                // the header height added to the top.
                if (modeler.IsTablixChild && !modeler.IsTablixInnerChild)
                {
                    top = this._parentTop = modeler.Top;
                    left = this._parentLeft = modeler.Left;
                    this._parentTop += this._headerOffset;
                }
                else
                {
                    top = elementLayout.Top;
                    left = elementLayout.Left;
                }

                height = elementLayout.Height;
                width = elementLayout.Width;
            }

            if (reportItemModel is RectangleModel)
            {
                rectElement = (reportItemModel as RectangleModel).RectItemExpPro;
            }
            else if (reportItemModel is SubReportModel)
            {
                // The subreport's embedded images are added to the shared cache before its
                // contents are drawn, so background fills can find them by name.
                SubReportModel subModel = reportItemModel as SubReportModel;
                rectElement = subModel.SubReportItemExpVal;
                this.UpdateEmbeddedImages(subModel.SubreportReportModel);
            }

            // The shape is added even when the item has no style properties, and in that case it
            // is left unstyled.
            IShape rectShape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, (float)(this._parentX + left), (float)(this._parentY + top), width, height);

            if (rectElement != null)
            {
                _backColorname = null;
                _border = null;
                _backgroundImage = null;
                if (rectElement.BackgroundColor != null)
                {
                    _backColorname = rectElement.BackgroundColor;
                }

                if (rectElement.Border != null && rectElement.Border.Default != null)
                {
                    _border = rectElement.Border.Default;
                }

                if (rectElement.BackgroundImage != null
                  && !string.IsNullOrEmpty(rectElement.BackgroundImage.Value)
                  && rectElement.BackgroundImage.Source == Source.Embedded)
                {
                    _backgroundImage = rectElement.BackgroundImage.Value;
                }
                else if (_pageModelFactory != null && _pageModelFactory.Model != null && rectElement.BackgroundImage != null && !string.IsNullOrEmpty(rectElement.BackgroundImage.Value) && rectElement.BackgroundImage.Source == Source.External)
                {
                    _backgroundImage = GetImageData(_pageModelFactory.Model, rectElement.BackgroundImage.Value);
                }

                ApplyShapeStyle(rectShape, _backColorname, _border, _backgroundImage);
            }

            // A subreport that returned no rows draws its no-row message inside its own frame. The
            // subreport is pushed as parent so the message is placed relative to it.
            if (modeler.ModelType == ModelType.SubReportModel && ((modeler as SubReportModel).NoRowItemModel != null))
            {
                this._parentModel.Push(reportItemModel);
                this.UpdateParentOffset();
                this.ProcessReportItemModel((modeler as SubReportModel).NoRowItemModel);
                this.ClearParentOffset();
            }

            // A rectangle inside a tablix cell has its own page factory. Its children come from
            // page 0 in headers and footers, from this slide's page if that key exists, or from
            // the first page when the rectangle repeats. They are drawn with the rectangle pushed
            // as parent.
            if (modeler.IsTablixChild && !reportItemModel.IsTablixInnerChild && modeler.ReportItemModelers.Count > 0)
            {
                ReportModelContentCollection models = null;
                if (this._IsHeaderFooterTemplate)
                {
                    models = modeler.PageModelFactory.PrintLayoutPageDictionary[0].ReportModelCollection;
                }
                else if (modeler.PageModelFactory.PrintLayoutPageDictionary.ContainsKey(_currentPageNumber - 1))
                {
                    models = modeler.PageModelFactory.PrintLayoutPageDictionary[_currentPageNumber - 1].ReportModelCollection;
                }
                else if (modeler.IsRepeat)
                {
                    models = modeler.PageModelFactory.PrintLayoutPageDictionary.First().Value.ReportModelCollection;
                }

                if (models != null && models.Count > 0)
                {
                    this._parentModel.Push(reportItemModel);
                    this.UpdateParentOffset();

                    foreach (IReportItemModeler rectangleItemCollection in models)
                    {
                        this.ProcessReportItemModel(rectangleItemCollection);
                    }

                    this.ClearParentOffset();
                }
            }
        }

        /// <summary>
        /// Create Line Model.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        private void ProcessLineModel(IReportItemModeler reportItemModel)
        {
            // Lines read their layout at the slide's page index directly rather than through
            // GetPage. Nothing is drawn without line properties.
            LineModel modeler = reportItemModel as LineModel;
            if (modeler.LineProperties != null)
            {
                double top = 0, left = 0, height = 0, width = 0;
                ReportItemLocationInfo linePoints = null;
                if (this._IsHeaderFooterTemplate)
                {
                    linePoints = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
                }
                else
                {
                    linePoints = reportItemModel.GetMargin(_currentPageNumber - 1, ReportItemViewMode.Print);
                }

                if (linePoints != null)
                {
                    top = linePoints.Top;
                    left = linePoints.Left;
                    // A zero height keeps the shape's height at 0 and instead moves the top down
                    // by the layout height. A zero width likewise moves the left edge.
                    if (reportItemModel.Height != 0)
                    {
                        height = linePoints.Height;
                    }
                    else
                    {
                        top += linePoints.Height; // For horizontal line.
                    }

                    if (reportItemModel.Width != 0)
                    {
                        width = linePoints.Width;
                    }
                    else
                    {
                        left += linePoints.Width; // For vertical line.
                    }
                }

                IShape line = _currentPage.Shapes.AddShape(AutoShapeType.Line, this._parentX + left, this._parentY + top, width, height);
                line.LineFormat.DashStyle = this.GetLineStyle(modeler.LineProperties.LineStyle);
                this.ApplyFillColor(modeler.LineProperties.LineColor, line.LineFormat.Fill.SolidFill);
                // A line width of 0 falls back to a 0.75-point weight.
                line.LineFormat.Weight = modeler.LineProperties.LineWidth == 0 ? 0.75 : modeler.LineProperties.LineWidth;
            }
        }

        /// <summary>
        /// Create Image Model.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        private void ProcessImageModel(IReportItemModeler reportItemModel)
        {
            // Places an image item at its layout box on this slide's page, or on page 0 in headers
            // and footers. Without a layout, the box is zero-sized at the parent origin.
            ImageModel imageModel = reportItemModel as ImageModel;
            double top = 0, left = 0, height = 0, width = 0;
            ReportItemLocationInfo modeler = null;
            if (this._IsHeaderFooterTemplate)
            {
                modeler = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
            }
            else
            {
                int currentPageNumber = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                modeler = reportItemModel.GetMargin(currentPageNumber, ReportItemViewMode.Print);
            }

            if (modeler != null)
            {
                top = modeler.Top;
                left = modeler.Left;
                height = modeler.Height;
                width = modeler.Width;
            }

            Stream imagestream = GetImageStream(imageModel);

            IPicture imagePicture = null;

            if (imagestream != null)
            {
                // With Uniform stretch, ReportUtil.GetImageAspectRatio receives the layout size
                // and may change it before the picture is added.
                LayoutSize imageSize = new LayoutSize(width, height);
                if (imageModel.ImageSize == ImageStretch.Uniform)
                {
                    ReportUtil.GetImageAspectRatio(imageModel.ImageData, imageModel, imageSize);
                }

                // SVG images with non-empty byte data are not added as pictures, so they get no
                // border or rotation either.
                if (imageModel.ImageFormat != ImageFormats.Svg || (imageModel.ImageData == null || !(imageModel.ImageData is byte[]) || ((byte[])imageModel.ImageData).Length == 0))
                {
                    imagePicture = _currentPage.Shapes.AddPicture(imagestream, this._parentX + left, this._parentY + top, imageSize.Width, imageSize.Height);
                }
            }

            if (imagePicture != null)
            {
                _border = null;

                // A non-zero rotation angle from the image properties is applied to the picture
                // shape.
                int angle = ReportUtil.GetImageRotateAngle(imageModel.ImageProperties.Angle);
                if (angle != 0)
                {
                    (imagePicture as IShape).Rotation = angle;
                }

                // With Uniform stretch, the border goes on a separate rectangle covering the full
                // layout box, because the picture may have been resized. Otherwise the border is
                // drawn on the picture's outline with round joins.
                if (imageModel.ImageProperties.Border != null && imageModel.ImageProperties.Border.Default != null
                    && imageModel.ImageProperties.Border.Default.BorderStyle != BorderStyles.None
                    && imageModel.ImageProperties.Border.Default.BorderStyle != BorderStyles.NotSet)
                {
                    //// Add rectangle for actual image
                    if (imageModel.ImageSize == ImageStretch.Uniform)
                    {
                        IShape headerShape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, this._parentX + left, this._parentY + top, width, height);
                        this.ApplyShapeStyle(headerShape, null, imageModel.ImageProperties.Border.Default, null);
                    }
                    else
                    {
                        //// Add border to image.
                        imagePicture.LineFormat.DashStyle = this.GetLineStyle(imageModel.ImageProperties.Border.Default.BorderStyle);
                        this.ApplyFillColor(imageModel.ImageProperties.Border.Default.BorderBrush, imagePicture.LineFormat.Fill.SolidFill);
                        imagePicture.LineFormat.Weight = imageModel.ImageProperties.Border.Default.Thickness;
                        imagePicture.LineFormat.LineJoinType = LineJoinType.Round;
                    }
                }
                else
                {
                    //// For no border.
                    imagePicture.LineFormat.Fill.SolidFill.Color.SystemColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Create Custom Report Item Model.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        private void ProcessCustomReportItemModel(IReportItemModeler reportItemModel)
        {
            // Draws a custom item as a picture of its image data at its layout box. The data is
            // first decoded by Base64ImageConverter, and BufferImage is tried when that throws.
            // Nothing is drawn without image data.
            CustomReportItemModel customReportItemModel = reportItemModel as CustomReportItemModel;
            double top = 0, left = 0, height = 0, width = 0;
            ReportItemLocationInfo modeler = null;
            if (this._IsHeaderFooterTemplate)
            {
                modeler = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
            }
            else
            {
                int currentPageNumber = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                modeler = reportItemModel.GetMargin(currentPageNumber, ReportItemViewMode.Print);
            }

            if (modeler != null)
            {
                top = modeler.Top;
                left = modeler.Left;
                height = modeler.Height;
                width = modeler.Width;
            }

            if (customReportItemModel.ImageData != null)
            {
                IPicture imagePicture = null;
                Stream imageData = null;
                try
                {
                    Base64ImageConverter converter = new Base64ImageConverter();
                    imageData = converter.ConvertToImage(customReportItemModel.ImageData).StreamSource;
                }
                catch
                {
                    // For SVG Images
                    BitmapImage imageStream = this.BufferImage(customReportItemModel.ImageData);
                    if (imageStream != null)
                    {
                        imageData = imageStream.StreamSource;
                    }
                }

                if (imageData != null)
                {
                    imagePicture = _currentPage.Shapes.AddPicture(imageData, this._parentX + left, this._parentY + top, width, height);
                }

                if (imagePicture != null)
                {
                    _border = null;
                    // A visible border style is drawn on the picture's outline; any other border
                    // leaves the outline transparent.
                    if (customReportItemModel.ItemProperties.Border != null && customReportItemModel.ItemProperties.Border.Default != null &&
                                    customReportItemModel.ItemProperties.Border.Default.BorderStyle != BorderStyles.None
                                    && customReportItemModel.ItemProperties.Border.Default.BorderStyle != BorderStyles.NotSet)
                    {
                        imagePicture.LineFormat.DashStyle = this.GetLineStyle(customReportItemModel.ItemProperties.Border.Default.BorderStyle);
                        this.ApplyFillColor(customReportItemModel.ItemProperties.Border.Default.BorderBrush, imagePicture.LineFormat.Fill.SolidFill);
                        imagePicture.LineFormat.Weight = customReportItemModel.ItemProperties.Border.Default.Thickness;
                        imagePicture.LineFormat.LineJoinType = LineJoinType.Round;
                    }
                    else
                    {
                        //// For no border.
                        imagePicture.LineFormat.Fill.SolidFill.Color.SystemColor = Color.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Create Error Model.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        /// <param name="cell">Cell.</param>
        /// <param name="exception">Exception.</param>
        private void ProcessErrorModel(IReportItemModeler reportItemModel, ICell cell, Exception exception)
        {
            // Raises the error event, then shows the error text either in the given table cell or
            // in a new rectangle at the item's position. The event carries the exception when one
            // is given, and otherwise the item's stored error information. With neither, the event
            // is raised with null arguments.
            try
            {
                ReportErrorOccurredEventArgs evtArgs = null;
                if (exception != null)
                {
                    evtArgs = new ReportErrorOccurredEventArgs
                    {
                        Exception = exception
                    };
                }
                else if (reportItemModel != null && reportItemModel.ErrorInformation != null)
                {
                    evtArgs = new ReportErrorOccurredEventArgs
                    {
                        Exception = reportItemModel.ErrorInformation.Exception,
                        Message = reportItemModel.ErrorInformation.Message,
                        ErrorCode = reportItemModel.ErrorInformation.Code,
                        MethodName = ReportUtil.MethodName,
                        ClassName = ReportUtil.ClassName,
                        ErrorDetail = reportItemModel.ErrorInformation.Detail
                    };
                }

                this.RaiseReportErrorOccurredEvent(evtArgs);
                ITextBody textBody = null;
                if (cell == null)
                {
                    // Without a cell, the box uses the item's layout for this page. When no layout
                    // exists, it uses the item's own top and actual size.
                    double bodyHeight, bodyWidth, top;
                    ReportItemLocationInfo coordinates = null;
                    if (this._IsHeaderFooterTemplate)
                    {
                        coordinates = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
                    }
                    else
                    {
                        int currentPageNumber = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                        coordinates = reportItemModel.GetMargin(currentPageNumber, ReportItemViewMode.Print);
                    }

                    if (coordinates != null)
                    {
                        top = coordinates.Top;
                        bodyWidth = coordinates.Width;
                        bodyHeight = coordinates.Height;
                    }
                    else
                    {
                        top = reportItemModel.Top;
                        bodyWidth = reportItemModel.ActualWidth;
                        bodyHeight = reportItemModel.ActualHeight;
                    }

                    // Line items use a fixed 80 × 30 box whatever their layout size.
                    if (reportItemModel.ModelType == ModelType.LineModel)
                    {
                        bodyHeight = 30;
                        bodyWidth = 80;
                    }

                    var headerShape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, this._parentX + coordinates.Left, this._parentY + top, bodyWidth, bodyHeight);

                    textBody = headerShape.TextBody;
                    ILineFormat headerLineFormat = headerShape.LineFormat;
                    // The box outline is made fully transparent and the fill is a light pink.
                    headerLineFormat.Fill.SolidFill.Transparency = 100;
                    headerLineFormat.Fill.SolidFill.Color.SystemColor = Color.Red;
                    headerShape.Fill.SolidFill.Color.SystemColor = Color.FromArgb(251, 231, 233);
                }
                else
                {
                    textBody = cell.TextBody;
                    cell.Fill.SolidFill.Color.SystemColor = Color.FromArgb(251, 231, 233);
                }

                if (textBody != null)
                {
                    // The message text comes from HasPerformanceError on the item and is centered
                    // in 14-point red Arial.
                    IParagraph paragraph = textBody.Paragraphs.Add();
                    ITextPart run = paragraph.AddTextPart();
                    textBody.VerticalAlignment = VerticalAlignmentType.Middle;
                    paragraph.HorizontalAlignment = HorizontalAlignmentType.Center;
                    run.Text = reportItemModel.HasPerformanceError();
                    run.Font.FontName = "Arial";
                    run.Font.Color.SystemColor = Color.Red;
                    run.Font.FontSize = 14;
                }
            }
            catch (Exception exc)
            {
                // Any failure while showing the error is logged and swallowed, so one broken item
                // does not end the export.
                ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0580", "PPT Export", exc, "ProcessErrorModel", "PPTWriter");
            }
        }      

        /// <summary>
        /// Create Gauge Model.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        private void ProcessGaugeModel(IReportItemModeler reportItemModel)
        {
            // Uses the pre-exported gauge image when GetModelImageStream has one, and otherwise
            // renders the gauge model. The panel background color is drawn as a rectangle beneath
            // the picture, both at the layout box for this slide's page index.
            GaugeModel gaugeModel = reportItemModel as GaugeModel;
            Stream stream = GetModelImageStream(gaugeModel);
            if (stream == null)
            {
                stream = gaugeModel.GetImageStream();
            }

            if (stream != null)
            {
                ReportItemLocationInfo modeler = reportItemModel.GetMargin(_currentPageNumber - 1, ReportItemViewMode.Print);
                IPicture gaugePicture = null;
                var gaugePanelShape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, this._parentX + modeler.Left, this._parentY + modeler.Top, modeler.Width, modeler.Height);

                if (gaugeModel.GaugePanelProperties.BackgroundColor != null)
                {
                    this.ApplyFillColor(gaugeModel.GaugePanelProperties.BackgroundColor, gaugePanelShape.Fill.SolidFill);
                }

                if (modeler != null)
                {
                    gaugePicture = _currentPage.Shapes.AddPicture(stream, this._parentX + modeler.Left, this._parentY + modeler.Top, modeler.Width, modeler.Height);
                }

                if (gaugePicture != null)
                {
                    if (gaugeModel.GaugePanelProperties.Border != null && gaugeModel.GaugePanelProperties.Border.Default != null &&
                                    gaugeModel.GaugePanelProperties.Border.Default.BorderStyle != BorderStyles.None
                                    && gaugeModel.GaugePanelProperties.Border.Default.BorderStyle != BorderStyles.NotSet)
                    {
                        gaugePicture.LineFormat.DashStyle = this.GetLineStyle(gaugeModel.GaugePanelProperties.Border.Default.BorderStyle);
                        this.ApplyFillColor(gaugeModel.GaugePanelProperties.Border.Default.BorderBrush, gaugePicture.LineFormat.Fill.SolidFill);
                        gaugePicture.LineFormat.Weight = gaugeModel.GaugePanelProperties.Border.Default.Thickness;
                        gaugePicture.LineFormat.LineJoinType = LineJoinType.Round;
                    }
                    else
                    {
                        //// For no border.
                        gaugePicture.LineFormat.Fill.SolidFill.Color.SystemColor = Color.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Create chart model.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        private void ProcessChartModel(IReportItemModeler reportItemModel)
        {
            // Takes images in the same order as gauges, but draws no background rectangle. The
            // picture is added only when a layout exists.
            ChartModel chartModel = reportItemModel as ChartModel;
            Stream stream = GetModelImageStream(chartModel);
            if (stream == null)
            {
                stream = chartModel.GetImageStream();
            }

            if (stream != null)
            {
                ReportItemLocationInfo modeler = reportItemModel.GetMargin(_currentPageNumber - 1, ReportItemViewMode.Print);
                IPicture chartPicture = null;

                if (modeler != null)
                {
                    chartPicture = _currentPage.Shapes.AddPicture(stream, this._parentX + modeler.Left, this._parentY + modeler.Top, modeler.Width, modeler.Height);
                }

                if (chartPicture != null)
                {
                    if (chartModel.ChartProperties.Border != null && chartModel.ChartProperties.Border.Default != null &&
                                    chartModel.ChartProperties.Border.Default.BorderStyle != BorderStyles.None
                                    && chartModel.ChartProperties.Border.Default.BorderStyle != BorderStyles.NotSet)
                    {
                        chartPicture.LineFormat.DashStyle = this.GetLineStyle(chartModel.ChartProperties.Border.Default.BorderStyle);
                        this.ApplyFillColor(chartModel.ChartProperties.Border.Default.BorderBrush, chartPicture.LineFormat.Fill.SolidFill);
                        chartPicture.LineFormat.Weight = chartModel.ChartProperties.Border.Default.Thickness;
                        chartPicture.LineFormat.LineJoinType = LineJoinType.Round;
                    }
                    else
                    {
                        //// For no border.
                        chartPicture.LineFormat.Fill.SolidFill.Color.SystemColor = Color.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Create map model.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        private void ProcessMapModel(IReportItemModeler reportItemModel)
        {
            MapModel mapModel = reportItemModel as MapModel;
            Stream mapImage = null;

            // We have already get map image stream and kept the image streams value in ExportImage collection. (In case of exportImage we are getting map image stream only in the case of exportimage
            // if we are getting image stream in normal case we will get different image instance value which leads to different image keys.)
            if (this.ExportImages != null && this.ExportImages.Count > 0)
            {
                mapImage = GetModelImageStream(mapModel);
            }
            else
            {
                mapImage = mapModel.GetImageStream();
            }

            // The picture uses the map's layout box on this slide's page and gets the map border,
            // or a transparent outline when no visible border is set.
            if (mapImage != null)
            {
                ReportItemLocationInfo modeler = reportItemModel.GetMargin(_currentPageNumber - 1, ReportItemViewMode.Print);
                IPicture mapPicture = null;
                if (modeler != null)
                {
                    mapPicture = _currentPage.Shapes.AddPicture(mapImage, this._parentX + modeler.Left, this._parentY + modeler.Top, modeler.Width, modeler.Height);
                }

                if (mapPicture != null)
                {
                    if (mapModel.MapProperties.Border != null && mapModel.MapProperties.Border.Default != null &&
                                    mapModel.MapProperties.Border.Default.BorderStyle != BorderStyles.None
                                    && mapModel.MapProperties.Border.Default.BorderStyle != BorderStyles.NotSet)
                    {
                        mapPicture.LineFormat.DashStyle = this.GetLineStyle(mapModel.MapProperties.Border.Default.BorderStyle);
                        this.ApplyFillColor(mapModel.MapProperties.Border.Default.BorderBrush, mapPicture.LineFormat.Fill.SolidFill);
                        mapPicture.LineFormat.Weight = mapModel.MapProperties.Border.Default.Thickness;
                        mapPicture.LineFormat.LineJoinType = LineJoinType.Round;
                    }
                    else
                    {
                        //// For no border.
                        mapPicture.LineFormat.Fill.SolidFill.Color.SystemColor = Color.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Create Text box.
        /// </summary>
        /// <param name="reportItemModel">Report item model.</param>
        /// <param name="cell">Cell.</param>
        private void ProcessTextBox(IReportItemModeler reportItemModel, ICell cell)
        {
            // Writes a text box either into a table cell's text body or into a new rectangle on
            // the slide. Nothing happens when the model has no text box properties.
            TextboxModel modeler = reportItemModel as TextboxModel;
            ITextBody textBody = null;
            if (modeler.TextBoxProperties != null)
            {
                // A free-standing text box resets the shared style fields and works out its box.
                // It uses page 0 in headers and footers, and the model's own size at the parent
                // origin for a no-row message. Otherwise it uses the layout of the item's page,
                // with the first page it belongs to as a fallback for a tablix child.
                if (cell == null)
                {
                    _backColorname = null;
                    _border = null;
                    _backgroundImage = null;
                    double top = 0, left = 0, height = 0, width = 0;
                    ReportItemLocationInfo coordinates = null;
                    if (this._IsHeaderFooterTemplate)
                    {
                        coordinates = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
                    }
                    else if (modeler.IsNoRowMessage)
                    {
                        height = modeler.Height;
                        width = modeler.Width;
                    }
                    else
                    {
                        int currentPageNumber = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                        if (currentPageNumber == -1 && modeler.IsTablixChild && !modeler.IsTablixInnerChild && modeler.PrintPageInfo != null && modeler.PrintPageInfo.BelongsTo != null)
                        {
                            currentPageNumber = modeler.PrintPageInfo.BelongsTo.Values.First();
                        }

                        coordinates = reportItemModel.GetMargin(currentPageNumber, ReportItemViewMode.Print);

                        // A split text box loads its text part for this page before the runs are
                        // read.
                        if (modeler.IsMultiSplit)
                        {
                            modeler.UpdateSplitText(currentPageNumber, ReportItemViewMode.Print);
                        }
                    }

                    if (coordinates != null)
                    {
                        top = coordinates.Top;
                        left = coordinates.Left;
                        height = coordinates.Height;
                        width = coordinates.Width;
                    }

                    var textShape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, this._parentX + left, this._parentY + top, width, height);

                    if (modeler.TextBoxProperties.BackGroundColor != null)
                    {
                        _backColorname = modeler.TextBoxProperties.BackGroundColor;
                    }

                    // No-row messages are drawn without a border. Text boxes only apply background
                    // images that are embedded.
                    if (modeler.TextBoxProperties.Border != null && modeler.TextBoxProperties.Border.Default != null && !modeler.IsNoRowMessage)
                    {
                        _border = modeler.TextBoxProperties.Border.Default;
                    }

                    if (modeler.ReportItem.Style?.BackgroundImage != null
                      && !string.IsNullOrEmpty(modeler.ReportItem.Style.BackgroundImage.Value)
                      && modeler.ReportItem.Style.BackgroundImage.Source == Source.Embedded)
                    {
                        _backgroundImage = modeler.ReportItem.Style.BackgroundImage.Value;
                    }

                    this.ApplyShapeStyle(textShape, _backColorname, _border, _backgroundImage);
                    textBody = textShape.TextBody;
                }
                else
                {
                    textBody = cell.TextBody;
                }

                if (textBody != null)
                {
                    // Split boxes use the per-page paragraphs and padding. HideDuplicate
                    // suppresses all the text but still lets the padding be applied.
                    List<ParagraphExpval> paraValues = modeler.IsMultiSplit ? modeler.SplitParaExpVal : modeler.ParaExpval;
                    if (paraValues != null && !(modeler.TextBoxProperties.HideDuplicate))
                    {
                        // A hyperlink on a run takes precedence over the text box's own hyperlink,
                        // which otherwise applies to every run.
                        bool isHyperLink = modeler.TextBoxProperties != null && modeler.TextBoxProperties.ItemActionInfo != null && modeler.TextBoxProperties.ItemActionInfo.Hyperlink != null;
                        foreach (ParagraphExpval paraExpval in paraValues)
                        {
                            IParagraph paragraph = textBody.Paragraphs.Add();
                            foreach (TextRunExpval runExpval in paraExpval.Runs)
                            {
                                ITextPart textpart = paragraph.AddTextPart();
                                // Each run is formatted with its format string and language.
                                // ProcessGlobals then substitutes the page globals and normalises
                                // tabs and line breaks.
                                textpart.Text = modeler.Model.ExpressionEngine.GetFormattedText(modeler.IsMultiSplit ? runExpval.SplitText : runExpval.Text, runExpval.Style.Format, runExpval.Style.Language);
                                textpart.Text = this.ProcessGlobals(textpart.Text);
                                if (runExpval.ActionInfoExpVal != null && !string.IsNullOrEmpty(runExpval.ActionInfoExpVal.Hyperlink))
                                {
                                    textpart.SetHyperlink(runExpval.ActionInfoExpVal.Hyperlink);
                                }
                                else if (isHyperLink)
                                {
                                    textpart.SetHyperlink(modeler.TextBoxProperties.ItemActionInfo.Hyperlink);
                                }

                                this.ApplyTextFont(textpart.Font, runExpval);
                            }

                            // Horizontal alignment is set per paragraph. Vertical alignment is set
                            // again on the shared text body for each paragraph, from the same text
                            // box value.
                            this.ApplyTextAlignment(textBody, paragraph, paraExpval.TextAlignment, modeler.TextBoxProperties.VerticalAlignment);
                        }
                    }

                    ThicknessExpval padding = modeler.IsMultiSplit ? modeler.SplitPadding : modeler.TextBoxProperties.Padding;
                    if (padding != null)
                    {
                        textBody.MarginTop = padding.Top;
                        textBody.MarginBottom = padding.Bottom;
                        textBody.MarginLeft = padding.Left;
                        textBody.MarginRight = padding.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Sets document security.
        /// </summary>
        /// <param name="pptDocument">Document.</param>
        private void SetDocumentSecurity(IPresentation pptDocument)
        {
            // Encrypts the presentation with the PPT options password. Nothing happens without
            // options or with an empty password.
            if (pptDocument != null && this.PPTOptions != null && !string.IsNullOrEmpty(this.PPTOptions.EncryptionPassword))
            {
                pptDocument.Encrypt(this.PPTOptions.EncryptionPassword);
            }
        }

        /// <summary>
        /// Update parents offset.
        /// </summary>
        private void UpdateParentOffset()
        {
            // Adds the top entry of the parent stack to the running offset. A PointF adds its X
            // and Y. A report item adds its own Top and Left when it is a tablix child or has no
            // layout, and otherwise its layout box for this page (page 0 in headers and footers).
            // Example: body origin (48, 144) plus a rectangle at (10, 20) gives (58, 164).
            object modeler = this._parentModel.Peek();
            double top = 0, left = 0;
            if (modeler is IReportItemModeler)
            {
                IReportItemModeler tmpModeler = (IReportItemModeler)modeler;
                ReportItemLocationInfo elementLayout = null;
                if (this._IsHeaderFooterTemplate)
                {
                    elementLayout = tmpModeler.GetMargin(0, ReportItemViewMode.Print);
                }
                else
                {
                    int currentPageNumber = tmpModeler.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                    elementLayout = tmpModeler.GetMargin(currentPageNumber, ReportItemViewMode.Print);
                }

                if (elementLayout != null)
                {
                    if (tmpModeler.IsTablixChild)
                    {
                        top = tmpModeler.Top;
                        left = tmpModeler.Left;
                    }
                    else
                    {
                        top = elementLayout.Top;
                        left = elementLayout.Left;
                    }
                }
                else
                {
                    top = tmpModeler.Top;
                    left = tmpModeler.Left;
                }
            }
            else
            {
                PointF point = (PointF)modeler;

                left = point.X;
                top = point.Y;
            }

            this._parentX += (float)left;
            this._parentY += (float)top;
        }

        /// <summary>
        /// Clear parent offset.
        /// </summary>
        private void ClearParentOffset()
        {
            // Subtracts the amount UpdateParentOffset added for the top entry, then pops it. The
            // amounts only match if the template flag and _currentPageNumber are unchanged between
            // the two calls. On an empty stack it does nothing.
            if (this._parentModel.Count > 0)
            {
                object modeler = this._parentModel.Peek();
                double top = 0, left = 0;
                if (modeler is IReportItemModeler)
                {
                    IReportItemModeler tmpModeler = (IReportItemModeler)modeler;
                    ReportItemLocationInfo elementLayout = null;
                    if (this._IsHeaderFooterTemplate)
                    {
                        elementLayout = tmpModeler.GetMargin(0, ReportItemViewMode.Print);
                    }
                    else
                    {
                        int currentPageNumber = tmpModeler.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                        elementLayout = tmpModeler.GetMargin(currentPageNumber, ReportItemViewMode.Print);
                    }

                    if (elementLayout != null)
                    {
                        if (tmpModeler.IsTablixChild)
                        {
                            top = tmpModeler.Top;
                            left = tmpModeler.Left;
                        }
                        else
                        {
                            top = elementLayout.Top;
                            left = elementLayout.Left;
                        }
                    }
                    else
                    {
                        top = tmpModeler.Top;
                        left = tmpModeler.Left;
                    }
                }
                else
                {
                    PointF point = (PointF)modeler;
                    left = point.X;
                    top = point.Y;
                }

                this._parentX -= (float)left;
                this._parentY -= (float)top;

                this._parentModel.Pop();
            }
        }

        private PageModelFactory UpdatePageModelLayout(ReportModel ReportModel)
        {
            // An unevaluated report is initialised, with the writer's data sources and the RDLC
            // flag when any were given, then evaluated and sized. An already evaluated report only
            // re-evaluates its render format.
            if (!this.ReportModel.IsEvaluatedReport)
            {
                if (this.DataSources.Count == 0)
                {
                    ReportModel.InitilizeReport();
                }
                else
                {
                    ReportModel.IsRDLC = true;
                    ReportModel.DataSources = this.DataSources;
                    ReportModel.InitilizeReport();
                }

                this.ReportModel.Evaluate();
                this.ReportModel.UpdateSize();
            }
            else
            {
                this.ReportModel.EvaluateRenderFormat();
            }

            // The new factory is attached to the report model before the page size and margins are
            // set on it.
            PageModelFactory pageModelFactory = new PageModelFactory(this.ReportModel);
            this.ReportModel.PageModelFactory = pageModelFactory;
            double left = 0, right = 0, top = 0, bottom = 0;
            // Positive page settings override the report's page size and margins. Non-positive
            // values fall back to the report's values, and a margin with no size becomes 0.
            if (this.PageSettings != null)
            {
                pageModelFactory.PageWidth = this.PageSettings.PageWidth > 0 ? this.PageSettings.PageWidth : ReportModel.Page.PageWidth.PixelValue;
                pageModelFactory.PageHeight = this.PageSettings.PageHeight > 0 ? this.PageSettings.PageHeight : ReportModel.Page.PageHeight.PixelValue;

                if (this.PageSettings.LeftMargin > 0)
                {
                    left = this.PageSettings.LeftMargin;
                }
                else
                {
                    left = ReportModel.Page.LeftMargin != null && ReportModel.Page.LeftMargin.size != null ? ReportModel.Page.LeftMargin.PixelValue : 0;
                }

                if (this.PageSettings.RightMargin > 0)
                {
                    right = this.PageSettings.RightMargin;
                }
                else
                {
                    right = ReportModel.Page.RightMargin != null && ReportModel.Page.RightMargin.size != null ? ReportModel.Page.RightMargin.PixelValue : 0;
                }

                if (this.PageSettings.TopMargin > 0)
                {
                    top = this.PageSettings.TopMargin;
                }
                else
                {
                    top = ReportModel.Page.TopMargin != null && ReportModel.Page.TopMargin.size != null ? ReportModel.Page.TopMargin.PixelValue : 0;
                }

                if (this.PageSettings.BottomMargin > 0)
                {
                    bottom = this.PageSettings.BottomMargin;
                }
                else
                {
                    bottom = ReportModel.Page.BottomMargin != null && ReportModel.Page.BottomMargin.size != null ? ReportModel.Page.BottomMargin.PixelValue : 0;
                }
            }
            else
            {
                pageModelFactory.PageWidth = ReportModel.Page.PageWidth.PixelValue;
                pageModelFactory.PageHeight = ReportModel.Page.PageHeight.PixelValue;

                left = ReportModel.Page.LeftMargin != null && ReportModel.Page.LeftMargin.size != null ? ReportModel.Page.LeftMargin.PixelValue : 0;
                right = ReportModel.Page.RightMargin != null && ReportModel.Page.RightMargin.size != null ? ReportModel.Page.RightMargin.PixelValue : 0;
                top = ReportModel.Page.TopMargin != null && ReportModel.Page.TopMargin.size != null ? ReportModel.Page.TopMargin.PixelValue : 0;
                bottom = ReportModel.Page.BottomMargin != null && ReportModel.Page.BottomMargin.size != null ? ReportModel.Page.BottomMargin.PixelValue : 0;
            }

            pageModelFactory.Margin = new LayoutThicknessInfo(left, top, right, bottom);
            // Print pagination runs once the page size and margins are in place.
            pageModelFactory.UpdatePrintPageLayout();
            return pageModelFactory;
        }

        /// <summary>
        /// Process Globals fields.
        /// </summary>
        /// <param name="textRun"> TextRun Value.</param>
        private string ProcessGlobals(string textRun)
        {
            // Replaces literal tokens in already formatted text with values known only at export
            // time. These are the total print pages, the current local time in the current
            // culture, the current culture name and _currentPageNumber.
            if (textRun.Contains("Globals.TotalPages"))
            {
                textRun = textRun.Replace("Globals.TotalPages", _pageModelFactory.GetOverallTotalPages(ReportItemViewMode.Print).ToString());
            }

            if (textRun.Contains("Globals.ExecutionTime"))
            {
                textRun = textRun.Replace("Globals.ExecutionTime", DateTime.Now.ToLocalTime().ToString(CultureInfo.CurrentCulture));
            }

            if (textRun.Contains("User.Language"))
            {
                textRun = textRun.Replace("User.Language", CultureInfo.CurrentCulture.Name.ToString());
            }

            if (textRun.Contains("Globals.PageNumber"))
            {
                textRun = textRun.Replace("Globals.PageNumber", (_currentPageNumber).ToString());
            }

            // Tabs become single spaces. Line breaks become \n: \r\n first, or \n\r when there is
            // no \r\n, then any lone \r. So "a\r\nb\rc" becomes "a\nb\nc".
            if (textRun.Contains("\t"))
            {
                textRun = textRun.Replace("\t", " ");
            }

            if (textRun.Contains("\r\n"))
            {
                textRun = textRun.Replace("\r\n", "\n");
            }
            else if (textRun.Contains("\n\r"))
            {
                textRun = textRun.Replace("\n\r", "\n");
            }

            if (textRun.Contains("\r"))
            {
                textRun = textRun.Replace("\r", "\n");
            }

            return textRun;
        }

        /// <summary>
        /// Apply text font.
        /// </summary>
        /// <param name="font">Font.</param>
        /// <param name="run">TextRunExpval.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1309: Use ordinal StringComparison")]
        private void ApplyTextFont(IFont font, TextRunExpval run)
        {
            // Only runs with a style and a font change the font. The size is always copied, while
            // bold and italic are only ever switched on, never off.
            if (run.Style != null && run.Style.Font != null)
            {
                if (run.Style.Font.FontFamily != null)
                {
                    font.FontName = run.Style.Font.FontFamily;
                }

                font.FontSize = (float)run.Style.Font.FontSize;
                if (run.Style.Font.FontWeight == FontWeight.Bold)
                {
                    font.Bold = true;
                }

                if (run.Style.Font.FontStyle == BoldReports.RDL.DOM.FontStyle.Italic)
                {
                    font.Italic = true;
                }

                if (string.IsNullOrEmpty(run.Style.TextDecoration) == false)
                {
                    if (string.Equals(run.Style.TextDecoration, "Underline", StringComparison.InvariantCultureIgnoreCase))
                    {
                        font.Underline = TextUnderlineType.Single;
                    }

                    // LineThrough is rewritten to Strikethrough on the run's own style, so the
                    // next check applies a single strikethrough. The model keeps the new value.
                    if (run.Style.TextDecoration.Equals("LineThrough", StringComparison.InvariantCultureIgnoreCase))
                    {
                        run.Style.TextDecoration = "Strikethrough";
                    }

                    if (string.Equals(run.Style.TextDecoration, "Strikethrough", StringComparison.InvariantCultureIgnoreCase))
                    {
                        font.StrikeType = TextStrikethroughType.Single;
                    }
                }

                // Runs without a text color are set to black.
                if (string.IsNullOrEmpty(run.Style.TextColor) == false)
                {
                    font.Color.SystemColor = this.ConvertStringToColor(run.Style.TextColor);
                }
                else
                {
                    font.Color.SystemColor = Color.Black;
                }
            }
        }

        /// <summary>
        /// Apply cell style.
        /// </summary>
        /// <param name="cell">cell.</param>
        /// <param name="cellInfo">TablixCellInfo.</param>
        private void ApplyCellStyle(ICell cell, TablixCellInfo cellInfo)
        {
            // Each side takes its own border when that is visible, and otherwise the cell's
            // default border. Without border info, the cleared borders remain.
            if (cellInfo.Border != null)
            {
                this.ApplyCellBorder(cellInfo.Border.LeftBorder, cellInfo.Border.Default, cell.CellBorders.BorderLeft);
                this.ApplyCellBorder(cellInfo.Border.RightBorder, cellInfo.Border.Default, cell.CellBorders.BorderRight);
                this.ApplyCellBorder(cellInfo.Border.TopBorder, cellInfo.Border.Default, cell.CellBorders.BorderTop);
                this.ApplyCellBorder(cellInfo.Border.BottomBorder, cellInfo.Border.Default, cell.CellBorders.BorderBottom);
            }
        }

        /// <summary>
        /// Apply shape style.
        /// </summary>
        /// <param name="shape">IShape.</param>
        /// <param name="backgroundColor">Background color.</param>
        /// <param name="border">BorderExpvalProperties.</param>
        /// <param name="backgroundImage">Background image.</param>
        private void ApplyShapeStyle(IShape shape, string backgroundColor, BorderExpvalProperties border, string backgroundImage)
        {
            // A background image replaces the fill color. Its name is looked up in _imageValues,
            // and a name not in the cache sets the picture bytes to null. A visible border sets
            // the outline's brush, weight and dash style; otherwise the outline is transparent.
            // The shared color and image fields are cleared afterwards.
            if (backgroundImage != null)
            {
                shape.Fill.PictureFill.ImageBytes = _imageValues != null && _imageValues.ContainsKey(backgroundImage) ? _imageValues[backgroundImage].ToArray() : null;
            }
            else
            {
                this.ApplyFillColor(backgroundColor, shape.Fill.SolidFill);
            }

            // Apply shape border.
            ILineFormat shapeFormat = shape.LineFormat;
            if (border != null && border.BorderStyle != BorderStyles.None && border.BorderStyle != BorderStyles.NotSet)
            {
                this.ApplyFillColor(border.BorderBrush, shapeFormat.Fill.SolidFill);
                shapeFormat.Weight = border.Thickness;
                shapeFormat.DashStyle = this.GetLineStyle(border.BorderStyle);
            }
            else
            {
                shapeFormat.Fill.SolidFill.Color.SystemColor = Color.Transparent;
                shapeFormat.Fill.SolidFill.Transparency = 100;
            }

            border = null;
            _backColorname = null;
            _backgroundImage = null;
        }

        /// <summary>
        /// Gets image data.
        /// </summary>
        /// <param name="reportModel">Report Model.</param>
        /// <param name="imageValue">Image Value.</param>
        /// <returns>Image data.</returns>
        private string GetImageData(ReportModel reportModel, string imageValue)
        {
            // Returns the value unchanged, so an external image value serves as the _imageValues
            // key exactly like an embedded image name.
            return imageValue;
        }

        /// <summary>
        /// Apply fill color.
        /// </summary>
        /// <param name="colorName">Color name.</param>
        /// <param name="solidFill">IslidFill.</param>
        private void ApplyFillColor(string colorName, ISolidFill solidFill)
        {
            // Null, empty or "Transparent" makes the fill fully transparent. Other names are
            // normalised, turning "lightgrey" into LightGray and "no color" into Transparent, both
            // case-insensitively. They are then parsed once by GetColorFromHexa and cached in
            // colorValues.
            if (string.IsNullOrEmpty(colorName) == false && colorName != "Transparent")
            {
                if (colorName.ToLower() == "lightgrey")
                {
                    colorName = "LightGray";
                }

                if (colorName.ToLower() == "no color")
                {
                    colorName = "Transparent";
                }

                if (colorValues != null && !colorValues.ContainsKey(colorName))
                {
                    Color color = GetColorFromHexa(colorName);
                    colorValues.Add(colorName, color);
                }

                solidFill.Color.SystemColor = colorValues[colorName];
            }
            else
            {
                solidFill.Transparency = 100;
            }
        }

        /// <summary>
        /// Apply text alignment.
        /// </summary>
        /// <param name="textBody">TextBody.</param>
        /// <param name="paragraph">IParagraph.</param>
        /// <param name="horizontalAlignment">Horizontal alignment.</param>
        /// <param name="verticalAlign">Vertical alignment.</param>
        private void ApplyTextAlignment(ITextBody textBody, IParagraph paragraph, string horizontalAlignment, VerticalAlign verticalAlign)
        {
            // Unknown horizontal values leave the paragraph's alignment unchanged. Any vertical
            // value other than Top, Bottom or Middle maps to Top.
            switch (horizontalAlignment)
            {
                case "Left":
                    paragraph.HorizontalAlignment = HorizontalAlignmentType.Left;
                    break;
                case "Right":
                    paragraph.HorizontalAlignment = HorizontalAlignmentType.Right;
                    break;
                case "Center":
                    paragraph.HorizontalAlignment = HorizontalAlignmentType.Center;
                    break;
                case "Justify":
                    paragraph.HorizontalAlignment = HorizontalAlignmentType.Justify;
                    break;
            }

            switch (verticalAlign)
            {
                case VerticalAlign.Top:
                    textBody.VerticalAlignment = VerticalAlignmentType.Top;
                    break;
                case VerticalAlign.Bottom:
                    textBody.VerticalAlignment = VerticalAlignmentType.Bottom;
                    break;
                case VerticalAlign.Middle:
                    textBody.VerticalAlignment = VerticalAlignmentType.Middle;
                    break;
                default:
                     textBody.VerticalAlignment = VerticalAlignmentType.Top;
                    break;
            }
        }

        /// <summary>
        /// Gets LineDashStyle.
        /// </summary>
        /// <param name="borderStyle">border style.</param>
        /// <returns>line style.</returns>
        private LineDashStyle GetLineStyle(BorderStyles borderStyle)
        {
            // Dotted borders map to the Square dash style. Solid, like any style not listed here,
            // becomes Solid.
            switch (borderStyle)
            {
                case BorderStyles.Dashed:
                    return LineDashStyle.Dash;
                case BorderStyles.DashDot:
                    return LineDashStyle.DashDot;
                case BorderStyles.Dotted:
                    return LineDashStyle.Square;
                default:
                    return LineDashStyle.Solid;
            }
        }

        /// <summary>
        /// Gets LineDashStyle.
        /// </summary>
        /// <param name="lineStyle">line style.</param>
        /// <returns>dash style.</returns>
        private LineDashStyle GetLineStyle(LineStyle lineStyle)
        {
            // Same mapping for line items: Dotted becomes Square, and styles not listed here
            // become Solid.
            switch (lineStyle)
            {
                case LineStyle.Dashed:
                    return LineDashStyle.Dash;
                case LineStyle.DashDot:
                    return LineDashStyle.DashDot;
                case LineStyle.Dotted:
                    return LineDashStyle.Square;
                default:
                    return LineDashStyle.Solid;
            }
        }

        /// <summary>
        /// Removes borders from cell.
        /// </summary>
        /// <param name="cell">Cell for border remove.</param>
        private void ApplyEmptyBorder(ICell cell)
        {
            // Sets all four border colors to Color.Empty before the cell is styled.
            cell.CellBorders.BorderBottom.Fill.SolidFill.Color.SystemColor = Color.Empty;
            cell.CellBorders.BorderLeft.Fill.SolidFill.Color.SystemColor = Color.Empty;
            cell.CellBorders.BorderRight.Fill.SolidFill.Color.SystemColor = Color.Empty;
            cell.CellBorders.BorderTop.Fill.SolidFill.Color.SystemColor = Color.Empty;
        }

        /// <summary>
        /// Apply cell border.
        /// </summary>
        /// <param name="border">BorderExpvalProperties.</param>
        /// <param name="defaultBorder">Default border.</param>
        /// <param name="lineFormat">ILineFormat.</param>
        private void ApplyCellBorder(BorderExpvalProperties border, BorderExpvalProperties defaultBorder, ILineFormat lineFormat)
        {
            // Starts fully transparent. A visible default border sets the weight and color. A
            // visible side border then overrides the color, and the weight only when its thickness
            // is positive. Example: a 1 pt black default with a 0-thickness red left border gives
            // a 1 pt red left line.
            lineFormat.Fill.SolidFill.Transparency = 100;
            if (defaultBorder != null && defaultBorder.BorderStyle != BorderStyles.None && defaultBorder.BorderStyle != BorderStyles.NotSet)
            {
                lineFormat.Weight = defaultBorder.Thickness;
                lineFormat.Fill.SolidFill.Transparency = 0;
                ApplyFillColor(defaultBorder.BorderBrush, lineFormat.Fill.SolidFill);
            }

            if (border != null && border.BorderStyle != BorderStyles.None && border.BorderStyle != BorderStyles.NotSet)
            {
                if (border.Thickness > 0)
                {
                    lineFormat.Weight = border.Thickness;
                }

                lineFormat.Fill.SolidFill.Transparency = 0;
                ApplyFillColor(border.BorderBrush, lineFormat.Fill.SolidFill);
            }
        }

        /// <summary>
        /// Convert image to byte array.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <returns>byte array.</returns>
        private byte[] ImageToByteArray(Stream stream)
        {
            // Re-encodes any image stream that GDI+ can read as PNG bytes. When
            // ReportUtil.IsOSWindows is false, nothing is decoded and the returned array is empty.
            MemoryStream imageStream = new MemoryStream();
            if (ReportUtil.IsOSWindows())
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                {
                    image.Save(imageStream, ImageFormat.Png);
                }
            }

            return imageStream.ToArray();
        }

        private Stream GetImageStream(ImageModel imageModel)
        {
            // External images without data are loaded once and stored on the model. They come from
            // ExternalImageDatas by item name when present, and otherwise from GetImageDataFromUrl
            // with the server flag and credentials.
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

            dynamic image = imageModel.ImageData;
            Stream stream = null;
            if (image == null)
            {
                return null;
            }
            else if (imageModel.ImageFormat != ImageFormats.Emf)
            {
                if (!string.IsNullOrEmpty(imageModel.ImageProperties.Value) && this._imageValues.ContainsKey(imageModel.ImageProperties.Value))
                {
                    return _imageValues[imageModel.ImageProperties.Value];
                }
                else
                {
                    try
                    {
                        Base64ImageConverter converter = new Base64ImageConverter();
                        stream = converter.ConvertToImage(imageModel.ImageData).StreamSource;
                    }
                    catch
                    {
                        BitmapImage bufferedImage = this.BufferImage(imageModel.ImageData);
                        if (bufferedImage != null)
                        {
                            stream = bufferedImage.StreamSource;
                        }
                    }
                }

                if (stream != null)
                {
                    return stream;
                }
            }
            else
            {
                Base64ImageConverter converter = new Base64ImageConverter();
                stream = converter.ConvertToMetaFile(imageModel.ImageData).StreamSource;
                return stream;
            }

            return null;
        }

        /// <summary>
        /// Get Image brush.
        /// </summary>
        /// <param name="imageName">image name.</param>
        /// <returns>Image Brush.</returns>
        private System.Windows.Media.ImageBrush GetImageBrush(string imageName)
        {
            // Builds a uniformly stretched WPF image brush from the named embedded image. It
            // returns null when the report has no image by that name.
            Base64ImageConverter converter = new Base64ImageConverter();
            EmbeddedImageInfo value = this.ReportModel.GetEmbeddedImage(imageName);

            if (value != null)
            {
                BitmapImage source = new BitmapImage();
                source = converter.ConvertToImage(value.Data);
                System.Windows.Media.ImageBrush brush = new System.Windows.Media.ImageBrush();
                brush.ImageSource = source;
                brush.Stretch = System.Windows.Media.Stretch.Uniform;
                return brush;
            }

            return null;
        }

        private BitmapImage BufferImage(dynamic imageData)
        {
            // Returns null for null data or data whose string form is empty. For non-empty byte
            // data, the bytes after the first 78 are written to a memory stream that becomes the
            // BitmapImage's source. Zero-length data returns a BitmapImage without BeginInit or
            // EndInit.
            byte[] byteData = imageData as byte[];
            if (imageData != null && !string.IsNullOrEmpty(imageData.ToString()))
            {
                BitmapImage source = new BitmapImage();
                MemoryStream ms = new MemoryStream();
                int headerAdditionalLength = 78;
                if (byteData.Length != 0)
                {
                    ms.Write(byteData, headerAdditionalLength, byteData.Length - headerAdditionalLength);
                    source.BeginInit();
                    source.StreamSource = ms;
                    source.EndInit();
                }
                return source;
            }
            return null;
        }
    }
}
