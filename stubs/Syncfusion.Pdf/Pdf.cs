// Stand-in for the maker's PDF library (Syncfusion.Pdf): the types that 001's Writer/ExportOptions.cs
// (PDFOptions) and Writer/ItemBookmarkInfo.cs and 005's WPF/PDFSignInfo.cs and Writer/ReportWriter.cs name.
// Own code, written from those callers; they call no member but PdfSecurity.UserPassword and, from 001's
// Writer/PdfWriter.cs (which draws with PDFsharp), PdfPage.Index.
namespace Syncfusion.Pdf
{
    /// <summary>
    /// PDF/A conformance a document is written to.
    /// </summary>
    public enum PdfConformanceLevel
    {
        /// <summary>No PDF/A conformance.</summary>
        None,
        /// <summary>PDF/A-1b.</summary>
        Pdf_A1B,
        /// <summary>PDF/A-2b.</summary>
        Pdf_A2B,
        /// <summary>PDF/A-3b.</summary>
        Pdf_A3B
    }

    /// <summary>
    /// A page of a PDF document (the page a bookmark link lies on).
    /// </summary>
    public class PdfPage
    {
        /// <summary>
        /// Gets or sets the zero-based number of the page in its document.
        /// </summary>
        public int Index { get; set; }
    }
}

namespace Syncfusion.Pdf.Interactive
{
    /// <summary>
    /// A link annotation that goes to a place in the same PDF document.
    /// </summary>
    public class PdfDocumentLinkAnnotation
    {
    }
}

namespace Syncfusion.Pdf.Security
{
    /// <summary>
    /// Encryption settings of a PDF document.
    /// </summary>
    public class PdfSecurity
    {
        /// <summary>
        /// Gets or sets the password a reader must give to open the document.
        /// </summary>
        public string UserPassword { get; set; }
    }

    /// <summary>
    /// A certificate to sign a PDF document with.
    /// </summary>
    public class PdfCertificate
    {
    }
}

namespace Syncfusion.Pdf.Exporting
{
    /// <summary>
    /// Holds the namespace that 001's Writer/XmlReportWriter.cs imports; that file uses none of its types.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
