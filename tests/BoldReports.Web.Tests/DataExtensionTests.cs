/*
 * Checks that DataProvider reaches each data extension through the provider name on an RDL data
 * source. The ODBC, SQL CE and custom-extension tests build a source with Source, and the query
 * tests wrap it with Query. They then read the provider's string or tuple results. The SQL
 * query-builder tests pass a QueryBuilderDesignInfo instead of query text and compare the
 * generated command. The registration test changes the process-wide ReportConfig.DefaultSettings,
 * and those changes remain for later tests in the same run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoldReports.Data;
using BoldReports.Web.ReportDesigner;
using Xunit;
using ConnectionProperties = BoldReports.RDL.DOM.ConnectionProperties;
using DataSource = BoldReports.RDL.DOM.DataSource;
using Parameter = BoldReports.Data.Parameter;
using SecurityType = BoldReports.RDL.DOM.SecurityType;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// The data extensions as the designer's data actions reach them (DataProvider looks the
    /// extension up by the data source's provider name): ODBC against the PostgreSQL that .ci/run starts
    /// (BOLDREPORTS_TEST_ODBC names it), SQL CE on its SQLite stand-in, SQL Server's query builder, and
    /// an extension that the application registers in ReportConfig.DefaultSettings.Extensions.
    /// </summary>
    public class DataExtensionTests
    {
        /// <summary>
        /// The environment variable wins when it is set. Otherwise the tests use the local
        /// PostgreSQL defaults.
        /// </summary>
        private static readonly string OdbcConnection = Environment.GetEnvironmentVariable("BOLDREPORTS_TEST_ODBC")
            ?? "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=boldreports_test";

        private const string OrdersQuery = "SELECT region, year, amount FROM orders WHERE region = @Region";

        /// <summary>
        /// TestConnection always fails and puts the connection string it received into the error.
        /// The test then sees that text come back through IsTestConnection, which proves that the
        /// registered type was built for that data source.
        /// </summary>
        public class CustomDataExtension : DataExtensionBase
        {
            public override bool TestConnection(out string error)
            {
                error = "reached " + this.ConnectionProperties.ConnectionString;
                return false;
            }
        }

        /// <summary>
        /// The default password is the server's real one. Passing "wrong" triggers the
        /// authentication error, and the SQL CE test passes null.
        /// </summary>
        private static DataSource Source(string provider, string connectString, string password = "boldreports")
        {
            return new DataSource
            {
                Name = "Sales",
                SecurityType = SecurityType.DataBase,
                ConnectionProperties = new ConnectionProperties { DataProvider = provider, ConnectString = connectString, UserName = "boldreports", PassWord = password }
            };
        }

        /// <summary>
        /// The fourth argument is left empty, and the only parameter value is "East".
        /// </summary>
        private static DataProvider Query(DataSource source)
        {
            return new DataProvider(new DesignHelperSettings(), source, OrdersQuery, string.Empty, new List<Parameter> { new Parameter { Name = "@Region", Value = "East" } });
        }

        [Fact]
        public void OdbcTestsConnectionAndReturnsQuerySchemaAndRows()
        {
            // IsTestConnection reports success as the string "true" and failure as the driver's
            // error text, so both outcomes can be compared as strings.
            Assert.Equal("true", new DataProvider(new DesignHelperSettings(), Source("ODBC", OdbcConnection)).IsTestConnection());
            Assert.Contains("password authentication failed", new DataProvider(new DesignHelperSettings(), Source("ODBC", OdbcConnection, "wrong")).IsTestConnection());

            // Item2 of the schema tuple holds the column names with their .NET types. For example,
            // the numeric amount column comes back as System.Decimal.
            string schema = Query(Source("ODBC", OdbcConnection)).GetQuerySchema().Item2;
            Assert.Contains("amount", schema);
            Assert.Contains("System.Decimal", schema);

            // Item1 of the tuple holds the serialised rows, so checking values and region names is
            // enough to prove the filter was applied.
            string rows = Query(Source("ODBC", OdbcConnection)).GetTableData().Item1;
            Assert.Contains("120.5", rows);
            Assert.Contains("99.25", rows);
            Assert.DoesNotContain("West", rows);
        }

        [Fact]
        public void OdbcBindsAParameterWhoseNameHasAnUnderscore()
        {
            // The underscore checks that the parameter name is bound as a whole and not cut short
            // at the underscore.
            string rows = new DataProvider(new DesignHelperSettings(), Source("ODBC", OdbcConnection), "SELECT region, year, amount FROM orders WHERE region = @Order_Region", string.Empty, new List<Parameter> { new Parameter { Name = "@Order_Region", Value = "East" } }).GetTableData().Item1;
            Assert.Contains("99.25", rows);
            Assert.DoesNotContain("West", rows);
        }

        [Fact]
        public void OdbcListsTheDriversAndDataSources()
        {
            // The variable is process-wide and stays set after the test. It points the ODBC driver
            // manager at the test data's odbc.ini, which is where the BoldReportsTest DSN comes
            // from.
            Environment.SetEnvironmentVariable("ODBCINI", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "odbc.ini"));
            // The result is keyed by list name: "OdbcDrivers" holds the installed drivers and
            // "DsnNames" holds the configured data sources.
            var drivers = new DataProvider(new DesignHelperSettings()).GetODBCDrivers();
            Assert.Contains("PostgreSQL Unicode", drivers["OdbcDrivers"].Select(driver => driver.Name));
            Assert.Contains("BoldReportsTest", drivers["DsnNames"].Select(driver => driver.Name));
        }

        [Fact]
        public void UnknownProviderGivesTheCodesError()
        {
            var report = new BoldReports.RDL.DOM.ReportSerializer().GetReportDefinition(File.OpenRead(ReportParameterTests.DataPath("Orders.rdl")));
            // No built-in or registered extension has this name, so the lookup fails once the
            // parameters need the data.
            report.DataSources[0].ConnectionProperties.DataProvider = "NoSuchProvider";
            var helper = new BoldReports.Utilities.ParameterHelper { ReportDefinition = report };
            helper.LoadReport();
            // Record.Exception captures the failure instead of ending the test, so the message can
            // be checked.
            Exception error = Record.Exception(() => helper.GetParameters());
            Assert.Contains("invalid connection \"NoSuchProvider\"", error.Message);
        }

        [Fact]
        public void SqlCeReadsTheRowsOfItsDatabaseFile()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sales.sdf");
            // The SQL CE source carries no password, so null is passed through.
            string rows = Query(Source("SQLCE", "Data Source=" + file, null)).GetTableData().Item1;
            Assert.Contains("99.25", rows);
            Assert.DoesNotContain("West", rows);
        }

        [Fact]
        public void SqlQueryBuilderBuildsTheQueryOfTheDesign()
        {
            // The list is the path from the "dbo" level to the Orders table. The builder joins it
            // into the qualified prefix [dbo].[Orders], and the filter shares the same path.
            var orders = new List<TableInfo> { new TableInfo { Name = "dbo", SchemaTypes = SchemaTypes.DataBase }, new TableInfo { Name = "Orders", SchemaTypes = SchemaTypes.Table } };
            var design = new QueryBuilderDesignInfo
            {
                Tables = new List<Table> { new Table { Name = "Orders", TableInfo = orders, Columns = new List<Field> {
                    new Field { Name = "Region", IsSelected = true, AggregateType = "GroupBy" },
                    new Field { Name = "Amount", IsSelected = true, AggregateType = "Sum" } } } },
                Filters = new List<QueryFilter> { new QueryFilter { Name = "Year", DataType = "System.Int32", Operator = ">=", Value = new QueryFilterValue { Value1 = 2023 }, TableInfo = orders } }
            };
            // The query text is empty and the parameters are null, so GetCommandText builds the
            // command from the design alone. Region is marked GroupBy, so it appears in GROUP BY.
            // Amount is marked Sum, so it becomes SUM(...). The Year filter goes into WHERE as
            // (([dbo].[Orders].[Year] >= 2023)).
            var provider = new DataProvider(new DesignHelperSettings(), Source("SQL", "Data Source=localhost"), string.Empty, string.Empty, null, design);
            Assert.Equal("SELECT [dbo].[Orders].[Region],\nSUM([dbo].[Orders].[Amount]) FROM [dbo].[Orders] WHERE  (([dbo].[Orders].[Year] >= 2023)) GROUP BY [dbo].[Orders].[Region]", provider.GetCommandText());
        }

        [Fact]
        public void SqlQueryBuilderKeepsANestedExpressionTogether()
        {
            var orders = new List<TableInfo> { new TableInfo { Name = "dbo", SchemaTypes = SchemaTypes.DataBase }, new TableInfo { Name = "Orders", SchemaTypes = SchemaTypes.Table } };
            var design = new QueryBuilderDesignInfo
            {
                Tables = new List<Table> { new Table { Name = "Orders", TableInfo = orders, Columns = new List<Field> { new Field { Name = "Amount", IsSelected = true } } } },
                Expressions = new List<Expression> { new Expression { Name = "Gross", QueryExp = "[Amount] + 5" }, new Expression { Name = "Doubled", QueryExp = "[Gross] * 2" } }
            };
            var provider = new DataProvider(new DesignHelperSettings(), Source("SQL", "Data Source=localhost"), string.Empty, string.Empty, null, design);
            // Doubled refers to Gross by name, and the builder puts Gross's text in parentheses.
            // The expected result is ([Amount] + 5) * 2, which means Amount plus 5, then doubled,
            // and not Amount + 5 * 2.
            Assert.Contains("([dbo].[Orders].[Amount] + 5) * 2 AS [Doubled]", provider.GetCommandText());
        }

        [Fact]
        public void RegisteredExtensionIsFoundByItsName()
        {
            // DefaultSettings and its Extensions list are static, so they are created only if
            // missing. The added entry stays for the rest of the process.
            ReportConfig.DefaultSettings = ReportConfig.DefaultSettings ?? new ReportSettings();
            ReportConfig.DefaultSettings.Extensions = ReportConfig.DefaultSettings.Extensions ?? new List<Extension>();
            // The extension is found through its registered name, and its type is located by full
            // class name and assembly name.
            ReportConfig.DefaultSettings.Extensions.Add(new Extension { Name = "TestData", ClassType = typeof(CustomDataExtension).FullName, AssemblyName = typeof(CustomDataExtension).Assembly.GetName().Name });

            // The provider name "TestData" selects the registered type, and its failing
            // TestConnection returns "reached " followed by the connect string.
            Assert.Equal("reached Host=test", new DataProvider(new DesignHelperSettings(), Source("TestData", "Host=test")).IsTestConnection());
            // GetDataExtensions includes registered extension names alongside the built-in ones.
            Assert.Contains("TestData", new DataProvider(new DesignHelperSettings()).GetDataExtensions());
        }
    }
}
