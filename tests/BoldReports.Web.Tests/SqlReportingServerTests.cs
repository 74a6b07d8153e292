/*
 * Each test instance copies a report and a shared data source into a new temporary folder, and
 * starts two SOAP report servers over that folder with SoapReportServer. One server answers the
 * 2005, 2006 and 2010 endpoints; the other answers only 2010. Tests reach the servers through
 * SqlReportingServer directly or through the viewer and designer helpers. The cases cover forms
 * logon, a linked report, rendering, folder listing, opening, saving and creating reports. Saves
 * are checked by reading the report file back from the folder. Dispose stops both servers and
 * deletes the folder, and xUnit calls it after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BoldReports.Web.ReportDesigner;
using BoldReports.Web.ReportViewer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ReportingServicesSoap;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// SSRS: server reports through SqlReportingServer and its SOAP proxies, against the SSRS stand-in
    /// (stubs/ReportingServicesSoap) on 127.0.0.1 over a folder holding Data/ServerSales.rdl as /Sales/ServerSales
    /// and the shared data source /Data Sources/Sales (SQL CE, Data/Sales.sdf). One stand-in answers the 2005, 2006
    /// and 2010 endpoints, the other only 2010, where the 2005 calls fail and the 2010 ones take over.
    /// </summary>
    public class SqlReportingServerTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each test instance gets its own
        /// folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ssrs-tests", Guid.NewGuid().ToString("N"));

        private readonly SoapReportServer server;

        private readonly SoapReportServer server2010;

        public SqlReportingServerTests()
        {
            ReportConfig.DefaultSettings = ReportConfig.DefaultSettings ?? new ReportSettings();
            // Folders map to catalog paths: Sales/ServerSales.rdl is /Sales/ServerSales and Data
            // Sources/Sales.rds is /Data Sources/Sales.
            Directory.CreateDirectory(Path.Combine(this.folder, "Sales"));
            Directory.CreateDirectory(Path.Combine(this.folder, "Data Sources"));
            File.Copy(ReportParameterTests.DataPath("ServerSales.rdl"), Path.Combine(this.folder, "Sales", "ServerSales.rdl"));
            // The shared data source uses the SQLCE extension with no stored credentials, pointing
            // at the Sales.sdf test database.
            File.WriteAllText(Path.Combine(this.folder, "Data Sources", "Sales.rds"),
                "<DataSourceDefinition><Extension>SQLCE</Extension><ConnectString>Data Source=" + ReportParameterTests.DataPath("Sales.sdf")
                + "</ConnectString><CredentialRetrieval>None</CredentialRetrieval><Enabled>true</Enabled></DataSourceDefinition>");
            // Each server gets its own free port.
            this.server = new SoapReportServer(this.folder, FreePort(), "2005", "2006", "2010");
            this.server2010 = new SoapReportServer(this.folder, FreePort(), "2010");
            this.server.Start();
            this.server2010.Start();
        }

        public void Dispose()
        {
            this.server.Dispose();
            this.server2010.Dispose();
            // The recursive delete also removes files that the tests add, such as Copy.rdl and
            // LinkedSales.link.
            Directory.Delete(this.folder, true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Copies the request into a dictionary, sets the action under the given key, and routes
        /// "reportAction" to ReportHelper and anything else to ReportDesignerHelper. The answer is
        /// wrapped as a JToken so tests can index into it.
        /// </summary>
        private static JToken Act(ReportDesignerTests.DesignerController controller, string key, string action, object request)
        {
            var json = JObject.FromObject(request).ToObject<Dictionary<string, object>>();
            json[key] = action;
            return JToken.FromObject(key == "reportAction" ? ReportHelper.ProcessReport(json, controller) : ReportDesignerHelper.ProcessDesigner(json, controller));
        }

        [Fact]
        public void FormsCredentialsLogOnForTheServerReportsParameters()
        {
            // Forms logon is turned on only for this test; every other test gets new servers
            // without it.
            this.server.FormsAuthentication = this.server2010.FormsAuthentication = true;
            // The .link file holds the target path, so /Sales/LinkedSales is expected to resolve
            // to /Sales/ServerSales and report that report's parameters.
            File.WriteAllText(Path.Combine(this.folder, "Sales", "LinkedSales.link"), "/Sales/ServerSales");
            // Both URLs end at "ReportServer" without naming an asmx endpoint.
            foreach (string url in new[] { this.server.Url + "ReportServer", this.server2010.Url + "ReportServer" })
            {
                var reportServer = new BoldReports.Intenal.Server.SqlReportingServer { ReportServerUrl = url, ReportPath = "/Sales/LinkedSales", ReportServerFormsCredential = new ReportServerFormsCredential { UserName = "admin", Password = "admin" } };
                Assert.NotNull(reportServer.GetReportDefinition(out string exception));
                Assert.Equal(new[] { "Region" }, reportServer.SSRSReportParameters.Select(parameter => parameter.Name));
            }
        }

        [Fact]
        public void ViewerRendersTheServerReportWithItsSharedDataSourceAndParametersOverTheEndpoints()
        {
            foreach (string url in new[] { this.server.Url + "ReportServer/ReportService2005.asmx", this.server2010.Url + "ReportServer/ReportService2010.asmx" })
            {
                var viewer = new ReportDesignerTests.DesignerController();
                // A new token on each pass keeps the second URL from reusing the report cached for
                // the first.
                string token = Guid.NewGuid().ToString("N");
                // The absence of "Sf_Exception" in the load answer is taken as a successful load.
                Assert.DoesNotContain("Sf_Exception", Act(viewer, "reportAction", "ReportLoad", new { reportViewerToken = token, reportServerUrl = url, reportPath = "/Sales/ServerSales", processingMode = "Remote" }).ToString());
                Assert.Contains("Total East: 219.75", Act(viewer, "reportAction", "GetPageModel", new { reportViewerToken = token, pageIndex = 1 }).ToString());
            }
        }

        [Fact]
        public void DesignerListsOpensAndSavesServerReports()
        {
            var designer = new ReportDesignerTests.DesignerController();
            string url = this.server.Url + "ReportServer";
            // Lists a folder as "Type Name" entries joined with commas; reportInfo travels as a
            // JSON string inside the request.
            Func<string, string> folderItems = path => string.Join(",", Act(designer, "designerAction", "CategoryCatalog",
                new { reportInfo = JsonConvert.SerializeObject(new { reportServerUrl = url }), directoryPath = path })["Categories"]["DirectoryItems"].Select(item => item["Type"] + " " + item["Name"]));
            Assert.Equal("Folder Data Sources,Folder Sales", folderItems("/"));
            Assert.Equal("Report ServerSales", folderItems("/Sales"));

            string reportInfo = JsonConvert.SerializeObject(new { reportServerUrl = url, reportPath = "/Sales/ServerSales" });
            Assert.Contains("\"Name\":\"Total\"", (string)Act(designer, "designerAction", "OpenServerReport", new { reportInfo })["ReportModel"]);

            // The Replace works on the RDL text, so it turns the expression ="Total " into ="Sum "
            // while leaving other occurrences of Total alone.
            string changed = File.ReadAllText(Path.Combine(this.folder, "Sales", "ServerSales.rdl")).Replace("\"Total \"", "\"Sum \"");
            // A null ExceptionMessage means the save succeeded, and the file read back must hold
            // the new text.
            Assert.Null(Act(designer, "designerAction", "SaveServerReport", new { reportInfo, rdlXML = changed })["ExceptionMessage"]);
            Assert.Contains("=\"Sum \"", File.ReadAllText(Path.Combine(this.folder, "Sales", "ServerSales.rdl")));
        }

        [Theory]
        [InlineData("/Sales/ServerSales")]
        [InlineData("Sales/ServerSales.rdl")]
        public void DesignerSavesServerReportsWhereOnlyThe2010EndpointAnswers(string reportPath)
        {
            // A path that starts with "/" is used as a catalog path. Any other path is appended to
            // the server URL, so the second case sends the full URL of Sales/ServerSales.rdl.
            string reportInfo = JsonConvert.SerializeObject(new { reportServerUrl = this.server2010.Url + "ReportServer", reportPath = reportPath.StartsWith("/") ? reportPath : this.server2010.Url + reportPath });
            string changed = File.ReadAllText(Path.Combine(this.folder, "Sales", "ServerSales.rdl")).Replace("\"Total \"", "\"Sum \"");
            Assert.Null(Act(new ReportDesignerTests.DesignerController(), "designerAction", "SaveServerReport", new { reportInfo, rdlXML = changed })["ExceptionMessage"]);
            Assert.Contains("=\"Sum \"", File.ReadAllText(Path.Combine(this.folder, "Sales", "ServerSales.rdl")));
        }

        [Fact]
        public void CreatesServerReportsWhereOnlyThe2010EndpointAnswers()
        {
            var reportingServer = new BoldReports.Intenal.Server.SqlReportingServer { ReportServerUrl = this.server2010.Url + "ReportServer" };
            string exception;
            // The exception text is passed as the assertion message, so a failed create shows the
            // server's error.
            Assert.True(reportingServer.CreateReport("Copy", "/Sales", File.ReadAllBytes(Path.Combine(this.folder, "Sales", "ServerSales.rdl")), out exception), exception);
            // The new report named Copy under /Sales must appear as Copy.rdl in the Sales folder.
            Assert.True(File.Exists(Path.Combine(this.folder, "Sales", "Copy.rdl")));
        }
    }
}
