/*
 * Runs report queries against Oracle through System.Data.OracleClient and hands the results to the
 * reporting engine. Every public entry point builds its connection string with
 * GetConnectionString. Code that runs the report command first passes its text through
 * GetCommandText, which turns '@' placeholders into Oracle ':' bind names. It then calls
 * UpdateParameters to attach matching ':' parameters typed by GetDBDataType. GetData returns rows
 * as ReportData dictionaries, GetQuerySchema returns only the column layout, TestConnection only
 * opens a connection, and GetDatabases lists account names through GetTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Globalization;
using System.Linq;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Oracle data extension class
    /// </summary>
    [Obsolete("OracleCommand has been deprecated. http://go.microsoft.com/fwlink/?LinkID=144260", false)]
    internal class OracleDataExtension : BoldReports.Data.DataExtensionBase
    {
        public OracleDataExtension()
        {
            // Tells the designer that the query designer, filter, expression, joiner and
            // column-edit features are off for this source; the values are the strings "false",
            // not booleans.
            CustomProperties = new Dictionary<string, object>();
            CustomProperties.Add("QueryDesignerEnabled", "false");
            CustomProperties.Add("QueryFilterEnabled", "false");
            CustomProperties.Add("QueryExpressionEnabled", "false");
            CustomProperties.Add("QueryJoinerEnabled", "false");
            CustomProperties.Add("QueryColumnEdit", "false");
        }

        /// <summary>
        /// Fetch dataset for the given database query 
        /// </summary>
        public override object GetData(out string error)
        {
            error = string.Empty;
            using (OracleConnection dbConnection = new OracleConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                dbConnection.Open();
                List<ReportData> lstDataCollection = new List<ReportData>();
                // The command text has its '@' placeholders rewritten to ':' before execution; the
                // timeout is copied only when a dataset query is present, otherwise the provider
                // default stays.
                OracleCommand cmd = new OracleCommand(GetCommandText(Command.Text));
                if (DataSet != null && DataSet.Query != null)
                    cmd.CommandTimeout = DataSet.Query.Timeout;
                // Parameters are attached after the text rewrite so that their ':' names match the
                // placeholders now in the command text.
                UpdateParameters(cmd);
                try
                {
                    using (cmd.Connection = dbConnection)
                    {
                        using (OracleDataReader dataReader = cmd.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                ReportData dataCollection = new ReportData();
                                dataCollection.Data = new Dictionary<string, object>();
                                // Each row becomes one dictionary keyed by column name, with
                                // DBNull turned into null; a result with two columns of the same
                                // name makes Dictionary.Add throw, which the catch below records
                                // in error before rethrowing.
                                for (int i = 0; i < dataReader.FieldCount; i++)
                                    dataCollection.Data.Add(dataReader.GetName(i), dataReader[i] == DBNull.Value ? null : dataReader[i]);
                                lstDataCollection.Add(dataCollection);
                            }
                        }
                        // Returns a List<ReportData> typed as object; a query with no rows gives
                        // an empty list, not null.
                        return lstDataCollection;
                    }
                }
                catch (Exception ex)
                {
                    // The message is exposed through the out parameter but the exception still
                    // propagates, so callers see both.
                    error = ex.Message;
                    throw;
                }
                finally
                {
                    dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// To Test the Database Connectivity
        /// <param name="error">Out param for error message </param>
        /// </summary>
        public override bool TestConnection(out string error)
        {
            error = string.Empty;
            // Opening the connection is the whole test: success returns true, any failure returns
            // false with the provider message, and the connection is closed and disposed either
            // way.
            OracleConnection con = new OracleConnection(GetConnectionString(ConnectionProperties.ConnectionString));
            try
            {
                con.Open();
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
        }
        #region Private methods...

        /// <summary>
        /// Gets the full connection string.
        /// </summary>
        /// <param name="connectionString">The connection string set in web API code.</param>
        /// <returns>Full connection string.</returns>
        private string GetConnectionString(string connectionString)
        {
            // Every trailing semicolon is stripped first so the appended pairs are not preceded by
            // an empty segment. Example: "Data Source=orcl;" with user "u" and password "p"
            // becomes "Data Source=orcl; User ID=u; Password=p". A null connection string throws
            // here.
            if (connectionString.EndsWith(";"))
                connectionString = connectionString.TrimEnd(';');
            // Credentials are appended when either the user name or the password is set, so an
            // empty counterpart is still written as an empty value.
            if (!string.IsNullOrEmpty(ConnectionProperties.UserName) || !string.IsNullOrEmpty(ConnectionProperties.Password))
                connectionString = connectionString + "; User ID=" + ConnectionProperties.UserName + "; Password=" + ConnectionProperties.Password;
            // Integrated security is appended after any credentials and leaves a trailing
            // semicolon.
            if (ConnectionProperties.IntegratedSecurity)
                connectionString += ";Integrated Security = yes;";
            
            return connectionString;
        }

        /// <summary>
        /// Modify the command text based on parameters.
        /// </summary>
        /// <param name="cmdText"></param>
        private string GetCommandText(string cmdText)
        {
            // With declared parameters, only names starting with '@' are rewritten, by plain
            // substring replacement, so "a=@id" becomes "a=:id" and any other '@' text is left
            // alone. Without parameters, every '@' character is replaced, including ones inside
            // string literals.
            if (Command.Parameters != null && Command.Parameters.Count > 0)
            {
                foreach (BoldReports.Data.Parameter parameter in Command.Parameters)
                    if (parameter.Name.StartsWith("@"))
                        cmdText = cmdText.Replace(parameter.Name, ":" + parameter.Name.Substring(1));
            }
            else if (cmdText.Contains("@"))
                    cmdText = cmdText.Replace('@', ':');
            return cmdText;
        }

        /// <summary>
        /// Updates all of the parameters.
        /// </summary>
        /// <param name="command"></param>
        private void UpdateParameters(OracleCommand command)
        {
            // Each report parameter is added under the same ':' name that GetCommandText produced,
            // and null values are sent as DBNull.Value.
            if (Command.Parameters != null && Command.Parameters.Count > 0)
            {
                foreach (BoldReports.Data.Parameter parameter in Command.Parameters)
                {
                    string paramName=  parameter.Name;
                    if (paramName.StartsWith("@"))
                        paramName= paramName.Substring(1);

                    // Without a declared data type, the provider infers the Oracle type from the
                    // value. Otherwise the type comes from GetDBDataType and the value is set on
                    // the parameter looked up by its ':' name.
                    if (string.IsNullOrEmpty(parameter.DataType))
                        command.Parameters.AddWithValue(":"+ paramName, parameter.Value == null ? DBNull.Value : parameter.Value);
                    else
                    {
                        command.Parameters.Add(":" + paramName, GetDBDataType(parameter.DataType));
                        command.Parameters[":" + paramName].Value = parameter.Value == null ? DBNull.Value : parameter.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the equivalent OracleType of given data type.
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private OracleType GetDBDataType(string dataType)
        {
            // Matches data type names case-sensitively; any unlisted name, such as "Boolean" or
            // "Decimal", falls back to NVarChar.
            switch (dataType)
            {
                case "AnsiString":
                    return OracleType.VarChar;
                case "AnsiStringFixedLength":
                    return OracleType.Char;
                case "Byte":
                    return OracleType.Byte;
                case "Double":
                    return OracleType.Double;
                case "Float":
                    return OracleType.Float;
                case "Object":
                    return OracleType.IntervalDayToSecond;
                case "VarNumeric":
                    return OracleType.Number;
                case "Binary":
                    return OracleType.Raw;
                case "Guid":
                    return OracleType.RowId;
                case "Number":
                    return OracleType.Number;
                case "UInt16":
                    return OracleType.UInt16;
                case "UInt32":
                    return OracleType.UInt32;
                case "StringFixedLength":
                    return OracleType.NChar;
                case "String":
                    return OracleType.NVarChar;
                case "DateTime":
                    return OracleType.DateTime;
                case "Int16":
                    return OracleType.Int16;
                case "Bfile":
                    return OracleType.BFile;
                case "Blob":
                    return OracleType.Blob;
                case "Clob":
                    return OracleType.Clob;
                case "Cursor":
                    return OracleType.Cursor;
                case "IntervalYearToMonth":
                    return OracleType.IntervalYearToMonth;
                case "Int32":
                    return OracleType.Int32;
                case "DateTimeOffset":
                    return OracleType.Timestamp;
                case "TimestampLocal":
                    return OracleType.TimestampLocal;
                case "TimestampWithTZ":
                    return OracleType.TimestampWithTZ;
                case "LongVarChar":
                    return OracleType.LongVarChar;
                case "LongRaw":
                    return OracleType.LongRaw;
                default:
                    return OracleType.NVarChar;
            }
        }

        #endregion
        public DataTable GetDatabases()
        {
            // Lists the users visible in all_users as the selectable databases, drops the built-in
            // account names in tempdbs, and returns the rest in name order in a single DataBase
            // column.
            string query = "select username from all_users order by username";
            using (OracleConnection dbConnection = new OracleConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                List<string> lstDbs = new List<string>();
                DataTable dt = new DataTable();
                // GetTable opens and closes the connection itself; the query also passes through
                // GetCommandText and UpdateParameters, so it picks up the report command's
                // parameters and command type.
                DataTable dtdb = GetTable(dbConnection, query);
                List<string> tempdbs = new List<string>(new string[] { "ANONYMOUS", "APEX_040000", "APEX_PUBLIC_USER", "CTXSYS", "FLOWS_FILES", "HR", "MDSYS", "OUTLN", "SYS", "SYSTEM", "XDB", "XS$NULL" });
                // Names are compared exactly as returned, so the filter drops only accounts whose
                // case matches the list.
                var Databases = dtdb.Rows.Cast<DataRow>().Select(dataRow => Convert.ToString(dataRow.ItemArray[0], CultureInfo.InvariantCulture)).ToList().Where(i => !tempdbs.Contains(i.ToString(CultureInfo.InvariantCulture))).ToList();
                dt.Columns.Add("DataBase", typeof(System.String));
                for (int i = 0; i < Databases.Count(); i++)
                {
                    dt.Rows.Add(Databases[i]);

                }
                return dt;
            }
        }

        public override object GetQuerySchema(out string error)
        {
            using (OracleConnection con = new OracleConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                try
                {
                    error = string.Empty;
                    DataTable schema = new DataTable();
                    con.Open();
                    using (OracleCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = GetCommandText(Command.Text);
                        cmd.CommandType = Command.CommandType == BoldReports.Data.CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                        UpdateParameters(cmd);
                        // SchemaOnly runs the command for column metadata alone, so Load yields an
                        // empty table whose columns mirror the result set; stored procedures are
                        // executed as such when the report command says so.
                        OracleDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SchemaOnly);
                        schema.Load(reader);
                        return schema;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    throw;
                }
                finally
                {
                    con.Close();
                }
            }
        }

        /// <summary>
        /// Fills a DataSet from the query and returns its first table; the caller passes an
        /// unopened connection because this method opens it and closes it in finally.
        /// </summary>
        private DataTable GetTable(DbConnection dbConnection, string query)
        {
            using (OracleCommand dbCommand = new OracleCommand(GetCommandText(query), (OracleConnection)dbConnection))
            {
                try
                {
                    dbConnection.Open();
                    dbCommand.CommandType = Command.CommandType == BoldReports.Data.CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                    UpdateParameters(dbCommand);
                    using (OracleDataAdapter dataAdapter = new OracleDataAdapter(dbCommand))
                    {
                        DataSet dataSet = new DataSet();
                        dataAdapter.Fill(dataSet);
                        return dataSet.Tables[0];
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    dbConnection.Close();
                }
            }
        }
    }
}
