/*
 * Turns report expression strings into cached, evaluable expressions and supplies the runtime
 * values they read. GetExpressionKey normalizes text that starts with "=".
 * UpdateAggregateFunctions replaces each aggregate-style call with a reference to a generated data
 * field, which it registers on a scope of the scope stack that PushScope and PopScope maintain.
 * GetUpdatedExpressionKey stores an ExpressionEval under a new GUID key, and GetEvalExpression
 * later evaluates it. Row state such as field values, data, scopes, item name and dataset name is
 * held either in instance fields or in thread-static fields, and
 * PageModel.UseThreadStaticBackStore decides which on every access. The class also formats values
 * by culture, resolves parameter values and loads custom code classes under the report's code
 * execution policy.
 */
namespace BoldReports.RDL.Internal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security.Principal;
    using System.Text.RegularExpressions;
    using System.Web;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.ItemModel;
    using BoldReports.Windows;
    using BoldReports.Windows.Data;
    using Newtonsoft.Json;

    /// <summary>
    /// Expression Engine for parsing report expression.
    /// </summary>
    [JsonObject]
    internal class ExpressionEngine : IDisposable
    {
        #region Fields

        /// <summary>
        /// Indicates whether parameter values are requested for a query.
        /// </summary>
        [JsonProperty]
        public bool isQueryParamRequest;
        
        /// <summary>
        /// Collection of Function parameters.
        /// </summary>
        [JsonProperty]
        internal Dictionary<string, List<string>> functionParameters;

        /// <summary>
        /// Expression
        /// </summary>
        [JsonProperty]
        public string Expression;

        #endregion

        /// <summary>
        /// Per-thread store used by ReportItemModel instead of _reportItemModel while
        /// PageModel.UseThreadStaticBackStore() is true. Because it is [ThreadStatic], each thread
        /// starts with null and sees only its own value.
        /// </summary>
        [ThreadStatic]
        [JsonProperty]
        internal static IReportItemModeler _reportItemModelOnDemand;
        
        /// <summary>
        /// Instance store for ReportItemModel, used when there is no PageModel or when
        /// thread-static mode is off.
        /// </summary>
        [JsonProperty]
        internal IReportItemModeler _reportItemModel;

        /// <summary>
        /// Per-thread field-value dictionary. It stays null on a new thread until the FieldValues
        /// getter creates it on first read.
        /// </summary>
        [ThreadStatic]
        [JsonProperty]
        internal static Dictionary<string, object> _fieldValuesOnDemand;
        
        /// <summary>
        /// Instance field-value dictionary behind FieldValues when thread-static mode is off. The
        /// getter also creates it lazily.
        /// </summary>
        [JsonProperty]
        internal Dictionary<string, object> _fieldValues;

        /// <summary>
        /// Per-thread list behind ExpressionFieldValues. It is created lazily by the getter, so
        /// each thread gets its own empty list.
        /// </summary>
        [ThreadStatic]
        [JsonProperty]
        private static List<ReportFieldValue> _expressionFieldValuesOnDemand;
        
        /// <summary>
        /// Instance list behind ExpressionFieldValues outside thread-static mode.
        /// </summary>
        [JsonProperty]
        private List<ReportFieldValue> _expressionFieldValues;

        /// <summary>
        /// Per-thread current row data read by Data and by GetDataValue while thread-static mode is
        /// on.
        /// </summary>
        [ThreadStatic]
        [JsonProperty]
        private static object _dataOnDemand;
        
        /// <summary>
        /// Instance current row data. GetDataValue reads it through the Data property, either as a
        /// single row object or as a list whose first element is the row.
        /// </summary>
        [JsonProperty]
        private object _data;

        /// <summary>
        /// Per-thread scope stack. PushScope, PopScope and GetScope reach it through Scopes, so in
        /// thread-static mode each thread keeps its own stack.
        /// </summary>
        [ThreadStatic]
        [JsonProperty]
        internal static List<ReportScope> _scopesOnDemand;
        
        /// <summary>
        /// Instance scope stack behind Scopes, used when there is no PageModel or thread-static
        /// mode is off.
        /// </summary>
        [JsonProperty]
        internal List<ReportScope> _scopes;
        
        /// <summary>
        /// Per-thread name of the report item being processed. Error messages and GetParentModel
        /// lookups in UpdateAggregateFunctions read it through ReportItemName.
        /// </summary>
        [ThreadStatic]
        [JsonProperty]
        internal static string _reportItemNameOnDemand;
        
        /// <summary>
        /// Instance report item name behind ReportItemName outside thread-static mode.
        /// </summary>
        [JsonProperty]
        internal string _reportItemName;

        /// <summary>
        /// Per-thread current dataset name. UpdateAggregateFunctions swaps it temporarily while
        /// compiling lookup and dataset-scoped arguments.
        /// </summary>
        [ThreadStatic]
        [JsonProperty]
        private static string _dataSetNameOnDemand;
        
        /// <summary>
        /// Instance dataset name behind DataSetName outside thread-static mode.
        /// </summary>
        [JsonProperty]
        private string _dataSetName;
        
        /// <summary>
        /// Counter appended to "SfTempExp" when UpdateDataField names a generated field. It is
        /// post-incremented, so the first name is "SfTempExp0". ResetExpressionCache leaves it
        /// alone, so names keep climbing across cache resets within one engine.
        /// </summary>
        [JsonProperty]
        private int expressionCount = 0;

        /// <summary>
        /// Gets or sets a value indicating whether it is filter call.
        /// </summary>
        /// <value>It is filter call value.</value>
        [JsonIgnore]
        public bool IsFilterCall { get; set; }

        #region Internal and protected Properties

        /// <summary>
        /// Gets or sets report item model. Used to fetch the dataset of the report item.
        /// </summary>
        /// <value>Report item model.</value>
        [JsonProperty]
        internal IReportItemModeler ReportItemModel
        {
            // The storage mode is checked on every read. A value written while thread-static mode
            // was on is not seen after the mode turns off, and the reverse also holds.
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    return _reportItemModelOnDemand;
                }

                return _reportItemModel;
            }

            // Writes go to the store chosen by the same test as the getter, so a get that follows
            // a set with an unchanged mode returns the assigned value.
            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _reportItemModelOnDemand = value; 
                }
                else
                {
                    _reportItemModel = value;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets field value collection.
        /// </summary>
        /// <value>Field value collection.</value>
        [JsonProperty]
        internal Dictionary<string, object> FieldValues
        {
            // This getter does not return null: it creates an empty dictionary in the active store
            // when needed. The null checks in AddFieldValue, ResetFieldValue and Dispose therefore
            // pass even after the dictionary was set to null.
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

                if (_fieldValues == null)
                {
                    _fieldValues = new Dictionary<string, object>();
                }
                return _fieldValues;
            }

            // Assigning null here only empties the active store. The next read of FieldValues
            // creates a new empty dictionary.
            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _fieldValuesOnDemand = value; 
                }
                else
                {
                    _fieldValues = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets aggregate field values.
        /// </summary>
        /// <value>Aggregate field values.</value>
        [JsonProperty]
        internal List<ReportFieldValue> ExpressionFieldValues
        {
            // Like FieldValues, this getter creates an empty list on demand, so
            // AddAggregationFieldValue and RemoveAggregateFiledValume never see null.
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

                if (_expressionFieldValues == null)
                {
                    _expressionFieldValues = new List<ReportFieldValue>();
                }

                return _expressionFieldValues;
            }

            // Writing null discards the list in the active store. The next read starts a new empty
            // one.
            set 
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _expressionFieldValuesOnDemand = value; 
                }
                else
                {
                    _expressionFieldValues = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets miscellaneous field values.
        /// </summary>
        /// <value>Miscellaneous field values.</value>
        [JsonProperty]
        internal List<ReportingEngineFieldValue> MiscellaneousValues { get; set; }

        /// <summary>
        /// Gets or sets report item expressions values.
        /// </summary>
        /// <value>Report item expressions values.</value>
        [JsonProperty]
        internal List<ReportFieldValue> ExpressionValues { get; set; }

        /// <summary>
        /// Gets or sets ReportModel. Used to fetch the dataset of the report.
        /// </summary>
        /// <value>ReportModel instance value.</value>
        [JsonProperty]
        internal ReportModel PageModel { get; set; }

        /// <summary>
        /// Gets or sets aggregate field values.
        /// </summary>
        /// <value>Aggregate field values.</value>
        [JsonProperty]
        internal ReportingAggEngineBase FieldEngineBase { get; set; }

        /// <summary>
        /// Gets or sets the report data.
        /// </summary>
        /// <value>Report data.</value>
        [JsonProperty]
        internal object Data
        {
            // Unlike the collection-backed properties, Data is not created lazily. It returns null
            // until a row is assigned in the active store.
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    return _dataOnDemand;
                }

                return _data;
            }

            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _dataOnDemand = value; 
                }
                else
                {
                    _data = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets class collection.
        /// </summary>
        /// <value>Class collection.</value>
        [JsonProperty]
        internal Dictionary<string, CodeClassInfo> ClassCollection { get; set; }

        /// <summary>
        /// Gets or sets code module collection.
        /// </summary>
        /// <value>code module collection.</value>
        [JsonProperty]
        internal Dictionary<string, object> CodeModuleCollection { get; set; }

        /// <summary>
        /// Gets or sets data field information.
        /// </summary>
        /// <value>Data field Indformation value.</value>
        [JsonProperty]
        internal Dictionary<string, List<DataField>> FieldInformations { get; set; }

        /// <summary>
        /// Gets or sets expression values.
        /// </summary>
        /// <value>Expression values.</value>
        [JsonProperty]
        internal Hashtable Expressions { get; set; }

        /// <summary>
        /// Gets or sets scope collection.
        /// </summary>
        /// <value>scope collection.</value>
        [JsonProperty]
        internal List<ReportScope> Scopes
        {
            // The scope stack is created on first read. Callers such as GetScope and PopScope can
            // index it without a null check, although PopScope still requires at least one entry.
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

                if (_scopes == null)
                {
                    _scopes = new List<ReportScope>();
                }

                return _scopes;
            }
            // The constructors assign a fresh list through this setter. In thread-static mode that
            // replaces the scope stack of the calling thread.
            set 
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _scopesOnDemand = value;
                }
                else
                {
                    _scopes = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets culture info.
        /// </summary>
        /// <value>Culture info value.</value>
        [JsonProperty]
        internal CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether an expression uses the user id.
        /// </summary>
        /// <value>Whether the user id is used.</value>
        [JsonProperty]
        internal bool HasUserId
        {
            // Set by GetExpressionKey when an expression text contains "User!UserID". Nothing in
            // this class clears it again.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether an expression uses custom attributes.
        /// </summary>
        /// <value>Whether custom attributes are used.</value>
        [JsonProperty]
        internal bool HasExtendedAttributes
        {
            // Set by AddCustomAttributeName once any expression contains the "${{:" marker. It is
            // not cleared by ResetExpressionCache.
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets report item name.
        /// </summary>
        /// <value>report item name.</value>
        [JsonProperty]
        internal string ReportItemName
        {
            // The current item name is read through the same storage switch as the other row
            // state. UpdateAggregateFunctions passes it to GetParentModel and to exception
            // messages.
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    return _reportItemNameOnDemand;
                }

                return _reportItemName;
            }

            set 
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _reportItemNameOnDemand = value;
                }
                else
                {
                    _reportItemName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the current report data set name.
        /// </summary>
        /// <value>Name of the data set.</value>
        [JsonProperty]
        internal string DataSetName
        {
            // DataSetName is read by GetDOMDataField and GetFunctionInfo. GetExpressionKey and the
            // lookup branch of UpdateAggregateFunctions set it and restore it around their work.
            get
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    return _dataSetNameOnDemand;
                }

                return _dataSetName;
            }

            set
            {
                if (PageModel != null && PageModel.UseThreadStaticBackStore())
                {
                    _dataSetNameOnDemand = value;
                }
                else
                {
                    _dataSetName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is data set exp call.
        /// </summary>
        /// <value><c>true</c> if this instance is data set exp call; otherwise, <c>false</c>.</value>
        [JsonProperty]
        internal bool IsDataSetExpCall { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is aggregate validation.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is aggregate validation; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty]
        internal bool IgnoreAggregateValidation { get; set; }

        /// <summary>
        /// Gets or sets report variables.
        /// </summary>
        /// <value>Report variables.</value>
        [JsonProperty]
        internal List<VariableInfo> ReportVariables { get; set; }

        /// <summary>
        /// Gets rolling rows count.
        /// </summary>
        [JsonProperty]
        public double CumulativeRowCount { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether rolling rows count is updated.
        /// </summary>
        [JsonProperty]
        public bool CumulativeRowsUpdated { get; internal set; }

        /// <summary>
        /// Gets or sets the name of the current group name which is used rolling calculation.
        /// </summary>
        [JsonProperty]
        public string CurrentGroupName { get; set; }

        /// <summary>
        /// Gets or sets the temporary fields corresponding with summary fields.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, string> TempFieldNames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is Detail Row.
        /// </summary>
        [JsonIgnore]
        public bool IsDetailRow { get; set; }

        /// <summary>
        /// Gets or sets the Detail Row Fields.
        /// </summary>
        [JsonIgnore]
        public List<string> DetailRowFields { get; set; }

        #endregion

        #region Public / public Methods.
        #region "Expression Engine"
        /// <summary>
        /// Relieve the resource allocated for the instance.
        /// </summary>
        public void Dispose()
        {
            // Releases the cached collections and disposes the ReportFieldValue, DataField,
            // ReportingEngineFieldValue and VariableInfo items they hold, skipping null entries.
            // Each collection is then cleared and its reference set to null.
            if (this.functionParameters != null)
            {
                this.functionParameters.Clear();
                this.functionParameters = null;
            }

            if (this.ClassCollection != null)
            {
                ClassCollection.Clear();
                ClassCollection = null;
            }

            if (this.CodeModuleCollection != null)
            {
                CodeModuleCollection.Clear();
                CodeModuleCollection = null;
            }

            // The ExpressionFieldValues getter creates an empty list when its store is null, so
            // this branch runs even on a second Dispose. Setting the property to null clears
            // whichever store, instance or thread-static, is active.
            if (this.ExpressionFieldValues != null)
            {
                foreach (ReportFieldValue item in ExpressionFieldValues)
                {
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }

                ExpressionFieldValues.Clear();
                ExpressionFieldValues = null;
            }

            if (this.Expressions != null)
            {
                Expressions.Clear();
                Expressions = null;
            }

            if (this.ExpressionValues != null)
            {
                foreach (ReportFieldValue item in ExpressionValues)
                {
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }

                ExpressionValues.Clear();
                ExpressionValues = null;
            }

            // Every DataField in every per-dataset list is disposed before the dictionary is
            // dropped, so DataField objects handed out from FieldInformations must not be used
            // afterwards.
            if (this.FieldInformations != null && this.FieldInformations.Count > 0)
            {
                foreach (KeyValuePair<string, List<DataField>> item in FieldInformations)
                {
                    foreach (DataField dataField in item.Value)
                    {
                        if (dataField != null)
                        {
                            dataField.Dispose();
                        }
                    }
                }

                FieldInformations.Clear();
                FieldInformations = null;
            }

            // As with ExpressionFieldValues, this property never reads as null, so the dictionary
            // is cleared and the active store is reset to null.
            if (this.FieldValues != null)
            {
                FieldValues.Clear();
                FieldValues = null;
            }

            if (this.functionParameters != null)
            {
                this.functionParameters.Clear();
                this.functionParameters = null;
            }

            if (this.MiscellaneousValues != null)
            {
                foreach (ReportingEngineFieldValue s in MiscellaneousValues)
                {
                    if (s != null)
                    {
                        s.Dispose();
                    }
                }

                MiscellaneousValues.Clear();
                MiscellaneousValues = null;
            }

            // Report variables are disposed one by one, so VariableInfo objects obtained from this
            // engine must not outlive it.
            if (this.ReportVariables != null)
            {
                foreach (VariableInfo item in ReportVariables)
                {
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }

                ReportVariables.Clear();
                ReportVariables = null;
            }
            
            CurrentCulture = null;
        }

        /// <summary>
        /// Get the arguments of a given aggregate function.
        /// </summary>
        /// <param name="position">The position the of the function in the expression starting from 0.</param>
        /// <returns>Returns aggregate function expression arguments.</returns>
        public List<string> GetExpressionAgg(int position)
        {
            // Works on the summary fields of the innermost scope. Scopes.Last() throws
            // InvalidOperationException on an empty stack. A position equal to the field count
            // returns null instead of indexing past the end.
            var fields = this.Scopes.Last().Scope.SummaryFields;
            if (position != fields.Count && this.Expressions.ContainsKey(fields[position].Expression))
            {
                // The summary field's Expression is a key into Expressions. The compiled text is
                // split on '.' and its second piece is returned. For a compiled text
                // "Fields!Amount.Value" the result is the function name plus "Value".
                var fieldExpressionArgs = (this.Expressions[fields[position].Expression] as ExpressionEval).Expression.Split('.');
                return new List<string>() { fields[position].FunctionName.ToString(), fieldExpressionArgs[1].ToString() };
            }
            return null;
        }

        /// <summary>
        /// Create the instance for the ExpressionEngine class.
        /// </summary>
        internal ExpressionEngine()
        {
            // With no PageModel, every storage-switched property uses its instance field, and no
            // custom code classes are loaded.
            this.expressionCount = 0;
            this.FieldInformations = new Dictionary<string, List<DataField>>();
            this.Expressions = new Hashtable();
            this.Scopes = new List<ReportScope>();
        }

        /// <summary>
        /// Create the instance for the ExpressionEngine class.
        /// </summary>
        /// <param name="pagemodel">ReportModel instance.</param>
        internal ExpressionEngine(ReportModel pagemodel)
        {
            // PageModel is assigned before the collections are initialized because Scopes and the
            // other switched properties consult it to pick the instance or thread-static store.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "ExpressionEngine");
            this.expressionCount = 0;
            this.PageModel = pagemodel;
            this.FieldInformations = new Dictionary<string, List<DataField>>();
            this.Expressions = new Hashtable();
            this.Scopes = new List<ReportScope>();
            
            // Code class loading runs at construction. A ReportException passes through unchanged,
            // while any other exception is wrapped with error code RE0328 carrying the original
            // message and inner exception.
            try
            {
                this.GenerateCodeClasses();
            }
            catch (Exception exc)
            {
                if (exc is ReportException)
                {
                    throw;
                }
                else
                {
                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0328", null, null, exc.Message, null, null, null, exc, null, null);
                }
            }
        }
        
        /// <summary>
        /// Push scope object into scope collection.
        /// </summary>
        /// <param name="scopeObject">Collection of  scope objects.</param>
        internal void PushScope(DataSetGroupInfo scopeObject)
        {
            // Only BaseGroupInfo scopes are pushed, keyed by the group's Name. Other
            // DataSetGroupInfo objects add nothing, so callers must pair PopScope only with pushes
            // that actually happened.
            if (scopeObject is BaseGroupInfo)
            {
                this.Scopes.Add(new ReportScope { Name = (scopeObject as BaseGroupInfo).Name, Scope = scopeObject });
            }
        }

        /// <summary>
        /// Update scope object with pop operation.
        /// </summary>
        internal void PopScope()
        {
            // Removes the innermost scope and clears its Name and Scope, so any ReportScope
            // reference kept elsewhere is left empty. On an empty stack the indexing throws
            // ArgumentOutOfRangeException.
            ReportScope popScope = this.Scopes[this.Scopes.Count - 1];
            popScope.Scope = null;
            popScope.Name = null;
            this.Scopes.RemoveAt(this.Scopes.Count - 1);
        }

        /// <summary>
        /// Get miscellaneous field based on data field.
        /// </summary>
        /// <param name="dataField">Report data field.</param>
        /// <returns>Report field value.</returns>
        internal ReportingEngineFieldValue GetMiscellaneousField(DataField dataField)
        {
            // Matches by DataField name and returns the first registered value, or null when none
            // exists. MiscellaneousValues must have been assigned, because Where on a null list
            // throws.
            var values = this.MiscellaneousValues.Where(fn => fn.Field.Name == dataField.Name);
            if (values != null && values.Count() > 0)
            {
                return values.First();
            }

            return null;
        }

        /// <summary>
        /// Remove miscellaneous field based on data field.
        /// </summary>
        /// <param name="dataField">Report data field.</param>
        internal void RemoveMiscellaneousField(DataField dataField)
        {
            // The matches are copied with ToList before removal so the list is not modified while
            // it is being enumerated. Every entry with the same field name is removed, not just
            // the first.
            var values = this.MiscellaneousValues.Where(fn => fn.Field.Name == dataField.Name).ToList();
            if (values != null && values.Count() > 0)
            {
                foreach (var v in values)
                {
                    this.MiscellaneousValues.Remove(v);
                }
            }
        }

        /// <summary>
        /// Reset the Field values.
        /// </summary>
        internal void ResetFieldValue()
        {
            // Empties the dictionary in place and keeps the same instance, so per-row values can
            // be refilled with AddFieldValue.
            if (this.FieldValues != null)
            {
                this.FieldValues.Clear();
            }
        }

        /// <summary>
        /// Add Field values.
        /// </summary>
        /// <param name="name">Report field value name.</param>
        /// <param name="value">Report field value.</param>
        internal void AddFieldValue(string name, object value)
        {
            if (this.FieldValues == null)
            {
                this.FieldValues = new Dictionary<string, object>();
            }

            // Dictionary.Add throws ArgumentException for a name that is already present. Each
            // row's values must therefore be cleared with ResetFieldValue before the same names
            // are added again.
            this.FieldValues.Add(name, value);
        }

        /// <summary>
        /// Add aggregate field values.
        /// </summary>
        /// <param name="values">Collection of Field values.</param>
        internal void AddAggregationFieldValue(List<ReportFieldValue> values)
        {
            // A null or empty batch is a no-op. Other batches are appended as they are, with no
            // check for entries already present.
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

        /// <summary>
        /// Remove aggregate field values.
        /// </summary>
        /// <param name="values">Collection of field values.</param>
        internal void RemoveAggregateFiledValume(List<ReportFieldValue> values)
        {
            if (this.ExpressionFieldValues != null)
            {
                // List.Remove deletes only the first equal entry for each item, so a value added
                // twice needs to be passed twice. A null values argument throws when it is
                // enumerated.
                foreach (var rv in values)
                {
                    this.ExpressionFieldValues.Remove(rv);
                }
            }
        }

        /// <summary>
        /// Update expression cache.
        /// </summary>
        internal void ResetExpressionCache()
        {
            // Drops compiled expressions, field information, report variables and the scope stack.
            // Keys handed out earlier then resolve to themselves in GetEvalExpression, because the
            // key is no longer in Expressions.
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
        /// Get expression value.
        /// </summary>
        /// <param name="key">Report expression name.</param>
        /// <returns>Expression data.</returns>
        public object GetEvalExpression(string key)
        {
            // Keys produced by GetExpressionKey map to an ExpressionEval. Unknown keys are
            // returned unchanged, and this is how plain text passes through: GetExpressionKey
            // returns non-"=" text itself as the key.
            if (!string.IsNullOrEmpty(key) && this.Expressions.ContainsKey(key))
            {
                return (Expressions[key] as ExpressionEval).Evaluate();
            }

            return key;
        }

        internal string ParsedFieldName(string fieldNameContainer)
        {
            string cleanFieldName = fieldNameContainer;
            // Extracts the text between the first '!' and the first '.'. For
            // "Fields!Amount.Value", '!' is at 6 and '.' is at 13, so start is 7 and length is 13
            // - 6 - 1 = 6, giving "Amount". The first '.' must follow the '!', otherwise the
            // computed length is negative.
            if (fieldNameContainer.Contains('!') && fieldNameContainer.Contains('.'))
            {
                int exclamationMark = fieldNameContainer.IndexOf('!');
                int length = fieldNameContainer.IndexOf('.') - exclamationMark - 1;
                int start = exclamationMark + 1;
                cleanFieldName = fieldNameContainer.Substring(start, length);
            }
            return cleanFieldName;
        }
        /// <summary>
        /// Get parameter expression string.
        /// </summary>
        /// <param name="key">Report parameter name.</param>
        /// <returns>String value of expression.</returns>
        public object GetParamExpressionString(string key)
        {
            // Evaluates the key and returns a List<string>, even for a single value, so callers
            // receive one shape for single- and multi-value parameters. A null result is returned
            // as null.
            object cellValueobj = this.GetEvalExpression(key);

            if (cellValueobj == null)
            {
                return null;
            }

            bool isList = false;
            if ((cellValueobj) is IList)
            {
                isList = true;
            }

            List<string> strvalues = new List<string>();
            List<object> objvalues = new List<object>();

            CultureInfo culture;
            
            // Any IList result, such as an array of parameter values, is flattened so that each
            // element is converted separately.
            if (isList)
            {
                foreach (var item in (cellValueobj as IList))
                {
                    objvalues.Add(item);
                }
            }
            else
            {
                objvalues.Add(cellValueobj);
            }

            // Text is parsed with ReportCulture when the page model has one, falling back to the
            // thread's current culture. Int32 and Single values are then re-rendered in UICulture.
            culture = CultureInfo.CurrentCulture;
            if (this.PageModel.ReportCulture != null)
            {
                culture = this.PageModel.ReportCulture;
            }

            foreach (object value in objvalues)
            {
                string cellvalue = value.ToString();

                // Only Int32, Single and DateTime are reformatted, chosen by the runtime type
                // name. Every other type, including Double and Decimal, keeps its plain ToString
                // text.
                switch (value.GetType().Name)
                {
                    case "Int32":
                        int output;
                        if (Int32.TryParse(value.ToString(), System.Globalization.NumberStyles.Integer, culture, out output))
                        {
                            cellvalue = output.ToString(this.PageModel.UICulture);
                        }

                        break;
                    case "Single":
                        float res;
                        if (float.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, culture, out res))
                        {
                            cellvalue = res.ToString(this.PageModel.UICulture);
                        }

                        break;
                    case "DateTime":
                        DateTime dateinput;
                        // DateTime values are parsed and printed with the current culture. Reports
                        // whose UICulture differs still get current-culture date text here.
                        if (DateTime.TryParse(value.ToString(), out dateinput))
                        {
                            cellvalue = dateinput.ToString();
                        }

                        break;
                }

                strvalues.Add(cellvalue);
            }

            return strvalues;
        }

        /// <summary>
        /// Get expression as string.
        /// </summary>
        /// <param name="key">Report expression name.</param>
        /// <returns>Expression value as string.</returns>
        public string GetEvalExpressionString(string key)
        {
            // Byte arrays, typically image data, are returned as Base64 text. Other non-null
            // values are converted to strings, and any "${{:name}}" placeholders are replaced from
            // PageModel.CustomAttributes.
            object data = this.GetEvalExpression(key);
            if (data != null && !(data is byte[]))
            {
                string returnValue = data.ToString();
                returnValue = UpdateCustomAttributeValue(returnValue);
                return returnValue;
            }
            else if (data != null && data is byte[])
            {
                return Convert.ToBase64String(new MemoryStream((data as byte[]), 0, (data as byte[]).Length).ToArray());
            }

            return null;
        }

        internal void AddCustomAttributeName(string expression)
        {
            // Registers every custom attribute name found in the expression with an empty value.
            // For "=\"Hi ${{:Region}}\"", the split gives "=\"Hi " and "Region}}\"". Only the
            // piece with "}}" after position 0 counts, so "Region" is added. An empty name, as in
            // "${{:}}", is skipped.
            if (!string.IsNullOrEmpty(expression) && expression.Contains("${{:"))
            {
                string[] splits = expression.Split(new string[] { "${{:" }, StringSplitOptions.RemoveEmptyEntries);
                if (!HasExtendedAttributes)
                {
                    HasExtendedAttributes = true;
                }
                foreach (string value in splits)
                {
                    if (value.IndexOf("}}") > 0)
                    {
                        string valueToAddOrUpdate = value.Substring(0, value.IndexOf("}}"));
                        if (!PageModel.CustomAttributes.ContainsKey(valueToAddOrUpdate))
                        {
                            PageModel.CustomAttributes.Add(valueToAddOrUpdate, "");
                        }
                    }

                }
            }
        }

        internal string UpdateCustomAttributeValue(string key)
        {
            // Uses the same split as AddCustomAttributeName and replaces each "${{:name}}" with
            // the stored value. Names not present in CustomAttributes stay in the text unchanged.
            if (!string.IsNullOrEmpty(key) && key.Contains("${{:"))
            {
                string[] splits = key.Split(new string[] { "${{:" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string value in splits)
                {
                    if (value.IndexOf("}}") > 0)
                    {
                        string keyToFindValue = value.Substring(0, value.IndexOf("}}"));
                        if (PageModel.CustomAttributes.ContainsKey(keyToFindValue))
                        {
                            string customAttributeValue = PageModel.CustomAttributes[keyToFindValue];
                            key = key.Replace("${{:" + keyToFindValue + "}}", customAttributeValue);
                        }
                    }

                }
            }
            return key;
        }

        /// <summary>
        /// Get expression cache key.
        /// </summary>
        /// <param name="expression">Report expression name.</param>
        /// <returns>Cache key value.</returns>
        public string GetExpressionKey(string expression)
        {            
            // Records whether the caller had no dataset selected. If so, any dataset name assigned
            // while parsing is cleared again on both the success and the failure path, so the next
            // expression does not inherit it.
            bool enableNullDataSetValidation = this.DataSetName == null;
            try
            {                
                // Attribute names are collected before the "=" check, so placeholders in plain
                // literal text are registered too.
                this.AddCustomAttributeName(expression);
                // Only text whose trimmed form starts with "=" is compiled. Anything else is
                // returned as its own key, which GetEvalExpression hands back unchanged.
                if (!string.IsNullOrEmpty(expression) && expression.Trim().StartsWith("="))
                {
                    expression = expression.Trim().Substring(1);
                }
                else
                {
                    return expression;
                }

                // Flags the use of the user id so that later processing can supply it. The check
                // is a plain substring test on the expression text.
                if (expression.Contains("User!UserID"))
                {
                    HasUserId = true;
                }

                // Strips namespace prefixes so calls are resolved by their short names. For
                // example, "Microsoft.VisualBasic.Strings.Left(x, 2)" becomes "Left(x, 2)". The
                // specific prefixes come first, and the generic "Microsoft.VisualBasic." removal
                // handles any remaining one.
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

                // CultureInfo keeps its class name. This runs before the generic "System." removal
                // below, which would otherwise leave "Globalization.CultureInfo.".
                if (expression.Contains("System.Globalization.CultureInfo."))
                {
                    expression = expression.Replace("System.Globalization.CultureInfo.", "CultureInfo.");
                }

                // Removes any remaining "System." that starts a word, unless it is followed by
                // Value or Label. A reference such as "Parameters!System.Value" therefore keeps
                // its member name.
                if (Regex.IsMatch(expression, "\\bSystem\\.(?!Value|Label)"))
                {
                    expression = Regex.Replace(expression, "\\bSystem\\.(?!Value|Label)", "");
                }


                // Rewrites "<>" to "!=" and turns each backslash into a backslash followed by a
                // space. Typographic double quotes become plain '"', so pasted text parses as
                // string literals.
                expression = expression.Replace("<>", "!=");
                expression = expression.Replace("\\", "\\ ");
                expression = expression.Replace('”', '"');
                expression = expression.Replace('“', '"');
                // Compiles the normalized text with aggregate rewriting turned on. Aggregate calls
                // become references to generated fields before the ExpressionEval is created.
                string expressionKey = this.GetUpdatedExpressionKey(expression, true);

                if (enableNullDataSetValidation)
                {
                    this.DataSetName = null;
                }

                return expressionKey;
            }
            catch (Exception ex)
            {
                // Logs the failure under RE0584 and rethrows the original exception after
                // restoring the dataset name, so callers see the real parse error.
                ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "ExpressionKey", ex, "GetExpressionKey", "ExpressionEngine");

                // Bug fix - EN-6201 Throw error message while Expression Evaluation fails
                if (enableNullDataSetValidation)
                {
                    this.DataSetName = null;
                }

                throw;
            }
        }

        /// <summary>
        /// Get UserId of the report based on user description.
        /// </summary>
        /// <returns>Report UserID.</returns>
        internal string GetUserID()
        {
            // Produces the value behind "User!UserID". Server reports use the server credential's
            // domain and user name; other reports use the identity of the current process.
            string userId = null;

            if (this.PageModel.IsServerReport)
            {
                string domainName = this.PageModel.ReportServerCredential.GetCredential(null, null).Domain;
                string userName = this.PageModel.ReportServerCredential.GetCredential(null, null).UserName;
                // With domain D and user U the result is "D\U". With an empty domain it is just U.
                // When both are empty, the process identity is used instead.
                if (!string.IsNullOrEmpty(domainName) || !string.IsNullOrEmpty(userName))
                {
                    if (string.IsNullOrEmpty(domainName))
                    {
                        userId = userName;
                    }
                    else
                    {
                        userId = domainName + "\\" + userName;
                    }
                }
                else if (ReportUtil.IsOSWindows() && new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
                {
                    // When the credential is blank, Windows falls back to the process account only
                    // if it is in the Administrators role. Otherwise the result is the empty
                    // string.
                    userId = WindowsIdentity.GetCurrent().Name;
                }
                else if (ReportUtil.IsOSLinux() || ReportUtil.IsOSMac())
                {
                    userId = System.Environment.UserName;
                }
                else
                {
                    userId = string.Empty;
                }
            }
            else if (ReportUtil.IsOSWindows())
            {
                // Non-server reports on Windows return the process account name. On Linux or macOS
                // they return Environment.UserName, and on any other platform the result stays
                // null.
                userId = WindowsIdentity.GetCurrent().Name;
            }
            else if (ReportUtil.IsOSLinux() || ReportUtil.IsOSMac())
            {
                userId = System.Environment.UserName;
            }

            return userId;
        }
        #endregion

        #endregion

        #region Private / protected Methods.
        #region "Expression Engine"
        /// <summary>
        /// Each call stores a new ExpressionEval under a new GUID, so compiling the same text twice
        /// creates two entries. Expressions keeps growing until ResetExpressionCache runs.
        /// </summary>
        private string GetUpdatedExpressionKey(string expression, bool parseAggregateFunctions)
        {
            string key = Guid.NewGuid().ToString();
            string computedExpression = expression;
            // Nested keys built inside UpdateAggregateFunctions pass false because their text has
            // already been rewritten. Setting IgnoreAggregateValidation also compiles the text as
            // it is.
            if (parseAggregateFunctions && !this.IgnoreAggregateValidation)
            {
                bool isAggregateFunction = false;
                computedExpression = this.UpdateAggregateFunctions(expression, null, false, out isAggregateFunction);
            }

            // The ExpressionEval receives this engine along with the rewritten text, so evaluating
            // it works against this engine's current state.
            ExpressionEval eval = new ExpressionEval(computedExpression, this);
            this.Expressions.Add(key, eval);
            return key;
        }

        /// <summary>
        /// Get Data Field based on DOM.
        /// </summary>
        /// <param name="fieldName">Report field name.</param>
        /// <returns>Report field.</returns>
        internal Field GetDOMDataField(string fieldName)
        {
            // Resolves a field by name within the current DataSetName. The dataset-to-field hash
            // tables are built once, on first use, from PageModel.ReportDataSets.
            string dataSetName = this.DataSetName;
            // Each dataset gets a HashFields table keyed by field name, and a dataset without
            // fields gets an empty table. Duplicate dataset or field names make Hashtable.Add
            // throw while the cache is built.
            if (this.PageModel.ReportDataSetsHash == null && this.PageModel.ReportDataSets != null)
            {
                this.PageModel.ReportDataSetsHash = new Hashtable(this.PageModel.ReportDataSets.Count);
                foreach (BoldReports.RDL.DOM.DataSet dataSet in this.PageModel.ReportDataSets)
                {
                    this.PageModel.ReportDataSetsHash.Add(dataSet.Name, dataSet);
                    if (dataSet.Fields != null)
                    {
                        dataSet.HashFields = new Hashtable(dataSet.Fields.Count);
                        foreach (Field field in dataSet.Fields)
                        {
                            dataSet.HashFields.Add(field.Name, field);
                        }

                        continue;
                    }

                    dataSet.HashFields = new Hashtable();
                }
            }

            try
            {
                Field field = null;
                // With no current dataset the result is null. An unknown dataset name makes the
                // cast yield null, and the following member access throws; that exception is
                // logged below and null is returned.
                if (!string.IsNullOrEmpty(dataSetName))
                {
                    field = ((this.PageModel.ReportDataSetsHash[dataSetName] as BoldReports.RDL.DOM.DataSet).HashFields[fieldName]) as Field;
                }

                if (field != null)
                {
                    return field;
                }
            }
            catch (Exception exc)
            {
                ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "DOM", exc, "GetDOMDataField", "ExpressionEngine");

                return null;
            }

            return null;
        }

        /// <summary>
        /// Get parameter of aggregate function.
        /// </summary>
        /// <param name="m">Function regex match.</param>
        /// <param name="expression">Report expression.</param>
        /// <param name="totalIndex">Expresion length.</param>
        /// <returns>Collection of parameters of aggregate function.</returns>
        internal List<string> GetParameters(Match m, string expression, int totalIndex)
        {
            // The function match ends just past the opening parenthesis, because
            // GetFunctionEndIndex starts counting at depth one there. totalIndex is one past the
            // closing parenthesis, so the substring is the argument text without either
            // parenthesis.
            string stringValue = expression.Substring(m.Index + m.Length, totalIndex - (m.Index + m.Length) - 1);

            // An empty argument list, as in "CountRows()", yields null rather than an empty list.
            if (string.IsNullOrEmpty(stringValue))
            {
                return null;
            }

            int refrenceCount = 0;
            bool isInsideQuotes = false;
            int i = 0;
            int index = 0;
            List<string> returnValue = new List<string>();
            // Splits only at commas that are at nesting depth zero and outside double quotes. For
            // "Sum(Fields!A.Value, \"G\")" the arguments are "Fields!A.Value" and " \"G\"", with
            // whitespace kept for GetFunctionInfo to trim.
            for (i = 0; i < stringValue.Length; i++)
            {
                if (!isInsideQuotes && stringValue[i] == ')')
                {
                    refrenceCount--;
                }
                    
                if (!isInsideQuotes && stringValue[i] == '(')
                {
                    refrenceCount++;
                }

                // A quote preceded by a backslash does not toggle the in-string state, so an
                // escaped quote inside a literal does not end it.
                if (stringValue[i] == '\"')
                {
                    if (i == 0 || (stringValue[i - 1] != '\\'))
                    {
                        isInsideQuotes = !isInsideQuotes;
                    }
                }

                if (!isInsideQuotes && refrenceCount == 0 && stringValue[i] == ',')
                {
                    returnValue.Add(stringValue.Substring(index, i - index));
                    index = i + 1;
                }
            }

            // The text after the last top-level comma becomes the final argument, so n top-level
            // commas always give n + 1 entries.
            returnValue.Add(stringValue.Substring(index, i - index));

            return returnValue;
        }

        /// <summary>
        /// Check passed function name is LookupSet, MultiLookUp or Lookup.
        /// </summary>
        /// <param name="functionName">Report function name.</param>
        /// <returns>Function name is lookup function (True or False).</returns>
        public bool IsLookupFunctions(string functionName)
        {
            // The comparison is case-insensitive and ignores surrounding whitespace. These three
            // names get the four-argument handling in UpdateAggregateFunctions.
            string lowerFunctionName = functionName.ToLower().Trim();
            if (lowerFunctionName == "lookupset" || lowerFunctionName == "multilookup" || lowerFunctionName == "lookup")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check passed function name is Cumulative.
        /// </summary>
        /// <param name="functionName">Report function name.</param>
        /// <returns>Function name is cumulative function (True or False).</returns>
        public bool IsCumulativeFunction(string functionName)
        {
            // Matches "cumulative" in any letter case. Such calls are rewritten to keep only their
            // first argument.
            string lowerFunctionName = functionName.ToLower().Trim();
            if (lowerFunctionName == "cumulative")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// check function is aggregate function by passing function name.
        /// </summary>
        /// <param name="functionName">Report function name.</param>
        /// <returns>Function name is aggregate function (True or False).</returns>
        public bool IsParsingFunctions(string functionName)
        {
            // These names are treated as aggregate-like calls to rewrite into generated fields.
            // The comparison lowercases the name but does not trim it.
            switch (functionName.ToLower())
            {
                case "sum":
                case "avg":
                case "max":
                case "min":
                case "var":
                case "count":
                case "stdev":
                case "first":
                case "level":
                case "countdistinct":
                case "hideduplicate":
                case "countrows":
                case "aggregate":
                case "rownumber":
                case "stdevp":
                case "last":
                case "varp":
                case "inscope":
                case "previous":
                case "runningvalue":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Check function is scope aggregate function.
        /// </summary>
        /// <param name="functionName">Report function name.</param>
        /// <returns>Check function is scope aggregate function.</returns>
        public bool IsScopeFunctions(string functionName)
        {
            // Functions that cannot take a third, recursive argument. GetFunctionInfo rejects a
            // three-argument call to any of them with RE0194.
            switch (functionName.ToLower())
            {
                case "first":
                case "last":
                case "aggregate":
                case "rownumber":
                case "previous":
                case "runningvalue":
                case "hideduplicate":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Check function is SQL aggregate function.
        /// </summary>
        /// <param name="functionName">Report function name.</param>
        /// <returns>Report function is SQL aggregate function or not.</returns>
        private bool IsSQLAggregateFunction(string functionName)
        {
            // Case-insensitive test for the five basic aggregates min, max, sum, count and avg.
            string lowerFunctionName = functionName.ToLower();
            if (lowerFunctionName == "min" || lowerFunctionName == "max" || lowerFunctionName == "sum"
                || lowerFunctionName == "count" || lowerFunctionName == "avg")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check expression is Field expression.
        /// </summary>
        /// <param name="expression">Report expression.</param>
        /// <returns>Report expression is a field expression or not.</returns>
        public bool IsFieldExpression(string expression)
        {            
            // Requires the whole string to be a single field reference, with optional spaces
            // around the name. For example, "Fields!Amount.Value" matches, but
            // "=Fields!Amount.Value" and "Fields!Amount.Value * 2" do not.
            return new Regex("^((?i)Fields!)\\s*(?<Field>\\w+)\\s*((?i).Value)$").Match(expression).Success;
        }

        /// <summary>
        /// Check expression is variable expression.
        /// </summary>
        /// <param name="expression">Report expression.</param>
        /// <returns>Check the expression is variable expression or not (True or False).</returns>
        internal bool IsVariableExpression(string expression)
        {
            // Unlike IsFieldExpression this is not anchored, so a variable reference anywhere in
            // the text matches. The reference may stand alone at the end or be followed by .Value
            // or .SetValue.
            return new Regex("Variables!\\s*(?<Variable>\\w+)\\s*?(($)|((?i).(Value|SetValue)))").Match(expression).Success;
        }

        /// <summary>
        /// Check expression is aggegate expression.
        /// </summary>
        /// <param name="expression">Report expression.</param>
        /// <returns>Check expression is aggregate expression.</returns>
        internal bool isAggregate(string expression)
        {
            // A case-insensitive substring test against the listed function names, with no word
            // boundaries. It stops at the first name found.
            string[] aggregateFunction = { "sum", "avg", "count", "countdistinct", "countrows", "stdev", "stdevp", "max", "min", "first", "last", "var", "varp", "aggregate", "inscope", "rownumber", "previous", "runningvalue", "level" };
            bool isAggregate = false;
            for (int i = 0; i < aggregateFunction.Length; i++)
            {
                if (expression.ToLower().Contains(aggregateFunction[i].ToLower()))
                {
                    isAggregate = true;
                    break;
                }
            }

            return isAggregate;
        }

        /// <summary>
        /// Get collection of parameters used in expression.
        /// </summary>
        /// <param name="expression">Report expression.</param>
        /// <returns>Collection of report parameters.</returns>
        internal List<string> GetParameterInExpression(string expression)
        {
            // Comments are stripped first, so parameter references that appear only in a trailing
            // comment are not reported.
            expression = this.RemoveComments(expression);

            MatchCollection matches = ExpressionMatch.ParameterModelParameter.Matches(expression);
            List<string> parameters = null;
            if (matches != null)
            {
                parameters = new List<string>();
                foreach (Object match in matches)
                {
                    Match m = match as Match;
                    parameters.Add(m.Success ? m.Groups["Parameter"].Value : null);
                }
            }

            //CodeModule class function have Parameters!... in expression, so split out the scope value with function name and get function value with actual class function object.
            matches = ExpressionMatch.CodeFunctionMatch.Matches(expression);
            if (matches != null)
            {
                foreach (var match in matches)
                {
                    string name = ((Match)match).Groups["Name"].Value;
                    if (this.functionParameters != null && this.functionParameters.ContainsKey(name))
                    {
                        if (parameters == null)
                        {
                            parameters = new List<string>();
                        }

                        parameters.AddRange(this.functionParameters[name]);
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Get data filelds collection in the report.
        /// </summary>
        /// <param name="expression">Report expression.</param>
        /// <returns>Collection of data fields.</returns>
        internal List<string> GetFieldsInExpression(string expression)
        {
            // Collects the Field group of every field-reference match in order, keeping
            // duplicates.
            MatchCollection matches = ExpressionMatch.FieldsIn.Matches(expression);
            List<string> dataFields = null;
            if (matches != null)
            {
                dataFields = new List<string>();
                foreach (Object match in matches)
                {
                    Match m = match as Match;
                    dataFields.Add(m.Success ? m.Groups["Field"].Value : null);
                }
            }

            return dataFields;
        }

        /// <summary>
        /// Remove comments from expression.
        /// </summary>
        /// <param name="expression">Report expression.</param>
        /// <returns>Expression after remove comments.</returns>
        public string RemoveComments(string expression)
        {
            if (!string.IsNullOrEmpty(expression))
            {
                // Finds an apostrophe and the text after it up to a carriage return or the end,
                // which is the expression comment syntax.
                Match match = Regex.Match(expression, @"('[^\r]*)");
                if (match.Success)
                {
                    string str = expression;
                    int i = 0;
                    do
                    {
                        str = str.Replace(match.Value, "");
                        i++;
                        match = match.NextMatch();
                    } while (i < match.Groups.Count);

                    // VBA contains single quote only in case of comment, so check for count of double quotes.
                    if (((str.Split('"').Length - 1) % 2) == 0)
                    {
                        // The stripped text is used only when it still holds an even number of
                        // double quotes. For "=\"It's\"", removing "'s\"" leaves one quote, so the
                        // apostrophe was inside a string and the original text is returned. For
                        // "=Fields!A.Value ' note" the comment is removed.
                        return str;
                    }
                }
            }

            return expression;
        }

        /// <summary>
        /// Get Data value.
        /// </summary>
        /// <param name="field">Report field.</param>
        /// <returns>Report field.</returns>
        public object GetDataValue(BoldReports.RDL.DOM.Field field)
        {
            // Wraps the value in an object-model Field, with IsMissing set when the engine
            // reported that the field is not present in the row.
            bool hasField;
            return new BoldReports.Processing.ObjectModel.Field()
            {
                Value = this.GetDataValue(field, out hasField),
                IsMissing = !hasField
            };
        }

        /// <summary>
        /// Get Data value.
        /// </summary>
        /// <param name="field">Report field.</param>
        /// <param name="hasField">Check report has report field or not.</param>
        /// <returns>Data value.</returns>
        public object GetDataValue(BoldReports.RDL.DOM.Field field, out bool hasField)
        {
            // hasField starts false and stays false when there is no row data, so callers see null
            // with the field marked missing.
            hasField = false;
            ReportingAggEngineBase engine = this.FieldEngineBase;
            IList<object> toBeReleaseData = null;
            object data = null;
            object returnData = null;

            // Value in data scop.
            if (engine == null && this.Data != null)
            {
                data = Data;
                if (!(Data is IList))
                {
                    toBeReleaseData = new List<object>();
                    toBeReleaseData.Add(this.Data);
                    data = toBeReleaseData;
                }

                engine = new ReportingAggEngineBase() { Model = PageModel, dataSource = data };
            }
            if (engine != null && this.Data != null)
            {
                // When Data is a non-empty list, its first element is treated as the current row.
                object rowObject = this.Data;
                if (rowObject is IList)
                {
                    rowObject = (rowObject as IList).Count > 0 ? (rowObject as IList)[0] : rowObject;
                }

                object returnValue = engine.GetValue(field, rowObject, out hasField);
                if (hasField)
                {
                    returnData = returnValue;
                }
            }

            // The one-item wrapper list is cleared so that it does not keep a reference to the
            // row.
            if (toBeReleaseData != null)
            {
                toBeReleaseData.Clear();
                data = null;
            }

            return returnData;
        }

        /// <summary>
        /// Validates the parameter expression.
        /// </summary>
        /// <param name="paramExpression">The parameter expression.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="paramValueType">Type of the parameter value.</param>
        /// <returns> isValid </returns>
        internal bool ValidateParameterExpression(object paramExpression, string parameterName, string dataType, ParameterValueType paramValueType)
        {
            // Returns true or throws. Variable references and aggregate-style calls are rejected
            // with RE0152, and field references with RE0576. Other values are checked against the
            // parameter data type.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "ValidateParameterExpression");
            bool isValid = true;
            object tempObj = null;
            string paramValueTypeName = "";
            // Any value type other than DefaultValue, labels included, is reported under
            // "ValidValues" in the RE0080 message.
            paramValueTypeName = paramValueType == ParameterValueType.DefaultValue ? "DefaultValues" : "ValidValues";
            string expression = paramExpression != null ? paramExpression.ToString() : null;

            // Comments are removed before the reference checks, but IsValidType still receives the
            // original object, so type checking sees the uncommented value.
            expression = this.RemoveComments(expression);

            if (!string.IsNullOrEmpty(expression))
            {
                if (this.IsVariableExpression(expression))
                {
                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0152", null, parameterName, "value", null, null, "", null, null, null);
                }
                else if (this.IsFieldExpression(expression))
                {
                        throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0576", null, parameterName, "value", null, null, "", null, null, null);
                } else
                {
                    // A call to a non-aggregate function such as Today() is allowed. Its value is
                    // then type-checked like a literal, unless it is a label.
                    Match match = ExpressionMatch.Function.Match(expression);
                    if (match.Success)
                    {
                        string functionName = match.Groups["Function"].Value;
                        if (this.IsParsingFunctions(functionName))
                        {
                            throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0152", null, parameterName, "value", null, null, "", null, null, null);
                        }

                        // Labels are display text and are not converted. Only value entries are
                        // checked against dataType.
                        if (paramValueType != ParameterValueType.ValidLabel && paramValueType != ParameterValueType.DefaultLabel)
                        {
                            isValid = this.IsValidType(paramExpression, dataType, out tempObj);
                        }
                    }
                    else
                    {
                        if (paramValueType != ParameterValueType.ValidLabel && paramValueType != ParameterValueType.DefaultLabel)
                        {
                            isValid = this.IsValidType(paramExpression, dataType, out tempObj);
                        }
                    }
                }
            }

            if (!isValid)
            {
                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0080", null, parameterName, paramValueTypeName, null, null, "", null, null, null);
            }

            return true;
        }

        /// <summary>
        /// Ensures the type of the parameter conversion to boolean, datetime, integer, float and string data type.
        /// </summary>
        /// <param name="paramExpressionValue">Expression of the parameter.</param>
        /// <param name="dataType">Data type of the parameter.</param>
        /// <param name="paramValue">Value of the parameter.</param>
        /// <returns>Success or Failure of Parameter type conversion.</returns>
        internal bool IsValidType(object paramExpressionValue, string dataType, out object paramValue)
        {
            // to check whether obj is parameter value or parameter expression
            paramValue = paramExpressionValue;

            // For expression it should not be enter
            if (paramExpressionValue != null && !(paramExpressionValue.ToString().StartsWith("=")))
            {
                // Only non-null values whose text does not start with "=" reach this switch.
                // Expressions and null pass with paramValue unchanged, and any dataType other than
                // the four handled, such as "String", also returns true.
                try
                {
                    float result = 0;
                    DateTime datetime;
                    int resultValue = 0;
                    bool boolValue = false;
                    CultureInfo paramCulture;

                    switch (dataType)
                    {
                        // Accepts a bool as it is, or text that Boolean.TryParse reads ("true" or
                        // "false" in any case). On failure paramValue is set to false.
                        case "Boolean":
                            // If it is boolean, no need to parse.
                            if (paramExpressionValue is bool || paramExpressionValue is Boolean)
                            {
                                return true;
                            }

                            
                            if (Boolean.TryParse(paramExpressionValue.ToString(), out boolValue))
                            {
                                paramValue = boolValue;               
                                return true;
                            }

                            paramValue = false;
                            return false;

                        case "Integer":

                            // Already-numeric values are converted with Convert.ToInt32, which
                            // rounds half to even: 2.5 becomes 2 and 3.5 becomes 4. Values out of
                            // Int32 range throw OverflowException, which the catch below turns
                            // into false.
                            if (paramValue is Int32 || paramValue is Single || paramValue is Double || paramValue is Int64)
                            {
                                paramValue = Convert.ToInt32(paramValue);
                                return true;
                            }
                            
                            // Text is parsed in UICulture with NumberStyles.Integer, which allows
                            // only whitespace and a sign. For example, "1,000" fails because group
                            // separators are not allowed.
                            if (Int32.TryParse(paramExpressionValue.ToString(), System.Globalization.NumberStyles.Integer, PageModel.UICulture, out resultValue))
                            {
                                paramValue = resultValue;
                                return true;
                            }           
      
                            return false;

                        case "Float":

                            if (paramValue is Int32 || paramValue is Single || paramValue is Double || paramValue is Int64)
                            {
                                paramValue = Convert.ToSingle(paramValue);
                                return true;
                            }

                            // NumberStyles.Float accepts a decimal point and an exponent but no
                            // group separators. The decimal symbol comes from UICulture, so in a
                            // culture using ',' as its decimal separator "1,5" parses as 1.5.
                            if (Single.TryParse(paramExpressionValue.ToString(), System.Globalization.NumberStyles.Float, PageModel.UICulture, out result))
                            {
                                paramValue = result;
                                return true;
                            }

                            return false;

                        case "DateTime":

                            // The fallback culture is UICulture if it differs from the current
                            // culture, else Culture if that differs, else the current culture.
                            paramCulture = CultureInfo.CurrentCulture;
                            if (PageModel.UICulture.ToString() != CultureInfo.CurrentCulture.ToString())
                            {
                                paramCulture = PageModel.UICulture;
                            }
                            else if (PageModel.Culture.ToString() != CultureInfo.CurrentCulture.ToString())
                            {
                                paramCulture = PageModel.Culture;
                            }

                            if (paramValue is DateTime)
                            {
                                return true;
                            }

                            // The current-culture parse is tried first. Text that is valid in both
                            // cultures, such as an ambiguous day/month order, is read the
                            // current-culture way.
                            if (DateTime.TryParse(paramExpressionValue.ToString(), out datetime))
                            {
                                paramValue = datetime;
                                return true;
                            }

                            if (DateTime.TryParse(paramExpressionValue.ToString(), paramCulture, DateTimeStyles.None, out datetime))
                            {
                                paramValue = datetime;
                                return true;
                            }

                            return false;
                    }
                }
                catch (Exception exc)
                {
                    // In case of over flow exception.
                    ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0583", "data type", exc, "IsValidType", "ExpressionEngine");
                    // Conversion failures, such as numeric overflow, are logged under RE0583 and
                    // reported as invalid instead of being thrown.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get function parameters.
        /// </summary>
        /// <param name="fnName">Report function name.</param>
        /// <param name="parameters">Report function parameters.</param>
        /// <returns>Report function information.</returns>
        public FunctionInfo GetFunctionInfo(string fnName, List<string> parameters)
        {
            // Builds a FunctionInfo from the lowercased function name and its raw argument list.
            // The first argument is trimmed and becomes the default Expression, while the scope
            // comes from an argument whose position depends on the function.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetFunctionInfo");
            string expression = null;
            string scope = null;

            if (parameters != null && parameters.Count > 0)
            {
                expression = (parameters[0]).Trim();
            }

            FunctionInfo fnInfo = new FunctionInfo();
            fnInfo.Expression = expression;
            // RunningValue must have exactly three arguments: the expression, the inner function
            // and the scope. Otherwise RE0331 is thrown. The function name is replaced by the
            // untrimmed second argument, and a "Nothing" scope means the current dataset.
            if (fnName == "runningvalue")
            {
                if (parameters.Count < 3 | parameters.Count > 3)
                {
                    throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0331", null, this.ReportItemName, "value", fnName, null, "", null, null, null);
                }

                fnInfo.FunctionType = FunctionInfoType.RunningValueAggregate;
                fnName = parameters[1];
                scope = parameters[2];
                if (scope != null && scope.ToLower().Trim() == "nothing")
                {
                    scope = this.DataSetName;
                }
            }
            else if (fnName == "countrows")
            {
                // For CountRows the first argument is the scope. A second argument marks a
                // recursive aggregate.
                if (parameters != null && parameters.Count > 0)
                {
                    scope = expression;
                    if (parameters.Count == 2)
                    {
                        fnInfo.FunctionType = FunctionInfoType.RecursiveAggregate;
                    }
                }
            }
            else if (fnName == "inscope")
            {
                // InScope only names a scope. Its expression is cleared so no inner expression is
                // compiled for it.
                fnInfo.FunctionType = FunctionInfoType.InScope;
                fnInfo.Expression = null;
                scope = expression;
            }
            else if (fnName == "rownumber" | fnName == "level" || fnName == "hideduplicate")
            {
                // For RowNumber, Level and HideDuplicate the first argument is the scope, and
                // their Expression is cleared below. RowNumber with no scope or with "Nothing"
                // counts within the current dataset.
                if (parameters != null && parameters.Count > 0)
                {
                    scope = expression;
                }

                if (fnName == "rownumber")
                {
                    fnInfo.FunctionType = FunctionInfoType.RowNumber;
                    fnName = "rownumber";
                    if (scope == null || (scope != null && scope.ToLower().Trim() == "nothing"))
                    {
                        scope = this.DataSetName;
                    }
                }
                else if (fnName == "hideduplicate")
                {
                    fnInfo.FunctionType = FunctionInfoType.HideDuplicate;
                    fnName = "hideduplicate";
                }
                else
                {
                    fnInfo.FunctionType = FunctionInfoType.Level;
                }

                fnInfo.Expression = null;
            }
            else if (fnName == "previous")
            {
                // For Previous the scope is the optional second argument, and the first stays the
                // expression.
                if (parameters != null && parameters.Count > 1)
                {
                    scope = parameters[1];
                }

                fnName = "previous";
                fnInfo.FunctionType = FunctionInfoType.Previous;
            }
            else if (parameters != null && parameters.Count > 1 && !this.IsLookupFunctions(fnName))
            {
                // For other non-lookup functions the second argument is the scope, and a third
                // argument makes the aggregate recursive. Scope functions may not take that third
                // argument. Lookup calls keep a null scope.
                scope = parameters[1];
                if (parameters.Count == 3 && this.IsScopeFunctions(fnName))
                {
                    throw ReportUtil.UpdateException(PageModel.CommonProperties, "RE0194", null, this.ReportItemName, "value", null, null, "", null, null, null);
                }

                if (parameters.Count == 3)
                {
                    fnInfo.FunctionType = FunctionInfoType.RecursiveAggregate;
                }
            }

            // Removes surrounding whitespace and quotes from a quoted scope, so " \"Group1\" "
            // becomes Group1.
            if (scope != null)
            {
                scope = scope.Trim();
                if (scope.StartsWith("\"") && scope.EndsWith("\""))
                {
                    scope = scope.Trim('"').Trim();
                }
            }

            fnInfo.FunctionName = fnName;
            fnInfo.Scope = scope;
            fnInfo.Parameters = parameters;
            return fnInfo;
        }

        /// <summary>
        /// Repeatedly scans the expression and replaces each aggregate-style call with
        /// "Fields!&lt;generated&gt;.Value", registering the generated field on a scope. expression
        /// is a working copy from which handled calls are deleted; aggregateExpr collects the
        /// rewritten result. isAggregateFnCall is true when rewriting the argument of an enclosing
        /// aggregate, and hasAggregate reports whether an ordinary aggregate was found.
        /// </summary>
        public string UpdateAggregateFunctions(string expression, string scope, bool isAggregateFnCall, out bool hasAggregate)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "UpdateExpressionFields");
            hasAggregate = false;
            if (expression == null)
            {
                return null;
            }

            // Simple "Agg(Fields!X.Value[, \"scope\"])" calls are recorded as "scope_field_type"
            // strings. They are used below to map generated field names in TempFieldNames.
            List<AggregationField> dataExtensions = this.ExtractDataExtension(expression);
            List<string> temporaryFields = new List<string>();
            if(dataExtensions != null)
            {
                foreach (AggregationField field in dataExtensions)
                {
                    temporaryFields.Add($"{field.Scope}_{field.FieldName}_{field.AggregationType}");
                }
            }

            // Comments are removed before scanning, so calls inside a comment are not rewritten.
            // The rewritten output also starts from the comment-free text.
            expression = this.RemoveComments(expression);
            string aggregateExpr = expression;
            List<FunctionInfo> functionInfos = null;
            do
            {
                if (isAggregateFnCall)
                {
                    // Inside an aggregate argument, a ReportItems reference is checked against the
                    // parent models of both the referenced item and the current item. RE0299 is
                    // thrown when the second flag returned by either GetParentModel call is set.
                    Match match1 = ExpressionMatch.ReportItemsValidation.Match(expression, 0);
                    if (match1.Success)
                    {
                        string reportItem = match1.Groups["ReportItems"].Value;
                        if (!string.IsNullOrEmpty(reportItem))
                        {
                            bool tablix, sTablix, rectangle;
                            this.PageModel.GetParentModel(reportItem, out tablix, out rectangle, out sTablix);
                            bool currentTablix, crectangle, csTablix;
                            this.PageModel.GetParentModel(ReportItemName, out csTablix, out currentTablix, out crectangle);

                            if ((currentTablix || rectangle))
                            {
                                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0299", null, this.ReportItemName, "value", null, null, "", null, null, null);
                            }
                        }
                    }
                }

                functionInfos = this.GetFunctionInfos(expression, scope);
                if (functionInfos != null)
                {
                    foreach (FunctionInfo functionInfo in functionInfos)
                    {
                        // A call without its own scope inherits the scope passed in, so nested
                        // aggregates default to the scope of the aggregate that encloses them.
                        if (functionInfo.Scope == null)
                        {
                            functionInfo.Scope = scope;
                        }

                        // InScope is decided at parse time against the current scope stack and
                        // replaced by the literal vbTrue or vbFalse.
                        if (functionInfo.FunctionName.ToLower().Trim() == "inscope")
                        {
                            expression = expression.Replace(functionInfo.ExpressionString, string.Empty);
                            aggregateExpr = aggregateExpr.Replace(functionInfo.ExpressionString, this.IsScope(functionInfo.Scope) ? "vbTrue" : "vbFalse");
                        }
                        else if (this.IsLookupFunctions(functionInfo.FunctionName))
                        {
                            // For a lookup, the first argument is compiled in the current dataset.
                            // The second and third are compiled in the dataset named by the fourth
                            // argument, with its quotes stripped. The call becomes
                            // name(key1,key2,key3,dataset), and the dataset name is restored
                            // afterwards.
                            expression = expression.Replace(functionInfo.ExpressionString, string.Empty);
                            string lookUpExpressionKey = GetUpdatedExpressionKey(functionInfo.Parameters[0], true);
                            string defaultDataset = this.DataSetName;

                            this.DataSetName = functionInfo.Parameters[3].Trim().TrimStart('"').TrimEnd('"').Trim();
                            string lookUpValueExpressionKey = GetUpdatedExpressionKey(functionInfo.Parameters[1], true);
                            string lookupScopeExpressionKey = GetUpdatedExpressionKey(functionInfo.Parameters[2], true);
                            aggregateExpr = aggregateExpr.Replace(functionInfo.ExpressionString, functionInfo.FunctionName.Trim() + "(" + lookUpExpressionKey + "," + lookUpValueExpressionKey + "," + lookupScopeExpressionKey + "," + this.DataSetName + ")");
                            this.DataSetName = defaultDataset;
                        }
                        else if (this.IsCumulativeFunction(functionInfo.FunctionName))
                        {
                            // A Cumulative call must have a non-empty first argument, otherwise
                            // RE0595 is thrown. It is rewritten to keep only that argument, so
                            // "Cumulative(Fields!A.Value, x)" becomes
                            // "cumulative(Fields!A.Value)".
                            if (functionInfo.Parameters[0] != null && functionInfo.Parameters[0].Length > 0)
                            {
                                expression = expression.Replace(functionInfo.ExpressionString, string.Empty);
                                aggregateExpr = aggregateExpr.Replace(functionInfo.ExpressionString, functionInfo.FunctionName.Trim() + "(" + functionInfo.Parameters[0] + ")");
                            }
                            else
                            {
                                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0595", null, null, null, null, "Field value is missing", "", null, null, null);
                            }
                        }
                        else
                        {
                            // The remaining calls are ordinary aggregates or row functions. rScope
                            // is the innermost scope, and the three GetParentModel flags describe
                            // the current report item.
                            ReportScope cScope = null;
                            ReportScope rScope = this.GetScope(null);
                            bool toggle3, toggle2, toggle;
                            this.PageModel.GetParentModel(ReportItemName, out toggle3, out toggle2, out toggle);

                            // Inside an aggregate argument, a call that names a scope other than
                            // the enclosing one, and is neither recursive nor running, is
                            // rejected. The error is RE0197 when the first or third item flag is
                            // set, RE0212 for Previous, and RE0022 when the item is not a tablix
                            // child.
                            if (isAggregateFnCall && !string.IsNullOrEmpty(functionInfo.Scope) && scope != functionInfo.Scope && functionInfo.FunctionType != FunctionInfoType.RecursiveAggregate && functionInfo.FunctionType != FunctionInfoType.RunningValueAggregate)
                            {
                                if (toggle3 || toggle)
                                {
                                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0197", null, this.ReportItemName, "value", null, null, "", null, null, null);
                                }

                                if (functionInfo.FunctionType == FunctionInfoType.Previous)
                                {
                                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0212", null, this.ReportItemName, "value", null, null, "", null, null, null);
                                }

                                if (!this.ReportItemModel.IsTablixChild)
                                {
                                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0022", null, null, null, null, null, "", null, null, null);
                                }
                            }
                            else if (isAggregateFnCall && !string.IsNullOrEmpty(functionInfo.Scope) && scope != functionInfo.Scope && functionInfo.FunctionType == FunctionInfoType.RecursiveAggregate && functionInfo.FunctionType != FunctionInfoType.RunningValueAggregate)
                            {
                                // A recursive aggregate nested in another aggregate with a
                                // different scope is rejected, and RunningValue of either form
                                // inside an aggregate is also rejected. Level is refused anywhere
                                // with RE0540.
                                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0193", null, this.ReportItemName, "value", null, null, "", null, null, null);
                            }
                            else if (isAggregateFnCall && !string.IsNullOrEmpty(functionInfo.FunctionName) && functionInfo.FunctionName == "runningvalue")
                            {
                                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0294", null, this.ReportItemName, "value", null, null, "", null, null, null);
                            }
                            else if (isAggregateFnCall && !string.IsNullOrEmpty(functionInfo.FunctionName) && functionInfo.FunctionType == FunctionInfoType.RunningValueAggregate)
                            {
                                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0223", null, this.ReportItemName, "value", null, null, "", null, null, null);
                            }
                            else if (!string.IsNullOrEmpty(functionInfo.FunctionName) && functionInfo.FunctionType == FunctionInfoType.Level)
                            {
                                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0540", functionInfo.ExpressionString, this.ReportItemName, null, null, null, null, null, null, null);
                            }

                            hasAggregate = true;
                            // A top-level call starts as weak-scoped; a nested call does not.
                            // Naming a scope other than the innermost scope's name makes it
                            // strong, which decides below whether the field is a "required" type.
                            bool weakScope = !isAggregateFnCall;
                            if (!string.IsNullOrEmpty(functionInfo.Scope))
                            {
                                if (rScope != null && rScope.Name != functionInfo.Scope)
                                {
                                    weakScope = false;
                                }
                            }

                            bool weakExpr = false;
                            string nextAggregateExpr = null;
                            string nextAggregateExprKey = null;
                            // Running values, row numbers, Previous and HideDuplicate are compiled
                            // in the second pass further down, so only their field name is
                            // reserved here.
                            if (functionInfo.FunctionType == FunctionInfoType.RunningValueAggregate
                                 || functionInfo.FunctionType == FunctionInfoType.RowNumber
                                 || functionInfo.FunctionType == FunctionInfoType.Previous
                                 || functionInfo.FunctionType == FunctionInfoType.HideDuplicate)
                            {
                                weakScope = false;
                            }
                            else
                            {
                                // When the named scope is a dataset scope, DataSetName is switched
                                // to it while the argument is rewritten, so field references
                                // resolve against that dataset. It is restored right after.
                                string dName = this.DataSetName;
                                if (!string.IsNullOrEmpty(functionInfo.Scope))
                                {
                                    cScope = this.GetScope(functionInfo.Scope);
                                    if (cScope != null && cScope.Scope.IsDataSetScope)
                                    {
                                        this.DataSetName = functionInfo.Scope;
                                    }
                                }

                                // The argument is rewritten recursively as a nested call, which
                                // validates any inner aggregates. weakExpr reports whether the
                                // argument itself contained an aggregate. The result is compiled
                                // without re-parsing aggregates.
                                nextAggregateExpr = this.UpdateAggregateFunctions(functionInfo.Expression, functionInfo.Scope, true, out weakExpr);
                                nextAggregateExprKey = this.GetUpdatedExpressionKey(nextAggregateExpr, false);
                                this.DataSetName = dName;
                            }

                            // Registers the field in the call's scope: weakExpr selects a
                            // scope-field type over an aggregate type, and weakScope selects the
                            // required variant. For "Sum(Fields!Amount.Value) * 2" at top level
                            // with the counter at 0, an AggregateField SfTempExp0 is added to the
                            // innermost scope's SummaryFields.
                            string aggregateFieldName = this.UpdateDataField(functionInfo.Scope, null, nextAggregateExprKey, functionInfo, functionInfo.FunctionName, weakExpr, weakScope);
                            string realExpr = "Fields!" + aggregateFieldName + ".Value";

                            // The list is created once. While IsDetailRow is set, every generated
                            // field name is recorded in it.
                            if (DetailRowFields == null)
                            {
                                DetailRowFields = new List<string>();
                            }

                            if (IsDetailRow)
                            {
                                DetailRowFields.Add(aggregateFieldName);
                            }

                            // Links the generated name to the first recorded "scope_field_type"
                            // string that contains the call's first field name. For
                            // "Sum(Fields!Amount.Value, \"G1\")" that string starts with
                            // "G1_Amount_". Generated names come from the counter and do not
                            // repeat, so Add does not see duplicates from this path.
                            if (!string.IsNullOrEmpty(functionInfo.Expression) && temporaryFields != null && temporaryFields.Count > 0)
                            {
                                Match match = Regex.Match(functionInfo.Expression, @"Fields!([^.]+)\.Value");
                                if (match.Success)
                                {
                                    var field = temporaryFields.FirstOrDefault(temp => temp.Contains(match.Groups[1].Value));
                                    if (TempFieldNames == null)
                                    {
                                        TempFieldNames = new Dictionary<string, string>();
                                    }

                                    if (field != null)
                                    {
                                        TempFieldNames.Add(aggregateFieldName, field);
                                    }
                                }
                            }

                            // Second pass for running-type functions. The argument is rewritten in
                            // the outer scope, and the reserved name is registered again as a
                            // MiscellaneousField holding the compiled argument. The name thus
                            // appears twice: without an expression in the named scope and with it
                            // in the outer scope.
                            if (functionInfo.FunctionType == FunctionInfoType.RunningValueAggregate
                                     || functionInfo.FunctionType == FunctionInfoType.RowNumber
                                     || functionInfo.FunctionType == FunctionInfoType.Previous
                                     || functionInfo.FunctionType == FunctionInfoType.HideDuplicate)
                            {
                                nextAggregateExpr = this.UpdateAggregateFunctions(functionInfo.Expression, scope, true, out weakExpr);
                                nextAggregateExprKey = this.GetUpdatedExpressionKey(nextAggregateExpr, false);
                                aggregateFieldName = this.UpdateDataField(scope, aggregateFieldName, nextAggregateExprKey, functionInfo, null, false, true);
                                aggregateExpr = aggregateExpr.Replace(functionInfo.ExpressionString, "Fields!" + aggregateFieldName + ".Value");
                            }
                            else if (!isAggregateFnCall && weakExpr && !weakScope)
                            {
                                // A top-level aggregate over an aggregate, with a scope other than
                                // the innermost, gets an extra "first" field in the outer scope
                                // whose expression is the reference to the inner field. The call
                                // is replaced by a reference to that extra field.
                                nextAggregateExprKey = this.GetUpdatedExpressionKey(realExpr, false);
                                aggregateFieldName = this.UpdateDataField(scope, null, nextAggregateExprKey, functionInfo, "first", true, true);
                                aggregateExpr = aggregateExpr.Replace(functionInfo.ExpressionString, "Fields!" + aggregateFieldName + ".Value");
                            }
                            else
                            {
                                // Otherwise the call text is replaced by the reference to its own
                                // generated field, for example "Fields!SfTempExp0.Value".
                                aggregateExpr = aggregateExpr.Replace(functionInfo.ExpressionString, realExpr);
                            }

                            // String.Replace removes every identical occurrence of the call text,
                            // so repeated identical calls share one generated field and are not
                            // found again in the next pass.
                            expression = expression.Replace(functionInfo.ExpressionString, string.Empty);
                        }
                    }
                }
            }
            while (functionInfos != null && functionInfos.Count > 0);

            // The loop ends after a pass in which GetFunctionInfos finds no rewritable call in the
            // remaining working text.
            return aggregateExpr;
        }

        public List<AggregationField> ExtractDataExtension(string expression)
        {
            // Null, empty or whitespace input returns null. Any other input returns a list,
            // possibly empty.
            if (string.IsNullOrWhiteSpace(expression)) return null;

            List<AggregationField> fields = new List<AggregationField>();
            expression = expression.TrimStart('=').Trim();

            // Matches only aggregates whose single argument is a plain "Fields!X.Value",
            // optionally followed by a quoted scope. Calls with any other argument are not
            // recorded. The match is case-insensitive.
            string pattern = @"\b(Sum|Avg|Count|CountDistinct|CountRows|Max|Min|StDev|StDevP|Var|VarP|First|Last|Previous|RunningValue|RowNumber|Aggregate|Union)\s*\(\s*Fields!([^.]+)\.Value(?:\s*,\s*""([^""]+)"")?\s*\)";

            foreach (Match match in Regex.Matches(expression, pattern, RegexOptions.IgnoreCase))
            {
                AggregationField field = new AggregationField();

                // The function name is parsed into AggregationType ignoring case. If no member
                // matches, the field keeps the type's default value.
                if (Enum.TryParse(match.Groups[1].Value, true, out AggregationType agg))
                {
                    field.AggregationType = agg;
                }

                if (match.Groups[2].Success)
                {
                    field.FieldName = match.Groups[2].Value;
                }

                if (match.Groups[3].Success)
                {
                    field.Scope = match.Groups[3].Value;
                }
                else
                {
                    // A call without an explicit scope uses CurrentGroupName, which may be null
                    // and then gives an empty scope part in the joined key.
                    field.Scope = CurrentGroupName;
                }

                fields.Add(field);
            }

            return fields;
        } 

        /// <summary>
        /// Get report function information.
        /// </summary>
        /// <param name="expression">Report expression.</param>
        /// <returns>Function information.</returns>
        public List<FunctionInfo> GetFunctionInfos(string expression, string scope)
        {
            // Returns one FunctionInfo per aggregate-style, lookup or cumulative call found at the
            // outer level. Calls nested inside those are part of the outer call's text and are
            // handled by recursion in UpdateAggregateFunctions.
            List<FunctionInfo> fnInfo = new List<FunctionInfo>();
            expression = this.RemoveComments(expression);
            Match match = null;
            do
            {
                match = ExpressionMatch.Function.Match(expression);
                Match textMatch = ExpressionMatch.String.Match(expression);
                // A function name lying inside the first string literal causes that whole literal
                // to be removed, and the search restarts. Text such as "\"Sum(\"" is therefore not
                // treated as a call.
                if (match.Success && textMatch.Success && match.Index >= textMatch.Index && match.Index + match.Length <= textMatch.Index + textMatch.Length)
                {
                    // Remove the function in string.
                    expression = expression.Substring(0, textMatch.Index) + expression.Substring(textMatch.Index + textMatch.Length);
                }
                else if (match.Success)
                {
                    // The end index is one past the matching closing parenthesis, so matchedValue
                    // is the complete call text, such as "Sum(Fields!A.Value)".
                    int functionEndIndex = this.GetFunctionEndIndex(match, expression);
                    string functionName = match.Groups["Function"].Value.ToLower();
                    string matchedValue = expression.Substring(match.Index, functionEndIndex - match.Index);
                    // Every occurrence of the recognized call text is removed from the working
                    // copy, so identical calls are reported once.
                    if (this.IsParsingFunctions(functionName) || this.IsLookupFunctions(functionName))
                    {
                        List<string> parameters = this.GetParameters(match, expression, functionEndIndex);
                        FunctionInfo fnObject = this.GetFunctionInfo(functionName, parameters);
                        fnObject.ExpressionString = matchedValue;
                        fnInfo.Add(fnObject);
                        expression = expression.Replace(matchedValue, string.Empty);
                    }
                    else if (this.IsCumulativeFunction(functionName))
                    {
                        List<string> parameters = this.GetParameters(match, expression, functionEndIndex);
                        FunctionInfo fnObject = this.GetFunctionInfo(functionName, parameters);
                        fnObject.ExpressionString = matchedValue;
                        fnInfo.Add(fnObject);
                        expression = expression.Replace(matchedValue, string.Empty);
                    }
                    else
                    {
                        // For any other function only its name and opening parenthesis are
                        // removed, so the arguments are still scanned. For example,
                        // "Format(Sum(x), \"N2\")" goes on to find Sum(x).
                        expression = expression.Substring(0, match.Index) + expression.Substring(match.Index + match.Length);
                    }
                }
            }
            while (match.Success);
            return fnInfo;
        }

        /// <summary>
        /// Get current report scope.
        /// </summary>
        /// <returns>Report scope name.</returns>
        public string GetCurrentScope()
        {
            // Returns the name of the innermost scope, or null when the stack is empty.
            ReportScope cScope = this.GetScope(null);
            if (cScope != null)
            {
                return cScope.Name;
            }

            return null;
        }

        /// <summary>
        /// Get report scope by passing scope name.
        /// </summary>
        /// <param name="scope">Report scope name.</param>
        /// <returns>Report scope.</returns>
        public ReportScope GetScope(string scope)
        {
            // A quoted scope name is unquoted. A null or empty name means the innermost scope.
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
                // Searches from the newest entry, so with duplicate names the most recently pushed
                // scope wins.
                var item = this.Scopes.Where(mscope => mscope.Name == scope).LastOrDefault();

                // Bug 461768: "Data set scope" type calculated temp fields values are calculated wrongly.
                // Need to update the scope while create sub reportDef from parent reportdef.
                if (item == null && PageModel != null && PageModel.IsSubReport)
                {
                    // When no exact match exists in a subreport, the name prefixed with the
                    // subreport name and "_" is tried.
                    item = this.Scopes.Where(mscope => mscope.Name == PageModel.SubReportName + "_" + scope).LastOrDefault();
                }

                return item;
            }

            return null;
        }

        /// <summary>
        /// Creates a DataField for a compiled expression key and attaches it to a list of the
        /// resolved scope chosen by the field type. Returns the field name, which callers embed as
        /// "Fields!&lt;name&gt;.Value".
        /// </summary>
        public string UpdateDataField(string scope, string fieldName, string expressionKey, FunctionInfo fnInfo, string fnName, bool hasInnerAggregate, bool isFieldRequired)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "UpdateDataField");
            ReportScope rScope = this.GetScope(scope);
            DataField field = new DataField();
            // A supplied name is reused, as the running-value second pass does. Otherwise a new
            // "SfTempExp" name is taken from the counter.
            if (!string.IsNullOrEmpty(fieldName))
            {
                field.Name = fieldName;
            }
            else
            {
                field.Name = "SfTempExp" + this.expressionCount++.ToString();
            }

            field.Expression = expressionKey;
            // Field type by hasInnerAggregate and isFieldRequired: true/true gives ScopeField,
            // true/false NoneScopeField, false/true AggregateField, and false/false
            // NoneAggregateField.
            if (hasInnerAggregate)
            {
                if (isFieldRequired)
                {
                    field.FieldType = DataFieldType.ScopeField;
                }
                else
                {
                    field.FieldType = DataFieldType.NoneScopeField;
                }
            }
            else
            {
                if (isFieldRequired)
                {
                    field.FieldType = DataFieldType.AggregateField;
                }
                else
                {
                    field.FieldType = DataFieldType.NoneAggregateField;
                }
            }

            if (fnName != null)
            {
                field.FunctionName = fnName;
            }

            // Running values, row numbers, Previous and HideDuplicate override that choice with
            // MiscellaneousField or NoneMiscellaneousField, and keep their function type on the
            // field.
            if (fnInfo != null)
            {
                if (fnInfo.FunctionType == FunctionInfoType.RunningValueAggregate
                || fnInfo.FunctionType == FunctionInfoType.RowNumber
                || fnInfo.FunctionType == FunctionInfoType.Previous
                || fnInfo.FunctionType == FunctionInfoType.HideDuplicate)
                {
                    if (isFieldRequired)
                    {
                        field.FieldType = DataFieldType.MiscellaneousField;
                    }
                    else
                    {
                        field.FieldType = DataFieldType.NoneMiscellaneousField;
                    }

                    field.FunctionType = fnInfo.FunctionType;
                }
            }

            // Aggregate fields go to SummaryFields, scope fields to ScopeFields, and the
            // miscellaneous kinds to their own lists. An unresolved scope throws RE0307 with the
            // call's scope and text before anything is added.
            if (field.FieldType == DataFieldType.AggregateField || field.FieldType == DataFieldType.NoneAggregateField)
            {
                if (rScope == null)
                {
                    this.NullScope("RE0307", fnInfo.Scope, fnInfo.ExpressionString);
                }

                // The Aggregate function is refused here with RE0551, after the scope has
                // resolved.
                if (field.FunctionName.Equals("aggregate"))
                {
                    this.NotSupportedException("RE0551", fnInfo.ExpressionString);
                }

                rScope.Scope.SummaryFields.Add(field);
            }
            else if (field.FieldType == DataFieldType.NoneScopeField || field.FieldType == DataFieldType.ScopeField)
            {
                if (rScope == null)
                {
                    this.NullScope("RE0307", fnInfo.Scope, fnInfo.ExpressionString);
                }

                rScope.Scope.ScopeFields.Add(field);
            }
            else if (field.FieldType == DataFieldType.NoneMiscellaneousField)
            {
                if (rScope == null)
                {
                    this.NullScope("RE0307", fnInfo.Scope, fnInfo.ExpressionString);
                }

                rScope.Scope.NonMiscellaneousFields.Add(field);
            }
            else if (field.FieldType == DataFieldType.MiscellaneousField)
            {
                if (rScope == null)
                {
                    this.NullScope("RE0307", fnInfo.Scope, fnInfo.ExpressionString);
                }

                rScope.Scope.MiscellaneousFields.Add(field);
            }

            // The name is returned even when the field was added to an existing name, as in the
            // second pass for running values.
            return field.Name;
        }

        private void NullScope(string errorCode, string scope, string expression)
        {
            // Always throws. Callers that continue to dereference the scope afterwards are not
            // reached when it is null.
            throw ReportUtil.UpdateException(this.PageModel.CommonProperties, errorCode, expression, scope, "value", null, null, "", null, null, null);
        }

        private void NotSupportedException(string errorCode, string expression)
        {
            // Always throws the given error code with the offending expression text.
            throw ReportUtil.UpdateException(this.PageModel.CommonProperties, errorCode, expression, null, null, null, null, "", null, null, null);
        }

        /// <summary>
        /// Scans from just after the opening parenthesis at depth one and returns the index one
        /// past the matching ')'. For "Sum(Fields!A.Value)" with a 4-character match, the ')' at 18
        /// brings the depth to 0 and 19 is returned.
        /// </summary>
        public int GetFunctionEndIndex(Match match, string expression)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetFunctionEndIndex");
            int endIndex = match.Index + match.Length;
            int refrenceCount = 1;
            bool isInsideQuotes = false;
            while (refrenceCount > 0)
            {
                // Running off the end means the parentheses are unbalanced. RE0333 is thrown with
                // the whole expression text.
                if (endIndex >= expression.Length)
                {
                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0333", null, this.ReportItemName, expression, null, null, "", null, null, null);
                }

                // Parentheses inside double-quoted literals are ignored, so "Sum(\")\")" ends at
                // the last ')'.
                if (!isInsideQuotes && expression[endIndex] == ')')
                {
                    refrenceCount--;
                }

                if (!isInsideQuotes && expression[endIndex] == '(')
                {
                    refrenceCount++;
                }

                if (expression[endIndex] == '\"')
                {
                    if (endIndex == 0 || (expression[endIndex - 1] != '\\'))
                    {
                        isInsideQuotes = !isInsideQuotes;
                    }
                }

                endIndex++;
            }
            return endIndex;
        }

        /// <summary>
        /// Check specified scope is exist in report scope collection.
        /// </summary>
        /// <param name="name">Report scope name.</param>
        /// <returns>Name exist in scopes object or not.</returns>
        public bool IsScope(string name)
        {
            // A quoted name is unquoted, and any entry on the stack with exactly that name counts.
            // Unlike GetScope, the subreport-prefixed name is not tried.
            if (name != null)
            {
                name = name.Trim();
                if (name.StartsWith("\"") && name.EndsWith("\""))
                {
                    name = name.Trim('"');
                }
            }

            if (this.Scopes != null && this.Scopes.Where(scope => scope.Name == name).FirstOrDefault() != null)
            {
                return true;
            }

            return false;
        }

        public bool IsDetailScope(string scope)
        {
            // True only when the resolved scope is a group whose Type is Detail. A null name
            // checks the innermost scope.
            ReportScope reportScope = this.GetScope(scope);
            if (reportScope != null && reportScope.Scope != null && reportScope.Scope is BaseGroupInfo && (reportScope.Scope as BaseGroupInfo).Type == GroupType.Detail)
            {
                return true;
            }

            return false;
        }

        #region "Report Item Value"
        /// <summary>
        /// Get the Value property for a ReportItem.
        /// </summary>
        /// <param name="item">Report item model.</param>
        /// <returns>ReportModel item value.</returns>
        internal object GetReportItemValue(IReportItemModeler item)
        {
            // Only textboxes produce a value. A textbox not evaluated yet is evaluated now,
            // together with its item properties when virtual evaluation is on or it is hidden.
            if (item != null && item.ModelType == ModelType.TextBoxModel)
            {
                string text = "";
                TextboxModel textbox = item as TextboxModel;
                if (textbox.ParaExpval == null)
                {
                    textbox.Evaluate();

                    if (textbox.Model.EnableVirtualEvaluation || textbox.Hidden)
                    {
                        textbox.EvaluateItemProperties();
                    }
                }

                if (textbox.ParaExpval != null && textbox.ParaExpval.Count > 0)
                {
                    // A single paragraph with a single run returns that run's raw RunText object,
                    // which need not be a string.
                    if (textbox.ParaExpval.Count == 1 && textbox.ParaExpval.First().Runs.Count == 1)
                    {
                        return textbox.ParaExpval[0].Runs[0].RunText;
                    }

                    // Otherwise the run texts are concatenated and each paragraph is followed by
                    // "\n", with trailing newlines trimmed. Paragraphs "A" and "B" give "A\nB".
                    foreach (ParagraphExpval pah in textbox.ParaExpval)
                    {
                        foreach (TextRunExpval run in pah.Runs)
                        {
                            text += run.RunText == null ? null : run.RunText.ToString();
                        }

                        text += "\n";
                    }
                }

                return text.TrimEnd('\n');
            }

            return null;
        }
        #endregion

        #region "Parameters"
        /// <summary>
        /// Get parameter value based on parameter name.
        /// </summary>
        /// <param name="parameter">Report parameter.</param>
        /// <returns>Report parameter.</returns>
        public BoldReports.Processing.ObjectModel.Parameter GetParameterPlaceHolderValue(string parameter)
        {
            // Fills a Parameter from the report's parameter model and then converts its values to
            // the declared type. Lookup errors from UpdateParameterValue happen before the try
            // block, so they are not wrapped with RE0073.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetParameterPlaceHolderValue");
            BoldReports.Processing.ObjectModel.Parameter returnParameter = new BoldReports.Processing.ObjectModel.Parameter();
            string parameterType = string.Empty;
            this.UpdateParameterValue(parameter, returnParameter, out parameterType);
            try
            {
                object paramValue = null;
                // A multi-value parameter normally holds an object[]. A query operator string such
                // as "{op}1,2" fails this check and goes to the single-value branch.
                if (returnParameter.IsMultiValue && returnParameter.Value != null && returnParameter.Value.GetType().Name == "Object[]")
                {
                    object[] values = (object[])returnParameter.Value;
                    if(values != null)
                    {
                        List<object> returnValues = new List<object>();
                        for (int i = 0; i < values.Length; i++)
                        {
                            // Each element is converted with IsValidType. Elements that fail
                            // conversion are left out of the new array.
                            if (this.IsValidType(values[i], parameterType, out paramValue))
                            {
                                returnValues.Add(paramValue);
                            }
                        }

                        returnParameter.Value = returnValues.ToArray();
                    }
                }
                else
                {
                    // String parameters are not converted. Other types keep their original value
                    // when conversion fails.
                    if (parameterType != "String" && this.IsValidType(returnParameter.Value, parameterType, out paramValue))
                    {
                        returnParameter.Value = paramValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0073", parameter, null, null, null, ex.Message, null, ex, null, null);
            }

            return returnParameter;
        }

        /// <summary>
        /// Copies the named parameter's type, operator, values, labels and count into
        /// returnParameter. parameterType returns the declared data type name used by the caller's
        /// conversion.
        /// </summary>
        public void UpdateParameterValue(string parameter, BoldReports.Processing.ObjectModel.Parameter returnParameter, out string parameterType)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetParameterPlaceHolderValue");

            // Without evaluated parameters, a named lookup throws RE0075 and an empty name throws
            // RE0129.
            if (PageModel.ParameterModel.ParametersExpVal == null)
            {
                if (!String.IsNullOrEmpty(parameter))
                {
                    throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0075", null, "'" + parameter + "' ", null, null, null, "", null, null, null);
                }
                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0129", parameter, null, null, null, null, "", null, null, null);
            }

            // The name match is exact and case-sensitive. An unknown name throws RE0075.
            var reportParameter = PageModel.ParameterModel.ParametersExpVal.Where(modelParamter => modelParamter.Name.Equals(parameter)).FirstOrDefault();
            if (reportParameter != null)
            {
                parameterType = reportParameter.DataType.ToString();

                string value = null;
                string label = null;
                List<object> values = null;
                List<object> labels = null;

                returnParameter.Operator = reportParameter.Operator;
                returnParameter.DataType = reportParameter.DataType.ToString();
                returnParameter.ElementType = reportParameter.ElementType;

                if (reportParameter.Values != null && reportParameter.Values.Count > 0)
                {
                    values = new List<object>();
                    value = reportParameter.Values.FirstOrDefault();

                    // For the Null data type the value and label lists exist but stay empty, while
                    // the first value and label are still read.
                    if (reportParameter.DataType != ParamType.Null)
                    {
                        foreach (string item in reportParameter.Values)
                        {
                            values.Add(item);
                        }
                    }
                }

                if (reportParameter.Labels != null && reportParameter.Labels.Count > 0)
                {
                    labels = new List<object>();
                    label = reportParameter.Labels.FirstOrDefault();

                    if (reportParameter.DataType != ParamType.Null)
                    {
                        foreach (string item in reportParameter.Labels)
                        {
                            labels.Add(item);
                        }
                    }
                }

                // With no first value, Value is null and Label is the first label if any. Count
                // follows the number of collected values.
                if (value == null)
                {
                    returnParameter.Value = null;
                    returnParameter.Label = null;
                    returnParameter.Count = 0;

                    if (label != null)
                    {
                        returnParameter.Label = label;
                    }

                    if (values != null && values.Count > 0)
                    {
                        returnParameter.Count = values.Count;
                    }
                }
                else
                {

                    if (reportParameter.MultiValue && reportParameter.DataType != ParamType.Null)
                    {
                        if (values != null)
                        {
                            bool hasOperatorValue = false;
                            // For a query request on a String, Integer, Float or DateTime
                            // parameter with an operator, the values are packed into one
                            // "{operator}..." string. This happens only when Expression is null or
                            // is exactly this parameter's Value reference.
                            if (this.isQueryParamRequest && !string.IsNullOrEmpty(reportParameter.Operator))
                            {
                                if (reportParameter.DataType == ParamType.String || reportParameter.DataType == ParamType.Integer || reportParameter.DataType == ParamType.Float || reportParameter.DataType == ParamType.DateTime)
                                {
                                    if (this.Expression == null || this.Expression.Equals("Parameters!" + reportParameter.Name + ".Value"))
                                    {
                                        string paramValue = string.Empty;
                                        // A "relative" operator sends the start and end of the
                                        // range computed from the first value, as
                                        // "{relative}start,end".
                                        if (reportParameter.Operator == "relative" && values.Count > 0)
                                        {
                                            var start = ReportUtil.GetRelativeDateRange(0, values[0].ToString(), reportParameter.ElementType);
                                            var end = ReportUtil.GetRelativeDateRange(1, values[0].ToString(), reportParameter.ElementType);
                                            paramValue = "{" + reportParameter.Operator + "}" + (start != null ? start.ToString() : null) + "," + (end != null ? end.ToString() : null);
                                        }
                                        else
                                        {
                                            // Other operators join the values with commas. For
                                            // operator op and values "1" and "2", Value becomes
                                            // "{op}1,2".
                                            foreach (object item in values)
                                            {
                                                if (!string.IsNullOrEmpty(paramValue))
                                                {
                                                    paramValue += ",";
                                                }

                                                paramValue += item != null ? item.ToString() : null;
                                            }

                                            paramValue = "{" + reportParameter.Operator + "}" + paramValue;
                                        }

                                        returnParameter.Value = paramValue;
                                        hasOperatorValue = true;
                                    }
                                }
                            }

                            if (!hasOperatorValue)
                            {
                                // Without operator packing, Value is an object[] of the raw string
                                // values and Label is an object[] of the labels.
                                returnParameter.Value = values.ToArray();
                            }
                        }
                        else
                        {
                            returnParameter.Value = values;
                        }

                        if (labels != null)
                        {
                            returnParameter.Label = labels.ToArray();
                        }
                        else
                        {
                            returnParameter.Label = labels;
                        }

                        // Count is the number of values, and IsMultiValue marks the array form for
                        // GetParameterPlaceHolderValue.
                        returnParameter.Count = values.Count;
                        returnParameter.IsMultiValue = true;
                    }
                    else
                    {
                        // Single-value parameters get the same "{operator}" prefix for query
                        // requests, without the Expression check used for multi-value ones.
                        bool hasOperatorValue = false;
                        if (this.isQueryParamRequest && !string.IsNullOrEmpty(reportParameter.Operator))
                        {
                            if (reportParameter.DataType == ParamType.String || reportParameter.DataType == ParamType.Integer || reportParameter.DataType == ParamType.Float || reportParameter.DataType == ParamType.DateTime)
                            {
                                returnParameter.Value = "{" + reportParameter.Operator + "}" + value;
                                hasOperatorValue = true;
                            }
                        }

                        if (!hasOperatorValue)
                        {
                            returnParameter.Value = value;
                        }

                        // An empty label falls back to the value, so Label is not empty while a
                        // value exists.
                        if (string.IsNullOrEmpty(label))
                        {
                            returnParameter.Label = value;
                        }
                        else
                        {
                            returnParameter.Label = label;
                        }

                        returnParameter.Count = 1;
                    }
                }
            }
            else
            {
                throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0075", null, "'" + parameter + "' ", null, null, null, "", null, null, null);
            }
        }
        #endregion

        #region "Language Support"
        /// <summary>
        /// It is used to get the formatted text value.
        /// </summary>
        /// <param name="value">The value which need to be converted to string.</param>
        /// <param name="format">The format value needed to convert string.</param>
        /// <param name="language">The culture value which is needed.</param>
        /// <returns>Returns the formatted string.</returns>
        internal string GetFormattedText(object value, string format, string language)
        {
            // Formats a value for display. The culture is the language argument if given, else
            // UICulture when it differs from the current culture, else Culture when that differs,
            // else the current culture.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GetFormattedText");
            if (value != null)
            {
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                bool isNeedChangeCultureValue = false;

                // If UI Culture and current Culture not equal then, Culture use UI Culture.   
                if (this.PageModel.UICulture.ToString() != CultureInfo.CurrentCulture.ToString())
                {
                    cultureInfo = this.PageModel.UICulture;
                    isNeedChangeCultureValue = true;
                }
                else if (this.PageModel.Culture.ToString() != CultureInfo.CurrentCulture.ToString())
                {
                    cultureInfo = this.PageModel.Culture;
                    isNeedChangeCultureValue = true;
                }

                // An unknown culture name throws RE0015 instead of falling back to another
                // culture.
                if (!string.IsNullOrEmpty(language))
                {
                    try
                    {
                        cultureInfo = new CultureInfo(language);
                    }
                    catch
                    {
                        throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0015", null, "body", null, null, null, "", null, null, null);
                    }
                }

                // Formatting applies only when a format or language is given, or when the culture
                // changed and the value is not a string. Otherwise the plain ToString path at the
                // end is used.
                if (!string.IsNullOrEmpty(format) || !string.IsNullOrEmpty(language) || (isNeedChangeCultureValue && !(value is string)))
                {
                    // Floating-point values are widened to double. An empty format or "#text"
                    // gives the culture's default number text, and any other format is passed to
                    // ToString.
                    if ((value is double) || (value is float))
                    {
                        if (string.IsNullOrEmpty(format) || format.ToLower() == "#text")
                        {
                            return ((double)Convert.ChangeType(value, typeof(double), CultureInfo.InvariantCulture)).ToString(cultureInfo);
                        }

                        return ((double)Convert.ChangeType(value, typeof(double), CultureInfo.InvariantCulture)).ToString(format, cultureInfo);
                    }
                    else if ((value is Int16) || (value is Int32))
                    {
                        if (string.IsNullOrEmpty(format) || format.ToLower() == "#text")
                        {
                            return ((Int32)Convert.ChangeType(value, typeof(Int32), CultureInfo.InvariantCulture)).ToString(cultureInfo);
                        }
                        return ((Int32)Convert.ChangeType(value, typeof(Int32), CultureInfo.InvariantCulture)).ToString(format, cultureInfo);
                    }
                    else if (value is Int64)
                    {
                        if (string.IsNullOrEmpty(format) || format.ToLower() == "#text")
                        {
                            return ((Int64)Convert.ChangeType(value, typeof(Int64), CultureInfo.InvariantCulture)).ToString(cultureInfo);
                        }

                        return ((Int64)Convert.ChangeType(value, typeof(Int64), CultureInfo.InvariantCulture)).ToString(format, cultureInfo);
                    }
                    else if (value is UInt32)
                    {
                        if (string.IsNullOrEmpty(format) || format.ToLower() == "#text")
                        {
                            return ((UInt32)Convert.ChangeType(value, typeof(UInt32), CultureInfo.InvariantCulture)).ToString(cultureInfo);
                        }

                        return ((UInt32)Convert.ChangeType(value, typeof(UInt32), CultureInfo.InvariantCulture)).ToString(format, cultureInfo);
                    }
                    else if (value is Decimal)
                    {
                        if (string.IsNullOrEmpty(format) || format.ToLower() == "#text")
                        {
                            return ((Decimal)value).ToString(cultureInfo);
                        }

                        return ((Decimal)value).ToString(format, cultureInfo);
                    }
                    else if (value is DateTime)
                    {
                        if (string.IsNullOrEmpty(format))
                        {
                            return ((DateTime)value).ToString(cultureInfo);
                        }

                        return ((DateTime)value).ToString(format, cultureInfo);
                    }
                    else if (value is DateTimeOffset)
                    {
                        if (string.IsNullOrEmpty(format))
                        {
                            return ((DateTimeOffset)value).ToString(cultureInfo);
                        }

                        return ((DateTimeOffset)value).ToString(format, cultureInfo);
                    }
                    else if (value is TimeSpan)
                    {
                        // Without a format a TimeSpan prints in its own invariant form, such as
                        // "01:30:00". With a format its ticks become a DateTime, so 90 minutes
                        // formatted with "HH:mm" prints "01:30".
                        if (string.IsNullOrEmpty(format))
                        {
                            return ((TimeSpan)value).ToString();
                        }

                        return (new DateTime(((TimeSpan)value).Ticks)).ToString(format, cultureInfo);
                    }
                    else if (value is Boolean)
                    {
                        // Booleans print as "True" or "False" whatever the format or culture.
                        return value.ToString();
                    }
                    else if (!value.GetType().IsClass)
                    {
                        // Other value types, such as byte, are handled by re-parsing their text as
                        // int, then double, then DateTime, with the format lowercased first.
                        string val = value.ToString();
                        double doubleValue;
                        DateTime dateTime;
                        int intValue;

                        if (int.TryParse(val, out intValue))
                        {
                            try
                            {
                                // A result made only of letters is discarded for the original
                                // text. A byte 255 with format "X" becomes "ff" under the
                                // lowercased format, so "255" is returned.
                                var result = intValue.ToString((format ?? string.Empty).ToLower(), cultureInfo);
                                if (Regex.IsMatch(result, @"^[a-zA-Z]+$"))
                                {
                                    return val;
                                }
                                else
                                {
                                    return result;
                                }
                            }
                            catch (Exception ex)
                            {
                                // In case of over flow exception while using large values
                                ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "formatted text", ex, "GetFormattedText", "ExpressionEngine");
                                return "#Error";
                            }
                        }
                        else if (double.TryParse(val, out doubleValue))
                        {
                            try
                            {
                                var result = doubleValue.ToString((format ?? string.Empty).ToLower(), cultureInfo);
                                if (Regex.IsMatch(result, @"^[a-zA-Z]+$"))
                                {
                                    return val;
                                }
                                else
                                {
                                    return result;
                                }
                            }
                            catch (Exception ex)
                            {
                                // In case of over flow exception while using large values
                                ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "formatted text", ex, "GetFormattedText", "ExpressionEngine");
                                return "#Error";
                            }
                        }
                        else if (DateTime.TryParse(val, out dateTime) && val.Equals(dateTime.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            // Only text that round-trips through DateTime.ToString exactly,
                            // ignoring case, is treated as a date, so a partial date string is
                            // left to the fallback below.
                            try
                            {
                                return dateTime.ToString(format, cultureInfo);
                            }
                            catch (Exception ex)
                            {
                                // In case of over flow exception while using large values
                                ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "dateTime", ex, "GetFormattedText", "ExpressionEngine");
                                return val;
                            }
                        }
                    }
                }
            }

            // Fallback: null becomes an empty string and most values use ToString. A double equal
            // to zero prints "0", which also covers negative zero.
            if (value == null)
            {
                return string.Empty;
            }
            else if (!(value is double))
            {
                return value.ToString();
            }
            else
            {
                if ((double)value != 0)
                {
                    return value.ToString();
                }
                else
                {
                    return "0";
                }
            }
        }
        #endregion

        #region "Classes and Code Collection"
        /// <summary>
        /// Get code module class object based on classname.
        /// </summary>
        /// <param name="className">Custom code class name.</param>
        /// <returns>Code module class object.</returns>
        public object GetCodeModuleClassInstance(string className)
        {
            // Reads the instance with the dictionary indexer, so a name that is not in
            // CodeModuleCollection throws KeyNotFoundException.
            this.UpdateCodeModuleInstance(className);
            return this.CodeModuleCollection[className];
        }

        /// <summary>
        /// Update code module instance based on class name.
        /// </summary>
        /// <param name="className">Custom code class name.</param>
        public void UpdateCodeModuleInstance(string className)
        {
        }

        /// <summary>
        /// Dispose the code module instance object.
        /// </summary>
        internal void DisposeCodeModuleInstance()
        {
            // Drops the instance held under "Code" but keeps the key. A string stored there is
            // left as it is.
            if (this.CodeModuleCollection != null && this.CodeModuleCollection.ContainsKey("Code") && this.CodeModuleCollection["Code"] != null && !(this.CodeModuleCollection["Code"].GetType() == typeof(string)))
            {
                CodeModuleCollection["Code"] = null;
            }
        }

        /// <summary>
        /// Return the class collection for given custom class name.
        /// </summary>
        /// <param name="className">Custom code class name.</param>
        /// <returns>Returns class collection.</returns>
        public object GetClassCollectionType(string className)
        {
            // Adds the class's Type under classInfo.FullName and then reads back by className.
            // Dictionary.Add throws if that full name is already present.
            this.UpdateClassCollection(this.ClassCollection[className]);
            return this.CodeModuleCollection[className];
        }

        /// <summary>
        /// Update code class.
        /// </summary>
        public void UpdateClassCollection()
        {
            // Replaces each stored instance with a new one of the same class, matched by the
            // instance's runtime type name. Entries that hold a Type or null are skipped.
            if (this.CodeModuleCollection != null && this.CodeModuleCollection.Count > 0)
            {
                for (int i = 0; i < this.CodeModuleCollection.Count; i++)
                {
                    try
                    {
                        KeyValuePair<string, object> code = this.CodeModuleCollection.ElementAt(i);
                        if (code.Value != null && !(code.Value is Type))
                        {
                            string name = code.Value.GetType().FullName;
                            // Both code-module type names are stored under the "Code" key in
                            // ClassCollection, so they are looked up by that key.
                            if (name == "BoldReports.Processing.Internal.Code" || name == "BoldReports.Processing.Helper.Code")
                            {
                                name = "Code";
                            }

                            CodeClassInfo collection;
                            object classObject = null;
                            if (this.ClassCollection.TryGetValue(name, out collection))
                            {
                                classObject = this.GetCodeClassObj(collection);
                            }

                            // The Internal code type gets the report object assigned to its
                            // SfReportObject field before it replaces the old instance.
                            if (collection != null && collection.FullName == "BoldReports.Processing.Internal.Code")
                            {
                                classObject.GetType().GetField("SfReportObject").SetValue(classObject, this.PageModel.ReportObject);
                            }

                            if (classObject != null)
                            {
                                this.CodeModuleCollection[code.Key] = classObject;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are recorded in PageModel's exception details for each entry
                        // and are not thrown, so the remaining entries are still refreshed.
                        if (ex is ReportException)
                        {
                            this.PageModel.AddExceptionDetails(((ReportException)ex).ErrorInformation);
                        }
                        else
                        {
                            ReportException rex = ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0560", null, null, null, null, ex.Message, ex.StackTrace, ex, null, null);
                            this.PageModel.AddExceptionDetails(rex.ErrorInformation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update class collection.
        /// </summary>
        /// <param name="classInfo">Custom class code info.</param>
        public void UpdateClassCollection(CodeClassInfo classInfo)
        {
            // Dictionary.Add throws for a full name that is already registered.
            CodeModuleCollection.Add(classInfo.FullName, classInfo.Assembly.GetType(classInfo.FullName));
        }

        /// <summary>
        /// Update code class.
        /// </summary>
        /// <param name="assembly">Custom assembly object.</param>
        /// <returns>True or False informing whether assembly is have Code Module or not.</returns>
        public bool UpdateCodeClass(Assembly assembly)
        {
            // Registers every class type of the assembly in ClassCollection. Returns true when the
            // assembly holds one of the two code-module types. Exceptions from GetTypes reach the
            // caller.
            bool isAssemblyHaveCodeModule = false;
            if (assembly != null)
            {
                if (ClassCollection == null)
                {
                    ClassCollection = new Dictionary<string, CodeClassInfo>();
                }

                foreach (Type elem in assembly.GetTypes())
                {
                    if (elem.IsClass)
                    {
                        CodeClassInfo codeClassInfo = new CodeClassInfo();
                        codeClassInfo.FullName = elem.FullName;
                        codeClassInfo.Assembly = assembly;
                        string fullname = elem.FullName;
                        // Either code-module type is filed under "Code", and a later assembly
                        // replaces an earlier one.
                        if (fullname == "BoldReports.Processing.Helper.Code" || fullname == "BoldReports.Processing.Internal.Code")
                        {
                            isAssemblyHaveCodeModule = true;
                            if (ClassCollection.ContainsKey("Code"))
                            {
                                ClassCollection["Code"] = codeClassInfo;
                            }
                            else
                            {
                                ClassCollection.Add("Code", codeClassInfo);
                            }
                        }
                        else if (!ClassCollection.ContainsKey(elem.FullName)) ////custom class or another class
                        {
                            // Other classes are keyed by full name, and the first assembly that
                            // defines a name keeps it.
                            ClassCollection.Add(elem.FullName, codeClassInfo);
                        }
                    }
                }
            }

            return isAssemblyHaveCodeModule;
        }

        /// <summary>
        /// Update code class info.
        /// </summary>
        /// <param name="classInfo">Custom class code info.</param>
        /// <returns>Code class information object.</returns>
        internal object GetCodeClassObj(CodeClassInfo classInfo)
        {
            // Resolves the type from its assembly, or by Type.GetType when no assembly is
            // recorded.
            Type classObject = null;
            try
            {
                if (classInfo.Assembly != null)
                {
                    classObject = classInfo.Assembly.GetType(classInfo.FullName);
                }
                else
                {
                    classObject = Type.GetType(classInfo.FullName);
                }

                // Non-abstract types are instantiated through their parameterless constructor.
                // Abstract types, which include static classes, are returned as the Type itself.
                if (classObject != null && !classObject.IsAbstract)
                {
                    return Activator.CreateInstance(classObject);
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "class info", ex, "GetCodeClassObj", "ExpressionEngine");
            }

            // When instantiation fails, the failure is logged and the resolved Type, or null, is
            // returned instead of an instance.
            return classObject;
        }

        internal void GenerateCodeClasses()
        {
            // Checks the report against the security options first, then loads code classes from
            // PageModel.Assemblies, then loads CodeModules, then creates the instances declared in
            // Classes.
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ExpressionEngine", "GenerateCodeClasses");
            bool hasCodeModule = false;

            //// Check if the code in report definition is executable based on security options.
            CodeExecutionPolicy executionPolicy = this.PageModel?.SecurityOptions?.CodeExecutionPolicy;
            ReportDefinition report = this.PageModel?.Report;

            // The policy checks run only when both the policy and the report definition are
            // present. Without a policy, embedded code and modules are loaded without these
            // checks.
            if (executionPolicy != null && report != null)
            {
                if (!string.IsNullOrEmpty(report.Code))
                {
                    // Embedded code is refused with RE0610 when the policy disallows custom code.
                    if (!executionPolicy.AllowCustomCode)
                    {
                        throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0610", "CodeModules", null, null, null, null, null, null, null, null);
                    }

                    if (executionPolicy.BlockedNamespaces != null && executionPolicy.BlockedNamespaces.Count > 0)
                    {
                        string diableclasslist = "";
                        bool isEnable = true;
                        foreach (string item in executionPolicy.BlockedNamespaces)
                        {
                            // A blocked namespace is found by a case-insensitive substring search
                            // of the embedded code. Every hit is listed as "\"name\"," in the
                            // RE0608 message.
                            if (!string.IsNullOrEmpty(item) && report.Code.ToLower().Contains(item.ToLower()))
                            {
                                diableclasslist += "\"" + item + "\",";
                                isEnable = false;
                            }
                        }

                        if (!isEnable)
                        {
                            throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0608", "CodeModules", diableclasslist, null, null, null, null, null, null, null);
                        }
                    }
                }

                // Referenced assemblies are refused with RE0609 unless custom assemblies are
                // allowed. An empty allowed list places no further limit on module names.
                if (report.CodeModules != null && report.CodeModules.Count > 0)
                {
                    if (!executionPolicy.AllowCustomAssembly)
                    {
                        throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0609", "CodeModules", null, null, null, null, null, null, null, null);
                    }

                    if (executionPolicy.AllowedAssemblies != null && executionPolicy.AllowedAssemblies.Count > 0)
                    {
                        string disableAssemblyNames = "";
                        bool isEnable = true;

                        foreach (CodeModule codeModule in report.CodeModules)
                        {
                            string valuestr = codeModule?.Value?.ToString().ToLower();
                            if(valuestr != null)
                            {
                                // The lowercased simple name of each rejected module is collected,
                                // and all of them are reported together with RE0611.
                                if (!IsAllowedAssembly(codeModule.Value.ToString(), executionPolicy.AllowedAssemblies))
                                {
                                    disableAssemblyNames += valuestr.Split(',')[0].Trim() + ",";
                                    isEnable = false;
                                }
                            }
                        }

                        if (!isEnable)
                        {
                            throw ReportUtil.UpdateException(this.PageModel.CommonProperties, "RE0611", "CodeModules", disableAssemblyNames, null, null, null, null, null, null, null);
                        }
                    }
                }
            }

            // Assemblies supplied through the page model are scanned first. If one holds a
            // code-module type, the "Code" instance is created right away.
            if (this.PageModel.Assemblies != null && this.PageModel.Assemblies.Count > 0)
            {
                foreach (Assembly assembly in this.PageModel.Assemblies)
                {
                    if (UpdateCodeClass(assembly))
                    {
                        hasCodeModule = true;
                    }
                }
            }

            if (hasCodeModule)
            {
                this.GetCodeModuleCollection();
            }

            if (this.PageModel.Report != null && this.PageModel.Report.CodeModules != null && this.PageModel.Report.CodeModules.Count > 0)
            {
                foreach (CodeModule codeModule in this.PageModel.Report.CodeModules)
                {
                    try
                    {
                        // Each module is loaded by its assembly name. A load or scan failure is
                        // logged and the next module is still processed.
                        if (UpdateCodeClass(Assembly.Load(codeModule.Value)))
                        {
                            hasCodeModule = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "codeModules", exc, "GenerateCodeClasses", "ExpressionEngine");
                    }
                }
            }

            if (this.PageModel.Report != null && this.PageModel.Report.Classes != null && this.PageModel.Report.Classes.Count > 0)
            {
                // Add instance of classes to code collection.
                foreach (Class item in this.PageModel.Report.Classes)
                {
                    if (this.CodeModuleCollection == null)
                    {
                        this.CodeModuleCollection = new Dictionary<string, object>();
                    }

                    string instanceName = item.InstanceName;
                    try
                    {
                        if (ClassCollection != null && ClassCollection.ContainsKey(item.ClassName))
                        {
                            CodeClassInfo cinfo = ClassCollection[item.ClassName];
                            // Each declared class gets an instance stored under its InstanceName.
                            // A repeated instance name makes Add throw, which is logged. An
                            // unknown ClassName is skipped.
                            this.CodeModuleCollection.Add(instanceName, this.GetCodeClassObj(cinfo));
                        }
                    }
                    catch (Exception exc)
                    {
                        ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "codeModules", exc, "GenerateCodeClasses", "ExpressionEngine");
                    }
                }
            }
            else
            {
                // When no classes are declared, the "Code" instance is created again so that a
                // code module found among CodeModules is also instantiated.
                if (hasCodeModule)
                {
                    this.GetCodeModuleCollection();
                }
                else
                {
                    // Without a code module, an empty collection is still created when classes
                    // were registered, so later lookups find a dictionary.
                    if (this.ClassCollection != null && this.ClassCollection.Count > 0 && this.CodeModuleCollection == null)
                    {
                        this.CodeModuleCollection = new Dictionary<string, object>();
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether an assembly display name is on the allowed list. A name that cannot be
        /// parsed is rejected.
        /// </summary>
        private static bool IsAllowedAssembly(string moduleName, IEnumerable<string> allowedAssemblies)
        {
            AssemblyName requested;
            try
            {
                requested = new AssemblyName(moduleName.Trim());
            }
            catch (Exception)
            {
                return false;
            }

            foreach (string allowed in allowedAssemblies)
            {
                // Blank or unparsable allowed entries are skipped instead of failing the check.
                if (string.IsNullOrWhiteSpace(allowed))
                {
                    continue;
                }

                AssemblyName permitted;
                try
                {
                    permitted = new AssemblyName(allowed.Trim());
                }
                catch (Exception)
                {
                    continue;
                }

                // Simple names are compared case-insensitively. Culture is not compared.
                if (!string.Equals(requested.Name, permitted.Name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (permitted.Version != null && !Equals(permitted.Version, requested.Version))
                {
                    continue;
                }

                // A public key token in the allowed entry must match byte for byte. A requested
                // name without a token is compared as an empty array and so does not match.
                byte[] token = permitted.GetPublicKeyToken();
                if (token != null && token.Length > 0 && !token.SequenceEqual(requested.GetPublicKeyToken() ?? new byte[0]))
                {
                    continue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates or replaces the instance stored under "Code" from the class registered under
        /// that key.
        /// </summary>
        internal void GetCodeModuleCollection()
        {
            if (this.CodeModuleCollection == null)
            {
                this.CodeModuleCollection = new Dictionary<string, object>();
            }

            try
            {
                // Nothing happens when no code-module type was registered. If ClassCollection is
                // null, the exception is caught and logged below.
                if (ClassCollection.ContainsKey("Code"))
                {
                    var dllElement = this.ClassCollection["Code"];
                    var codeObj = this.GetCodeClassObj(dllElement);
                    // The Internal code type receives the report object through its SfReportObject
                    // field before it is stored.
                    if (dllElement.FullName == "BoldReports.Processing.Internal.Code")
                    {
                        codeObj.GetType().GetField("SfReportObject").SetValue(codeObj, this.PageModel.ReportObject);
                    }

                    if (CodeModuleCollection.ContainsKey("Code"))
                    {
                        CodeModuleCollection["Code"] = codeObj;
                    }
                    else
                    {
                        CodeModuleCollection.Add("Code", codeObj);
                    }
                }
            }
            catch (Exception exc)
            {
                ReportUtil.LogUnknownException(this.PageModel.CommonProperties, "RE0584", "codeModules", exc, "GetCodeModuleCollection", "ExpressionEngine");
            }
        }
        #endregion

        #region "Function Collection"

        /// <summary>
        /// Evaluates each ExpressionEval argument in order and returns their values. A null input
        /// returns null.
        /// </summary>
        internal object[] GetFunctionParameterValue(object[] p)
        {
            List<object> pvalues = null;
            object[] fnValues = null;
            if (p != null)
            {
                pvalues = new List<object>();
                for (int i = 0; i < p.Length; i++)
                {
                    // Arguments that are not ExpressionEval are left out, so [eval, "x", eval]
                    // gives two values and later positions shift.
                    if (p[i] is ExpressionEval)
                    {
                        pvalues.Add(((ExpressionEval)p[i]).Evaluate());
                    }
                }

                fnValues = pvalues.ToArray();
                pvalues.Clear();
            }

            return fnValues;
        }
        #endregion
        #endregion
        #endregion
    }
}
