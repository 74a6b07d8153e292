/*
 * Reads report data through an OLE DB provider. It builds a connection string from the stored
 * connection properties, runs the dataset command with the report parameters attached, and turns
 * each row into a ReportData dictionary keyed by column name. GetData, GetQuerySchema and
 * TestConnection each open their own connection from GetConnectionString. Parameters are attached
 * by name only, and the command text is passed to the provider unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using BoldReports.Data;
using BoldReports.DataExtensions.Odbc;
using BoldReports.RDL.Internal;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace BoldReports.RDL.Data
{
    [JsonObject]
    internal class OleDbDataExtension : DataExtensionBase
    {
        /// <summary>
        /// Every Query entry is "false" except QueryParameterEnabled. No FetchLimit entry is added,
        /// so GetFetchLimit returns -1 until a caller sets one.
        /// </summary>
        public OleDbDataExtension()
        {
            this.CustomProperties = new Dictionary<string, object>();
            this.CustomProperties.Add("QueryDesignerEnabled", "false");
            this.CustomProperties.Add("QueryFilterEnabled", "false");
            this.CustomProperties.Add("QueryExpressionEnabled", "false");
            this.CustomProperties.Add("QueryJoinerEnabled", "false");
            this.CustomProperties.Add("QueryColumnEdit", "false");
            this.CustomProperties.Add("QueryParameterEnabled", "true");
        }

        /// <summary>
        /// errorMessage is always empty. Failures are logged in the catch and rethrown instead of
        /// being returned through it.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        public override object GetData(out string errorMessage)
        {
            errorMessage = string.Empty;

            using (var oleConnection = new OleDbConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                // Open runs before the try, so a failure to connect is not logged here.
                oleConnection.Open();
                var result = new List<ReportData>();
                try
                {
                    OleDbCommand odbcCommand = new OleDbCommand(this.Command.Text);
                    // OleDbCommand's default CommandTimeout is 30 seconds, so only that default is
                    // replaced by the dataset query's Timeout.
                    if (this.DataSet != null && this.DataSet.Query != null && odbcCommand.CommandTimeout == 30)
                    {
                        odbcCommand.CommandTimeout = this.DataSet.Query.Timeout;
                    }
                    this.UpdateParameters(odbcCommand);
                    // The using on this assignment disposes the connection when the reader block
                    // ends.
                    using (odbcCommand.Connection = oleConnection)
                    using (var reader = odbcCommand.ExecuteReader())
                    {
                        // A limit of 0 or less reads every row. With FetchLimit "5", the limit is
                        // 6 and 6 rows are kept before the break.
                        int fetchLimit = GetFetchLimit();
                        int count = 0;
                        while (reader.Read())
                        {
                            if (fetchLimit > 0 && count == fetchLimit)
                            {
                                break;
                            }
                            var dataRecord = new ReportData();
                            dataRecord.Data = new Dictionary<string, object>();

                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // Duplicate column names make Add throw. DBNull values become
                                // null.
                                dataRecord.Data.Add(reader.GetName(i), reader[i] == DBNull.Value ? null : reader[i]);

                            }

                            result.Add(dataRecord);
                            count++;
                        }
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, ex.Message, ex, ex.Message + ex.StackTrace, "GetData", "OleDbDataExtension");
                    throw;
                }
                finally
                {
                    oleConnection.Close();
                }
            }
        }

        /// <summary>
        /// Only opening the connection is tested. The result comes back as true or false plus a
        /// message, and the connection is closed and disposed on both paths.
        /// </summary>
        public override bool TestConnection(out string error)
        {
            var oleConnection = new OleDbConnection(GetConnectionString(ConnectionProperties.ConnectionString));

            try
            {
                oleConnection.Open();
                error = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, error, ex, error + ex.StackTrace, "TestConnection", "OleDbDataExtension");
            }
            finally
            {
                oleConnection.Close();
                oleConnection.Dispose();
            }

            return false;
        }

        /// <summary>
        /// Every parameter is added by name with a type inferred from its value. Parameter.DataType
        /// is not read here, unlike in the ODBC extension.
        /// </summary>
        private void UpdateParameters(OleDbCommand command)
        {
            if (this.Command.Parameters != null && this.Command.Parameters.Count > 0)
            {
                foreach (var parameter in this.Command.Parameters)
                {
                    command.Parameters.AddWithValue(parameter.Name, parameter.Value);
                }
            }
        }

        private string GetConnectionString(string connectionString)
        {
            // Example: "Provider=X;" with user "u" and password "p" becomes "Provider=X; User
            // ID=u; Password=p". Credentials are appended as they are, without brace quoting, and
            // are added when either one is non-empty.
            if (connectionString.EndsWith(";"))
                connectionString = connectionString.TrimEnd(';');
            if (!string.IsNullOrEmpty(ConnectionProperties.UserName) || !string.IsNullOrEmpty(ConnectionProperties.Password))
                connectionString += "; User ID=" + ConnectionProperties.UserName + "; Password=" + ConnectionProperties.Password;
            if (ConnectionProperties.IntegratedSecurity)
                connectionString += ";Integrated Security = SSPI;";

            return connectionString;
        }

        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        [SuppressMessage("Microsoft.Globalization", "CA1306: Set locale for data types")]
        public override object GetQuerySchema(out string error)
        {
            using (var oleConnection = new OleDbConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                try
                {
                    error = string.Empty;
                    var dataTable = new DataTable();
                    oleConnection.Open();

                    using (var odbcCommand = oleConnection.CreateCommand())
                    {
                        odbcCommand.CommandText = this.Command.Text;
                        // CommandType is set here so stored procedures run as such. GetData leaves
                        // it at its default.
                        odbcCommand.CommandType = this.Command.CommandType == BoldReports.Data.CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;

                        this.UpdateParameters(odbcCommand);
                        // SchemaOnly returns column information without rows, so the table has
                        // columns but no rows.
                        using (var dataReader = odbcCommand.ExecuteReader(CommandBehavior.SchemaOnly))
                        {
                            dataTable.Load(dataReader);
                            return dataTable;
                        }
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, error, ex, error + ex.StackTrace, "GetQuerySchema", "OleDbDataExtension");
                    throw;
                }
                finally
                {
                    oleConnection.Close();
                }
            }
        }

        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        [SuppressMessage("Microsoft.Globalization", "CA1306: Set locale for data types")]
        private DataTable GetTable(DbConnection dbConnection, string query)
        {
            // Opens and closes the given connection itself. The first filled table is returned; if
            // there is no result set, indexing Tables throws and the catch logs and rethrows.
            using (OleDbCommand command = new OleDbCommand(query, (OleDbConnection)dbConnection))
            {
                try
                {
                    dbConnection.Open();
                    command.CommandType = this.Command.CommandType == BoldReports.Data.CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                    this.UpdateParameters(command);

                    using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter(command))
                    {
                        var dataSet = new System.Data.DataSet();

                        dataAdapter.Fill(dataSet);
                        return dataSet.Tables[0];
                    }
                }
                catch (Exception ex)
                {
                    ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "OleDb", ex, "GetTable", "OleDbDataExtension");
                    throw;
                }
                finally
                {
                    dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Returns -1 with no entry, and 0 for a non-numeric value because TryParse resets
        /// fetchSize; both mean no limit. A number n returns n + 1.
        /// </summary>
        private int GetFetchLimit()
        {
            int fetchSize = -1;
            if (this.CustomProperties != null && this.CustomProperties.Count > 0)
            {
                string fetchString = this.CustomProperties.ContainsKey("FetchLimit") && this.CustomProperties["FetchLimit"] != null ? this.CustomProperties["FetchLimit"].ToString() : string.Empty;
                if (!string.IsNullOrEmpty(fetchString) && int.TryParse(fetchString, out fetchSize))
                {
                    return fetchSize + 1;
                }
            }
            return fetchSize;
        }
    }
}
