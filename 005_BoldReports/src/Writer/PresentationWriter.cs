/*
 * Renders a loaded report into a slide presentation, one slide per printed page. Save lays out and
 * paginates the report through UpdatePageModelLayout, hands that layout to a fresh writer's
 * ConvertToPPT, then applies write protection and writes the document to a stream. ConvertToPPT
 * draws each page's background, header, body columns and footer, and the Process* methods turn
 * each report item into shapes, pictures or table cells on the current slide. Item positions are
 * relative: a stack of parents (page margin, body origin, containers) feeds the running
 * _parentX/_parentY offset, and each UpdateParentOffset must be matched by a ClearParentOffset
 * made under the same page state. Shape styling passes through the shared _backColorname, _border
 * and _backgroundImage fields, which each drawing step sets and ApplyShapeStyle clears.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Media;
using Syncfusion.Presentation;
using Drawing2D = System.Drawing.Drawing2D;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Internal;
using BoldReports.RDL.Layout;
using DRD = System.Drawing;
using System.Linq;
using BoldReports.Windows;
using System.Drawing.Imaging;

namespace BoldReports.Writer
{
    /// <summary>
    /// Class representing the Presentation writer.
    /// </summary>
    public class PresentationWriter : WriterBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Gets or sets the document included in this writer.
        /// </summary>
        private IPresentation _document;

        /// <summary>
        /// Gets or sets the current page of the report.
        /// </summary>
        private ISlide _currentPage;

        /// <summary>
        /// Gets or sets a value indicating whether the report is exported to PPT format.
        /// </summary>
        internal static bool IsPPTExport;

        /// <summary>
        /// Gets or sets the BackColor of PPT Shape.
        /// </summary>
        private string _backColorname = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating the backgroundImage Property of PPT Shape.
        /// </summary>
        private string _backgroundImage;

        /// <summary>
        /// Gets or sets a value indicating the Border Property of PPT Shape.
        /// </summary>
        private BorderExpvalProperties _border;

        /// <summary>
        /// Gets or sets a value indicating the parentX Point value.
        /// </summary>
        private float _parentX = 0f;

        /// <summary>
        /// Gets or sets a value indicating the parentY Point value.
        /// </summary>
        private float _parentY = 0f;

        /// <summary>
        /// Gets or sets a value indicating the parentLeft Point value.
        /// </summary>
        private double _parentLeft = 0d;

        /// <summary>
        /// Gets or sets a value indicating the parentTop Point value.
        /// </summary>
        private double _parentTop = 0d;

        /// <summary>
        /// Gets or sets a value indicating the current page number.
        /// </summary>
        private int _currentPageNumber;
    
        /// <summary>
        /// PageModelFactory fot accessing Page models.
        /// </summary>
        private PageModelFactory _pageModelFactory;

        /// <summary>
        /// Stores all the color name and color.
        /// </summary>
        private Dictionary<string, DRD.Color> colorValues = new Dictionary<string, DRD.Color>();

        /// <summary>
        /// Gets or sets the stack of report items through their hierarchy.
        /// </summary>
        private Stack<object> _parentModel = new Stack<object>();

        /// <summary>
        /// Gets or sets the offset of the Header.
        /// </summary>
        private double _headerOffset;

        /// <summary>
        /// Gets or sets the boolean value of HeaderFooter.
        /// </summary>
        private bool _IsHeaderFooterTemplate = false;

        /// <summary>
        /// Gets or sets the actual width of the report.
        /// </summary>
        private double _pageWidth;

        /// <summary>
        /// Gets or sets the memory stream of images from report.
        /// </summary>
        private Dictionary<string, System.IO.MemoryStream> _imageValues;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PresentationWriter"/> class.
        /// </summary>
        public PresentationWriter()
        {
            // Starts with an empty data source collection; a count of zero makes
            // UpdatePageModelLayout initialize the report without setting IsRDLC and without
            // assigning these sources to the report model.
            DataSources = new ReportDataSourceCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresentationWriter"/> class for a RDL file.
        /// </summary>
        /// <param name="rdlFileName">RDL File Name</param>
        public PresentationWriter(string rdlFileName)
            : this()
        {
            // Null or empty path names are rejected before ReportPath is assigned, so a failed
            // call leaves the writer without a report path.
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }

            ReportPath = rdlFileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresentationWriter"/> class for a RDL stream.
        /// </summary>
        /// <param name="rdlStream">RDL stream</param>
        public PresentationWriter(Stream rdlStream)
            : this()
        {
            // Rejects a null or zero-length stream; reading Length, and setting Position below,
            // require a stream that supports seeking.
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }

            // Rewinds so LoadReport reads the report definition from its first byte, even when the
            // caller has already read or written the stream.
            rdlStream.Position = 0;
            this.LoadReport(rdlStream);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresentationWriter"/> class for a RDL stream.
        /// </summary>
        /// <param name="rdlFileName">RDL File Name</param>
        /// <param name="reportDataSources">Report datasources</param>
        public PresentationWriter(string rdlFileName, ReportDataSourceCollection reportDataSources)
            : this()
        {
            // Both arguments are checked before either is stored, so a failed call leaves
            // ReportPath unset and DataSources as the empty collection made by the parameterless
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
            // A collection supplied here is handed to the report model by UpdatePageModelLayout,
            // and a non-empty one switches the report into IsRDLC mode there.
            this.DataSources = reportDataSources;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresentationWriter"/> class for a RDL stream.
        /// </summary>
        /// <param name="rdlStream">RDL stream</param>
        /// <param name="reportDataSources">Report datasources</param>
        public PresentationWriter(Stream rdlStream, ReportDataSourceCollection reportDataSources)
            : this()
        {
            // Same checks as the single-argument stream constructor, with the data source
            // collection also required to be non-null.
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }

            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }

            // The report is loaded before the data sources are assigned; the sources are only read
            // later, when Save initializes the report.
            rdlStream.Position = 0;
            this.LoadReport(rdlStream);
            this.DataSources = reportDataSources;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Save the RDL in the specified format in the given filename.
        /// </summary>
        /// <param name="fileName">filename where rendered report has to be saved.</param>
        public void Save(string fileName)
        {
            // FileMode.Create replaces an existing file or creates a new one; the using block
            // closes the file whether saving finishes or throws.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                this.Save(fs);
            }
        }

        /// <summary>
        /// Save the RDL in the specified format in the given stream.
        /// </summary>
        /// <param name="stream">output stream.</param>
        public void Save(Stream stream)
        {
            // Nothing is written when no report has been loaded; the exception in the else branch
            // is raised instead.
            if (ReportModel.HasReport)
            {
                // Started and changed progress events are raised with the PPT format before layout
                // begins, so subscribers see progress even while pagination runs.
                this.RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "PPT" });
                this.RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "PPT" });

                // Evaluates the report when needed and paginates it for print; the same factory,
                // with its margins and page sizes, is passed on to ConvertToPPT.
                var pageModelFactory = UpdatePageModelLayout(ReportModel);
                // The output stream is rewound, so it must be seekable and the presentation is
                // written from its beginning.
                stream.Position = 0;
                IPresentation document = null;
                // Conversion runs on a separate writer instance so its per-run state (page
                // counter, parent offset stack, image and color caches) starts empty; the report
                // model, options, export settings and exported images it needs are copied from
                // this instance and its events are wired to this one.
                PresentationWriter pptWriter = new PresentationWriter();
                this.WireEvents(pptWriter);
                pptWriter.ExportImages = ExportImages;
                pptWriter.licenseMessage = licenseMessage;
                pptWriter.ReportModel = ReportModel;
                pptWriter.PPTOptions = this.PPTOptions;
                pptWriter.ExportSettings = this.ExportSettings;
                document = pptWriter.ConvertToPPT(pageModelFactory, ReportModel);
                // Detaches the helper writer's events once conversion has returned; the document
                // it built is now owned by this method.
                this.UnWireEvents(pptWriter);
                // A null document comes back when the layout has no pages at all, and then nothing
                // is saved and no completed event is raised.
                if (document != null)
                {
                    // Write protection is set before saving so that it is part of the written
                    // output.
                    SetDocumentSecurity(document);
                    document.Save(stream);                   

                    this.RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs() { Format = "PPT" });
                    
                    // The document is released right after it has been written; the caller keeps
                    // only the stream.
                    document.Dispose();
                    document.Close();
                    document = null;
                }
            }
            else
            {
                throw new System.Exception("Load the Report for PPT Writer");
            }
        }

        /// <summary>
        /// All the global variable are set to null or Empty.
        /// </summary>
        public void Dispose()
        {
            // Releases the document this instance built and drops the per-run caches and parent
            // stack; the collections are set to null rather than emptied, so ConvertToPPT
            // recreates only _imageValues if it runs again.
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

            if (_parentModel != null)
            {
                _parentModel.Clear();
                _parentModel = null;
            }

            if (_imageValues != null)
            {
                _imageValues.Clear();
                _imageValues = null;
            }

            if (colorValues != null)
            {
                colorValues.Clear();
                colorValues = null;
            }
        }

        #endregion Public methods

        #region Internal Methods

        /// <summary>
        /// Process the Report to PPT.
        /// </summary>
        /// <param name="pageModelFactory">PageModelFactory instance which holds the layout information after pagination process is executed in ReportViewer object.</param>
        /// <param name="reportModel">ReportModel object instance included in the ReportViewer object.</param>
        /// <returns>returns PPT Document</returns>
        internal IPresentation ConvertToPPT(PageModelFactory pageModelFactory, ReportModel reportModel)
        {
            ProcessExportImages(pageModelFactory);

            // _imageValues is created once per writer; embedded report images and external
            // background images share it, keyed by image name or by the external path.
            if (_imageValues == null)
            {
                _imageValues = new Dictionary<string, System.IO.MemoryStream>();
            }

            // Embedded report images are copied into _imageValues before any page is drawn so
            // ApplyShapeStyle can resolve background images by name.
            UpdateEmbeddedImages(reportModel);
            // The page count and the print flag come from the print layout; each index P from 0 to
            // totalPages - 1 yields one slide unless it is skipped as blank.
            int totalPages = pageModelFactory.GetOverallTotalPages(ReportItemViewMode.Print);
            pageModelFactory.IsPrintMode = true;
            var height = pageModelFactory.PageHeight;
            var width = pageModelFactory.PageWidth;
            int removedPDFBlankPageCount = 0;
            // IsPPTExport is static, so every writer in the process sees it; it is set here and
            // cleared just before the document is returned.
            IsPPTExport = true;
            double offset = 0;
            // Printable width is the page width minus the left and right margins, e.g. 816 - (48 +
            // 48) = 720; the page background, header and footer rectangles all use this width.
            _pageWidth = pageModelFactory.PageWidth - (pageModelFactory.Margin.Left + pageModelFactory.Margin.Right); ;

            // The blank-page option is copied onto the shared report model for this run and
            // switched back off after the loop.
            if (PPTOptions != null && PPTOptions.ExcludePPTBlankPage)
            {
                pageModelFactory.Model.ExcludePPTBlankPage = true;
            }


            // _headerOffset keeps the header height; ProcessRectangleModel adds it to _parentTop
            // for containers that sit inside tables.
            if (reportModel.Page.PageHeader != null)
            {
                offset += pageModelFactory.HeaderHeight;
                _headerOffset = offset;
            }

            // Stored for helpers that run during the loop: ProcessTable, ProcessRectangleModel and
            // ProcessGlobals read this factory.
            _pageModelFactory = pageModelFactory;
            int P = 0;
            // Each iteration builds at most one slide; P is advanced on every path, including the
            // blank-page skip, so the loop always ends after totalPages iterations.
            while (P < totalPages)
            {
                // Cancellation is checked once per page, before a page progress event is raised
                // and before any drawing for that page.
                ReportUtil.ValidateReportCancellationRequested(reportModel);
                this.RaiseWriterPageProgressEvent(new WriterPageProgressEventArgs() { Format = "PPT", CurrentPage = P, TotalPageCount = totalPages, PreparationStage = "documentPreparation" });
                // The document is created on the first page, so a layout with zero pages never
                // creates it and the method returns null.
                if (_document == null)
                {
                    _document = Presentation.Create();
                }

                var pageModel = pageModelFactory.PrintLayoutPageDictionary[P];

                // In a multi-column layout each slide shows Columns consecutive layout pages: with
                // 2 columns, slide P = 1 starts at layout page 2, so _currentPageNumber is set to
                // 2 before the increment below. If that index is past the end of the dictionary,
                // the layout page for index P is kept.
                if (pageModelFactory.IsMultiColumnReport)
                {
                    _currentPageNumber = pageModelFactory.Columns * P;
                    if (pageModelFactory.PrintLayoutPageDictionary.Keys.Count > _currentPageNumber)
                    {
                        pageModel = pageModelFactory.PrintLayoutPageDictionary[_currentPageNumber];
                    }
                }

                // _currentPageNumber is one-based from here on, and item lookups use
                // _currentPageNumber - 1. In a single-column layout it just counts iterations from
                // 0, so P = 0, 1, 2 give page numbers 1, 2, 3.
                _currentPageNumber = _currentPageNumber + 1;

                // A page whose layout holds no items is skipped without a slide; the counter above
                // has already advanced, so later slides keep their layout page numbers, and the
                // factory records how many pages were dropped.
                if (pageModelFactory.Model != null && pageModelFactory.Model.ExcludePPTBlankPage)
                {
                    if ((pageModelFactory.PrintLayoutPageDictionary[_currentPageNumber - 1].ReportModelCollection == null || pageModelFactory.PrintLayoutPageDictionary[_currentPageNumber - 1].ReportModelCollection.Count == 0))
                    {
                        removedPDFBlankPageCount++;
                        pageModelFactory.RemovedPDFBlankPageCount = removedPDFBlankPageCount;
                        P++;
                        continue;
                    }
                }

                // Each page becomes a blank-layout slide whose custom size is the full page size
                // from the layout, margins included.
                _currentPage = _document.Slides.Add(SlideLayoutType.Blank);
                _currentPage.SlideSize.Type = SlideSizeType.Custom;
                _currentPage.SlideSize.Height = height;
                _currentPage.SlideSize.Width = width;
                // The page margin corner is pushed as the first parent, so the page background and
                // the header are placed relative to it; the matching ClearParentOffset follows the
                // header.
                _parentModel.Push(new DRD.PointF((float)pageModelFactory.Margin.Left, (float)pageModelFactory.Margin.Top));
                UpdateParentOffset();
                // Page background: a rectangle over the printable area filled with the report's
                // color or image, plus separate line shapes for each styled border side.
                if (reportModel.ReportBehaviour != null)
                {
                    // Any failure while drawing the page background is caught and ignored, so the
                    // header, body and footer of the page still render.
                    try
                    {
                        // The shared style fields are reset first because they can still hold
                        // values left by the previous page or item.
                        _backgroundImage = null;
                        _backColorname = null;
                        _border = null;
                        // Height of the printable area is the page height minus the top and bottom
                        // margins, e.g. 1056 - 48 - 48 = 960; a default border then takes off half
                        // its thickness, so a thickness of 2 gives 959.
                        float pageHeight = (float)(pageModelFactory.PageHeight - pageModelFactory.Margin.Bottom - pageModelFactory.Margin.Top);
                        if (reportModel.ReportBehaviour.BackgroudColor != null)
                        {
                            _backColorname = reportModel.ReportBehaviour.BackgroudColor;
                        }

                        if (reportModel.ReportBehaviour.Border != null && reportModel.ReportBehaviour.Border.Default != null)
                        {
                            pageHeight = (float)(pageHeight - (reportModel.ReportBehaviour.Border.Default.Thickness / 2));
                            _border = reportModel.ReportBehaviour.Border.Default;
                        }

                        // The rectangle starts at the current parent offset, which at this point
                        // is exactly the top-left margin corner pushed above.
                        var shape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, (double)_parentX, (double)_parentY, (double)_pageWidth, (double)pageHeight);

                        // Embedded images are referenced by name; external ones are fetched and
                        // cached under their path by GetImageData. ApplyShapeStyle is called
                        // without a source here, so in both cases the value is treated as a key
                        // into _imageValues.
                        if (reportModel.ReportBehaviour.ImageValue != null && reportModel.ReportBehaviour.ImageSource == Source.Embedded)
                        {
                            _backgroundImage = reportModel.ReportBehaviour.ImageValue.ToString();
                        }
                        else if (reportModel.ReportBehaviour.ImageValue != null && reportModel.ReportBehaviour.ImageSource == Source.External)
                        {
                            _backgroundImage = GetImageData(reportModel, reportModel.ReportBehaviour.ImageValue.ToString());
                        }

                        // Border sides are drawn as separate line shapes over the rectangle; the
                        // rectangle's own outline only receives the default border in
                        // ApplyShapeStyle.
                        DrawShapesBorders(reportModel.ReportBehaviour.Border, _parentX, _parentY, _pageWidth, pageHeight);
                        ApplyShapeStyle(shape, _backColorname, _border, _backgroundImage);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Adding page header
                if (reportModel.Page.PageHeader != null)
                {
                    // The header is drawn while the margin parent is still on the stack, so header
                    // items and the header background are offset by the page margins.
                    this.AddHeader(pageModelFactory, reportModel);
                }

                // Pops the page-margin parent pushed above, returning _parentX/_parentY to the
                // values they had before this page.
                ClearParentOffset();

                // Columns are laid out left to right starting at the slide's first layout page;
                // each column's x advances by its width plus the column spacing, e.g. widths of
                // 300 and spacing 24 put the second column 324 to the right of the left margin.
                // Columns past the end of the layout are left out.
                if (pageModelFactory.IsMultiColumnReport)
                {
                    float offsetX = 0;
                    float columnSpacing = (float)pageModelFactory.ColumnSpacing;
                    int currentPageIndex = _currentPageNumber - 1;
                    for (var col = currentPageIndex; col < currentPageIndex + pageModelFactory.Columns; col++)
                    {
                        if (pageModelFactory.PrintLayoutPageDictionary.Keys.Count > col)
                        {
                            ReportPageInfo pageInfo = pageModelFactory.PrintLayoutPageDictionary[col];
                            float width1 = (float)pageInfo.ColumnWidth;
                            // Each column body starts below the header: its top is the header
                            // height plus the top margin, and its height is that layout page's own
                            // height.
                            DRD.RectangleF bounds = new DRD.RectangleF((float)pageModelFactory.Margin.Left + offsetX, (float)pageModelFactory.HeaderHeight + (float)pageModelFactory.Margin.Top, (float)pageInfo.ColumnWidth, (float)pageInfo.Height);

                            this.AddBody(reportModel, pageInfo, bounds);
                            offsetX = offsetX + width1 + columnSpacing;
                        }
                    }
                }
                else
                {
                    // A single-column body spans the printable width from the left margin,
                    // starting below the header, with the height of this page's layout.
                    DRD.RectangleF bounds = new DRD.RectangleF((float)pageModelFactory.Margin.Left, (float)pageModelFactory.HeaderHeight + (float)pageModelFactory.Margin.Top, (float)_pageWidth, (float)pageModel.Height);

                    this.AddBody(reportModel, pageModel, bounds);
                }
                
                // Adding page footer
                if (reportModel.Page.PageFooter != null)
                {
                    // The footer sits against the bottom margin: its top is the page height minus
                    // the footer height minus the bottom margin, e.g. 1056 - 40 - 48 = 968.
                    var footerTop = (float)(pageModelFactory.PageHeight - pageModelFactory.FooterHeight - pageModelFactory.Margin.Bottom);
                    // The footer corner is pushed as a parent so footer items are placed relative
                    // to it; it is popped again right after AddFooter.
                    _parentModel.Push(new DRD.PointF((float)pageModelFactory.Margin.Left, footerTop));
                    UpdateParentOffset();

                    this.AddFooter(pageModelFactory, reportModel);

                    ClearParentOffset();
                }

                P++;
            }
            
            // Switches the blank-page option back off so the shared report model is not left
            // changed after this run.
            if(pageModelFactory!=null && pageModelFactory.Model != null && pageModelFactory.Model.ExcludePPTBlankPage)
            {
                pageModelFactory.Model.ExcludePPTBlankPage = false;
            }

            // A license message, when present, is stored as a custom document property of the
            // presentation rather than drawn on the slides.
            if (licenseMessage != null)
            {
                ICustomDocumentProperties customDocumentProperties = _document.CustomDocumentProperties;
                customDocumentProperties.Add("BoldLicense");
                customDocumentProperties["BoldLicense"].Value = licenseMessage;
            }

            IsPPTExport = false;

            return _document;
        }
        #endregion

        #region Private methods

        private void AppendLicense(ISlide slide)
        {
            if (string.IsNullOrEmpty(licenseMessage))
                return;

            IShape shape = slide.Shapes.AddTextBox(0.0, slide.SlideSize.Height / 2, slide.SlideSize.Width, 150);
            shape.ShapeName = "BoldLicense";
            shape.Rotation = 315;
            shape.TextBody.VerticalAlignment = VerticalAlignmentType.Middle;
            Syncfusion.Presentation.IParagraph paragraph = shape.TextBody.AddParagraph(licenseMessage);
            paragraph.Font.Color.SystemColor = DRD.Color.FromArgb(220, 0, 0, 0);
            paragraph.Font.FontSize = licenseMessage == "Trial" ? 150 : 100;
            paragraph.Font.FontName = "Arial";
            paragraph.Font.Bold = true;
            paragraph.HorizontalAlignment = HorizontalAlignmentType.Center;
        }

        /// <summary>
        /// Adding body part in each page
        /// </summary>
        /// <param name="reportModel">ReportModel object instance included in the ReportViewer object.</param>
        /// <param name="pageModel">Layout information of the page.</param>
        /// <param name="bound">bounds of the body.</param>
        private void AddBody(ReportModel reportModel, ReportPageInfo pageModel, DRD.RectangleF bound)
        {
            // Pushes the body origin as the parent so body items are placed relative to it; the
            // matching pop is the last step of this method.
            this._parentModel.Push(new DRD.PointF(bound.Left, bound.Top));
            this.UpdateParentOffset();

            // The body rectangle takes the exact bounds given, without the half-border height
            // reduction used for the page, header and footer backgrounds.
            if (reportModel.BodyBehaviour != null)
            {
                _backgroundImage = null;
                _border = null;
                _backColorname = null;

                if (reportModel.BodyBehaviour.BackgroudColor != null)
                {
                    _backColorname = reportModel.BodyBehaviour.BackgroudColor;
                }

                if (reportModel.BodyBehaviour.Border != null && reportModel.BodyBehaviour.Border.Default != null)
                {
                    _border = reportModel.BodyBehaviour.Border.Default;
                }

                // imageSource stays Embedded when there is no image, and then _backgroundImage is
                // null so ApplyShapeStyle uses the fill color; database and external images come
                // back from GetBackgroundImageData as base64 and are decoded by ApplyShapeStyle
                // for the same source.
                Source imageSource = Source.Embedded;
                if (reportModel.BodyBehaviour.ImageValue != null)
                {
                    imageSource = reportModel.BodyBehaviour.ImageSource;
                    _backgroundImage = GetBackgroundImageData(reportModel.BodyBehaviour.ImageValue, imageSource, "Body");
                }

                var shape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, (double)bound.X, (double)bound.Y, (double)bound.Width, (double)bound.Height);
                DrawShapesBorders(reportModel.BodyBehaviour.Border, bound.X, bound.Y, bound.Width, bound.Height);
                ApplyShapeStyle(shape, _backColorname, _border, _backgroundImage, imageSource);
            }

            // Items are drawn in layout order, so later items are stacked above earlier ones;
            // cancellation is checked before each item.
            if (pageModel.ReportModelCollection != null)
            {
                foreach (var reportItemModel in pageModel.ReportModelCollection)
                {
                    ReportUtil.ValidateReportCancellationRequested(reportModel);
                    this.ProcessReportItemModel(reportItemModel);
                }
            }

            // Pops the body origin so the running offset returns to its value before the body was
            // drawn.
            this.ClearParentOffset();
        }

        /// <summary>
        /// Adding footer in each page
        /// </summary>
        /// <param name="pageModelFactory">Layout information of report's final rendering.</param>
        /// <param name="report">ReportModel object instance included in the ReportViewer object.</param>
        private void AddFooter(PageModelFactory pageModelFactory, ReportModel report)
        {
            // Nothing is drawn when the report defines no footer and the layout reserves no height
            // for one.
            if (report.Page.PageFooter == null && pageModelFactory.FooterHeight <= 0)
            {
                return;
            }

            // HasHeaderFooter decides from the one-based page number and the number of layout
            // pages whether this page shows the footer; false selects the footer rule.
            if (!report.HasHeaderFooter(_currentPageNumber, pageModelFactory.PrintLayoutPageDictionary.Count, false))
            {
                return;
            }

            // A footer with zero layout height draws neither a background nor any items, even when
            // the report defines one.
            if (pageModelFactory.FooterHeight > 0)
            {
                if (report.FooterBehaviour != null)
                {
                    _backgroundImage = null;
                    _backColorname = null;
                    _border = null;
                    // The footer background height is reduced by half the default border
                    // thickness, e.g. 40 with a border of 2 becomes 39.
                    float footerHeight = (float)pageModelFactory.FooterHeight;
                    if (report.FooterBehaviour.BackgroudColor != null)
                    {
                        _backColorname = report.FooterBehaviour.BackgroudColor;
                    }

                    if (report.FooterBehaviour.Border != null && report.FooterBehaviour.Border.Default != null)
                    {
                        footerHeight = (float)(footerHeight - (report.FooterBehaviour.Border.Default.Thickness / 2));
                        _border = report.FooterBehaviour.Border.Default;
                    }

                    // The background rectangle starts at the current parent offset, which
                    // ConvertToPPT has set to the footer's top-left corner.
                    var shape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, (double)_parentX, (double)_parentY, (double)(float)_pageWidth, (double)(float)footerHeight);
                    if (report.FooterBehaviour.ImageValue != null && report.FooterBehaviour.ImageSource == Source.Embedded)
                    {
                        _backgroundImage = report.FooterBehaviour.ImageValue.ToString();
                    }
                    else if (report.FooterBehaviour.ImageValue != null && report.FooterBehaviour.ImageSource == Source.External)
                    {
                        _backgroundImage = GetImageData(report, report.FooterBehaviour.ImageValue.ToString());
                    }

                    DrawShapesBorders(report.FooterBehaviour.Border, _parentX, _parentY, _pageWidth, footerHeight);
                    ApplyShapeStyle(shape, _backColorname, _border, _backgroundImage);
                }

                // Template mode makes item, offset and placeholder lookups use layout page 0 for
                // footer items; it is switched off before ConvertToPPT pops the footer parent, so
                // the pop recomputes the same offset.
                _IsHeaderFooterTemplate = true;
                ProcessHeaderFooteritems(pageModelFactory, false);
                _IsHeaderFooterTemplate = false;
            }
        }

        /// <summary>
        /// Adding header in each page 
        /// </summary>
        /// <param name="pageModelFactory">Layout information of report's final rendering.</param>
        /// <param name="report">ReportModel object instance included in the ReportViewer object.</param>
        private void AddHeader(PageModelFactory pageModelFactory, ReportModel report)
        {
            // Returns early without a page header, or when HasHeaderFooter, with true selecting
            // the header rule, hides the header on this page.
            if(report.Page.PageHeader == null)
            {
                return;
            }

            if (!report.HasHeaderFooter(_currentPageNumber, pageModelFactory.PrintLayoutPageDictionary.Count, true))
            {
                return;
            }

            // A zero header height skips both the header background and the header items.
            if (pageModelFactory.HeaderHeight > 0)
            {
                ISlide currentPage = _currentPage;
                if (report.HeaderBehaviour != null)
                {
                    _backgroundImage = null;
                    _backColorname = null;
                    _border = null;
                    float HeaderHeight = (float)pageModelFactory.HeaderHeight;

                    if (report.HeaderBehaviour.BackgroudColor != null)
                    {
                        _backColorname = report.HeaderBehaviour.BackgroudColor;
                    }

                    if (report.HeaderBehaviour.Border != null && report.HeaderBehaviour.Border.Default != null)
                    {
                        // As with the footer, the header background is shortened by half the
                        // default border thickness, e.g. 40 with a border of 2 becomes 39.
                        HeaderHeight = (float)(HeaderHeight - (report.HeaderBehaviour.Border.Default.Thickness / 2));
                        _border = report.HeaderBehaviour.Border.Default;
                    }

                    // The header rectangle starts at the current parent offset, which ConvertToPPT
                    // has set to the top-left margin corner of the page.
                    var shape = currentPage.Shapes.AddShape(AutoShapeType.Rectangle, (double)_parentX, (double)_parentY, (double)_pageWidth, (double)(float)HeaderHeight);
                    if (report.HeaderBehaviour.ImageValue != null && report.HeaderBehaviour.ImageSource == Source.Embedded)
                    {
                        _backgroundImage = report.HeaderBehaviour.ImageValue.ToString();
                    }
                    else if (report.HeaderBehaviour.ImageValue != null && report.HeaderBehaviour.ImageSource == Source.External)
                    {
                        _backgroundImage = GetImageData(report, report.HeaderBehaviour.ImageValue.ToString());
                    }

                    DrawShapesBorders(report.HeaderBehaviour.Border, _parentX, _parentY, _pageWidth, HeaderHeight);
                    ApplyShapeStyle(shape, _backColorname, _border, _backgroundImage);
                }

                // Header items are drawn in template mode so lookups use layout page 0; the flag
                // is cleared before ConvertToPPT pops the margin parent.
                _IsHeaderFooterTemplate = true;
                ProcessHeaderFooteritems(pageModelFactory, true);
                _IsHeaderFooterTemplate = false;
            }
        }

        /// <summary>
        /// Updates image data with report model
        /// </summary>
        /// <param name="reportModel">Report model object</param>
        private void UpdateEmbeddedImages(ReportModel reportModel)
        {
            // Adds each embedded image once, keyed by its name; an existing key keeps its first
            // data, which matters when subreports call this with their own images. SVG images are
            // not cached. A failure on one image is logged and the others continue; the outer
            // catch logs failures in reading the list itself.
            try
            {
                foreach (EmbeddedImageInfo imageInfo in reportModel.GetEmbeddedImageInfo().Values)
                {
                    try
                    {
                        if (!_imageValues.ContainsKey(imageInfo.Name) && imageInfo.ImageFormat != ImageFormats.Svg)
                        {
                            System.IO.MemoryStream localImageData = new System.IO.MemoryStream(imageInfo.Data);
                            _imageValues.Add(imageInfo.Name, localImageData);
                        }
                    }
                    catch (Exception ex)
                    {
                        ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "PPT Export", ex, "UpdateEmbeddedImages", "PPTWriter");
                    }
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "PPT Export", ex, "UpdateEmbeddedImages", "PPTWriter");
            }
        }

        /// <summary>
        /// Resize the given image with the specified width and height
        /// </summary>
        /// <param name="image">image object</param>
        /// <param name="newWidth">new width of image</param>
        /// <param name="newHeight">new height of image</param>
        /// <returns></returns>
        private DRD.Image ResizeImage(DRD.Image image, float newWidth, float newHeight)
        {
            Stream stream = new MemoryStream();
            var bitmap = new DRD.Bitmap((int)newWidth, (int)newHeight);
            DRD.Graphics.FromImage(bitmap).DrawImage(image, 0, 0, (float)newWidth, (float)newHeight);
            bitmap.Save(stream, DRD.Imaging.ImageFormat.Bmp);

            return DRD.Image.FromStream(stream);
        }

        /// <summary>
        /// Process all items in Header and Footer
        /// </summary>
        /// <param name="PageModelFactory">PageModelFactory instance which holds the layout information after pagination process is executed in ReportViewer object.</param>
        /// <param name="isHeader">defines whether it is called from header or footer</param>
        private void ProcessHeaderFooteritems(PageModelFactory PageModelFactory, bool isHeader)
        {
            // Header and footer items come from the report model's own collections, not from the
            // page layout; their positions are refreshed for this page before they are drawn.
            ReportModelContentCollection reportModelContents = isHeader ? PageModelFactory.Model.HeaderReportItemModels : PageModelFactory.Model.FooterReportItemModels;
            if (reportModelContents != null)
            {
                // _currentPageNumber - 1 is the zero-based page index, so page-dependent header or
                // footer layout matches the slide being built.
                PageModelFactory.UpdateHeaderFooterLayout(_currentPageNumber - 1, isHeader, ReportItemViewMode.Print);
                foreach (IReportItemModeler reportItemModel in reportModelContents)
                {
                    Exception exception = null;
                    if (!reportItemModel.Hidden)
                    {
                        if (!reportItemModel.HasError(reportItemModel.ErrorInformation))
                        {
                            try
                            {
                                // Only items with a height are drawn, except lines, which may have
                                // zero height; gauge, chart, table and map items are not handled
                                // in headers or footers and are passed over.
                                if (reportItemModel.Height > 0 || reportItemModel.ModelType == ModelType.LineModel)
                                {
                                    switch (reportItemModel.ModelType)
                                    {
                                        case ModelType.TextBoxModel:
                                            this.ProcessTextBox(reportItemModel, null);
                                            break;
                                        case ModelType.LineModel:
                                            this.ProcessLineModel(reportItemModel);
                                            break;
                                        case ModelType.ImageModel:
                                            this.ProcessImageModel(reportItemModel);
                                            break;
                                        case ModelType.CustomReportItemModel:
                                            this.ProcessCustomReportItemModel(reportItemModel);
                                            break;
                                        case ModelType.RectangleModel:
                                            this.ProcessRectangleModel(reportItemModel);
                                            break;
                                    }
                                }

                                // continue skips the error placeholder after a successful draw;
                                // the placeholder is reached only when the item has recorded error
                                // information or its drawing threw.
                                continue;
                            }
                            catch (Exception ex)
                            {
                                // The exception is logged and then given to ProcessErrorModel,
                                // which raises the error event and draws a placeholder in the
                                // item's place.
                                ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "PPT Export", ex, "ProcessHeaderFooteritems", "PPTWriter");
                                exception = ex;
                            }
                        }

                        this.ProcessErrorModel(reportItemModel, null, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Processes each report item
        /// </summary>
        /// <param name="reportItemModel">Report item model object</param>
        private void ProcessReportItemModel(IReportItemModeler reportItemModel)
        {
            // Hidden items produce nothing. An item with recorded error information, or one whose
            // drawing throws, gets a placeholder from ProcessErrorModel instead of its content.
            if (!reportItemModel.Hidden)
            {
                Exception exception = null;
                if (!reportItemModel.HasError(reportItemModel.ErrorInformation))
                {
                    try
                    {
                        // Each model type has its own drawing method; types not listed here are
                        // passed over without output and without a placeholder.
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
                            // Subreports are drawn as containers: ProcessRectangleModel reads
                            // their style from SubReportItemExpVal and also draws their no-rows
                            // item.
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
                        }

                        // return leaves the method after a successful draw so the placeholder
                        // below is only reached on error.
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions of one specific ReportException code are neither logged nor
                        // passed on as the placeholder's exception; the placeholder then relies on
                        // the item's own error information.
                        if (!(ex is ReportException && (ex as ReportException).ErrorInformation.Code == "RV0602"))
                        {
                            ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "PPT Export", ex, "ProcessReportItemModel", "PPTWriter");
                            exception = ex;
                        }
                    }
                }

                this.ProcessErrorModel(reportItemModel, null, exception);
            }
        }

        /// <summary>
        /// Process table objects.
        /// </summary>
        /// <param name="reportItemModel">Table model object.</param>
        /// <param name="isRecursive">defines whether it is called recursively</param>
        /// <returns>tablemodel object instance.</returns>
        private ITable ProcessTable(IReportItemModeler reportItemModel, bool isRecursive)
        {
            // Table props initialize.
            TablixModel tablixModel = reportItemModel as TablixModel;
            // Maps the slide's page index to the table's own page index, which selects the row and
            // column slice printed on this slide.
            int currentPage = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
            double left = 0;
            double top = 0;
            // A table without print page sizes, or with an empty or zero-sized slice for this
            // page, adds nothing and returns null.
            if (tablixModel.PrintPageSizes == null)
            {
                return null;
            }

            TablixPageInfo pageSize = tablixModel.PrintPageSizes[currentPage];
            if (pageSize == null || pageSize.ColumnIndices == null || pageSize.Height <= 0 || pageSize.Width <= 0 || pageSize.RowIndices.Count <= 0 || pageSize.ColumnIndices.Count <= 0)
            {
                return null;
            }
            double height;
            double width;
            // A table nested in another table uses its own model bounds; a top-level table uses
            // the margin computed for this page.
            if (tablixModel.IsTablixChild)
            {
                left = reportItemModel.Left;
                top = reportItemModel.Top;
                height = reportItemModel.Height;
                width = reportItemModel.Width;
            }
            else
            {
                ReportItemLocationInfo margin = tablixModel.GetMargin(currentPage, ReportItemViewMode.Print);
                left = margin.Left;
                top = margin.Top;
                height = margin.Height;
                width = margin.Width;
            }

            // The slide table has one row and one column per entry in the page's row and column
            // index lists; each entry maps to a data row or column and carries its size.
            int columnCount = pageSize.ColumnIndices.Count<SizeWH>();
            int rowCount = pageSize.RowIndices.Count<SizeWH>();
            double offsetX;
            double offsetY;
            List<int> removeRow = new List<int>();
            offsetX = left;
            offsetY = top;
            // A nested table drawn directly, not recursively, is positioned relative to the
            // current parent offset.
            if (tablixModel.IsTablixChild && !isRecursive)
            {
                offsetX = offsetX + _parentX;
                offsetY = offsetY + _parentY;
            }

            ITable pSTable = null;
            if (tablixModel.IsTablixChild && !isRecursive)
            {
                pSTable = _currentPage.Shapes.AddTable(rowCount, columnCount, offsetX, offsetY, width, height);
            }
            else if (!tablixModel.IsTablixChild)
            {
                // A top-level table is placed at its margin plus the current parent offset, e.g.
                // parent (48, 88) and margin (10, 20) put it at (58, 108).
                pSTable = _currentPage.Shapes.AddTable(rowCount, columnCount, offsetX + _parentX, offsetY + _parentY, width, height);
            }

            // Covered ranges describe merged regions within this page's slice; they are consumed
            // row by row, with rangeIdx remembering how far the list has been read.
            List<CoveredCellRange> foundRanges = tablixModel.GetCoveredCellRanges(pageSize.RowIndices, pageSize.ColumnIndices);
            int rangeIdx = -1;
            for (int i = 0; i < rowCount; i++)
            {
                ReportUtil.ValidateReportCancellationRequested(reportItemModel.Model);
                IRow pSRow = pSTable.Rows[i];
                // Row height comes from the page slice; tableRowSpanCount holds the data row index
                // of this slide row and is used to match covered ranges.
                pSRow.Height = (double)pageSize.RowIndices[i].Size;
                int dataRowIndex = pageSize.RowIndices[i].Index;
                int tableColSpanCount = 0;
                int tableRowSpanCount = pageSize.RowIndices[i].Index;
                List<CoveredCellRange> coveredCells = new List<CoveredCellRange>();
                if (foundRanges != null && foundRanges.Count > 0)
                {
                    // Collects the ranges whose Top equals this data row; scanning resumes after
                    // the last range taken and stops at the first range lying below this row, so
                    // ranges must appear in increasing Top order to all be found.
                    for (int l = rangeIdx + 1; l < foundRanges.Count; ++l)
                    {
                        ReportUtil.ValidateReportCancellationRequested(reportItemModel.Model);
                        var range = foundRanges[l];
                        if (range.Top == tableRowSpanCount)
                        {
                            coveredCells.Add(range);
                            rangeIdx = l;
                        }
                        else if (range.Top > tableRowSpanCount)
                        {
                            break;
                        }
                    }

                    if (coveredCells.Count > 0)
                    {
                        // Sorting by Left lets the column loop below take matching ranges with a
                        // single forward pointer, coveredCellIdx.
                        coveredCells.Sort(
                            delegate (CoveredCellRange first, CoveredCellRange second)
                            {
                                return first.Left.CompareTo(second.Left);
                            });
                    }
                }

                int coveredCellIdx = -1;
                for (int j = 0; j < columnCount; j++)
                {
                    ReportUtil.ValidateReportCancellationRequested(reportItemModel.Model);
                    dataRowIndex = pageSize.RowIndices[i].Index;
                    int dataColIndex = pageSize.ColumnIndices[j].Index;
                    TablixCellInfo dataCell = null;
                    // A data column past the end of the row's cell list leaves dataCell null,
                    // which is handled like a header cell and filled from a covered range if one
                    // starts at this column.
                    if (dataColIndex < tablixModel.Data[dataRowIndex].CellInfo.Count)
                    {
                        dataCell = tablixModel.Data[dataRowIndex].CellInfo[dataColIndex];
                    }

                    // Column width is set on every row's cell from the slice, so all rows agree on
                    // the column sizes.
                    pSRow.Cells[j].ColumnWidth = pageSize.ColumnIndices[j].Size;
                    CoveredCellRange foundCell = null;
                    int colIndex = pageSize.ColumnIndices[j].Index;
                    // Empty or header cells look for a covered range starting at this column; the
                    // scan advances coveredCellIdx past consecutive ranges whose Left equals
                    // colIndex and keeps the last of them.
                    if (dataCell == null || dataCell.IsHeader)
                    {
                        if (coveredCells.Count > 0)
                        {
                            // START to find Range of Span
                            for (int k = coveredCellIdx + 1; k < coveredCells.Count; ++k)
                            {
                                if (coveredCells[k].Left != colIndex)
                                {
                                    break;
                                }

                                foundCell = coveredCells[k];
                                coveredCellIdx = k;
                            }
                            // END   to find Range of Span

                            if (foundCell != null)
                            {
                                // The range's cell takes the place of the empty one, its item is
                                // resized to the merged area, and the range's own row and column
                                // indices are used for evaluation.
                                dataCell = foundCell.CellInfo;
                                dataCell.ItemModel.Height = foundCell.Height;
                                dataCell.ItemModel.Width = foundCell.Width;
                                dataRowIndex = foundCell.CellRowIndex;
                                dataColIndex = foundCell.CellColumnIndex;

                                // Merge sizes are copied to the slide cell only where they exceed
                                // 1, e.g. a range of 2 rows by 1 column sets RowSpan 2 and leaves
                                // ColumnSpan unchanged.
                                if (foundCell.RowSpan > 1 && foundCell.ColumnSpan > 1)
                                {
                                    pSRow.Cells[j].ColumnSpan = foundCell.ColumnSpan;
                                    pSRow.Cells[j].RowSpan = foundCell.RowSpan;
                                }
                                else if (foundCell.RowSpan > 1)
                                {
                                    pSRow.Cells[j].RowSpan = foundCell.RowSpan;
                                }
                                else if (foundCell.ColumnSpan > 1)
                                {
                                    pSRow.Cells[j].ColumnSpan = foundCell.ColumnSpan;
                                }
                            }
                        }
                    }

                    ICell pSCell = pSRow.Cells[j];
                    // Border colors are reset to Color.Empty before the cell is styled, so sides
                    // that ApplyCellStyle does not touch keep that empty color.
                    this.ApplyEmptyBorder(pSCell);
                    if (dataCell != null)
                    {
                        // Cumulative expressions are told which running row count to use: the
                        // current page's data index for rows after the detail start row, otherwise
                        // the previous page's index.
                        if (dataCell.ItemModel != null && dataCell.ItemModel.HasCumulative)
                        {
                            double CumulativeCount = 0;
                            if (dataRowIndex > tablixModel.DetailRowStartIndex)
                            {
                                CumulativeCount = pageSize.CurrentPageDataIndex;
                            }
                            else
                            {
                                CumulativeCount = pageSize.PreviousPageDataIndex;
                            }
                            _pageModelFactory.Model.ExpressionEngine.CumulativeRowCount =
 CumulativeCount;
                            _pageModelFactory.Model.ExpressionEngine.CumulativeRowsUpdated =
 true;
                        }
                        // The cell is evaluated for its data row and column before its hidden
                        // flag, error state or content are read.
                        dataCell.Evaluate(tablixModel, dataRowIndex, dataColIndex);
                        if (!dataCell.ItemModel.Hidden)
                        {
                            Exception exception = null;
                            if (!dataCell.ItemModel.HasError(dataCell.ItemModel.ErrorInformation))
                            {
                                try
                                {
                                    if (dataCell.ItemModel.ModelType == ModelType.ImageModel)
                                    {
                                        Stream imgStream = null;
                                        ImageModel imageModel = (ImageModel)dataCell.ItemModel;
                                        ApplyCellStyle(pSCell, dataCell);
                                        // Every image except a nested SVG with non-empty byte data
                                        // is loaded through GetImageStream; that SVG case leaves
                                        // imgStream null, so the cell only receives its style.
                                        if (!imageModel.IsTablixChild || imageModel.ImageFormat != ImageFormats.Svg || imageModel.ImageData == null || !(imageModel.ImageData is byte[]) || (imageModel.ImageData as byte[]).Length == 0)
                                        {
                                            imgStream = GetImageStream(imageModel);
                                        }
                                        if (imgStream != null)
                                        {
                                            // Images become the cell's picture fill after
                                            // ImageToByteArray decodes and re-encodes them as PNG.
                                            pSCell.Fill.PictureFill.ImageBytes = ImageToByteArray(imgStream);
                                        }
                                    }
                                    else if (dataCell.ItemModel.ModelType == ModelType.CustomReportItemModel)
                                    {
                                        CustomReportItemModel criModel = (CustomReportItemModel)dataCell.ItemModel;
                                        int page = criModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                                        ReportItemLocationInfo margin = null;
                                        // When the item has no page for this slide, margin stays
                                        // null and no image data is requested, so the cell only
                                        // gets its style.
                                        if (page != -1)
                                        {
                                            margin = criModel.GetMargin(page, ReportItemViewMode.Print);
                                        }

                                        BoldReports.RDL.Data.Image imgData = margin != null ? criModel.GetCriImageData(page, true) : null;
                                        ApplyCellStyle(pSCell, dataCell);
                                        if (imgData != null)
                                        {
                                            pSCell.Fill.PictureFill.ImageBytes = imgData.ImageData;
                                        }
                                    }
                                    else if (dataCell.ItemModel.ModelType == ModelType.RectangleModel || dataCell.ItemModel.ModelType == ModelType.SubReportModel)
                                    {
                                        // A container in a cell is drawn as free shapes over the
                                        // table: its position is the table's top-left plus the
                                        // sizes of the rows above and the columns to the left,
                                        // e.g. top 100 with rows of 20 and 25 above gives y = 145
                                        // for row index 2. ProcessRectangleModel then adds the
                                        // current parent offset.
                                        float ParentX = (float)left;
                                        float ParentY = (float)top;
                                        for (int rowid = 0; rowid < i; rowid++)
                                        {
                                            ParentY = ParentY + (float)pageSize.RowIndices[rowid].Size;
                                        }

                                        for (int colid = 0; colid < j; colid++)
                                        {
                                            ParentX = ParentX + (float)pageSize.ColumnIndices[colid].Size;
                                        }

                                        double top1 = dataCell.ItemModel.Top = ParentY;
                                        double left1 = dataCell.ItemModel.Left = ParentX;
                                        this.ProcessRectangleModel(dataCell.ItemModel);
                                        dataCell.ItemModel.Top = top1;
                                        dataCell.ItemModel.Left = left1;
                                        ApplyCellStyle(pSCell, dataCell);
                                        // The cell's own fill is made fully transparent after
                                        // styling, leaving only its borders.
                                        pSCell.Fill.SolidFill.Transparency = 100;
                                    }
                                    else if (dataCell.ItemModel.ModelType == ModelType.TextBoxModel && !dataCell.ItemModel.Hidden)
                                    {
                                        var textBox = dataCell.ItemModel as TextboxModel;
                                        // A textbox split across pages loads the text part
                                        // belonging to its page for this slide before it is
                                        // written into the cell.
                                        if (textBox.IsMultiSplit)
                                        {
                                            int fillPage = textBox.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                                            textBox.UpdateSplitText(fillPage, ReportItemViewMode.Print);
                                        }
                                        // The text goes into the cell's own text body; the cell
                                        // border comes from the cell information and the fill from
                                        // the textbox's background color.
                                        this.ProcessTextBox(textBox, pSCell);
                                        this.ApplyCellStyle(pSCell, dataCell);
                                        this.ApplyFillColor(textBox.TextBoxProperties.BackGroundColor, pSCell.Fill.SolidFill);
                                    }
                                    else if (dataCell.ItemModel.ModelType == 0 && !dataCell.ItemModel.Hidden)
                                    {
                                        // An item of model type 0 only gets the cell borders, with
                                        // a fully transparent fill and no content.
                                        this.ApplyCellStyle(pSCell, dataCell);
                                        pSCell.Fill.SolidFill.Color.SystemColor = System.Drawing.Color.Transparent;
                                        pSCell.Fill.SolidFill.Transparency = 100;
                                    }
                                    else if (dataCell.ItemModel.ModelType == ModelType.GaugeModel && !dataCell.ItemModel.Hidden)
                                    {
                                        // Gauges and charts prefer the exported image and fall
                                        // back to rendering their own model image; maps below
                                        // always render their own image.
                                        var gauge = dataCell.ItemModel as GaugeModel;
                                        Stream imgData = GetModelImageStream(gauge);
                                        if (imgData == null)
                                        {
                                            imgData = gauge.GetImageStream();
                                        }

                                        this.ApplyCellStyle(pSCell, dataCell);
                                        if (imgData != null)
                                        {
                                            pSCell.Fill.PictureFill.ImageBytes = ImageToByteArray(imgData);
                                        }
                                    }
                                    else if (dataCell.ItemModel.ModelType == ModelType.ChartModel && !dataCell.ItemModel.Hidden)
                                    {
                                        var chart = dataCell.ItemModel as ChartModel;
                                        Stream imgData = GetModelImageStream(chart);
                                        if (imgData == null)
                                        {
                                            imgData = chart.GetImageStream();
                                        }

                                        this.ApplyCellStyle(pSCell, dataCell);
                                        if (imgData != null)
                                        {
                                            pSCell.Fill.PictureFill.ImageBytes = ImageToByteArray(imgData);
                                        }
                                    }
                                    else if (dataCell.ItemModel.ModelType == ModelType.MapModel && !dataCell.ItemModel.Hidden)
                                    {
                                        var map = dataCell.ItemModel as MapModel;
                                        Stream imgData = null;

                                        imgData = map.GetImageStream();
                                        if (imgData != null)
                                        {
                                            this.ApplyCellStyle(pSCell, dataCell);
                                            pSCell.Fill.PictureFill.ImageBytes = ImageToByteArray(imgData);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "PPT Export", ex, "ProcessTable", "PPTWriter");
                                    exception = ex;
                                }
                            }

                            // A recorded error or a thrown exception replaces the cell's content
                            // with the error text and the error fill.
                            if (dataCell.ItemModel.HasError(dataCell.ItemModel.ErrorInformation) || exception != null)
                            {
                                this.ProcessErrorModel(dataCell.ItemModel, pSCell, exception);
                            }
                        }
                        else if (dataCell.ItemModel.HasCumulative)
                        {
                            // Hidden cells that carry cumulative expressions add up their column
                            // spans; when a row's hidden spans reach the column count, e.g. three
                            // hidden single-column cells in a 3-column slice, the row is queued
                            // for removal and its span handling is skipped.
                            tableColSpanCount += dataCell.ColumnSpan;
                            if (tableColSpanCount == columnCount)
                            {
                                if (!removeRow.Contains(i))
                                {
                                    removeRow.Add(i);
                                }
                                dataCell.DisposeEvalObjects();
                                continue;
                            }
                        }

                        // Spans are recomputed against the rows and columns actually present in
                        // this page slice, so a merge that runs off the slice is shortened.
                        int visibleTableRowSpan = 0;
                        int visibleTableColSpan = 0;
                        if (dataCell.ColumnSpan > 1)
                        {
                            visibleTableColSpan = tablixModel.GetVisibleCellSpan(j, pageSize.ColumnIndices, dataCell.ColumnSpan);
                        }

                        if (dataCell.RowSpan > 1)
                        {
                            visibleTableRowSpan = tablixModel.GetVisibleCellSpan(i, pageSize.RowIndices, dataCell.RowSpan);
                        }

                        // columnsLeft counts this column and those to its right, e.g. 5 columns at
                        // j = 3 leaves 2.
                        int columnsLeft = columnCount - j;
                        if (visibleTableRowSpan > 1 && visibleTableColSpan > 1)
                        {
                            pSRow.Cells[j].ColumnSpan = visibleTableColSpan;
                            pSRow.Cells[j].RowSpan = visibleTableRowSpan;
                        }
                        else if (visibleTableRowSpan > 1)
                        {
                            pSRow.Cells[j].RowSpan = visibleTableRowSpan;
                        }
                        else if (dataCell.ColumnSpan > 1)
                        {
                            // When the visible span reaches past the last column, a cell in the
                            // last column gets no span; otherwise a span at least as large as the
                            // row's cell count is clipped to columnsLeft, e.g. span 5 at j = 3 of
                            // 5 columns gives ColumnSpan 2.
                            if (columnsLeft < visibleTableColSpan)
                            {
                                if (columnsLeft != 1)
                                {
                                    pSRow.Cells[j].ColumnSpan = visibleTableColSpan >= pSRow.Cells.Count ? columnsLeft : visibleTableColSpan;
                                }
                            }
                            else
                            {
                                pSRow.Cells[j].ColumnSpan = visibleTableColSpan;
                            }
                        }

                        // Evaluation objects for the cell are released once its content and spans
                        // have been written.
                        dataCell.DisposeEvalObjects();
                    }
                }
            }
            // Rows are removed from the highest index down so each removal leaves the indices
            // still to be removed unchanged, e.g. rows 1 and 4 are removed as 4 then 1.
            foreach (int rowIndex in removeRow.OrderByDescending(r => r))
            {
                pSTable.Rows.RemoveAt(rowIndex);
            }

            // Outer table borders: left and right go on the first and last cell of every row, top
            // and bottom on every cell of the first and last rows; the default border is used when
            // a side has no style of its own.
            if (tablixModel.BorderExpVal != null)
            {
                if (tablixModel.BorderExpVal.Default != null || tablixModel.BorderExpVal.LeftBorder != null || tablixModel.BorderExpVal.RightBorder != null || tablixModel.BorderExpVal.TopBorder != null || tablixModel.BorderExpVal.BottomBorder != null)
                {
                    bool hasExpProps;

                    bool hasExpDefault = tablixModel.BorderExpVal.Default != null && tablixModel.BorderExpVal.Default.BorderStyle != BorderStyles.None;
                    hasExpProps = hasExpDefault ||
 (tablixModel.BorderExpVal.LeftBorder != null && tablixModel.BorderExpVal.LeftBorder.BorderStyle != BorderStyles.None);
                    bool hasRight = hasExpDefault ||
 (tablixModel.BorderExpVal.RightBorder != null && tablixModel.BorderExpVal.RightBorder.BorderStyle != BorderStyles.None);

                    foreach (IRow row in pSTable.Rows)
                    {
                        if (hasExpProps)
                        {
                            this.ApplyCellBorder(tablixModel.BorderExpVal.LeftBorder, tablixModel.BorderExpVal.Default, row.Cells[0].CellBorders.BorderLeft);

                            // When a side border exists but has no brush, the default border's
                            // brush colors that side.
                            if (tablixModel.BorderExpVal.LeftBorder != null && tablixModel.BorderExpVal.Default != null && string.IsNullOrEmpty(tablixModel.BorderExpVal.LeftBorder.BorderBrush))
                            {
                                this.ApplyFillColor(tablixModel.BorderExpVal.Default.BorderBrush, row.Cells[0].CellBorders.BorderLeft.Fill.SolidFill);
                            }
                        }

                        if (hasRight)
                        {
                            this.ApplyCellBorder(tablixModel.BorderExpVal.RightBorder, tablixModel.BorderExpVal.Default, row.Cells[row.Cells.Count - 1].CellBorders.BorderRight);
                            if (tablixModel.BorderExpVal.RightBorder != null && tablixModel.BorderExpVal.Default != null && string.IsNullOrEmpty(tablixModel.BorderExpVal.RightBorder.BorderBrush))
                            {
                                this.ApplyFillColor(tablixModel.BorderExpVal.Default.BorderBrush, row.Cells[row.Cells.Count - 1].CellBorders.BorderRight.Fill.SolidFill);
                            }
                        }
                    }

                    // hasExpProps and hasRight are reused here for the top and bottom sides, each
                    // also true when the default border has a style.
                    hasExpProps = (tablixModel.BorderExpVal.TopBorder != null && tablixModel.BorderExpVal.TopBorder.BorderStyle != BorderStyles.None) || hasExpDefault;
                    hasRight = (tablixModel.BorderExpVal.BottomBorder != null && tablixModel.BorderExpVal.BottomBorder.BorderStyle != BorderStyles.None) || hasExpDefault;

                    if (hasExpProps)
                    {
                        foreach (ICell cell in pSTable.Rows[0].Cells)
                        {
                            this.ApplyCellBorder(tablixModel.BorderExpVal.TopBorder, tablixModel.BorderExpVal.Default, cell.CellBorders.BorderTop);

                            if (tablixModel.BorderExpVal.TopBorder != null && tablixModel.BorderExpVal.Default != null && string.IsNullOrEmpty(tablixModel.BorderExpVal.TopBorder.BorderBrush))
                            {
                                this.ApplyFillColor(tablixModel.BorderExpVal.Default.BorderBrush, cell.CellBorders.BorderTop.Fill.SolidFill);
                            }
                        }
                    }

                    if (hasRight)
                    {
                        foreach (ICell cell in pSTable.Rows[pSTable.Rows.Count - 1].Cells)
                        {
                            this.ApplyCellBorder(tablixModel.BorderExpVal.BottomBorder, tablixModel.BorderExpVal.Default, cell.CellBorders.BorderBottom);
                            if (tablixModel.BorderExpVal.BottomBorder != null && tablixModel.BorderExpVal.Default != null && string.IsNullOrEmpty(tablixModel.BorderExpVal.BottomBorder.BorderBrush))
                            {
                                this.ApplyFillColor(tablixModel.BorderExpVal.Default.BorderBrush, cell.CellBorders.BorderBottom.Fill.SolidFill);
                            }
                        }
                    }

                    // Header-row formatting is switched off only in this branch, that is when the
                    // table has at least one outer border defined.
                    pSTable.HasHeaderRow = false;
                }
            }

            return pSTable;
        }

        /// <summary>
        /// Process Rectangle item.
        /// </summary>
        /// <param name="reportItemModel">Rectangle object instance.</param>
        private void ProcessRectangleModel(IReportItemModeler reportItemModel)
        {
            ContainerItemModel containerItemModel = reportItemModel as ContainerItemModel;
            ReportItemLocationInfo loc = null;
            RectangleItemExpVal rectProps = null;
            double top = 0;
            double left = 0;
            double height = 0;
            double width = 0;
            // Header and footer containers are always looked up on page 0; others use the
            // container's own page for this slide.
            if (_IsHeaderFooterTemplate)
            {
                loc = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
            }
            else
            {
                int page = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);

                // A container inside a table that has no page for this slide falls back to the
                // first page listed in BelongsTo.
                if (page == -1 && containerItemModel.IsTablixChild && !containerItemModel.IsTablixInnerChild && containerItemModel.PrintPageInfo != null && containerItemModel.PrintPageInfo.BelongsTo != null)
                {
                    page = containerItemModel.PrintPageInfo.BelongsTo.Values.First();
                }
                loc = reportItemModel.GetMargin(page, ReportItemViewMode.Print);
            }

            if (loc != null)
            {
                // Containers in table cells take their position from their model's Top and Left,
                // which ProcessTable sets to the cell's position; others use the location from the
                // page layout.
                if (containerItemModel.IsTablixChild && !containerItemModel.IsTablixInnerChild)
                {
                    top = _parentTop = containerItemModel.Top;
                    left = _parentLeft = containerItemModel.Left;
                    _parentTop += _headerOffset;
                }
                else
                {
                    top = loc.Top;
                    left = loc.Left;
                }

                height = loc.Height;
                width = loc.Width;
            }

            if (reportItemModel is RectangleModel)
            {
                rectProps = (reportItemModel as RectangleModel).RectItemExpPro;
            }
            else if (reportItemModel is SubReportModel)
            {
                var subReport = reportItemModel as SubReportModel;
                rectProps = subReport.SubReportItemExpVal;
                // A subreport's embedded images are merged into the shared cache so its background
                // images resolve by name; names already cached keep their first data.
                UpdateEmbeddedImages(subReport.SubreportReportModel);
            }

            // The container rectangle is always added, even without style properties; its position
            // is the current parent offset plus its own left and top.
            var shape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, (double)(float)(_parentX + left), (double)(float)(_parentY + top), (double)width, (double)height);
            if (rectProps != null)
            {
                _backColorname = null;
                _border = null;
                _backgroundImage = null;
                if (rectProps.BackgroundColor != null)
                {
                    _backColorname = rectProps.BackgroundColor;
                }

                if (rectProps.Border != null && rectProps.Border.Default != null)
                {
                    _border = rectProps.Border.Default;
                }

                Source Bimagesource = Source.Embedded;
                // Embedded background images are used by name, while external ones are fetched
                // through the report model held by the stored page factory.
                if (rectProps.BackgroundImage != null && rectProps.BackgroundImage.Value != null)
                {
                    if (rectProps.BackgroundImage.Source == Source.Embedded)
                    {
                        _backgroundImage = rectProps.BackgroundImage.Value.ToString();
                    }
                    else if (_pageModelFactory != null && _pageModelFactory.Model != null && rectProps.BackgroundImage.Source == Source.External)
                    {
                        Bimagesource = Source.External;
                        _backgroundImage = GetImageData(_pageModelFactory.Model, rectProps.BackgroundImage.Value.ToString());
                    }
                }

                // Side borders are drawn as separate lines over the rectangle at the same absolute
                // position.
                DrawShapesBorders(rectProps.Border, _parentX + left, _parentY + top, width, height);
                ApplyShapeStyle(shape, _backColorname, _border, _backgroundImage, Bimagesource);
            }

            // A subreport's no-rows item is drawn with the subreport pushed as parent, so its
            // position is relative to the subreport.
            if (containerItemModel.ModelType == ModelType.SubReportModel && (containerItemModel as SubReportModel).NoRowItemModel != null)
            {
                this._parentModel.Push(reportItemModel);
                this.UpdateParentOffset();
                this.ProcessReportItemModel((containerItemModel as SubReportModel).NoRowItemModel);
                this.ClearParentOffset();
            }

            // Children are drawn here only for containers inside tables that have children; they
            // come from the container's own page layout: page 0 in header or footer mode, the
            // slide's page if present, otherwise the first page when the container repeats.
            if (containerItemModel.IsTablixChild && !reportItemModel.IsTablixInnerChild && containerItemModel.ReportItemModelers.Count > 0)
            {
                ReportModelContentCollection collection = null;
                if (_IsHeaderFooterTemplate)
                {
                    collection = containerItemModel.PageModelFactory.PrintLayoutPageDictionary[0].ReportModelCollection;
                }
                else if (containerItemModel.PageModelFactory.PrintLayoutPageDictionary.ContainsKey(_currentPageNumber - 1))
                {
                    collection = containerItemModel.PageModelFactory.PrintLayoutPageDictionary[_currentPageNumber - 1].ReportModelCollection;
                }
                else if (containerItemModel.IsRepeat)
                {
                    // Repeat
                    collection = containerItemModel.PageModelFactory.PrintLayoutPageDictionary.First().Value.ReportModelCollection;
                }

                if (collection != null && collection.Count > 0)
                {
                    // The container is pushed as the parent so its children are placed relative to
                    // it; it is popped once all children are drawn.
                    this._parentModel.Push(reportItemModel);
                    this.UpdateParentOffset();

                    foreach (IReportItemModeler reportItem in collection)
                    {
                        this.ProcessReportItemModel(reportItem);
                    }

                    this.ClearParentOffset();
                }
            }
        }

        /// <summary>
        /// Processes line model
        /// </summary>
        /// <param name="reportItemModel">Line model object</param>
        private void ProcessLineModel(IReportItemModeler reportItemModel)
        {
            LineModel lineModel = reportItemModel as LineModel;
            if (lineModel.LineProperties != null)
            {
                double top = 0;
                double left = 0;
                double height = 0;
                double width = 0;
                ReportItemLocationInfo loc = null;
                if (_IsHeaderFooterTemplate)
                {
                    loc = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
                }
                else
                {
                    // Lines use the slide's page index directly rather than mapping it through
                    // GetPage.
                    loc = reportItemModel.GetMargin(_currentPageNumber - 1, ReportItemViewMode.Print);
                }

                if (loc != null)
                {
                    top = loc.Top;
                    left = loc.Left;
                    // A zero-height line is horizontal: it gets no height and is moved down by the
                    // layout height, e.g. top 10 with layout height 2 draws the line at 12. A
                    // zero-width line likewise moves right by the layout width.
                    if (reportItemModel.Height != 0)
                    {
                        height = loc.Height;
                    }
                    else
                    {
                        top = top + loc.Height;
                    }

                    if (reportItemModel.Width != 0)
                    {
                        width = loc.Width;
                    }
                    else
                    {
                        left = left + loc.Width;
                    }
                }

                var shape = _currentPage.Shapes.AddShape(AutoShapeType.Line, _parentX + left, _parentY + top, width, height);
                shape.LineFormat.DashStyle = this.GetLineStyle(lineModel.LineProperties.LineStyle);
                this.ApplyFillColor(lineModel.LineProperties.LineColor, shape.LineFormat.Fill.SolidFill);
                // A zero line width falls back to 0.75.
                shape.LineFormat.Weight = lineModel.LineProperties.LineWidth == 0 ? 0.75 : lineModel.LineProperties.LineWidth;
            }
        }

        /// <summary>
        /// Processes image model
        /// </summary>
        /// <param name="reportItemModel">Image model object</param>
        private void ProcessImageModel(IReportItemModeler reportItemModel)
        {
            ImageModel imageModel = reportItemModel as ImageModel;
            double top = 0;
            double left = 0;
            double height = 0;
            double width = 0;
            ReportItemLocationInfo loc = null;
            if (_IsHeaderFooterTemplate)
            {
                // Header and footer images are looked up on page 0; others use the image's own
                // page for this slide.
                loc = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
            }
            else
            {
                int page = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                loc = reportItemModel.GetMargin(page, ReportItemViewMode.Print);
            }

            if (loc != null)
            {
                top = loc.Top;
                left = loc.Left;
                height = loc.Height;
                width = loc.Width;
            }

            // The stream comes from the model's image data, fetching external images first when
            // needed; without data nothing is drawn.
            Stream imgStream = GetImageStream(imageModel);
            IPicture img = null;
            if (imgStream != null)
            {
                // size starts as the layout box; for Uniform stretch it is passed with the image
                // stream to GetImageAspectRatio, and the picture is then added with size's width
                // and height.
                LayoutSize size = new LayoutSize(width, height);
                if (imageModel.ImageSize == ImageStretch.Uniform)
                {
                    ReportUtil.GetImageAspectRatio(imageModel, size, imgStream);
                }

                // SVG images are added with both the raster stream and the vector stream from the
                // exported images.
                if (imageModel.ImageFormat == ImageFormats.Svg && imageModel.ImageData != null && imageModel.ImageData is byte[] && (imageModel.ImageData as byte[]).Length != 0)
                {
                    var vectorstream = GetModelImageStream(imageModel);
                    img = _currentPage.Shapes.AddPicture(imgStream, vectorstream, _parentX + left, _parentY + top, size.Width, size.Height);
                }
                else if (imageModel.ImageProperties != null && imageModel.ImageProperties.ImageAlignment != null && imageModel.ImageProperties.ImageAlignment.ToLower() == "right")
                {
                    // Right alignment puts the picture against the right edge of its box, but
                    // never left of the box: parent 48, left 10, width 200 and picture width 150
                    // give x = 258 - 150 = 108.
                    float x = _parentX + (float)left;
                    x = (float)((_parentX + left) + width) - (float)size.Width;
                    if (x < (_parentX + left))
                    {
                        x = _parentX + (float)left;
                    }

                    img = _currentPage.Shapes.AddPicture(imgStream, x, _parentY + top, size.Width, size.Height);
                }
                else if (imageModel.ImageProperties != null && imageModel.ImageProperties.ImageAlignment != null && imageModel.ImageProperties.ImageAlignment.ToLower() == "center")
                {
                    // Center alignment splits the spare width evenly: x1 = 58, box width 200 and
                    // picture width 150 give x = 58 + 25 = 83.
                    float x1 = _parentX + (float)left;
                    float actualWidth = x1 + (float)width - x1;
                    float x2 = x1 + (actualWidth - (float)size.Width) / 2;

                    img = _currentPage.Shapes.AddPicture(imgStream, x2, _parentY + top, size.Width, size.Height);
                }
                else
                {
                    img = _currentPage.Shapes.AddPicture(imgStream, _parentX + left, _parentY + top, size.Width, size.Height);
                }
            }

            if (img != null)
            {
                _border = null;
                // The picture is rotated only when GetImageRotateAngle returns a non-zero angle.
                int angle = ReportUtil.GetImageRotateAngle(imageModel.ImageProperties.Angle);
                if (angle != 0)
                {
                    (img as IShape).Rotation = angle;
                }

                if (imageModel.ImageProperties.Border != null && imageModel.ImageProperties.Border.Default != null && imageModel.ImageProperties.Border.Default.BorderStyle != BorderStyles.None && imageModel.ImageProperties.Border.Default.BorderStyle != BorderStyles.None)
                {
                    // With Uniform stretch the picture may be smaller than its box, so the border
                    // is a separate rectangle of the full box plus side lines; otherwise the
                    // picture's own outline carries the default border with round joins.
                    if (imageModel.ImageSize == ImageStretch.Uniform)
                    {
                        /// syndication shape border not working as the shape is covered by image. So add the rectangular border.
                        var shape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, _parentX + left, _parentY + top, width, height);
                        ApplyShapeStyle(shape, null, imageModel.ImageProperties.Border.Default, null);
                        DrawShapesBorders(imageModel.ImageProperties.Border, _parentX + left, _parentY + top, width, height);
                    }
                    else
                    {
                        img.LineFormat.DashStyle = GetLineStyle(imageModel.ImageProperties.Border.Default.BorderStyle);
                        this.ApplyFillColor(imageModel.ImageProperties.Border.Default.BorderBrush, img.LineFormat.Fill.SolidFill);
                        img.LineFormat.Weight = imageModel.ImageProperties.Border.Default.Thickness;
                        img.LineFormat.LineJoinType = LineJoinType.Round;
                    }
                }
                else
                {
                    // Images without a styled border get a transparent outline.
                    img.LineFormat.Fill.SolidFill.Color.SystemColor = DRD.Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Processes custom report item
        /// </summary>
        /// <param name="reportItemModel">Custom report item model</param>
        private void ProcessCustomReportItemModel(IReportItemModeler reportItemModel)
        {
            Stream imageStream = null;
            CustomReportItemModel criModel = reportItemModel as CustomReportItemModel;
            // Items of type PDFSIGNATURE, compared in upper case, are not drawn at all.
            if (criModel != null && criModel.CriModelDefinition != null)
            {
                if (criModel.CriModelDefinition.Type.ToUpper() == "PDFSIGNATURE")
                {
                    return;
                }
            }

            double top = 0;
            double left = 0;
            double height = 0;
            double width = 0;

            // Items with a visualization try the exported image for the item first.
            if (criModel != null && criModel.HasVisualization)
            {
                imageStream = GetModelImageStream(criModel);
            }

            int page = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);

            // Header and footer items use page 0; others use the item's page for this slide.
            var loc = reportItemModel.GetMargin(_IsHeaderFooterTemplate ? 0 : page, ReportItemViewMode.Print);
            if (loc != null)
            {
                top = loc.Top;
                left = loc.Left;
                height = loc.Height;
                width = loc.Width;
            }

            // The item's own image data for this page takes priority over the exported stream;
            // nothing is drawn when neither is available.
            BoldReports.RDL.Data.Image map = criModel.GetCriImageData(page, true);
            if (map != null || (criModel.HasVisualization && imageStream != null))
            {
                // FitProportional uses the image's own pixel size instead of the layout box.
                if (criModel.ImageSizing == "FitProportional" && map != null)
                {
                    height = map.Height.PixelValue;
                    width = map.Width.PixelValue;
                }

                IPicture imgCdn = null;
                Stream strm = null;
                strm = new MemoryStream(map != null && map.ImageData != null ? map.ImageData : ReportUtil.CovertToByte(imageStream));
                if (strm != null)
                {
                    imgCdn = _currentPage.Shapes.AddPicture(strm, _parentX + left, _parentY + top, width, height);
                }

                if (imgCdn != null)
                {
                    // With FitProportional the border goes on a separate rectangle of the model's
                    // width and height; otherwise side lines are drawn, and when no side has a
                    // style the picture's outline is made transparent.
                    if (criModel.ImageSizing == "FitProportional")
                    {
                        var shape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, _parentX + left, _parentY + top, criModel.Width, criModel.Height);
                        ApplyShapeStyle(shape, null, criModel.ItemProperties.Border.Default, null);
                    }
                    else
                    {
                        if (!this.DrawShapesBorders(criModel.ItemProperties.Border, _parentX + left, _parentY + top, width, height))
                        {
                            imgCdn.LineFormat.Fill.SolidFill.Color.SystemColor = DRD.Color.Transparent;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Processes error model
        /// </summary>
        /// <param name="reportItemModel">Report item model object</param>
        /// <param name="cell">Cell of the table to be added</param>
        /// <param name="exception">Exception object</param>
        private void ProcessErrorModel(IReportItemModeler reportItemModel, ICell cell, Exception exception)
        {
            try
            {
                // The error event carries the thrown exception when there is one; otherwise it
                // carries the item's recorded error information.
                ReportErrorOccurredEventArgs errorEventArgs = null;
                if (exception != null)
                {
                    errorEventArgs = new ReportErrorOccurredEventArgs() { Exception = exception };
                }
                else if (reportItemModel != null && reportItemModel.ErrorInformation != null)
                {
                    errorEventArgs = new ReportErrorOccurredEventArgs()
                    {
                        Exception = reportItemModel.ErrorInformation.Exception,
                        Message = reportItemModel.ErrorInformation.Message,
                        ErrorCode = reportItemModel.ErrorInformation.Code,
                        MethodName = ReportUtil.MethodName,
                        ClassName = ReportUtil.ClassName,
                        ErrorDetail = reportItemModel.ErrorInformation.Detail
                    };
                }

                this.RaiseReportErrorOccurredEvent(errorEventArgs);

                ITextBody textBody = null;
                // Outside a table the placeholder is a new rectangle at the item's location;
                // inside a table the cell itself receives the error fill and text.
                if (cell == null)
                {
                    ReportItemLocationInfo location = null;

                    double top1, left1, width1, height1;
                    // Location lookup follows the same page rules as drawing; without a location
                    // the model's own Top, Left and actual size are used.
                    if (_IsHeaderFooterTemplate)
                    {
                        location = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
                    }
                    else
                    {
                        int page = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                        location = reportItemModel.GetMargin(page, ReportItemViewMode.Print);
                    }

                    if (location != null)
                    {
                        top1 = location.Top;
                        left1 = location.Left;
                        width1 = location.Width;
                        height1 = location.Height;
                    }
                    else
                    {
                        top1 = reportItemModel.Top;
                        left1 = reportItemModel.Left;
                        width1 = reportItemModel.ActualWidth;
                        height1 = reportItemModel.ActualHeight;
                    }

                    // Lines have no area, so their placeholder is a fixed box 80 wide and 30 high.
                    if (reportItemModel.ModelType == ModelType.LineModel)
                    {
                        height1 = 30;
                        width1 = 80;
                    }

                    var shape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, (double)_parentX + left1, (double)_parentY + top1, (double)width1, (double)height1);
                    textBody = shape.TextBody;
                    var lineFormat = shape.LineFormat;
                    // The placeholder outline is made fully transparent and its fill gets a fixed
                    // color, the same one used for cells.
                    lineFormat.Fill.SolidFill.Transparency = 100;
                    lineFormat.Fill.SolidFill.Color.SystemColor = DRD.Color.Red;
                    shape.Fill.SolidFill.Color.SystemColor = DRD.Color.FromArgb(251, 231, 233);
                }
                else
                {
                    textBody = cell.TextBody;
                    cell.Fill.SolidFill.Color.SystemColor = DRD.Color.FromArgb(251, 231, 233);
                }

                if (textBody != null)
                {
                    IParagraph paragraph = textBody.Paragraphs.Add();
                    ITextPart text = paragraph.AddTextPart();

                    textBody.VerticalAlignment = VerticalAlignmentType.Middle;
                    paragraph.HorizontalAlignment = HorizontalAlignmentType.Center;
                    // The message comes from the item's HasPerformanceError and is shown centered
                    // in red 14 pt Arial.
                    text.Text = reportItemModel.HasPerformanceError();
                    text.Font.FontName = "Arial";
                    text.Font.Color.SystemColor = DRD.Color.Red;
                    text.Font.FontSize = 14;
                }
            }
            catch (Exception ex)
            {
                // Failures while building the placeholder are logged and not rethrown, so one item
                // does not stop the rest of the export.
                ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "PPT Export", ex, "ProcessErrorModel", "PPTWriter");
            }
        }

        /// <summary>
        /// Process gauge objects.
        /// </summary>
        /// <param name="reportItemModel">Gauge model object.</param>
        private void ProcessGaugeModel(IReportItemModeler reportItemModel)
        {
            var gaugeModel = reportItemModel as GaugeModel;
            // The exported image is preferred; when there is none the gauge renders its own image.
            Stream imgCdnDetails = GetModelImageStream(gaugeModel);
            if (imgCdnDetails == null)
            {
                imgCdnDetails = gaugeModel.GetImageStream();
            }

            if (imgCdnDetails != null)
            {
                // Gauges use the slide's page index directly. A panel rectangle with the gauge
                // background color is drawn first and the picture is added over it at the same
                // bounds.
                var margin = reportItemModel.GetMargin(_currentPageNumber - 1, ReportItemViewMode.Print);
                IPicture imgCdn = null;
                var panel = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, (double)_parentX + margin.Left, (double)_parentY + margin.Top, (double)margin.Width, (double)margin.Height);
                if (gaugeModel.GaugePanelProperties.BackgroundColor != null)
                {
                    this.ApplyFillColor(gaugeModel.GaugePanelProperties.BackgroundColor, panel.Fill.SolidFill);
                }

                if (margin != null)
                {
                    imgCdn = _currentPage.Shapes.AddPicture(imgCdnDetails, (double)_parentX + margin.Left, (double)_parentY + margin.Top, (double)margin.Width, (double)margin.Height);
                }
            }
        }

        /// <summary>
        /// Process chart objects
        /// </summary>
        /// <param name="reportItemModel">Chart model object.</param>
        private void ProcessChartModel(IReportItemModeler reportItemModel)
        {
            var chart = reportItemModel as ChartModel;
            // As for gauges, the exported image is preferred with the chart's own rendering as
            // fallback, but no background panel is drawn.
            Stream imgCdnDetails = GetModelImageStream(chart);
            if (imgCdnDetails == null)
            {
                imgCdnDetails = chart.GetImageStream();
            }

            if (imgCdnDetails != null)
            {
                var margin = reportItemModel.GetMargin(_currentPageNumber - 1, ReportItemViewMode.Print);
                IPicture imgCd = null;
                if (margin != null)
                {
                    imgCd = _currentPage.Shapes.AddPicture(imgCdnDetails, (double)_parentX + margin.Left, (double)_parentY + margin.Top, (double)margin.Width, (double)margin.Height);
                }
            }
        }

        /// <summary>
        /// Processes map model.
        /// </summary>
        /// <param name="reportItemModel">Map model object.</param>
        private void ProcessMapModel(IReportItemModeler reportItemModel)
        {
            var map = reportItemModel as MapModel;
            Stream imgCdnDetails = null;

            // Maps use exported images only when any were supplied and otherwise render their own
            // image, with no fallback from one to the other.
            if (ExportImages != null && ExportImages.Count > 0)
            {
                imgCdnDetails = GetModelImageStream(map);
            }
            else
            {
                imgCdnDetails = map.GetImageStream();
            }

            if (imgCdnDetails != null)
            {
                var margin = reportItemModel.GetMargin(_currentPageNumber - 1, ReportItemViewMode.Print);
                IPicture imgCd = null;
                if (margin != null)
                {
                    imgCd = _currentPage.Shapes.AddPicture(imgCdnDetails, (double)_parentX + margin.Left, (double)_parentY + margin.Top, (double)margin.Width, (double)margin.Height);
                }
            }
        }

        /// <summary>
        /// Processes text box
        /// </summary>
        /// <param name="reportItemModel">Textbox model object</param>
        /// <param name="cell">Cell of the table</param>
        private void ProcessTextBox(IReportItemModeler reportItemModel, ICell cell)
        {
            TextboxModel textModel = reportItemModel as TextboxModel;
            ITextBody textBody = null;
            // A textbox without properties produces nothing.
            if (textModel.TextBoxProperties != null)
            {
                // Outside a table a rectangle shape is created to hold the text; in a table cell
                // the cell's own text body receives the text and its styling is left to the
                // caller.
                if (cell == null)
                {
                    _backColorname = null;
                    _border = null;
                    _backgroundImage = null;
                    double top = 0;
                    double left = 0;
                    double height = 0;
                    double width = 0;
                    ReportItemLocationInfo loc = null;
                    if (_IsHeaderFooterTemplate)
                    {
                        loc = reportItemModel.GetMargin(0, ReportItemViewMode.Print);
                    }
                    else
                    {
                        // A no-rows message has no page location: it is drawn at the current
                        // parent offset with the model's height and width, and without a border.
                        if (textModel.IsNoRowMessage)
                        {
                            loc = null;
                            height = textModel.Height;
                            width = textModel.Width;
                        }
                        else
                        {
                            int page = reportItemModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);

                            // A textbox in a table that has no page for this slide falls back to
                            // the first page listed in BelongsTo.
                            if (page == -1 && textModel.IsTablixChild && !textModel.IsTablixInnerChild && textModel.PrintPageInfo != null && textModel.PrintPageInfo.BelongsTo != null)
                            {
                                page = textModel.PrintPageInfo.BelongsTo.Values.First();
                            }
                            loc = reportItemModel.GetMargin(page, ReportItemViewMode.Print);

                            // A textbox split across pages loads the text part for this page
                            // before its paragraphs are read.
                            if (textModel.IsMultiSplit)
                            {
                                textModel.UpdateSplitText(page, ReportItemViewMode.Print);
                            }
                        }
                    }

                    if (loc != null)
                    {
                        top = loc.Top;
                        left = loc.Left;
                        height = loc.Height;
                        width = loc.Width;
                    }

                    var shape = _currentPage.Shapes.AddShape(AutoShapeType.Rectangle, (double)_parentX + left, (double)_parentY + top, (double)width, (double)height);
                    if (textModel.TextBoxProperties.BackGroundColor != null)
                    {
                        _backColorname = textModel.TextBoxProperties.BackGroundColor;
                    }

                    if (textModel.TextBoxProperties.Border != null && textModel.TextBoxProperties.Border.Default != null && !textModel.IsNoRowMessage)
                    {
                        _border = textModel.TextBoxProperties.Border.Default;
                    }

                    // Database and external background images arrive as base64 strings; embedded
                    // ones arrive as an image name looked up in _imageValues.
                    Source imageSource = Source.Embedded;
                    if (textModel.TextBoxProperties.BackgroundImage != null && textModel.TextBoxProperties.BackgroundImage.ImageValue != null)
                    {
                        imageSource = textModel.TextBoxProperties.BackgroundImage.ImageSource;
                        _backgroundImage = GetBackgroundImageData(textModel.TextBoxProperties.BackgroundImage.ImageValue, imageSource, textModel.Name);
                    }

                    DrawShapesBorders(textModel.TextBoxProperties.Border, _parentX + left, _parentY + top, width, height);

                    ApplyShapeStyle(shape, _backColorname, _border, _backgroundImage, imageSource);
                    textBody = shape.TextBody;
                }
                else
                {
                    textBody = cell.TextBody;
                }

                if (textBody != null)
                {
                    // Split textboxes use the paragraphs of their current part; HideDuplicate
                    // suppresses all text but still leaves the shape and padding.
                    List<ParagraphExpval> paragraphDetails = textModel.IsMultiSplit ? textModel.SplitParaExpVal : textModel.ParaExpval;
                    if (paragraphDetails != null && !textModel.TextBoxProperties.HideDuplicate)
                    {
                        bool hyperlinkCheck = textModel.TextBoxProperties != null && textModel.TextBoxProperties.ItemActionInfo != null && textModel.TextBoxProperties.ItemActionInfo.Hyperlink != null;
                        foreach (ParagraphExpval para in paragraphDetails)
                        {
                            // Each paragraph gets one text part per run, so run formatting is
                            // kept.
                            IParagraph paragraph = textBody.Paragraphs.Add();
                            foreach (TextRunExpval run in para.Runs)
                            {
                                ITextPart text = paragraph.AddTextPart();

                                // to replace carraige return and linefeed
                                text.Text = textModel.Model.ExpressionEngine.GetFormattedText(textModel.IsMultiSplit ? run.SplitText : run.Text, run.Style.Format, run.Style.Language);
                                // The formatted text then has page globals replaced and line
                                // breaks normalized by ProcessGlobals.
                                text.Text = ProcessGlobals(text.Text);

                                // A run's own hyperlink wins over the textbox-level action
                                // hyperlink.
                                if (run.ActionInfoExpVal != null && !string.IsNullOrEmpty(run.ActionInfoExpVal.Hyperlink))
                                {
                                    text.SetHyperlink(run.ActionInfoExpVal.Hyperlink);
                                }
                                else if (hyperlinkCheck)
                                {
                                    text.SetHyperlink(textModel.TextBoxProperties.ItemActionInfo.Hyperlink);
                                }

                                ApplyTextFont(text.Font, run);
                            }

                            // Writing mode and vertical alignment belong to the whole text body
                            // and are applied again for each paragraph; horizontal alignment is
                            // set per paragraph.
                            ApplyWritingMode(textBody, textModel.TextBoxProperties.WritingMode);

                            ApplyTextAlignment(textBody, paragraph, para.TextAlignment, textModel.TextBoxProperties.VerticalAlignment);
                        }
                    }

                    // Padding becomes the text body's inner margins, taken from the split part
                    // when the text is split.
                    ThicknessExpval padding = textModel.IsMultiSplit ? textModel.SplitPadding : textModel.TextBoxProperties.Padding;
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
        /// Set Document write protection when an encryption password is given.
        /// </summary>
        /// <param name="pptDocument"></param>
        private void SetDocumentSecurity(IPresentation pptDocument)
        {
            // Write protection is only set when options exist and the password is not empty.
            if (pptDocument != null && PPTOptions != null && (!String.IsNullOrEmpty(PPTOptions.EncryptionPassword)))
            {
                pptDocument.SetWriteProtection(PPTOptions.EncryptionPassword);
            }
        }

        /// <summary>
        /// Set the current parent offset.
        /// </summary>
        private void UpdateParentOffset()
        {
            // Adds the top parent's offset to the running _parentX/_parentY. Points add their X
            // and Y; report items add their page location, or their model Top and Left when they
            // sit in a table or have no location for this page.
            var parent = _parentModel.Peek();
            double parentTop = 0;
            double parentLeft = 0;
            if (parent is IReportItemModeler)
            {
                IReportItemModeler parentModel = (IReportItemModeler)parent;
                ReportItemLocationInfo loc = null;
                if (_IsHeaderFooterTemplate)
                {
                    loc = parentModel.GetMargin(0, ReportItemViewMode.Print);
                }
                else
                {
                    int page = parentModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                    loc = parentModel.GetMargin(page, ReportItemViewMode.Print);
                }

                if (loc != null)
                {
                    if (parentModel.IsTablixChild)
                    {
                        parentTop = parentModel.Top;
                        parentLeft = parentModel.Left;
                    }
                    else
                    {
                        parentTop = loc.Top;
                        parentLeft = loc.Left;
                    }
                }
                else
                {
                    parentTop = parentModel.Top;
                    parentLeft = parentModel.Left;
                }
            }
            else
            {
                DRD.PointF point = (DRD.PointF)parent;
                parentLeft = point.X;
                parentTop = point.Y;
            }

            _parentX += (float)parentLeft;
            _parentY += (float)parentTop;
        }

        /// <summary>
        /// Clear the current parent offset.
        /// </summary>
        private void ClearParentOffset()
        {
            // Subtracts the offset UpdateParentOffset added and pops the parent. The offset is
            // recomputed, so the page number and header/footer mode must match those at the push
            // or the running offset drifts; an empty stack leaves everything unchanged.
            if (_parentModel.Count > 0)
            {
                var parent = _parentModel.Peek();
                double parentTop = 0;
                double parentLeft = 0;
                if (parent is IReportItemModeler)
                {
                    IReportItemModeler parentModel = (IReportItemModeler)parent;
                    ReportItemLocationInfo loc = null;
                    if (_IsHeaderFooterTemplate)
                    {
                        loc = parentModel.GetMargin(0, ReportItemViewMode.Print);
                    }
                    else
                    {
                        int page = parentModel.GetPage(_currentPageNumber - 1, ReportItemViewMode.Print);
                        loc = parentModel.GetMargin(page, ReportItemViewMode.Print);
                    }

                    if (loc != null)
                    {
                        if (parentModel.IsTablixChild)
                        {
                            parentTop = parentModel.Top;
                            parentLeft = parentModel.Left;
                        }
                        else
                        {
                            parentTop = loc.Top;
                            parentLeft = loc.Left;
                        }
                    }
                    else
                    {
                        parentTop = parentModel.Top;
                        parentLeft = parentModel.Left;
                    }
                }
                else
                {
                    DRD.PointF point = (DRD.PointF)parent;
                    parentLeft = point.X;
                    parentTop = point.Y;
                }

                _parentX -= (float)parentLeft;
                _parentY -= (float)parentTop;
                _parentModel.Pop();
            }
        }

        /// <summary>
        /// Gets image stream from external or embedded image source or database
        /// </summary>
        /// <param name="ImageValue">image value which can be image url, imagename or image data</param>
        /// <param name="Source">Source of the image if it is embedded or external or database</param>
        /// <param name="ReportItemName">reportitem name</param>
        /// <returns>image data as base64 string</returns>
        private string GetBackgroundImageData(object ImageValue, Source Source, string ReportItemName)
        {
            // Embedded values are returned as the image name; database and external images are
            // fetched and returned base64-encoded, which ApplyShapeStyle decodes when it is given
            // the same source.
            string BgImgData = string.Empty;
            if (Source == Source.Embedded)
            {
                BgImgData = ImageValue.ToString();
            }
            else if (Source == Source.Database)
            {
                BgImgData = Convert.ToBase64String(this.ReportModel.GetDatabaseImage(ImageValue));
            }
            else if (Source == Source.External)
            {
                string imageName = Path.GetFileNameWithoutExtension(ImageValue.ToString());
                BgImgData = Convert.ToBase64String(this.ReportModel.GetExternalImage(ImageValue.ToString(), imageName, ReportItemName).Data);
            }

            return BgImgData;
        }

        /// <summary>
        /// Update page model layout
        /// </summary>
        /// <param name="ReportModel">report model object</param>
        /// <returns>page model factory with updated layout</returns>
        private PageModelFactory UpdatePageModelLayout(ReportModel ReportModel)
        {
            // An unevaluated report is initialized and evaluated here, with writer data sources
            // putting it in IsRDLC mode; an already evaluated report only has its render format
            // evaluated.
            if (this.ReportModel.IsEvaluatedReport == false)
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

            // The new factory is stored on the report model before its page size and margins are
            // set.
            PageModelFactory pageModelFactory = new PageModelFactory(this.ReportModel);
            this.ReportModel.PageModelFactory = pageModelFactory;
            double leftMargin, rightMargin, topMargin, bottomMargin;
            // Page size and each margin come from PageSettings when greater than zero, else from
            // the report's page; a missing report margin counts as 0. E.g. a PageSettings left
            // margin of 0 with a report margin of 48 gives 48.
            if (this.PageSettings != null)
            {
                pageModelFactory.PageWidth = this.PageSettings.PageWidth > 0 ? this.PageSettings.PageWidth : ReportModel.Page.PageWidth.PixelValue;
                pageModelFactory.PageHeight = this.PageSettings.PageHeight > 0 ? this.PageSettings.PageHeight : ReportModel.Page.PageHeight.PixelValue;
                if (this.PageSettings.LeftMargin > 0)
                {
                    leftMargin = this.PageSettings.LeftMargin;
                }
                else
                {
                    leftMargin = ReportModel.Page.LeftMargin != null && ReportModel.Page.LeftMargin.size != null ? ReportModel.Page.LeftMargin.PixelValue : 0.0;
                }

                if (this.PageSettings.RightMargin > 0)
                {
                    rightMargin = this.PageSettings.RightMargin;
                }
                else
                {
                    rightMargin = ReportModel.Page.RightMargin != null && ReportModel.Page.RightMargin.size != null ? ReportModel.Page.RightMargin.PixelValue : 0.0;
                }

                if (this.PageSettings.TopMargin > 0)
                {
                    topMargin = this.PageSettings.TopMargin;
                }
                else
                {
                    topMargin = ReportModel.Page.TopMargin != null && ReportModel.Page.TopMargin.size != null ? ReportModel.Page.TopMargin.PixelValue : 0.0;
                }

                if (this.PageSettings.BottomMargin > 0)
                {
                    bottomMargin = this.PageSettings.BottomMargin;
                }
                else
                {
                    bottomMargin = ReportModel.Page.BottomMargin != null && ReportModel.Page.BottomMargin.size != null ? ReportModel.Page.BottomMargin.PixelValue : 0.0;
                }
            }
            else
            {
                pageModelFactory.PageWidth = ReportModel.Page.PageWidth.PixelValue;
                pageModelFactory.PageHeight = ReportModel.Page.PageHeight.PixelValue;
                leftMargin = ReportModel.Page.LeftMargin != null && ReportModel.Page.LeftMargin.size != null ? ReportModel.Page.LeftMargin.PixelValue : 0.0;
                rightMargin = ReportModel.Page.RightMargin != null && ReportModel.Page.RightMargin.size != null ? ReportModel.Page.RightMargin.PixelValue : 0.0;
                topMargin = ReportModel.Page.TopMargin != null && ReportModel.Page.TopMargin.size != null ? ReportModel.Page.TopMargin.PixelValue : 0.0;
                bottomMargin = ReportModel.Page.BottomMargin != null && ReportModel.Page.BottomMargin.size != null ? ReportModel.Page.BottomMargin.PixelValue : 0.0;
            }

            pageModelFactory.Margin = new LayoutThicknessInfo(leftMargin, topMargin, rightMargin, bottomMargin);
            // Print pagination runs only after the margins are set; ConvertToPPT then reads the
            // resulting PrintLayoutPageDictionary.
            pageModelFactory.UpdatePrintPageLayout();
            return pageModelFactory;
        }

        /// <summary>
        /// Processes glabal variables without any evaluation
        /// </summary>
        /// <returns>text with global variable replaced as actual values</returns>
        private string ProcessGlobals(string textRun)
        {
            // Replaces literal global names left in the formatted text with values known at export
            // time: total print pages, the current time in the current culture, the culture name
            // and the one-based page number of the slide.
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
                textRun = textRun.Replace("User.Language", System.Globalization.CultureInfo.CurrentCulture.Name.ToString());
            }

            if (textRun.Contains("Globals.PageNumber"))
            {
                textRun = textRun.Replace("Globals.PageNumber", _currentPageNumber.ToString());
            }

            // Tabs become single spaces.
            if (textRun.Contains("\t"))
            {
                textRun = textRun.Replace("\t", " ");
            }

            // Line breaks become single LF: CRLF first, else LFCR, then any remaining CR, e.g.
            // a\r\nb\rc becomes a\nb\nc.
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
        /// Apply text font properties like color, bold, italic and underline.
        /// </summary>
        /// <param name="font">font of presentation</param>
        /// <param name="run">text with style in a paragraph</param>
        private void ApplyTextFont(IFont font, TextRunExpval run)
        {
            // Font settings apply only when the run has a style with a font; the size is always
            // set, while bold and italic are only ever turned on.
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

                if (run.Style.Font.FontStyle == FontStyle.Italic)
                {
                    font.Italic = true;
                }

                if (!string.IsNullOrEmpty(run.Style.TextDecoration))
                {
                    if (string.Equals(run.Style.TextDecoration, "Underline", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        font.Underline = TextUnderlineType.Single;
                    }

                    // to support textdecoration for "LineThrough"
                    if (run.Style.TextDecoration.Equals("LineThrough", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        // LineThrough is rewritten to Strikethrough on the run's style itself, so
                        // the model keeps the new value.
                        run.Style.TextDecoration = "Strikethrough";
                    }

                    if (string.Equals(run.Style.TextDecoration, "Strikethrough", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        font.StrikeType = TextStrikethroughType.Single;
                    }
                }

                // Text without a color is drawn black.
                if (!string.IsNullOrEmpty(run.Style.TextColor))
                {
                    font.Color.SystemColor = ConvertStringToColor(run.Style.TextColor);
                }
                else
                {
                    font.Color.SystemColor = DRD.Color.Black;
                }
            }
        }

        /// <summary>
        /// Apply cell properties.
        /// </summary>
        /// <param name="cell">pptx table cell</param>
        /// <param name="cellInfo">cell model information from table object</param>
        private void ApplyCellStyle(ICell cell, TablixCellInfo cellInfo)
        {
            // Each side gets its own border when it or the default has a style; a side with
            // neither is made fully transparent. Cells whose Border is null keep the empty colors
            // ApplyEmptyBorder set.
            if (cellInfo.Border != null)
            {
                bool hasExpProps;
                bool hasExpDefault = cellInfo.Border.Default != null && cellInfo.Border.Default.BorderStyle != BorderStyles.None;

                hasExpProps = (cellInfo.Border.LeftBorder != null && cellInfo.Border.LeftBorder.BorderStyle != BorderStyles.None) || hasExpDefault;
                var hasRight = (cellInfo.Border.RightBorder != null && cellInfo.Border.RightBorder.BorderStyle != BorderStyles.None) || hasExpDefault;
                var hasTop = (cellInfo.Border.TopBorder != null && cellInfo.Border.TopBorder.BorderStyle != BorderStyles.None) || hasExpDefault;
                var hasBottom = (cellInfo.Border.BottomBorder != null && cellInfo.Border.BottomBorder.BorderStyle != BorderStyles.None) || hasExpDefault;

                if (hasExpProps)
                {
                    this.ApplyCellBorder(cellInfo.Border.LeftBorder, cellInfo.Border.Default, cell.CellBorders.BorderLeft);
                }
                else
                {
                    cell.CellBorders.BorderLeft.Fill.SolidFill.Transparency = 100;
                }

                if (hasRight)
                {
                    this.ApplyCellBorder(cellInfo.Border.RightBorder, cellInfo.Border.Default, cell.CellBorders.BorderRight);
                }
                else
                {
                    cell.CellBorders.BorderRight.Fill.SolidFill.Transparency = 100;
                }

                if (hasTop)
                {
                    this.ApplyCellBorder(cellInfo.Border.TopBorder, cellInfo.Border.Default, cell.CellBorders.BorderTop);
                }
                else
                {
                    cell.CellBorders.BorderTop.Fill.SolidFill.Transparency = 100;
                }

                if (hasBottom)
                {
                    this.ApplyCellBorder(cellInfo.Border.BottomBorder, cellInfo.Border.Default, cell.CellBorders.BorderBottom);
                }
                else
                {
                    cell.CellBorders.BorderBottom.Fill.SolidFill.Transparency = 100;
                }
            }
        }

        /// <summary>
        /// Draw shapes line in top of the shape
        /// </summary>
        /// <param name="defaultBorder">Default border details.</param>
        /// <param name="indivdualBorder">Individual border details.</param>
        /// <param name="leftVal">left of the shape</param>
        /// <param name="topValue">top of the shape</param>
        /// <param name="widthVal">width of the shape</param>
        /// <param name="heightVal">height of the shape</param>
        private void DrawShapesTopBorder(BorderExpvalProperties defaultBorder, BorderExpvalProperties indivdualBorder, double leftVal, double topValue, double widthVal, double heightVal)
        {
            // The side's own border, when styled, overrides the default for dash style and color;
            // the width comes from ReportUtil.GetBorderWidth using both. The line runs along the
            // top edge with zero height.
            bool hasExpDefault = defaultBorder != null && defaultBorder.BorderStyle != BorderStyles.None;
            bool hasExpProps = indivdualBorder != null && indivdualBorder.BorderStyle != BorderStyles.None;
            if (hasExpProps || hasExpDefault)
            {
                var shape = _currentPage.Shapes.AddShape(AutoShapeType.Line, leftVal, topValue, widthVal, 0);
                shape.LineFormat.DashStyle = hasExpProps ? GetLineStyle(indivdualBorder.BorderStyle) : GetLineStyle(defaultBorder.BorderStyle);
                this.ApplyFillColor(hasExpProps ? indivdualBorder.BorderBrush : defaultBorder.BorderBrush, shape.LineFormat.Fill.SolidFill);
                shape.LineFormat.Weight = ReportUtil.GetBorderWidth(defaultBorder, indivdualBorder);
            }
        }

        /// <summary>
        /// Draw bottom line of the shape.
        /// </summary>
        /// <param name="defaultBorder">Default border details.</param>
        /// <param name="indivdualBorder">Individual border details.</param>
        /// <param name="leftVal">left of the shape</param>
        /// <param name="topValue">top of the shape</param>
        /// <param name="widthVal">width of the shape</param>
        /// <param name="heightVal">height of the shape</param>
        private void DrawShapesBottomBorder(BorderExpvalProperties defaultBorder, BorderExpvalProperties indivdualBorder, double leftVal, double topValue, double widthVal, double heightVal)
        {
            bool hasExpDefault = defaultBorder != null && defaultBorder.BorderStyle != BorderStyles.None;
            bool hasExpProps = indivdualBorder != null && indivdualBorder.BorderStyle != BorderStyles.None;
            if (hasExpProps || hasExpDefault)
            {
                // The bottom line runs along top + height with zero height.
                var shape = _currentPage.Shapes.AddShape(AutoShapeType.Line, leftVal, topValue + heightVal, widthVal, 0);

                shape.LineFormat.DashStyle = hasExpProps ? GetLineStyle(indivdualBorder.BorderStyle) : GetLineStyle(defaultBorder.BorderStyle);
                this.ApplyFillColor(hasExpProps ? indivdualBorder.BorderBrush : defaultBorder.BorderBrush, shape.LineFormat.Fill.SolidFill);
                shape.LineFormat.Weight = ReportUtil.GetBorderWidth(defaultBorder, indivdualBorder);
            }
        }

        /// <summary>
        /// Draw left line of the shape.
        /// </summary>
        /// <param name="defaultBorder">Default border details.</param>
        /// <param name="indivdualBorder">Individual border details.</param>
        /// <param name="leftVal">left of the shape</param>
        /// <param name="topValue">top of the shape</param>
        /// <param name="widthVal">width of the shape</param>
        /// <param name="heightVal">height of the shape</param>
        private void DrawShapesLeftBorder(BorderExpvalProperties defaultBorder, BorderExpvalProperties indivdualBorder, double leftVal, double topValue, double widthVal, double heightVal)
        {
            bool hasExpDefault = defaultBorder != null && defaultBorder.BorderStyle != BorderStyles.None;
            bool hasExpProps = indivdualBorder != null && indivdualBorder.BorderStyle != BorderStyles.None;
            if (hasExpProps || hasExpDefault)
            {
                // The left line runs down the left edge with zero width.
                var shape = _currentPage.Shapes.AddShape(AutoShapeType.Line, leftVal, topValue, 0, heightVal);
                shape.LineFormat.DashStyle = hasExpProps ? GetLineStyle(indivdualBorder.BorderStyle) : GetLineStyle(defaultBorder.BorderStyle);
                this.ApplyFillColor(hasExpProps ? indivdualBorder.BorderBrush : defaultBorder.BorderBrush, shape.LineFormat.Fill.SolidFill);
                shape.LineFormat.Weight = ReportUtil.GetBorderWidth(defaultBorder, indivdualBorder);
            }
        }

        /// <summary>
        /// Draw right line of the shape.
        /// </summary>
        /// <param name="defaultBorder">Default border details.</param>
        /// <param name="indivdualBorder">Individual border details.</param>
        /// <param name="leftVal">left of the shape</param>
        /// <param name="topValue">top of the shape</param>
        /// <param name="widthVal">width of the shape</param>
        /// <param name="heightVal">height of the shape</param>
        private void DrawShapesRightBorder(BorderExpvalProperties defaultBorder, BorderExpvalProperties indivdualBorder, double leftVal, double topValue, double widthVal, double heightVal)
        {
            bool hasExpDefault = defaultBorder != null && defaultBorder.BorderStyle != BorderStyles.None;
            bool hasExpProps = indivdualBorder != null && indivdualBorder.BorderStyle != BorderStyles.None;
            if (hasExpProps || hasExpDefault)
            {
                // The right line runs down left + width with zero width.
                var shape = _currentPage.Shapes.AddShape(AutoShapeType.Line, leftVal + (widthVal), topValue, 0, heightVal);
                shape.LineFormat.DashStyle = hasExpProps ? GetLineStyle(indivdualBorder.BorderStyle) : GetLineStyle(defaultBorder.BorderStyle);
                this.ApplyFillColor(hasExpProps ? indivdualBorder.BorderBrush : defaultBorder.BorderBrush, shape.LineFormat.Fill.SolidFill);
                shape.LineFormat.Weight = ReportUtil.GetBorderWidth(defaultBorder, indivdualBorder);
            }
        }

        /// <summary>
        /// Draw borders of the shape.
        /// </summary>
        /// <param name="border">Border object.</param>
        /// <param name="left">left of the shape</param>
        /// <param name="top">top of the shape</param>
        /// <param name="width">width of the shape</param>
        /// <param name="height">height of the shape</param>
        private bool DrawShapesBorders(BorderExpval border, double left, double top, double width, double height)
        {
            // Returns true when at least one side had a style and was drawn, and false for a null
            // border or when no side is styled.
            if (border != null)
            {
                bool hasExpDefault = border.Default != null && border.Default.BorderStyle != BorderStyles.None;
                bool hasExpProps = border.TopBorder != null && border.TopBorder.BorderStyle != BorderStyles.None;
                bool hasBottom = border.BottomBorder != null && border.BottomBorder.BorderStyle != BorderStyles.None;
                bool hasLeft = border.LeftBorder != null && border.LeftBorder.BorderStyle != BorderStyles.None;
                bool hasRight = border.RightBorder != null && border.RightBorder.BorderStyle != BorderStyles.None;
                if (hasExpDefault || hasExpProps || hasBottom || hasLeft || hasRight)
                {
                    if (hasExpProps || hasExpDefault)
                    {
                        this.DrawShapesTopBorder(border.Default, border.TopBorder, left, top, width, height);
                    }

                    if (hasBottom || hasExpDefault)
                    {
                        this.DrawShapesBottomBorder(border.Default, border.BottomBorder, left, top, width, height);
                    }

                    if (hasLeft || hasExpDefault)
                    {
                        this.DrawShapesLeftBorder(border.Default, border.LeftBorder, left, top, width, height);
                    }

                    if (hasRight || hasExpDefault)
                    {
                        this.DrawShapesRightBorder(border.Default, border.RightBorder, left, top, width, height);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Apply shape properties like background,border.
        /// </summary>
        /// <param name="shape">PPTX shape object.</param>
        /// <param name="backgroundColor">backgroundcolor of the shape.</param>
        /// <param name="border">border object information.</param>
        /// <param name="backgroundImage">backgroundImage of the shape.</param>
        /// <param name="source">background image is from</param>
        private void ApplyShapeStyle(IShape shape, string backgroundColor, BorderExpvalProperties border, string backgroundImage, Source source = Source.Embedded)
        {
            // A background image takes precedence over the fill color. Database and external
            // images arrive base64-encoded; any other source is a key into _imageValues, and a
            // missing key leaves the picture fill without bytes.
            if (backgroundImage != null)
            {
                if (source == Source.Database || source == Source.External)
                {
                    shape.Fill.PictureFill.ImageBytes = Convert.FromBase64String(backgroundImage);
                }
                else
                {
                    shape.Fill.PictureFill.ImageBytes = _imageValues != null && _imageValues.ContainsKey(backgroundImage) ? _imageValues[backgroundImage].ToArray() : null;
                }
            }
            else
            {
                this.ApplyFillColor(backgroundColor, shape.Fill.SolidFill);
            }

            ILineFormat line = shape.LineFormat;
            // The outline carries only the default border; side-specific borders are drawn
            // separately by DrawShapesBorders. Without a styled border the outline is fully
            // transparent.
            if (border != null && border.BorderStyle != BorderStyles.None && border.BorderStyle != BorderStyles.None)
            {
                ApplyFillColor(border.BorderBrush, line.Fill.SolidFill);
                line.Weight = border.Thickness;
                line.DashStyle = GetLineStyle(border.BorderStyle);
            }
            else
            {
                line.Fill.SolidFill.Color.SystemColor = DRD.Color.Transparent;
                line.Fill.SolidFill.Transparency = 100;
            }

            border = null;
            // The shared color and image fields are cleared after each use, so every caller sets
            // them again before its next shape.
            _backColorname = null;
            _backgroundImage = null;
        }

        /// <summary>
        /// Gets image data from url or file path
        /// </summary>
        /// <param name="reportModel">ReportModel object instance.</param>
        /// <param name="imageValue">image url or path</param>
        /// <returns>image key</returns>
        private string GetImageData(ReportModel reportModel, string imageValue)
        {
            // Fetches the external image on every call but caches its data only the first time the
            // path is seen; the path itself is returned and serves as the key into _imageValues.
            string imageName = Path.GetFileNameWithoutExtension(imageValue);
            EmbeddedImageInfo imageInfo = reportModel.GetExternalImage(imageValue, imageName, string.Empty);
            if (!_imageValues.ContainsKey(imageValue))
            {
                _imageValues.Add(imageValue, new System.IO.MemoryStream(imageInfo.Data));
            }

            return imageValue;
        }   

        /// <summary>
        /// Applies the color given by its name to the solid fill.
        /// </summary>
        /// <param name="colorName">string color name</param>
        /// <param name="solidFill">solid fill interface object</param>
        private void ApplyFillColor(string colorName, ISolidFill solidFill)
        {
            // Null, empty and Transparent make the fill fully transparent. lightgrey in any case
            // is read as LightGray and no color as Transparent before conversion.
            if (!string.IsNullOrEmpty(colorName) && colorName != "Transparent")
            {
                if (colorName.ToLower() == "lightgrey")
                {
                    colorName = "LightGray";
                }

                if (colorName.ToLower() == "no color")
                {
                    colorName = "Transparent";
                }

                // Each name is converted once by GetColorFromHexa and cached; the key is the exact
                // name, so names differing only in case are converted and stored separately.
                if (colorValues != null && !colorValues.ContainsKey(colorName))
                {
                    var drawingColor = WriterBase.GetColorFromHexa(colorName);
                    colorValues.Add(colorName, drawingColor);
                }

                solidFill.Color.SystemColor = colorValues[colorName];
            }
            else
            {
                solidFill.Transparency = 100;
            }
        }

        /// <summary>
        /// Apply text alignments vertical and horizontal.
        /// </summary>
        /// <param name="textBody">its object for textbody of textbox.</param>
        /// <param name="paragraph">paragraph object of the text.</param>
        /// <param name="horizontalAlignment">horizonatl alignment of the text.</param>
        /// <param name="verticalAlign">vertical alignment of the text.</param>
        private void ApplyTextAlignment(ITextBody textBody, IParagraph paragraph, string horizontalAlignment, VerticalAlign verticalAlign)
        {
            // Unrecognized horizontal values leave the paragraph alignment unchanged; the match is
            // case-sensitive.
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

            // Any vertical alignment other than Bottom or Middle sets Top.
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
        /// Apply Writing mode horizontal or rotating the slides.
        /// </summary>
        /// <param name="textBody"></param>
        /// <param name="WritingMode"></param>
        private void ApplyWritingMode(ITextBody textBody, string WritingMode)
        {
            // Only the lower-case values vertical and rotate270 change the text direction; any
            // other value leaves it as it is.
            switch (WritingMode)
            {
                case "vertical":
                    textBody.TextDirection = TextDirectionType.Vertical;
                    break;
                case "rotate270":
                    textBody.TextDirection = TextDirectionType.Vertical270;
                    break;
            }
        }

        /// <summary>
        /// Gets border line style.
        /// </summary>
        /// <param name="borderStyle">border style enum</param>
        /// <returns>line dash style</returns>
        private LineDashStyle GetLineStyle(BorderStyles borderStyle)
        {
            // Dashed, DashDot and Dotted map to dash styles, Dotted as round dots; any other
            // border style draws solid.
            switch (borderStyle)
            {
                case BorderStyles.Dashed:
                    return LineDashStyle.Dash;
                case BorderStyles.DashDot:
                    return LineDashStyle.DashDot;
                case BorderStyles.Dotted:
                    return LineDashStyle.RoundDot;
                default:
                    return LineDashStyle.Solid;
            }
        }

        /// <summary>
        /// Gets line dash style.
        /// </summary>
        /// <param name="lineStyle">line style enum</param>
        /// <returns>line dash style</returns>
        private LineDashStyle GetLineStyle(LineStyle lineStyle)
        {
            // Same mapping for line items: any line style other than Dashed, DashDot or Dotted
            // draws solid.
            switch (lineStyle)
            {
                case LineStyle.Dashed:
                    return LineDashStyle.Dash;
                case LineStyle.DashDot:
                    return LineDashStyle.DashDot;
                case LineStyle.Dotted:
                    return LineDashStyle.RoundDot;
                default:
                    return LineDashStyle.Solid;
            }
        }

        /// <summary>
        /// Apply empty table cell borders.
        /// </summary>
        /// <param name="cell">its object for tablecell of pptx.</param>
        private void ApplyEmptyBorder(ICell cell)
        {
            // Resets all four cell border colors to Color.Empty before ApplyCellStyle and the
            // outer table borders style the sides.
            cell.CellBorders.BorderBottom.Fill.SolidFill.Color.SystemColor = DRD.Color.Empty;
            cell.CellBorders.BorderLeft.Fill.SolidFill.Color.SystemColor = DRD.Color.Empty;
            cell.CellBorders.BorderRight.Fill.SolidFill.Color.SystemColor = DRD.Color.Empty;
            cell.CellBorders.BorderTop.Fill.SolidFill.Color.SystemColor = DRD.Color.Empty;
        }

        /// <summary>
        /// Apply table cell borders
        /// </summary>
        /// <param name="border">border object information.</param>
        /// <param name="defaultBorder">default border object information.</param>
        /// <param name="lineFormat">its object for lineFormat of pptx.</param>
        private void ApplyCellBorder(BorderExpvalProperties border, BorderExpvalProperties defaultBorder, ILineFormat lineFormat)
        {
            // Starts the line fully transparent. If the side or the default has a style, the line
            // becomes opaque with the side's thickness when positive, else the default's, and uses
            // the side's dash and brush when it is styled, else the default's; an empty brush
            // counts as Transparent.
            lineFormat.Fill.SolidFill.Transparency = 100;
            bool hasExpDefault = defaultBorder != null && defaultBorder.BorderStyle != BorderStyles.None;
            bool hasExpProps = border != null && border.BorderStyle != BorderStyles.None;
            string borderBrushColor = border != null && !string.IsNullOrEmpty(border.BorderBrush) && border.BorderBrush.ToString() != "Transparent" ? border.BorderBrush : "Transparent";
            string borderBrushColr = defaultBorder != null && !string.IsNullOrEmpty(defaultBorder.BorderBrush) && defaultBorder.BorderBrush.ToString() != "Transparent" ? defaultBorder.BorderBrush : "Transparent";
            double borderThick = border != null && border.Thickness > 0.0 ? border.Thickness : 0.0;
            double defaultThick = defaultBorder != null && defaultBorder.Thickness > 0.0 ? defaultBorder.Thickness : 0.0;
            if (hasExpProps || hasExpDefault)
            {
                lineFormat.Fill.SolidFill.Transparency = 0;
                lineFormat.Weight = borderThick > 0.0 ? borderThick : defaultThick;
                lineFormat.DashStyle = hasExpProps ? GetLineStyle(border.BorderStyle) : GetLineStyle(defaultBorder.BorderStyle);
                this.ApplyFillColor(hasExpProps ? borderBrushColor : borderBrushColr, lineFormat.Fill.SolidFill);
            }

            // A side explicitly set to None hides the line even when a default exists: weight 0,
            // no dash and a transparent color, e.g. a default solid border of 1 with left None
            // leaves no left line.
            if (border != null && border.BorderStyle == BorderStyles.None)
            {
                lineFormat.Fill.SolidFill.Transparency = 0;
                lineFormat.Weight = 0.0;
                lineFormat.DashStyle = LineDashStyle.None;
                this.ApplyFillColor("Transparent", lineFormat.Fill.SolidFill);
            }
        }

        /// <summary>
        /// Convert image into byte array
        /// </summary>
        /// <param name="stream">image stream</param>
        /// <returns>image as byte array</returns>
        private byte[] ImageToByteArray(Stream stream)
        {
            // Only on Windows is the stream decoded with System.Drawing and re-encoded as PNG; on
            // other systems the returned array is empty.
            MemoryStream ms = new MemoryStream();
            if (ReportUtil.IsOSWindows())
            {
                using (DRD.Image image = DRD.Image.FromStream(stream))
                {
                    image.Save(ms, DRD.Imaging.ImageFormat.Png);
                }
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Gets image stream from image model
        /// </summary>
        /// <param name="imageModel">image model object</param>
        /// <returns>image stream</returns>
        private Stream GetImageStream(ImageModel imageModel)
        {
            // External images without data are loaded once, from ExternalImageDatas by item name
            // when present, otherwise from the URL; the data is stored on the model so later calls
            // reuse it.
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

            object imageValue = imageModel.ImageData;
            System.IO.Stream imageStream = null;
            if (imageValue == null)
            {
                return null;
            }

            // EMF data is wrapped directly as bytes; other formats go through
            // ReportUtil.ConvertObjectToStream, and a null result gives null.
            if (imageModel.ImageFormat != ImageFormats.Emf)
            {
                imageStream = ReportUtil.ConvertObjectToStream(imageValue);
                if (imageStream != null)
                {
                    return imageStream;
                }
            }
            else
            {
                imageStream = new MemoryStream(imageModel.ImageData as byte[]);
                return imageStream;
            }
            return null;
        }
        #endregion Private methods
    }
}
