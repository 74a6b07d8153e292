using System;
using System.IO;
using System.Drawing;
using Syncfusion.Pdf.Security;
using Syncfusion.Pdf.Interactive;

namespace BoldReports.WPF
{   
    /// <summary>
    /// Contains information about the certificate digital signature.
    /// </summary>   
    public class PDFSignInfo : IDisposable
    {
        /// <summary>
        /// Gets or Sets a stream containing the signature image to display in the corresponding signature field.
        /// </summary>       
        public Stream SignatureImage { get; set; }        

        /// <summary>
        /// Gets or Sets A certificate set to sign the PDF through Certificate Digital Signature.
        /// </summary>   
        public PdfCertificate PdfCertificate { get; set; }

        /// <summary>
        /// Gets or Sets the page number on which the corresponding signature name will be added. 
        /// </summary>       
        public int PageIndex { get; set; }

        /// <summary>
        /// Gets or Sets the certificate digital signature name which is to be displayed on the corresponding pdf page.
        /// </summary>
        public string SignatureName { get; set; }

        /// <summary>
        /// Gets or sets text blocks that define the signature name and other text blocks that will be displayed on a digital signature appearance.
        /// </summary>
        public string FullTextBlock { get; set; }

        /// <summary>
        /// Gets or Sets the position where the signature field to be added in the particular PDF page.
        /// </summary>
        public RectangleF SignatureBounds { get; set; }        

        /// <summary>
        /// Gets or Sets the count of the paragraph which is need to be set when adding PDF signature.
        /// </summary>
        public int ParagraphCount { get; set; }

        /// <summary>
        /// Gets or sets the reason for signing.
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the location of the signing.
        /// </summary>
        public string LocationInfo { get; set; }

        /// <summary>
        /// Gets or sets the contact information of a person signing.
        /// </summary>
        public string ContactInfo { get; set; }

        /// <summary>
        /// Clean the resources used internally.
        /// </summary>
        public void Dispose()
        {
            SignatureImage = null;
            PdfCertificate = null;
            SignatureName = null;
            FullTextBlock = null;
            Reason = null;
            LocationInfo = null;
            ContactInfo = null;
        }
    }    
}
