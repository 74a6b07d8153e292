/*
 * Each test reads a fixture from the Data folder beside the test binaries through
 * ReportSerializer, checks parts of the definition tree, then saves it and reads it back. The
 * round trip compares the XML of the first save with the XML of saving the reread definition, not
 * with the source file, so differences in how the source is formatted don't matter. Save takes any
 * definition object, which lets one helper serve reports, shared datasets and shared data sources.
 * Two tests splice extra XML into Sales2010.rdl as text before parsing, to reach elements the
 * fixtures lack.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BoldReports.RDL.DOM;
using BoldReports.RDL.DOM.Server;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// ReportSerializer reads RDL 2008, 2010 and 2016 reports, shared datasets and shared data
    /// sources, and what it saves reads back to the same definition (saving that again gives the same XML).
    /// </summary>
    public class ReportSerializerTests
    {
        /// <summary>
        /// The caller owns the returned stream; the tests that use it dispose it with using.
        /// </summary>
        private static Stream Open(string file)
        {
            return File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", file));
        }

        private static string Save(object definition)
        {
            MemoryStream stream = new MemoryStream();
            new ReportSerializer().SaveReportDefinition(stream, definition);
            // ToArray copies the whole buffer whatever the stream's Position is, so no rewind is
            // needed after writing.
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>
        /// The serializer's Get methods take streams, so saved XML is wrapped back into UTF-8 bytes
        /// for the reread.
        /// </summary>
        private static Stream ToStream(string xml)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        [Theory]
        [InlineData("Sales2008.rdl", RDLType.RDL2008)]
        [InlineData("Sales2010.rdl", RDLType.RDL2010)]
        [InlineData("Sales2016.rdl", RDLType.RDL2016)]
        public void ReportReadsAndSavesToTheSameDefinition(string file, RDLType rdlType)
        {
            // The same serializer is used for the reread, so the ErrorMessage checked after it
            // belongs to the second read.
            ReportSerializer serializer = new ReportSerializer();
            ReportDefinition report;
            using (Stream stream = Open(file))
                report = serializer.GetReportDefinition(stream);

            Assert.Null(serializer.ErrorMessage);
            Assert.Equal(rdlType, report.RDLType);
            Assert.Equal(new[] { "Sales", "SharedSales" }, report.DataSources.Select(dataSource => dataSource.Name));
            Assert.Equal("Regions", report.DataSets[1].SharedDataSet.SharedDataSetReference);
            Assert.Equal(new[] { "Region", "Year" }, report.ReportParameters.Select(parameter => parameter.Name));

            // RDL 2008 keeps Body and Page on the report itself, while 2010 and 2016 place them in
            // ReportSections, so the first section is taken for those.
            Body body = rdlType == RDLType.RDL2008 ? report.Body : report.ReportSections[0].Body;
            Page page = rdlType == RDLType.RDL2008 ? report.Page : report.ReportSections[0].Page;
            // The casts below depend on these positions in document order: 0 Tablix, 1 Chart, 2
            // GaugePanel, 3 Map, 6 Rectangle.
            Assert.Equal(new[] { typeof(Tablix), typeof(Chart), typeof(GaugePanel), typeof(Map), typeof(Image), typeof(SubReport), typeof(Rectangle) },
                body.ReportItems.Select(item => item.GetType()));
            Tablix tablix = (Tablix)body.ReportItems[0];
            Assert.Equal("YearGroup", tablix.TablixColumnHierarchy.TablixMembers[0].Group.Name);
            Assert.Equal("RegionGroup", tablix.TablixRowHierarchy.TablixMembers[0].Group.Name);
            Assert.Equal("=Sum(Fields!Amount.Value)", ((TextBox)tablix.TablixBody.TablixRows[0].TablixCells[0].CellContents.ReportItem).Paragraphs[0].TextRuns[0].Value);
            Assert.Equal(VisualizationType.Bar, ((Chart)body.ReportItems[1]).ChartData.ChartSeriesCollection[0].Type);
            // GaugeScales holds the base scale type, so the cast checks that a radial scale was
            // created; its MaximumValue keeps the text "100".
            RadialScale scale = (RadialScale)((GaugePanel)body.ReportItems[2]).RadialGauges[0].GaugeScales[0];
            Assert.Equal("100", scale.MaximumValue.Value);
            Assert.IsType<RadialPointer>(scale.GaugePointers[0]);
            Assert.IsType<MapPolygonLayer>(((Map)body.ReportItems[3]).MapLayers[1]);
            Assert.IsType<Line>(((Rectangle)body.ReportItems[6]).ReportItems[0]);
            // 1056 is 11 inches at 96 pixels per inch.
            Assert.Equal(1056, page.PageHeight.PixelValue);
            Assert.Equal("Title", page.PageHeader.ReportItems[0].Name);

            string saved = Save(report);
            ReportDefinition reread = serializer.GetReportDefinition(ToStream(saved));
            Assert.Null(serializer.ErrorMessage);
            Assert.Equal(rdlType, reread.RDLType);
            // If the first save dropped or changed anything, saving the reread definition would
            // give different XML.
            Assert.Equal(saved, Save(reread));
        }

        [Fact]
        public void AQueryDesignerJoinKeepsItsTablesAndAllItsFields()
        {
            // Replace affects every closing QueryParameters tag, but only the first dataset's join
            // is read. The join carries two JoinFields, so the test can show that the second is
            // not lost.
            string xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sales2010.rdl")).Replace("</QueryParameters>",
                "</QueryParameters><QueryDesignerState><Joins><Join LeftTable=\"Orders\" RightTable=\"Regions\" JoinType=\"Inner\"><JoinFields>" +
                "<JoinField LeftField=\"Region\" RightField=\"Name\" OperatorType=\"=\" /><JoinField LeftField=\"Year\" RightField=\"Year\" OperatorType=\"=\" />" +
                "</JoinFields></Join></Joins></QueryDesignerState>");
            // Single also asserts that the first dataset ends up with exactly one join.
            Join join = new ReportSerializer().GetReportDefinition(ToStream(xml)).DataSets[0].Query.QueryDesignerState.Joins.Single();
            Assert.Equal("Regions", join.RightTable);
            Assert.Equal(new[] { "Region", "Year" }, join.JoinFields.Select(field => field.LeftField));
        }

        [Fact]
        public void ACustomReportItemKeepsItsHierarchiesAndInlineData()
        {
            string xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sales2010.rdl"));
            // IndexOf finds the first opening ReportItems tag, so the custom item becomes the
            // body's first item and pushes the Tablix to index 1. The newlines and indentation
            // inside DataRows check that whitespace between elements adds no rows or cells.
            xml = xml.Insert(xml.IndexOf("<ReportItems>") + "<ReportItems>".Length,
                "<CustomReportItem Name=\"Custom\"><Type>Sparkline</Type><CustomData><DataSetName>Sales</DataSetName>" +
                "<DataColumnHierarchy><DataMembers><DataMember><Group Name=\"Years\" /></DataMember></DataMembers></DataColumnHierarchy>" +
                "<DataRowHierarchy><DataMembers><DataMember /></DataMembers></DataRowHierarchy>" +
                "<DataRows>\n <DataRow>\n  <DataCell>\n   <DataValue>\n    <Name>X</Name>\n    <Value>=Fields!Year.Value</Value>\n   </DataValue>\n  </DataCell>\n" +
                "  <DataCell><DataValue><Name>Y</Name><Value>=Sum(Fields!Amount.Value)</Value></DataValue></DataCell>\n </DataRow>\n</DataRows>" +
                "</CustomData></CustomReportItem>");
            ReportItems items = new ReportSerializer().GetReportDefinition(ToStream(xml)).ReportSections[0].Body.ReportItems;
            CustomReportItem item = (CustomReportItem)items[0];
            Assert.Equal("Years", item.CustomData.DataColumnHierarchy.DataMembers[0].Group.Name);
            Assert.Single(item.CustomData.DataRowHierarchy.DataMembers);
            // DataRows is a list of rows, each row a list of cells, and each cell a list of
            // DataValues. Single on each cell asserts one value per cell, and the names keep their
            // order X, Y.
            Assert.Equal(new[] { "X", "Y" }, item.CustomData.DataRows.Single().Select(cell => cell.Single().Name));
            Assert.Equal("=Sum(Fields!Amount.Value)", item.CustomData.DataRows[0][1][0].Value);
            Assert.IsType<Tablix>(items[1]);
        }

        [Fact]
        public void SharedDataSetReadsAndSavesToTheSameDefinition()
        {
            ReportSerializer serializer = new ReportSerializer();
            SharedDataSet sharedDataSet;
            using (Stream stream = Open("Regions.rsd"))
                sharedDataSet = serializer.GetSharedDataSet(stream);

            Assert.Equal("Regions", sharedDataSet.DataSet.Name);
            // The shared dataset points at the shared data source by name, the same SharedSales
            // name the report fixtures use.
            Assert.Equal("SharedSales", sharedDataSet.DataSet.Query.DataSourceReference);
            Assert.Equal("@Year", sharedDataSet.DataSet.Query.DataSetParameters[0].Name);

            string saved = Save(sharedDataSet);
            // Same round-trip rule as for reports: the resave of the reread definition must equal
            // the first save.
            Assert.Equal(saved, Save(serializer.GetSharedDataSet(ToStream(saved))));
        }

        [Fact]
        public async Task SharedDataSourceReadsAndSavesToTheSameDefinition()
        {
            ReportSerializer serializer = new ReportSerializer();
            DataSourceDefinition dataSource;
            using (Stream stream = Open("SharedSales.rds"))
                dataSource = await serializer.GetSharedDataSourceDefinitionAsync(stream);

            Assert.Equal("SQL", dataSource.Extension);
            Assert.Equal(CredentialRetrievalEnum.Store, dataSource.CredentialRetrieval);
            Assert.Equal("reporter", dataSource.UserName);

            string saved = Save(dataSource);
            Assert.Equal(saved, Save(await serializer.GetSharedDataSourceDefinitionAsync(ToStream(saved))));
        }
    }
}
