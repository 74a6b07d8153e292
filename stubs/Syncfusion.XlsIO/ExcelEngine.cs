// Stand-in for the maker's spreadsheet library (Syncfusion.XlsIO): the engine and application objects
// through which 001's ExcelWriterAdv creates a workbook and sets the CSV options. Own code, written from
// those callers; the workbooks it creates hand on to ClosedXML.
namespace Syncfusion.XlsIO
{
    using Syncfusion.XlsIO.Implementation;

    /// <summary>
    /// Entry point that owns the spreadsheet application.
    /// </summary>
    public class ExcelEngine
    {
        private readonly IApplication excel = new ApplicationImpl();

        /// <summary>
        /// Gets the application that creates workbooks and holds their CSV options.
        /// </summary>
        public IApplication Excel
        {
            get { return this.excel; }
        }
    }

    /// <summary>
    /// The spreadsheet application: creates workbooks and holds the options they save CSV with.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Gets or sets the text put around a CSV value that holds the separator, the qualifier or a line break.
        /// </summary>
        string CsvQualifier { get; set; }

        /// <summary>
        /// Gets or sets the text written after each CSV record.
        /// </summary>
        string CsvRecordDelimiter { get; set; }

        /// <summary>
        /// Gets the workbooks of the application.
        /// </summary>
        WorkbookCollection Workbooks { get; }
    }

    /// <summary>
    /// Creates the workbooks of an application.
    /// </summary>
    public class WorkbookCollection
    {
        private readonly IApplication application;

        internal WorkbookCollection(IApplication application)
        {
            this.application = application;
        }

        /// <summary>
        /// Creates a workbook with the given number of empty worksheets, named Sheet1, Sheet2, ...
        /// </summary>
        /// <param name="sheetCount">Number of worksheets.</param>
        /// <returns>The new workbook.</returns>
        public IWorkbook Create(int sheetCount)
        {
            return new WorkbookImpl(this.application, sheetCount);
        }
    }
}

namespace Syncfusion.XlsIO.Implementation
{
    using System;

    internal class ApplicationImpl : IApplication
    {
        private readonly WorkbookCollection workbooks;

        internal ApplicationImpl()
        {
            this.workbooks = new WorkbookCollection(this);
            this.CsvQualifier = "\"";
            this.CsvRecordDelimiter = "\r\n";
        }

        public string CsvQualifier { get; set; }

        public string CsvRecordDelimiter { get; set; }

        public WorkbookCollection Workbooks
        {
            get { return this.workbooks; }
        }
    }
}
