/*
 * Checks that a report holding a chart, a gauge panel, a map and a custom report item returns each
 * item's data through ReportHelper.GetReportData, and that a missing report file gives null data
 * and an error message. The first test binds five Sale rows to a ReportModel and registers
 * TotalBadge in the static ReportConfig.DefaultSettings. It then reads the returned JSON while
 * running under a German culture. The second test checks the ReportLoaded event and the error
 * details for a bad path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BoldReports.RDL.Data;
using BoldReports.Utilities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// Visualizations.rdlc holds a column chart grouped by year (category) and product (series), a gauge panel
    /// with a radial and a linear gauge, a map whose polygon layer is bound to the rows grouped by region, and a custom
    /// report item. GetReportData evaluates them through ReportModel and returns each item's data.
    /// </summary>
    public class VisualizationTests
    {
        public class Sale
        {
            public string Year { get; set; }

            public string Product { get; set; }

            public string Region { get; set; }

            public int Amount { get; set; }
        }

        /// <summary>
        /// The custom report item the report names: it shows the total it is given.
        /// </summary>
        public class TotalBadge : ICustomReportItem
        {
            /// <summary>
            /// Set by EvaluateReportItemInstance and returned by GetReportItemData, so it stays
            /// null until an evaluation runs; being static, it is shared by every instance and
            /// test.
            /// </summary>
            internal static string EvaluatedTotal;

            public IReportLogger Logger { get; set; }

            public void GenerateReportItemDefinition(CustomReportItem cri)
            {
                cri.CreateCriImageDefinition();
            }

            public void EvaluateReportItemInstance(CustomReportItem cri)
            {
                // Single throws if the item has no property named Total or more than one.
                EvaluatedTotal = cri.CustomProperties.Single(property => property.Name == "Total").Value;
                // The image bytes are just the UTF-8 text of the total.
                cri.GeneratedReportItem.ImageData = Encoding.UTF8.GetBytes(EvaluatedTotal);
            }

            public string GetReportItemData(CustomReportItem cri)
            {
                return EvaluatedTotal;
            }
        }

        [Fact]
        public void GetReportDataReturnsTheSeriesPerCategoryThePointerValuesAndTheMapRuleValues()
        {
            List<Sale> sales = new List<Sale>
            {
                new Sale { Year = "2021", Product = "Bikes", Region = "East", Amount = 10 },
                new Sale { Year = "2021", Product = "Bikes", Region = "West", Amount = 20 },
                new Sale { Year = "2022", Product = "Bikes", Region = "East", Amount = 7 },
                new Sale { Year = "2022", Product = "Cars", Region = "West", Amount = 8 },
                new Sale { Year = "2022", Product = "Cars", Region = "East", Amount = 4 }
            };
            // These settings are static and outlive the test, so each run appends one more
            // TotalBadge extension to any already present.
            ReportConfig.DefaultSettings = ReportConfig.DefaultSettings ?? new ReportSettings();
            ReportConfig.DefaultSettings.Extensions = ReportConfig.DefaultSettings.Extensions ?? new List<Extension>();
            ReportConfig.DefaultSettings.Extensions.Add(new Extension { Name = "TotalBadge", ExtensionObjectType = typeof(TotalBadge) });

            ReportModel model = new ReportModel();
            model.DataSources = new ReportDataSourceCollection { new ReportDataSource { Name = "Sales", Value = sales } };
            model.ReportLoaded += (sender, e) => model.InitilizeReport();
            string json;
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so this checks that the returned JSON still
            // parses into numbers. The finally block restores the previous culture even if loading
            // throws.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (Stream stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Visualizations.rdlc")))
                {
                    json = new ReportHelper { ReportModel = model, ReportStream = stream }.GetReportData();
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            JObject items = (JObject)JObject.Parse(json)["reportitems"];
            // The chart data is a JSON string inside the JSON, so it is parsed a second time.
            JObject chart = JObject.Parse((string)items["SalesChart"]["chart-data"]);
            Assert.Equal(new[] { "Bikes", "Cars" }, chart.Properties().Select(series => series.Name));
            // Bikes in 2021 is 10 + 20 = 30 and in 2022 is 7.
            Assert.Equal(new double?[] { 30, 7 }, Values(chart["Bikes"], "2021", "2022"));
            // Cars has no 2021 rows, so that point is null; 2022 is 8 + 4 = 12.
            Assert.Equal(new double?[] { null, 12 }, Values(chart["Cars"], "2021", "2022"));

            JObject gauge = JObject.Parse((string)items["TotalGauge"]["gauge-data"]);
            // The total of all five amounts is 10 + 20 + 7 + 8 + 4 = 49.
            Assert.Equal(49, (double)gauge["Total"]["TotalPointer"]);
            Assert.Equal(50, (double)gauge["Largest"]["LargestPointer"]);

            JObject map = JObject.Parse((string)items["RegionMap"]["map-data"]);
            // East is 10 + 7 + 4 = 21 and West is 20 + 8 = 28; North has no rows, so it comes back
            // null.
            Assert.Equal(new double?[] { 21, 28, null }, Values(map["Regions"], "East", "West", "North"));

            // The custom item received the same total as the gauge, as text.
            Assert.Equal("49", TotalBadge.EvaluatedTotal);
        }

        [Fact]
        public void ReportHelperTellsOfTheLoadedReportAndOfTheOneThatFailsToLoad()
        {
            bool loaded = false;
            ReportHelper helper = new ReportHelper { ReportPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Visualizations.rdlc") };
            helper.ReportLoaded += (sender, e) => loaded = true;
            helper.LoadReport();
            Assert.True(loaded);

            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Missing.rdlc");
            ReportHelper missing = new ReportHelper { ReportPath = path };
            // A missing file yields null data rather than an exception, and the error details
            // start with the path.
            Assert.Null(missing.GetReportData());
            Assert.StartsWith("The underlying report file \"" + path, missing.GetReportErrorDetails());
        }

        private static double?[] Values(JToken values, params string[] names)
        {
            // A JSON null maps to a null double, and any other value is cast to double. A name
            // missing from the object makes values[name] null, and reading Type then throws, so
            // every name must be present even when its value is null.
            return names.Select(name => values[name].Type == JTokenType.Null ? (double?)null : (double)values[name]).ToArray();
        }
    }
}
