// Part of the SQL Server stand-in (see Program.cs): translates just enough T-SQL into PostgreSQL for the statements
// that SqlDataExtension, its query builder and SqlConnection.GetSchema send: [bracketed] names, N'' literals, TOP,
// a few functions, and the catalog (sys.sysdatabases, INFORMATION_SCHEMA views, sys.sp_columns_managed, foreign keys).
// Names are case-insensitive as in SQL Server's default collation: the PostgreSQL objects have lower-case names.
namespace SqlServer
{
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// T-SQL to PostgreSQL translation.
    /// </summary>
    internal static class TSql
    {
        private const string UserSchemas = "NOT IN ('pg_catalog', 'information_schema', 'pg_toast')";

        /// <summary>SQL Server's names of the PostgreSQL types in the catalog.</summary>
        private const string TypeNames = "CASE {0} WHEN 'character varying' THEN 'varchar' WHEN 'character' THEN 'char' WHEN 'text' THEN 'nvarchar' " +
            "WHEN 'integer' THEN 'int' WHEN 'numeric' THEN 'decimal' WHEN 'double precision' THEN 'float' WHEN 'boolean' THEN 'bit' " +
            "WHEN 'timestamp without time zone' THEN 'datetime2' WHEN 'timestamp with time zone' THEN 'datetime2' WHEN 'time without time zone' THEN 'time' " +
            "WHEN 'uuid' THEN 'uniqueidentifier' WHEN 'bytea' THEN 'varbinary' ELSE {0} END";

        private static readonly Dictionary<string, string> Catalog = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["sysdatabases"] = "(SELECT datname AS name, oid::int AS dbid FROM pg_database WHERE datallowconn AND NOT datistemplate)",
            ["information_schema.tables"] = "(SELECT TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE FROM information_schema.tables WHERE table_schema " + UserSchemas + ")",
            ["information_schema.views"] = "(SELECT TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, CHECK_OPTION, IS_UPDATABLE FROM information_schema.views WHERE table_schema " + UserSchemas + ")",
            ["information_schema.routines"] = "(SELECT r.SPECIFIC_CATALOG, r.SPECIFIC_SCHEMA, r.ROUTINE_NAME AS SPECIFIC_NAME, r.ROUTINE_CATALOG, r.ROUTINE_SCHEMA, r.ROUTINE_NAME, " +
                "CASE WHEN p.proretset THEN 'PROCEDURE' ELSE 'FUNCTION' END AS ROUTINE_TYPE, r.CREATED, r.LAST_ALTERED FROM information_schema.routines r " +
                "JOIN pg_proc p ON r.specific_name = p.proname || '_' || p.oid WHERE r.specific_schema " + UserSchemas + ")",
            ["information_schema.columns"] = "(SELECT TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, COLUMN_DEFAULT, IS_NULLABLE, " + string.Format(TypeNames, "data_type") +
                " AS DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, CHARACTER_OCTET_LENGTH, NUMERIC_PRECISION, NUMERIC_PRECISION_RADIX, NUMERIC_SCALE, DATETIME_PRECISION, " +
                "CHARACTER_SET_CATALOG, CHARACTER_SET_SCHEMA, CHARACTER_SET_NAME, COLLATION_CATALOG, false AS IS_SPARSE, false AS IS_COLUMN_SET, false AS IS_FILESTREAM " +
                "FROM information_schema.columns WHERE table_schema " + UserSchemas + ")",
            ["information_schema.parameters"] = "(SELECT p.SPECIFIC_CATALOG, p.SPECIFIC_SCHEMA, r.ROUTINE_NAME AS SPECIFIC_NAME, p.ORDINAL_POSITION, p.PARAMETER_MODE, p.IS_RESULT, p.AS_LOCATOR, " +
                "'@' || p.PARAMETER_NAME AS PARAMETER_NAME, " + string.Format(TypeNames, "p.data_type") + " AS DATA_TYPE, p.UDT_NAME AS USER_DEFINED_TYPE_NAME, " +
                "p.CHARACTER_MAXIMUM_LENGTH, p.CHARACTER_OCTET_LENGTH, p.COLLATION_CATALOG, p.COLLATION_SCHEMA, p.COLLATION_NAME, p.CHARACTER_SET_CATALOG, " +
                "p.CHARACTER_SET_SCHEMA, p.CHARACTER_SET_NAME, p.NUMERIC_PRECISION, p.NUMERIC_PRECISION_RADIX, p.NUMERIC_SCALE, p.DATETIME_PRECISION, p.INTERVAL_TYPE, " +
                "p.INTERVAL_PRECISION FROM information_schema.parameters p JOIN information_schema.routines r ON r.specific_schema = p.specific_schema " +
                "AND r.specific_name = p.specific_name WHERE p.specific_schema " + UserSchemas + ")",
            ["sys.tables"] = "(SELECT oid AS object_id, relnamespace AS schema_id, relname AS name FROM pg_class WHERE relkind IN ('r', 'p'))",
            ["sys.foreign_keys"] = "(SELECT oid AS object_id, connamespace AS schema_id, conrelid AS parent_object_id, confrelid AS referenced_object_id FROM pg_constraint WHERE contype = 'f')",
            ["sys.foreign_key_columns"] = "(SELECT c.oid AS constraint_object_id, c.conrelid AS parent_object_id, k.parent_column_id, c.confrelid AS referenced_object_id, " +
                "k.referenced_column_id FROM pg_constraint c CROSS JOIN LATERAL unnest(c.conkey, c.confkey) AS k (parent_column_id, referenced_column_id) WHERE c.contype = 'f')",
        };

        private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "where", "inner", "left", "right", "full", "cross", "join", "on", "order", "group", "union", "having" };

        private static readonly Dictionary<string, string> Functions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["LEN"] = "LENGTH", ["ISNULL"] = "COALESCE", ["STDEV"] = "STDDEV_SAMP", ["STDEVP"] = "STDDEV_POP", ["VAR"] = "VAR_SAMP", ["VARP"] = "VAR_POP",
        };

        /// <summary>
        /// Translates a T-SQL statement.
        /// </summary>
        /// <param name="sql">T-SQL statement</param>
        /// <returns>PostgreSQL statement</returns>
        internal static string Translate(string sql)
        {
            var literals = new List<string>();
            var code = new StringBuilder();
            for (int index = 0; index < sql.Length; index++)
            {
                char current = sql[index];
                if (current == '\'')
                {
                    int end = EndOf(sql, index, '\'');
                    code.Append('\u0001').Append(literals.Count).Append('\u0002');
                    literals.Add(sql.Substring(index, end - index + 1));
                    index = end;
                }
                else if (current == '[' || current == '"')
                {
                    char close = current == '[' ? ']' : '"';
                    int end = EndOf(sql, index, close);
                    string name = sql.Substring(index + 1, end - index - 1).Replace(new string(close, 2), close.ToString());
                    code.Append('"').Append(name.ToLowerInvariant().Replace("\"", "\"\"")).Append('"');
                    index = end;
                }
                else if (current == '-' && index + 1 < sql.Length && sql[index + 1] == '-')
                {
                    int end = sql.IndexOf('\n', index);
                    index = end < 0 ? sql.Length : end;
                    code.Append('\n');
                }
                else if (!((current == 'N' || current == 'n') && index + 1 < sql.Length && sql[index + 1] == '\'' && (index == 0 || !IsWord(sql[index - 1]))))
                {
                    code.Append(current);
                }
            }

            string text = code.ToString();
            Match columns = Regex.Match(text, @"^\s*EXEC(?:UTE)?\s+sys\.sp_columns_managed\s+(\S+)\s*,\s*(\S+)\s*,\s*(\S+)\s*,\s*(\S+)\s*,", RegexOptions.IgnoreCase);
            if (columns.Success)
            {
                text = "SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE " + string.Join(" AND ", new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME" }
                    .Select((column, index) => "(" + column + " = " + columns.Groups[index + 1].Value + " OR " + columns.Groups[index + 1].Value + " IS NULL)")) +
                    " ORDER BY TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, ORDINAL_POSITION";
            }

            text = Regex.Replace(text, @"\b(?:master\.(?:dbo)?\.|sys\.)(sysdatabases)\b|\b(information_schema\.(?:tables|views|routines|columns|parameters)|sys\.(?:tables|foreign_keys|foreign_key_columns))\b",
                match =>
                {
                    string name = (match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value).ToLowerInvariant();
                    Match alias = Regex.Match(text.Substring(match.Index + match.Length), @"^\s+(?:AS\s+)?(\w+)", RegexOptions.IgnoreCase);
                    return Catalog[name] + (alias.Success && !Keywords.Contains(alias.Groups[1].Value) ? string.Empty : " AS " + name.Split('.').Last());
                }, RegexOptions.IgnoreCase);
            // LEN becomes LENGTH, which counts the trailing spaces of a text value, while SQL
            // Server's LEN leaves them out; ISNULL becomes COALESCE, whose result type follows
            // both arguments rather than only the first, as in SQL Server.
            text = Regex.Replace(text, @"\b(LEN|ISNULL|STDEVP?|VARP?)\s*\(", match => Functions[match.Groups[1].Value] + "(", RegexOptions.IgnoreCase);
            // Only the first two CHARINDEX arguments are used: a third, the start position that
            // SQL Server accepts, is dropped, so the search always starts at the beginning.
            text = Call(text, "CHARINDEX", arguments => "STRPOS(" + arguments[1] + ", " + arguments[0] + ")");
            text = Call(text, "SCHEMA_NAME", arguments => "(SELECT nspname FROM pg_namespace WHERE oid = " + arguments[0] + ")");
            text = Call(text, "OBJECT_NAME", arguments => "(SELECT relname FROM pg_class WHERE oid = " + arguments[0] + ")");
            text = Call(text, "COL_NAME", arguments => "(SELECT attname FROM pg_attribute WHERE attrelid = " + arguments[0] + " AND attnum = " + arguments[1] + ")");
            text = Regex.Replace(text, "\\bAS\\s+\u0001(\\d+)\u0002", match => "AS \"" + literals[int.Parse(match.Groups[1].Value)].Trim('\'').Replace("''", "'").Replace("\"", "\"\"") + "\"", RegexOptions.IgnoreCase);
            // Only a TOP with a literal count right after the statement's leading SELECT (or
            // SELECT DISTINCT) becomes LIMIT; SQL Server also takes TOP in subqueries, with an
            // expression, with PERCENT or with WITH TIES, and those are sent on unchanged.
            Match top = Regex.Match(text, @"^\s*SELECT(\s+DISTINCT)?\s+TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                text = "SELECT" + top.Groups[1].Value + text.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
            }

            return Regex.Replace(text, "\u0001(\\d+)\u0002", match => literals[int.Parse(match.Groups[1].Value)]);
        }

        /// <summary>
        /// Gets the name of a result column as the statement writes it (PostgreSQL gives it in lower case).
        /// </summary>
        /// <param name="name">Name that PostgreSQL gave</param>
        /// <param name="sql">T-SQL statement</param>
        /// <param name="translated">Its translation</param>
        /// <returns>Name of the column</returns>
        internal static string ColumnName(string name, string sql, string translated)
        {
            // PostgreSQL names an unaliased expression ?column?, and this gives it an empty name
            // as SQL Server does; but a bare call such as COUNT(*) gets PostgreSQL's name for it,
            // or its spelling in the statement, where SQL Server would give no name.
            if (name == "?column?")
            {
                return string.Empty;
            }

            string pattern = @"(?<![\w@])" + Regex.Escape(name) + @"(?![\w'])";
            Match match = Regex.Match(Regex.Replace(sql, "'(?:[^']|'')*'", "''"), pattern, RegexOptions.IgnoreCase);
            match = match.Success ? match : Regex.Match(translated, pattern, RegexOptions.IgnoreCase);
            return match.Success ? match.Value : name;
        }

        /// <summary>
        /// Rewrites each call of a function, by its arguments.
        /// </summary>
        private static string Call(string text, string function, Func<string[], string> rewrite)
        {
            Match match;
            var call = new Regex(@"\b" + function + @"\s*\(", RegexOptions.IgnoreCase);
            while ((match = call.Match(text)).Success)
            {
                var arguments = new List<string>();
                int depth = 0, start = match.Index + match.Length, end = start;
                for (; end < text.Length; end++)
                {
                    if (depth == 0 && (text[end] == ',' || text[end] == ')'))
                    {
                        arguments.Add(text.Substring(start, end - start).Trim());
                        start = end + 1;
                        if (text[end] == ')')
                        {
                            break;
                        }
                    }
                    else
                    {
                        depth += text[end] == '(' ? 1 : text[end] == ')' ? -1 : 0;
                    }
                }

                text = text.Substring(0, match.Index) + rewrite(arguments.ToArray()) + text.Substring(Math.Min(end + 1, text.Length));
            }

            return text;
        }

        private static int EndOf(string sql, int start, char close)
        {
            int index = start + 1;
            while (index < sql.Length)
            {
                if (sql[index] == close)
                {
                    if (index + 1 < sql.Length && sql[index + 1] == close)
                    {
                        index += 2;
                        continue;
                    }

                    return index;
                }

                index++;
            }

            return sql.Length - 1;
        }

        private static bool IsWord(char value)
        {
            return char.IsLetterOrDigit(value) || value == '_' || value == '@' || value == '#';
        }
    }
}
