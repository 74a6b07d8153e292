/*
 * The test class is its own IReportController and IExecutionLogger. ReportHelper.ProcessReport
 * calls OnInitReportOptions on each load; that callback supplies the in-memory Sales list, any
 * report stream the test set, and any external export settings. UpdateExecutionLog collects each
 * logged execution. Each test first posts ReportLoad to get a reportViewerToken, then posts page,
 * navigation, sort, drill-down, export or clear actions with that token. The report, browser and
 * subreportParameters fields carry state between a test and the callbacks, and xUnit makes a new
 * instance per test, so that state starts empty each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using BoldReports.Processing;
using BoldReports.Stubs.ExportImageRenderer;
using BoldReports.Web.ReportViewer;
using BoldReports.Writer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// ReportHelper answers the viewer's requests as a client sends them (no web server: the reports are kept
    /// in MemoryCache). ViewerSales.rdlc shows a logo and a page of sales per region whose products a click on the region
    /// hides, sorts by Amount, leaves out amounts under its parameter, and ends with a summary that has a bookmark
    /// and a document map label. ViewerChart.rdlc holds a chart, drawn for exports by the "External" browser stand-in.
    /// ViewerSubreport.rdlc shows ViewerSales.rdlc as a subreport whose parameter and data the host is asked for.
    /// Stock.rdl reads the stock table of the ODBC test database through a data source that asks for credentials.
    /// </summary>
    public class ViewerTests : IReportController, IExecutionLogger
    {
        public class Sale
        {
            public string Year { get; set; }

            public string Region { get; set; }

            public string Product { get; set; }

            public int Amount { get; set; }
        }

        /// <summary>
        /// Per region: East has three rows summing to 60, North has 5+40+25=70, and West has one
        /// row of 50.
        /// </summary>
        private static readonly List<Sale> Sales = new List<Sale>
        {
            new Sale { Year = "2021", Region = "East", Product = "E1", Amount = 30 },
            new Sale { Year = "2021", Region = "East", Product = "E2", Amount = 10 },
            new Sale { Year = "2022", Region = "East", Product = "E3", Amount = 20 },
            new Sale { Year = "2021", Region = "North", Product = "N1", Amount = 5 },
            new Sale { Year = "2022", Region = "North", Product = "N2", Amount = 40 },
            new Sale { Year = "2022", Region = "North", Product = "N3", Amount = 25 },
            new Sale { Year = "2022", Region = "West", Product = "W1", Amount = 50 }
        };

        /// <summary>
        /// Every execution the viewer logs is added here; the export test looks for one with format
        /// PDF.
        /// </summary>
        private readonly List<ExecutionInfo> executions = new List<ExecutionInfo>();

        private ExternalImageExportSettings browser;

        private Stream report;

        private ReportParameterInfoCollection subreportParameters;

        public void OnInitReportOptions(ReportViewerOptions reportOption)
        {
            // A subreport gets its own init call; its parameters are kept for the test to inspect,
            // and it returns early, before the main report's stream and export settings are set.
            if (reportOption.SubReportModel != null)
            {
                this.subreportParameters = reportOption.SubReportModel.Parameters;
                reportOption.SubReportModel.DataSources.Add(new ReportDataSource { Name = "Sales", Value = Sales });
                return;
            }

            // Stock.rdl reads its own ODBC source, so it is the one report path that does not get
            // the Sales list.
            if (reportOption.ReportModel.ReportPath != "Stock")
            {
                reportOption.ReportModel.DataSources.Add(new ReportDataSource { Name = "Sales", Value = Sales });
            }
            // Tests that rewrite a report's XML set this.report before ReportLoad; otherwise it is
            // still null here.
            reportOption.ReportModel.Stream = this.report;
            // Only the chart export test sets browser, and each load gets a new temp resource
            // folder.
            if (this.browser != null)
            {
                reportOption.ReportModel.ExportSettings = this.browser;
                reportOption.ReportModel.ExportResources = new ExportResources { BrowserType = ExportResources.BrowserTypes.External, ResourcePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) };
            }
        }

        public void OnReportLoaded(ReportViewerOptions reportOption)
        {
        }

        public void UpdateExecutionLog(ExecutionInfo executionInfo)
        {
            this.executions.Add(executionInfo);
        }

        /// <summary>
        /// The anonymous request is turned into a dictionary, as a client's JSON body would be. The
        /// answer is a serializable model, or an HttpResponseMessage for exports.
        /// </summary>
        private object Post(object request)
        {
            return ReportHelper.ProcessReport(JObject.FromObject(request).ToObject<Dictionary<string, object>>(), this);
        }

        private JObject PostJson(object request)
        {
            return JObject.FromObject(this.Post(request));
        }

        private static string[] Texts(JObject answer)
        {
            // Collects every RunText under BodyItems in document order and drops empty ones, so
            // headers and cells come back as one flat list.
            return answer["PageModel"]["BodyItems"].SelectTokens("$..RunText").Select(text => (string)text).Where(text => !string.IsNullOrEmpty(text)).ToArray();
        }

        private byte[] Export(string token, string format)
        {
            // .Result blocks until the response body is read.
            return ((HttpResponseMessage)this.Post(new { reportAction = "Export", reportViewerToken = token, exportType = format })).Content.ReadAsByteArrayAsync().Result;
        }

        [Fact]
        public void TheViewerShowsPagesThatTheUserTogglesSortsNavigatesExportsAndClears()
        {
            JObject load = this.PostJson(new { reportAction = "ReportLoad", reportPath = "Data/ViewerSales.rdlc", parameters = new[] { new { Name = "MinAmount", Values = new[] { "10" } } } });
            string token = (string)load["reportViewerToken"];
            Assert.Equal(new[] { "10" }, load["Parameters"].Single()["Values"].ToObject<string[]>());

            JObject page1 = this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1 });
            Assert.Equal(3, (int)page1["TotalPages"]);
            Assert.Equal("Ivory", (string)page1["PageModel"]["BackgroundColor"]);
            // East shows 3 items and 30+10+20=60, with products in data order E1, E2, E3.
            Assert.Equal(new[] { "Region", "Product", "Amount", "East", "3", "60", "E1", "30", "E2", "10", "E3", "20" }, Texts(page1));
            // With MinAmount 10, N1's 5 is left out, so North shows 2 items and 40+25=65.
            Assert.Equal(new[] { "Region", "Product", "Amount", "North", "2", "65", "N2", "40", "N3", "25" }, Texts(this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 2 })));

            Assert.Equal(3, (int)this.PostJson(new { reportAction = "Bookmark", reportViewerToken = token, bookmarkId = "Summary" })["NavigateInfo"]["PageNo"]);
            JToken node = this.PostJson(new { reportAction = "DocumentMapNodes", reportViewerToken = token })["DocumentMapNodes"].Single();
            Assert.Equal("Summary", (string)node["NodeLabel"]);
            Assert.Equal(3, (int)this.PostJson(new { reportAction = "DocumentMap", reportViewerToken = token, documentMapNodeId = (string)node["NodeId"] })["NavigateInfo"]["PageNo"]);

            JObject sorted = this.PostJson(new { reportAction = "Sorting", reportViewerToken = token, pageIndex = 1, sortModel = new { ItemName = "AmountLabel", Sorting = "Up" } });
            // Sorting Up on AmountLabel orders East's products 10, 20, 30, so E2, E3, E1.
            Assert.Equal(new[] { "Region", "Product", "Amount", "East", "3", "60", "E2", "10", "E3", "20", "E1", "30" }, Texts(sorted));
            // Single requires exactly one item on the page with a toggle, and its ToggleInfo names
            // the toggle to send.
            string toggle = (string)sorted.SelectTokens("$..ItemModel").Single(item => !string.IsNullOrEmpty((string)item["ToggleInfo"]))["ToggleInfo"];
            JObject toggled = this.PostJson(new { reportAction = "DrillDown", reportViewerToken = token, pageIndex = 1, drillDownModel = new { ToggleName = toggle } });
            // After the toggle, only the header and the East summary row remain.
            Assert.Equal(new[] { "Region", "Product", "Amount", "East", "3", "60" }, Texts(toggled));

            // A PDF starts with "%PDF", and an Excel workbook is a zip file, which starts with
            // "PK".
            Assert.Equal("%PDF", Encoding.ASCII.GetString(this.Export(token, "PDF"), 0, 4));
            Assert.Equal("PK", Encoding.ASCII.GetString(this.Export(token, "Excel"), 0, 2));
            Assert.Contains(this.executions, execution => execution.Format == "PDF");

            // The header image is fetched by the key in ImageSrc; bytes 1 to 3 of a PNG signature
            // read "PNG".
            HttpResponseMessage image = (HttpResponseMessage)ReportHelper.GetResource((string)page1["PageModel"]["HeaderItems"].Single()["ImageSrc"], "image", false);
            Assert.Equal("PNG", Encoding.ASCII.GetString(image.Content.ReadAsByteArrayAsync().Result, 1, 3));

            Assert.True((bool)this.PostJson(new { reportAction = "ClearObjects", reportViewerToken = token })["Status"]);
            // Once ClearObjects drops the token's report, a page request answers with an
            // Exception.
            Assert.NotNull(this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1 })["Exception"]);
        }

        /// <summary>Loads Stock.rdl (ODBC over the test database; a data source that asks for credentials).</summary>
        private JObject LoadStock(object parameters, bool credentials = true)
        {
            // BOLDREPORTS_TEST_ODBC replaces the default PostgreSQL connection string, and the
            // Replace only takes effect if that text matches Stock.rdl exactly.
            string report = File.ReadAllText(ReportParameterTests.DataPath("Stock.rdl"));
            string odbc = Environment.GetEnvironmentVariable("BOLDREPORTS_TEST_ODBC");
            this.report = new MemoryStream(Encoding.UTF8.GetBytes(odbc == null ? report : report.Replace("Driver={PostgreSQL Unicode};Server=127.0.0.1;Database=boldreports_test", odbc)));
            // Passing false sends no credentials, leaving the data source's prompt open.
            return this.PostJson(new { reportAction = "ReportLoad", reportPath = "Stock", parameters, dataSourceCredentials = credentials ? StockCredentials : null });
        }

        private static readonly object[] StockCredentials = { new { Name = "Shop", UserName = "boldreports", Password = "boldreports" } };

        [Fact]
        public void AMultiValueStringParameterGivesAllItsValuesToExpressionsAndFilters()
        {
            string token = (string)this.LoadStock(new[] { new { Name = "Category", Values = new[] { "Kitchen", "Tools" } } })["reportViewerToken"];
            // The title joins both values with ", ". Kitchen has 2 items with quantities 5+8=13,
            // and Tools has 3 items with 3+12+4=19.
            Assert.Equal(new[] { "Stock of Kitchen, Tools", "Kitchen", "2 items, qty 13", "Knife", "5", "Pan", "8", "Tools", "3 items, qty 19", "Drill", "3", "Hammer", "12", "Saw", "4" },
                Texts(this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1 })));
        }

        [Fact]
        public void AChangedParameterFetchesTheDataSetsThatDependOnItAgain()
        {
            string token = (string)this.LoadStock(new[] { new { Name = "Category", Values = new[] { "Tools" } } })["reportViewerToken"];
            Assert.Contains("3 items, qty 19", Texts(this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1 })));
            // Sending MinQty with a page request refetches the data; Category stays Tools from the
            // load, and only Hammer's 12 reaches 10.
            JObject page = this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1, parameters = new[] { new { Name = "MinQty", Values = new[] { "10" } } } });
            Assert.Equal(new[] { "Stock of Tools", "Tools", "1 items, qty 12", "Hammer", "12" }, Texts(page));
        }

        [Fact]
        public void ParametersThatReadADataSourceWaitForItsCredentials()
        {
            // Loading without parameters or credentials must not fail; instead it answers the data
            // source Shop with its prompt.
            JObject load = this.LoadStock(null, false);
            Assert.Null(load["Exception"]);
            Assert.Equal("Shop:Shop login", string.Join(";", load["DataSources"].Select(dataSource => dataSource["Name"] + ":" + dataSource["Prompt"])));
            string token = (string)load["reportViewerToken"];
            JObject credentials = this.PostJson(new { reportAction = "SetDataSourceCredentials", reportViewerToken = token, dataSourceCredentials = StockCredentials });
            // After the credentials are set no data source is pending, and Category's values are
            // filled from the database.
            Assert.Empty(credentials["DataSources"]);
            Assert.Equal(new[] { "Garden", "Kitchen", "Tools" }, credentials["Parameters"].Single(parameter => (string)parameter["Name"] == "Category")["Values"].ToObject<string[]>());
            Assert.Contains("Hose", Texts(this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1 })));
        }

        [Fact]
        public void ABookmarkAndAGroupDocumentMapLabelInsideATablixNavigateToTheirGroupInstance()
        {
            // Inserts into ViewerSales.rdlc a bookmark ="bm_" & Region on the RegionName textbox
            // and a document map label on the group. &amp; is the XML escape for &, and each
            // Replace needs an exact text match.
            this.report = new MemoryStream(Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ViewerSales.rdlc"))
                .Replace("<Textbox Name=\"RegionName\"><CanGrow>true</CanGrow>", "<Textbox Name=\"RegionName\"><CanGrow>true</CanGrow><Bookmark>=\"bm_\" &amp; Fields!Region.Value</Bookmark>")
                .Replace("</GroupExpressions>", "</GroupExpressions><DocumentMapLabel>=Fields!Region.Value</DocumentMapLabel>")));
            string token = (string)this.PostJson(new { reportAction = "ReportLoad", reportPath = "ViewerSales" })["reportViewerToken"];
            JToken bookmark = this.PostJson(new { reportAction = "Bookmark", reportViewerToken = token, bookmarkId = "bm_North" })["NavigateInfo"];
            // PageNo, LeftPos and TopPos are joined with spaces; bm_North lands on page 2.
            Assert.Equal("2 0 24", bookmark["PageNo"] + " " + bookmark["LeftPos"] + " " + bookmark["TopPos"]);
            JToken[] nodes = this.PostJson(new { reportAction = "DocumentMapNodes", reportViewerToken = token })["DocumentMapNodes"].ToArray();
            // The group labels come in group order, followed by the report's static Summary label.
            Assert.Equal(new[] { "East", "North", "West", "Summary" }, nodes.Select(node => (string)node["NodeLabel"]));
            Assert.Equal(2, (int)this.PostJson(new { reportAction = "DocumentMap", reportViewerToken = token, documentMapNodeId = (string)nodes[1]["NodeId"] })["NavigateInfo"]["PageNo"]);
        }

        [Fact]
        public void TheHostGetsTheParametersThatASubreportIsGivenWithItsData()
        {
            string token = (string)this.PostJson(new { reportAction = "ReportLoad", reportPath = "Data/ViewerSubreport.rdlc" })["reportViewerToken"];
            JObject page = this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1 });
            // The host callback stored the parameters passed to the subreport, here a single
            // MinAmount of 25.
            Assert.Equal("MinAmount=25", string.Join(";", this.subreportParameters.Select(parameter => parameter.Name + "=" + string.Join(",", parameter.Values))));
            // With MinAmount 25, the amounts kept are 30, 40, 25 and 50, which gives 4 rows.
            Assert.Contains("Rows: 4", Texts(page));
        }

        [Fact]
        public void AReportPathThatDoesNotExistAnswersTheFileNotFoundError()
        {
            JObject answer = this.PostJson(new { reportAction = "ReportLoad", reportPath = "Data/Missing.rdlc" });
            Assert.Contains("Data/Missing.rdlc", (string)answer["Exception"]["Message"]);
        }

        [Fact]
        public void AnExportDrawsTheChartThroughTheExternalBrowser()
        {
            // browser must be set before ReportLoad so that OnInitReportOptions attaches it.
            this.browser = new ExternalImageExportSettings();
            string token = (string)this.PostJson(new { reportAction = "ReportLoad", reportPath = "Data/ViewerChart.rdlc" })["reportViewerToken"];
            string pdf = Encoding.ASCII.GetString(this.Export(token, "PDF"));
            // DrawnItems lists the report items the export settings drew; here that is only the
            // chart.
            Assert.Equal(new[] { "SalesChart" }, this.browser.DrawnItems);
            Assert.Contains("/Image", pdf);
        }

        [Fact]
        public void AMapGivesTheShapesOfItsShapeFileAndTheColoursOfItsRuleThroughThePageModel()
        {
            // The folder name contains a space, so the shape file path placed in the map has one
            // too.
            string folder = Path.Combine(Path.GetTempPath(), "shape data " + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            foreach (string extension in new[] { ".shp", ".dbf" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShapeData", "regions" + extension), Path.Combine(folder, "regions" + extension));
            }

            // The SHAPEFILE placeholder in ViewerMap.rdlc is replaced with the copied file's full
            // path.
            this.report = new MemoryStream(Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ViewerMap.rdlc")).Replace("SHAPEFILE", Path.Combine(folder, "regions.shp"))));
            string token = (string)this.PostJson(new { reportAction = "ReportLoad", reportPath = "ViewerMap" })["reportViewerToken"];
            JToken map = this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1 })["PageModel"]["BodyItems"].Single(item => item["MapProperties"] != null);
            JToken layer = map["MapProperties"]["MapPolygonLayers"].Single();
            Assert.Equal(new[] { "West", "East", "North" }, layer["MapFields"]["features"].Select(feature => (string)feature["properties"]["Name"]));
            Assert.Equal("[[[10.0,0.0],[10.0,10.0],[20.0,10.0],[20.0,0.0],[10.0,0.0]]]", layer["MapFields"]["features"][1]["geometry"]["coordinates"].ToString(Newtonsoft.Json.Formatting.None));
            // One colour per rule range, in the order of the mappings.
            Assert.Equal(new[] { "#008000", "#FFFF00", "#FF0000" }, layer["ShapeColorMappings"].Select(mapping => (string)mapping["color"]));
            // The mapping values must match each map data entry's RangeColorValue in order, which
            // ties shape colours to the data.
            Assert.Equal(layer["ShapeColorMappings"].Select(mapping => mapping["value"]), map["MapModelData"].Select(data => data["RangeColorValue"]), JToken.EqualityComparer);
            Assert.Equal("RangeColorValue", (string)layer["ShapeSettings"]["ShapeColorValuePath"]);
        }

        /// <summary>Loads ViewerMap.rdlc with the shape file Source given and answers the polygon layer of its first page.</summary>
        private JToken MapLayer(string source, string centerPointTemplate = "")
        {
            // The template is inserted just before <MapShapefile>; the empty default leaves the
            // report unchanged.
            this.report = new MemoryStream(Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ViewerMap.rdlc"))
                .Replace("SHAPEFILE", source).Replace("<MapShapefile>", centerPointTemplate + "<MapShapefile>")));
            string token = (string)this.PostJson(new { reportAction = "ReportLoad", reportPath = "ViewerMap" })["reportViewerToken"];
            JObject page = this.PostJson(new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1 });
            // The exception is checked first so a failed render does not surface as a null lookup
            // below.
            Assert.Null(page["Exception"]);
            return page["PageModel"]["BodyItems"].Single(item => item["MapProperties"] != null)["MapProperties"]["MapPolygonLayers"].Single();
        }

        [Fact]
        public void AMapReadsAShapeFileNamedByARelativePath()
        {
            // A relative folder resolves against the current working directory, and finally
            // deletes it even when an assertion fails.
            string folder = "shape data " + Guid.NewGuid();
            Directory.CreateDirectory(folder);
            foreach (string extension in new[] { ".shp", ".dbf" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShapeData", "regions" + extension), Path.Combine(folder, "regions" + extension));
            }

            try
            {
                JToken layer = this.MapLayer(Path.Combine(folder, "regions.shp"));
                Assert.Equal(new[] { "West", "East", "North" }, layer["MapFields"]["features"].Select(feature => (string)feature["properties"]["Name"]));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AMapCenterPointTemplateWithoutAStyleGivesAMarkerAtEachShapeCenter()
        {
            JToken layer = this.MapLayer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShapeData", "regions.shp"), "<MapMarkerTemplate><Size>6pt</Size></MapMarkerTemplate>");
            // A marker sits at each shape center: longitude is x and latitude is y, so West (5,5),
            // East (15,5) and North (10,15).
            Assert.Equal(new[] { "West 5 5", "East 15 5", "North 10 15" }, layer["MapMarkerData"].Select(marker => marker["Value"] + " " + Math.Round((double)marker["LongitudeValuePath"], 6) + " " + Math.Round((double)marker["LatitudeValuePath"], 6)));
        }
    }
}
