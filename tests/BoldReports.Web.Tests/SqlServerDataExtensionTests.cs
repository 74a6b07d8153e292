/*
 * Drives DataProvider with the provider name "SQL" against a SQL Server database taken from an
 * environment variable or a loopback default. The tests check the connection, the database list,
 * the schema and column lists, and a parameterized query's schema and rows. They also check
 * auto-join key detection and a query builder design that joins, aggregates and filters. The last
 * check removes a table from a graph of joins. Each call builds a new DataProvider, and the only
 * shared values are the static connection and table definitions.
 */
using System;
using System.Collections.Generic;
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
    /// SQL Server: SqlDataExtension as the designer's data actions reach it by the provider name "SQL",
    /// against the SQL Server stand-in (stubs/SqlServer) that .ci/run starts and names in BOLDREPORTS_TEST_SQLSERVER.
    /// </summary>
    public class SqlServerDataExtensionTests
    {
        /// <summary>
        /// The environment variable overrides the default, which points at port 14330 with
        /// encryption off.
        /// </summary>
        private static readonly string Connection = Environment.GetEnvironmentVariable("BOLDREPORTS_TEST_SQLSERVER")
            ?? "Data Source=127.0.0.1,14330;Initial Catalog=boldreports_test;Encrypt=false";

        /// <summary>
        /// A TableInfo path lists the schema "dbo" at the DataBase level first, then the table.
        /// </summary>
        private static readonly List<TableInfo> Orders = new List<TableInfo> { new TableInfo { Name = "dbo", SchemaTypes = SchemaTypes.DataBase }, new TableInfo { Name = "orders", SchemaTypes = SchemaTypes.Table } };

        private static readonly List<TableInfo> Regions = new List<TableInfo> { new TableInfo { Name = "dbo", SchemaTypes = SchemaTypes.DataBase }, new TableInfo { Name = "regions", SchemaTypes = SchemaTypes.Table } };

        /// <summary>
        /// Any password other than the default is expected to fail the login.
        /// </summary>
        private static DataSource Source(string password = "boldreports")
        {
            return new DataSource
            {
                Name = "Sales",
                SecurityType = SecurityType.DataBase,
                ConnectionProperties = new ConnectionProperties { DataProvider = "SQL", ConnectString = Connection, UserName = "boldreports", PassWord = password }
            };
        }

        [Fact]
        public void SqlServerTestsConnectionAndListsDatabasesTablesAndColumns()
        {
            Assert.Equal("true", new DataProvider(new DesignHelperSettings(), Source()).IsTestConnection());
            // On failure, IsTestConnection answers the server's error text instead of "true".
            Assert.Contains("Login failed for user 'boldreports'", new DataProvider(new DesignHelperSettings(), Source("wrong")).IsTestConnection());
            Assert.Contains("boldreports_test", new DataProvider(new DesignHelperSettings(), Source()).GetDataBases());

            // QueryingType All asks for every kind of object, and the test checks three of the
            // names in the answer.
            string schema = new DataProvider(new DesignHelperSettings(), Source()).GetSchema(new SchemaDataInfo { QueryingType = SchemaTypes.All });
            Assert.Contains("\"regions\"", schema);
            Assert.Contains("\"east_orders\"", schema);
            Assert.Contains("\"orders_of_year\"", schema);

            // The RootSchema, Name and UniquePath entries locate the table whose columns are
            // listed.
            var orders = new SchemaDataInfo { QueryingType = SchemaTypes.Table, SchemaData = new Dictionary<string, string> { { "RootSchema", "dbo" }, { "Name", "orders" }, { "UniquePath", "dbo.orders" } } };
            string columns = new DataProvider(new DesignHelperSettings(), Source()).GetColumnData(new List<SchemaDataInfo> { orders });
            Assert.Contains("\"amount\"", columns);
            Assert.Contains("\"decimal\"", columns);
        }

        [Fact]
        public void SqlServerReturnsQuerySchemaAndRowsOfAQueryWithAParameter()
        {
            const string query = "SELECT [Region], [Year], [Amount] FROM [dbo].[Orders] WHERE [Region] = @Region";
            // The parameter name keeps the "@" so that it matches the placeholder in the query
            // text.
            var parameters = new List<Parameter> { new Parameter { Name = "@Region", Value = "East" } };

            // Item2 is the schema text, holding column names with .NET type names; a decimal
            // column maps to System.Decimal.
            string schema = new DataProvider(new DesignHelperSettings(), Source(), query, string.Empty, parameters).GetQuerySchema().Item2;
            Assert.Contains("Amount", schema);
            Assert.Contains("System.Decimal", schema);

            string rows = new DataProvider(new DesignHelperSettings(), Source(), query, string.Empty, parameters).GetTableData().Item1;
            // Only East rows come back, with amounts 120.5 and 99.25, and no West row.
            Assert.Contains("120.5", rows);
            Assert.Contains("99.25", rows);
            Assert.DoesNotContain("West", rows);
        }

        [Fact]
        public void SqlServerJoinsTablesByTheirForeignKeyAndRunsTheQueryOfAQueryBuilderDesign()
        {
            // ValidateAutoJoin is expected to find the foreign key and answer it under the key
            // "regions-orders".
            Assert.Contains("\"Key\":\"regions-orders\"", new DataProvider(new DesignHelperSettings(), Source()).ValidateAutoJoin(new List<string> { "orders", "regions" }));

            // The design sums orders.amount as Total, grouped by regions.manager, with orders
            // joined to regions on region. It keeps rows from year 2023 on whose manager contains
            // "n".
            var design = new QueryBuilderDesignInfo
            {
                Tables = new List<Table>
                {
                    new Table { Name = "orders", TableInfo = Orders, Columns = new List<Field> { new Field { Name = "amount", AliasName = "Total", IsSelected = true, AggregateType = "Sum" } } },
                    new Table { Name = "regions", TableInfo = Regions, Columns = new List<Field> { new Field { Name = "manager", IsSelected = true, AggregateType = "GroupBy" } } }
                },
                Joins = new List<Join> { new Join { LeftTableInfo = Orders, RightTableInfo = Regions, RelationKey = "orders-regions", JoinFields = new List<JoinField> { new JoinField { LeftField = "region", OperatorType = "=", RightField = "region" } } } },
                Filters = new List<QueryFilter>
                {
                    new QueryFilter { Name = "year", DataType = "System.Int32", Operator = ">=", Value = new QueryFilterValue { Value1 = 2023 }, TableInfo = Orders },
                    new QueryFilter { Name = "manager", DataType = "System.String", Operator = "Contains", Value = new QueryFilterValue { Value1 = "n" }, TableInfo = Regions }
                }
            };

            string rows = new DataProvider(new DesignHelperSettings(), Source(), string.Empty, string.Empty, null, design).GetTableData().Item1;
            // 219.75 equals 120.5 + 99.25; "Bob" has no "n", so the Contains filter must drop his
            // group.
            Assert.Contains("\"Total\":219.75", rows);
            Assert.Contains("Ann", rows);
            Assert.DoesNotContain("Bob", rows);

            // Removing a table keeps the joins of one side; the tables of the other side are left without joins.
            Func<string, string[], string> remove = (table, joins) => new DataProvider(new DesignHelperSettings(), Source()).RemoveQueryTable(new QueryJoinerInfo
            {
                TableName = table,
                TableNames = new List<string> { "e", "d", "c", "b", "a" },
                Joins = joins.Select(join => new Joiner { LeftTable = join.Split('-')[0], RightTable = join.Split('-')[1] }).ToList()
            });
            // Worked case: the joins a-b, b-e, a-c and c-d are split by removing a. The b-e join
            // stays, no join starting at c remains, and d and c are answered as DependentTables.
            string removed = remove("a", new[] { "a-b", "b-e", "a-c", "c-d" });
            Assert.Contains("\"DependentTables\":[\"d\",\"c\"]", removed);
            Assert.DoesNotContain("\"LeftTable\":\"c\"", removed);
            Assert.Contains("\"LeftTable\":\"b\",\"RightTable\":\"e\"", removed);
            // Removing the end table e of the chain a-b-e keeps the a-b join.
            Assert.Contains("\"LeftTable\":\"a\",\"RightTable\":\"b\"", remove("e", new[] { "a-b", "b-e" }));
        }
    }
}
