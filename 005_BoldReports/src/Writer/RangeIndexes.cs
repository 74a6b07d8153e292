/*
 * Holds the first and last row and column indexes of a worksheet cell range, set together by the
 * constructor and changeable afterward.
 */
using Syncfusion.XlsIO;
using Syncfusion.Drawing;
using Syncfusion.XlsIO.Implementation;
using System.Security;
using Syncfusion.XlsIO.Implementation.Charts;
using Syncfusion.Xls.Utils;
using BoldReports.Writer;

namespace BoldReports.Writer
{
    internal class RangeIndexes {
		public int Row { get; set; }
		public int Column { get; set; }
		public int LastRow { get; set; }
		public int LastColumn { get; set; }
		/// <summary>
		/// Arguments are stored as given, in row, column, last row, last column order, without
		/// range checks.
		/// </summary>
		public RangeIndexes( int row, int column, int lastRow, int lastColumn) {
			this.Row = row;
			this.Column = column;
			this.LastRow = lastRow;
			this.LastColumn = lastColumn;
		}
	}
}
