/*
 * Collects the regular expressions and placeholder tokens that pick out the pieces of a report
 * expression: numbers, strings, dates, time spans, parameter, field, variable and report-item
 * references, VB constants and operators. It also ranks binary operators by precedence and holds
 * them in a precedence-ordered queue. Every pattern is a static field built once when the type
 * initialises. Field initialisers run in textual order, so the placeholder operator fields must
 * stay above BinaryOpMatch, and BinaryOpMatch must stay above UnaryOp and BinaryOp, or the
 * concatenation would read nulls. BinaryOperator works out its Precedence when it is constructed,
 * and BinaryOperatorQueue hands operators back lowest precedence (tightest binding) first.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    ///  Holds the regular expressions used to recognise the tokens of an expression.
    /// </summary>
    [JsonObject]
    internal class ExpressionMatch
    {
        private const string NumericMatch = @"(?<![\w\b])[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?(?i)(f|r|ul|[d|s|i|l]$)?";
        private const string BoolMatch = @"true|false";
        private const string FunctionMatch = @"(?<Function>\w+)\s*\(";
        private const string ObjectMatch = @".(?<Member>\w+)\s*(?<TYPE>\(|\s*)";
        private const string CodeMatch = @"(?<Class>\w+\.)";
        private const string CodeFunMatch = @"(?i)Code\.(?<Name>\w+)\s*\(";
        private const string StringMatch = @"\""\""|\""(?<String>.*?[^\\])\""|""(?<String>.*?[^\\])""|“(?<String>.*?[^\\])”";
        private const string ParameterModelParameterMatch = @"(?i)Parameters!\s*(?<Parameter>\w+)\s*?(($)|(?i).(?<Data>Value|Label|Count|IsMultiValue))|(?i)Parameters!\s*(?<Parameter>\w+)\s*";
        private const string ReportItemsValidationMatch = @"(((?i)ReportItems!)\s*(?<ReportItems>\w+)\s*((?i).Value))|((?i)Me.Value)";
        private const string ParameterMatch = @"((?i)Parameters\s*)(?<Char>!|.|\s*)";
        private const string GlobalsMatch = @"((?i)Globals\s*)(?<Char>!|.|\s*)";
        private const string UsersMatch = @"((?i)User\s*)(?<Char>!|.|\s*)";
        private const string FieldInMatch = @"(?i)Fields!\s*(?<Field>\w+)\s*?(($)|(?i).)";
        private const string FieldMatch = @"((?i)Fields\s*)(?<Char>!|\s*)";
        private const string VariableMatch = @"((?i)Variables\s*)(?<Char>!|\s*)";
        private const string VariableNameMatch = @"((?i)Variables!)\s*(?<Name>\w+)";
        private const string ReportItemsMatch = @"(((?i)ReportItems!)\s*(?<ReportItems>\w+)\s*((?i).Value))";
        private const string EnumMatch = @"(?<Enum>(CompareMethod|DueDate|vbStrConv|FirstDayOfWeek|DateFormat|DateInterval|Constants|FirstWeekOfYear|ControlChars)).(?<Value>\w+)";
        private const string StrConvMatch = @"(?<Value>(vbuppercase|vblowercase|vbpropercase|vbwide|vbnarrow|vbkatakana|vbhiragana|vbsimplifiedchinese|vbtraditionalchinese|vblinguisticcasing|vbunicode|vbfromunicode))";
        private const string DatePresetMatch = @"DatePreset\.(?<Value>\w+(Month|Year|Quarter|Week|Day|Hour|Minute)|(Today|Yesterday|Tomorrow)$)";
        private const string ConstMatch = @"(?<Name>(TriState.True|TriState.False|TriState.UseDefault|Now|Nothing|Today))";
        private const string VbConstMatch = @"(?<Value>(vbBack|vbBinaryCompare|vbCrLf|vbCr|vbFalse|vbFirst(FourDays|FullWeek|Jan1)|
                                                vbFriday|vbGeneralDate|vbGet|vbLet|vbLf|vbLongDate|vbLongTime|vbMethod|vbMonday|vbNewLine|
                                                vbNullChar|vbNullString|vbObjectError|vbSaturday|vbSet|vbShortDate|vbShortTime|vbSunday|vbSystem|vbTab|vbTextCompare|
                                                vbThursday|vbTrue|vbTuesday|vbUseDefault|vbUseSystemDayOfWeek|vbUseSystem|vbVerticalTab|vbWednesday|vbAbort|vbAbortRetryIgnore|
                                                vbApplicationModal|vbCancel|vbCritical|vbDefaultButton1|vbDefaultButton2|vbDefaultButton3|vbExclamation|vbIgnore|vbInformation|vbMsgBoxHelp|vbMsgBoxRight|
                                                vbMsgBoxRtlReading|vbMsgBoxSetForeground|vbNo|vbOKCancel|vbOKOnly|vbOK|vbQuestion|vbRetry|vbRetryCancel|vbSystemModal|vbYesNo|vbYesNoCancel|vbYes|vbVolume|
                                                vbReadOnly|vbNormalNoFocus|vbNormalFocus|vbNormal|vbMinimizedNoFocus|vbMinimizedFocus|vbMaximizedFocus|vbHidden|vbHide|vbFormFeed|vbDirectory|vbArchive|vbEmpty|
                                                vbNull|vbInteger|vbLong|vbSingle|vbDouble|vbCurrency|vbDate|vbString|vbObject|vbBoolean|vbVariant|vbDecimal|vbByte|vbUserDefinedType|vbArray|Integer|GUID|Boolean|Byte|Char|Date|Double|Decimal|Long|Object|Short|Single|String))";
        /// <summary>
        /// Matches either a single backslash (the integer-division operator) or a run of word
        /// characters.
        /// </summary>
        private const string logicalMatch = @"\\|\w+";
        /// <summary>
        /// Optional days followed by a dot, then hours:minutes, then optional :seconds with
        /// optional .milliseconds; "1.02:30:15.250" gives Days=1, Hours=02, Minutes=30, Seconds=15,
        /// Milliseconds=250, while "5:07" gives only Hours and Minutes.
        /// </summary>
        private const string TimeSpanmatch = @"(?:(?<Days>\d+)\.|)(?<Hours>\d{1,2})\:(?<Minutes>\d{1,2})(?:\:(?<Seconds>\d{1,3})(?:\.(?<Milliseconds>\d{1,3})|)|)";
        private const string WhitSpaceMatch = @"\s+";

        /// <summary>
        /// These tokens are pasted unescaped into BinaryOpMatch, where "@" and digits match
        /// literally. Reassigning one after type initialisation changes what OperatorPrecedence
        /// compares against but not what BinaryOp matches, because that pattern is already built.
        /// </summary>
        [JsonProperty]
        internal static string AndOperator = "&&"; // non-regex
        [JsonProperty]
        internal static string OrOperator = "||"; // non-regex
        [JsonProperty]
        internal static string ModOperator = "%";  // non-regex
        [JsonProperty]
        internal static string LikeOperator = "@1"; // non-regex
        [JsonProperty]
        internal static string IsOperator = "@2"; // non-regex
        [JsonProperty]
        internal static string XorOperator = "@3"; // non-regex
        [JsonProperty]
        internal static string AndAlsoOperator = "@4"; // non-regex
        [JsonProperty]
        internal static string OrElseOperator = "@5"; // non-regex

        //- operator with a valid operand
        [JsonProperty]
        private static string UnaryMatch = @"(?:\+|-|!|~)(?=\w|\()";

        /// <summary>
        /// Alternation takes the first alternative that fits at a position, so the two-character
        /// operators come before their one-character prefixes: "&lt;=" is found as one token rather
        /// than "&lt;" followed by "=".
        /// </summary>
        [JsonProperty]
        private static string BinaryOpMatch = @"<<|>>|\+|-|\*|/|%|&&|\|\||&|\||\^|==|!=|>=|<=|=|<|>|\\|(" + LikeOperator + ")|(" + IsOperator + ")|(" + XorOperator + ")|(" + AndAlsoOperator + ")|(" + OrElseOperator + ")";

        /// <summary>
        /// The lookbehind rejects a digit preceded by a word character, so the digits in "x12" are
        /// not read as a number. "1.5e3" and ".5" both match, optionally followed by a
        /// case-insensitive type suffix.
        /// </summary>
        [JsonProperty]
        internal static Regex Numeric = new Regex(@"(?<![\w\b])[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?(?i)(f|r|ul|[d|s|i|l]$)?");

        [JsonProperty]
        internal static Regex Boolean = new Regex(@"true|false", RegexOptions.IgnoreCase);

        //- unary operator followed by value or function or object
        [JsonProperty]
        internal static Regex UnaryOp = new Regex(@"(?<=(?:" + BinaryOpMatch + @")\s*|\A)(?:" + UnaryMatch + ")");

        /// <summary>
        /// The negative lookbehind refuses an operator at the very start or directly after another
        /// operator. In "a*-b" only "*" is binary, leaving "-" to UnaryOp.
        /// </summary>
        [JsonProperty]
        internal static Regex BinaryOp = new Regex(@"(?<!(?:" + BinaryOpMatch + @")\s*|^\A)(?:" + BinaryOpMatch + ")");

        [JsonProperty]
        internal static Regex Parenthesis = new Regex(@"\(");

        /// <summary>
        /// Whitespace may sit between the name and the parenthesis: "Sum (x)" gives Function="Sum".
        /// </summary>
        [JsonProperty]
        internal static Regex Function = new Regex(@"(?<Function>\w+)\s*\(", RegexOptions.IgnoreCase);

        /// <summary>
        /// The leading dot is a regex wildcard, so any one character may precede the member name.
        /// TYPE holds "(" for a call such as ".ToString(" and is otherwise empty or whitespace.
        /// </summary>
        [JsonProperty]
        internal static Regex ObjectMemberFunction = new Regex(@".(?<Member>\w+)\s*(?<TYPE>\(|\s*)");

        /// <summary>
        /// The captured Class keeps its trailing dot: "Code.Run" gives Class="Code.".
        /// </summary>
        [JsonProperty]
        internal static Regex CodeClassMatch = new Regex(@"(?<Class>\w+\.)");

        /// <summary>
        /// Case-insensitive, so "code.MyFn (" gives Name="MyFn".
        /// </summary>
        [JsonProperty]
        internal static Regex CodeFunctionMatch = new Regex(@"(?i)Code\.(?<Name>\w+)\s*\(");

        /// <summary>
        /// First branch: one- or two-digit day and month separated by "-" or "/", a two- or
        /// four-digit year, and an optional time with optional seconds and AM/PM. Second branch:
        /// any text between "#" signs, captured as Date.
        /// </summary>
        [JsonProperty]
        private static string DateMatch = @"\d{1,2}[-/]\d{1,2}[-/](?:\d{4}|\d{2})(?:\s+\d{1,2}\:\d{2}(?:\:\d{2})?\s*(?:AM|PM)?)?" + @"|(#(?<Date>.*?[^\\])#)";
        /// <summary>
        /// The doubled backslash in the class is one literal backslash. At least one character must
        /// sit between the hashes, and the last one cannot be a backslash, so "##" alone does not
        /// match.
        /// </summary>
        [JsonProperty]
        private static string DateMatch2 = @"(#(?<Date>.*?[^\\\\])#)";

        [JsonProperty]
        internal static Regex DateTime = new Regex(@"@dt\((?<DateString>" + DateMatch + @")\)", RegexOptions.IgnoreCase);

        [JsonProperty]
        internal static Regex DateTime2 = new Regex(DateMatch2, RegexOptions.IgnoreCase);

        [JsonProperty]
        internal static Regex TimeSpan = new Regex(@"@ts\(" + TimeSpanmatch + @"\)");

        /// <summary>
        /// The first branch takes an empty literal. The lazy body stops at the first closing quote
        /// whose preceding character is not a backslash, so an escaped quote stays inside the
        /// String group. Curly quotes are accepted as a pair.
        /// </summary>
        [JsonProperty]
        internal static Regex String = new Regex(@"""""|""(?<String>.*?[^\\])""|" + "\"" + @"(?<String>.*?[^\\])" + "\"" + @"|“(?<String>.*?[^\\])”");

        /// <summary>
        /// "Parameters!Region.Label" gives Parameter=Region and Data=Label. A name at the end of
        /// input leaves Data empty, and the second branch catches a name followed by anything else.
        /// </summary>
        [JsonProperty]
        internal static Regex ParameterModelParameter = new Regex(@"(?i)Parameters!\s*(?<Parameter>\w+)\s*?(($)|(?i).(?<Data>Value|Label|Count|IsMultiValue))|(?i)Parameters!\s*(?<Parameter>\w+)\s*");

        /// <summary>
        /// "ReportItems!Textbox1.Value" gives ReportItems=Textbox1. "Me.Value" also matches but
        /// sets no named group.
        /// </summary>
        [JsonProperty]
        internal static Regex ReportItemsValidation = new Regex(@"(((?i)ReportItems!)\s*(?<ReportItems>\w+)\s*((?i).Value))" + @"|((?i)Me.Value)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Char tries "!" first, then any one character through the unescaped dot, then whitespace:
        /// "Parameters!" gives "!", "Parameters.Count" gives ".", and a bare "Parameters" at the
        /// end gives an empty Char. Globals and User below follow the same shape.
        /// </summary>
        [JsonProperty]
        internal static Regex Parameter = new Regex(@"((?i)Parameters\s*)(?<Char>!|.|\s*)");

        /// <summary>
        /// "Fields!Amount.Value" gives Field=Amount, and "Fields!Amount" at end of input matches
        /// too.
        /// </summary>
        [JsonProperty]
        internal static Regex FieldsIn = new Regex(@"(?i)Fields!\s*(?<Field>\w+)\s*?(($)|(?i).)");

        /// <summary>
        /// Unlike Parameter, Char here takes only "!" or whitespace, never a dot.
        /// </summary>
        [JsonProperty]
        internal static Regex Field = new Regex(@"((?i)Fields\s*)(?<Char>!|\s*)");

        [JsonProperty]
        internal static Regex Global = new Regex(@"((?i)Globals\s*)(?<Char>!|.|\s*)");

        [JsonProperty]
        internal static Regex User = new Regex(@"((?i)User\s*)(?<Char>!|.|\s*)");

        [JsonProperty]
        internal static Regex Variable = new Regex(@"((?i)Variables\s*)(?<Char>!|\s*)", RegexOptions.IgnoreCase);

        /// <summary>
        /// "Variables!Total" gives Name=Total.
        /// </summary>
        [JsonProperty]
        internal static Regex VariableName = new Regex(@"((?i)Variables!)\s*(?<Name>\w+)", RegexOptions.IgnoreCase);

        [JsonProperty]
        internal static Regex ReportItems = new Regex(@"(((?i)ReportItems!)\s*(?<ReportItems>\w+)\s*((?i).Value))", RegexOptions.IgnoreCase);

        [JsonProperty]
        internal static Regex WhiteSpace = new Regex(@"\s+");

        /// <summary>
        /// "DateInterval.Month" gives Enum=DateInterval and Value=Month.
        /// </summary>
        [JsonProperty]
        internal static Regex Enum = new Regex(@"(?<Enum>(CompareMethod|DueDate|vbStrConv|FirstDayOfWeek|DateFormat|DateInterval|Constants|FirstWeekOfYear|ControlChars))" + @".(?<Value>\w+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Value is a word ending in one of the listed units, for example "ThisMonth". Today,
        /// Yesterday and Tomorrow match only at the end of the input.
        /// </summary>
        [JsonProperty]
        internal static Regex DatePreset = new Regex(@"DatePreset\.(?<Value>\w+(Month|Year|Quarter|Week|Day|Hour|Minute)|(Today|Yesterday|Tomorrow)$)", RegexOptions.IgnoreCase);

        [JsonProperty]
        internal static Regex StrConv = new Regex(@"(?<Value>(vbuppercase|vblowercase|vbpropercase|vbwide|vbnarrow|vbkatakana|vbhiragana|vbsimplifiedchinese|vbtraditionalchinese|vblinguisticcasing|vbunicode|vbfromunicode))", RegexOptions.IgnoreCase);

        [JsonProperty]
        internal static Regex Const = new Regex(@"(?<Name>(TriState.True|TriState.False|TriState.UseDefault|Now|Nothing|Today))", RegexOptions.IgnoreCase);

        [JsonProperty]
        internal static Regex LogicalOperator = new Regex(@"\\|\w+");

        [JsonProperty]
        internal static Regex VbConst = new Regex(@"(?<Value>(vbBack|vbBinaryCompare|vbCrLf|vbCr|vbFalse|vbFirst(FourDays|FullWeek|Jan1)|
                                                vbFriday|vbGeneralDate|vbGet|vbLet|vbLf|vbLongDate|vbLongTime|vbMethod|vbMonday|vbNewLine|
                                                vbNullChar|vbNullString|vbObjectError|vbSaturday|vbSet|vbShortDate|vbShortTime|vbSunday|vbSystem|vbTab|vbTextCompare|
                                                vbThursday|vbTrue|vbTuesday|vbUseDefault|vbUseSystemDayOfWeek|vbUseSystem|vbVerticalTab|vbWednesday|vbAbort|vbAbortRetryIgnore|
                                                vbApplicationModal|vbCancel|vbCritical|vbDefaultButton1|vbDefaultButton2|vbDefaultButton3|vbExclamation|vbIgnore|vbInformation|vbMsgBoxHelp|vbMsgBoxRight|
                                                vbMsgBoxRtlReading|vbMsgBoxSetForeground|vbNo|vbOKCancel|vbOKOnly|vbOK|vbQuestion|vbRetry|vbRetryCancel|vbSystemModal|vbYesNo|vbYesNoCancel|vbYes|vbVolume|
                                                vbReadOnly|vbNormalNoFocus|vbNormalFocus|vbNormal|vbMinimizedNoFocus|vbMinimizedFocus|vbMaximizedFocus|vbHidden|vbHide|vbFormFeed|vbDirectory|vbArchive|vbEmpty|
                                                vbNull|vbInteger|vbLong|vbSingle|vbDouble|vbCurrency|vbDate|vbString|vbObject|vbBoolean|vbVariant|vbDecimal|vbByte|vbUserDefinedType|vbArray|Integer|GUID|Boolean|Byte|Char|Date|Double|Decimal|Long|Object|Short|Single|String))", RegexOptions.IgnoreCase);
    }

    /// <summary>
    ///  Precedence level and operators.
    /// </summary>
    [JsonObject]
    internal class BinaryOperator
    {
        [JsonProperty]
        public string Operator { get; set; }

        /// <summary>
        /// Lower numbers bind tighter, running from 0 for multiplication up to 9 for logical or.
        /// </summary>
        [JsonProperty]
        public int Precedence { get; set; }

        /// <summary>
        /// Used only to build the exception when an operator is not recognised.
        /// </summary>
        [JsonProperty]
        private BoldReports.RDL.Data.CommonProperties commonProperties;

        public BinaryOperator(string strOperator,BoldReports.RDL.Data.CommonProperties commonProperties)
        {
            Operator = strOperator;
            this.commonProperties = commonProperties;
            // Precedence is worked out here, so an unrecognised operator throws during
            // construction rather than later.
            this.Precedence = OperatorPrecedence(this.Operator);
        }

        /// <summary>
        /// Leaves Operator null and Precedence 0, the same level as "*".
        /// </summary>
        public BinaryOperator()
        {
        }

        ///<summary>
        /// Gets the Operator precedence
        ///</summary>
        ///<param name="strOperator">Represent the Operator</param>
        internal int OperatorPrecedence(string strOperator)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.BinaryOperator", "OperatorPrecedence");
            // Levels: 0 for * / % and \, 1 for + and -, 2 for shifts, 3 for Like, 4 for
            // comparisons and Is, 5 for &, 6 for ^, 7 for |, 8 for &&, Xor and AndAlso, 9 for ||
            // and OrElse.
            switch (strOperator)
            {
                case "*":
                case "/":
                case "%":
                case "\\":
                    return 0;

                case "+":
                case "-":
                    return 1;

                case ">>":
                case "<<":
                    return 2;

                case "<":
                case "<=":
                case ">":
                case ">=":
                case "==":
                case "=":
                case "!=":
                    return 4;

                case "&":
                    return 5;

                case "^":
                    return 6;

                case "|":
                    return 7;

                case "&&":
                    return 8;

                case "||":
                    return 9;

                default:
                    // The placeholder tokens are static fields rather than constants, so they
                    // cannot be case labels and are compared here instead.
                    if (ExpressionMatch.LikeOperator.Equals(strOperator)) 
                    {
                        return 3;
                    }
                    if (ExpressionMatch.IsOperator.Equals(strOperator))
                    {
                        return 4;
                    }
                    if (ExpressionMatch.XorOperator.Equals(strOperator))
                    {
                        return 8;
                    }
                    if (ExpressionMatch.AndAlsoOperator.Equals(strOperator))
                    {
                        return 8;
                    }
                    if (ExpressionMatch.OrElseOperator.Equals(strOperator))
                    {
                        return 9;
                    }
                    // Any operator outside the switch and the placeholders ends up here and is
                    // thrown as a report exception.
                    throw ReportUtil.UpdateException(commonProperties, 
                                "RE0418", null, strOperator, null, this.Operator, null, "", null, null, null);                    
            }
        }
    }

    /// <summary>
    /// Represents a queue of Binary Operators
    /// </summary>
    [JsonObject]
    internal class BinaryOperatorQueue
    {
        [JsonProperty]
        private System.Collections.Generic.List<object> operatorlist = new System.Collections.Generic.List<object>();

        public BinaryOperatorQueue(System.Collections.Generic.List<object> expressionlist)
        {
            // The "as" cast turns any item that is not a BinaryOperator into null, which Enqueue
            // skips, so only the operators of a mixed token list are queued.
            foreach (object item in expressionlist)
            {
                this.Enqueue((item as BinaryOperator));
            }
        }

        public void Enqueue(BinaryOperator binaryOperator)
        {
            if (binaryOperator == null)
            {
                return;
            }
            bool added = false;

            // The new operator goes in front of the first entry with strictly higher precedence,
            // so equal levels keep their arrival order. Enqueueing +(1), *(0), -(1) gives [*, +,
            // -].
            for (int i = 0; i < this.operatorlist.Count && !added; i++)
            {
                if (((BinaryOperator)this.operatorlist[i]).Precedence > binaryOperator.Precedence)
                {
                    this.operatorlist.Insert(i, binaryOperator);
                    added = true;
                }
            }

            if (!added)
            {
                // Nothing ranked higher was found, so the operator has the loosest level seen so
                // far and goes at the end.
                this.operatorlist.Add(binaryOperator);
            }
        }

        /// <summary>
        /// Returns the tightest-binding operator first, and null once the queue is empty.
        /// </summary>
        public BinaryOperator Dequeue()
        {
            if (this.operatorlist.Count == 0)
            {
                return null;
            }
            BinaryOperator op = (BinaryOperator)this.operatorlist[0];
            this.operatorlist.RemoveAt(0);
            return op;
        }
    }

    /// <summary>
    /// Holds only the operator text. It has no precedence, because unary signs are matched
    /// separately by UnaryOp.
    /// </summary>
    internal class UnaryOperator
    {
        [JsonProperty]
        public string Operator { get; set; }

        public UnaryOperator(string strOperator)
        {
            this.Operator = strOperator;
        }
    }
}
