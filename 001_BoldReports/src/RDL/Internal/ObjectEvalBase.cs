/*
 * Supplies the reflection fallback behind ObjectEval and CodeClassEval. GetValue reads a named
 * member: first a field, then a property through ReflectionHelper, then a few built-in names such
 * as ToString and Length. EvalateFunction first handles DateTime.Now, array Contains and
 * two-argument string Replace directly. Otherwise it scans the type's public methods for a
 * case-insensitive name with the same argument count, converts each argument to the declared
 * parameter type and invokes the first candidate whose arguments all convert. A Type object means
 * static access, so the target instance becomes null, and failures are rethrown as report errors
 * RE0549 or RE0332.
 */
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.Processing.ObjectModels;
using BoldReports.Web;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Web.Services;
/// <summary>
/// An internal class to handle the evaluation 
/// </summary>
namespace BoldReports.RDL.Internal
{
    [JsonObject]
    internal class ObjectEvalBase
    {
        /// <summary>
        /// Returns the first match among field, property and built-in names, or null.
        /// </summary>
        internal object GetValue(string memberName, object obj)
        {
            Type type = obj != null && obj is Type ? obj as Type : obj != null ? obj.GetType() : null;
            // A Type argument means a static lookup, so the instance passed to reflection is null.
            if (obj is Type)
            {
                type = (Type)obj;
                obj = null;
            }
            
            bool hasObj;
            //Check for field
            object fieldValue = ReflectionHelper.GetFieldValue(type, obj, memberName, out hasObj);
            if (hasObj)
            {
                return fieldValue;
            }
            //Check for public properties
            object propertyValue = ReflectionHelper.GetPropertyValue(type, obj, memberName, out hasObj);
            if (hasObj)
            {
                return propertyValue;
            }

            // Built-in names apply only to instances, so they never run for static access through
            // a Type.
            string memberNameLower = memberName.ToLower();
            if (obj != null)
            {
                if (memberNameLower == "tostring")
                {
                    return obj.ToString();
                }
                if (memberNameLower == "toupper")
                {
                    return obj.ToString().ToUpper();
                }
                if (memberNameLower == "tolower")
                {
                    return obj.ToString().ToLower();
                }
                // Reached only when reflection found no member by this name. Counts List<object>
                // and object[] items or string characters, for example 3 for "abc"; other types
                // yield null.
                if (memberNameLower == "length")
                {
                    if (obj is List<object>)
                    {
                        return (obj as List<object>).Count();
                    }
                    else if (obj is object[])
                    {
                        return (obj as object[]).Length;
                    }
                    else if(obj is string)
                    {
                        return (obj as string).Length;
                    }

                }
            }
            // Null is returned both when nothing matched and when a member's value is null.
            return null;
        }
        /// <summary>
        /// Method to evaluate the custom method
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="obj"></param>
        /// <param name="parameters"></param>
        /// <param name="hasMethod"></param>
        /// <param name="commonProperties"></param>
        /// <returns></returns>
        internal object EvalateFunction(string methodName, object obj, object[] parameters, out bool hasMethod, BoldReports.RDL.Data.CommonProperties commonProperties)
        {
            // hasMethod tells callers whether a method was found and called, so they can tell a
            // missing method from a null result.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ObjectEvalBase", "EvalateFunction");
            // DateTime.Now is the only name answered specially on the DateTime type; other
            // DateTime methods fall through to reflection.
            if (obj != null && obj.Equals(typeof(DateTime)))
            {
                if (methodName.ToLower() == "now")
                {
                    hasMethod = true;
                    return DateTime.Now;
                }
            }
            else if ((obj != null && obj.GetType() == typeof(object[]) && methodName.ToLower() == "contains" && parameters.Length == 1))
            {
                hasMethod = true;
                var objArray = (obj as object[]).ToList<object>();
                return objArray.Contains(parameters[0]);
            }
            else if ((obj != null && obj.GetType() == typeof(string) && methodName.ToUpper() == "REPLACE" && parameters.Length == 2))
            {
                hasMethod = true;
                return (obj as string).Replace(parameters[0].ToString(), parameters[1].ToString());
            }

            hasMethod = false;
            // A Type means a static call, so obj becomes null as the Invoke target.
            Type type = obj != null && obj is Type ? obj as Type : obj != null ? obj.GetType() : null;
            if(obj is Type)
            {
                obj = null;
            }
            
            // GetMethods returns public instance and static methods, including inherited ones.
            MethodInfo[] methods = type!= null ? type.GetMethods() : null;
            if (methods != null && methods.Count() > 0)
            {
                try
                {
                    int parmeterLength = parameters == null ? 0 : parameters.Length;
                    // Name comparison ignores case, but the parameter count must equal the
                    // argument count exactly.
                    IEnumerable<MethodInfo> methodInfos = methods.Where(method =>
                            method.Name.ToLower().Equals(methodName.ToLower())
                            && method.GetParameters().Count() == parmeterLength);
                    MethodInfo methodInfo = null; if (methodInfos != null)
                    {
                        object[] methodParameters = null;
                        // Overloads are tried in reflection order, and the first whose arguments
                        // all convert is used. With Round(decimal) and Round(double) both present,
                        // the choice depends on that order.
                        foreach (MethodInfo method in methodInfos)
                        {
                            // Assumes the candidate fits until an argument fails to convert, which
                            // clears the flag and stops the inner loop.
                            hasMethod = true;
                            ParameterInfo[] implemetParameters = method.GetParameters();
                            // A fresh argument array for each candidate keeps conversions from a
                            // rejected overload out of the next attempt.
                            methodParameters = new object[parmeterLength];
                            int k = 0;
                            foreach (ParameterInfo parameter in implemetParameters)
                            {
                                if (!hasMethod)
                                {
                                    break;
                                }

                                if (k >= parameters.Length)
                                {
                                    if (parameter.IsOptional)
                                    {
                                        continue;
                                    }
                                    hasMethod = false;

                                    break;
                                }
                                object obj1 = parameters[k];
                                object val = null;
                                double d = 0;
                                if (k< parameters.Length)
                                {
                                    string typeName = parameter.ParameterType.FullName.ToLower();
                                    // An argument already of the exact parameter type is passed
                                    // through unchanged.
                                    if (obj1 != null && obj1.GetType() == parameter.ParameterType)
                                    {
                                        val = obj1;
                                    }
                                    else
                                    {
                                        // Types are matched by substring of the lower-cased full
                                        // name, so the order of these checks decides which
                                        // conversion runs.
                                        if (typeName.Contains("decimal"))
                                        {
                                            if(parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = (obj1 as List<decimal>).ToArray();
                                            }
                                            else
                                            {
                                                // Unparsable or null input becomes 0m. For example
                                                // "12.5" gives 12.5m and "abc" gives 0.
                                                decimal result = 0;
                                                if (obj1!=null)
                                                    Decimal.TryParse(obj1.ToString(), out result);
                                                val = result;
                                            }
                                            
                                        }
                                        else if (typeName.Contains("double"))
                                        {
                                            if (parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = (obj1 as List<double>).ToArray();
                                            }
                                            else
                                            {
                                                // Unparsable or null input leaves d at 0.
                                                if (obj1 != null)
                                                    Double.TryParse(obj1.ToString(), out d);
                                                val = d;
                                            }
                                        }
                                        else if (typeName.Contains("int16"))
                                        {
                                            if (parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = (obj1 as List<Int16>).ToArray();
                                            }
                                            else
                                            {
                                                // Parsed as double, then rounded to even and parsed
                                                // again. Example: "2.5" gives 2 and "3.5" gives 4; a
                                                // value outside the Int16 range fails TryParse and
                                                // becomes 0.
                                                if (obj1 != null)
                                                    Double.TryParse(obj1.ToString(), out d);
                                                Int16 result;
                                                Int16.TryParse(Math.Round(d).ToString(), out result);
                                                val = result;
                                            }
                                        }
                                        else if (typeName.Contains("int32"))
                                        {
                                            if (parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = (obj1 as List<Int32>).ToArray();
                                            }
                                            else
                                            {
                                                // Same route as Int16: "7.6" gives 8, and anything
                                                // beyond the Int32 range gives 0.
                                                if (obj1 != null)
                                                    Double.TryParse(obj1.ToString(), out d);
                                                Int32 result;
                                                Int32.TryParse(Math.Round(d).ToString(), out result);
                                                val = result;
                                            }
                                        }
                                        else if (typeName.Contains("int64"))
                                        {
                                            if (parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = (obj1 as List<Int64>).ToArray();
                                            }
                                            else
                                            {
                                                // Same route as the other integer types, with the
                                                // Int64 range.
                                                if (obj1 != null)
                                                    Double.TryParse(parameters[k].ToString(), out d);
                                                Int64 result;
                                                Int64.TryParse(Math.Round(d).ToString(), out result);
                                                val = result;
                                            }
                                        }
                                        else if (typeName.Contains("char") && obj1 != null && obj1 is string)
                                        {
                                            // Only string arguments are converted: to a char array
                                            // for array parameters, or to the first character,
                                            // with '\0' for an empty string.
                                            if (parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = obj1.ToString().ToCharArray();
                                            }
                                            else
                                            {
                                                string s = obj1.ToString();
                                                if (s.Length > 0)
                                                    val = s[0];
                                                else
                                                    val = '\0';
                                            }
                                        }
                                        else if (typeName.Contains("datetimeoffset"))
                                        {
                                            // Tested before plain datetime because "datetime" is a
                                            // substring of "datetimeoffset".
                                            if (parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = (obj1 as List<DateTimeOffset>).ToArray();
                                            }
                                            else
                                            {
                                                // A null argument gives the current time, while
                                                // unparsable text gives DateTimeOffset.MinValue
                                                // because TryParse overwrites the out value on
                                                // failure.
                                                DateTimeOffset dateTime = DateTimeOffset.Now;
                                                if (obj1 != null)
                                                    DateTimeOffset.TryParse(obj1.ToString(), out dateTime);
                                                val = dateTime;
                                            }
                                        }
                                        else if (typeName.Contains("datetime"))
                                        {
                                            if (parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = (obj1 as List<DateTime>).ToArray();
                                            }
                                            else if (obj1 == null)
                                            {
                                                val = null; //To avoid the DateTime.MinDate expression format error.
                                            }
                                            else
                                            {
                                                // Unparsable text gives DateTime.MinValue, since
                                                // TryParse overwrites the DateTime.Now default on
                                                // failure.
                                                DateTime dateTime = DateTime.Now;
                                                if (obj1 != null)
                                                    DateTime.TryParse(obj1.ToString(), out dateTime);
                                                val = dateTime;
                                            }
                                        }
                                        else if (typeName.ToLower().Contains("string")
                                                 && obj1 != null && obj1.GetType().Name.ToLower().Contains("string"))
                                        {
                                            // Only string arguments enter this branch; an array
                                            // parameter gets a one-element string array.
                                            if (parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = new string[] { obj1.ToString() };
                                            }
                                            else if (obj1 == null || obj1 is string)
                                            {
                                                val = obj1 != null ? obj1.ToString() : null;
                                            }
                                        }
                                        else if (typeName.Contains("object"))
                                        {
                                            // Non-array object parameters accept the argument as
                                            // is, including null.
                                            if (parameter.ParameterType.IsArray)
                                            {
                                                if (obj1 != null)
                                                    val = (obj1 as List<Object>).ToArray();
                                            }
                                            else
                                            {
                                                val = obj1;
                                            }
                                        }
                                        else if (typeName.Contains("array"))
                                        {
                                            // A List<object> becomes an array and an existing
                                            // array is passed as is; anything else leaves val
                                            // null.
                                            if (obj1 != null && obj1 is List<Object>)
                                            {
                                                val = (obj1 as List<Object>).ToArray();
                                            }
                                            else if (obj1 != null && obj1 != null && obj1.GetType().IsArray)
                                            {
                                                val = obj1;
                                            }
                                        }
                                        else if (string.Equals(parameter.ParameterType.FullName, "BoldReports.RDL.DOM.Parameter"))
                                        {
                                            // Wraps the argument in a DOM Parameter. A string or
                                            // null is used directly, while enumerables keep only
                                            // their string items joined by spaces, so ["a","b"]
                                            // gives "a b".
                                            RDL.DOM.Parameter val1 = new RDL.DOM.Parameter();
                                            Type objType = obj1 != null ? obj1.GetType() : null;
                                            if (objType == null || string.Equals(objType.FullName, "System.String"))
                                                val1.Value = obj1 != null ? obj1.ToString() : null;
                                            else
                                                val1.Value = string.Join(" ", (obj1 as System.Collections.IEnumerable).OfType<string>().ToArray());
                                            val = val1;
                                        }
                                        else if (obj1 == null)
                                        {
                                            // Null is passed for any remaining reference
                                            // parameter.
                                            val = obj1;
                                        }
                                        else if (parameter.ParameterType.IsInterface)
                                        {
                                            // The interface is found by simple name on the
                                            // argument's type; no match rejects this candidate.
                                            Type interFaceType = obj1.GetType().GetInterface(parameter.ParameterType.Name);
                                            if (interFaceType != null)
                                            {
                                                val = obj1;
                                            }
                                            else
                                                hasMethod = false;
                                        }
                                        else if (parameter.ParameterType.IsClass)
                                        {
                                            // IsSubclassOf is strict, so this accepts only derived
                                            // classes; the exact class was already accepted by the
                                            // type check above.
                                            bool hasInherit = obj1.GetType().IsSubclassOf(parameter.ParameterType);
                                            if (hasInherit)
                                                val = obj1;
                                            else
                                                hasMethod = false;
                                        }
                                        else
                                            hasMethod = false;
                                        // Last resort for string parameters: any non-null argument
                                        // is passed as its ToString text, so 5 becomes "5" and the
                                        // candidate is kept.
                                        if (!hasMethod && typeName.ToLower().Contains("string") && obj1 != null)
                                        {
                                            hasMethod = true;
                                            val = obj1.ToString();
                                        }
                                    }
                                }
                                // k advances for every parameter, keeping argument positions
                                // aligned with the method signature.
                                methodParameters[k++] = val;

                            }
                            // The first candidate whose arguments all converted is chosen and the
                            // search stops.
                            if (hasMethod)
                            {
                                methodInfo = method;
                                break;
                            }
                        }
                        if (hasMethod && methodInfo != null)
                        {
                            //set codemodule object reportparams value
                            if (obj != null && this is CodeClassEval)
                            {
                                // Before each code-module call the instance's ReportParams field
                                // is set to the current parameter values; this only happens when
                                // the caller is a CodeClassEval.
                                ReflectionHelper.SetFieldValue(obj.GetType(), obj, "ReportParams", (this as CodeClassEval).ExpressionEngine.PageModel.ParameterModel.ParametersExpVal);
                            }
                            if (obj != null && this is CodeClassEval && obj.GetType().FullName == "BoldReports.Processing.Internal.Code")
                            {
                                // The Code class instance also receives the page's report object
                                // through its SfReportObject field.
                                obj.GetType().GetField("SfReportObject").SetValue(obj, (this as CodeClassEval).ExpressionEngine.PageModel.ReportObject);
                            }
                            bool isCalledMethod = false;
                            object resultValue = null;
                            // Multi-value DateTime parameters with an operator other than
                            // "between" get special handling of the first method argument.
                            if (obj is BoldReports.Processing.ObjectModels.Parameter)
                            {
                                BoldReports.Processing.ObjectModels.Parameter parameter = obj as BoldReports.Processing.ObjectModels.Parameter;
                                if (parameter != null && parameter.Operator != null && parameter.DataType == "DateTime" && parameter.IsMultiValue && parameter.Operator != "between" && methodParameters.Length != 0)
                                {
                                    object[] dateValues = parameter.Value as object[];
                                    object dividerValue = methodParameters[0];
                                    // For the "relative" operator the method is not invoked; the
                                    // range comes from ReportUtil.GetRelativeDateRange, using the
                                    // first argument and the first stored date.
                                    if (parameter.Operator == "relative" && dateValues != null && dateValues.Length != 0)
                                    {
                                        int divide = Convert.ToInt32(dividerValue);
                                        resultValue = BoldReports.RDL.Internal.ReportUtil.GetRelativeDateRange(divide, dateValues[0].ToString(), parameter.ElementType);
                                        isCalledMethod = true;
                                    }
                                    else if ((int)dividerValue > 0)
                                    {
                                        // For other operators a positive first argument is
                                        // replaced by 0 before the call, so 2 becomes 0.
                                        methodParameters[0] = 0;
                                    }
                                }
                            }
                            if (!isCalledMethod)
                            {
                                // Static calls pass a null target, set earlier when obj was a
                                // Type.
                                resultValue = methodInfo.Invoke(obj, methodParameters);
                            }
                            hasMethod = true;
                            return resultValue;
                        }
                    }
                    else
                    {
                        hasMethod = false;
                    }
                }
                catch (Exception exception)
                {
                    // An empty-sequence message is reported as RE0549 with the method name; every
                    // other failure becomes RE0332.
                    if (exception.Message.Contains("Sequence contains no elements"))
                    {
                        throw BoldReports.RDL.Internal.ReportUtil.UpdateException(commonProperties, "RE0549", null, methodName, null, null, null, null, exception, null, null);
                    }
                    throw BoldReports.RDL.Internal.ReportUtil.UpdateException(commonProperties, "RE0332", null, null, null, null, null, null, exception, null, null);
                }
            }
            else
            {
                // A null object has no type to search, so no method is found.
                hasMethod = false;
            }
            // Also reached when no candidate's arguments converted; hasMethod is then false.
            return null;
        }
    }
}
