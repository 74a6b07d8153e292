/*
 * Holds a PDF link annotation, its page, bounds and link string as one bookmark record.
 */
using Syncfusion.Pdf;
using Syncfusion.Pdf.Interactive;
using System.Drawing;

namespace BoldReports.Writer
{
    class ItemBookmarkInfo
    {
        internal string Link { get; set; }
        internal PdfDocumentLinkAnnotation LinkAnnotation { get; set; }
        internal RectangleF Bounds { get; set; }
        internal PdfPage Page { get; set; }

        /// <summary>
        /// Bounds is a struct and cannot be nulled, so it stays as it was.
        /// </summary>
        internal void Dispose()
        {
            Link = null;
            LinkAnnotation = null;
            Page = null;
        }
    }
}
