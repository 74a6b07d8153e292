/*
 * Groups an Excel shape, link text, cell range and worksheet. Dispose only sets these four
 * references to null.
 */
using System;
using Syncfusion.XlsIO;

namespace BoldReports.WPF
{
    internal class ExcelBookmarkInfo
    {
        internal IShape Shape { get; set; }
        internal string Link { get; set; }
        internal IRange Range { get; set; }
        internal IWorksheet Sheet { get; set; }

        internal void Dispose()
        {
            Shape = null;
            Link = null;
            Range = null;
            Sheet = null;
        }
    }
}
