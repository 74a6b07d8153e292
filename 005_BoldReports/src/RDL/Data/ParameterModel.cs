using System;
using BoldReports.RDL.DOM;
using System.Windows;
using System.Windows.Documents;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using BoldReports.Web;
using System.Collections;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;
using ReportParameter = BoldReports.RDL.DOM.ReportParameter;


namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Holds both the parsed parameter expressions and their evaluated values. The [JsonProperty]
    /// members are the state carried when the object is serialized. Model, inherited from the base
    /// class, is the same ReportModel used here for expression evaluation, field reads and data
    /// lookups.
    /// </summary>
    [JsonObject]
    internal class ParameterModel : ReportingAggEngineBase, System.IDisposable
    {
        /// <summary>
        /// Names of the parameters already handled in the current Evaluate pass. Evaluate creates
        /// the list at the start and clears it and sets it to null at the end. EvaluateParameter
        /// adds to it while IsInitializationUpdate is set, and UpdateReferredDataSet reads it to
        /// hold back a dataset refresh until every parameter feeding that dataset has been
        /// evaluated.
        /// </summary>
        [JsonProperty]
        public List<string> evaluatedParamaters;
        
        #region Property

        /// <summary>
        /// Set by AddReferredInfo when its ordering loop finds a parameter that can reach itself
        /// through ReferencedParameters. Parse resets it to false before anything else, so it
        /// reflects only the latest parse.
        /// </summary>
        [JsonProperty]
        internal bool HasCircularReference { get; set; }

        /// <summary>
        /// The owning report. It supplies datasets, cultures, locale settings, the expression
        /// engine and error reporting. The constructor assigns it together with the inherited
        /// Model, so the two refer to the same object.
        /// </summary>
        [JsonProperty]
        internal ReportModel ReportModel { get; set; }

        /// <summary>
        /// The RDL parameter collection taken from the report model in the constructor. Parse reads
        /// it, and Dispose clears it rather than only dropping the reference.
        /// </summary>
        [JsonProperty]
        internal ReportParameters ReportParameters { get; set; }

        /// <summary>
        /// Gets or sets the report parameter expressions.
        /// </summary>
        /// <value>The report parameter exp.</value>
        [JsonProperty]
        internal ParameterModelExpCollection ParameterInfoExp { get; set; }

        /// <summary>
        /// Gets or sets the report parameters.
        /// </summary>
        /// <value>The report parameters, which contain the resolved values based on the parameter expression.</value>
        [JsonProperty]
        internal ReportParameterInfoCollection ParametersExpVal { get; set; }

        /// <summary>
        /// Gets or sets the report parameter expressions.
        /// </summary>
        /// <value>The report parameter exp.</value>
        [JsonProperty]
        internal Dictionary<string, ParameterModelExp> ParametersExp { get; set; }

        /// <summary>
        /// True only while Evaluate walks all parameters. In this mode EvaluateParameter records
        /// each name in evaluatedParamaters, UpdateReferredDataSet waits for unevaluated inputs,
        /// and EvaluateSpecificValues recomputes defaults and available values even when they do
        /// not depend on other parameters.
        /// </summary>
        [JsonProperty]
        internal bool IsInitializationUpdate { get; set; }

        #endregion

        #region Parameter Preview

        /// <summary>
        /// Used to Inform that the report parameter are modified by the user explicitly.
        /// So that report re-evaluates the parameter UI parameter setting to fetch the updated properties from user.
        /// </summary>
        public void ResetParamater()
        {
            // The flag lives on the report model, so any code that checks it afterwards sees the
            // parameters as not yet evaluated and can pick up the changed settings.
            ReportModel.IsParameterEvaluated = false;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// A null report model leaves ReportModel, ReportParameters and Model all null, so Parse
        /// and Evaluate need an instance built with a real model.
        /// </summary>
        public ParameterModel(ReportModel reportModel)
        {
            if (reportModel != null)
            {
                this.ReportModel = reportModel;
                this.ReportParameters = reportModel.ReportParameters;
                Model = reportModel;
            }
        }

        #endregion

        #region Parameter Parsing

        /// <summary>
        /// Rebuilds all parsed state from the RDL parameters. It checks names, reads the
        /// parameter-related report custom properties, creates one ParameterModelExp per parameter
        /// in RDL order, then orders them by dependency and creates their value holders. With no
        /// parameters, the three collections stay null.
        /// </summary>
        internal void Parse()
        {
            try
            {
                ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ParameterModel", "Parse");
                // These resets come first, so a re-parse, or a parse of a report with no
                // parameters, never leaves results from an earlier call behind.
                HasCircularReference = false;
                ParameterModelExp rptParamInfo = null;
                ParameterInfoExp = null;
                ParametersExp = null;
                ParametersExpVal = null;
                // These locals come from report-level custom properties read below. A null array
                // means the property was absent or had an empty value, and the matching
                // per-parameter flag then stays false.
                bool isNullableMultiValue = false;
                string[] showOperatorParams = null;
                string[] ascParams = null;
                string[] descParams = null;
                string[] labelSortParams = null;
                string[] displayTimeParams = null;
                string[] uniqueValues = null;
                if (this.ReportParameters != null && this.ReportParameters.Count > 0)
                {
                    ParameterInfoExp = new ParameterModelExpCollection();
                    ParametersExp = new Dictionary<string, ParameterModelExp>();
                    if (this.ReportParameters != null && this.ReportParameters.Count > 0)
                    {
                        string invalidName = null;
                        // Duplicates are grouped case-insensitively, so Region and REGION count as
                        // the same name, and the first such group's key is the name reported.
                        List<string> duplicateNames = ReportParameters.GroupBy(item => item.Name, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
                        // The name checks run in this order and the first failing one throws,
                        // passing the offending parameter name to the error.
                        if (ReportUtil.IsInvalidNameLength(ReportParameters.Select(x => x.Name).ToList(), out invalidName))
                        {
                            throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0059", null, invalidName, null, "256");
                        }
                        // Throws when ReportUtil.IsCLSCompliant returns true for one of the names;
                        // the result is used exactly as returned.
                        if (ReportUtil.IsCLSCompliant(ReportParameters.Select(x => x.Name).ToList(), out invalidName))
                        {
                            throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0060", invalidName);
                        }
                        // Throws when the count returned by DuplicateNameCount differs from the
                        // number of parameters, naming the value it reports through invalidName.
                        if (ReportUtil.DuplicateNameCount(ReportParameters.Select(x=>x.Name).ToList(), out invalidName) != ReportParameters.Count)
						{
							throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0057", null, invalidName);
						}
						if (duplicateNames != null && duplicateNames.Count > 0)
						{
                            throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0058", null, duplicateNames[0]);
						}
                    }
                    if (Model.Report != null && Model.Report.CustomProperties != null)
                    {
                        // Property names are matched after ToUpper, so their casing in the RDL
                        // does not matter. A later property with the same name overwrites the
                        // array built from an earlier one. NULLABLEMULTIVALUE is switched on by
                        // any non-empty value, whatever its text.
                        foreach (CustomProperty property in Model.Report.CustomProperties)
                        {
                            if (!string.IsNullOrEmpty(property.Value))
                            {
                                if (property.Name.ToUpper() == "NULLABLEMULTIVALUE")
                                {
                                    isNullableMultiValue = true;
                                }
                                if (property.Name.ToUpper() == "UNIQUEVALUEPARAMETERS")
                                {
                                    // List values are split on commas without trimming and later
                                    // compared with exact, case-sensitive Contains. The value "A,
                                    // B" therefore yields " B", which a parameter named B does not
                                    // match.
                                    uniqueValues = property.Value.Split(',');
                                }
                                if (property.Name.ToUpper() == "ASCENDINGPARAMETERS")
                                {
                                    ascParams = property.Value.Split(',');
                                }
                                if (property.Name.ToUpper() == "DESCENDINGPARAMETERS")
                                {
                                    descParams = property.Value.Split(',');
                                }
                                if (property.Name.ToUpper() == "SHOWOPERATORPARAMETERS")
                                {
                                    showOperatorParams = property.Value.Split(',');
                                }
                                if (property.Name.ToUpper() == "DISPLAYTIMEPARAMETERS")
                                {
                                    displayTimeParams = property.Value.Split(','); 
                                }
                                if (property.Name.ToUpper() == "LABELSORTPARAMETERS")
                                {
                                    labelSortParams = property.Value.Split(',');
                                }
                            }
                        }
                    }

                    // Parameters are processed in RDL order. ParameterPosition keeps that index
                    // even after AddReferredInfo reorders ParameterInfoExp, and
                    // ValidateParameterDependencies compares those RDL positions.
                    foreach (ReportParameter rptParam in this.ReportParameters)
                    { 
                        rptParamInfo = new ParameterModelExp();
                        // Creating the RelationInfo and its four lists here lets the prompt,
                        // default and valid-value steps, and AddReferredInfo, add entries without
                        // null checks.
                        InitializeDependentInfo(rptParamInfo);
                        rptParamInfo.Name = rptParam.Name;

                        // A prompt of the form SfExp=<expression> is treated as an expression.
                        // Substring(5) drops the marker but keeps its '=', so
                        // SfExp=Parameters!Region.Value becomes =Parameters!Region.Value. The
                        // parameters it names become dependencies, and the stored prompt is the
                        // model's expression key, which EvaluateParameter evaluates.
                        if (!string.IsNullOrEmpty(rptParam.Prompt) && rptParam.Prompt.StartsWith("SfExp=") && !Model.ExpressionEngine.IsVariableExpression(rptParam.Prompt))
                        {
                            List<string> paramNames = GetParameters(rptParam.Prompt.Substring(5));
                            if (paramNames != null && paramNames.Count > 0)
                            {
                                if (rptParamInfo.RelationInfo == null)
                                {
                                    rptParamInfo.RelationInfo = new ParameterRelationInfo();
                                }
                                if (rptParamInfo.RelationInfo.DependentParameters == null)
                                {
                                    rptParamInfo.RelationInfo.DependentParameters = new List<string>();
                                }
                                foreach (string paramName in paramNames)
                                {
                                    if (!rptParamInfo.RelationInfo.DependentParameters.Contains(paramName))
                                    {
                                        rptParamInfo.RelationInfo.DependentParameters.Add(paramName);
                                    }
                                }
                            }
                            rptParamInfo.Prompt = Model.GetExpressionKey(rptParam.Prompt.Substring(5));
                        }
                        else
                        {
                            // Plain prompts, and prompts the expression engine reports as variable
                            // expressions, are stored unchanged and later evaluated as they are.
                            rptParamInfo.Prompt = rptParam.Prompt;
                        }
                        // With NULLABLEMULTIVALUE on, every multi-value parameter is made nullable
                        // on the RDL object itself. This happens before Nullable is copied below,
                        // so both the DOM and the parsed info carry the change.
                        if (rptParam.MultiValue && isNullableMultiValue)
                        {
                            rptParam.Nullable = isNullableMultiValue;
                        }
                        rptParamInfo.DataType = rptParam.DataType.ToString();
                        rptParamInfo.AllowBlank = rptParam.AllowBlank;
                        rptParamInfo.Hidden = rptParam.Hidden;
                        rptParamInfo.MultiValue = rptParam.MultiValue;
                        rptParamInfo.Nullable = rptParam.Nullable;
                        rptParamInfo.ReportParameter = rptParam;
                        // The element type comes from the data type, MultiValue and ValidValues
                        // through GetUIElementType; the operator check below may still replace it.
                        rptParamInfo.ParameterElementType = GetUIElementType(rptParam);
                        rptParamInfo.IsDisplayTime = displayTimeParams != null && displayTimeParams.Contains(rptParam.Name);
                        // IndexOf scans the collection for each parameter; the result is the RDL
                        // position used in dependency validation.
                        rptParamInfo.ParameterPosition = this.ReportParameters.IndexOf(rptParam);
                        rptParamInfo.AllowUniqueValues = uniqueValues != null && uniqueValues.Contains(rptParam.Name);
                        rptParamInfo.AllowAscSort = ascParams != null && ascParams.Contains(rptParam.Name);
                        rptParamInfo.AllowDecSort = descParams != null && descParams.Contains(rptParam.Name);
                        rptParamInfo.AllowLabelSort = labelSortParams != null && labelSortParams.Contains(rptParam.Name);
                        // SHOWOPERATORPARAMETERS entries have the form Name:operator. For a
                        // parameter named Date, the entry Date:between sets Operator to between.
                        // When several entries match, the last one read wins, because each match
                        // overwrites Operator.
                        if (showOperatorParams != null)
                        {
                            foreach (string opValue in showOperatorParams)
                            {
                                if (opValue.StartsWith(rptParam.Name + ":"))
                                {
                                    rptParamInfo.Operator = opValue.Replace(rptParam.Name + ":", "");
                                }
                            }
                        }

                        //Setting Date Time Picker when Operator is Between or Relative For Parameter.
                        if (rptParamInfo.ParameterElementType != BoldReports.Web.ElementType.DateTime)
                        {
                            // The between and relative operators need a date picker, so a
                            // parameter using either gets the DateTime element even when its data
                            // type and settings would pick another control.
                            if(rptParamInfo.Operator == "between" || rptParamInfo.Operator == "relative")
                            {
                                rptParamInfo.ParameterElementType = BoldReports.Web.ElementType.DateTime;
                            }
                        }

                        // A multi-value parameter may be nullable only when NULLABLEMULTIVALUE is
                        // on; in that case Nullable was already forced above, so this throws only
                        // for RDL that sets Nullable without the property.
                        if (rptParamInfo.MultiValue && rptParamInfo.Nullable && !isNullableMultiValue)
                        {
                            throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0065", null, rptParam.Name);
                        }

                        // Static defaults must list at least one value, and more than one only for
                        // multi-value parameters. Dataset defaults skip both checks, since their
                        // values exist only after the dataset is read during evaluation.
                        if (rptParam.DefaultValue != null)
                        {
                            if (rptParam.DefaultValue.DataSetReference == null)
                            {
                                if (rptParam.DefaultValue.Values.Count == 0)
                                {
                                    throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0063", null, rptParam.Name);
                                }
                                if (rptParam.DefaultValue.Values.Count > 1 && !rptParamInfo.MultiValue)
                                {
                                    throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0066", null, rptParam.Name);
                                }
                            }
                            // The ValueInfo must exist before ParseDefaultValues runs, because
                            // that method and ParseSpecificValues write straight into it.
                            rptParamInfo.DefaultValueInfo = new ValueInfo();
                            ParseDefaultValues(rptParam, rptParamInfo);
                        }

                        if (rptParam.ValidValues != null)
                        {
                            // An empty static list of valid values is rejected. A null
                            // ParameterValues list passes this check, and ParseValidValues then
                            // records nothing beyond the empty ValueInfo.
                            if (rptParam.ValidValues.DataSetReference == null && rptParam.ValidValues.ParameterValues != null && rptParam.ValidValues.ParameterValues.Count == 0)
                            {
                                throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0067", null, rptParam.Name);
                            }
                            rptParamInfo.AvailableValueInfo = new ValueInfo();
                            ParseValidValues(rptParam, rptParamInfo);
                        }

                        // ParametersExp is keyed by the exact, case-sensitive name. The
                        // case-insensitive duplicate check above already passed, so Add cannot
                        // collide here.
                        rptParamInfo.IsParsed = true;
                        ParametersExp.Add(rptParamInfo.Name, rptParamInfo);
                        ParameterInfoExp.Add(rptParamInfo);
                    }
                    // The order matters. AddReferredInfo needs every parameter's RelationInfo
                    // filled in, and it reorders ParameterInfoExp. AddParameterParsedInfo then
                    // creates the value holders in that new order. UpdateCustomProperties needs
                    // ParametersExp complete to find each parameter by name.
                    AddReferredInfo();

                    AddParameterParsedInfo();
                    UpdateCustomProperties();
                }
                rptParamInfo = null;
            }
            catch (Exception excep)
            {
                // Errors already raised as ReportException are rethrown unchanged; anything else
                // is wrapped, with its message and stack trace added to the details.
                if (!(excep is ReportException))
                {
                    throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0570", "parameters", "values", null, null, null, excep.Message + Environment.NewLine + excep.StackTrace,excep);
                }
                throw excep;
            }
        }

        /// <summary>
        /// Update Custom Properties related to parameter
        /// </summary>
        private void UpdateCustomProperties()
        {
            if (Model.Report != null && Model.Report.CustomProperties != null)
            {
                foreach (CustomProperty property in Model.Report.CustomProperties)
                {
                    if (!string.IsNullOrEmpty(property.Value))
                    {
                        // The pattern is case-insensitive and \w includes underscores, so the
                        // greedy name group backtracks to the last underscore.
                        // SfParam_Ship_Date_Label gives parameter Ship_Date and property Label.
                        // The pattern may match anywhere in the property name, not only at its
                        // start.
                        Regex propertyRegex = new Regex(@"(?i)SfParam_\s*(?<ParameterName>\w+)_\s*(?<ParameterProperty>\w+\s*)");
                        Match m = propertyRegex.Match(property.Name);
                        if (m.Success)
                        {
                            string parameterName = m.Groups["ParameterName"].Value;
                            string parameterProperty = m.Groups["ParameterProperty"].Value;
                            try
                            {
                                // An unknown parameter name (KeyNotFoundException from the
                                // indexer) or a repeated property key (ArgumentException from Add)
                                // is logged by the catch below. Only that property is skipped, and
                                // the loop goes on with the rest.
                                ParameterModelExp parameterModel = ParametersExp[parameterName];
                                if(parameterModel.CustomProperties == null)
                                {
                                    parameterModel.CustomProperties = new Dictionary<string, string>();
                                }
                                parameterModel.CustomProperties.Add(parameterProperty, property.Value);
                            }
                            catch (Exception ex)
                            {
                                ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0583", "parameter custom properties", ex, "UpdateCustomProperties", "ReportParameterModel");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds ParametersExpVal from the current ParameterInfoExp. Any values, labels and data
        /// rows held by the previous value holders are discarded.
        /// </summary>
        internal void ResetParamInfoData()
        {
            AddParameterParsedInfo();
        }

        /// <summary>
        /// Collects the distinct parameter names referenced by a dataset's query parameters, filter
        /// values, filter expressions and command text. It returns null when the dataset is absent
        /// or nothing in it names a parameter.
        /// </summary>
        internal List<string> GetDataSetParameters(string dataSetName)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ParameterModel", "GetDataSetParameters");
            List<string> paramList = new List<string>();
            if (ReportModel.ReportDataSets != null)
            {
                // Dataset names match with case-sensitive Equals, and the first match is used;
                // null entries in the list are skipped.
                var query = ReportModel.ReportDataSets.Where(dataset => dataset != null && dataset.Name.Equals(dataSetName));
                DataSet dataSet = query.FirstOrDefault() as DataSet;
                if (dataSet != null)
                {
                    dataSet = dataSet.Clone() as DataSet;
                    if (dataSet.Query.QueryParameters != null && dataSet.Query.QueryParameters.Count > 0)
                    {
                        List<string> parameters = GetExpressionParameters(dataSet.Query.QueryParameters);
                        foreach (string param in parameters)
                        {
                            paramList.Add(param);
                        }
                    }
                    if (dataSet.Filters != null && dataSet.Filters.Count > 0)
                    {
                        List<string> parameters = GetExpressionParameters(dataSet.Filters);
                        foreach (string param in parameters)
                        {
                            paramList.Add(param);
                        }
                    }
                    if (!string.IsNullOrEmpty(dataSet.Query.CommandText))
                    {
                        // The whole command text is handed to the expression engine, which reports
                        // any parameter references found inside it.
                        paramList.Add(dataSet.Query.CommandText);
                    }
                }
            }
            // Names that appear in several places, such as a query parameter and a filter,
            // collapse to a single entry in first-seen order.
            return GetParametersFromStringCollection(paramList);
        }

        /// <summary>
        /// Works like GetDataSetParameters but for one data source's connection string. It returns
        /// null when the source is missing, has no connect string, or the string names no
        /// parameter.
        /// </summary>
        internal List<string> GetDataSourceParameters(string dataSourceName)
        {
            List<string> paramList = new List<string>();
            if (ReportModel.ReportDataSources != null)
            {
                var query = ReportModel.ReportDataSources.Where(datasource => datasource != null && datasource.Name.Equals(dataSourceName));
                DataSource datasource = query.FirstOrDefault() as DataSource;
                if (datasource != null)
                {
                    datasource = datasource.Clone() as DataSource;
                    if (datasource.ConnectionProperties != null && !string.IsNullOrEmpty(datasource.ConnectionProperties.ConnectString))
                    {
                        paramList.Add(datasource.ConnectionProperties.ConnectString);
                    }
                }
            }
            return GetParametersFromStringCollection(paramList);
        }

        /// <summary>
        /// Returns the DataSetInfo's own DependentParameters list rather than a copy, so a caller
        /// that changes it changes the report model's data. Returns null when no dataset has that
        /// name.
        /// </summary>
        internal List<string> GetDataSetDependentParameters(string dataSetName)
        {
            DataSetInfo dataSetInfo = this.ReportModel.DataSetDetails.Where(dsetDet => dsetDet != null && dsetDet.Name.Equals(dataSetName)).FirstOrDefault();
            if (dataSetInfo != null)
            {
                return dataSetInfo.DependentParameters;
            }
            return null;
        }

        /// <summary>
        /// Parse the Default Values of the report parameter and update accordingly to rptParamExp.
        /// </summary>
        /// <param name="reportParameter">Report parameter from the RDL.</param>
        /// <param name="rptParamExp">Report parameter expression information</param>
        private void ParseDefaultValues(ReportParameter reportParameter, ParameterModelExp rptParamExp)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ParameterModel", "ParseDefaultValues");
            // A dataset default must name a dataset known to DataSetDetails. An empty
            // DataSetDetails list always fails this check, because the lookup then yields null.
            if (reportParameter.DefaultValue.DataSetReference != null)
            {
                if ((this.ReportModel.DataSetDetails.Count > 0 ? this.ReportModel.DataSetDetails.Find(x => x.Name == reportParameter.DefaultValue.DataSetReference.DataSetName) : null) == null)
                {
                    throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0068", null, reportParameter.Name, null, reportParameter.DefaultValue.DataSetReference.DataSetName);
                }
                // Dataset defaults record only the dataset and value field here; the actual values
                // are read at evaluation time by EvaluateDatasetValues and ValidateValues.
                ParseDatasetDependentValues(reportParameter, rptParamExp, true);
            }
            else if (reportParameter.DefaultValue.Values != null && reportParameter.DefaultValue.Values.Count > 0)
            {
                // A static default with zero values was already rejected in Parse, so this branch
                // receives every remaining static case.
                ParseSpecificValues(reportParameter, rptParamExp, true);
            }
        }
        /// <summary>
        /// Parse the Valid Values of the report parameter and update accordingly to rptParamExp.
        /// </summary>
        /// <param name="reportParameter">Report parameter from the RDL.</param>
        /// <param name="rptParamExp">Report parameter expression information</param>
        private void ParseValidValues(ReportParameter reportParameter, ParameterModelExp rptParamExp)
        {
            // Mirrors ParseDefaultValues for available values, except that no check is made here
            // that the referenced dataset exists.
            if (reportParameter.ValidValues.DataSetReference != null)
            {
                ParseDatasetDependentValues(reportParameter, rptParamExp, false);
            }
            else if (reportParameter.ValidValues.ParameterValues != null && reportParameter.ValidValues.ParameterValues.Count > 0)
            {
                ParseSpecificValues(reportParameter, rptParamExp, false);
            }
        }

        /// <summary>
        /// Parse the Specific Values(Static Values/RDL Styles Values/Parameter Based on Parameter/Aggregates) for Default Values or Valid Values 
        /// of the Report Parameter and update accordingly to rptParamExp.
        /// </summary>
        /// <param name="reportParameter">Report parameter from the RDL</param>
        /// <param name="rptParamExp">Report parameter Expression information</param>
        /// <param name="isDefault">Identifies the whether the value is a default value(true)/ available value(false)</param>
        private void ParseSpecificValues(ReportParameter reportParameter, ParameterModelExp rptParamExp, bool isDefault)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ParameterModel", "ParseSpecificValues");
            // The data type text, for example Integer or Float, decides how GetExpressionKey
            // normalises literal values.
            string dataType = reportParameter.DataType.ToString();
            if (isDefault)
            {
                rptParamExp.DefaultValueInfo.Values = new List<string>();
                List<string> parameters = new List<string>();
                foreach (string param in reportParameter.DefaultValue.Values)
                {
                    // Each raw value is registered with AddCustomAttributeName, the attribute
                    // values are refreshed, and UpdateCustomAttributeValue returns the substituted
                    // text. That text, not the raw RDL value, is what gets validated and stored.
                    this.ReportModel.ExpressionEngine.AddCustomAttributeName(param);
                    this.ReportModel.GetAttributeValues();
                    string paramValue = this.ReportModel.ExpressionEngine.UpdateCustomAttributeValue(param);
                    // A null result is allowed only for nullable parameters, and a non-null empty
                    // string only when AllowBlank is set; either failure throws with the parameter
                    // name and the setting involved.
                    if (paramValue == null && !reportParameter.Nullable)
                    {
                        throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0077", null,reportParameter.Name, "AllowNull", "DefaultValue");
                    }
                    if (paramValue != null && string.IsNullOrEmpty(paramValue) && !reportParameter.AllowBlank)
                    {
                        throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0077", null,reportParameter.Name, "AllowBlank", "DefaultValue");
                    }
                    // Each stored entry is either an expression key, for text starting with '=',
                    // or a culture-normalised literal; EvaluateSpecificValues later evaluates
                    // these entries through GetParameterValuesAsString.
                    rptParamExp.DefaultValueInfo.Values.Add(GetExpressionKey(reportParameter.Name, dataType, paramValue, ParameterValueType.DefaultValue));
                    // Parameter names are looked for in the substituted text, not in the stored
                    // key, and collected without duplicates across all default values.
                    List<string> paramNames = GetParameters(paramValue);
                    if (paramNames != null)
                    {
                        foreach (string parameterName in paramNames)
                        {
                            if (!parameters.Contains(parameterName))
                            {
                                parameters.Add(parameterName);
                            }
                        }
                    }
                }
                // Any reference marks the default as parameter-dependent, so
                // EvaluateSpecificValues recomputes it whenever parents change. Each referenced
                // parent is also added once to the relation's dependencies.
                if (parameters != null && parameters.Count > 0)
                {
                    rptParamExp.DefaultValueInfo.IsParamameterDependent = true;
                    rptParamExp.DefaultValueInfo.Parameters = parameters.ToList();
                    foreach (string parameterName in parameters)
                    {
                        if (!rptParamExp.RelationInfo.DependentParameters.Contains(parameterName))
                        {
                            rptParamExp.RelationInfo.DependentParameters.Add(parameterName);
                        }
                    }
                }
                parameters = null;
            }
            else
            {
                // Values and labels are added per pair, so the two lists stay aligned by index for
                // the label step in EvaluateSpecificValues.
                rptParamExp.AvailableValueInfo.Values = new List<string>();
                rptParamExp.AvailableValueInfo.Labels = new List<string>();
                List<string> parameters = new List<string>();
                foreach (ParameterValue param in reportParameter.ValidValues.ParameterValues)
                {
                    this.ReportModel.ExpressionEngine.AddCustomAttributeName(param.Value);
                    this.ReportModel.ExpressionEngine.AddCustomAttributeName(param.Label);
                    this.ReportModel.GetAttributeValues();
                    // The substituted text is written back into the RDL ParameterValue objects, so
                    // the DOM keeps the replaced value and label from here on.
                    param.Value = this.ReportModel.ExpressionEngine.UpdateCustomAttributeValue(param.Value);
                    param.Label = this.ReportModel.ExpressionEngine.UpdateCustomAttributeValue(param.Label);

                    // Together, these two checks accept null when either AllowBlank or Nullable is
                    // set, and accept an empty string only with AllowBlank. For example, a value
                    // of "" on a parameter that is nullable but not AllowBlank fails the second
                    // check.
                    if (string.IsNullOrEmpty(param.Value) && !reportParameter.AllowBlank && !reportParameter.Nullable)
                    {
                        throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0077", null, reportParameter.Name, "AllowBlank", "ValidValue");
                    }
                    if (param.Value != null && string.IsNullOrEmpty(param.Value) && !reportParameter.AllowBlank)
                    {
                        throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0077", null, reportParameter.Name, "AllowBlank", "ValidValue");
                    }

                    rptParamExp.AvailableValueInfo.Values.Add(GetExpressionKey(reportParameter.Name, dataType, param.Value, ParameterValueType.ValidValue));
                    rptParamExp.AvailableValueInfo.Labels.Add(GetExpressionKey(reportParameter.Name, dataType, param.Label, ParameterValueType.ValidLabel));

                    // References in the value or in the label both make the available values
                    // parameter-dependent, and both are collected without duplicates.
                    List<string> paramNames = GetParameters(param.Value);
                    if (paramNames != null)
                    {
                        foreach (string parameterName in paramNames)
                        {
                            if (!parameters.Contains(parameterName))
                            {
                                parameters.Add(parameterName);
                            }
                        }
                    }
                    paramNames = GetParameters(param.Label);
                    if (paramNames != null)
                    {
                        foreach (string parameterName in paramNames)
                        {
                            if (!parameters.Contains(parameterName))
                            {
                                parameters.Add(parameterName);
                            }
                        }
                    }
                }
                // Unlike the default branch, which stores a copy, the collected list itself
                // becomes AvailableValueInfo.Parameters. The dependency list is created here if it
                // is missing.
                if (parameters.Count > 0)
                {
                    rptParamExp.AvailableValueInfo.IsParamameterDependent = true;
                    rptParamExp.AvailableValueInfo.Parameters = parameters;
                    if (rptParamExp.RelationInfo.DependentParameters == null)
                    {
                        rptParamExp.RelationInfo.DependentParameters = new List<string>();
                    }
                    foreach (string parameterName in parameters)
                    {
                        if (!rptParamExp.RelationInfo.DependentParameters.Contains(parameterName))
                        {
                            rptParamExp.RelationInfo.DependentParameters.Add(parameterName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Values beginning with '=' after trimming are validated as parameter expressions for this
        /// name, type and value kind, then replaced by the model's expression key. Anything else,
        /// including null, goes through GetParamValue.
        /// </summary>
        private string GetExpressionKey(string paramName, string paramDataType, string paramValue, ParameterValueType paramValueType)
        {
            if (paramValue != null && paramValue.Trim().StartsWith("="))
            {
                this.ReportModel.ExpressionEngine.ValidateParameterExpression(paramValue, paramName, paramDataType, paramValueType);
                return ReportModel.GetExpressionKey(paramValue);
            }
            else
            {
                return GetParamValue(paramValue, paramDataType);
            }
        }
        /// <summary>
        /// Parse the Dataset Based Values(ValidValues/DefaultValues) for Default Values or Valid Values and update accordingly to rptParamExp.
        /// </summary>
        /// <param name="reportParameter">Report parameter from the RDL</param>
        /// <param name="rptParamExp">Report parameter Expression information</param>
        /// <param name="isDefaultValueInfo">Identifies the whether the value is a default value(true)/ available value(false)</param>
        private void ParseDatasetDependentValues(ReportParameter reportParameter, ParameterModelExp rptParamExp, bool isDefaultValueInfo)
        {
            // Only names are recorded here. The dataset is added once to DependentDatasets, which
            // AddReferredInfo uses to link the parameters that feed a dataset with those that read
            // from it.
            if (isDefaultValueInfo)
            {
                rptParamExp.DefaultValueInfo.IsDatasetDependent = true;
                rptParamExp.DefaultValueInfo.DatasetName = reportParameter.DefaultValue.DataSetReference.DataSetName;
                rptParamExp.DefaultValueInfo.ValueField = reportParameter.DefaultValue.DataSetReference.ValueField;
                if (!rptParamExp.RelationInfo.DependentDatasets.Contains(rptParamExp.DefaultValueInfo.DatasetName))
                {
                    rptParamExp.RelationInfo.DependentDatasets.Add(rptParamExp.DefaultValueInfo.DatasetName);
                }
            }
            else
            {
                // Available values also keep the label field. A null LabelField later makes
                // AddParameterReportData use each row's value as its label.
                rptParamExp.AvailableValueInfo.IsDatasetDependent = true;
                rptParamExp.AvailableValueInfo.ValueField = reportParameter.ValidValues.DataSetReference.ValueField;
                rptParamExp.AvailableValueInfo.LabelField = reportParameter.ValidValues.DataSetReference.LabelField;
                rptParamExp.AvailableValueInfo.DatasetName = reportParameter.ValidValues.DataSetReference.DataSetName;
                if (!rptParamExp.RelationInfo.DependentDatasets.Contains(rptParamExp.AvailableValueInfo.DatasetName))
                {
                    rptParamExp.RelationInfo.DependentDatasets.Add(rptParamExp.AvailableValueInfo.DatasetName);
                }
            }
        }

        /// <summary>
        /// Fills in a missing RelationInfo and any of its four lists that are null, leaving
        /// existing lists and their entries untouched.
        /// </summary>
        private void InitializeDependentInfo(ParameterModelExp rptParamExp)
        {
            if (rptParamExp.RelationInfo == null)
            {
                rptParamExp.RelationInfo = new ParameterRelationInfo();
            }
            if (rptParamExp.RelationInfo.DependentDatasets == null)
            {
                rptParamExp.RelationInfo.DependentDatasets = new List<string>();
            }
            if (rptParamExp.RelationInfo.DependentParameters == null)
            {
                rptParamExp.RelationInfo.DependentParameters = new List<string>();
            }
            if (rptParamExp.RelationInfo.ReferencedDatasets == null)
            {
                rptParamExp.RelationInfo.ReferencedDatasets = new List<string>();
            }
            if (rptParamExp.RelationInfo.ReferencedParameters == null)
            {
                rptParamExp.RelationInfo.ReferencedParameters = new List<string>();
            }
        }

        /// <summary>
        /// Normalises a literal value: it is parsed with ReportModel.Culture and re-formatted with
        /// UICulture. With Culture fr-FR and UICulture en-US, a Float "3,5" becomes "3.5". Text
        /// that fails to parse, expressions starting with '=', null, and data types other than
        /// Integer, Float and DateTime come back unchanged.
        /// </summary>
        internal string GetParamValue(string paramExpression, string dataType)
        {
            string paramValue = paramExpression;
            CultureInfo culture = this.ReportModel.Culture;
            if (paramExpression != null && !paramExpression.ToString().StartsWith("="))
            {
                switch (dataType)
                {
                    case "Integer":
                        int NumVal;
                        if (int.TryParse(paramExpression, NumberStyles.Integer, culture, out NumVal))
                        {
                            paramValue = NumVal.ToString(this.ReportModel.UICulture);
                        }

                        break;
                    case "Float":
                        double FloatVal;
                        if (double.TryParse(paramExpression, NumberStyles.Float, culture, out FloatVal))
                        {
                            paramValue = FloatVal.ToString(this.ReportModel.UICulture);
                        }
                        break;
                    // DateTime literals are parsed and formatted with the current thread culture,
                    // since neither TryParse nor ToString here is given a culture.
                    case "DateTime":
                        DateTime DateTimeVal;
                        if (DateTime.TryParse(paramExpression, out DateTimeVal))
                        {
                            paramValue = DateTimeVal.ToString();
                        }
                        break;
                }
            }
            return paramValue;
        }

        /// <summary>
        /// Validate the Parameter Dependencies whether the parameters are ordered based on cascaded relation
        /// </summary>
        /// <param name="param">Parameter whose dependencies are to be validated</param>
        internal void ValidateParameterDependencies(ParameterModelExp param)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ParameterModel", "ValidateParameterDependencies");
            // Errors are recorded on the report model rather than thrown, and the loop stops at
            // the first problem. That problem is either a dependency that is not a parameter, or a
            // dependency declared later in the RDL than the parameter that uses it.
            if (param.RelationInfo != null && param.RelationInfo.DependentParameters != null && param.RelationInfo.DependentParameters.Count > 0)
            {
                foreach (string depParam in param.RelationInfo.DependentParameters)
                {
                    ParameterModelExp evalParam = this.ParameterInfoExp.Where(paramExp => paramExp.Name.Equals(depParam)).FirstOrDefault();
                    if (evalParam == null)
                    {
                        this.ReportModel.AddExceptionDetails(ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0072", null, param.Name, null, depParam).ErrorInformation);
                        break;
                    }
                    // ParameterPosition is the RDL index. A parent at position 3 used by a child
                    // at position 1 is reported, even though AddReferredInfo has already put them
                    // in working evaluation order.
                    if (evalParam.ParameterPosition > param.ParameterPosition)
                    {
                        this.ReportModel.AddExceptionDetails(ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0130", evalParam.Name).ErrorInformation);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns every query parameter's value expression, nulls included;
        /// GetParametersFromStringCollection skips the null ones.
        /// </summary>
        private List<string> GetExpressionParameters(QueryParameters queryParameters)
        {
            List<string> expressions = new List<string>();
            foreach (QueryParameter queryParam in queryParameters)
            {
                expressions.Add(queryParam.Value);
            }
            return expressions;
        }

        /// <summary>
        /// Collects every non-empty filter value and each non-empty filter expression from the
        /// dataset's filters, in filter order.
        /// </summary>
        private List<string> GetExpressionParameters(Filters filters)
        {
            List<string> expressions = new List<string>();
            foreach (Filter filter in filters)
            {
                if (filter.FilterValues != null)
                {
                    List<string> filterValues = new List<string>();
                    for (int i = 0; i < filter.FilterValues.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(filter.FilterValues[i].Value))
                        {
                            filterValues.Add(filter.FilterValues[i].Value);
                        }
                    }
                    foreach (string expression in filterValues)
                    {
                        expressions.Add(expression);
                    }
                }
                if (!string.IsNullOrEmpty(filter.FilterExpression))
                {
                    expressions.Add(filter.FilterExpression);
                }
            }
            return expressions;
        }

        /// <summary>
        /// Null input returns null; otherwise the expression engine lists the parameter names used
        /// in the text.
        /// </summary>
        private List<string> GetParameters(string paramExpression)
        {
            if (paramExpression != null)
            {
                return this.ReportModel.ExpressionEngine.GetParameterInExpression(paramExpression);
            }
            return null;
        }

        /// <summary>
        /// Merges parameter names from many expressions without duplicates, keeping first-seen
        /// order. It returns null, not an empty list, when the input is null or no expression names
        /// a parameter, so callers have to handle null.
        /// </summary>
        private List<string> GetParametersFromStringCollection(List<string> paramExpressions)
        {
            if (paramExpressions == null)
            {
                return null;
            }
            List<string> paramNames = null;
            foreach (string paramExp in paramExpressions)
            {
                if (paramExp != null)
                {
                    List<string> paramList = this.ReportModel.ExpressionEngine.GetParameterInExpression(paramExp);
                    if (paramList != null)
                    {
                        if (paramNames == null)
                        {
                            paramNames = new List<string>();
                        }
                        foreach (string param in paramList)
                        {
                            if (!paramNames.Contains(param))
                            {
                                paramNames.Add(param);
                            }
                        }
                    }
                }
            }
            return paramNames;
        }

        /// <summary>
        /// Builds the reverse links and the evaluation order. For each parameter P,
        /// ReferencedParameters lists the parameters that depend on P, either directly or through a
        /// parameter dataset that P feeds. ParameterInfoExp is then rebuilt so each parameter
        /// follows those it depends on, circular links set HasCircularReference, and
        /// ReferencedDatasets lists the parameter datasets to refresh after P changes.
        /// </summary>
        private void AddReferredInfo()
        {
            ParameterModelExpCollection referredParams = new ParameterModelExpCollection();
            ParameterModelExpCollection unreferredParams = new ParameterModelExpCollection();

            foreach (ParameterModelExp reportParam in ParameterInfoExp)
            {
                // otherParams is a lazy query that runs again in each loop that uses it; it
                // excludes P by name.
                var otherParams = ParameterInfoExp
                    .Where(param => param.Name != reportParam.Name);
                // A parameter dataset that uses P links P to every other parameter whose default
                // or available values come from that dataset.
                foreach (DataSetInfo dSetDetail in this.ReportModel.DataSetDetails.Where(dSetDetail => dSetDetail != null && dSetDetail.DependentParameters != null && dSetDetail.IsParamaterDataSet && dSetDetail.DependentParameters.Contains(reportParam.Name)))
                {
                    foreach (ParameterModelExp referParams in otherParams)
                    {
                        if (referParams.RelationInfo.DependentDatasets.Contains(dSetDetail.Name) && !reportParam.RelationInfo.ReferencedParameters.Contains(referParams.Name))
                        {
                            reportParam.RelationInfo.ReferencedParameters.Add(referParams.Name);
                        }
                    }
                }

                foreach (ParameterModelExp referParams in otherParams)
                {
                    if (referParams.RelationInfo.DependentParameters.Contains(reportParam.Name) && !reportParam.RelationInfo.ReferencedParameters.Contains(referParams.Name))
                    {
                        reportParam.RelationInfo.ReferencedParameters.Add(referParams.Name);
                    }
                }

                // Parameters with no dependents and no dependencies of either kind can go
                // anywhere, so they are placed first in their original order; all others go
                // through the ordering loop.
                if (reportParam.RelationInfo != null && 
                    reportParam.RelationInfo.ReferencedParameters.Count == 0 && 
                    (reportParam.RelationInfo.DependentDatasets == null || reportParam.RelationInfo.DependentDatasets.Count == 0) && 
                    (reportParam.RelationInfo.DependentParameters == null || reportParam.RelationInfo.DependentParameters.Count == 0)
                    )
                {
                    referredParams.Add(reportParam);
                }
                else
                {
                    unreferredParams.Add(reportParam);
                }
            }
            // cyclicCheck holds 1 for a parameter that has been moved back once, and 2 for one
            // found to lie on a cycle; an entry is removed when its parameter is placed normally.
            Dictionary<string, int> cyclicCheck = new Dictionary<string, int>();
            // Each pass takes the first pending parameter. If a later pending parameter lists it
            // as a dependent, it must come after that one, so it is moved to just behind the last
            // such parameter; otherwise it is placed. For RDL order [B, A] where B's default uses
            // A, B moves behind A, A is placed, and the leftover B is appended, giving [A, B].
            while (unreferredParams.Count > 1)
            {
                ParameterModelExp param = unreferredParams[0];
                bool referred = false;
                int currentIndex = -1;
                for (int i = 1; i < unreferredParams.Count; i++)
                {
                    if (unreferredParams[i].RelationInfo.ReferencedParameters.Contains(param.Name))
                    {
                        referred = true;
                        currentIndex = i;
                    }
                }
                if (referred)
                {
                    unreferredParams.Remove(param);
                    // A parameter that reaches the front again after being moved, and that can
                    // reach itself through ReferencedParameters, is on a cycle. It is placed
                    // anyway with mark 2 so the loop can end. With A and B depending on each
                    // other, A moves, B moves, then A returns and is placed.
                    if (cyclicCheck.Keys.Contains(param.Name) && IsReferredBy(param, param.Name, new List<string>()))
                    {
                        cyclicCheck[param.Name] = 2;
                        referredParams.Add(param);
                    }
                    else
                    {
                        cyclicCheck[param.Name] = 1;
                        // Removing the parameter first shifts later items down by one, so
                        // inserting at the old index puts the parameter directly after that
                        // parent.
                        unreferredParams.Insert(currentIndex, param);
                    }
                }
                else
                {
                    unreferredParams.Remove(param);
                    referredParams.Add(param);
                    if (cyclicCheck.Keys.Contains(param.Name))
                    {
                        cyclicCheck.Remove(param.Name);
                    }
                }
            }

            // The single pending parameter left when the loop ends, if any, goes last.
            referredParams.AddRange(unreferredParams);              
            
            foreach (string key in cyclicCheck.Keys)
            {
                if (cyclicCheck[key] > 1)
                {
                    HasCircularReference = true;
                }
            }

            // ParameterInfoExp now holds the evaluation order that Evaluate follows; ParametersExp
            // still maps the same objects by name.
            ParameterInfoExp = referredParams;
            foreach (ParameterModelExp reportParam in ParameterInfoExp)
            {
                foreach (DataSetInfo dSetDetail in this.ReportModel.DataSetDetails.Where(dSetDetail => dSetDetail != null && dSetDetail.DependentParameters != null && dSetDetail.DependentParameters.Contains(reportParam.Name) && dSetDetail.IsParamaterDataSet))
                {
                    // A dataset fed only by P is refreshed whenever P changes. When the dataset
                    // has several inputs, P leaves it out if one of P's dependents also feeds it;
                    // that dependent then refreshes it, since it is evaluated after P.
                    if (dSetDetail.DependentParameters != null && dSetDetail.DependentParameters.Count == 1)
                    {
                        reportParam.RelationInfo.ReferencedDatasets.Add(dSetDetail.Name);
                    }
                    else
                    {
                        bool isAdded = false;
                        foreach (string parameter in reportParam.RelationInfo.ReferencedParameters)
                        {
                            if (dSetDetail.DependentParameters.Contains(parameter))
                            {
                                isAdded = true;
                                break;
                            }
                        }
                        if (!isAdded)
                        {
                            reportParam.RelationInfo.ReferencedDatasets.Add(dSetDetail.Name);
                        }
                    }
                }

                // For each dependent C of P that has more than one dependency, C is dropped from
                // P's ReferencedParameters when one of P's own dependencies is among P's other
                // dependents.
                foreach (ParameterModelExp referParam in ParameterInfoExp.Where(param => reportParam.RelationInfo.ReferencedParameters.Contains(param.Name)))
                {
                    if (referParam.RelationInfo != null && referParam.RelationInfo.DependentParameters.Count > 1)
                    {
                        var referParams = reportParam
                            .RelationInfo.ReferencedParameters.Where(paramName => paramName != referParam.Name);
                        bool isFound = false;
                        foreach (string depParam in reportParam.RelationInfo.DependentParameters)
                        {
                            if (referParams.Contains(depParam))
                            {
                                isFound = true;
                                break;
                            }
                        }
                        if (isFound)
                        {
                            reportParam.RelationInfo.ReferencedParameters.Remove(referParam.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search over ReferencedParameters starting from param, returning true when
        /// name is reached. visited stops repeat visits so a cycle cannot recurse forever, and
        /// names missing from ParametersExp are skipped.
        /// </summary>
        private bool IsReferredBy(ParameterModelExp param, string name, List<string> visited)
        {
            foreach (string referName in param.RelationInfo.ReferencedParameters)
            {
                if (referName == name)
                {
                    return true;
                }
                if (!visited.Contains(referName) && ParametersExp.ContainsKey(referName))
                {
                    visited.Add(referName);
                    if (IsReferredBy(ParametersExp[referName], name, visited))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a fresh ReportParameterInfo for each parsed parameter, in ParameterInfoExp
        /// order, copying the static settings. Values, labels and data rows are not set here;
        /// Evaluate fills them.
        /// </summary>
        private void AddParameterParsedInfo()
        {
            ParametersExpVal = new ReportParameterInfoCollection();
            ReportParameterInfo rptParamVal = null;
            if (ParameterInfoExp != null)
            {
                foreach (ParameterModelExp rptParamExp in ParameterInfoExp)
                {
                    rptParamVal = new ReportParameterInfo();
                    rptParamVal.Name = rptParamExp.Name;
                    rptParamVal.Prompt = rptParamExp.Prompt;
                    rptParamVal.Operator = rptParamExp.Operator;
                    // The DataType text is parsed case-insensitively into ParamType; text that
                    // names no ParamType member makes Enum.Parse throw.
                    rptParamVal.DataType = (ParamType)Enum.Parse(typeof(ParamType), rptParamExp.DataType.ToString(), true);
                    rptParamVal.AllowBlank = rptParamExp.AllowBlank;
                    rptParamVal.Nullable = rptParamExp.Nullable;
                    rptParamVal.MultiValue = rptParamExp.MultiValue;
                    rptParamVal.Hidden = rptParamExp.Hidden;
                    rptParamVal.ElementType = rptParamExp.ParameterElementType;
                    rptParamVal.IsDisplayTime = rptParamExp.IsDisplayTime;
                    ParametersExpVal.Add(rptParamVal);
                }
            }
        }

        /// <summary>
        /// The checks run in this order and the first hit wins. A non-Boolean MultiValue parameter
        /// gets MultiValue. A Boolean without valid values, or with dataset valid values, gets
        /// RadioButton. Other valid values give ComboBox, a DateTime type gives DateTime, and
        /// everything else gets Textbox. A Boolean multi-value parameter with a static list
        /// therefore gets a ComboBox.
        /// </summary>
        private BoldReports.Web.ElementType GetUIElementType(ReportParameter reportParameter)
        {
            bool hideDropDown = (reportParameter.DataType == BoldReports.RDL.DOM.DataTypes.Boolean) && (reportParameter.ValidValues == null || (reportParameter.ValidValues != null && reportParameter.ValidValues.DataSetReference != null));

            if (reportParameter.DataType != BoldReports.RDL.DOM.DataTypes.Boolean && reportParameter.MultiValue)
            {
                return BoldReports.Web.ElementType.MultiValue;
            }
            else if (hideDropDown)
            {
                return BoldReports.Web.ElementType.RadioButton;
            }
            else if (reportParameter.ValidValues != null)
            {
                return BoldReports.Web.ElementType.ComboBox;
            }
            else if (reportParameter.DataType == BoldReports.RDL.DOM.DataTypes.DateTime)
            {
                return BoldReports.Web.ElementType.DateTime;
            }

            return BoldReports.Web.ElementType.Textbox;
        }
        #endregion

        #region Evaluate Parameter

        /// <summary>
        /// Computes values for every parsed parameter in dependency order; Parse must have run
        /// first. When no parameters were parsed, only the user profile is updated. Errors are
        /// logged and then rethrown.
        /// </summary>
        internal void Evaluate()
        {
            try
            {
                ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ParameterModel", "Evaluate");
                this.ReportModel.UpdateUserProfile();
                if (this.ParameterInfoExp != null)
                {
                    // While this flag is set, a dataset refresh waits for every parameter the
                    // dataset needs, tracked through evaluatedParamaters.
                    this.IsInitializationUpdate = true;
                    evaluatedParamaters = new List<string>();
                    ReportParameterInfo reportParamExpVal = null;

                    // Parameter datasets that need no parameters are dropped from ProcessedData
                    // and updated again before any parameter is evaluated, so their rows are ready
                    // for the first parameter that reads them.
                    DataSetInfo[] paramDataSetDetails = this.ReportModel.DataSetDetails.Where((dataSetInfo) => { return dataSetInfo.IsParamaterDataSet && (dataSetInfo.DependentParameters == null || dataSetInfo.DependentParameters.Count == 0); }).ToArray();
                    foreach (DataSetInfo dataSetInfo in paramDataSetDetails)
                    {
                        this.ReportModel.ProcessedData.RemoveDataSet(dataSetInfo.Name);
                        this.ReportModel.ProcessedData.UpdateDataSet(dataSetInfo.Name, 0, 0, null);
                    }

                    // ParameterInfoExp was ordered by AddReferredInfo so that parents come before
                    // their dependents, which lets each parameter read its parents' current
                    // values.
                    foreach (ParameterModelExp reportParamExp in this.ParameterInfoExp)
                    {
                        reportParamExpVal = ParametersExpVal.Where((paramVal) => { return paramVal.Name.Equals(reportParamExp.Name); }).FirstOrDefault();
                        // Values supplied before evaluation are checked here. More than one value
                        // for a single-value parameter, a null in a non-nullable one, or an empty
                        // string without AllowBlank each throw with the parameter's name.
                        if (!reportParamExpVal.MultiValue && reportParamExpVal.Values != null && reportParamExpVal.Values.Count > 1)
                        {
                            throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0064", null, reportParamExpVal.Name);
                        }
                        if (reportParamExpVal.Values.Where(x => x == null).ToList().Count > 0 && !reportParamExpVal.Nullable)
                        {
                            throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0073", reportParamExpVal.Name);
                        }
                        if (reportParamExpVal.Values.Where(x => x != null && x == string.Empty).ToList().Count > 0 && !reportParamExpVal.AllowBlank)
                        {
                            throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0073", reportParamExpVal.Name);
                        }

                        if (reportParamExpVal != null)
                        {
                            EvaluateParameter(reportParamExp, reportParamExpVal);
                        }
                    }
                    // After the pass, the tracking list is dropped and the flag cleared, so later
                    // calls such as UpdateParameterValues run outside initialization mode.
                    evaluatedParamaters.Clear();
                    evaluatedParamaters = null;
                    this.IsInitializationUpdate = false;
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0583", "Parameter Evaluate - ", ex, "Evaluate", "ReportParameterModel");
                throw ex;
            }
        }

        /// <summary>
        /// Evaluates one parameter: its prompt, then its specific (expression) values, then its
        /// dataset values and selection. It then makes the data rows unique and sorts them, and
        /// refreshes the datasets this parameter feeds. Evaluate calls it for every parameter, and
        /// UpdateReferredItems calls it for dependents.
        /// </summary>
        internal void EvaluateParameter(ParameterModelExp reportParamExp, ReportParameterInfo rptParamExpVal)
        {
            if (this.IsInitializationUpdate)
            {
                evaluatedParamaters.Add(reportParamExp.Name);
            }
            rptParamExpVal.Prompt = Model.ExpressionEngine.GetEvalExpressionString(reportParamExp.Prompt);

            // Specific values must come first, because EvaluateDatasetValues reads the Values and
            // ValidValues they produce.
            EvaluateSpecificValues(reportParamExp, rptParamExpVal);
            EvaluateDatasetValues(rptParamExpVal);

            if (reportParamExp != null && rptParamExpVal.ReportParameterData != null && rptParamExpVal.ReportParameterData.Count > 0)
            {
                List<ParameterReportData> filteredData;
                // Rows with the same DisplayField keep only the first row of each group; the
                // OrderBy is on the grouping key itself, so it keeps that first row.
                if (reportParamExp.AllowUniqueValues)
                {                    
                    var distinctedData = rptParamExpVal.ReportParameterData.GroupBy(data => data.DisplayField).Select(grp => grp.OrderBy(item => item.DisplayField).FirstOrDefault()).ToList();
                    rptParamExpVal.ReportParameterData = distinctedData != null && distinctedData.Count > 0 ? distinctedData : rptParamExpVal.ReportParameterData;
                }
                filteredData = rptParamExpVal.ReportParameterData.ToList();
                // Sort keys are values converted by type through GetParameterValuesAsObject, so
                // Integer rows "10", "9", "2" sort ascending as 2, 9, 10 instead of text order.
                // AllowLabelSort sorts on the label instead of the value, and ascending takes
                // precedence over descending.
                if (reportParamExp.AllowAscSort)
                {
                    filteredData = filteredData.OrderBy(groupedValue => GetParameterValuesAsObject(reportParamExp.AllowLabelSort ? groupedValue.DisplayField: groupedValue.ValueField, reportParamExp.DataType, reportParamExp.Operator)).ToList();
                    rptParamExpVal.ReportParameterData = filteredData != null && filteredData.Count > 0 ? filteredData : rptParamExpVal.ReportParameterData;
                }
                else if (reportParamExp.AllowDecSort)
                {
                    filteredData = filteredData.OrderByDescending(groupedValue => GetParameterValuesAsObject(reportParamExp.AllowLabelSort ? groupedValue.DisplayField : groupedValue.ValueField, reportParamExp.DataType, reportParamExp.Operator)).ToList();
                    rptParamExpVal.ReportParameterData = filteredData != null && filteredData.Count > 0 ? filteredData : rptParamExpVal.ReportParameterData;
                }
            }
            // A visible, single-value, non-nullable parameter with AllowBlank, no available or
            // default values and no value gets a single empty value and label, so it counts as
            // supplied for dataset refreshes.
            if (reportParamExp != null && reportParamExp.AvailableValueInfo == null && reportParamExp.DefaultValueInfo == null && !reportParamExp.Nullable && !reportParamExp.MultiValue && !reportParamExp.Hidden && reportParamExp.AllowBlank && rptParamExpVal.Values.Count == 0)
            {
                rptParamExpVal.Values = new List<string> { { string.Empty } };
                rptParamExpVal.Labels = new List<string> { { string.Empty } };
            }
            // This runs last, so the datasets fed by this parameter see its final values.
            UpdateReferredDataSet(reportParamExp);
        }

        /// <summary>
        /// Updates the Referred Datasets of the Report Parameter.
        /// </summary>
        /// <param name="paramInfoExp">Report Parameter.</param>
        internal void UpdateReferredDataSet(ParameterModelExp paramInfoExp)
        {
            // The refresh of each dataset this parameter feeds is skipped while any of the
            // dataset's parameters is unusable. During Evaluate, that includes a parameter not yet
            // evaluated. At any time, it includes a non-AllowBlank parameter that has no values,
            // holds null while not nullable, or holds an empty string.
            if (paramInfoExp.RelationInfo.ReferencedDatasets != null)
            {
                foreach (string dataSet in paramInfoExp.RelationInfo.ReferencedDatasets)
                {
                    DataSetInfo dataSetInfo = this.ReportModel.DataSetDetails.Where(d => d.Name == dataSet).FirstOrDefault();
                    bool updateData = true;
                    if (this.IsInitializationUpdate && dataSetInfo.DependentParameters != null && this.evaluatedParamaters != null)
                    {
                        foreach (string paramName in dataSetInfo.DependentParameters)
                        {
                            // Names are compared case-insensitively here, and a name that is not a
                            // report parameter never blocks the refresh.
                            if (!this.evaluatedParamaters.Contains(paramName) && this.ParameterInfoExp.Where(d => d.Name.ToLower() == paramName.ToLower()).Count() != 0)
                            {
                                updateData = false;
                                break;
                            }
                        }
                    }
                    if (updateData)
                    {
                        foreach (string param in dataSetInfo.DependentParameters)
                        {
                            ReportParameterInfo reportParamExpVal = this.ParametersExpVal.Where(e => e.Name == param).FirstOrDefault();
                            // Parameters with no value holder, or with AllowBlank set, pass the
                            // null and empty-list checks that follow.
                            if (reportParamExpVal != null && !reportParamExpVal.AllowBlank)
                            {
                                if (reportParamExpVal != null && !reportParamExpVal.Nullable && (reportParamExpVal.Values == null || reportParamExpVal.Values.Count == 0))
                                {
                                    updateData = false;
                                    break;
                                }
                                else if (reportParamExpVal != null && !reportParamExpVal.Nullable)
                                {
                                    foreach (string value in reportParamExpVal.Values)
                                    {
                                        if (value == null)
                                        {
                                            updateData = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            // Next, an empty-string value blocks the refresh whenever AllowBlank
                            // is off; for example, Values [""] on such a parameter leaves the
                            // dataset untouched.
                            if (reportParamExpVal != null && !reportParamExpVal.AllowBlank && !reportParamExpVal.Nullable && (reportParamExpVal.Values == null || reportParamExpVal.Values.Count == 0))
                            {
                                updateData = false;
                                break;
                            }
                            else if (reportParamExpVal != null && !reportParamExpVal.AllowBlank && reportParamExpVal.Values != null && reportParamExpVal.Values.Count > 0)
                            {
                                foreach (string value in reportParamExpVal.Values)
                                {
                                    if (value != null && value.Length == 0)
                                    {
                                        updateData = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Refreshing drops the processed dataset and calls UpdateDataSet with 0, 0 and
                    // null, the same way Evaluate refreshes independent parameter datasets.
                    if (updateData)
                    {
                        this.ReportModel.ProcessedData.RemoveDataSet(dataSet);
                        this.ReportModel.ProcessedData.UpdateDataSet(dataSet, 0, 0, null);
                    }

                }
            }
        }

        /// <summary>
        /// Applies a value chosen in the UI. It replaces Values and Labels, marks the parameter
        /// modified, refreshes the datasets it feeds and re-evaluates its dependents recursively.
        /// It returns the names of the parameters that were re-evaluated.
        /// </summary>
        internal List<string> UpdateParameterValues(ReportParameterInfo reportParamExpVal, object paramUIValue, object paramUILabel)
        {
            List<string> updatedparameters = new List<string>();
            reportParamExpVal.IsModified = true;
            reportParamExpVal.Values = new List<string>();
            reportParamExpVal.Labels = new List<string>();
            // Both arguments must be IEnumerable<object> to be treated as lists. A List<string>
            // qualifies through covariance, but a string is IEnumerable<char>, which is not, so a
            // single string value takes the else branch.
            if (paramUIValue is IEnumerable<object> && paramUILabel is IEnumerable<object>)
            {
                List<object> vals = (paramUIValue as IEnumerable<object>).ToList<object>();
                List<object> lbls = (paramUILabel as IEnumerable<object>).ToList<object>();

                foreach (object paramVal in vals)
                {
                    string val = paramVal != null ? paramVal.ToString() : null;
                    reportParamExpVal.Values.Add(val as string);
                }
                for (int i = 0; i < lbls.Count; i++)
                {
                    // Labels are taken by index. A null label falls back to the value at the same
                    // index, and if that is null too, the label becomes "(Null)".
                    string lbl = lbls[i] != null ? lbls[i].ToString() : vals[i] != null ? vals[i].ToString() : "(Null)";
                    reportParamExpVal.Labels.Add(lbl);
                }
                vals = null;
                lbls = null;
            }
            else
            {
                string val = paramUIValue != null ? paramUIValue.ToString() : null;
                // For a single value, a null label becomes the value's text, which may itself be
                // null.
                string lbl = paramUILabel != null ? paramUILabel.ToString() : val;
                reportParamExpVal.Values.Add(val as string);
                reportParamExpVal.Labels.Add(lbl as string);
            }
            // The name must be present in ParametersExp; otherwise the indexer throws
            // KeyNotFoundException.
            ParameterModelExp reportParamExp = this.ParametersExp[reportParamExpVal.Name];
            UpdateReferredDataSet(reportParamExp);
            // Starts the recursive walk down the dependents; the list collects their names in the
            // order they are re-evaluated.
            UpdateReferredItems(reportParamExp.Name, updatedparameters);
            return updatedparameters;
        }

        /// <summary>
        /// Re-evaluates each dependent of the parameter and then that dependent's own dependents,
        /// depth first. Some dependents are not re-evaluated: those whose default is already
        /// applied, whose available values are static and independent, and which feed datasets. For
        /// these only the datasets are refreshed, and the walk does not go below them.
        /// </summary>
        internal void UpdateReferredItems(string parameterName, List<string> updatedparameters)
        {
            ParameterModelExp reportParamExp = ParametersExp[parameterName];
            if (reportParamExp.RelationInfo != null && reportParamExp.RelationInfo.ReferencedParameters != null && reportParamExp.RelationInfo.ReferencedParameters.Count > 0)
            {
                foreach (string referParam in reportParamExp.RelationInfo.ReferencedParameters)
                {
                    ReportParameterInfo reportParamExpVal = ParametersExpVal.Where(param => param.Name == referParam).FirstOrDefault();
                    ParameterModelExp referParamExp = ParametersExp[referParam];
                    if (referParamExp.DefaultValueInfo != null && referParamExp.DefaultValueInfo.IsDefaultUpdated && 
                        (referParamExp.AvailableValueInfo == null || (!referParamExp.AvailableValueInfo.IsDatasetDependent && !referParamExp.AvailableValueInfo.IsParamameterDependent)) && 
                        referParamExp.RelationInfo != null && referParamExp.RelationInfo.ReferencedDatasets != null && referParamExp.RelationInfo.ReferencedDatasets.Count() > 0)
                    {
                        UpdateReferredDataSet(referParamExp);
                        continue;
                    }
                    // A parameter reachable through two paths is re-evaluated, and listed, once
                    // for each path.
                    updatedparameters.Add(referParam);
                    // Outside Evaluate, IsInitializationUpdate is false, so this call neither
                    // records names nor waits on evaluatedParamaters.
                    EvaluateParameter(referParamExp, reportParamExpVal);
                    UpdateReferredItems(referParam, updatedparameters);
                }
            }
        }

        /// <summary>
        /// Prepares the rows the UI shows for a parameter with available values, changing
        /// ReportParameterData in place and returning it. Parameters without available values
        /// return their rows unchanged.
        /// </summary>
        internal IEnumerable UpdateParameterItemsSource(ReportParameterInfo rptExpVal)
        {
            if (this.ParametersExp[rptExpVal.Name].AvailableValueInfo != null)
            {
                if (rptExpVal.ReportParameterData == null) { return null; }

                if (rptExpVal.DataType != ParamType.Boolean && rptExpVal.MultiValue)
                {
                    // A multi-value list with more than one row gets a (SelectAll) row at the top.
                    // The check on row 0 keeps later calls from inserting a second one.
                    if (rptExpVal.ReportParameterData.Count > 1 && !string.Equals(rptExpVal.ReportParameterData[0].ValueField, "(SelectAll)") && !string.Equals(rptExpVal.ReportParameterData[0].DisplayField, "(SelectAll)"))
                    {
                        rptExpVal.ReportParameterData.Insert(0, new ParameterReportData { ValueField = "(SelectAll)", DisplayField = "(SelectAll)", IsSelected = false });
                    }

					// If some real row is selected and exactly one row is left unselected, every
					// row is marked selected. With rows [(SelectAll), A, B] and A, B selected,
					// only (SelectAll) is unselected, so it becomes selected as well.
					if (rptExpVal.ReportParameterData.Where(rpData => rpData != null && rpData.IsSelected && rpData.ValueField != "(SelectAll)").Select(rpData => rpData.DisplayField).Count() > 0)
					{
						if (rptExpVal.ReportParameterData.Where(rptData => !rptData.IsSelected).Count() == 1)
						{
							foreach (ParameterReportData rptdata in rptExpVal.ReportParameterData)
							{
								rptdata.IsSelected = true;
							}
						}
					}
                }
                else if (!rptExpVal.ReportParameterData.Select(rpData => rpData).Where(rpData => rpData.IsSelected).Any())
                {
                    // A single-value list with nothing selected gets an unselected "<Select a
                    // Value>" placeholder row inserted at the top.
                    rptExpVal.ReportParameterData.Insert(0, new ParameterReportData { ValueField = "<Select a Value>", DisplayField = "<Select a Value>", IsSelected = false });
                }
            }
            return rptExpVal.ReportParameterData;
        }

        /// <summary>
        /// Gets the Report Parameters and populates it in SortedDictionary.
        /// </summary>
        /// <param name="filter">Filter Value.</param>
        /// <param name="isSchema">Value Indicates whether the data as to be populated as schema.</param>
        /// <returns>Returns SortedList<string, ReportDataResult>.</returns>
        public SortedList<string, ReportDataResult> GetParameterData(object filter = null, bool isSchema = false)
        {
            // Schema mode describes parameters from the RDL definitions alone; with no parameters
            // it falls through to the evaluated branch. Hidden parameters are left out in both
            // modes, and the SortedList orders entries by parameter name.
            if (isSchema && this.ReportModel.ReportParameters.Count > 0)
            {
                SortedList<string, ReportDataResult> reportData = new SortedList<string, ReportDataResult>();
                foreach (ReportParameter parameter in this.ReportModel.ReportParameters)
                {
                    if (!parameter.Hidden)
                    {
                        // Dataset-driven defaults or available values are flagged with
                        // HasQueryParameter, and only the static default values, if any, are
                        // passed as SelectedItems.
                        if (parameter.DefaultValue != null && parameter.DefaultValue.DataSetReference != null)
                        {
                            reportData.Add(parameter.Name, new ReportDataResult()
                            {
                                Type = parameter.DataType.ToString(),
                                Prompt = parameter.Prompt,
                                SelectedItems = parameter.DefaultValue.Values != null ? parameter.DefaultValue.Values : null,
                                Nullable = parameter.Nullable,
                                IsMultiselect = parameter.MultiValue,
                                HasQueryParameter = true
                            });
                        }
                        else if (parameter.ValidValues != null && parameter.ValidValues.DataSetReference != null)
                        {
                            reportData.Add(parameter.Name, new ReportDataResult()
                            {
                                Type = parameter.DataType.ToString(),
                                Prompt = parameter.Prompt,
                                SelectedItems = parameter.DefaultValue != null && parameter.DefaultValue.Values != null ? parameter.DefaultValue.Values : null,
                                Nullable = parameter.Nullable,
                                IsMultiselect = parameter.MultiValue,
                                HasQueryParameter = true
                            });
                        }
                        else if (parameter.ValidValues != null && parameter.ValidValues.ParameterValues != null)
                        {
                            // Static valid values become the Values and Lables lists, with empty
                            // lists reported as null; defaults become SelectedItems.
                            List<string> values = parameter.ValidValues.ParameterValues.Select(s => s.Value).ToList();
                            List<string> labels = parameter.ValidValues.ParameterValues.Select(s => s.Label).ToList();
                            reportData.Add(parameter.Name, new ReportDataResult()
                            {
                                Type = parameter.DataType.ToString(),
                                Prompt = parameter.Prompt,
                                Values = values.Count > 0 ? values : null,
                                Lables = labels.Count > 0 ? labels : null,
                                SelectedItems = parameter.DefaultValue != null ? parameter.DefaultValue.Values : null,
                                Nullable = parameter.Nullable,
                                IsMultiselect = parameter.MultiValue,
                            });
                        }
                        else
                        {
                            reportData.Add(parameter.Name, new ReportDataResult()
                            {
                                Type = parameter.DataType.ToString(),
                                Prompt = parameter.Prompt,
                                SelectedItems = parameter.DefaultValue != null ? parameter.DefaultValue.Values != null ? parameter.DefaultValue.Values : null : null,
                                Nullable = parameter.Nullable,
                                IsMultiselect = parameter.MultiValue,
                            });                        
                        }
                    }
                }
                return reportData;
            }
            else
            {
                // Otherwise the evaluated parameters from the report model are used, and null is
                // returned when there are none.
                ReportParameterInfoCollection reportParameters = this.ReportModel.GetParameters();
                if (reportParameters != null && reportParameters.Count > 0)
                {
                    SortedList<string, ReportDataResult> reportData = new SortedList<string, ReportDataResult>();
                    foreach (ReportParameterInfo param in reportParameters)
                    {
                        // A parameter whose Hidden has no value is left out, just like a hidden
                        // one.
                        if (param.Hidden.HasValue)
                        {
                            if (!param.Hidden.Value)
                            {
                                List<string> labels = new List<string>();
                                List<string> values = new List<string>();
                                List<string> selectedItems = new List<string>();
                                if (param.ReportParameterData != null)
                                {
                                    // With data rows, every row's value and label is listed, and
                                    // the values of the selected rows become SelectedItems,
                                    // including a (SelectAll) row when one is selected.
                                    foreach (ParameterReportData data in param.ReportParameterData)
                                    {
                                        labels.Add(data.DisplayField.ToString());
                                        values.Add(data.ValueField);
                                        if (data.IsSelected)
                                        {
                                            selectedItems.Add(data.ValueField);
                                        }
                                    }
                                    reportData.Add(param.Name, new ReportDataResult() { Type = param.DataType.ToString(), Lables = labels, Values = values, SelectedItems = selectedItems, IsMultiselect = param.MultiValue, Nullable = param.Nullable, Prompt = param.Prompt });
                                }
                                else
                                {
                                    // Without rows, Labels and Values are paired by index up to
                                    // Labels.Count, and no SelectedItems are set.
                                    for (int i = 0; i < param.Labels.Count; i++)
                                    {
                                        labels.Add(param.Labels[i]);
                                        values.Add(param.Values[i]);
                                    }
                                    reportData.Add(param.Name, new ReportDataResult() { Type = param.DataType.ToString(), Lables = labels, Values = values, IsMultiselect = param.MultiValue, Nullable = param.Nullable, Prompt = param.Prompt });
                                }
                            }
                        }
                    }
                    return reportData;
                }
                return null;
            }
        }

        /// <summary>
        /// Evaluate the Dataset Values whether the allocated source is a parameter dataset
        /// </summary>
        /// <param name="rptParamExpVal">Parameter to be evaluated</param>
        private void EvaluateDatasetValues(ReportParameterInfo rptParamExpVal)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ParameterModel", "EvaluateDatasetValues");
            // Works out where the default values and the available rows come from, builds the
            // rows, and then leaves the choice of selected values to ValidateValues.
            ParameterModelExp paramInfoExp = ParametersExp[rptParamExpVal.Name];
            IEnumerable defaultIemSource = null;
            IEnumerable availableItemSource = null;
            string availableItemSourceName = null;
            // The current values serve as the default source when there are some and any of three
            // holds: they were set in code, the default depends on other parameters, or defaults
            // have not been applied yet. They are de-duplicated when AllowUniqueValues is set.
            // Resetting the flags makes later calls fall back to the dataset default unless one of
            // those conditions holds again.
            if (rptParamExpVal.Values != null && rptParamExpVal.Values.Count > 0 && ((rptParamExpVal.IsSetCodeBehind || ((paramInfoExp.DefaultValueInfo != null && paramInfoExp.DefaultValueInfo.IsParamameterDependent) || !rptParamExpVal.IsDefaultUpdated))))
            {
                IList<string> values = !paramInfoExp.AllowUniqueValues ? rptParamExpVal.Values : rptParamExpVal.Values.Distinct().ToList();
                defaultIemSource = values;
                rptParamExpVal.IsSetCodeBehind = false;
                rptParamExpVal.IsDefaultUpdated = true;
            }
            else if (paramInfoExp.DefaultValueInfo != null && paramInfoExp.DefaultValueInfo.IsDatasetDependent && !rptParamExpVal.IsSetCodeBehind)
            {
                // The value field must be a field of the default dataset in the processed report;
                // otherwise an error naming the parameter, the dataset and the field is thrown.
                if (this.ReportModel.ProcessedData.Report.DataSets.Where(x => x.Name.Equals(paramInfoExp.DefaultValueInfo.DatasetName)).ToList()[0].Fields.Where(x => x.Name.Equals(paramInfoExp.DefaultValueInfo.ValueField)).ToList().Count == 0)
                {
                    throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0091", null, paramInfoExp.Name, paramInfoExp.DefaultValueInfo.DatasetName, paramInfoExp.DefaultValueInfo.ValueField);
                }
                if (this.ReportModel.ProcessedData.DataSourceObjects != null)
                {
                    // Rows come from ProcessedData.DataSourceObjects, keyed by dataset name. A
                    // missing entry leaves the source null and the defaults not applied.
                    defaultIemSource = this.ReportModel.ProcessedData.DataSourceObjects.Where(dataSrcObj => dataSrcObj.Key.Equals(paramInfoExp.DefaultValueInfo.DatasetName)).Select(dataSrcObj => dataSrcObj.Value).FirstOrDefault<IEnumerable>();
                }
                if (defaultIemSource != null)
                {
                    rptParamExpVal.IsDefaultUpdated = true;
                }
            }
            // Available rows come from the dataset's object, or, for static lists, from the
            // ValidValues built by EvaluateSpecificValues; AllowUniqueValues applies Distinct to
            // the static list.
            if (paramInfoExp.AvailableValueInfo != null && paramInfoExp.AvailableValueInfo.IsDatasetDependent)
            {
                if (this.ReportModel.ProcessedData.DataSourceObjects != null)
                {
                    availableItemSource = this.ReportModel.ProcessedData.DataSourceObjects.Where(dataSrcObj => dataSrcObj.Key.Equals(paramInfoExp.AvailableValueInfo.DatasetName)).Select(dataSrcObj => dataSrcObj.Value).FirstOrDefault<IEnumerable>();
                    if (availableItemSource != null)
                    {
                        // The name is set only for dataset rows; AddParameterReportData points the
                        // expression engine at that dataset while reading fields.
                        availableItemSourceName = paramInfoExp.AvailableValueInfo.DatasetName;
                    }
                }
            }
            else if (paramInfoExp.AvailableValueInfo != null && paramInfoExp.AvailableValueInfo.Values != null && paramInfoExp.AvailableValueInfo.Values.Count > 0)
            {
                IList<ValidValue> validValues = !paramInfoExp.AllowUniqueValues || rptParamExpVal.ValidValues == null ? rptParamExpVal.ValidValues : rptParamExpVal.ValidValues.Distinct().ToList();
                availableItemSource = validValues;
            }

            if (availableItemSource != null)
            {
                AddParameterReportData(paramInfoExp, rptParamExpVal, availableItemSource, availableItemSourceName);
                
            }
            else
            {
                // No source means no rows, which ValidateValues turns into a disabled parameter
                // whenever available values are defined.
                rptParamExpVal.ReportParameterData = null;
            }

            // Unique values collapse rows that share a label, keeping the first row of each group,
            // before the selection is worked out.
            if (rptParamExpVal != null && rptParamExpVal.ReportParameterData != null && rptParamExpVal.ReportParameterData.Count > 0 && paramInfoExp.AllowUniqueValues)
            {
                var distinctedData = rptParamExpVal.ReportParameterData.GroupBy(data => data.DisplayField).Select(grp => grp.OrderBy(item => item.DisplayField).FirstOrDefault()).ToList();
                rptParamExpVal.ReportParameterData = distinctedData != null && distinctedData.Count > 0 ? distinctedData : rptParamExpVal.ReportParameterData;
            }
            ValidateValues(paramInfoExp, rptParamExpVal, defaultIemSource);

            defaultIemSource = null;
            availableItemSource = null;
        }

        /// <summary>
        /// Evaluates the Specific Values(Static Values/RDL Styles Values/Parameter Based on Parameter/Aggregates)
        /// </summary>
        /// <param name="reportParamExp">Parameter to be evaluated.</param>
        /// <param name="rptParamExpVal">Parameter to be evaluated.</param>
        private void EvaluateSpecificValues(ParameterModelExp reportParamExp, ReportParameterInfo rptParamExpVal)
        {
            // Static or expression defaults are recomputed on the initial pass, and on later
            // passes only when they depend on other parameters.
            if (reportParamExp.DefaultValueInfo != null && !reportParamExp.DefaultValueInfo.IsDatasetDependent && reportParamExp.DefaultValueInfo.Values != null && reportParamExp.DefaultValueInfo.Values.Count > 0)
            {
                if (this.IsInitializationUpdate || reportParamExp.DefaultValueInfo.IsParamameterDependent)
                {
                    // They replace the current values only when an update is flagged, or when the
                    // user has not changed the value and the defaults were never applied or Hidden
                    // has a value. Hidden is a nullable bool, so 'is bool' holds whenever it is
                    // set, whether true or false.
                    if (rptParamExpVal.IsUpdateRequired || ((!reportParamExp.DefaultValueInfo.IsDefaultUpdated || rptParamExpVal.Hidden is bool) && !rptParamExpVal.IsModified))
                    {
                        rptParamExpVal.Values = new List<string>();
                        rptParamExpVal.Labels = new List<string>();

                        // If any parent has no usable value, the values stay empty until a later
                        // call; HasValues also throws when a listed parent is not a parameter.
                        if (HasValues(reportParamExp.DefaultValueInfo.Parameters,reportParamExp.Name))
                        {
                            List<string> values = new List<string>();
                            foreach (string param in reportParamExp.DefaultValueInfo.Values)
                            {
                                object paramVal = GetParameterValuesAsString(param, reportParamExp.DataType, reportParamExp.Operator);
                                // An expression that returns an array, for example one reading a
                                // multi-value parent, adds each element; each label is set equal
                                // to its value.
                                if (paramVal is object[])
                                {
                                    object[] paramValues = paramVal as object[];
                                    for (int i = 0; i < paramValues.Length; i++)
                                    {
                                        values.Add(paramValues[i] as string);
                                    }
                                }
                                else
                                {
                                    values.Add(paramVal as string);
                                }
                            }
                            if (reportParamExp.AllowUniqueValues)
                            {
                                values = values.Distinct().ToList();
                            }
                            foreach (string val in values)
                            {
                                rptParamExpVal.Values.Add(val);
                                rptParamExpVal.Labels.Add(val);
                            }
                            // Marking the default as applied stops later passes from overwriting
                            // it, unless one of the conditions above forces a recompute.
                            reportParamExp.DefaultValueInfo.IsDefaultUpdated = true;
                            values.Clear();
                        }
                    }
                }
            }

            if (reportParamExp.AvailableValueInfo != null && !reportParamExp.AvailableValueInfo.IsDatasetDependent)
            {
                if (this.IsInitializationUpdate || (reportParamExp.AvailableValueInfo != null && reportParamExp.AvailableValueInfo.IsParamameterDependent))
                {
                    // ValidValues is cleared first, so when a parent is unusable the parameter
                    // ends up with no static available values.
                    rptParamExpVal.ValidValues = null;
                    if (HasValues(reportParamExp.AvailableValueInfo.Parameters, reportParamExp.Name))
                    {
                        rptParamExpVal.ValidValues = new List<ValidValue>();
                        ValidValue validValue = null;
                        if (reportParamExp.AvailableValueInfo.Values != null && reportParamExp.AvailableValueInfo.Values.Count > 0)
                        {
                            foreach (string value in reportParamExp.AvailableValueInfo.Values)
                            {
                                // Each value expression may yield one value or an array. Every
                                // result becomes a ValidValue whose label starts out equal to its
                                // value.
                                object paramValue = GetParameterValuesAsString(value, reportParamExp.DataType, reportParamExp.Operator);
                                if (paramValue is object[])
                                {
                                    object[] paramValues = paramValue as object[];
                                    for (int i = 0; i < paramValues.Length; i++)
                                    {
                                        validValue = new ValidValue();
                                        validValue.Value = paramValues[i] as string;
                                        validValue.Label = validValue.Value;
                                        rptParamExpVal.ValidValues.Add(validValue);
                                    }
                                }
                                else
                                {
                                    validValue = new ValidValue();
                                    validValue.Value = paramValue as string;
                                    validValue.Label = validValue.Value;
                                    rptParamExpVal.ValidValues.Add(validValue);
                                }
                            }
                        }
                        // Labels are evaluated separately and overwrite those first labels. A
                        // scalar result goes to the entry at the same index, and an array result
                        // is applied from entry 0 onward. A null label result leaves the value as
                        // the label, and non-string results use ToString().
                        if (reportParamExp.AvailableValueInfo.Labels != null && reportParamExp.AvailableValueInfo.Labels.Count > 0)
                        {
                            for (int i = 0; i < reportParamExp.AvailableValueInfo.Labels.Count; i++)
                            {
                                string label = reportParamExp.AvailableValueInfo.Labels[i];
                                object labelToLable = this.ReportModel.GetEvalExpression(label);
                                if (labelToLable is object[])
                                {
                                    object[] values = labelToLable as object[];
                                    for (int j = 0; j < values.Length; j++)
                                    {
                                        validValue = rptParamExpVal.ValidValues[j];
                                        if (values[j] is string)
                                        {
                                            validValue.Label = values[j] as string;
                                        }
                                        else if (values[j] != null)
                                        {
                                            validValue.Label = values[j].ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    validValue = rptParamExpVal.ValidValues[i];
                                    if (labelToLable is string)
                                    {
                                        validValue.Label = labelToLable as string;
                                    }
                                    else if (labelToLable != null)
                                    {
                                        validValue.Label = labelToLable.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when every listed parent has a value holder with usable values. Values must
        /// not be null, and an empty list counts as usable only for a nullable parent. A null list
        /// of parents returns true.
        /// </summary>
        private bool HasValues(List<string> parameters, string dependentParamName)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ParameterModel", "HasValues");
            if (parameters != null)
            {
                ReportParameterInfo depParamExpVal = null;
                foreach (string parameterName in parameters)
                {
                    depParamExpVal = ParametersExpVal.Where((paramVal) => { return paramVal.Name.Equals(parameterName); }).FirstOrDefault();
                    if (depParamExpVal == null)
                    {
                        throw ReportUtil.UpdateException(this.ReportModel.CommonProperties, "RE0072", null, dependentParamName, null, parameterName);
                    }
                    else if (depParamExpVal.Values == null ||  (depParamExpVal.Values != null && depParamExpVal.Values.Count == 0 && !depParamExpVal.Nullable))
                    {
                        return false;
                    }
                }
                depParamExpVal = null;
            }
            return true;
        }

        /// <summary>
        /// Evaluates a stored key or literal with GetEvalExpression, converts each result by data
        /// type through GetParameterValue, and turns it back into text. DateTime values are
        /// formatted with UICulture; other values go through their own ToString(). Array results
        /// are converted in place, and the same array is returned.
        /// </summary>
        private object GetParameterValuesAsString(string defaultValue, string dataType, string Operator)
        {
            CultureInfo culture = this.ReportModel.UICulture;
            object _ParamValue = this.ReportModel.GetEvalExpression(defaultValue);
            if (_ParamValue is object[])
            {
                object[] paramValues = _ParamValue as object[];
                for (int i = 0; i < paramValues.Length; i++)
                {
                    object paramValue = GetParameterValue(paramValues[i], dataType, Operator);
                    paramValues[i] = paramValue == null ? null : paramValue is DateTime ? ((DateTime)paramValue).ToString(culture) : paramValue.ToString().ToString(culture);
                }
                return paramValues;
            }
            else
            {
                object paramValue = GetParameterValue(_ParamValue, dataType, Operator);
                if (paramValue == null)
                {
                    return null;
                }
                else
                {
                    return paramValue is DateTime ? ((DateTime)paramValue).ToString(culture) : paramValue.ToString().ToString(culture);
                }
            }
        }

        /// <summary>
        /// Performs the same conversion as GetParameterValuesAsString but keeps the typed objects,
        /// which EvaluateParameter uses as sort keys.
        /// </summary>
        private object GetParameterValuesAsObject(string defaultValue, string dataType, string Operator)
        {
            object _ParamValue = this.ReportModel.GetEvalExpression(defaultValue);
            if (_ParamValue is object[])
            {
                object[] paramValues = _ParamValue as object[];
                for (int i = 0; i < paramValues.Length; i++)
                {
                    paramValues[i] = GetParameterValue(paramValues[i], dataType, Operator);
                }
                return paramValues;
            }
            else
            {
                return GetParameterValue(_ParamValue, dataType, Operator);
            }
        }

        /// <summary>
        /// Converts an evaluated value toward the parameter's data type, then lets GetParamUIValue
        /// normalise numeric types; null stays null.
        /// </summary>
        private object GetParameterValue(object value, string dataType, string Operator)
        {
            CultureInfo culture = this.ReportModel.UICulture;
            if (dataType == "DateTime" && value != null)
            {
                // With the relative operator the value is kept exactly as it came. Otherwise, text
                // is parsed as a date with the current culture. If that fails and the locale
                // settings hold both a date and a time format, an exact parse is tried with the
                // two formats joined by a space.
                if (Operator == "relative")
                {
                    value = value is DateTime ? (DateTime)value : value;
                }
                else
                {
                    DateTime parsedDate;
                    value = value is DateTime ? (DateTime)value : (DateTime.TryParse(value.ToString(), out parsedDate) ? parsedDate : value);
                    if (!(value is DateTime) && this.ReportModel.LocaleSettings != null && !string.IsNullOrEmpty(this.ReportModel.LocaleSettings.DateFormat) && !string.IsNullOrEmpty(this.ReportModel.LocaleSettings.TimeFormat))
                    {
                        string format = this.ReportModel.LocaleSettings.DateFormat + " " + this.ReportModel.LocaleSettings.TimeFormat;
                        value = DateTime.TryParseExact(value.ToString(), format, null, DateTimeStyles.None, out parsedDate) ? parsedDate : value;
                    }
                }
            }
            else if (dataType == "Integer" && value != null && value is string)
            {
                // Integer and Float text is parsed with UICulture. Parse throws FormatException on
                // text that is not a number, and Float produces a float rather than a double.
                value = int.Parse(value.ToString(), culture);
            }
            else if (dataType == "Float" && value != null && value is string)
            {
                value = float.Parse(value.ToString(), culture);
            }
            if (value == null)
            {
                return null;
            }
            else
            {
                return GetParamUIValue(value, dataType);
            }
        }

        /// <summary>
        /// Casts numeric values to the parameter's type. Integer truncates toward zero, so 3.9
        /// becomes 3, and Float yields a float. Values of other types, and data types not listed,
        /// are returned unchanged; any exception is logged and the input returned.
        /// </summary>
        internal object GetParamUIValue(object paramValue, string dataType)
        {           
            try
            {
                switch (dataType)
                {
                    case "Integer":
                        if (paramValue is int)
                        {
                            return (int)paramValue;
                        }
                        if (paramValue is float)
                        {
                            return (int)(float)paramValue;
                        }
                        if (paramValue is double)
                        {
                            return (int)(double)paramValue;
                        }
                        if (paramValue is long)
                        {
                            return (int)(long)paramValue;
                        }
                        break;
                    case "Float":
                        if (paramValue is int)
                        {
                            return (float)(int)paramValue;
                        }
                        if (paramValue is float)
                        {
                            return (float)paramValue;
                        }
                        if (paramValue is double)
                        {
                            return (float)(double)paramValue;
                        }
                        if (paramValue is long)
                        {
                            return (float)(long)paramValue;
                        }
                        break;
                    case "DateTime":
                        if (paramValue is DateTime)
                        {
                            return (DateTime)paramValue;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0583", "UI value - ", ex, "GetParamUIValue", "ReportParameterModel");
            }
            return paramValue;
        }

        /// <summary>
        /// Sets IsEnabled, applies dataset defaults, cleans up the available rows, and recomputes
        /// the selected Values and Labels from those rows.
        /// </summary>
        private void ValidateValues(ParameterModelExp paramInfoExp, ReportParameterInfo rptParamExpVal, IEnumerable defaultIemSource)
        {
            rptParamExpVal.IsEnabled = true;
            // A default that depends on other parameters and has not been computed yet leaves the
            // parameter disabled until its parents have values.
            if (paramInfoExp.DefaultValueInfo != null && paramInfoExp.DefaultValueInfo.IsParamameterDependent && !paramInfoExp.DefaultValueInfo.IsDefaultUpdated && (rptParamExpVal.Values == null || rptParamExpVal.Values.Count == 0))
            {
                rptParamExpVal.IsEnabled = false;
            }
            else if ((rptParamExpVal.Values == null || (rptParamExpVal.Values != null && rptParamExpVal.Values.Count >= 0)) && paramInfoExp.DefaultValueInfo != null && paramInfoExp.DefaultValueInfo.IsDatasetDependent)
            {
                if (defaultIemSource == null && !paramInfoExp.DefaultValueInfo.IsDefaultUpdated)
                {
                    rptParamExpVal.IsEnabled = false;
                }
                else if (defaultIemSource != null)
                {
                    rptParamExpVal.Values = new List<string>();
                    rptParamExpVal.Labels = new List<string>();
                    foreach (string val in GetDefaultValues(paramInfoExp, defaultIemSource))
                    {
                        rptParamExpVal.Values.Add(val);
                        rptParamExpVal.Labels.Add(val);
                    }
                    paramInfoExp.DefaultValueInfo.IsDefaultUpdated = true;
                }
            }
            else if (rptParamExpVal.Values != null && rptParamExpVal.Values.Count >= 0)
            {
                if (!rptParamExpVal.IsEnabled)
                {
                    rptParamExpVal.IsEnabled = true;
                }
            }

            // Without available values, the Values set above are final; otherwise they are rebuilt
            // from the rows below.
            if (paramInfoExp.AvailableValueInfo == null)
            {
                return;
            }
            // Values are cleared here, so the selection comes from matching rows against
            // defaultValues. When EvaluateDatasetValues passed the current values as the default
            // source, this matching carries those values over.
            rptParamExpVal.Values = new List<string>();
            rptParamExpVal.Labels = new List<string>();
            List<string> defaultValues = null;
            if (defaultIemSource != null)
            {
                defaultValues = GetDefaultValues(paramInfoExp, defaultIemSource);
            }
            
            if (rptParamExpVal.ReportParameterData != null)
            {
                // The loop runs over a copy, so rows can be removed from the real list while
                // iterating.
                foreach (ParameterReportData data in rptParamExpVal.ReportParameterData.ToList<ParameterReportData>())
                {
                    // A row with neither value nor label is removed for a multi-value parameter
                    // that allows neither nulls nor blanks. It is removed for a non-nullable
                    // single-value parameter when both fields are null, and otherwise labelled
                    // (Null). A row with a value but no label shows its value as the label.
                    if (string.IsNullOrEmpty(data.ValueField) && string.IsNullOrEmpty(data.DisplayField))
                    { 
                        if (rptParamExpVal.MultiValue)
                        {
                            if (!ParametersExp[rptParamExpVal.Name].Nullable && !rptParamExpVal.AllowBlank)
                            {
                                rptParamExpVal.ReportParameterData.Remove(data);
                            }
                        }
                        else if (!rptParamExpVal.Nullable && data.ValueField == null && data.DisplayField == null)
                        {
                            rptParamExpVal.ReportParameterData.Remove(data);
                        }
                        else
                        {
                            data.DisplayField = "(Null)";
                        }
                    }
                    else if (string.IsNullOrEmpty(data.DisplayField))
                    {
                        data.DisplayField = data.ValueField;
                    }
                }
            }
            // A null row list disables the parameter; an empty list leaves it enabled.
            if (rptParamExpVal.ReportParameterData == null)
            {
                rptParamExpVal.IsEnabled = false;
            }

            UpdateReportDataSelectedField(rptParamExpVal, defaultValues);
        }

        /// <summary>
        /// Turns each item of the source into a ParameterReportData row. The expression engine is
        /// pointed at the source dataset and pushed for the duration of the loop, then popped and
        /// restored to its previous dataset name.
        /// </summary>
        private void AddParameterReportData(ParameterModelExp paramInfoExp, ReportParameterInfo rptParamExpVal, IEnumerable availableItemSource, string availableItemSourceName)
        {
            rptParamExpVal.ReportParameterData = new List<ParameterReportData>();
            ParameterReportData paramData = null;

            //Switching the expression engine to the available values dataset while reading labels
            string previousDataSetName = Model.ExpressionEngine.DataSetName;
            Model.ExpressionEngine.DataSetName = availableItemSourceName;
            Model.PushReportDataSetEngine(Model.ExpressionEngine.DataSetName);

            foreach (object rptData in availableItemSource)
            {
                paramData = new ParameterReportData();

                // ItemType and ItemProperties come from the base class. Clearing ItemProperties
                // when the item type changes makes the next field lookups use the new type.
                if (rptData != null && this.ItemType != rptData.GetType())
                {
                    this.ItemType = rptData.GetType();
                    this.ItemProperties = null;
                }
                // Items already in a known shape are copied directly; other objects are read
                // through the configured value and label fields.
                if (rptData is ParameterReportData)
                {
                    ParameterReportData data = rptData as ParameterReportData;
                    paramData.DisplayField = data.DisplayField;
                    paramData.ValueField = data.ValueField;
                    rptParamExpVal.ReportParameterData.Add(paramData);
                    data = null;
                }
                else if (rptData is ParameterValue)
                {
                    ParameterValue data = rptData as ParameterValue;
                    paramData.DisplayField = data.Label;
                    paramData.ValueField = data.Value;
                    rptParamExpVal.ReportParameterData.Add(paramData);
                    data = null;
                }
                else if (rptData is ValidValue)
                {
                    ValidValue data = rptData as ValidValue;
                    paramData.DisplayField = data.Label;
                    paramData.ValueField = data.Value;
                    rptParamExpVal.ReportParameterData.Add(paramData);
                    data = null;
                }
                else if (paramInfoExp.AvailableValueInfo != null)
                {
                    // An item is skipped when neither field is configured; a missing label field,
                    // or a null label, falls back to the value.
                    if (paramInfoExp.AvailableValueInfo.ValueField != null || paramInfoExp.AvailableValueInfo.LabelField != null)
                    {
                        if (paramInfoExp.AvailableValueInfo.ValueField != null)
                        {
                            paramData.ValueField = GetParameterValue(paramInfoExp.AvailableValueInfo.ValueField, rptData);
                        }
                        if (paramInfoExp.AvailableValueInfo.LabelField != null)
                        {
                            string displayField = GetParameterValue(paramInfoExp.AvailableValueInfo.LabelField, rptData);
                            paramData.DisplayField = displayField != null ? displayField : paramData.ValueField;
                            displayField = null;
                        }
                        else
                        {
                            paramData.DisplayField = paramData.ValueField;
                        }
                        rptParamExpVal.ReportParameterData.Add(paramData);
                    }
                }
            }
            Model.PopReportDataSetEngine(Model.ExpressionEngine.DataSetName);
            Model.ExpressionEngine.DataSetName = previousDataSetName;

            availableItemSource = null;
            paramData = null;
        }

        /// <summary>
        /// Extracts default value text from the default source. Strings are used as they are, known
        /// row types contribute their value member, and other objects are read through
        /// DefaultValueInfo.ValueField. Items matching none of these add nothing.
        /// </summary>
        private List<string> GetDefaultValues(ParameterModelExp paramInfoExp, IEnumerable defaultIemSource)
        {
            List<string> defaultValues = new List<string>();
            foreach (object defaultData in defaultIemSource)
            {
                //Check if the Type of IEnumerable ItemSource is Same or not
                if (defaultData != null && ItemType != defaultData.GetType())
                {
                    //If the type is different, clear ItemProperties
                    ItemType = defaultData.GetType();
                    ItemProperties = null;
                }

                if (defaultData is string)
                {
                    if (paramInfoExp.Nullable)
                    {
                        defaultValues.Add(defaultData != null ? defaultData.ToString() : null);
                    }
                    else if (defaultData != null)
                    {
                        defaultValues.Add(defaultData.ToString());
                    }
                }
                else if (defaultData is ParameterReportData)
                {
                    defaultValues.Add((defaultData as ParameterReportData).ValueField);
                }
                else if (defaultData is ParameterValue)
                {
                    defaultValues.Add((defaultData as ParameterValue).Value);
                }
                else if (paramInfoExp.DefaultValueInfo != null && paramInfoExp.DefaultValueInfo.ValueField != null)
                {
                    defaultValues.Add(GetParameterValue(paramInfoExp.DefaultValueInfo.ValueField, defaultData));
                }
            }
            defaultIemSource = null;
            return defaultValues;
        }

        /// <summary>
        /// Reads a field of a data item with the expression engine's field engine when one exists,
        /// otherwise with the base class GetValue. The result is returned as text, and null stays
        /// null.
        /// </summary>
        private string GetParameterValue(string fieldName, object rptData)
        {
            object paramValue = null;
            if (Model.ExpressionEngine.FieldEngineBase != null)
            {
                paramValue = Model.ExpressionEngine.FieldEngineBase.GetValue(fieldName, rptData);
            }
            else
            {
                paramValue = GetValue(fieldName, rptData);
            }
            if (paramValue == null)
            {
                return null;
            }
            return paramValue.ToString();
        }

        /// <summary>
        /// Marks rows as selected from the default values and appends the selected rows to Values
        /// and Labels, which ValidateValues has just emptied.
        /// </summary>
        private void UpdateReportDataSelectedField(ReportParameterInfo rptParamExpVal, List<string> defaultValues)
        {
            if (rptParamExpVal.ReportParameterData == null)
            {
                return;
            }
            List<string> paramValues = new List<string>();
            foreach (ParameterReportData defData in rptParamExpVal.ReportParameterData)
            {
                paramValues.Add(defData.ValueField);
            }
            ParameterModelExp paramInfoExp = ParametersExp[rptParamExpVal.Name];
            if (defaultValues != null)
            {
                // No row is selected unless at least one default matches a row value.
                if (defaultValues.Any(defParameter => paramValues.Contains(defParameter)))
                {
                    foreach (ParameterReportData data in rptParamExpVal.ReportParameterData)
                    {
                        // A row is selected when its value is one of the defaults, it is not
                        // (SelectAll), and no row with the same value is selected yet, so a
                        // duplicated value is selected only once.
                        if (data.ValueField != null && !data.ValueField.Equals("(SelectAll)")
                                        && defaultValues.Where((value)=>{ return value !=null &&  (value).ToString().Equals(data.ValueField);}).Count() > 0
                                        && rptParamExpVal.ReportParameterData.Where((value) => { return value != null && value.ValueField != null && value.ValueField.Equals(data.ValueField) && value.IsSelected; }).Count() == 0)
                        {
                            data.IsSelected = true;
                        }
                        // For single-value parameters, the selection moves to the last row with
                        // the same value, the same row GetParameterValue finds with LastOrDefault.
                        if (!rptParamExpVal.MultiValue)
                        {
                            ParameterReportData lastData = rptParamExpVal.ReportParameterData.Where((validValue) => { return validValue != null && validValue.ValueField == data.ValueField; }).LastOrDefault();

                            if (lastData != null && defaultValues.Count > 0 && rptParamExpVal.ReportParameterData.IndexOf(lastData) != rptParamExpVal.ReportParameterData.IndexOf(data))
                            {
                                lastData.IsSelected = true;
                                data.IsSelected = false;
                            }
                        }
                        else if (!data.IsSelected && rptParamExpVal.Values.Contains(data.ValueField))
                        {
                            rptParamExpVal.Values.Add(data.ValueField);
                            rptParamExpVal.Labels.Add(data.DisplayField);
                        }
                        if (data.IsSelected)
                        {
                            rptParamExpVal.Values.Add(data.ValueField);
                            rptParamExpVal.Labels.Add(data.DisplayField);
                        }
                    }
                    // The first default is moved to the front of Values and Labels. With defaults
                    // [C, A] and rows A, B, C, rows A and C are selected in row order as [A, C],
                    // then reordered to [C, A].
                    if (defaultValues != null && defaultValues.FirstOrDefault() != null && rptParamExpVal.Values.Contains(defaultValues.FirstOrDefault()))
                    {
                        int index = rptParamExpVal.Values.IndexOf(defaultValues.First());
                        string tempValue = rptParamExpVal.Values[index];
                        rptParamExpVal.Values.RemoveAt(index);
                        rptParamExpVal.Values.Insert(0, tempValue);
                        tempValue = rptParamExpVal.Labels[index];
                        rptParamExpVal.Labels.RemoveAt(index);
                        rptParamExpVal.Labels.Insert(0, tempValue);
                    }
                }
                // A radio button with no matching row still gets the first default as both its
                // value and its label.
                if (rptParamExpVal.ElementType == BoldReports.Web.ElementType.RadioButton)
                {
                    if ((defaultValues != null && defaultValues.Count > 0) && rptParamExpVal.Values.Count == 0)
                    {
                        rptParamExpVal.Values.Add(defaultValues.FirstOrDefault());
                        rptParamExpVal.Labels.Add(rptParamExpVal.Values.LastOrDefault());
                    }
                }
            }
            else if (paramInfoExp.DefaultValueInfo != null && paramInfoExp.DefaultValueInfo.Values != null && paramInfoExp.DefaultValueInfo.Values.Count > 0)
            {
                // Without a default source, each stored default expression is evaluated to text,
                // and every row with that value is selected and appended.
                foreach (string param in paramInfoExp.DefaultValueInfo.Values)
                {
                    object value = GetParameterValuesAsString(param, paramInfoExp.DataType, paramInfoExp.Operator);
                    foreach (ParameterReportData data in rptParamExpVal.ReportParameterData.Where((validValue) => { return validValue != null && validValue.ValueField != null && validValue.ValueField.Equals(value); }).ToList())
                    {
                        data.IsSelected = true;
                        rptParamExpVal.Values.Add(data.ValueField);
                        rptParamExpVal.Labels.Add(data.DisplayField);
                    }
                }
            }
            paramValues = null;
        }

        /// <summary>
        /// Returns the labels of the selected rows, leaving out the (SelectAll) row.
        /// </summary>
        internal List<string> GetParameterLabels(List<ParameterReportData> reportParameterData)
        {
            return reportParameterData.Select(rpData => rpData).Where(rpData => rpData != null && rpData.IsSelected && rpData.ValueField != "(SelectAll)").Select(rpData => rpData.DisplayField).ToList();

        }
        /// <summary>
        /// Reads a selected item's label and value. For RDL reports, only ParameterReportData and
        /// ParameterValue items are recognised. For RDLC, the member paths are read by reflection,
        /// and a property that is not a string gives null. paramValue keeps its incoming value when
        /// nothing matches.
        /// </summary>
        internal object GetParameterLabel(object selectedItem, string displayMemberPath, string valueMemberPath, ref object paramValue)
        {
            object paramLabel = null;
            if (!this.ReportModel.IsRDLC)
            {
                ParameterReportData paramReportData = selectedItem as ParameterReportData;
                if (paramReportData != null)
                {
                    paramLabel = paramReportData.DisplayField;
                    paramValue = paramReportData.ValueField;
                }

                ParameterValue parameterValue = selectedItem as ParameterValue;
                if (parameterValue != null)
                {
                    paramLabel = parameterValue.Label;
                    paramValue = parameterValue.Value;
                }
            }
            else
            {
                Type type = selectedItem.GetType();
                PropertyInfo[] properties = type.GetProperties();
                if (properties.Where(pi => pi.Name == displayMemberPath).FirstOrDefault() != null)
                {
                    paramLabel = type.GetProperty(displayMemberPath).GetValue(selectedItem, null) as string;
                }
                if (properties.Where(pi => pi.Name == valueMemberPath).FirstOrDefault() != null)
                {
                    paramValue = type.GetProperty(valueMemberPath).GetValue(selectedItem, null) as string;
                }
            }
            return paramLabel;
        }

        /// <summary>
        /// Returns the first current value. When a row has that value, the last such row is used
        /// and index is set to its position; otherwise index keeps the caller's value.
        /// </summary>
        internal string GetParameterValue(ReportParameterInfo rptExpVal, ref int index)
        {
            string value = rptExpVal.Values != null && rptExpVal.Values.Count > 0 && rptExpVal.Values.First() != null ? rptExpVal.Values.First() : null;
            if (rptExpVal.ReportParameterData != null)
            {
                ParameterReportData data = rptExpVal.ReportParameterData.Where((validValue) =>
                     {
                         return validValue != null && validValue.ValueField == value;
                     }).LastOrDefault();
                if (data != null)
                {
                    value = data.ValueField;
                    index = rptExpVal.ReportParameterData.IndexOf(data);
                }
            }
            return value;
        }

        #endregion

        /// <summary>
        /// Releases references and empties the collections. ReportParameters, the collection taken
        /// from the report model in the constructor, is cleared before the reference is dropped,
        /// and ParameterInfoExp is disposed rather than cleared.
        /// </summary>
        public void Dispose()
        {
            this.ReportModel = null;
            if (this.ReportParameters != null)
            {
                this.ReportParameters.Clear();
                this.ReportParameters = null;
            }
            if (this.ParameterInfoExp != null)
            {
                this.ParameterInfoExp.Dispose();
                this.ParameterInfoExp = null;
            }
            if (this.ParametersExpVal != null)
            {
                this.ParametersExpVal.Clear();
                this.ParametersExpVal = null;
            }
            if (this.ParametersExp != null)
            {
                this.ParametersExp.Clear();
                this.ParametersExp = null;
            }
        }

        /// <summary>
        /// Returns the name of the first hidden, non-nullable parameter that has no values or an
        /// empty row list, reading through the report model's ParameterModel. An empty string means
        /// no parameter qualifies.
        /// </summary>
        internal string GetHiddenParamName()
        {
            if (this.ReportModel.ParameterModel.ParametersExpVal != null)
            {
                var parameters = this.ReportModel.ParameterModel.ParametersExpVal.Where((reportParameter) => { return reportParameter.Hidden.GetValueOrDefault() && (!reportParameter.Nullable) && (reportParameter.Values == null || reportParameter.Values.Count == 0 || (reportParameter.ReportParameterData != null && reportParameter.ReportParameterData.Count == 0)); });
                if (parameters.Count() > 0)
                {
                    return parameters.FirstOrDefault().Name;
                }
            }
            return string.Empty;
        }
    }
}
