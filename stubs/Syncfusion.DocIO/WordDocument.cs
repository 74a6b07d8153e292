// Stand-in for the maker's word-processing library (Syncfusion.DocIO): the document that 001's
// Writer/WordWriterAdv.cs builds section by section and saves. Own code, written from that caller; the
// document's content is kept as DocumentFormat.OpenXml elements and written as .docx by that package.
namespace Syncfusion.DocIO.DLS
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using A = DocumentFormat.OpenXml.Drawing;
    using W = DocumentFormat.OpenXml.Wordprocessing;

    /// <summary>
    /// A word-processing document.
    /// </summary>
    public class WordDocument : IDisposable
    {
        private const string DocxContentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";

        private readonly List<WSection> sections = new List<WSection>();

        /// <summary>
        /// Initializes a new, empty document.
        /// </summary>
        public WordDocument()
        {
            this.ViewSetup = new ViewSetup();
            this.Sections = new SectionCollection(this.sections);
            this.Images = new List<byte[]>();
            this.ImageTypes = new List<PartTypeInfo>();
            this.Links = new List<string>();
        }

        /// <summary>
        /// Gets how the document opens.
        /// </summary>
        public ViewSetup ViewSetup { get; private set; }

        /// <summary>
        /// Gets the sections.
        /// </summary>
        public SectionCollection Sections { get; private set; }

        /// <summary>Images of the pictures, by the number their placeholder relationship id carries.</summary>
        internal List<byte[]> Images { get; private set; }

        /// <summary>Part types of <see cref="Images"/>.</summary>
        internal List<PartTypeInfo> ImageTypes { get; private set; }

        /// <summary>Targets of the hyperlinks, by the number their placeholder relationship id carries.</summary>
        internal List<string> Links { get; private set; }

        /// <summary>Last drawing object id given out.</summary>
        internal uint LastDrawingId { get; set; }

        /// <summary>
        /// Adds a section at the end of the document.
        /// </summary>
        /// <returns>The section.</returns>
        public IWSection AddSection()
        {
            WSection section = new WSection(this);
            this.sections.Add(section);
            return section;
        }

        /// <summary>
        /// Saves the document as .docx.
        /// </summary>
        /// <param name="stream">Stream to write to.</param>
        /// <param name="formatType">Requested format (kept: the document is always written as .docx).</param>
        public void Save(Stream stream, FormatType formatType)
        {
            byte[] data = this.ToDocx();
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Writes the document as .docx to an HTTP response.
        /// </summary>
        /// <param name="fileName">File name the browser offers.</param>
        /// <param name="formatType">Requested format (kept: the document is always written as .docx).</param>
        /// <param name="response">Response to write to.</param>
        /// <param name="disposition">How the browser receives the file (the callers ask for an attachment).</param>
        public void Save(string fileName, FormatType formatType, HttpResponse response, HttpContentDisposition disposition)
        {
            byte[] data = this.ToDocx();
            response.Clear();
            response.ContentType = DocxContentType;
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
            response.BinaryWrite(data);
        }

        /// <summary>
        /// Releases the document's content.
        /// </summary>
        public void Dispose()
        {
            this.sections.Clear();
            this.Images.Clear();
            this.ImageTypes.Clear();
            this.Links.Clear();
        }

        /// <summary>
        /// Gives the next id of a drawing object.
        /// </summary>
        internal uint NextDrawingId()
        {
            return ++this.LastDrawingId;
        }

        private byte[] ToDocx()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (WordprocessingDocument package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
                {
                    MainDocumentPart main = package.AddMainDocumentPart();
                    W.Body body = new W.Body();
                    for (int i = 0; i < this.sections.Count; i++)
                    {
                        WSection section = this.sections[i];
                        foreach (OpenXmlElement element in section.Body.ChildElements)
                        {
                            body.AppendChild(element.CloneNode(true));
                        }

                        W.SectionProperties properties = section.CreateSectionProperties(main, this);
                        if (i < this.sections.Count - 1)
                        {
                            body.AppendChild(new W.Paragraph(new W.ParagraphProperties(properties)));
                        }
                        else
                        {
                            EndWithParagraph(body);
                            body.AppendChild(properties);
                        }
                    }

                    main.Document = new W.Document(body);
                    this.Resolve(main, main.Document);
                    main.AddNewPart<StyleDefinitionsPart>().Styles = CreateStyles();
                    W.Settings settings = new W.Settings();
                    if (this.ViewSetup.DocumentViewType == DocumentViewType.PrintLayout)
                    {
                        settings.AppendChild(new W.View { Val = W.ViewValues.Print });
                    }

                    main.AddNewPart<DocumentSettingsPart>().Settings = settings;
                }

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Writes the header or footer content into a new part and returns its relationship id.
        /// </summary>
        internal string AddHeaderFooter(MainDocumentPart main, HeaderFooter content, bool header)
        {
            OpenXmlCompositeElement root = header ? (OpenXmlCompositeElement)new W.Header() : new W.Footer();
            foreach (OpenXmlElement element in content.Container.ChildElements)
            {
                root.AppendChild(element.CloneNode(true));
            }

            EndWithParagraph(root);
            if (header)
            {
                HeaderPart part = main.AddNewPart<HeaderPart>();
                part.Header = (W.Header)root;
                this.Resolve(part, root);
                return main.GetIdOfPart(part);
            }

            FooterPart footerPart = main.AddNewPart<FooterPart>();
            footerPart.Footer = (W.Footer)root;
            this.Resolve(footerPart, root);
            return main.GetIdOfPart(footerPart);
        }

        /// <summary>
        /// A body, a header, a footer and a table cell end with a paragraph.
        /// </summary>
        private static void EndWithParagraph(OpenXmlCompositeElement container)
        {
            if (!(container.LastChild is W.Paragraph))
            {
                container.AppendChild(new W.Paragraph());
            }
        }

        /// <summary>
        /// Gives the pictures and hyperlinks of a part their relationships, ends every table cell with a
        /// paragraph, and writes the column grid of every table.
        /// </summary>
        private void Resolve(OpenXmlPart part, OpenXmlCompositeElement root)
        {
            foreach (A.Blip blip in root.Descendants<A.Blip>())
            {
                int index = Placeholder.Index(blip.Embed, Placeholder.Image);
                if (index >= 0)
                {
                    ImagePart image = AddImagePart(part, this.ImageTypes[index]);
                    using (MemoryStream data = new MemoryStream(this.Images[index]))
                    {
                        image.FeedData(data);
                    }

                    blip.Embed = part.GetIdOfPart(image);
                }
            }

            foreach (W.Hyperlink link in root.Descendants<W.Hyperlink>())
            {
                int index = Placeholder.Index(link.Id, Placeholder.Link);
                if (index >= 0)
                {
                    link.Id = part.AddHyperlinkRelationship(new Uri(this.Links[index], UriKind.RelativeOrAbsolute), true).Id;
                }
            }

            foreach (W.TableCell cell in root.Descendants<W.TableCell>().ToList())
            {
                EndWithParagraph(cell);
            }

            foreach (W.Table table in root.Descendants<W.Table>())
            {
                W.TableRow widest = table.Elements<W.TableRow>().OrderByDescending(row => row.Elements<W.TableCell>().Count()).FirstOrDefault();
                W.TableGrid grid = new W.TableGrid();
                if (widest != null)
                {
                    foreach (W.TableCell cell in widest.Elements<W.TableCell>())
                    {
                        W.TableCellWidth width = cell.TableCellProperties == null ? null : cell.TableCellProperties.TableCellWidth;
                        grid.AppendChild(new W.GridColumn { Width = width == null ? "0" : width.Width.Value });
                    }
                }

                table.InsertAfter(grid, table.GetFirstChild<W.TableProperties>());
            }
        }

        private static ImagePart AddImagePart(OpenXmlPart part, PartTypeInfo type)
        {
            if (part is HeaderPart)
            {
                return ((HeaderPart)part).AddImagePart(type);
            }

            if (part is FooterPart)
            {
                return ((FooterPart)part).AddImagePart(type);
            }

            return ((MainDocumentPart)part).AddImagePart(type);
        }

        private static W.Styles CreateStyles()
        {
            return new W.Styles(
                new W.Style(
                    new W.StyleName { Val = "Normal" },
                    new W.PrimaryStyle(),
                    new W.StyleParagraphProperties(new W.SpacingBetweenLines { After = "0", Line = "240", LineRule = W.LineSpacingRuleValues.Auto }))
                { Type = W.StyleValues.Paragraph, StyleId = "Normal", Default = true },
                new W.Style(
                    new W.StyleName { Val = "No Spacing" },
                    new W.BasedOn { Val = "Normal" },
                    new W.PrimaryStyle(),
                    new W.StyleParagraphProperties(new W.SpacingBetweenLines { After = "0", Line = "240", LineRule = W.LineSpacingRuleValues.Auto }))
                { Type = W.StyleValues.Paragraph, StyleId = "NoSpacing" });
        }
    }

    /// <summary>
    /// How a document opens.
    /// </summary>
    public class ViewSetup
    {
        /// <summary>
        /// Gets or sets the view the document opens in.
        /// </summary>
        public DocumentViewType DocumentViewType { get; set; }
    }

    /// <summary>
    /// The sections of a document.
    /// </summary>
    public class SectionCollection
    {
        private readonly List<WSection> sections;

        internal SectionCollection(List<WSection> sections)
        {
            this.sections = sections;
        }

        /// <summary>
        /// Gets the section at an index (from 0).
        /// </summary>
        /// <param name="index">Index of the section.</param>
        public IWSection this[int index]
        {
            get { return this.sections[index]; }
        }
    }

    /// <summary>
    /// Relationship ids that stand for a picture or a hyperlink until the document is saved, when the part
    /// holding the element is known and gets the real relationship.
    /// </summary>
    internal static class Placeholder
    {
        internal const string Image = "pendingImage";
        internal const string Link = "pendingLink";

        internal static int Index(StringValue id, string prefix)
        {
            int index;
            if (id != null && id.Value != null && id.Value.StartsWith(prefix, StringComparison.Ordinal)
                && int.TryParse(id.Value.Substring(prefix.Length), out index))
            {
                return index;
            }

            return -1;
        }
    }

    /// <summary>
    /// Unit conversions and element access shared by the document classes.
    /// </summary>
    internal static class Xml
    {
        /// <summary>
        /// Gets the child of a given type, adding it in schema order when missing.
        /// </summary>
        internal static T Get<T>(OpenXmlCompositeElement parent) where T : OpenXmlElement, new()
        {
            T child = parent.GetFirstChild<T>();
            if (child == null)
            {
                child = new T();
                parent.AddChild(child, true);
            }

            return child;
        }

        /// <summary>Points to twentieths of a point.</summary>
        internal static int Twips(float points)
        {
            return (int)Math.Round(points * 20);
        }

        /// <summary>Points to English Metric Units.</summary>
        internal static long Emu(float points)
        {
            return (long)Math.Round(points * 12700);
        }

        /// <summary>Colour as RRGGBB.</summary>
        internal static string Hex(System.Drawing.Color color)
        {
            return color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }
    }
}
