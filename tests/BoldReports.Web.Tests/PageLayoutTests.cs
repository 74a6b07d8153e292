/*
 * Lays PagedSales.rdlc out on pages with PageModelFactory in both print and flow modes. The data
 * is built so that East, North and West have 3, 4 and 2 rows. The test then walks each page, finds
 * the tablix slice shown on it, and checks the header row, the region's rows and the footer text.
 * The model has to be loaded, given its data, initialised, evaluated and sized before the factory
 * lays it out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Layout;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// PageModelFactory lays a report out on pages. PagedSales.rdlc holds a table grouped by region with a
    /// page break between the groups, a header row repeated on each new page and a footer "Page N of M"; each
    /// region goes on a page of its own, under the header, in the print and in the flow layout; the footer is left off
    /// the first page.
    /// </summary>
    public class PageLayoutTests
    {
        public class Sale
        {
            public string Region { get; set; }

            public string Product { get; set; }

            public int Amount { get; set; }
        }

        /// <summary>
        /// These arrays run in parallel: Regions[i] has RowsPerRegion[i] rows, so page i should
        /// hold exactly that region.
        /// </summary>
        private static readonly string[] Regions = { "East", "North", "West" };

        private static readonly int[] RowsPerRegion = { 3, 4, 2 };

        private static ReportModel LoadReport()
        {
            List<Sale> sales = new List<Sale>();
            for (int region = 0; region < Regions.Length; region++)
            {
                // Rows get products P0, P1 and so on, with amounts 0, 10, 20 and so on. Only the
                // region value matters to the page checks.
                for (int row = 0; row < RowsPerRegion[region]; row++)
                    sales.Add(new Sale { Region = Regions[region], Product = "P" + row, Amount = 10 * row });
            }

            ReportModel model = new ReportModel();
            using (Stream stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PagedSales.rdlc")))
                model.LoadReport(stream);
            // The RDLC flag is set before the data is bound and the model is initialised.
            model.IsRDLC = true;
            model.DataSources = new ReportDataSourceCollection { new ReportDataSource { Name = "Sales", Value = sales } };
            model.InitilizeReport();
            model.Evaluate();
            // Items are sized after evaluation, because the page layout depends on those sizes.
            model.UpdateSize();
            return model;
        }

        private static string Text(IReportItemModeler item)
        {
            // The cast assumes the cell holds a text box, so any other item type throws here.
            return ((TextboxModel)item).TotalRunText;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void EachGroupGoesOnItsOwnPageUnderTheHeaderWithItsPageNumberInTheFooter(bool isPrint)
        {
            ReportItemViewMode mode = isPrint ? ReportItemViewMode.Print : ReportItemViewMode.Flow;
            ReportModel model = LoadReport();
            PageModelFactory factory = new PageModelFactory(model);
            model.PageModelFactory = factory;
            if (mode == ReportItemViewMode.Print)
                factory.UpdatePrintPageLayout();
            else
                factory.UpdateFlowPageLayout();
            Dictionary<int, ReportPageInfo> pages = mode == ReportItemViewMode.Print ? factory.PrintLayoutPageDictionary : factory.FlowLayoutDictionary;

            Assert.Equal(3, factory.GetOverallTotalPages(mode));
            // Page keys are zero-based and match the region indexes.
            Assert.Equal(new[] { 0, 1, 2 }, pages.Keys);
            foreach (KeyValuePair<int, ReportPageInfo> page in pages)
            {
                TablixModel tablix = page.Value.ReportModelCollection.OfType<TablixModel>().Single();
                List<TablixPageInfo> tablixPages = mode == ReportItemViewMode.Print ? tablix.PrintPageSizes : tablix.FlowPageSizes;
                // GetPage converts the report page into the tablix's own page index. RowIndices
                // then lists the tablix rows laid out on that page.
                List<SizeWH> rows = tablixPages[tablix.GetPage(page.Key, mode)].RowIndices;

                // The first row on each page is the header, which is repeated on every page after
                // the break.
                Assert.Equal("Region", Text(tablix.Data[rows[0].Index].CellInfo[0].ItemModel));
                // Every row after the header belongs to that page's region. For example, page 1
                // holds four "North" rows.
                Assert.Equal(Enumerable.Repeat(Regions[page.Key], RowsPerRegion[page.Key]), rows.Skip(1).Select(row => Text(tablix.Data[row.Index].CellInfo[0].ItemModel)));

                // The footer is laid out for one page at a time. Its text uses the 1-based page
                // number, which gives "Page 2 of 3" for key 1.
                factory.UpdateHeaderFooterLayout(page.Key, false, mode);
                Assert.Equal("Page " + (page.Key + 1) + " of 3", Text(model.FooterReportItemModels[0]));
                // HasHeaderFooter takes a 1-based page and the total, and it is false only for the
                // first page.
                Assert.Equal(page.Key > 0, model.HasHeaderFooter(page.Key + 1, 3, false));
            }
        }
    }
}
