/*
 * Groups a link string with its PDF link annotation, bounds and page. Dispose clears the reference
 * properties and leaves Bounds, a value-type rectangle, unchanged.
 */
using System.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Interactive;

namespace BoldReports.WPF
{
    internal class ItemBookmarkInfo
    {
        #region Internal Properties

        internal string Link { get; set; }

        internal PdfDocumentLinkAnnotation LinkAnnotation { get; set; }

        internal RectangleF Bounds { get; set; }

        internal PdfPage Page { get; set; }

        #endregion

        #region Internal ClassMethods

        internal void Dispose()
        {
            Link = null;
            LinkAnnotation = null;
            Page = null;
        }

        #endregion
    }
}
