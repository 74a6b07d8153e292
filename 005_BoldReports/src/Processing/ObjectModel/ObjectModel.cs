/*
 * Wraps a shared ExpressionEngine so report expressions can read fields, parameters and report
 * items by name. Fields resolves a name to a DOM field, cached on a FieldExpression when one is
 * present, and then GetFieldValue searches the row data, stored field values, group summaries and
 * temporary expression values, in that order. Parameters copies its Expression onto the engine
 * before every lookup, so the engine state changes with each read. Each wrapper's Dispose drops
 * its engine reference, and any later lookup through that wrapper then fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using BoldReports.Windows;
using BoldReports.RDL.Internal;
using BoldReports.RDL.DOM;
using DataField = BoldReports.RDL.Internal.DataField;
using Report = BoldReports.RDL.DOM.Report;
using BoldReports.RDL.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Dynamic;

namespace BoldReports.Processing.ObjectModel
{
    /// <summary>
    /// Fields contains data of the DataSet
    /// </summary>
    public class Fields : IReportDispose, IDisposable
    {
        #region FieldProperties

        ExpressionEngine expressionEngine;

        /// <summary>
        /// Optional per-call cache of the resolved DOM field. GetValue clears it after one use.
        /// </summary>
        FieldExpression fieldExpression;

        /// <summary>
        /// Set by GetValue or the indexer just before GetFieldValue runs, and read by GetFieldValue
        /// to choose its first lookup path.
        /// </summary>
        internal BoldReports.RDL.DOM.Field DomField { get; set; }

        #endregion

        #region Constructor

        internal Fields(ExpressionEngine expressionEngine, FieldExpression fieldExpression)
        {
            this.expressionEngine = expressionEngine;
            this.fieldExpression = fieldExpression;
        }

        internal object GetValue(string fieldName)
        {
            // Names starting with "SfTempExp" skip DOM resolution and leave DomField unchanged.
            // GetFieldValue resolves them from the expression-value lists instead.
            if (!string.IsNullOrEmpty(fieldName) && !fieldName.StartsWith("SfTempExp"))
            {
                if (fieldExpression != null && fieldExpression.DomField == null)
                {
                    // The first call caches the resolved DOM field on the FieldExpression, so the
                    // next branch can reuse it.
                    fieldExpression.DomField = expressionEngine.GetDOMDataField(fieldName);
                }
                if (fieldExpression != null && fieldExpression.DomField != null)
                {
                    DomField = fieldExpression.DomField;
                }
                else
                {
                    DomField = expressionEngine.GetDOMDataField(fieldName);
                }
            }
            // After this, later calls on the same Fields resolve through the engine on every call.
            fieldExpression = null;
            return GetFieldValue(fieldName);
        }

        #endregion

        #region Indexer

        /// <summary>
        /// Gets the field value by using field name as user given
        /// </summary>
        public Field this[string key]
        {
            get
            {
                // The indexer always resolves afresh and ignores any FieldExpression. If the name
                // has no DOM field, it returns a missing field without trying the other sources.
                DomField = expressionEngine.GetDOMDataField(key);
                if (DomField == null)
                {
                    return new Field() { Value = null, IsMissing = true };
                }
                return GetFieldValue(key);
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Tries each source in turn. The local isFieldMissing is set to true once a source
        /// supplies the value, and that stops every later source. IsMissing is its negation.
        /// </summary>
        internal Field GetFieldValue(string fieldName)
        {
            Field field = new Field();
            bool isFieldMissing = false;
            if (expressionEngine.Data != null && DomField != null)
            {
                // The engine reports through the out flag whether it supplied a value. Only then
                // is the value taken.
                object value = expressionEngine.GetDataValue(DomField, out isFieldMissing);
                if (isFieldMissing)
                {
                        field.Value = value;
                }
            }
            else if (expressionEngine.Data != null && !string.IsNullOrEmpty(fieldName) && !fieldName.StartsWith("SfTempExp"))
            {
                object value = null;
                if (expressionEngine.Data is ReportData)
                {
                    try
					{
                        if (((ReportData)expressionEngine.Data).HashTable !=  null)
                        {
                            value = ((ReportData)expressionEngine.Data).HashTable[fieldName];
                        }
                        else
                        {
                            value = ((ReportData)expressionEngine.Data).Data[fieldName];
                        }
                    // A null lookup result is raised as RE0326. The catch below wraps this, or any
                    // indexer error, as a new RE0326 carrying the inner exception.
                    if (value == null)
                                throw ReportUtil.UpdateException(expressionEngine.PageModel.CommonProperties, "RE0326", fieldName); 
                    }
					catch (Exception ex)
					{
                        // RE0326 - You have specified a field {0} that can't be located in the underlying dataset.
                        throw ReportUtil.UpdateException(expressionEngine.PageModel.CommonProperties, "RE0326", fieldName, null, null, null, null, null, ex); 
                    }
				}
            }
            if (!isFieldMissing && expressionEngine.FieldValues != null && expressionEngine.FieldValues.Count > 0
                && expressionEngine.FieldValues.Keys.Contains(fieldName))
            {
                isFieldMissing = true;
                field.Value = expressionEngine.FieldValues[fieldName];
            }
            if (!isFieldMissing && expressionEngine.ExpressionFieldValues != null && expressionEngine.ExpressionFieldValues.Count > 0)
            {
                // There is no break, so when several entries share the name, the last one wins.
                for (int i = 0; i < expressionEngine.ExpressionFieldValues.Count; i++)
                {
                    ReportFieldValue reportFieldValue = expressionEngine.ExpressionFieldValues[i] as ReportFieldValue;
                    if ((reportFieldValue).Field.Name == fieldName)
                    {
                        isFieldMissing = true;
                        // A group value is replaced by a fresh summary. The summary is built from
                        // the field's summary instance and fed the re-evaluated field expression,
                        // so it reflects the current scope.
                        if (reportFieldValue.Value != null && reportFieldValue.Value is GroupValueInfo)
                        {
                            DataField dataField = reportFieldValue.Field as DataField;
                            ReportingEngineFieldValue fieldValue = new ReportingEngineFieldValue { Field = dataField, Summary = dataField.GetSummaryInstance() };
                            object value = expressionEngine.GetEvalExpression(reportFieldValue.Field.Expression);
                            if (value is ReportFieldValue)
                                value = (value as ReportFieldValue).Value;
                            fieldValue.Summary.Combine(value);
                            reportFieldValue.Value = fieldValue.Summary.GetResult();
                        }
                        field.Value = reportFieldValue.Value;
                    }
                }
            }
            // Batch processing of tablix children maps temp names through TempFieldNames to keys
            // of the row HashTable instead of scanning ExpressionValues.
            if (!isFieldMissing && fieldName.StartsWith("SfTempExp") && expressionEngine.ExpressionValues != null
                && expressionEngine.PageModel.PerformanceSetting != null && expressionEngine.PageModel.PerformanceSetting.ProcessingEngine == ProcessingMode.Batch
                && expressionEngine.ReportItemModel.IsTablixChild)
            {
                Dictionary<string, string> tempFieldValues = expressionEngine.TempFieldNames;
                List<string> detailFields = expressionEngine.DetailRowFields;
                Hashtable reportRow = ((expressionEngine.Data as ReportData)?.HashTable);
                if (tempFieldValues != null && tempFieldValues.ContainsKey(fieldName) && reportRow != null)
                {
                    string tempfieldValue = tempFieldValues[fieldName];
                    // Non-detail temp fields use the mapped name directly as the row key.
                    if (!detailFields.Contains(fieldName))
                    {
                        if (reportRow.ContainsKey(tempfieldValue))
                        {
                            isFieldMissing = true;
                            field.Value = reportRow[tempfieldValue];
                        }
                    }
                    else if (tempfieldValue != null)
                    {
                        // Detail temp fields use the segment after the first underscore. For
                        // example, "Sum_Sales" reads the row key "Sales", and "Sum_Sales_Total"
                        // also reads "Sales".
                        string[] tempName = tempfieldValue.ToString().Split('_');
                        if (tempName.Length > 1 && reportRow.ContainsKey(tempName[1]))
                        {
                            isFieldMissing = true;
                            field.Value = reportRow[tempName[1]];
                        }
                    }
                }
            }
            else
            if (!isFieldMissing && fieldName.StartsWith("SfTempExp") && expressionEngine.ExpressionValues != null)
            {
                // As above, every match is assigned, so the last matching entry wins.
                foreach (ReportFieldValue reportFieldValue in expressionEngine.ExpressionValues)
                {
                    if (((reportFieldValue as ReportFieldValue).Field).Name == fieldName)
                    {
                        isFieldMissing = true;
                        field.Value = reportFieldValue.Value;
                    }
                }
            }
            field.IsMissing = !isFieldMissing;
            return field;
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            expressionEngine = null;
            fieldExpression = null;
        }

        #endregion
    }

    public class Field
    {
        /// <summary>
        /// The constructor is internal, so Field instances, and values set through the internal
        /// setters, come only from this assembly.
        /// </summary>
        internal Field()
        {
        }

        /// <summary>
        /// Gets the field value
        /// </summary>
        public object Value { get; internal set; }

        /// <summary>
        /// Gets the field status
        /// </summary>
        public bool IsMissing { get; internal set; }
    }

    public class Parameters
    {
        #region Properties

        /// <summary>
        /// Gets or sets whether to Expression
        /// </summary>
        public string Expression;

        ExpressionEngine expressionEngine;

        #endregion

        #region Constructor

        [JsonConstructorAttribute]
        internal Parameters(ExpressionEngine expressionEngine)
        {
            this.expressionEngine = expressionEngine;
        }

        #endregion

        #region Method Implementation

        internal Parameter GetValue(string parameterName)
        {
            // This sets shared engine state. Every parameter read overwrites the engine's
            // Expression with this object's Expression.
            expressionEngine.Expression = this.Expression;
            return expressionEngine.GetParameterPlaceHolderValue(parameterName);
        }
        
        #endregion

        #region indexer

        public Parameter this[string key]
        {
            get
            {
                return this.GetValue(key);
            }
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            expressionEngine = null;
        }

        #endregion
    }

    public class Parameter
    {
        internal Parameter()
        {
        }

        /// <summary>
        /// Gets the parameter value
        /// </summary>
        public object Value { get; internal set; }

        /// <summary>
        /// Gets the parameter label
        /// </summary>
        public object Label { get; internal set; }

        /// <summary>
        /// Gets the parameter Count
        /// </summary>
        public int Count { get; internal set; }

        /// <summary>
        /// Gets the parameter status
        /// </summary>
        public bool IsMultiValue { get; internal set; }


        /// <summary>
        /// Gets whether the parameter is Display Time or not
        /// </summary>
        public bool IsDisplayTime { get; internal set; }


        /// <summary>
        /// Gets the parameter operator
        /// </summary>
        public string Operator { get; internal set; }

        public string DataType { get; internal set; }

        public ElementType ElementType { get; internal set; }

        /// <summary>
        /// A list value is indexed directly, and an out-of-range index throws. A single value
        /// ignores the index unless IsMultiValue is set. A multi-value parameter whose Value is not
        /// an IList&lt;object&gt; gives null. For example, Value 5 with IsMultiValue false returns
        /// 5 for any index.
        /// </summary>
        public object GetValue(int index)
        {
            if (this.Value is IList<object>)
            {
                return (this.Value as IList<object>)[index];
            }
            else if (!IsMultiValue)
            {
                return this.Value;
            }
            return null;
        }

        /// <summary>
        /// Label lookup follows the same rules as GetValue.
        /// </summary>
        public object GetLabel(int index)
        {
            if (this.Label is IList<object>)
            {
                return (this.Label as IList<object>)[index];
            }
            else if (!IsMultiValue)
            {
                return this.Label;
            }
            return null;
        }
    }

    public class ReportItems
    {
        #region Declaration

        ExpressionEngine expressionEngine;
        #endregion

        #region Constructor

        [JsonConstructorAttribute]
        internal ReportItems(ExpressionEngine expressionEngine)
        {
            this.expressionEngine = expressionEngine;
        }


        #endregion

        #region Indexer Implementation

        public ReportItem this[string key]
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// After this, the engine reference is null.
        /// </summary>
        public void Dispose()
        {
            expressionEngine = null;
        }
        #endregion
    }

    public class ReportItem
    {
        internal ReportItem()
        {
        }

        public object Value { get; internal set; }
    }
}
