/*
 * A stub ReportingServer records each overridden call in Calls. The test drives
 * ServerReportProcessor through its own method names and checks which overrides run and in what
 * order. GetItems returns the requested type back, so the test can also see the item type mapped
 * between the server's ItemTypeEnum and the processor's ServerItemType.
 */
using System.Collections.Generic;
using BoldReports.Intenal.Server;
using BoldReports.ServerProcessor;
using Xunit;
using ServerCatalogItem = Syncfusion.Reports.EJ.Server.CatalogItem;
using ServerItemType = Syncfusion.Reports.EJ.Server.ItemTypeEnum;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// A host's report server (as 004's SfReportServer) overrides CheckDraftReport, AutoDraftReport and
    /// GetItems(folder, type); the server report processor calls HasDraftReport, CreateDraftReport and
    /// GetItems(folder, type, permission).
    /// </summary>
    public class ReportingServerTests
    {
        private sealed class HostServer : ReportingServer
        {
            /// <summary>
            /// The entries are appended in call order, so the assertion also checks the sequence.
            /// </summary>
            internal readonly List<string> Calls = new List<string>();

            public override bool CheckDraftReport(out string exception)
            {
                exception = null;
                this.Calls.Add("check");
                return true;
            }

            public override bool AutoDraftReport(string reportName, byte[] reportdata, out string exception)
            {
                exception = null;
                this.Calls.Add("draft " + reportName);
                return true;
            }

            public override List<CatalogItem> GetItems(string folderName, ItemTypeEnum type)
            {
                // The logged flag shows whether the processor's DataSet request arrives as the
                // server's Dataset type.
                this.Calls.Add("items " + folderName + " " + (type == ItemTypeEnum.Dataset));
                // The requested type is returned so the processor's mapping back to ServerItemType
                // can be checked on the result.
                return new List<CatalogItem> { new CatalogItem { Name = "Sales", Type = type } };
            }
        }

        [Fact]
        public void TheHostsOverridesAreReachedThroughTheNamesTheProcessorCalls()
        {
            var server = new HostServer();
            var processor = new ServerReportProcessor { ReportingServer = server };
            string error;
            List<ServerCatalogItem> items;

            Assert.True(processor.HasDraftReport(out error));
            Assert.True(processor.CreateDraftReport("Sales", new byte[] { 1 }, out error));
            // The "Read" permission is taken by the processor, but the host override's signature
            // has no parameter for it.
            Assert.True(processor.GetCatalogItem("/Finance/", ServerItemType.DataSet, "Read", out items));

            Assert.Equal(new[] { "check", "draft Sales", "items /Finance/ True" }, server.Calls);
            Assert.Equal(ServerItemType.DataSet, items[0].Type);
        }
    }
}
