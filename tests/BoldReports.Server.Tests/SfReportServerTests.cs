/*
 * Exercises SfReportServer inside the hosted service's application domain, against the running
 * report server. The tests list folders and reports, download a report with its shared data source
 * and dataset, create categories and reports, handle drafts, and follow the failure path for a
 * refused token. Each test hands a Call to ServiceHost.Run and returns plain strings, booleans or
 * counts, since results must cross back to the test domain. Effects on the store are then checked
 * through ServiceHost.StoreItem and the files under StorePath, and because the fixture is shared,
 * items created by one test remain for the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BoldReports.Server.Services;
using BoldReports.ServerProcessor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BoldReports.Server.Tests
{
    /// <summary>
    /// SfReportServer called as 001's server processor calls a ReportingServer, and as the designer controller hands
    /// it to that processor, against the report-server stand-in.
    /// </summary>
    public class SfReportServerTests : IClassFixture<ServiceHost>
    {
        private readonly ServiceHost host;

        public SfReportServerTests(ServiceHost host)
        {
            this.host = host;
        }

        [Fact]
        public void ListsCategoriesAndReports()
        {
            // Folders are listed from the root and reports from /Sales/, with a trailing slash on
            // both paths. Each item is turned into Type:Name.
            string[] names = (string[])host.Run(new Call(host, host.Token), c =>
                c.Server().GetItems("/", ItemTypeEnum.Folder).Concat(c.Server().GetItems("/Sales/", ItemTypeEnum.Report)).Select(i => i.Type + ":" + i.Name).ToArray());

            Assert.Contains("Folder:Sales", names);
            Assert.Contains("Report:Product Sales", names);
        }

        [Fact]
        public void DownloadsReportWithSharedDataSourceAndDataSet()
        {
            string[] result = (string[])host.Run(new Call(host, host.Token), c =>
            {
                var server = c.Server("/Sales/Product Sales");
                // GetReport returns a stream of the report definition, read whole so the test can
                // search it for the dataset reference.
                string report = new StreamReader(server.GetReport()).ReadToEnd();
                // Single requires exactly one definition for each requested name.
                var dataSource = server.GetSharedDataSourceDefinitions(new List<string> { "Northwind" }).Single();
                var dataSet = server.GetSharedDataSetDefinitions(new List<string> { "Products" }).Single();
                // Only strings are returned, so the result can cross back into the test domain.
                return new[] { report, dataSource.Extension, dataSource.Password, dataSet.DataSet.Query.CommandText };
            });

            Assert.Contains("<SharedDataSetReference>Products</SharedDataSetReference>", result[0]);
            Assert.Equal("ODBC", result[1]);
            Assert.Equal("boldreports", result[2]);
            Assert.StartsWith("SELECT region", result[3]);
        }

        [Fact]
        public void CreatesCategoryAndReportThenEditsItToNewVersion()
        {
            object[] result = (object[])host.Run(new Call(host, host.Token), c =>
            {
                string exception;
                // Finance is created twice. The test expects Item1 of the first answer and Item2
                // of the second to both be true.
                var created = (Tuple<bool, bool>)c.Server().CreateCategory("Finance", "Finance reports", out exception);
                var again = (Tuple<bool, bool>)c.Server().CreateCategory("Finance", "Finance reports", out exception);
                bool report = c.Server().CreateReport("Budget", "/Finance/", Encoding.UTF8.GetBytes("<Report>1</Report>"), out exception);
                // Editing by the path /Finance/Budget adds a version, so the store item's version
                // becomes 2.
                bool edited = c.Server("/Finance/Budget").EditReport(Encoding.UTF8.GetBytes("<Report>2</Report>"));
                return new object[] { created.Item1, again.Item2, report, edited };
            });

            Assert.Equal(new object[] { true, true, true, true }, result);
            JObject budget = host.StoreItem("Budget");
            Assert.Equal((string)host.StoreItem("Finance")["Id"], (string)budget["CategoryId"]);
            Assert.Equal(2, (int)budget["Version"]);
            // The store keeps each version as files/<item Id>/<version>.rdl.
            Assert.Equal("<Report>2</Report>", File.ReadAllText(Path.Combine(host.StorePath, "files", (string)budget["Id"], "2.rdl")));
        }

        [Fact]
        public void CreatesFindsAndReadsDraftThenPublishesIt()
        {
            JObject draft = host.StoreItem("Untitled");
            // The draft's Id goes in as ReportId, and the Sales category's Id goes in as the
            // argument that later becomes CategoryId.
            string[] result = (string[])host.Run(new Call(host, host.Token, (string)draft["Id"], (string)host.StoreItem("Sales")["Id"]), c =>
            {
                string exception;
                var server = c.Server("/Sales/Untitled");
                bool created = server.AutoDraftReport("Untitled", Encoding.UTF8.GetBytes("<Report>draft</Report>"), out exception);
                bool found = server.CheckDraftReport(out exception);
                Stream draftStream = server.GetDraftReport("Untitled", out exception);
                // The position is reset to 0 so the whole draft is read.
                draftStream.Position = 0;
                string read = new StreamReader(draftStream).ReadToEnd();
                // IsDraft and CategoryId are set before CreateReport. The store check below shows
                // that the published report keeps the draft's Id.
                server.IsDraft = true;
                server.CategoryId = c.Argument;
                bool published = server.CreateReport("Monthly Sales", "/Sales/", Encoding.UTF8.GetBytes("<Report>draft</Report>"), out exception);
                return new[] { created.ToString(), found.ToString(), read, published.ToString() };
            });

            Assert.Equal(new[] { "True", "True", "<Report>draft</Report>", "True" }, result);
            JObject published = host.StoreItem("Monthly Sales");
            Assert.Equal((string)draft["Id"], (string)published["Id"]);
            Assert.False((bool)published["IsDraft"]);
        }

        [Fact]
        public void WrongTokenTakesTheFailurePath()
        {
            JObject report = host.StoreItem("Product Sales");
            // With a token the server refuses, GetReport gives null and GetItems an empty list,
            // yet AutoDraftReport still returns true.
            object[] result = (object[])host.Run(new Call(host, "bearer wrong.token", (string)report["Id"]), c =>
            {
                string exception;
                var server = c.Server("/Sales/Product Sales");
                return new object[] { server.GetReport() == null, server.GetItems("/", ItemTypeEnum.Folder).Count, server.AutoDraftReport("Product Sales", new byte[] { 1 }, out exception) };
            });

            Assert.Equal(new object[] { true, 0, true }, result);
            // The draft that could not go to the server is written under the site folder at
            // DesignerCache/-1/<report Id>/<report name>.
            Assert.True(File.Exists(Path.Combine(host.SitePath, "DesignerCache", "-1", (string)report["Id"], "Product Sales")));
        }

        [Fact]
        public void DesignerRequestKeepsItsUsersServerWhileAnotherUserCalls()
        {
            // The first user's request has made its controller when a request with a token the server refuses comes.
            host.Run(new Call(host, host.Token), c => { AppDomain.CurrentDomain.SetData("designer", new DesignerController()); return null; });
            // The controller made in the first call stays in the domain's data slot. The third
            // call therefore uses that same instance after another controller has been made with
            // the refused token.
            host.Run(new Call(host, "bearer wrong.token"), c => { new DesignerController(); return null; });
            string report = (string)host.Run(new Call(host, host.Token), c => JsonConvert.SerializeObject(((DesignerController)AppDomain.CurrentDomain.GetData("designer"))
                .PostDesignerAction(new Dictionary<string, object> { { "designerAction", "OpenServerReport" }, { "reportInfo", "{\"reportPath\":\"/Sales/Product Sales\"}" } })));

            // The answer must have no Sf_Exception and must name the Northwind data source, so the
            // saved controller still reads the report with the first user's token.
            Assert.DoesNotContain("Sf_Exception", report);
            Assert.Contains("Northwind", report);
        }
    }
}
