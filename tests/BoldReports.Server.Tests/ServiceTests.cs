/*
 * Drives the running service over HTTP as the viewer and designer components do. Each test posts
 * JSON actions to the Viewer or Designer controllers, then checks the page text, exports, images,
 * the site's cache folder and the store file. Every test shares one RunningService, so store
 * changes made by one test, such as publishing a draft, stay visible to the others. FirstPage
 * wraps the load-then-first-page sequence, and Design wraps a designer action with its header
 * pairs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BoldReports.Server.Tests
{
    /// <summary>
    /// Jobs S1-S4: the service started as the README says, called through nginx as the viewer and designer components
    /// call it, on the stand-in's seeded report "/Sales/Product Sales" (a shared dataset and data source on the
    /// PostgreSQL test database that .ci/run starts, and an embedded image).
    /// </summary>
    public class ServiceTests : IClassFixture<RunningService>
    {
        /// <summary>
        /// The expected bytes of the report's page image. The upload test also sends them as a
        /// file.
        /// </summary>
        private static readonly byte[] Logo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEUlEQVR4nGM4ISeHFTEMLQkAkL9BAbKfPiIAAAAASUVORK5CYII=");

        private readonly RunningService service;

        public ServiceTests(RunningService service)
        {
            this.service = service;
        }

        [Fact]
        public void ViewerLoadsServerReportPageAndExportsPdf()
        {
            // The load answer's reportViewerToken identifies the loaded report for the page and
            // export calls that follow.
            JToken page = FirstPage("Viewer", "PostReportAction", new { reportAction = "ReportLoad", reportPath = "/Sales/Product Sales" }, out string token);
            var export = new { reportAction = "Export", exportType = "PDF", fileName = "Sales", reportViewerToken = token };
            HttpResponseMessage pdf = service.Send(HttpMethod.Post, "Viewer/PostReportAction", new StringContent(JsonConvert.SerializeObject(export), Encoding.UTF8, "application/json"));

            // The first body item's first run holds the text the report computes from the
            // database, while BodyItems[1] is the image.
            Assert.Equal("Orders: 3, total 299.75", (string)page.SelectToken("PageModel.BodyItems[0].Paragraphval[0].Runs[0].RunText"));
            Assert.Equal("application/pdf", pdf.Content.Headers.ContentType.MediaType);
            // A PDF file begins with %PDF, so only the first four bytes are checked.
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf.Content.ReadAsByteArrayAsync().Result, 0, 4));
        }

        [Fact]
        public void ViewerLoadsLocalReportOfTheSiteWithDependentParameters()
        {
            // BOLDREPORTS_TEST_ODBC can override the connection string, for example to add a host
            // or port. Otherwise a local server is used.
            string odbc = Environment.GetEnvironmentVariable("BOLDREPORTS_TEST_ODBC") ?? "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=boldreports_test";
            string report = File.ReadAllText(Path.Combine(RunningService.Root, "tests", "BoldReports.Web.Tests", "Data", "Orders.rdl"));
            // The report is written into the site folder with its connection string replaced, so
            // the plain path Orders.rdl loads it as a local report.
            File.WriteAllText(Path.Combine(service.RunPath, "site", "Orders.rdl"), report.Replace("Driver={PostgreSQL Unicode};Database=boldreports_test", odbc));

            // Credentials for the report's Sales data source are sent with the load request.
            JToken loaded = service.Post("Viewer/PostReportAction", new { reportAction = "ReportLoad", reportPath = "Orders.rdl", dataSourceCredentials = new[] { new { Name = "Sales", UserName = "boldreports", Password = "boldreports" } } });
            // The same reportViewerToken ties the update to the loaded report. Its answer carries
            // the parameters' recomputed available values.
            JToken updated = service.Post("Viewer/PostReportAction", new { reportAction = "UpdateParameters", reportViewerToken = loaded["reportViewerToken"], updateParameter = new { Name = "Region", Values = new[] { "West" } } });

            // Before the update, the first parameter offers East and West. After West is chosen,
            // the first parameter in the answer offers only 2023.
            Assert.Equal(new[] { "East", "West" }, loaded.SelectToken("Parameters[0].AvailableValues").ToObject<string[]>());
            Assert.Equal(new[] { "2023" }, updated.SelectToken("Parameters[0].AvailableValues").ToObject<string[]>());
        }

        [Fact]
        public void GetResourceGivesThePageImage()
        {
            JToken page = FirstPage("Viewer", "PostReportAction", new { reportAction = "ReportLoad", reportPath = "/Sales/Product Sales" }, out _);
            // The image key is taken from the page model. The request is sent without the token
            // header, so the image is fetched by its key alone.
            HttpResponseMessage image = service.Send(HttpMethod.Get, "Viewer/GetResource?resourcetype=image&isPrint=false&key=" + page.SelectToken("PageModel.BodyItems[1].ImageSrc"), token: false);

            Assert.Equal(Logo, image.Content.ReadAsByteArrayAsync().Result);
        }

        [Fact]
        public void DesignerOpensServerReportAndPreviewsIt()
        {
            // The reportDesignerToken header set to preview names the designer session. The opened
            // ReportModel is sent back as reportJSON for the preview load.
            JToken report = Design(new { designerAction = "OpenServerReport", reportInfo = new { reportPath = "/Sales/Product Sales" } }, null, "reportDesignerToken", "preview")["ReportModel"];
            JToken page = FirstPage("Designer", "PostDesignerAction", new { designerAction = "PreviewReport", reportAction = "ReportLoad", reportJSON = report }, out _, "reportDesignerToken", "preview");
            // Unlike the viewer's image request, this designer request carries the token.
            HttpResponseMessage image = service.Send(HttpMethod.Get, "Designer/GetResource?resourcetype=image&isPrint=false&key=" + page.SelectToken("PageModel.BodyItems[1].ImageSrc"));

            Assert.Equal("Orders: 3, total 299.75", (string)page.SelectToken("PageModel.BodyItems[0].Paragraphval[0].Runs[0].RunText"));
            Assert.Equal(HttpStatusCode.OK, image.StatusCode);
        }

        [Fact]
        public void DesignerSavesDraftThenPublishesItAsNewReportAndNewVersion()
        {
            // The store's Untitled item is the draft being edited. Its Id goes in the ReportId
            // header of every designer call below.
            string draftId = (string)service.StoreItem("Untitled")["Id"];
            string category = (string)service.StoreItem("Sales")["Id"];
            JToken report = Design(new { designerAction = "OpenServerReport", reportInfo = new { reportPath = "/Sales/Product Sales" } }, draftId)["ReportModel"];

            // The steps run in order: autosave a draft, check that it exists, publish it under
            // Sales as Monthly Sales with isDraft set, then save it again by its new path.
            Design(new { designerAction = "autodraftreport", reportName = "Untitled", rdlJSON = report }, draftId);
            JToken hasDraft = Design(new { designerAction = "checkdraftreport", customData = new { category = "Sales", reportName = "Untitled" } }, draftId);
            JToken published = Design(new { designerAction = "CreateServerReport", reportName = "Monthly Sales", rdlJSON = report, customData = new { category = "Sales", categoryId = category, reportName = "Monthly Sales", isDraft = true } }, draftId);
            JToken saved = Design(new { designerAction = "SaveServerReport", reportInfo = new { reportPath = "/Sales/Monthly Sales" }, rdlJSON = report, customData = new { category = "Sales", reportName = "Monthly Sales" } }, draftId);

            Assert.True((bool)hasDraft["HasDraft"]);
            Assert.True((bool)published["Status"]);
            Assert.Equal("3", (string)saved["Version"]);
            // The published item keeps the draft's Id and is no longer a draft, so publishing
            // turns the draft item into the report.
            JToken item = service.StoreItem("Monthly Sales");
            Assert.Equal(new object[] { draftId, false }, new object[] { (string)item["Id"], (bool)item["IsDraft"] });
        }

        [Fact]
        public void DesignerUploadsImageIntoCacheAndDeletesIt()
        {
            var upload = new MultipartFormDataContent();
            var file = new ByteArrayContent(Logo);
            file.Headers.ContentType = new MediaTypeHeaderValue("image/png");
            upload.Add(file, "file", "logo.png");

            // The header pairs set reportDesignerToken to upload and fileName to logo.png. The
            // value upload is then used as the key and cacheId in the calls below.
            HttpResponseMessage uploaded = service.Send(HttpMethod.Post, "Designer/UploadReportAction", upload, true, "reportDesignerToken", "upload", "fileName", "logo.png");
            HttpResponseMessage image = service.Send(HttpMethod.Get, "Designer/GetImage?key=upload&image=logo.png");
            JToken data = JToken.Parse(service.Send(HttpMethod.Get, "Designer/GetData?key=upload&itemId=logo.png").Content.ReadAsStringAsync().Result);
            // Both cleanup calls answer with the text true. After them, the site's Cache/upload
            // folder must be gone.
            string deleted = service.Send(HttpMethod.Post, "Designer/DeleteTempData?cacheId=upload", new StringContent("")).Content.ReadAsStringAsync().Result;
            string disposed = service.Send(HttpMethod.Post, "Designer/DisposeObjects", new StringContent("")).Content.ReadAsStringAsync().Result;

            Assert.Equal(HttpStatusCode.NoContent, uploaded.StatusCode);
            // The served image is checked only against the four-byte PNG signature, while GetData
            // must return the uploaded bytes exactly.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, image.Content.ReadAsByteArrayAsync().Result.Take(4).ToArray());
            Assert.Equal(Logo, (byte[])data["Data"]);
            Assert.Equal(new[] { "true", "true" }, new[] { deleted, disposed });
            Assert.False(Directory.Exists(Path.Combine(service.RunPath, "site", "Cache", "upload")));
        }

        [Fact]
        public void DesignerListsTheStore()
        {
            // An empty object is enough as the body when listing categories.
            JToken categories = service.Post("Designer/GetCatelogs", new { });
            JToken catalog = service.Post("Designer/GetReportCatelog", new { category = "Sales" });

            Assert.Contains("Sales", categories.Select(c => (string)c["Name"]));
            // Entries are matched as ItemType:Name, for example Folder:Sales.
            Assert.Contains("Folder:Sales", catalog.Select(c => c["ItemType"] + ":" + c["Name"]));
        }

        [Fact]
        public void DeleteDraftReportLeavesTheReportWithoutDraft()
        {
            // The seeded report's own Id is used as ReportId, so the draft belongs to Product
            // Sales and not to the Untitled item.
            string reportId = (string)service.StoreItem("Product Sales")["Id"];
            var check = new { designerAction = "checkdraftreport", customData = new { category = "Sales", reportName = "Product Sales" } };
            JToken report = Design(new { designerAction = "OpenServerReport", reportInfo = new { reportPath = "/Sales/Product Sales" } }, reportId)["ReportModel"];
            Design(new { designerAction = "autodraftreport", reportName = "Product Sales", rdlJSON = report }, reportId);
            bool hadDraft = (bool)Design(check, reportId)["HasDraft"];

            // The ReportId header pair is passed directly here instead of through Design. The
            // answer is the text true.
            string deleted = service.Send(HttpMethod.Post, "Designer/DeleteDraftReport", new StringContent(""), true, "ReportId", reportId).Content.ReadAsStringAsync().Result;

            // The state before, the delete answer and the state after are compared in one array,
            // so a failure shows all three.
            Assert.Equal(new object[] { true, "true", false }, new object[] { hadDraft, deleted, (bool)Design(check, reportId)["HasDraft"] });
        }

        [Fact]
        public void ControlInitializationGivesTheLicenceMessageWithTheCustomBrand()
        {
            // No licence is registered, so the answer marks it expired and builds its message from
            // the brand name sent in customBrandSettings.
            JToken license = Design(new { designerAction = "ControlInitialization", customBrandSettings = new { CustomBrandName = "Acme Reports" } }, null)["LicenseValidate"];

            Assert.True((bool)license["IsLicenseExpire"]);
            Assert.StartsWith("The license for the Acme Reports Designer component has not been registered", (string)license["LicenseMessage"]);
        }

        [Fact]
        public void RequestWithoutTokenIsRefused()
        {
            // With token false, neither request carries the serviceAuthorizationToken header.
            JToken viewer = service.Post("Viewer/PostReportAction", new { reportAction = "ReportLoad", reportPath = "/Sales/Product Sales" }, token: false);
            JToken designer = service.Post("Designer/PostDesignerAction", new { designerAction = "OpenServerReport", reportInfo = new { reportPath = "/Sales/Product Sales" } }, token: false);

            Assert.Equal(new[] { JTokenType.Null, JTokenType.Null }, new[] { viewer.Type, designer.Type });
        }

        private JToken Design(object request, string reportId, params string[] headers)
        {
            // The ReportId pair is added after any other header pairs, and left out when reportId
            // is null.
            return service.Post("Designer/PostDesignerAction", request, true, headers.Concat(reportId == null ? new string[0] : new[] { "ReportId", reportId }).ToArray());
        }

        /// <summary>Loads a report through the controller's action and gets its first page.</summary>
        private JToken FirstPage(string controller, string action, object load, out string token, params string[] headers)
        {
            // The token comes from the answer to the controller's load action. The page is then
            // fetched through PostReportAction on the same controller, with pageIndex 1 for the
            // first page.
            token = (string)service.Post(controller + "/" + action, load, true, headers)["reportViewerToken"];
            return service.Post(controller + "/PostReportAction", new { reportAction = "GetPageModel", reportViewerToken = token, pageIndex = 1 });
        }
    }
}
