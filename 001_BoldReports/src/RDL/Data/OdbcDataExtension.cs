/*
 * Reads report data through ODBC. It builds a connection string from the stored connection
 * properties, runs the dataset command, and turns each row into a ReportData dictionary keyed by
 * column name. GetData, GetQuerySchema and TestConnection each open their own connection from
 * GetConnectionString, so no connection is shared between calls. Before a command runs,
 * UpdateParameters copies the report parameters onto the OdbcCommand. When the text contains '@',
 * UpdateODBCParamter then rewrites the named markers into positional '?' markers with a matching
 * parameter list. GetDrivers separately lists the installed drivers and DSNs whose driver name is
 * in a fixed supported list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BoldReports.Data;
using BoldReports.DataExtensions.Odbc;
using BoldReports.RDL.Internal;
using System.Diagnostics.CodeAnalysis;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Command, DataSet, ConnectionProperties, CustomProperties and Helper come from
    /// DataExtensionBase. This class fills in GetData, GetQuerySchema and TestConnection for ODBC.
    /// </summary>
    class OdbcDataExtension : DataExtensionBase
    {
        /// <summary>
        /// These are the exact driver names GetDrivers accepts. Matching is whole-name and
        /// case-sensitive, so a driver installed under a different name or version string is left
        /// out of both result lists.
        /// </summary>
        readonly string[] MicrosoftAccess = { "Microsoft Access Driver (*.mdb)", "Microsoft Access Driver (*.mdb, *.accdb)", "Driver do Microsoft Access (*.mdb)", "Driver do Microsoft Access (*.mdb, *.accdb)" };
        readonly string[] MicrosoftExcel = { "Microsoft Excel Driver (*.xls)", "Microsoft Excel Driver (*.xls, *.xlsx, *.xlsm, *.xlsb)", "Driver do Microsoft Excel(*.xls)", "Driver do Microsoft Excel(*.xls, *.xlsx, *.xlsm, *.xlsb)" };
        readonly string[] MicrosoftSql = { "SQL Server" };
        readonly string[] MySql = { "MySQL ODBC 5.3 Unicode Driver" };
        readonly string[] PostgreSql = { "PostgreSQL Unicode" };
        readonly string[] Oracle = { "Microsoft ODBC for Oracle", "Oracle in OraClient11g_home1", "Oracle in instantclient_12_2" };

        
        /// <summary>
        /// Every Query entry is set to the string "false" except QueryParameterEnabled, which is
        /// "true". No FetchLimit entry is added, so GetFetchLimit returns -1 until a caller puts
        /// one into this dictionary.
        /// </summary>
        public OdbcDataExtension()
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
        /// The error value is always empty here. Failures are logged and rethrown rather than
        /// reported through it, and rows are returned as a List of ReportData boxed as object.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        public override object GetData(out string error)
        {
            error = string.Empty;

            using (var odbcConnection = new System.Data.Odbc.OdbcConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                // Open runs before the try, so a failure to connect leaves without passing through
                // the logging catch below.
                odbcConnection.Open();
                var result = new List<ReportData>();
                var odbcCommand = new System.Data.Odbc.OdbcCommand(this.Command.Text);
                // A new OdbcCommand starts with a CommandTimeout of 30 seconds, so this test only
                // replaces the default value with the dataset query's Timeout.
                if(this.DataSet != null && this.DataSet.Query != null && odbcCommand.CommandTimeout == 30)
                {
                        odbcCommand.CommandTimeout = this.DataSet.Query.Timeout;
                }
                // Parameters must be attached first, because UpdateODBCParamter reorders and
                // clones the ones this call adds.
                this.UpdateParameters(odbcCommand);
                try
                {
                    // Only text containing '@' is rewritten. Text already written with '?' keeps
                    // the parameters in the order the report lists them.
                    if (odbcCommand.CommandText.Contains("@"))
                    {
                        this.UpdateODBCParamter(odbcCommand);
                    }
                    // Assigning the connection inside using binds the command to the open
                    // connection, and disposes that connection when the reader block ends.
                    using (odbcCommand.Connection = odbcConnection)
                    using (var reader = odbcCommand.ExecuteReader())
                    {
                        // A limit of 0 or below means every row is read.
                        int fetchLimit = GetFetchLimit();
                        int count = 0;
                        while (reader.Read())
                        {
                            // With FetchLimit "10", GetFetchLimit returns 11, so the break fires
                            // when count reaches 11 and 11 rows are kept.
                            if (fetchLimit > 0 && count == fetchLimit)
                            {
                                break;
                            }
                            var dataRecord = new ReportData();
                            dataRecord.Data = new Dictionary<string, object>();

                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // Column names become dictionary keys, so a result with two
                                // columns of the same name makes Add throw. DBNull values are
                                // stored as null.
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
                    ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, ex.Message, ex, ex.Message + ex.StackTrace, "GetData", "OdbcDataExtension");
                    throw;
                }
                finally
                {
                    odbcConnection.Close();
                }
            }
        }

        /// <summary>
        /// Opening the connection is the whole test; no command is run. Failure comes back as false
        /// plus the message instead of an exception, and finally closes and disposes the connection
        /// on both paths.
        /// </summary>
        public override bool TestConnection(out string error)
        {
            var odbcConnection = new System.Data.Odbc.OdbcConnection(GetConnectionString(ConnectionProperties.ConnectionString));

            try
            {
                odbcConnection.Open();
                error = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, error, ex, error + ex.StackTrace, "TestConnection", "OdbcDataExtension");
            }
            finally
            {
                odbcConnection.Close();
                odbcConnection.Dispose();
            }

            return false;
        }

        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        [SuppressMessage("Microsoft.Globalization", "CA1306: Set locale for data types")]
        public override object GetQuerySchema(out string error)
        {
            using (var odbcConnection = new System.Data.Odbc.OdbcConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                try
                {
                    error = string.Empty;
                    var dataTable = new DataTable();
                    odbcConnection.Open();

                    using (var odbcCommand = odbcConnection.CreateCommand())
                    {
                        odbcCommand.CommandText = this.Command.Text;
                        // Unlike GetData, this sets CommandType, so a stored procedure command
                        // runs as one here.
                        odbcCommand.CommandType = this.Command.CommandType == BoldReports.Data.CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;

                        this.UpdateParameters(odbcCommand);
                        // The same rewrite as in GetData, so the schema query sees the same '?'
                        // markers and parameter order.
                        if (odbcCommand.CommandText.Contains("@"))
                        {
                            this.UpdateODBCParamter(odbcCommand);
                        }
                        // SchemaOnly asks the driver for column information without rows, so the
                        // returned DataTable has columns but no rows.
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
                    ReportUtil.LogError(Helper != null ? Helper.CommonProperties : null, null, error, ex, error + ex.StackTrace, "GetQuerySchema", "OdbcDataExtension");
                    throw;
                }
                finally
                {
                    odbcConnection.Close();
                }
            }
        }

        private string GetConnectionString(string connectionString)
        {
            // TrimEnd removes every trailing ';' so each appended pair starts with one separator.
            // Example: "Dsn=Sales;;" with user "u" and password "p;q" becomes
            // "Dsn=Sales;Uid=u;Pwd={p;q}".
            if (connectionString.EndsWith(";"))
                connectionString = connectionString.TrimEnd(';');
            // Both Uid and Pwd are appended when either one is non-empty. A null part ends up as
            // an empty value after concatenation.
            if (!string.IsNullOrEmpty(ConnectionProperties.UserName) || !string.IsNullOrEmpty(ConnectionProperties.Password))
                connectionString += ";Uid=" + QuoteOdbcValue(ConnectionProperties.UserName) + ";Pwd=" + QuoteOdbcValue(ConnectionProperties.Password);
            if (ConnectionProperties.IntegratedSecurity)
                connectionString += ";Integrated Security = true;";

            return connectionString;
        }

        /// <summary>
        /// Braces keep a ';' inside a credential from being read as a pair separator, and any '}'
        /// inside is doubled. For example, "a}b;c" becomes "{a}}b;c}". A null value, or one with no
        /// ';' that does not start with '{', is returned unchanged.
        /// </summary>
        private string QuoteOdbcValue(string value)
        {
            if (value == null || (value.IndexOf(';') < 0 && !value.StartsWith("{")))
                return value;
            return "{" + value.Replace("}", "}}") + "}";
        }

        /// <summary>
        /// Returns two keys, both present even when empty. "OdbcDrivers" holds the installed
        /// drivers with a supported name. "DsnNames" holds the system DSNs and then the user DSNs
        /// whose driver is supported, so a DSN defined in both places appears twice.
        /// </summary>
        public Dictionary<string, List<IDriver>> GetDrivers()
        {
            Dictionary<string, List<IDriver>> result = new Dictionary<string, List<IDriver>>();

            List<IDriver> odbcDriverNames = new List<IDriver>();
            List<IDriver> dsnNames = new List<IDriver>();

            List<OdbcDriver> odbcDrivers = OdbcManager.GetOdbcDrivers();
            List<OdbcDsn> systemDsns = OdbcManager.GetSystemDsnList();
            List<OdbcDsn> userDsns = OdbcManager.GetUserDsnList();

            List<string> supportedDriverNames = new List<string>();
            supportedDriverNames.AddRange(MicrosoftAccess);
            supportedDriverNames.AddRange(MicrosoftExcel);
            supportedDriverNames.AddRange(MicrosoftSql);
            supportedDriverNames.AddRange(MySql);
            supportedDriverNames.AddRange(PostgreSql);
            supportedDriverNames.AddRange(Oracle);

            foreach (OdbcDriver driver in odbcDrivers)
            {
                if (supportedDriverNames.Any(i => i.Equals(driver.Name)))
                    odbcDriverNames.Add(driver);
            }

            result.Add("OdbcDrivers", odbcDriverNames);

            foreach (OdbcDsn driver in systemDsns)
            {
                if (supportedDriverNames.Any(i => i.Equals(driver.DsnDriverName)))
                    dsnNames.Add(driver);
            }

            foreach (OdbcDsn driver in userDsns)
            {
                if (supportedDriverNames.Any(i => i.Equals(driver.DsnDriverName)))
                    dsnNames.Add(driver);
            }

            result.Add("DsnNames", dsnNames);

            return result;
        }

        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        [SuppressMessage("Microsoft.Globalization", "CA1306: Set locale for data types")]
        private DataTable GetTable(DbConnection dbConnection, string query)
        {
            // Opens the given connection itself and closes it in finally. Parameters are attached
            // by name but not rewritten to '?'. If the command yields no result set, Tables has no
            // entry and indexing it throws, which the catch logs and rethrows.
            using (System.Data.Odbc.OdbcCommand command = new System.Data.Odbc.OdbcCommand(query, (System.Data.Odbc.OdbcConnection)dbConnection))
            {
                try
                {
                    dbConnection.Open();
                    command.CommandType = this.Command.CommandType == BoldReports.Data.CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                    this.UpdateParameters(command);

                    using (System.Data.Odbc.OdbcDataAdapter dataAdapter = new System.Data.Odbc.OdbcDataAdapter(command))
                    {
                        var dataSet = new System.Data.DataSet();

                        dataAdapter.Fill(dataSet);
                        return dataSet.Tables[0];
                    }
                }
                catch (Exception ex)
                {
                    ReportUtil.LogUnknownException(Helper != null ? Helper.CommonProperties : null, "RE0585", "Odbc", ex, "GetTable", "OdbcDataExtension");
                    throw;
                }
                finally
                {
                    dbConnection.Close();
                }
            }
        }

        [SuppressMessage("Microsoft.Security", "CA2100: Review SQL queries for security vulnerabilities")]
        [SuppressMessage("Microsoft.Globalization", "CA1309: Use ordinal StringComparison")]
        private void UpdateODBCParamter(System.Data.Odbc.OdbcCommand command)
        {
            // The regex matches '@' followed by letters, digits or underscores. Because
            // match.Value includes the '@', a parameter is found only if its name carries the '@'
            // too, compared without case.
            Regex queryParameterRegex = new Regex(@"(\@)([a-zA-Z0-9_]+)", RegexOptions.IgnoreCase);
            System.Data.Odbc.OdbcParameter[] dbParameters = new System.Data.Odbc.OdbcParameter[command.Parameters.Count];
            // The parameters are copied out and the collection is cleared, so it can be rebuilt in
            // the order the markers appear in the text.
            command.Parameters.CopyTo(dbParameters, 0);
            command.Parameters.Clear();

            MatchCollection matches = queryParameterRegex.Matches(command.CommandText);

            // Example: "a=@x AND b=@y AND c=@x" with parameters @x and @y gives the list @x, @y,
            // @x. A marker with no matching parameter adds nothing, so the count of '?' and of
            // parameters can then differ.
            foreach (Match match in matches)
            {
                foreach (var dbParameter in dbParameters)
                {
                    if (string.Equals(dbParameter.ParameterName, match.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Each occurrence adds a clone, because one OdbcParameter instance cannot
                        // be added to a collection twice.
                        command.Parameters.Add((System.Data.Odbc.OdbcParameter)((ICloneable)dbParameter).Clone());  //ODBC only accepts positional parameter, the same sequence as the ? in the sql text
                    }
                }
            }

            command.CommandText = queryParameterRegex.Replace(command.CommandText, "?"); //ODBC only accepts ? as parameters
        }


        /// <summary>
        /// When a parameter has no DataType, AddWithValue lets the provider infer the type from the
        /// value. Otherwise GetDBDataType supplies an explicit OdbcType, and the value is set
        /// afterwards through a name lookup. Nothing is added when the report command has no
        /// parameters.
        /// </summary>
        private void UpdateParameters(System.Data.Odbc.OdbcCommand command)
        {
            if (this.Command.Parameters != null && this.Command.Parameters.Count > 0)
            {
                foreach (var parameter in this.Command.Parameters)
                {
                    if (string.IsNullOrEmpty(parameter.DataType))
                    {
                        command.Parameters.AddWithValue(parameter.Name, parameter.Value);
                    }
                    else
                    {
                        command.Parameters.Add(parameter.Name, this.GetDBDataType(parameter.DataType));
                        command.Parameters[parameter.Name].Value = parameter.Value;
                    }
                }
            }
        }


        /// <summary>
        /// Maps DbType-style names onto OdbcType. DateTime2 and DateTimeOffset both become
        /// DateTime, Currency becomes Decimal, and any name not listed falls back to NVarChar.
        /// </summary>
        private System.Data.Odbc.OdbcType GetDBDataType(string dataType)
        {
            switch (dataType)
            {
                case "AnsiString": return System.Data.Odbc.OdbcType.VarChar;
                case "AnsiStringFixedLength": return System.Data.Odbc.OdbcType.Char;
                case "Binary": return System.Data.Odbc.OdbcType.VarBinary;
                case "Guid": return System.Data.Odbc.OdbcType.UniqueIdentifier;
                case "StringFixedLength": return System.Data.Odbc.OdbcType.NChar;
                case "Byte": return System.Data.Odbc.OdbcType.TinyInt;
                case "String": return System.Data.Odbc.OdbcType.NVarChar;
                case "Boolean": return System.Data.Odbc.OdbcType.Bit;
                case "Date": return System.Data.Odbc.OdbcType.Date;
                case "DateTime": return System.Data.Odbc.OdbcType.DateTime;
                case "DateTime2": return System.Data.Odbc.OdbcType.DateTime;
                case "DateTimeOffset": return System.Data.Odbc.OdbcType.DateTime;
                case "Time": return System.Data.Odbc.OdbcType.Time;
                case "Int16": return System.Data.Odbc.OdbcType.SmallInt;
                case "Int32": return System.Data.Odbc.OdbcType.Int;
                case "Int64": return System.Data.Odbc.OdbcType.BigInt;
                case "Currency": return System.Data.Odbc.OdbcType.Decimal;
                case "Decimal": return System.Data.Odbc.OdbcType.Decimal;
                case "Double": return System.Data.Odbc.OdbcType.Double;
                case "Single": return System.Data.Odbc.OdbcType.Real;
                case "Image": return System.Data.Odbc.OdbcType.Image;
                case "NText": return System.Data.Odbc.OdbcType.NText;
                case "Numeric": return System.Data.Odbc.OdbcType.Numeric;
                default: return System.Data.Odbc.OdbcType.NVarChar;
            }
        }
        /// <summary>
        /// Returns -1 when there is no FetchLimit entry. A non-numeric value returns 0, because
        /// int.TryParse sets fetchSize to 0 on failure, and GetData treats both as no limit. A
        /// number n returns n + 1; for example "0" gives 1 and "-1" gives 0.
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
