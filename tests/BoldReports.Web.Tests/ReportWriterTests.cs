using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BoldReports.Writer;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// Issue 11 (job L5, CSV and XML): ReportWriter loads ExportSales.rdlc, a table grouped by region, with the
    /// caller's data and saves it as CSV and as XML, to a stream and to a file. The CSV takes its delimiters, header
    /// and formatted or raw values from CsvOptions; the XML takes its element names, attributes and left-out items
    /// from the DataElementName (a group's name where it has none), DataElementStyle and DataElementOutput settings
    /// of the report.
    /// </summary>
    public class ReportWriterTests
    {
        public class Sale
        {
            public string Region { get; set; }

            public string Product { get; set; }

            public decimal Amount { get; set; }
        }

        private static ReportWriter CreateWriter()
        {
            List<Sale> sales = new List<Sale>
            {
                new Sale { Region = "East", Product = "Apple", Amount = 1234.5m },
                new Sale { Region = "East", Product = "Pear", Amount = 20m },
                new Sale { Region = "West", Product = "Plum", Amount = 7.25m }
            };
            using (Stream stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ExportSales.rdlc")))
            {
                return new ReportWriter(stream, new ReportDataSourceCollection { new ReportDataSource { Name = "Sales", Value = sales } });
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

            Assert.Equal("Area;Product;Total\n\"East\";\"Apple\";\"1,234.50\"\n\"East\";\"Pear\";\"20.00\"\n\"West\";\"Plum\";\"7.25\"\n", csv);

            writer = CreateWriter();
            writer.CsvOptions = new CsvOptions { FieldDelimiter = "\t", Qualifier = "", UseFormattedValues = false, EliminateHeader = true, RecordDelimiter = "\n" };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            writer.Save(path, WriterFormat.CSV);

            Assert.Equal("East\tApple\t1234.5\nEast\tPear\t20\nWest\tPlum\t7.25\n", File.ReadAllText(path + ".csv"));
            File.Delete(path + ".csv");
        }

        [Fact]
        public void SavesXmlInTheShapeOfTheDataElementSettings()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            CreateWriter().Save(path, WriterFormat.XML);
            XDocument fromFile = XDocument.Load(path);
            File.Delete(path);
            XDocument fromStream;
            using (MemoryStream stream = new MemoryStream())
            {
                CreateWriter().Save(stream, WriterFormat.XML);
                stream.Position = 0;
                fromStream = XDocument.Load(stream);
            }

            foreach (XDocument document in new[] { fromFile, fromStream })
            {
                List<XElement> regions = document.Root.Elements("Region_Collection").Single().Elements("Region").ToList();
                Assert.Equal(new[] { "East", "West" }, regions.Select(region => (string)region.Attribute("Area")));
                List<XElement> sales = regions[0].Element("Sale_Collection").Elements("Sale").ToList();
                Assert.Equal(new[] { "Apple", "Pear" }, sales.Select(sale => (string)sale.Element("Product")));
                Assert.Equal(new[] { "1234.5", "20" }, sales.Select(sale => (string)sale.Attribute("Total")));
                Assert.DoesNotContain("Note", document.ToString());
            }
        }

        [Fact]
        public void ReportThatFailsToLoadRaisesTheErrorEvent()
        {
            ReportWriter writer = new ReportWriter();
            List<ReportErrorOccurredEventArgs> errors = new List<ReportErrorOccurredEventArgs>();
            writer.ReportErrorOccurred += (sender, args) => errors.Add(args);

            Assert.ThrowsAny<Exception>(() => writer.LoadReport(new MemoryStream(Encoding.UTF8.GetBytes("<Report><Body>"))));
            Assert.NotEmpty(errors);
            Assert.False(string.IsNullOrEmpty(errors[0].ErrorCode));
        }
    }
}
