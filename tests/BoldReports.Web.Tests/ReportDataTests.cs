/*
 * Checks the JSON that ReportHelper.GetReportData produces for SalesByCity.rdlc. The data has five
 * sales rows in two countries, and one of them falls under the table's filter. LoadReport gives
 * each test a fresh helper with that data bound. Rows flattens the table's data rows into
 * "|"-joined strings in Columns order so they can be compared. The other tests cover the
 * schema-only mode, a filter naming a single item, interactive sorting on the evaluated model, and
 * the order of the sort comparers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.RDL.ItemModel;
using BoldReports.Utilities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// A report evaluates into item models and ReportHelper.GetReportData returns their data as JSON.
    /// SalesByCity.rdlc holds a title text box (a parameter), a total text box (a dataset aggregate) and a table grouped
    /// by country and city, with a subtotal per city and per country, a grand total, detail rows toggled by the city
    /// and an interactive sort on the amount; the table leaves out amounts under 5.
    /// </summary>
    public class ReportDataTests
    {
        public class Sale
        {
            public string Country { get; set; }

            public string City { get; set; }

            public string Product { get; set; }

            public int Amount { get; set; }
        }

        /// <summary>
        /// This order fixes the position of each cell in a Rows string. A row without a column
        /// leaves that position empty.
        /// </summary>
        private static readonly string[] Columns = { "CountryBox", "CityBox", "ProductBox", "AmountBox", "CityTotal", "CountryTotal", "GrandTotal" };

        private static ReportHelper LoadReport()
        {
            ReportHelper helper = new ReportHelper() { ReportPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "SalesByCity.rdlc") };
            helper.LoadReport();
            // The data source is attached to the model after the report is loaded. The amounts are
            // 10, 5, 7, 20 and 3.
            helper.ReportModel.DataSources = new ReportDataSourceCollection
            {
                new ReportDataSource
                {
                    Name = "Sales",
                    Value = new List<Sale>
                    {
                        new Sale { Country = "UK", City = "London", Product = "Tea", Amount = 10 },
                        new Sale { Country = "UK", City = "London", Product = "Cake", Amount = 5 },
                        new Sale { Country = "UK", City = "Leeds", Product = "Tea", Amount = 7 },
                        new Sale { Country = "France", City = "Paris", Product = "Wine", Amount = 20 },
                        new Sale { Country = "France", City = "Paris", Product = "Bread", Amount = 3 }
                    }
                }
            };
            return helper;
        }

        private static List<string> Rows(JToken tablix)
        {
            // A missing cell casts to null, and string.Join writes it as an empty slot. For
            // example, Paris's subtotal row reads "France|Paris|||20||".
            return tablix["data-rows"].Select(row => string.Join("|", Columns.Select(column => (string)row[column]))).ToList();
        }

        [Fact]
        public void GetReportDataReturnsTheGroupRowsWithTheirSubtotalsTheTextBoxesAndTheParameters()
        {
            JObject data = JObject.Parse(LoadReport().GetReportData());

            JToken items = data["reportitems"];
            Assert.Equal("Sales by city", (string)items["TitleBox"]["value"]);
            // The text box total covers all five rows: 10 + 5 + 7 + 20 + 3 = 45. The table drops
            // the 3, so its grand total is 42. That is France 20 plus UK 22, where UK is 10 + 5 +
            // 7. The 5 stays because it is not under 5.
            Assert.Equal("45", (string)items["SalesTotal"]["value"]);
            Assert.Equal(new[]
            {
                "France|Paris|Wine|20|||", "France|Paris|||20||", "France|||||20|",
                "UK|London|Tea|10|||", "UK|London|Cake|5|||", "UK|London|||15||",
                "UK|Leeds|Tea|7|||", "UK|Leeds|||7||", "UK|||||22|",
                "||||||42"
            }, Rows(items["SalesTable"]));
            Assert.Equal("Title", (string)data["parameter"]["Title"]["prompt"]);
        }

        [Fact]
        public void GetReportDataReturnsTheSchemaAndAFilterNamingOneItemReturnsOnlyThatItem()
        {
            // The second argument requests the schema only, so column names come with their data
            // types but no rows are returned.
            JToken schema = JObject.Parse(LoadReport().GetReportData(null, true))["reportitems"]["SalesTable"];
            Assert.Null(schema["data-rows"]);
            Assert.Equal("Integer", (string)schema["data-columns"].Single(column => (string)column["name"] == "AmountBox")["datatype"]);
            Assert.Equal("String", (string)schema["data-columns"].Single(column => (string)column["name"] == "CountryBox")["datatype"]);

            // The filter is a JSON array naming an item and its columns. Only that item is
            // returned, its column list is trimmed to the named columns, and the parameter section
            // is left out.
            JObject filtered = JObject.Parse(LoadReport().GetReportData("[{\"name\":\"SalesTable\",\"data-columns\":[\"CountryBox\",\"GrandTotal\"]}]"));
            Assert.Equal(new[] { "SalesTable" }, filtered["reportitems"].Children<JProperty>().Select(item => item.Name));
            Assert.Equal(new[] { "CountryBox", "GrandTotal" }, filtered["reportitems"]["SalesTable"]["data-columns"].Select(column => (string)column));
            Assert.Null(filtered["parameter"]);
        }

        [Fact]
        public void InteractiveSortOrdersTheDetailRowsAndTheToggledDetailsStartHidden()
        {
            ReportModel model = LoadReport().ReportModel;
            // Setting the sort direction has no effect until Evaluate runs again.
            model.GetSortInfo("AmountHeader").SortDirection = SortDirection.Ascending;
            model.Evaluate();

            TablixModel tablix = model.BodyReportItemModels.OfType<TablixModel>().Single();
            // Only detail rows have a ProductBox value, so the Where drops the subtotal and total
            // rows.
            List<string> products = tablix.GetItemData().DataRows.Cast<Dictionary<string, object>>()
                .Where(row => row.ContainsKey("ProductBox")).Select(row => (string)row["ProductBox"]).ToList();
            // Sorting happens inside each city group, and the group order is unchanged. London
            // goes from Tea 10, Cake 5 to Cake, Tea, while Paris and Leeds keep their single rows.
            Assert.Equal(new[] { "Wine", "Cake", "Tea", "Tea" }, products);

            // Details sit two levels down, under country and then city. There are four because the
            // filter removes the 3.
            List<TablixGroupInfo> details = tablix.RowCollection.SelectMany(country => country.Groups).SelectMany(city => city.Groups)
                .Where(group => group.Type == GroupType.Detail).ToList();
            Assert.Equal(4, details.Count);
            Assert.All(details, detail => Assert.True(detail.Hidden && detail.IsToggle));
            // Index 1 is the CityBox cell on the first detail row, which is the text box that
            // toggles the details.
            Assert.True(((TextboxModel)tablix.Data[details[0].StartIndex].CellInfo[1].ItemModel).IsToggle);
        }

        [Fact]
        public void SortingPlacesZeroBetweenNegativeAndPositiveValues()
        {
            // Ascending order puts 0 after -2, and descending order puts it before -2.
            Assert.True(((System.Collections.IComparer)new AscendingComparerHelper()).Compare(0, -2) > 0);
            Assert.True(((System.Collections.IComparer)new DescendingComparerHelper()).Compare(0, -2) < 0);
        }
    }
}
