// Stand-in for the maker's presentation library (Syncfusion.Presentation): the text body of a shape or
// table cell, its paragraphs and text parts (with fonts and hyperlinks) that 001's
// Writer/PresentationWriter.cs writes report text into. Own code, written from that caller; written as
// DrawingML by DocumentFormat.OpenXml.
namespace Syncfusion.Presentation
{
    using System;
    using System.Collections.Generic;
    using DocumentFormat.OpenXml;
    using A = DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// The text of a shape or a table cell.
    /// </summary>
    public interface ITextBody
    {
        /// <summary>Gets the paragraphs.</summary>
        ParagraphCollection Paragraphs { get; }

        /// <summary>Sets the vertical alignment of the text.</summary>
        VerticalAlignmentType VerticalAlignment { set; }

        /// <summary>Sets the top inset in points.</summary>
        double MarginTop { set; }

        /// <summary>Sets the bottom inset in points.</summary>
        double MarginBottom { set; }

        /// <summary>Sets the left inset in points.</summary>
        double MarginLeft { set; }

        /// <summary>Sets the right inset in points.</summary>
        double MarginRight { set; }

        /// <summary>Adds a paragraph holding the given text.</summary>
        /// <returns>The paragraph; its font formats the text.</returns>
        IParagraph AddParagraph(string text);
    }

    /// <summary>
    /// A paragraph of text.
    /// </summary>
    public interface IParagraph
    {
        /// <summary>Gets the font of the paragraph's text where its parts set none.</summary>
        IFont Font { get; }

        /// <summary>Sets the horizontal alignment.</summary>
        HorizontalAlignmentType HorizontalAlignment { set; }

        /// <summary>Adds an empty text part.</summary>
        /// <returns>The text part.</returns>
        ITextPart AddTextPart();
    }

    /// <summary>
    /// A part of a paragraph with one font.
    /// </summary>
    public interface ITextPart
    {
        /// <summary>Gets or sets the text; line breaks in it become line breaks.</summary>
        string Text { get; set; }

        /// <summary>Gets the font.</summary>
        IFont Font { get; }

        /// <summary>Makes the text a link to an address.</summary>
        void SetHyperlink(string address);
    }

    /// <summary>
    /// The paragraphs of a text body.
    /// </summary>
    public class ParagraphCollection
    {
        private readonly List<Paragraph> paragraphs = new List<Paragraph>();

        internal ParagraphCollection()
        {
        }

        /// <summary>Adds an empty paragraph.</summary>
        /// <returns>The paragraph.</returns>
        public IParagraph Add()
        {
            Paragraph paragraph = new Paragraph();
            this.paragraphs.Add(paragraph);
            return paragraph;
        }

        internal List<Paragraph> List
        {
            get { return this.paragraphs; }
        }
    }

    internal class TextBody : ITextBody
    {
        internal TextBody()
        {
            this.Paragraphs = new ParagraphCollection();
            this.MarginLeft = this.MarginRight = 7.2;
            this.MarginTop = this.MarginBottom = 3.6;
        }

        public ParagraphCollection Paragraphs { get; private set; }

        public VerticalAlignmentType VerticalAlignment { get; set; }

        public double MarginTop { get; set; }

        public double MarginBottom { get; set; }

        public double MarginLeft { get; set; }

        public double MarginRight { get; set; }

        internal A.TextAnchoringTypeValues Anchor
        {
            get
            {
                return this.VerticalAlignment == VerticalAlignmentType.Middle ? A.TextAnchoringTypeValues.Center
                    : this.VerticalAlignment == VerticalAlignmentType.Bottom ? A.TextAnchoringTypeValues.Bottom : A.TextAnchoringTypeValues.Top;
            }
        }

        public IParagraph AddParagraph(string text)
        {
            IParagraph paragraph = this.Paragraphs.Add();
            paragraph.AddTextPart().Text = text;
            return paragraph;
        }

        internal A.BodyProperties BodyProperties()
        {
            return new A.BodyProperties
            {
                Wrap = A.TextWrappingValues.Square,
                LeftInset = Units.Emu(this.MarginLeft),
                RightInset = Units.Emu(this.MarginRight),
                TopInset = Units.Emu(this.MarginTop),
                BottomInset = Units.Emu(this.MarginBottom),
                Anchor = this.Anchor
            };
        }

        /// <summary>
        /// Adds the paragraphs (at least one) to a text body element.
        /// </summary>
        /// <param name="body">p:txBody or a:txBody, holding its body properties already.</param>
        /// <param name="link">Gives the relationship id of a hyperlink address.</param>
        internal void WriteParagraphs(OpenXmlCompositeElement body, Func<string, string> link)
        {
            body.AppendChild(new A.ListStyle());
            foreach (Paragraph paragraph in this.Paragraphs.List)
            {
                body.AppendChild(paragraph.ToXml(link));
            }

            if (this.Paragraphs.List.Count == 0)
            {
                body.AppendChild(new A.Paragraph(new A.EndParagraphRunProperties { Language = "en-US" }));
            }
        }
    }

    internal class Paragraph : IParagraph
    {
        private readonly List<TextPart> parts = new List<TextPart>();
        private readonly Font font = new Font();

        public IFont Font
        {
            get { return this.font; }
        }

        public HorizontalAlignmentType HorizontalAlignment { get; set; }

        public ITextPart AddTextPart()
        {
            TextPart part = new TextPart();
            this.parts.Add(part);
            return part;
        }

        internal A.Paragraph ToXml(Func<string, string> link)
        {
            A.TextAlignmentTypeValues[] alignments = { A.TextAlignmentTypeValues.Left, A.TextAlignmentTypeValues.Center, A.TextAlignmentTypeValues.Right, A.TextAlignmentTypeValues.Justified };
            A.Paragraph paragraph = new A.Paragraph(new A.ParagraphProperties { Alignment = alignments[(int)this.HorizontalAlignment] });
            foreach (TextPart part in this.parts)
            {
                part.Write(paragraph, this.font, link);
            }

            paragraph.AppendChild(this.font.ToXml<A.EndParagraphRunProperties>(this.font));
            return paragraph;
        }
    }

    internal class TextPart : ITextPart
    {
        private readonly Font font = new Font();
        private string hyperlink;

        public string Text { get; set; }

        public IFont Font
        {
            get { return this.font; }
        }

        public void SetHyperlink(string address)
        {
            this.hyperlink = address;
        }

        /// <summary>
        /// Writes the text as runs, with a line break element for each line break.
        /// </summary>
        internal void Write(A.Paragraph paragraph, Font paragraphFont, Func<string, string> link)
        {
            string[] lines = (this.Text ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            string linkId = string.IsNullOrEmpty(this.hyperlink) ? null : link(this.hyperlink);
            for (int i = 0; i < lines.Length; i++)
            {
                A.RunProperties properties = this.font.ToXml<A.RunProperties>(paragraphFont);
                if (linkId != null)
                {
                    properties.AppendChild(new A.HyperlinkOnClick { Id = linkId });
                }

                if (i > 0)
                {
                    paragraph.AppendChild(new A.Break((A.RunProperties)properties.CloneNode(true)));
                }

                paragraph.AppendChild(new A.Run(properties, new A.Text(lines[i])));
            }
        }
    }
}
