/*
 * Tests build a ReportWriter through CreateWriter, bound to three Sale rows under the data source
 * name Sales, then save to a stream or a temp file and parse the result. CSV is read as text, XML
 * with XDocument, and Office files through the OpenXml SDK. The Save helper returns a rewound
 * MemoryStream so each reader starts at the first byte. Temp files get GUID names and are deleted
 * after reading. One test sets a static flag on CsvReportWriter and resets it in finally, because
 * that flag is shared by every writer in the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BoldReports.Writer;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using Drawing = DocumentFormat.OpenXml.Drawing;
using Spreadsheet = DocumentFormat.OpenXml.Spreadsheet;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// CSV and XML: ReportWriter loads ExportSales.rdlc, a table grouped by region, with the
    /// caller's data and saves it as CSV and as XML, to a stream and to a file. The CSV takes its delimiters, header
    /// and formatted or raw values from CsvOptions; the XML takes its element names, attributes and left-out items
    /// from the DataElementName (a group's name where it has none), DataElementStyle and DataElementOutput settings
    /// of the report. Excel (and the CSV that ExcelWriterAdv serves), Word and PowerPoint files read back through
    /// DocumentFormat.OpenXml. HeaderFooterSales.rdlc (loaded from its path) has a page header and footer and
    /// text boxes outside the table without a Style; Word writes the header and footer, PowerPoint the text of each.
    /// </summary>
    public class ReportWriterTests
    {
        /// <summary>
        /// This is the row type of the Sales data source. The Region, Product and Amount values
        /// checked in every output come from these properties.
        /// </summary>
        public class Sale
        {
            public string Region { get; set; }

            public string Product { get; set; }

            public decimal Amount { get; set; }
        }

        private static ReportWriter CreateWriter(string report = null)
        {
            // Two East rows come before one West row, so grouping by region makes East span two
            // rows. That is why the Excel sheet merges A2:A3 and the Pear row has a blank region.
            // 1234.5 is there to show the thousands separator in formatted output.
            List<Sale> sales = new List<Sale>
            {
                new Sale { Region = "East", Product = "Apple", Amount = 1234.5m },
                new Sale { Region = "East", Product = "Pear", Amount = 20m },
                new Sale { Region = "West", Product = "Plum", Amount = 7.25m }
            };
            ReportDataSourceCollection data = new ReportDataSourceCollection { new ReportDataSource { Name = "Sales", Value = sales } };
            // With a report name, the writer loads that file by path. Without one, it loads
            // ExportSales.rdlc from a stream.
            if (report != null)
                return new ReportWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", report), data);
            // The stream is closed when this returns, before any Save call is made on the writer.
            using (Stream stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ExportSales.rdlc")))
            {
                return new ReportWriter(stream, data);
            }
        }

        [Fact]
        public void SavesCsvInTheShapeOfItsOptions()
        {
            ReportWriter writer = CreateWriter();
            writer.CsvOptions = new CsvOptions { FieldDelimiter = ";", RecordDelimiter = "\n" };
            string csv;
            using (MemoryStream stream = new MemoryStream())
            {
                writer.Save(stream, WriterFormat.CSV);
                csv = Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
            }

            // Each value is quoted and formatted (1234.5 becomes "1,234.50"). The header reads
            // Area and Total, not the property names Region and Amount, so header names come from
            // the report and not from the data.
            Assert.Equal("Area;Product;Total\n\"East\";\"Apple\";\"1,234.50\"\n\"East\";\"Pear\";\"20.00\"\n\"West\";\"Plum\";\"7.25\"\n", csv);

            writer = CreateWriter();
            // With an empty Qualifier nothing is quoted. UseFormattedValues false gives raw
            // values: 1234.5m prints as 1234.5 and 20m as 20. EliminateHeader drops the header
            // row.
            writer.CsvOptions = new CsvOptions { FieldDelimiter = "\t", Qualifier = "", UseFormattedValues = false, EliminateHeader = true, RecordDelimiter = "\n" };
            // The path has no extension; Save adds .csv, which is why the file is read and deleted
            // as path + ".csv".
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            writer.Save(path, WriterFormat.CSV);

            Assert.Equal("East\tApple\t1234.5\nEast\tPear\t20\nWest\tPlum\t7.25\n", File.ReadAllText(path + ".csv"));
            File.Delete(path + ".csv");
        }

        [Fact]
        public void SavesCsvOfATableInARectangleAfterATextBox()
        {
            XDocument report = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "HeaderFooterSales.rdlc"));
            // New elements use the root's namespace. Elements created without it would sit in no
            // namespace and would not match the report schema.
            XNamespace ns = report.Root.Name.Namespace;
            XElement table = report.Descendants(ns + "Tablix").Single();
            // The Tablix still has a parent when it is passed to the new XElement, so LINQ to XML
            // adds a copy of it. ReplaceWith then removes the original, leaving the copy inside
            // the Rectangle. Top 0.3in places the box below the content at the top of the body.
            table.ReplaceWith(new XElement(ns + "Rectangle", new XAttribute("Name", "Box"), new XElement(ns + "ReportItems", table),
                new XElement(ns + "Top", "0.3in"), new XElement(ns + "Left", "0in"), new XElement(ns + "Height", "0.25in"), new XElement(ns + "Width", "2.5in")));
            // The single row has no Region; only Product and Amount are needed for this check.
            ReportDataSourceCollection data = new ReportDataSourceCollection { new ReportDataSource { Name = "Sales", Value = new List<Sale> { new Sale { Product = "Apple", Amount = 20m } } } };
            using (MemoryStream stream = new MemoryStream())
            {
                new ReportWriter(new MemoryStream(Encoding.UTF8.GetBytes(report.ToString())), data).Save(stream, WriterFormat.CSV);
                // The check is only that table content nested in a Rectangle still reaches the
                // CSV.
                Assert.Contains("Apple", Encoding.UTF8.GetString(stream.ToArray()));
            }
        }

        [Fact]
        public void SavesXmlInTheShapeOfTheDataElementSettings()
        {
            // The file and stream paths are both checked, so the loop below runs the same
            // assertions on each document.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            CreateWriter().Save(path, WriterFormat.XML);
            XDocument fromFile = XDocument.Load(path);
            File.Delete(path);
            XDocument fromStream;
            using (MemoryStream stream = new MemoryStream())
            {
                CreateWriter().Save(stream, WriterFormat.XML);
                // XDocument.Load reads from the current position, so the stream is rewound after
                // writing.
                stream.Position = 0;
                fromStream = XDocument.Load(stream);
            }

            foreach (XDocument document in new[] { fromFile, fromStream })
            {
                List<XElement> regions = document.Root.Elements("Region_Collection").Single().Elements("Region").ToList();
                Assert.Equal(new[] { "East", "West" }, regions.Select(region => (string)region.Attribute("Area")));
                List<XElement> sales = regions[0].Element("Sale_Collection").Elements("Sale").ToList();
                Assert.Equal(new[] { "Apple", "Pear" }, sales.Select(sale => (string)sale.Element("Product")));
                // The Total attribute holds raw values ("1234.5", "20"), unlike the formatted
                // "1,234.50" in the CSV.
                Assert.Equal(new[] { "1234.5", "20" }, sales.Select(sale => (string)sale.Attribute("Total")));
                Assert.DoesNotContain("Note", document.ToString());
            }
        }

        [Fact]
        public void ReportThatFailsToLoadRaisesTheErrorEvent()
        {
            ReportWriter writer = new ReportWriter();
            List<ReportErrorOccurredEventArgs> errors = new List<ReportErrorOccurredEventArgs>();
            // The handler is attached before LoadReport, so the event raised while the load fails
            // is captured even though the call then throws.
            writer.ReportErrorOccurred += (sender, args) => errors.Add(args);

            // The XML is cut off after an opening Body tag, so loading it fails.
            Assert.ThrowsAny<Exception>(() => writer.LoadReport(new MemoryStream(Encoding.UTF8.GetBytes("<Report><Body>"))));
            Assert.NotEmpty(errors);
            Assert.False(string.IsNullOrEmpty(errors[0].ErrorCode));
        }

        [Fact]
        public void SavesExcelWordAndPowerPointFilesThatHoldTheValuesAndTheLicenceMessage()
        {
            // Texts appear in document order: the header row, then each row's cells. The East
            // region appears once, because the Pear row's region cell is blank and yields no text
            // element.
            string[] texts = { "Region", "Product", "Amount", "Note", "East", "Apple", "1,234.50", "internal", "Pear", "20.00", "internal", "West", "Plum", "7.25", "internal" };
            using (SpreadsheetDocument excel = SpreadsheetDocument.Open(Save(WriterFormat.Excel), false))
            {
                Spreadsheet.SharedStringTable strings = excel.WorkbookPart.SharedStringTablePart.SharedStringTable;
                Spreadsheet.Worksheet sheet = excel.WorkbookPart.WorksheetParts.Single().Worksheet;
                // A cell whose DataType is SharedString stores an index into the shared string
                // table, which is looked up. Other cells store their raw value, so Amount shows
                // 1234.5 and not 1,234.50. A3 is empty because it is covered by the A2:A3 merge.
                Assert.Equal(new[] { "A1 Region", "B1 Product", "C1 Amount", "D1 Note", "A2 East", "B2 Apple", "C2 1234.5", "D2 internal", "A3 ", "B3 Pear", "C3 20", "D3 internal", "A4 West", "B4 Plum", "C4 7.25", "D4 internal" },
                    sheet.Descendants<Spreadsheet.Cell>().Select(cell => cell.CellReference + " " + (cell.DataType != null && cell.DataType.Value == Spreadsheet.CellValues.SharedString ? strings.ElementAt(int.Parse(cell.InnerText)).InnerText : cell.InnerText)));
                Assert.Equal("A2:A3", sheet.Descendants<Spreadsheet.MergeCell>().Single().Reference.Value);
                // The licence message is carried in a custom document property named BoldLicense,
                // not in the sheet cells.
                Assert.Contains("license key", excel.CustomFilePropertiesPart.Properties.Elements<CustomDocumentProperty>().Single(property => property.Name == "BoldLicense").InnerText);
            }

            using (WordprocessingDocument word = WordprocessingDocument.Open(Save(WriterFormat.Word), false))
            {
                Assert.Equal(texts, word.MainDocumentPart.Document.Body.Descendants<Wordprocessing.Text>().Select(text => text.Text));
            }

            using (PresentationDocument presentation = PresentationDocument.Open(Save(WriterFormat.PPT), false))
            {
                Assert.Equal(texts, presentation.PresentationPart.SlideParts.Single().Slide.Descendants<Drawing.Text>().Select(text => text.Text));
                Assert.Contains("license key", presentation.CustomFilePropertiesPart.Properties.Elements<CustomDocumentProperty>().Single(property => property.Name == "BoldLicense").InnerText);
            }

            // This flag is static and affects every later CSV save in the process, so finally
            // resets it even when the assertion fails.
            CsvReportWriter.useObsoleteExcelAdvRendering = true;
            try
            {
                // This CSV differs from the CsvOptions output above. It uses commas and CRLF,
                // quotes only "1,234.50" because that value contains a comma, takes the
                // Region/Amount/Note headers, and leaves the region blank on the Pear row as the
                // Excel merge does.
                Assert.Equal("Region,Product,Amount,Note\r\nEast,Apple,\"1,234.50\",internal\r\n,Pear,20.00,internal\r\nWest,Plum,7.25,internal\r\n", new StreamReader(Save(WriterFormat.CSV)).ReadToEnd());
            }
            finally
            {
                CsvReportWriter.useObsoleteExcelAdvRendering = false;
            }
        }

        [Fact]
        public void SavesWordWithThePageHeaderAndFooter()
        {
            using (WordprocessingDocument word = WordprocessingDocument.Open(Save(WriterFormat.Word, "HeaderFooterSales.rdlc"), false))
            {
                Assert.Equal("HeaderFooterSales", string.Concat(word.MainDocumentPart.HeaderParts.Single().Header.Descendants<Wordprocessing.Text>().Select(text => text.Text)));
                // "Page 1 of 1" shows the whole report fits on one page.
                Assert.Equal("Page 1 of 1", string.Concat(word.MainDocumentPart.FooterParts.Single().Footer.Descendants<Wordprocessing.Text>().Select(text => text.Text)));
                // The body texts exclude the header and footer, which Word keeps in their own
                // parts.
                Assert.Equal(new[] { "Sales by product", "Apple", "1,234.50", "Pear", "20.00", "Plum", "7.25" }, word.MainDocumentPart.Document.Body.Descendants<Wordprocessing.Text>().Select(text => text.Text));
            }
        }

        [Fact]
        public void SavesPowerPointTextBoxesWithoutAStyle()
        {
            using (PresentationDocument presentation = PresentationDocument.Open(Save(WriterFormat.PPT, "HeaderFooterSales.rdlc"), false))
            {
                // PowerPoint puts the header, body and footer texts on one slide, in page order
                // from top to bottom.
                Assert.Equal(new[] { "HeaderFooterSales", "Sales by product", "Apple", "1,234.50", "Pear", "20.00", "Plum", "7.25", "Page 1 of 1" }, presentation.PresentationPart.SlideParts.Single().Slide.Descendants<Drawing.Text>().Select(text => text.Text));
            }
        }

        /// <summary>
        /// The stream is rewound because the OpenXml Open calls and StreamReader read from the
        /// current position.
        /// </summary>
        private static MemoryStream Save(WriterFormat format, string report = null)
        {
            MemoryStream stream = new MemoryStream();
            CreateWriter(report).Save(stream, format);
            stream.Position = 0;
            return stream;
        }
    }
}
