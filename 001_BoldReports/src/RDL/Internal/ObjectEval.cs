/*
 * Resolves one step of a member-access or method-call chain in a report expression, taking the
 * object produced by the previous step and returning the next value. A step is a member read when
 * SetMember stored a name, and a method call when SetMethod stored a method name and raw
 * arguments. Report object models (user, fields, variables, parameters) are answered by name
 * directly. CodeClassEval and NameSpaceCollection turn leading identifiers into framework types,
 * code-module instances or partial dotted paths, and the IEvaluateExp roots produce the object a
 * chain starts from. Anything not handled here falls back to the reflection helpers in
 * ObjectEvalBase. Every class holds the shared ExpressionEngine, whose PageModel and
 * ReportItemModel supply globals, parameters and render flags.
 */
using BoldReports.Processing.Internal;
using BoldReports.Processing.ObjectModels;
using BoldReports.Web;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// An internal class to get the expression value from report expressions 
/// </summary>
namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Evaluator for a single chain step; its state comes from SetMethod or SetMember and is read
    /// by Evaluate on each call.
    /// </summary>
    [JsonObject]
    internal class ObjectEval : ObjectEvalBase
    {
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public ObjectEval(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        /// <summary>
        /// Unevaluated call arguments; Evaluate resolves them through
        /// ExpressionEngine.GetFunctionParameterValue every time it runs.
        /// </summary>
        [JsonProperty]
        private object[] pars;
        [JsonProperty]
        private string methodName;

        /// <summary>
        /// When non-null the step is a member read, and it also overrides methodName as the name to
        /// call in the reflection fallback.
        /// </summary>
        [JsonProperty]
        public string variableName;

        /// <summary>
        /// Stores the method name and raw arguments without clearing variableName, so an earlier
        /// SetMember on the same instance still takes precedence.
        /// </summary>
        public void SetMethod(string functionName, object[] paras )
        {
            this.methodName = functionName;
            this.pars = paras;
        }

        public void SetMember(string memberName)
        {
            this.variableName = memberName;
        }

        /// <summary>
        /// var is the value of the previous step; the result depends on its runtime type, checked
        /// in the order below.
        /// </summary>
        internal object Evaluate(object var)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ObjectEval", "Evaluate");
            object variablePars = null;
            // Arguments are resolved up front even for member reads that never use them.
            object[] methodParameters = this.ExpressionEngine.GetFunctionParameterValue(pars);
            // Only the exact, case-sensitive name "Language" is answered here; other members of a
            // UserProfile go to the generic reflection path.
            if (var is UserProfile && variableName == "Language")
            {
                return (var as UserProfile).Language;
            }
            else if (var is Fields)
            {
                // With no member name a Fields object falls through to the generic method-call
                // path further down.
                if (variableName != null)
                {
                    return (var as Fields).GetValue(variableName);
                }
            }
            else if (var is Field)
            {
                // Member names are compared case-insensitively, so "VALUE" and "value" both read
                // Field.Value; unknown names fall through to reflection.
                if (variableName != null && variableName.ToLower() == "value")
                {
                    return (var as Field).Value;
                }
                else if (variableName != null && variableName.ToLower() == "ismissing")
                {
                    return (var as Field).IsMissing;
                }
            }
            else if (var is Variables)
            {
                if (variableName != null)
                {
                    return (var as Variables).GetValue(variableName);
                }
            }
            else if (var is Variable)
            {
                if (variableName != null && variableName.ToLower() == "value")
                {
                    return (var as Variable).Value;
                }
                else if (variableName != null && variableName.ToLower() == "writable")
                {
                    return (var as Variable).Writable;
                }
            }
            else if (var is Parameters)
            {
                if (variableName != null)
                {
                    return (var as Parameters).GetValue(variableName);
                }
            }
            else if (var is Parameter)
            {
                // Value, Label, Count and IsMultiValue are matched case-insensitively; any other
                // member name falls through to reflection.
                if (variableName != null)
                {
                    if (variableName.ToLower() == "value")
                    {
                        return (var as Parameter).Value;
                    }
                    else if (variableName.ToLower() == "label")
                    {
                        return (var as Parameter).Label;
                    }
                    else if (variableName.ToLower() == "count")
                    {
                        return (var as Parameter).Count;
                    }
                    else if (variableName.ToLower() == "ismultivalue")
                    {
                        return (var as Parameter).IsMultiValue;
                    }
                }
            }
            else if (var is CodeClassEval)
            {
                if (variableName != null)
                {
                    try
                    {
                        // A class name followed by a member, for example a static property on Math
                        // or a member of a code module.
                        variablePars = (var as CodeClassEval).EvalateMember(variableName);
                    }
                    catch (Exception ex)
                    {
                        // Any lookup failure is rethrown as report error RE0027 carrying the
                        // original message and exception.
                        throw BoldReports.RDL.Internal.ReportUtil.UpdateException(this.ExpressionEngine.PageModel.CommonProperties, "RE0027", null, null, null, ex.Message, null, null, ex, null, null);
                    }
                    return variablePars;
                }
                else
                {
                    // No member name means a method call on the class, such as a static Math
                    // method or a function in the Code module.
                    return (var as CodeClassEval).EvalateFunction(methodName, methodParameters);
                }
            }
            else if (var is NameSpaceCollection)
            {
                var value = var as NameSpaceCollection;
                // Each member read appends one segment to the dotted path. Example: with NameSpace
                // "System.Globalization", Add("CultureInfo") matches and typeof(CultureInfo) is
                // returned; an unmatched path returns the collection itself, so the next step can
                // append again.
                if (variableName != null)
                {
                    value.Add(variableName);
                    if (value.HasValue)
                    {
                        var result = value.Value;
                        value.Dispose();
                        return result;
                    }
                    else
                        return value;
                }
                else
                    throw new Exception("Dont have the support to use the " + value.NameSpace + " in expression. Contact support with expression details");
            }
            else if (var is IEvaluateExp)
            {
                // Root expressions are only converted to their object here; the result continues
                // into the Globals check and the generic handling below.
                var = ((IEvaluateExp)var).Evaluate();
            }
            if (var is Globals)
            {
                // The names are compared case-sensitively. For Word output the literal text
                // "Globals.PageNumber" or "Globals.TotalPages" is returned instead of a number.
                if (string.Equals(variableName, "PageNumber") || string.Equals(variableName, "TotalPages"))
                {
                    if (this.ExpressionEngine.PageModel.Globals.RenderFormat.Name != null && this.ExpressionEngine.PageModel.Globals.RenderFormat.Name.ToLower().Equals("word"))
                    {
                        return "Globals." + variableName;//For Globals.pagenumber and Globals.pagecount as string
                    }
                }
            }
            // Remaining member reads on a non-null object go to reflection: field, then property,
            // then the built-in names in GetValue.
            if (variableName != null && var != null)
            {
                // Flags both the report item and the page as depending on the render format; the
                // HasRenderFormat check means this is set only once per item model.
                if (variableName == "RenderFormat" && this.ExpressionEngine.ReportItemModel != null && !this.ExpressionEngine.ReportItemModel.HasRenderFormat)
                {
                    this.ExpressionEngine.ReportItemModel.HasRenderFormat = true;
                    this.ExpressionEngine.PageModel.HasRenderFormat = true;
                }
                return GetValue(variableName, var);
            }
            else
            {
                // Reached for method calls, and for member reads on a null object, which are then
                // tried as method names.
                bool hasMethod = false;
                object returnVal = null;
                string newMethodName = methodName;
                if (variableName != null)
                {
                    newMethodName = variableName;
                }
                // Parameters!X.Value(...) and .Label(...) written as calls are mapped to the
                // GetValue and GetLabel methods of the parameter object.
                if (var is Parameter)
                {
                    if (newMethodName == "Value") newMethodName = "GetValue";
                    else if (newMethodName == "Label") newMethodName = "GetLabel";
                }
                // A null argument list is passed through as null; otherwise ToArray hands
                // EvalateFunction a separate array.
                returnVal = EvalateFunction(newMethodName, var, methodParameters == null ? methodParameters : methodParameters.ToArray(), out hasMethod, this.ExpressionEngine.PageModel.CommonProperties);
                
                //Fallback for method names written with a different casing in the expression
                if (returnVal == null && !hasMethod )
                {
                    // Lower-casing makes ToString, tostring and TOSTRING all reach the fallbacks
                    // below.
                    string newmethod = newMethodName != null ? newMethodName.ToLower() : null;
                    if (newmethod != null)
                    {
                        if (newmethod == "tostring" || newmethod == "length")
                        {
                            switch (newmethod)
                            {
                                case "tostring":
                                    // With a null var this yields an empty string rather than an
                                    // error, because ToStringEval maps null to string.Empty.
                                    var value = var;
                                    object[] newParameters = methodParameters != null ? methodParameters.ToArray() : null;
                                    return this.ToStringEval(value, newParameters);
                                case "length":
                                    // A non-array, non-string value has no length here and yields
                                    // null.
                                    if (var is object[])
                                    {
                                        return (var as object[]).Length;
                                    }
                                    return (var as string)?.Length;
                            }
                        }
                    }
                }
                // Null when nothing matched; hasMethod is not returned, so callers cannot tell a
                // missing method from a null result.
                return returnVal;
            }
        }
        /// <summary>
        /// The first argument, evaluated first if it is an ExpressionEval, becomes a .NET format
        /// string. Example: a DateTime with "yyyy" gives the four-digit year, and 3.14159 with "F2"
        /// gives "3.14". Types not listed here, such as bool or byte, ignore the format and use
        /// plain ToString.
        /// </summary>
        private string ToStringEval(object var, object[] parameters)
        {
            if (parameters != null && parameters.Length > 0)
            {
                var arg = parameters.First();
                if (arg is ExpressionEval)
                {
                    arg = (arg as ExpressionEval).Evaluate();
                }
                var stringFormat = arg.ToString();
                if (var is DateTime)
                    return (((DateTime)var).ToString(stringFormat));
                else if (var is TimeSpan)
                    return (((TimeSpan)var).ToString(stringFormat));
                else if ((var is double || var is float))
                    return ((double)Convert.ChangeType(var, typeof(double))).ToString(stringFormat);
                else if ((var is long || var is int || var is uint || var is short))
                    return ((IFormattable)var).ToString(stringFormat, null);
                else if (var is decimal)
                    return (((decimal)var).ToString(stringFormat));
            }
            // A null value gives an empty string whether or not a format was supplied.
            if (var == null) return string.Empty;
            return var.ToString();
        }

    }

    /// <summary>
    /// Accumulates a dotted name path one segment at a time until it names a code-module class, a
    /// registered class or one of three fixed framework types.
    /// </summary>
    [JsonObject]
    internal class NameSpaceCollection
    {
        /// <summary>
        /// Becomes true once Add resolves a path and is never reset; Value then holds the resolved
        /// instance or Type.
        /// </summary>
        [JsonProperty]
        public bool HasValue;
        [JsonProperty]
        public object Value;
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }
        [JsonProperty]
        public string NameSpace { get; set; }
        public NameSpaceCollection(string name, ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
            NameSpace = name;
        }

        /// <summary>
        /// Lookup order is code modules, then ClassCollection, then the fixed names, so a
        /// registered name shadows a framework type. The fixed names are compared exactly, so
        /// "Web.HttpUtility" matches only when the path began at "Web".
        /// </summary>
        public void Add(string name)
        {
            string nameSpace = NameSpace + "." + name;
            if (this.ExpressionEngine.CodeModuleCollection != null && this.ExpressionEngine.CodeModuleCollection.ContainsKey(nameSpace))
            {
                HasValue = true;
                Value = this.ExpressionEngine.GetCodeModuleClassInstance(nameSpace);
            }
            else if (this.ExpressionEngine.ClassCollection != null && this.ExpressionEngine.ClassCollection.ContainsKey(nameSpace))
            {
                HasValue = true;
                Value = this.ExpressionEngine.GetClassCollectionType(nameSpace);
            }
            else if (nameSpace == "System.Globalization.CultureInfo")
            {
                HasValue = true;
                Value = typeof(System.Globalization.CultureInfo);
            }
            else if (nameSpace == "Text.RegularExpressions.Regex")
            {
                HasValue = true;
                Value = typeof(System.Text.RegularExpressions.Regex);
            }
            else if (nameSpace == "Web.HttpUtility")
            {
                HasValue = true;
                Value = typeof(System.Web.HttpUtility);
            }
            // Only an unresolved path is extended; after a match NameSpace keeps the previous
            // prefix.
            if (!HasValue)
                NameSpace = nameSpace;
        }

        /// <summary>
        /// Does not implement IDisposable; it only drops references, so callers read Value before
        /// calling it.
        /// </summary>
        public void Dispose()
        {
            this.ExpressionEngine = null;
            Value = null;
            NameSpace = null;
        }
    }

    /// <summary>
    /// The identifier that starts a chain, such as Code, Math or DateTime, resolved lazily from
    /// className by GetObject.
    /// </summary>
    [JsonObject]
    internal class CodeClassEval : ObjectEvalBase
    {
        [JsonProperty]
        private string className;
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public CodeClassEval(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        public void SetClass(string typeName)
        {
            this.className = typeName;
        }

        /// <summary>
        /// Maps className case-insensitively to a framework Type for static access. Otherwise it
        /// returns a code-module instance, or a new NameSpaceCollection that treats the name as the
        /// start of a namespace path.
        /// </summary>
        internal object GetObject()
        {
            string className = this.className;
            // Any casing of "code" is normalised to "Code" so that it matches the code-module key;
            // other names are looked up as written.
            if (this.className.ToLower()== "code")
            {
                className = "Code";
            }
            else if (this.className.ToLower() == "string")
            {
                return typeof(string);
            }
            else if (this.className.ToLower() == "timespan")
            {
                return typeof(TimeSpan);
            }
            else if (this.className.ToLower() == "array")
            {
                return typeof(System.Array);
            }
            else if (this.className.ToLower() == "datetime")
            {
                return typeof(DateTime);
            }
            else if (this.className.ToLower() == "convert")
            {
                return typeof(System.Convert);
            }
            else if (this.className.ToLower() == "dbnull")
            {
                return typeof(System.DBNull);
            }
            else if (this.className.ToLower() == "cultureinfo")
            {
                return typeof(System.Globalization.CultureInfo);
            }
            else if (this.className.ToLower() == "timezone")
            {
                return typeof(System.TimeZone);
            }
            else if (this.className.ToLower() == "timezoneinfo")
            {
                return typeof(System.TimeZoneInfo);
            }
            else if (this.className.ToLower() == "math")
            {
                return typeof(System.Math);
            }
            if (this.ExpressionEngine.CodeModuleCollection != null && this.ExpressionEngine.CodeModuleCollection.ContainsKey(className))
            {
                return this.ExpressionEngine.GetCodeModuleClassInstance(className);
            }
            // Each call builds a new collection, so separate lookups never share a partial path.
            return new NameSpaceCollection(className, this.ExpressionEngine);
        }

        /// <summary>
        /// GetObject runs again on every call, so nothing from an earlier member read is reused.
        /// </summary>
        internal object EvalateMember(string memberName)
        {
            var containedObject = GetObject();
            if (containedObject is NameSpaceCollection)
            {
                var value = containedObject as NameSpaceCollection;
                value.Add(memberName);
                if (value.HasValue)
                {
                    var result = value.Value;
                    value.Dispose();
                    return result;
                }
                else
                    return value;
            }
            // A Type result means a static member read; a module instance means an instance member
            // read.
            return GetValue(memberName, containedObject);
        }

        /// <summary>
        /// hasMethod is discarded, so a method that does not exist simply yields null.
        /// </summary>
        internal object EvalateFunction(string methodName, object[] parameters)
        {
            bool hasMethod;
            return EvalateFunction(methodName, GetObject(), parameters, out hasMethod, this.ExpressionEngine.PageModel.CommonProperties);
        }
    }

    [JsonObject]
    internal class GlobalsExpression : IEvaluateExp
    {
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public GlobalsExpression(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        /// <summary>
        /// Each evaluation marks the current report item as using globals before returning the
        /// page's shared Globals object.
        /// </summary>
        public object Evaluate()
        {
            if (this.ExpressionEngine.ReportItemModel != null)
            {
                this.ExpressionEngine.ReportItemModel.HasGlobals = true;
            }
            return this.ExpressionEngine.PageModel.Globals;
        }
    }

    [JsonObject]
    internal class UserExpression : IEvaluateExp
    {
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public UserExpression(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        public object Evaluate()
        {
            // A new User object is built over the page model on every evaluation.
            return new Processing.ObjectModels.User(this.ExpressionEngine.PageModel);
        }
    }

    [JsonObject]
    internal class VariableExpression : IEvaluateExp
    {
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public VariableExpression(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        /// <summary>
        /// Returns a new Variables wrapper each time, which the next chain step reads by name.
        /// </summary>
        public object Evaluate()
        {
            Variables variables = new Variables(this.ExpressionEngine);
            return variables;
        }
    }

    [JsonObject]
    internal class FieldExpression : IEvaluateExp
    {
        [JsonProperty]
        public RDL.DOM.Field DomField { get; set; }
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public FieldExpression(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        public object Evaluate()
        {
            // Passes itself so the Fields object can reach DomField and the engine.
            Fields fields = new Fields(this.ExpressionEngine, this);
            return fields;
        }
    }

    [JsonObject]
    internal class ParameterExpression : IEvaluateExp
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Mode { get; set; }

        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public ParameterExpression(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        /// <summary>
        /// Returns the whole parameter collection; the parameter is chosen by the next chain step.
        /// Name and Mode are not used here.
        /// </summary>
        public object Evaluate()
        {
            Parameters parameter = new Parameters(this.ExpressionEngine);
            return parameter;
        }
    }
}
