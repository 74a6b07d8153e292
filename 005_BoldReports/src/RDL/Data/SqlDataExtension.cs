/*
 * Supplies SQL Server data to reports. It builds a connection string, pointing it at a local SSH
 * tunnel port when one is open, and opens a SqlConnection. It can switch the session user with
 * EXECUTE AS and rewrites the dataset command for collation before loading results into a
 * DataTable, either capped by a configured fetch limit or paged through a FetchLimit placeholder.
 * GenerateQuery turns a query-builder model into layered CTEs with row numbers, windowed
 * aggregates, chart grouping or toggle-visibility filtering. Catalog helpers read databases,
 * result schema and foreign keys so the designer can propose, prune and check table joins.
 * UpdateCollation must rewrite Command.Text before GetCommand copies it, and GetCommand leaves the
 * connection unset for GetTable or GetTableOnDemand to attach.
 */
using BoldReports.RDL;
using BoldReports.RDL.Internal;
using BoldReports.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
namespace BoldReports.RDL.Data
{
    /// <summary>
    /// With this attribute Newtonsoft.Json uses opt-out member selection, so every public property,
    /// including both helper objects below, is serialized unless marked otherwise.
    /// </summary>
    [Newtonsoft.Json.JsonObjectAttribute]
    class SqlDataExtension : BoldReports.Data.DataExtensionBase
    {
        /// <summary>
        /// Schema provider used by GetDataSourceSchema and GetTableColumns; each of its calls
        /// receives this extension, so it can reach the same connection settings.
        /// </summary>
        public SqlSchema SchemaHelper { get; set; }

        /// <summary>
        /// Builds SQL text from designer state for GetCommandText, passing the current Command
        /// along with the design info.
        /// </summary>
        public SqlQueryBuilder QueryBuilderHelper { get; set; }

        /// <summary>
        /// Seeds the designer flags and creates both helpers, so neither helper is null after
        /// construction unless a setter replaces it.
        /// </summary>
        public SqlDataExtension()
        {
            // Replaces any inherited dictionary with six designer flags stored as the string
            // "true"; GetDesignerState parses them back with bool.TryParse. The FetchLimit and
            // DataFetchLimitPerBatch keys are not seeded, so GetFetchLimit yields -1 and
            // GetDataFetchLimitPerBatch yields 0 until those keys are added.
            CustomProperties = new Dictionary<string, object>();
            CustomProperties.Add("QueryDesignerEnabled", "true");
            CustomProperties.Add("QueryFilterEnabled", "true");
            CustomProperties.Add("QueryExpressionEnabled", "true");
            CustomProperties.Add("QueryJoinerEnabled", "true");
            CustomProperties.Add("QueryColumnEdit", "true");
            CustomProperties.Add("QueryParameterEnabled", "true");
            this.SchemaHelper = new SqlSchema();
            this.QueryBuilderHelper = new SqlQueryBuilder();
        }

        /// <summary>
        /// This method gets the data from Sql DataBase and returns an object.
        /// </summary>
        public override object GetData(out string error)
        {
            ReportUtil.UpdateMethodType(this.GetType().FullName, "GetData");
            error = string.Empty;
            SqlConnection sqlConnection = null;
            SqlCommand impersonateCommand = null;
            SqlCommand revertCommand = null;
            try
            {
                // Host and port come from the configured connection string; GetConnectionString
                // then swaps in the tunnel's local endpoint when the tunnel is connected. The SQL
                // connection's using block is nested inside, so it is disposed before the tunnel.
                using (SSHConnection sshConnection = new SSHConnection(this.ConnectionProperties.SSHConnectionSettings, GetHostDetails(ConnectionProperties.ConnectionString)))
                {
                    bool isImpersonation = !string.IsNullOrEmpty(this.ConnectionProperties.Impersonate) ? true : false;
                    using (sqlConnection = new SqlConnection(GetConnectionString(sshConnection)))
                    {
                        try
                        {
                            // If the first open fails with a SqlException whose message contains
                            // "connection was successfully established", a guidance message is
                            // thrown instead of retrying. Any other SqlException triggers one more
                            // Open call, and a failure there escapes this inner try and reaches
                            // the outer catch.
                            sqlConnection.Open();
                        }
                        catch (SqlException ex)
                        {
                            if (ex != null && ex.Message.Contains("connection was successfully established"))
                            {
                                error = ex.Message + ". To resolve this, refer the link https://learn.microsoft.com/en-us/ef/core/what-is-new/ef-core-7.0/breaking-changes?tabs=v7#high-impact-changes.";
                                // The outer catch stores this message in error, and the finally
                                // block skips its rethrow for messages containing that phrase, so
                                // in this case GetData returns null instead of throwing.
                                throw new Exception(error, ex);
                            }
                            sqlConnection.Open();
                        }

                        try
                        {
                            if (isImpersonation)
                            {
                                // EXECUTE AS runs on the same connection before the data query, so
                                // the query and every later command on this session run under the
                                // impersonated user.
                                using (impersonateCommand = new SqlCommand(GetImpersonationQuery(), sqlConnection))
                                {
                                    impersonateCommand.ExecuteNonQuery();
                                }
                            }
                            // Must run before GetCommand reads Command.Text, because it inserts
                            // COLLATE clauses into that text and writes the result back to
                            // Command.Text.
                            UpdateCollation();
                            // GetTable attaches the connection to the command and applies any
                            // fetch limit. Returning here still runs the finally block, which
                            // throws only if error has been set.
                            return GetTable(sqlConnection, GetCommand(Command.Text));
                        }
                        catch (SqlException ex)
                        {
                            // The rethrown exception is caught by the outer catch, which logs it
                            // again and keeps its message; the finally block then throws a new
                            // plain Exception carrying only that message text.
                            ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "Sql", ex, "GetData", this.GetType().Name);
                            error = ex.Message;
                            throw;
                        }
                        catch (Exception ex)
                        {
                            error = ex.Message;
                            // Non-SQL failures are wrapped by ReportUtil.UpdateException; the
                            // outer catch then overwrites error with the wrapped exception's
                            // message.
                            throw ReportUtil.UpdateException(Helper != null ? Helper.CommonProperties : null, "RE0105", null, null, null, null, ex.Message, null, ex, null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "Sql", ex, "GetData", this.GetType().Name);
                error = ex.Message;
            }
            finally
            {
                // These commands were already disposed by their using blocks; the checks here
                // cover exits that happen before or during those blocks.
                if (impersonateCommand != null)
                {
                    impersonateCommand.Dispose();
                }
                if (revertCommand != null)
                {
                    revertCommand.Dispose();
                }
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
                // Any failure is surfaced to the caller as a new Exception holding only the
                // message. The one exception is the handshake case above, which falls through to
                // return null.
                if (!string.IsNullOrEmpty(error) && !error.Contains("connection was successfully established"))
                {
                    throw new Exception(error);
                }
            }
            // Reached only after the outer catch handled an error whose message contains
            // "connection was successfully established".
            return null;
        }

        /// <summary>
        /// Follows the same connection, impersonation, collation and error flow as GetData, but
        /// loads one page of rows through GetTableOnDemand. A maxRowsPerBatch of 0 falls back to
        /// the configured batch size.
        /// </summary>
        public override object GetDataOnDemand(out string error, long batchStartRowNumber = 0, long maxRowsPerBatch = 0)
        {
            // The method label passed here is "GetData", the same label GetData uses.
            ReportUtil.UpdateMethodType(this.GetType().FullName, "GetData");
            error = string.Empty;
            SqlConnection sqlConnection = null;
            SqlCommand impersonateCommand = null;
            SqlCommand revertCommand = null;
            try
            {
                using (SSHConnection sshConnection = new SSHConnection(this.ConnectionProperties.SSHConnectionSettings, GetHostDetails(ConnectionProperties.ConnectionString)))
                {
                    bool isImpersonation = !string.IsNullOrEmpty(this.ConnectionProperties.Impersonate) ? true : false;
                    using (sqlConnection = new SqlConnection(GetConnectionString(sshConnection)))
                    {
                        try
                        {
                            sqlConnection.Open();
                        }
                        catch (SqlException ex)
                        {
                            if (ex != null && ex.Message.Contains("connection was successfully established"))
                            {
                                // Same handshake-failure handling as in GetData: the error text
                                // carries the guidance and the finally block does not rethrow it.
                                error = ex.Message + ". To resolve this, refer the link https://learn.microsoft.com/en-us/ef/core/what-is-new/ef-core-7.0/breaking-changes?tabs=v7#high-impact-changes.";
                                throw new Exception(error, ex);
                            }
                            sqlConnection.Open();
                        }

                        try
                        {
                            if (isImpersonation)
                            {
                                using (impersonateCommand = new SqlCommand(GetImpersonationQuery(), sqlConnection))
                                {
                                    impersonateCommand.ExecuteNonQuery();
                                }
                            }
                            // Rewrites Command.Text with COLLATE clauses; it must run before
                            // GetCommand copies that text.
                            UpdateCollation();
                            // Call the method that supports pagination
                            return GetTableOnDemand(sqlConnection, GetCommand(Command.Text), batchStartRowNumber, maxRowsPerBatch);
                        }
                        catch (SqlException ex)
                        {
                            // SqlExceptions from the query are logged here and again in the outer
                            // catch. GetTableOnDemand wraps its own failures in
                            // InvalidOperationException, so those reach the general catch below
                            // instead.
                            ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "Sql", ex, "GetData", this.GetType().Name);
                            error = ex.Message;
                            throw;
                        }
                        catch (Exception ex)
                        {
                            error = ex.Message;
                            // Wrapped failures end up as the message of the Exception thrown from
                            // the finally block.
                            throw ReportUtil.UpdateException(Helper != null ? Helper.CommonProperties : null, "RE0105", null, null, null, null, ex.Message, null, ex, null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "Sql", ex, "GetData", this.GetType().Name);
                error = ex.Message;
            }
            finally
            {
                if (impersonateCommand != null)
                {
                    impersonateCommand.Dispose();
                }
                if (revertCommand != null)
                {
                    revertCommand.Dispose();
                }
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
                // Same rethrow rule as GetData: any error except the handshake message becomes a
                // thrown Exception.
                if (!string.IsNullOrEmpty(error) && !error.Contains("connection was successfully established"))
                {
                    throw new Exception(error);
                }
            }
            return null;
        }

        /// <summary>
        /// Executes the command once with the FetchLimit placeholder replaced by OFFSET/FETCH. With
        /// batchStartRowNumber 200 and maxRowsPerBatch 100, the placeholder becomes "OFFSET 200
        /// ROWS FETCH NEXT 100 ROWS ONLY". With no batch size from the argument or the properties,
        /// it becomes "OFFSET 200 ROWS", which returns every row after the offset.
        /// </summary>
        private DataTable GetTableOnDemand(DbConnection dbConnection, SqlCommand command, long batchStartRowNumber = 0, long maxRowsPerBatch = 0)
        {
            DataTable dataTable = new DataTable();

            // Determine the batch size and query string
            long batchLimit = maxRowsPerBatch > 0 ? maxRowsPerBatch : GetDataFetchLimitPerBatch();
            // Kept so the command can be restored to the exact text it arrived with when no
            // rewrite applies.
            string originalQuery = command.CommandText;

            // Track whether we opened the connection, so we know to close it
            bool connectionWasAlreadyOpen = (dbConnection.State == ConnectionState.Open);

            try
            {
                // Make sure the command is tied to this connection
                command.Connection = (SqlConnection)dbConnection;

                // Open connection if needed
                if (!connectionWasAlreadyOpen)
                {
                    // Opened here only when the caller passed a closed connection; the finally
                    // block closes only connections opened here.
                    dbConnection.Open();
                }

                // Inject pagination (OFFSET/FETCH in place of the FetchLimit placeholder)
                var (modifiedQuery, isModified) = this.AddRowNumberClause(originalQuery, batchStartRowNumber, batchLimit);

                // If query was modified to support pagination, update the command text
                if (isModified)
                {
                    // The rewritten text stays on the command after this method returns.
                    command.CommandText = modifiedQuery;
                    using (var reader = command.ExecuteReader())
                    {
                        dataTable.Load(reader);
                    }
                }
                else
                {
                    // If not modifiable, revert to original and just do a normal fallback
                    command.CommandText = originalQuery;
                    using (var reader = command.ExecuteReader())
                    {
                        dataTable.Load(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wrap exceptions with additional context
                throw new InvalidOperationException("Error retrieving data: " + ex.Message, ex);
            }
            finally
            {
                // If we opened the connection just for this method, close it now
                if (!connectionWasAlreadyOpen)
                {
                    dbConnection.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Replaces the 'FetchLimit' placeholder in the SQL query with an OFFSET/FETCH clause for pagination.
        /// </summary>
        public Tuple<string, bool> AddRowNumberClause(string query, long batchStartRowNumber, long batchLimit)
        {
            // Blank input is returned unchanged (null becomes empty) with false, so the caller
            // runs the original text.
            if (string.IsNullOrWhiteSpace(query))
                return Tuple.Create(query ?? string.Empty, false);

            try
            {
                // String.Replace is ordinal and case-sensitive and replaces every occurrence of
                // "FetchLimit", including one inside a longer word or a string literal. When no
                // occurrence exists, the text is returned unchanged but still flagged true.
                string modifiedQuery = query.Replace("FetchLimit", batchLimit > 0 ? $"OFFSET {batchStartRowNumber} ROWS FETCH NEXT {batchLimit} ROWS ONLY" : $"OFFSET {batchStartRowNumber} ROWS");
                return Tuple.Create(modifiedQuery, true); // Indicates the replacement was successful
            }
            catch (Exception)
            {
                // A failed replacement also reports false, and the caller then runs the original
                // query.
                return Tuple.Create(query ?? string.Empty, false);
            }
        }

        /// <summary>
        /// Gets the number of rows to fetch per batch from the custom properties.
        /// </summary>
        private int GetDataFetchLimitPerBatch()
        {
            // Starts at 0, meaning no per-batch cap. A failed int.TryParse also leaves 0, so a
            // missing, null or non-numeric property yields 0.
            int dataFetchLimitPerBatchVal = 0;
            if (CustomProperties != null && CustomProperties.Count > 0)
            {
                string fetchLimitPerBatch = CustomProperties.ContainsKey("DataFetchLimitPerBatch") && CustomProperties["DataFetchLimitPerBatch"] != null ? CustomProperties["DataFetchLimitPerBatch"].ToString() : string.Empty;
                bool isNumericFetchLimit = !string.IsNullOrEmpty(fetchLimitPerBatch) && int.TryParse(fetchLimitPerBatch, out dataFetchLimitPerBatchVal);
                if (isNumericFetchLimit)
                {
                    // Parsed values below 100 are raised to 100: "25" gives 100, "-5" gives 100,
                    // and "500" stays 500.
                    dataFetchLimitPerBatchVal = dataFetchLimitPerBatchVal < 100 ? 100 : dataFetchLimitPerBatchVal;
                    return dataFetchLimitPerBatchVal;
                }
                else
                {
                    return dataFetchLimitPerBatchVal;
                }
            }
            return dataFetchLimitPerBatchVal;
        }

        /// <summary>
        /// Generates SQL query based on QueryBuilderModel with pagination support and limit query. </summary>
        public override string GenerateQuery(QueryBuilderModel queryBuilderModel)
        {
            // An empty Query yields an empty string. Chart models take their own path. Otherwise
            // the query is wrapped as "WITH BaseData AS (query)" and a second CTE is added. For
            // Query "SELECT * FROM T", no aggregations, no toggle and one group field Region, the
            // result is the BaseData CTE followed by "BaseDataWithRowNumbers AS (SELECT
            // BaseData.*, ROW_NUMBER() OVER (ORDER BY Region) AS row_number FROM BaseData)SELECT *
            // FROM BaseDataWithRowNumbers ORDER BY (SELECT NULL) FetchLimit".
            string finalQuery = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(queryBuilderModel.Query))
                {
                    // Chart output carries no FetchLimit token, so the paging replacement later
                    // leaves it unchanged.
                    if (queryBuilderModel.ItemType == ModelType.ChartModel)
                    {
                        finalQuery = this.GenerateChartQuery(queryBuilderModel);
                    }
                    else
                    {
                        // Base query CTE with original query
                        string baseDataCte = "WITH BaseData AS (" + queryBuilderModel.Query + ")";

                        // With aggregations, each row keeps all base columns and gains windowed
                        // aggregate columns plus row_number. Windowed aggregates leave the row
                        // count unchanged, unlike GROUP BY.
                        if (queryBuilderModel.AggregationFields != null && queryBuilderModel.AggregationFields.Count > 0)
                        {
                            string aggregatedQuery = this.GenerateAggregatedQuery(queryBuilderModel);
                            string rowNumberQuery = this.GenerateRowNumberQuery(queryBuilderModel);

                            var selectColumns = new List<string>();
                            // The aggregate list is empty when GroupExpressions is null.
                            // GenerateRowNumberQuery always returns a ROW_NUMBER expression, so
                            // the SELECT list never ends in a bare comma.
                            if (!string.IsNullOrEmpty(aggregatedQuery)) selectColumns.Add(aggregatedQuery);
                            if (!string.IsNullOrEmpty(rowNumberQuery)) selectColumns.Add(rowNumberQuery);

                            finalQuery = baseDataCte + ",AggregatedDataWithRanks AS (SELECT BaseData.*," +
                                         string.Join(", ", selectColumns) +
                                         " FROM BaseData)";
                            // Final query with aggregation
                            if (!queryBuilderModel.ToggleInformation.HasToggle)    
                                finalQuery += "SELECT * FROM AggregatedDataWithRanks ORDER BY (SELECT NULL) FetchLimit";
                        }
                        else
                        {
                            // Create CTE for row numbers
                            finalQuery = baseDataCte + ", BaseDataWithRowNumbers AS (SELECT BaseData.*, " +
                                    this.GenerateRowNumberQuery(queryBuilderModel) +
                                    " FROM BaseData)";

                            // Final query with sorting and pagination
                            if (!queryBuilderModel.ToggleInformation.HasToggle)
                                finalQuery += "SELECT * FROM BaseDataWithRowNumbers ORDER BY (SELECT NULL) FetchLimit";
                        }

                        // For toggles the final SELECT is left off above, and GenerateToggleQuery
                        // appends further CTEs plus its own filtered SELECT to the open WITH
                        // chain.
                        if (queryBuilderModel.ToggleInformation.HasToggle)
                        {
                            finalQuery = this.GenerateToggleQuery(queryBuilderModel, finalQuery);
                        }
                    }
                }
                return (!string.IsNullOrEmpty(finalQuery)) ? finalQuery : "";
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Produces one row per category with aggregated values when both categories and value
        /// aggregations exist, and distinct category and value rows otherwise. Chart-property
        /// aggregates are computed once over the whole source and cross-joined onto every row. With
        /// category Region and an Avg on Sales, ChartData selects "Region, AVG(CAST(Sales AS
        /// FLOAT)) AS AvgofSales ... GROUP BY Region".
        /// </summary>
        private string GenerateChartQuery(QueryBuilderModel queryBuilderModel)
        {
            try
            {
                // Get columns from ChartInformation
                var categoryColumns = queryBuilderModel.ChartInformation?.CategoryFields;
                // Both lists are null, never empty, when there are no matching fields, hence the
                // ?.Count checks below.
                var chartValueColumns = this.GetAggregationColumns(queryBuilderModel, false); // Regular aggregations
                var chartPropertyColumns = this.GetAggregationColumns(queryBuilderModel, true); // Chart properties aggregations

                // Create CTE for data with aggregations
                string chartDataCte = string.Empty;
                string chartPropertyData = string.Empty;

                // GROUP BY repeats the category list, so every selected non-aggregate column is
                // grouped, as SQL Server requires.
                if (categoryColumns?.Count > 0 && chartValueColumns?.Count > 0)
                {
                    // With category and value field aggregations
                    chartDataCte = $@"
                    ChartData AS (
                        SELECT 
                            {string.Join(", ", categoryColumns)},
                            {string.Join(", ", chartValueColumns)}
                        FROM ({queryBuilderModel.Query}) AS SourceData
                        GROUP BY {string.Join(", ", categoryColumns)}
                    )";
                }
                else
                {
                    // Without aggregation
                    var chartColumns = this.GetChartColumns(queryBuilderModel);
                    // GetChartColumns returns categories followed by value fields, so SELECT
                    // DISTINCT collapses repeated category and value pairs.
                    if (chartColumns?.Count > 0)
                    {
                        chartDataCte = $@"
                        ChartData AS (
                            SELECT DISTINCT 
                                {string.Join(", ", chartColumns)}
                            FROM ({queryBuilderModel.Query}) AS SourceData
                        )";
                    }
                }

                // Create CTE for chart property values if available
                if (chartPropertyColumns?.Count > 0)
                {
                    chartPropertyData = $@",
                    ChartPropertiesData AS (
                        SELECT 
                            {string.Join(", ", chartPropertyColumns)}
                        FROM ({queryBuilderModel.Query}) AS SourceData
                    )";
                }

                // Add ORDER BY clause if we have category fields
                string orderByClause = "1"; // Default ordering
                // Ordinal 1 sorts by the first output column when there are no categories. With
                // the property CTE joined, category names gain the cd. prefix so ORDER BY refers
                // to the ChartData side of the join.
                if (categoryColumns?.Count > 0)
                {
                    orderByClause = string.Join(", ", categoryColumns.Select(col =>
                        string.IsNullOrEmpty(chartPropertyData) ? col : $"cd.{col}"));
                }

                // Construct final query with all CTEs
                if (!string.IsNullOrEmpty(chartDataCte))
                {
                    // Both CTEs share one WITH; chartPropertyData begins with its own comma so it
                    // can follow chartDataCte directly.
                    if (!string.IsNullOrEmpty(chartPropertyData))
                    {
                        // With separate chart property data
                        return $@"
                        WITH {chartDataCte}{chartPropertyData}
                        SELECT 
                            cd.*,
                            cpd.*
                        FROM ChartData cd
                        CROSS JOIN ChartPropertiesData cpd
                        ORDER BY {orderByClause}";
                    }
                    else
                    {
                        // Without separate chart property data
                        return $@"
                    WITH {chartDataCte}
                    SELECT * FROM ChartData
                    ORDER BY {orderByClause}";
                    }
                }

                // Fallback to original query
                return queryBuilderModel.Query;
            }
            catch (Exception)
            {
                // Any failure while building falls back to the unmodified source query.
                return queryBuilderModel.Query;
            }
        }

        /// <summary>
        /// Category fields come first, then value fields. Duplicates are kept, and missing
        /// ChartInformation yields an empty list.
        /// </summary>
        private List<string> GetChartColumns(QueryBuilderModel queryBuilderModel)
        {
            List<string> columns = new List<string>();

            // Get columns from ChartInformation
            if (queryBuilderModel.ChartInformation?.CategoryFields != null)
            {
                columns.AddRange(queryBuilderModel.ChartInformation.CategoryFields);
            }

            if (queryBuilderModel.ChartInformation?.ValueFields != null)
            {
                columns.AddRange(queryBuilderModel.ChartInformation.ValueFields);
            }

            return columns;
        }

        /// <summary>
        /// isChartProperty picks the source list: false reads ChartInformation.AggregationFields,
        /// true reads ChartPropertyFields and skips those with AggregationType.None. Aliases join
        /// the enum name, "of" and the field, for example "AvgofSales" or
        /// "AvgofSales_ChartProperty".
        /// </summary>
        private List<string> GetAggregationColumns(QueryBuilderModel queryBuilderModel, bool isChartProperty)
        {
            if (queryBuilderModel?.ChartInformation == null)
            {
                return null;
            }

            var columns = new List<string>();

            // Handle regular aggregations from AggregationFields
            if (!isChartProperty && queryBuilderModel.ChartInformation.AggregationFields != null)
            {
                foreach (var aggregation in queryBuilderModel.ChartInformation.AggregationFields)
                {
                    string aggregatedStr = this.GetFormatAggregation(aggregation.AggregationType, aggregation.FieldName);
                    string aliasName = $"{aggregation.AggregationType}of{aggregation.FieldName}";
                    columns.Add(aggregatedStr + " AS " + aliasName);
                }
            }
            // Handle chart property aggregations from ChartPropertyFields
            else if (isChartProperty && queryBuilderModel.ChartInformation.ChartPropertyFields != null)
            {
                foreach (var propertyField in queryBuilderModel.ChartInformation.ChartPropertyFields)
                {
                    // Only include fields with non-None aggregation
                    if (propertyField.AggregationType != AggregationType.None)
                    {
                        string aggregatedStr = this.GetFormatAggregation(propertyField.AggregationType, propertyField.FieldName);
                        string aliasName = $"{propertyField.AggregationType}of{propertyField.FieldName}_ChartProperty";
                        columns.Add(aggregatedStr + " AS " + aliasName);
                    }
                }
            }

            // Null instead of an empty list lets callers test with ?.Count > 0.
            return columns.Count > 0 ? columns : null;
        }

        /// <summary>
        /// Only CountDistinct and Avg are spelled out. Every other enum member is written as its
        /// name followed by the field in parentheses, so those names must be valid T-SQL aggregate
        /// functions. Avg casts to FLOAT because T-SQL AVG over an integer column returns an
        /// integer.
        /// </summary>
        private string GetFormatAggregation(AggregationType type, string fieldName)
        {
            switch (type)
            {
                case AggregationType.CountDistinct:
                    return $"COUNT(DISTINCT {fieldName})";
                case AggregationType.Avg:
                    return $"AVG(CAST({fieldName} AS FLOAT))";
                default:
                    return $"{type.ToString()}({fieldName})";
            }
        }

        /// <summary>
        /// Generates a SQL query string that supports Toggle Visibility functionality.
        /// This method constructs a new SQL query with layered Common Table Expressions (CTEs) 
        /// to group and filter data based on the hierarchical toggle group states.
        /// The returned query filters rows to only include those that should be displayed 
        /// according to the current toggle state, and includes a 'ToggleAction' column 
        /// indicating which group (if any) should be toggled on click.
        /// </summary>
        /// <param name="model">Model containing query details, grouping structure, and current toggle states.</param>
        /// <param name="baseQuery">The original root query string to be wrapped.</param>
        /// <returns>A new SQL query string with toggle-specific group filtering logic.</returns>
        private string GenerateToggleQuery(QueryBuilderModel model, string baseQuery)
        {
            // Exit early if the base query is empty.
            if (string.IsNullOrWhiteSpace(baseQuery))
            {
                // A blank base query yields an empty string rather than the input.
                return string.Empty;
            }

            // Exit early if no grouping expressions are configured.
            if (model?.GroupExpressions == null || model.GroupExpressions.Count == 0)
            {
                return baseQuery;
            }

            // Map every group with a valid name to whether it is hidden initially (IsToggleHidden).
            var toggleGroups = model.GroupExpressions
                .Where(groupExpression => !string.IsNullOrWhiteSpace(groupExpression?.GroupName))
                .ToDictionary(groupExpression => groupExpression.GroupFieldName, groupExpression => groupExpression.IsToggleHidden);

            // Skip toggle query generation if no groups are eligible for toggling.
            if (toggleGroups != null && toggleGroups.Count == 0)
            {
                return baseQuery;
            }

            // Initialize ToggleInformation object, which stores group state and metadata
            if (model.ToggleInformation == null)
            {
                // Guarantees a state dictionary exists before the clicked key is looked up.
                model.ToggleInformation = new ToggleInformation();
                model.ToggleInformation.ToggleGroupsState = new Dictionary<string, bool>();
            }

            // Determine which group was clicked/toggled by the user.
            string toggleGroupKey = model.ToggleInformation.CurrentToggleGroupKey;
            
            // Flip the stored toggle state of the clicked group key.
            if (!string.IsNullOrWhiteSpace(toggleGroupKey))
            {
                // A key present in ToggleGroupsState counts as toggled, so clicking the same key
                // again removes it and restores the group's initial state. The model is updated in
                // place and keeps this state for the next call.
                if (model.ToggleInformation.ToggleGroupsState.ContainsKey(toggleGroupKey))
                {
                    model.ToggleInformation.ToggleGroupsState.Remove(toggleGroupKey);
                }
                else
                    model.ToggleInformation.ToggleGroupsState[toggleGroupKey] = true; // true == hideable
            }

            // Build the sorting expression for grouping hierarchy.
            string orderByClause = string.Join(", ", toggleGroups.Keys.Select(groupName =>
                $"[{groupName}]"
            ));

            // Convert toggle state dictionary into a '|'-separated list of toggled keys per group level.
            string toggleStateExpression = this.GenerateToggleStateExpression( model.ToggleInformation.ToggleGroupsState, toggleGroups.Count);

            // Generate SQL snippets for group-based key logic and dynamic toggle row indexing.
            List<string> groupExpressions = GenerateToggleGroupKey(toggleGroups.Keys.ToList(), model);
            // One ROW_NUMBER per group level. They partition by the growing prefixes of the hashed
            // group keys, so ToggleRowNumberN = 1 marks the first row of each level-N group.
            List<string> toggleRowNumberExpressions = GenerateToggleRowKey(toggleGroups.Count, orderByClause);

            // Any missing expression list means toggling cannot be expressed, so the untouched CTE
            // chain is returned.
            if (groupExpressions == null || groupExpressions.Count == 0 ||
                toggleRowNumberExpressions == null || toggleRowNumberExpressions.Count == 0)
            {
                return baseQuery;
            }

            try
            {
                // Pick the CTE to wrap (based on whether aggregation exists)
                string wrapCTE = model.AggregationFields != null && model.AggregationFields.Count > 0
                            ? "AggregatedDataWithRanks"
                            : "BaseData";

                // Final Toggle CTE and Filtered SELECT construction
                return $@"{baseQuery},
                GroupKeyData AS (
                SELECT *, {string.Join(", ", groupExpressions)}
                FROM {wrapCTE}
                ),
                GroupRowKeyData AS (
                SELECT *, {string.Join(", ", toggleRowNumberExpressions)}
                FROM GroupKeyData
                ),
                ToggleGroupData AS (
                SELECT *, {this.GenerateToggleStateColumns(toggleGroups.Count, toggleStateExpression, toggleGroups.Keys.ToList(), new HashSet<string>(toggleGroups.Where(toggleGroup => toggleGroup.Value).Select(group => group.Key)))}
                FROM GroupRowKeyData
                )
                SELECT *, {this.GenerateToggleActionExpression(toggleGroups.Count)} AS ToggleAction
                FROM ToggleGroupData
                WHERE {this.UpdateToggleHiddenState(toggleGroups.Count)}
                ORDER BY {orderByClause}
                FetchLimit;";
            }
            catch
            {
                // Fallback to original query if anything goes wrong
                return baseQuery;
            }
        }

        /// <summary>
        /// Builds a string from the current toggle state dictionary that lists, for each group level,
        /// the comma-separated keys toggled at that level; levels are separated by '|'.
        /// The level of a key is the number of '-' separators it contains.
        /// </summary>
        /// <param name="toggleGroupsState">Dictionary of toggle group states (true = hideable).</param>
        /// <param name="groupCount">Number of toggleable groups.</param>
        /// <returns>'|'-separated string of toggled keys per group level.</returns>
        private string GenerateToggleStateExpression(Dictionary<string, bool> toggleGroupsState, int groupCount)
        {
            // Each toggled key is placed by its level, which is the number of '-' characters it
            // contains. With state {"K1", "K3", "K1-K2"} all true and groupCount 2, level 0 gets
            // "K1,K3" and level 1 gets "K1-K2", giving "K1,K3|K1-K2". Keys whose stored value is
            // false are skipped.
            if (toggleGroupsState == null || groupCount == 0)
            {
                return string.Empty;
            }

            Dictionary<int, string> toggleKeysFormatByLevel = toggleGroupsState
                .Where(toggleState => toggleState.Value == true && !string.IsNullOrWhiteSpace(toggleState.Key))
                .GroupBy(toggleState => toggleState.Key.Split('-').Length - 1)
                .Where(toggleGroupLevel => toggleGroupLevel.Key <= groupCount)
                .ToDictionary(toggleGroupLevel => toggleGroupLevel.Key, toggleGroupLevel => string.Join(",", toggleGroupLevel.Select(toggleState => toggleState.Key)));

            // Emits exactly groupCount segments, leaving untoggled levels empty, so index N lines
            // up with GroupExpanded(N+1). Levels at or beyond groupCount never appear in the
            // output.
            return string.Join(
                        "|",
                            Enumerable.Range(0, groupCount).Select(currentLevel => toggleKeysFormatByLevel.ContainsKey(currentLevel) ? toggleKeysFormatByLevel[currentLevel] : string.Empty)
                        );
        }

        /// <summary>
        /// Generates a list of SQL expressions that calculate unique group keys 
        /// for each toggle-enabled group based on SHA1 hashes 
        /// of source field values.
        /// </summary>
        /// <param name="toggleGroups">List of toggle-enabled group names.</param>
        /// <param name="model">Query builder model containing data type metadata and group expressions.</param>
        /// <returns>List of SQL expressions like LEFT(HASHBYTES(...)) AS ToggleGroupKeyN.</returns>
        private List<string> GenerateToggleGroupKey(List<string> toggleGroups, QueryBuilderModel model)
        {
            // Each group value is converted to text by GetFieldDataType and hashed with SHA1.
            // CONVERT style 2 renders the hash as 40 hex digits, and the first 8 are kept as
            // ToggleGroupKeyN. The suffix uses the list position, so a skipped entry leaves a gap
            // rather than renumbering later keys.
            if (toggleGroups == null || model == null)
            {
                return null;
            }

            var groupExpressions = new List<string>();

            for (int groupIndex = 0; groupIndex < toggleGroups.Count; groupIndex++)
            {
                string toggleGroupFieldName = toggleGroups[groupIndex];
                if (string.IsNullOrWhiteSpace(toggleGroupFieldName))
                {
                    continue;
                }

                string fieldConvertExpression = GetFieldDataType(toggleGroupFieldName, model);
                if (string.IsNullOrWhiteSpace(fieldConvertExpression))
                {
                    continue;
                }

                groupExpressions.Add($"LEFT(CONVERT(VARCHAR(40), HASHBYTES('SHA1', {fieldConvertExpression}), 2), 8) AS ToggleGroupKey{groupIndex + 1}");
            }

            return groupExpressions;
        }

        /// <summary>
        /// Builds a list of SQL ROW_NUMBER() expressions that partition data 
        /// by successive prefixes of ToggleGroupKeyN columns, ordered by the 
        /// user-defined group fields hierarchy. This ensures that toggle logic 
        /// assigns each row correct relative positions within nested group levels.
        /// </summary>
        /// <param name="groupCount">Total number of toggle-enabled group levels.</param>
        /// <param name="groupOrderName">String expression representing ORDER BY fields (e.g., "[Continent],[Country]").</param>
        /// <returns>List of SQL ROW_NUMBER() expressions for partitioning each group hierarchy.</returns>
        private List<string> GenerateToggleRowKey(int groupCount, string groupOrderName)
        {
            // For groupCount 2 and order "[Region], [Country]", this yields ToggleRowNumber1
            // partitioned by ToggleGroupKey1 and ToggleRowNumber2 partitioned by ToggleGroupKey1,
            // ToggleGroupKey2, both ordered by those fields. A row numbered 1 at a level is that
            // group's header row.
            if (groupCount == 0 || string.IsNullOrWhiteSpace(groupOrderName))
            {
                return null;
            }

            var toggleRowNumberExpressions = new List<string>(groupCount);
            string partitionByClause = string.Empty;

            for (int groupLevel = 1; groupLevel <= groupCount; groupLevel++)
            {
                partitionByClause += (partitionByClause.Length > 0 ? ", " : "") + $"ToggleGroupKey{groupLevel}";
                toggleRowNumberExpressions.Add($"ROW_NUMBER() OVER (PARTITION BY {partitionByClause} ORDER BY {groupOrderName}) AS ToggleRowNumber{groupLevel}");
            }

            return toggleRowNumberExpressions;
        }

        /// <summary>
        /// Generates SQL expressions that convert expand/collapse toggle state strings 
        /// into binary flags (1 = expanded, 0 = collapsed) per toggleable group. Aligns group key and state 
        /// index by position. Assumes toggleGroups are ordered from outermost to innermost (i.e., 
        /// the first toggleGroup column corresponds to index 0 in the state string).
        /// </summary>
        /// <param name="groupCount">Number of toggle-enabled group items.</param>
        /// <param name="toggleGroupState">String expression representing current expand/collapse state. 
        /// Empty string means no group has been toggled.</param>
        /// <param name="toggleGroups">List of group field names where each entry corresponds to a generated ToggleGroupKeyN column.</param>
        /// <param name="hiddenGroups">Set of groups that are collapsed until toggled.</param>
        /// <returns>Comma-separated SQL expressions declaring the GroupExpandedN flags. Empty string if input is invalid.</returns>
        private string GenerateToggleStateColumns(int groupCount, string toggleGroupState, List<string> toggleGroups, HashSet<string> hiddenGroups)
        {
            // For each level, the row's joined key (for example ToggleGroupKey1 + '-' +
            // ToggleGroupKey2) is searched for in that level's comma list. A match flips the
            // group's default. Groups marked IsToggleHidden default to 0 (collapsed) and become 1
            // when listed; other groups default to 1 and become 0 when listed.
            if (groupCount == 0 || toggleGroups == null || hiddenGroups == null)
                return string.Empty;

            // GroupState = '0|3,4'
            string[] toggleStates = (toggleGroupState ?? string.Empty).Split('|');
            var builder = new StringBuilder();

            string groupKeyJoinExpression = string.Empty;
            for (int groupLevel = 0; groupLevel < groupCount; groupLevel++)
            {                
                // ToggleGroupKey1 + '-' + ToggleGroupKey2 + '-' + ToggleGroupKey3 + '-' + ToggleGroupKey4 + '-'
                groupKeyJoinExpression += (groupLevel > 0 ? " + '-' + " : "") + $"ToggleGroupKey{groupLevel + 1}";

                // '0'
                string currentToggleLevel = groupLevel < toggleStates.Length ? (toggleStates[groupLevel] ?? string.Empty) : string.Empty;
                // Doubling single quotes keeps the state text inside the generated SQL string
                // literal.
                currentToggleLevel = currentToggleLevel.Replace("'", "''");

                // 'subregion'
                string toggleGroupName = groupLevel < toggleGroups.Count ? (toggleGroups[groupLevel] ?? string.Empty) : string.Empty;

                // Groups in hiddenGroups start collapsed (0) and expand when toggled.
                // Other groups start expanded (1) and collapse when toggled.
                int isHidden = (!string.IsNullOrWhiteSpace(toggleGroupName) && hiddenGroups.Contains(toggleGroupName)) ? 0 : 1;

                // Commas separate the per-level CASE expressions, so the result drops straight
                // into a SELECT list.
                if (builder.Length > 0)
                    builder.Append(", ");

                // CASE 
                // WHEN LEN('0') > 0 AND CHARINDEX(',' + ToggleGroupKey1 + ',', ',0,') > 0 THEN 0
                // ELSE 1 END AS GroupExpanded{i + 1}
                builder.Append($"CASE WHEN LEN('{currentToggleLevel}') > 0 AND CHARINDEX(',' + {groupKeyJoinExpression} + ',', ',{currentToggleLevel},') > 0 THEN {1 - isHidden} ELSE {isHidden} END AS GroupExpanded{groupLevel + 1}");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Generates a SQL WHERE clause condition that controls row visibility based on 
        /// combinations of ToggleRowNumberN and GroupExpandedN flags.
        /// Logic rules:
        /// - The first row of every group combination is always visible.
        /// - Other rows are visible only when all required parent groups are expanded.
        /// </summary>
        /// <param name="groupCount">Number of toggle-enabled group levels.</param>
        /// <returns>SQL WHERE clause expression.</returns>
        private string UpdateToggleHiddenState(int groupCount)
        {
            // With no groups the filter is false, and no rows are returned.
            if (groupCount == 0)
                return "1=0"; // Return false if no toggle groups exist

            var visibilityConditions = new List<string>();

            // Rule 1: Group row conditions.
            // The first row of every group combination is always included.
            visibilityConditions.Add($"({string.Join(" AND ", Enumerable.Range(1, groupCount).Select(groupRowIndex => $"ToggleRowNumber{groupRowIndex}=1"))})");

            // Rule 2: Hidden group row after state.
            for (int groupIndex = 1; groupIndex <= groupCount; groupIndex++)
            {
                // Group rows in the current group and ahead of it must be expanded.
                string expandedGroups = string.Join(" AND ", Enumerable.Range(1, groupIndex).Select(groupIndex => $"GroupExpanded{groupIndex}=1"));

                // Data rows in the current group and ahead of it must be expanded.
                if (groupIndex == groupCount)
                {
                    // Hide group rows
                    visibilityConditions.Add($"({expandedGroups})");
                }
                else
                {
                    // Hide data rows
                    string dataRowsInRightGroups = string.Join(" AND ", Enumerable.Range(groupIndex + 1, groupCount - groupIndex).Select(toggleRowNumber => $"ToggleRowNumber{toggleRowNumber}=1"));
                    // The data-row test requires ToggleRowNumber = 1 at every deeper level, so
                    // only the first row under each deeper group passes this clause.
                    visibilityConditions.Add($"({expandedGroups} AND {dataRowsInRightGroups})");
                }
            }

            // Final output: Show rows when **any** of the above conditions holds true.
            return string.Join(" OR ", visibilityConditions);
        }

        /// <summary>
        /// Builds a SQL CASE expression used to populate the ToggleAction column.  
        /// This value of the ToggleAction helps the client-side UI determine which 
        /// toggleable group row was clicked by the user.
        /// </summary>
        /// <param name="groupCount">Number of toggle-enabled group levels.</param>
        /// <returns>SQL CASE expression that outputs the group level, 
        /// followed by '|' and the concatenated group keys up to that level.</returns>
        private string GenerateToggleActionExpression(int groupCount)
        {
            // Builds "CASE WHEN ... THEN ... ELSE '' END" with one WHEN per level. For groupCount
            // 2: "WHEN ToggleRowNumber1=1 AND ToggleRowNumber2=1 THEN '1|' + ToggleGroupKey1 WHEN
            // ToggleRowNumber2=1 AND GroupExpanded1=1 THEN '2|' + ToggleGroupKey1 + '-' +
            // ToggleGroupKey2". CASE takes the first true branch, so a row heading both levels
            // reports level 1.
            if (groupCount == 0)
            {
                return "''";
            }

            var toggleActionCases = new List<string>(groupCount);

            for (int currentLevel = 1; currentLevel <= groupCount; currentLevel++)
            {
                // Include current group row if matched all conditions.
                var matchingToggleRowConditions = new List<string>
                {
                    $"ToggleRowNumber{currentLevel}=1"
                };

                // Include successive data rows under the current group row.
                if (currentLevel < groupCount)
                {
                    matchingToggleRowConditions.Add(string.Join(" AND ", Enumerable.Range(currentLevel + 1, groupCount - currentLevel).Select(rowIndex => $"ToggleRowNumber{rowIndex}=1")));
                }

                // Include all parent group rows in expanded state.
                if (currentLevel > 1)
                {
                    // Inner headers become clickable only when every enclosing group is expanded,
                    // matching the visibility rule in UpdateToggleHiddenState.
                    matchingToggleRowConditions.Add(string.Join(" AND ", Enumerable.Range(1, currentLevel - 1).Select(groupIndex => $"GroupExpanded{groupIndex}=1")));
                }

                string whenMatchingToggleRowCondition = string.Join(" AND ", matchingToggleRowConditions);

                // result: 
                // '1|' + ToggleGroupKey1 ...
                // '2|' + ToggleGroupKey1 + '-' + ToggleGroupKey2 ...
                string toggleActionValue = string.Join(" + '-' + ", Enumerable.Range(1, currentLevel).Select(groupIndex => $"ToggleGroupKey{groupIndex}"));
                string toggleActionExpression = $"WHEN {whenMatchingToggleRowCondition} THEN '{currentLevel}|' + {toggleActionValue}";

                toggleActionCases.Add(toggleActionExpression);
            }

            // Rows matching no level get an empty string, which marks them as not clickable.
            return "CASE " + string.Join(" ", toggleActionCases) + " ELSE '' END";
        }

        /// <summary>
        /// Returns a T-SQL expression that turns the field into text so HASHBYTES can hash it.
        /// Lookup is by exact .NET type name, so "System.Int32?" needs its own entry. Unknown types
        /// are cast to VARCHAR(50), and missing type metadata casts to VARCHAR(20), writing [NULL]
        /// for a null field name.
        /// </summary>
        private string GetFieldDataType(string field, QueryBuilderModel model)
        {
            if (string.IsNullOrWhiteSpace(field) || model?.DataSetFieldTypes == null || model?.DataSetFieldTypes.Count == 0)
            {
                return $"CAST([{field ?? "NULL"}] AS VARCHAR(20))";
            }

            // Fields absent from DataSetFieldTypes, or mapped to a null type, are treated as
            // strings and hashed as the bare column.
            string strType = model.DataSetFieldTypes.FirstOrDefault(dataType => dataType.Key == field).Value ?? typeof(string).FullName;

            var dataTypeConvert = new Dictionary<string, string>
            {
                {"System.DateTime", $"CONVERT(VARCHAR(20), [{field}], 120)" },
                {"System.DateTimeOffset", $"CONVERT(VARCHAR(30), [{field}], 127)" },
                {"System.TimeSpan", $"CONVERT(VARCHAR(20), [{field}])" },
                {"System.DateOnly", $"CONVERT(VARCHAR(10), [{field}], 23)" },
                {"System.TimeOnly", $"CONVERT(VARCHAR(8), [{field}], 108)" },
                {"System.Int16", $"CAST([{field}] AS VARCHAR(6))" },
                {"System.Int32", $"CAST([{field}] AS VARCHAR(11))" },
                {"System.Int64", $"CAST([{field}] AS VARCHAR(20))" },
                {"System.Decimal", $"CAST([{field}] AS VARCHAR(30))" },
                {"System.Double", $"CAST([{field}] AS VARCHAR(30))" },
                {"System.Single", $"CAST([{field}] AS VARCHAR(20))" },
                {"System.Byte", $"CAST([{field}] AS VARCHAR(3))"},
                {"System.Boolean", $"CASE WHEN [{field}] = 1 THEN 'True' ELSE 'False' END"},
                {"System.String", $"[{field}]" },
                {"System.Char", $"CAST([{field}] AS VARCHAR(1))" },
                {"System.Guid", $"CAST([{field}] AS VARCHAR(36))" },
                {"System.Byte[]", $"CONVERT(VARCHAR(MAX), [{field}], 2)" },
                {"System.DateTime?", $"CONVERT(VARCHAR(20), [{field}], 120)" },
                {"System.Int32?", $"CAST([{field}] AS VARCHAR(11))" },
                {"System.Int64?", $"CAST([{field}] AS VARCHAR(20))" },
                {"System.Decimal?", $"CAST([{field}] AS VARCHAR(30))" },
                {"System.Boolean?", $"CASE WHEN [{field}] IS NULL THEN 'NULL' WHEN [{field}] = 1 THEN 'True' ELSE 'False' END" },
                {"System.Guid?", $"CAST([{field}] AS VARCHAR(36))" }
            };

            if (!dataTypeConvert.TryGetValue(strType, out var columnConversion))
            {
                return $"CAST([{field}] AS VARCHAR(50))";
            }
            return columnConversion;
        }

        /// <summary>
        /// Adds windowed aggregate columns that leave row counts unchanged. Groups with
        /// IsChildGroup false contribute GroupName, and those with true contribute GroupFieldName.
        /// For each aggregation it emits up to three columns: one partitioned by the first list,
        /// one partitioned by the second, and a grand total over all rows.
        /// </summary>
        private string GenerateAggregatedQuery(QueryBuilderModel queryBuilderModel)
        {
            if (queryBuilderModel?.GroupExpressions == null ||
                queryBuilderModel.AggregationFields == null ||
                !queryBuilderModel.AggregationFields.Any())
            {
                return string.Empty;
            }
            // Separate closed / open groups
            var groupedExpressions = queryBuilderModel.GroupExpressions
                .ToLookup(g => g.IsChildGroup);

            // Extract fields
            string closedGroupFields = string.Join(",", groupedExpressions[false].Select(g => g.GroupName));
            string openGroupFields = string.Join(",", groupedExpressions[true].Select(g => g.GroupFieldName));

            // Build select columns
            List<string> selectcolumns = new List<string>();
            foreach (var aggregation in queryBuilderModel.AggregationFields)
            {
                string aggregatedStr = this.GetFormatAggregation(aggregation.AggregationType, aggregation.FieldName);

                if (!string.IsNullOrEmpty(closedGroupFields))
                {
                    // Digits are stripped only in PARTITION BY; the alias keeps them. Group names
                    // "Region1,Country1" give "PARTITION BY Region,Country" with alias prefix
                    // "Region1_Country1".
                    string cleanedClosedGroupFields = Regex.Replace(closedGroupFields, @"\d", "");
                    selectcolumns.Add(
                        $"{aggregatedStr} OVER (PARTITION BY {cleanedClosedGroupFields}) AS {closedGroupFields.Replace(',', '_')}_{aggregation.FieldName}_{aggregation.AggregationType}"
                    );
                }

                if (!string.IsNullOrEmpty(openGroupFields))
                {
                    selectcolumns.Add(
                        $"{aggregatedStr} OVER (PARTITION BY {openGroupFields}) AS {openGroupFields.Replace(',', '_')}_{aggregation.FieldName}_{aggregation.AggregationType}"
                    );
                }
                // A grand-total column per aggregation; an Avg of Sales yields "AVG(CAST(Sales AS
                // FLOAT)) OVER () AS Sales_Avg".
                selectcolumns.Add(
                    $"{aggregatedStr} OVER () AS {aggregation.FieldName}_{aggregation.AggregationType}"
                );
            }
            return string.Join(", ", selectcolumns);
        }

        /// <summary>
        /// Without groups the numbering order is arbitrary because of ORDER BY (SELECT NULL).
        /// Otherwise rows are numbered in GroupFieldName order, for example "ORDER BY Region,
        /// Country".
        /// </summary>
        private string GenerateRowNumberQuery(QueryBuilderModel queryBuilderModel)
        {
            if (queryBuilderModel.GroupExpressions == null || queryBuilderModel.GroupExpressions.Count == 0)
            {
                return "ROW_NUMBER() OVER (ORDER BY (SELECT NULL)) AS row_number";
            }

            // Create a string of "GroupFieldName" values separated by commas
            string groupFields = string.Join(", ", queryBuilderModel.GroupExpressions.Select(g => $"{g.GroupFieldName}"));

            return $"ROW_NUMBER() OVER (ORDER BY {groupFields}) AS row_number";
        }
        /// <summary>
        /// Joins every group's SortField with commas and no spaces; null SortField values become
        /// empty entries.
        /// </summary>
        private string GenerateSortingFields(QueryBuilderModel queryBuilderModel)
        {
            return string.Join(",", queryBuilderModel.GroupExpressions.Select(temp => temp.SortField));
        }

        /// <summary>
        /// Sets error to an empty string and returns null.
        /// </summary>
        internal object GetServerNames(out string error)
        {
            try
            {
                error = string.Empty;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, error, ex, error + ex.StackTrace, "GetServerNames", this.GetType().Name);
            }
            return null;
        }

        /// <summary>
        /// REVERT ends an EXECUTE AS context and returns the session to its previous user.
        /// </summary>
        private string GetRevertQuery()
        {
            return "REVERT";
        }

        /// <summary>
        /// Single quotes in the user name are doubled so it stays one T-SQL literal: O'Neil becomes
        /// 'O''Neil'. Callers here run the statement only when Impersonate is non-empty.
        /// </summary>
        private string GetImpersonationQuery()
        {
            if (string.IsNullOrEmpty(ConnectionProperties.Impersonate))
            {
                return string.Empty;
            }
            return "EXECUTE AS USER = " + "'" + (ConnectionProperties.Impersonate ?? string.Empty).Replace("'", "''") + "' ";
        }

        /// <summary>
        /// True means the connection opened and, when configured, the EXECUTE AS statement
        /// succeeded. Every exception is logged and reported through error with a false result
        /// rather than thrown.
        /// </summary>
        public override bool TestConnection(out string error)
        {
            error = string.Empty;
            SqlConnection sqlConnection = null;
            SqlCommand impersonateCommand = null;
            SqlCommand revertCommand = null;
            try
            {
                using (SSHConnection sshConnection = new SSHConnection(this.ConnectionProperties.SSHConnectionSettings, GetHostDetails(ConnectionProperties.ConnectionString)))
                {
                    using (sqlConnection = new SqlConnection(GetConnectionString(sshConnection)))
                    {
                        sqlConnection.Open();
                        if (!string.IsNullOrEmpty(this.ConnectionProperties.Impersonate))
                        {
                            using (impersonateCommand = new SqlCommand(GetImpersonationQuery(), sqlConnection))
                            {
                                impersonateCommand.ExecuteNonQuery();
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, error, ex, error + ex.StackTrace, "TestConnection", this.GetType().Name);
            }
            finally
            {
                if (impersonateCommand != null)
                {
                    impersonateCommand.Dispose();
                }
                if (revertCommand != null)
                {
                    revertCommand.Dispose();
                }
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
            return false;
        }


        public override DataTable GetDatabases(out string error)
        {
            // sys.sysDatabases lists every database on the server; "order by 1" sorts by the name
            // column.
            string query = "select name as [DataBase] from sys.sysDatabases order by 1";
            error = string.Empty;
            SqlConnection sqlConnection = null;
            try
            {
                using (SSHConnection sshConnection = new SSHConnection(this.ConnectionProperties.SSHConnectionSettings, GetHostDetails(ConnectionProperties.ConnectionString)))
                {
                    using (sqlConnection = new SqlConnection(GetConnectionString(sshConnection)))
                    {
                        sqlConnection.Open();
                        // Goes through GetTable, so a configured FetchLimit also caps this list;
                        // its single SELECT lets AddLimitClause insert TOP.
                        return GetTable(sqlConnection, GetCommand(query));
                    }
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "Sql", ex, "GetData", this.GetType().Name);
                // Failures are logged with the method label "GetData", and null is returned with
                // the message in error.
                error = ex.Message;
            }
            finally
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the dataset command with CommandBehavior.SingleRow, so at most one row is read. The
        /// loaded DataTable still carries every result column, giving the query's schema. Unlike
        /// most methods here, failures are logged and then rethrown.
        /// </summary>
        public override object GetQuerySchema(out string error)
        {
            error = string.Empty;
            SqlConnection sqlConnection = null;
            SqlCommand command = null;
            try
            {
                using (SSHConnection sshConnection = new SSHConnection(this.ConnectionProperties.SSHConnectionSettings, GetHostDetails(ConnectionProperties.ConnectionString)))
                {
                    using (sqlConnection = new SqlConnection(GetConnectionString(sshConnection)))
                    {
                        DataTable dataTable = new DataTable();
                        sqlConnection.Open();
                        using (command = sqlConnection.CreateCommand())
                        {
                            string queryTrim = Command?.Text?.Trim() ?? string.Empty;
                            command.CommandText = queryTrim;
                            // A newly created SqlCommand has a 30 second default timeout, so this
                            // normally replaces it with the dataset command's timeout.
                            if (command.CommandTimeout == 30)
                            {
                                command.CommandTimeout = Command.Timeout;
                            }
                            command.CommandType = Command.CommandType == BoldReports.Data.CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                            this.UpdateParameters(command);
                            // CommandType and parameters mirror the real execution path, so stored
                            // procedures and parameterized queries report the same columns.
                            SqlDataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);
                            dataTable.Load(reader);
                            return dataTable;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, error, ex, error + ex.StackTrace, "GetQuerySchema", this.GetType().Name);
                throw;
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Filter requests go to GetFilteredSchema, and any QueryingType other than All goes to
        /// GetLazySchema. A null request or All loads the full list through GetSchemaList.
        /// Exceptions become null with the message in errorMessage.
        /// </summary>
        public override SchemaData GetDataSourceSchema(SchemaDataInfo SchemaDataInfo, out string errorMessage)
        {
            try
            {
                errorMessage = string.Empty;
                if (SchemaDataInfo != null)
                {
                    if (SchemaDataInfo.QueryingType == SchemaTypes.Filter)
                    {
                        return this.SchemaHelper.GetFilteredSchema(SchemaDataInfo.SchemaData, this);
                    }
                    else if (SchemaDataInfo.QueryingType != SchemaTypes.All)
                    {
                        return this.SchemaHelper.GetLazySchema(SchemaDataInfo.QueryingType, SchemaDataInfo.SchemaData, this);
                    }
                }
                return this.SchemaHelper.GetSchemaList(this);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, ex.Message, ex, ex.Message + ex.StackTrace, "GetDataSourceSchema", this.GetType().Name);
            }
            return null;
        }

        /// <summary>
        /// CommandTimeout 0 lets the command run without a time limit. The dataset command's
        /// CommandType and parameters are applied to whatever query is passed, and the first result
        /// table is returned.
        /// </summary>
        public DataTable ExecuteCmd(DbConnection dbConnection, string query)
        {
            using (SqlCommand command = new SqlCommand(query, (SqlConnection)dbConnection))
            {
                command.CommandType = (Command.CommandType == BoldReports.Data.CommandType.StoredProcedure) ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                this.UpdateParameters(command);
                command.CommandTimeout = 0;
                using (SqlDataAdapter da = new SqlDataAdapter(command))
                {
                    DataSet ds = new DataSet();
                    da.Fill(ds);

                    return ds.Tables[0];
                }
            }
        }

        /// <summary>
        /// Parameters without a DataType are added with an inferred type, and typed ones use the
        /// type from SqlHelper.GetDBDataType. Null values are sent as DBNull.Value, which SqlClient
        /// passes as SQL NULL.
        /// </summary>
        private void UpdateParameters(SqlCommand command)
        {
            if (Command.Parameters != null && Command.Parameters.Count > 0)
            {
                foreach (Parameter parameter in Command.Parameters)
                {
                    if (string.IsNullOrEmpty(parameter.DataType))
                    {
                        command.Parameters.AddWithValue(parameter.Name, parameter.Value == null ? DBNull.Value : parameter.Value);
                    }
                    else
                    {
                        command.Parameters.Add(parameter.Name, SqlHelper.GetDBDataType(parameter.DataType));
                        command.Parameters[parameter.Name].Value = parameter.Value == null ? DBNull.Value : parameter.Value;
                    }
                }
            }
        }

        /// <summary>
        /// The command has no connection yet; GetTable and GetTableOnDemand attach one. The dataset
        /// query's timeout, when present, overrides the command's own timeout because it is
        /// assigned second.
        /// </summary>
        public SqlCommand GetCommand(string query)
        {
            SqlCommand command = new SqlCommand(query);
            this.UpdateParameters(command);
            command.CommandTimeout = Command.Timeout;
            if (DataSet != null && DataSet.Query != null)
            {
                command.CommandTimeout = DataSet.Query.Timeout;
            }
            if (this.Command.CommandType == BoldReports.Data.CommandType.StoredProcedure)
            {
                command.CommandType = System.Data.CommandType.StoredProcedure;
            }
            return command;
        }

        public static Tuple<string, bool> AddLimitClause(string query, int limit)
        {
            // Matches SELECT with an optional DISTINCT and an optional TOP n or TOP (n). The
            // rewrite proceeds only when exactly one match exists anywhere in the text, so unions,
            // subqueries, CTEs, or the word SELECT in a comment or literal leave the query
            // unchanged.
            var regex = new Regex(@"\bSELECT\b(?:\s+DISTINCT)?(?:\s+TOP\s*\(?\d+\)?)?", RegexOptions.IgnoreCase);
            if (regex.Matches(query).Count != 1)
            {
                return Tuple.Create(query, false);
            }
            bool isModified = false;
            // C# evaluates arguments left to right, so Replace runs the callback and sets
            // isModified before isModified is read for the tuple.
            return Tuple.Create(regex.Replace(query, match =>
            {
                var select = match.Value;
                var topMatch = Regex.Match(select, @"TOP\s*\(?(\d+)\)?", RegexOptions.IgnoreCase);
                if (topMatch.Success)
                {
                    // With limit 101, "SELECT TOP 500 a FROM T" becomes "SELECT TOP (101) a FROM
                    // T". "SELECT TOP 50 a FROM T" is kept as is and reported unmodified.
                    if (int.Parse(topMatch.Groups[1].Value) > limit)
                    {
                        select = Regex.Replace(select, @"TOP\s*\(?\d+\)?", "", RegexOptions.IgnoreCase).Trim();
                        isModified = true;
                        return $"{select} TOP ({limit})";
                    }
                    else
                    {
                        return select;
                    }
                }
                else
                {
                    // Without TOP the limit is appended after the match: "SELECT DISTINCT a"
                    // becomes "SELECT DISTINCT TOP (101) a".
                    isModified = true;
                    return $"{select} TOP ({limit})";
                }
            }), isModified);
        }

        public override object GetDesignerState(out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                var uiProperties = this.CustomProperties;
                // Each flag is read with "true" as the default argument. A value that
                // bool.TryParse rejects leaves the flag false.
                bool.TryParse(uiProperties.GetDesignStateProperty("QueryDesignerEnabled", "true"), out bool queryDesignerEnabled);
                bool.TryParse(uiProperties.GetDesignStateProperty("QueryFilterEnabled", "true"), out bool queryFilterEnabled);
                bool.TryParse(uiProperties.GetDesignStateProperty("QueryExpressionEnabled", "true"), out bool queryExpressionEnabled);
                bool.TryParse(uiProperties.GetDesignStateProperty("QueryJoinerEnabled", "true"), out bool queryJoinerEnabled);
                bool.TryParse(uiProperties.GetDesignStateProperty("QueryColumnEdit", "true"), out bool queryColumnEdit);
                bool.TryParse(uiProperties.GetDesignStateProperty("QueryParameterEnabled", "true"), out bool queryParameterEnabled);
                var queryJoiners = uiProperties.GetDesignStateProperty("QueryJoiners", string.Empty);
                var queryAggregations = uiProperties.GetDesignStateProperty("QueryAggregations", string.Empty);
                // The anonymous object's property names come from the local variable names, so the
                // client receives camel-cased keys.
                return new { queryDesignerEnabled, queryFilterEnabled, queryJoinerEnabled, queryExpressionEnabled, queryColumnEdit, queryJoiners, queryAggregations, queryParameterEnabled };
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                ReportUtil.LogError(this.Helper?.CommonProperties, null, ex.Message, ex, ex.Message + ex.StackTrace, "GetDesignerState", this.GetType().Name);
            }
            return null;
        }

        /// <summary>
        /// Applies the configured row cap. It first tries a TOP rewrite on non-stored-procedure
        /// commands and falls back to the original text when that is not possible or fails. The
        /// using block disposes the passed connection when this method returns.
        /// </summary>
        private DataTable GetTable(DbConnection dbConnection, SqlCommand command)
        {
            DataTable dataTable = new DataTable();

            // Get the limit value from the custom property. If not provided, default will be -1.
            int fetchLimit = this.GetFetchLimit();
            string originalQuery = command.CommandText;
            using (SqlConnection connection = command.Connection = (SqlConnection)dbConnection)
            {

                // Check if fetchLimit is valid and if the query type is not a stored procedure.
                if (fetchLimit > 0 && this.Command.CommandType != BoldReports.Data.CommandType.StoredProcedure)
                {
                    var queryResult = AddLimitClause(command.CommandText, fetchLimit);
                    // False also covers queries that already have a TOP at or below the limit;
                    // those skip to the adapter path below, which still caps the rows read.
                    if (queryResult.Item2)
                    {
                        command.CommandText = queryResult.Item1;
                        try
                        {
                            using (SqlDataReader dataReader = command.ExecuteReader())
                            {
                                dataTable.Load(dataReader);
                            }

                            return dataTable;
                        }
                        catch (SqlException)
                        {
                            // If the modified query fails, revert to the original query and proceed to fetch data without the limit clause.
                            command.CommandText = originalQuery;
                        }
                    }
                }
                // Revert to original query once using limit query fails.
                command.CommandText = originalQuery;

                // Retrieve the data using the original query.
                using (SqlDataAdapter dataAdapter = new SqlDataAdapter(command))
                {
                    // If a valid fetch limit is available, fill the data table using the limit; otherwise, use the standard method to load all data.
                    if (fetchLimit > 0)
                    {
                        // Retrieve a limited number of records from the query instead of the entire result set.
                        dataAdapter.Fill(0, fetchLimit, dataTable);
                    }
                    else
                    {
                        // Without a cap the first result table is used; when the command returns
                        // no result set, the empty table created above is returned.
                        DataSet dataSet = new DataSet();
                        dataAdapter.Fill(dataSet);
                        if (dataSet.Tables.Count > 0)
                        {
                            dataTable = dataSet.Tables[0];
                        }
                    }
                }
            }
            return dataTable;
        }

        public string GetDetailedException(SqlException excep)
        {
            StringBuilder strb = new StringBuilder();
            // Joins the exception's message, number, line, source and procedure into one string,
            // each on its own line.
            strb.Append("Message: " + excep.Message + "\nError Number: " + excep.Number + "\nLineNumber: " + excep.LineNumber + "\nSource: " + excep.Source + "\nProcedure: " + excep.Procedure + "\n");
            return strb.ToString();
        }

        public Tuple<string, string> GetHostDetails(string connectionstring)
        {
            // The port is the text after the last comma in Data Source, and 1433, the SQL Server
            // default port, is used otherwise. "dbserver,1500" gives ("dbserver", "1500"), and
            // "dbserver" gives ("dbserver", "1433").
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionstring);
            string defaulHostPort = "1433";
            string hostDetails = builder.DataSource;
            if (builder.DataSource.Contains(","))
            {
                string[] hostAndPort = builder.DataSource.Split(new string[] { "," }, StringSplitOptions.None);
                defaulHostPort = hostAndPort[hostAndPort.Length - 1];
                hostDetails = hostAndPort[0];
            }   
            return new Tuple<string, string>(hostDetails, defaulHostPort);
        }

        public string GetConnectionString(SSHConnection sshConnection = null)
        {
            string newConnectionString = this.ConnectionProperties.ConnectionString;

            // TrimEnd removes every trailing semicolon, so the appended parts start cleanly after
            // the "; " separator.
            if (newConnectionString.EndsWith(";"))
            {
                newConnectionString = newConnectionString.TrimEnd(';');
            }

            if (!string.IsNullOrEmpty(ConnectionProperties.UserName) || !string.IsNullOrEmpty(this.ConnectionProperties.Password))
            {
                // Credentials are wrapped in single quotes with embedded quotes doubled, so values
                // containing ';' or '=' stay one setting. This runs when either the user name or
                // the password is set, and a missing one becomes ''.
                newConnectionString += "; " + @"User ID='" + (this.ConnectionProperties.UserName ?? string.Empty).Replace("'", "''") + "'; " + @"Password='" + (this.ConnectionProperties.Password ?? string.Empty).Replace("'", "''") + "'";
            }

            if (this.ConnectionProperties.IntegratedSecurity)
            {
                newConnectionString = newConnectionString + ";" + @"Integrated Security = SSPI;";
            }

            // SqlConnectionStringBuilder re-parses the combined string and rebuilds it, with Data
            // Source pointing at the tunnel's local host and forwarded port.
            if (sshConnection != null && sshConnection.IsConnected && sshConnection.SshForwardedPort != 0)
            {
                var builder = new SqlConnectionStringBuilder(newConnectionString)
                {
                    DataSource = sshConnection.Localhost + "," + sshConnection.SshForwardedPort.ToString()
                };
                return builder.ConnectionString;
            }

            return newConnectionString;
        }

        private void UpdateCollation()
        {
            // Runs only when the dataset names a collation other than DEFAULT, compared without
            // regard to case. Collation "Latin1_General" with case sensitivity off and accent
            // sensitivity on yields " COLLATE Latin1_General_CI_AS". _KS and _WS are appended only
            // when their options are True.
            if (DataSet != null && !string.IsNullOrEmpty(DataSet.Collation) && DataSet.Collation.ToUpperInvariant() != "DEFAULT")
            {
                if (DataSet.Fields != null)
                {
                    // Only fields whose TypeName equals System.String, ignoring case, get a
                    // COLLATE clause.
                    IEnumerable<BoldReports.RDL.DOM.Field> stringFields = DataSet.Fields.Where(field => (!string.IsNullOrEmpty(field.TypeName) && field.TypeName.ToLower() == typeof(string).FullName.ToLower()));
                    string collationString = " COLLATE " + DataSet.Collation;
                    string queryString = Command.Text;
                    if (!string.IsNullOrEmpty(queryString))
                    {
                        if (DataSet.CaseSensitivity == BoldReports.RDL.DOM.BooleanOptions.True)
                        {
                            collationString += "_CS";
                        }
                        else
                        {
                            collationString += "_CI";
                        }

                        if (DataSet.AccentSensitivity == BoldReports.RDL.DOM.BooleanOptions.True)
                        {
                            collationString += "_AS";
                        }
                        else
                        {
                            collationString += "_AI";
                        }

                        if (DataSet.KanatypeSensitivity == BoldReports.RDL.DOM.BooleanOptions.True)
                        {
                            collationString += "_KS";
                        }

                        if (DataSet.WidthSensitvity == BoldReports.RDL.DOM.BooleanOptions.True)
                        {
                            collationString += "_WS";
                        }

                        foreach (BoldReports.RDL.DOM.Field field in stringFields)
                        {
                            // Only the first occurrence of each DataField in the query text is
                            // changed. In "SELECT [Name] FROM T", the match at 8 ends at 12, which
                            // holds ']', so the clause is inserted at 13, after the bracket.
                            int position = queryString.IndexOf(field.DataField);
                            int index = position + field.DataField.Length;
                            if (position >= 0)
                            {
                                if (index < queryString.Length && queryString.Substring(index, 1) == @"]")
                                {
                                    index++;
                                }
                                queryString = queryString.Insert(index, collationString + " ");
                            }
                        }
                        // The rewritten text replaces Command.Text itself, so later reads of the
                        // command see the COLLATE clauses.
                        Command.Text = queryString;
                    }
                }
            }
        }

        public override string GetCommandText(QueryBuilderDesignInfo designInfo, out string errorMessage)
        {
            try
            {
                errorMessage = string.Empty;
                // Builds SQL from the designer's design info, with the current Command passed
                // along. Failures are logged and yield an empty string.
                return this.QueryBuilderHelper.BuildSQLQuery(designInfo, Command);
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "Sql", ex, "GetCommandText", this.GetType().Name);
                errorMessage = ex.Message;
            }
            return string.Empty;
        }

        private int GetFetchLimit()
        {
            // Returns -1 when the property is missing. A present but non-numeric value makes
            // int.TryParse write 0, so the result is 0. A numeric value N returns N + 1: "100"
            // gives 101 and "-1" gives 0. GetTable treats any result of 0 or less as no cap.
            int fetchLimitVal = -1;
            if (CustomProperties != null && CustomProperties.Count > 0)
            {
                string fetchLimit = CustomProperties.ContainsKey("FetchLimit") && CustomProperties["FetchLimit"] != null ? CustomProperties["FetchLimit"].ToString() : string.Empty;
                bool isNumericFetchLimit = !string.IsNullOrEmpty(fetchLimit) && int.TryParse(fetchLimit, out fetchLimitVal);
                if (isNumericFetchLimit)
                {
                    return fetchLimitVal + 1;
                }
            }
            return fetchLimitVal;
        }

        /// <summary>
        /// Gets the valid joins between the specified tables.
        /// </summary>
        public override List<Joiner> ValidateAutoJoin(List<string> tableNames, out string error)
        {
            // Delegates to GetJoins. On failure it returns the empty list with the message in
            // error.
            List<Joiner> autoJoins = new List<Joiner>();
            try
            {
                error = string.Empty;
                autoJoins = GetJoins(tableNames);
                return autoJoins;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, ex.Message, ex, ex.Message + ex.StackTrace, "ValidateAutoJoin", this.GetType().Name);
                return autoJoins;
            }
        }

        public DataTable GetTableRelations(string tables)
        {
            if (!string.IsNullOrEmpty(tables))
            {
                DataTable validLinks = null;
                // Lists foreign keys whose referencing and referenced tables are both in the list,
                // excluding self-references, and puts the referenced side on the Left. Tables
                // match by object name only, so same-named tables in different schemas all match.
                // The tables argument must already be a quoted comma list, as GetJoins builds it.
                string query = string.Format(@"select schema_name(f.schema_id) AS LeftSchema, object_name(f.referenced_object_id) AS LeftTable,
                                Col_name(fc.referenced_object_id, fc.referenced_column_id) AS 'LeftFields',
                                'InnerJoin' as RelationShip,
                                schema_name(t2.schema_id) AS RightSchema, object_name(f.parent_object_id) AS RightTable,
                                Col_name(fc.parent_object_id, fc.parent_column_id) As 'RightFields'
                                from sys.foreign_keys f
                                inner join sys.foreign_key_columns as fc
                                on f.object_id = fc.constraint_object_id
                                JOIN sys.tables t2
                                ON t2.object_id = f.referenced_object_id
                                where object_name(f.parent_object_id) in ({0})
                                and object_name(f.referenced_object_id) in ({0})
                                and f.parent_object_id <> f.referenced_object_id", tables);
                // Opens its own tunnel and connection; ExecuteCmd applies the dataset command's
                // type and parameters and runs without a timeout.
                using (SSHConnection sshConnection = new SSHConnection(this.ConnectionProperties.SSHConnectionSettings, GetHostDetails(ConnectionProperties.ConnectionString)))
                {
                    using (SqlConnection sqlCon = new SqlConnection(GetConnectionString(sshConnection)))
                    {
                        sqlCon.Open();
                        validLinks = ExecuteCmd(sqlCon, query);
                    }
                }
                return validLinks;
            }
            return null;
        }
        /// <summary>
        /// Each table name goes through SqlHelper.GetFormattedString and is wrapped in single
        /// quotes for the IN lists. An empty input list yields "", for which GetTableRelations
        /// returns null and this method returns an empty list.
        /// </summary>
        private List<Joiner> GetJoins(List<string> tableNames)
        {
            string tables = string.Empty;
            List<Joiner> autoJoins = new List<Joiner>();
            for (int selectedIndex = 0; selectedIndex < tableNames.Count; selectedIndex++)
            {
                tables = (tables.Length > 0 ? tables + "," : tables) + "'" + SqlHelper.GetFormattedString(tableNames[selectedIndex]) + "'";
            }
            DataTable validjoins = GetTableRelations(tables);
            if (validjoins != null && validjoins.Rows.Count > 0)
            {
                // One Joiner per foreign-key column row, so a composite key yields several Joiners
                // with the same Key "Left-Right".
                for (int rowIndex = 0; rowIndex < validjoins.Rows.Count; rowIndex++)
                {
                    Joiner join = new Joiner();
                    DataRow dataRow = validjoins.Rows[rowIndex];

                    join.LeftTable = dataRow["LeftTable"].ToString();
                    join.RightTable = dataRow["RightTable"].ToString();
                    join.JoinType = JoinType.Inner;
                    // The columns are crossed on purpose. The column named RightSchema holds the
                    // referenced table's schema, because t2 is joined on referenced_object_id.
                    // LeftSchema comes from the constraint's schema_id, which is its parent
                    // table's schema.
                    join.LeftSchema = dataRow["RightSchema"].ToString();
                    join.RightSchema = dataRow["LeftSchema"].ToString();
                    join.JoinFields = new List<JoinField>();
                    join.Key = dataRow["LeftTable"].ToString() + "-" + dataRow["RightTable"].ToString();
                    join.JoinFields.Add(new JoinField { LeftField = dataRow["LeftFields"].ToString(), OperatorType = "=", RightField = dataRow["RightFields"].ToString() });
                    autoJoins.Add(join);
                }
            }
            return autoJoins;
        }

        /// <summary>
        /// Removes every join touching tableName and collects the tables at their other ends. It
        /// then recurses into each of those tables with isDependent true, removing their joins and
        /// everything further out. On the first call, GetRelationTables may spare one neighbour, so
        /// its branch survives.
        /// </summary>
        private List<Joiner> DeleteTableNodes(List<Joiner> joinerList, string tableName, bool isDependent)
        {
            List<string> relationTableNames = new List<string>();
            List<Joiner> joiners = new List<Joiner>();
            for (int index = 0; index < joinerList.Count; index++)
            {
                if (joinerList[index].LeftTable == tableName)
                    relationTableNames.Add(joinerList[index].RightTable);
                else if (joinerList[index].RightTable == tableName)
                    relationTableNames.Add(joinerList[index].LeftTable);
                else
                    joiners.Add(joinerList[index]);
            }
            // When joins remain, the neighbour list is narrowed so one connected branch is kept
            // instead of being cascaded away.
            if (!isDependent && joiners.Count != 0 && relationTableNames.Count > 0)
            {
                relationTableNames = GetRelationTables(joiners, relationTableNames);
            }
            for (int tableIndex = 0; tableIndex < relationTableNames.Count; tableIndex++)
            {
                joiners = DeleteTableNodes(joiners, relationTableNames[tableIndex], true);
            }
            return joiners;
        }

        /// <summary>
        /// Returns the neighbours to cascade-delete. The first neighbour that still has a remaining
        /// join to a table outside the other neighbours is spared. If none qualifies, the first
        /// neighbour is spared. With joins A-B, B-C, A-D and A removed, B keeps B-C, so only D is
        /// cascaded.
        /// </summary>
        private List<string> GetRelationTables(List<Joiner> joinerList, List<string> tableNames)
        {
            for (int tableIndex = 0; tableIndex < tableNames.Count; tableIndex++)
            {
                List<string> relationTable = new List<string>();
                for (int index = 0; index < tableNames.Count; index++)
                {
                    if (tableNames[index] != tableNames[tableIndex])
                    {
                        relationTable.Add(tableNames[index]);
                    }
                }
                for (int joinerIndex = 0; joinerIndex < joinerList.Count; joinerIndex++)
                {
                    if ((joinerList[joinerIndex].LeftTable == tableNames[tableIndex] && relationTable.IndexOf(joinerList[joinerIndex].RightTable) == -1)
                        || (joinerList[joinerIndex].RightTable == tableNames[tableIndex] && relationTable.IndexOf(joinerList[joinerIndex].LeftTable) == -1))
                    {
                        return relationTable;
                    }
                }
            }
            return tableNames.GetRange(1, tableNames.Count - 1);
        }


        /// <summary>
        /// Removes the target table from joiner string and returns updated joiner string.
        /// </summary>
        public override RemoveTableData RemoveQueryTable(QueryJoinerInfo joinerInfo, out string error)
        {
            // Joins left by DeleteTableNodes are returned, along with listed tables they no longer
            // reach. For tables A, B, C and D with joins A-B, B-C and A-D, removing A leaves B-C
            // and reports D as dependent. When no joins remain, the last listed table is not
            // reported.
            RemoveTableData removeTableData = new RemoveTableData();
            try
            {
                error = string.Empty;
                List<string> tableNames = joinerInfo.TableNames;
                string joinTable = joinerInfo.TableName;
                List<Joiner> joinList = new List<Joiner>();
                joinList = joinerInfo.Joins;
                List<string> dependentTables = new List<string>();
                List<Joiner> joiners = new List<Joiner>();
                joiners = DeleteTableNodes(joinList, joinTable, false);
                for (int tableIndex = 0; tableIndex < tableNames.Count; tableIndex++)
                {
                    string table = tableNames[tableIndex];
                    bool hasTable = false;
                    for (int joinIndex = 0; joinIndex < joiners.Count; joinIndex++)
                    {
                        if (joiners[joinIndex].LeftTable == table || joiners[joinIndex].RightTable == table || joinTable == table)
                        {
                            hasTable = true;
                            break;
                        }
                    }
                    if (!hasTable && (tableIndex != tableNames.Count - 1 || joiners.Count != 0))
                    {
                        dependentTables.Add(table);
                    }
                }
                if (dependentTables != null && joiners != null)
                {
                    removeTableData.DependentTables = dependentTables;
                    removeTableData.Joins = joiners;
                }
                return removeTableData;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, ex.Message, ex, ex.Message + ex.StackTrace, "RemoveQueryTable", this.GetType().Name);
                return removeTableData;
            }
        }

        /// <summary>
        /// Validates the joiners and return list of joiners with no child table.
        /// </summary>
        public override List<Joiner> ValidateTableRelations(List<Joiner> Joins, out string error)
        {
            // With two or more joins, a join is returned when neither of its tables appears in any
            // other join. For A-B, B-C and D-E only D-E is returned. The scan runs from last to
            // first, so results come in reverse order, and zero or one join yields an empty list.
            List<Joiner> InvalidJoins = new List<Joiner>();
            try
            {
                error = string.Empty;
                if (Joins != null && Joins.Count > 1)
                {
                    for (int currentIndex = Joins.Count - 1; currentIndex >= 0; currentIndex--)
                    {
                        bool hasMatch = false;
                        for (int index = 0; index < Joins.Count; index++)
                        {
                            if (currentIndex != index)
                            {
                                if (Joins[currentIndex].LeftTable == Joins[index].LeftTable || Joins[currentIndex].LeftTable == Joins[index].RightTable ||
                                    Joins[currentIndex].RightTable == Joins[index].LeftTable || Joins[currentIndex].RightTable == Joins[index].RightTable)
                                {
                                    hasMatch = true;
                                    break;
                                }
                            }
                        }
                        if (!hasMatch)
                        {
                            InvalidJoins.Add(Joins[currentIndex]);
                        }
                    }
                }
                return InvalidJoins;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, ex.Message, ex, ex.Message + ex.StackTrace, "ValidateTableRelations", this.GetType().Name);
                return InvalidJoins;
            }
        }

        /// <summary>
        /// Get the table columns for the respective table on the specified database
        /// </summary>
        public override Dictionary<string, SchemaData> GetTableColumns(List<SchemaDataInfo> schemaDataList, out string errorMessage)
        {
            // Loads columns lazily for each request that has a non-null RootSchema and UniquePath,
            // keyed by UniquePath. A repeated UniquePath makes Dictionary.Add throw, and then the
            // whole call returns null with the message in errorMessage.
            try
            {
                errorMessage = string.Empty;
                var schemasCache = new Dictionary<string, SchemaData>();
                for (int index = 0; schemaDataList != null && index < schemaDataList.Count; index++)
                {
                    var schemaDataInfo = schemaDataList[index];
                    if (schemaDataInfo != null)
                    {
                        if (schemaDataInfo.SchemaData.ContainsKey("RootSchema") && schemaDataInfo.SchemaData["RootSchema"] != null)
                        {
                            var schemaId = schemaDataInfo.SchemaData;
                            var id = string.Empty;
                            if (schemaId.ContainsKey("UniquePath") && schemaId["UniquePath"] != null)
                            {
                                id = schemaId["UniquePath"];
                                schemasCache.Add(id, this.SchemaHelper.GetLazySchema(schemaDataInfo.QueryingType, schemaDataInfo.SchemaData, this));
                            }
                        }
                    }
                }
                return schemasCache;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, errorMessage, ex, errorMessage + ex.StackTrace, "GetTableColumns", this.GetType().Name);
                return null;
            }
        }
    }
}
