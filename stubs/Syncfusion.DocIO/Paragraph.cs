// Stand-in for the maker's word-processing library (Syncfusion.DocIO): the paragraph and what 001's
// Writer/WordWriterAdv.cs appends to it (text ranges, page-number fields, hyperlinks, pictures) with their
// character and paragraph formats. Own code, written from that caller; hands on to DocumentFormat.OpenXml.
namespace Syncfusion.DocIO.DLS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using Syncfusion.DocIO;
    using A = DocumentFormat.OpenXml.Drawing;
    using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
    using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
    using W = DocumentFormat.OpenXml.Wordprocessing;

    /// <summary>
    /// A paragraph.
    /// </summary>
    public interface IWParagraph
    {
        /// <summary>Gets the paragraph format.</summary>
        WParagraphFormat ParagraphFormat { get; }

        /// <summary>Gets the items (text ranges, fields, pictures) of the paragraph.</summary>
        ParagraphItemCollection Items { get; }

        /// <summary>Appends text; line breaks in it become line breaks.</summary>
        /// <returns>The text range.</returns>
        IWTextRange AppendText(string text);

        /// <summary>Appends a field whose result the reader computes (page number, number of pages).</summary>
        /// <param name="fieldName">Name of the field (not used: the type says which).</param>
        /// <param name="fieldType">Kind of field.</param>
        /// <returns>The field, whose character format is that of its result.</returns>
        IWTextRange AppendField(string fieldName, FieldType fieldType);

        /// <summary>Appends a hyperlink with its display text.</summary>
        /// <returns>The display text.</returns>
        IWTextRange AppendHyperlink(string link, string text, HyperlinkType type);

        /// <summary>Appends a picture at its own size.</summary>
        /// <param name="imageBytes">Image file data.</param>
        /// <returns>The picture, or null when the data is no image.</returns>
        IWPicture AppendPicture(byte[] imageBytes);

        /// <summary>Appends a picture at its own size.</summary>
        /// <returns>The picture.</returns>
        IWPicture AppendPicture(Image image);

        /// <summary>Applies a built-in paragraph style.</summary>
        void ApplyStyle(BuiltinStyle style);

        /// <summary>Gets the style as it applies to this paragraph; fonts set on it format the paragraph mark,
        /// which sets the height of an empty paragraph.</summary>
        IWParagraphStyle GetStyle();
    }

    /// <summary>
    /// The style of a paragraph.
    /// </summary>
    public interface IWParagraphStyle
    {
        /// <summary>Gets the character format.</summary>
        WCharacterFormat CharacterFormat { get; }
    }

    /// <summary>
    /// A text range of a paragraph.
    /// </summary>
    public interface IWTextRange
    {
        /// <summary>Gets the character format.</summary>
        WCharacterFormat CharacterFormat { get; }

        /// <summary>Gets the item after this one in the paragraph, or null.</summary>
        Entity NextSibling { get; }
    }

    /// <summary>
    /// A picture in a paragraph, sized in points.
    /// </summary>
    public interface IWPicture
    {
        /// <summary>Gets or sets the height.</summary>
        float Height { get; set; }

        /// <summary>Gets or sets the width.</summary>
        float Width { get; set; }

        /// <summary>Sets the clockwise rotation in degrees.</summary>
        int Rotation { set; }
    }

    /// <summary>
    /// An item of a paragraph.
    /// </summary>
    public abstract class Entity
    {
        internal Entity(WParagraph owner)
        {
            this.Owner = owner;
        }

        /// <summary>Gets the item after this one in the paragraph, or null.</summary>
        public Entity NextSibling
        {
            get
            {
                List<Entity> items = this.Owner.Items.List;
                int index = items.IndexOf(this);
                return index >= 0 && index + 1 < items.Count ? items[index + 1] : null;
            }
        }

        internal WParagraph Owner { get; private set; }
    }

    /// <summary>
    /// The items of a paragraph.
    /// </summary>
    public class ParagraphItemCollection : IEnumerable<Entity>
    {
        private readonly W.Paragraph paragraph;

        internal ParagraphItemCollection(W.Paragraph paragraph)
        {
            this.paragraph = paragraph;
            this.List = new List<Entity>();
        }

        internal List<Entity> List { get; private set; }

        /// <summary>Removes all items.</summary>
        public void Clear()
        {
            foreach (OpenXmlElement child in new List<OpenXmlElement>(this.paragraph.ChildElements))
            {
                if (!(child is W.ParagraphProperties))
                {
                    child.Remove();
                }
            }

            this.List.Clear();
        }

        /// <inheritdoc/>
        public IEnumerator<Entity> GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// A run of text with one character format.
    /// </summary>
    public class WTextRange : Entity, IWTextRange
    {
        internal WTextRange(WParagraph owner, W.Run run)
            : base(owner)
        {
            this.CharacterFormat = new WCharacterFormat(run);
        }

        /// <inheritdoc/>
        public WCharacterFormat CharacterFormat { get; private set; }

        /// <summary>
        /// A run holding the text, with line breaks and tabs as elements.
        /// </summary>
        internal static W.Run CreateRun(string text)
        {
            W.Run run = new W.Run(new W.RunProperties());
            string[] lines = (text ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    run.AppendChild(new W.Break());
                }

                string[] parts = lines[i].Split('\t');
                for (int j = 0; j < parts.Length; j++)
                {
                    if (j > 0)
                    {
                        run.AppendChild(new W.TabChar());
                    }

                    if (parts[j].Length > 0)
                    {
                        run.AppendChild(new W.Text(parts[j]) { Space = SpaceProcessingModeValues.Preserve });
                    }
                }
            }

            return run;
        }
    }

    /// <summary>
    /// A field whose result the reader computes; its character format is that of the result.
    /// </summary>
    public class WField : WTextRange
    {
        internal WField(WParagraph owner, W.Run result)
            : base(owner, result)
        {
        }
    }

    /// <summary>
    /// Character format of text, in points.
    /// </summary>
    public class WCharacterFormat
    {
        private readonly OpenXmlCompositeElement properties;

        internal WCharacterFormat(W.Run run)
        {
            this.properties = Xml.Get<W.RunProperties>(run);
        }

        internal WCharacterFormat(W.ParagraphMarkRunProperties properties)
        {
            this.properties = properties;
        }

        /// <summary>Sets the font family name.</summary>
        public string FontName
        {
            set
            {
                W.RunFonts fonts = Xml.Get<W.RunFonts>(this.properties);
                fonts.Ascii = fonts.HighAnsi = fonts.ComplexScript = fonts.EastAsia = value;
            }
        }

        /// <summary>Sets the font size.</summary>
        public float FontSize
        {
            set
            {
                string halfPoints = ((int)Math.Round(value * 2)).ToString();
                Xml.Get<W.FontSize>(this.properties).Val = halfPoints;
                Xml.Get<W.FontSizeComplexScript>(this.properties).Val = halfPoints;
            }
        }

        /// <summary>Sets bold.</summary>
        public bool Bold
        {
            set { this.Toggle<W.Bold>(value); }
        }

        /// <summary>Sets italic.</summary>
        public bool Italic
        {
            set { this.Toggle<W.Italic>(value); }
        }

        /// <summary>Sets the text colour.</summary>
        public Color TextColor
        {
            set
            {
                Xml.Get<W.Color>(this.properties).Val = Xml.Hex(value);
            }
        }

        private void Toggle<T>(bool on) where T : OpenXmlElement, new()
        {
            if (on)
            {
                Xml.Get<T>(this.properties);
            }
            else
            {
                this.properties.RemoveAllChildren<T>();
            }
        }
    }

    /// <summary>
    /// Paragraph format, in points.
    /// </summary>
    public class WParagraphFormat
    {
        private readonly W.Paragraph paragraph;

        internal WParagraphFormat(W.Paragraph paragraph)
        {
            this.paragraph = paragraph;
        }

        /// <summary>Sets the space before the paragraph.</summary>
        public float BeforeSpacing
        {
            set
            {
                Xml.Get<W.SpacingBetweenLines>(this.Properties).Before = Xml.Twips(value).ToString();
            }
        }

        /// <summary>Sets the space after the paragraph.</summary>
        public float AfterSpacing
        {
            set
            {
                Xml.Get<W.SpacingBetweenLines>(this.Properties).After = Xml.Twips(value).ToString();
            }
        }

        /// <summary>Sets the horizontal alignment.</summary>
        public HorizontalAlignment HorizontalAlignment
        {
            set
            {
                W.JustificationValues[] values = { W.JustificationValues.Left, W.JustificationValues.Center, W.JustificationValues.Right, W.JustificationValues.Both };
                Xml.Get<W.Justification>(this.Properties).Val = values[(int)value];
            }
        }

        /// <summary>Sets whether the paragraph starts a new page.</summary>
        public bool PageBreakBefore
        {
            set
            {
                if (value)
                {
                    Xml.Get<W.PageBreakBefore>(this.Properties);
                }
                else
                {
                    this.Properties.RemoveAllChildren<W.PageBreakBefore>();
                }
            }
        }

        private W.ParagraphProperties Properties
        {
            get { return Xml.Get<W.ParagraphProperties>(this.paragraph); }
        }
    }

    internal class WParagraph : IWParagraph, IWParagraphStyle
    {
        private readonly WordDocument document;
        private readonly W.Paragraph paragraph;

        internal WParagraph(WordDocument document, W.Paragraph paragraph)
        {
            this.document = document;
            this.paragraph = paragraph;
            this.ParagraphFormat = new WParagraphFormat(paragraph);
            this.Items = new ParagraphItemCollection(paragraph);
        }

        public WParagraphFormat ParagraphFormat { get; private set; }

        public ParagraphItemCollection Items { get; private set; }

        public WCharacterFormat CharacterFormat
        {
            get { return new WCharacterFormat(Xml.Get<W.ParagraphMarkRunProperties>(Xml.Get<W.ParagraphProperties>(this.paragraph))); }
        }

        public IWTextRange AppendText(string text)
        {
            return this.Add(new WTextRange(this, this.paragraph.AppendChild(WTextRange.CreateRun(text))));
        }

        public IWTextRange AppendField(string fieldName, FieldType fieldType)
        {
            W.Run result = WTextRange.CreateRun("1");
            string instruction = fieldType == FieldType.FieldNumPages ? " NUMPAGES " : " PAGE ";
            this.paragraph.AppendChild(new W.SimpleField(result) { Instruction = instruction });
            return this.Add(new WField(this, result));
        }

        public IWTextRange AppendHyperlink(string link, string text, HyperlinkType type)
        {
            W.Run run = WTextRange.CreateRun(text);
            this.paragraph.AppendChild(new W.Hyperlink(run) { Id = Placeholder.Link + this.document.Links.Count, History = true });
            this.document.Links.Add(link);
            return this.Add(new WTextRange(this, run));
        }

        public IWPicture AppendPicture(byte[] imageBytes)
        {
            Image image;
            try
            {
                image = Image.FromStream(new MemoryStream(imageBytes));
            }
            catch (ArgumentException)
            {
                return null;
            }

            using (image)
            {
                PartTypeInfo type = ImageType(image.RawFormat);
                return type.ContentType == null ? this.AppendPicture(image) : this.AddPicture(image, imageBytes, type);
            }
        }

        public IWPicture AppendPicture(Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return this.AddPicture(image, stream.ToArray(), ImagePartType.Png);
            }
        }

        public void ApplyStyle(BuiltinStyle style)
        {
            Xml.Get<W.ParagraphStyleId>(Xml.Get<W.ParagraphProperties>(this.paragraph)).Val = style == BuiltinStyle.NoSpacing ? "NoSpacing" : "Normal";
        }

        public IWParagraphStyle GetStyle()
        {
            return this;
        }

        private T Add<T>(T item) where T : Entity
        {
            this.Items.List.Add(item);
            return item;
        }

        private IWPicture AddPicture(Image image, byte[] data, PartTypeInfo type)
        {
            float dpiX = image.HorizontalResolution > 0 ? image.HorizontalResolution : 96f;
            float dpiY = image.VerticalResolution > 0 ? image.VerticalResolution : 96f;
            int index = this.document.Images.Count;
            this.document.Images.Add(data);
            this.document.ImageTypes.Add(type);
            uint id = this.document.NextDrawingId();
            DW.Inline inline = new DW.Inline(
                new DW.Extent(),
                new DW.DocProperties { Id = id, Name = "Picture " + id },
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(
                            new PIC.NonVisualDrawingProperties { Id = 0U, Name = "Picture " + id },
                            new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = Placeholder.Image + index }, new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(
                            new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents()),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U };
            this.paragraph.AppendChild(new W.Run(new W.Drawing(inline)));
            WPicture picture = this.Add(new WPicture(this, inline));
            picture.Width = image.Width * 72f / dpiX;
            picture.Height = image.Height * 72f / dpiY;
            return picture;
        }

        private static PartTypeInfo ImageType(ImageFormat format)
        {
            if (format.Equals(ImageFormat.Png)) return ImagePartType.Png;
            if (format.Equals(ImageFormat.Jpeg)) return ImagePartType.Jpeg;
            if (format.Equals(ImageFormat.Gif)) return ImagePartType.Gif;
            if (format.Equals(ImageFormat.Bmp)) return ImagePartType.Bmp;
            if (format.Equals(ImageFormat.Tiff)) return ImagePartType.Tiff;
            if (format.Equals(ImageFormat.Emf)) return ImagePartType.Emf;
            if (format.Equals(ImageFormat.Wmf)) return ImagePartType.Wmf;
            return default(PartTypeInfo);
        }
    }

    internal class WPicture : Entity, IWPicture
    {
        private readonly DW.Inline inline;

        internal WPicture(WParagraph owner, DW.Inline inline)
            : base(owner)
        {
            this.inline = inline;
        }

        public float Height
        {
            get { return this.inline.Extent.Cy / 12700f; }

            set
            {
                this.inline.Extent.Cy = Xml.Emu(value);
                this.Transform.Extents.Cy = Xml.Emu(value);
            }
        }

        public float Width
        {
            get { return this.inline.Extent.Cx / 12700f; }

            set
            {
                this.inline.Extent.Cx = Xml.Emu(value);
                this.Transform.Extents.Cx = Xml.Emu(value);
            }
        }

        public int Rotation
        {
            set { this.Transform.Rotation = value * 60000; }
        }

        private A.Transform2D Transform
        {
            get
            {
                foreach (A.Transform2D transform in this.inline.Descendants<A.Transform2D>())
                {
                    return transform;
                }

                return null;
            }
        }
    }
}
