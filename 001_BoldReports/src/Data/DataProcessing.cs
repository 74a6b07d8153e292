/*
 * Data-model types carry connection settings, commands, visual query-designer state and schema
 * trees between the designer or report processing and a data extension. DataExtensionBase
 * implements IDataExtension with virtual members: most throw NotImplementedException until a
 * derived extension overrides them, and a few fall back to simple defaults. Its static
 * GetDataSetNamesInQuery pulls dataset names out of query text. SSHConnection opens an SSH session
 * and forwards a local port to a database host in its constructor. The caller then connects
 * through Localhost and SshForwardedPort, and must Dispose the instance to close the tunnel.
 */
namespace BoldReports.Data
{
    using System;
    using System.Collections.Generic;
    using BoldReports.RDL.DOM;
    using System.Data;
    using System.Text.RegularExpressions;
    using System.Security.Principal;
    using BoldReports.Web;
    using Renci.SshNet;

    /// <summary>
    /// Maps strings to enum values. Matching is case-insensitive through ToLower, and an
    /// unrecognised string falls back to a default instead of throwing; a null string throws from
    /// ToLower.
    /// </summary>
    internal class DataExtensionEnumConvertor
    {
        public static SecurityType GetSecurityType(string type)
        {
            // "Database", "DATABASE" and "database" all give DataBase; any unknown value,
            // including an empty string, gives None.
            switch (type.ToLower())
            {
                case "database":
                    return SecurityType.DataBase;
                case "integrated":
                    return SecurityType.Integrated;
                case "none":
                    return SecurityType.None;
                case "windows":
                    return SecurityType.Windows;
                default:
                    return SecurityType.None;
            }
        }

        public static CommandType GetCommandType(string type)
        {
            // Unknown names such as "sql" fall back to CommandType.Text.
            switch (type.ToLower())
            {
                case "text":
                    return CommandType.Text;
                case "tabledirect":
                    return CommandType.TableDirect;
                case "storedprocedure":
                    return CommandType.StoredProcedure;
                default:
                    return CommandType.Text;
            }
        }

        public static SchemaTypes GetSchemaTypes(string type)
        {
            // Unknown values fall back to Schema, the same as "schema".
            switch (type.ToLower())
            {
                case "schema":
                    return SchemaTypes.Schema;
                case "field":
                    return SchemaTypes.Field;
                case "method":
                    return SchemaTypes.Method;
                case "procedure":
                    return SchemaTypes.Procedure;
                case "table":
                    return SchemaTypes.Table;
                default:
                    return SchemaTypes.Schema;
            }
        }
    }

    /// <summary>
    /// Plain settings bag read by a data extension; DataExtensionBase creates an empty one in its
    /// constructor, so every member starts null, false or zero.
    /// </summary>
    public class ConnectionProperties
    {
        public string ConnectionString { get; set; }
        public bool IntegratedSecurity { get; set; }
        public string Impersonate { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int ConnectionTimeout { get; set; }
        public string DataProvider { get; set; }
        public CustomProperties CustomProperties { get; set; }
        public SecurityType SecurityType { get; set; }
        public EmbeddedData EmbeddedData { get; set; }
        public SSHConnectionSettings SSHConnectionSettings { get; set; }
    }

    /// <summary>
    /// Query text, timeout, command type and parameters that a data extension runs; Parameters
    /// starts null until a caller assigns a list.
    /// </summary>
    public class Command
    {
        public string Text { get; set; }
        public int Timeout { get; set; }
        public CommandType CommandType { get; set; }
        public List<Parameter> Parameters { get; set; }
    }

    /// <summary>
    /// Visual query state handed to GetCommandText, which a derived extension turns into command
    /// text.
    /// </summary>
    public class QueryBuilderDesignInfo
    {
        public List<Table> Tables { get; set; }

        public List<Expression> Expressions { get; set; }

        public List<Join> Joins { get; set; }

        public List<QueryFilter> Filters { get; set; }
        public bool IsPreview { get; set; }
        public StoredProcedure StoredProcedure { get; set; }
        public Expression Expression { get; set; }
    }

    /// <summary>
    /// Value and ParameterName each hold two slots, so one filter can carry up to two operands or
    /// two parameter names.
    /// </summary>
    public class QueryFilter
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public string Operator { get; set; }
        public QueryFilterValue Value { get; set; } 
        public bool IsQueryParameter { get; set; }
        public QueryParameterName ParameterName { get; set; }
        public List<TableInfo> TableInfo { get; set; }
        public string Condition { get; set; }
    }

    public class QueryFilterValue
    {
        public Object Value1 { get; set; }

        public Object Value2 { get; set; }
    }

    public class QueryParameterName
    {
        public string Parameter1 { get; set; }

        public string Parameter2 { get; set; }
    }

    public class Join
    {
        public List<TableInfo> LeftTableInfo { get; set; }
        public List<TableInfo> RightTableInfo { get; set; }
        public JoinType JoinType { get; set; }

        public string RelationKey { get; set; }

        public List<JoinField> JoinFields { get; set; }

        /// <summary>
        /// Builds an independent copy: JoinType and RelationKey are copied, and each list is
        /// replaced by a new list of cloned entries, so editing the copy's lists or entries leaves
        /// the original untouched; a null list stays null in the copy.
        /// </summary>
        public Object Clone()
        {
            Join join = new Join();
            join.JoinType = JoinType;
            if (LeftTableInfo != null)
            {
                join.LeftTableInfo = LeftTableInfo.ConvertAll(
                                        delegate (TableInfo field)
                                        {
                                            return field.Clone() as TableInfo;
                                        });
            }

            if (RightTableInfo != null)
            {
                join.RightTableInfo = RightTableInfo.ConvertAll(
                                        delegate (TableInfo field)
                                        {
                                            return field.Clone() as TableInfo;
                                        });
            }
            join.RelationKey = RelationKey;
            if (JoinFields != null)
            {
                join.JoinFields = JoinFields.ConvertAll(
                                        delegate (JoinField field)
                                        {
                                            return field.Clone() as JoinField;
                                        });
            }
            return join;
        }
    }

    public class JoinField
    {
        public string LeftField { get; set; }

        public string RightField { get; set; }
        public string OperatorType { get; set; }

        public bool IsValueChecked { get; set; }

        public string FieldValue { get; set; }

        /// <summary>
        /// Copies all five properties; they are strings and a bool, so the copy shares nothing that
        /// can be changed through the original.
        /// </summary>
        public Object Clone()
        {
            JoinField joinField = new JoinField();

            joinField.LeftField = LeftField;
            joinField.RightField = RightField;
            joinField.OperatorType = OperatorType;
            joinField.IsValueChecked = IsValueChecked;
            joinField.FieldValue = FieldValue;

            return joinField;
        }
    }

    public class Expression
    {
        public string Name { get; set; }
        public string QueryExp { get; set; }
    }

    public class TableInfo
    {
        public string Name { get; set; }

        public SchemaTypes SchemaTypes { get; set; }

        /// <summary>
        /// Copies Name and SchemaTypes; Join.Clone and ConvertAll rely on this to deep-copy table
        /// lists.
        /// </summary>
        public Object Clone()
        {
            TableInfo tableInfo = new TableInfo();

            tableInfo.Name = Name;
            tableInfo.SchemaTypes = this.SchemaTypes;

            return tableInfo;
        }
    }

    public class Table
    {
        public string Name { get; set; }

        public List<TableInfo> TableInfo { get; set; }

        public List<Field> Columns { get; set; }

        public Dictionary<string, object> CustomProperties { get; set; }
    }

    public class Field
    {
        public string Name { get; set; }

        public string AliasName { get; set; }

        public string AggregateType { get; set; }

        public bool IsDuplicate { get; set; }

        public bool IsSelected { get; set; }

        public Dictionary<string, object> CustomProperties { get; set; }
    }

    /// <summary>
    /// Data holds child nodes of the same type, so a schema is returned as a tree of nested
    /// SchemaData.
    /// </summary>
    public class SchemaData
    {
        public SchemaTypes SchemaType { get; set; }

        public string Name { get; set; }

        public List<SchemaData> Data { get; set; }

        public Column Field { get; set; }

        public Data.ProcParameter Parameter { get; set; }

        public bool hasChildLoaded { get; set; }

        public Dictionary<string, object> CustomProperties { get; set; }
    }

    public class SchemaDataInfo
    {
        public SchemaTypes QueryingType { get; set; }

        public Dictionary<string, string> SchemaData { get; set; }
    }

    public class QueryJoinerInfo 
    {
        public List<string> TableNames { get; set; }

        public string TableName { get; set; }

        public List<Joiner> Joins { get; set; }
    }

    public class RemoveTableData
    {
        public List<string> DependentTables { get; set; }

        public List<Joiner> Joins { get; set; }
    }

    /// <summary>
    /// One join between two tables as returned by ValidateAutoJoin, ValidateTableRelations and
    /// RemoveQueryTable.
    /// </summary>
    public class Joiner
    {
        public string LeftTable { get; set; }

        public string RightTable { get; set; }

        public string RightSchema { get; set; }

        public string LeftSchema { get; set; }

        public JoinType JoinType { get; set; }

        public List<JoinField> JoinFields { get; set; }

        public string Key { get; set; }
    }

    public class ProcParameter
    {
        public bool IsInput { get; set; }

        public string DataType { get; set; }
    }

    public class Column
    {
        public bool IsPrimaryKey { get; set; }

        public bool IsForeignKey { get; set; }

        public ForeignKey ForeignKey { get; set; }

        public bool IsNullable { get; set; }

        public string DataType { get; set; }
    }

    public class ForeignKey
    {
        public string Table { get; set; }

        public string Schema { get; set; }

        public string Field { get; set; }

        public string Constraint { get; set; }

        public string RelationTable { get; set; }

        public string RelationSchema { get; set; }

        public string RelationField { get; set; }
    }

    public class Parameter
    {
        public string Name { get; set; }

        public bool IsNullValue { get; set; }

        public object Value { get; set; }

        public string DataType { get; set; }

        public string ActualName { get; set; }

        public bool IsMultivalue { get; set; }
    }

    public class SParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public bool IsNull { get; set; }
        public string DataType { get; set; }
    }

    public class StoredProcedure
    {
        public List<TableInfo> ProcedureInfo { get; set; }

        public List<SParameter> Parameters { get; set; }

        public Dictionary<string, object> CustomProperties { get; set; }
    }

    /// <summary>
    /// Base for data extensions. Host code sets ConnectionProperties, Command and related
    /// properties, then calls the virtual members, which a derived extension overrides.
    /// </summary>
    public class DataExtensionBase : IDataExtension
    {
        public ConnectionProperties ConnectionProperties { get; set; }
        public Command Command { get; set; }

        public BoldReports.RDL.DOM.DataSource DataSource { get; set; }

        public BoldReports.RDL.DOM.DataSet DataSet { get; set; }

        public ExtensionHelper Helper { get; set; }

        public event ParseExpressionEventHandler ParseExpression;

        public event EvaluateExpressionEventHandler EvaluateExpression;

        public Dictionary<string, object> CustomProperties { get; set; }

        public bool IsDesignerMode { get; set; }

        /// <summary>
        /// Creates empty ConnectionProperties and Command so callers can set their members without
        /// null checks; DataSource, DataSet, Helper and CustomProperties start null.
        /// </summary>
        public DataExtensionBase()
        {
            ConnectionProperties = new ConnectionProperties();
            Command = new Command();
        }

        /// <summary>
        /// This and the following members up to GetQuerySchema throw NotImplementedException in the
        /// base, so callers can use only those the derived extension overrides.
        /// </summary>
        public virtual string GetCommandText(QueryBuilderDesignInfo designInfo, out string errorMessage )
        {
            throw new NotImplementedException();
        }

        public virtual object GetData(out string error )
        {
            throw new NotImplementedException();
        }

        public virtual Dictionary<string, SchemaData> GetTableColumns(List<SchemaDataInfo> schemaData, out string errorMessage )
        {
            throw new NotImplementedException();
        }

        public virtual SchemaData GetDataSourceSchema(SchemaDataInfo schemaData, out string errorMessage )
        {
            throw new NotImplementedException();
        }

        public virtual List<Joiner> ValidateAutoJoin(List<string> tableNames, out string error)
        {
            throw new NotImplementedException();
        }

        public virtual RemoveTableData RemoveQueryTable(QueryJoinerInfo joinerInfo,out string error)
        {
            throw new NotImplementedException();
        }

        public virtual List<Joiner> ValidateTableRelations(List<Joiner> joins, out string error)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestConnection(out string error)
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetDatabases(out string error)
        {
            throw new NotImplementedException();
        }

        public virtual object GetQuerySchema(out string error)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The base returns null for GetDataSet and GetDataSource, so callers must handle a missing
        /// result.
        /// </summary>
        public virtual BoldReports.RDL.DOM.DataSet GetDataSet(string name)
        {
            return null;
        }

        public virtual BoldReports.RDL.DOM.DataSource GetDataSource(string name)
        {
            return null;
        }

        /// <summary>
        /// Builds the query that reads the data of a report item from the dataset's query
        /// </summary>
        /// <param name="queryBuilderModel">Dataset query with the report item's groups and aggregates</param>
        /// <returns>Query to run; an extension that builds no query runs the dataset's query</returns>
        public virtual string GenerateQuery(QueryBuilderModel queryBuilderModel)
        {
            return queryBuilderModel.Query;
        }

        /// <summary>
        /// Gets one batch of the data from the database
        /// </summary>
        /// <param name="error">Error message if the data is not populated</param>
        /// <param name="batchStartRowNumber">Row number the batch starts at</param>
        /// <param name="maxRowsPerBatch">Number of rows in a batch</param>
        /// <returns>Data of the batch; an extension that reads no batches returns all the data</returns>
        public virtual object GetDataOnDemand(out string error, long batchStartRowNumber = 0, long maxRowsPerBatch = 0)
        {
            // Ignores both batch arguments and delegates to GetData, which in the base throws
            // NotImplementedException unless overridden.
            return GetData(out error);
        }

        /// <summary>
        /// Gets the query designer features the extension enables
        /// </summary>
        /// <param name="errorMessage">Error message if the state is not found</param>
        /// <returns>Custom properties that enable the query designer features</returns>
        public virtual object GetDesignerState(out string errorMessage)
        {
            // The error message is always empty here; the result is CustomProperties, which is
            // null if never set.
            errorMessage = string.Empty;
            return CustomProperties;
        }

        /// <summary>
        /// Collects every dataset name written as a $BRName$ token in the query text, each name
        /// once and in order of first appearance.
        /// </summary>
        public static List<string> GetDataSetNamesInQuery(string commandText)
        {
            // The Name group matches word characters only (letters, digits, underscore), so
            // "$BRSales$" yields "Sales" but "$BRMy Set$" is not matched.
            string datasetRegEx = @"\$BR(?<Name>\w+)\$"; // $BRDatasetName$
            List<string> dataSetNames = new List<string>();
            try
            {
                while (true)
                {
                    // Each pass finds the first remaining token. For "select $BRA$ join $BRB$ on
                    // $BRA$", pass one adds A and removes both $BRA$, pass two adds B, and pass
                    // three finds no match, giving [A, B].
                    Match matchExpr = Regex.Match(commandText, datasetRegEx);
                    if (!matchExpr.Success)
                    {
                        break;
                    }

                    string dataSetName = matchExpr.Groups["Name"].ToString();

                    dataSetNames.Add(dataSetName);

                    // Removing every occurrence of the found token ends the loop and keeps
                    // duplicate names out of the list.
                    commandText = commandText.Replace("$BR" + dataSetName + "$", "");
                }
            }
            catch
            {
                // Ignore the exception
            }
            // Any exception is swallowed, for example the ArgumentNullException Regex.Match throws
            // for a null commandText; the names found so far are returned, possibly an empty list.
            return dataSetNames;
        }
    }

    /// <summary>
    /// Owns an SSH client and one local port forward; the tunnel stays open until Dispose.
    /// </summary>
    public class SSHConnection: IDisposable
    {
        /// <summary>
        /// Loopback address the forward listens on; Dispose sets it to null.
        /// </summary>
        private string _localhost = "127.0.0.1";
        /// <summary>
        /// Stays 0 until forwarding starts, and goes back to 0 on Dispose.
        /// </summary>
        private uint _sshForwardedPort = 0;
        private bool _isConnected = false;
        private SshClient _sshClient;

        public uint SshForwardedPort
        {
            get
            {
                return this._sshForwardedPort;
            }
        }

        public bool IsConnected
        {
            get
            {
                return this._isConnected;
            }
        }

        public string Localhost
        {
            get
            {
                return this._localhost;
            }
        }

        /// <summary>
        /// With null settings or an empty Host nothing connects, leaving IsConnected false and the
        /// port 0. dbHostInfo.Item1 is the host to reach through the tunnel, and Item2 is its port
        /// as text, parsed with uint.Parse.
        /// </summary>
        public SSHConnection(SSHConnectionSettings sshSettings, Tuple<string,string> dbHostInfo)
        {
            try
            {
                if (sshSettings != null && !string.IsNullOrEmpty(sshSettings.Host))
                {
                    
                    this._sshClient = new SshClient(sshSettings.Host, sshSettings.Port, sshSettings.Username, sshSettings.Password);
                    this._sshClient.Connect();
                    // The connection state is recorded right after Connect, before forwarding is
                    // set up.
                    this._isConnected = this._sshClient.IsConnected;
                    // No local port is given here, so the port actually used is read from
                    // BoundPort after Start.
                    ForwardedPortLocal _port = new ForwardedPortLocal(this._localhost, dbHostInfo.Item1, uint.Parse(dbHostInfo.Item2));
                    this._sshClient.AddForwardedPort(_port);
                    // Start comes after AddForwardedPort because the forwarded port works through
                    // the client it was added to.
                    _port.Start();
                    this._sshForwardedPort = _port.BoundPort;

                }
            }
            catch(Exception ex)
            {
                // Any failure, such as a refused connection or a non-numeric port, first tears
                // down the half-open client. The new exception carries only the original message
                // text, not the original exception.
                Dispose();
                string _exMessage = string.Format("Failed to establish the ssh connection: {0}", ex.Message);
                throw new Exception(_exMessage);
            }
           
          }

        /// <summary>
        /// Disconnects and disposes the client, then resets all fields. A second call is harmless
        /// because the client is null-checked. After Dispose, Localhost returns null.
        /// </summary>
        public void Dispose()
        {
            if (this._sshClient != null)
            {
                this._sshClient.Disconnect();
                this._sshClient.Dispose();
                this._sshClient = null;
            }
            this._localhost = null;
            this._sshForwardedPort = 0;
            this._isConnected = false;
        }
    }


}
