/*
 * Holds a rectangular cell range as four settable integer bounds: first row and column, then last
 * row and column, filled in order by the constructor.
 */
using BoldReports.Web;
using BoldReports.Web.ReportViewer;
using Bold.Licensing;


namespace BoldReports.Writer
{
    internal class RangeIndexes
    {
        public int Row { get; set; }
        public int Column { get; set; }
        public int LastRow { get; set; }
        public int LastColumn { get; set; }

        /// <summary>
        /// Stores the arguments as given, without checking their order or range.
        /// </summary>
        public RangeIndexes(int row, int column, int lastRow, int lastColumn)
        {
            Row = row;
            Column = column;
            LastRow = lastRow;
            LastColumn = lastColumn;
        }
    }
}
