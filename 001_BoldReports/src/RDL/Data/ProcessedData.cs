/*
 * The data of a report, one list of ReportData rows per data set. A data set takes its rows from
 * the caller (the ReportDataSource of its name, for an RDLC report) or from the data extension of
 * its data source, with the query, query parameters and connection evaluated and the credentials
 * set for the data source. Each row gets the value of every field of the data set by field name,
 * the calculated fields evaluated in order, and the rows that the data set's filters reject are
 * left out. Data sets are fetched when first asked for and again after what they depend on
 * changes (RemoveDataSet).
 */
namespace BoldReports.RDL.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using BoldReports.Intenal.Server;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.Web;
    using Newtonsoft.Json;
    using DataSet = BoldReports.RDL.DOM.DataSet;
    using DataSource = BoldReports.RDL.DOM.DataSource;
    using SortExpression = BoldReports.RDL.Internal.SortExpression;

    /// <summary>
    /// The processed data of the data sets of a report.
    /// </summary>
    [JsonObject]
    internal class ProcessedData : IDisposable
    {
        /// <summary>
        /// The report model supplies the report definition, the expression engine, the caller's
        /// data sources and the credentials. It is the only field besides DataSourceObjects that is
        /// written to JSON; the three caches below are created empty by the private constructor and
        /// start empty again after deserialization.
        /// </summary>
        [JsonProperty]
        private ReportModel model;

        /// <summary>
        /// Expression keys of the calculated fields, data set filters and query values, by data set.
        /// </summary>
        [JsonIgnore]
        private Dictionary<string, Dictionary<string, string>> expressionKeys;

        /// <summary>
        /// Filters of each data set, converted once from the data set's Filters and reused on every
        /// later fetch of that data set. The dictionary uses the default, case-sensitive comparer
        /// and is keyed by the data set's declared name.
        /// </summary>
        [JsonIgnore]
        private Dictionary<string, List<ExpFilter>> dataSetFilters;

        /// <summary>
        /// Names of the data sets whose UpdateDataSet is running. If the rows of a data set are
        /// asked for while that data set is being fetched, for example by its own query or
        /// calculated fields, GetDataSource finds the name here and returns null instead of
        /// starting a nested fetch.
        /// </summary>
        [JsonIgnore]
        private List<string> fetching;

        /// <summary>
        /// Initializes a new instance of the ProcessedData class for the report.
        /// </summary>
        public ProcessedData(ReportModel reportModel)
            : this()
        {
            // The chained private constructor has already created the collections, so only the
            // model is left to set.
            this.model = reportModel;
        }

        /// <summary>
        /// Json.NET calls this constructor when it deserializes the object; the model and the rows
        /// are then filled from the JSON properties.
        /// </summary>
        [JsonConstructor]
        private ProcessedData()
        {
            // Rows are stored case-insensitively, matching the case-insensitive lookup in
            // GetDataSet, so a request for "sales" finds rows stored under "Sales".
            this.DataSourceObjects = new Dictionary<string, IEnumerable>(StringComparer.OrdinalIgnoreCase);
            // Outer key: data set name; inner key: value name plus expression (see GetKey); value:
            // the model's expression key.
            this.expressionKeys = new Dictionary<string, Dictionary<string, string>>();
            this.dataSetFilters = new Dictionary<string, List<ExpFilter>>();
            this.fetching = new List<string>();
        }

        #region Properties

        /// <summary>
        /// Gets the report definition the data sets belong to.
        /// </summary>
        [JsonIgnore]
        public ReportDefinition Report
        {
            // Null when there is no model, which is also the case after Dispose; callers treat a
            // null report as having no data sets.
            get { return this.model != null ? this.model.Report : null; }
        }

        /// <summary>
        /// Gets the processed rows of each data set fetched so far.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, IEnumerable> DataSourceObjects { get; private set; }

        /// <summary>
        /// Gets the error of the last data set that could not be fetched.
        /// </summary>
        [JsonIgnore]
        public Exception Exception { get; private set; }

        /// <summary>
        /// Set on every failed fetch and never cleared by this class. It is written to JSON, while
        /// Exception is not.
        /// </summary>
        [JsonProperty]
        public bool HasException { get; private set; }

        #endregion

        #region Data sets

        /// <summary>
        /// Returns the rows of the data set, fetching them the first time.
        /// </summary>
        public IEnumerable GetDataSource(string dataSetName)
        {
            // A null or empty name never starts a fetch.
            if (string.IsNullOrEmpty(dataSetName))
            {
                return null;
            }

            // Three conditions must hold for a fetch: no rows are cached under the name, the
            // report defines a data set of that name, and it is not being fetched already. A
            // cached empty list is returned as it is, and an unknown name returns null.
            IEnumerable rows;
            if (!this.DataSourceObjects.TryGetValue(dataSetName, out rows) && this.GetDataSet(dataSetName) != null && !this.fetching.Contains(dataSetName))
            {
                // Full fetch: no skip, no limit and the data set's own query.
                this.UpdateDataSet(dataSetName, 0, 0, null);
                // UpdateDataSet stores the rows under the declared name; the case-insensitive
                // dictionary still finds them under the requested spelling. If the fetch threw,
                // the exception has already left this method.
                this.DataSourceObjects.TryGetValue(dataSetName, out rows);
            }

            return rows;
        }

        /// <summary>
        /// Fetches and processes the rows of the data set.
        /// </summary>
        /// <param name="dataSetName">Name of the data set.</param>
        /// <param name="startIndex">Index of the first row to keep.</param>
        /// <param name="count">Number of rows to keep; 0 keeps all.</param>
        /// <param name="query">Query to run in place of the data set's own, or null.</param>
        public void UpdateDataSet(string dataSetName, int startIndex, int count, string query)
        {
            // An unknown name is ignored and nothing is stored.
            DataSet dataSet = this.GetDataSet(dataSetName);
            if (dataSet == null)
            {
                return;
            }

            // The measured time covers fetching, row building, calculated fields and filters.
            DateTime start = DateTime.Now;
            // Marked before any work and unmarked in the finally block, so a failed fetch does not
            // leave the name blocked for GetDataSource.
            this.fetching.Add(dataSet.Name);
            // Paired with PopData in the finally block, so each fetch makes exactly one call of
            // each, whether it succeeds or throws.
            this.model.PushData();
            // EvaluateCalculatedFields and FilterRows set FieldEngineBase to null. The caller's
            // engine is saved here and put back in the finally block.
            ReportingAggEngineBase fieldEngine = this.model.ExpressionEngine.FieldEngineBase;
            try
            {
                // Rows from the caller come first: a ReportDataSource with the data set's name
                // takes precedence over any query.
                object data = this.GetCallerData(dataSet.Name);
                // The data extension runs only when there is no caller data and either the report
                // is not RDLC or its data source has a reference or a data provider. An RDLC data
                // set with neither gets null data and therefore zero rows. A ReportDataSource
                // whose Value is null yields an empty list, not null, so the query is not run.
                if (data == null && (!this.model.IsRDLC || this.HasConnection(dataSet)))
                {
                    data = this.GetExtensionData(dataSet, query);
                }

                // Rows are built, calculated fields are evaluated and the data set's filters are
                // applied before any paging.
                List<ReportData> rows = this.GetRows(data, dataSet);
                // Paging acts on the filtered rows. With startIndex 10 and count 5, rows 10 to 14
                // are kept. With startIndex 10 and count 0, every row from 10 on is kept.
                if (startIndex > 0 || count > 0)
                {
                    rows = rows.Skip(startIndex).Take(count > 0 ? count : int.MaxValue).ToList();
                }

                // Replaces whatever was stored for the data set before.
                this.DataSourceObjects[dataSet.Name] = rows;
                // Cleared after every successful store and never on failure.
                this.model.ReportDataSetsHash = null;
                // The row count reported is the count after paging.
                this.UpdateExecutionInfo(dataSet, rows.Count, start);
            }
            catch (Exception ex)
            {
                // On failure nothing is stored for the data set, so the next GetDataSource tries
                // again. A ReportException is rethrown unchanged; any other error is wrapped as
                // RE0045 with the data set name, message and stack trace.
                this.HasException = true;
                this.Exception = ex;
                if (ex is ReportException)
                {
                    throw;
                }
                throw ReportUtil.UpdateException(this.model.CommonProperties, "RE0045", null, dataSet.Name, null, null, ex.Message, ex.StackTrace, ex, "UpdateDataSet", "ProcessedData");
            }
            finally
            {
                // Runs on success and failure alike, in reverse order of setup.
                this.fetching.Remove(dataSet.Name);
                this.model.ExpressionEngine.FieldEngineBase = fieldEngine;
                this.model.PopData();
            }
        }

        /// <summary>
        /// Drops the rows of the data set, so they are fetched again.
        /// </summary>
        public void RemoveDataSet(string dataSetName)
        {
            // A null name is ignored. Removal is case-insensitive. The cached expression keys and
            // converted filters of the data set are kept.
            if (dataSetName != null)
            {
                this.DataSourceObjects.Remove(dataSetName);
            }
        }

        /// <summary>
        /// Drops the rows of the data sets of the data source.
        /// </summary>
        public void RemoveDataSetsOfDataSource(string dataSourceName)
        {
            // Without a report or data sets there is nothing to drop.
            if (this.Report == null || this.Report.DataSets == null)
            {
                return;
            }

            // Matches the data sets whose query names this data source, ignoring case. A data set
            // with no Query yet, such as one still waiting for UpdateSharedDataSets, is not
            // matched.
            foreach (DataSet dataSet in this.Report.DataSets.Where(item => item.Query != null && string.Equals(item.Query.DataSourceName, dataSourceName, StringComparison.OrdinalIgnoreCase)))
            {
                this.RemoveDataSet(dataSet.Name);
            }
        }

        /// <summary>
        /// Drops the rows of the data sets the caller supplies, so the current data is taken.
        /// </summary>
        public void UpdateCallerData()
        {
            // The caller's data sources are matched to data sets by name, so dropping a name here
            // makes the next request read the caller's current Value.
            if (this.model.DataSources == null)
            {
                return;
            }

            // Null entries and entries without a name are skipped.
            foreach (ReportDataSource dataSource in this.model.DataSources)
            {
                if (dataSource != null && dataSource.Name != null)
                {
                    this.RemoveDataSet(dataSource.Name);
                }
            }
        }

        /// <summary>
        /// Fetches the data sets the report items use that are not fetched yet.
        /// </summary>
        public void UpdateDataSets()
        {
            // Only the data sets marked as used are fetched, and rows that are already stored are
            // kept. A failed fetch throws and stops the loop.
            foreach (DataSetInfo info in this.model.DataSetDetails.Where(item => item.IsUsedDataSet))
            {
                if (!this.DataSourceObjects.ContainsKey(info.Name))
                {
                    this.UpdateDataSet(info.Name, 0, 0, null);
                }
            }
        }

        /// <summary>
        /// Gives each data set that refers to a shared dataset the query of that shared dataset (a .rsd
        /// beside the report, or the report server's), run on the report's data source that refers to
        /// the shared dataset's data source, with the values the report passes to its parameters.
        /// </summary>
        public void UpdateSharedDataSets()
        {
            // A report without data sets has nothing to resolve.
            if (this.Report.DataSets == null)
            {
                return;
            }

            // Only data sets without their own Query and with a non-empty reference are handled.
            // Each one gets a Query below, so a second call skips data sets already resolved.
            foreach (DataSet dataSet in this.Report.DataSets.Where(item => item.Query == null && item.SharedDataSet != null && !string.IsNullOrEmpty(item.SharedDataSet.SharedDataSetReference)))
            {
                string reference = dataSet.SharedDataSet.SharedDataSetReference;
                // The reference is resolved against the report path with the .rsd extension. If
                // that file exists its path is passed on, otherwise the reference as it was given.
                string path = ReportUtil.GetAbsolutePath(reference, this.model.ReportPath, ".rsd");
                List<BoldReports.RDL.DOM.Server.SharedDataSet> definitions = new ServerReportProcessor(this.model).GetSharedDataSetDefinitions(new List<string>() { System.IO.File.Exists(path) ? path : reference });
                // Only the first definition returned is used. A missing definition, data set or
                // query raises RE0008.
                BoldReports.RDL.DOM.Server.SharedDataSet shared = definitions != null ? definitions.FirstOrDefault() : null;
                if (shared == null || shared.DataSet == null || shared.DataSet.Query == null)
                {
                    throw ReportUtil.UpdateException(this.model.CommonProperties, "RE0008", reference, null, null, null,
                        "The shared dataset '" + reference + "' is not found.", "", null, "UpdateSharedDataSets", "ProcessedData");
                }

                BoldReports.RDL.DOM.Server.SharedQuery query = shared.DataSet.Query;
                // The report's data source is looked up by DataSourceReference, ignoring case. If
                // none matches, one named after the reference is added to the report. Because it
                // is added, a second shared data set with the same reference finds and reuses it
                // instead of adding another.
                DataSource dataSource = this.Report.DataSources == null ? null : this.Report.DataSources.FirstOrDefault(item => string.Equals(item.DataSourceReference, query.DataSourceReference, StringComparison.OrdinalIgnoreCase));
                if (dataSource == null)
                {
                    dataSource = new DataSource() { Name = query.DataSourceReference, DataSourceReference = query.DataSourceReference };
                    this.Report.DataSources = this.Report.DataSources ?? new DataSources();
                    this.Report.DataSources.Add(dataSource);
                }

                // Command text, type and timeout come from the shared dataset; the query
                // parameters are the ones the report gives in its SharedDataSet element.
                dataSet.Query = new Query() { DataSourceName = dataSource.Name, CommandText = query.CommandText, CommandType = query.CommandType, Timeout = query.Timeout, QueryParameters = dataSet.SharedDataSet.QueryParameters };
            }
        }

        /// <summary>
        /// Returns the items the filters keep.
        /// </summary>
        public IEnumerable FilterItemSoruce(IEnumerable dataSource, List<ExpFilter> filters)
        {
            // With no filters the same enumerable is returned, not a copy.
            if (filters == null || filters.Count == 0)
            {
                return dataSource;
            }

            using (FilterEngine engine = new FilterEngine() { Model = this.model })
            {
                // A null result from the engine becomes an empty list, so callers never get null
                // for a non-empty filter list. The engine is disposed either way.
                return engine.FilterItemSoruce(dataSource, filters) ?? new List<object>();
            }
        }

        /// <summary>
        /// Returns the items in the order of the sort expressions.
        /// </summary>
        public IEnumerable SortItemSource(IEnumerable dataSource, List<SortExpression> sortExpressions)
        {
            // Unlike filtering, the sorting engine runs even when the list of sort expressions is
            // null or empty.
            using (SortingEngine engine = new SortingEngine() { Model = this.model })
            {
                // A null result becomes an empty list.
                return engine.GetSortedItemSoruce(dataSource, sortExpressions) ?? new List<object>();
            }
        }

        /// <summary>
        /// Case-insensitive, first match. Returns null for a null name, a missing report or a
        /// report with no data sets.
        /// </summary>
        private DataSet GetDataSet(string dataSetName)
        {
            return this.Report != null && this.Report.DataSets != null && dataSetName != null
                ? this.Report.DataSets.FirstOrDefault(dataSet => string.Equals(dataSet.Name, dataSetName, StringComparison.OrdinalIgnoreCase))
                : null;
        }

        /// <summary>
        /// Null when the data set has no query or the report has no data sources; otherwise the
        /// data source named by the query, ignoring case.
        /// </summary>
        private DataSource GetDataSource(DataSet dataSet)
        {
            if (dataSet.Query == null || this.Report.DataSources == null)
            {
                return null;
            }

            return this.Report.DataSources.FirstOrDefault(dataSource => string.Equals(dataSource.Name, dataSet.Query.DataSourceName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A data source counts as connected if it refers to a shared data source or names a data
        /// provider in its own connection properties.
        /// </summary>
        private bool HasConnection(DataSet dataSet)
        {
            DataSource dataSource = this.GetDataSource(dataSet);
            return dataSource != null && (!string.IsNullOrEmpty(dataSource.DataSourceReference)
                || (dataSource.ConnectionProperties != null && !string.IsNullOrEmpty(dataSource.ConnectionProperties.DataProvider)));
        }

        #endregion

        #region Fetching

        /// <summary>
        /// Null when the caller gave no data sources.
        /// </summary>
        private object GetCallerData(string dataSetName)
        {
            if (this.model.DataSources == null)
            {
                return null;
            }

            // Null entries are skipped; names match data set names ignoring case.
            ReportDataSource dataSource = this.model.DataSources.FirstOrDefault(item => item != null && string.Equals(item.Name, dataSetName, StringComparison.OrdinalIgnoreCase));
            // Three outcomes: no match gives null, so the query may run; a match with a null Value
            // gives an empty list; otherwise the Value as given.
            return dataSource != null ? dataSource.Value ?? new List<object>() : null;
        }

        /// <summary>
        /// Runs the query of the data set through the data extension of its data source.
        /// </summary>
        private object GetExtensionData(DataSet dataSet, string query)
        {
            // GetExtensionData is only reached when the data set has a Query or HasConnection
            // found a data source. A missing data source raises RE0008, naming the query's data
            // source if there is a query, otherwise the data set.
            DataSource dataSource = this.GetDataSource(dataSet);
            if (dataSource == null)
            {
                throw ReportUtil.UpdateException(this.model.CommonProperties, "RE0008", dataSet.Query != null ? dataSet.Query.DataSourceName : dataSet.Name, null, null, null,
                    "The data source of the data set '" + dataSet.Name + "' is not found.", "", null, "GetExtensionData", "ProcessedData");
            }

            BoldReports.Data.ConnectionProperties connection = this.GetConnectionProperties(dataSet, dataSource);
            // The extension is chosen by the provider name, taken from the shared data source or
            // from the data source's own properties.
            BoldReports.Data.IDataExtension extension = ReportExtensionHelper.GetDataExtensionObject(connection.DataProvider);
            if (extension == null)
            {
                // A provider with no registered extension raises RE0009.
                throw ReportUtil.UpdateException(this.model.CommonProperties, "RE0009", dataSource.Name, connection.DataProvider, null, null,
                    "No data extension is registered for the data provider '" + connection.DataProvider + "'.", "", null, "GetExtensionData", "ProcessedData");
            }

            // A query passed by the caller is used as it is. Otherwise CommandText is evaluated,
            // and a non-string result leaves Text null. CommandType and the security type below
            // are cast through int, so the two enums are matched by numeric value.
            BoldReports.Data.Command command = new BoldReports.Data.Command()
            {
                Text = query ?? this.EvaluateValue(dataSet.Name, "CommandText", dataSet.Query.CommandText) as string,
                CommandType = (BoldReports.Data.CommandType)(int)dataSet.Query.CommandType,
                Timeout = dataSet.Query.Timeout,
                Parameters = new List<BoldReports.Data.Parameter>()
            };

            if (dataSet.Query.QueryParameters != null)
            {
                foreach (QueryParameter queryParameter in dataSet.Query.QueryParameters)
                {
                    // Each value is evaluated and cached under "QueryParameter:" plus the
                    // parameter name. EvaluateValue turns a non-array list into an array: a result
                    // that is a List of two strings becomes an object[2], and the parameter is
                    // marked multivalue.
                    object value = this.EvaluateValue(dataSet.Name, "QueryParameter:" + queryParameter.Name, queryParameter.Value);
                    command.Parameters.Add(new BoldReports.Data.Parameter()
                    {
                        Name = queryParameter.Name,
                        ActualName = queryParameter.Name,
                        Value = value,
                        IsNullValue = value == null,
                        IsMultivalue = value is Array
                    });
                }
            }

            extension.ConnectionProperties = connection;
            extension.Command = command;
            extension.DataSource = dataSource;
            extension.DataSet = dataSet;
            extension.IsDesignerMode = false;
            // DataSetResults is the live dictionary of rows, not a copy, so the extension sees
            // every data set fetched so far.
            extension.Helper = new ExtensionHelper()
            {
                ReportPath = this.model.ReportPath,
                Logger = this.model.CommonProperties.Logger,
                FirewallSettings = this.model.CommonProperties.FirewallSettings,
                CommonProperties = this.model.CommonProperties,
                DataSetResults = this.DataSourceObjects,
                DataSets = this.Report.DataSets.ToDictionary(item => item.Name, item => item)
            };
            // The extension can parse and evaluate report expressions through the model.
            extension.ParseExpression += this.model.GetExpressionKey;
            extension.EvaluateExpression += this.model.GetEvalExpression;

            string error;
            object data = extension.GetData(out error);
            // A non-empty error string raises RE0045 even if data was returned.
            if (!string.IsNullOrEmpty(error))
            {
                throw ReportUtil.UpdateException(this.model.CommonProperties, "RE0045", null, dataSet.Name, dataSource.Name, null, error, "", null, "GetExtensionData", "ProcessedData");
            }

            return data;
        }

        /// <summary>
        /// Returns the connection of the data source: its own or the shared one it refers to,
        /// with the connection string evaluated and the credentials set for it.
        /// </summary>
        private BoldReports.Data.ConnectionProperties GetConnectionProperties(DataSet dataSet, DataSource dataSource)
        {
            BoldReports.Data.ConnectionProperties connection = new BoldReports.Data.ConnectionProperties()
            {
                SecurityType = (BoldReports.Data.SecurityType)(int)dataSource.SecurityType
            };

            ConnectionProperties properties = dataSource.ConnectionProperties;
            // A shared data source reference takes precedence over the embedded connection
            // properties. Its connect string is used as stored, while an embedded connect string
            // is evaluated as an expression.
            if (!string.IsNullOrEmpty(dataSource.DataSourceReference))
            {
                BoldReports.RDL.DOM.Server.DataSourceDefinition shared = this.GetSharedDataSource(dataSource.DataSourceReference);
                if (shared == null)
                {
                    throw ReportUtil.UpdateException(this.model.CommonProperties, "RE0008", dataSource.DataSourceReference, null, null, null,
                        "The shared data source '" + dataSource.DataSourceReference + "' is not found.", "", null, "GetConnectionProperties", "ProcessedData");
                }

                connection.DataProvider = shared.Extension;
                connection.ConnectionString = shared.ConnectString;
                connection.UserName = shared.UserName;
                connection.Password = shared.Password;
                connection.IntegratedSecurity = shared.CredentialRetrieval == BoldReports.RDL.DOM.Server.CredentialRetrievalEnum.Integrated;
                connection.CustomProperties = shared.CustomProperties;
                connection.EmbeddedData = shared.EmbeddedData;
                connection.SSHConnectionSettings = shared.SSHConnectionSettings;
            }
            else if (properties != null)
            {
                connection.DataProvider = properties.DataProvider;
                connection.ConnectionString = this.EvaluateValue(dataSet.Name, "ConnectString", properties.ConnectString) as string;
                connection.UserName = properties.UserName;
                connection.Password = properties.PassWord;
                connection.IntegratedSecurity = properties.IntegratedSecurity;
                connection.CustomProperties = properties.CustomProperties;
                connection.EmbeddedData = properties.EmbeddedData;
                connection.SSHConnectionSettings = properties.SSHConnectionSettings;
            }

            // With impersonation on, the user ID of the profile is passed, or an empty string when
            // there is no profile.
            if (dataSource.ImpersonateUser)
            {
                connection.Impersonate = this.model.UserProfile != null ? this.model.UserProfile.UserID : string.Empty;
            }

            // Credentials the model holds for this data source name replace the user name,
            // password and integrated security from both branches above.
            DataSourceCredentials credentials = this.model.GetDataSourceCredentials(dataSource.Name);
            if (credentials != null)
            {
                connection.UserName = credentials.UserId;
                connection.Password = credentials.Password;
                connection.IntegratedSecurity = credentials.IntegratedSecurity;
            }

            return connection;
        }

        private BoldReports.RDL.DOM.Server.DataSourceDefinition GetSharedDataSource(string reference)
        {
            // Same resolution as for shared datasets, with the .rds extension: the local file if
            // it exists, otherwise the reference itself.
            string path = ReportUtil.GetAbsolutePath(reference, this.model.ReportPath, ".rds");
            List<string> references = new List<string>() { System.IO.File.Exists(path) ? path : reference };
            List<BoldReports.RDL.DOM.Server.DataSourceDefinition> definitions = new ServerReportProcessor(this.model).GetSharedDataSourceDefinitions(references);
            return definitions != null ? definitions.FirstOrDefault() : null;
        }

        /// <summary>
        /// Evaluates a query value of the data set, parsing it the first time.
        /// </summary>
        private object EvaluateValue(string dataSetName, string name, string value)
        {
            // Null or empty values are returned unchanged without touching the engine.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            ExpressionEngine engine = this.model.ExpressionEngine;
            // Values containing the ${{: marker are rewritten after the attribute values are
            // loaded. This happens before the expression check below, so literal strings are
            // rewritten too.
            engine.AddCustomAttributeName(value);
            if (value.Contains("${{:"))
            {
                this.model.GetAttributeValues();
                value = engine.UpdateCustomAttributeValue(value);
            }

            // Only a value that starts with "=" after trimming is an expression. "SELECT * FROM T"
            // is returned as it is, while "=Parameters!Id.Value" is evaluated.
            if (!value.Trim().StartsWith("="))
            {
                return value;
            }

            // Query values are evaluated with no current data set and no current row.
            engine.DataSetName = null;
            engine.Data = null;
            object result = this.model.GetEvalExpression(this.GetKey(dataSetName, name, value));
            // Arrays and single values pass through unchanged; any other IList becomes an object
            // array.
            return result is IList && !(result is Array) ? (result as IList).Cast<object>().ToArray() : result;
        }

        private string GetKey(string dataSetName, string name, string expression)
        {
            Dictionary<string, string> keys;
            if (!this.expressionKeys.TryGetValue(dataSetName, out keys))
            {
                keys = new Dictionary<string, string>();
                this.expressionKeys.Add(dataSetName, keys);
            }

            string key;
            // Keys are cached per data set by value name and expression. The separator keeps pairs
            // apart: name "a" with expression "bc" differs from name "ab" with "c". Each pair is
            // parsed once and reused on every refetch.
            string cacheKey = name + "\u0001" + expression;
            if (!keys.TryGetValue(cacheKey, out key))
            {
                key = this.model.GetExpressionKey(expression);
                keys.Add(cacheKey, key);
            }

            return key;
        }

        private void UpdateExecutionInfo(DataSet dataSet, int rowCount, DateTime start)
        {
            // With no execution info, nothing is recorded.
            BoldReports.Processing.ExecutionInfo info = this.model.ExecutionInfo;
            if (info == null)
            {
                return;
            }

            // Whole milliseconds, truncated.
            int time = (int)(DateTime.Now - start).TotalMilliseconds;
            // The totals grow with every fetch. Fetching a 100-row data set twice adds 200 to
            // RowCount, while its connection entry below keeps a single record of 100 rows.
            info.TimeDataRetrieval += time;
            info.RowCount += rowCount;
            info.DataRetrievedTime = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string dataSourceName = dataSet.Query != null ? dataSet.Query.DataSourceName : null;
            DataSource dataSource = this.GetDataSource(dataSet);
            // The connection entry is matched by data source name, case-sensitively; one is
            // created on first use. Its extension is "Object" for RDLC, otherwise the data
            // source's provider, or null.
            BoldReports.Processing.Connection connection = info.AdditionalInfo.Connections.FirstOrDefault(item => item.DataSource != null && item.DataSource.Name == dataSourceName);
            if (connection == null)
            {
                connection = new BoldReports.Processing.Connection()
                {
                    DataSource = new BoldReports.Processing.DataSource()
                    {
                        Name = dataSourceName,
                        DataExtension = this.model.IsRDLC ? "Object" : dataSource != null && dataSource.ConnectionProperties != null ? dataSource.ConnectionProperties.DataProvider : null
                    },
                    DataSets = new List<BoldReports.Processing.DataSet>()
                };
                info.AdditionalInfo.Connections.Add(connection);
            }

            // The data set's earlier record is replaced, not added to.
            connection.DataSets.RemoveAll(item => item.Name == dataSet.Name);
            connection.DataSets.Add(new BoldReports.Processing.DataSet() { Name = dataSet.Name, RowsRead = rowCount, TotalTimeDataRetrieval = time });
        }

        #endregion

        #region Rows

        /// <summary>
        /// Makes the data into rows holding the value of each field of the data set, the rows the
        /// data set's filters reject left out.
        /// </summary>
        private List<ReportData> GetRows(object data, DataSet dataSet)
        {
            List<ReportData> rows = new List<ReportData>();
            if (data == null)
            {
                // Null data gives zero rows, and calculated fields and filters are not run.
                return rows;
            }

            if (data is System.Data.DataSet)
            {
                System.Data.DataSet tables = data as System.Data.DataSet;
                // Only the first table of a DataSet is read. A DataSet with no tables becomes
                // null, ends up as a single null item below and so gives zero rows.
                data = tables.Tables.Count > 0 ? tables.Tables[0] : null;
            }

            IEnumerable items;
            if (data is System.Data.DataTable)
            {
                items = (data as System.Data.DataTable).Rows;
            }
            else if (data is IEnumerable && !(data is string))
            {
                items = data as IEnumerable;
            }
            else
            {
                // Any other single object becomes one row.
                items = new object[] { data };
            }

            List<Field> fields = dataSet.Fields != null ? dataSet.Fields.Where(field => field != null).ToList() : new List<Field>();
            // A field with an empty Value or a Value that does not start with "=" reads a column.
            // A field whose Value is, for example, "=Fields!Price.Value * 2" is a calculated
            // field.
            List<Field> dataFields = fields.Where(field => string.IsNullOrEmpty(field.Value) || !field.Value.Trim().StartsWith("=")).ToList();
            List<Field> calculatedFields = fields.Except(dataFields).ToList();
            // Property descriptors are cached for the last item type seen and looked up again only
            // when the type changes, so a list of one type is reflected once.
            Type itemType = null;
            PropertyDescriptorCollection properties = null;

            foreach (object item in items)
            {
                if (item == null)
                {
                    continue;
                }

                ReportData row = item as ReportData;
                // An item that is already ReportData is reused, and its Data dictionary, or else
                // its ObjectData, is read.
                object source = row != null ? (object)row.Data ?? row.ObjectData : item;
                if (row == null)
                {
                    row = new ReportData() { ObjectData = item };
                }

                // DataRows and dictionaries are read without descriptors.
                if (source != null && !(source is System.Data.DataRow) && !(source is IDictionary) && !(source is IDictionary<string, object>) && source.GetType() != itemType)
                {
                    itemType = source.GetType();
                    properties = TypeDescriptor.GetProperties(itemType);
                }

                // Columns the row already holds are kept, while HashTable is rebuilt from scratch
                // on every fetch.
                Dictionary<string, object> columns = row.Data ?? new Dictionary<string, object>();
                row.HashTable = new Hashtable();
                // With no column fields declared, every column or property of the item is copied
                // under its own name into both Data and HashTable.
                if (dataFields.Count == 0)
                {
                    foreach (KeyValuePair<string, object> column in GetColumns(source, properties))
                    {
                        columns[column.Key] = column.Value;
                        row.HashTable[column.Key] = column.Value;
                    }
                }
                else
                {
                    foreach (Field field in dataFields)
                    {
                        // The column is DataField, or the field name when DataField is empty. For
                        // a field Total with DataField amount, the value goes to Data["amount"]
                        // and HashTable["Total"].
                        string column = string.IsNullOrEmpty(field.DataField) ? field.Name : field.DataField;
                        object value = GetColumnValue(source, column, properties);
                        // Data keeps a value it already has for the column; HashTable always takes
                        // the fresh value.
                        if (!columns.ContainsKey(column))
                        {
                            columns[column] = value;
                        }
                        row.HashTable[field.Name] = value;
                    }
                }

                row.Data = columns;
                rows.Add(row);
            }

            // Calculated fields are evaluated after every row is built, and filters run after
            // them, so filters see the calculated values.
            this.EvaluateCalculatedFields(rows, calculatedFields, dataSet.Name);
            return this.FilterRows(rows, dataSet);
        }

        /// <summary>
        /// Columns are produced lazily, checked in this order: DataRow, generic dictionary,
        /// non-generic dictionary, then properties. DBNull always becomes null. An item matching
        /// none of these gives no columns.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> GetColumns(object source, PropertyDescriptorCollection properties)
        {
            if (source is System.Data.DataRow)
            {
                System.Data.DataRow dataRow = source as System.Data.DataRow;
                foreach (System.Data.DataColumn column in dataRow.Table.Columns)
                {
                    yield return new KeyValuePair<string, object>(column.ColumnName, dataRow[column] is DBNull ? null : dataRow[column]);
                }
            }
            else if (source is IDictionary<string, object>)
            {
                foreach (KeyValuePair<string, object> column in source as IDictionary<string, object>)
                {
                    yield return new KeyValuePair<string, object>(column.Key, column.Value is DBNull ? null : column.Value);
                }
            }
            else if (source is IDictionary)
            {
                foreach (DictionaryEntry column in source as IDictionary)
                {
                    yield return new KeyValuePair<string, object>(Convert.ToString(column.Key), column.Value is DBNull ? null : column.Value);
                }
            }
            else if (properties != null)
            {
                foreach (PropertyDescriptor property in properties)
                {
                    object value = property.GetValue(source);
                    yield return new KeyValuePair<string, object>(property.Name, value is DBNull ? null : value);
                }
            }
        }

        /// <summary>
        /// Lookups by source kind: a DataRow without the column gives null. A generic dictionary is
        /// tried by exact key, then ignoring case. A non-generic dictionary is tried by exact key
        /// only. An object is searched for a property ignoring case, then for a public field of
        /// that exact name.
        /// </summary>
        private static object GetColumnValue(object source, string column, PropertyDescriptorCollection properties)
        {
            object value = null;
            if (source is System.Data.DataRow)
            {
                System.Data.DataRow dataRow = source as System.Data.DataRow;
                value = dataRow.Table.Columns.Contains(column) ? dataRow[column] : null;
            }
            else if (source is IDictionary<string, object>)
            {
                IDictionary<string, object> dictionary = source as IDictionary<string, object>;
                if (!dictionary.TryGetValue(column, out value))
                {
                    value = dictionary.FirstOrDefault(item => string.Equals(item.Key, column, StringComparison.OrdinalIgnoreCase)).Value;
                }
            }
            else if (source is IDictionary)
            {
                IDictionary dictionary = source as IDictionary;
                value = dictionary.Contains(column) ? dictionary[column] : null;
            }
            else if (properties != null)
            {
                PropertyDescriptor property = properties.Find(column, true);
                if (property != null)
                {
                    value = property.GetValue(source);
                }
                else
                {
                    System.Reflection.FieldInfo field = source.GetType().GetField(column);
                    value = field != null ? field.GetValue(source) : null;
                }
            }

            return value is DBNull ? null : value;
        }

        private void EvaluateCalculatedFields(List<ReportData> rows, List<Field> calculatedFields, string dataSetName)
        {
            // Nothing to evaluate when there are no calculated fields or no rows.
            if (calculatedFields.Count == 0 || rows.Count == 0)
            {
                return;
            }

            ExpressionEngine engine = this.model.ExpressionEngine;
            // Keys are parsed or cached once per data set under "Field:" plus the field name, not
            // once per row.
            List<string> keys = calculatedFields.Select(field => this.GetKey(dataSetName, "Field:" + field.Name, field.Value)).ToList();
            engine.DataSetName = dataSetName;
            // UpdateDataSet restores FieldEngineBase in its finally block; DataSetName stays set
            // to this data set.
            engine.FieldEngineBase = null;
            foreach (ReportData row in rows)
            {
                // Each row in turn becomes the engine's current row, and its fields are evaluated
                // in declared order.
                engine.Data = row;
                for (int i = 0; i < calculatedFields.Count; i++)
                {
                    object value;
                    try
                    {
                        value = this.model.GetEvalExpression(keys[i]);
                    }
                    catch (Exception ex)
                    {
                        // An error in one field of one row is logged and that value becomes
                        // "#Error"; the other fields and rows are still evaluated.
                        ReportUtil.LogUnknownException(this.model.CommonProperties, "RE0584", "calculated field " + calculatedFields[i].Name, ex, "EvaluateCalculatedFields", "ProcessedData");
                        value = "#Error";
                    }

                    row.HashTable[calculatedFields[i].Name] = value;
                }
            }

            // The last row is not left as the engine's current row.
            engine.Data = null;
        }

        private List<ReportData> FilterRows(List<ReportData> rows, DataSet dataSet)
        {
            // Rows are returned as they are when there are no filters or no rows.
            if (dataSet.Filters == null || dataSet.Filters.Count == 0 || rows.Count == 0)
            {
                return rows;
            }

            List<ExpFilter> filters;
            // Filters are converted once per data set and cached, with the engine's data set
            // switched to this one during the conversion and then put back. Later changes to the
            // definition's filters are not picked up while the cache holds an entry.
            if (!this.dataSetFilters.TryGetValue(dataSet.Name, out filters))
            {
                string previousDataSet = this.model.ExpressionEngine.DataSetName;
                this.model.ExpressionEngine.DataSetName = dataSet.Name;
                filters = this.model.GetExpFilters(dataSet.Filters);
                this.model.ExpressionEngine.DataSetName = previousDataSet;
                this.dataSetFilters.Add(dataSet.Name, filters);
            }

            // The filters run with this data set as the engine's data set; this one is not
            // restored here.
            this.model.ExpressionEngine.DataSetName = dataSet.Name;
            this.model.ExpressionEngine.FieldEngineBase = null;
            IEnumerable filtered = this.FilterItemSoruce(rows, filters);
            // The filter engine returns the kept rows, and they are copied into a new list.
            return filtered.Cast<ReportData>().ToList();
        }

        #endregion

        /// <summary>
        /// Drops the rows of all data sets.
        /// </summary>
        public void Dispose()
        {
            // Only lists of ReportData have their rows disposed; other stored enumerables are just
            // dropped.
            foreach (IEnumerable rows in this.DataSourceObjects.Values)
            {
                if (rows is List<ReportData>)
                {
                    (rows as List<ReportData>).ForEach(row => row.Dispose());
                }
            }

            this.DataSourceObjects.Clear();
            this.expressionKeys.Clear();
            this.dataSetFilters.Clear();
            this.Exception = null;
            // With the model gone, Report is null, so GetDataSource returns null and UpdateDataSet
            // does nothing until a new instance is made.
            this.model = null;
        }
    }
}
