/*
 * Resolves the member and method names in report expressions against runtime objects, using
 * reflection and a few hard-wired cases. ObjectEval holds one parsed step, either a member name or
 * a method name with arguments, and applies it to the value produced by the step before it. It
 * answers report object-model types directly, passes code classes to CodeClassEval, and builds
 * dotted namespace chains through NameSpaceCollection. Anything left goes to the shared GetValue
 * or EvalateFunction lookups in ObjectEvalBase. The IEvaluateExp classes at the end supply the
 * starting objects (Globals, User, Variables, Fields, Parameters) from the shared
 * ExpressionEngine.
 */
using BoldReports.RDL.Data;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Shared reflection lookups for ObjectEval and CodeClassEval. GetValue reads a field or
    /// property, and EvalateFunction picks an overload, converts the arguments to its parameter
    /// types and invokes it.
    /// </summary>
    [JsonObject]
    internal class ObjectEvalBase
    {
        /// <summary>
        /// Returns null when nothing matches, and also when obj is null, because the type is then
        /// null and the fallback names need an instance.
        /// </summary>
        internal object GetValue(string memberName, object obj)
        {

            // A Type passed as obj names a static target: the instance is set to null so that
            // static members are read. For example, typeof(DateTime) with "MaxValue" reads the
            // static field DateTime.MaxValue.
            Type type = obj != null && obj is Type ? (obj as Type) : obj != null ? obj.GetType() : null;
            if (obj is Type)
            {
                type = (Type)(obj);
                obj = null;
            }
            bool hasMember = false;

            // Fields are tried before properties. The hasMember flag tells a member that exists
            // but holds null apart from no member at all, so a null-valued member still returns
            // without going on to the fallbacks.
            object value = ReflectionHelper.GetFieldValue(type, obj, memberName, out hasMember);

            if (hasMember)
                return value;

            value = ReflectionHelper.GetPropertyValue(type, obj, memberName, out hasMember);

            if (hasMember)
                return value;

            // Lower-casing makes the fallback names case-insensitive, so "TOUPPER" works. They
            // apply only when reflection found nothing and an instance exists. For a List<object>,
            // which has Count but no Length, "length" returns its Count: three items give 3.
            string str = memberName.ToLower();
            if (obj != null)
            {
                if (str == "tostring")
                {
                    return obj.ToString();
                }
                else if (str == "toupper")
                {
                    return obj.ToString().ToUpper();
                }
                else if (str == "tolower")
                {
                    return obj.ToString().ToLower();
                }
                else if (str == "length")
                {
                    if (obj is List<object>)
                        return (obj as List<object>).Count();
                    else if (obj is object[])
                        return (obj as object[]).Length;
                    else if (obj is string)
                        return (obj as string).Length;
                }
            }
            return null;
        }

        /// <summary>
        /// A false hasMethod together with a null result means no method fitted. Callers such as
        /// ObjectEval.Evaluate rely on that pair to try their own fallbacks.
        /// </summary>
        internal object EvalateFunction(string methodName, object obj, object[] parameters, out bool hasMethod, CommonProperties commonProperties)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ObjectEvalBase", "EvalateFunction");
            // These special cases run before reflection. DateTime.Now applies only when obj is the
            // DateTime type itself, and other method names on that type fall through to
            // reflection.
            if (obj != null && obj.Equals(typeof(DateTime)))
            {
                if (methodName.ToLower() == "now")
                {
                    hasMethod = true;
                    return DateTime.Now;
                }
            }
            else if (obj != null && obj.GetType() == typeof(object[]) && methodName.ToLower() == "contains" && parameters.Length == 1)
            {
                hasMethod = true;
                // Membership uses the list's Equals-based Contains on the first argument.
                return (obj as object[]).ToList().Contains(parameters[0]);
            }
            else if (obj != null && obj.GetType() == typeof(string) && methodName.ToUpper() == "REPLACE" && parameters.Length == 2)
            {
                hasMethod = true;
                // Both arguments are turned into text first, so "a-b".Replace("-", 1) gives "a1b".
                return (obj as string).Replace(parameters[0].ToString(), parameters[1].ToString());
            }

            hasMethod = false;

            // Same rule as GetValue: a Type target means a static call with a null instance.
            Type type = obj != null && obj is Type ? (obj as Type) : obj != null ? obj.GetType() : null;
            if (obj is Type)
            {
                obj = null;
            }
            // GetMethods with no flags returns only public methods, so non-public members can't be
            // called from expressions.
            MethodInfo[] methods = type != null ? type.GetMethods() : null;
            if (methods != null && methods.Count() > 0)
            {
                try
                {
                    int parmeterLength = parameters == null ? 0 : parameters.Length;
                    // Names match case-insensitively, and the parameter count must equal the
                    // argument count exactly, so a call has to supply every declared parameter,
                    // optional ones included.
                    var methodNames = methods.Where(method => method.Name.ToLower().Equals(methodName.ToLower()) && method.GetParameters().Count() == parmeterLength);

                    // For one-argument overloads on TimeSpan, candidates are tried in a fixed
                    // order of parameter type. CompareTo(Object) ranks 9, while
                    // CompareTo(TimeSpan) is not in the table and ranks int.MaxValue, so the
                    // Object overload is tried first.
                    if (methodNames.Count() > 1 && parmeterLength == 1 && type.GetTypeInfo().FullName == "System.TimeSpan")
                    {
                        var precedence = new Dictionary<string, int>
                        {
                            ["System.Decimal"] = 0,
                            ["System.Double"] = 1,
                            ["System.Int16"] = 2,
                            ["System.Int32"] = 3,
                            ["System.Int64"] = 4,
                            ["System.Char"] = 5,
                            ["System.DateTimeOffset"] = 6,
                            ["System.DateTime"] = 7,
                            ["System.String"] = 8,
                            ["System.Object"] = 9,
                            ["System.Array"] = 10
                        };
                        // OrderBy is stable, so overloads with equal rank keep their reflection
                        // order.
                        methodNames = methodNames
                            .Where(mi => mi.GetParameters().Length == 1)
                            .OrderBy(mi =>
                            {
                                var pt = mi.GetParameters()[0].ParameterType;
                                var pf = pt.FullName ?? pt.ToString();
                                return precedence.TryGetValue(pf, out var ordering) ? ordering : int.MaxValue;
                            })
                            .ToList();
                    }

                    MethodInfo method = null;
                    if (methodNames != null)
                    {
                        object[] methodParameters = null;
                        foreach (MethodInfo mi in methodNames)
                        {
                            // Each candidate starts out accepted. Any argument that can't be
                            // converted clears hasMethod, which skips the rest of that candidate's
                            // parameters.
                            hasMethod = true;
                            ParameterInfo[] parameterInfos = mi.GetParameters();
                            methodParameters = new object[parmeterLength];

                            int i = 0;
                            foreach (ParameterInfo pi in parameterInfos)
                            {
                                if (!hasMethod)
                                    break;

                                if (i >= parameters.Length)
                                {
                                    if (pi.IsOptional)
                                        continue;
                                    else
                                    {
                                        hasMethod = false;
                                        break;
                                    }
                                }
                                // Each argument is converted by the parameter's lower-cased full
                                // type name. Matching is by substring and runs top to bottom, so
                                // branch order matters.
                                object para = parameters[i]; object value = null; double result = 0;
                                if (i < parameters.Length)
                                {
                                    var paraName = pi.ParameterType.FullName.ToLower();
                                    // An argument that is already exactly the parameter type
                                    // passes through unchanged. That is why the later subclass
                                    // check never has to handle a type equal to its own.
                                    if ((para != null && para.GetType() == pi.ParameterType))
                                    {
                                        value = para;
                                    }
                                    else if (paraName.Contains("decimal"))
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            // Array parameters accept only a List of the exact
                                            // element type, converted with ToArray.
                                            if (para != null) value = (para as List<decimal>).ToArray();
                                        }
                                        else
                                        {
                                            // A null or unparseable argument becomes 0m.
                                            decimal parameter = 0;
                                            if (para != null) decimal.TryParse(para.ToString(), out parameter);
                                            value = parameter;
                                        }
                                    }
                                    else if (paraName.Contains("double"))
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            if (para != null) value = (para as List<double>).ToArray();
                                        }
                                        else
                                        {
                                            // A null or unparseable argument leaves result at 0.
                                            if (para != null) double.TryParse(para.ToString(), out result);
                                            value = result;
                                        }
                                    }
                                    else if (paraName.Contains("int16"))
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            if (para != null) value = (para as List<short>).ToArray();
                                        }
                                        else
                                        {
                                            // Text is parsed as a double, rounded, then parsed as
                                            // a short. "2.6" becomes 3, "2.5" becomes 2 under
                                            // Math.Round's to-even rule, and 40000 fails the short
                                            // parse and becomes 0.
                                            if (para != null) double.TryParse(para.ToString(), out result);
                                            short parameter = 0;
                                            short.TryParse(Math.Round(result).ToString(), out parameter);
                                            value = parameter;
                                        }
                                    }
                                    else if (paraName.Contains("int32"))
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            if (para != null) value = (para as List<int>).ToArray();
                                        }
                                        else
                                        {
                                            // The int path works the same way: "7.8" becomes 8,
                                            // and 1e10 overflows the int parse and becomes 0.
                                            if (para != null) double.TryParse(para.ToString(), out result);
                                            int parameter = 0;
                                            int.TryParse(Math.Round(result).ToString(), out parameter);
                                            value = parameter;
                                        }
                                    }
                                    else if (paraName.Contains("int64"))
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            if (para != null) value = (para as List<long>).ToArray();
                                        }
                                        else
                                        {
                                            // The long path works the same way: rounding goes
                                            // through a double, then the result is parsed as a
                                            // long.
                                            if (para != null) double.TryParse(parameters[i].ToString(), out result);
                                            long parameter = 0;
                                            long.TryParse(Math.Round(result).ToString(), out parameter);
                                            value = parameter;
                                        }
                                    }
                                    else if (paraName.Contains("char") && para != null && para is string)
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            if (para != null) value = para.ToString().ToCharArray();
                                        }
                                        else
                                        {
                                            var parameter = para.ToString();
                                            if (parameter.Length > 0)
                                                value = parameter[0];
                                            else
                                                value = (char)0;
                                        }
                                    }
                                    else if (paraName.Contains("datetimeoffset"))
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            if (para != null) value = (para as List<DateTimeOffset>).ToArray();
                                        }
                                        else
                                        {
                                            // A null argument becomes the current time. Text that
                                            // fails to parse becomes the TryParse failure value.
                                            DateTimeOffset parameter = DateTimeOffset.Now;
                                            if (para != null) DateTimeOffset.TryParse(para.ToString(), out parameter);
                                            value = parameter;
                                        }
                                    }
                                    else if (paraName.Contains("datetime"))
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            if (para != null) value = (para as List<DateTime>).ToArray();
                                        }
                                        else if (para == null)
                                            value = null;
                                        else
                                        {
                                            DateTime parameter = DateTime.Now;
                                            if (para != null) DateTime.TryParse(para.ToString(), out parameter);
                                            value = parameter;
                                        }
                                    }
                                    else if (paraName.ToLower().Contains("string") && para != null && para.GetType().Name.ToLower().Contains("string"))
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            // A single string given for a string-array parameter
                                            // is wrapped as a one-element array.
                                            if (para != null) value = new string[] { para.ToString() };
                                        }
                                        else if (para == null || para is string)
                                            value = para != null ? para.ToString() : null;
                                    }
                                    else if (paraName.Contains("object"))
                                    {
                                        if (pi.ParameterType.IsArray)
                                        {
                                            // An object[] parameter accepts only a List<object>. A
                                            // plain object parameter takes the argument as it is.
                                            if (para != null) value = (para as List<object>).ToArray();
                                        }
                                        else
                                            value = para;
                                    }
                                    else if (paraName.Contains("array"))
                                    {
                                        // Parameters typed as arrays take a List<object> converted
                                        // to an array, or any value that is already an array.
                                        // Other values leave the slot null.
                                        if (para != null && para is List<object>)
                                            value = (para as List<object>)?.ToArray();
                                        else if (para != null && para != null && para.GetType().IsArray)
                                            value = para;
                                    }
                                    else if (string.Equals(pi.ParameterType.FullName, "BoldReports.RDL.DOM.Parameter"))
                                    {
                                        // A DOM.Parameter parameter is built on the spot. A string
                                        // is used as its Value, and other enumerables keep only
                                        // their string items joined by spaces, so ["a", "b"] gives
                                        // "a b".
                                        DOM.Parameter parameter = new DOM.Parameter();
                                        if (para == null || string.Equals(para.GetType().FullName, "System.String"))
                                        {
                                            parameter.Value = para != null ? para.ToString() : null;
                                        }
                                        else
                                        {
                                            var values = (para as IEnumerable).OfType<string>().ToArray();
                                            parameter.Value = string.Join(" ", values);
                                        }
                                        value = parameter;
                                    }
                                    else if (para == null)
                                    {
                                        // For any other parameter type, a null argument is passed
                                        // as null and the candidate stays accepted.
                                        value = para;
                                    }
                                    else if (pi.ParameterType.IsInterface)
                                    {
                                        // Interfaces are matched by simple name through
                                        // GetInterface on the argument's type.
                                        if (para.GetType().GetInterface(pi.ParameterType.Name) != null)
                                        {
                                            value = para;
                                        }
                                        else
                                            hasMethod = false;
                                    }
                                    else if (pi.ParameterType.IsClass)
                                    {
                                        // Class parameters accept only strict subclasses; the
                                        // exact type was already accepted above.
                                        if (para.GetType().IsSubclassOf(pi.ParameterType))
                                        {
                                            value = para;
                                        }
                                        else
                                            hasMethod = false;
                                    }
                                    else
                                        hasMethod = false;
                                    // A rejected argument is still accepted by a string parameter
                                    // through its ToString. An int 5 given to a string parameter
                                    // is rejected by the branches above and then passed as "5".
                                    if (!hasMethod && paraName.ToLower().Contains("string") && para != null)
                                    {
                                        hasMethod = true;
                                        value = para.ToString();
                                    }
                                }
                                // Slots are filled in parameter order and line up with the
                                // arguments by index.
                                methodParameters[i++] = value;
                            }

                            // The first candidate whose arguments all convert is the one invoked.
                            // The remaining overloads are not tried.
                            if (hasMethod)
                            {
                                method = mi;
                                break;
                            }
                        }

                        if (hasMethod && method != null)
                        {
                            // Before a call on a code-class target, the current parameter
                            // expression values are written into its ReportParams field. The Code
                            // object matched by full type name also gets the page model's report
                            // object in SfReportObject.
                            if (obj != null && (object)this is CodeClassEval)
                            {
                                ReflectionHelper.SetFieldValue(obj.GetType(), obj, "ReportParams", (this as CodeClassEval).ExpressionEngine.PageModel.ParameterModel.ParametersExpVal);
                            }
                            if (obj != null && (object)this is CodeClassEval && obj.GetType().FullName == "BoldReports.Processing.Internal.Code")
                                (obj.GetType().GetField("SfReportObject")).SetValue(obj, (this as CodeClassEval).ExpressionEngine.PageModel.ReportObject);

                            bool idNegative = false;
                            object returnValue = null;
                            // DateTime multi-value parameters with an operator other than
                            // "between" are handled here. They either return a relative range or
                            // have a positive first argument forced to 0, so an index of 2 is
                            // invoked as 0.
                            if (obj is BoldReports.Processing.ObjectModel.Parameter)
                            {
                                BoldReports.Processing.ObjectModel.Parameter param = obj as BoldReports.Processing.ObjectModel.Parameter;
                                if (param != null && param.Operator != null && param.DataType == "DateTime" && param.IsMultiValue && param.Operator != "between")
                                {
                                    if (methodParameters.Length > 0)
                                    {
                                        object[] paramValue = param.Value as object[];
                                        object id = methodParameters[0];
                                        if (param.Operator == "relative" && paramValue != null && paramValue.Length > 0)
                                        {
                                            // For the "relative" operator, the first argument and
                                            // the first stored value go to
                                            // ReportUtil.GetRelativeDateRange. The flag then skips
                                            // the reflective invoke.
                                            returnValue = ReportUtil.GetRelativeDateRange(Convert.ToInt32(id), paramValue[0].ToString(), param.ElementType);
                                            idNegative = true;
                                        }
                                        else if ((int)id > 0)
                                        {
                                            methodParameters[0] = 0;
                                        }
                                    }
                                }
                            }
                            if (!idNegative)
                                returnValue = method.Invoke(obj, methodParameters);
                            hasMethod = true;
                            return returnValue;
                        }

                    }
                    else
                        hasMethod = false;

                }
                catch (Exception ex)
                {
                    // Every failure, including bad casts during conversion, is rethrown through
                    // ReportUtil.UpdateException. An empty-sequence message maps to RE0549 with
                    // the method name, and everything else maps to RE0332.
                    if (ex.Message.Contains("Sequence contains no elements"))
                        throw ReportUtil.UpdateException(commonProperties, "RE0549", null, methodName, null, null, null, null, ex, null, null);
                    else throw ReportUtil.UpdateException(commonProperties, "RE0332", null, null, null, null, null, null, ex, null, null);
                }
            }
            else
                hasMethod = false;
            // Reached when no public method exists or no candidate accepted the arguments.
            // hasMethod is false in every such case.
            return null;
        }
    }

    /// <summary>
    /// A single member access or method call within an expression chain. Its private state is
    /// marked JsonProperty so Newtonsoft serialises it along with the public members.
    /// </summary>
    [JsonObject]
    internal class ObjectEval : ObjectEvalBase
    {
        /// <summary>
        /// pars holds the call's unevaluated arguments, and methodName holds the name given to
        /// SetMethod. Both are resolved only when Evaluate runs.
        /// </summary>
        [JsonProperty]
        private object[] pars;
        [JsonProperty]
        private string methodName;

        /// <summary>
        /// Set by SetMember. A non-null value makes Evaluate treat this step as a member read
        /// rather than a method call.
        /// </summary>
        [JsonProperty]
        public string variableName;
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public ObjectEval(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        public void SetMethod(string functionName, object[] paras)
        {
            this.methodName = functionName;
            this.pars = paras;
        }

        public void SetMember(string memberName)
        {
            this.variableName = memberName;
        }

        /// <summary>
        /// var is the value from the previous step. Known object-model types are answered first. An
        /// IEvaluateExp is replaced by its result, and then a member read goes through GetValue
        /// while a call goes through EvalateFunction with extra fallbacks.
        /// </summary>
        internal object Evaluate(object var)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ObjectEval", "Evaluate");
            // Arguments are evaluated up front, before the type dispatch below.
            object[] paras = this.ExpressionEngine.GetFunctionParameterValue(pars);
            if (var is Windows.UserProfile)
            {
                if (variableName == "Language")
                    return (var as Windows.UserProfile).Language;
            }
            // Collection types look a name up through their own GetValue, and single items answer
            // a fixed set of case-insensitive names. Unmatched names fall through to the generic
            // handling at the end.
            if (var is Processing.ObjectModel.Fields)
            {
                if (variableName != null)
                {
                    return (var as Processing.ObjectModel.Fields).GetValue(variableName);
                }
            }
            else if (var is Processing.ObjectModel.Field)
            {
                if (variableName != null && variableName.ToLower() == "value")
                {
                    return (var as Processing.ObjectModel.Field).Value;
                }
                else if (variableName != null && variableName.ToLower() == "ismissing")
                {
                    return (var as Processing.ObjectModel.Field).IsMissing;
                }
            }
            else if (var is Processing.ObjectModel.Variables)
            {
                if (variableName != null)
                {
                    return (var as Processing.ObjectModel.Variables).GetValue(variableName);
                }
            }
            else if (var is Processing.ObjectModel.Variable)
            {
                if (variableName != null && variableName.ToLower() == "value")
                {
                    return (var as Processing.ObjectModel.Variable).Value;
                }
                else if (variableName != null && variableName.ToLower() == "writable")
                {
                    return (var as Processing.ObjectModel.Variable).Writable;
                }

            }
            else if (var is Processing.ObjectModel.Parameters)
            {
                if (variableName != null)
                {
                    return (var as Processing.ObjectModel.Parameters).GetValue(variableName);
                }
            }
            else if (var is Processing.ObjectModel.Parameter)
            {
                if (variableName != null)
                {
                    if (variableName.ToLower() == "value")
                    {
                        return (var as Processing.ObjectModel.Parameter).Value;
                    }
                    else if (variableName.ToLower() == "label")
                    {
                        return (var as Processing.ObjectModel.Parameter).Label;
                    }
                    else if (variableName.ToLower() == "count")
                    {
                        return (var as Processing.ObjectModel.Parameter).Count;
                    }
                    else if (variableName.ToLower() == "ismultivalue")
                    {
                        return (var as Processing.ObjectModel.Parameter).IsMultiValue;
                    }
                }
            }
            else if (var is CodeClassEval)
            {
                if (variableName != null)
                {
                    try
                    {
                        // A code-class member is read with EvalateMember, and any failure is
                        // rethrown as RE0027 carrying the original message.
                        object res = (var as CodeClassEval).EvalateMember(variableName);
                        return res;
                    }
                    catch (Exception ex)
                    {
                        throw ReportUtil.UpdateException(this.ExpressionEngine.PageModel.CommonProperties, "RE0027", null, null, null, ex.Message, null, null, ex, null, null);
                    }
                }
                else
                    return (var as CodeClassEval).EvalateFunction(methodName, paras);
            }
            else if (var is NameSpaceCollection)
            {
                // Each member step appends one segment. A resolved value is returned and the
                // collection is cleared; otherwise the same collection is returned so the next
                // step can extend the chain.
                NameSpaceCollection collection = (var as NameSpaceCollection);
                if (variableName != null)
                {
                    collection.Add(variableName);
                    if (collection.HasValue)
                    {
                        object result = collection.Value;
                        collection.Dispose();
                        return result;
                    }
                    return collection;
                }
                else
                {
                    // A namespace chain that reaches a method call without resolving to a type
                    // cannot be evaluated.
                    throw new Exception("Dont have the support to use the " + collection.NameSpace + " in expression. Contact support with expression details");
                }
            }
            else if (var is IEvaluateExp)
            {
                // The evaluated result is not returned here. It continues through the Globals
                // check and the generic member or method handling below.
                var = ((IEvaluateExp)var).Evaluate();
            }

            if (var is Processing.ObjectModel.Globals)
            {
                // When rendering to Word, PageNumber and TotalPages return the text
                // "Globals.PageNumber" or "Globals.TotalPages" instead of a number.
                if (string.Equals(variableName, "PageNumber") || string.Equals(variableName, "TotalPages"))
                {
                    if (this.ExpressionEngine.PageModel.Globals.RenderFormat.Name != null && this.ExpressionEngine.PageModel.Globals.RenderFormat.Name.ToLower().Equals("word"))
                    {
                        return "Globals." + variableName;
                    }
                }
            }

            if (variableName != null && var != null)
            {
                // The first read of RenderFormat sets HasRenderFormat on both the current report
                // item and the page model.
                if (variableName == "RenderFormat" && this.ExpressionEngine.ReportItemModel != null && !this.ExpressionEngine.ReportItemModel.HasRenderFormat)
                {
                    this.ExpressionEngine.ReportItemModel.HasRenderFormat = true;
                    this.ExpressionEngine.PageModel.HasRenderFormat = true;
                }

                return GetValue(variableName, var);
            }
            else
            {
                // Reached for method calls, and also for member reads on a null value. In that
                // case the member name is tried as a method on a null target, which finds nothing.
                bool hasMethod = false;
                object result = null;
                string name = methodName;
                if (variableName != null)
                {
                    name = variableName;
                }
                // Value or Label written as a call, for example Value(0), is mapped to the
                // parameter's GetValue or GetLabel method.
                if (var is Processing.ObjectModel.Parameter)
                {
                    if (name == "Value")
                        name = "GetValue";
                    else if (name == "Label")
                        name = "GetLabel";
                }
                result = EvalateFunction(name, var, paras == null ? paras : paras.ToArray(), out hasMethod, this.ExpressionEngine.PageModel.CommonProperties);
                // These fallbacks run only when no method matched. A null value with ToString
                // gives an empty string, and an object[] or string with Length gives its length.
                if (result == null && !hasMethod)
                {
                    switch (name?.ToLower())
                    {
                        case "tostring":
                            return ToStringEval(var, paras?.ToArray());
                        case "length":
                            if (var is object[])
                                return (var as object[]).Length;
                            else if (var is string)
                                return (var as string).Length;
                            break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The first argument is a format string, evaluated first if it is still an ExpressionEval.
        /// It applies to dates, time spans and numbers, so 3.14159 with "F2" gives "3.14". Other
        /// types, or a call with no arguments, use plain ToString, and null gives an empty string.
        /// </summary>
        private string ToStringEval(object var, object[] parameters)
        {
            if (parameters != null && parameters.Length > 0)
            {
                var format = parameters.First();
                if (format is ExpressionEval)
                    format = (format as ExpressionEval).Evaluate();
                string param = format.ToString();
                if (var is DateTime)
                {
                    return ((DateTime)var).ToString(param);
                }
                else if (var is TimeSpan)
                {
                    return ((TimeSpan)var).ToString(param);
                }
                else if (var is double || var is float)
                {
                    // A float is widened to double, so it formats with double precision.
                    var val = Convert.ChangeType(var, typeof(double));
                    return ((double)val).ToString(param);
                }
                else if (var is long || var is int || var is uint || var is short)
                {
                    // The null provider makes integer formatting use the current culture.
                    return ((IFormattable)var).ToString(param, null);
                }
                else if (var is decimal)
                {
                    return ((decimal)var).ToString(param);
                }
            }
            return (var == null) ? string.Empty : var.ToString();
        }
    }

    /// <summary>
    /// Builds a dotted name one segment at a time until it matches a registered code module, a
    /// registered class, or one of three framework types.
    /// </summary>
    [JsonObject]
    internal class NameSpaceCollection
    {
        /// <summary>
        /// HasValue becomes true once a segment completes a known name, and Value then holds the
        /// instance or Type that name resolved to.
        /// </summary>
        [JsonProperty]
        public bool HasValue = false;
        [JsonProperty]
        public object Value = null;

        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }
        [JsonProperty]
        public string NameSpace { get; set; }

        public NameSpaceCollection(string name, ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
            this.NameSpace = name;
        }

        /// <summary>
        /// The segment is tested joined to the current prefix. A chain starting "System" with
        /// Add("Globalization") and then Add("CultureInfo") grows to "System.Globalization" and
        /// then resolves to the CultureInfo type.
        /// </summary>
        public void Add(string name)
        {
            string nameSpace = this.NameSpace + "." + name;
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

            // The prefix grows only while the chain is unresolved, so a resolved collection keeps
            // the prefix it had before the last segment.
            if (!HasValue)
            {
                this.NameSpace = nameSpace;
            }
        }

        /// <summary>
        /// Drops the engine, value and name references. Evaluate and EvalateMember call this only
        /// after reading Value.
        /// </summary>
        public void Dispose()
        {
            this.ExpressionEngine = null;
            this.Value = null;
            this.NameSpace = null;
        }
    }

    /// <summary>
    /// Resolves a class name from an expression to a framework Type, a code-module instance or a
    /// namespace chain, then reads members or calls methods on it.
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
        /// Each call resolves the name again and creates a new NameSpaceCollection when the name is
        /// not recognised.
        /// </summary>
        internal object GetObject()
        {
            var name = this.className;
            // "code" in any case is normalised to "Code" and then looked up among the code modules
            // like any other name. The listed framework names return their Type, which the base
            // lookups treat as a static target.
            if (this.className.ToLower() == "code")
            {
                name = "Code";
            }
            else
            {
                if (this.className.ToLower() == "string")
                {
                    return typeof(string);
                }
                else if (this.className.ToLower() == "timespan")
                {
                    return typeof(TimeSpan);
                }
                else if (this.className.ToLower() == "array")
                {
                    return typeof(Array);
                }
                else if (this.className.ToLower() == "datetime")
                {
                    return typeof(DateTime);
                }
                else if (this.className.ToLower() == "convert")
                {
                    return typeof(Convert);
                }
                else if (this.className.ToLower() == "dbnull")
                {
                    return typeof(DBNull);
                }
                else if (this.className.ToLower() == "cultureinfo")
                {
                    return typeof(System.Globalization.CultureInfo);
                }
                else if (this.className.ToLower() == "timezone")
                {
                    return typeof(TimeZone);
                }
                else if (this.className.ToLower() == "timezoneinfo")
                {
                    return typeof(TimeZoneInfo);
                }
                else if (this.className.ToLower() == "math")
                {
                    return typeof(Math);
                }
            }
            if (this.ExpressionEngine.CodeModuleCollection != null && this.ExpressionEngine.CodeModuleCollection.ContainsKey(name))
            {
                return this.ExpressionEngine.GetCodeModuleClassInstance(name);
            }
            else
                return new NameSpaceCollection(name, this.ExpressionEngine);
        }

        /// <summary>
        /// A namespace result takes this member as its next segment; any other result has the
        /// member read from it by GetValue.
        /// </summary>
        internal object EvalateMember(string memberName)
        {
            object obj = this.GetObject();
            if (obj is NameSpaceCollection)
            {
                NameSpaceCollection collection = (obj as NameSpaceCollection);
                collection.Add(memberName);
                if (collection.HasValue)
                {
                    object result = collection.Value;
                    collection.Dispose();
                    return result;
                }
                return collection;
            }
            else
                return this.GetValue(memberName, obj);
        }

        /// <summary>
        /// The method runs on the object from GetObject, and hasMethod is discarded, so a miss just
        /// returns null.
        /// </summary>
        internal object EvalateFunction(string methodName, object[] parameters)
        {
            bool hasMethod;
            return this.EvalateFunction(methodName, this.GetObject(), parameters, out hasMethod, this.ExpressionEngine.PageModel.CommonProperties);
        }
    }

    /// <summary>
    /// Supplies the page model's Globals object, and marks the current report item as using
    /// globals.
    /// </summary>
    [JsonObject]
    internal class GlobalsExpression : IEvaluateExp
    {

        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public GlobalsExpression(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        public object Evaluate()
        {
            if (this.ExpressionEngine.ReportItemModel != null)
                this.ExpressionEngine.ReportItemModel.HasGlobals = true;
            return this.ExpressionEngine.PageModel.Globals;
        }
    }

    /// <summary>
    /// Each Evaluate returns a new User wrapper over the page model.
    /// </summary>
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
            return new Processing.ObjectModel.User(this.ExpressionEngine.PageModel);
        }
    }

    /// <summary>
    /// Each Evaluate returns a new Variables collection over the engine.
    /// </summary>
    [JsonObject]
    internal class VariableExpression : IEvaluateExp
    {

        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public VariableExpression(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        public object Evaluate()
        {
            return new Processing.ObjectModel.Variables(this.ExpressionEngine);
        }
    }

    /// <summary>
    /// Each Evaluate returns a new Fields collection built from the engine and this expression.
    /// </summary>
    [JsonObject]
    internal class FieldExpression : IEvaluateExp
    {
        [JsonProperty]
        public DOM.Field DomField { get; set; }

        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        public FieldExpression(ExpressionEngine expressionEngine)
        {
            this.ExpressionEngine = expressionEngine;
        }

        public object Evaluate()
        {
            return new Processing.ObjectModel.Fields(this.ExpressionEngine, this);
        }
    }

    /// <summary>
    /// Each Evaluate returns a new Parameters collection over the engine.
    /// </summary>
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

        public object Evaluate()
        {
            return new Processing.ObjectModel.Parameters(this.ExpressionEngine);
        }
    }
}
