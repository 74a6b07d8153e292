/*
 * Drives ReportDesignerHelper as a web host would, using the DesignerController below. That
 * controller keeps each designer's files in a temp folder named after its token. Upload posts a
 * file and Act sends a named designer action with a JSON-style request, and most tests upload
 * Designer.rdl first and then open, save, preview or query it. The data-action test talks to
 * PostgreSQL over ODBC using the same connection string rule as the data extension tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Web;
using BoldReports.Web.ReportDesigner;
using BoldReports.Web.ReportViewer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// The designer's service as a host (004's DesignerController) drives it: ProcessDesigner with the
    /// requests the designer sends, an uploaded file, and GetImage. The host keeps the designer's items the
    /// way 004's CacheHelper does, a folder per designer token; the data actions reach the PostgreSQL that
    /// .ci/run starts (BOLDREPORTS_TEST_ODBC names it) through ODBC.
    /// </summary>
    public class ReportDesignerTests
    {
        /// <summary>
        /// Base64 image bytes for the image upload test. They are decoded before being posted.
        /// </summary>
        private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";

        /// <summary>
        /// The environment variable wins over the local default.
        /// </summary>
        private static readonly string Odbc = Environment.GetEnvironmentVariable("BOLDREPORTS_TEST_ODBC")
            ?? "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=boldreports_test";

        /// <summary>
        /// Every instance gets a new token, so its files live in a folder of their own under the
        /// shared cache path and tests do not see each other's items.
        /// </summary>
        public class DesignerController : IReportDesignerController, IReportController
        {
            private readonly string cacheFolder = Path.Combine(Path.GetTempPath(), "designer-tests", "Cache");

            public DesignerController()
            {
                this.Request = new HttpRequestMessage();
                this.Request.Headers.Add("reportDesignerToken", Guid.NewGuid().ToString());
            }

            public HttpRequestMessage Request { get; private set; }

            public string Token
            {
                // The header is added once in the constructor, so its first value is the token.
                get { return this.Request.Headers.GetValues("reportDesignerToken").First(); }
            }

            /// <summary>
            /// Failures such as a missing file are stored in ErrorMessage instead of thrown.
            /// GetImage then answers NotFound, as the last check of the image test expects.
            /// </summary>
            public ResourceInfo GetData(string key, string itemId)
            {
                var item = new ResourceInfo();
                try
                {
                    item.Data = File.ReadAllBytes(this.GetFilePath(itemId, key));
                }
                catch (Exception ex)
                {
                    item.ErrorMessage = ex.Message;
                }

                return item;
            }

            /// <summary>
            /// Byte data takes precedence over a posted file. If neither is set, nothing is
            /// written, yet the call still reports success.
            /// </summary>
            public bool SetData(string key, string itemId, ItemInfo itemData, out string errMsg)
            {
                errMsg = string.Empty;
                if (itemData.Data != null)
                    File.WriteAllBytes(this.GetFilePath(itemId, key), itemData.Data);
                else if (itemData.PostedFile != null)
                    itemData.PostedFile.SaveAs(this.GetFilePath(itemId, key));
                return true;
            }

            /// <summary>
            /// Has no setup work, so it is left empty.
            /// </summary>
            public void OnInitReportOptions(ReportViewerOptions reportOption)
            {
            }

            /// <summary>
            /// Has no post-load work, so it is left empty.
            /// </summary>
            public void OnReportLoaded(ReportViewerOptions reportOption)
            {
            }

            private string GetFilePath(string itemName, string key)
            {
                // The key folder is created on every call, so the first write needs no extra
                // setup.
                string keyFolder = Path.Combine(this.cacheFolder, key);
                Directory.CreateDirectory(keyFolder);
                return Path.Combine(keyFolder, itemName);
            }
        }

        public ReportDesignerTests()
        {
            // xUnit constructs the class once per test, and the shared settings are created only
            // when they are still missing.
            ReportConfig.DefaultSettings = ReportConfig.DefaultSettings ?? new ReportSettings();
        }

        private static HttpStatusCode Upload(DesignerController designer, string fileName, string contentType, byte[] data)
        {
            // Headers.Add appends values, so the old fileName is removed first to leave only the
            // new name.
            designer.Request.Headers.Remove("fileName");
            designer.Request.Headers.Add("fileName", fileName);
            // The web server makes the posted file; Mono's HttpPostedFile takes (name, type, stream, offset, length).
            var file = (HttpPostedFile)typeof(HttpPostedFile).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0]
                .Invoke(new object[] { fileName, contentType, new MemoryStream(data), 0L, (long)data.Length });
            // A null request body together with a file makes ProcessDesigner treat the call as an
            // upload, and the test then reads the status code of the response.
            return ((HttpResponseMessage)ReportDesignerHelper.ProcessDesigner(null, designer, file)).StatusCode;
        }

        private static JToken Act(DesignerController designer, string action, object request = null)
        {
            // The anonymous request becomes a dictionary through JObject, and designerAction names
            // the operation.
            var json = request == null ? new Dictionary<string, object>() : JObject.FromObject(request).ToObject<Dictionary<string, object>>();
            json["designerAction"] = action;
            return JToken.FromObject(ReportDesignerHelper.ProcessDesigner(json, designer));
        }

        private static string OpenUploadedReport(DesignerController designer)
        {
            byte[] report = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Designer.rdl"));
            Assert.Equal(HttpStatusCode.Accepted, Upload(designer, "Designer.rdl", "application/octet-stream", report));
            // OpenReport loads the uploaded file by name and returns the report's JSON model in
            // ReportModel.
            return (string)Act(designer, "OpenReport", new { fileName = "Designer.rdl" })["ReportModel"];
        }

        [Fact]
        public void UploadedReportOpensAndSavesAsXmlAndJson()
        {
            var designer = new DesignerController();
            string model = OpenUploadedReport(designer);
            Assert.Contains("\"__type\":\"BoldReports.RDL.DOM.TextBox\"", model);
            Assert.Contains("\"Name\":\"Title\"", model);
            // Opening the report stores its embedded image as LogoImage.png in this designer's
            // token folder.
            Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), "designer-tests", "Cache", designer.Token, "LogoImage.png")));

            // SaveXMLReport returns the RDL as base64 text, with the image data kept inline.
            string xml = Encoding.UTF8.GetString(Convert.FromBase64String((string)Act(designer, "SaveXMLReport", new { reportJSON = model })["ReportModel"]));
            Assert.Contains("<Textbox Name=\"Title\">", xml);
            Assert.Contains("<ImageData>iVBORw0KGgo", xml);
            // The saved XML can be opened again, and it still holds the Logo item.
            Assert.Contains("\"Name\":\"Logo\"", (string)Act(designer, "OpenXMLReport", new { reportData = xml })["ReportModel"]);

            string json = (string)Act(designer, "SaveJSONReport", new { reportJSON = model })["ReportModel"];
            Assert.Contains("\"ImageData\":\"iVBORw0KGgo", json);
            Assert.Contains("\"Name\":\"Title\"", (string)Act(designer, "OpenJSONReport", new { reportData = json })["ReportModel"]);
        }

        [Fact]
        public void BrokenReportFileGivesTheCodesError()
        {
            var designer = new DesignerController();
            // The Report element holds only a Body, which schema validation rejects.
            byte[] report = Encoding.UTF8.GetBytes("<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition\"><Body /></Report>");
            Assert.Equal(HttpStatusCode.Accepted, Upload(designer, "Broken.rdl", "application/octet-stream", report));
            // The error is returned as the ReportModel string, prefixed with "Sf_Exception - ",
            // and not thrown.
            Assert.Equal("Sf_Exception - The element 'Report' in namespace 'http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition' has invalid child element",
                (string)Act(designer, "OpenReport", new { fileName = "Broken.rdl" })["ReportModel"]);
        }

        [Fact]
        public void PreviewHandsTheReportToTheViewer()
        {
            var designer = new DesignerController();
            string model = OpenUploadedReport(designer);
            // Preview takes two calls. ReportLoad returns a viewer token, and GetPageModel needs
            // that token together with a page index.
            JToken load = Act(designer, "PreviewReport", new { reportJSON = model, reportAction = "ReportLoad" });
            Assert.Empty(load["ExceptionDetails"]);
            JToken page = Act(designer, "PreviewReport", new { reportJSON = model, reportAction = "GetPageModel", reportViewerToken = (string)load["reportViewerToken"], pageIndex = 1 });
            Assert.Contains("Sales report", page["PageModel"].ToString());
        }

        [Fact]
        public void UploadedImageComesBackThroughGetImage()
        {
            var designer = new DesignerController();
            Assert.Equal(HttpStatusCode.Accepted, Upload(designer, "Logo.png", "image/png", Convert.FromBase64String(Png)));

            // GetImage reads the file back through the controller's GetData, looked up by token
            // and file name.
            var response = (HttpResponseMessage)ReportDesignerHelper.GetImage(designer.Token, "Logo.png", designer);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(response.Content.ReadAsByteArrayAsync().Result)))
                Assert.Equal(1, image.Width);
            Assert.Equal(HttpStatusCode.NotFound, ((HttpResponseMessage)ReportDesignerHelper.GetImage(designer.Token, "Missing.png", designer)).StatusCode);
        }

        [Fact]
        public void DataActionsRunAgainstPostgreSqlThroughOdbc()
        {
            var designer = new DesignerController();
            // This is the flat form of a data source, with Provider, ConnectionString, Username
            // and Password as separate fields.
            string source = JsonConvert.SerializeObject(new { Name = "Sales", Provider = "ODBC", ConnectionString = Odbc, Username = "boldreports", Password = "boldreports", SecurityType = 2 });
            Assert.Equal("true", (string)Act(designer, "TestConnection", new { datasource = source })["TestConnection"]);

            // The DOM form carries __type hints and nested ConnectionProperties, and isDOMModel
            // tells the action to expect it.
            string dom = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "__type", "BoldReports.RDL.DOM.DataSource" }, { "Name", "Sales" }, { "SecurityType", 2 },
                { "ConnectionProperties", new Dictionary<string, object> { { "__type", "BoldReports.RDL.DOM.ConnectionProperties" }, { "DataProvider", "ODBC" }, { "ConnectString", Odbc }, { "UserName", "boldreports" }, { "PassWord", "wrong" } } }
            });
            Assert.Contains("password authentication failed", (string)Act(designer, "TestConnection", new { datasource = dom, isDOMModel = true })["TestConnection"]);
            // The wrong password is switched for the right one before the remaining actions run.
            dom = dom.Replace("\"wrong\"", "\"boldreports\"");
            // The test expects this ODBC source to have its visual designer disabled.
            Assert.False((bool)Act(designer, "DataDesignerState", new { datasource = dom })["designEnabled"]);

            // queryInfo and parameters are passed as JSON strings, not as nested objects.
            var query = new
            {
                datasource = dom,
                queryInfo = JsonConvert.SerializeObject(new { QueryText = "SELECT region, amount FROM orders WHERE region = @Region" }),
                parameters = JsonConvert.SerializeObject(new[] { new { Name = "@Region", Value = "East" } })
            };
            Assert.Contains("System.Decimal", (string)Act(designer, "QuerySchema", query)["QuerySchema"]);
            JToken rows = Act(designer, "ExecuteQuery", query);
            // ResultData is a JSON array string, and the East filter leaves two rows.
            Assert.Equal(new[] { "East", "East" }, JArray.Parse((string)rows["ResultData"]).Select(row => (string)row["region"]));

            // The driver list is nested under a second "OdbcDrivers" key inside the response's
            // "OdbcDrivers".
            Assert.Contains("PostgreSQL Unicode", Act(designer, "LoadODBCDrivers")["OdbcDrivers"]["OdbcDrivers"].Select(driver => (string)driver["Name"]));
        }
    }
}
