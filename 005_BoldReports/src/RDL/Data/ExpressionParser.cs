/*
 * Rewrites a report expression that uses generic function calls into SQL Server syntax, recording
 * argument-count problems as messages instead of stopping. ParseExpression runs four passes in a
 * fixed order over the shared expression field: dates, then numbers, then strings, then
 * conditions. Each pass finds every call of one function name, rightmost first, and locates its
 * arguments with GetFunctionEndIndex and GetParameters. It then replaces the name with a random
 * placeholder code whose final text is stored in revfnctions. The placeholders are swapped for
 * their SQL text only after all passes have run, so a rewritten name cannot be matched again by a
 * later search.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// The working text, placeholder map and error list are fields shared by all private passes,
    /// and ParseExpression resets them at the start of each call.
    /// </summary>
    [JsonObject]
    class ExpressionParser
    {
        /// <summary>
        /// Target dialect. ParseExpression always sets it to SQL, and the date pass, the condition
        /// pass and the SQL branches of the number and string passes run only for that value.
        /// </summary>
        [JsonProperty]
        private string provider;
        /// <summary>
        /// Working text that each pass reads and overwrites in turn. It still holds placeholder
        /// codes until ParseExpression expands them at the end.
        /// </summary>
        [JsonProperty]
        private string expression;
        [JsonProperty]
        private Dictionary<string, string> revfnctions;
        /// <summary>
        /// Messages for calls with the wrong number of arguments. A failing call is still
        /// rewritten, but with an empty argument list.
        /// </summary>
        [JsonProperty]
        private List<string> expErrors;
        /// <summary>
        /// Source of the five random characters in each placeholder code.
        /// </summary>
        [JsonProperty]
        private Random random;

        /// <summary>
        /// Creates the collections so that GetParsorErrors returns an empty list even before any
        /// parse.
        /// </summary>
        public ExpressionParser()
        {
            revfnctions = new Dictionary<string, string>();
            expErrors = new List<string>();
            random = new Random();
        }

        /// <summary>
        /// Returns the rewritten text. Each pass reads the text left by the previous one. Because
        /// the condition pass runs last, the CASE text it stores wraps arguments that the earlier
        /// passes have already rewritten. An unbalanced parenthesis makes GetFunctionEndIndex
        /// throw, and that exception leaves this method.
        /// </summary>
        public string ParseExpression(string exp)
        {
            this.expression = exp;
            this.provider = "SQL";
            // A new list and a new dictionary are made on every call, so a list obtained earlier
            // from GetParsorErrors keeps the errors of its own call.
            expErrors = new List<string>();
            revfnctions = new Dictionary<string, string>();
            ParseDateExp();
            ParseNumExp();
            ParseStrExp();
            ParseCondExp();
            // Entries are expanded in reverse. A later entry's value can contain an earlier code;
            // for example, the CASE text of an outer if can hold the code of an inner if.
            // Expanding the later entry first puts that inner code into the text before its own
            // replacement runs.
            foreach (KeyValuePair<string, string> pair in revfnctions.Reverse())
            {
                if (pair.Value != null)
                    this.expression = expression.Replace(pair.Key, pair.Value);
            }
            return expression;
        }

        /// <summary>
        /// Returns the live error list of the latest ParseExpression call. Argument-count problems
        /// are reported only through this list and are never thrown.
        /// </summary>
        public List<string> GetParsorErrors()
        {
            return this.expErrors;
        }

        /// <summary>
        /// Each name gets its own pass over the whole text. acos, asin and atan are handled before
        /// cos, sin and tan because the short names are substrings of the long ones. Once acos( has
        /// been replaced by a code, cos( no longer matches inside it.
        /// </summary>
        private void ParseNumExp()
        {
            if (this.expression.Contains("abs(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "abs(");
            if (this.expression.Contains("acos", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "acos(");
            if (this.expression.Contains("asin(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "asin(");
            if (this.expression.Contains("atan(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "atan(");
            if (this.expression.Contains("cos(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "cos(");
            if (this.expression.Contains("degrees(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "degrees(");
            if (this.expression.Contains("exp(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "exp(");
            if (this.expression.Contains("log(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "log(");
            if (this.expression.Contains("pi(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "pi(");
            if (this.expression.Contains("power(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "power(");
            if (this.expression.Contains("radians(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "radians(");
            if (this.expression.Contains("round(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "round(");
            if (this.expression.Contains("sign(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "sign(");
            if (this.expression.Contains("sin(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "sin(");
            if (this.expression.Contains("sqrt(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "sqrt(");
            if (this.expression.Contains("tan(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseNumberExp(this.expression, "tan(");
        }

        private string ParseNumberExp(string stringExpression, string func)
        {
            string keyVal = GetExpCode();
            string funcName = TrimEnd(func, "(");
            int funcIndex = 0;
            string expressionStr = stringExpression;
            UpdateKeyVal(keyVal, UpdateNumberFunc(funcName).ToUpper());
            do
            {
                // LastIndexOf finds the rightmost match, so a nested call of the same name is
                // rewritten before the call that encloses it. The loop ends when no match is left.
                // That always happens, because the inserted code ends in @ and so can never form
                // name( again.
                funcIndex = expressionStr.ToLower().LastIndexOf(func);
                if (funcIndex != -1)
                {
                    int startIndex = funcIndex + func.Length;
                    int endIndex = GetFunctionEndIndex(startIndex, expressionStr);
                    // The length passed here stops before the closing parenthesis at endIndex - 1,
                    // leaving only the text between the parentheses.
                    List<string> parameters = GetParameters(expressionStr, startIndex, endIndex - startIndex - 1);
                    string firstHalf = expressionStr.Substring(0, funcIndex) + keyVal + "(";
                    string parsedStr = string.Empty;
                    // endIndex already points past the original closing parenthesis, so a new one
                    // is added here.
                    string secondHalf = ")" + expressionStr.Substring(endIndex);
                    if (provider == "SQL")
                        parsedStr = GetSQLNumberExp(funcName, parameters);
                    expressionStr = firstHalf + parsedStr + secondHalf;
                }
            } while (funcIndex != -1);
            return expressionStr;
        }

        private string UpdateNumberFunc(string funcName)
        {
            return funcName;
        }

        /// <summary>
        /// Builds only the argument list that goes between the new parentheses; the SQL name itself
        /// comes from the placeholder. On a wrong count it records an error and returns an empty
        /// string, so both abs() and abs(a,b) become ABS().
        /// </summary>
        private string GetSQLNumberExp(string funcName, List<string> parameters)
        {
            string resultString = string.Empty;
            switch (funcName)
            {
                case "abs":
                case "cos":
                case "exp":
                case "log":
                case "sin":
                case "tan":
                case "acos":
                case "asin":
                case "atan":
                case "sign":
                case "sqrt":
                case "degrees":
                case "radians":
                    if (parameters != null && parameters.Count == 1)
                    {
                        resultString += parameters[0];
                    }
                    else
                        expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    break;
                case "power":
                    if (parameters != null && parameters.Count == 2)
                    {
                        resultString += parameters[0] + "," + parameters[1];
                    }
                    else
                        expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    break;
                // pi takes no arguments. An empty argument list reaches this point as null and
                // produces an empty string, so pi() becomes PI(). Any argument is recorded as an
                // error.
                case "pi":
                    if (parameters == null || parameters.Count <= 0)
                        break;
                    expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    break;
                // A single argument gets ,0 appended, so round(price) becomes ROUND(price,0). The
                // second test can only succeed for two arguments, since one argument is caught
                // above; two arguments pass through as ROUND(a,b).
                case "round":
                    if (parameters != null && parameters.Count == 1)
                    {
                        resultString += parameters[0];
                        if (provider == "SQL")
                            resultString += ",0";
                    }
                    else if (parameters != null && (parameters.Count == 1 || parameters.Count == 2))
                    {
                        resultString += parameters[0] + "," + parameters[1];
                    }
                    else
                        expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    break;
            }
            return resultString;
        }
        /// <summary>
        /// Runs only for the SQL provider. today( is handled before day( because day( is a
        /// substring of it and would otherwise match inside it.
        /// </summary>
        private void ParseDateExp()
        {
            if (provider == "SQL")
            {
                if (this.expression.Contains("dateadd(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "dateadd(");
                if (this.expression.Contains("datesub(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "datesub(");
                if (this.expression.Contains("datename(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "datename(");
                if (this.expression.Contains("datepart(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "datepart(");
                if (this.expression.Contains("datediff(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "datediff(");
                if (this.expression.Contains("today(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "today(");
                if (this.expression.Contains("day(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "day(");
                if (this.expression.Contains("hour(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "hour(");
                if (this.expression.Contains("minute(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "minute(");
                if (this.expression.Contains("week(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "week(");
                if (this.expression.Contains("month(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "month(");
                if (this.expression.Contains("now(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "now(");
                if (this.expression.Contains("year(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLDateExp(this.expression, "year(");
            }
        }


        /// <summary>
        /// Uses the same placeholder scheme as ParseNumberExp, with one exception. today gets no
        /// parentheses of its own, because its stored text is already the complete expression
        /// CAST(GETDATE() AS DATE), which is what today() becomes.
        /// </summary>
        private string ParseSQLDateExp(string stringExpression, string func)
        {
            string keyVal = GetExpCode();
            string funcName = TrimEnd(func, "(");
            int funcIndex = 0;
            string expressionStr = stringExpression;
            UpdateKeyVal(keyVal, UpdateDateFunc(funcName).ToUpper());
            do
            {
                funcIndex = expressionStr.ToLower().LastIndexOf(func);
                if (funcIndex != -1)
                {
                    int startIndex = funcIndex + func.Length;
                    int endIndex = GetFunctionEndIndex(startIndex, expressionStr);
                    List<string> parameters = GetParameters(expressionStr, startIndex, endIndex - startIndex - 1);
                    string firstHalf = funcName == "today" ? expressionStr.Substring(0, funcIndex) + keyVal : expressionStr.Substring(0, funcIndex) + keyVal + "(";
                    string parsedStr = GetSQLDateExp(funcName, parameters);
                    string secondHalf = funcName == "today" ? expressionStr.Substring(endIndex) : ")" + expressionStr.Substring(endIndex);
                    expressionStr = firstHalf + parsedStr + secondHalf;
                }
            } while (funcIndex != -1);
            return expressionStr;
        }

        /// <summary>
        /// Maps a generic date name to the SQL function that stands in for it. datesub becomes
        /// DATEADD with a negated amount, hour, minute and week become DATEPART, and now becomes
        /// GETDATE. Any name not listed maps to an empty string.
        /// </summary>
        private string UpdateDateFunc(string funcName)
        {
            string resultStr = string.Empty;
            switch (funcName)
            {
                case "dateadd":
                case "datesub":
                    resultStr = "dateadd";
                    break;
                case "datediff":
                case "daydiff":
                    resultStr = "datediff";
                    break;
                case "now":
                    resultStr = "getdate";
                    break;
                case "datepart":
                case "hour":
                case "minute":
                case "week":
                    resultStr = "datepart";
                    break;
                case "datename":
                case "day":
                case "month":
                case "year":
                    resultStr = funcName;
                    break;
                case "today":
                    resultStr = "CAST(GETDATE() AS DATE)";
                    break;
            }
            return resultStr;
        }

        /// <summary>
        /// Builds the argument list for the mapped function. Example: datesub(day,3,OrderDate)
        /// yields day, -3, OrderDate, giving DATEADD(day, -3, OrderDate), and hour(t) yields
        /// HOUR,t, giving DATEPART(HOUR,t). now and today have no case here and return an empty
        /// string, so now() becomes GETDATE().
        /// </summary>
        private string GetSQLDateExp(string funcName, List<string> parameters)
        {
            string resultString = string.Empty;
            switch (funcName)
            {
                case "dateadd":
                case "datesub":
                case "datediff":
                    if (parameters != null && parameters.Count == 3)
                    {
                        string special = funcName == "datesub" ? "-" : "";

                        resultString += parameters[0] + ", " + special + parameters[1] + ", " + parameters[2];
                    }
                    else
                        expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    break;
                case "week":
                case "hour":
                case "minute":
                    if (parameters != null && parameters.Count == 1)
                    {
                        resultString += funcName.ToUpper() + "," + parameters[0];
                    }
                    else
                        expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    break;
                case "datename":
                case "datepart":
                    if (parameters != null && parameters.Count == 2)
                    {
                        resultString += parameters[0] + "," + parameters[1];
                    }
                    else
                        expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    break;
                case "year":
                case "day":
                case "month":
                    if (parameters != null && parameters.Count == 1)
                    {
                        resultString += parameters[0];
                    }
                    else
                        expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    break;
            }
            return resultString;
        }

        /// <summary>
        /// Runs last among the passes and only for SQL. ifnull is turned into an ISNULL call, while
        /// if, isnull and isnotnull are turned into CASE expressions.
        /// </summary>
        private void ParseCondExp()
        {
            if (provider == "SQL")
            {
                if (this.expression.Contains("ifnull(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLCondExp(this.expression, "ifnull(");
                if (this.expression.Contains("if(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLCondExp(this.expression, "if(");
                if (this.expression.Contains("isnull(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLCondExp(this.expression, "isnull(");
                if (this.expression.Contains("isnotnull(", StringComparison.OrdinalIgnoreCase))
                    this.expression = ParseSQLCondExp(this.expression, "isnotnull(");
            }
        }

        private string ParseSQLCondExp(string stringExpression, string func)
        {
            string funcName = TrimEnd(func, "(");
            int funcIndex = 0;
            string expressionStr = stringExpression;
            if (funcName == "ifnull")
                expressionStr = ParseSQLIFNullExp(stringExpression, func);
            else
            {
                do
                {
                    funcIndex = expressionStr.ToLower().LastIndexOf(func);
                    if (funcIndex != -1)
                    {
                        // Each call needs its own code here, because each call's stored text
                        // differs, unlike the name-only codes used by the other passes.
                        string keyVal = GetExpCode();
                        int startIndex = funcIndex + func.Length;
                        int endIndex = GetFunctionEndIndex(startIndex, expressionStr);
                        List<string> parameters = GetParameters(expressionStr, startIndex, endIndex - startIndex - 1);
                        string firstHalf = expressionStr.Substring(0, funcIndex) + keyVal;
                        string secondHalf = expressionStr.Substring(endIndex);
                        this.revfnctions[keyVal] = GetSQLCondExp(funcName, parameters);
                        expressionStr = firstHalf + secondHalf;
                    }
                } while (funcIndex != -1);
            }
            return expressionStr;
        }

        /// <summary>
        /// Follows the name-replacing scheme of the other passes, with ISNULL as the fixed name, so
        /// ifnull(a,b) becomes ISNULL(a,b).
        /// </summary>
        private string ParseSQLIFNullExp(string stringExpression, string func)
        {
            string keyVal = GetExpCode();
            string funcName = TrimEnd(func, "(");
            int funcIndex = 0;
            string expressionStr = stringExpression;
            UpdateKeyVal(keyVal, "ISNULL");
            do
            {
                funcIndex = expressionStr.ToLower().LastIndexOf(func);
                if (funcIndex != -1)
                {
                    int startIndex = funcIndex + func.Length;
                    int endIndex = GetFunctionEndIndex(startIndex, expressionStr);
                    List<string> parameters = GetParameters(expressionStr, startIndex, endIndex - startIndex - 1);
                    string firstHalf = expressionStr.Substring(0, funcIndex) + keyVal + "(";
                    string parsedStr = GetSQLCondExp(funcName, parameters);
                    string secondHalf = ")" + expressionStr.Substring(endIndex);
                    expressionStr = firstHalf + parsedStr + secondHalf;
                }
            } while (funcIndex != -1);
            return expressionStr;
        }

        /// <summary>
        /// Returns CASE text, with a leading and a trailing space, for if, isnull and isnotnull,
        /// and the bare a,b list for ifnull. isnull(x) gives CASE WHEN x IS NULL THEN 'true' ELSE
        /// 'false' END, and isnotnull swaps the two strings. A wrong count records an error and
        /// returns an empty string.
        /// </summary>
        private string GetSQLCondExp(string funcName, List<string> parameters)
        {
            string resultString = string.Empty;
            switch (funcName)
            {
                case "if":
                    if (parameters != null && parameters.Count == 3)
                        resultString += " CASE WHEN " + parameters[0] + " THEN " + parameters[1] + " ELSE " + parameters[2] + " END ";
                    else
                        expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    break;
                case "ifnull":
                    if (parameters != null && parameters.Count == 2)
                        resultString += parameters[0] + "," + parameters[1];
                    else
                        expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    break;
                case "isnull":
                    if (parameters != null && parameters.Count == 1)
                        resultString += " CASE WHEN " + parameters[0] + " IS NULL THEN 'true' ELSE 'false' END ";
                    else
                        expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    break;
                case "isnotnull":
                    if (parameters != null && parameters.Count == 1)
                        resultString += " CASE WHEN " + parameters[0] + " IS NULL THEN 'false' ELSE 'true' END ";
                    else
                        expErrors.Add("Invalid Arguments in" + funcName + "Expression");
                    break;
            }
            return resultString;
        }

        /// <summary>
        /// Turns a quoted literal into a LIKE pattern: the argument is trimmed, every single quote
        /// is removed, and the rest is wrapped with % according to funcName. Example: " 'ab'" gives
        /// '%ab%' for contains, 'ab%' for startswith and '%ab' for endswith. Text with no quote, or
        /// with only quotes, is returned trimmed but otherwise unchanged. Any other funcName yields
        /// null.
        /// </summary>
        private string CustomizeSingleQuoteValues(string funcName, string paramStr)
        {
            string customizedVal = paramStr;
            string newStr = string.Empty;
            string conditionVal = null;
            customizedVal = customizedVal.Trim();
            if (customizedVal.Contains('\''))
            {
                for (int i = 0; i < customizedVal.Length; i++)
                {
                    if (customizedVal[i] != '\'')
                    {
                        newStr += customizedVal[i];
                    }
                }
            }
            if (newStr.Length > 0)
            {
                switch (funcName)
                {
                    case "contains":
                        conditionVal = "'%" + newStr + "%'";
                        break;
                    case "startswith":
                        conditionVal = "'" + newStr + "%'";
                        break;
                    case "endswith":
                        conditionVal = "'%" + newStr + "'";
                        break;
                }
            }
            else
                conditionVal = customizedVal;
            return conditionVal;
        }

        /// <summary>
        /// Unlike the date and condition passes, this pass has no provider check. The SQL argument
        /// text is still built only when provider is SQL.
        /// </summary>
        private void ParseStrExp()
        {
            if (this.expression.Contains("char(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "char(");
            if (this.expression.Contains("concat(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "concat(");
            if (this.expression.Contains("contains(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "contains(");
            if (this.expression.Contains("endswith(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "endswith(");
            if (this.expression.Contains("left(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "left(");
            if (this.expression.Contains("len(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "len(");
            if (this.expression.Contains("lower(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "lower(");
            if (this.expression.Contains("ltrim(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "ltrim(");
            if (this.expression.Contains("max(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "max(");
            if (this.expression.Contains("min(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "min(");
            if (this.expression.Contains("right(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "right(");
            if (this.expression.Contains("rtrim(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "rtrim(");
            if (this.expression.Contains("startswith(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "startswith(");
            if (this.expression.Contains("substr(", StringComparison.OrdinalIgnoreCase))
                this.expression = ParseStringExp(this.expression, "substr(");
        }

        /// <summary>
        /// contains, startswith, endswith, max and min get no code; each call is replaced by its
        /// rewritten arguments alone. For max and min those arguments keep a pair of parentheses,
        /// so max(x) becomes (x), and the three tests become bare CASE expressions. Every other
        /// name follows the code scheme, so substr(s,1,3) becomes SUBSTRING(s,1,3).
        /// </summary>
        private string ParseStringExp(string stringExpression, string func)
        {
            string keyVal = GetExpCode();
            string funcName = TrimEnd(func, "(");
            int funcIndex = 0;
            string expressionStr = stringExpression;
            bool isVariEntry = true;
            UpdateKeyVal(keyVal, UpdateStringFunc(funcName).ToUpper());
            do
            {
                funcIndex = expressionStr.ToLower().LastIndexOf(func);
                if (funcIndex != -1)
                {
                    int startIndex = funcIndex + func.Length;
                    int endIndex = GetFunctionEndIndex(startIndex, expressionStr);
                    List<string> parameters = GetParameters(expressionStr, startIndex, endIndex - startIndex - 1);
                    // funcName stays the same for the whole call, so once this flag is cleared it
                    // stays correct for every later match.
                    if (funcName == "max" || funcName == "min" || funcName == "startswith" || funcName == "endswith" || funcName == "contains")
                        isVariEntry = false;
                    string firstHalf = expressionStr.Substring(0, funcIndex) + (isVariEntry ? keyVal + "(" : "");
                    string parsedStr = "";
                    if (provider == "SQL")
                        parsedStr = GetSQLStringExp(funcName, parameters);
                    string secondHalf = (isVariEntry ? ")" : "") + expressionStr.Substring(endIndex);
                    if (funcName == "max" || funcName == "min")
                        expressionStr = firstHalf + "(" + parsedStr + ")" + secondHalf;
                    else
                        expressionStr = firstHalf + parsedStr + secondHalf;
                }
            } while (funcIndex != -1);
            return expressionStr;
        }

        /// <summary>
        /// The names that get no code map to an empty name; their code is registered but never
        /// inserted into the text. substr maps to substring, and every other name keeps its own.
        /// </summary>
        private string UpdateStringFunc(string funcName)
        {
            string resultString = string.Empty;
            switch (funcName)
            {
                case "contains":
                case "endswith":
                case "startswith":
                case "max":
                case "min":
                    resultString = "";
                    break;
                case "substr":
                    resultString = "substring";
                    break;
                default:
                    resultString = funcName;
                    break;
            }
            return resultString;
        }

        /// <summary>
        /// Builds arguments with surrounding whitespace trimmed, except for the LIKE tests, which
        /// build a whole CASE expression. Example: contains(Name, 'ab') gives CASE WHEN Name LIKE
        /// '%ab%' THEN 'true' ELSE 'false' END. startswith also passes its first argument through
        /// CustomizeSingleQuoteValues, so a quoted first argument gains a % as well.
        /// </summary>
        private string GetSQLStringExp(string funcName, List<string> parameters)
        {
            string resultString = string.Empty;
            switch (funcName)
            {
                case "min":
                case "max":
                case "char":
                case "lower":
                case "upper":
                case "ltrim":
                case "rtrim":
                case "len":
                    if (parameters != null && parameters.Count == 1)
                    {
                        resultString += parameters[0].Trim();
                    }
                    else
                        expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    break;
                case "left":
                case "right":
                    if (parameters != null && parameters.Count == 2)
                    {
                        resultString += parameters[0].Trim() + "," + parameters[1].Trim();
                    }
                    else
                        expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    break;
                // Needs at least two arguments. Every argument except the last is followed by a
                // comma, so concat(a, b, c) gives a,b,c and then CONCAT(a,b,c).
                case "concat":
                    bool isComma = true;
                    if (parameters != null && parameters.Count > 1)
                    {
                        for (int index = 0; index < parameters.Count; index++)
                        {
                            if (index == parameters.Count - 1)
                            {
                                isComma = false;
                            }
                            if (isComma)
                                resultString += parameters[index].Trim() + ",";
                            else
                                resultString += parameters[index].Trim();
                        }
                    }
                    else
                        expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    break;
                case "contains":
                case "endswith":
                    if (parameters != null && parameters.Count == 2)
                    {
                        string coditionVal = CustomizeSingleQuoteValues(funcName, parameters[1]);
                        resultString += "CASE WHEN " + parameters[0] + " LIKE " + coditionVal + " THEN 'true' ELSE 'false' END";
                    }
                    else
                        expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    break;
                case "startswith":
                    if (parameters != null && parameters.Count == 2)
                    {
                        string customizedVal = CustomizeSingleQuoteValues(funcName, parameters[0]);
                        string coditionVal = CustomizeSingleQuoteValues(funcName, parameters[1]);
                        resultString += "CASE WHEN " + customizedVal + " LIKE " + coditionVal + " THEN 'true' ELSE 'false' END";
                    }
                    else
                        expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    break;
                case "substr":
                    if (parameters != null && parameters.Count == 3)
                        resultString += parameters[0].Trim() + "," + parameters[1].Trim() + "," + parameters[2].Trim();
                    else
                        expErrors.Add("Invalid Arguments in " + funcName + " Expression");
                    break;
            }
            return resultString;
        }

        /// <summary>
        /// To get the parameters in the expression
        /// </summary>
        private List<string> GetParameters(string stringExpression, int startIndex, int endIndex)
        {
            // The third argument is a length, not an end index, and it covers the text between the
            // parentheses. Empty text, as in pi(), returns null rather than an empty list, and the
            // Get*Exp methods treat that null as zero arguments.
            string parameterStr = stringExpression.Substring(startIndex, endIndex);
            if (parameterStr.Length == 0)
            {
                return null;
            }
            int funcCount = 0;
            bool isEnclosed = false;
            int currentIndex = 0;
            int paramStartIndex = 0;
            List<string> paramList = new List<string>();
            // Splits on commas only at depth 0 and outside single quotes; a quote preceded by a
            // backslash does not toggle quoting. Example: a, f(b,c), 'x,y' gives a, " f(b,c)" and
            // " 'x,y'", with the leading spaces kept.
            for (; currentIndex < parameterStr.Length; currentIndex++)
            {
                if (!isEnclosed && parameterStr[currentIndex] == ')')
                {
                    funcCount--;
                }
                if (!isEnclosed && parameterStr[currentIndex] == '(')
                {
                    funcCount++;
                }

                if (parameterStr[currentIndex] == '\'')
                {
                    if (currentIndex == 0 || parameterStr[currentIndex - 1] != '\\')
                        isEnclosed = !isEnclosed;
                }
                if (!isEnclosed && funcCount == 0 && parameterStr[currentIndex] == ',')
                {
                    paramList.Add(parameterStr.Substring(paramStartIndex, currentIndex - paramStartIndex));
                    paramStartIndex = currentIndex + 1;
                }
            }
            // The last argument has no comma after it, so it is added here. A trailing comma
            // therefore yields a final empty argument.
            paramList.Add(parameterStr.Substring(paramStartIndex, currentIndex - paramStartIndex));
            return paramList;
        }

        /// <summary>
        /// To find the end index of a function expression
        /// </summary>
        private int GetFunctionEndIndex(int startIndex, string stringExpression)
        {
            // Starts at depth 1 to count the opening parenthesis already passed, and returns the
            // index one past the matching closing parenthesis. Parentheses inside single-quoted
            // text are ignored. Example: in abs(f(x)) with startIndex 4, the depth goes 2, 1, 0
            // and the result is 9, the length of the string.
            int funcIndex = startIndex;
            int openCount = 1;
            bool isEnclosed = false;
            while (openCount > 0)
            {
                // Running out of text before the depth reaches 0 means the call is unbalanced.
                // This exception is not caught anywhere inside this class.
                if (funcIndex >= stringExpression.Length)
                {
                    throw new Exception("Invalid Expression");
                }
                if (!isEnclosed && stringExpression[funcIndex] == ')')
                {
                    openCount--;
                }
                if (!isEnclosed && stringExpression[funcIndex] == '(')
                {
                    openCount++;
                }

                if (stringExpression[funcIndex] == '\'')
                {
                    if (funcIndex == 0 || stringExpression[funcIndex - 1] != '\\')
                        isEnclosed = !isEnclosed;
                }
                funcIndex++;
            }
            return funcIndex;
        }

        /// <summary>
        /// To generate a random string for unique key value
        /// </summary>
        private string GetExpCode()
        {
            // The @ marks keep a code from ending in a letter, so a code followed by ( can never
            // match a function name in a later search. Each of the five body characters has 62
            // possible values.
            string code = string.Empty;
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            for (int i = 0; i < 5; i++)
            {
                code += chars[random.Next(chars.Length)];
            }
            return "@" + code + "@";
        }

        /// <summary>
        /// Trim the text of given name
        /// </summary>
        private string TrimEnd(string source, string find)
        {
            // Cuts source at the last occurrence of find; for example, dateadd( with ( gives
            // dateadd. When there is no match, source is returned unchanged.
            int index = source.LastIndexOf(find);
            if (index == -1)
                return source;
            source = source.Trim().Substring(0, index);
            return source;
        }

        /// <summary>
        /// Update the dictionary
        /// </summary>
        private void UpdateKeyVal(string key, string val)
        {
            // Overwrites an existing key instead of throwing, as Dictionary.Add would on a
            // duplicate.
            if (revfnctions.ContainsKey(key))
            {
                revfnctions[key] = val;
            }
            else
                revfnctions.Add(key, val);
        }
    }

    [JsonObject]
    public static class StringExtensions
    {
        /// <summary>
        /// To check the value contains in the given expression
        /// </summary>
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            // Returns false for a null source instead of throwing. Otherwise it returns true when
            // IndexOf, using the given comparison, finds toCheck.
            if (source == null)
                return false;
            return source.IndexOf(toCheck, comp) >= 0;
        }
    }
}
