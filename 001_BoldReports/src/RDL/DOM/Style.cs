/*
 * The style of a report item or of one of its parts: borders, background, font, text layout and
 * padding. The reading constructor moves to each child of the Style element in turn and keeps the
 * ones it knows; values that may be expressions in the schema are kept as text, lengths as Size.
 * WriteElement writes a Style element holding only the values that are set, so a style read from
 * XML writes back the same children.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Contains information about the style of a report item.
    /// </summary>
    public class Style : IReportClone
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Style class.
        /// </summary>
        public Style()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Style class from the Style element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer positioned on the Style start tag.</param>
        public Style(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Style"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Border"))
                    this.Border = new Border(serializer);
                else if (serializer.IsElement("TopBorder"))
                    this.TopBorder = new TopBorder(serializer);
                else if (serializer.IsElement("BottomBorder"))
                    this.BottomBorder = new BottomBorder(serializer);
                else if (serializer.IsElement("LeftBorder"))
                    this.LeftBorder = new LeftBorder(serializer);
                else if (serializer.IsElement("RightBorder"))
                    this.RightBorder = new RightBorder(serializer);
                else if (serializer.IsValueElement("BackgroundColor"))
                    this.BackgroundColor = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("BackgroundGradientType"))
                    this.BackgroundGradientType = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("BackgroundGradientEndColor"))
                    this.BackgroundGradientEndColor = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("BackgroundHatchType"))
                    this.BackgroundHatchType = serializer.ReadValueElementValue();
                else if (serializer.IsElement("BackgroundImage"))
                    this.BackgroundImage = new BackgroundImage(serializer);
                else if (serializer.IsValueElement("FontStyle"))
                    this.FontStyle = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("FontFamily"))
                    this.FontFamily = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("FontSize"))
                    this.FontSize = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("FontWeight"))
                    this.FontWeight = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Format"))
                    this.Format = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("TextDecoration"))
                    this.TextDecoration = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("TextAlign"))
                    this.TextAlign = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("VerticalAlign"))
                    this.VerticalAlign = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Color"))
                    this.Color = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("PaddingLeft"))
                    this.PaddingLeft = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("PaddingRight"))
                    this.PaddingRight = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("PaddingTop"))
                    this.PaddingTop = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("PaddingBottom"))
                    this.PaddingBottom = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("LineHeight"))
                    this.LineHeight = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("Direction"))
                    this.Direction = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("WritingMode"))
                    this.WritingMode = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Language"))
                    this.Language = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("UnicodeBiDi"))
                    this.UnicodeBiDi = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Calendar"))
                    this.Calendar = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("NumeralLanguage"))
                    this.NumeralLanguage = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("NumeralVariant"))
                    this.NumeralVariant = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("TextEffect"))
                    this.TextEffect = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("ShadowColor"))
                    this.ShadowColor = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("ShadowOffset"))
                    this.ShadowOffset = new Size(serializer.ReadValueElementValue());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the default border of all four sides.
        /// </summary>
        public Border Border { get; set; }

        /// <summary>
        /// Gets or sets the top border, which overrides Border for that side.
        /// </summary>
        public TopBorder TopBorder { get; set; }

        /// <summary>
        /// Gets or sets the bottom border, which overrides Border for that side.
        /// </summary>
        public BottomBorder BottomBorder { get; set; }

        /// <summary>
        /// Gets or sets the left border, which overrides Border for that side.
        /// </summary>
        public LeftBorder LeftBorder { get; set; }

        /// <summary>
        /// Gets or sets the right border, which overrides Border for that side.
        /// </summary>
        public RightBorder RightBorder { get; set; }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the background gradient type.
        /// </summary>
        public string BackgroundGradientType { get; set; }

        /// <summary>
        /// Gets or sets the end color of the background gradient.
        /// </summary>
        public string BackgroundGradientEndColor { get; set; }

        /// <summary>
        /// Gets or sets the background hatch type.
        /// </summary>
        public string BackgroundHatchType { get; set; }

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        public BackgroundImage BackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets the font style (Normal or Italic).
        /// </summary>
        public string FontStyle { get; set; }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        public string FontFamily { get; set; }

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        public Size FontSize { get; set; }

        /// <summary>
        /// Gets or sets the font weight.
        /// </summary>
        public string FontWeight { get; set; }

        /// <summary>
        /// Gets or sets the format string of values.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets the text decoration.
        /// </summary>
        public string TextDecoration { get; set; }

        /// <summary>
        /// Gets or sets the horizontal alignment of text.
        /// </summary>
        public string TextAlign { get; set; }

        /// <summary>
        /// Gets or sets the vertical alignment of text.
        /// </summary>
        public string VerticalAlign { get; set; }

        /// <summary>
        /// Gets or sets the foreground color.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the left padding.
        /// </summary>
        public Size PaddingLeft { get; set; }

        /// <summary>
        /// Gets or sets the right padding.
        /// </summary>
        public Size PaddingRight { get; set; }

        /// <summary>
        /// Gets or sets the top padding.
        /// </summary>
        public Size PaddingTop { get; set; }

        /// <summary>
        /// Gets or sets the bottom padding.
        /// </summary>
        public Size PaddingBottom { get; set; }

        /// <summary>
        /// Gets or sets the height of a line of text.
        /// </summary>
        public Size LineHeight { get; set; }

        /// <summary>
        /// Gets or sets the direction of text (LTR or RTL).
        /// </summary>
        public string Direction { get; set; }

        /// <summary>
        /// Gets or sets whether text is written horizontally or vertically.
        /// </summary>
        public string WritingMode { get; set; }

        /// <summary>
        /// Gets or sets the language of the text.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the level of embedding of bidirectional text.
        /// </summary>
        public string UnicodeBiDi { get; set; }

        /// <summary>
        /// Gets or sets the calendar used to format dates.
        /// </summary>
        public string Calendar { get; set; }

        /// <summary>
        /// Gets or sets the language of numbers.
        /// </summary>
        public string NumeralLanguage { get; set; }

        /// <summary>
        /// Gets or sets the variant of digits.
        /// </summary>
        public string NumeralVariant { get; set; }

        /// <summary>
        /// Gets or sets the text effect of chart and gauge text.
        /// </summary>
        public string TextEffect { get; set; }

        /// <summary>
        /// Gets or sets the shadow color of chart, gauge and map parts.
        /// </summary>
        public string ShadowColor { get; set; }

        /// <summary>
        /// Gets or sets the shadow offset of chart, gauge and map parts.
        /// </summary>
        public Size ShadowOffset { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the Style element with the values that are set.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Style");
            if (this.Border != null)
                this.Border.WriteElement(serializer);
            if (this.TopBorder != null)
                this.TopBorder.WriteElement(serializer);
            if (this.BottomBorder != null)
                this.BottomBorder.WriteElement(serializer);
            if (this.LeftBorder != null)
                this.LeftBorder.WriteElement(serializer);
            if (this.RightBorder != null)
                this.RightBorder.WriteElement(serializer);
            WriteValue(serializer, "BackgroundColor", this.BackgroundColor);
            WriteValue(serializer, "BackgroundGradientType", this.BackgroundGradientType);
            WriteValue(serializer, "BackgroundGradientEndColor", this.BackgroundGradientEndColor);
            WriteValue(serializer, "BackgroundHatchType", this.BackgroundHatchType);
            if (this.BackgroundImage != null)
                this.BackgroundImage.WriteElement(serializer);
            WriteValue(serializer, "FontStyle", this.FontStyle);
            WriteValue(serializer, "FontFamily", this.FontFamily);
            WriteSize(serializer, "FontSize", this.FontSize);
            WriteValue(serializer, "FontWeight", this.FontWeight);
            WriteValue(serializer, "Format", this.Format);
            WriteValue(serializer, "TextDecoration", this.TextDecoration);
            WriteValue(serializer, "TextAlign", this.TextAlign);
            WriteValue(serializer, "VerticalAlign", this.VerticalAlign);
            WriteValue(serializer, "Color", this.Color);
            WriteSize(serializer, "PaddingLeft", this.PaddingLeft);
            WriteSize(serializer, "PaddingRight", this.PaddingRight);
            WriteSize(serializer, "PaddingTop", this.PaddingTop);
            WriteSize(serializer, "PaddingBottom", this.PaddingBottom);
            WriteSize(serializer, "LineHeight", this.LineHeight);
            WriteValue(serializer, "Direction", this.Direction);
            WriteValue(serializer, "WritingMode", this.WritingMode);
            WriteValue(serializer, "Language", this.Language);
            WriteValue(serializer, "UnicodeBiDi", this.UnicodeBiDi);
            WriteValue(serializer, "Calendar", this.Calendar);
            WriteValue(serializer, "NumeralLanguage", this.NumeralLanguage);
            WriteValue(serializer, "NumeralVariant", this.NumeralVariant);
            WriteValue(serializer, "TextEffect", this.TextEffect);
            WriteValue(serializer, "ShadowColor", this.ShadowColor);
            WriteSize(serializer, "ShadowOffset", this.ShadowOffset);
            serializer.WriteEndElement();
        }

        private static void WriteValue(ReportSerializer serializer, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                serializer.WriteElementString(name, value);
        }

        private static void WriteSize(ReportSerializer serializer, string name, Size value)
        {
            if (value != null && !string.IsNullOrEmpty(value.size))
                serializer.WriteElementString(name, ReportUtil.GetSizeString(value));
        }

        /// <summary>
        /// Returns a copy of this style whose borders, sizes and background image are copies too.
        /// </summary>
        public object Clone()
        {
            Style style = (Style)this.MemberwiseClone();
            style.Border = CopyBorder(this.Border);
            style.TopBorder = CopyBorder(this.TopBorder);
            style.BottomBorder = CopyBorder(this.BottomBorder);
            style.LeftBorder = CopyBorder(this.LeftBorder);
            style.RightBorder = CopyBorder(this.RightBorder);
            style.BackgroundImage = this.BackgroundImage != null ? (BackgroundImage)this.BackgroundImage.Clone() : null;
            style.FontSize = this.FontSize != null ? (Size)this.FontSize.Clone() : null;
            style.PaddingLeft = this.PaddingLeft != null ? (Size)this.PaddingLeft.Clone() : null;
            style.PaddingRight = this.PaddingRight != null ? (Size)this.PaddingRight.Clone() : null;
            style.PaddingTop = this.PaddingTop != null ? (Size)this.PaddingTop.Clone() : null;
            style.PaddingBottom = this.PaddingBottom != null ? (Size)this.PaddingBottom.Clone() : null;
            style.LineHeight = this.LineHeight != null ? (Size)this.LineHeight.Clone() : null;
            style.ShadowOffset = this.ShadowOffset != null ? (Size)this.ShadowOffset.Clone() : null;
            return style;
        }

        private static T CopyBorder<T>(T border) where T : SideBorder, new()
        {
            if (border == null)
                return null;
            T copy = new T();
            copy.Color = border.Color;
            copy.Style = border.Style;
            copy.Width = border.Width != null ? (Size)border.Width.Clone() : null;
            return copy;
        }

        #endregion
    }
}
