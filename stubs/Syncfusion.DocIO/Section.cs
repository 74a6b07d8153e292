// Stand-in for the maker's word-processing library (Syncfusion.DocIO): the section with its page setup,
// header and footer, and the text bodies (section, header, footer, table cell) that 001's
// Writer/WordWriterAdv.cs adds paragraphs and tables to. Own code, written from that caller; hands on to
// DocumentFormat.OpenXml.
namespace Syncfusion.DocIO.DLS
{
    using System.Collections.Generic;
    using System.Drawing;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using W = DocumentFormat.OpenXml.Wordprocessing;

    /// <summary>
    /// A section: body content, page setup, header and footer.
    /// </summary>
    public interface IWSection
    {
        /// <summary>Gets the paragraphs of the section body.</summary>
        ParagraphCollection Paragraphs { get; }

        /// <summary>Gets the page setup.</summary>
        WPageSetup PageSetup { get; }

        /// <summary>Gets the header and footer.</summary>
        HeadersFooters HeadersFooters { get; }

        /// <summary>Adds a paragraph at the end of the section body.</summary>
        /// <returns>The paragraph.</returns>
        IWParagraph AddParagraph();

        /// <summary>Adds an empty table at the end of the section body.</summary>
        /// <returns>The table.</returns>
        IWTable AddTable();
    }

    /// <summary>
    /// A body of text: paragraphs and tables in order.
    /// </summary>
    public class WTextBody
    {
        internal WTextBody(WordDocument document, OpenXmlCompositeElement container)
        {
            this.Document = document;
            this.Container = container;
            this.Paragraphs = new ParagraphCollection();
        }

        /// <summary>Gets the paragraphs added to this body.</summary>
        public ParagraphCollection Paragraphs { get; private set; }

        internal WordDocument Document { get; private set; }

        internal OpenXmlCompositeElement Container { get; private set; }

        /// <summary>
        /// Adds a paragraph at the end of the body.
        /// </summary>
        /// <returns>The paragraph.</returns>
        public IWParagraph AddParagraph()
        {
            WParagraph paragraph = new WParagraph(this.Document, this.Container.AppendChild(new W.Paragraph()));
            this.Paragraphs.Add(paragraph);
            return paragraph;
        }

        /// <summary>
        /// Adds an empty table at the end of the body.
        /// </summary>
        /// <returns>The table.</returns>
        public IWTable AddTable()
        {
            return new WTable(this.Document, this.Container.AppendChild(new W.Table()));
        }
    }

    /// <summary>
    /// The paragraphs added to a body.
    /// </summary>
    public class ParagraphCollection
    {
        private readonly List<IWParagraph> paragraphs = new List<IWParagraph>();

        internal ParagraphCollection()
        {
        }

        /// <summary>Gets the paragraph at an index (from 0).</summary>
        public IWParagraph this[int index]
        {
            get { return this.paragraphs[index]; }
        }

        /// <summary>Gets the number of paragraphs.</summary>
        public int Count
        {
            get { return this.paragraphs.Count; }
        }

        internal void Add(IWParagraph paragraph)
        {
            this.paragraphs.Add(paragraph);
        }
    }

    /// <summary>
    /// The header or the footer of a section.
    /// </summary>
    public class HeaderFooter : WTextBody
    {
        internal HeaderFooter(WordDocument document, OpenXmlCompositeElement container)
            : base(document, container)
        {
        }
    }

    /// <summary>
    /// The header and footer of a section's pages.
    /// </summary>
    public class HeadersFooters
    {
        private readonly WordDocument document;
        private HeaderFooter oddHeader;
        private HeaderFooter oddFooter;

        internal HeadersFooters(WordDocument document)
        {
            this.document = document;
        }

        /// <summary>Gets the header of the pages.</summary>
        public HeaderFooter OddHeader
        {
            get { return this.oddHeader ?? (this.oddHeader = new HeaderFooter(this.document, new W.Header())); }
        }

        /// <summary>Gets the footer of the pages.</summary>
        public HeaderFooter OddFooter
        {
            get { return this.oddFooter ?? (this.oddFooter = new HeaderFooter(this.document, new W.Footer())); }
        }

        internal HeaderFooter Header
        {
            get { return this.oddHeader; }
        }

        internal HeaderFooter Footer
        {
            get { return this.oddFooter; }
        }
    }

    /// <summary>
    /// Page size, margins and numbering of a section, in points.
    /// </summary>
    public class WPageSetup
    {
        /// <summary>Initializes a Letter page with one-inch margins.</summary>
        internal WPageSetup()
        {
            this.PageSize = new SizeF(612, 792);
            this.Margins = new MarginsF(72, 72, 72, 72);
            this.HeaderDistance = 36;
            this.FooterDistance = 36;
        }

        /// <summary>Gets or sets the page size.</summary>
        public SizeF PageSize { get; set; }

        /// <summary>Gets or sets the page margins.</summary>
        public MarginsF Margins { get; set; }

        /// <summary>Gets or sets the distance of the header from the top edge.</summary>
        public float HeaderDistance { get; set; }

        /// <summary>Gets or sets the distance of the footer from the bottom edge.</summary>
        public float FooterDistance { get; set; }

        /// <summary>Gets or sets whether page numbering starts again at this section.</summary>
        public bool RestartPageNumbering { get; set; }

        /// <summary>Gets or sets the first page number when numbering starts again.</summary>
        public int PageStartingNumber { get; set; }

        /// <summary>Gets or sets the number style of page numbers.</summary>
        public PageNumberStyle PageNumberStyle { get; set; }
    }

    /// <summary>
    /// Page margins in points.
    /// </summary>
    public class MarginsF
    {
        /// <summary>
        /// Initializes the margins.
        /// </summary>
        public MarginsF(float left, float top, float right, float bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        /// <summary>Gets or sets the left margin.</summary>
        public float Left { get; set; }

        /// <summary>Gets or sets the top margin.</summary>
        public float Top { get; set; }

        /// <summary>Gets or sets the right margin.</summary>
        public float Right { get; set; }

        /// <summary>Gets or sets the bottom margin.</summary>
        public float Bottom { get; set; }
    }

    internal class WSection : WTextBody, IWSection
    {
        internal WSection(WordDocument document)
            : base(document, new W.Body())
        {
            this.PageSetup = new WPageSetup();
            this.HeadersFooters = new HeadersFooters(document);
        }

        public WPageSetup PageSetup { get; private set; }

        public HeadersFooters HeadersFooters { get; private set; }

        internal OpenXmlCompositeElement Body
        {
            get { return this.Container; }
        }

        /// <summary>
        /// Writes the section's page setup, and its header and footer into parts of the package.
        /// </summary>
        internal W.SectionProperties CreateSectionProperties(MainDocumentPart main, WordDocument document)
        {
            W.SectionProperties properties = new W.SectionProperties();
            if (this.HeadersFooters.Header != null)
            {
                properties.AppendChild(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = document.AddHeaderFooter(main, this.HeadersFooters.Header, true) });
            }

            if (this.HeadersFooters.Footer != null)
            {
                properties.AppendChild(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = document.AddHeaderFooter(main, this.HeadersFooters.Footer, false) });
            }

            WPageSetup setup = this.PageSetup;
            W.PageSize size = new W.PageSize { Width = (UInt32Value)(uint)Xml.Twips(setup.PageSize.Width), Height = (UInt32Value)(uint)Xml.Twips(setup.PageSize.Height) };
            if (setup.PageSize.Width > setup.PageSize.Height)
            {
                size.Orient = W.PageOrientationValues.Landscape;
            }

            properties.AppendChild(size);
            properties.AppendChild(new W.PageMargin
            {
                Top = Xml.Twips(setup.Margins.Top),
                Bottom = Xml.Twips(setup.Margins.Bottom),
                Left = (UInt32Value)(uint)Xml.Twips(setup.Margins.Left),
                Right = (UInt32Value)(uint)Xml.Twips(setup.Margins.Right),
                Header = (UInt32Value)(uint)Xml.Twips(setup.HeaderDistance),
                Footer = (UInt32Value)(uint)Xml.Twips(setup.FooterDistance),
                Gutter = 0U
            });
            if (setup.RestartPageNumbering)
            {
                properties.AppendChild(new W.PageNumberType { Start = setup.PageStartingNumber, Format = W.NumberFormatValues.Decimal });
            }

            return properties;
        }
    }
}
