/*
 * Runs a separate XMLA server process on a loopback port and shares it through an xUnit class
 * fixture for the whole test class. The test class registers the SSAS extension in the global
 * report settings. It then drives DataProvider with data sources naming either "SSAS" or
 * "OLEDB-MD" to check the connection test, the catalog list, an MDX query's schema and rows, and a
 * server error message. The fixture's constructor blocks until the port accepts a TCP connection,
 * so every test starts against a listening server, and Dispose ends the process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BoldReports.Web.ReportDesigner;
using Newtonsoft.Json.Linq;
using Xunit;
using ConnectionProperties = BoldReports.RDL.DOM.ConnectionProperties;
using DataSource = BoldReports.RDL.DOM.DataSource;
using SecurityType = BoldReports.RDL.DOM.SecurityType;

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
            // Binding to port 0 makes the operating system choose a free port; the listener is
            // stopped at once so the child process can bind that same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The server DLL path is read from an assembly metadata entry keyed "SsasServerDll";
            // First throws InvalidOperationException if the test assembly has no such entry.
            string dll = typeof(SsasServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "SsasServerDll").Value;
            // The quotes keep a DLL path that contains spaces as one argument to the dotnet host,
            // and --urls makes the server listen on the chosen port.
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls http://127.0.0.1:" + port) { UseShellExecute = false });
            // The catalog named here is the one the database listing in the test expects to find.
            ConnectionString = "Data Source=http://127.0.0.1:" + port + "/olap/msmdpump.dll;Catalog=SalesCatalog";
            // Polls once every 100 ms. The exception filter stops catching once i reaches 300
            // (about 30 seconds) or the process has exited, so a server that never listens fails
            // the fixture instead of looping forever.
            for (int i = 0; ; i++)
            {
                try
                {
                    // The client is disposed as soon as it connects; only the success of the
                    // connection matters.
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
            // Kill is skipped for a process that already ended, since Kill on an exited process
            // throws; WaitForExit then waits at most 10 seconds.
            if (!server.HasExited)
                server.Kill();
            server.WaitForExit(10000);
        }
    }

    /// <summary>
    /// The SSAS data extension (003), registered in ReportConfig.DefaultSettings.Extensions as the report
    /// service registers it, reached as the designer's data actions reach it (DataProvider looks it up by the data
    /// source's provider name) against the SSAS stand-in.
    /// </summary>
    public class SSASDataExtensionTests : IClassFixture<SsasServer>
    {
        private const string Mdx = "SELECT NON EMPTY {[Measures].[Sales Amount], [Measures].[Order Count]} ON COLUMNS, " +
            "NON EMPTY [Product].[Category].[Category].MEMBERS ON ROWS FROM [Sales] WHERE ([Date].[Calendar Year].&[2024])";

        private readonly SsasServer server;

        public SSASDataExtensionTests(SsasServer server)
        {
            this.server = server;
            // ReportConfig.DefaultSettings is static state shared with other test classes, so the
            // settings and the extension list are only created when absent, which keeps entries
            // other tests added.
            ReportConfig.DefaultSettings = ReportConfig.DefaultSettings ?? new ReportSettings();
            ReportConfig.DefaultSettings.Extensions = ReportConfig.DefaultSettings.Extensions ?? new List<Extension>();
            ReportConfig.DefaultSettings.Extensions.Add(new Extension { Name = "SSAS", ClassType = "BoldReports.DataExtensions.SSAS.SSASDataExtension", AssemblyName = "BoldReports.DataExtensions.SSAS" });
        }

        /// <summary>
        /// Builds a data source with database security; any password other than the default "olap"
        /// is expected to make the connection test fail.
        /// </summary>
        private DataSource Source(string provider, string password = "olap")
        {
            return new DataSource
            {
                Name = "Cube",
                SecurityType = SecurityType.DataBase,
                ConnectionProperties = new ConnectionProperties { DataProvider = provider, ConnectString = server.ConnectionString, UserName = "analyst", PassWord = password }
            };
        }

        [Fact]
        public void SsasTestsConnectionAndReturnsQuerySchemaAndRows()
        {
            var settings = new DesignHelperSettings();
            // IsTestConnection answers the string "true" on success; any other string counts as a
            // failed connection.
            Assert.Equal("true", new DataProvider(settings, Source("SSAS")).IsTestConnection());
            Assert.NotEqual("true", new DataProvider(settings, Source("SSAS", "wrong")).IsTestConnection());
            Assert.Contains("SalesCatalog", new DataProvider(settings, Source("SSAS")).GetDataBases());

            // A report's data source names the extension OLEDB-MD.
            string schema = new DataProvider(settings, Source("OLEDB-MD"), Mdx).GetQuerySchema().Item2;
            Assert.Contains("[Measures].[Sales Amount]", schema);
            Assert.Contains("System.Double", schema);

            JArray rows = JArray.Parse(new DataProvider(settings, Source("OLEDB-MD"), Mdx).GetTableData().Item1);
            // Each row's values are joined with ":", so "Bikes:2480.25:2" is category, Sales
            // Amount and Order Count in the order of the MDX columns, for the 2024 slice only.
            Assert.Equal(new[] { "Bikes:2480.25:2", "Clothing:120.75:1" }, rows.Select(row => string.Join(":", row.Values().Select(value => (string)value))));

            // A measure that the cube lacks must raise an exception whose message is the server's
            // error text, word for word.
            var error = Assert.ThrowsAny<Exception>(() => new DataProvider(settings, Source("SSAS"), "SELECT {[Measures].[Profit]} ON COLUMNS FROM [Sales]").GetTableData());
            Assert.Equal("Query (1, 9) The member or level [Measures].[Profit] was not found in the cube.", error.Message);
        }
    }
}
