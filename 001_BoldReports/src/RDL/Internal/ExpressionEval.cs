/*
 * Parses and evaluates one report expression (the text after "=", as the expression engine has
 * rewritten it: aggregates read through Fields!SfTempExpN.Value, InScope replaced by vbTrue or
 * vbFalse, lookups written as lookup(key,key,key,DataSet) with the keys of their expressions).
 * The text is parsed on the first evaluation into operands and binary operators. Operands are
 * constants, the report's collections (Fields, Parameters, Globals, User, Variables, ReportItems,
 * Me), Code members, classes and namespaces (Math, String, DateTime, Convert ...), built-in
 * functions and parenthesized sub-expressions, each followed by member, method and index accesses.
 * Operators are applied in order of precedence with Visual Basic's late-bound semantics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BoldReports.Processing.ObjectModels;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// A parsed report expression that evaluates against the expression engine's current data.
    /// </summary>
    [JsonObject]
    internal class ExpressionEval : IEvaluateExp
    {
        #region Fields

        /// <summary>
        /// Precedence of Visual Basic's exponent and concatenation operators, which bind tighter
        /// than the table of BinaryOperator gives for the symbols they share.
        /// </summary>
        private const int ExponentPrecedence = -1;
        private const int ConcatenatePrecedence = 2;

        /// <summary>
        /// Precedence from which Not stops taking operands (And, Or, Xor, AndAlso, OrElse).
        /// </summary>
        private const int LogicalPrecedence = 8;

        [JsonIgnore]
        private List<object> items;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ExpressionEval class for the expression text.
        /// </summary>
        /// <param name="expression">Expression text without the leading "=".</param>
        /// <param name="expressionEngine">Expression engine of the report.</param>
        public ExpressionEval(string expression, ExpressionEngine expressionEngine)
        {
            this.Expression = expression;
            this.ExpressionEngine = expressionEngine;
        }

        [JsonConstructor]
        internal ExpressionEval()
        {
        }

        private ExpressionEval(List<object> parsedItems, string expression, ExpressionEngine expressionEngine)
        {
            this.items = parsedItems;
            this.Expression = expression;
            this.ExpressionEngine = expressionEngine;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the expression text.
        /// </summary>
        [JsonProperty]
        public string Expression { get; set; }

        /// <summary>
        /// Gets or sets the expression engine the expression reads its values from.
        /// </summary>
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        private BoldReports.RDL.Data.CommonProperties CommonProperties
        {
            get
            {
                return this.ExpressionEngine != null && this.ExpressionEngine.PageModel != null ? this.ExpressionEngine.PageModel.CommonProperties : null;
            }
        }

        #endregion

        #region Evaluation

        /// <summary>
        /// Evaluates the expression and returns its value.
        /// </summary>
        public object Evaluate()
        {
            if (this.items == null)
            {
                this.items = new Parser(this.Expression, this).Parse();
            }

            if (this.items.Count == 0)
            {
                return null;
            }

            if (this.items.Count == 1)
            {
                return this.GetValue(this.items[0]);
            }

            List<object> list = new List<object>(this.items);
            BinaryOperatorQueue queue = new BinaryOperatorQueue(list);
            BinaryOperator binaryOperator;
            while ((binaryOperator = queue.Dequeue()) != null)
            {
                int index = list.IndexOf(binaryOperator);
                object result = this.ApplyOperator(binaryOperator, list[index - 1], list[index + 1]);
                list[index - 1] = new ConstantExp(result);
                list.RemoveRange(index, 2);
            }

            return this.GetValue(list[0]);
        }

        /// <summary>
        /// Returns the value of an operand, evaluating it when it is an expression part.
        /// </summary>
        private object GetValue(object operand)
        {
            object value = operand is IEvaluateExp ? (operand as IEvaluateExp).Evaluate() : operand;
            return value is DBNull ? null : value;
        }

        private object ApplyOperator(BinaryOperator binaryOperator, object leftOperand, object rightOperand)
        {
            string op = binaryOperator.Operator;
            object left = this.GetValue(leftOperand);

            if (op == ExpressionMatch.AndAlsoOperator)
            {
                return Conversions.ToBoolean(left) && Conversions.ToBoolean(this.GetValue(rightOperand));
            }

            if (op == ExpressionMatch.OrElseOperator)
            {
                return Conversions.ToBoolean(left) || Conversions.ToBoolean(this.GetValue(rightOperand));
            }

            object right = this.GetValue(rightOperand);
            if (op == ExpressionMatch.IsOperator)
            {
                bool isSame = (left == null && right == null) || (left != null && right != null && ReferenceEquals(left, right));
                return binaryOperator is IsNotOperator ? !isSame : isSame;
            }

            if (op == ExpressionMatch.LikeOperator)
            {
                return Operators.LikeObject(left, right, CompareMethod.Binary);
            }

            if (op == ExpressionMatch.XorOperator)
            {
                return Operators.XorObject(left, right);
            }

            switch (op)
            {
                case "+":
                    if (left is DateTime && right is TimeSpan)
                    {
                        return (DateTime)left + (TimeSpan)right;
                    }
                    if (left is TimeSpan && right is TimeSpan)
                    {
                        return (TimeSpan)left + (TimeSpan)right;
                    }
                    return Operators.AddObject(left, right);
                case "-":
                    if (left is DateTime && right is DateTime)
                    {
                        return (DateTime)left - (DateTime)right;
                    }
                    if (left is DateTime && right is TimeSpan)
                    {
                        return (DateTime)left - (TimeSpan)right;
                    }
                    if (left is TimeSpan && right is TimeSpan)
                    {
                        return (TimeSpan)left - (TimeSpan)right;
                    }
                    return Operators.SubtractObject(left, right);
                case "*":
                    return Operators.MultiplyObject(left, right);
                case "/":
                    return Operators.DivideObject(left, right);
                case "\\":
                    return Operators.IntDivideObject(left, right);
                case "%":
                    return Operators.ModObject(left, right);
                case "^":
                    return Operators.ExponentObject(left, right);
                case "&":
                    return Operators.ConcatenateObject(left, right);
                case "<<":
                    return Operators.LeftShiftObject(left, right);
                case ">>":
                    return Operators.RightShiftObject(left, right);
                case "=":
                case "==":
                    return Operators.CompareObjectEqual(left, right, false);
                case "!=":
                    return Operators.CompareObjectNotEqual(left, right, false);
                case "<":
                    return Operators.CompareObjectLess(left, right, false);
                case "<=":
                    return Operators.CompareObjectLessEqual(left, right, false);
                case ">":
                    return Operators.CompareObjectGreater(left, right, false);
                case ">=":
                    return Operators.CompareObjectGreaterEqual(left, right, false);
                case "&&":
                    return Operators.AndObject(left, right);
                case "||":
                    return Operators.OrObject(left, right);
                default:
                    throw ReportUtil.UpdateException(this.CommonProperties, "RE0418", null, op, null, this.Expression, null, "", null, "ApplyOperator", "ExpressionEval");
            }
        }

        #endregion

        #region Expression parts

        /// <summary>
        /// A value known when the expression is parsed, or computed while it is evaluated.
        /// </summary>
        private class ConstantExp : IEvaluateExp
        {
            private readonly object value;

            internal ConstantExp(object value)
            {
                this.value = value;
            }

            public object Evaluate()
            {
                return this.value;
            }
        }

        /// <summary>
        /// Not, unary minus or unary plus applied to an operand.
        /// </summary>
        private class UnaryExp : IEvaluateExp
        {
            private readonly UnaryOperator unaryOperator;
            private readonly object operand;
            private readonly ExpressionEval owner;

            internal UnaryExp(UnaryOperator unaryOperator, object operand, ExpressionEval owner)
            {
                this.unaryOperator = unaryOperator;
                this.operand = operand;
                this.owner = owner;
            }

            public object Evaluate()
            {
                object value = this.owner.GetValue(this.operand);
                switch (this.unaryOperator.Operator)
                {
                    case "-":
                        return value is TimeSpan ? ((TimeSpan)value).Negate() : Operators.NegateObject(value);
                    case "+":
                        return Operators.PlusObject(value);
                    default:
                        return Operators.NotObject(value);
                }
            }
        }

        /// <summary>
        /// The IsNot operator: Is with the result negated.
        /// </summary>
        private class IsNotOperator : BinaryOperator
        {
            internal IsNotOperator(BoldReports.RDL.Data.CommonProperties commonProperties)
                : base(ExpressionMatch.IsOperator, commonProperties)
            {
            }
        }

        /// <summary>
        /// Indexes into the value before it: an array, a list or a string.
        /// </summary>
        private class IndexExp
        {
            internal List<ExpressionEval> Arguments { get; set; }
        }

        /// <summary>
        /// A collection, class or value followed by its member, method and index accesses.
        /// </summary>
        private class ChainExp : IEvaluateExp
        {
            private readonly ExpressionEval owner;

            internal ChainExp(object head, List<object> chain, ExpressionEval owner)
            {
                this.Head = head;
                this.Chain = chain;
                this.owner = owner;
            }

            internal object Head { get; private set; }

            internal List<object> Chain { get; private set; }

            public object Evaluate()
            {
                object value = this.Head is CodeClassEval ? this.Head : this.owner.GetValue(this.Head);
                foreach (object access in this.Chain)
                {
                    if (access is ObjectEval)
                    {
                        value = (access as ObjectEval).Evaluate(value);
                    }
                    else
                    {
                        value = this.owner.GetIndexedValue(value, (access as IndexExp).Arguments);
                    }
                }

                return value is DBNull ? null : value;
            }
        }

        /// <summary>
        /// A call of a built-in function.
        /// </summary>
        private class FunctionExp : IEvaluateExp
        {
            private readonly string name;
            private readonly List<ExpressionEval> arguments;
            private readonly ExpressionEval owner;

            internal FunctionExp(string name, List<ExpressionEval> arguments, ExpressionEval owner)
            {
                this.name = name;
                this.arguments = arguments;
                this.owner = owner;
            }

            public object Evaluate()
            {
                return this.owner.CallFunction(this.name, this.arguments);
            }
        }

        /// <summary>
        /// Lookup, LookupSet or MultiLookup: the keys of the source, destination and result
        /// expressions and the dataset to search.
        /// </summary>
        private class LookupExp : IEvaluateExp
        {
            internal string FunctionName { get; set; }
            internal string SourceKey { get; set; }
            internal string DestinationKey { get; set; }
            internal string ResultKey { get; set; }
            internal string DataSetName { get; set; }
            internal ExpressionEval Owner { get; set; }

            public object Evaluate()
            {
                return this.Owner.EvaluateLookup(this);
            }
        }

        private object GetIndexedValue(object value, List<ExpressionEval> arguments)
        {
            if (value == null || arguments.Count == 0)
            {
                return value;
            }

            int index = Conversions.ToInteger(arguments[0].Evaluate());
            if (value is string)
            {
                return (value as string)[index];
            }
            if (value is Array)
            {
                return (value as Array).GetValue(index);
            }
            if (value is IList)
            {
                return (value as IList)[index];
            }
            if (value is Parameter)
            {
                return (value as Parameter).GetValue(index);
            }

            return value;
        }

        #endregion

        #region Lookup

        private object EvaluateLookup(LookupExp lookup)
        {
            BoldReports.RDL.Data.ReportModel model = this.ExpressionEngine.PageModel;
            object source = model.GetEvalExpression(lookup.SourceKey);
            IEnumerable dataSource = model.ProcessedData != null ? model.ProcessedData.GetDataSource(lookup.DataSetName) as IEnumerable : null;
            if (dataSource == null)
            {
                return null;
            }

            object data = this.ExpressionEngine.Data;
            string dataSetName = this.ExpressionEngine.DataSetName;
            ReportingAggEngineBase fieldEngine = this.ExpressionEngine.FieldEngineBase;
            try
            {
                this.ExpressionEngine.DataSetName = lookup.DataSetName;
                this.ExpressionEngine.FieldEngineBase = null;
                switch (lookup.FunctionName)
                {
                    case "lookup":
                        return new LookupEngine() { Model = model, DataSource = dataSource }.GetValue(source, lookup.DestinationKey, lookup.ResultKey);
                    case "lookupset":
                        List<object> values = new LookupSetEngine() { Model = model, DataSource = dataSource }.GetValues(source, lookup.DestinationKey, lookup.ResultKey);
                        return values != null ? values.ToArray() : null;
                    default:
                        IEnumerable searchValues = source is string ? new object[] { source } : source as IEnumerable;
                        List<object> results = new MultilookupEngine() { Model = model, DataSource = dataSource }.GetValues(searchValues, lookup.DestinationKey, lookup.ResultKey);
                        return results != null ? results.ToArray() : null;
                }
            }
            finally
            {
                this.ExpressionEngine.Data = data;
                this.ExpressionEngine.DataSetName = dataSetName;
                this.ExpressionEngine.FieldEngineBase = fieldEngine;
            }
        }

        /// <summary>
        /// Returns the key of an expression already registered with the engine, or registers the
        /// text as a new expression and returns its key.
        /// </summary>
        private string GetLookupKey(string argument)
        {
            string key = argument.Trim();
            if (this.ExpressionEngine.Expressions != null && this.ExpressionEngine.Expressions.ContainsKey(key))
            {
                return key;
            }

            if (key.StartsWith("="))
            {
                key = key.Substring(1);
            }

            string newKey = Guid.NewGuid().ToString();
            this.ExpressionEngine.Expressions.Add(newKey, new ExpressionEval(key, this.ExpressionEngine));
            return newKey;
        }

        #endregion

        #region Functions

        private object Argument(List<ExpressionEval> arguments, int index)
        {
            object value = arguments[index].Evaluate();
            return value is DBNull ? null : value;
        }

        private object Argument(List<ExpressionEval> arguments, int index, object defaultValue)
        {
            return arguments.Count > index ? this.Argument(arguments, index) : defaultValue;
        }

        private TriState TriStateArgument(List<ExpressionEval> arguments, int index)
        {
            return arguments.Count > index ? (TriState)Conversions.ToInteger(this.Argument(arguments, index)) : TriState.UseDefault;
        }

        private static object[] ToArray(object value)
        {
            if (value == null)
            {
                return new object[0];
            }
            if (value is object[])
            {
                return value as object[];
            }
            if (value is IEnumerable && !(value is string))
            {
                return (value as IEnumerable).Cast<object>().ToArray();
            }
            return new object[] { value };
        }

        private static double ToDouble(object value)
        {
            return Conversions.ToDouble(value);
        }

        private object CallFunction(string name, List<ExpressionEval> arguments)
        {
            switch (name)
            {
                // Program flow: only the arguments the result needs are evaluated.
                case "iif":
                    return Conversions.ToBoolean(this.Argument(arguments, 0)) ? this.Argument(arguments, 1) : this.Argument(arguments, 2);
                case "switch":
                    for (int i = 0; i + 1 < arguments.Count; i += 2)
                    {
                        if (Conversions.ToBoolean(this.Argument(arguments, i)))
                        {
                            return this.Argument(arguments, i + 1);
                        }
                    }
                    return null;
                case "choose":
                    int choice = Conversions.ToInteger(this.Argument(arguments, 0));
                    return choice >= 1 && choice < arguments.Count ? this.Argument(arguments, choice) : null;

                case "cumulative":
                    return this.Cumulative(arguments[0]);

                // Inspection
                case "isnothing":
                    return this.Argument(arguments, 0) == null;
                case "isnumeric":
                    return Information.IsNumeric(this.Argument(arguments, 0));
                case "isdate":
                    return Information.IsDate(this.Argument(arguments, 0));
                case "isarray":
                    return Information.IsArray(this.Argument(arguments, 0));
                case "isdbnull":
                    return arguments[0].Evaluate() is DBNull;
                case "iserror":
                    return this.Argument(arguments, 0) is Exception;
                case "typename":
                    return Information.TypeName(this.Argument(arguments, 0));

                // Conversion
                case "cbool":
                    return Conversions.ToBoolean(this.Argument(arguments, 0));
                case "cbyte":
                    return Conversions.ToByte(this.Argument(arguments, 0));
                case "cchar":
                    return Conversions.ToChar(this.Argument(arguments, 0));
                case "cdate":
                    return Conversions.ToDate(this.Argument(arguments, 0));
                case "cdbl":
                    return Conversions.ToDouble(this.Argument(arguments, 0));
                case "cdec":
                    return Conversions.ToDecimal(this.Argument(arguments, 0));
                case "cint":
                    return Conversions.ToInteger(this.Argument(arguments, 0));
                case "clng":
                    return Conversions.ToLong(this.Argument(arguments, 0));
                case "cobj":
                    return this.Argument(arguments, 0);
                case "csbyte":
                    return Conversions.ToSByte(this.Argument(arguments, 0));
                case "cshort":
                    return Conversions.ToShort(this.Argument(arguments, 0));
                case "csng":
                    return Conversions.ToSingle(this.Argument(arguments, 0));
                case "cstr":
                    return Conversions.ToString(this.Argument(arguments, 0));
                case "cuint":
                    return Conversions.ToUInteger(this.Argument(arguments, 0));
                case "culng":
                    return Conversions.ToULong(this.Argument(arguments, 0));
                case "cushort":
                    return Conversions.ToUShort(this.Argument(arguments, 0));
                case "val":
                    return Conversion.Val(this.Argument(arguments, 0) ?? string.Empty);
                case "str":
                    return Conversion.Str(this.Argument(arguments, 0));
                case "hex":
                    return Conversion.Hex(this.Argument(arguments, 0));
                case "oct":
                    return Conversion.Oct(this.Argument(arguments, 0));
                case "fix":
                    return Conversion.Fix(this.Argument(arguments, 0));
                case "int":
                    return Conversion.Int(this.Argument(arguments, 0));

                // Formatting
                case "format":
                    return this.Format(arguments);
                case "formatnumber":
                    return Strings.FormatNumber(this.Argument(arguments, 0), Conversions.ToInteger(this.Argument(arguments, 1, -1)), this.TriStateArgument(arguments, 2), this.TriStateArgument(arguments, 3), this.TriStateArgument(arguments, 4));
                case "formatcurrency":
                    return Strings.FormatCurrency(this.Argument(arguments, 0), Conversions.ToInteger(this.Argument(arguments, 1, -1)), this.TriStateArgument(arguments, 2), this.TriStateArgument(arguments, 3), this.TriStateArgument(arguments, 4));
                case "formatpercent":
                    return Strings.FormatPercent(this.Argument(arguments, 0), Conversions.ToInteger(this.Argument(arguments, 1, -1)), this.TriStateArgument(arguments, 2), this.TriStateArgument(arguments, 3), this.TriStateArgument(arguments, 4));
                case "formatdatetime":
                    return Strings.FormatDateTime(Conversions.ToDate(this.Argument(arguments, 0)), (DateFormat)Conversions.ToInteger(this.Argument(arguments, 1, 0)));

                // Text
                case "len":
                    object lengthValue = this.Argument(arguments, 0);
                    return lengthValue == null ? 0 : Conversions.ToString(lengthValue).Length;
                case "left":
                    return Strings.Left(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToInteger(this.Argument(arguments, 1)));
                case "right":
                    return Strings.Right(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToInteger(this.Argument(arguments, 1)));
                case "mid":
                    return arguments.Count > 2
                        ? Strings.Mid(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToInteger(this.Argument(arguments, 1)), Conversions.ToInteger(this.Argument(arguments, 2)))
                        : Strings.Mid(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToInteger(this.Argument(arguments, 1)));
                case "trim":
                    return Strings.Trim(Conversions.ToString(this.Argument(arguments, 0)));
                case "ltrim":
                    return Strings.LTrim(Conversions.ToString(this.Argument(arguments, 0)));
                case "rtrim":
                    return Strings.RTrim(Conversions.ToString(this.Argument(arguments, 0)));
                case "ucase":
                    return Strings.UCase(Conversions.ToString(this.Argument(arguments, 0)));
                case "lcase":
                    return Strings.LCase(Conversions.ToString(this.Argument(arguments, 0)));
                case "space":
                    return Strings.Space(Conversions.ToInteger(this.Argument(arguments, 0)));
                case "strdup":
                    return Strings.StrDup(Conversions.ToInteger(this.Argument(arguments, 0)), Conversions.ToString(this.Argument(arguments, 1)));
                case "strreverse":
                    return Strings.StrReverse(Conversions.ToString(this.Argument(arguments, 0)));
                case "strcomp":
                    return Strings.StrComp(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToString(this.Argument(arguments, 1)), (CompareMethod)Conversions.ToInteger(this.Argument(arguments, 2, 0)));
                case "strconv":
                    return Strings.StrConv(Conversions.ToString(this.Argument(arguments, 0)), (VbStrConv)Conversions.ToInteger(this.Argument(arguments, 1)), Conversions.ToInteger(this.Argument(arguments, 2, 0)));
                case "instr":
                    return this.InStr(arguments);
                case "instrrev":
                    return Strings.InStrRev(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToString(this.Argument(arguments, 1)), Conversions.ToInteger(this.Argument(arguments, 2, -1)), (CompareMethod)Conversions.ToInteger(this.Argument(arguments, 3, 0)));
                case "replace":
                    return Strings.Replace(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToString(this.Argument(arguments, 1)), Conversions.ToString(this.Argument(arguments, 2)), Conversions.ToInteger(this.Argument(arguments, 3, 1)), Conversions.ToInteger(this.Argument(arguments, 4, -1)), (CompareMethod)Conversions.ToInteger(this.Argument(arguments, 5, 0)));
                case "split":
                    return Strings.Split(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToString(this.Argument(arguments, 1, " ")), Conversions.ToInteger(this.Argument(arguments, 2, -1)), (CompareMethod)Conversions.ToInteger(this.Argument(arguments, 3, 0)));
                case "join":
                    return Strings.Join(ToArray(this.Argument(arguments, 0)), Conversions.ToString(this.Argument(arguments, 1, " ")));
                case "asc":
                    return Strings.Asc(Conversions.ToString(this.Argument(arguments, 0)));
                case "ascw":
                    return Strings.AscW(Conversions.ToString(this.Argument(arguments, 0)));
                case "chr":
                    return Strings.Chr(Conversions.ToInteger(this.Argument(arguments, 0)));
                case "chrw":
                    return Strings.ChrW(Conversions.ToInteger(this.Argument(arguments, 0)));
                case "getchar":
                    return Strings.GetChar(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToInteger(this.Argument(arguments, 1)));
                case "lset":
                    return Strings.LSet(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToInteger(this.Argument(arguments, 1)));
                case "rset":
                    return Strings.RSet(Conversions.ToString(this.Argument(arguments, 0)), Conversions.ToInteger(this.Argument(arguments, 1)));

                // Date and time
                case "now":
                    return DateTime.Now;
                case "today":
                    return DateTime.Today;
                case "timeofday":
                    return DateAndTime.TimeOfDay;
                case "timer":
                    return DateAndTime.Timer;
                case "datestring":
                    return DateAndTime.DateString;
                case "timestring":
                    return DateAndTime.TimeString;
                case "year":
                    return DateAndTime.Year(Conversions.ToDate(this.Argument(arguments, 0)));
                case "month":
                    return DateAndTime.Month(Conversions.ToDate(this.Argument(arguments, 0)));
                case "day":
                    return DateAndTime.Day(Conversions.ToDate(this.Argument(arguments, 0)));
                case "hour":
                    return DateAndTime.Hour(Conversions.ToDate(this.Argument(arguments, 0)));
                case "minute":
                    return DateAndTime.Minute(Conversions.ToDate(this.Argument(arguments, 0)));
                case "second":
                    return DateAndTime.Second(Conversions.ToDate(this.Argument(arguments, 0)));
                case "weekday":
                    return DateAndTime.Weekday(Conversions.ToDate(this.Argument(arguments, 0)), (FirstDayOfWeek)Conversions.ToInteger(this.Argument(arguments, 1, 1)));
                case "weekdayname":
                    return DateAndTime.WeekdayName(Conversions.ToInteger(this.Argument(arguments, 0)), Conversions.ToBoolean(this.Argument(arguments, 1, false)), (FirstDayOfWeek)Conversions.ToInteger(this.Argument(arguments, 2, 0)));
                case "monthname":
                    return DateAndTime.MonthName(Conversions.ToInteger(this.Argument(arguments, 0)), Conversions.ToBoolean(this.Argument(arguments, 1, false)));
                case "dateadd":
                    return DateAndTime.DateAdd(this.GetDateInterval(this.Argument(arguments, 0)), ToDouble(this.Argument(arguments, 1)), Conversions.ToDate(this.Argument(arguments, 2)));
                case "datediff":
                    return DateAndTime.DateDiff(this.GetDateInterval(this.Argument(arguments, 0)), Conversions.ToDate(this.Argument(arguments, 1)), Conversions.ToDate(this.Argument(arguments, 2)), (FirstDayOfWeek)Conversions.ToInteger(this.Argument(arguments, 3, 1)), (FirstWeekOfYear)Conversions.ToInteger(this.Argument(arguments, 4, 1)));
                case "datepart":
                    return DateAndTime.DatePart(this.GetDateInterval(this.Argument(arguments, 0)), Conversions.ToDate(this.Argument(arguments, 1)), (FirstDayOfWeek)Conversions.ToInteger(this.Argument(arguments, 2, 1)), (FirstWeekOfYear)Conversions.ToInteger(this.Argument(arguments, 3, 1)));
                case "dateserial":
                    return DateAndTime.DateSerial(Conversions.ToInteger(this.Argument(arguments, 0)), Conversions.ToInteger(this.Argument(arguments, 1)), Conversions.ToInteger(this.Argument(arguments, 2)));
                case "timeserial":
                    return DateAndTime.TimeSerial(Conversions.ToInteger(this.Argument(arguments, 0)), Conversions.ToInteger(this.Argument(arguments, 1)), Conversions.ToInteger(this.Argument(arguments, 2)));
                case "datevalue":
                    return DateAndTime.DateValue(Conversions.ToString(this.Argument(arguments, 0)));
                case "timevalue":
                    return DateAndTime.TimeValue(Conversions.ToString(this.Argument(arguments, 0)));

                // Math
                case "abs":
                    object absValue = this.Argument(arguments, 0);
                    return absValue is decimal ? (object)Math.Abs((decimal)absValue) : Math.Abs(ToDouble(absValue));
                case "round":
                    object roundValue = this.Argument(arguments, 0);
                    int digits = Conversions.ToInteger(this.Argument(arguments, 1, 0));
                    return roundValue is decimal ? (object)Math.Round((decimal)roundValue, digits) : Math.Round(ToDouble(roundValue), digits);
                case "floor":
                    object floorValue = this.Argument(arguments, 0);
                    return floorValue is decimal ? (object)Math.Floor((decimal)floorValue) : Math.Floor(ToDouble(floorValue));
                case "ceiling":
                    object ceilingValue = this.Argument(arguments, 0);
                    return ceilingValue is decimal ? (object)Math.Ceiling((decimal)ceilingValue) : Math.Ceiling(ToDouble(ceilingValue));
                case "sign":
                    return Math.Sign(ToDouble(this.Argument(arguments, 0)));
                case "sqrt":
                    return Math.Sqrt(ToDouble(this.Argument(arguments, 0)));
                case "pow":
                    return Math.Pow(ToDouble(this.Argument(arguments, 0)), ToDouble(this.Argument(arguments, 1)));
                case "exp":
                    return Math.Exp(ToDouble(this.Argument(arguments, 0)));
                case "log":
                    return arguments.Count > 1 ? Math.Log(ToDouble(this.Argument(arguments, 0)), ToDouble(this.Argument(arguments, 1))) : Math.Log(ToDouble(this.Argument(arguments, 0)));
                case "log10":
                    return Math.Log10(ToDouble(this.Argument(arguments, 0)));
                case "sin":
                    return Math.Sin(ToDouble(this.Argument(arguments, 0)));
                case "cos":
                    return Math.Cos(ToDouble(this.Argument(arguments, 0)));
                case "tan":
                    return Math.Tan(ToDouble(this.Argument(arguments, 0)));
                case "asin":
                    return Math.Asin(ToDouble(this.Argument(arguments, 0)));
                case "acos":
                    return Math.Acos(ToDouble(this.Argument(arguments, 0)));
                case "atan":
                    return Math.Atan(ToDouble(this.Argument(arguments, 0)));
                case "atan2":
                    return Math.Atan2(ToDouble(this.Argument(arguments, 0)), ToDouble(this.Argument(arguments, 1)));
                case "truncate":
                    return Math.Truncate(ToDouble(this.Argument(arguments, 0)));
                case "rnd":
                    return VBMath.Rnd();
                default:
                    return this.CallRuntimeFunction(name, arguments);
            }
        }

        /// <summary>
        /// Calls a function of the Visual Basic runtime or of System.Math that has no case of its
        /// own, choosing the overload by the argument values.
        /// </summary>
        private object CallRuntimeFunction(string name, List<ExpressionEval> arguments)
        {
            object[] values = arguments.Select(argument => (object)argument.Evaluate()).ToArray();
            Type[] types = new Type[] { typeof(Math), typeof(string), typeof(Strings), typeof(DateAndTime), typeof(Conversion), typeof(Information), typeof(Interaction), typeof(Financial) };
            ObjectEvalBase evaluator = new ObjectEvalBase();
            foreach (Type type in types)
            {
                if (type.GetMethods().Any(method => string.Equals(method.Name, name, StringComparison.OrdinalIgnoreCase) && method.GetParameters().Length == values.Length))
                {
                    bool hasMethod;
                    object result = evaluator.EvalateFunction(name, type, values, out hasMethod, this.CommonProperties);
                    if (hasMethod)
                    {
                        return result;
                    }
                }
            }

            throw ReportUtil.UpdateException(this.CommonProperties, "RE0332", null, name, null, this.Expression, "The function '" + name + "' is not supported.", "", null, "CallRuntimeFunction", "ExpressionEval");
        }

        private object InStr(List<ExpressionEval> arguments)
        {
            object first = this.Argument(arguments, 0);
            if (arguments.Count >= 3 && !(first is string))
            {
                return Strings.InStr(Conversions.ToInteger(first), Conversions.ToString(this.Argument(arguments, 1)), Conversions.ToString(this.Argument(arguments, 2)), (CompareMethod)Conversions.ToInteger(this.Argument(arguments, 3, 0)));
            }

            return Strings.InStr(Conversions.ToString(first), Conversions.ToString(this.Argument(arguments, 1)), (CompareMethod)Conversions.ToInteger(this.Argument(arguments, 2, 0)));
        }

        private DateInterval GetDateInterval(object interval)
        {
            if (interval is DateInterval)
            {
                return (DateInterval)interval;
            }

            string text = Conversions.ToString(interval);
            switch (text != null ? text.ToLower() : null)
            {
                case "yyyy":
                    return DateInterval.Year;
                case "q":
                    return DateInterval.Quarter;
                case "m":
                    return DateInterval.Month;
                case "y":
                    return DateInterval.DayOfYear;
                case "d":
                    return DateInterval.Day;
                case "w":
                    return DateInterval.Weekday;
                case "ww":
                    return DateInterval.WeekOfYear;
                case "h":
                    return DateInterval.Hour;
                case "n":
                    return DateInterval.Minute;
                case "s":
                    return DateInterval.Second;
                default:
                    int number;
                    if (int.TryParse(text, out number))
                    {
                        return (DateInterval)number;
                    }
                    return (DateInterval)Enum.Parse(typeof(DateInterval), text, true);
            }
        }

        /// <summary>
        /// Formats a value like the Format function, in the culture the engine formats with.
        /// </summary>
        private string Format(List<ExpressionEval> arguments)
        {
            object value = this.Argument(arguments, 0);
            CultureInfo culture = this.ExpressionEngine.CurrentCulture;
            if (culture == null && this.ExpressionEngine.PageModel != null)
            {
                culture = this.ExpressionEngine.PageModel.ReportCulture ?? this.ExpressionEngine.PageModel.Culture;
            }

            System.Threading.Thread thread = System.Threading.Thread.CurrentThread;
            CultureInfo threadCulture = thread.CurrentCulture;
            try
            {
                if (culture != null)
                {
                    thread.CurrentCulture = culture;
                }

                // String.Format, whose class name the engine strips, takes a composite format first.
                string composite = value as string;
                if (arguments.Count > 1 && composite != null && composite.Contains("{0"))
                {
                    return string.Format(culture ?? threadCulture, composite, arguments.Skip(1).Select(argument => (object)argument.Evaluate()).ToArray());
                }

                return value == null ? string.Empty : Strings.Format(value, Conversions.ToString(this.Argument(arguments, 1, string.Empty)));
            }
            finally
            {
                thread.CurrentCulture = threadCulture;
            }
        }

        /// <summary>
        /// Running total of the argument over the rows of the current dataset, from its first row
        /// to the row being evaluated.
        /// </summary>
        private object Cumulative(ExpressionEval argument)
        {
            if (this.ExpressionEngine.ReportItemModel != null)
            {
                this.ExpressionEngine.ReportItemModel.HasCumulative = true;
            }

            object value = argument.Evaluate();
            BoldReports.RDL.Data.ReportModel model = this.ExpressionEngine.PageModel;
            object data = this.ExpressionEngine.Data;
            object current = data is IList && (data as IList).Count > 0 ? (data as IList)[0] : data;
            IList rows = model.ProcessedData != null && this.ExpressionEngine.DataSetName != null ? model.ProcessedData.GetDataSource(this.ExpressionEngine.DataSetName) as IList : null;
            int index = rows != null && current != null ? rows.IndexOf(current) : -1;
            if (index < 0)
            {
                return value;
            }

            object total = null;
            try
            {
                for (int i = 0; i <= index; i++)
                {
                    this.ExpressionEngine.Data = rows[i];
                    total = Operators.AddObject(total, argument.Evaluate());
                }
            }
            finally
            {
                this.ExpressionEngine.Data = data;
            }

            return total;
        }

        #endregion

        #region Names

        /// <summary>
        /// The enumerations of the Visual Basic runtime by name.
        /// </summary>
        private static Dictionary<string, Type> runtimeEnums;

        /// <summary>
        /// Returns the value of a Visual Basic constant or enumeration member written as a name
        /// (vbCrLf, DateInterval.Day, FirstDayOfWeek.Monday ...), or null when the name is none.
        /// </summary>
        private static bool TryGetConstant(string name, string member, out object value)
        {
            value = null;
            System.Reflection.Assembly runtime = typeof(Strings).Assembly;
            if (member == null)
            {
                System.Reflection.FieldInfo constant = typeof(Constants).GetField(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
                if (constant != null)
                {
                    value = constant.GetValue(null);
                    return true;
                }
                return false;
            }

            if (string.Equals(name, "ControlChars", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "Constants", StringComparison.OrdinalIgnoreCase))
            {
                Type type = string.Equals(name, "Constants", StringComparison.OrdinalIgnoreCase) ? typeof(Constants) : typeof(ControlChars);
                System.Reflection.FieldInfo field = type.GetField(member, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
                if (field != null)
                {
                    value = field.GetValue(null);
                    return true;
                }
                return false;
            }

            if (runtimeEnums == null)
            {
                runtimeEnums = runtime.GetTypes().Where(type => type.IsEnum && type.IsPublic).ToDictionary(type => type.Name, StringComparer.OrdinalIgnoreCase);
            }

            Type enumType;
            runtimeEnums.TryGetValue(name, out enumType);
            if (enumType != null && Enum.GetNames(enumType).Any(enumName => string.Equals(enumName, member, StringComparison.OrdinalIgnoreCase)))
            {
                value = Enum.Parse(enumType, member, true);
                return true;
            }

            return false;
        }

        #endregion

        #region Parser

        private enum TokenKind
        {
            String,
            Number,
            Date,
            Identifier,
            Operator,
            LeftParenthesis,
            RightParenthesis,
            Comma,
            Dot,
            Bang,
            RawArguments,
            End
        }

        private class Token
        {
            internal TokenKind Kind;
            internal string Text;
            internal object Value;
            internal int Start;
            internal int End;
        }

        /// <summary>
        /// Turns the expression text into the operands and operators of an ExpressionEval.
        /// </summary>
        private class Parser
        {
            private readonly string text;
            private readonly ExpressionEval owner;
            private readonly List<Token> tokens;
            private int position;

            internal Parser(string text, ExpressionEval owner)
            {
                this.text = text ?? string.Empty;
                this.owner = owner;
                this.tokens = this.Tokenize();
            }

            private ExpressionEngine Engine
            {
                get { return this.owner.ExpressionEngine; }
            }

            private Token Current
            {
                get { return this.tokens[this.position]; }
            }

            private Token Next
            {
                get { return this.tokens[Math.Min(this.position + 1, this.tokens.Count - 1)]; }
            }

            internal List<object> Parse()
            {
                if (this.Current.Kind == TokenKind.End)
                {
                    return new List<object>();
                }

                List<object> parsed = this.ParseSequence(int.MaxValue);
                if (this.Current.Kind != TokenKind.End)
                {
                    throw this.Error("Unexpected '" + this.Current.Text + "'");
                }

                return parsed;
            }

            private Exception Error(string message)
            {
                return ReportUtil.UpdateException(this.owner.CommonProperties, "RE0332", null, null, null, this.text, message + " in the expression '" + this.text + "'.", "", null, "Parse", "ExpressionEval");
            }

            #region Tokens

            private List<Token> Tokenize()
            {
                List<Token> list = new List<Token>();
                int i = 0;
                while (i < this.text.Length)
                {
                    char c = this.text[i];
                    if (char.IsWhiteSpace(c))
                    {
                        i++;
                        continue;
                    }

                    int start = i;
                    if (c == '"')
                    {
                        StringBuilder builder = new StringBuilder();
                        i++;
                        while (true)
                        {
                            if (i >= this.text.Length)
                            {
                                throw this.Error("A string is not closed");
                            }
                            if (this.text[i] == '"')
                            {
                                if (i + 1 < this.text.Length && this.text[i + 1] == '"')
                                {
                                    builder.Append('"');
                                    i += 2;
                                    continue;
                                }
                                i++;
                                break;
                            }
                            builder.Append(this.text[i]);
                            i++;
                        }
                        list.Add(new Token() { Kind = TokenKind.String, Value = builder.ToString(), Text = this.text.Substring(start, i - start), Start = start, End = i });
                    }
                    else if (c == '#' && this.text.IndexOf('#', i + 1) > i)
                    {
                        int end = this.text.IndexOf('#', i + 1);
                        string dateText = this.text.Substring(i + 1, end - i - 1).Trim();
                        i = end + 1;
                        list.Add(new Token() { Kind = TokenKind.Date, Value = DateTime.Parse(dateText, CultureInfo.InvariantCulture), Text = dateText, Start = start, End = i });
                    }
                    else if (char.IsDigit(c) || (c == '.' && i + 1 < this.text.Length && char.IsDigit(this.text[i + 1]) && (list.Count == 0 || (list.Last().Kind != TokenKind.Identifier && list.Last().Kind != TokenKind.RightParenthesis))))
                    {
                        i = this.ReadNumber(i, list);
                    }
                    else if (c == '&' && i + 1 < this.text.Length && (this.text[i + 1] == 'H' || this.text[i + 1] == 'h' || this.text[i + 1] == 'O' || this.text[i + 1] == 'o')
                        && i + 2 < this.text.Length && Uri.IsHexDigit(this.text[i + 2]))
                    {
                        bool isHex = this.text[i + 1] == 'H' || this.text[i + 1] == 'h';
                        i += 2;
                        int digitsStart = i;
                        while (i < this.text.Length && Uri.IsHexDigit(this.text[i]))
                        {
                            i++;
                        }
                        long number = Convert.ToInt64(this.text.Substring(digitsStart, i - digitsStart), isHex ? 16 : 8);
                        list.Add(new Token() { Kind = TokenKind.Number, Value = number <= int.MaxValue ? (object)(int)number : number, Text = this.text.Substring(start, i - start), Start = start, End = i });
                    }
                    else if (char.IsLetter(c) || c == '_' || c == '[')
                    {
                        bool escaped = c == '[';
                        if (escaped)
                        {
                            i++;
                        }
                        while (i < this.text.Length && (char.IsLetterOrDigit(this.text[i]) || this.text[i] == '_'))
                        {
                            i++;
                        }
                        string name = this.text.Substring(escaped ? start + 1 : start, i - (escaped ? start + 1 : start));
                        if (escaped && i < this.text.Length && this.text[i] == ']')
                        {
                            i++;
                        }
                        if (name == "_" && !escaped)
                        {
                            continue;
                        }
                        list.Add(new Token() { Kind = TokenKind.Identifier, Text = name, Start = start, End = i });
                        i = this.ReadLookupArguments(name, i, list);
                    }
                    else
                    {
                        string two = i + 1 < this.text.Length ? this.text.Substring(i, 2) : null;
                        if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "==" || two == "<<" || two == ">>" || two == "&&" || two == "||")
                        {
                            i += 2;
                            list.Add(new Token() { Kind = TokenKind.Operator, Text = two == "<>" ? "!=" : two, Start = start, End = i });
                            continue;
                        }

                        i++;
                        switch (c)
                        {
                            case '(':
                                list.Add(new Token() { Kind = TokenKind.LeftParenthesis, Text = "(", Start = start, End = i });
                                break;
                            case ')':
                                list.Add(new Token() { Kind = TokenKind.RightParenthesis, Text = ")", Start = start, End = i });
                                break;
                            case ',':
                                list.Add(new Token() { Kind = TokenKind.Comma, Text = ",", Start = start, End = i });
                                break;
                            case '.':
                                list.Add(new Token() { Kind = TokenKind.Dot, Text = ".", Start = start, End = i });
                                break;
                            case '!':
                                list.Add(new Token() { Kind = TokenKind.Bang, Text = "!", Start = start, End = i });
                                break;
                            case '+':
                            case '-':
                            case '*':
                            case '/':
                            case '\\':
                            case '^':
                            case '&':
                            case '=':
                            case '<':
                            case '>':
                            case '%':
                                list.Add(new Token() { Kind = TokenKind.Operator, Text = c.ToString(), Start = start, End = i });
                                break;
                            default:
                                throw this.Error("The character '" + c + "' is not expected");
                        }
                    }
                }

                list.Add(new Token() { Kind = TokenKind.End, Text = string.Empty, Start = this.text.Length, End = this.text.Length });
                return list;
            }

            /// <summary>
            /// Keeps the arguments of Lookup, LookupSet and MultiLookup as text: the expression
            /// engine has written them as the keys of their expressions.
            /// </summary>
            private int ReadLookupArguments(string name, int i, List<Token> list)
            {
                string lowerName = name.ToLower();
                if (lowerName != "lookup" && lowerName != "lookupset" && lowerName != "multilookup")
                {
                    return i;
                }

                int open = i;
                while (open < this.text.Length && char.IsWhiteSpace(this.text[open]))
                {
                    open++;
                }

                if (open >= this.text.Length || this.text[open] != '(')
                {
                    return i;
                }

                int depth = 0;
                bool inString = false;
                for (int end = open; end < this.text.Length; end++)
                {
                    char c = this.text[end];
                    if (c == '"')
                    {
                        inString = !inString;
                    }
                    else if (!inString && c == '(')
                    {
                        depth++;
                    }
                    else if (!inString && c == ')' && --depth == 0)
                    {
                        list.Add(new Token() { Kind = TokenKind.RawArguments, Text = this.text.Substring(open + 1, end - open - 1), Start = open, End = end + 1 });
                        return end + 1;
                    }
                }

                throw this.Error("A parenthesis is not closed");
            }

            private int ReadNumber(int i, List<Token> list)
            {
                int start = i;
                bool isReal = false;
                while (i < this.text.Length && char.IsDigit(this.text[i]))
                {
                    i++;
                }
                if (i + 1 < this.text.Length && this.text[i] == '.' && char.IsDigit(this.text[i + 1]))
                {
                    isReal = true;
                    i++;
                    while (i < this.text.Length && char.IsDigit(this.text[i]))
                    {
                        i++;
                    }
                }
                if (i < this.text.Length && (this.text[i] == 'e' || this.text[i] == 'E')
                    && i + 1 < this.text.Length && (char.IsDigit(this.text[i + 1]) || ((this.text[i + 1] == '+' || this.text[i + 1] == '-') && i + 2 < this.text.Length && char.IsDigit(this.text[i + 2]))))
                {
                    isReal = true;
                    i += 2;
                    while (i < this.text.Length && char.IsDigit(this.text[i]))
                    {
                        i++;
                    }
                }

                string number = this.text.Substring(start, i - start);
                string suffix = string.Empty;
                if (i < this.text.Length && "DdFfRrIiLlSs@!%".IndexOf(this.text[i]) >= 0 && (i + 1 >= this.text.Length || !char.IsLetterOrDigit(this.text[i + 1])))
                {
                    suffix = this.text[i].ToString().ToUpper();
                    i++;
                }

                object value;
                switch (suffix)
                {
                    case "D":
                    case "@":
                        value = decimal.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
                        break;
                    case "F":
                    case "!":
                        value = float.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
                        break;
                    case "R":
                        value = double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
                        break;
                    case "L":
                        value = long.Parse(number, CultureInfo.InvariantCulture);
                        break;
                    case "S":
                        value = short.Parse(number, CultureInfo.InvariantCulture);
                        break;
                    case "I":
                    case "%":
                        value = int.Parse(number, CultureInfo.InvariantCulture);
                        break;
                    default:
                        if (isReal)
                        {
                            value = double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            long integer = long.Parse(number, CultureInfo.InvariantCulture);
                            value = integer <= int.MaxValue ? (object)(int)integer : integer;
                        }
                        break;
                }

                list.Add(new Token() { Kind = TokenKind.Number, Value = value, Text = this.text.Substring(start, i - start), Start = start, End = i });
                return i;
            }

            #endregion

            #region Sequences and operands

            /// <summary>
            /// Reads operands and the binary operators between them, up to an operator whose
            /// precedence is the given one or lower.
            /// </summary>
            private List<object> ParseSequence(int stopPrecedence)
            {
                List<object> list = new List<object>();
                list.Add(this.ParseOperand());
                while (true)
                {
                    BinaryOperator binaryOperator = this.GetBinaryOperator(this.Current);
                    if (binaryOperator == null || binaryOperator.Precedence >= stopPrecedence)
                    {
                        break;
                    }

                    this.position++;
                    list.Add(binaryOperator);
                    list.Add(this.ParseOperand());
                }

                return list;
            }

            private BinaryOperator GetBinaryOperator(Token token)
            {
                string op = null;
                bool isNot = false;
                if (token.Kind == TokenKind.Operator)
                {
                    op = token.Text == "==" ? "=" : token.Text;
                }
                else if (token.Kind == TokenKind.Identifier)
                {
                    switch (token.Text.ToLower())
                    {
                        case "and":
                            op = ExpressionMatch.AndOperator;
                            break;
                        case "or":
                            op = ExpressionMatch.OrOperator;
                            break;
                        case "mod":
                            op = ExpressionMatch.ModOperator;
                            break;
                        case "like":
                            op = ExpressionMatch.LikeOperator;
                            break;
                        case "is":
                            op = ExpressionMatch.IsOperator;
                            break;
                        case "isnot":
                            op = ExpressionMatch.IsOperator;
                            isNot = true;
                            break;
                        case "xor":
                            op = ExpressionMatch.XorOperator;
                            break;
                        case "andalso":
                            op = ExpressionMatch.AndAlsoOperator;
                            break;
                        case "orelse":
                            op = ExpressionMatch.OrElseOperator;
                            break;
                    }
                }

                if (op == null)
                {
                    return null;
                }

                BinaryOperator binaryOperator = isNot ? new IsNotOperator(this.owner.CommonProperties) : new BinaryOperator(op, this.owner.CommonProperties);
                if (op == "^")
                {
                    binaryOperator.Precedence = ExponentPrecedence;
                }
                else if (op == "&")
                {
                    binaryOperator.Precedence = ConcatenatePrecedence;
                }

                return binaryOperator;
            }

            private object ParseOperand()
            {
                Token token = this.Current;
                if (token.Kind == TokenKind.Operator && (token.Text == "-" || token.Text == "+"))
                {
                    this.position++;
                    return new UnaryExp(new UnaryOperator(token.Text), this.ParseOperand(), this.owner);
                }

                if (token.Kind == TokenKind.Identifier && string.Equals(token.Text, "Not", StringComparison.OrdinalIgnoreCase))
                {
                    this.position++;
                    List<object> operand = this.ParseSequence(LogicalPrecedence);
                    object negated = operand.Count == 1 ? operand[0] : new ExpressionEval(operand, this.text, this.Engine);
                    return new UnaryExp(new UnaryOperator("!"), negated, this.owner);
                }

                return this.ParsePostfix(this.ParsePrimary());
            }

            private object ParsePrimary()
            {
                Token token = this.Current;
                switch (token.Kind)
                {
                    case TokenKind.String:
                    case TokenKind.Number:
                    case TokenKind.Date:
                        this.position++;
                        return new ConstantExp(token.Value);
                    case TokenKind.LeftParenthesis:
                        this.position++;
                        List<object> inner = this.ParseSequence(int.MaxValue);
                        this.Expect(TokenKind.RightParenthesis);
                        return new ExpressionEval(inner, this.text.Substring(token.End, Math.Max(0, this.tokens[this.position - 1].Start - token.End)), this.Engine);
                    case TokenKind.Identifier:
                        this.position++;
                        return this.ParseName(token);
                    default:
                        throw this.Error(token.Kind == TokenKind.End ? "The expression ends unexpectedly" : "Unexpected '" + token.Text + "'");
                }
            }

            private void Expect(TokenKind kind)
            {
                if (this.Current.Kind != kind)
                {
                    throw this.Error("Expected '" + (kind == TokenKind.RightParenthesis ? ")" : kind.ToString()) + "' but found '" + this.Current.Text + "'");
                }

                this.position++;
            }

            /// <summary>
            /// Reads the member name after "!" or "." (Fields!Name, Fields("Name"), Fields.Item("Name")).
            /// </summary>
            private string ReadCollectionMember()
            {
                if ((this.Current.Kind == TokenKind.Bang || this.Current.Kind == TokenKind.Dot) && this.Next.Kind == TokenKind.Identifier
                    && !(this.Current.Kind == TokenKind.Dot && string.Equals(this.Next.Text, "Item", StringComparison.OrdinalIgnoreCase)))
                {
                    this.position += 2;
                    return this.tokens[this.position - 1].Text;
                }

                if (this.Current.Kind == TokenKind.Dot && string.Equals(this.Next.Text, "Item", StringComparison.OrdinalIgnoreCase))
                {
                    this.position += 2;
                }

                if (this.Current.Kind == TokenKind.LeftParenthesis && this.Next.Kind == TokenKind.String
                    && this.tokens[Math.Min(this.position + 2, this.tokens.Count - 1)].Kind == TokenKind.RightParenthesis)
                {
                    string name = this.Next.Value as string;
                    this.position += 3;
                    return name;
                }

                return null;
            }

            private object ParseName(Token token)
            {
                string name = token.Text;
                string lowerName = name.ToLower();
                List<object> chain = new List<object>();

                switch (lowerName)
                {
                    case "fields":
                        string field = this.ReadCollectionMember();
                        if (field != null)
                        {
                            ObjectEval fieldMember = new ObjectEval(this.Engine);
                            fieldMember.SetMember(field);
                            chain.Add(fieldMember);
                        }
                        return new ChainExp(new FieldExpression(this.Engine), chain, this.owner);
                    case "parameters":
                        string parameter = this.ReadCollectionMember();
                        if (parameter != null)
                        {
                            ObjectEval parameterMember = new ObjectEval(this.Engine);
                            parameterMember.SetMember(parameter);
                            chain.Add(parameterMember);
                        }
                        return new ChainExp(new ParameterExpression(this.Engine) { Name = parameter }, chain, this.owner);
                    case "variables":
                        string variable = this.ReadCollectionMember();
                        if (variable != null)
                        {
                            ObjectEval variableMember = new ObjectEval(this.Engine);
                            variableMember.SetMember(variable);
                            chain.Add(variableMember);
                        }
                        return new ChainExp(new VariableExpression(this.Engine), chain, this.owner);
                    case "globals":
                        string global = this.ReadCollectionMember();
                        if (global != null)
                        {
                            ObjectEval globalMember = new ObjectEval(this.Engine);
                            globalMember.SetMember(global);
                            chain.Add(globalMember);
                        }
                        return new ChainExp(new GlobalsExpression(this.Engine), chain, this.owner);
                    case "user":
                        string user = this.ReadCollectionMember();
                        if (user != null)
                        {
                            ObjectEval userMember = new ObjectEval(this.Engine);
                            userMember.SetMember(user);
                            chain.Add(userMember);
                        }
                        return new ChainExp(new UserExpression(this.Engine), chain, this.owner);
                    case "reportitems":
                        ReportItemExpression reportItem = new ReportItemExpression(this.Engine) { ReportItemName = this.ReadCollectionMember() };
                        this.SkipValueMember();
                        return reportItem;
                    case "me":
                        ReportItemExpression me = new ReportItemExpression(this.Engine);
                        this.SkipValueMember();
                        return me;
                    case "nothing":
                        return new ConstantExp(null);
                    case "true":
                    case "vbtrue":
                        return new ConstantExp(true);
                    case "false":
                    case "vbfalse":
                        return new ConstantExp(false);
                    case "lookup":
                    case "lookupset":
                    case "multilookup":
                        if (this.Current.Kind == TokenKind.RawArguments)
                        {
                            return this.ParseLookup(lowerName);
                        }
                        break;
                    case "datepreset":
                        if (this.Current.Kind == TokenKind.Dot && this.Next.Kind == TokenKind.Identifier)
                        {
                            this.position += 2;
                            return new ConstantExp(this.tokens[this.position - 1].Text);
                        }
                        break;
                }

                if (this.Current.Kind == TokenKind.LeftParenthesis)
                {
                    return new FunctionExp(lowerName, this.ParseArguments(), this.owner);
                }

                object constant;
                if (this.Current.Kind == TokenKind.Dot && this.Next.Kind == TokenKind.Identifier && TryGetConstant(name, this.Next.Text, out constant))
                {
                    this.position += 2;
                    return new ConstantExp(constant);
                }

                if (this.Current.Kind != TokenKind.Dot && TryGetConstant(name, null, out constant))
                {
                    return new ConstantExp(constant);
                }

                switch (lowerName)
                {
                    case "now":
                    case "today":
                    case "timeofday":
                    case "timer":
                    case "datestring":
                    case "timestring":
                    case "rnd":
                        return new FunctionExp(lowerName, new List<ExpressionEval>(), this.owner);
                }

                if (this.Current.Kind == TokenKind.Dot || this.Current.Kind == TokenKind.Bang)
                {
                    CodeClassEval codeClass = new CodeClassEval(this.Engine);
                    codeClass.SetClass(name);
                    return codeClass;
                }

                throw this.Error("The name '" + name + "' is not known");
            }

            /// <summary>
            /// Skips the ".Value" after ReportItems!Name and Me, which the report item value stands for.
            /// </summary>
            private void SkipValueMember()
            {
                if (this.Current.Kind == TokenKind.Dot && string.Equals(this.Next.Text, "Value", StringComparison.OrdinalIgnoreCase))
                {
                    this.position += 2;
                }
            }

            private object ParseLookup(string functionName)
            {
                string arguments = this.Current.Text;
                this.position++;
                List<string> parts = SplitArguments(arguments);
                if (parts.Count != 4)
                {
                    throw this.Error("The function '" + functionName + "' takes four arguments");
                }

                return new LookupExp()
                {
                    FunctionName = functionName,
                    SourceKey = this.owner.GetLookupKey(parts[0]),
                    DestinationKey = this.owner.GetLookupKey(parts[1]),
                    ResultKey = this.owner.GetLookupKey(parts[2]),
                    DataSetName = parts[3].Trim().Trim('"').Trim(),
                    Owner = this.owner
                };
            }

            private static List<string> SplitArguments(string arguments)
            {
                List<string> parts = new List<string>();
                int depth = 0;
                bool inString = false;
                int start = 0;
                for (int i = 0; i < arguments.Length; i++)
                {
                    char c = arguments[i];
                    if (c == '"')
                    {
                        inString = !inString;
                    }
                    else if (!inString && c == '(')
                    {
                        depth++;
                    }
                    else if (!inString && c == ')')
                    {
                        depth--;
                    }
                    else if (!inString && depth == 0 && c == ',')
                    {
                        parts.Add(arguments.Substring(start, i - start));
                        start = i + 1;
                    }
                }

                parts.Add(arguments.Substring(start));
                return parts;
            }

            private List<ExpressionEval> ParseArguments()
            {
                List<ExpressionEval> arguments = new List<ExpressionEval>();
                this.Expect(TokenKind.LeftParenthesis);
                if (this.Current.Kind == TokenKind.RightParenthesis)
                {
                    this.position++;
                    return arguments;
                }

                while (true)
                {
                    int start = this.Current.Start;
                    List<object> argument = this.ParseSequence(int.MaxValue);
                    arguments.Add(new ExpressionEval(argument, this.text.Substring(start, this.tokens[this.position - 1].End - start), this.Engine));
                    if (this.Current.Kind == TokenKind.Comma)
                    {
                        this.position++;
                        continue;
                    }

                    this.Expect(TokenKind.RightParenthesis);
                    return arguments;
                }
            }

            private object ParsePostfix(object operand)
            {
                object head = operand;
                List<object> chain = null;
                if (operand is ChainExp)
                {
                    head = (operand as ChainExp).Head;
                    chain = (operand as ChainExp).Chain;
                }

                while (true)
                {
                    if ((this.Current.Kind == TokenKind.Dot || this.Current.Kind == TokenKind.Bang) && this.Next.Kind == TokenKind.Identifier)
                    {
                        string member = this.Next.Text;
                        this.position += 2;
                        ObjectEval access = new ObjectEval(this.Engine);
                        if (this.Current.Kind == TokenKind.LeftParenthesis)
                        {
                            access.SetMethod(member, this.ParseArguments().Cast<object>().ToArray());
                        }
                        else
                        {
                            access.SetMember(member);
                        }

                        if (chain == null)
                        {
                            chain = new List<object>();
                        }
                        chain.Add(access);
                    }
                    else if (this.Current.Kind == TokenKind.LeftParenthesis)
                    {
                        if (chain == null)
                        {
                            chain = new List<object>();
                        }
                        chain.Add(new IndexExp() { Arguments = this.ParseArguments() });
                    }
                    else
                    {
                        break;
                    }
                }

                return chain == null || chain.Count == 0 ? head : new ChainExp(head, chain, this.owner);
            }

            #endregion
        }

        #endregion
    }
}
