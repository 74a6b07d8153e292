// Stand-in for the maker's presentation library (Syncfusion.Presentation): fills, outlines, colours and
// fonts that 001's Writer/PresentationWriter.cs sets on shapes, pictures, table cells and text. Own code,
// written from that caller; the settings are kept and written as DrawingML by DocumentFormat.OpenXml.
namespace Syncfusion.Presentation
{
    using System;
    using System.Drawing;
    using A = DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// A solid fill.
    /// </summary>
    public interface ISolidFill
    {
        /// <summary>Gets the colour.</summary>
        ColorObject Color { get; }

        /// <summary>Sets the transparency in percent (100: invisible).</summary>
        int Transparency { set; }
    }

    /// <summary>
    /// An outline: a border of a shape, picture or table cell.
    /// </summary>
    public interface ILineFormat
    {
        /// <summary>Sets the dash pattern.</summary>
        LineDashStyle DashStyle { set; }

        /// <summary>Gets the fill of the line.</summary>
        FillFormat Fill { get; }

        /// <summary>Sets how segments join.</summary>
        LineJoinType LineJoinType { set; }

        /// <summary>Sets the width in points.</summary>
        double Weight { set; }
    }

    /// <summary>
    /// A font of text.
    /// </summary>
    public interface IFont
    {
        /// <summary>Sets the font family name.</summary>
        string FontName { set; }

        /// <summary>Sets the size in points.</summary>
        float FontSize { set; }

        /// <summary>Sets bold.</summary>
        bool Bold { set; }

        /// <summary>Sets italic.</summary>
        bool Italic { set; }

        /// <summary>Sets the underline.</summary>
        TextUnderlineType Underline { set; }

        /// <summary>Sets the strike-through.</summary>
        TextStrikethroughType StrikeType { set; }

        /// <summary>Gets the colour.</summary>
        ColorObject Color { get; }
    }

    /// <summary>
    /// A colour; <see cref="System.Drawing.Color.Empty"/> and fully transparent colours paint nothing.
    /// </summary>
    public class ColorObject
    {
        internal ColorObject()
        {
        }

        /// <summary>Gets or sets the colour.</summary>
        public Color SystemColor { get; set; }
    }

    /// <summary>
    /// The fill of a shape, a table cell or a line: a picture when one is set, else the solid fill.
    /// </summary>
    public class FillFormat
    {
        internal FillFormat()
        {
            this.SolidFill = new SolidFill();
            this.PictureFill = new PictureFill();
        }

        /// <summary>Gets the solid fill.</summary>
        public ISolidFill SolidFill { get; private set; }

        /// <summary>Gets the picture fill.</summary>
        public PictureFill PictureFill { get; private set; }

        /// <summary>
        /// Writes the fill: a picture, a colour, or nothing when no colour is set or it is transparent.
        /// </summary>
        /// <param name="blip">Gives the relationship id of the picture's image.</param>
        internal DocumentFormat.OpenXml.OpenXmlElement ToXml(Func<byte[], string> blip)
        {
            if (this.PictureFill.ImageBytes != null && this.PictureFill.ImageBytes.Length > 0)
            {
                return new A.BlipFill(new A.Blip { Embed = blip(this.PictureFill.ImageBytes) }, new A.Stretch(new A.FillRectangle()));
            }

            A.RgbColorModelHex color = ((SolidFill)this.SolidFill).ToXml();
            return color == null ? (DocumentFormat.OpenXml.OpenXmlElement)new A.NoFill() : new A.SolidFill(color);
        }

        /// <summary>Gets whether anything has been set on the fill.</summary>
        internal bool IsSet
        {
            get { return this.PictureFill.ImageBytes != null || ((SolidFill)this.SolidFill).IsSet; }
        }
    }

    /// <summary>
    /// A picture that fills a shape or cell.
    /// </summary>
    public class PictureFill
    {
        internal PictureFill()
        {
        }

        /// <summary>Gets or sets the image file data.</summary>
        public byte[] ImageBytes { get; set; }
    }

    internal class SolidFill : ISolidFill
    {
        private int transparency;

        internal SolidFill()
        {
            this.Color = new ColorObject();
        }

        public ColorObject Color { get; private set; }

        public int Transparency
        {
            set { this.transparency = Math.Max(0, Math.Min(100, value)); this.TransparencySet = true; }
        }

        internal bool IsSet
        {
            get { return this.TransparencySet || this.Color.SystemColor != System.Drawing.Color.Empty; }
        }

        private bool TransparencySet { get; set; }

        /// <summary>The colour with its alpha, or null when it paints nothing.</summary>
        internal A.RgbColorModelHex ToXml()
        {
            Color color = this.Color.SystemColor;
            int alpha = (int)Math.Round(color.A / 255.0 * (100 - this.transparency) * 1000);
            if (color.IsEmpty || alpha <= 0)
            {
                return null;
            }

            A.RgbColorModelHex hex = new A.RgbColorModelHex { Val = Hex(color) };
            if (alpha < 100000)
            {
                hex.AppendChild(new A.Alpha { Val = alpha });
            }

            return hex;
        }

        internal static string Hex(Color color)
        {
            return color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }
    }

    internal class LineFormat : ILineFormat
    {
        private readonly bool visibleByDefault;
        private LineJoinType? join;

        /// <param name="visibleByDefault">Whether an untouched line draws (in black): true for line shapes.</param>
        internal LineFormat(bool visibleByDefault)
        {
            this.visibleByDefault = visibleByDefault;
            this.Fill = new FillFormat();
            this.Weight = 1;
        }

        public LineDashStyle DashStyle { get; set; }

        public FillFormat Fill { get; private set; }

        public LineJoinType LineJoinType
        {
            set { this.join = value; }
        }

        public double Weight { get; set; }

        /// <summary>Writes the outline into an element of the outline type (a:ln, a:lnL, ...).</summary>
        internal T ToXml<T>() where T : A.LinePropertiesType, new()
        {
            T line = new T { Width = (int)Math.Round(Math.Max(0, this.Weight) * 12700) };
            A.RgbColorModelHex color = ((SolidFill)this.Fill.SolidFill).ToXml();
            if (color == null && !this.Fill.IsSet && this.visibleByDefault)
            {
                color = new A.RgbColorModelHex { Val = "000000" };
            }

            if (color == null)
            {
                line.AppendChild(new A.NoFill());
                return line;
            }

            line.AppendChild(new A.SolidFill(color));
            A.PresetLineDashValues[] dashes = { A.PresetLineDashValues.Solid, A.PresetLineDashValues.Dash, A.PresetLineDashValues.DashDot, A.PresetLineDashValues.SystemDot };
            line.AppendChild(new A.PresetDash { Val = dashes[(int)this.DashStyle] });
            if (this.join == LineJoinType.Round)
            {
                line.AppendChild(new A.Round());
            }

            return line;
        }
    }

    internal class Font : IFont
    {
        private string fontName;
        private float? fontSize;
        private bool? bold;
        private bool? italic;
        private TextUnderlineType? underline;
        private TextStrikethroughType? strikeType;

        internal Font()
        {
            this.Color = new ColorObject();
        }

        public string FontName
        {
            set { this.fontName = value; }
        }

        public float FontSize
        {
            set { this.fontSize = value; }
        }

        public bool Bold
        {
            set { this.bold = value; }
        }

        public bool Italic
        {
            set { this.italic = value; }
        }

        public TextUnderlineType Underline
        {
            set { this.underline = value; }
        }

        public TextStrikethroughType StrikeType
        {
            set { this.strikeType = value; }
        }

        public ColorObject Color { get; private set; }

        /// <summary>
        /// Writes the run properties: what is set here, else what is set on the paragraph's font.
        /// </summary>
        internal T ToXml<T>(Font paragraph) where T : A.TextCharacterPropertiesType, new()
        {
            T properties = new T { Language = "en-US", Dirty = false };
            float? size = this.fontSize ?? paragraph.fontSize;
            if (size.HasValue)
            {
                properties.FontSize = (int)Math.Round(Math.Max(1, Math.Min(4000, size.Value)) * 100);
            }

            if ((this.bold ?? paragraph.bold) == true)
            {
                properties.Bold = true;
            }

            if ((this.italic ?? paragraph.italic) == true)
            {
                properties.Italic = true;
            }

            if ((this.underline ?? paragraph.underline) == TextUnderlineType.Single)
            {
                properties.Underline = A.TextUnderlineValues.Single;
            }

            if ((this.strikeType ?? paragraph.strikeType) == TextStrikethroughType.Single)
            {
                properties.Strike = A.TextStrikeValues.SingleStrike;
            }

            Color color = this.Color.SystemColor.IsEmpty ? paragraph.Color.SystemColor : this.Color.SystemColor;
            if (!color.IsEmpty)
            {
                A.RgbColorModelHex hex = new A.RgbColorModelHex { Val = SolidFill.Hex(color) };
                if (color.A < 255)
                {
                    hex.AppendChild(new A.Alpha { Val = (int)Math.Round(color.A / 255.0 * 100000) });
                }

                properties.AppendChild(new A.SolidFill(hex));
            }

            string name = this.fontName ?? paragraph.fontName;
            if (!string.IsNullOrEmpty(name))
            {
                properties.AppendChild(new A.LatinFont { Typeface = name });
                properties.AppendChild(new A.EastAsianFont { Typeface = name });
                properties.AppendChild(new A.ComplexScriptFont { Typeface = name });
            }

            return properties;
        }
    }

    /// <summary>
    /// Points to English Metric Units.
    /// </summary>
    internal static class Units
    {
        internal static int Emu(double points)
        {
            return (int)Math.Round(points * 12700);
        }
    }
}
