/*
 * Computes dataset-level field values. Summary fields are folded over every row first. Their
 * results are published to the expression engine, so the scope fields, evaluated afterwards with
 * no current row, can use them. Miscellaneous fields then take a second pass over the rows. All
 * results come back as ReportFieldValue objects, or null when there are no rows, and the engine's
 * published field values are reset before returning.
 */
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Aggregation engine which used to create the report field values.
    /// </summary>
    [JsonObject]
    internal class ReportingAggEngine : ReportingAggEngineBase
    {
        #region Public Properties

        /// <summary>
        /// Dataset group information.
        /// </summary>
        [JsonProperty]
        public DataSetGroupInfo GroupInfo { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Create the report field values.
        /// </summary>
        public List<ReportFieldValue> PopulateValue()
        {
            // When miscellaneous fields exist this list is enumerated twice, so the source must
            // allow repeated enumeration.
            IEnumerable dataSourceEnu = this.DataSourceList;
            this.IsEmptyDataSource = true;
            List<ReportingEngineFieldValue> dataSetFieldValues = new List<ReportingEngineFieldValue>();
            List<ReportingEngineFieldValue> scopeFieldValues = new List<ReportingEngineFieldValue>();

            // Intialization
            if (this.GroupInfo != null)
            {
                if (this.GroupInfo.SummaryFields != null)
                {
                    foreach (DataField field in this.GroupInfo.SummaryFields)
                    {
                        dataSetFieldValues.Add(new ReportingEngineFieldValue() { Field = field, Summary = field.GetSummaryInstance() });
                    }
                }
                if (this.GroupInfo.ScopeFields != null)
                {
                    foreach (DataField field in this.GroupInfo.ScopeFields)
                    {
                        scopeFieldValues.Add(new ReportingEngineFieldValue() { Field = field, Summary = field.GetSummaryInstance() });
                    }
                }

                // These summaries are appended to the expression engine's shared
                // MiscellaneousValues on every call, even when the data turns out to be empty.
                if (this.GroupInfo.NonMiscellaneousFields != null)
                {
                    foreach (DataField field in this.GroupInfo.NonMiscellaneousFields)
                    {
                        this.Model.ExpressionEngine.MiscellaneousValues.Add(new ReportingEngineFieldValue() { Field = field, Summary = field.GetSummaryInstance() });
                    }
                }
            }

            if (dataSourceEnu != null)
            {
                foreach (object o in dataSourceEnu)
                {
                    if (this.IsEmptyDataSource == true)
                    {
                        this.IsEmptyDataSource = false;
                    }

                    // Each row becomes the engine's current data before the summary expressions
                    // are evaluated.
                    this.Model.ExpressionEngine.Data = o;

                    foreach (ReportingEngineFieldValue fieldValue in dataSetFieldValues)
                    {
                        object value = this.Model.GetEvalExpression(fieldValue.Field.Expression);
                        fieldValue.Summary.Combine(value);
                    }
                }

                List<ReportFieldValue> fieldValues = new List<ReportFieldValue>();
                // A null or empty source falls through to return null, and no field values are
                // published.
                if (!this.IsEmptyDataSource)
                {
                    // The current row is cleared before summary results are published and scope
                    // expressions are evaluated.
                    this.Model.ExpressionEngine.Data = null;
                    // This code to update the dataset field values in expression engine.
                    foreach (ReportingEngineFieldValue fieldValue in dataSetFieldValues)
                    {
                        object value = fieldValue.Summary.GetResult();
                        ReportFieldValue reportFieldValue = new ReportFieldValue();
                        reportFieldValue.Field = fieldValue.Field;
                        reportFieldValue.Value = value;
                        fieldValues.Add(reportFieldValue);
                        // Publishing each result by field name, before the scope loop runs, lets
                        // scope expressions refer to summary fields.
                        this.Model.ExpressionEngine.AddFieldValue(fieldValue.Field.Name, value);
                    }
                    foreach (ReportingEngineFieldValue fieldValue in scopeFieldValues)
                    {
                        object value = this.Model.GetEvalExpression(fieldValue.Field.Expression);
                        ReportFieldValue reportFieldValue = new ReportFieldValue();
                        reportFieldValue.Field = fieldValue.Field;
                        reportFieldValue.Value = value;
                        fieldValues.Add(reportFieldValue);
                        fieldValue.Summary.Combine(value);
                        this.Model.ExpressionEngine.AddFieldValue(fieldValue.Field.Name, value);
                    }

                    List<DataField> MiscellaneousFields = null;
                    if (this.GroupInfo != null)
                    {
                        MiscellaneousFields = this.GroupInfo.MiscellaneousFields;
                    }
                    if (MiscellaneousFields != null && MiscellaneousFields.Count > 0)
                    {
                        // Second pass over the rows for miscellaneous fields; each field's summary
                        // is taken from the expression engine the first time the field is met.
                        foreach (object o in dataSourceEnu)
                        {
                            this.Model.ExpressionEngine.Data = o;
                            foreach (DataField field in MiscellaneousFields)
                            {
                                try
                                {
                                    if (field.SummaryInstance == null) field.SummaryInstance = this.Model.ExpressionEngine.GetMiscellaneousField(field).Summary;
                                    object value = this.Model.GetEvalExpression(field.Expression);
                                    field.SummaryInstance.Combine(value);
                                }
                                catch (Exception ex)
                                {
                                    // A failure is logged, and only that field is skipped for that
                                    // row.
                                    ReportUtil.LogUnknownException(this.Model?.CommonProperties, "RE0584", "report field", ex, "PopulateValue", nameof(ReportingAggEngine));
                                }
                            }

                        }

                        foreach (DataField field in MiscellaneousFields)
                        {
                            ReportFieldValue fieldValue = new ReportFieldValue();
                            fieldValue.Field = field;
                            fieldValue.Value = field.SummaryInstance.GetResult();
                            // The summary is cleared after its result is read, so the next call
                            // fetches it again from the expression engine.
                            field.SummaryInstance = null;
                            fieldValues.Add(fieldValue);
                        }
                    }

                    // Result order is summary fields, then scope fields, then miscellaneous
                    // fields.
                    this.Model.ExpressionEngine.ResetFieldValue();
                    this.Model.ExpressionEngine.Data = null;
                    dataSetFieldValues.Clear();
                    scopeFieldValues.Clear();
                    return fieldValues;
                }
            }

            return null;

        }


        /// <summary>
        /// Dispose engine
        /// </summary>
        public override void DisposeEngine()
        {
            // Drops the model reference before the base clears the data and type state.
            this.Model = null;
            base.DisposeEngine();
        }

        #endregion
    }
}
