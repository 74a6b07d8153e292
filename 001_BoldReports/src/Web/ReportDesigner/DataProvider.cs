/*
 * Connects report designer data requests to data extensions. Each public operation builds an
 * IDataExtension from the data source's provider name and copies the connection, command and
 * parameter state into it through UpdateExtension. It then calls one extension method, turns a
 * non-empty error string into a DataException, and serializes the result to JSON. Constructors
 * fill that state from RDL DOM objects or from the JSON model, resolving shared data sources and
 * datasets through ReportProcessor. UpdateExtension must run before UpdateCommandText, which
 * writes into the Command that UpdateExtension creates. For the "sqlcombine" provider, each
 * dataset named in the query is first run through its own nested DataProvider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using BoldReports.Data;
using BoldReports.DataExtensions.Odbc;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using BoldReports.Web.ReportDesigner.Internal;
using BoldReports.Web.ReportDesigner.Internal.JsonModel;
using BoldReports.Web.ReportDesigner.Internal.Util;
using BoldReports.RDL.DOM;
using JSONModel = BoldReports.Web.ReportDesigner.Internal.JsonModel;
using CommandType = BoldReports.Data.CommandType;
using DataSet = BoldReports.RDL.DOM.DataSet;
using DataSource = BoldReports.RDL.DOM.DataSource;
using SecurityType = BoldReports.RDL.DOM.SecurityType;
using Parameter = BoldReports.Data.Parameter;
using IDataExtension = BoldReports.Data.IDataExtension;
using ReportUtil = BoldReports.Web.ReportDesigner.Internal.Util.ReportUtil;
using System.Reflection;
using System.Text.RegularExpressions;

namespace BoldReports.Web.ReportDesigner
{
    /// <summary>
    /// Holds the state for one designer data request: the data source, command text, command type,
    /// parameters and query builder info. Every public call creates a new extension and copies this
    /// state into it.
    /// </summary>
    internal class DataProvider
    {
        #region Constructor

        /// <summary>
        /// Leaves DataSource null, so only calls that do not resolve the extension from
        /// DataSource.Provider can be used: GetDataExtensions, GetDesignerState and GetODBCDrivers.
        /// </summary>
        public DataProvider(DesignHelperSettings designConfig)
        {
            DesignConfig = designConfig;
        }

        /// <summary>
        /// Command text and type come from the dataset's query, or from the shared dataset it
        /// references. The given data source is then converted into the JSON model.
        /// UpdateCombineDatasetResults uses this constructor to build nested providers.
        /// </summary>
        public DataProvider(DesignHelperSettings designConfig, DataSet dataSet, DataSource dataSource)
        {
            DesignConfig = designConfig;
            UpdateDataSet(dataSet, dataSource);
        }

        /// <summary>
        /// The JSON-model data source is stored as given. Shared references are not resolved and no
        /// conversion happens.
        /// </summary>
        public DataProvider(DesignHelperSettings designConfig, JSONModel.DataSource datasoucre)
        {
            DesignConfig = designConfig;
            DataSource = datasoucre;
        }

        /// <summary>
        /// Converts the DOM data source into the JSON model and resolves a shared data source
        /// reference through the report server. A null data source leaves DataSource null.
        /// </summary>
        public DataProvider(DesignHelperSettings designConfig, DataSource datasoucre)
        {
            DesignConfig = designConfig;
            UpdateDataSource(designConfig, datasoucre);
        }

        /// <summary>
        /// Chains to the DOM data source constructor, so DataSource is already converted when the
        /// query fields are set here.
        /// </summary>
        public DataProvider(DesignHelperSettings designConfig, DataSource datasoucre, string query, string commandType = "",
            List<Parameter> parameters = null, QueryBuilderDesignInfo queryInfo = null) : this(designConfig, datasoucre)
        {
            CommandText = query;
            // Only the text "procedure", in any case, selects StoredProcedure. An empty string or
            // any other value, such as "StoredProcedure", gives Text.
            CommandType = string.IsNullOrEmpty(commandType) ? CommandType.Text : ((commandType.ToLower() == "procedure") ? CommandType.StoredProcedure : CommandType.Text);
            QueryInfo = queryInfo; 
            // An empty list leaves Parameters null. ConvertParamValues then returns null, and the
            // command is sent with no parameters.
            if (parameters != null && parameters.Count > 0)
                Parameters = parameters;
        }
        #endregion

        #region Propert

        /// <summary>
        /// The connection description that UpdateExtension copies into a new ConnectionProperties
        /// on every call. Its Provider picks the extension type.
        /// </summary>
        public JSONModel.DataSource DataSource { get; set; }

        /// <summary>
        /// Can start out blank and be filled later by UpdateCommandText from QueryInfo. Attribute
        /// placeholders in it are replaced only in the copy sent to the extension.
        /// </summary>
        public string CommandText { get; set; }

        public CommandType CommandType { get; set; }

        public List<Parameter> Parameters { get; set; }

        /// <summary>
        /// Query builder design info. When CommandText is blank, it is used to generate the SQL
        /// text.
        /// </summary>
        public QueryBuilderDesignInfo QueryInfo { get; set; }

        internal DesignHelperSettings DesignConfig { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Only SqlDataExtension can list servers, so every other provider returns null. The error
        /// output is not used.
        /// </summary>
        public string GetServerNames()
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            if (extension is SqlDataExtension)
            {
                var serverInfo = (extension as SqlDataExtension).GetServerNames(out error);
                return JsonConverter.Serialize(serverInfo as DataTable);
            }
            return null;
        }

        /// <summary>
        /// Success is reported as the literal string "true". On failure the extension's error
        /// message is returned, so callers must compare the text.
        /// </summary>
        public string IsTestConnection()
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            if (!extension.TestConnection(out error))
                return error;
            else
                return "true";
        }

        /// <summary>
        /// A null table gives the fixed text "Not Found", and the extension's error is discarded.
        /// </summary>
        public string GetDataBases()
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            var table = extension.GetDatabases(out error);
            if (table != null)
                return JsonConverter.Serialize(table);
            return "Not Found";
        }

        /// <summary>
        /// A non-empty error string from the extension is raised as a DataException before the
        /// result is looked at. A null schema without an error gives null.
        /// </summary>
        public string GetSchema(SchemaDataInfo schemaData)
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            var schemaInfo = extension.GetDataSourceSchema(schemaData, out error);
            if (!string.IsNullOrEmpty(error) && error.Length > 0)
                throw new DataException(error);
            if (schemaInfo != null)
            {
                return JsonConverter.SerializeObject(schemaInfo);
            }
            return null;
        }

        /// <summary>
        /// A null or empty list returns null without creating an extension. Otherwise the columns
        /// of all the listed tables are fetched in one extension call.
        /// </summary>
        public string GetColumnData(List<SchemaDataInfo> schemaDataList)
        {
            if (schemaDataList != null && schemaDataList.Count > 0)
            {
                string error;
                var extension = GetExtension();
                UpdateExtension(extension);
                var columns = extension.GetTableColumns(schemaDataList, out error);
                if (!string.IsNullOrEmpty(error) && error.Length > 0)
                    throw new DataException(error);
                if (columns != null)
                {
                    return JsonConverter.SerializeObject(columns);
                }
            }
            return null;
        }

        /// <summary>
        /// Like the other query builder helpers, this passes the table names to the extension and
        /// serializes the join info it returns. Errors become a DataException, and a null result
        /// gives null.
        /// </summary>
        public string ValidateAutoJoin(List<string> tableNames)
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            var joiners = extension.ValidateAutoJoin(tableNames, out error);
            if (!string.IsNullOrEmpty(error) && error.Length > 0)
                throw new DataException(error);
            if (joiners != null)
            {
                return JsonConverter.SerializeObject(joiners);
            }
            return null;
        }

        /// <summary>
        /// Lets the extension work out the query state after one table is removed from the joins.
        /// The result is serialized unchanged.
        /// </summary>
        public string RemoveQueryTable(QueryJoinerInfo joinerInfo)
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            var table = extension.RemoveQueryTable(joinerInfo, out error);
            if (!string.IsNullOrEmpty(error) && error.Length > 0)
                throw new DataException(error);
            if (table != null)
            {
                return JsonConverter.SerializeObject(table);
            }
            return null;
        }

        /// <summary>
        /// Checks the given join definitions through the extension and returns the joiners it
        /// produces, serialized as JSON.
        /// </summary>
        public string ValidateTableRelations(List<Joiner> joins)
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            var joiners = extension.ValidateTableRelations(joins, out error);
            if (!string.IsNullOrEmpty(error) && error.Length > 0)
                throw new DataException(error);
            if (joiners != null)
            {
                return JsonConverter.SerializeObject(joiners);
            }
            return null;
        }

        /// <summary>
        /// The steps must run in this order. UpdateExtension creates the Command, UpdateCommandText
        /// may then fill its text from QueryInfo, and UpdateCombineDatasetResults reads that text
        /// to find the datasets it needs. The tuple holds the row JSON first and the column JSON
        /// second.
        /// </summary>
        public Tuple<string, string> GetTableData()
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            UpdateCommandText(extension);
            UpdateCombineDatasetResults(extension);
            var table = extension.GetData(out error);
            if (!string.IsNullOrEmpty(error) && error.Length > 0)
                throw new DataException(error);
            if (table != null)
            {
                // Either element can be null when the result is not one of the shapes GetTableJson
                // and GetColumnJson handle, or when there are no columns.
                var tableData = GetTableJson(table);
                var schema = GetColumnJson(table);
                return new Tuple<string, string>(tableData, schema);
            }

            return null;
        }

        /// <summary>
        /// Runs the same preparation as GetTableData but asks only for the schema. It returns the
        /// command text that was actually used, which may have been generated from QueryInfo,
        /// together with the column list.
        /// </summary>
        public Tuple<string, string> GetQuerySchema()
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            UpdateCommandText(extension);
            UpdateCombineDatasetResults(extension);
            var schemaResult = extension.GetQuerySchema(out error);
            if (!string.IsNullOrEmpty(error) && error.Length > 0)
                throw new DataException(error);
            var schema = GetSchemaColumns(schemaResult);
            if (schema != null)
            {
                return new Tuple<string, string>(CommandText, JsonConverter.SerializeObject(schema));
            }
            // A null schema means the result had an unknown shape or no columns, for example an
            // empty list of rows. Both cases end here as an exception instead of a null return.
            throw new DataException("Could not get the query schema");
        }

        public string GetCommandText()
        {
            string error = string.Empty;
            var extension = GetExtension();
            UpdateExtension(extension);           
            // Generates SQL from the query builder info only. Any CommandText already set is not
            // used.
            var commandstring = extension.GetCommandText(QueryInfo, out error);
            if (!string.IsNullOrEmpty(commandstring) && commandstring.Length > 0)
                return commandstring;
            // An empty result is logged, and the error is returned with the "Sf_Exception - "
            // prefix instead of being thrown. Callers must check for that prefix.
            ReportUtil.LogError(DesignConfig.Logger, error, null, MethodBase.GetCurrentMethod(), ErrorType.Error);
            return "Sf_Exception - " + error;            
        }
        
        /// <summary>
        /// Lists custom data source extensions for the designer and returns null when none qualify.
        /// The key is the part of an extension's name before the first underscore; "abc_v2" gives
        /// "abc". An extension is skipped when it is flagged as built-in, or when its key matches a
        /// built-in extension name in any case. When FilterDataConnectors is non-empty, only keys
        /// in that list are kept. With the filter list ["abc"], "abc_v2" is kept and "xyz_v1" is
        /// dropped.
        /// </summary>
        public string GetDataExtensions()
        {
            var extensions = ReportExtensionHelper.GetExtensions();
            if (extensions.Any())
            {
                var datasourceList = new List<string>();
                var builtInExtension = ReportExtensionHelper.GetBuiltInDataExtensions();
                List<string> list = (this.DesignConfig.DesignerSettings != null) ? this.DesignConfig.DesignerSettings.FilterDataConnectors : null;
                bool LocalFilterEnabled = (list != null && list.Count > 0);
                for (int i = 0; i < extensions.Count; i++)
                {
                    string[] provider = extensions[i].Name.Split(new char[] { '_' });
                    if (extensions[i].ExtensionType == ExtensionType.Datasource && !extensions[i].IsBuiltInExtension)
                    {
                        if (builtInExtension == null || !builtInExtension.Any() || !(from t in builtInExtension where t.Name.ToLower() == provider[0].ToLower() select t).Any())
                        {
                            if (LocalFilterEnabled)
                            {
                                if ((from t in list where t.ToLower() == provider[0].ToLower() select t).Any())
                                    datasourceList.Add(extensions[i].Name);
                            }
                            else
                            {
                                datasourceList.Add(extensions[i].Name);
                            }
                        }
                    }
                }
                if (datasourceList.Count > 0)
                {
                    return JsonConverter.SerializeObject(datasourceList);
                }
            }
            return null;
        }

        /// <summary>
        /// Reads query designer feature flags from the provider's custom properties. Each missing
        /// key gives false, except QueryParameterEnabled, which gives true. That default applies
        /// only when the property dictionary exists and is not empty. With no extension or no
        /// properties, every flag, paramEnabled included, stays false and both strings stay empty.
        /// </summary>
        public object GetDesignerState(string provider)
        {
            var extension = GetExtension(provider);
            // UpdateExtension is skipped for a null extension. With DataSource null it only
            // assigns the Helper, which is enough for reading CustomProperties.
            if (extension != null)
                UpdateExtension(extension);
            bool colEnabled = false, designEnabled = false, filterEnabled = false, joinerEnabled = false, configEnabled = false, colEditable = false, parseEnabled = false;
            bool paramEnabled = false;
            string joiners = string.Empty, aggregations = string.Empty;
            if (extension != null)
            {
                var Proper = extension.CustomProperties;
                if (Proper != null && Proper.Count > 0)
                {
                    colEnabled = Proper.ContainsKey("QueryColConfigEnabled") ? ReportUtil.TryParse<bool>(Proper["QueryColConfigEnabled"]) : false;
                    designEnabled = Proper.ContainsKey("QueryDesignerEnabled") ? ReportUtil.TryParse<bool>(Proper["QueryDesignerEnabled"]) : false;
                    filterEnabled = Proper.ContainsKey("QueryFilterEnabled") ? ReportUtil.TryParse<bool>(Proper["QueryFilterEnabled"]) : false;
                    configEnabled = Proper.ContainsKey("QueryExpressionEnabled") ? ReportUtil.TryParse<bool>(Proper["QueryExpressionEnabled"]) : false;
                    joinerEnabled = Proper.ContainsKey("QueryJoinerEnabled") ? ReportUtil.TryParse<bool>(Proper["QueryJoinerEnabled"]) : false;
                    colEditable = Proper.ContainsKey("QueryColumnEdit") ? ReportUtil.TryParse<bool>(Proper["QueryColumnEdit"]) : false;
                    joiners = Proper.ContainsKey("QueryJoiners") ? Proper["QueryJoiners"].ToString() : joiners;
                    aggregations = Proper.ContainsKey("QueryAggregations") ? Proper["QueryAggregations"].ToString() : aggregations;
                    paramEnabled = Proper.ContainsKey("QueryParameterEnabled") ? ReportUtil.TryParse<bool>(Proper["QueryParameterEnabled"]) : true;
                    parseEnabled = Proper.ContainsKey("QueryParseParameterEnabled") ? ReportUtil.TryParse<bool>(Proper["QueryParseParameterEnabled"]) : false;
                }
            }
            // The member names of this anonymous object are the keys the designer receives once it
            // is serialized.
            return new
            {
                colConfigEnabled = colEnabled,
                designEnabled = designEnabled,
                filterEnabled = filterEnabled,
                joinerEnabled = joinerEnabled,
                expressionEnabled = configEnabled,
                colEditable = colEditable,
                joiners = joiners,
                aggregations = aggregations,
                paramEnabled = paramEnabled,
                parseEnabled = parseEnabled,
            };
        }
              
        /// <summary>
        /// Uses a new ODBC extension on its own, so it works whatever DataSource is set.
        /// </summary>
        public Dictionary<string, List<IDriver>> GetODBCDrivers()
        {
            OdbcDataExtension ext = new OdbcDataExtension();
            return ext.GetDrivers();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Acts only when CommandText is null, empty or whitespace and QueryInfo is present. It
        /// updates both CommandText and extension.Command.Text, so it needs the Command that
        /// UpdateExtension created. A generation error is ignored and the command stays blank.
        /// </summary>
        private void UpdateCommandText(IDataExtension extension)
        {
            if (string.IsNullOrEmpty(CommandText) || (CommandText != null && CommandText.Trim().Length == 0))
            {
                if (QueryInfo != null)
                {
                    var queryError = string.Empty;
                    var commandText = extension.GetCommandText(QueryInfo, out queryError);
                    if (!string.IsNullOrEmpty(commandText) && commandText.Length > 0)
                    {
                        CommandText = extension.Command.Text = commandText;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the extension from DataSource.Provider, so DataSource must be set. Designer
        /// mode is switched on for every extension handed to the public operations.
        /// </summary>
        private IDataExtension GetExtension()
        {
            var extension = GetExtension(DataSource.Provider);
            if (extension != null)
                extension.IsDesignerMode = true;
            return extension;
        }

        /// <summary>
        /// Matching ignores case. The three SQL Server names share one extension, and every other
        /// name goes to ReportExtensionHelper. That path can return null, which GetDesignerState
        /// checks for.
        /// </summary>
        private IDataExtension GetExtension(string provider)
        {
            switch (provider.ToLower())
            {
                case "sql":
                case "sqlazure":
                case "amazonrds_sqlserver":
                    return new SqlDataExtension();
                case "odbc":
                    return new OdbcDataExtension();   
                case "oledb":
                    return new OleDbDataExtension();         
                default:
                    return ReportExtensionHelper.GetDataExtensionObject(provider);
            }
        }
       
        /// <summary>
        /// Turns a query schema result into name and type pairs. It accepts four shapes: a
        /// DataTable uses its column types, and the list and dictionary shapes use the runtime type
        /// of each value. Only the first row of a list is looked at, and null values count as
        /// System.String. A first row of {"Id": 5, "Name": null} gives Id as System.Int32 and Name
        /// as System.String. An empty result returns null.
        /// </summary>
        private List<TableColumns> GetSchemaColumns(object table)
        {
            List<TableColumns> columns = new List<TableColumns>();
            
            if (table != null && table is DataTable)
            {
                var actualTable = table as DataTable;
                for (var i = 0; i < actualTable.Columns.Count; i++)
                {
                    columns.Add(new TableColumns()
                    {
                        DataType = actualTable.Columns[i].DataType.ToString(),
                        Name = actualTable.Columns[i].ColumnName
                    });
                }
            }
            else if (table != null && table is IList<Dictionary<string, Object>>)
            {
                var actualTable = table as List<Dictionary<string, object>>;
                if (actualTable.Any())
                {
                    var firstRow = actualTable.First();
                    foreach(var column in firstRow)
                    {
                        columns.Add(new TableColumns() { Name = column.Key, DataType = (column.Value != null) ? column.Value.GetType().ToString() : typeof(string).ToString() });
                    }
                }
            }
            else if (table != null && table is IDictionary<string, Object>)
            {
                var actualTable = table as Dictionary<string, object>;
                foreach(var column in actualTable)
                {
                    columns.Add(new TableColumns() { Name = column.Key, DataType = (column.Value != null) ? column.Value.GetType().ToString() : typeof(string).ToString() });
                }
            }
            else if (table != null && table is IList<ReportData>)
            {
                var actualTable = table as IList<ReportData>;
                if (actualTable.Any())
                {
                    foreach(var column in actualTable.First().Data)
                    {
                        columns.Add(new TableColumns() { Name = column.Key, DataType = (column.Value != null) ? column.Value.GetType().ToString() : typeof(string).ToString() });
                    }
                }
            }
            return (columns.Any() ? columns : null);
        }
       
        /// <summary>
        /// Serializes row data for the three shapes an extension's GetData can return here. Any
        /// other shape gives null.
        /// </summary>
        private string GetTableJson(object tableData)
        {
            if (tableData is DataTable)
                return JsonConverter.SerializeJSON(tableData as DataTable);
            else if (tableData is IList<System.Collections.Generic.Dictionary<string, Object>>)
                return JsonConverter.SerializeJSON(tableData as List<Dictionary<string, Object>>);
            else if (tableData is List<ReportData>)
                return JsonConverter.SerializeJSON(tableData as List<ReportData>);
            return null;
        }
       
        /// <summary>
        /// Builds column metadata the same way GetSchemaColumns does, with no case for a lone
        /// dictionary, and returns it as JSON. Null is returned when no columns were found,
        /// including for an empty row list.
        /// </summary>
        private string GetColumnJson(object tableData)
        {
            List<TableColumns> columns = new List<TableColumns>();
            if (tableData is DataTable)
            {
                var actualTable = tableData as DataTable;
                for (var i = 0; i < actualTable.Columns.Count; i++)
                {
                    columns.Add(new TableColumns()
                    {
                        DataType = actualTable.Columns[i].DataType.ToString(),
                        Name = actualTable.Columns[i].ColumnName
                    });
                }
            }
            else if (tableData is IList<Dictionary<string, object>>)
            {
                var actualTable = tableData as List<Dictionary<string, object>>;
                if (actualTable.Any())
                {
                    foreach (var column in actualTable[0])
                    {
                        columns.Add(new TableColumns() { DataType = column.Value != null ? column.Value.GetType().ToString() : typeof(string).ToString(), Name = column.Key });
                    }
                }
            }
            else if (tableData is List<ReportData>)
            {
                var actualTable = tableData as List<ReportData>;
                if (actualTable.Any())
                {
                    foreach (var column in actualTable[0].Data)
                    {
                        columns.Add(new TableColumns() { DataType = column.Value != null ? column.Value.GetType().ToString() : typeof(string).ToString(), Name = column.Key });
                    }
                }
            }
            return (columns.Count > 0 ? JsonConverter.SerializeObject(columns) : null);
        }
       
        /// <summary>
        /// Runs only for the "sqlcombine" provider on a DataExtensionBase. It finds the dataset
        /// names used in the command text and runs each dataset through a nested DataProvider. The
        /// results are stored on extension.Helper.DataSetResults so the combined query can read
        /// them.
        /// </summary>
        private void UpdateCombineDatasetResults(IDataExtension extension)
        {
            if (this.DataSource != null && this.DataSource.Provider != null && extension != null && this.DataSource.Provider.ToLower() == "sqlcombine" && extension is DataExtensionBase)
            {
                Dictionary<string, IEnumerable> datasetResults = new Dictionary<string, IEnumerable>();
                var baseExtension = extension as DataExtensionBase;
                if (!string.IsNullOrEmpty(extension.Command.Text))
                {
                    var datasetNames = BoldReports.Data.DataExtensionBase.GetDataSetNamesInQuery(extension.Command.Text);
                    if (datasetNames != null && datasetNames.Count > 0)
                    {
                        foreach (var name in datasetNames)
                        {
                            // The dataset and its data source come from the extension's own
                            // lookups and are decrypted through the designer's crypto helper
                            // before use. If the designer is not an ICryptoHelper, the helper
                            // passed is null.
                            var set = ReportUtil.DecryptDataModel(GetDataSet(name, baseExtension), this.DesignConfig.Designer as ICryptoHelper);
                            var source = ReportUtil.DecryptDataModel(GetDataSource(set, baseExtension), this.DesignConfig.Designer as ICryptoHelper);
                            // The nested provider calls GetDataSetResult, which skips the combine
                            // step. A referenced dataset that is itself a combined query therefore
                            // does not get its own referenced datasets filled in.
                            var provider = new DataProvider(this.DesignConfig, set, source);
                            var result = provider.GetDataSetResult();

                            if (result is DataTable)
                            {
                                // A DataTable is stored as its DefaultView. Any other result is
                                // stored as an IEnumerable, or null when it is not one. The same
                                // name appearing twice in the list would make Dictionary.Add
                                // throw.
                                datasetResults.Add(name, (result as DataTable).DefaultView);
                            }
                            else
                            {
                                datasetResults.Add(name, (result != null) ? result as IEnumerable : null);
                            }
                        }
                        extension.Helper.DataSetResults = datasetResults;
                    }
                }
            }
        }

        /// <summary>
        /// Runs a nested dataset's query and returns the raw result, whatever its shape. The error
        /// output is ignored, so a failed dataset adds a null result.
        /// </summary>
        private object GetDataSetResult()
        {
            string error;
            var extension = GetExtension();
            UpdateExtension(extension);
            UpdateCommandText(extension);            
            return extension.GetData(out error);            
        }

        private DataSet GetDataSet(string name, BoldReports.Data.DataExtensionBase extensionBase)
        {
            return extensionBase.GetDataSet(name);
        }

        /// <summary>
        /// For a shared dataset, builds a stub DataSource whose Name and DataSourceReference are
        /// both the shared dataset's data source reference. UpdateDataSource then resolves it from
        /// the server. Otherwise the source is looked up by name on the extension.
        /// </summary>
        private DataSource GetDataSource(DataSet dataSet, BoldReports.Data.DataExtensionBase extensionBase)
        {
            if (dataSet.SharedDataSet != null && !string.IsNullOrEmpty(dataSet.SharedDataSet.SharedDataSetReference))
            {
                var processor = new ReportProcessor(this.DesignConfig) { ShareDataSet = dataSet.SharedDataSet.SharedDataSetReference };
                var set = processor.GetSharedDataSet();
                var source = new BoldReports.RDL.DOM.DataSource();
                source.Name = set.DataSet.Query.DataSourceReference;
                source.DataSourceReference = source.Name;
                return source;
            }
            return extensionBase.GetDataSource(dataSet.Query.DataSourceName);
        }

        /// <summary>
        /// The query of a shared dataset replaces the report dataset's own query. In both branches,
        /// only the DOM StoredProcedure value maps to StoredProcedure, and everything else becomes
        /// Text.
        /// </summary>
        private void UpdateDataSet(DataSet dataSet, DataSource dataSource)
        {
            if (dataSet.SharedDataSet != null && !string.IsNullOrEmpty(dataSet.SharedDataSet.SharedDataSetReference))
            {
                var processor = new ReportProcessor(this.DesignConfig) { ShareDataSet = dataSet.SharedDataSet.SharedDataSetReference };
                var set = processor.GetSharedDataSet();
                CommandText = set.DataSet.Query.CommandText;
                CommandType = (set.DataSet.Query.CommandType == BoldReports.RDL.DOM.CommandType.StoredProcedure) ? CommandType.StoredProcedure : CommandType.Text;
                UpdateDataSource(this.DesignConfig, dataSource);
            }
            else
            {
                CommandText = dataSet.Query.CommandText;
                CommandType = (dataSet.Query.CommandType == BoldReports.RDL.DOM.CommandType.StoredProcedure) ? CommandType.StoredProcedure : CommandType.Text;
                UpdateDataSource(this.DesignConfig, dataSource);
            }
        }

        /// <summary>
        /// Builds a new JSON-model DataSource from the DOM one. Embedded sources are copied field
        /// by field. Shared references are loaded from the report server, and a missing shared
        /// source raises a DataException. Credentials are then chosen by the shared source's
        /// retrieval mode.
        /// </summary>
        private void UpdateDataSource(DesignHelperSettings designConfig, DataSource datasoucre)
        {
            if (datasoucre != null)
            {                
                DataSource = new JSONModel.DataSource();
                DataSource.Name = datasoucre.Name;
                if (!string.IsNullOrEmpty(datasoucre.DataSourceReference))
                {
                    var processor = new ReportProcessor(designConfig) { ShareDataSource = datasoucre.DataSourceReference };
                    var source = processor.GetSharedDataSource();
                    if (source == null)
                        throw new DataException("Failed to Retrived the Shared Datasource details from ReportServer");

                    DataSource.ConnectionString = source.ConnectString;
                    DataSource.Provider = source.Extension;
                    DataSource.EmbeddedData = source.EmbeddedData;
                    DataSource.CustomProperties = source.CustomProperties;
                    DataSource.SSHConnectionSettings = source.SSHConnectionSettings;
                    switch(source.CredentialRetrieval)
                    {
                        // Prompt mode takes the user name and password from the report's own
                        // connection properties. The WindowsCredentials flag chooses between
                        // Windows and database security.
                        case BoldReports.RDL.DOM.Server.CredentialRetrievalEnum.Prompt:
                            DataSource.IsIntegrated = false;                           
                            DataSource.SecurityType = (source.WindowsCredentials) ? SecurityType.Windows : SecurityType.DataBase;
                            DataSource.Password = datasoucre.ConnectionProperties.PassWord;
                            DataSource.Username = datasoucre.ConnectionProperties.UserName;
                            break;
                        case BoldReports.RDL.DOM.Server.CredentialRetrievalEnum.Store:
                            // Stored credentials follow this order: impersonation first, then
                            // Windows credentials, then a database login. For the database login,
                            // the stored password is used unless it is empty, in which case the
                            // report's own user name and password are used instead.
                            if (source.ImpersonateUser)
                            {
                                DataSource.IsIntegrated = true;
                                DataSource.Username = source.UserName;
                                DataSource.ImpersonateUser = source.ImpersonateUser;
                                DataSource.SecurityType = SecurityType.DataBase;
                            }
                            else if(source.WindowsCredentials)
                            {
                                DataSource.IsIntegrated = true;
                                DataSource.SecurityType = SecurityType.Windows;
                            }
                            else
                            {
                                DataSource.IsIntegrated = false;                                
                                DataSource.SecurityType = SecurityType.DataBase;
                                if (string.IsNullOrEmpty(source.Password))
                                {
                                    DataSource.Password = datasoucre.ConnectionProperties.PassWord;
                                    DataSource.Username = datasoucre.ConnectionProperties.UserName;
                                }
                                else
                                {
                                    DataSource.Password = source.Password;
                                    DataSource.Username = source.UserName;
                                }
                            }                                
                            break;
                        // Integrated and None set only the security fields. Any other retrieval
                        // value leaves them at the new object's defaults.
                        case BoldReports.RDL.DOM.Server.CredentialRetrievalEnum.Integrated:
                            DataSource.IsIntegrated = true;
                            DataSource.SecurityType = SecurityType.Integrated;
                            break;
                        case BoldReports.RDL.DOM.Server.CredentialRetrievalEnum.None:
                            DataSource.IsIntegrated = false;
                            DataSource.SecurityType = SecurityType.None;
                            break;
                    }
                }
                else
                {
                    DataSource.ConnectionString = datasoucre.ConnectionProperties.ConnectString;
                    DataSource.IsIntegrated = datasoucre.ConnectionProperties.IntegratedSecurity;
                    DataSource.SecurityType = datasoucre.SecurityType;
                    DataSource.ImpersonateUser =  datasoucre.ImpersonateUser;
                    DataSource.Password = datasoucre.ConnectionProperties.PassWord;
                    DataSource.Provider = datasoucre.ConnectionProperties.DataProvider;
                    DataSource.Username = datasoucre.ConnectionProperties.UserName;
                    DataSource.CustomProperties = datasoucre.ConnectionProperties.CustomProperties;
                    DataSource.EmbeddedData = datasoucre.ConnectionProperties.EmbeddedData;
                    DataSource.SSHConnectionSettings = datasoucre.ConnectionProperties.SSHConnectionSettings;
                }
            }
        }

        /// <summary>
        /// Gives the extension a new ConnectionProperties and Command built from the current state
        /// on every call. Attribute placeholders in the connection string and the command text are
        /// resolved first. The security type is converted by enum name, ignoring case, so the name
        /// must exist in BoldReports.Data.SecurityType or Enum.Parse throws. The timeout is set to
        /// 0.
        /// </summary>
        private void UpdateExtension(IDataExtension extension)
        {
            if (DataSource != null)
            {                
                var connProperties = new BoldReports.Data.ConnectionProperties();
                connProperties.ConnectionString = ReplaceCustomAttributes(DataSource.ConnectionString, true);
                connProperties.IntegratedSecurity = DataSource.IsIntegrated;
                connProperties.SecurityType = (BoldReports.Data.SecurityType)Enum.Parse(typeof(BoldReports.Data.SecurityType), DataSource.SecurityType.ToString(), true);
                connProperties.UserName = DataSource.Username;
                connProperties.Password = DataSource.Password;
                connProperties.DataProvider = DataSource.Provider;
                connProperties.CustomProperties = ConvertCustomProperties(DataSource.CustomProperties);
                connProperties.EmbeddedData = GetEmbedData(DataSource.EmbeddedData);
                connProperties.SSHConnectionSettings = DataSource.SSHConnectionSettings;
                var command = new BoldReports.Data.Command();
                command.Text = ReplaceCustomAttributes(CommandText, true);
                command.CommandType = CommandType;
                command.Timeout = 0;
                command.Parameters = ConvertParamValues(Parameters);

                extension.ConnectionProperties = connProperties;
                extension.Command = command;

                // Impersonate is set only when the data source asks for impersonation. It is set
                // on the same ConnectionProperties object that was just assigned.
                if(DataSource.ImpersonateUser)
                    connProperties.Impersonate = string.Empty;
            }
            // The Helper is always replaced, even when DataSource is null. Extensions therefore
            // always receive the designer's logger, firewall settings and application data.
            extension.Helper = new ExtensionHelper()
            {
                Logger = DesignConfig.Logger,
                FirewallSettings = DesignConfig.FirewallSettings,
                CommonProperties = new BoldReports.RDL.Data.CommonProperties()
                {
                    Logger = DesignConfig.Logger,
                    FirewallSettings = DesignConfig.FirewallSettings
                },
                ApplicationData = DesignConfig.ApplicationData,
            };
        }
        
        /// <summary>
        /// Finds tokens of the form ${{:Name}} and removes the wrapper to get the keys. It asks
        /// ReportProcessor for their values, passing isIgnoreCache, and substitutes them.
        /// "Server=${{:Host}};" looks up "Host". A null, empty or token-free string is returned
        /// unchanged.
        /// </summary>
        internal string ReplaceCustomAttributes(string attrString, bool isIgnoreCache)
        {
            if (!string.IsNullOrEmpty(attrString))
            {
                List<string> filterString = new Regex("[$]{{:(.*?)}}").Matches(attrString).Cast<Match>().Select(m => m.Value).ToList();
                if (filterString != null && filterString.Count > 0)
                {
                    List<string> matchValues = new List<string>();
                    matchValues.AddRange(filterString.Select(match => match.Replace("${{:", string.Empty).Replace("}}", string.Empty)));
                    ReportProcessor processor = new ReportProcessor(this.DesignConfig);
                    var attributesValue = processor.GetAttributeValues(matchValues, isIgnoreCache);
                    return UpdateAttributesValue(attributesValue, attrString);
                }
            }
            return attrString;
        }

        /// <summary>
        /// Replaces each token whose key appears in the dictionary. Tokens without a value are left
        /// in the string as written.
        /// </summary>
        internal string UpdateAttributesValue(Dictionary<string, string> attributesInfo, string valueString)
        {
            if (attributesInfo != null && attributesInfo.Count > 0)
            {
                foreach (var item in attributesInfo)
                {
                    valueString = valueString.Replace("${{:" + item.Key + "}}", item.Value);
                }
            }
            return valueString;
        }

        /// <summary>
        /// Fills in the embedded file's content, reading the stored item named "Name.FileType" (for
        /// example "sales.csv"). Existing Data is kept, and the read bytes are used as Base64 only
        /// when Data is empty. The passed object is changed and returned. Any exception is logged
        /// and gives null, so the connection then has no embedded data.
        /// </summary>
        public EmbeddedData GetEmbedData(EmbeddedData data)
        {
            try
            {
                if (data != null)
                {                   
                    var mimeType = string.Empty;
                    var result = ReportUtil.GetItemByte(this.DesignConfig, data.Name + "." + data.FileType, out mimeType);
                    data.Data = string.IsNullOrEmpty(data.Data) ? Convert.ToBase64String(result) : data.Data;
                    return data;
                }
            }
            catch (Exception exception)
            {
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to Read datasource data", exception, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }
            return null;
        }

        /// <summary>
        /// Copies the list into a CustomProperties collection. A null or empty list gives null.
        /// </summary>
        private CustomProperties ConvertCustomProperties(IList<CustomProperty> customProperties)
        {
            if(customProperties != null && customProperties.Count > 0)
            {
                var properties = new CustomProperties();
                foreach(var customProperty in customProperties)
                {
                    properties.Add(customProperty);
                }
                return properties;
            }
            return null;
        }
      
        /// <summary>
        /// Returns new Parameter objects with string values converted to typed values, leaving the
        /// input list unchanged. With a DataType set, only string values are parsed, using the
        /// lowercased type name. A failed parse keeps the string. Without a DataType, the value is
        /// tried as bool, int, long, float, DateTime and Guid, in that order. Null or empty input
        /// gives null.
        /// </summary>
        private List<Parameter> ConvertParamValues(List<Parameter> parameters)
        {
            if (parameters != null && parameters.Count > 0)
            {
                List<Parameter> deaultParameters = new List<Parameter>();
                foreach (var parameter in parameters)
                {
                    var value = (object)parameter.Value;
                    if (!parameter.IsNullValue)
                    {
                        if (!string.IsNullOrEmpty(parameter.DataType))
                        {
                            var dataType = parameter.DataType.ToString().ToLower();
                            if(dataType.Equals("system.datetime"))
                            {
                                DateTime dateTime;
                                // Dates are parsed with the invariant culture. The decimal and
                                // float parses below use the current culture.
                                if (parameter.Value != null && parameter.Value is string && DateTime.TryParse(parameter.Value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                                {
                                    value = dateTime;
                                }
                            }
                            else if (dataType.Equals("system.single") || dataType.Equals("system.decimal"))
                            {
                                float numeric;
                                decimal decimalValue;
                                if (parameter.Value != null && parameter.Value is string && dataType.Equals("system.decimal"))
                                {
                                    if (decimal.TryParse(parameter.Value.ToString(), out decimalValue))
                                        value = decimalValue;
                                }
                                else if (parameter.Value != null && parameter.Value is string && float.TryParse(parameter.Value.ToString(), out numeric))
                                {
                                    value = numeric;
                                }
                            }
                            else if (dataType.Equals("system.int16") || dataType.Equals("system.int32") || dataType.Equals("system.int64"))
                            {
                                // All three integer types try int first and fall back to long. A
                                // System.Int16 parameter with "70000" becomes an Int32, and
                                // "3000000000" becomes an Int64.
                                if(parameter.Value != null && parameter.Value is string)
                                {
                                    int result = -1;
                                    if(int.TryParse(parameter.Value.ToString(), out result))
                                    {
                                        value = Int32.Parse(parameter.Value.ToString());
                                    }
                                    else
                                    {
                                        long longResult;
                                        if (long.TryParse(parameter.Value.ToString(), out longResult))
                                            value = longResult;
                                    }
                                }
                            }
                            else if (dataType.Equals("system.boolean"))
                            {
                                bool boolValue;
                                if (parameter.Value != null && parameter.Value is string && bool.TryParse(parameter.Value.ToString(), out boolValue))
                                {
                                    value = boolValue;
                                }
                            }
                            else if (dataType.Equals("system.double"))
                            {
                                double doubleValue;
                                if (parameter.Value != null && parameter.Value is string && double.TryParse(parameter.Value.ToString(), out doubleValue))
                                {
                                    value = doubleValue;
                                }
                            }
                            else if (dataType.Equals("system.guid"))
                            {
                                Guid guidValue;
                                if (parameter.Value != null && parameter.Value is string && Guid.TryParse(parameter.Value.ToString(), out guidValue))
                                {
                                    value = guidValue;
                                }
                            }
                        }
                        else if(value != null)
                        {
                            // Untyped example: "true" gives a bool, "42" an int, "3000000000" a
                            // long and "1.5" a float. A date string becomes a DateTime, and
                            // anything else stays a string unless it parses as a Guid.
                            var actualvalue = value.ToString();
                            bool boolValue;
                            if (bool.TryParse(actualvalue, out boolValue))
                            {
                                value = boolValue;
                            }
                            else
                            {
                                int intValue;
                                if (int.TryParse(actualvalue, out intValue))
                                {
                                    value = intValue;
                                }
                                else
                                {
                                    long longValue;
                                    float numeric;
                                    DateTime dateTime;
                                    if (long.TryParse(actualvalue, out longValue))
                                    {
                                        value = longValue;
                                    }
                                    else if (float.TryParse(actualvalue, out numeric))
                                    {
                                        value = numeric;
                                    }
                                    else if(DateTime.TryParse(actualvalue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                                    {
                                        value = dateTime;
                                    }
                                    else
                                    {
                                        Guid guidValue;
                                        if (actualvalue.Length > 0 && Guid.TryParse(actualvalue, out guidValue))
                                        {
                                            value = guidValue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // A parameter flagged as null, or one whose value is null, is sent as
                    // DBNull.Value. This keeps a null off the command.
                    deaultParameters.Add(new Parameter() { Name = parameter.Name, DataType = parameter.DataType, Value = parameter.IsNullValue ? DBNull.Value : (value == null ? DBNull.Value : value), IsNullValue = parameter.IsNullValue });
                }
                return deaultParameters;
            }
            return null;
        }
        #endregion
    }
}
