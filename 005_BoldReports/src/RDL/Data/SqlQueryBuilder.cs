/*
 * Turns a query-designer model into T-SQL text that uses SQL Server syntax: bracketed identifiers,
 * TOP and exec. BuildSQLQuery is the entry point and picks one of three shapes. A named single
 * expression gives a TOP 1 probe. Tables give a full SELECT, built in order from the select list,
 * expression columns, FROM with joins, WHERE and GROUP BY. A stored procedure gives an exec call.
 * Identifiers pass through EscapeIdentifier, literal values through EscapeSqlValue, and parameter
 * names, operators and numeric text are checked against allowed characters, throwing on anything
 * else. The class keeps no fields, so each call depends only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;


namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Has no fields; every method reads only its arguments, so one instance can build any number
    /// of queries.
    /// </summary>
    [JsonObject]
    internal class SqlQueryBuilder
    {
        /// <summary>
        /// The branches take precedence in order: a named Expression wins over Tables, which wins
        /// over StoredProcedure. If none applies the result is an empty string. The command
        /// argument is read only on the stored-procedure branch.
        /// </summary>
        public string BuildSQLQuery(BoldReports.Data.QueryBuilderDesignInfo queryInfo, BoldReports.Data.Command command)
        {
            string sql = string.Empty;

            if (queryInfo.Expression != null && !string.IsNullOrEmpty(queryInfo.Expression.Name))
            {
                sql = BuildSQLExp(queryInfo, queryInfo.Expression);
            }
            else if (queryInfo.Tables != null && queryInfo.Tables.Count > 0)
            {
                // In preview mode TOP 100 caps the rows returned.
                sql = queryInfo.IsPreview == true ? "SELECT top 100 " : "SELECT ";
                string select = BuildSelectClause(queryInfo);
                sql += select;
                // The flag tells BuildExpClause whether a select list already exists, so it adds a
                // leading ",\n" only then. Example: select "[dbo].[T].[A]" plus expression X gives
                // "[dbo].[T].[A],\n<X sql> AS [X]".
                sql += BuildExpClause(queryInfo, (select.Length > 0));
                // BuildFromClause returns empty text for several tables with no joins, leaving "
                // FROM " with nothing after it.
                sql = sql + " FROM " + BuildFromClause(queryInfo);
                // WHERE must come before GROUP BY, so the order of these two appends matters.
                sql += BuildWhereClause(queryInfo);
                sql += BuildGroupByClause(queryInfo);
            }
            else if (queryInfo.StoredProcedure != null)
            {
                sql = this.BuildStoreProcedure(queryInfo.StoredProcedure, command.CommandType);
            }
            return sql;
        }

        /// <summary>
        /// Evaluates one expression against the designer's tables with TOP 1. With no tables it
        /// returns an empty string.
        /// </summary>
        private string BuildSQLExp(BoldReports.Data.QueryBuilderDesignInfo queryInfo, BoldReports.Data.Expression expression)
        {
            string sql = string.Empty;

            if (queryInfo.Tables != null && queryInfo.Tables.Count > 0)
            {
                sql = "SELECT top 1 ";
                sql = sql + "(" + this.BuildExpColumn(queryInfo, expression) + ")";
                sql = sql + " FROM " + this.BuildFromClause(queryInfo);
            }

            return sql;

        }

        private string BuildStoreProcedure(BoldReports.Data.StoredProcedure procedure, BoldReports.Data.CommandType commandType)
        {
            string sql = string.Empty;
            if (commandType == BoldReports.Data.CommandType.StoredProcedure)
            {
                sql = "exec ";
                sql = sql + "[" + this.EscapeIdentifier(this.GetSchemaName(procedure.ProcedureInfo)) + "].[" + this.EscapeIdentifier(this.GetTableName(procedure.ProcedureInfo)) + "] ";
                if (procedure.Parameters != null && procedure.Parameters.Count > 0)
                {
                    for (int index = 0; index < procedure.Parameters.Count; index++)
                    {
                        BoldReports.Data.SParameter item = procedure.Parameters[index];
                        if (index != 0)
                        {
                            sql += ",";
                        }
                        // The name is emitted unquoted, so GetParameterName throws unless it holds
                        // only letters, digits and @, _, # or $.
                        sql = sql + this.GetParameterName(item.Name) + "='" + this.EscapeSqlValue(item.Value) + "'";
                    }
                }
            }
            else
            {
                sql = this.GetSchemaName(procedure.ProcedureInfo) + "." + this.GetTableName(procedure.ProcedureInfo);
            }
            return sql;
        }

        /// <summary>
        /// Walks every table and column in model order and keeps only selected columns. Each column
        /// becomes a three-part bracketed name, wrapped in its aggregate function, with an optional
        /// alias. Entries are joined by ",\n", and the result is empty when nothing is selected.
        /// </summary>
        private string BuildSelectClause(BoldReports.Data.QueryBuilderDesignInfo queryInfo)
        {
            string sql = string.Empty;
            for (int count = 0; count < queryInfo.Tables.Count; count++)
            {
                BoldReports.Data.Table item = queryInfo.Tables[count];
                for (int index = 0; index < item.Columns.Count; index++)
                {
                    BoldReports.Data.Field field = item.Columns[index];
                    if (field.IsSelected == true)
                    {
                        string aliasName = string.Empty;
                        // The alias is added only when it is non-empty; the Length check repeats
                        // what IsNullOrEmpty already covers.
                        if (!string.IsNullOrEmpty(field.AliasName) && field.AliasName.Length > 0)
                        {
                            aliasName = " AS [" + this.EscapeIdentifier(field.AliasName) + "]";
                        }
                        // The aggregate wraps only the column reference, and the alias goes
                        // outside it. Example: Sum on Price aliased Total gives
                        // "SUM([dbo].[T].[Price]) AS [Total]".
                        sql = sql + ((sql.Length > 0) ? ",\n" : string.Empty) + this.GetAggregateField("[" + this.EscapeIdentifier(this.GetSchemaName(item.TableInfo)) + "].[" + this.EscapeIdentifier(item.Name) + "].[" + this.EscapeIdentifier(field.Name) + "]", field.AggregateType) + aliasName;
                    }
                }
            }
            return sql;
        }

        /// <summary>
        /// Each designer expression becomes "&lt;expanded sql&gt; AS [name]", with entries joined
        /// by ",\n".
        /// </summary>
        private string BuildExpClause(BoldReports.Data.QueryBuilderDesignInfo queryInfo, bool isColumn)
        {
            string sql = string.Empty;
            if (queryInfo.Expressions != null && queryInfo.Expressions.Count > 0)
            {
                for (int count = 0; count < queryInfo.Expressions.Count; count++)
                {
                    string AliasName = queryInfo.Expressions[count].Name;
                    string QueryExp = this.BuildExpColumn(queryInfo, queryInfo.Expressions[count]);
                    sql = sql + ((sql.Length > 0) ? ",\n" : "") + QueryExp + " AS [" + this.EscapeIdentifier(AliasName) + "]";
                }
                // The leading separator links these columns to an existing select list. Without a
                // select list the expressions start the column list directly.
                if (sql.Length > 0 && isColumn)
                {
                    sql = ",\n" + sql;
                }
            }
            return sql;
        }

        /// <summary>
        /// Resolves an expression in three stages. GetHierarchyExp first inlines other expressions
        /// referenced as [Name]. ExpressionParser then rewrites the text, and any parser errors are
        /// joined with commas and thrown. Finally each field token is replaced case-insensitively
        /// with its fully qualified column.
        /// </summary>
        private string BuildExpColumn(BoldReports.Data.QueryBuilderDesignInfo queryInfo, BoldReports.Data.Expression exp)
        {
            string exps = exp.QueryExp;
            string name = exp.Name;
            exps = this.GetHierarchyExp(name, exps, queryInfo.Expressions);
            ExpressionParser parser = new ExpressionParser();
            exps = parser.ParseExpression(exps);
            List<string> errors = parser.GetParsorErrors();
            if (errors != null && errors.Any()) { throw new Exception(string.Join(",", errors.ToArray())); }
            for (int count = 0; count < queryInfo.Tables.Count; count++)
            {
                BoldReports.Data.Table item = queryInfo.Tables[count];
                for (int index = 0; index < item.Columns.Count; index++)
                {
                    BoldReports.Data.Field field = item.Columns[index];
                    // The token is matched against the raw field name as the user typed it, not
                    // the escaped form used in the output.
                    string name1 = "[" + field.Name + "]";
                    if (!string.IsNullOrEmpty(field.AliasName) && field.AliasName.Length > 0)
                    {
                        // When a column has an alias, only the "[Field(Alias)]" form is
                        // recognised; a plain "[Field]" is left untouched.
                        name1 = "[" + field.Name + "(" + field.AliasName + ")]";
                    }
                    // Example: "[price]*2" for column Price of dbo.Orders becomes
                    // "[dbo].[Orders].[Price]*2". Every occurrence is replaced, whatever its
                    // letter case.
                    if (!string.IsNullOrEmpty(exps) && exps.IndexOf(name1, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        string aggregateField = "[" + this.EscapeIdentifier(this.GetSchemaName(item.TableInfo)) + "].[" + this.EscapeIdentifier(item.Name) + "].[" + this.EscapeIdentifier(field.Name) + "]";
                        exps = this.ReplaceIgnoreCase(exps, name1, aggregateField);

                    }
                }
            }
            return exps;
        }

        /// <summary>
        /// With one table the FROM clause is that table alone. With several tables and at least one
        /// join, it builds a chain starting from the first join's left table. It rescans the join
        /// list and appends each join that touches a table already in the chain. It stops when
        /// every join is emitted or a full pass adds nothing. Any other input yields an empty
        /// string.
        /// </summary>
        private string BuildFromClause(BoldReports.Data.QueryBuilderDesignInfo queryInfo)
        {
            string sql = string.Empty;
            if (queryInfo.Tables != null && queryInfo.Tables.Count == 1)
            {
                sql = "[" + this.EscapeIdentifier(this.GetSchemaName(queryInfo.Tables[0].TableInfo)) + "].[" + this.EscapeIdentifier(queryInfo.Tables[0].Name) + "]";
            }
            else if (queryInfo.Tables != null && queryInfo.Tables.Count > 1 && queryInfo.Joins != null && queryInfo.Joins.Any())
            {
                // Tables in the chain are tracked by table name only, ignoring schema.
                HashSet<string> relationTables = new HashSet<string>();
                // Joins are deduplicated by RelationKey. A repeated key is never counted, so the
                // loop then ends through the no-progress check rather than the count.
                HashSet<string> completeJoins = new HashSet<string>();
                int count = 0;
                int joinCount = 0;
                int lastJCount = 0;
                // The first table opens the FROM clause without any JOIN keyword.
                sql += "[" + this.EscapeIdentifier(this.GetSchemaName(queryInfo.Joins[0].LeftTableInfo)) + "].[" + this.EscapeIdentifier(this.GetTableName(queryInfo.Joins[0].LeftTableInfo)) + "]";
                relationTables.Add(this.GetTableName(queryInfo.Joins[0].LeftTableInfo));
                while (count < queryInfo.Joins.Count)
                {
                    string table = string.Empty;
                    List<BoldReports.Data.JoinField> fields = new List<BoldReports.Data.JoinField>();
                    string LParentTableSchema = this.GetSchemaName(queryInfo.Joins[joinCount].LeftTableInfo);
                    string LParentTableName = this.GetTableName(queryInfo.Joins[joinCount].LeftTableInfo);
                    string LChildTableSchema = this.GetSchemaName(queryInfo.Joins[joinCount].RightTableInfo);
                    string LChildTableName = this.GetTableName(queryInfo.Joins[joinCount].RightTableInfo);
                    // A join can be placed only once one of its sides is already in the chain;
                    // otherwise a later pass retries it.
                    if (relationTables.Contains(LParentTableName) || relationTables.Contains(LChildTableName))
                    {
                        if (!completeJoins.Contains(queryInfo.Joins[joinCount].RelationKey))
                        {
                            fields = queryInfo.Joins[joinCount].JoinFields;

                            // Whichever side is missing becomes the newly joined table. When both
                            // sides are already present, table stays empty.
                            if (!relationTables.Contains(LParentTableName))
                            {
                                table = "[" + this.EscapeIdentifier(LParentTableSchema) + "].[" + this.EscapeIdentifier(LParentTableName) + "]";
                                relationTables.Add(LParentTableName);
                            }
                            else if (!relationTables.Contains(LChildTableName))
                            {
                                table = "[" + this.EscapeIdentifier(LChildTableSchema) + "].[" + this.EscapeIdentifier(LChildTableName) + "]";
                                relationTables.Add(LChildTableName);
                            }
                            string condition = string.Empty;
                            for (int index = 0; index < fields.Count; index++)
                            {
                                string leftTableField = "[" + this.EscapeIdentifier(LParentTableSchema) + "].[" + this.EscapeIdentifier(LParentTableName) + "].[" + this.EscapeIdentifier(fields[index].LeftField) + "]";
                                // When IsValueChecked is set, the left column is compared to a
                                // quoted literal (FieldValue) instead of a right-table column.
                                string rightTableField = fields[index].IsValueChecked == true ? "'" + this.EscapeSqlValue(fields[index].FieldValue) + "'" : "[" + this.EscapeIdentifier(LChildTableSchema) + "].[" + this.EscapeIdentifier(LChildTableName) + "].[" + this.EscapeIdentifier(fields[index].RightField) + "]";
                                // GetValidOperator throws for anything other than =, !=, >= or <=,
                                // so an invalid join operator stops the whole build.
                                condition += ((condition.Length > 0) ? " AND " : "") + leftTableField + this.GetValidOperator(fields[index].OperatorType) + rightTableField + "";
                            }
                            // An empty table means both sides are already joined, so this join's
                            // conditions are appended with " AND " to the ON clause just written.
                            sql = sql + (table.Length > 0 ? " " + this.GetJoinType(queryInfo.Joins[joinCount].JoinType).ToUpper() + " JOIN " + table + " ON " : " AND ") + condition;
                            completeJoins.Add(queryInfo.Joins[joinCount].RelationKey);
                            count++;
                        }
                    }
                    joinCount++;
                    // A full pass ended. If it added nothing, the remaining joins cannot connect
                    // and are dropped. Example: joins [A-B, C-D, B-C]. Pass one emits A-B and B-C
                    // and skips C-D. Pass two emits C-D, bringing count to 3 and ending the while
                    // loop.
                    if (joinCount == queryInfo.Joins.Count)
                    {
                        joinCount = 0;
                        if (lastJCount == count)
                        {
                            break;
                        }
                        else
                        {
                            lastJCount = count;
                        }
                    }
                }
            }
            return sql;
        }

        /// <summary>
        /// Each filter is routed by its DataType string. Unknown types and filters that yield empty
        /// text are skipped. The first emitted filter opens " WHERE  (". Each later one is prefixed
        /// by its own Condition: OR when it equals "or" in any case, AND otherwise. The first
        /// filter's Condition is therefore never used. Example: f1, then f2 marked Or, gives "
        /// WHERE  (f1 OR f2)".
        /// </summary>
        private string BuildWhereClause(BoldReports.Data.QueryBuilderDesignInfo queryInfo)
        {
            string sql = string.Empty;
            string where = " WHERE  (";
            if (queryInfo.Filters != null && queryInfo.Filters.Count > 0)
            {
                for (int count = 0; count < queryInfo.Filters.Count; count++)
                {
                    BoldReports.Data.QueryFilter item = queryInfo.Filters[count];
                    string condition = !string.IsNullOrEmpty(queryInfo.Filters[count].Condition) && queryInfo.Filters[count].Condition.ToLower() == "or" ? " OR " : " AND ";
                    string filterSql = string.Empty;
                    // Every integer and floating type shares the "int" path, which accepts any
                    // finite number, decimals included.
                    if (item.DataType == "System.Int32" || item.DataType == "System.Int16" || item.DataType == "System.Int64" || item.DataType == "System.Double" || item.DataType == "System.Single" || item.DataType == "System.Decimal" || item.DataType == "System.Byte")
                    {
                        filterSql = this.BuildDataFilter("int", item);
                    }
                    else if (item.DataType == "System.Boolean")
                    {
                        filterSql = this.BuildBoolFilter(item);
                    }
                    else if (item.DataType == "System.String")
                    {
                        filterSql = this.BuildStringFilter(item);
                    }
                    else if (item.DataType == "System.Guid")
                    {
                        filterSql = this.BuildGuidFilter(item);
                    }
                    else if (item.DataType == "System.DateTime")
                    {
                        filterSql = this.BuildDataFilter("date", item);
                    }
                    if (filterSql.Length > 0)
                    {
                        sql += ((sql.Length > 0) ? condition : where) + filterSql;
                    }
                }
                // The group is closed only when at least one filter was written, so an all-skipped
                // list adds nothing.
                sql += sql.Length > 0 ? ")" : string.Empty;
            }
            return sql;
        }

        /// <summary>
        /// Groups by each column whose AggregateType is "groupby" in any case, whether or not the
        /// column is selected. In the select list such columns fall through GetAggregateField's
        /// default and appear bare.
        /// </summary>
        private string BuildGroupByClause(BoldReports.Data.QueryBuilderDesignInfo queryInfo)
        {
            string sql = string.Empty;
            for (int count = 0; count < queryInfo.Tables.Count; count++)
            {
                BoldReports.Data.Table item = queryInfo.Tables[count];

                for (int index = 0; index < item.Columns.Count; index++)
                {
                    BoldReports.Data.Field field = item.Columns[index];
                    string aggregation = field.AggregateType;
                    if (!string.IsNullOrEmpty(aggregation) && aggregation.ToLower() == "groupby")
                    {
                        sql = sql + ((sql.Length > 0) ? "," : " GROUP BY ") + "[" + this.EscapeIdentifier(this.GetSchemaName(item.TableInfo)) + "].[" + this.EscapeIdentifier(item.Name) + "].[" + this.EscapeIdentifier(field.Name) + "]";
                    }
                }
            }
            return sql;
        }

        private string BuildBoolFilter(BoldReports.Data.QueryFilter filter)
        {
            string value1 = filter.Value.Value1 != null ? filter.Value.Value1.ToString() : null;
            string value2 = filter.Value.Value2 != null ? filter.Value.Value2.ToString() : null;
            string param1 = (!filter.IsQueryParameter) ? ("'" + value1 + "'") : (filter.ParameterName.Parameter1);
            string param2 = (!filter.IsQueryParameter) ? ("'" + value2 + "'") : (filter.ParameterName.Parameter2);
            // The outer brackets are left off on purpose; each return wraps column in "[" and "]".
            // Example: dbo, T, Active gives "[dbo].[T].[Active]".
            string column = this.EscapeIdentifier(this.GetSchemaName(filter.TableInfo)) + "].[" + this.EscapeIdentifier(this.GetTableName(filter.TableInfo)) + "].[" + this.EscapeIdentifier(filter.Name);
            if (!string.IsNullOrEmpty(value1) && value1 == "NULL" && string.IsNullOrEmpty(value2))
            {
                return "([" + column + "] IS NULL)";
            }
            if (string.IsNullOrEmpty(value2) && !string.IsNullOrEmpty(value1))
            {
                if (value1 == "True" || value1 == "False")
                {
                    return "([" + column + "] " + ((!filter.IsQueryParameter) ? "IN (" + param1 + "))" : (" =  " + filter.ParameterName.Parameter1 + " )"));
                }
            }
            if (!string.IsNullOrEmpty(value1) && value1 == "True" && !string.IsNullOrEmpty(value2) && value2 == "False")
            {
                return "([" + column + "] IN ( " + param1 + " , " + param2 + " ))";
            }
            if (!string.IsNullOrEmpty(value1) && value1 == "NULL" && !string.IsNullOrEmpty(value2))
            {
                if (value2 == "True" || value2 == "False")
                {
                    return "([" + column + "] IS NULL or [" + column + "] " + ((!filter.IsQueryParameter) ? " IN (" + param2 + "))" : (" = " + param2 + ")"));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Value1 is cast to string, so a non-string value throws InvalidCastException. Only Starts
        /// With, Ends With, Contains, Not Contains and "=" produce SQL; any other operator returns
        /// empty text.
        /// </summary>
        private string BuildStringFilter(BoldReports.Data.QueryFilter filter)
        {
            string value1 = (string)filter.Value.Value1;
            string param1 = (!filter.IsQueryParameter) ? ("'" + this.EscapeSqlValue(value1) + "'") : (filter.ParameterName.Parameter1);
            string column = this.EscapeIdentifier(this.GetSchemaName(filter.TableInfo)) + "].[" + this.EscapeIdentifier(this.GetTableName(filter.TableInfo)) + "].[" + this.EscapeIdentifier(filter.Name);
            if (filter.Operator == "Starts With" || filter.Operator == "Ends With")
            {
                // Prefix and suffix tests take LEFT or RIGHT of the column at the value's length
                // and compare it with the value. Example: Starts With 'ab' checks LEFT([col],
                // LEN('ab')) = 'ab'. The Ends With form trims trailing spaces from the column
                // first.
                string compOperator = filter.Operator == "Starts With" ? ("LEFT([" + column + "], LEN(" + param1 + "))") : ("RIGHT(RTRIM([" + column + "]), LEN(" + param1 + " ))");
                // Besides the match, empty strings and NULL columns are excluded.
                return "((((CASE WHEN LEN( " + param1 + " ) >= 0 THEN " + compOperator + "ELSE NULL END) = " + param1 + " ) AND([" + column + "] <> '' )) AND (NOT([" + column + "] IS NULL)))";
            }
            if (filter.Operator == "Contains")
            {
                // CHARINDEX returns the 1-based position or 0, and ISNULL maps a NULL result to 0,
                // so "> 0" means the value occurs in the column.
                return "(((ISNULL(CHARINDEX( " + param1 + ",[" + column + "]),0) > 0) AND ([" + column + "] <> '' )) AND (NOT([" + column + "] IS NULL)))";
            }
            if (filter.Operator == "Not Contains")
            {
                return "(((NOT(ISNULL(CHARINDEX( " + param1 + " ,[" + column + "]),0) > 0)) AND ([" + column + "] <> '' )) AND (NOT([" + column + "] IS NULL)))";
            }
            if (filter.Operator == "=")
            {
                return "([" + column + "] " + filter.Operator + " " + param1 + ")";
            }
            return string.Empty;
        }

        /// <summary>
        /// Works like the string filter, but literals carry the N prefix and the prefix, suffix and
        /// contains forms exclude only NULL, not empty strings.
        /// </summary>
        private string BuildGuidFilter(BoldReports.Data.QueryFilter filter)
        {
            string value1 = (string)filter.Value.Value1;
            string param1 = (!filter.IsQueryParameter) ? ("N'" + this.EscapeSqlValue(value1) + "'") : (filter.ParameterName.Parameter1);
            string column = this.EscapeIdentifier(this.GetSchemaName(filter.TableInfo)) + "].[" + this.EscapeIdentifier(this.GetTableName(filter.TableInfo)) + "].[" + this.EscapeIdentifier(filter.Name);
            if (filter.Operator == "Starts With" || filter.Operator == "Ends With")
            {
                string compOperator = filter.Operator == "Starts With" ? ("LEFT([" + column + "], LEN( " + param1 + "))") : ("RIGHT(RTRIM([" + column + "]), LEN( " + param1 + " ))");
                return "(((CASE WHEN LEN( " + param1 + " ) >= 0 THEN " + compOperator + "ELSE NULL END) = " + param1 + ") AND (NOT([" + column + "] IS NULL)))";
            }
            if (filter.Operator == "Contains" || filter.Operator == "Not Contains")
            {
                return "(" + ((filter.Operator == "Not Contains") ? "NOT(" : "(") + "ISNULL(CHARINDEX( " + param1 + ", [" + column + "]), 0) > 0) AND (NOT([" + column + "] IS NULL)))";
            }
            if (filter.Operator == "=")
            {
                return "([" + column + "] " + filter.Operator + " " + param1 + ")";
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds "[col] &lt;operator&gt; &lt;value&gt;" for numbers and dates. Between and Not
        /// Between use "v1 AND v2". Dates are quoted. Numbers are checked and left unquoted. Query
        /// parameters are inserted by name. Example: Between 10 and 20 on dbo.T.Qty gives
        /// "([dbo].[T].[Qty] Between 10 AND 20)".
        /// </summary>
        private string BuildDataFilter(string dataType, BoldReports.Data.QueryFilter filter)
        {
            string value1 = filter.Value.Value1 != null ? filter.Value.Value1.ToString() : null;
            string value2 = filter.Value.Value2 != null ? filter.Value.Value2.ToString() : null;
            string param1 = (!filter.IsQueryParameter) ? (value1) : (filter.ParameterName.Parameter1);
            string param2 = (!filter.IsQueryParameter) ? (value2) : (filter.ParameterName.Parameter2);
            if (dataType.ToLower() == "date")
            {
                if (filter.IsQueryParameter == false)
                {
                    // Both values are quoted even when only one is used; a null second value
                    // becomes '' through Convert.ToString.
                    param1 = "'" + this.EscapeSqlValue(value1) + "'";
                    param2 = "'" + this.EscapeSqlValue(value2) + "'";
                }
            }
            else if (filter.IsQueryParameter == false)
            {
                // GetNumericValue throws on text that is not a finite number. The second value is
                // checked only when it is actually used.
                param1 = this.GetNumericValue(value1);
                if (filter.Operator == "Between" || filter.Operator == "Not Between")
                {
                    param2 = this.GetNumericValue(value2);
                }
            }
            // The operator is written verbatim after passing the character check in
            // GetFilterOperator.
            string filterOperator = this.GetFilterOperator(filter.Operator);
            string condition = filter.Operator == "Between" || filter.Operator == "Not Between" ? param1 + " AND " + param2 : param1;
            return "([" + this.EscapeIdentifier(this.GetSchemaName(filter.TableInfo)) + "].[" + this.EscapeIdentifier(this.GetTableName(filter.TableInfo)) + "].[" + this.EscapeIdentifier(filter.Name) + "] " + filterOperator + " " + condition + ")";
        }

        /// <summary>
        /// Doubling single quotes keeps the value inside a '...' literal. Example: a'b becomes
        /// a''b. A null value becomes an empty string through Convert.ToString.
        /// </summary>
        private string EscapeSqlValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Doubling ] keeps the name inside [...]. Example: x]y becomes x]]y. Null becomes empty,
        /// so a missing schema appears as "[]".
        /// </summary>
        private string EscapeIdentifier(string value)
        {
            return (value ?? string.Empty).Replace("]", "]]");
        }

        /// <summary>
        /// Regex.Escape makes oldValue match literally. The evaluator returns newValue as-is, so
        /// "$" in a replacement is not read as a group reference.
        /// </summary>
        private string ReplaceIgnoreCase(string input, string oldValue, string newValue)
        {
            return Regex.Replace(input, Regex.Escape(oldValue), m => newValue, RegexOptions.IgnoreCase);
        }

        private string GetParameterName(string name)
        {
            if (!string.IsNullOrEmpty(name) && name.All(c => char.IsLetterOrDigit(c) || "@_#$".IndexOf(c) != -1))
            {
                return name;
            }
            throw new Exception(string.Format("Invalid Parameter Name: {0}", name));
        }

        /// <summary>
        /// Parses with invariant culture and NumberStyles.Float, which allows a sign, a decimal
        /// point and an exponent but no thousands separator. NaN and infinity are rejected. The
        /// original text is returned unchanged: "1e3" passes through as "1e3", while "1,000"
        /// throws. Null or empty values also pass through.
        /// </summary>
        private string GetNumericValue(string value)
        {
            double number;
            if (string.IsNullOrEmpty(value) || (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && !double.IsNaN(number) && !double.IsInfinity(number)))
            {
                return value;
            }
            throw new Exception(string.Format("Invalid Numeric Value: {0}", value));
        }

        /// <summary>
        /// Allows only letters, spaces and the characters &lt;, &gt;, = and !, which covers words
        /// such as Between as well as symbolic comparisons.
        /// </summary>
        private string GetFilterOperator(string operatorType)
        {
            if (!string.IsNullOrEmpty(operatorType) && operatorType.All(c => char.IsLetter(c) || c == ' ' || "<>=!".IndexOf(c) != -1))
            {
                return operatorType;
            }
            throw new Exception(string.Format("Invalid Operator Type: {0}", operatorType));
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively. Any other value, including null and
        /// "GroupBy", leaves the column reference bare.
        /// </summary>
        private string GetAggregateField(string field, string aggregation)
        {
            string aggregateField = string.Empty;
            switch (aggregation)
            {
                case "Sum":
                    aggregateField = "SUM(" + field + ")";
                    break;
                case "Avg":
                    aggregateField = "AVG(" + field + ")";
                    break;
                case "Min":
                    aggregateField = "MIN(" + field + ")";
                    break;
                case "Max":
                    aggregateField = "MAX(" + field + ")";
                    break;
                case "Count":
                    aggregateField = "COUNT(" + field + ")";
                    break;
                case "StDev":
                    aggregateField = "STDEV(" + field + ")";
                    break;
                case "StDevP":
                    aggregateField = "STDEVP(" + field + ")";
                    break;
                case "Var":
                    aggregateField = "VAR(" + field + ")";
                    break;
                case "VarP":
                    aggregateField = "VARP(" + field + ")";
                    break;
                case "SumDistinct":
                    aggregateField = "SUM(DISTINCT " + field + ")";
                    break;

                case "AvgDistinct":
                    aggregateField = "AVG(DISTINCT " + field + ")";
                    break;

                case "MinDistinct":
                    aggregateField = "MIN(DISTINCT " + field + ")";
                    break;
                case "MaxDistinct":
                    aggregateField = "MAX(DISTINCT " + field + ")";
                    break;

                case "CountDistinct":
                    aggregateField = "COUNT(DISTINCT " + field + ")";
                    break;

                default:
                    aggregateField = field;
                    break;
            }
            return aggregateField;
        }

        /// <summary>
        /// Finds the first other expression referenced as [Name], with case ignored, and replaces
        /// every occurrence with its QueryExp in parentheses. It then recurses on the new text to
        /// expand nested references and returns. The expression's own name is skipped. Example:
        /// Total = "[Price]*[Qty]" and Tax = "[Total]*0.1" expand Tax to "([Price]*[Qty])*0.1".
        /// </summary>
        private string GetHierarchyExp(string name, string expression, List<BoldReports.Data.Expression> expr)
        {
            if (expr != null && expr.Any())
            {
                for (int intCol = 0; intCol < expr.Count; intCol++)
                {
                    if (expr[intCol].Name != name)
                    {
                        string Name = "[" + expr[intCol].Name + "]";
                        string expStr = expr[intCol].QueryExp;
                        if (expression.IndexOf(Name, StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            expression = this.ReplaceIgnoreCase(expression, Name, "(" + expStr + ")");
                            expression = this.GetHierarchyExp(name, expression, expr);
                            return expression;
                        }
                    }
                }
            }
            return expression;
        }

        /// <summary>
        /// Returns the name of the first entry whose type is DataBase, or empty when none exists.
        /// Callers place it in the schema position of bracketed names.
        /// </summary>
        private string GetSchemaName(List<BoldReports.Data.TableInfo> tableInfo)
        {
            for (int index = 0; index < tableInfo.Count; index++)
            {
                if (tableInfo[index].SchemaTypes == BoldReports.Data.SchemaTypes.DataBase)
                {
                    return tableInfo[index].Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first entry typed as Table, View or Procedure, or empty when none exists.
        /// </summary>
        private string GetTableName(List<BoldReports.Data.TableInfo> tableInfo)
        {
            for (int index = 0; index < tableInfo.Count; index++)
            {
                if (tableInfo[index].SchemaTypes == BoldReports.Data.SchemaTypes.Table || tableInfo[index].SchemaTypes == BoldReports.Data.SchemaTypes.View || tableInfo[index].SchemaTypes == BoldReports.Data.SchemaTypes.Procedure)
                {
                    return tableInfo[index].Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Any value that is not FullOuter, LeftOuter or RightOuter maps to Inner. The caller
        /// upper-cases the result before adding " JOIN ".
        /// </summary>
        private string GetJoinType(BoldReports.Data.JoinType joinType)
        {
            if (joinType == BoldReports.Data.JoinType.FullOuter)
            {
                return "Full Outer";
            }
            else if (joinType == BoldReports.Data.JoinType.LeftOuter)
            {
                return "Left Outer";
            }
            else if (joinType == BoldReports.Data.JoinType.RightOuter)
            {
                return "Right Outer";
            }
            else
            {
                return "Inner";
            }
        }

        /// <summary>
        /// Join conditions accept only these four comparisons. "&lt;", "&gt;" and "&lt;&gt;" are
        /// rejected along with anything else.
        /// </summary>
        private string GetValidOperator(string operatorType)
        {
            var validOperators = new HashSet<string> { "=", "!=", ">=", "<=", };
            if (validOperators.Contains(operatorType))
            {
                return operatorType;
            }
            throw new Exception(string.Format("Invalid Operator Type: {0}", operatorType));
        }
    }
}
