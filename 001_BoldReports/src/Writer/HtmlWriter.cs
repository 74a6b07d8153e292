/*
 * Writes a report as one HTML document: a block for each page of the print layout, of the page's
 * size, holding the page's items placed absolutely as laid out: boxes with their fills and borders,
 * the paragraphs of text boxes with their runs' fonts, sizes, weights, colours and alignment, lines
 * as SVG, images as data URLs, tablix cells, header and footer. Hyperlinks and bookmark links are
 * links; bookmarks are anchors. A separator follows each page but, with HidePageSeparator, the last.
 * A client export writes the pages with their style alone, for the client to place in its page.
 */
namespace BoldReports.Writer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using BoldReports.ItemModels;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.ItemModel;
    using BoldReports.RDL.Layout;
    using BoldReports.Web;

    /// <summary>
    /// Class for converting the RDL print layout to an HTML document.
    /// </summary>
    public class HtmlWriter : WriterBase, IDisposable
    {
        /// <summary>
        /// The style of the page blocks and of the items on them.
        /// </summary>
        private const string Style = "<style>.bold-report-page{position:relative;overflow:hidden;margin:0 auto;background:#fff}"
            + ".bold-report-page div,.bold-report-page img,.bold-report-page a,.bold-report-page svg{position:absolute;box-sizing:border-box}"
            + ".bold-report-page .text{display:flex;flex-direction:column;overflow:hidden;white-space:pre-wrap;overflow-wrap:break-word}"
            + ".bold-report-page p{margin:0}.bold-report-page p a{position:static}.bold-report-separator{border:0;border-top:1px solid #ccc;margin:8px 0}</style>";

        /// <summary>
        /// Gets or sets a value indicating whether the pages are written for the client, without the document around them.
        /// </summary>
        internal bool IsClientExport { get; set; }

        /// <summary>
        /// Initializes a new instance of the HtmlWriter class.
        /// </summary>
        public HtmlWriter()
        {
            // The writer starts with an empty data source collection rather than null, so data can
            // be added to it before Save is called.
            this.DataSources = new ReportDataSourceCollection();
        }

        /// <summary>
        /// This method is to save the HTML result to stream.
        /// </summary>
        /// <param name="stream">stream where the result to be saved.</param>
        public void Save(Stream stream)
        {
            // Save fails before any progress event is raised when no report has been loaded into
            // the model.
            if (!this.ReportModel.HasReport)
            {
                throw new Exception("Load the Report for HTML Writer");
            }

            this.RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "HTML" });
            this.RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "HTML" });
            // The laid out page model from this call feeds both the image step and the renderer,
            // so it is built once here and shared by both.
            PageModelFactory pageModelFactory = ReportPageRenderer.UpdatePageModelLayout(this, this.ReportModel);
            // The export images are processed on the same page model before any page is written.
            this.ProcessExportImages(pageModelFactory);
            StringBuilder html = new StringBuilder();
            // A full export wraps the pages in a document with a head; a client export writes only
            // the style block followed by the pages.
            if (!this.IsClientExport)
            {
                // When Globals is null the encoded name is null, and StringBuilder appends
                // nothing, so the title is empty.
                html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>")
                    .Append(WebUtility.HtmlEncode(this.ReportModel.Globals != null ? this.ReportModel.Globals.ReportName : null))
                    .Append("</title>");
                // The license message goes into a meta tag, HTML-encoded, only when one is set.
                if (licenseMessage != null)
                {
                    html.Append("<meta name=\"BoldLicense\" content=\"").Append(WebUtility.HtmlEncode(licenseMessage)).Append("\">");
                }

                // The style block sits in the head, so every page block written later picks up its
                // absolute positioning rules.
                html.Append(Style).Append("</head><body>");
            }
            else
            {
                html.Append(Style);
            }

            // The renderer appends directly into this builder, so the page blocks land after the
            // head or style and before the closing tags.
            HtmlPageRenderer renderer = new HtmlPageRenderer(this, pageModelFactory, html);
            renderer.Render();
            // With no HTML options the separator after the last page is kept; HidePageSeparator
            // drops only that trailing one, not the ones between pages.
            renderer.EndDocument(this.HTMLOptions != null && this.HTMLOptions.HidePageSeparator);
            if (!this.IsClientExport)
            {
                html.Append("</body></html>");
            }

            // UTF-8 without a byte order mark matches the charset meta tag; the whole document is
            // held in memory and written to the stream in one call.
            byte[] data = new UTF8Encoding(false).GetBytes(html.ToString());
            stream.Write(data, 0, data.Length);
            // The completed event is raised only after the bytes are written, so an exception
            // anywhere above skips it.
            this.RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs() { Format = "HTML" });
        }

        /// <summary>
        /// To use to clear the resources from HtmlWriter.
        /// </summary>
        public void Dispose()
        {
            // The document is built and written in Save; nothing is held after it.
        }

        /// <summary>
        /// Writes the laid out pages as HTML blocks.
        /// </summary>
        private class HtmlPageRenderer : ReportPageRenderer
        {
            private readonly HtmlWriter writer;

            private readonly StringBuilder html;

            /// <summary>
            /// Counts the pages begun; it decides whether a separator precedes a page and which
            /// bookmarks belong to the current page.
            /// </summary>
            private int pages;

            internal HtmlPageRenderer(HtmlWriter writer, PageModelFactory pageModelFactory, StringBuilder html)
                : base(writer, pageModelFactory, "HTML")
            {
                this.writer = writer;
                this.html = html;
            }

            /// <summary>
            /// Ends the last page: its separator is left out when asked.
            /// </summary>
            internal void EndDocument(bool hidePageSeparator)
            {
                // Between-page separators come from BeginPage, so three pages give two separators
                // there, plus this trailing one unless it is hidden; with no pages nothing is
                // written.
                if (this.pages > 0 && !hidePageSeparator)
                {
                    this.html.Append("<hr class=\"bold-report-separator\">");
                }
            }

            protected override void BeginPage(int pageNumber, double width, double height)
            {
                // The post-increment means the first page sees 0 and gets no separator, and each
                // later page is preceded by one.
                if (this.pages++ > 0)
                {
                    this.html.Append("<hr class=\"bold-report-separator\">");
                }

                // The invariant culture keeps the decimal point a dot in CSS, whatever the
                // server's culture.
                this.html.AppendFormat(CultureInfo.InvariantCulture, "<div class=\"bold-report-page\" style=\"width:{0}px;height:{1}px\">", width, height);
            }

            protected override void EndPage()
            {
                // After BeginPage the counter is one ahead, so on the first page it is 1 and the
                // bookmarks with PageNumber 0 are written.
                foreach (KeyValuePair<string, DrawnPlace> bookmark in this.BookmarkPlaces.Where(place => place.Value.PageNumber == this.pages - 1))
                {
                    // The empty anchors carry the bookmark name as their id, which is the target
                    // of the "#name" links that GetHref builds.
                    this.html.Append("<a id=\"").Append(WebUtility.HtmlEncode(bookmark.Key)).Append("\" style=\"").Append(Position(bookmark.Value.Bounds)).Append("\"></a>");
                }

                this.html.Append("</div>");
            }

            /// <summary>
            /// A box is drawn as one div carrying its fill and up to four border sides.
            /// </summary>
            protected override void DrawBox(RectangleF bounds, string backgroundColor, BorderExpval border)
            {
                // The fill is null for an empty, fully transparent or unconvertible colour, and
                // then no background is written.
                string fill = this.GetColor(backgroundColor);
                StringBuilder style = new StringBuilder(Position(bounds));
                if (fill != null)
                {
                    style.Append("background-color:").Append(fill).Append(';');
                }

                if (border != null)
                {
                    this.AppendSide(style, "top", GetSide(border, border.TopBorder));
                    this.AppendSide(style, "bottom", GetSide(border, border.BottomBorder));
                    this.AppendSide(style, "left", GetSide(border, border.LeftBorder));
                    this.AppendSide(style, "right", GetSide(border, border.RightBorder));
                }

                // A box with neither a visible fill nor a visible side adds nothing beyond its
                // position, so no div is written for it.
                if (style.Length > Position(bounds).Length)
                {
                    this.html.Append("<div style=\"").Append(style).Append("\"></div>");
                }
            }

            protected override void DrawText(RectangleF bounds, TextboxModel textbox)
            {
                ThicknessExpval padding = GetPadding(textbox);
                VerticalAlign alignment = textbox.TextBoxProperties.VerticalAlignment;
                // The text class makes the div a column flex box, so vertical alignment maps to
                // justify-content: Middle to center, Bottom to flex-end, and anything else to
                // flex-start.
                this.html.Append("<div class=\"text\" style=\"").Append(Position(bounds))
                    .AppendFormat(CultureInfo.InvariantCulture, "padding:{0}px {1}px {2}px {3}px;justify-content:{4}\">", padding.Top, padding.Right, padding.Bottom, padding.Left,
                        alignment == VerticalAlign.Middle ? "center" : alignment == VerticalAlign.Bottom ? "flex-end" : "flex-start");
                foreach (ParagraphExpval paragraph in GetParagraphs(textbox))
                {
                    // The paragraph margins are taken in CSS order: space before as top, right
                    // indent, space after as bottom, left indent.
                    this.html.AppendFormat(CultureInfo.InvariantCulture, "<p style=\"text-align:{0};margin:{1}px {2}px {3}px {4}px\">", GetAlignment(paragraph).ToLowerInvariant(),
                        paragraph.SpaceBefore, paragraph.RightIndent, paragraph.SpaceAfter, paragraph.LeftIndent);
                    foreach (TextRunExpval run in paragraph.Runs)
                    {
                        // Each run gets its own link, so runs of one paragraph can point to
                        // different places.
                        string link = GetHref(run.ActionInfoExpVal);
                        if (link != null)
                        {
                            this.html.Append("<a href=\"").Append(WebUtility.HtmlEncode(link)).Append("\">");
                        }

                        // The run text is HTML-encoded; the pre-wrap rule in the style keeps its
                        // spaces and line breaks as laid out.
                        this.html.Append("<span style=\"").Append(this.GetFontStyle(run.Style)).Append("\">").Append(WebUtility.HtmlEncode(GetRunText(textbox, run))).Append("</span>");
                        if (link != null)
                        {
                            this.html.Append("</a>");
                        }
                    }

                    this.html.Append("</p>");
                }

                this.html.Append("</div>");
            }

            protected override void DrawMessage(RectangleF bounds, string message, string color)
            {
                // A message is centred in 14px Arial, red when its colour is missing, transparent
                // or unconvertible.
                this.html.Append("<div class=\"text\" style=\"").Append(Position(bounds)).Append("justify-content:center;text-align:center;font:14px Arial;color:")
                    .Append(this.GetColor(color) ?? "red").Append("\">").Append(WebUtility.HtmlEncode(message)).Append("</div>");
            }

            protected override void DrawLine(PointF start, PointF end, LineItemExpval line)
            {
                // The 1x1 SVG sits at the page origin with visible overflow, so the line's
                // coordinates are used as page coordinates; a width of zero or less becomes 1, and
                // styles other than Dashed and Dotted are drawn solid.
                this.html.AppendFormat(CultureInfo.InvariantCulture,
                    "<svg style=\"left:0;top:0;overflow:visible\" width=\"1\" height=\"1\"><line x1=\"{0}\" y1=\"{1}\" x2=\"{2}\" y2=\"{3}\" stroke=\"{4}\" stroke-width=\"{5}\"{6}/></svg>",
                    start.X, start.Y, end.X, end.Y, this.GetColor(line.LineColor) ?? "black", line.LineWidth > 0 ? line.LineWidth : 1,
                    line.LineStyle == LineStyle.Dashed ? " stroke-dasharray=\"6,3\"" : line.LineStyle == LineStyle.Dotted ? " stroke-dasharray=\"1,2\"" : string.Empty);
            }

            protected override void DrawImage(RectangleF bounds, byte[] image, ImageStretch sizing)
            {
                // The image is embedded as a base64 data URL; Uniform maps to contain, None to
                // none and every other sizing to fill, always anchored at the top left.
                this.html.Append("<img src=\"data:").Append(GetMimeType(image)).Append(";base64,").Append(Convert.ToBase64String(image))
                    .Append("\" style=\"").Append(Position(bounds)).Append("object-position:left top;object-fit:")
                    .Append(sizing == ImageStretch.Uniform ? "contain" : sizing == ImageStretch.None ? "none" : "fill").Append("\">");
            }

            protected override void AddLink(RectangleF bounds, ReportActionInfoExpVal action)
            {
                // Without a hyperlink or bookmark link no anchor is written, so the area stays
                // unlinked.
                string link = GetHref(action);
                if (link != null)
                {
                    this.html.Append("<a href=\"").Append(WebUtility.HtmlEncode(link)).Append("\" style=\"").Append(Position(bounds)).Append("\"></a>");
                }
            }

            private static string GetHref(ReportActionInfoExpVal action)
            {
                if (action == null)
                {
                    return null;
                }

                // A hyperlink wins over a bookmark link; a bookmark link "Sales" becomes "#Sales",
                // which points to an anchor written in EndPage.
                return !string.IsNullOrEmpty(action.Hyperlink) ? action.Hyperlink : !string.IsNullOrEmpty(action.BookmarkLink) ? "#" + action.BookmarkLink : null;
            }

            private static string Position(RectangleF bounds)
            {
                // Bounds of (10, 20, 100, 30.5) give
                // "left:10px;top:20px;width:100px;height:30.5px;"; the trailing semicolon lets
                // callers append more declarations directly.
                return string.Format(CultureInfo.InvariantCulture, "left:{0}px;top:{1}px;width:{2}px;height:{3}px;", bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }

            private void AppendSide(StringBuilder style, string side, BorderExpvalProperties border)
            {
                if (IsVisible(border))
                {
                    // Dashed, Dotted and Double map to their CSS names; every other border style
                    // is drawn solid.
                    string kind = border.BorderStyle == BorderStyles.Dashed ? "dashed" : border.BorderStyle == BorderStyles.Dotted ? "dotted" : border.BorderStyle == BorderStyles.Double ? "double" : "solid";
                    // A thickness of zero or less becomes 1px, and a missing or transparent colour
                    // becomes black.
                    style.AppendFormat(CultureInfo.InvariantCulture, "border-{0}:{1}px {2} {3};", side, border.Thickness > 0 ? border.Thickness : 1, kind, this.GetColor(border.BorderBrush) ?? "black");
                }
            }

            private string GetFontStyle(StyleExpval style)
            {
                StringBuilder css = new StringBuilder();
                TextFontExpval font = style != null ? style.Font : null;
                // Single quotes are removed from the family because it is quoted with them inside
                // the style attribute; a missing family falls back to Arial.
                css.Append("font-family:'").Append(font != null && !string.IsNullOrEmpty(font.FontFamily) ? font.FontFamily.Replace("'", string.Empty) : "Arial").Append("';");
                // A size that is missing or zero or less falls back to 13.333px.
                css.AppendFormat(CultureInfo.InvariantCulture, "font-size:{0}px;", font != null && font.FontSize > 0 ? font.FontSize : 13.333);
                if (font != null && font.FontWeight != FontWeight.Default)
                {
                    // A Default weight writes no declaration at all, and any weight not listed
                    // here maps to 400.
                    int weight = font.FontWeight == FontWeight.Thin ? 100 : font.FontWeight == FontWeight.ExtraLight ? 200 : font.FontWeight == FontWeight.Light ? 300
                        : font.FontWeight == FontWeight.Medium ? 500 : font.FontWeight == FontWeight.SemiBold ? 600 : font.FontWeight == FontWeight.Bold ? 700
                        : font.FontWeight == FontWeight.ExtraBold ? 800 : font.FontWeight == FontWeight.Heavy ? 900 : 400;
                    css.Append("font-weight:").Append(weight).Append(';');
                }

                if (font != null && font.FontStyle == BoldReports.RDL.DOM.FontStyle.Italic)
                {
                    css.Append("font-style:italic;");
                }

                if (style != null && !string.IsNullOrEmpty(style.TextDecoration) && !string.Equals(style.TextDecoration, "None", StringComparison.OrdinalIgnoreCase))
                {
                    // Any decoration other than None and Underline, compared without case, is
                    // written as line-through.
                    css.Append("text-decoration:").Append(string.Equals(style.TextDecoration, "Underline", StringComparison.OrdinalIgnoreCase) ? "underline" : "line-through").Append(';');
                }

                css.Append("color:").Append(this.GetColor(style != null ? style.TextColor : null) ?? "black").Append(';');
                return css.ToString();
            }

            /// <summary>
            /// Gets a report colour as a CSS colour, or null for none.
            /// </summary>
            private string GetColor(string color)
            {
                if (string.IsNullOrEmpty(color))
                {
                    return null;
                }

                try
                {
                    Color value = this.writer.ConvertStringToColor(color);
                    // A zero alpha gives null so that callers fall back to their own default;
                    // otherwise alpha becomes a fraction with up to three decimals, so 128 gives
                    // 128/255 = 0.502.
                    return value.A == 0 ? null : string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:0.###})", value.R, value.G, value.B, value.A / 255d);
                }
                catch (Exception)
                {
                    // Any exception from the conversion gives null, which callers treat as no
                    // colour.
                    return null;
                }
            }

            private static string GetMimeType(byte[] image)
            {
                // The MIME type is chosen from the leading bytes: the JPEG and GIF signatures are
                // checked first, then BMP.
                if (image.Length > 3 && image[0] == 0xFF && image[1] == 0xD8)
                {
                    return "image/jpeg";
                }

                if (image.Length > 3 && image[0] == 'G' && image[1] == 'I' && image[2] == 'F')
                {
                    return "image/gif";
                }

                if (image.Length > 2 && image[0] == 'B' && image[1] == 'M')
                {
                    return "image/bmp";
                }

                // Data starting with '<', or with '<' after a three-byte UTF-8 byte order mark, is
                // taken as SVG.
                if (image.Length > 4 && (image[0] == '<' || (image[0] == 0xEF && image[3] == '<')))
                {
                    return "image/svg+xml";
                }

                // Anything unrecognised, PNG included, is labelled image/png.
                return "image/png";
            }
        }
    }
}
