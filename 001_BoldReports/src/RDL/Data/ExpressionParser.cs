/*
 * Rewrites a function-call expression into SQL text that uses functions such as DATEADD, GETDATE,
 * ISNULL and SUBSTRING. Calls are found by name, their arguments are split at top-level commas,
 * and each call is rebuilt in SQL form. Four phases run in a fixed order over the shared
 * expression field: date, number, string, then conditional. Phases do not write SQL names
 * directly. Each writes a random placeholder code and records the real name or text in
 * revfnctions, so a later phase cannot match a name an earlier one emitted. ParseExpression swaps
 * the codes for their values at the end.
 */
using BoldReports.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Each private field below carries JsonProperty, so Json.NET includes it when this object is
    /// serialized.
    /// </summary>
    [JsonObject]
    internal class ExpressionParser
    {
        /// <summary>
        /// Target dialect. ParseExpression always sets it to "SQL", and every SQL-specific branch
        /// below tests for that value.
        /// </summary>
        [JsonProperty]
        private string provider;

        /// <summary>
        /// The working text that each phase rewrites in place. It holds placeholder codes until
        /// ParseExpression's final replacement loop.
        /// </summary>
        [JsonProperty]
        private string expression;

        /// <summary>
        /// Maps each placeholder code to the text it stands for. For rewritten calls that text is
        /// an upper-case SQL function name. For if, isnull and isnotnull it is a whole CASE
        /// expression. Entries are added as the phases run, and the final loop depends on that
        /// order.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, string> revfnctions;

        /// <summary>
        /// Argument-count messages from the last parse. A call with wrong arguments is still
        /// rewritten, with empty or partial argument text.
        /// </summary>
        [JsonProperty]
        private List<string> expErrors;

        /// <summary>
        /// Source of the characters in every placeholder code that GetExpCode makes for this
        /// instance.
        /// </summary>
        [JsonProperty]
        private Random random;

        /// <summary>
        /// Starts with empty state, so GetParsorErrors returns an empty list before any parse.
        /// </summary>
        public ExpressionParser()
        {
            this.revfnctions = new Dictionary<string, string>();
            expErrors = new List<string>();
            random = new Random();
        }

        /// <summary>
        /// Resets the expression, provider, errors and codes, so one instance can be reused without
        /// results carrying over between calls. Phase order matters because each phase sees earlier
        /// phases' placeholders, never their SQL names. The conditional phase runs last so its CASE
        /// text can wrap calls that are already rewritten.
        /// </summary>
        public string ParseExpression(string exp)
        {
            expression = exp;
            provider = "SQL";
            expErrors = new List<string>();
            this.revfnctions = new Dictionary<string, string>();

            //Date expression
            ParseDateExp();

            //Number expression
            ParseNumExp();

            //String expression
            ParseStrExp();

            //Conditional expression
            ParseCondExp();

            // Reversing replaces later-added codes first. A CASE value can contain codes from
            // earlier phases or from a nested conditional handled before it, so it must be
            // inserted before those codes are resolved. Example: if(abs(x) > 1, 'a', 'b') becomes
            // @K2@, whose value is CASE WHEN @K1@(x) > 1 .... Replacing @K2@ first and then @K1@
            // with ABS gives CASE WHEN ABS(x) > 1 THEN 'a' ELSE 'b' END. This relies on the
            // dictionary enumerating entries in the order they were added.
            foreach (KeyValuePair<string, string> pair in this.revfnctions.Reverse())
            {
                // The shown code stores only non-null values, some of them empty. An empty value
                // removes the code from the text, while a null value would leave the code in
                // place.
                if (pair.Value != null)
                {
                    expression = expression.Replace(pair.Key, pair.Value);
                }
            }

            return expression;
        }

        /// <summary>
        /// Returns the list from the most recent ParseExpression. Each parse creates a new list, so
        /// a reference taken earlier keeps the older messages.
        /// </summary>
        public List<string> GetParsorErrors()
        {
            return expErrors;
        }

        #region Number Expression
        /// <summary>
        /// Handles one function name per pass; the Contains test is case-insensitive, so ABS( and
        /// abs( both match. asin, acos and atan are rewritten before sin, cos and tan. By the later
        /// passes the outer names are placeholders, so "sin(" is never found inside "asin(".
        /// </summary>
        private void ParseNumExp()
        {
            if (expression.Contains("abs(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "abs(");
            }
            if (expression.Contains("acos", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "acos(");
            }
            if (expression.Contains("asin(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "asin(");
            }
            if (expression.Contains("atan(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "atan(");
            }
            if (expression.Contains("cos(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "cos(");
            }
            if (expression.Contains("degrees(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "degrees(");
            }
            if (expression.Contains("exp(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "exp(");
            }
            if (expression.Contains("log(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "log(");
            }
            if (expression.Contains("pi(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "pi(");
            }
            if (expression.Contains("power(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "power(");
            }
            if (expression.Contains("radians(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "radians(");
            }
            if (expression.Contains("round(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "round(");
            }
            if (expression.Contains("sign(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "sign(");
            }
            if (expression.Contains("sin(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "sin(");
            }
            if (expression.Contains("sqrt(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "sqrt(");
            }
            if (expression.Contains("tan(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseNumberExp(expression, "tan(");
            }
        }
        /// <summary>
        /// Rewrites every call of func, rightmost first. Trace for "abs(x)+1": keyIndex is 0 and
        /// startIndex is 4. GetFunctionEndIndex returns 6, one past the closing parenthesis, so the
        /// argument text has length 6-4-1 = 1 and gives ["x"]. The result is the code + "(x)" +
        /// "+1". The rewritten text no longer contains "abs(", so the loop ends when no call is
        /// left. For abs(abs(x)), LastIndexOf finds the inner call first.
        /// </summary>
        private string ParseNumberExp(string stringExpression, string func)
        {
            // One code serves every call of this function in the expression, since all of them map
            // to the same SQL name.
            string expCode = GetExpCode();
            string funcName = TrimEnd(func, "(");
            int keyIndex = 0;

            string expString = stringExpression;

            // Records the SQL name now. The text itself only receives the code, which
            // ParseExpression resolves at the end.
            UpdateKeyVal(expCode, UpdateNumberFunc(funcName).ToUpper());

            do
            {
                // Searches the lower-cased copy but cuts the original text at the index found, so
                // arguments and surrounding text keep their case.
                keyIndex = expString.ToLower().LastIndexOf(func);

                if (keyIndex != -1)
                {
                    int startIndex = keyIndex + func.Length;

                    int endIndex = GetFunctionEndIndex(startIndex, expString);

                    // The third argument is a length: the text between the opening parenthesis and
                    // its matching closing one, excluding both.
                    List<string> parameters = GetParameters(expString, startIndex, endIndex - startIndex - 1);

                    string frontExp = expString.Substring(0, keyIndex) + expCode + "(";

                    string paramExp = string.Empty;

                    if (this.provider == "SQL")
                    {
                        paramExp = GetSQLNumberExp(funcName, parameters);
                    }
                    string endExpression = ")" + expString.Substring(endIndex);

                    expString = frontExp + paramExp + endExpression;
                }
            } while (keyIndex != -1);

            return expString;
        }
        /// <summary>
        /// Returns the name unchanged, so the SQL name is the input upper-cased by the caller; for
        /// example, power becomes POWER.
        /// </summary>
        private string UpdateNumberFunc(string funcName)
        {
            return funcName;
        }

        /// <summary>
        /// Builds the argument text placed inside the rewritten call and checks the argument count.
        /// On a wrong count it records a message and returns an empty string, so the call becomes
        /// NAME() and parsing continues. A name not in the switch also gives an empty string.
        /// </summary>
        private string GetSQLNumberExp(string funcName, List<string> parameters)
        {
            string paramExp = string.Empty;
            switch (funcName)
            {
                case "abs":
                case "acos":
                case "asin":
                case "atan":
                case "cos":
                case "degrees":
                case "exp":
                case "log":
                case "radians":
                case "sign":
                case "sin":
                case "sqrt":
                case "tan":
                    if (parameters != null && parameters.Count == 1)
                    {
                        paramExp += parameters[0];
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    }
                    break;
                // pi takes no arguments. GetParameters returns null for pi(), so only a non-empty
                // argument list is an error, and the output is PI() in either case.
                case "pi":
                    if (parameters != null && parameters.Count > 0)
                    {
                        this.expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    }
                    break;
                case "power":
                    if (parameters != null && parameters.Count == 2)
                    {
                        paramExp += parameters[0] + "," + parameters[1];
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    }
                    break;
                // round(x) becomes ROUND(x,0), with 0 added as the second argument. round(x,2)
                // fails the first test and reaches the two-argument branch, giving ROUND(x,2). Any
                // other count is an error and leaves ROUND().
                case "round":
                    if (parameters != null && parameters.Count == 1)
                    {
                        paramExp += parameters[0];
                        if (provider == "SQL")
                        {
                            paramExp += ",0";
                        }
                    }
                    else if (parameters != null && (parameters.Count == 1 || parameters.Count == 2))
                    {
                        paramExp += parameters[0] + "," + parameters[1];
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    }
                    break;
            }
            return paramExp;
        }
        #endregion

        #region Date Expression
        /// <summary>
        /// Runs only for the SQL provider. today is handled before day because "day(" occurs inside
        /// "today("; after today's pass that text is a placeholder, so the day pass cannot match
        /// it.
        /// </summary>
        private void ParseDateExp()
        {
            if (provider == "SQL")
            {
                if (expression.Contains("dateadd(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "dateadd(");
                }
                if (expression.Contains("datesub(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "datesub(");
                }
                if (expression.Contains("datename(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "datename(");
                }
                if (expression.Contains("datepart(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "datepart(");
                }
                if (expression.Contains("datediff(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "datediff(");
                }
                if (expression.Contains("today(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "today(");
                }
                if (expression.Contains("day(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "day(");
                }
                if (expression.Contains("hour(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "hour(");
                }
                if (expression.Contains("minute(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "minute(");
                }
                if (expression.Contains("week(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "week(");
                }
                if (expression.Contains("month(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "month(");
                }
                if (expression.Contains("now(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "now(");
                }
                if (expression.Contains("year(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLDateExp(expression, "year(");
                }
            }
        }
        private string ParseSQLDateExp(string stringExpression, string func)
        {
            string expCode = GetExpCode();
            string funcName = TrimEnd(func, "(");
            int keyIndex = 0;

            string expString = stringExpression;

            // Several names share one SQL function. datesub maps to DATEADD, and week, hour and
            // minute map to DATEPART.
            UpdateKeyVal(expCode, UpdateDateFunc(funcName).ToUpper());
            do
            {
                keyIndex = expString.ToLower().LastIndexOf(func);
                if (keyIndex != -1)
                {
                    int startIndex = keyIndex + func.Length;

                    int endIndex = GetFunctionEndIndex(startIndex, expString);

                    List<string> parameters = GetParameters(expString, startIndex, endIndex - startIndex - 1);

                    string frontExp = funcName == "today" ? expString.Substring(0, keyIndex) + expCode : expString.Substring(0, keyIndex) + expCode + "(";

                    string paramExp = GetSQLDateExp(funcName, parameters);

                    string endExpression = funcName == "today" ? expString.Substring(endIndex) : ")" + expString.Substring(endIndex);

                    expString = frontExp + paramExp + endExpression;

                }
            } while (keyIndex != -1);
            return expString;
        }
        /// <summary>
        /// Gives the SQL name for each date function. now becomes GETDATE, and GetSQLDateExp has no
        /// case for now, so now() turns into GETDATE() with an empty argument list.
        /// </summary>
        private string UpdateDateFunc(string funcName)
        {
            string updatedValue = string.Empty;
            switch (funcName)
            {
                case "dateadd":
                case "datesub":
                    updatedValue = "dateadd";
                    break;
                case "datediff":
                case "daydiff":
                    updatedValue = "datediff";
                    break;
                case "now":
                    updatedValue = "getdate";
                    break;
                case "week":
                case "hour":
                case "minute":
                case "datepart":
                    updatedValue = "datepart";
                    break;
                case "day":
                case "month":
                case "year":
                case "datename":
                    updatedValue = funcName;
                    break;
                case "today":
                    // This value is a whole expression rather than a function name, which is why
                    // ParseSQLDateExp writes no parentheses around today's code.
                    updatedValue = "CAST(GETDATE() AS DATE)";
                    break;
            }
            return updatedValue;
        }
        /// <summary>
        /// dateadd, datesub and datediff need three arguments: part, amount and date. datesub(day,
        /// 3, d) becomes DATEADD(day, -(3), d). Wrapping the amount in parentheses makes the minus
        /// apply to all of it, so a+b gives -(a+b) rather than -a+b.
        /// </summary>
        private string GetSQLDateExp(string funcName, List<string> parameters)
        {
            string paramExp = string.Empty;
            switch (funcName)
            {
                case "dateadd":
                case "datesub":
                case "datediff":
                    if (parameters != null && parameters.Count == 3)
                    {
                        string negate = funcName == "datesub" ? "-" : "";
                        paramExp += parameters[0] + ", " + negate + "(" + parameters[1] + "), " + parameters[2];
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    }
                    break;
                case "week":
                case "hour":
                case "minute":
                    if (parameters != null && parameters.Count == 1)
                    {
                        // week(d), hour(d) and minute(d) become DATEPART(WEEK,d), DATEPART(HOUR,d)
                        // and DATEPART(MINUTE,d). The part name goes in front of the single
                        // argument.
                        paramExp += funcName.ToUpper() + "," + parameters[0];
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    }
                    break;
                case "datename":
                case "datepart":
                    if (parameters != null && parameters.Count == 2)
                    {
                        paramExp += parameters[0] + "," + parameters[1];
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    }
                    break;
                case "day":
                case "month":
                case "year":
                    if (parameters != null && parameters.Count == 1)
                    {
                        paramExp += parameters[0];
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    }
                    break;
            }
            return paramExp;
        }
        #endregion

        #region Conditional Expression
        /// <summary>
        /// Runs last among the phases and only for SQL. ifnull is rewritten first, and its output
        /// name ISNULL exists only as a placeholder during this phase, so the isnull pass cannot
        /// mistake it for an isnull call.
        /// </summary>
        private void ParseCondExp()
        {
            if (provider == "SQL")
            {
                if (expression.Contains("ifnull(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLCondExp(expression, "ifnull(");
                }
                if (expression.Contains("if(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLCondExp(expression, "if(");
                }
                if (expression.Contains("isnull(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLCondExp(expression, "isnull(");
                }
                if (expression.Contains("isnotnull(", StringComparison.OrdinalIgnoreCase))
                {
                    expression = ParseSQLCondExp(expression, "isnotnull(");
                }
            }
        }
        /// <summary>
        /// ifnull becomes an ISNULL call. if, isnull and isnotnull become CASE expressions instead:
        /// the whole call, from name through closing parenthesis, is replaced by a code whose value
        /// is the full CASE text.
        /// </summary>
        private string ParseSQLCondExp(string stringExpression, string func)
        {

            string funcName = TrimEnd(func, "(");
            int keyIndex = 0;

            string expString = stringExpression;

            if (funcName == "ifnull")
            {
                expString = ParseSQLIFNullExp(stringExpression, func);
            }
            else
            {
                do
                {
                    keyIndex = expString.ToLower().LastIndexOf(func);
                    if (keyIndex != -1)
                    {
                        // A fresh code is made for each call, because each call's CASE text
                        // differs. Sharing one code would make every call resolve to the last text
                        // stored.
                        string expCode = GetExpCode();

                        int startIndex = keyIndex + func.Length;

                        int endIndex = GetFunctionEndIndex(startIndex, expString);

                        List<string> parameters = GetParameters(expString, startIndex, endIndex - startIndex - 1);

                        string frontExp = expString.Substring(0, keyIndex) + expCode;

                        string endExpression = expString.Substring(endIndex);

                        // The value is stored, not placed in the text. Nesting works because the
                        // inner call is found first, so it is already a code inside the outer
                        // call's arguments. ParseExpression then resolves the outer code before
                        // the inner one.
                        this.revfnctions[expCode] = GetSQLCondExp(funcName, parameters);

                        expString = frontExp + endExpression;
                    }
                } while (keyIndex != -1);
            }
            return expString;
        }
        /// <summary>
        /// ifnull(a, b) becomes ISNULL(a, b) through the same loop as the other name rewrites. One
        /// code serves all ifnull calls.
        /// </summary>
        private string ParseSQLIFNullExp(string stringExpression, string func)
        {
            string expCode = GetExpCode();
            string funcName = TrimEnd(func, "(");
            int keyIndex = 0;

            string expString = stringExpression;

            UpdateKeyVal(expCode, "ISNULL");
            do
            {
                keyIndex = expString.ToLower().LastIndexOf(func);
                if (keyIndex != -1)
                {
                    int startIndex = keyIndex + func.Length;

                    int endIndex = GetFunctionEndIndex(startIndex, expString);

                    List<string> parameters = GetParameters(expString, startIndex, endIndex - startIndex - 1);

                    string frontExp = expString.Substring(0, keyIndex) + expCode + "(";

                    string paramExp = GetSQLCondExp(funcName, parameters);

                    string endExpression = ")" + expString.Substring(endIndex);

                    expString = frontExp + paramExp + endExpression;

                }
            } while (keyIndex != -1);

            return expString;
        }
        /// <summary>
        /// Returns the replacement text. For if, isnull and isnotnull this is a complete CASE
        /// expression with a space at each end; for ifnull it is only the argument list. isnull(x)
        /// gives CASE WHEN x IS NULL THEN 'true' ELSE 'false' END, which yields the strings 'true'
        /// or 'false'.
        /// </summary>
        private string GetSQLCondExp(string funcName, List<string> parameters)
        {
            string paramExp = string.Empty;
            switch (funcName)
            {
                case "if":
                    if (parameters != null && parameters.Count == 3)
                    {
                        // if(a > 1, 'y', 'n') becomes CASE WHEN a > 1 THEN  'y' ELSE  'n' END.
                        // Arguments are not trimmed, so the spaces after the commas stay.
                        paramExp = paramExp + " CASE WHEN " + parameters[0] + " THEN " + parameters[1] + " ELSE " + parameters[2] + " END ";
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    }
                    break;
                case "ifnull":
                    if (parameters != null && parameters.Count == 2)
                    {
                        paramExp = paramExp + parameters[0] + "," + parameters[1];
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    }
                    break;
                case "isnull":
                    if (parameters != null && parameters.Count == 1)
                    {
                        paramExp = paramExp + " CASE WHEN " + parameters[0] + " IS NULL THEN 'true' ELSE 'false' END ";
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    }
                    break;
                case "isnotnull":
                    if (parameters != null && parameters.Count == 1)
                    {
                        paramExp = paramExp + " CASE WHEN " + parameters[0] + " IS NULL THEN 'false' ELSE 'true' END ";
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    }
                    break;
            }
            return paramExp;
        }
        #endregion

        #region String Expression

        /// <summary>
        /// Turns the pattern argument of contains, startswith or endswith into a LIKE pattern. A
        /// quoted, non-empty literal gets % signs inside its quotes: 'ab' gives '%ab%' for
        /// contains, 'ab%' for startswith and '%ab' for endswith. Any other argument, such as a
        /// column or an empty literal, is wrapped by string concatenation for contains and
        /// endswith. For startswith it is returned trimmed but otherwise unchanged.
        /// </summary>
        private string CustomizeSingleQuoteValues(string funcName, string paramStr)
        {
            string updatedValue = paramStr;
            string value = string.Empty;
            string result = null;
            updatedValue = updatedValue.Trim();
            if (IsSingleQuotedLiteral(updatedValue))
            {
                // The inner text is kept as written, including doubled quotes and backslashes.
                value = updatedValue.Substring(1, updatedValue.Length - 2);
            }

            // An empty literal '' leaves value empty, so it falls through to the non-literal
            // branches below.
            if (value.Length > 0)
            {
                switch (funcName)
                {
                    case "contains":
                        result = "'%" + value + "%'";
                        break;
                    case "startswith":
                        result = "'" + value + "%'";
                        break;
                    case "endswith":
                        result = "'%" + value + "'";
                        break;
                }
            }
            else if (funcName == "contains")
            {
                // contains(Name, City) builds '%' + (City) + '%'. The parentheses keep an
                // expression argument together under the + operators.
                result = "'%' + (" + updatedValue + ") + '%'";
            }
            else if (funcName == "endswith")
            {
                result = "'%' + (" + updatedValue + ")";
            }
            else
            {
                // Reached by startswith with a non-literal or empty argument, which gets no %
                // sign.
                result = updatedValue;
            }
            return result;
        }
        /// <summary>
        /// True only when the text is a single quoted string. It must start and end with a quote,
        /// and every quote inside must be preceded by a backslash or doubled. 'a''b' passes. 'a' +
        /// 'b' fails, because the quote after a is followed by a space.
        /// </summary>
        private bool IsSingleQuotedLiteral(string text)
        {
            if (text.Length < 2 || text[0] != '\'' || text[text.Length - 1] != '\'')
            {
                return false;
            }
            for (int i = 1; i < text.Length - 1; i++)
            {
                if (text[i] == '\'' && text[i - 1] != '\\')
                {
                    // The doubled partner must also lie before the closing quote, so the text's
                    // final quote is never taken as a partner.
                    if (i + 1 < text.Length - 1 && text[i + 1] == '\'')
                    {
                        i++;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Handles one string function per pass. contains, startswith and endswith become CASE ...
        /// LIKE tests. max and min lose their names and keep only parentheses. substr becomes
        /// SUBSTRING, and the other names keep their upper-cased names.
        /// </summary>
        private void ParseStrExp()
        {
            if (expression.Contains("char(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "char(");
            }
            if (expression.Contains("concat(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "concat(");
            }
            if (expression.Contains("contains(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "contains(");
            }
            if (expression.Contains("endswith(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "endswith(");
            }
            if (expression.Contains("left(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "left(");
            }
            if (expression.Contains("len(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "len(");
            }
            if (expression.Contains("lower(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "lower(");
            }
            if (expression.Contains("ltrim(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "ltrim(");
            }
            if (expression.Contains("max(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "max(");
            }
            if (expression.Contains("min(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "min(");
            }
            if (expression.Contains("right(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "right(");
            }
            if (expression.Contains("rtrim(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "rtrim(");
            }
            if (expression.Contains("startswith(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "startswith(");
            }
            if (expression.Contains("substr(", StringComparison.OrdinalIgnoreCase))
            {
                expression = ParseStringExp(expression, "substr(");
            }
        }
        /// <summary>
        /// For most names the call is rewritten as code(args). For max, min, startswith, endswith
        /// and contains, no code or wrapping parentheses are written; the call is replaced by the
        /// bare result of GetSQLStringExp. So contains(Name, 'ab') becomes CASE WHEN Name LIKE
        /// '%ab%' THEN 'true' ELSE 'false' END. max and min then get plain parentheses back, so
        /// max(x) becomes (x).
        /// </summary>
        private string ParseStringExp(string stringExpression, string func)
        {
            string expCode = GetExpCode();
            string funcName = TrimEnd(func, "(");
            int keyIndex = 0;

            string expString = stringExpression;
            bool isPointExp = true;

            // For the bare-result names, UpdateStringFunc gives an empty name. That entry is
            // recorded, but its code never appears in the text.
            UpdateKeyVal(expCode, UpdateStringFunc(funcName).ToUpper());
            do
            {
                keyIndex = expString.ToLower().LastIndexOf(func);
                if (keyIndex != -1)
                {
                    int startIndex = keyIndex + func.Length;

                    int endIndex = GetFunctionEndIndex(startIndex, expString);

                    List<string> parameters = GetParameters(expString, startIndex, endIndex - startIndex - 1);

                    if (funcName == "max" || funcName == "min" || funcName == "startswith" || funcName == "endswith" || funcName == "contains")
                    {
                        isPointExp = false;
                    }
                    string frontExp = expString.Substring(0, keyIndex) + (isPointExp ? expCode + "(" : "");

                    string paramExp = "";
                    if (this.provider == "SQL")
                    {
                        paramExp = GetSQLStringExp(funcName, parameters);
                    }
                    string endExpression = (isPointExp ? ")" : "") + expString.Substring(endIndex);

                    if (funcName == "max" || funcName == "min")
                    {
                        expString = frontExp + "(" + paramExp + ")" + endExpression;
                    }
                    else
                    {
                        expString = frontExp + paramExp + endExpression;
                    }
                }
            } while (keyIndex != -1);
            return expString;
        }
        /// <summary>
        /// substr becomes SUBSTRING. Names with no SQL call of their own give an empty string.
        /// Every other name is kept and upper-cased by the caller.
        /// </summary>
        private string UpdateStringFunc(string funcName)
        {
            string updatedVal = string.Empty;
            switch (funcName)
            {
                case "contains":
                case "endswith":
                case "startswith":
                case "max":
                case "min":
                    updatedVal = "";
                    break;
                case "substr":
                    updatedVal = "substring";
                    break;
                default:
                    updatedVal = funcName;
                    break;
            }
            return updatedVal;
        }
        /// <summary>
        /// Trims each argument, except the first argument of contains and endswith, which is used
        /// as written. On a wrong count it records a message and returns an empty string.
        /// </summary>
        private string GetSQLStringExp(string funcName, List<string> parameters)
        {
            string paramExp = string.Empty;
            switch (funcName)
            {
                case "char":
                case "len":
                case "lower":
                case "ltrim":
                case "rtrim":
                case "upper":
                case "max":
                case "min":
                    if (parameters != null && parameters.Count == 1)
                    {
                        paramExp += parameters[0].Trim();
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    }
                    break;
                case "left":
                case "right":
                    if (parameters != null && parameters.Count == 2)
                    {
                        paramExp = paramExp + parameters[0].Trim() + "," + parameters[1].Trim();
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    }
                    break;
                // concat needs at least two arguments and joins them with commas, so concat(a, b,
                // c) becomes CONCAT(a,b,c).
                case "concat":
                    bool isConcat = true;
                    if (parameters != null && parameters.Count > 1)
                    {
                        for (int i = 0; i < parameters.Count; i++)
                        {
                            if (i == parameters.Count - 1)
                            {
                                isConcat = false;
                            }
                            if (isConcat)
                            {
                                paramExp = paramExp + parameters[i].Trim() + ",";
                            }
                            else
                            {
                                paramExp += parameters[i].Trim();
                            }
                        }
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    }
                    break;
                case "contains":
                case "endswith":
                    if (parameters != null && parameters.Count == 2)
                    {
                        // Only the second argument becomes a pattern; the first is placed before
                        // LIKE untrimmed.
                        string paramVal = CustomizeSingleQuoteValues(funcName, parameters[1]);
                        paramExp = paramExp + "CASE WHEN " + parameters[0] + " LIKE " + paramVal + " THEN 'true' ELSE 'false' END";
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    }

                    break;

                case "startswith":
                    if (parameters != null && parameters.Count == 2)
                    {
                        // Both arguments pass through CustomizeSingleQuoteValues. A quoted first
                        // argument therefore also gains a trailing %, while a column name stays
                        // unchanged. startswith(Name, 'Jo') gives CASE WHEN Name LIKE 'Jo%' THEN
                        // 'true' ELSE 'false' END.
                        string paramVal1 = CustomizeSingleQuoteValues(funcName, parameters[0]);
                        string paramVal2 = CustomizeSingleQuoteValues(funcName, parameters[1]);

                        paramExp = paramExp + "CASE WHEN " + paramVal1 + " LIKE " + paramVal2 + " THEN 'true' ELSE 'false' END";
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    }
                    break;

                case "substr":
                    if (parameters != null && parameters.Count == 3)
                    {
                        paramExp = paramExp + parameters[0].Trim() + "," + parameters[1].Trim() + "," + parameters[2].Trim();
                    }
                    else
                    {
                        this.expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    }
                    break;
            }
            return paramExp;
        }
        #endregion

        #region Utility Method 
        /// <summary>
        /// Splits the argument text at commas that are outside quotes and outside nested
        /// parentheses. Arguments are returned untrimmed: "a, f(b,c), 'x,y'" gives "a", " f(b,c)"
        /// and " 'x,y'". Empty text gives null, which the builders treat as zero arguments.
        /// </summary>
        private List<string> GetParameters(string stringExpression, int startIndex, int endIndex)
        {
            // The parameter named endIndex is a length, as the callers compute it.
            string paramString = stringExpression.Substring(startIndex, endIndex);

            if (paramString.Length == 0)
            {
                return null;
            }

            int pranthesisCount = 0;

            bool isStr = false;

            int i = 0;
            int valStart = 0;

            List<string> parameters = new List<string>();

            for (; i < paramString.Length; i++)
            {
                //Ignoring pranthesis found inside quotes
                if (!isStr)
                {
                    if (paramString[i] == ')')
                    {
                        pranthesisCount -= 1;
                    }

                    if (paramString[i] == '(')
                    {
                        pranthesisCount += 1;
                    }
                }

                // A quote toggles string mode unless a backslash precedes it. A doubled quote
                // toggles twice, leaving the mode unchanged.
                if (paramString[i] == '\'')
                {
                    if (i > 0)
                    {
                        if (paramString[i - 1] != '\\')
                        {
                            isStr = !isStr;
                        }
                    }
                    else
                    {
                        isStr = !isStr;
                    }
                }

                //Ignoring comma found inside quotes or pranthesis
                if (!isStr && pranthesisCount == 0 && paramString[i] == ',')
                {
                    // Takes the text since the previous separating comma. valStart then moves past
                    // this comma.
                    parameters.Add(paramString.Substring(valStart, i - valStart));
                    valStart = i + 1;
                }
            }
            // The text after the last separating comma is always added, so "a," yields "a" and an
            // empty final argument.
            parameters.Add(paramString.Substring(valStart, i - valStart));
            return parameters;
        }
        /// <summary>
        /// Starts just after an opening parenthesis at depth 1 and walks forward until the depth
        /// reaches 0, ignoring parentheses inside quotes. Returns the index one past the matching
        /// closing parenthesis: for "f(g(x))" with startIndex 2 it returns 7.
        /// </summary>
        private int GetFunctionEndIndex(int startIndex, string stringExpression)
        {
            int index = startIndex;
            int pranthesisCount = 1;
            bool isStr = false;

            while (pranthesisCount > 0)
            {
                // A parenthesis that never closes throws here, which ends the whole
                // ParseExpression call. Argument-count problems, by contrast, are only recorded.
                if (index >= stringExpression.Length)
                {
                    throw new Exception("Invalid Expression");
                }
                //Ignoring pranthesis found inside quotes
                if (!isStr && stringExpression[index] == ')')
                {
                    pranthesisCount -= 1;
                }
                if (!isStr && stringExpression[index] == '(')
                {
                    pranthesisCount += 1;
                }

                if (stringExpression[index] == '\'')
                {
                    if (index > 0)
                    {
                        if (stringExpression[index - 1] != '\\')
                        {
                            isStr = !isStr;
                        }
                    }
                    else
                    {
                        isStr = !isStr;
                    }
                }
                index += 1;
            }
            return index;
        }
        /// <summary>
        /// Makes a placeholder of five random letters or digits between @ signs. Because the code
        /// ends with @, a code followed by ( can never match a search such as "sin(". The code also
        /// contains no character that GetParameters or GetFunctionEndIndex treats specially.
        /// </summary>
        private string GetExpCode()
        {
            string result = string.Empty;
            string keyChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            for (int i = 0; i < 5; i++)
            {
                result += keyChars[random.Next(keyChars.Length)];
            }
            return "@" + result + "@";
        }
        /// <summary>
        /// Cuts source at the last occurrence of find, so "dateadd(" gives "dateadd". A source that
        /// lacks find is returned unchanged.
        /// </summary>
        private string TrimEnd(string source, string find)
        {
            int index = source.LastIndexOf(find);
            if (index == -1)
            {
                return source;
            }
            // The index is taken on the untrimmed text, so callers pass names without leading
            // spaces, as every literal name here is.
            source = source.Trim().Substring(0, index);
            return source;
        }
        /// <summary>
        /// Adds the pair, or overwrites the value when the key is already present.
        /// </summary>
        private void UpdateKeyVal(string key, string val)
        {
            if (revfnctions.ContainsKey(key))
            {
                this.revfnctions[key] = val;
            }
            else
            {
                revfnctions.Add(key, val);
            }
        }
        #endregion
    }
}
