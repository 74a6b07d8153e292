/*
 * Writes a report as a PDF document with PDFsharp: one PDF page for each page of the print layout,
 * drawn in pixels (1/96 inch) as laid out, with the text runs in their fonts, sizes, weights,
 * colours and alignment, wrapped within their text boxes; borders, fills, lines, images, tablix
 * cells, header and footer. Hyperlinks become web links, bookmark links go to the page of their
 * bookmark, and the document map becomes the outline of the document. The user password of the PDF
 * options encrypts the document; the licence message goes into the document information.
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
    using PdfSharp.Drawing;
    using PdfSharp.Pdf;

    /// <summary>
    /// Class for converting the RDL print layout to a PDF document.
    /// </summary>
    public class PdfWriter : WriterBase, IDisposable
    {
        /// <summary>
        /// The PDF document.
        /// </summary>
        private PdfDocument _document;

        /// <summary>
        /// Initializes a new instance of the PdfWriter class.
        /// </summary>
        public PdfWriter()
        {
            // Starts with an empty collection of data sources, which callers can fill before
            // calling Save.
            this.DataSources = new ReportDataSourceCollection();
        }

        /// <summary>
        /// This method is to save the PDF result to stream.
        /// </summary>
        /// <param name="stream">stream where the result to be saved.</param>
        public void Save(Stream stream)
        {
            // Save needs a loaded report; without one it throws before any progress event is
            // raised or anything is written to the stream.
            if (!this.ReportModel.HasReport)
            {
                throw new Exception("Load the Report for PDF Writer");
            }

            this.RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "PDF" });
            this.RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "PDF" });
            // Lays out the report pages first; the same page model factory then goes to image
            // processing and to the renderer, so all three work on one layout.
            PageModelFactory pageModelFactory = ReportPageRenderer.UpdatePageModelLayout(this, this.ReportModel);
            this.ProcessExportImages(pageModelFactory);
            // When no PDF options are set, a default instance is used, so ExcludePDFBlankPage and
            // Security are read from its defaults.
            PDFOptions options = this.PDFOptions ?? new PDFOptions();
            // Fonts from the PDF options take precedence over the report's font settings. They are
            // registered before the renderer exists, so they are known when it creates its XFont
            // objects.
            PdfFontResolver.Register(options.Fonts ?? (this.ReportModel.FontSettings != null ? this.ReportModel.FontSettings.Fonts : null),
                this.ReportModel.CustomFontsLocation, this.ReportModel.FontSettings != null ? this.ReportModel.FontSettings.BasePath : null);

            this._document = new PdfDocument();
            PdfPageRenderer renderer = new PdfPageRenderer(this, pageModelFactory, this._document, options.ExcludePDFBlankPage);
            // Render draws every page first. Bookmark links are resolved afterwards because a link
            // may point to a bookmark on a later page, and that page is only known once all pages
            // are drawn.
            renderer.Render();
            renderer.AddBookmarkLinks();
            // Outlines are only added when there are pages, since AddOutlines clamps page indexes
            // to PageCount - 1, which would be -1 on an empty document.
            if (this.ReportModel.DocumentMapNode != null && this._document.PageCount > 0)
            {
                this.AddOutlines(this._document.Outlines, this.ReportModel.DocumentMapNode, renderer);
            }

            // When the report is empty, or every page was left out as blank, one empty page is
            // added so the saved PDF still has a page.
            if (this._document.PageCount == 0)
            {
                this._document.AddPage();
            }

            if (licenseMessage != null)
            {
                // Stores the licence message under a custom key of the document information
                // dictionary.
                this._document.Info.Elements.SetString("/BoldLicense", licenseMessage);
            }

            // Only a user password is set, and only when it is not empty; otherwise the document
            // is saved unencrypted.
            if (options.Security != null && !string.IsNullOrEmpty(options.Security.UserPassword))
            {
                this._document.SecuritySettings.UserPassword = options.Security.UserPassword;
            }

            // The second argument keeps the stream open after saving, so the caller still owns and
            // closes it.
            this._document.Save(stream, false);
            this.RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs() { Format = "PDF" });
        }

        /// <summary>
        /// To use to clear the resources from PdfWriter.
        /// </summary>
        public void Dispose()
        {
            // Dispose can be called more than once; after the first call the field is null and
            // later calls do nothing.
            if (this._document != null)
            {
                this._document.Dispose();
                this._document = null;
            }
        }

        /// <summary>
        /// Adds the entries of the document map, and their children, as outlines that go to their pages.
        /// </summary>
        private void AddOutlines(PdfOutlineCollection outlines, DocumentMapNode node, PdfPageRenderer renderer)
        {
            // A node without entries adds no outlines.
            if (node.NodeInfo == null)
            {
                return;
            }

            // Entries with an empty label are skipped together with all their children.
            foreach (DocumentMapInfo info in node.NodeInfo.Where(info => !string.IsNullOrEmpty(info.Lable)))
            {
                // The page is chosen in this order: where the named item was drawn, then the
                // entry's one-based PageNo, then the lowest page the item belongs to. If none of
                // these applies, it falls back to the first page, index 0.
                int pageNumber = 0;
                ReportPageRenderer.DrawnPlace place;
                if (!string.IsNullOrEmpty(info.ItemName) && renderer.ItemPlaces.TryGetValue(info.ItemName, out place))
                {
                    pageNumber = place.PageNumber;
                }
                else if (info.PageNo > 0)
                {
                    // PageNo counts from 1, so PageNo 3 gives page index 2.
                    pageNumber = info.PageNo - 1;
                }
                else if (info.ReportItem != null && info.ReportItem.PrintPageInfo != null && info.ReportItem.PrintPageInfo.BelongsTo != null && info.ReportItem.PrintPageInfo.BelongsTo.Count > 0)
                {
                    pageNumber = info.ReportItem.PrintPageInfo.BelongsTo.Keys.Min();
                }

                // The index is clamped to the last page, so with 5 pages an index of 7 goes to
                // page index 4. The outline is added in its opened state.
                PdfOutline outline = outlines.Add(info.Lable, this._document.Pages[Math.Min(pageNumber, this._document.PageCount - 1)], true);
                if (info.Node != null)
                {
                    // Child entries are nested under the outline just added.
                    this.AddOutlines(outline.Outlines, info.Node, renderer);
                }
            }
        }

        /// <summary>
        /// Draws the laid out pages on the pages of a PDF document.
        /// </summary>
        private class PdfPageRenderer : ReportPageRenderer
        {
            /// <summary>
            /// A pixel is 1/96 inch and a point is 1/72 inch, so one pixel is 72/96 = 0.75 points.
            /// </summary>
            private const double PointsPerPixel = 0.75;

            private readonly PdfWriter writer;

            private readonly PdfDocument document;

            private readonly bool excludeBlankPages;

            /// <summary>
            /// Cache of created fonts, keyed by family, size and style, so each combination is
            /// built once per renderer.
            /// </summary>
            private readonly Dictionary<string, XFont> fonts = new Dictionary<string, XFont>();

            /// <summary>
            /// Bookmark links found while drawing; they are resolved and emptied by
            /// AddBookmarkLinks after all pages exist.
            /// </summary>
            private readonly List<ItemBookmarkInfo> bookmarkLinks = new List<ItemBookmarkInfo>();

            /// <summary>
            /// The page being drawn, set by BeginPage; AddLink adds its web links to this page.
            /// </summary>
            private PdfSharp.Pdf.PdfPage page;

            /// <summary>
            /// Graphics of the current page, in pixel units. It is only valid between BeginPage and
            /// EndPage, and Measure depends on it too.
            /// </summary>
            private XGraphics graphics;

            internal PdfPageRenderer(PdfWriter writer, PageModelFactory pageModelFactory, PdfDocument document, bool excludeBlankPages)
                : base(writer, pageModelFactory, "PDF")
            {
                this.writer = writer;
                this.document = document;
                this.excludeBlankPages = excludeBlankPages;
            }

            /// <summary>
            /// Gets whether pages without items are left out.
            /// </summary>
            protected override bool ExcludeBlankPages
            {
                get { return this.excludeBlankPages; }
            }

            /// <summary>
            /// Adds the links of the drawn bookmark links to the pages their bookmarks were drawn on.
            /// </summary>
            internal void AddBookmarkLinks()
            {
                foreach (ItemBookmarkInfo link in this.bookmarkLinks)
                {
                    DrawnPlace target;
                    // A link whose bookmark was never drawn, or lies beyond the last page, gets no
                    // annotation, but it is still disposed below.
                    if (this.BookmarkPlaces.TryGetValue(link.Link, out target) && target.PageNumber < this.document.PageCount)
                    {
                        // The source page is found by the index stored when the link was drawn.
                        PdfSharp.Pdf.PdfPage source = this.document.Pages[link.Page.Index];
                        XRect bounds = ToPdfRectangle(source, link.Bounds);
                        // The destination page number is one-based, hence the +1; the destination
                        // point is the bookmark's top-left corner converted from pixels to points.
                        source.AddDocumentLink(new PdfRectangle(bounds), target.PageNumber + 1, new XPoint(target.Bounds.Left * PointsPerPixel, target.Bounds.Top * PointsPerPixel));
                    }

                    link.Dispose();
                }

                // Clearing the list means a second call adds no duplicate links.
                this.bookmarkLinks.Clear();
            }

            /// <summary>
            /// Width and height come in pixels, which are presentation units. A page of 816 × 1056
            /// pixels becomes 612 × 792 points. Because the graphics also use presentation units,
            /// every drawing call can use layout pixels directly.
            /// </summary>
            protected override void BeginPage(int pageNumber, double width, double height)
            {
                this.page = this.document.AddPage();
                this.page.Width = XUnit.FromPresentation(width);
                this.page.Height = XUnit.FromPresentation(height);
                this.graphics = XGraphics.FromPdfPage(this.page, XGraphicsUnit.Presentation);
            }

            /// <summary>
            /// The graphics of a page are released before the next BeginPage replaces them.
            /// </summary>
            protected override void EndPage()
            {
                this.graphics.Dispose();
                this.graphics = null;
            }

            protected override void DrawBox(RectangleF bounds, string backgroundColor, BorderExpval border)
            {
                // A missing or unreadable colour gives the empty default, so no fill is drawn.
                // Fully transparent colours are skipped as well.
                XColor fill = this.GetColor(backgroundColor, XColor.Empty);
                if (!fill.IsEmpty && fill.A > 0)
                {
                    // The fill is drawn before the borders, so the borders lie on top of it.
                    this.graphics.DrawRectangle(new XSolidBrush(fill), ToXRect(bounds));
                }

                if (border != null)
                {
                    // Each side is drawn as a single line along its edge, centred on that edge, so
                    // half of a thick border falls outside the bounds.
                    this.DrawBorderSide(GetSide(border, border.TopBorder), bounds.Left, bounds.Top, bounds.Right, bounds.Top);
                    this.DrawBorderSide(GetSide(border, border.BottomBorder), bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
                    this.DrawBorderSide(GetSide(border, border.LeftBorder), bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
                    this.DrawBorderSide(GetSide(border, border.RightBorder), bounds.Right, bounds.Top, bounds.Right, bounds.Bottom);
                }
            }

            protected override void DrawLine(PointF start, PointF end, LineItemExpval line)
            {
                // A width of zero or less becomes 1 pixel, and a missing colour becomes black.
                XPen pen = new XPen(this.GetColor(line.LineColor, XColors.Black), line.LineWidth > 0 ? line.LineWidth : 1);
                // The dash style is chosen from the name of the line style value.
                pen.DashStyle = GetDashStyle(line.LineStyle.ToString());
                this.graphics.DrawLine(pen, start.X, start.Y, end.X, end.Y);
            }

            protected override void DrawImage(RectangleF bounds, byte[] image, ImageStretch sizing)
            {
                // The image is decoded from the bytes and disposed once it is drawn.
                using (XImage picture = XImage.FromStream(new MemoryStream(image)))
                {
                    XRect target = ToXRect(bounds);
                    // The natural size is converted from points back to pixels; for example, 300
                    // points wide becomes 400 pixels.
                    double width = picture.PointWidth / PointsPerPixel, height = picture.PointHeight / PointsPerPixel;
                    // Uniform scales the image to fit while keeping its proportions. For bounds of
                    // 200 × 100 and an image of 400 × 100, the scale is min(0.5, 1) = 0.5, giving
                    // 200 × 50 at the top left.
                    if (sizing == ImageStretch.Uniform && width > 0 && height > 0)
                    {
                        double scale = Math.Min(bounds.Width / width, bounds.Height / height);
                        target = new XRect(bounds.Left, bounds.Top, width * scale, height * scale);
                    }
                    else if (sizing == ImageStretch.None)
                    {
                        // None keeps the natural size at the top left. Any other sizing leaves the
                        // target as the full bounds, which stretches the image.
                        target = new XRect(bounds.Left, bounds.Top, width, height);
                    }

                    // The clip keeps an image drawn at natural size from spilling outside its
                    // bounds. Saving and restoring the state keeps the clip from affecting later
                    // drawing.
                    XGraphicsState state = this.graphics.Save();
                    this.graphics.IntersectClip(ToXRect(bounds));
                    this.graphics.DrawImage(picture, target);
                    this.graphics.Restore(state);
                }
            }

            protected override void DrawMessage(RectangleF bounds, string message, string color)
            {
                // Messages are drawn centred in 14-pixel Arial, red unless a readable colour is
                // given.
                this.graphics.DrawString(message ?? string.Empty, this.GetFont("Arial", 14, false, false, null), new XSolidBrush(this.GetColor(color, XColors.Red)), ToXRect(bounds), XStringFormats.Center);
            }

            protected override void AddLink(RectangleF bounds, ReportActionInfoExpVal action)
            {
                // A hyperlink takes precedence over a bookmark link when both are set. Its
                // rectangle is converted to points measured from the bottom of the page.
                if (!string.IsNullOrEmpty(action.Hyperlink))
                {
                    this.page.AddWebLink(new PdfRectangle(ToPdfRectangle(this.page, bounds)), action.Hyperlink);
                }
                else if (!string.IsNullOrEmpty(action.BookmarkLink))
                {
                    // A bookmark link only records the index of the current page, which is the
                    // last page added, together with its pixel bounds. The annotation itself is
                    // made later in AddBookmarkLinks.
                    this.bookmarkLinks.Add(new ItemBookmarkInfo()
                    {
                        Link = action.BookmarkLink,
                        Bounds = bounds,
                        Page = new Syncfusion.Pdf.PdfPage() { Index = this.document.PageCount - 1 }
                    });
                }
            }

            /// <summary>
            /// Lays the runs of each paragraph out in lines that fit the width inside the padding and draws them,
            /// aligned, from the top, middle or bottom, clipped to the text box.
            /// </summary>
            protected override void DrawText(RectangleF bounds, TextboxModel textbox)
            {
                // The padding is taken off every side; if nothing is left, no text is drawn.
                ThicknessExpval padding = GetPadding(textbox);
                RectangleF inner = RectangleF.FromLTRB(bounds.Left + (float)padding.Left, bounds.Top + (float)padding.Top, bounds.Right - (float)padding.Right, bounds.Bottom - (float)padding.Bottom);
                if (inner.Width <= 0 || inner.Height <= 0)
                {
                    return;
                }

                // All lines of all paragraphs are laid out before drawing, because the total
                // height is needed for vertical alignment.
                List<TextLine> lines = new List<TextLine>();
                foreach (ParagraphExpval paragraph in GetParagraphs(textbox))
                {
                    this.LayoutParagraph(textbox, paragraph, inner.Width, lines);
                }

                double top = inner.Top;
                // The total height includes the space before and after each line.
                double height = lines.Sum(line => line.Height + line.SpaceBefore + line.SpaceAfter);
                if (textbox.TextBoxProperties.VerticalAlignment == VerticalAlign.Middle)
                {
                    // With an inner height of 100 and text height of 40, Middle starts 30 lower.
                    // Text taller than the box gets a negative offset and is cut by the clip.
                    top += (inner.Height - height) / 2;
                }
                else if (textbox.TextBoxProperties.VerticalAlignment == VerticalAlign.Bottom)
                {
                    top += inner.Height - height;
                }

                XGraphicsState state = this.graphics.Save();
                // The clip is the whole text box, not the inner rectangle, so text can extend into
                // the padding.
                this.graphics.IntersectClip(ToXRect(bounds));
                foreach (TextLine line in lines)
                {
                    top += line.SpaceBefore;
                    // Trailing spaces of the last fragment are left out of the width, so right and
                    // centre alignment are not shifted by them.
                    double width = line.Width - (line.Fragments.Count > 0 ? line.Fragments[line.Fragments.Count - 1].TrailingSpace : 0);
                    double room = inner.Width - line.LeftIndent - line.RightIndent;
                    // With room 200 and width 150, Right starts 50 in and Center starts 25 in; any
                    // other alignment starts at the left indent.
                    double left = inner.Left + line.LeftIndent + (line.Alignment == "Right" ? room - width : line.Alignment == "Center" ? (room - width) / 2 : 0);
                    foreach (TextFragment fragment in line.Fragments)
                    {
                        // The y position is the baseline: the top of the line plus the ascent of
                        // the line's largest font.
                        this.graphics.DrawString(fragment.Text, fragment.Font, fragment.Brush, left, top + line.Ascent, XStringFormats.Default);
                        if (fragment.Action != null)
                        {
                            // Each fragment with an action gets a link over its own width and the
                            // full line height, given in pixels like the drawing.
                            this.AddLink(new RectangleF((float)left, (float)top, (float)fragment.Width, (float)line.Height), fragment.Action);
                        }

                        // Fragments of a line are placed side by side, each starting where the
                        // previous one ends.
                        left += fragment.Width;
                    }

                    top += line.Height + line.SpaceAfter;
                }

                this.graphics.Restore(state);
            }

            /// <summary>
            /// Breaks the runs of a paragraph into lines at spaces and line ends, and words wider than the line
            /// between their characters.
            /// </summary>
            private void LayoutParagraph(TextboxModel textbox, ParagraphExpval paragraph, double width, List<TextLine> lines)
            {
                string alignment = GetAlignment(paragraph);
                // Makes a line and appends it to the shared list. Only a paragraph's first line
                // gets the space before; later lines get the hanging indent when it is positive.
                Func<bool, TextLine> newLine = isFirst =>
                {
                    TextLine line = new TextLine()
                    {
                        Alignment = alignment,
                        LeftIndent = paragraph.LeftIndent + (isFirst ? 0 : Math.Max(paragraph.HangingIndent, 0)),
                        RightIndent = paragraph.RightIndent,
                        SpaceBefore = isFirst ? paragraph.SpaceBefore : 0
                    };
                    lines.Add(line);
                    return line;
                };
                // Every paragraph starts a line, even one without runs.
                TextLine current = newLine(true);
                foreach (TextRunExpval run in paragraph.Runs)
                {
                    XFont font = this.GetRunFont(run);
                    XBrush brush = new XSolidBrush(this.GetColor(run.Style != null ? run.Style.TextColor : null, XColors.Black));
                    // Fitting each run's font makes the line's height and ascent grow to its
                    // largest font.
                    current.Fit(font);
                    // Each line break in a run's text starts a new line with the same font.
                    string[] parts = GetRunText(textbox, run).Split('\n');
                    for (int part = 0; part < parts.Length; part++)
                    {
                        if (part > 0)
                        {
                            current = newLine(false);
                            current.Fit(font);
                        }

                        foreach (string word in SplitWords(parts[part]))
                        {
                            string text = word;
                            while (text.Length > 0)
                            {
                                // Room is what is left of the width after the indents and the
                                // fragments already on the line.
                                double room = width - current.LeftIndent - current.RightIndent - current.Width;
                                // Trailing spaces are ignored when testing whether a word fits, so
                                // a word can end a line exactly at the edge.
                                string trimmed = text.TrimEnd(' ');
                                double wordWidth = this.Measure(trimmed, font);
                                // A word that does not fit on a non-empty line moves to a new line
                                // and is tried again with the full width.
                                if (wordWidth > room && current.Fragments.Count > 0)
                                {
                                    current = newLine(false);
                                    current.Fit(font);
                                    continue;
                                }

                                int length = text.Length;
                                // Characters are cut from the end until the text fits, but at
                                // least one is always kept, so the loop ends even when a single
                                // character is wider than the line. For "abcdef" where only "abc"
                                // fits, "abc" is placed and "def" then moves to the next line.
                                while (length > 1 && this.Measure(text.Substring(0, length).TrimEnd(' '), font) > room)
                                {
                                    length--;
                                }

                                string fitted = text.Substring(0, length);
                                current.Add(new TextFragment()
                                {
                                    Text = fitted,
                                    Font = font,
                                    Brush = brush,
                                    Action = run.ActionInfoExpVal,
                                    Width = this.Measure(fitted, font),
                                    TrailingSpace = this.Measure(fitted, font) - this.Measure(fitted.TrimEnd(' '), font)
                                });
                                text = text.Substring(length);
                            }
                        }
                    }
                }

                // The height is still zero only when the paragraph has no runs; such a paragraph
                // still takes the height of a default Arial line.
                if (current.Height == 0)
                {
                    current.Fit(this.GetFont("Arial", 13.333, false, false, null));
                }

                // The space after applies only to the paragraph's last line.
                current.SpaceAfter = paragraph.SpaceAfter;
            }

            private double Measure(string text, XFont font)
            {
                // Empty text measures zero without using the graphics; other text is measured on
                // the current page's graphics.
                return text.Length == 0 ? 0 : this.graphics.MeasureString(text, font).Width;
            }

            /// <summary>
            /// Splits text into words, each with the spaces after it.
            /// </summary>
            private static IEnumerable<string> SplitWords(string text)
            {
                // Each word keeps the spaces that follow it, so "ab  cd e" gives "ab  ", "cd " and
                // "e". Leading spaces form a word of their own, and empty text gives no words.
                int start = 0;
                for (int index = 1; index <= text.Length; index++)
                {
                    if (index == text.Length || (text[index] != ' ' && text[index - 1] == ' '))
                    {
                        yield return text.Substring(start, index - start);
                        start = index;
                    }
                }
            }

            private XFont GetRunFont(TextRunExpval run)
            {
                TextFontExpval font = run.Style != null ? run.Style.Font : null;
                if (font == null)
                {
                    // Without a font style, the default is Arial at 13.333 pixels, which is 10
                    // points.
                    return this.GetFont("Arial", 13.333, false, false, null);
                }

                // SemiBold and all heavier weights are drawn bold; lighter weights are drawn
                // regular.
                bool bold = font.FontWeight >= FontWeight.SemiBold;
                bool italic = font.FontStyle == BoldReports.RDL.DOM.FontStyle.Italic;
                // An empty family falls back to Arial, and a size of zero or less falls back to
                // 13.333.
                return this.GetFont(string.IsNullOrEmpty(font.FontFamily) ? "Arial" : font.FontFamily, font.FontSize > 0 ? font.FontSize : 13.333, bold, italic, run.Style.TextDecoration);
            }

            private XFont GetFont(string family, double size, bool bold, bool italic, string decoration)
            {
                // Bold and italic combine. Underline and strikeout are exclusive, with underline
                // checked first; any other decoration value is ignored.
                XFontStyleEx style = (bold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (italic ? XFontStyleEx.Italic : XFontStyleEx.Regular);
                if (string.Equals(decoration, "Underline", StringComparison.OrdinalIgnoreCase))
                {
                    style |= XFontStyleEx.Underline;
                }
                else if (string.Equals(decoration, "LineThrough", StringComparison.OrdinalIgnoreCase) || string.Equals(decoration, "Strikethrough", StringComparison.OrdinalIgnoreCase))
                {
                    style |= XFontStyleEx.Strikeout;
                }

                // The key joins family, size and style, for example Arial|13.333|Bold.
                string key = family + "|" + size + "|" + style;
                XFont font;
                if (!this.fonts.TryGetValue(key, out font))
                {
                    font = new XFont(family, size, style);
                    this.fonts.Add(key, font);
                }

                return font;
            }

            private void DrawBorderSide(BorderExpvalProperties side, double startX, double startY, double endX, double endY)
            {
                // Sides that are not visible draw nothing.
                if (IsVisible(side))
                {
                    // A thickness of zero or less becomes 1 pixel, and a missing colour becomes
                    // black.
                    XPen pen = new XPen(this.GetColor(side.BorderBrush, XColors.Black), side.Thickness > 0 ? side.Thickness : 1);
                    pen.DashStyle = GetDashStyle(side.BorderStyle.ToString());
                    this.graphics.DrawLine(pen, startX, startY, endX, endY);
                }
            }

            /// <summary>
            /// Names not listed here, such as Solid or Double, are drawn solid.
            /// </summary>
            private static XDashStyle GetDashStyle(string style)
            {
                switch (style)
                {
                    case "Dashed":
                        return XDashStyle.Dash;
                    case "Dotted":
                        return XDashStyle.Dot;
                    case "DashDot":
                        return XDashStyle.DashDot;
                    case "DashDotDot":
                        return XDashStyle.DashDotDot;
                    default:
                        return XDashStyle.Solid;
                }
            }

            /// <summary>
            /// An empty colour, or one that fails to convert, gives the default instead of an
            /// error.
            /// </summary>
            private XColor GetColor(string color, XColor defaultColor)
            {
                if (string.IsNullOrEmpty(color))
                {
                    return defaultColor;
                }

                try
                {
                    Color value = this.writer.ConvertStringToColor(color);
                    // The alpha channel is kept, so semi-transparent colours stay transparent.
                    return XColor.FromArgb(value.A, value.R, value.G, value.B);
                }
                catch (Exception)
                {
                    return defaultColor;
                }
            }

            private static XRect ToXRect(RectangleF bounds)
            {
                // The rectangle stays in pixels, the unit of the page graphics.
                return new XRect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }

            /// <summary>
            /// Gets the rectangle of the bounds in points from the bottom left of the page, as annotations take it.
            /// </summary>
            private static XRect ToPdfRectangle(PdfSharp.Pdf.PdfPage page, RectangleF bounds)
            {
                // The y axis is flipped. On a page 792 points high, bounds from 96 to 192 pixels
                // give y = 792 − 144 = 648 points and a height of 72.
                return new XRect(bounds.X * PointsPerPixel, page.Height.Point - (bounds.Bottom * PointsPerPixel), bounds.Width * PointsPerPixel, bounds.Height * PointsPerPixel);
            }

            /// <summary>
            /// A line of text: its fragments, their width, the ascent and height of its largest font.
            /// </summary>
            private class TextLine
            {
                internal TextLine()
                {
                    this.Fragments = new List<TextFragment>();
                }

                internal List<TextFragment> Fragments { get; private set; }

                internal string Alignment { get; set; }

                internal double Width { get; private set; }

                internal double Ascent { get; private set; }

                internal double Height { get; private set; }

                internal double LeftIndent { get; set; }

                internal double RightIndent { get; set; }

                internal double SpaceBefore { get; set; }

                internal double SpaceAfter { get; set; }

                internal void Fit(XFont font)
                {
                    // The ascent is the font's design ascent scaled to its size; an ascent of 1600
                    // in 2000 units at size 20 gives 16. Fit only ever raises the ascent and
                    // height.
                    this.Ascent = Math.Max(this.Ascent, font.Size * font.Metrics.Ascent / font.Metrics.UnitsPerEm);
                    this.Height = Math.Max(this.Height, font.GetHeight());
                }

                internal void Add(TextFragment fragment)
                {
                    this.Fragments.Add(fragment);
                    // The line width is the sum of its fragment widths, trailing spaces included.
                    this.Width += fragment.Width;
                }
            }

            /// <summary>
            /// A part of a text run drawn on one line.
            /// </summary>
            private class TextFragment
            {
                internal string Text { get; set; }

                internal XFont Font { get; set; }

                internal XBrush Brush { get; set; }

                internal ReportActionInfoExpVal Action { get; set; }

                internal double Width { get; set; }

                /// <summary>
                /// Width of the fragment's trailing spaces, so alignment can ignore them on the
                /// last fragment of a line.
                /// </summary>
                internal double TrailingSpace { get; set; }
            }
        }
    }
}
