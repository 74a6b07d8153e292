/*
 * Writes PdfHtmlSales.rdlc as PDF and HTML with three sales rows, where East holds two rows and
 * West holds one. The PDF tests run Poppler's pdftotext and pdftohtml as external processes to
 * read each page's text, the outline and the link. The HTML test reads the written file directly.
 * Each test deletes its temporary output before it asserts, and the Poppler tools must be
 * available on the path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using BoldReports.Writer;
using Syncfusion.Pdf.Security;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// PDF and HTML: ReportWriter saves PdfHtmlSales.rdlc, a title that links to a web page, a table
    /// grouped by region with a page break between the regions (East on page 1, West on page 2), a chart under it, the
    /// document-map entries "Sales table" and "Sales chart" and a page footer "Page N of M", as PDF and as HTML. Poppler's
    /// pdftotext reads the values of each PDF page and pdftohtml the outline and the link; the HTML holds the same values.
    /// </summary>
    public class PdfHtmlWriterTests
    {
        public class Sale
        {
            public string Region { get; set; }

            public string Product { get; set; }

            public decimal Amount { get; set; }
        }

        /// <summary>
        /// Writes to a new temporary file named with a GUID and the lower-cased format, for example
        /// "….pdf". The caller must delete it.
        /// </summary>
        private static string Save(WriterFormat format, PDFOptions options = null)
        {
            List<Sale> sales = new List<Sale>
            {
                new Sale { Region = "East", Product = "Apple", Amount = 1234.5m },
                new Sale { Region = "East", Product = "Pear", Amount = 20m },
                new Sale { Region = "West", Product = "Plum", Amount = 7.25m }
            };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + format.ToString().ToLowerInvariant());
            using (Stream report = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PdfHtmlSales.rdlc")))
            {
                ReportWriter writer = new ReportWriter(report, new ReportDataSourceCollection { new ReportDataSource { Name = "Sales", Value = sales } });
                // A null options value leaves the PDF without extra settings. Only the password
                // test passes any.
                writer.PDFOptions = options;
                writer.Save(path, format);
            }

            return path;
        }

        /// <summary>
        /// Runs a tool and returns its standard output, with the exit code passed back through the
        /// out parameter.
        /// </summary>
        private static string Poppler(string tool, string arguments, out int exitCode)
        {
            ProcessStartInfo start = new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before waiting. Otherwise a process that
                // filled the pipe would block, and WaitForExit would never return.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }

        /// <summary>
        /// Each value only has to appear somewhere in the text. Neither order nor position is
        /// checked.
        /// </summary>
        private static void AssertHolds(string text, params string[] values)
        {
            foreach (string value in values)
                Assert.Contains(value, text);
        }

        [Fact]
        public void SavesEachPageToPdfWithTheDocumentMapAsOutlineAndTheHyperlink()
        {
            string path = Save(WriterFormat.PDF);
            int exitCode;
            // -f and -l limit the text to a single page, and the trailing "-" sends it to standard
            // output.
            string first = Poppler("pdftotext", "-f 1 -l 1 \"" + path + "\" -", out exitCode);
            string second = Poppler("pdftotext", "-f 2 -l 2 \"" + path + "\" -", out exitCode);
            // This produces XML on standard output, without images and without messages. The
            // document map shows up as item elements carrying their target page.
            string structure = Poppler("pdftohtml", "-xml -i -stdout -q \"" + path + "\"", out exitCode);
            // The file is removed before the asserts, so a failing check does not leave it behind.
            File.Delete(path);

            // Amounts are printed with two decimals and group separators, so 1234.5 appears as
            // "1,234.50".
            AssertHolds(first, "Sales report", "Region", "East", "Apple", "1,234.50", "Pear", "20.00", "Page 1 of 2");
            // The page break between the groups keeps the West row off page 1.
            Assert.DoesNotContain("Plum", first);
            AssertHolds(second, "Region", "West", "Plum", "7.25", "Page 2 of 2");
            AssertHolds(structure, "<item page=\"1\">Sales table</item>", "<item page=\"2\">Sales chart</item>", "<a href=\"https://example.com/sales\">");
        }

        [Fact]
        public void SavesTheSamePagesAsOneHtmlDocument()
        {
            string path = Save(WriterFormat.HTML);
            string html = File.ReadAllText(path, Encoding.UTF8);
            File.Delete(path);

            // Each page becomes one element with the page class, and the two regions give two
            // pages.
            Assert.Equal(2, Regex.Matches(html, "class=\"bold-report-page\"").Count);
            // The chart is embedded as a base64 PNG data URI and not written as a separate file.
            AssertHolds(html, "Sales report", "East", "Apple", "1,234.50", "Pear", "20.00", "West", "Plum", "7.25", "Page 1 of 2", "Page 2 of 2", "href=\"https://example.com/sales\"", "<img src=\"data:image/png;base64,");
        }

        [Fact]
        public void APdfWithAUserPasswordOpensOnlyWithIt()
        {
            string path = Save(WriterFormat.PDF, new PDFOptions { Security = new PdfSecurity { UserPassword = "secret" } });
            int withoutPassword, withPassword;
            // Without -upw, pdftotext cannot open the encrypted file and exits with a non-zero
            // code.
            Poppler("pdftotext", "\"" + path + "\" -", out withoutPassword);
            string text = Poppler("pdftotext", "-upw secret \"" + path + "\" -", out withPassword);
            File.Delete(path);

            Assert.NotEqual(0, withoutPassword);
            Assert.Equal(0, withPassword);
            AssertHolds(text, "Apple", "Plum");
        }
    }
}
