// Stand-in for the maker's spreadsheet library (Syncfusion.XlsIO): the cell range through which 001's
// ExcelWriterAdv and Base/Utils/ReportUtil write values, number formats, rich text, styles, borders and
// comments. Own code, written from those callers; hands on to ClosedXML.
namespace Syncfusion.XlsIO
{
    using System;
    using System.Drawing;

    /// <summary>
    /// A rectangular range of cells. Values set on it go to each of its cells; the getters read its top-left cell.
    /// </summary>
    public interface IRange
    {
        /// <summary>Gets the first row, from 1.</summary>
        int Row { get; }

        /// <summary>Gets the first column, from 1.</summary>
        int Column { get; }

        /// <summary>Gets the last row, from 1.</summary>
        int LastRow { get; }

        /// <summary>Gets the last column, from 1.</summary>
        int LastColumn { get; }

        /// <summary>Gets the sheet-qualified address, e.g. <c>Sheet1!A1:B2</c>.</summary>
        string Address { get; }

        /// <summary>Gets or sets the text. Setting a text that starts with the current one appends the rest,
        /// so the fonts already set on the text stay; another text or value takes the font of the text's first part.</summary>
        string Text { get; set; }

        /// <summary>Sets a number.</summary>
        double Number { set; }

        /// <summary>Sets a date and time.</summary>
        DateTime DateTime { set; }

        /// <summary>Sets a truth value.</summary>
        bool Boolean { set; }

        /// <summary>Sets the number format.</summary>
        string NumberFormat { set; }

        /// <summary>Sets whether text wraps in the cells.</summary>
        bool WrapText { set; }

        /// <summary>Gets the style of the cells.</summary>
        RangeStyle CellStyle { get; }

        /// <summary>Gets the rich text of the cells, to set fonts on parts of it.</summary>
        RichTextString RichText { get; }

        /// <summary>Gets the cell at (row, column) of the worksheet, counted from 1.</summary>
        IRange this[int row, int column] { get; }

        /// <summary>Gets the range from (row, column) to (lastRow, lastColumn) of the worksheet, counted from 1.</summary>
        IRange this[int row, int column, int lastRow, int lastColumn] { get; }

        /// <summary>Adds a comment to the top-left cell.</summary>
        /// <returns>The comment.</returns>
        IComment AddComment();

        /// <summary>Freezes the rows above and the columns left of the top-left cell.</summary>
        void FreezePanes();
    }

    /// <summary>
    /// The style of the cells of a range.
    /// </summary>
    public class RangeStyle
    {
        private readonly ClosedXML.Excel.IXLRange owner;

        internal RangeStyle(ClosedXML.Excel.IXLRange owner)
        {
            this.owner = owner;
            this.Borders = new Implementation.BordersImpl(owner);
        }

        /// <summary>Gets the borders of the cells.</summary>
        public IBorders Borders { get; private set; }

        /// <summary>Sets the solid fill colour.</summary>
        public Color Color
        {
            set { this.owner.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromColor(value); }
        }

        /// <summary>Sets the horizontal alignment.</summary>
        public ExcelHAlign HorizontalAlignment
        {
            set { this.owner.Style.Alignment.Horizontal = HAligns[(int)value]; }
        }

        /// <summary>Sets the vertical alignment.</summary>
        public ExcelVAlign VerticalAlignment
        {
            set { this.owner.Style.Alignment.Vertical = VAligns[(int)value]; }
        }

        /// <summary>Sets the text rotation: 0 to 90 turns it counter-clockwise, 91 to 180 clockwise by the value less 90.</summary>
        public int Rotation
        {
            set { this.owner.Style.Alignment.TextRotation = value; }
        }

        private static readonly ClosedXML.Excel.XLAlignmentHorizontalValues[] HAligns =
        {
            ClosedXML.Excel.XLAlignmentHorizontalValues.Left, ClosedXML.Excel.XLAlignmentHorizontalValues.Center,
            ClosedXML.Excel.XLAlignmentHorizontalValues.Right, ClosedXML.Excel.XLAlignmentHorizontalValues.Justify
        };

        private static readonly ClosedXML.Excel.XLAlignmentVerticalValues[] VAligns =
        {
            ClosedXML.Excel.XLAlignmentVerticalValues.Top, ClosedXML.Excel.XLAlignmentVerticalValues.Center,
            ClosedXML.Excel.XLAlignmentVerticalValues.Bottom
        };
    }

    /// <summary>
    /// The borders of the cells of a range, by edge.
    /// </summary>
    public interface IBorders
    {
        /// <summary>Gets the border of one edge of each cell.</summary>
        /// <param name="index">Edge.</param>
        Border this[ExcelBordersIndex index] { get; }
    }

    /// <summary>
    /// The border of one edge of the cells of a range.
    /// </summary>
    public class Border
    {
        private readonly ClosedXML.Excel.IXLRange owner;
        private readonly ExcelBordersIndex index;

        internal Border(ClosedXML.Excel.IXLRange owner, ExcelBordersIndex index)
        {
            this.owner = owner;
            this.index = index;
        }

        /// <summary>Sets the line style.</summary>
        public ExcelLineStyle LineStyle
        {
            set
            {
                ClosedXML.Excel.IXLBorder border = this.owner.Style.Border;
                ClosedXML.Excel.XLBorderStyleValues style = LineStyles[(int)value];
                switch (this.index)
                {
                    case ExcelBordersIndex.EdgeLeft: border.LeftBorder = style; break;
                    case ExcelBordersIndex.EdgeRight: border.RightBorder = style; break;
                    case ExcelBordersIndex.EdgeTop: border.TopBorder = style; break;
                    case ExcelBordersIndex.EdgeBottom: border.BottomBorder = style; break;
                    default:
                        border.DiagonalBorder = style;
                        if (this.index == ExcelBordersIndex.DiagonalUp)
                        {
                            border.DiagonalUp = value != ExcelLineStyle.None;
                        }
                        else
                        {
                            border.DiagonalDown = value != ExcelLineStyle.None;
                        }

                        break;
                }
            }
        }

        /// <summary>Sets the line colour.</summary>
        public Color ColorRGB
        {
            set
            {
                ClosedXML.Excel.IXLBorder border = this.owner.Style.Border;
                ClosedXML.Excel.XLColor color = ClosedXML.Excel.XLColor.FromColor(value);
                switch (this.index)
                {
                    case ExcelBordersIndex.EdgeLeft: border.LeftBorderColor = color; break;
                    case ExcelBordersIndex.EdgeRight: border.RightBorderColor = color; break;
                    case ExcelBordersIndex.EdgeTop: border.TopBorderColor = color; break;
                    case ExcelBordersIndex.EdgeBottom: border.BottomBorderColor = color; break;
                    default: border.DiagonalBorderColor = color; break;
                }
            }
        }

        private static readonly ClosedXML.Excel.XLBorderStyleValues[] LineStyles =
        {
            ClosedXML.Excel.XLBorderStyleValues.None, ClosedXML.Excel.XLBorderStyleValues.Thin,
            ClosedXML.Excel.XLBorderStyleValues.Medium, ClosedXML.Excel.XLBorderStyleValues.Dashed,
            ClosedXML.Excel.XLBorderStyleValues.Dotted, ClosedXML.Excel.XLBorderStyleValues.Thick,
            ClosedXML.Excel.XLBorderStyleValues.Double, ClosedXML.Excel.XLBorderStyleValues.MediumDashed,
            ClosedXML.Excel.XLBorderStyleValues.DashDot, ClosedXML.Excel.XLBorderStyleValues.MediumDashDot,
            ClosedXML.Excel.XLBorderStyleValues.DashDotDot, ClosedXML.Excel.XLBorderStyleValues.MediumDashDotDot
        };
    }

    /// <summary>
    /// The rich text of the cells of a range.
    /// </summary>
    public class RichTextString
    {
        private readonly ClosedXML.Excel.IXLRange range;

        internal RichTextString(ClosedXML.Excel.IXLRange range)
        {
            this.range = range;
        }

        /// <summary>
        /// Sets a font on the characters from <paramref name="start"/> to <paramref name="end"/> (both included, from 0)
        /// of each cell's text; an end past the text stops at its last character.
        /// </summary>
        /// <param name="start">Index of the first character.</param>
        /// <param name="end">Index of the last character.</param>
        /// <param name="font">Font to set.</param>
        public void SetFont(int start, int end, IFont font)
        {
            foreach (ClosedXML.Excel.IXLCell cell in this.range.Cells())
            {
                if (!cell.HasRichText && cell.DataType != ClosedXML.Excel.XLDataType.Text)
                {
                    ((Implementation.FontImpl)font).ApplyTo(cell.Style.Font);
                    continue;
                }

                ClosedXML.Excel.IXLRichText text = cell.GetRichText();
                int first = Math.Max(0, start);
                int last = Math.Min(end, text.Length - 1);
                if (last < first)
                {
                    continue;
                }

                foreach (ClosedXML.Excel.IXLRichString part in text.Substring(first, last - first + 1))
                {
                    ((Implementation.FontImpl)font).ApplyTo(part);
                }
            }
        }
    }

    /// <summary>
    /// A font for cell text; only what is set on it is applied.
    /// </summary>
    public interface IFont
    {
        /// <summary>Sets bold.</summary>
        bool Bold { set; }

        /// <summary>Sets italic.</summary>
        bool Italic { set; }

        /// <summary>Sets the underline.</summary>
        ExcelUnderline Underline { set; }

        /// <summary>Sets strike-through.</summary>
        bool Strikethrough { set; }

        /// <summary>Sets the size in points.</summary>
        double Size { set; }

        /// <summary>Sets the font family name.</summary>
        string FontName { set; }

        /// <summary>Sets the colour.</summary>
        Color RGBColor { set; }
    }

    /// <summary>
    /// A comment on a cell.
    /// </summary>
    public interface IComment
    {
        /// <summary>Sets the text.</summary>
        string Text { set; }

        /// <summary>Sets whether the comment box sizes itself to the text.</summary>
        bool AutoSize { set; }
    }
}

namespace Syncfusion.XlsIO.Implementation
{
    using System;
    using System.Drawing;
    using ClosedXML.Excel;

    internal class RangeImpl : IRange
    {
        private readonly IXLWorksheet sheet;

        internal RangeImpl(IXLWorksheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            this.sheet = sheet;
            this.Range = sheet.Range(row, column, lastRow, lastColumn);
        }

        internal IXLRange Range { get; private set; }

        internal IXLCell FirstCell
        {
            get { return this.Range.FirstCell(); }
        }

        public int Row
        {
            get { return this.Range.RangeAddress.FirstAddress.RowNumber; }
        }

        public int Column
        {
            get { return this.Range.RangeAddress.FirstAddress.ColumnNumber; }
        }

        public int LastRow
        {
            get { return this.Range.RangeAddress.LastAddress.RowNumber; }
        }

        public int LastColumn
        {
            get { return this.Range.RangeAddress.LastAddress.ColumnNumber; }
        }

        public string Address
        {
            get { return this.Range.RangeAddress.ToString(XLReferenceStyle.A1, true); }
        }

        public string Text
        {
            get
            {
                IXLCell cell = this.FirstCell;
                return cell.HasRichText ? cell.GetRichText().Text : cell.GetFormattedString();
            }

            set
            {
                foreach (IXLCell cell in this.Range.Cells())
                {
                    if (cell.HasRichText && value != null)
                    {
                        IXLRichText text = cell.GetRichText();
                        string current = text.Text;
                        if (current.Length > 0 && value.StartsWith(current, StringComparison.Ordinal))
                        {
                            if (value.Length > current.Length)
                            {
                                text.AddText(value.Substring(current.Length));
                            }

                            continue;
                        }
                    }

                    KeepFont(cell);
                    cell.Value = value == null ? Blank.Value : (XLCellValue)value;
                }
            }
        }

        public double Number
        {
            set { this.SetValue(value); }
        }

        public DateTime DateTime
        {
            set { this.SetValue(value); }
        }

        public bool Boolean
        {
            set { this.SetValue(value); }
        }

        public string NumberFormat
        {
            set { this.Range.Style.NumberFormat.Format = value; }
        }

        public bool WrapText
        {
            set { this.Range.Style.Alignment.WrapText = value; }
        }

        public RangeStyle CellStyle
        {
            get { return new RangeStyle(this.Range); }
        }

        public RichTextString RichText
        {
            get { return new RichTextString(this.Range); }
        }

        public IRange this[int row, int column]
        {
            get { return new RangeImpl(this.sheet, row, column, row, column); }
        }

        public IRange this[int row, int column, int lastRow, int lastColumn]
        {
            get { return new RangeImpl(this.sheet, row, column, lastRow, lastColumn); }
        }

        public IComment AddComment()
        {
            IXLCell cell = this.FirstCell;
            return new CommentImpl(cell.HasComment ? cell.GetComment() : cell.CreateComment());
        }

        public void FreezePanes()
        {
            this.sheet.SheetView.FreezeRows(this.Row - 1);
            this.sheet.SheetView.FreezeColumns(this.Column - 1);
        }

        /// <summary>
        /// Sets a value that is not text, keeping the cell's number format.
        /// </summary>
        private void SetValue(XLCellValue value)
        {
            foreach (IXLCell cell in this.Range.Cells())
            {
                string format = cell.Style.NumberFormat.Format;
                KeepFont(cell);
                cell.Value = value;
                if (!string.IsNullOrEmpty(format))
                {
                    cell.Style.NumberFormat.Format = format;
                }
            }
        }

        /// <summary>
        /// Before a new value replaces a cell's rich text, the font of its first part becomes the cell's font.
        /// </summary>
        private static void KeepFont(IXLCell cell)
        {
            if (cell.HasRichText)
            {
                foreach (IXLRichString part in cell.GetRichText())
                {
                    CopyFont(part, cell.Style.Font);
                    break;
                }
            }
        }

        private static void CopyFont(IXLFontBase from, IXLFontBase to)
        {
            to.Bold = from.Bold;
            to.Italic = from.Italic;
            to.Underline = from.Underline;
            to.Strikethrough = from.Strikethrough;
            to.FontSize = from.FontSize;
            to.FontName = from.FontName;
            to.FontColor = from.FontColor;
        }
    }

    internal class BordersImpl : IBorders
    {
        private readonly IXLRange owner;

        internal BordersImpl(IXLRange owner)
        {
            this.owner = owner;
        }

        public Border this[ExcelBordersIndex index]
        {
            get { return new Border(this.owner, index); }
        }
    }

    internal class FontImpl : IFont
    {
        private bool? bold;
        private bool? italic;
        private ExcelUnderline? underline;
        private bool? strikethrough;
        private double? size;
        private string fontName;
        private Color? color;

        public bool Bold
        {
            set { this.bold = value; }
        }

        public bool Italic
        {
            set { this.italic = value; }
        }

        public ExcelUnderline Underline
        {
            set { this.underline = value; }
        }

        public bool Strikethrough
        {
            set { this.strikethrough = value; }
        }

        public double Size
        {
            set { this.size = value; }
        }

        public string FontName
        {
            set { this.fontName = value; }
        }

        public Color RGBColor
        {
            set { this.color = value; }
        }

        internal void ApplyTo(IXLFontBase font)
        {
            if (this.bold.HasValue)
            {
                font.Bold = this.bold.Value;
            }

            if (this.italic.HasValue)
            {
                font.Italic = this.italic.Value;
            }

            if (this.underline.HasValue)
            {
                font.Underline = this.underline.Value == ExcelUnderline.Single ? XLFontUnderlineValues.Single : XLFontUnderlineValues.None;
            }

            if (this.strikethrough.HasValue)
            {
                font.Strikethrough = this.strikethrough.Value;
            }

            if (this.size.HasValue && this.size.Value > 0)
            {
                font.FontSize = this.size.Value;
            }

            if (!string.IsNullOrEmpty(this.fontName))
            {
                font.FontName = this.fontName;
            }

            if (this.color.HasValue)
            {
                font.FontColor = XLColor.FromColor(this.color.Value);
            }
        }
    }

    internal class CommentImpl : IComment
    {
        private readonly IXLComment comment;

        internal CommentImpl(IXLComment comment)
        {
            this.comment = comment;
        }

        public string Text
        {
            set
            {
                this.comment.ClearText();
                this.comment.AddText(value ?? string.Empty);
            }
        }

        public bool AutoSize
        {
            set { this.comment.Style.Alignment.AutomaticSize = value; }
        }
    }
}
