using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoldReports.RDL.DOM;
using BoldReports.Utilities;
using Xunit;
using ReportParameter = BoldReports.Web.ReportParameter;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// ParameterHelper loads a report and gets and sets its parameters, whose available and default
    /// values come from datasets. In Cities.rdlc the caller supplies the data: Region takes its values from Regions and
    /// its default from DefaultRegion (a dataset filter), City from Cities, which a filter on Region restricts and whose
    /// labels a calculated field makes with a Code function. Orders.rdl reads the same kind of cascade through ODBC from
    /// the PostgreSQL that .ci/run starts (BOLDREPORTS_TEST_ODBC).
    /// </summary>
    public class ReportParameterTests
    {
        static ReportParameterTests()
        {
            // The Code block of a report compiles through VBCodeProvider, which runs vbnc from the PATH; under Mono
            // the stand-in of stubs/vbnc, copied beside the tests, serves.
            Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        internal static ReportDataSourceCollection CityData()
        {
            var regions = new[] { new { Name = "Asia", IsDefault = false }, new { Name = "Europe", IsDefault = true } };
            return new ReportDataSourceCollection
            {
                new ReportDataSource { Name = "Regions", Value = regions },
                new ReportDataSource { Name = "DefaultRegion", Value = regions },
                new ReportDataSource
                {
                    Name = "Cities",
                    Value = new[]
                    {
                        new { City = "London", Country = "UK", Region = "Europe", Population = 8900000 },
                        new { City = "Paris", Country = "France", Region = "Europe", Population = 2100000 },
                        new { City = "Tokyo", Country = "Japan", Region = "Asia", Population = 14000000 }
                    }
                }
            };
        }

        internal static string DataPath(string file)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", file);
        }

        private static string Choices(ReportParameterInfo parameter)
        {
            return string.Join(",", parameter.ReportParameterData.Select(data => data.ValueField + "=" + data.DisplayField));
        }

        [Fact]
        public void RdlcParametersTakeTheirValuesFromTheCallersDataAndCascade()
        {
            ParameterHelper helper = new ParameterHelper { ReportPath = DataPath("Cities.rdlc") };
            helper.LoadReport();
            helper.ReportModel.DataSources = CityData();

            ReportParameterInfoCollection parameters = helper.GetParameters();
            Assert.Equal("Asia=Asia,Europe=Europe", Choices(parameters[0]));
            Assert.Equal(new[] { "Europe" }, parameters[0].Values);
            Assert.Equal("London=London (UK),Paris=Paris (France)", Choices(parameters[1]));
            Assert.Equal(new[] { "London", "Paris" }, parameters[1].Values);

            helper.SetParameters(new[] { new ReportParameter { Name = "Region", Values = new List<string> { "Asia" } } });
            parameters = helper.GetParameters();
            Assert.Equal("Tokyo=Tokyo (Japan)", Choices(parameters[1]));
            Assert.Equal(new[] { "Tokyo" }, parameters[1].Values);
        }

        [Fact]
        public void RdlParametersReadTheirValuesThroughTheDataExtension()
        {
            ReportDefinition report = new ReportSerializer().GetReportDefinition(File.OpenRead(DataPath("Orders.rdl")));
            report.DataSources[0].ConnectionProperties.ConnectString = Environment.GetEnvironmentVariable("BOLDREPORTS_TEST_ODBC")
                ?? "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=boldreports_test";
            ParameterHelper helper = new ParameterHelper { ReportDefinition = report };
            helper.LoadReport();
            helper.SetDataSourceCredentials(new[] { new DataSourceCredentials { Name = "Sales", UserId = "boldreports", Password = "boldreports" } });

            ReportParameterInfoCollection parameters = helper.GetParameters();
            Assert.Equal("East=East,West=West", Choices(parameters[0]));
            Assert.Equal(new[] { "2023", "2024" }, parameters[1].Values);

            ReportParameterInfoCollection updated = helper.SetParameter(new ReportParameterInfo
            {
                Name = "Region", Prompt = "Region", Values = new List<string> { "West" }, Labels = new List<string> { "West" }
            });
            Assert.Equal(new[] { "Year" }, updated.Select(parameter => parameter.Name));
            Assert.Equal("2023=2023", Choices(updated[0]));
        }
    }
}
