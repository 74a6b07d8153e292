// Stand-in for the maker's spreadsheet library (Syncfusion.XlsIO): the worksheet that 001's ExcelWriterAdv
// lays a report page out on (cell ranges, merges, column widths, row heights, pictures, hyperlinks,
// page setup) and that Base/Utils/ReportUtil writes raw data and a table to. Own code, written from those
// callers; hands on to ClosedXML.
namespace Syncfusion.XlsIO
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using ClosedXML.Excel;
    using Syncfusion.XlsIO.Implementation;
    using Syncfusion.XlsIO.Implementation.Shapes;

    /// <summary>
    /// A worksheet of a workbook.
    /// </summary>
    public interface IWorksheet
    {
        /// <summary>
        /// Gets the worksheet name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the cells of the worksheet; its indexers give ranges by row and column (from 1).
        /// </summary>
        IRange Range { get; }

        /// <summary>
        /// Gets the range from (row, column) to (lastRow, lastColumn), counted from 1.
        /// </summary>
        IRange this[int row, int column, int lastRow, int lastColumn] { get; }

        /// <summary>
        /// Gets the hyperlinks of the worksheet.
        /// </summary>
        HyperLinkCollection HyperLinks { get; }

        /// <summary>
        /// Gets the tables of the worksheet.
        /// </summary>
        ListObjectCollection ListObjects { get; }

        /// <summary>
        /// Converts a column width, in characters of the default font, to pixels.
        /// </summary>
        /// <param name="width">Column width in characters.</param>
        /// <returns>Width in pixels.</returns>
        int ColumnWidthToPixels(double width);
    }

    /// <summary>
    /// The hyperlinks of a worksheet.
    /// </summary>
    public class HyperLinkCollection
    {
        internal HyperLinkCollection()
        {
        }

        /// <summary>
        /// Adds a hyperlink to the top-left cell of a range; its type and address are set afterwards.
        /// </summary>
        /// <param name="range">Range the link is on.</param>
        /// <returns>The new hyperlink.</returns>
        public IHyperLink Add(IRange range)
        {
            return new HyperLinkImpl(((RangeImpl)range).FirstCell);
        }

        /// <summary>
        /// Adds a hyperlink for a picture, on the cell its top-left corner lies in.
        /// </summary>
        /// <param name="shape">Picture the link is for.</param>
        /// <returns>The new hyperlink.</returns>
        public IHyperLink Add(IShape shape)
        {
            return new HyperLinkImpl(((PictureShape)shape).Picture.TopLeftCell);
        }
    }

    /// <summary>
    /// A hyperlink on a cell.
    /// </summary>
    public interface IHyperLink
    {
        /// <summary>
        /// Sets whether the address is a URL or a place in this workbook.
        /// </summary>
        ExcelHyperLinkType Type { set; }

        /// <summary>
        /// Sets the URL, or the sheet-qualified cell address for a link inside the workbook.
        /// </summary>
        string Address { set; }
    }

    /// <summary>
    /// The tables (list objects) of a worksheet.
    /// </summary>
    public class ListObjectCollection
    {
        private readonly IXLWorksheet sheet;

        internal ListObjectCollection(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Makes a range a table whose first row holds the column names.
        /// </summary>
        /// <param name="name">Table name; characters a table name cannot hold become '_'.</param>
        /// <param name="range">Range of the table.</param>
        public void Create(string name, IRange range)
        {
            ((RangeImpl)range).Range.CreateTable(TableName(this.sheet.Workbook, name));
        }

        private static string TableName(IXLWorkbook book, string name)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in name ?? string.Empty)
            {
                builder.Append(char.IsLetterOrDigit(c) || c == '_' || c == '.' ? c : '_');
            }

            if (builder.Length == 0 || !(char.IsLetter(builder[0]) || builder[0] == '_'))
            {
                builder.Insert(0, '_');
            }

            string result = builder.ToString();
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (IXLWorksheet worksheet in book.Worksheets)
            {
                foreach (IXLTable table in worksheet.Tables)
                {
                    names.Add(table.Name);
                }
            }

            string unique = result;
            for (int i = 2; names.Contains(unique); i++)
            {
                unique = result + "_" + i;
            }

            return unique;
        }
    }
}

namespace Syncfusion.XlsIO.Implementation
{
    using System;
    using System.IO;
    using ClosedXML.Excel;
    using Syncfusion.XlsIO.Implementation.Shapes;

    /// <summary>
    /// A worksheet, with the layout members the Excel writer uses beside those of <see cref="IWorksheet"/>.
    /// </summary>
    public class WorksheetImpl : IWorksheet
    {
        /// <summary>Width in pixels of a digit of the default font (Calibri 11).</summary>
        private const int MaxDigitWidth = 7;

        private readonly IXLWorksheet sheet;

        internal WorksheetImpl(IXLWorksheet sheet)
        {
            this.sheet = sheet;
            this.Range = new RangeImpl(sheet, 1, 1, 1, 1);
            this.HyperLinks = new HyperLinkCollection();
            this.ListObjects = new ListObjectCollection(sheet);
            this.MergeCells = new MergeCellCollection(sheet);
            this.PageSetup = new PageSetup(sheet);
            this.Pictures = new PictureCollection(sheet);
        }

        /// <inheritdoc/>
        public string Name
        {
            get { return this.sheet.Name; }
            set { this.sheet.Name = value; }
        }

        /// <inheritdoc/>
        public IRange Range { get; private set; }

        /// <inheritdoc/>
        public IRange this[int row, int column, int lastRow, int lastColumn]
        {
            get { return new RangeImpl(this.sheet, row, column, lastRow, lastColumn); }
        }

        /// <inheritdoc/>
        public HyperLinkCollection HyperLinks { get; private set; }

        /// <inheritdoc/>
        public ListObjectCollection ListObjects { get; private set; }

        /// <summary>
        /// Sets whether the grid lines show.
        /// </summary>
        public bool IsGridLinesVisible
        {
            set { this.sheet.ShowGridLines = value; }
        }

        /// <summary>
        /// Gets the merged areas of the worksheet.
        /// </summary>
        public MergeCellCollection MergeCells { get; private set; }

        /// <summary>
        /// Gets the print settings of the worksheet.
        /// </summary>
        public PageSetup PageSetup { get; private set; }

        /// <summary>
        /// Gets the pictures of the worksheet.
        /// </summary>
        public PictureCollection Pictures { get; private set; }

        /// <inheritdoc/>
        public int ColumnWidthToPixels(double width)
        {
            return (int)Math.Truncate((256 * width + Math.Truncate(128.0 / MaxDigitWidth)) / 256 * MaxDigitWidth);
        }

        /// <summary>
        /// Sets the width of a column in pixels.
        /// </summary>
        /// <param name="column">Column number, from 1.</param>
        /// <param name="pixels">Width in pixels.</param>
        public void SetColumnWidthInPixels(int column, int pixels)
        {
            this.sheet.Column(column).Width = (double)pixels / MaxDigitWidth;
        }

        /// <summary>
        /// Sets the height of a row in points.
        /// </summary>
        /// <param name="row">Row number, from 1.</param>
        /// <param name="height">Height in points.</param>
        public void SetRowHeight(int row, double height)
        {
            this.sheet.Row(row).Height = height;
        }

        /// <summary>
        /// Sets the height of a row in pixels.
        /// </summary>
        /// <param name="row">Row number, from 1.</param>
        /// <param name="pixels">Height in pixels.</param>
        public void SetRowHeightInPixels(int row, double pixels)
        {
            this.sheet.Row(row).Height = pixels * 0.75;
        }
    }

    /// <summary>
    /// The merged areas of a worksheet.
    /// </summary>
    public class MergeCellCollection
    {
        private readonly IXLWorksheet sheet;

        internal MergeCellCollection(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Merges the cells of an area given by rows and columns counted from 0; merged areas it overlaps are undone.
        /// </summary>
        /// <param name="firstRow">First row, from 0.</param>
        /// <param name="lastRow">Last row, from 0.</param>
        /// <param name="firstColumn">First column, from 0.</param>
        /// <param name="lastColumn">Last column, from 0.</param>
        /// <param name="operation">What becomes of the values of the covered cells.</param>
        public void AddMerge(int firstRow, int lastRow, int firstColumn, int lastColumn, ExcelMergeOperation operation)
        {
            this.sheet.Range(firstRow + 1, firstColumn + 1, lastRow + 1, lastColumn + 1).Merge();
        }
    }

    /// <summary>
    /// Print settings of a worksheet.
    /// </summary>
    public class PageSetup
    {
        private readonly IXLWorksheet sheet;
        private int fitToPagesTall;
        private int fitToPagesWide;
        private bool isFitToPage;

        internal PageSetup(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Sets how many pages tall the sheet prints on when <see cref="IsFitToPage"/> (0: as many as needed).
        /// </summary>
        public int FitToPagesTall
        {
            set { this.fitToPagesTall = value; this.Apply(); }
        }

        /// <summary>
        /// Sets how many pages wide the sheet prints on when <see cref="IsFitToPage"/> (0: as many as needed).
        /// </summary>
        public int FitToPagesWide
        {
            set { this.fitToPagesWide = value; this.Apply(); }
        }

        /// <summary>
        /// Sets whether the sheet is scaled to print on the given number of pages.
        /// </summary>
        public bool IsFitToPage
        {
            set { this.isFitToPage = value; this.Apply(); }
        }

        private void Apply()
        {
            if (this.isFitToPage && (this.fitToPagesWide > 0 || this.fitToPagesTall > 0))
            {
                this.sheet.PageSetup.FitToPages(this.fitToPagesWide, this.fitToPagesTall);
            }
        }
    }

    /// <summary>
    /// The pictures of a worksheet.
    /// </summary>
    public class PictureCollection
    {
        private readonly IXLWorksheet sheet;

        internal PictureCollection(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Adds a picture whose top-left corner lies at a cell, at the image's own size.
        /// </summary>
        /// <param name="topRow">Row, from 1.</param>
        /// <param name="leftColumn">Column, from 1.</param>
        /// <param name="image">Image data (PNG, JPEG, GIF, BMP, TIFF, EMF or WMF).</param>
        /// <returns>The picture.</returns>
        public IPictureShape AddPicture(int topRow, int leftColumn, Stream image)
        {
            if (image.CanSeek)
            {
                image.Position = 0;
            }

            return new PictureShape(this.sheet.AddPicture(image).MoveTo(this.sheet.Cell(topRow, leftColumn)));
        }
    }

    internal class HyperLinkImpl : IHyperLink
    {
        private readonly IXLCell cell;
        private ExcelHyperLinkType type;
        private string address;

        internal HyperLinkImpl(IXLCell cell)
        {
            this.cell = cell;
        }

        public ExcelHyperLinkType Type
        {
            set { this.type = value; this.Apply(); }
        }

        public string Address
        {
            set { this.address = value; this.Apply(); }
        }

        private void Apply()
        {
            if (string.IsNullOrEmpty(this.address))
            {
                return;
            }

            if (this.type == ExcelHyperLinkType.Workbook)
            {
                this.cell.SetHyperlink(new XLHyperlink(this.address));
                return;
            }

            Uri uri;
            if (!Uri.TryCreate(this.address, UriKind.RelativeOrAbsolute, out uri))
            {
                uri = new Uri(Uri.EscapeUriString(this.address), UriKind.RelativeOrAbsolute);
            }

            this.cell.SetHyperlink(new XLHyperlink(uri));
        }
    }
}
