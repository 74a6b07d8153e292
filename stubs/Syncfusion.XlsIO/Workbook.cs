// Stand-in for the maker's spreadsheet library (Syncfusion.XlsIO): the workbook that 001's ExcelWriterAdv
// fills and saves (as .xlsx, or as CSV for the CSV export) and that Base/Utils/ReportUtil adds the raw-data
// sheets to. Own code, written from those callers; hands on to ClosedXML.
namespace Syncfusion.XlsIO
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Web;
    using ClosedXML.Excel;
    using Syncfusion.XlsIO.Implementation;

    /// <summary>
    /// A workbook: worksheets, fonts, document properties, and saving.
    /// </summary>
    public interface IWorkbook
    {
        /// <summary>
        /// Gets the built-in document properties.
        /// </summary>
        BuiltInDocumentProperties BuiltInDocumentProperties { get; }

        /// <summary>
        /// Gets the custom document properties.
        /// </summary>
        CustomDocumentProperties CustomDocumentProperties { get; }

        /// <summary>
        /// Sets the file format the workbook is meant for (kept; the stand-in always writes .xlsx).
        /// </summary>
        ExcelVersion Version { set; }

        /// <summary>
        /// Gets the worksheets.
        /// </summary>
        WorksheetCollection Worksheets { get; }

        /// <summary>
        /// Creates a font to apply to cell text.
        /// </summary>
        /// <returns>The new font, with nothing set.</returns>
        IFont CreateFont();

        /// <summary>
        /// Saves the workbook as .xlsx.
        /// </summary>
        /// <param name="stream">Stream to write to.</param>
        void SaveAs(Stream stream);

        /// <summary>
        /// Saves the cells of every worksheet as CSV in UTF-8.
        /// </summary>
        /// <param name="stream">Stream to write to.</param>
        /// <param name="separator">Text between two values of a record.</param>
        void SaveAs(Stream stream, string separator);

        /// <summary>
        /// Saves the cells of every worksheet as CSV.
        /// </summary>
        /// <param name="stream">Stream to write to.</param>
        /// <param name="separator">Text between two values of a record.</param>
        /// <param name="encoding">Encoding of the text.</param>
        void SaveAs(Stream stream, string separator, Encoding encoding);

        /// <summary>
        /// Writes the workbook as .xlsx to an HTTP response.
        /// </summary>
        void SaveAs(string fileName, HttpResponse response, ExcelDownloadType downloadType);

        /// <summary>
        /// Writes the workbook as .xlsx to an HTTP response.
        /// </summary>
        void SaveAs(string fileName, ExcelSaveType saveType, HttpResponse response, ExcelDownloadType downloadType, ExcelHttpContentType contentType);

        /// <summary>
        /// Writes the cells as CSV in UTF-8 to an HTTP response.
        /// </summary>
        void SaveAs(string fileName, string separator, HttpResponse response, ExcelDownloadType downloadType, ExcelHttpContentType contentType);

        /// <summary>
        /// Writes the cells as CSV to an HTTP response.
        /// </summary>
        void SaveAs(string fileName, string separator, HttpResponse response, ExcelDownloadType downloadType, ExcelHttpContentType contentType, Encoding encoding);

        /// <summary>
        /// Releases the workbook.
        /// </summary>
        /// <param name="saveChanges">Unused: the workbook has no file of its own to save to.</param>
        void Close(bool saveChanges);
    }

    /// <summary>
    /// Built-in document properties of a workbook.
    /// </summary>
    public class BuiltInDocumentProperties
    {
        private readonly XLWorkbook book;

        internal BuiltInDocumentProperties(XLWorkbook book)
        {
            this.book = book;
        }

        /// <summary>
        /// Gets or sets the name of the application that made the workbook (kept; ClosedXML writes its own).
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Sets the comments of the workbook.
        /// </summary>
        public string Comments
        {
            set { this.book.Properties.Comments = value; }
        }
    }

    /// <summary>
    /// Custom document properties of a workbook, by name.
    /// </summary>
    public class CustomDocumentProperties
    {
        private readonly XLWorkbook book;

        internal CustomDocumentProperties(XLWorkbook book)
        {
            this.book = book;
        }

        /// <summary>
        /// Gets the property of the given name; setting its value adds it when missing.
        /// </summary>
        /// <param name="name">Property name.</param>
        public DocumentProperty this[string name]
        {
            get { return new DocumentProperty(this.book, name); }
        }
    }

    /// <summary>
    /// One custom document property.
    /// </summary>
    public class DocumentProperty
    {
        private readonly XLWorkbook book;
        private readonly string name;

        internal DocumentProperty(XLWorkbook book, string name)
        {
            this.book = book;
            this.name = name;
        }

        /// <summary>
        /// Sets the text value of the property.
        /// </summary>
        public string Value
        {
            set
            {
                if (this.Find() != null)
                {
                    this.book.CustomProperties.Delete(this.name);
                }

                this.book.CustomProperties.Add(this.name, value ?? string.Empty);
            }
        }

        private IXLCustomProperty Find()
        {
            foreach (IXLCustomProperty property in this.book.CustomProperties)
            {
                if (property.Name == this.name)
                {
                    return property;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// The worksheets of a workbook, in order.
    /// </summary>
    public class WorksheetCollection : IEnumerable<IWorksheet>
    {
        private readonly WorkbookImpl book;
        private readonly List<WorksheetImpl> sheets = new List<WorksheetImpl>();

        internal WorksheetCollection(WorkbookImpl book)
        {
            this.book = book;
        }

        /// <summary>
        /// Gets the worksheet at the given index (from 0).
        /// </summary>
        /// <param name="index">Index of the worksheet.</param>
        public IWorksheet this[int index]
        {
            get { return this.sheets[index]; }
        }

        /// <summary>
        /// Adds a worksheet named SheetN after the others.
        /// </summary>
        /// <returns>The new worksheet.</returns>
        public IWorksheet Create()
        {
            int number = this.sheets.Count + 1;
            while (this.book.Book.Worksheets.Contains("Sheet" + number))
            {
                number++;
            }

            return this.Create("Sheet" + number);
        }

        /// <summary>
        /// Adds a worksheet of the given name after the others.
        /// </summary>
        /// <param name="name">Worksheet name.</param>
        /// <returns>The new worksheet.</returns>
        public IWorksheet Create(string name)
        {
            WorksheetImpl sheet = new WorksheetImpl(this.book.Book.Worksheets.Add(name));
            this.sheets.Add(sheet);
            return sheet;
        }

        /// <inheritdoc/>
        public IEnumerator<IWorksheet> GetEnumerator()
        {
            foreach (WorksheetImpl sheet in this.sheets)
            {
                yield return sheet;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}

namespace Syncfusion.XlsIO.Implementation
{
    using System;
    using System.IO;
    using System.Text;
    using System.Web;
    using ClosedXML.Excel;

    internal class WorkbookImpl : IWorkbook
    {
        private const string XlsxContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

        private readonly IApplication application;

        internal WorkbookImpl(IApplication application, int sheetCount)
        {
            this.application = application;
            this.Book = new XLWorkbook();
            this.BuiltInDocumentProperties = new BuiltInDocumentProperties(this.Book);
            this.CustomDocumentProperties = new CustomDocumentProperties(this.Book);
            this.Worksheets = new WorksheetCollection(this);
            this.Version = ExcelVersion.Excel2013;
            for (int i = 0; i < sheetCount; i++)
            {
                this.Worksheets.Create();
            }
        }

        internal XLWorkbook Book { get; private set; }

        public BuiltInDocumentProperties BuiltInDocumentProperties { get; private set; }

        public CustomDocumentProperties CustomDocumentProperties { get; private set; }

        public ExcelVersion Version { get; set; }

        public WorksheetCollection Worksheets { get; private set; }

        public IFont CreateFont()
        {
            return new FontImpl();
        }

        public void SaveAs(Stream stream)
        {
            this.Book.SaveAs(stream);
        }

        public void SaveAs(Stream stream, string separator)
        {
            this.SaveAs(stream, separator, new UTF8Encoding(false));
        }

        public void SaveAs(Stream stream, string separator, Encoding encoding)
        {
            using (StreamWriter writer = new StreamWriter(stream, encoding, 4096, true))
            {
                this.WriteCsv(writer, separator);
            }
        }

        public void SaveAs(string fileName, HttpResponse response, ExcelDownloadType downloadType)
        {
            this.SaveAs(fileName, ExcelSaveType.SaveAsXLS, response, downloadType, ExcelHttpContentType.Xlsx);
        }

        public void SaveAs(string fileName, ExcelSaveType saveType, HttpResponse response, ExcelDownloadType downloadType, ExcelHttpContentType contentType)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                this.SaveAs(stream);
                WriteResponse(response, fileName, downloadType, XlsxContentType, stream.ToArray());
            }
        }

        public void SaveAs(string fileName, string separator, HttpResponse response, ExcelDownloadType downloadType, ExcelHttpContentType contentType)
        {
            this.SaveAs(fileName, separator, response, downloadType, contentType, new UTF8Encoding(false));
        }

        public void SaveAs(string fileName, string separator, HttpResponse response, ExcelDownloadType downloadType, ExcelHttpContentType contentType, Encoding encoding)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                this.SaveAs(stream, separator, encoding);
                WriteResponse(response, fileName, downloadType, "text/csv", stream.ToArray());
            }
        }

        public void Close(bool saveChanges)
        {
            this.Book.Dispose();
        }

        private static void WriteResponse(HttpResponse response, string fileName, ExcelDownloadType downloadType, string contentType, byte[] data)
        {
            response.Clear();
            response.ContentType = contentType;
            response.AddHeader("Content-Disposition", (downloadType == ExcelDownloadType.Open ? "inline" : "attachment") + "; filename=\"" + fileName + "\"");
            response.BinaryWrite(data);
        }

        private void WriteCsv(TextWriter writer, string separator)
        {
            string qualifier = this.application.CsvQualifier ?? string.Empty;
            foreach (IXLWorksheet sheet in this.Book.Worksheets)
            {
                IXLRange used = sheet.RangeUsed();
                if (used == null)
                {
                    continue;
                }

                int lastRow = used.RangeAddress.LastAddress.RowNumber;
                int lastColumn = used.RangeAddress.LastAddress.ColumnNumber;
                for (int row = 1; row <= lastRow; row++)
                {
                    for (int column = 1; column <= lastColumn; column++)
                    {
                        if (column > 1)
                        {
                            writer.Write(separator);
                        }

                        writer.Write(Qualify(sheet.Cell(row, column).GetFormattedString(), separator, qualifier));
                    }

                    writer.Write(this.application.CsvRecordDelimiter);
                }
            }
        }

        private static string Qualify(string value, string separator, string qualifier)
        {
            if (qualifier.Length == 0 || value.Length == 0)
            {
                return value;
            }

            if ((separator.Length > 0 && value.Contains(separator)) || value.Contains(qualifier) || value.IndexOf('\n') >= 0 || value.IndexOf('\r') >= 0)
            {
                return qualifier + value.Replace(qualifier, qualifier + qualifier) + qualifier;
            }

            return value;
        }
    }
}
