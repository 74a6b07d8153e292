/*
 * Holds an XlsIO shape, range and worksheet with a link string, as one Excel bookmark record.
 */
using Syncfusion.XlsIO;

namespace BoldReports.Writer
{
	#region Class - BookmarkInfo
	class ExcelBookmarkInfo
	{
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
        internal IShape Shape { get; set; }
        internal string Link { get; set; }
        internal IRange Range { get; set; }
        internal IWorksheet Sheet { get; set; }

        /// <summary>
        /// Only nulls the references; the class is not IDisposable, so callers must invoke this
        /// directly.
        /// </summary>
        internal void Dispose()
        {
            this.Shape = null;
            this.Link = null;
            this.Range = null;
            this.Sheet = null;
        }
    }
    #endregion
}
