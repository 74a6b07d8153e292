using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BoldReports.Web.ReportDesigner;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// Starts the SSAS stand-in (stubs/SsasServer, an XMLA service) on a free port of 127.0.0.1.
    /// </summary>
    public sealed class SsasServer : IDisposable
    {
        private readonly Process server;

        public SsasServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string dll = typeof(SsasServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "SsasServerDll").Value;
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls http://127.0.0.1:" + port) { UseShellExecute = false });
            ConnectionString = "Data Source=http://127.0.0.1:" + port + "/olap/msmdpump.dll;Catalog=SalesCatalog";
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        break;
                }
                catch (SocketException) when (i < 300 && !server.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string ConnectionString { get; }

        public void Dispose()
        {
            if (!server.HasExited)
                server.Kill();
            server.WaitForExit(10000);
        }
    }

    /// <summary>
    /// Job A1: the SSAS data extension (003), registered in ReportConfig.DefaultSettings.Extensions as the report
    /// service registers it, reached through the designer's data actions against the SSAS stand-in.
    /// </summary>
    public class SSASDataExtensionTests : IClassFixture<SsasServer>
    {
        private const string Mdx = "SELECT NON EMPTY {[Measures].[Sales Amount], [Measures].[Order Count]} ON COLUMNS, " +
            "NON EMPTY [Product].[Category].[Category].MEMBERS ON ROWS FROM [Sales] WHERE ([Date].[Calendar Year].&[2024])";

        private readonly SsasServer server;

        public SSASDataExtensionTests(SsasServer server)
        {
            this.server = server;
            ReportConfig.DefaultSettings = ReportConfig.DefaultSettings ?? new ReportSettings();
            ReportConfig.DefaultSettings.Extensions = ReportConfig.DefaultSettings.Extensions ?? new List<Extension>();
            ReportConfig.DefaultSettings.Extensions.Add(new Extension { Name = "SSAS", ClassType = "BoldReports.DataExtensions.SSAS.SSASDataExtension", AssemblyName = "BoldReports.DataExtensions.SSAS" });
        }

        private static JToken Act(ReportDesignerTests.DesignerController designer, string action, object request)
        {
            var json = JObject.FromObject(request).ToObject<Dictionary<string, object>>();
            json["designerAction"] = action;
            return JToken.FromObject(ReportDesignerHelper.ProcessDesigner(json, designer));
        }

        private string Source(string provider, string password)
        {
            return JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "__type", "BoldReports.RDL.DOM.DataSource" }, { "Name", "Cube" }, { "SecurityType", 2 },
                { "ConnectionProperties", new Dictionary<string, object> { { "__type", "BoldReports.RDL.DOM.ConnectionProperties" }, { "DataProvider", provider }, { "ConnectString", server.ConnectionString }, { "UserName", "analyst" }, { "PassWord", password } } }
            });
        }

        private static object Query(string source, string mdx)
        {
            return new { datasource = source, queryInfo = JsonConvert.SerializeObject(new { QueryText = mdx }) };
        }

        [Fact]
        public void SsasTestsConnectionAndReturnsQuerySchemaAndRows()
        {
            var designer = new ReportDesignerTests.DesignerController();
            Assert.Equal("true", (string)Act(designer, "TestConnection", new { datasource = Source("SSAS", "olap"), isDOMModel = true })["TestConnection"]);
            Assert.NotEqual("true", (string)Act(designer, "TestConnection", new { datasource = Source("SSAS", "wrong"), isDOMModel = true })["TestConnection"]);

            string source = JsonConvert.SerializeObject(new { Name = "Cube", Provider = "SSAS", ConnectionString = server.ConnectionString, Username = "analyst", Password = "olap", SecurityType = 2 });
            Assert.Contains("SalesCatalog", (string)Act(designer, "DataBases", new { datasource = source })["Databases"]);

            // A report's data source names the extension OLEDB-MD.
            string schema = (string)Act(designer, "QuerySchema", Query(Source("OLEDB-MD", "olap"), Mdx))["QuerySchema"];
            Assert.Contains("[Measures].[Sales Amount]", schema);
            Assert.Contains("System.Double", schema);

            JArray rows = JArray.Parse((string)Act(designer, "ExecuteQuery", Query(Source("OLEDB-MD", "olap"), Mdx))["ResultData"]);
            Assert.Equal(new[] { "Bikes:2480.25:2", "Clothing:120.75:1" }, rows.Select(row => string.Join(":", row.Values().Select(value => (string)value))));

            Assert.Equal("Sf_Exception - Query (1, 9) The member or level [Measures].[Profit] was not found in the cube.",
                (string)Act(designer, "ExecuteQuery", Query(Source("OLEDB-MD", "olap"), "SELECT {[Measures].[Profit]} ON COLUMNS FROM [Sales]")));
        }
    }
}
