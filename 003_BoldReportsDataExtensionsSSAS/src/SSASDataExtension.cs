/*
 * Runs report queries against an Analysis Services server through ADOMD.NET and returns the
 * results as DataTables. Each data call builds a connection string from ConnectionProperties,
 * opens its own AdomdConnection, and closes it in a finally block. The query members copy
 * Command.Parameters onto a new AdomdCommand and run Command.Text. ConnectionProperties must be
 * set before any connection is made, and Command before GetData or GetQuerySchema. Failures put
 * the message in the out error string and log it, then rethrow, wrap, return false or return null,
 * depending on the member.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.AnalysisServices.AdomdClient;
using BoldReports.Web;
using BoldReports.Data;
using BoldReports.RDL.DOM;
using BoldReports.Base.Logger;
using System.Reflection;
using ConnectionProperties = BoldReports.Data.ConnectionProperties;
using DataSet = BoldReports.RDL.DOM.DataSet;
using Parameter = BoldReports.Data.Parameter;

namespace BoldReports.DataExtensions.SSAS
{
    public class SSASDataExtension : IDataExtension
    {
        private Dictionary<string, object> _customProperties;
        public ConnectionProperties ConnectionProperties { get; set; }

        public bool IsDesignerMode { get; set; }

        public Command Command { get; set; }

        public DataSource DataSource { get; set; }

        public DataSet DataSet { get; set; }

        public ExtensionHelper Helper { get; set; }

        public Dictionary<string, object> CustomProperties
        {
            get
            {
                return _customProperties;
            }
            set
            {
                _customProperties = value;
            }
        }

        public event ParseExpressionEventHandler ParseExpression;

        public event EvaluateExpressionEventHandler EvaluateExpression;

        public SSASDataExtension()
        {

        }

        /// <summary>
        /// Query building is not offered by this extension, so this and the other members that only
        /// throw NotSupportedException fail on every call.
        /// </summary>
        public string GetCommandText(QueryBuilderDesignInfo designInfo, out string error)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// GetTable fills a DataTable with every row of Command.Text. Error is cleared before Open,
        /// so a successful call reports an empty string. On failure the message is stored and
        /// logged, and the exception is still rethrown, so the caller gets both the error text and
        /// the exception.
        /// </summary>
        public object GetData(out string error)
        {
            string connectionString = GetConnectionString();
            using (AdomdConnection connection = new AdomdConnection(connectionString))
            {
                try
                {
                    error = string.Empty;
                    connection.Open();
                    DataTable result = GetTable(connection, Command.Text);
                    return result;
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    error.LogError(ex, MethodBase.GetCurrentMethod());
                    throw ex;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        public SchemaData GetDataSourceSchema(SchemaDataInfo schemaData, out string error)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns only the column layout of the query. Parameters are still bound so that a query
        /// that references them can be prepared. Any failure is logged and rethrown as a
        /// DataException that carries the original message.
        /// </summary>
        public object GetQuerySchema(out string error)
        {
            using (AdomdConnection connection = new AdomdConnection(GetConnectionString()))
            {
                try
                {
                    error = string.Empty;
                    DataTable schemaTable = new DataTable();
                    connection.Open();
                    using (AdomdCommand command = connection.CreateCommand())
                    {
                        command.CommandText = Command.Text;
                        UpdateParameters(command);
                        // SchemaOnly asks the provider for the result shape without rows, so Load
                        // builds the columns of schemaTable and adds no data.
                        AdomdDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly);
                        schemaTable.Load(reader);
                        return schemaTable;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    error.LogError(ex, MethodBase.GetCurrentMethod());
                    throw new DataException(ex.Message);
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Success means only that Open did not throw. Failures return false with the message
        /// instead of throwing. The connection is closed and disposed in finally whichever path is
        /// taken.
        /// </summary>
        public bool TestConnection(out string error)
        {
            AdomdConnection connection = new AdomdConnection(GetConnectionString());
            try
            {
                error = string.Empty;
                connection.Open();
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                error.LogError(ex, MethodBase.GetCurrentMethod());
                return false;
            }
            finally
            {
                connection.Close();
                connection.Dispose();
            }
        }

        /// <summary>
        /// Reads the DBSCHEMA_CATALOGS schema rowset and copies each CATALOG_NAME into a
        /// single-column table named DataBase. On failure it returns null rather than throwing, so
        /// callers must check for null or for a non-empty error.
        /// </summary>
        public DataTable GetDatabases(out string error)
        {
            using (AdomdConnection connection = new AdomdConnection(GetConnectionString()))
            {
                try
                {
                    error = string.Empty;
                    connection.Open();
                    DataTable databases = new DataTable();
                    databases.Columns.Add("DataBase", typeof(string));
                    foreach (System.Data.DataRow catalog in connection.GetSchemaDataSet("DBSCHEMA_CATALOGS", null).Tables[0].Rows)
                    {
                        databases.Rows.Add(catalog["CATALOG_NAME"]);
                    }
                    return databases;
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    error.LogError(ex, MethodBase.GetCurrentMethod());
                    return null;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Integrated security takes precedence over credentials. User ID and Password are appended
        /// only when both are non-empty; otherwise the base string is used unchanged. Example: with
        /// base "Data Source=srv", IntegratedSecurity false, user "u" and password "p", the result
        /// is "Data Source=srv; User ID=u; Password=p".
        /// </summary>
        private string GetConnectionString()
        {
            if (ConnectionProperties.IntegratedSecurity)
            {
                return ConnectionProperties.ConnectionString + ";" + "Integrated Security=SSPI;";
            }
            else if (!string.IsNullOrEmpty(ConnectionProperties.UserName) && !string.IsNullOrEmpty(ConnectionProperties.Password))
            {
                return ConnectionProperties.ConnectionString + "; User ID=" + ConnectionProperties.UserName + "; Password=" + ConnectionProperties.Password;
            }
            else
            {
                return ConnectionProperties.ConnectionString;
            }
        }

        /// <summary>
        /// Fill runs the command and loads all rows into dt. The using blocks dispose the adapter
        /// and the command, but the connection stays open for the caller to close.
        /// </summary>
        private DataTable GetTable(AdomdConnection connection, string commandText)
        {
            using (AdomdCommand command = new AdomdCommand(commandText, connection))
            {
                DataTable dt = new DataTable();
                UpdateParameters(command);
                using (AdomdDataAdapter adapter = new AdomdDataAdapter(command))
                {
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// Adds each report parameter by name and value, in collection order. A null or empty
        /// collection leaves the command without parameters. Every caller passes a newly created
        /// command, so parameters from earlier calls do not build up.
        /// </summary>
        private void UpdateParameters(AdomdCommand command)
        {
            if (Command.Parameters != null && Command.Parameters.Count > 0)
            {
                foreach (Parameter parameter in Command.Parameters)
                {
                    command.Parameters.Add(parameter.Name, (object)parameter.Value);
                }
            }
        }

        public Dictionary<string, SchemaData> GetTableColumns(List<SchemaDataInfo> schemaData, out string error)
        {
            throw new NotSupportedException();
        }

        public List<Joiner> ValidateAutoJoin(List<string> tableNames, out string error)
        {
            throw new NotSupportedException();
        }

        public RemoveTableData RemoveQueryTable(QueryJoinerInfo joinerInfo, out string error)
        {
            throw new NotSupportedException();
        }

        public List<Joiner> ValidateTableRelations(List<Joiner> joins, out string error)
        {
            throw new NotSupportedException();
        }
    }
}
