/*
 * Turns report expression text into keyed evaluators and holds the row, scope, parameter and
 * code-class state they read. GetExpressionKey normalizes an '='-prefixed expression.
 * UpdateAggregateFunctions then rewrites aggregate, scope, lookup and InScope calls into
 * Fields!SfTempExpN.Value references, registered as DataFields on the group scopes in Scopes. The
 * result is stored under a fresh GUID in Expressions for GetEvalExpression to run later. Scopes is
 * a stack driven by PushScope and PopScope, so every scope an expression names must be pushed
 * before its key is built. Row-level state lives in instance fields or per-thread statics, as
 * PageModel.UseThreadStaticBackStore() decides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using BoldReports.RDL.DOM;
using BoldReports.Processing.ObjectModels;
using BoldReports.RDL.Internal;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Data;
using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Members marked JsonProperty form the state Json.NET writes out. Dispose empties and releases
    /// the caches and values this engine holds.
    /// </summary>
    [JsonObject]
    class ExpressionEngine : IDisposable
    {
        /// <summary>
        /// Marked JsonIgnore, so unlike the surrounding state it is left out of JSON serialization.
        /// </summary>
        [JsonIgnore]
        public bool IsFilterCall { get; set; }
        /// <summary>
        /// When true, UpdateParameterValue puts a "{operator}" prefix on the values of String,
        /// Integer, Float and DateTime parameters that carry an operator, instead of returning
        /// plain values.
        /// </summary>
        [JsonProperty]
        public bool isQueryParamRequest = false;
        /// <summary>
        /// UpdateParameterValue compares this against "Parameters!&lt;name&gt;.Value". When it is
        /// null or equal, a multi-value operator parameter is collapsed into one "{operator}v1,v2"
        /// string; otherwise the values stay an array.
        /// </summary>
        [JsonProperty]
        public string Expression;
        /// <summary>
        /// ThreadStatic gives one copy per thread, shared by every engine on that thread.
        /// ReportItemModel reads and writes it only when PageModel requests the thread-static
        /// store.
        /// </summary>
        [JsonProperty]
        [ThreadStatic]
        internal static BoldReports.RDL.Data.IReportItemModeler _reportItemModelOnDemand;
        /// <summary>
        /// Backing value used when PageModel is null or does not request the thread-static store.
        /// </summary>
        [JsonProperty]
        internal BoldReports.RDL.Data.IReportItemModeler _reportItemModel;
        /// <summary>
        /// Routes to the per-thread or the instance backing field on every access, so a value set
        /// while one store is active is not visible after PageModel switches stores.
        /// UpdateAggregateFunctions reads IsTablixChild from it when validating scoped aggregates.
        /// </summary>
        [JsonProperty]
        internal BoldReports.RDL.Data.IReportItemModeler ReportItemModel
        {
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    return _reportItemModelOnDemand;
                }
                else
                {
                    return this._reportItemModel;
                }
            }

            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _reportItemModelOnDemand = value;
                }
                else
                {
                    this._reportItemModel = value;
                }
            }
        }
        /// <summary>
        /// Function names of the code block with the parameters they use
        /// </summary>
        [JsonProperty]
        internal Dictionary<string, List<string>> functionParameters;
        /// <summary>
        /// Per-thread field-value map, shared by every engine on the thread. FieldValues uses it
        /// only while the thread-static store is active.
        /// </summary>
        [JsonProperty]
        [ThreadStatic]
        internal static Dictionary<string, object> _fieldValuesOnDemand = null;

        [JsonProperty]
        internal Dictionary<string, object> _fieldValues = null;

        /// <summary>
        /// Both getter branches create an empty dictionary when the store is null, so reads never
        /// return null. Assigning null only lasts until the next read replaces it with a new empty
        /// map.
        /// </summary>
        [JsonProperty]
        internal Dictionary<string, object> FieldValues
        {
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    if (_fieldValuesOnDemand == null)
                    {
                        _fieldValuesOnDemand = new Dictionary<string, object>();
                    }

                    return _fieldValuesOnDemand;
                }
                else
                {
                    if (_fieldValues == null)
                    {
                        _fieldValues = new Dictionary<string, object>();
                    }

                    return _fieldValues;
                }
            }

            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _fieldValuesOnDemand = value;
                }
                else
                {
                    this._fieldValues = value;
                }
            }
        }

        /// <summary>
        /// Per-thread list of aggregation values, used by ExpressionFieldValues when the
        /// thread-static store is active.
        /// </summary>
        [JsonProperty]
        [ThreadStatic]
        private static List<ReportFieldValue> _expressionFieldValuesOnDemand = null;

        [JsonProperty]
        private List<ReportFieldValue> _expressionFieldValues = null;

        /// <summary>
        /// Created lazily like FieldValues, so the getter never returns null.
        /// AddAggregationFieldValue appends to it and RemoveAggregateFiledValume takes entries out
        /// of it.
        /// </summary>
        [JsonProperty]
        internal List<ReportFieldValue> ExpressionFieldValues
        {
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    if (_expressionFieldValuesOnDemand == null)
                    {
                        _expressionFieldValuesOnDemand = new List<ReportFieldValue>();
                    }

                    return _expressionFieldValuesOnDemand;
                }
                else
                {
                    if (_expressionFieldValues == null)
                    {
                        _expressionFieldValues = new List<ReportFieldValue>();
                    }

                    return _expressionFieldValues;
                }
            }

            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _expressionFieldValuesOnDemand = value;
                }
                else
                {
                    this._expressionFieldValues = value;
                }
            }
        }

        /// <summary>
        /// Not created lazily. GetMiscellaneousField and RemoveMiscellaneousField query it
        /// directly, so it must be assigned before they are called.
        /// </summary>
        [JsonProperty]
        internal List<ReportingEngineFieldValue> MiscellaneousValues { get; set; }

        /// <summary>
        /// Each element is disposed by Dispose before the list is dropped.
        /// </summary>
        [JsonProperty]
        internal List<ReportFieldValue> ExpressionValues { get; set; }

        /// <summary>
        /// Decides which backing store the routed properties use. It also supplies cultures, custom
        /// attributes, datasets, parameters and code for the methods below, most of which
        /// dereference it without a null check.
        /// </summary>
        [JsonProperty]
        internal BoldReports.RDL.Data.ReportModel PageModel { get; set; }

        /// <summary>
        /// When null, GetDataValue builds a temporary aggregation engine over Data for each call
        /// instead.
        /// </summary>
        [JsonProperty]
        internal ReportingAggEngineBase FieldEngineBase { get; set; }

        /// <summary>
        /// Per-thread current data object, used when the thread-static store is active.
        /// </summary>
        [JsonProperty]
        [ThreadStatic]
        private static object _dataOnDemand = null;

        [JsonProperty]
        private object _data = null;

        /// <summary>
        /// Current row object, or a list whose first element GetDataValue treats as the row.
        /// </summary>
        [JsonProperty]
        internal object Data
        {
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    return _dataOnDemand;
                }
                else
                {
                    return _data;
                }
            }

            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _dataOnDemand = value;
                }
                else
                {
                    this._data = value;
                }
            }
        }

        /// <summary>
        /// Maps a full type name to its class info. The two code-class type names are stored under
        /// the single key "Code" instead of their full names.
        /// </summary>
        [JsonProperty]
        internal Dictionary<string, CodeClassInfo> ClassCollection { get; set; }

        /// <summary>
        /// Maps "Code", "Code.&lt;InstanceName&gt;" or a full type name to a created instance, or
        /// to a Type object when GetClassCollectionType or a failed GetCodeClassObj stored one.
        /// </summary>
        [JsonProperty]
        internal Dictionary<string, object> CodeModuleCollection { get; set; }

        /// <summary>
        /// Lists of DataField per name. Dispose disposes every field and ResetExpressionCache
        /// empties the map.
        /// </summary>
        [JsonProperty]
        internal Dictionary<string, List<DataField>> FieldInformations { get; set; }

        /// <summary>
        /// Per-thread scope stack, used by Scopes when the thread-static store is active.
        /// </summary>
        [JsonProperty]
        [ThreadStatic]
        internal static List<ReportScope> _scopesOnDemand = null;

        [JsonProperty]
        internal List<ReportScope> _scopes = null;

        /// <summary>
        /// The last element is the innermost scope. GetScope(null) returns it, and
        /// UpdateAggregateFunctions compares explicit scope names against it to decide whether a
        /// field is required.
        /// </summary>
        [JsonProperty]
        internal List<ReportScope> Scopes
        {
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    if (_scopesOnDemand == null)
                    {
                        _scopesOnDemand = new List<ReportScope>();
                    }

                    return _scopesOnDemand;
                }
                else
                {
                    if (_scopes == null)
                    {
                        _scopes = new List<ReportScope>();
                    }

                    return _scopes;
                }
            }

            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _scopesOnDemand = value;
                }
                else
                {
                    this._scopes = value;
                }
            }
        }

        /// <summary>
        /// Maps each GUID key made by GetUpdatedExpressionKey to its ExpressionEval.
        /// GetEvalExpression and GetExpressionAgg look keys up here.
        /// </summary>
        [JsonProperty]
        internal Hashtable Expressions { get; set; }

        /// <summary>
        /// Suffix for generated "SfTempExp" field names, incremented once per generated name.
        /// ResetExpressionCache leaves it alone, so names keep rising across cache resets.
        /// </summary>
        [JsonProperty]
        int expressionCount = 0;

        /// <summary>
        /// When set, GetFormattedText uses it in place of the report and page cultures; only an
        /// explicit language argument overrides it.
        /// </summary>
        [JsonProperty]
        internal CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// Set by GetExpressionKey when an expression mentions User!UserID. Nothing in this class
        /// clears it again.
        /// </summary>
        [JsonProperty]
        internal bool HasUserId { get; set; }

        /// <summary>
        /// Per-thread report item name, used by ReportItemName when the thread-static store is
        /// active.
        /// </summary>
        [JsonProperty]
        [ThreadStatic]
        internal static string _reportItemNameOnDemand = null;

        [JsonProperty]
        internal string _reportItemName = null;

        /// <summary>
        /// Name of the item whose expressions are being parsed. It is passed to error reports and
        /// to PageModel.GetParentModel when matrix and tablix rules are checked.
        /// </summary>
        [JsonProperty]
        internal string ReportItemName
        {
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    return _reportItemNameOnDemand;
                }
                else
                {
                    return this._reportItemName;
                }
            }

            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _reportItemNameOnDemand = value;
                }
                else
                {
                    this._reportItemName = value;
                }
            }
        }

        /// <summary>
        /// Per-thread dataset name, used by DataSetName when the thread-static store is active.
        /// </summary>
        [JsonProperty]
        [ThreadStatic]
        private static string _dataSetNameOnDemand = null;

        [JsonProperty]
        private string _dataSetName;

        /// <summary>
        /// Dataset that fields resolve against. RowNumber and RunningValue scopes given as Nothing
        /// fall back to it. Lookups and dataset-scoped aggregates swap it temporarily and restore
        /// it afterwards.
        /// </summary>
        [JsonProperty]
        internal string DataSetName
        {
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    return _dataSetNameOnDemand;
                }
                else
                {
                    return this._dataSetName;
                }
            }

            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _dataSetNameOnDemand = value;
                }
                else
                {
                    this._dataSetName = value;
                }
            }
        }

        [JsonProperty]
        internal bool IsDataSetExpCall { get; set; } = false;

        /// <summary>
        /// When true, GetUpdatedExpressionKey stores expressions as written and skips the aggregate
        /// rewrite and all of its validation.
        /// </summary>
        [JsonProperty]
        internal bool IgnoreAggregateValidation { get; set; }

        /// <summary>
        /// Each variable is disposed by Dispose, and the list is cleared by ResetExpressionCache.
        /// </summary>
        [JsonProperty]
        internal List<VariableInfo> ReportVariables { get; set; }

        [JsonProperty]
        public double CumulativeRowCount { get; internal set; }

        /// <summary>
        /// Dispose the objects
        /// </summary>
        public void Dispose()
        {
            // Two steps matter here. Items owned through the collections are disposed before the
            // collections are cleared. When the thread-static store is active, the routed
            // collections are the per-thread ones, so this also empties the values seen by every
            // other engine on the same thread.
            if (functionParameters != null)
            {
                functionParameters.Clear();
                functionParameters = null;
            }

            if (ClassCollection != null)
            {
                ClassCollection.Clear();
                ClassCollection = null;
            }

            if (CodeModuleCollection != null)
            {
                CodeModuleCollection.Clear();
                CodeModuleCollection = null;
            }

            // ExpressionFieldValues never reads as null, so this block always runs. Setting it to
            // null only drops the list until the next read creates a new empty one.
            if (ExpressionFieldValues != null)
            {
                foreach (ReportFieldValue value in ExpressionFieldValues)
                {
                    if (value != null)
                    {
                        value.Dispose();
                    }
                }

                ExpressionFieldValues.Clear();
                ExpressionFieldValues = null;
            }

            if (Expressions != null)
            {
                Expressions.Clear();
                Expressions = null;
            }

            if (ExpressionValues != null)
            {
                foreach (ReportFieldValue value in ExpressionValues)
                {
                    if (value != null)
                    {
                        value.Dispose();
                    }
                }

                ExpressionValues.Clear();
                ExpressionValues = null;
            }

            if (FieldInformations != null && FieldInformations.Count > 0)
            {
                foreach (KeyValuePair<string, List<DataField>> item in FieldInformations)
                {
                    foreach (DataField field in item.Value)
                    {
                        if (field != null)
                        {
                            field.Dispose();
                        }
                    }
                }

                FieldInformations.Clear();
                FieldInformations = null;
            }

            // FieldValues is also created on read, so this block always runs.
            if (FieldValues != null)
            {
                FieldValues.Clear();
                FieldValues = null;
            }

            if (functionParameters != null)
            {
                functionParameters.Clear();
                functionParameters = null;
            }

            if (MiscellaneousValues != null)
            {
                foreach (ReportingEngineFieldValue value in MiscellaneousValues)
                {
                    if (value != null)
                    {
                        value.Dispose();
                    }
                }

                MiscellaneousValues.Clear();
                MiscellaneousValues = null;
            }

            if (ReportVariables != null)
            {
                foreach (VariableInfo value in ReportVariables)
                {
                    if (value != null)
                    {
                        value.Dispose();
                    }
                }

                ReportVariables.Clear();
                ReportVariables = null;
            }

            // With CurrentCulture cleared, GetFormattedText falls back to the report and page
            // cultures.
            CurrentCulture = null;
        }

        /// <summary>
        /// Reads summary field number position from the innermost scope. For a known key it returns
        /// the field's function name and the second dot-separated part of the stored expression. A
        /// stored "Fields!Sales.Value" with function "sum" gives ["sum", "Value"]. Position equal
        /// to the field count gives null. An empty Scopes stack makes Last() throw.
        /// </summary>
        public List<string> GetExpressionAgg(int position)
        {

            ReportScope scopeNode = Scopes.Last();

            List<DataField> fields = scopeNode.Scope.SummaryFields;

            if (position != fields.Count && Expressions.ContainsKey(fields[position].Expression))
            {
                ExpressionEval eval = Expressions[fields[position].Expression] as ExpressionEval;
                string[] expr = eval.Expression.Split('.');
                List<string> exp = new List<string>();
                exp.Add(fields[position].FunctionName.ToString());
                exp.Add(expr[1].ToString());

                return exp;
            }

            return null;
        }

        /// <summary>
        /// Initializes a new instance of the ExpressionEngine
        /// </summary>
        internal ExpressionEngine()
        {
            // This constructor sets no PageModel, so every routed property uses the instance
            // fields, and no code classes are loaded.
            this.expressionCount = 0;
            this.FieldInformations = new Dictionary<string, List<DataField>>();
            this.Expressions = new Hashtable();
            this.Scopes = new List<ReportScope>();
        }

        /// <summary>
        /// Initializes a new instance of the ExpressionEngine
        /// </summary>
        /// <param name="pagemodel">report structure .</param>
        internal ExpressionEngine(BoldReports.RDL.Data.ReportModel pagemodel)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "ExpressionEngine");
            this.expressionCount = 0;

            // PageModel is assigned before Scopes so that the Scopes setter already sees the right
            // store and puts the new list in the per-thread field when that store is active.
            this.PageModel = pagemodel;
            this.FieldInformations = new Dictionary<string, List<DataField>>();
            this.Expressions = new Hashtable();
            this.Scopes = new List<ReportScope>();

            // Any failure while loading code classes is rethrown as report exception RE0328
            // carrying the inner message and exception, so construction fails as a whole.
            try
            {
                // Assigns code class
                this.GenerateCodeClasses();

            }
            catch (Exception Ex)
            {
                throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                    "RE0328", null, null, Ex.Message, null, null, null, Ex, null, null);
            }
        }

        /// <summary>
        /// Push the object state with specified scope object at the stack
        /// </summary>
        /// <param name="scopeObject">Dataset object</param>
        internal void PushScope(DataSetGroupInfo scopeObject)
        {
            // Only BaseGroupInfo scopes are pushed, under the group's Name. Any other
            // DataSetGroupInfo adds nothing and leaves the stack depth unchanged.
            if (scopeObject is BaseGroupInfo)
            {
                this.Scopes.Add(new ReportScope() { Name = (scopeObject as BaseGroupInfo).Name, Scope = scopeObject });
            }
        }

        /// <summary>
        /// Pop the older object state 
        /// </summary>
        internal void PopScope()
        {
            // Scope and Name are cleared before removal so the discarded ReportScope no longer
            // holds the group object. On an empty stack the index is -1 and the list access
            // throws.
            ReportScope objScope = this.Scopes[this.Scopes.Count - 1];
            objScope.Scope = null;
            objScope.Name = null;
            this.Scopes.RemoveAt(this.Scopes.Count - 1);
        }

        internal ReportingEngineFieldValue GetMiscellaneousField(DataField dataField)
        {
            // The query is deferred and never null. Count() and First() each enumerate
            // MiscellaneousValues, and the first entry whose field name matches wins.
            var field = from fn in this.MiscellaneousValues where fn.Field.Name == dataField.Name select fn;

            if (field != null && field.Count() > 0)
            {
                return field.First();
            }

            return null;
        }

        internal void RemoveMiscellaneousField(DataField dataField)
        {
            var field = from fn in this.MiscellaneousValues where fn.Field.Name == dataField.Name select fn;

            if (field != null && field.Count() > 0)
            {
                // ToList() takes a snapshot first, because removing from MiscellaneousValues while
                // the deferred query is still enumerating it would throw. Every entry with the
                // matching name is removed.
                foreach (ReportingEngineFieldValue reportField in field.ToList())
                {
                    this.MiscellaneousValues.Remove(reportField);
                }
            }

        }

        /// <summary>
        /// Clear the field values
        /// </summary>
        internal void ResetFieldValue()
        {
            // The dictionary is cleared rather than replaced, so code holding the same reference
            // sees it empty. Callers clear it before adding the next row's values.
            if (this.FieldValues != null)
            {
                this.FieldValues.Clear();
            }
        }

        /// <summary>
        /// Add a field value with specified name
        /// </summary>
        /// <param name="name">Field name</param>
        /// <param name="value">Field value</param>
        internal void AddFieldValue(string name, object value)
        {
            if (this.FieldValues == null)
            {
                this.FieldValues = new Dictionary<string, object>();
            }

            // Dictionary.Add throws on a duplicate name, so a name may be added only once between
            // two calls to ResetFieldValue.
            this.FieldValues.Add(name, value);
        }

        /// <summary>
        /// Add the specified aggregation field values
        /// </summary>
        /// <param name="values">Field values</param>
        internal void AddAggregationFieldValue(List<ReportFieldValue> values)
        {
            // A null or empty list is ignored. Otherwise values are appended without checking for
            // ones already present.
            if (values == null || values.Count == 0)
            {
                return;
            }

            if (this.ExpressionFieldValues == null)
            {
                this.ExpressionFieldValues = new List<ReportFieldValue>();
            }

            this.ExpressionFieldValues.AddRange(values);
        }

        internal void RemoveAggregateFiledValume(List<ReportFieldValue> values)
        {
            if (this.ExpressionFieldValues != null)
            {
                // Each value removes only its first equal entry, and a null values list makes the
                // loop throw.
                foreach (ReportFieldValue value in values)
                {
                    this.ExpressionFieldValues.Remove(value);
                }
            }
        }

        /// <summary>
        /// Clears parse-time state: field information, stored evaluators, variables and the scope
        /// stack. Keys issued earlier stop resolving, and GetEvalExpression then returns them as
        /// plain text.
        /// </summary>
        internal void ResetExpressionCache()
        {
            if (this.FieldInformations != null)
            {
                this.FieldInformations.Clear();
            }

            if (this.Expressions != null)
            {
                this.Expressions.Clear();
            }

            if (this.ReportVariables != null)
            {
                this.ReportVariables.Clear();
            }

            if (this.Scopes != null)
            {
                this.Scopes.Clear();
            }
        }

        /// <summary>
        /// Get or evaluate the expression to process and return with appropriate value
        /// </summary>
        /// <param name="key">Key of the current expression evaluator object</param>
        public Object GetEvalExpression(string key)
        {
            // A key that is null, empty or not stored is returned unchanged. A literal that
            // GetExpressionKey passed through as its own key therefore evaluates to itself.
            if (!string.IsNullOrEmpty(key) && this.Expressions.ContainsKey(key))
            {
                ExpressionEval eval = this.Expressions[key] as ExpressionEval;

                object result = eval.Evaluate();

                return result;
            }
            return key;
        }

        /// <summary>
        /// Returns the text between the first '!' and the first '.', or the whole input when either
        /// is missing. "Fields!Amount.Value" has '!' at 6 and '.' at 13, so length is 13-6-1 = 6
        /// from index 7, giving "Amount". A '.' before the '!' gives a negative length and
        /// Substring throws.
        /// </summary>
        internal string ParsedFieldName(string fieldNameContainer)
        {
            string fieldName = fieldNameContainer;
            if (fieldNameContainer.Contains('!') && fieldNameContainer.Contains('.'))
            {
                int fieldStartIndex = fieldNameContainer.IndexOf('!');
                int fieldEndIndex = fieldNameContainer.IndexOf('.');
                int fieldNameLength = fieldEndIndex - fieldStartIndex - 1;
                int statInd = fieldStartIndex + 1;
                fieldName = fieldNameContainer.Substring(statInd, fieldNameLength);
            }

            return fieldName;
        }

        /// <summary>
        /// Get or evaluate the expression to process and return with appropriate value
        /// </summary>
        /// <param name="key">Key of the current expression evaluator object</param>
        /// <returns>return multi values when expression is parameter else null</returns>
        public Object GetParamExpressionString(string key)
        {
            // Evaluates the key and turns the result into a list of strings. A list result gives
            // one string per element, any other value gives one. Null evaluates to null, and a
            // null element makes ToString throw.
            object result = this.GetEvalExpression(key);

            if (result == null)
            {
                return null;
            }
            bool isMultiDimension = false;
            if (result is IList) // Parameter will return List Object
            {
                isMultiDimension = true;
            }

            List<string> valueList = new List<string>();

            List<object> list = new List<object>();

            if (isMultiDimension)
            {
                foreach (object o in result as IList)
                {
                    list.Add(o);
                }
            }
            else
            {
                list.Add(result);
            }

            // Text is parsed with the report culture, which is ReportCulture when set and Culture
            // otherwise, and is then written in UICulture.
            CultureInfo rptCulture = PageModel.Culture;

            if (PageModel.ReportCulture != null)
            {
                rptCulture = PageModel.ReportCulture;
            }

            foreach (object o in list)
            {
                string value = o.ToString();

                Type type = o.GetType();

                string typeName = type.Name;

                // Only Int32, Single and DateTime are reformatted for UICulture. Every other type,
                // Double and Decimal included, keeps its own ToString text, as does any value
                // whose text fails to parse.
                switch (typeName)
                {
                    case "Int32":
                        int convertedInt;
                        if (int.TryParse(o.ToString(), NumberStyles.Integer, rptCulture, out convertedInt))
                        {
                            value = convertedInt.ToString(PageModel.UICulture);
                        }
                        break;

                    case "Single":
                        float convertedFloat;
                        if (float.TryParse(o.ToString(), NumberStyles.Float, rptCulture, out convertedFloat))
                        {
                            value = convertedFloat.ToString(PageModel.UICulture);
                        }
                        break;

                    case "DateTime":
                        DateTime convertedDateTime;
                        if (DateTime.TryParse(o.ToString(), rptCulture, DateTimeStyles.None, out convertedDateTime))
                        {
                            value = convertedDateTime.ToString(PageModel.UICulture);
                        }
                        break;
                }
                valueList.Add(value);
            }

            return valueList;
        }

        /// <summary>
        /// Get or evaluate the expression to process and return with appropriate value
        /// </summary>
        /// <param name="key">Key of the current expression evaluator object</param>
        public string GetEvalExpressionString(string key)
        {
            object result = this.GetEvalExpression(key);

            // Non-byte results are stringified and their "${{:name}}" placeholders filled from the
            // custom attributes. Byte arrays become Base64 text, and null stays null.
            if (result != null && !(result is byte[]))
            {
                string value = result.ToString();
                value = this.UpdateCustomAttributeValue(value);
                return value;

            }
            else if (result != null && result is byte[])
            {
                System.IO.MemoryStream memoryStream = new MemoryStream((result as byte[]), 0, (result as byte[]).Length);
                return Convert.ToBase64String(memoryStream.ToArray());

            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Registers, with an empty value, each name written as "${{:name}}" that
        /// PageModel.CustomAttributes does not hold yet. Splitting "a${{:x}}b" on the marker gives
        /// "a" and "x}}b". Only "x" has "}}" after a non-empty name, so "x" is added; "${{:}}" is
        /// skipped because its index is 0.
        /// </summary>
        internal void AddCustomAttributeName(string expression)
        {
            if (!string.IsNullOrEmpty(expression) && expression.Contains("${{:"))
            {
                string[] attr = expression.Split(new[] { "${{:" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string a in attr)
                {
                    if (a.IndexOf("}}") > 0)
                    {
                        string attributeName = a.Substring(0, a.IndexOf("}}"));

                        if (!PageModel.CustomAttributes.ContainsKey(attributeName))
                        {
                            PageModel.CustomAttributes.Add(attributeName, "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces every "${{:name}}" whose name is registered with the stored value and leaves
        /// unregistered ones as written. With x mapped to "1", "v=${{:x}}" becomes "v=1".
        /// </summary>
        internal string UpdateCustomAttributeValue(string key)
        {
            if (!string.IsNullOrEmpty(key) && key.Contains("${{:"))
            {
                string[] attr = key.Split(new[] { "${{:" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string a in attr)
                {
                    if (a.IndexOf("}}") > 0)
                    {
                        string attributeName = a.Substring(0, a.IndexOf("}}"));

                        if (PageModel.CustomAttributes.ContainsKey(attributeName))
                        {
                            string customAttributeValue = PageModel.CustomAttributes[attributeName];
                            key = key.Replace("${{:" + attributeName + "}}", customAttributeValue);
                        }
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// Get or calculate and return the key for the current expression
        /// </summary>
        /// <param name="expression">Current expression text</param>
        public string GetExpressionKey(string expression)
        {
            // If no dataset was set on entry, any dataset name assigned while the key is built is
            // cleared on success and on failure, so it cannot carry over to the next expression.
            bool isDataSetNull = this.DataSetName == null;
            try
            {
                // Placeholder names are registered before the '=' check, so plain literal text
                // also gets its custom attributes recorded.
                AddCustomAttributeName(expression);
                // Only text starting with '=' is an expression. Anything else, including null and
                // empty, is returned unchanged and serves as its own key.
                if (!string.IsNullOrEmpty(expression) && expression.Trim().StartsWith("="))
                {
                    expression = expression.Trim().Substring(1);
                }
                else
                {
                    return expression;
                }

                if (expression.Contains("User!UserID"))
                {
                    this.HasUserId = true;
                }

                // Qualifiers are stripped so functions resolve by their short names. The specific
                // VisualBasic prefixes must go before the general one.
                // "Microsoft.VisualBasic.Strings.Left(a,1)" becomes "Left(a,1)", but the general
                // rule alone would leave "Strings.Left(a,1)".
                if (expression.Contains("Microsoft.VisualBasic.Strings."))
                {
                    expression = expression.Replace("Microsoft.VisualBasic.Strings.", "");
                }
                if (expression.Contains("Microsoft.VisualBasic.DateAndTime."))
                {
                    expression = expression.Replace("Microsoft.VisualBasic.DateAndTime.", "");
                }
                if (expression.Contains("Microsoft.VisualBasic.Interaction."))
                {
                    expression = expression.Replace("Microsoft.VisualBasic.Interaction.", "");
                }
                if (expression.Contains("Microsoft.VisualBasic.Information."))
                {
                    expression = expression.Replace("Microsoft.VisualBasic.Information.", "");
                }
                if (expression.Contains("Microsoft.VisualBasic.Constants."))
                {
                    expression = expression.Replace("Microsoft.VisualBasic.Constants.", "");
                }
                if (expression.Contains("Microsoft.VisualBasic."))
                {
                    expression = expression.Replace("Microsoft.VisualBasic.", "");
                }
                if (expression.Contains("System.String."))
                {
                    expression = expression.Replace("System.String.", "");
                }
                if (expression.Contains("System.Math."))
                {
                    expression = expression.Replace("System.Math.", "");
                }
                // CultureInfo keeps a short "CultureInfo." prefix instead of being stripped
                // completely.
                if (expression.Contains("System.Globalization.CultureInfo."))
                {
                    expression = expression.Replace("System.Globalization.CultureInfo.", "CultureInfo.");
                }
                // Removes any remaining "System." at a word boundary unless Value or Label follows
                // it. "System.DateTime.Now" becomes "DateTime.Now".
                if (Regex.IsMatch(expression, @"\bSystem\.(?!Value|Label)"))
                {
                    expression = Regex.Replace(expression, @"\bSystem\.(?!Value|Label)", "");
                }

                // The VB inequality "<>" is turned into "!=", and typographic double quotes become
                // plain ones.
                expression = expression.Replace("<>", "!=");
                expression = expression.Replace('”', '"');
                expression = expression.Replace('“', '"');

                // Generating expression key
                string key = this.GetUpdatedExpressionKey(expression, true);

                //Clear the dataset global variable
                if (isDataSetNull)
                {
                    this.DataSetName = null;
                }

                return key;

            }
            catch (Exception ex)
            {
                // Logs the failure under RE0584 and rethrows the original exception unchanged
                // after the dataset cleanup.
                ReportUtil.LogUnknownException(PageModel.CommonProperties, "RE0584", "ExpressionKey", ex, "GetExpressionKey", "ExpressionEngine");
                //Clear the dataset global variable
                if (isDataSetNull)
                {
                    this.DataSetName = null;
                }
                throw;
            }
        }

        internal string GetUserID()
        {
            string userID = null;
            if (PageModel.IsServerReport)
            {
                string domain = PageModel.ReportServerCredential.GetCredential(null, null).Domain;
                string userName = PageModel.ReportServerCredential.GetCredential(null, null).UserName;
                if (!string.IsNullOrEmpty(domain) || !string.IsNullOrEmpty(userName))
                {
                    if (string.IsNullOrEmpty(domain))
                    {
                        userID = userName;
                    }
                    else
                    {
                        userID = domain + @"\" + userName;
                    }
                }
                else if (ReportUtil.IsOSWindows() && new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
                {
                    userID = WindowsIdentity.GetCurrent().Name;
                }
                else if (ReportUtil.IsOSLinux() || ReportUtil.IsOSMac())
                {
                    userID = Environment.UserName;
                }
                else
                {
                    userID = string.Empty;
                }
            }
            else
            {
                if (ReportUtil.IsOSWindows())
                {
                    userID = WindowsIdentity.GetCurrent().Name;
                }
                else if (ReportUtil.IsOSLinux() || ReportUtil.IsOSMac())
                {
                    userID = Environment.UserName;
                }
            }
            return userID;
        }

        /// <summary>
        /// Update and return the expression key for each expression 
        /// </summary>
        /// <param name="expression">Expression text</param>
        /// <param name="parseAggregateFunctions">Indicates whether to parse the aggregate function</param>
        /// <returns>Returns the expression key</returns>
        private string GetUpdatedExpressionKey(string expression, bool parseAggregateFunctions)
        {
            // Every call makes a new GUID and a new evaluator, even for text already registered,
            // so the same expression added twice occupies two entries.
            string Key = Guid.NewGuid().ToString();
            string eval_expression = expression;

            // The aggregate rewrite runs only when requested and when validation is not ignored.
            // Recursive calls from UpdateAggregateFunctions pass false so text that was already
            // rewritten is not rewritten again.
            if (parseAggregateFunctions && !this.IgnoreAggregateValidation)
            {
                bool hasAggregates = false;
                eval_expression = this.UpdateAggregateFunctions(expression, null, false, out hasAggregates);
            }

            var eval = new ExpressionEval(eval_expression, this);

            this.Expressions.Add(Key, eval);

            return Key;
        }

        /// <summary>
        /// Returns the DOM field with this name in the current DataSetName dataset. It returns null
        /// when no dataset is set, when the dataset or field is unknown, or when the lookup fails
        /// and is logged.
        /// </summary>
        internal BoldReports.RDL.DOM.Field GetDOMDataField(string fieldName)
        {
            var getDataSet = this.DataSetName;

            // Builds the dataset-name and per-dataset field-name hash tables once, on first use.
            // This runs outside the try block, so a duplicate dataset or field name makes
            // Hashtable.Add throw to the caller.
            if (this.PageModel.ReportDataSetsHash == null && this.PageModel.ReportDataSets != null)
            {
                this.PageModel.ReportDataSetsHash = new Hashtable(this.PageModel.ReportDataSets.Count);

                foreach (BoldReports.RDL.DOM.DataSet dataSet in this.PageModel.ReportDataSets)
                {
                    this.PageModel.ReportDataSetsHash.Add(dataSet.Name, dataSet);
                    if (dataSet.Fields != null)
                    {
                        dataSet.HashFields = new Hashtable(dataSet.Fields.Count);
                        foreach (BoldReports.RDL.DOM.Field field in dataSet.Fields)
                        {
                            dataSet.HashFields.Add(field.Name, field);
                        }
                    }
                    else
                    {
                        dataSet.HashFields = new Hashtable();
                    }
                }
            }

            try
            {
                BoldReports.RDL.DOM.Field dataSetField = null;
                if (!string.IsNullOrEmpty(getDataSet))
                {
                    // Hashtable indexers return null for a missing key. An unknown dataset name
                    // therefore makes the field lookup throw, and that error is caught, logged and
                    // answered with null.
                    BoldReports.RDL.DOM.DataSet dataSet = this.PageModel.ReportDataSetsHash[getDataSet] as BoldReports.RDL.DOM.DataSet;
                    dataSetField = dataSet.HashFields[fieldName] as BoldReports.RDL.DOM.Field;
                }

                if (dataSetField != null)
                {
                    return dataSetField;
                }
            }
            catch (Exception e)
            {
                ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "DOM", e, "GetDOMDataField", "ExpressionEngine");
                return null;
            }

            return null;
        }

        /// <summary>
        /// Get and return the list of parameters from the specified match value, expression text and also the index of the match
        /// </summary>
        /// <param name="match">Match</param>
        /// <param name="expression">Expression text</param>
        /// <param name="totalIndex">Length of the expression</param>
        internal List<string> GetParameters(Match match, string expression, int totalIndex)
        {
            // The match is taken to end just after the opening parenthesis, as GetFunctionEndIndex
            // also assumes, and totalIndex points just past the closing one. For
            // "Sum(a,\"x,y\",f(b,c))" the match "Sum(" gives text from 4, length 19-4-1 = 14,
            // which is 'a,"x,y",f(b,c)'. No text between the parentheses gives null.
            string stringParameter = expression.Substring(match.Index + match.Length, totalIndex - (match.Index + match.Length) - 1);
            if (string.IsNullOrEmpty(stringParameter))
            {
                return null;
            }
            List<string> parameters = new List<string>();
            int openCharPair = 0;
            bool isString = false;
            int i = 0, startIndex = 0;
            // Splits only at commas at nesting depth 0 outside string literals, so the example
            // above yields a, "x,y" and f(b,c). A quote preceded by a backslash does not toggle
            // string mode. Parameters are not trimmed.
            for (; i < stringParameter.Length; i++)
            {
                if (!isString && stringParameter[i] == ')')
                {
                    openCharPair--;
                }

                if (!isString && stringParameter[i] == '(')
                {
                    openCharPair++;
                }

                if (stringParameter[i] == '"')
                {
                    if (i == 0 || stringParameter[i - 1] != '\\')
                    {
                        isString = !isString;
                    }
                }

                if (!isString && openCharPair == 0 && stringParameter[i] == ',')
                {
                    parameters.Add(stringParameter.Substring(startIndex, i - startIndex));
                    startIndex = i + 1;
                }
            }

            parameters.Add(stringParameter.Substring(startIndex, i - startIndex));
            return parameters;
        }

        /// <summary>
        /// Determines whether the specified function name is a lookup type function 
        /// </summary>
        /// <param name="functionName">Function name</param>
        /// <returns>True - if the specified function name is Lookup type</returns>
        public bool IsLookupFunctions(string functionName)
        {
            // Matching is case-insensitive and ignores surrounding spaces. These three functions
            // are rewritten into keyed lookup calls by UpdateAggregateFunctions.
            string function = functionName.ToLower().Trim();
            if (function == "lookupset" || function == "multilookup" || function == "lookup")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified function name is a cumulative type function 
        /// </summary>
        /// <param name="functionName">Function name</param>
        /// <returns>True - if the specified function name is cumulative function</returns>
        public bool IsCumulativeFunction(string functionName)
        {
            // Cumulative calls keep their argument as written when UpdateAggregateFunctions
            // rewrites them.
            string function = functionName.ToLower().Trim();
            if (function == "cumulative")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified function name is a parsing type function 
        /// </summary>
        /// <param name="functionName">Function name</param>
        /// <returns>True - if the specified function name is an aggregate, scope or miscellaneous function</returns>
        public bool IsParsingFunctions(string functionName)
        {
            // Names are lowered but not trimmed. A true result makes GetFunctionInfos extract the
            // call for rewriting and makes ValidateParameterExpression reject the expression.
            string function = functionName.ToLower();

            switch (function)
            {
                case "avg":
                case "count":
                case "rownumber":
                case "stdev":
                case "stdevp":
                case "max":
                case "min":
                case "sum":
                case "last":
                case "first":
                case "var":
                case "varp":
                case "countdistinct":
                case "countrows":
                case "aggregate":
                case "runningvalue":
                case "hideduplicate":
                case "level":
                case "previous":
                case "inscope":
                    return true;
                default: break;

            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified function name is a scoping type function 
        /// </summary>
        /// <param name="functionName">Function name</param>
        /// <returns>True - if the specified function name is First, Last, Aggregate, RowNumber, Previous, RunningValue or HideDuplicate</returns>
        public bool IsScopeFunctions(string functionName)
        {
            // A true result together with three parameters makes GetFunctionInfo throw RE0194,
            // because these functions have no recursive form.
            string function = functionName.ToLower();

            switch (function)
            {
                // things to evaluate in scoping order
                case "first":
                case "last":
                case "aggregate":
                case "rownumber":
                case "previous":
                case "runningvalue":
                case "hideduplicate":
                    return true;
                default: break;

            }
            return false;
        }

        private bool IsSQLAggregateFunction(string functionName)
        {
            string function = functionName.ToLower();
            if (function == "min" || function == "max" || function == "sum"
                || function == "count" || function == "avg")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified expression as field type
        /// </summary>
        /// <param name="expression">Expression text</param>
        /// <returns>True - if the specified expression is field type</returns>
        public bool IsFieldExpression(string expression)
        {
            // The whole string must be a single field reference, with the "Fields!" keyword
            // matched in any case. "Fields!Qty.Value" matches; "Fields!Qty.Value + 1" fails the
            // end anchor.
            Regex fieldMatch = new Regex(@"^((?i)Fields!)\s*(?<Field>\w+)\s*((?i).Value)$");
            Match match = fieldMatch.Match(expression);
            return match.Success;
        }

        /// <summary>
        /// Determines whether the specified expression as variable type
        /// </summary>
        /// <param name="expression">Expression text</param>
        /// <returns>True - if the specified expression is variable type</returns>
        internal bool IsVariableExpression(string expression)
        {
            // The pattern is not anchored, so a variable reference anywhere makes the result true.
            // "Variables!Rate.Value * 2" matches.
            Regex fieldMatch = new Regex(@"Variables!\s*(?<Variable>\w+)\s*?(($)|((?i).(Value|SetValue)))");
            Match match = fieldMatch.Match(expression);
            return match.Success;
        }

        #region Parsing Parameters

        /// <summary>
        /// This is a substring test, not a word match. Any expression whose text contains one of
        /// these names anywhere returns true; "Fields!Discount.Value" does, because it contains
        /// "count".
        /// </summary>
        internal bool isAggregate(string expression)
        {
            string[] aggregatefunctions = new string[] {"sum", "avg", "count", "countdistinct", "countrows", "stdev", "stdevp", "max", "min", "first", "last", "var",
                "varp", "aggregate", "inscope", "rownumber", "previous", "runningvalue", "level"};
            bool isAggregated = false;
            for (int i = 0; i < aggregatefunctions.Length; i++)
            {
                if (expression.ToLower().Contains(aggregatefunctions[i].ToLower()))
                {
                    isAggregated = true;
                    break;
                }
            }
            return isAggregated;
        }

        internal List<string> GetParameterInExpression(string expression)
        {
            // Comments are removed first so commented-out parameter references are not reported.
            expression = this.RemoveComments(expression);

            MatchCollection matchCollection = ExpressionMatch.ParameterModelParameter.Matches(expression);

            List<string> listParameters = null;

            // Matches never returns null, so the list is always created, and names found more than
            // once appear more than once.
            if (matchCollection != null)
            {
                listParameters = new List<string>();
                foreach (object o in matchCollection)
                {

                    Match m = o as Match;

                    listParameters.Add((m.Success) ? m.Groups["Parameter"].Value : null);

                }
            }

            // Calls to code functions add the parameters that the code compiler recorded for them
            // in functionParameters. A matched name mapped to ["P1","P2"] appends both.
            matchCollection = ExpressionMatch.CodeFunctionMatch.Matches(expression);

            if (matchCollection != null)
            {
                foreach (Match m in matchCollection)
                {
                    string functionName = m.Groups["Name"].Value;

                    if (this.functionParameters != null && this.functionParameters.ContainsKey(functionName))
                    {
                        if (listParameters == null)
                        {
                            listParameters = new List<string>();
                        }

                        listParameters.AddRange(this.functionParameters[functionName]);
                    }
                }
            }

            return listParameters;
        }

        /// <summary>
        /// Unlike GetParameterInExpression, comments are not removed here. Matches never returns
        /// null, so an expression with no fields gives an empty list.
        /// </summary>
        internal List<string> GetFieldsInExpression(string expression)
        {
            MatchCollection matchCollection = ExpressionMatch.FieldsIn.Matches(expression);

            List<string> listFields = null;

            if (matchCollection != null)
            {
                listFields = new List<string>();
                foreach (object o in matchCollection)
                {
                    Match m = o as Match;
                    listFields.Add((m.Success) ? m.Groups["Field"].Value : null);
                }
            }
            return listFields;
        }

        #endregion

        /// <summary>
        /// Remove the comments in the specified expression
        /// </summary>
        /// <param name="expression">Expression text</param>
        /// <returns>Returns the string after removing the comments</returns>
        public string RemoveComments(string expression)
        {
            // Treats text from an apostrophe up to a carriage return as a VB comment. A stripped
            // result is kept only if it has an even number of double quotes. In ="it's" the cut
            // leaves ="it with one quote, so the original text comes back intact.
            if (!string.IsNullOrEmpty(expression))
            {
                Match removeComment = Regex.Match(expression, "('[^\\r]*)");
                if (removeComment.Success)
                {
                    string formula = expression;
                    int index = 0;
                    do
                    {
                        formula = formula.Replace(removeComment.Value, "");
                        index++;
                        removeComment = removeComment.NextMatch();

                    } while (index < removeComment.Groups.Count);

                    //Return the formula only if the number of double quotes left is even
                    if ((formula.Split('\"').Length - 1) % 2 == 0)
                    {
                        return formula;
                    }
                }
            }
            return expression;
        }

        /// <summary>
        /// Get and return the data value for the specified DataSet row with the specified field 
        /// </summary>
        /// <param name="field">Dataset field with DataRow</param>
        /// <returns>Data with value for the specified dataset row</returns>
        public Object GetDataValue(BoldReports.RDL.DOM.Field field)
        {
            // Wraps the looked-up value in an object-model Field and sets IsMissing when the
            // current row has no such field.
            bool hasField;
            BoldReports.Processing.ObjectModels.Field field1 = new BoldReports.Processing.ObjectModels.Field();
            field1.Value = this.GetDataValue(field, out hasField);
            field1.IsMissing = !hasField;
            return field1;
        }

        /// <summary>
        /// Get and return the data value for the specified DataSet row with the specified field 
        /// </summary>
        /// <param name="field">Dataset field with data row</param>
        /// <returns>Data with value for the specified dataset row</returns>
        public Object GetDataValue(BoldReports.RDL.DOM.Field field, out bool hasField)
        {
            // Returns the field's value from the current row, or null with hasField false when
            // there is no Data or the field is absent.
            hasField = false;
            ReportingAggEngineBase fieldEngineBase = this.FieldEngineBase;
            IList<object> dataSource = null;
            Object dataSourceObj = null;
            object finalData = null;

            // Without a shared engine, a temporary one is built over Data, and a single object is
            // wrapped in a one-element list because the engine expects a list source.
            if (fieldEngineBase == null && this.Data != null)
            {
                dataSourceObj = this.Data;
                if (!(this.Data is IList))
                {
                    dataSource = new List<object>();
                    dataSource.Add(this.Data);
                    dataSourceObj = dataSource;
                }
                ReportingAggEngineBase engine = new ReportingAggEngineBase() { Model = PageModel, dataSource = dataSourceObj };
                fieldEngineBase = engine;
            }
            if (fieldEngineBase != null && this.Data != null)
            {
                object tempData = this.Data;
                // When Data is a list, its first element is the row that is read. An empty list
                // makes this index access throw.
                if (tempData is IList)
                {
                    tempData = (tempData as IList)[0];
                }

                object tempvalue = fieldEngineBase.GetValue(field, tempData, out hasField);
                if (hasField)
                    finalData = tempvalue;
            }

            // Only the temporary wrapper list built above is cleared. A list supplied as Data is
            // left untouched.
            if (dataSource != null)
            {
                dataSource.Clear();
                dataSourceObj = null;
            }
            return finalData;
        }

        #region Parameter Method

        /// <summary>
        /// Validate the specified parameter expression value with the given data type and the parameter value type
        /// </summary>
        /// <param name="paramExpression">Parameter expression</param>
        /// <param name="parameterName">Parameter name</param>
        /// <param name="dataType">Parameter data type</param>
        /// <param name="paramValueType">Parameter value type</param>
        /// <returns>True - if the parameter contains valid value</returns>
        internal bool ValidateParameterExpression(object paramExpression, string parameterName, string dataType, ParameterValueType paramValueType)
        {
            // Returns true or throws; it never returns false. Variables and field references are
            // always rejected. Only values, not labels, are type-checked, and a failed check
            // reports "DefaultValues" for default values and "ValidValues" for every other kind.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "ValidateParameterExpression");
            bool isValid = true;
            object value = null;
            string invalidParamValueName = paramValueType == ParameterValueType.DefaultValue ? "DefaultValues" : "ValidValues";
            string expression = paramExpression != null ? paramExpression.ToString() : null;
            expression = this.RemoveComments(expression);
            if (!string.IsNullOrEmpty(expression))
            {
                if (this.IsVariableExpression(expression))
                {
                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                        "RE0152", reportItemName: parameterName, propertyName: "value");
                }

                if (this.IsFieldExpression(expression))
                {
                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                        "RE0576", reportItemName: parameterName, propertyName: "value");
                }

                // Both branches run the same type check. The only difference is that an expression
                // calling an aggregate, scope or miscellaneous function is rejected first.
                Match fnMatch = ExpressionMatch.Function.Match(expression);
                if (fnMatch.Success)
                {
                    string fnName = fnMatch.Groups["Function"].Value;
                    if (this.IsParsingFunctions(fnName))
                    {
                        throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                        "RE0152", reportItemName: parameterName, propertyName: "value");
                    }

                    if (paramValueType != ParameterValueType.ValidLabel
                  && paramValueType != ParameterValueType.DefaultLabel)
                    {
                        isValid = this.IsValidType(paramExpression, dataType, out value);
                    }
                }
                else
                {
                    if (paramValueType != ParameterValueType.ValidLabel
                  && paramValueType != ParameterValueType.DefaultLabel)
                    {
                        isValid = this.IsValidType(paramExpression, dataType, out value);
                    }
                }
            }

            if (!isValid)
            {
                throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                     "RE0080", reportItemName: parameterName, propertyName: invalidParamValueName);
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified parameter expression value is valid type
        /// </summary>
        /// <param name="paramExpressionValue">Parameter expression value</param>
        /// <param name="dataType">Parameter data type</param>
        /// <returns>True- if the parameter expression value is valid type</returns>
        internal bool IsValidType(object paramExpressionValue, string dataType, out object paramValue)
        {
            // Null and '='-prefixed expression text are accepted unchecked, with paramValue equal
            // to the input. Types other than Boolean, Integer, Float and DateTime are accepted
            // unchanged. Conversion errors are logged and reported as invalid.
            paramValue = paramExpressionValue;
            if (paramExpressionValue != null && !paramExpressionValue.ToString().StartsWith("="))
            {
                try
                {
                    switch (dataType)
                    {
                        case "Boolean":
                            {
                                if (paramExpressionValue is Boolean || paramExpressionValue is bool)
                                {
                                    return true;
                                }
                                else
                                {
                                    bool convertedValue;
                                    // Text that Boolean.TryParse rejects gives false and leaves
                                    // paramValue as false, not as the original input.
                                    if (Boolean.TryParse(paramExpressionValue.ToString(), out convertedValue))
                                    {
                                        paramValue = convertedValue;
                                        return true;
                                    }
                                    else
                                    {
                                        paramValue = false;
                                        return false;
                                    }
                                }
                            }
                        case "Integer":
                            {
                                // Numeric inputs are converted with Convert, which rounds, so 3.7
                                // becomes 4. Other inputs go through TryParse with
                                // NumberStyles.Integer in UICulture, which does not allow group
                                // separators, so "1,234" fails.
                                if (paramValue is int || paramValue is float || paramValue is double || paramValue is long)
                                {
                                    paramValue = Convert.ToInt32(paramValue);
                                    return true;
                                }
                                else
                                {
                                    int convertedValue;
                                    if (Int32.TryParse(paramExpressionValue.ToString(), NumberStyles.Integer, this.PageModel.UICulture, out convertedValue))
                                    {
                                        paramValue = convertedValue;
                                        return true;
                                    }
                                    return false;
                                }
                            }
                        case "Float":
                            {
                                // Numeric inputs are narrowed to float. Other values, decimals
                                // included, are parsed from their text with NumberStyles.Float in
                                // UICulture.
                                if (paramValue is int || paramValue is float || paramValue is double || paramValue is long)
                                {
                                    paramValue = Convert.ToSingle(paramValue);
                                    return true;
                                }
                                else
                                {
                                    float convertedValue;
                                    if (Single.TryParse(paramExpressionValue.ToString(), NumberStyles.Float, this.PageModel.UICulture, out convertedValue))
                                    {
                                        paramValue = convertedValue;
                                        return true;
                                    }
                                    return false;
                                }
                            }
                        case "DateTime":
                            {
                                if (paramValue is DateTime)
                                    return true;
                                DateTime convertedValue;
                                // Text dates are tried in UICulture first and then in Culture, so
                                // a value fits if either culture can read it.
                                if (DateTime.TryParse(paramExpressionValue.ToString(), this.PageModel.UICulture, DateTimeStyles.None, out convertedValue))
                                {
                                    paramValue = convertedValue;
                                    return true;
                                }
                                if (DateTime.TryParse(paramExpressionValue.ToString(), this.PageModel.Culture, DateTimeStyles.None, out convertedValue))
                                {
                                    paramValue = convertedValue;
                                    return true;
                                }
                                return false;
                            }
                        default:
                            return true;
                    }
                }
                catch (Exception ex)
                {
                    ReportUtil.LogUnknownException(PageModel.CommonProperties, "RE0583", "data type", ex, "IsValidType", "ExpressionEngine");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Get and return the function information from the specified function name and its parameters
        /// </summary>
        /// <param name="fnName">Function name</param>
        /// <param name="parameters">Function parameters</param>
        /// <returns>Function information</returns>
        public FunctionInfo GetFunctionInfo(string fnName, List<string> parameters)
        {
            // fnName arrives in lower case from GetFunctionInfos. The first parameter, trimmed,
            // becomes the inner expression; the scope is chosen per function below and has its
            // surrounding quotes stripped at the end.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetFunctionInfo");
            string expression = null;
            string scope = null;

            if (parameters != null && parameters.Count > 0)
            {
                expression = parameters[0].Trim();
            }

            FunctionInfo functionInfo = new FunctionInfo();
            functionInfo.Expression = expression;

            // RunningValue needs exactly three parameters: expression, aggregate and scope. The
            // aggregate name replaces fnName, so UpdateDataField records the inner aggregate. A
            // scope of Nothing means the current dataset.
            if (fnName == "runningvalue")
            {
                if (parameters.Count < 3 || parameters.Count > 3)
                {
                    throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0331",
                        reportItemName: this.ReportItemName, propertyName: "value", invalidValue: fnName);
                }

                functionInfo.FunctionType = FunctionInfoType.RunningValueAggregate;
                fnName = parameters[1];
                scope = parameters[2];
                if (scope != null && scope.ToLower().Trim() == "nothing")
                {
                    scope = this.DataSetName;
                }
            }
            else if (fnName == "countrows")
            {
                // The first parameter of CountRows is its scope, and a second parameter marks the
                // call as recursive.
                if (parameters != null && parameters.Count > 0)
                {
                    scope = expression;

                    //updating functiontype when scope is specified for countrows
                    if (parameters.Count == 2)
                    {
                        functionInfo.FunctionType = FunctionInfoType.RecursiveAggregate;
                    }
                }
            }
            else if (fnName == "inscope")
            {
                // InScope has no inner expression; its only parameter is the scope name tested
                // later by IsScope.
                functionInfo.FunctionType = FunctionInfoType.InScope;
                functionInfo.Expression = null;
                scope = expression;
            }
            else if (fnName == "rownumber" || fnName == "level" || fnName == "hideduplicate")
            {
                // The optional first parameter is the scope. RowNumber falls back to the current
                // dataset when the scope is missing or Nothing. These functions carry no inner
                // expression.
                if (parameters != null && parameters.Count > 0)
                {
                    scope = expression;
                }

                if (fnName == "rownumber")
                {
                    functionInfo.FunctionType = FunctionInfoType.RowNumber;
                    fnName = "rownumber";

                    if (scope == null || (scope != null && scope.ToLower().Trim() == "nothing"))
                    {
                        scope = this.DataSetName;
                    }
                }
                else if (fnName == "hideduplicate")
                {
                    functionInfo.FunctionType = FunctionInfoType.HideDuplicate;
                    fnName = "hideduplicate";
                }
                else
                {
                    functionInfo.FunctionType = FunctionInfoType.Level;
                }

                functionInfo.Expression = null;
            }
            else if (fnName == "previous")
            {
                // Previous keeps its first parameter as the expression and takes an optional
                // second parameter as its scope.
                if (parameters != null && parameters.Count > 1)
                {
                    scope = parameters[1];
                }

                fnName = "previous";
                functionInfo.FunctionType = FunctionInfoType.Previous;
            }
            else if (parameters != null && parameters.Count > 1 && !this.IsLookupFunctions(fnName))
            {
                scope = parameters[1];

                if (parameters.Count == 3 && this.IsScopeFunctions(fnName))
                {
                    throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0194",
                        reportItemName: this.ReportItemName, propertyName: "value");
                }

                if (parameters.Count == 3)
                {
                    functionInfo.FunctionType = FunctionInfoType.RecursiveAggregate;
                }
            }

            if (scope != null)
            {
                scope = scope.Trim();

                // "\"Group1\"" becomes Group1, so scopes written as string literals match scope
                // names pushed on the stack.
                if (scope.StartsWith("\"") && scope.EndsWith("\""))
                {
                    scope = scope.Trim('"').Trim();
                }
            }

            functionInfo.FunctionName = fnName;
            functionInfo.Scope = scope;
            functionInfo.Parameters = parameters;

            return functionInfo;
        }

        /// <summary>
        /// Update and return the aggregate function information for the specified expression and its scope 
        /// </summary>
        /// <param name="expression">Expression text</param>
        /// <param name="scope">Function Scope</param>
        /// <param name="isAggregateFnCall">True - indicates this function is called during aggregate function call</param>
        /// <param name="hasAggregate">True - if the specified expression has aggregate function with it</param>
        /// <returns>Returns the updated aggregate function expression</returns>
        public string UpdateAggregateFunctions(string expression, string scope, bool isAggregateFnCall, out bool hasAggregate)
        {
            // expression is a working copy from which handled calls are removed, while
            // tempExpression collects the rewritten output. The loop repeats until a pass finds no
            // further calls. With g1 innermost, "Sum(Fields!A.Value)" registers SfTempExpN in g1's
            // summary fields with function "sum" and becomes "Fields!SfTempExpN.Value".
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "UpdateExpressionFields");
            hasAggregate = false;
            if (expression == null)
            {
                return null;
            }

            expression = this.RemoveComments(expression);
            string tempExpression = expression;
            List<FunctionInfo> functionInfos = null;

            do
            {
                // Inside an aggregate's own expression, a ReportItems reference is rejected with
                // RE0299 when either the referenced item or the current item is a tablix member.
                if (isAggregateFnCall)
                {
                    Match fnMatch = ExpressionMatch.ReportItemsValidation.Match(expression, 0);
                    if (fnMatch.Success)
                    {
                        string contReportItems = fnMatch.Groups["ReportItems"].Value;

                        if (!string.IsNullOrEmpty(contReportItems))
                        {
                            bool isMatrixItem, isTablixMember, isMatrixCell;
                            this.PageModel.GetParentModel(contReportItems, out isMatrixItem, out isTablixMember, out isMatrixCell);

                            bool isMatrixItem_, isTablixMember_, isMatrixCell_;
                            this.PageModel.GetParentModel(this.ReportItemName, out isMatrixCell_, out isTablixMember_, out isMatrixItem_);
                            if (isTablixMember_ || isTablixMember)
                            {
                                throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0299",
                                    reportItemName: this.ReportItemName, propertyName: "value");
                            }
                        }

                    }
                }

                functionInfos = this.GetFunctionInfos(expression, scope);

                if (functionInfos != null)
                {
                    foreach (FunctionInfo functionInfo in functionInfos)
                    {
                        // Calls without their own scope inherit the scope of the aggregate that
                        // contains them.
                        if (functionInfo.Scope == null)
                        {
                            functionInfo.Scope = scope;
                        }

                        // InScope is decided now against the current scope stack and replaced by
                        // the literal vbTrue or vbFalse, so the answer depends on which scopes
                        // were pushed when the key was built.
                        if (functionInfo.FunctionName.ToLower().Trim() == "inscope")
                        {
                            expression = expression.Replace(functionInfo.ExpressionString, string.Empty);
                            tempExpression = tempExpression.Replace(functionInfo.ExpressionString, this.IsScope(functionInfo.Scope) ? "vbTrue" : "vbFalse");
                        }
                        else if (this.IsLookupFunctions(functionInfo.FunctionName))
                        {
                            expression = expression.Replace(functionInfo.ExpressionString, string.Empty);
                            string destination = this.GetUpdatedExpressionKey(functionInfo.Parameters[0], true);
                            string currentValue = this.DataSetName;
                            this.DataSetName = functionInfo.Parameters[3].Trim().TrimStart('\"').TrimEnd('\"').Trim();
                            string expr1key = this.GetUpdatedExpressionKey(functionInfo.Parameters[1], true);
                            string expr2key = this.GetUpdatedExpressionKey(functionInfo.Parameters[2], true);
                            tempExpression = tempExpression.Replace(functionInfo.ExpressionString, functionInfo.FunctionName.Trim() + "(" + destination + "," + expr1key + "," + expr2key + "," + this.DataSetName + ")");
                            this.DataSetName = currentValue;
                        }

                        else if (this.IsCumulativeFunction(functionInfo.FunctionName))
                        {
                            if (functionInfo.Parameters[0] != null && functionInfo.Parameters[0].Length > 0)
                            {
                                expression = expression.Replace(functionInfo.ExpressionString, string.Empty);
                                string function = functionInfo.FunctionName.Trim();
                                string fieldValue = functionInfo.Parameters[0];
                                tempExpression = tempExpression.Replace(functionInfo.ExpressionString, function + "(" + fieldValue + ")");
                            }
                            else
                            {
                                throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0595",
                                    null, null, null, null, "Field value is missing", "", null, null, null);
                            }

                        }
                        else
                        {
                            // Every other parsing function goes through here. These checks run
                            // only inside an aggregate's expression, with an explicit scope
                            // differing from the outer one. Matrix items reject such calls,
                            // Previous cannot use one, and the item must be a tablix child.
                            ReportScope currentscopeValue = null;
                            ReportScope listCurrentScope = this.GetScope(null);

                            //Condition updated for checking the aggregation use in table has function report items (lookupset)
                            bool isMatrixItem, isTablixMember, isMatrixCell;
                            this.PageModel.GetParentModel(this.ReportItemName, out isMatrixCell, out isTablixMember, out isMatrixItem);

                            if (isAggregateFnCall && !string.IsNullOrEmpty(functionInfo.Scope) && scope != functionInfo.Scope
                                    && functionInfo.FunctionType != FunctionInfoType.RecursiveAggregate
                                    && functionInfo.FunctionType != FunctionInfoType.RunningValueAggregate)
                            {
                                if (isMatrixCell || isMatrixItem)
                                {
                                    throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0197",
                                        reportItemName: this.ReportItemName, propertyName: "value");
                                }

                                if (functionInfo.FunctionType == FunctionInfoType.Previous)
                                {
                                    throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0212",
                                        reportItemName: this.ReportItemName, propertyName: "value");
                                }

                                if (!this.ReportItemModel.IsTablixChild)
                                {
                                    throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0022");
                                }
                            }
                            else if (isAggregateFnCall && !string.IsNullOrEmpty(functionInfo.Scope) && scope != functionInfo.Scope
                                    && functionInfo.FunctionType == FunctionInfoType.RecursiveAggregate
                                    && functionInfo.FunctionType != FunctionInfoType.RunningValueAggregate)
                            {
                                throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0193",
                                    reportItemName: this.ReportItemName, propertyName: "value");
                            }
                            else if (isAggregateFnCall && !string.IsNullOrEmpty(functionInfo.FunctionName) && functionInfo.FunctionName == "runningvalue")
                            {
                                throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0294",
                                            reportItemName: this.ReportItemName, propertyName: "value");
                            }
                            else if (isAggregateFnCall && !string.IsNullOrEmpty(functionInfo.FunctionName) && functionInfo.FunctionType == FunctionInfoType.RunningValueAggregate)
                            {
                                throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0223",
                                            reportItemName: this.ReportItemName, propertyName: "value");
                            }
                            else if (!string.IsNullOrEmpty(functionInfo.FunctionName) && functionInfo.FunctionType == FunctionInfoType.Level)
                            {
                                throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0540", functionInfo.ExpressionString,
                                    ReportItemName, null, null, null, null, null, null, null);
                            }
                            hasAggregate = true;

                            // isRecursive becomes UpdateDataField's isFieldRequired. It is true
                            // only for a top-level call whose scope is empty or equal to the
                            // innermost scope on the stack.
                            bool isRecursive = !isAggregateFnCall;

                            if (!string.IsNullOrEmpty(functionInfo.Scope) && listCurrentScope.Name != functionInfo.Scope)
                            {
                                isRecursive = false;
                            }

                            bool fnHasAggregate = false;
                            string getModsInExp = null;
                            string expkey = null;

                            //Condition updated for Running Valus and Miscallenous use in CountRows
                            if (functionInfo.FunctionType == FunctionInfoType.RunningValueAggregate
                                || functionInfo.FunctionType == FunctionInfoType.RowNumber
                                            || functionInfo.FunctionType == FunctionInfoType.Previous
                                || functionInfo.FunctionType == FunctionInfoType.HideDuplicate)
                            {
                                isRecursive = false;
                            }
                            else
                            {
                                // The inner expression is rewritten recursively under the
                                // function's own scope. When that scope is a dataset scope,
                                // DataSetName is switched so fields resolve against that dataset,
                                // then restored.
                                string currentDataSet = this.DataSetName;
                                if (!string.IsNullOrEmpty(functionInfo.Scope))
                                {
                                    currentscopeValue = this.GetScope(functionInfo.Scope);

                                    if (currentscopeValue != null && currentscopeValue.Scope.IsDataSetScope)
                                    {
                                        this.DataSetName = functionInfo.Scope;
                                    }
                                }

                                getModsInExp = this.UpdateAggregateFunctions(functionInfo.Expression, functionInfo.Scope, true, out fnHasAggregate);
                                expkey = this.GetUpdatedExpressionKey(getModsInExp, false);
                                this.DataSetName = currentDataSet;
                            }

                            // The returned field name is what the rewritten expression reads as
                            // Fields!<name>.Value.
                            string fldname = this.UpdateDataField(functionInfo.Scope, null, expkey, functionInfo, functionInfo.FunctionName, fnHasAggregate, isRecursive);

                            string scopefnname = "Fields!" + fldname + ".Value";

                            // These functions register a second field with the same name on the
                            // outer scope, built from the inner expression parsed in that scope,
                            // and the call is replaced with a reference to it.
                            if (functionInfo.FunctionType == FunctionInfoType.RunningValueAggregate
                                || functionInfo.FunctionType == FunctionInfoType.RowNumber
                                || functionInfo.FunctionType == FunctionInfoType.Previous
                                || functionInfo.FunctionType == FunctionInfoType.HideDuplicate)
                            {
                                getModsInExp = this.UpdateAggregateFunctions(functionInfo.Expression, scope, true, out fnHasAggregate);
                                expkey = this.GetUpdatedExpressionKey(getModsInExp, false);
                                tempExpression = tempExpression.Replace(functionInfo.ExpressionString, "Fields!" + this.UpdateDataField(scope,
                                    fldname, expkey, functionInfo, null, false, true) + ".Value");
                            }
                            else if (!isAggregateFnCall && fnHasAggregate != false && !isRecursive)
                            {
                                expkey = this.GetUpdatedExpressionKey(scopefnname, false);
                                tempExpression = tempExpression.Replace(functionInfo.ExpressionString,
                                    "Fields!" + this.UpdateDataField(scope, null, expkey, functionInfo, "first", true, true) + ".Value");
                            }
                            else
                            {
                                tempExpression = tempExpression.Replace(functionInfo.ExpressionString, scopefnname);
                            }

                            // Removing the handled call text keeps the next pass from finding it
                            // again.
                            expression = expression.Replace(functionInfo.ExpressionString, string.Empty);
                        }
                    }
                }
            } while (functionInfos != null && functionInfos.Count > 0);
            return tempExpression;
        }

        /// <summary>
        /// Get and return the list of functions and its information's with the help of specified expression text and scope
        /// </summary>
        /// <param name="expression">Expression text</param>
        /// <param name="scope">Function Scope</param>
        /// <returns>Returns the updated Function collection in an expression</returns>
        public List<FunctionInfo> GetFunctionInfos(string expression, string scope)
        {
            // Scans the text repeatedly for the first function-call match until none is left. Each
            // recognized call is recorded with its full text and removed; String.Replace removes
            // every identical copy, so a repeated identical call is recorded once and rewritten
            // everywhere.
            List<FunctionInfo> functionInfo = new List<FunctionInfo>();
            expression = this.RemoveComments(expression);
            Match match = null;
            do
            {
                match = ExpressionMatch.Function.Match(expression);
                Match match1 = ExpressionMatch.String.Match(expression);
                // When the first function match sits inside the first string literal, that literal
                // is cut out, so a call written inside quotes is never treated as a call.
                if (match.Success && match1.Success && match.Index >= match1.Index
                   && match.Index + match.Length <= match1.Index + match1.Length)
                {
                    expression = expression.Substring(0, match1.Index) + expression.Substring(match1.Index + match1.Length);
                }
                else if (match.Success)
                {
                    int funcEndIndex = this.GetFunctionEndIndex(match, expression);
                    string function = match.Groups["Function"].Value.ToLower();
                    string expr = expression.Substring(match.Index, funcEndIndex - match.Index);
                    if (this.IsParsingFunctions(function) || this.IsLookupFunctions(function))
                    {
                        List<string> parameters = this.GetParameters(match, expression, funcEndIndex);
                        FunctionInfo info = this.GetFunctionInfo(function, parameters);
                        info.ExpressionString = expr;
                        functionInfo.Add(info);
                        expression = expression.Replace(expr, string.Empty);
                    }
                    else if (this.IsCumulativeFunction(function))
                    {
                        List<string> parameters = this.GetParameters(match, expression, funcEndIndex);
                        FunctionInfo info = this.GetFunctionInfo(function, parameters);
                        info.ExpressionString = expr;
                        functionInfo.Add(info);
                        expression = expression.Replace(expr, string.Empty);
                    }
                    else
                    {
                        expression = expression.Substring(0, match.Index) + expression.Substring(match.Index + match.Length);
                    }
                }
            } while (match.Success);
            return functionInfo;
        }

        /// <summary>
        /// Get and return the Scope name 
        /// </summary>
        /// <returns>Returns the current scope name</returns>
        public string GetCurrentScope()
        {
            // Returns the innermost scope's name, or null when the stack is empty.
            ReportScope scopeNode = this.GetScope(null);
            if (scopeNode != null)
                return scopeNode.Name;
            return null;
        }

        /// <summary>
        /// Get and return the Scope node from the node collection with the specified scope
        /// </summary>
        /// <param name="scope">Function Scope</param>
        /// <returns>Returns the Node Object with the specified scope </returns>
        public ReportScope GetScope(string scope)
        {
            // Quotes are stripped before matching. Null or empty returns the innermost scope;
            // otherwise the innermost scope with that exact name. In a subreport a miss retries as
            // "<SubReportName>_<scope>", so with subreport S scope g also matches S_g. An empty
            // stack gives null.
            if (scope != null)
            {
                scope = scope.Trim();

                if (scope.StartsWith("\"") && scope.EndsWith("\""))
                {
                    scope = scope.Trim('"');
                }
            }
            if (string.IsNullOrEmpty(scope) && this.Scopes.Count > 0)
            {
                return this.Scopes.Last();
            }
            else if (this.Scopes.Count > 0)
            {
                var scopeObj = (from xscope in Scopes where xscope.Name == scope select xscope).LastOrDefault();
                if (scopeObj == null && PageModel != null && PageModel.IsSubReport)
                {
                    scopeObj = (from xscope in Scopes where xscope.Name == PageModel.SubReportName + '_' + scope select xscope).LastOrDefault();
                }
                return scopeObj;
            }

            return null;
        }

        /// <summary>
        /// Update the specified scope with the given field name, function and its information
        /// </summary>
        /// <param name="scope">Field Scope</param>
        /// <param name="fieldName">Field Name</param>
        /// <param name="expressionKey">Expression Key value</param>
        /// <param name="fnInfo">Function Informations</param>
        /// <param name="fnName">Aggregate Function name</param>
        /// <returns>Returns the field name</returns>
        public string UpdateDataField(string scope, string fieldName, string expressionKey, FunctionInfo fnInfo, string fnName, bool hasInnerAggregate, bool isFieldRequired)
        {
            // A field type is picked from the grid of hasInnerAggregate and isFieldRequired. With
            // no inner aggregate and a required field it is AggregateField; with an inner
            // aggregate and not required it is NoneScopeField. Running, row, previous and
            // duplicate functions become miscellaneous types instead. The field then joins the
            // matching list of the scope.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "UpdateDataField");

            ReportScope scopeValue = this.GetScope(scope);

            DataField field = new DataField();

            if (!string.IsNullOrEmpty(fieldName))
            {
                field.Name = fieldName;
            }
            else
            {
                // Without a given name, a new "SfTempExp" plus counter name is used, such as
                // SfTempExp0 and then SfTempExp1, and the counter moves on.
                field.Name = "SfTempExp" + this.expressionCount++;
            }

            field.Expression = expressionKey;

            if (hasInnerAggregate)
            {
                if (isFieldRequired)
                    field.FieldType = DataFieldType.ScopeField;
                else
                    field.FieldType = DataFieldType.NoneScopeField;
            }
            else
            {
                if (isFieldRequired)
                    field.FieldType = DataFieldType.AggregateField;
                else
                    field.FieldType = DataFieldType.NoneAggregateField;
            }

            if (fnName != null)
            {
                field.FunctionName = fnName;
            }

            if (fnInfo != null)
            {
                if (fnInfo.FunctionType == FunctionInfoType.RunningValueAggregate || fnInfo.FunctionType == FunctionInfoType.RowNumber
                                || fnInfo.FunctionType == FunctionInfoType.Previous
                                || fnInfo.FunctionType == FunctionInfoType.HideDuplicate)
                {
                    if (isFieldRequired)
                        field.FieldType = DataFieldType.MiscellaneousField;
                    else
                        field.FieldType = DataFieldType.NoneMiscellaneousField;

                    field.FunctionType = fnInfo.FunctionType;
                }
            }

            if (field.FieldType == DataFieldType.AggregateField || field.FieldType == DataFieldType.NoneAggregateField)
            {
                // NullScope always throws, so the scope dereference below is reached only when the
                // scope exists. "aggregate" is not accepted as a summary function.
                if (scopeValue == null)
                    this.NullScope("RE0307", fnInfo.Scope, fnInfo.ExpressionString);

                if (field.FunctionName.Equals("aggregate"))
                    this.NotSupportedException("RE0551", fnInfo.ExpressionString);

                scopeValue.Scope.SummaryFields.Add(field);

            }
            else if (field.FieldType == DataFieldType.NoneScopeField || field.FieldType == DataFieldType.ScopeField)
            {
                if (scopeValue == null)
                    this.NullScope("RE0307", fnInfo.Scope, fnInfo.ExpressionString);

                scopeValue.Scope.ScopeFields.Add(field);

            }
            else if (field.FieldType == DataFieldType.NoneMiscellaneousField)
            {
                if (scopeValue == null)
                    this.NullScope("RE0307", fnInfo.Scope, fnInfo.ExpressionString);

                scopeValue.Scope.NonMiscellaneousFields.Add(field);

            }
            else if (field.FieldType == DataFieldType.MiscellaneousField)
            {
                if (scopeValue == null)
                    this.NullScope("RE0307", fnInfo.Scope, fnInfo.ExpressionString);

                scopeValue.Scope.MiscellaneousFields.Add(field);
            }

            return field.Name;
        }

        /// <summary>
        /// Always throws a report exception carrying the scope and expression, which callers depend
        /// on to stop before using a missing scope.
        /// </summary>
        private void NullScope(string errorCode, string scope, string expression)
        {
            throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                   errorCode, expression, reportItemName: scope, propertyName: "value");
        }

        /// <summary>
        /// Always throws the given report error for the expression text.
        /// </summary>
        private void NotSupportedException(string errorCode, string expression)
        {
            throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                errorCode, expression);
        }

        /// <summary>
        /// Get and return the end index of the function 
        /// </summary>
        /// <param name="match">Match object</param>
        /// <param name="expression">Expression text</param>
        /// <returns>Returns the end index of the function</returns>
        public int GetFunctionEndIndex(Match match, string expression)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetFunctionEndIndex");
            // Starts just after the opening parenthesis at depth 1 and counts parentheses outside
            // string literals, returning the index just past the matching ')'. For "Sum(f(a))" the
            // depth goes to 2 at 5, back to 1 at 7 and to 0 at 8, so the result is 9. Reaching the
            // end first throws RE0333.
            int funcEndIndex = match.Index + match.Length;
            int openedChar = 1;
            bool isString = false;

            while (openedChar > 0)
            {
                if (funcEndIndex >= expression.Length)
                {
                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0333", null, reportItemName: ReportItemName
                            , propertyName: expression);
                }

                if (!isString && expression[funcEndIndex] == ')')
                {
                    openedChar--;
                }

                if (!isString && expression[funcEndIndex] == '(')
                {
                    openedChar++;
                }

                if (expression[funcEndIndex] == '"')
                {
                    if (funcEndIndex == 0 || expression[funcEndIndex - 1] != '\\')
                    {
                        isString = !isString;
                    }
                }

                funcEndIndex++;
            }

            return funcEndIndex;
        }

        /// <summary>
        /// Determines whether the specified scope is in node collection
        /// </summary>
        /// <param name="name">Scope name</param>
        public bool IsScope(string name)
        {
            // True when any pushed scope has exactly this name after quote stripping. Unlike
            // GetScope, no subreport-prefixed name is tried.
            if (name != null)
            {
                name = name.Trim();
                if (name.StartsWith("\"") && name.EndsWith("\""))
                {
                    name = name.Trim('"');
                }
            }
            if (this.Scopes != null)
            {
                ReportScope scopeNode = (from scope in Scopes where scope.Name == name select scope).FirstOrDefault();

                if (scopeNode != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified scope has detail node 
        /// </summary>
        /// <param name="scope">Scope name</param>
        /// <returns>Returns true, if the specified scope has detail node</returns>
        public bool IsDetailScope(string scope)
        {
            // Null or empty resolves to the innermost scope. The result is true only for a
            // BaseGroupInfo scope of Detail type.
            ReportScope currentScope = this.GetScope(scope);
            if (currentScope != null && currentScope.Scope != null && currentScope.Scope is BaseGroupInfo && (currentScope.Scope as BaseGroupInfo).Type == GroupType.Detail)
            {
                return true;
            }
            return false;
        }

        internal object GetReportItemValue(BoldReports.RDL.Data.IReportItemModeler item)
        {
            // Returns null for anything other than a text box. The text box is evaluated on first
            // access, and its item properties too when virtual evaluation is on or it is hidden.
            if (item != null && item.ModelType == ModelType.TextBoxModel)
            {
                string reportItemValue = "";
                TextboxModel textBox = item as TextboxModel;

                if (textBox.ParaExpval == null)
                {
                    textBox.Evaluate();
                    if (textBox.Model.EnableVirtualEvaluation || textBox.Hidden)
                        textBox.EvaluateItemProperties();
                }

                if (textBox.ParaExpval != null && textBox.ParaExpval.Count > 0)
                {
                    // A single paragraph with a single run returns that run's text as stored.
                    // Otherwise runs are joined with a newline after each paragraph and the
                    // trailing newlines trimmed: paragraphs "A" and "B" give "A\nB". No paragraphs
                    // gives "".
                    if (textBox.ParaExpval.Count == 1 && textBox.ParaExpval.First().Runs.Count == 1)
                    {
                        return textBox.ParaExpval[0].Runs[0].RunText;
                    }

                    foreach (ParagraphExpval paragraphExpval in textBox.ParaExpval)
                    {
                        foreach (TextRunExpval textRunExpval in paragraphExpval.Runs)
                        {
                            reportItemValue += textRunExpval.RunText;
                        }
                        reportItemValue += "\n";
                    }
                }
                return reportItemValue.TrimEnd('\n');
            }
            return null;
        }

        public BoldReports.Processing.ObjectModels.Parameter GetParameterPlaceHolderValue(string parameter)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetParameterPlaceHolderValue");
            // Resolves the raw parameter, then converts its values to the declared type.
            // Multi-value arrays keep only the elements that IsValidType accepts: Integer values
            // "1","x","3" become [1,3]. Failures, such as a null multi-value, are rethrown as
            // RE0073.
            BoldReports.Processing.ObjectModels.Parameter returnParameter = new BoldReports.Processing.ObjectModels.Parameter(); string paramType = string.Empty;
            this.UpdateParameterValue(parameter, returnParameter, out paramType);


            try
            {
                object paramValue = null;

                if (returnParameter.IsMultiValue && returnParameter.Value.GetType().Name == "Object[]")
                {
                    object[] valueList = (object[])returnParameter.Value;

                    if (valueList != null)
                    {
                        List<object> values = new List<object>();

                        for (int i = 0; i < valueList.Length; i++)
                        {
                            if (this.IsValidType(valueList[i], paramType, out paramValue))
                            {
                                values.Add(paramValue);
                            }
                        }
                        returnParameter.Value = values.ToArray();
                    }
                }
                else if (paramType != "String" && this.IsValidType(returnParameter.Value, paramType, out paramValue))
                {
                    returnParameter.Value = paramValue;
                }
            }
            catch (Exception ex)
            {
                throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                               "RE0073", parameter, null, null, null, ex.Message, null, ex, null, null);
            }
            return returnParameter;
        }

        public void UpdateParameterValue(string parameter, BoldReports.Processing.ObjectModels.Parameter returnParameter, out string parameterType)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetParameterPlaceHolderValue");
            // No evaluated parameters at all throws RE0075 for a named request and RE0129 for an
            // empty one. Names are matched exactly and case-sensitively, and an unknown name
            // throws RE0075 at the end.
            if (this.PageModel.ParameterModel.ParametersExpVal == null)
            {
                if (!string.IsNullOrEmpty(parameter))
                {
                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                   "RE0075", reportItemName: "'" + parameter + "' ");
                }
                else
                {
                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0129", parameter,
                        reportItemName: null, propertyName: null);
                }
            }
            BoldReports.Web.ReportParameterInfo modelParameter = (from modelParamter in PageModel.ParameterModel.ParametersExpVal where modelParamter.Name.Equals(parameter) select modelParamter).FirstOrDefault();
            if (modelParameter != null)
            {
                parameterType = modelParameter.DataType.ToString();
                string firstValue = null;
                string firstLabelValue = null;
                List<object> parameterValues = null;
                List<object> parameterLabels = null;

                returnParameter.Operator = modelParameter.Operator;
                returnParameter.DataType = modelParameter.DataType.ToString(); returnParameter.ElementType = modelParameter.ElementType;

                if (modelParameter.Values != null && modelParameter.Values.Count > 0)
                {
                    parameterValues = new List<object>();
                    firstValue = modelParameter.Values.FirstOrDefault();
                    foreach (string data in modelParameter.Values)
                    {
                        parameterValues.Add(data);
                    }
                }

                if (modelParameter.Labels != null && modelParameter.Labels.Count > 0)
                {
                    parameterLabels = new List<object>();
                    firstLabelValue = modelParameter.Labels.FirstOrDefault();
                    foreach (string data in modelParameter.Labels)
                    {
                        parameterLabels.Add(data);

                    }
                }

                // A parameter with no values yields null value and label and a count of 0, whether
                // or not it is multi-value.
                if (firstValue == null)
                {
                    returnParameter.Value = null;
                    returnParameter.Label = null;
                    returnParameter.Count = 0;
                    return;

                }
                if (modelParameter.MultiValue)
                {
                    if (parameterValues != null)
                    {
                        if (isQueryParamRequest && !string.IsNullOrEmpty(modelParameter.Operator))
                        {
                            if (modelParameter.DataType == Web.ParamType.String || modelParameter.DataType == Web.ParamType.Integer
                                || modelParameter.DataType == Web.ParamType.Float || modelParameter.DataType == Web.ParamType.DateTime)
                            {
                                // Only a bare reference to this parameter, or an engine without an
                                // Expression, gets the combined operator string. With operator op
                                // and values a, b it becomes "{op}a,b". The relative operator
                                // turns its first value into a start and end date instead.
                                if (this.Expression == null || this.Expression.Equals("Parameters!" + modelParameter.Name + ".Value"))
                                {
                                    string finalValue = string.Empty;

                                    if (modelParameter.Operator == "relative" && parameterValues.Count > 0)
                                    {
                                        object startDate = ReportUtil.GetRelativeDateRange(0, parameterValues[0].ToString(), modelParameter.ElementType);
                                        object endDate = ReportUtil.GetRelativeDateRange(1, parameterValues[0].ToString(), modelParameter.ElementType);
                                        finalValue = "{" + modelParameter.Operator + "}" + startDate + "," + endDate;
                                    }
                                    else
                                    {
                                        foreach (object str in parameterValues)
                                        {
                                            if (!string.IsNullOrEmpty(finalValue))
                                            {
                                                finalValue += ",";
                                            }
                                            finalValue += str;
                                        }
                                        finalValue = "{" + modelParameter.Operator + "}" + finalValue;
                                    }
                                    returnParameter.Value = finalValue;
                                }
                                else
                                {
                                    returnParameter.Value = parameterValues.ToArray();
                                }
                            }
                            else
                            {
                                returnParameter.Value = parameterValues.ToArray();
                            }
                        }
                        else
                        {
                            returnParameter.Value = parameterValues.ToArray();
                        }

                    }
                    else
                    {
                        returnParameter.Value = parameterValues;
                    }

                    // Labels are kept only when present. Count is the number of values, and
                    // IsMultiValue tells GetParameterPlaceHolderValue to convert each element.
                    if (parameterLabels != null)
                    {
                        returnParameter.Label = parameterLabels.ToArray();
                    }
                    else
                    {
                        returnParameter.Label = parameterLabels;
                    }

                    returnParameter.Count = parameterValues.Count;
                    returnParameter.IsMultiValue = true;
                    return;
                }

                // A single value from a query request with an operator becomes "{op}value".
                // Otherwise the first value is used as is, and the label falls back to the value
                // when no label is given.
                if (isQueryParamRequest && !string.IsNullOrEmpty(modelParameter.Operator) && (modelParameter.DataType == Web.ParamType.String || modelParameter.DataType == Web.ParamType.Integer
                  || modelParameter.DataType == Web.ParamType.Float || modelParameter.DataType == Web.ParamType.DateTime))
                {
                    returnParameter.Value = "{" + modelParameter.Operator + "}" + firstValue;
                }
                else
                {
                    returnParameter.Value = firstValue;
                }

                if (string.IsNullOrEmpty(firstLabelValue))
                {
                    returnParameter.Label = firstValue;
                }
                else
                {
                    returnParameter.Label = firstLabelValue;
                }

                returnParameter.Count = 1;
                return;
            }
            throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                  "RE0075", reportItemName: "'" + parameter + "' ");
        }
        #endregion

        /// <summary>
        /// Culture precedence, strongest first: the language argument, CurrentCulture,
        /// ReportCulture, UICulture when it differs from Culture, then Culture. An unknown language
        /// throws RE0015.
        /// </summary>
        internal string GetFormattedText(object value, string format, string language)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetFormattedText");
            if (value != null)
            {

                bool useUICulture = this.PageModel.Culture.ToString() != this.PageModel.UICulture.ToString();
                CultureInfo culture = useUICulture ? this.PageModel.UICulture : this.PageModel.Culture;

                if (this.PageModel.ReportCulture != null)
                {
                    culture = this.PageModel.ReportCulture;
                }
                if (this.CurrentCulture != null)
                {
                    culture = this.CurrentCulture;
                }

                if (!string.IsNullOrEmpty(language))
                {
                    try
                    {
                        culture = new CultureInfo(language);
                    }
                    catch
                    {
                        throw ReportUtil.UpdateException(this.PageModel.CommonProperties,
                        "RE0015", reportItemName: "body", propertyName: null);
                    }
                }

                // Formatting applies only with a format or language, or when UICulture differs
                // from Culture and the value is not a string. Everything else falls through to the
                // plain text below.
                if (!string.IsNullOrEmpty(format) || !string.IsNullOrEmpty(language) || (useUICulture && !(value is string)))
                {
                    // Integer and float types are widened to double with the invariant culture
                    // before formatting, so a long past double precision loses its low digits.
                    if (value is double || value is float || value is long || value is int || value is uint || value is short)
                    {
                        if (string.IsNullOrEmpty(format))
                        {
                            return ((double)Convert.ChangeType(value, typeof(double), CultureInfo.InvariantCulture)).ToString(culture);
                        }
                        else
                        {
                            return ((double)Convert.ChangeType(value, typeof(double), CultureInfo.InvariantCulture)).ToString(format, culture);
                        }
                    }
                    else if (value is decimal)
                    {
                        if (string.IsNullOrEmpty(format))
                        {
                            return ((decimal)value).ToString(culture);
                        }
                        return ((decimal)value).ToString(format, culture);
                    }
                    else if (value is DateTime)
                    {
                        if (string.IsNullOrEmpty(format))
                        {
                            return ((DateTime)value).ToString(culture);
                        }
                        return ((DateTime)value).ToString(format, culture);
                    }
                    else if (value is DateTimeOffset)
                    {
                        if (string.IsNullOrEmpty(format))
                        {
                            return ((DateTimeOffset)value).ToString(culture);
                        }
                        return ((DateTimeOffset)value).ToString(format, culture);
                    }
                    else if (value is TimeSpan)
                    {
                        if (string.IsNullOrEmpty(format))
                        {
                            return ((TimeSpan)value).ToString();
                        }
                        else
                        {
                            // A formatted TimeSpan is shown as a DateTime with the same ticks:
                            // 1h30m with "HH:mm" gives "01:30". A negative TimeSpan makes the
                            // DateTime constructor throw.
                            return new DateTime(((TimeSpan)value).Ticks).ToString(format, culture);
                        }
                    }
                    else if (value is bool)
                    {
                        return value.ToString();
                    }
                    else
                    {
                        // Other value types, such as byte or char, are reparsed from their text as
                        // int, then double, then date. The format is lowercased for the numbers.
                        // If the formatted result is only letters, the original text is returned
                        // instead.
                        Type valueType = value.GetType();
                        if (!valueType.IsClass)
                        {
                            string valueString = value.ToString();

                            double num;
                            DateTime dateVal;
                            int x;

                            if (Int32.TryParse(valueString, out x))
                            {
                                try
                                {
                                    string temp = x.ToString(format?.ToLower(), culture);
                                    if (Regex.IsMatch(temp, @"^[a-zA-Z]+$"))
                                        return valueString;
                                    else
                                        return temp;
                                }
                                catch (Exception e)
                                {
                                    ReportUtil.LogUnknownException(PageModel.CommonProperties, "RE0584", "formatted text", e, "GetFormattedText", "ExpressionEngine");
                                    return "#Error";
                                }
                            }
                            else if (Double.TryParse(valueString, out num))
                            {
                                try
                                {
                                    string temp = num.ToString(format?.ToLower(), culture);
                                    if (Regex.IsMatch(temp, @"^[a-zA-Z]+$"))
                                        return valueString;
                                    else
                                        return temp;
                                }
                                catch (Exception e)
                                {
                                    ReportUtil.LogUnknownException(PageModel.CommonProperties, "RE0584", "formatted text", e, "GetFormattedText", "ExpressionEngine");
                                    return "#Error";
                                }
                            }
                            else if (DateTime.TryParse(valueString, out dateVal) && String.Equals(valueString, dateVal.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                try
                                {
                                    return dateVal.ToString(format, culture);
                                }
                                catch (Exception e)
                                {
                                    ReportUtil.LogUnknownException(PageModel.CommonProperties, "RE0584", "dateTime", e, "GetFormattedText", "ExpressionEngine");
                                    return valueString;
                                }
                            }
                        }
                    }
                }
            }

            // Null prints as "". A double equal to zero, negative zero included, prints as "0".
            // Other values use their own ToString in the current thread culture.
            if (value == null)
            {
                return string.Empty;
            }

            if (value is double && (double)value == 0)
            {
                return "0";
            }

            return value.ToString();
        }

        #region Code Blocks

        /// <summary>
        /// Get and return the code class instance from the module collection with the specified class name
        /// </summary>
        /// <param name="className">Class name</param>
        /// <returns>Returns the code class instance</returns>
        public Object GetCodeModuleClassInstance(string className)
        {
            // The indexer throws KeyNotFoundException for a name that has not been registered.
            return this.CodeModuleCollection[className];
        }

        /// <summary>
        /// Get and return the class collection type from the code class with the specified class name
        /// </summary>
        /// <param name="className">Class name</param>
        /// <returns>Returns the class object </returns>
        public object GetClassCollectionType(string className)
        {
            // Stores the class's Type object under its full name and returns it. A second call for
            // the same class makes Dictionary.Add throw.
            this.UpdateClassCollection(ClassCollection[className]);
            return this.CodeModuleCollection[className];
        }

        public void UpdateClassCollection()
        {
            // Replaces each stored instance with a new one of the same class, skipping entries
            // that hold a Type. Runtime types with either code-class name are looked up under
            // "Code". Failures are added to the page model's exception details instead of stopping
            // the loop.
            if (this.CodeModuleCollection != null && this.CodeModuleCollection.Count > 0)
            {
                for (int index = 0; index < this.CodeModuleCollection.Count; index++)
                {
                    try
                    {
                        KeyValuePair<string, object> collectinKey = this.CodeModuleCollection.ElementAt(index);
                        if (collectinKey.Value is Type)
                        {
                            continue;
                        }
                        string className = collectinKey.Value.GetType().FullName;
                        if (className == "BoldReports.Processing.Internal.Code" || className == "BoldReports.Processing.Helper.Code")
                        {
                            className = "Code";
                        }
                        CodeClassInfo classInfo;
                        object eval = null;
                        if (this.ClassCollection.TryGetValue(className, out classInfo))
                        {
                            eval = this.GetCodeClassObj(classInfo);
                        }
                        // The "BoldReports.Processing.Internal.Code" class gets the report object
                        // through its SfReportObject field before it is stored.
                        if (classInfo != null && classInfo.FullName == "BoldReports.Processing.Internal.Code")
                        {
                            eval.GetType().GetField("SfReportObject").SetValue(eval, this.PageModel.ReportObject);
                        }
                        if (eval != null)
                        {
                            this.CodeModuleCollection[collectinKey.Key] = eval;
                        }
                    }
                    catch (Exception e)
                    {
                        if (e is ReportException)
                        {
                            this.PageModel.AddExceptionDetails((e as ReportException).ErrorInformation);
                        }
                        else
                        {
                            ReportException exp = ReportUtil.UpdateException(PageModel.CommonProperties, "RE0560",
                                null, null, null, null, e.Message, e.StackTrace, e, null, null);
                            this.PageModel.AddExceptionDetails(exp.ErrorInformation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the code class collection with the specified class informations
        /// </summary>
        /// <param name="classInfo">Class Information</param>
        public void UpdateClassCollection(CodeClassInfo classInfo)
        {
            this.CodeModuleCollection.Add(classInfo.FullName, classInfo.Assembly.GetType(classInfo.FullName));
        }

        /// <summary>
        /// Updates the code class with the code class informations for the specified assembly
        /// </summary>
        /// <param name="assembly">Assembly</param>
        public bool UpdateCodeClass(System.Reflection.Assembly assembly)
        {
            // Registers every class in the assembly and returns true when the assembly holds a
            // code class. Code classes are stored under "Code", and a later one replaces an
            // earlier one. Other full names keep their first registration.
            bool isCodeClass = false;
            if (assembly != null)
            {
                if (this.ClassCollection == null)
                {
                    this.ClassCollection = new Dictionary<string, CodeClassInfo>();
                }

                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsClass)
                    {
                        CodeClassInfo classInfo = new CodeClassInfo();
                        classInfo.FullName = type.FullName;
                        classInfo.Assembly = assembly;

                        if (type.FullName == "BoldReports.Processing.Helper.Code" || type.FullName == "BoldReports.Processing.Internal.Code")
                        {
                            isCodeClass = true;
                            if (this.ClassCollection.ContainsKey("Code"))
                            {
                                this.ClassCollection["Code"] = classInfo;
                            }
                            else
                            {
                                this.ClassCollection.Add("Code", classInfo);
                            }
                        }
                        else if (!this.ClassCollection.ContainsKey(type.FullName))
                        {
                            this.ClassCollection.Add(type.FullName, classInfo);
                        }
                    }
                }
            }
            return isCodeClass;
        }

        internal object GetCodeClassObj(CodeClassInfo classInfo)
        {
            // Resolves the type from the class's own assembly, or through Type.GetType when none
            // is set, and creates it with its parameterless constructor. It returns null when the
            // type is not found. On an exception it logs and returns the resolved Type object, or
            // null, instead of an instance.
            Type type = null;

            try
            {
                if (classInfo.Assembly != null)
                {
                    type = classInfo.Assembly.GetType(classInfo.FullName);
                }
                else
                {
                    type = Type.GetType(classInfo.FullName);
                }

                // If the type is missing and storage settings apply, the report code is compiled
                // again and classInfo keeps the new assembly, so later calls for this class reuse
                // it.
                if (type == null && this.PageModel.IsStorageSettings)
                {
                    ReportCodeCompiler compiler = new ReportCodeCompiler(this.PageModel);
                    System.Reflection.Assembly newAssembly = compiler.GetCompiledAssembly();
                    type = newAssembly.GetType(classInfo.FullName);
                    classInfo.Assembly = newAssembly;
                    compiler = null;
                }

                if (type != null)
                {
                    return Activator.CreateInstance(type);
                }
            }
            catch (Exception e)
            {
                ReportUtil.LogUnknownException(PageModel.CommonProperties, "RE0584", "class info", e, "GetCodeClassObj", "ExpressionEngine");
            }

            return type;
        }

        /// <summary>
        /// Generates the code class with the available module collections
        /// </summary>
        internal void GenerateCodeClasses()
        {
            // Classes are registered in order: referenced assemblies, then code modules loaded
            // with Assembly.Load, then the compiled Code block. Each step's code class replaces
            // the previous one under "Code". A module that fails to load is logged and skipped.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GenerateCodeClasses");
            bool isAssemblyCode = false;

            #region Assemblies

            if (this.PageModel.Assemblies != null && this.PageModel.Assemblies.Count > 0)
            {
                foreach (System.Reflection.Assembly assembly in this.PageModel.Assemblies)
                {
                    if (this.UpdateCodeClass(assembly))
                        isAssemblyCode = true;
                }
            }

            #endregion

            #region CodeModules

            if (this.PageModel.Report != null && this.PageModel.Report.CodeModules != null && this.PageModel.Report.CodeModules.Count > 0)
            {
                foreach (CodeModule module in this.PageModel.Report.CodeModules)
                {
                    try
                    {
                        if (this.UpdateCodeClass(System.Reflection.Assembly.Load(module.Value)))
                            isAssemblyCode = true;
                    }
                    catch (Exception e)
                    {
                        ReportUtil.LogUnknownException(PageModel.CommonProperties, "RE0584", "codeModules", e, "GenerateCodeClasses", "ExpressionEngine");
                    }
                }
            }

            #endregion CodeModules

            #region Code

            bool isAssemblyCodeBlock = true;

            if (!string.IsNullOrEmpty(this.PageModel.Report.Code))
            {
                ReportCodeCompiler compiler = new ReportCodeCompiler(this.PageModel);
                System.Reflection.Assembly codeBlockAssembly = compiler.GetCompiledAssembly();
                // The parameter names of each code function move to this engine for
                // GetParameterInExpression, and the compiler drops its own reference.
                this.functionParameters = compiler.functionParameters;
                compiler.functionParameters = null;
                if (codeBlockAssembly != null)
                {
                    isAssemblyCodeBlock = false;
                    if (this.UpdateCodeClass(codeBlockAssembly))
                        isAssemblyCode = true;
                }
            }

            #endregion Code

            #region Classes

            // Class entries are instantiated as "Code.<InstanceName>" only when no Code block was
            // compiled. A class name that is not registered is skipped, and a duplicate instance
            // name makes Add throw, which is logged.
            if (isAssemblyCodeBlock && this.PageModel.Report != null && this.PageModel.Report.Classes != null && this.PageModel.Report.Classes.Count > 0)
            {
                foreach (BoldReports.RDL.DOM.Class classes in this.PageModel.Report.Classes)
                {
                    if (this.CodeModuleCollection == null)
                    {
                        this.CodeModuleCollection = new Dictionary<string, object>();
                    }

                    string name = "Code." + classes.InstanceName;
                    try
                    {
                        if (this.ClassCollection.ContainsKey(classes.ClassName))
                        {
                            CodeClassInfo classInfo = this.ClassCollection[classes.ClassName];
                            this.CodeModuleCollection.Add(name, this.GetCodeClassObj(classInfo));
                        }
                    }
                    catch (Exception e)
                    {
                        ReportUtil.LogUnknownException(PageModel.CommonProperties, "RE0584", "codeModules", e, "GenerateCodeClasses", "ExpressionEngine");
                    }
                }
            }
            else
            {
                // When a Code block compiled, or no classes were declared, only the "Code"
                // instance is created, and only if some assembly supplied a code class. Otherwise
                // an empty module collection is created when classes were registered.
                if (isAssemblyCode)
                {
                    this.GetCodeModuleCollection();
                    return;
                }
                else if (this.ClassCollection != null && this.ClassCollection.Count > 0 && this.CodeModuleCollection == null)
                {
                    this.CodeModuleCollection = new Dictionary<string, object>();
                }
            }

            #endregion Classes
        }

        internal void GetCodeModuleCollection()
        {
            // Creates the "Code" instance, gives the internal code class the report object, and
            // stores it. A second "Code" entry, or a missing ClassCollection, raises an error that
            // is logged rather than thrown.
            if (this.CodeModuleCollection == null)
            {
                this.CodeModuleCollection = new Dictionary<string, object>();
            }

            try
            {
                if (this.ClassCollection.ContainsKey("Code"))
                {
                    CodeClassInfo classInfo = this.ClassCollection["Code"];
                    object getObj = this.GetCodeClassObj(classInfo);

                    if (classInfo.FullName == "BoldReports.Processing.Internal.Code")
                    {
                        getObj.GetType().GetField("SfReportObject").SetValue(getObj, this.PageModel.ReportObject);
                    }

                    this.CodeModuleCollection.Add("Code", getObj);
                }
            }
            catch (Exception e)
            {
                ReportUtil.LogUnknownException(PageModel.CommonProperties, "RE0584", "codeModules", e, "GetCodeModuleCollection", "ExpressionEngine");
            }

        }

        /// <summary>
        /// Evaluates each ExpressionEval argument in order and drops every other element, so
        /// [eval1, 5, eval2] gives [value1, value2]. A null array gives null.
        /// </summary>
        internal object[] GetFunctionParameterValue(object[] p)
        {
            List<object> param = null;
            object[] parameter = null;

            if (p != null)
            {
                param = new List<object>();

                for (int i = 0; i < p.Length; i++)
                {
                    if (p[i] is ExpressionEval)
                    {
                        param.Add((p[i] as ExpressionEval).Evaluate());
                    }
                }

                parameter = param.ToArray();
                param.Clear();
            }

            return parameter;
        }

        #endregion Code Blocks
    }
}
