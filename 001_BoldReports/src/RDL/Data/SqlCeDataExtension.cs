/*
 * Reads a SQL Server Compact database for a report data source. Each public override opens its own
 * SqlCeConnection from the stored connection string, with any password appended, binds the
 * command's parameters, and closes the connection in a finally block. GetData first resolves a
 * relative .sdf path against the report's folder. It then reads rows through a reader into
 * name-to-value dictionaries, capped by an optional FetchLimit custom property. When an error's
 * text asks for SqlCeEngine.Upgrade(), GetData and TestConnection upgrade the file and then retry
 * or report success, and the serialized tryUpgrade flag keeps GetData from repeating that upgrade.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using BoldReports.Data;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace BoldReports.RDL.Data
{
    [JsonObject]
    class SqlCeDataExtension : BoldReports.Data.DataExtensionBase
    {
        /// <summary>
        /// Set once GetData has attempted an upgrade; while true, an upgrade-hint error is thrown
        /// instead of retried. Being a JSON property, it travels with the serialized object.
        /// </summary>
        [JsonProperty]
        private bool tryUpgrade;
        public SqlCeDataExtension()
        {
            // Replaces any existing property set with string values that switch off the query
            // designer aids while keeping parameter support. FetchLimit is not added here, so
            // GetFetchLimit finds none unless a caller adds it later.
            CustomProperties = new Dictionary<string, object>();
            CustomProperties.Add("QueryDesignerEnabled", "false");
            CustomProperties.Add("QueryFilterEnabled", "false");
            CustomProperties.Add("QueryExpressionEnabled", "false");
            CustomProperties.Add("QueryJoinerEnabled", "false");
            CustomProperties.Add("QueryColumnEdit", "false");
            CustomProperties.Add("QueryParameterEnabled", "true");
        }

        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        public override object GetData(out string error)
        {
            error = string.Empty;
            
            // The password, if set, is already appended here, so the path parsing below works on
            // the full string.
            string updatedConnectionString = GetConnectionString(ConnectionProperties.ConnectionString);

            // Only strings that start with data source, in any case, and hold an '=' are
            // candidates for path rewriting.
            if (!string.IsNullOrEmpty(updatedConnectionString) && updatedConnectionString.Contains("=") && updatedConnectionString.ToLower().StartsWith("data source"))
            {
                // Everything after the first '=' is taken as the file path, e.g. 'Data
                // Source=db\northwind.sdf' gives 'db\northwind.sdf'.
                string path = updatedConnectionString.Remove(0, updatedConnectionString.IndexOf("=") + 1).Trim();
                // Rewrites only a well-formed relative path that does not exist relative to the
                // process's current directory, and only when the report's own location is known.
                if (!string.IsNullOrEmpty(path) && !path.Contains("Data Source") && path.IndexOfAny(Path.GetInvalidPathChars().ToArray()) == -1 && !Path.IsPathRooted(path) && Helper!=null && !string.IsNullOrEmpty(Helper.ReportPath) && !File.Exists(path))
                {
                    // Path for showing .sdf database in online.
                    string reportPath = Path.GetFullPath(Helper.ReportPath);
                    string rootPath = Path.GetDirectoryName(reportPath);
                    // Example: ReportPath C:\reports\sales.rdl with path db\northwind.sdf gives
                    // C:\reports\db\northwind.sdf, and the string is rebuilt as Data Source=
                    // followed by that absolute path.
                    string absolutePath = Path.Combine(rootPath, path);
                    string absoluteDirectoryPath = Path.GetDirectoryName(absolutePath);
                    string absoluteFileName = Path.GetFileName(absolutePath);
                    updatedConnectionString = "Data Source=" +
                                                    Path.Combine(absoluteDirectoryPath, absoluteFileName);
                }
            }

            SqlCeConnection dbConnection = new SqlCeConnection(updatedConnectionString);

            // Parameters are bound before any connection is attached; the connection is assigned
            // after Open succeeds.
            SqlCeCommand dbCommand = new SqlCeCommand(Command.Text);
            UpdateParameters(dbCommand);
            SqlCeDataReader dataReader = null;
            try
            {
                dbConnection.Open();
                List<ReportData> result = new List<ReportData>();
                dbCommand.Connection = dbConnection;
                dataReader = dbCommand.ExecuteReader();
                // A value of -1 or 0 means no cap; a positive value is one more than the
                // configured FetchLimit, as traced in GetFetchLimit.
                int rowLimit = GetFetchLimit();
                int numberOfRows = 0;
                while (dataReader.Read())
                {
                    // The check runs after Read, so with FetchLimit 100 the limit is 101 and the
                    // loop stops once 101 rows are stored.
                    if (rowLimit > 0 && numberOfRows == rowLimit)
                        break;
                    ReportData reportData = new ReportData();
                    reportData.Data = new Dictionary<string, object>();
                    for (int fields = 0; fields < dataReader.FieldCount; fields++)
                    {
                        // Keys are column names, so two result columns with the same name make Add
                        // throw ArgumentException, which the general catch rethrows. DBNull values
                        // are stored as null.
                        reportData.Data.Add(dataReader.GetName(fields), dataReader[fields] == System.DBNull.Value ?
                                               null : dataReader[fields]);
                    }
                    result.Add(reportData);
                    numberOfRows = numberOfRows + 1;
                }

                return result;
            }
            catch (SqlException ex)
            {
                Internal.ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "SqlServerCe", ex, "GetData", "SqlDataExtension");
                // The upgrade hint is found by searching the full exception text. On the first hit
                // the file is upgraded in place and GetData runs again with a fresh connection.
                // Other SQL errors are rethrown as a plain Exception carrying
                // GetDetailedException's text.
                if ((ex != null && !string.IsNullOrEmpty(ex.ToString())) && (ex.ToString().Contains("SqlCeEngine.Upgrade()")) && !(tryUpgrade))
                {
                    using (SqlCeEngine engine = new SqlCeEngine(updatedConnectionString))
                    {
                        engine.Upgrade();
                    }
                    tryUpgrade = true;
                    return GetData(out error);
                }
                else
                    throw new Exception(GetDetailedException(ex));
            }
            catch (Exception ex)
            {
                Internal.ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "SqlServerCe", ex, "GetData", "SqlCeDataExtension");
                // Same upgrade-and-retry path for every other exception type, but here the flag is
                // set before Upgrade runs, so a failed upgrade is not attempted again.
                if ((ex != null && !string.IsNullOrEmpty(ex.ToString())) && (ex.ToString().Contains("SqlCeEngine.Upgrade()")) && !(tryUpgrade))
                {
                    tryUpgrade = true;
                    using (SqlCeEngine engine = new SqlCeEngine(updatedConnectionString))
                    {
                        engine.Upgrade();
                    }
                    return GetData(out error);
                }
                else
                    throw;
            }
            finally
            {
                // This also runs after a recursive retry returns; the retry used its own
                // connection and command, so only the first attempt's objects are released here.
                if (dataReader != null)
                    dataReader.Dispose();
                dbCommand.Dispose();
                dbConnection.Close();
            }
        }
        
        /// <summary>
        /// Success means only that Open completes; no query is executed.
        /// </summary>
        public override bool TestConnection(out string error)
        {
            
            SqlCeConnection dbConnection = new SqlCeConnection(GetConnectionString(ConnectionProperties.ConnectionString));

            try
            {
                dbConnection.Open();
                error = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                // A file that needs an upgrade counts as reachable if UpgradeDatabase succeeds,
                // without reopening the connection. A failed upgrade falls through to report the
                // original message.
                if (ex.Message.Contains("SqlCeEngine.Upgrade()"))
                {
                    dbConnection.Close();
                    bool result = UpgradeDatabase();
                    if (result)
                    {
                        error = string.Empty;
                        return true;
                    }
                    
                }

                // Reports failure through error and false rather than throwing.
                error = ex.Message;
                Internal.ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, error, ex, error + ex.StackTrace, "TestConnection", "SqlCeDataExtension");
                return false;
            }
            finally
            {
                dbConnection.Close();
            }
        }
        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        [SuppressMessage("Microsoft.Globalization", "CA1306: Set locale for data types")]
        public override object GetQuerySchema(out string error)
        {
            using (SqlCeConnection dbConnection = new SqlCeConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                try
                {
                    error = string.Empty;

                    DataTable schemaTable = new DataTable();

                    dbConnection.Open();

                    using (SqlCeCommand dbCommand = dbConnection.CreateCommand())
                    {
                        dbCommand.CommandText = Command.Text;
                        // Anything other than StoredProcedure runs as command text.
                        dbCommand.CommandType = Command.CommandType ==
                            BoldReports.Data.CommandType.StoredProcedure ? 
                            System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                        UpdateParameters(dbCommand);

                        // SchemaOnly asks only for column information, so Load yields a DataTable
                        // with columns and no rows.
                        SqlCeDataReader dataReader = dbCommand.ExecuteReader(CommandBehavior.SchemaOnly);
                        
                        schemaTable.Load(dataReader);

                        return schemaTable;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    Internal.ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, error, ex, error + ex.StackTrace, "GetQuerySchema", "SqlCeDataExtension");
                    throw;
                }
                finally
                {
                    dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Appends the password as its own key when one is set: 'Data Source=a.sdf' with password p
        /// becomes 'Data Source=a.sdf;Password=p;'. A null or empty password leaves the string
        /// unchanged.
        /// </summary>
        private string GetConnectionString(string connectionString)
        {
            if (!string.IsNullOrEmpty(ConnectionProperties.Password))
            {
                connectionString += ";Password=" + ConnectionProperties.Password + ";";
            }

            return connectionString;
        }
        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        [SuppressMessage("Microsoft.Globalization", "CA1306: Set locale for data types")]
        private DataTable GetTable(DbConnection dbConnection, string query)
        {
            using (SqlCeCommand dbCommand = new SqlCeCommand(query, (SqlCeConnection)dbConnection))
            {
                try
                {
                    dbConnection.Open();
                    dbCommand.CommandType = Command.CommandType ==
                                            BoldReports.Data.CommandType.StoredProcedure ?
                                            System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                    UpdateParameters(dbCommand);
                    using (SqlCeDataAdapter dbDataAdapter = new SqlCeDataAdapter(dbCommand))
                    {
                        DataSet schemaTable = new DataSet();

                        dbDataAdapter.Fill(schemaTable);

                        return schemaTable.Tables[0];
                    }
                }
                catch (Exception ex)
                {
                    Internal.ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "SqlServerCe", ex, "GetTable", "SqlCeDataExtension");
                    throw;
                }
                finally
                {
                    dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Copies each report parameter by name and value onto the provider command; nothing is
        /// added when the list is null or empty. Each caller passes a new command, so parameters do
        /// not accumulate.
        /// </summary>
        private void UpdateParameters(SqlCeCommand command)
        {
            if (Command.Parameters != null && Command.Parameters.Count > 0)
            {
                foreach (BoldReports.Data.Parameter parameter in Command.Parameters)
                {
                    command.Parameters.AddWithValue(parameter.Name, parameter.Value);
                }
            }
        }

        /// <summary>
        /// Flattens the message, number, line, source and procedure into one newline-separated
        /// string for the rethrown exception.
        /// </summary>
        private string GetDetailedException(SqlException excep)
        {
            StringBuilder errorMessage = new StringBuilder();
            errorMessage.Append("Message: " + excep.Message + "\n" +
                                             "Error Number: " + excep.Number + "\n" +
                                             "LineNumber: " + excep.LineNumber + "\n" +
                                             "Source: " + excep.Source + "\n" +
                                             "Procedure: " + excep.Procedure + "\n");
            return errorMessage.ToString();
        }

        /// <summary>
        /// Upgrades the file named in the connection string, password included; any failure is
        /// logged and returned as false instead of thrown.
        /// </summary>
        private bool UpgradeDatabase()
        {
            try
            {
                using (SqlCeEngine engine = new SqlCeEngine(GetConnectionString(ConnectionProperties.ConnectionString)))
                {
                    engine.Upgrade();
                }
                return true;
            }
            catch (Exception ex)
            {
                Internal.ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "SqlServerCe", ex, "UpgradeDatabase", "SqlCeDataExtension");
                return false;
            }
        }

        /// <summary>
        /// Reads FetchLimit as text and returns it plus one, e.g. '100' gives 101. Without the key
        /// the result is -1. An unparsable value leaves TryParse's 0, and '-1' also gives 0, both
        /// meaning no cap in GetData.
        /// </summary>
        private int GetFetchLimit()
        {
            int value = -1;
            if (CustomProperties != null && CustomProperties.Count > 0)
            {
                string rowLimit = ((CustomProperties.ContainsKey("FetchLimit") &&
                                    CustomProperties["FetchLimit"] != null) ?
                                    CustomProperties["FetchLimit"].ToString() : string.Empty);

                if (!string.IsNullOrEmpty(rowLimit) && int.TryParse(rowLimit, out value))
                {
                    return value + 1;
                }
            }

            return value;

        }
    }
}
