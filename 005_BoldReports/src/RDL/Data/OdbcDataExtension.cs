/*
 * Runs report queries against an ODBC source and lists the installed drivers and data source names
 * it supports. GetData, GetQuerySchema and TestConnection each build their connection string with
 * GetConnectionString, which appends credentials from ConnectionProperties. The query methods then
 * bind the command's parameters with UpdateParameters and, when the text holds @names, rewrite
 * them into positional ? markers with UpdateODBCParamter before executing. GetData turns each row
 * into a ReportData dictionary and honours a FetchLimit custom property through GetFetchLimit. The
 * constructor seeds the designer flags that GetDesignerState reads back.
 */
using BoldReports.RDL.Internal;
using BoldReports.Windows.Data;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// OdbcDataExtension contains all the functionalities to connect the ODBC database and 
    /// get the result from the database.
    /// </summary>
    internal class OdbcDataExtension : BoldReports.Windows.Data.DataExtensionBase
    {
        /// <summary>
        /// Exact driver names accepted by GetDrivers. Matching is whole-string and case-sensitive,
        /// so a driver installed under any other spelling is not offered.
        /// </summary>
        private readonly string[] MicrosoftAccess = new string[] { "Microsoft Access Driver (*.mdb)",
            "Microsoft Access Driver (*.mdb, *.accdb)",
            "Driver do Microsoft Access (*.mdb)",
            "Driver do Microsoft Access (*.mdb, *.accdb)" };
        private readonly string[] MicrosoftExcel = new string[] {"Microsoft Excel Driver (*.xls)",
            "Microsoft Excel Driver (*.xls, *.xlsx, *.xlsm, *.xlsb)",
            "Driver do Microsoft Excel(*.xls)",
            "Driver do Microsoft Excel(*.xls, *.xlsx, *.xlsm, *.xlsb)"};
        private readonly string[] MicrosoftSql = new string[] { "SQL Server" };
        /// <summary>
        /// Only this one MySQL driver name matches; other versions of the driver are filtered out
        /// by GetDrivers.
        /// </summary>
        private readonly string[] MySql = new string[] { "MySQL ODBC 5.3 Unicode Driver" };
        private readonly string[] PostgreSql = new string[] { "PostgreSQL Unicode" };
        private readonly string[] Oracle = new string[] { "Microsoft ODBC for Oracle", "Oracle in OraClient11g_home1", "Oracle in instantclient_12_2" };

        /// <summary>
        /// Initializes a new instance of the OdbcDataExtension class.
        /// </summary>
        public OdbcDataExtension()
        {
            // Replaces whatever dictionary the base held with these designer flags, stored as
            // strings. Every flag except QueryParameterEnabled is off, and GetDesignerState parses
            // them back with bool.TryParse.
            this.CustomProperties = new Dictionary<string, object>();
            this.CustomProperties.Add("QueryDesignerEnabled", "false");
            this.CustomProperties.Add("QueryFilterEnabled", "false");
            this.CustomProperties.Add("QueryExpressionEnabled", "false");
            this.CustomProperties.Add("QueryJoinerEnabled", "false");
            this.CustomProperties.Add("QueryColumnEdit", "false");
            this.CustomProperties.Add("QueryParameterEnabled", "true");
        }

        /// <summary>
        /// Gets the data from the Microsoft Odbc database using Command query 
        /// and connection string are specified in ConnectionProperties to DataExtensionBase class.
        /// </summary>
        /// <param name="error">Catch the error while get the data from the database.</param>
        /// <returns>It returns the list of all the values from the database.</returns>
        public override object GetData(out string error)
        {
            // error stays empty on a normal return; failures are logged and rethrown rather than
            // reported through it.
            error = string.Empty;
            using (var dbConnection = new OdbcConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                dbConnection.Open();
                List<ReportData> dbdata = new List<ReportData>();
                OdbcCommand dbCommand = new OdbcCommand(this.Command.Text);
                // 30 seconds is OdbcCommand's default timeout, so this only replaces a timeout
                // that has not been changed, and only when the dataset has a query.
                if (this.DataSet != null && this.DataSet.Query != null && dbCommand.CommandTimeout == 30)
                {
                    dbCommand.CommandTimeout = this.DataSet.Query.Timeout;
                }
                this.UpdateParameters(dbCommand);
                try
                {
                    // Named markers become positional ones only when the text contains @. A query
                    // already written with ? keeps the parameters in the order UpdateParameters
                    // added them.
                    if (dbCommand.CommandText.Contains("@"))
                    {
                        this.UpdateODBCParamter(dbCommand);
                    }
                    // The using on this assignment disposes dbConnection itself when the block
                    // ends, before the outer using disposes it again.
                    using (dbCommand.Connection = dbConnection)
                    {
                        using (OdbcDataReader dataReader = dbCommand.ExecuteReader())
                        {
                            // fetchLimit is one more than the FetchLimit property, and the check
                            // runs before a row is stored. So FetchLimit 10 gives fetchLimit 11
                            // and stores 11 rows, while zero or less reads every row.
                            int fetchLimit = GetFetchLimit();
                            int count = 0;
                            while (dataReader.Read())
                            {
                                if ((fetchLimit > 0) && (count == fetchLimit))
                                    break;
                                var list = new ReportData();
                                list.Data = new Dictionary<string, object>();
                                for (int index = 0; index < dataReader.FieldCount; index++)
                                {
                                    // DBNull becomes null. Keys are column names, so two result
                                    // columns with the same name make Dictionary.Add throw, which
                                    // the catch below logs and rethrows.
                                    list.Data.Add(dataReader.GetName(index), dataReader[index] == System.DBNull.Value ? null : dataReader[index]);
                                }
                                dbdata.Add(list);
                                count++;
                            }
                        }
                        return dbdata;
                    }
                }
                catch (Exception ex)
                {
                    // Logs the message with its stack trace, then rethrows with throw so the
                    // caller sees the original exception and stack.
                    ReportUtil.LogError(this.Helper?.CommonProperties, null, ex.Message, ex, ex.Message + ex.StackTrace, "GetData", "OdbcDataExtension");
                    throw;
                }
                finally
                {
                    dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Test the connection with the help of connection string in ConnectionPropreties to DataExtensionBase class.
        /// </summary>
        /// <param name="error">Catch the error while open the connection of Odbc database.</param>
        /// <returns></returns>
        public override bool TestConnection(out string error)
        {
            // The connection string is built outside the try, so a failure there propagates. Only
            // failures from Open are caught, logged and turned into a false result with the
            // message in error.
            var dbConnection = new OdbcConnection(GetConnectionString(ConnectionProperties.ConnectionString));
            try
            {
                dbConnection.Open();
                error = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ReportUtil.LogError(this.Helper?.CommonProperties, null, error, ex, error + ex.StackTrace, "TestConnection", "OdbcDataExtension");
            }
            finally
            {
                // Close and Dispose run on both paths, so the connection is released whether Open
                // succeeded or not.
                dbConnection.Close();
                dbConnection.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Gets the query schema.
        /// </summary>
        /// <param name="error">error.</param>
        /// <returns>Data table object.</returns>
        public override object GetQuerySchema(out string error)
        {
            // Returns a DataTable whose columns describe the query result. SchemaOnly asks the
            // driver for column metadata, so Load yields the columns without rows. Parameters are
            // still bound and rewritten as in GetData because the statement must be valid to be
            // described.
            using (var dbConnection = new OdbcConnection(GetConnectionString(ConnectionProperties.ConnectionString)))
            {
                try
                {
                    error = string.Empty;
                    DataTable columnsTable = new DataTable();
                    dbConnection.Open();
                    using (var dbCommand = dbConnection.CreateCommand())
                    {
                        dbCommand.CommandText = this.Command.Text;
                        // Stored procedures are mapped to the ADO.NET command type; every other
                        // command type runs as text.
                        dbCommand.CommandType = this.Command.CommandType == BoldReports.Windows.Data.CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                        this.UpdateParameters(dbCommand);
                        if (dbCommand.CommandText.Contains("@"))
                        {
                            this.UpdateODBCParamter(dbCommand);
                        }
                        var dataReader = dbCommand.ExecuteReader(CommandBehavior.SchemaOnly);
                        columnsTable.Load(dataReader);
                        return columnsTable;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    ReportUtil.LogError(this.Helper?.CommonProperties, null, error, ex, error + ex.StackTrace, "GetQuerySchema", "OdbcDataExtension");
                    throw;
                }
                finally
                {
                    dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Updating the username and password ti connection string if avaliable.
        /// </summary>
        /// <param name="connectionString">connectionString.</param>
        /// <returns>connection string.</returns>
        private string GetConnectionString(string connectionString)
        {
            // Strips every trailing semicolon so the appended parts start with exactly one
            // separator; connectionString must not be null. For example, 'Dsn=Sales;;' with user
            // 'user1' and password 'p;w' becomes 'Dsn=Sales; Uid=user1; Pwd={p;w}'. If only one
            // credential is set, the other is appended empty, as in '; Uid=; Pwd=x'.
            if (connectionString.EndsWith(";"))
                connectionString = connectionString.TrimEnd(';');
            if (!string.IsNullOrEmpty(ConnectionProperties.UserName) || !string.IsNullOrEmpty(ConnectionProperties.Password))
            {
                connectionString = connectionString + "; Uid=" + this.QuoteOdbcValue(ConnectionProperties.UserName) + "; Pwd=" + this.QuoteOdbcValue(ConnectionProperties.Password);
            }
            // Integrated security is appended after any Uid and Pwd, ending with a semicolon.
            if (ConnectionProperties.IntegratedSecurity)
            {
                connectionString += ";Integrated Security = true;";
            }
            return connectionString;
        }

        /// <summary>
        /// Encloses a connection string value in braces when it holds a separator.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The braced value.</returns>
        private string QuoteOdbcValue(string value)
        {
            // Null, and values without a semicolon that do not start with a brace, pass through
            // unchanged. Otherwise the value is wrapped in braces and each closing brace is
            // doubled so it cannot end the braced value early: 'a;b}c' becomes '{a;b}}c}'.
            if (value == null || (value.IndexOf(';') < 0 && !value.StartsWith("{")))
                return value;
            return "{" + value.Replace("}", "}}") + "}";
        }

        /// <summary>
        /// Gets the drivers from MSOdbc.
        /// </summary>
        /// <returns>The Dictionary contains all the drivers as a list.</returns>

        public Dictionary<string, List<IDriver>> GetDrivers()
        {
            // Builds two lists, keyed 'OdbcDrivers' and 'DsnNames', from the OdbcManager lookups,
            // keeping only entries whose driver name appears in the arrays above. System DSNs come
            // before user DSNs, and a name present in both lists is added twice.
            var finalDriversList = new Dictionary<string, List<IDriver>>();
            var dbdriverList = new List<IDriver>();
            var dsnList = new List<IDriver>();
            var odbcDriverList = OdbcManager.GetOdbcDrivers();
            var systemDsnList = OdbcManager.GetSystemDsnList();
            var userDsnList = OdbcManager.GetUserDsnList();
            var driverFilter = new List<string>();
            driverFilter.AddRange(MicrosoftAccess);
            driverFilter.AddRange(MicrosoftExcel);
            driverFilter.AddRange(MicrosoftSql);
            driverFilter.AddRange(MySql);
            driverFilter.AddRange(PostgreSql);
            driverFilter.AddRange(Oracle);
            foreach (var driver in odbcDriverList)
            {
                // string.Equals here is ordinal and case-sensitive, so 'sql server' would not
                // match 'SQL Server'.
                if (driverFilter.Any(i => i.Equals(driver.Name)))
                    dbdriverList.Add(driver);
            }
            finalDriversList.Add("OdbcDrivers", dbdriverList);
            foreach (var driver in systemDsnList)
            {
                // DSNs are matched on the driver they use, not on the DSN's own name.
                if (driverFilter.Any(i => i.Equals(driver.DsnDriverName)))
                    dsnList.Add(driver);
            }
            foreach (var driver in userDsnList)
            {
                if (driverFilter.Any(i => i.Equals(driver.DsnDriverName)))
                    dsnList.Add(driver);
            }
            finalDriversList.Add("DsnNames", dsnList);
            return finalDriversList;
        }

        /// <summary>
        /// Gets the DataTable.
        /// </summary>
        /// <param name="dbConnection">The dbConnection.</param>
        /// <param name="query">The query.</param>
        /// <returns>Returns the Datatable.</returns>
        private DataTable GetTable(System.Data.Common.DbConnection dbConnection, string query)
        {
            using (OdbcCommand dbCommand = new OdbcCommand(query, (OdbcConnection)dbConnection))
            {
                try
                {
                    dbConnection.Open();
                    dbCommand.CommandType = this.Command.CommandType == BoldReports.Windows.Data.CommandType.StoredProcedure ? System.Data.CommandType.StoredProcedure : System.Data.CommandType.Text;
                    this.UpdateParameters(dbCommand);
                    using (OdbcDataAdapter dbAdapter = new OdbcDataAdapter(dbCommand))
                    {
                        var dataSetValue = new System.Data.DataSet();
                        dbAdapter.Fill(dataSetValue);
                        return dataSetValue.Tables[0];
                    }
                }
                catch (Exception ex)
                {
                    ReportUtil.LogUnknownException(this.Helper?.CommonProperties, "RE0585", "Odbc", ex, "GetTable", "OdbcDataExtension");
                    throw;
                }
                finally
                {
                    dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Updating Odbc Parameter
        /// </summary>
        /// <param name="command">OdbcCommand to create and execute finally</param>
        private void UpdateODBCParamter(OdbcCommand command)
        {
            // The pattern matches @ followed by letters, digits or underscores, and the whole
            // match, @ included, is compared with each parameter name. Parameters added without
            // the @ prefix therefore never match and are dropped. Example: 'WHERE a=@id OR b=@ID'
            // with one parameter '@id' yields two clones of it and the text 'WHERE a=? OR b=?'.
            string str1 = "(\\@)([a-zA-Z0-9_]+)";
            Regex regex = new Regex(str1, RegexOptions.IgnoreCase);
            // ODBC binds ? markers by position, so the parameters are copied out and the
            // collection cleared, then rebuilt in the order the names occur in the text.
            OdbcParameter[] odbcParameters = new OdbcParameter[command.Parameters.Count];
            command.Parameters.CopyTo(odbcParameters, 0);
            command.Parameters.Clear();
            MatchCollection allMatches = regex.Matches(command.CommandText);
            foreach (Match match in allMatches)
            {
                foreach (OdbcParameter item in odbcParameters)
                {
                    if (String.Equals(item.ParameterName, match.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A clone is added each time because one OdbcParameter can sit in only one
                        // collection, and a name used twice needs two entries.
                        command.Parameters.Add((OdbcParameter)((ICloneable)item).Clone());
                    }
                }
            }
            // The replacement covers every @name the pattern finds, whether or not a parameter was
            // added for it.
            command.CommandText = regex.Replace(command.CommandText, "?");
        }

        /// <summary>
        /// Update Parameters to the command
        /// </summary>
        /// <param name="command">The command.</param>
        private void UpdateParameters(OdbcCommand command)
        {
            // Copies each report parameter onto the command under its own name. Without a
            // DataType, AddWithValue lets the provider infer the ODBC type from the value.
            // Otherwise the type comes from GetDBDataType and the value is set after the parameter
            // is added.
            if (this.Command.Parameters != null && this.Command.Parameters.Count > 0)
            {
                foreach (BoldReports.Windows.Data.Parameter item in this.Command.Parameters)
                {
                    if (string.IsNullOrEmpty(item.DataType))
                    {
                        command.Parameters.AddWithValue(item.Name, item.Value);
                    }
                    else
                    {
                        command.Parameters.Add(item.Name, this.GetDBDataType(item.DataType));
                        command.Parameters[item.Name].Value = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ODBC type.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>Returns DB Type.</returns>
        private OdbcType GetDBDataType(string dataType)
        {
            // Matching is exact and case-sensitive, so unrecognised names, including a lowercase
            // 'string', fall to NVarChar. DateTime2 and DateTimeOffset both map to DateTime, and
            // Currency shares Decimal.
            switch (dataType)
            {
                case "AnsiString":
                    return OdbcType.VarChar;
                case "AnsiStringFixedLength":
                    return OdbcType.Char;
                case "Binary":
                    return OdbcType.VarBinary;
                case "Guid":
                    return OdbcType.UniqueIdentifier;
                case "StringFixedLength":
                    return OdbcType.NChar;
                case "Byte":
                    return OdbcType.TinyInt;
                case "String":
                    return OdbcType.NVarChar;
                case "Boolean":
                    return OdbcType.Bit;
                case "Date":
                    return OdbcType.Date;
                case "DateTime":
                    return OdbcType.DateTime;
                case "DateTime2":
                    return OdbcType.DateTime;
                case "DateTimeOffset":
                    return OdbcType.DateTime;
                case "Time":
                    return OdbcType.Time;
                case "Int16":
                    return OdbcType.SmallInt;
                case "Int32":
                    return OdbcType.Int;
                case "Int64":
                    return OdbcType.BigInt;
                case "Currency":
                    return OdbcType.Decimal;
                case "Decimal":
                    return OdbcType.Decimal;
                case "Double":
                    return OdbcType.Double;
                case "Single":
                    return OdbcType.Real;
                case "Image":
                    return OdbcType.Image;
                case "NText":
                    return OdbcType.NText;
                case "Numeric":
                    return OdbcType.Numeric;
                default:
                    return OdbcType.NVarChar;
            }
        }

        /// <summary>
        /// Gets the fetchLimit.
        /// </summary>
        /// <returns>The fetch limit</returns>
        private int GetFetchLimit()
        {
            // Starts at -1 so a missing or empty FetchLimit means no limit. A failed parse still
            // overwrites limit with 0, which GetData also treats as no limit. A parsed value n
            // returns n + 1; for example, '5' returns 6 and '-1' returns 0.
            var limit = -1;
            if (this.CustomProperties != null && this.CustomProperties.Count > 0 && (this.CustomProperties.ContainsKey("FetchLimit")
                && !string.IsNullOrEmpty(this.CustomProperties["FetchLimit"] != null ? this.CustomProperties["FetchLimit"].ToString() : string.Empty)
                && int.TryParse(this.CustomProperties["FetchLimit"] != null ? this.CustomProperties["FetchLimit"].ToString() : string.Empty, out limit)))
            {
                return limit + 1;
            }
            return limit;
        }

        /// <summary>
        /// Reads the designer flags and the query joiner and aggregation strings from the custom
        /// properties, passing a fallback string for each, and returns them as an anonymous object.
        /// A value bool.TryParse cannot read becomes false, even where the fallback is true. On an
        /// exception the message goes to errorMessage and the result is null.
        /// </summary>
        public override object GetDesignerState(out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                var properties = this.CustomProperties;

                bool isQueryDesignerEnabled;
                bool.TryParse(ExtensionUtil.GetDesignStateProperty(properties, "QueryDesignerEnabled", "false"), out isQueryDesignerEnabled);

                bool isQueryFilterEnabled;
                bool.TryParse(ExtensionUtil.GetDesignStateProperty(properties, "QueryFilterEnabled", "false"), out isQueryFilterEnabled);

                bool isQueryExpressionEnabled;
                bool.TryParse(ExtensionUtil.GetDesignStateProperty(properties, "QueryExpressionEnabled", "false"), out isQueryExpressionEnabled);

                bool isQueryJoinerEnabled;
                bool.TryParse(ExtensionUtil.GetDesignStateProperty(properties, "QueryJoinerEnabled", "false"), out isQueryJoinerEnabled);

                bool isQueryColumnEdit;
                bool.TryParse(ExtensionUtil.GetDesignStateProperty(properties, "QueryColumnEdit", "false"), out isQueryColumnEdit);

                bool isDataSourceCredentialEmpty;
                // IsDataSourceCredentialEmpty is taken from the QueryParameterEnabled property,
                // with 'true' as its fallback.
                bool.TryParse(ExtensionUtil.GetDesignStateProperty(properties, "QueryParameterEnabled", "true"), out isDataSourceCredentialEmpty);

                var tempQueryEntities = ExtensionUtil.GetDesignStateProperty(properties, "QueryJoiners", string.Empty);


                var tempQueryAggregations = ExtensionUtil.GetDesignStateProperty(properties, "QueryAggregations", string.Empty);

                return new
                {
                    IsQueryDesignEnabled = isQueryDesignerEnabled,
                    IsQueryFilterEnabled = isQueryFilterEnabled,
                    IsQueryJoinerEnabled = isQueryJoinerEnabled,
                    IsQueryExpressionEnabled = isQueryExpressionEnabled,
                    IsQueryColumnEdit = isQueryColumnEdit,
                    QueryJoinerTableCollection = tempQueryEntities,
                    QueryAggregateColumnCollection = tempQueryAggregations,
                    IsDataSourceCredentialEmpty = isDataSourceCredentialEmpty
                };
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                ReportUtil.LogError(this.Helper?.CommonProperties, null, ex.Message, ex, ex.Message + ex.StackTrace, "GetDesignerState", "OdbcDataExtension");
            }
            return null;
        }
    }
}
