/*
 * Holds a certificate's name, its content and its password as plain settable strings.
 */
namespace BoldReports.Writer
{
    public class PdfCertificate
    {
        public string Name
        {
            get;
            set;
        }

        public string FileContent { get; set; }
        public string Password { get; set; }
    }
}
