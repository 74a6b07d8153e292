/*
 * The page walk that the PDF and HTML writers share. It goes through the pages of the print layout
 * that PageModelFactory made and, on each, through the page background, the page header, the body
 * (or its columns) and the page footer, and hands every report item to drawing methods with its
 * bounds on the page in pixels: boxes (fill and borders), the text of text boxes, lines and images
 * (pictures, and charts, gauges, maps and custom report items as images). Tablix cells are placed
 * from the row heights and column widths of the tablix page, with their spans. It notes the page and
 * place of each item it draws, so that bookmark links and the document map can point there.
 */
namespace BoldReports.Writer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using BoldReports.ItemModels;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.ItemModel;
    using BoldReports.RDL.Layout;
    using BoldReports.Web;

    /// <summary>
    /// Walks the laid out pages of a report and hands each item to the drawing methods of a writer.
    /// </summary>
    internal abstract class ReportPageRenderer
    {
        #region Fields

        /// <summary>
        /// Colour of the box drawn for an item that failed.
        /// </summary>
        protected const string ErrorBackground = "#FBE7E9";

        private readonly WriterBase writer;

        private readonly string format;

        /// <summary>
        /// Whether the header or footer is drawn: its items are placed on their first layout page.
        /// </summary>
        private bool isHeaderFooter;

        /// <summary>
        /// The number of pages begun.
        /// </summary>
        private int pageCount;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPageRenderer"/> class.
        /// </summary>
        /// <param name="writer">The writer whose export images, external images and events are used.</param>
        /// <param name="pageModelFactory">The laid out pages of the report.</param>
        /// <param name="format">The format name given in the progress events.</param>
        protected ReportPageRenderer(WriterBase writer, PageModelFactory pageModelFactory, string format)
        {
            this.writer = writer;
            this.format = format;
            this.PageModelFactory = pageModelFactory;
            this.ItemPlaces = new Dictionary<string, DrawnPlace>();
            this.BookmarkPlaces = new Dictionary<string, DrawnPlace>();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the laid out pages.
        /// </summary>
        protected PageModelFactory PageModelFactory { get; private set; }

        /// <summary>
        /// Gets the report model.
        /// </summary>
        protected ReportModel Model
        {
            get { return this.PageModelFactory.Model; }
        }

        /// <summary>
        /// Gets the zero-based number of the page being drawn.
        /// </summary>
        protected int PageNumber { get; private set; }

        /// <summary>
        /// Gets the first place each drawn item was drawn at, by item name.
        /// </summary>
        internal Dictionary<string, DrawnPlace> ItemPlaces { get; private set; }

        /// <summary>
        /// Gets the first place each bookmark was drawn at, by bookmark.
        /// </summary>
        internal Dictionary<string, DrawnPlace> BookmarkPlaces { get; private set; }

        /// <summary>
        /// Gets a value indicating whether pages without items are left out.
        /// </summary>
        protected virtual bool ExcludeBlankPages
        {
            get { return false; }
        }

        #endregion Properties

        #region Drawing methods

        /// <summary>
        /// Starts a page of the given size in pixels.
        /// </summary>
        protected abstract void BeginPage(int pageNumber, double width, double height);

        /// <summary>
        /// Ends the page being drawn.
        /// </summary>
        protected abstract void EndPage();

        /// <summary>
        /// Draws a box: its fill (none when the colour is empty or Transparent) and its borders.
        /// </summary>
        protected abstract void DrawBox(RectangleF bounds, string backgroundColor, BorderExpval border);

        /// <summary>
        /// Draws the paragraphs of a text box within its bounds, inside its padding.
        /// </summary>
        protected abstract void DrawText(RectangleF bounds, TextboxModel textbox);

        /// <summary>
        /// Draws a plain message in the middle of the bounds.
        /// </summary>
        protected abstract void DrawMessage(RectangleF bounds, string message, string color);

        /// <summary>
        /// Draws a line.
        /// </summary>
        protected abstract void DrawLine(PointF start, PointF end, LineItemExpval line);

        /// <summary>
        /// Draws an image within the bounds: at its own size, stretched or scaled keeping its aspect ratio.
        /// </summary>
        protected abstract void DrawImage(RectangleF bounds, byte[] image, ImageStretch sizing);

        /// <summary>
        /// Makes the bounds a link to a URL or to a bookmark.
        /// </summary>
        protected abstract void AddLink(RectangleF bounds, ReportActionInfoExpVal action);

        #endregion Drawing methods

        #region Layout

        /// <summary>
        /// Evaluates the report when it is not yet, and lays it out on the pages of the page settings, or of
        /// the report when none are given.
        /// </summary>
        /// <param name="writer">The writer whose data sources and page settings are used.</param>
        /// <param name="reportModel">The report model.</param>
        /// <returns>The laid out pages.</returns>
        internal static PageModelFactory UpdatePageModelLayout(WriterBase writer, ReportModel reportModel)
        {
            if (!reportModel.IsEvaluatedReport)
            {
                if (writer.DataSources != null && writer.DataSources.Count > 0)
                {
                    reportModel.IsRDLC = true;
                    reportModel.DataSources = writer.DataSources;
                }

                reportModel.InitilizeReport();
                reportModel.Evaluate();
                reportModel.UpdateSize();
            }
            else
            {
                reportModel.EvaluateRenderFormat();
            }

            PageModelFactory pageModelFactory = new PageModelFactory(reportModel);
            reportModel.PageModelFactory = pageModelFactory;
            Page page = reportModel.Page;
            PageSettings settings = writer.PageSettings ?? new PageSettings();
            pageModelFactory.PageWidth = settings.PageWidth > 0 ? settings.PageWidth : page.PageWidth.PixelValue;
            pageModelFactory.PageHeight = settings.PageHeight > 0 ? settings.PageHeight : page.PageHeight.PixelValue;
            pageModelFactory.Margin = new LayoutThicknessInfo(
                settings.LeftMargin > 0 ? settings.LeftMargin : GetPixels(page.LeftMargin),
                settings.TopMargin > 0 ? settings.TopMargin : GetPixels(page.TopMargin),
                settings.RightMargin > 0 ? settings.RightMargin : GetPixels(page.RightMargin),
                settings.BottomMargin > 0 ? settings.BottomMargin : GetPixels(page.BottomMargin));
            pageModelFactory.UpdatePrintPageLayout();
            return pageModelFactory;
        }

        private static double GetPixels(BoldReports.RDL.DOM.Size size)
        {
            return size != null && size.size != null ? size.PixelValue : 0;
        }

        #endregion Layout

        #region Page walk

        /// <summary>
        /// Draws every page of the print layout.
        /// </summary>
        internal void Render()
        {
            PageModelFactory factory = this.PageModelFactory;
            ReportModel model = this.Model;
            int totalPages = factory.GetOverallTotalPages(ReportItemViewMode.Print);
            factory.IsPrintMode = true;
            LayoutThicknessInfo margin = factory.Margin ?? new LayoutThicknessInfo(0);
            float contentWidth = (float)(factory.PageWidth - margin.Left - margin.Right);
            for (int pageNumber = 0; pageNumber < totalPages; pageNumber++)
            {
                this.writer.RaiseWriterPageProgressEvent(new WriterPageProgressEventArgs()
                { Format = this.format, CurrentPage = pageNumber, TotalPageCount = totalPages, PreparationStage = "documentPreparation" });
                int pageIndex = factory.IsMultiColumnReport ? factory.Columns * pageNumber : pageNumber;
                ReportPageInfo page;
                if (!factory.PrintLayoutPageDictionary.TryGetValue(pageIndex, out page)
                    || (this.ExcludeBlankPages && (page.ReportModelCollection == null || page.ReportModelCollection.Count == 0)))
                {
                    continue;
                }

                this.PageNumber = pageNumber;
                this.pageCount++;
                this.BeginPage(pageNumber, factory.PageWidth, factory.PageHeight);
                this.DrawSection(model.ReportBehaviour, new RectangleF((float)margin.Left, (float)margin.Top, contentWidth, (float)(factory.PageHeight - margin.Top - margin.Bottom)));
                if (model.Page.PageHeader != null && factory.HeaderHeight > 0 && model.HasHeaderFooter(pageNumber + 1, totalPages, true))
                {
                    RectangleF header = new RectangleF((float)margin.Left, (float)margin.Top, contentWidth, (float)factory.HeaderHeight);
                    this.DrawSection(model.HeaderBehaviour, header);
                    this.DrawHeaderFooter(model.HeaderReportItemModels, header.Location, true);
                }

                float bodyTop = (float)(margin.Top + factory.HeaderHeight);
                if (factory.IsMultiColumnReport)
                {
                    float columnLeft = (float)margin.Left;
                    for (int index = pageIndex; index < pageIndex + factory.Columns; index++)
                    {
                        if (factory.PrintLayoutPageDictionary.TryGetValue(index, out page))
                        {
                            this.DrawBody(page, index, new RectangleF(columnLeft, bodyTop, (float)page.ColumnWidth, (float)page.Height));
                            columnLeft += (float)(page.ColumnWidth + factory.ColumnSpacing);
                        }
                    }
                }
                else
                {
                    this.DrawBody(page, pageIndex, new RectangleF((float)margin.Left, bodyTop, contentWidth, (float)page.Height));
                }

                if (model.Page.PageFooter != null && factory.FooterHeight > 0 && model.HasHeaderFooter(pageNumber + 1, totalPages, false))
                {
                    RectangleF footer = new RectangleF((float)margin.Left, (float)(factory.PageHeight - factory.FooterHeight - margin.Bottom), contentWidth, (float)factory.FooterHeight);
                    this.DrawSection(model.FooterBehaviour, footer);
                    this.DrawHeaderFooter(model.FooterReportItemModels, footer.Location, false);
                }

                this.EndPage();
            }
        }

        /// <summary>
        /// Draws the fill and border of the page, body, header or footer.
        /// </summary>
        private void DrawSection(ReportExpval behaviour, RectangleF bounds)
        {
            if (behaviour != null)
            {
                this.DrawBox(bounds, behaviour.BackgroudColor, behaviour.Border);
            }
        }

        /// <summary>
        /// Draws the items of a body page, or of a column of it.
        /// </summary>
        private void DrawBody(ReportPageInfo page, int pageIndex, RectangleF bounds)
        {
            this.DrawSection(this.Model.BodyBehaviour, bounds);
            if (page.ReportModelCollection != null)
            {
                foreach (IReportItemModeler item in page.ReportModelCollection)
                {
                    this.DrawItem(item, bounds.Location, pageIndex);
                }
            }
        }

        /// <summary>
        /// Draws the header or footer items, evaluated for the page being drawn.
        /// </summary>
        private void DrawHeaderFooter(ReportModelContentCollection items, PointF origin, bool isHeader)
        {
            if (items == null)
            {
                return;
            }

            this.PageModelFactory.UpdateHeaderFooterLayout(this.PageNumber, isHeader, ReportItemViewMode.Print);
            this.isHeaderFooter = true;
            try
            {
                foreach (IReportItemModeler item in items)
                {
                    if (item.Height > 0 || item.ModelType == ModelType.LineModel)
                    {
                        this.DrawItem(item, origin, 0);
                    }
                }
            }
            finally
            {
                this.isHeaderFooter = false;
            }
        }

        /// <summary>
        /// Gets the bounds of an item on the layout page.
        /// </summary>
        private RectangleF GetBounds(IReportItemModeler item, PointF origin, int pageIndex, out int itemPage)
        {
            itemPage = this.isHeaderFooter ? 0 : item.GetPage(pageIndex, ReportItemViewMode.Print);
            if (itemPage == -1 && item.IsTablixChild && !item.IsTablixInnerChild && item.PrintPageInfo != null && item.PrintPageInfo.BelongsTo != null && item.PrintPageInfo.BelongsTo.Count > 0)
            {
                itemPage = item.PrintPageInfo.BelongsTo.Values.First();
            }

            ReportItemLocationInfo location = item.GetMargin(Math.Max(itemPage, 0), ReportItemViewMode.Print);

            // As the layout places them, the pages of an item below its first row of pages start at the top of the
            // body, and those right of its first column of pages at the left.
            int columnCount = item.PrintPageColumnCount > 1 ? item.PrintPageColumnCount : 1;
            double left = itemPage > 0 && itemPage % columnCount != 0 ? 0 : location.Left;
            double top = itemPage >= columnCount ? 0 : location.Top;
            return new RectangleF(origin.X + (float)left, origin.Y + (float)top, (float)location.Width, (float)location.Height);
        }

        /// <summary>
        /// Draws a report item placed on the page.
        /// </summary>
        private void DrawItem(IReportItemModeler item, PointF origin, int pageIndex)
        {
            if (item == null || item.Hidden)
            {
                return;
            }

            int itemPage;
            RectangleF bounds = this.GetBounds(item, origin, pageIndex, out itemPage);
            Exception exception = null;
            if (!item.HasError(item.ErrorInformation))
            {
                try
                {
                    this.NotePlace(item, bounds);
                    switch (item.ModelType)
                    {
                        case ModelType.TextBoxModel:
                            TextboxModel textbox = (TextboxModel)item;
                            if (textbox.IsMultiSplit)
                            {
                                textbox.UpdateSplitText(itemPage, ReportItemViewMode.Print);
                            }

                            this.DrawTextBox(bounds, textbox, textbox.IsNoRowMessage ? null : textbox.TextBoxProperties.Border);
                            break;
                        case ModelType.RectangleModel:
                        case ModelType.SubReportModel:
                            this.DrawContainer((ContainerItemModel)item, bounds);
                            break;
                        case ModelType.LineModel:
                            this.DrawLineItem((LineModel)item, bounds);
                            break;
                        case ModelType.TablixModel:
                            this.DrawTablix((TablixModel)item, bounds, itemPage);
                            break;
                        case ModelType.ImageModel:
                        case ModelType.ChartModel:
                        case ModelType.GaugeModel:
                        case ModelType.MapModel:
                        case ModelType.CustomReportItemModel:
                            this.DrawPicture(item, bounds, this.GetItemBorder(item));
                            break;
                    }

                    return;
                }
                catch (Exception exc)
                {
                    ReportUtil.LogUnknownException(this.Model.CommonProperties, "RE0580", this.format + " Export", exc, "DrawItem", this.format + "Writer");
                    exception = exc;
                }
            }

            this.DrawError(item, bounds, exception);
        }

        /// <summary>
        /// Notes where an item and its bookmark are drawn first.
        /// </summary>
        private void NotePlace(IReportItemModeler item, RectangleF bounds)
        {
            DrawnPlace place = new DrawnPlace(this.pageCount - 1, bounds);
            foreach (string name in new string[] { item.ItemName, item.Name })
            {
                if (!string.IsNullOrEmpty(name) && !this.ItemPlaces.ContainsKey(name))
                {
                    this.ItemPlaces.Add(name, place);
                }
            }

            if (!string.IsNullOrEmpty(item.Bookmark) && !this.BookmarkPlaces.ContainsKey(item.Bookmark))
            {
                this.BookmarkPlaces.Add(item.Bookmark, place);
            }
        }

        /// <summary>
        /// Draws a text box: its fill, the given borders, its text and its link.
        /// </summary>
        private void DrawTextBox(RectangleF bounds, TextboxModel textbox, BorderExpval border)
        {
            ReportItemExpval properties = textbox.TextBoxProperties;
            if (properties == null)
            {
                return;
            }

            this.DrawBox(bounds, properties.BackGroundColor, border);
            if (!properties.HideDuplicate)
            {
                this.DrawText(bounds, textbox);
            }

            if (properties.ItemActionInfo != null)
            {
                this.AddLink(bounds, properties.ItemActionInfo);
            }
        }

        /// <summary>
        /// Draws a rectangle or sub report: its fill and border, the message of a sub report without rows and,
        /// in a tablix cell, the items it holds.
        /// </summary>
        private void DrawContainer(ContainerItemModel container, RectangleF bounds)
        {
            RectangleItemExpVal properties = container is RectangleModel ? ((RectangleModel)container).RectItemExpPro
                : container is SubReportModel ? ((SubReportModel)container).SubReportItemExpVal : null;
            if (properties != null)
            {
                this.DrawBox(bounds, properties.BackgroundColor, properties.Border);
            }

            SubReportModel subReport = container as SubReportModel;
            if (subReport != null && subReport.NoRowItemModel != null)
            {
                IReportItemModeler message = subReport.NoRowItemModel;
                this.DrawTextBox(new RectangleF(bounds.X + (float)message.Left, bounds.Y + (float)message.Top, (float)message.Width, (float)message.Height), (TextboxModel)message, null);
            }

            if (container.IsTablixChild && !container.IsTablixInnerChild && container.PageModelFactory != null && container.PageModelFactory.PrintLayoutPageDictionary != null)
            {
                ReportPageInfo page;
                if (!container.PageModelFactory.PrintLayoutPageDictionary.TryGetValue(this.isHeaderFooter ? 0 : this.PageNumber, out page))
                {
                    container.PageModelFactory.PrintLayoutPageDictionary.TryGetValue(0, out page);
                }

                if (page != null && page.ReportModelCollection != null)
                {
                    bool wasHeaderFooter = this.isHeaderFooter;
                    this.isHeaderFooter = true;
                    try
                    {
                        foreach (IReportItemModeler item in page.ReportModelCollection)
                        {
                            this.DrawItem(item, bounds.Location, 0);
                        }
                    }
                    finally
                    {
                        this.isHeaderFooter = wasHeaderFooter;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a line from the top left to the bottom right of its bounds; a line of no width or height is
        /// vertical or horizontal.
        /// </summary>
        private void DrawLineItem(LineModel line, RectangleF bounds)
        {
            LineItemExpval properties = line.LineProperties;
            if (properties == null || properties.LineStyle == LineStyle.None)
            {
                return;
            }

            float startX = bounds.Left, startY = bounds.Top, endX = bounds.Right, endY = bounds.Bottom;
            if (line.Width == 0)
            {
                startX = endX = bounds.Left;
            }

            if (line.Height == 0)
            {
                startY = endY = bounds.Top;
            }

            this.DrawLine(new PointF(startX, startY), new PointF(endX, endY), properties);
        }

        /// <summary>
        /// Draws an image, chart, gauge, map or custom report item as an image with its border.
        /// </summary>
        private void DrawPicture(IReportItemModeler item, RectangleF bounds, BorderExpval border)
        {
            byte[] data = null;
            ImageStretch sizing = ImageStretch.Fill;
            ImageModel image = item as ImageModel;
            if (image != null)
            {
                data = this.GetImageBytes(image);
                sizing = image.ImageSize;
            }
            else if (item is CustomReportItemModel)
            {
                data = ((CustomReportItemModel)item).ImageData;
            }
            else
            {
                Stream stream = this.writer.GetModelImageStream(item);
                if (stream == null)
                {
                    stream = item is ChartModel ? ((ChartModel)item).GetImageStream()
                        : item is GaugeModel ? ((GaugeModel)item).GetImageStream()
                        : item is MapModel ? ((MapModel)item).GetImageStream() : null;
                }

                data = ToBytes(stream);
            }

            if (data != null && data.Length > 0)
            {
                this.DrawImage(bounds, data, sizing);
            }

            this.DrawBox(bounds, null, border);
            if (image != null && image.ImageProperties != null && image.ImageProperties.ImageActionInfo != null)
            {
                this.AddLink(bounds, image.ImageProperties.ImageActionInfo);
            }
        }

        /// <summary>
        /// Gets the border of an image, chart, gauge, map or custom report item.
        /// </summary>
        private BorderExpval GetItemBorder(IReportItemModeler item)
        {
            switch (item.ModelType)
            {
                case ModelType.ImageModel:
                    ImageModel image = (ImageModel)item;
                    return image.ImageProperties != null ? image.ImageProperties.Border : null;
                case ModelType.ChartModel:
                    ChartModel chart = (ChartModel)item;
                    return chart.ChartProperties != null ? chart.ChartProperties.Border : null;
                case ModelType.GaugeModel:
                    GaugeModel gauge = (GaugeModel)item;
                    return gauge.GaugePanelProperties != null ? gauge.GaugePanelProperties.Border : null;
                case ModelType.MapModel:
                    MapModel map = (MapModel)item;
                    return map.MapProperties != null ? map.MapProperties.Border : null;
                case ModelType.CustomReportItemModel:
                    CustomReportItemModel custom = (CustomReportItemModel)item;
                    return custom.ItemProperties != null ? custom.ItemProperties.Border : null;
            }

            return null;
        }

        /// <summary>
        /// Gets the bytes of an image: its data, base64 text, or an external image read from its URL.
        /// </summary>
        private byte[] GetImageBytes(ImageModel image)
        {
            if (image.ImageData == null && image.ImageProperties != null && ReportUtil.IsExternalImage(image.ImageProperties.Value))
            {
                object data;
                if (WriterBase.ExternalImageDatas != null && WriterBase.ExternalImageDatas.TryGetValue(image.Name, out data))
                {
                    image.ImageData = data;
                }
                else
                {
                    image.ImageData = this.writer.GetImageDataFromUrl(image.ImageProperties.Value, image.Model.IsServerReport, image.Name, image.Model.ReportServerCredential);
                }
            }

            if (image.ImageData is byte[])
            {
                return (byte[])image.ImageData;
            }

            string text = image.ImageData as string;
            return string.IsNullOrEmpty(text) ? null : Convert.FromBase64String(text);
        }

        /// <summary>
        /// Reads a stream to its end.
        /// </summary>
        private static byte[] ToBytes(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }

            using (MemoryStream memory = new MemoryStream())
            {
                if (stream.CanSeek)
                {
                    stream.Position = 0;
                }

                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Reports the error of an item and draws its box with the error message.
        /// </summary>
        private void DrawError(IReportItemModeler item, RectangleF bounds, Exception exception)
        {
            ReportErrorOccurredEventArgs args = null;
            if (exception != null)
            {
                args = new ReportErrorOccurredEventArgs() { Exception = exception };
            }
            else if (item.ErrorInformation != null)
            {
                args = new ReportErrorOccurredEventArgs()
                {
                    Exception = item.ErrorInformation.Exception,
                    Message = item.ErrorInformation.Message,
                    ErrorCode = item.ErrorInformation.Code,
                    MethodName = ReportUtil.MethodName,
                    ClassName = ReportUtil.ClassName,
                    ErrorDetail = item.ErrorInformation.Detail
                };
            }

            this.writer.RaiseReportErrorOccurredEvent(args);
            if (item.ModelType == ModelType.LineModel)
            {
                bounds = new RectangleF(bounds.Location, new SizeF(80, 30));
            }

            this.DrawBox(bounds, ErrorBackground, null);
            this.DrawMessage(bounds, item.HasPerformanceError(), "Red");
        }

        #endregion Page walk

        #region Tablix

        /// <summary>
        /// Draws the cells of a tablix on its page: each cell at the place its row and column take, over the rows
        /// and columns it spans, then the tablix border.
        /// </summary>
        private void DrawTablix(TablixModel table, RectangleF bounds, int tablePage)
        {
            if (table.PrintPageSizes == null || tablePage < 0 || tablePage >= table.PrintPageSizes.Count)
            {
                return;
            }

            TablixPageInfo pageInfo = table.PrintPageSizes[tablePage];
            if (pageInfo == null || pageInfo.RowIndices == null || pageInfo.ColumnIndices == null || pageInfo.RowIndices.Count == 0 || pageInfo.ColumnIndices.Count == 0)
            {
                return;
            }

            List<SizeWH> rows = pageInfo.RowIndices;
            List<SizeWH> columns = pageInfo.ColumnIndices;
            float[] tops = Offsets(rows, bounds.Top);
            float[] lefts = Offsets(columns, bounds.Left);
            RectangleF tableBounds = RectangleF.FromLTRB(bounds.Left, bounds.Top, lefts[columns.Count], tops[rows.Count]);
            this.DrawBox(tableBounds, table.BackGroundColorExpVal, null);

            bool[,] covered = new bool[rows.Count, columns.Count];
            foreach (CoveredCellRange range in table.GetCoveredCellRanges(rows, columns))
            {
                int row = rows.FindIndex(index => index.Index == range.Top);
                int column = columns.FindIndex(index => index.Index == range.Left);
                if (row >= 0 && column >= 0)
                {
                    int rowSpan = Math.Min(range.RowSpan, rows.Count - row), columnSpan = Math.Min(range.ColumnSpan, columns.Count - column);
                    Cover(covered, row, column, rowSpan, columnSpan);
                    this.DrawCell(table, pageInfo, range.CellInfo, range.CellRowIndex, range.CellColumnIndex, RectangleF.FromLTRB(lefts[column], tops[row], lefts[column + columnSpan], tops[row + rowSpan]));
                }
            }

            for (int row = 0; row < rows.Count; row++)
            {
                List<TablixCellInfo> cells = table.Data[rows[row].Index].CellInfo;
                for (int column = 0; column < columns.Count; column++)
                {
                    int cellColumn = columns[column].Index;
                    TablixCellInfo cellInfo = cellColumn < cells.Count ? cells[cellColumn] : null;
                    if (covered[row, column] || cellInfo == null)
                    {
                        continue;
                    }

                    int rowSpan = cellInfo.RowSpan > 1 ? Math.Min(table.GetVisibleCellSpan(row, rows, cellInfo.RowSpan), rows.Count - row) : 1;
                    int columnSpan = cellInfo.ColumnSpan > 1 ? Math.Min(table.GetVisibleCellSpan(column, columns, cellInfo.ColumnSpan), columns.Count - column) : 1;
                    rowSpan = Math.Max(rowSpan, 1);
                    columnSpan = Math.Max(columnSpan, 1);
                    Cover(covered, row, column, rowSpan, columnSpan);
                    this.DrawCell(table, pageInfo, cellInfo, rows[row].Index, cellColumn, RectangleF.FromLTRB(lefts[column], tops[row], lefts[column + columnSpan], tops[row + rowSpan]));
                }
            }

            this.DrawBox(tableBounds, null, table.BorderExpVal);
        }

        /// <summary>
        /// Gets the start of each row or column from the first, and the end of the last.
        /// </summary>
        private static float[] Offsets(List<SizeWH> sizes, float start)
        {
            float[] offsets = new float[sizes.Count + 1];
            offsets[0] = start;
            for (int index = 0; index < sizes.Count; index++)
            {
                offsets[index + 1] = offsets[index] + (float)sizes[index].Size;
            }

            return offsets;
        }

        private static void Cover(bool[,] covered, int row, int column, int rowSpan, int columnSpan)
        {
            for (int coveredRow = row; coveredRow < row + rowSpan; coveredRow++)
            {
                for (int coveredColumn = column; coveredColumn < column + columnSpan; coveredColumn++)
                {
                    covered[coveredRow, coveredColumn] = true;
                }
            }
        }

        /// <summary>
        /// Draws a tablix cell: the item it holds, evaluated for its row and column, and the cell borders.
        /// </summary>
        private void DrawCell(TablixModel table, TablixPageInfo pageInfo, TablixCellInfo cellInfo, int row, int column, RectangleF bounds)
        {
            IReportItemModeler item = cellInfo.ItemModel;
            if (item == null)
            {
                this.DrawBox(bounds, null, cellInfo.Border);
                return;
            }

            if (item.HasCumulative)
            {
                this.Model.ExpressionEngine.CumulativeRowCount = row > table.DetailRowStartIndex ? pageInfo.CurrentPageDataIndex : pageInfo.PreviousPageDataIndex;
            }

            cellInfo.Evaluate(table, row, column);
            try
            {
                if (item.Hidden)
                {
                    this.DrawBox(bounds, null, cellInfo.Border);
                    return;
                }

                Exception exception = null;
                if (!item.HasError(item.ErrorInformation))
                {
                    try
                    {
                        this.NotePlace(item, bounds);
                        switch (item.ModelType)
                        {
                            case ModelType.TextBoxModel:
                                TextboxModel textbox = (TextboxModel)item;
                                if (textbox.IsMultiSplit)
                                {
                                    textbox.UpdateSplitText(textbox.GetPage(this.PageNumber, ReportItemViewMode.Print), ReportItemViewMode.Print);
                                }

                                this.DrawTextBox(bounds, textbox, cellInfo.Border);
                                break;
                            case ModelType.RectangleModel:
                            case ModelType.SubReportModel:
                                this.DrawContainer((ContainerItemModel)item, bounds);
                                this.DrawBox(bounds, null, cellInfo.Border);
                                break;
                            case ModelType.ImageModel:
                            case ModelType.ChartModel:
                            case ModelType.GaugeModel:
                            case ModelType.MapModel:
                            case ModelType.CustomReportItemModel:
                                this.DrawPicture(item, bounds, cellInfo.Border);
                                break;
                            default:
                                this.DrawBox(bounds, null, cellInfo.Border);
                                break;
                        }

                        return;
                    }
                    catch (Exception exc)
                    {
                        ReportUtil.LogUnknownException(this.Model.CommonProperties, "RE0580", this.format + " Export", exc, "DrawCell", this.format + "Writer");
                        exception = exc;
                    }
                }

                this.DrawError(item, bounds, exception);
            }
            finally
            {
                cellInfo.DisposeEvalObjects();
            }
        }

        #endregion Tablix

        #region Text helpers

        /// <summary>
        /// Gets the paragraphs of a text box shown on the page.
        /// </summary>
        protected static List<ParagraphExpval> GetParagraphs(TextboxModel textbox)
        {
            return (textbox.IsMultiSplit ? textbox.SplitParaExpVal : textbox.ParaExpval) ?? new List<ParagraphExpval>();
        }

        /// <summary>
        /// Gets the padding of a text box shown on the page.
        /// </summary>
        protected static ThicknessExpval GetPadding(TextboxModel textbox)
        {
            return (textbox.IsMultiSplit ? textbox.SplitPadding : textbox.TextBoxProperties.Padding) ?? new ThicknessExpval();
        }

        /// <summary>
        /// Gets the text of a run shown on the page, with line ends made "\n" and tabs made spaces.
        /// </summary>
        protected static string GetRunText(TextboxModel textbox, TextRunExpval run)
        {
            string text = (textbox.IsMultiSplit ? run.SplitText : run.Text) ?? string.Empty;
            return text.Replace("\r\n", "\n").Replace("\n\r", "\n").Replace("\r", "\n").Replace("\t", " ");
        }

        /// <summary>
        /// Gets the horizontal alignment of a paragraph: General puts numbers to the right and the rest to the left.
        /// </summary>
        protected static string GetAlignment(ParagraphExpval paragraph)
        {
            string alignment = paragraph.TextAlignment;
            if (string.IsNullOrEmpty(alignment) || alignment == "General" || alignment == "Default")
            {
                return paragraph.Runs.Count > 0 && paragraph.Runs.All(run => run.IsNumber) ? "Right" : "Left";
            }

            return alignment;
        }

        /// <summary>
        /// Gets whether a border side is drawn.
        /// </summary>
        protected static bool IsVisible(BorderExpvalProperties side)
        {
            return side != null && side.BorderStyle != BorderStyles.None && side.BorderStyle != BorderStyles.NotSet && side.BorderStyle != BorderStyles.Default;
        }

        /// <summary>
        /// Gets a side of a border: its own settings where they give a style, else the default side.
        /// </summary>
        protected static BorderExpvalProperties GetSide(BorderExpval border, BorderExpvalProperties side)
        {
            return side != null && side.BorderStyle != BorderStyles.NotSet && side.BorderStyle != BorderStyles.Default ? side : border.Default;
        }

        #endregion Text helpers

        /// <summary>
        /// The page and bounds an item or bookmark was drawn at.
        /// </summary>
        internal class DrawnPlace
        {
            internal DrawnPlace(int pageNumber, RectangleF bounds)
            {
                this.PageNumber = pageNumber;
                this.Bounds = bounds;
            }

            /// <summary>
            /// Gets the zero-based number of the page among the pages drawn.
            /// </summary>
            internal int PageNumber { get; private set; }

            /// <summary>
            /// Gets the bounds on the page, in pixels.
            /// </summary>
            internal RectangleF Bounds { get; private set; }
        }
    }
}
