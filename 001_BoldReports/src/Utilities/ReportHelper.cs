/// <summary>
///  Provides functionalities for processing and exporting the report.
/// </summary>
using System;
using System.IO;
using System.Data;
using System.Linq;
using BoldReports.RDL.DOM;
using System.Collections;
using System.Collections.Generic;
using BoldReports.RDL.Layout;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;
using BoldReports.ServerProcessor;
using System.Net;
using BoldReports.Web;
using ReportParameter = BoldReports.Web.ReportParameter;

#region Bold.Reports.Utilities
namespace BoldReports.Utilities
{
    /// <summary>
    /// Represents a class that provides a properties and methods to process RDL or RDLC report template and provides the support to
    /// export it to other fixed page formats such as PDF, XLS(X), PPT(X), Html, CSV or ImageFormats.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    [JsonObjectAttribute]
    class ReportHelper : IDisposable
    {
        /// <summary>
        /// Defines whether the report is loaded or not.
        /// </summary>
        [JsonPropertyAttribute]
        private bool isReportLoaded;

        /// <summary>
        /// Defines whether the report contains UserID function or not.
        /// </summary>
        [JsonPropertyAttribute]
        internal bool HasUserId { get; set; }

        /// <summary>
        /// Defines whether the current request is GetSchema or not.
        /// </summary>
        [JsonPropertyAttribute]
        internal bool _isGetSchemaRequest { get; set; }

        [JsonPropertyAttribute]
        internal bool _isGetDataRequest { get; set; }

        [JsonPropertyAttribute]
        internal bool IsReportLoaded
        {
            get
            {
                if (ReportModel != null)
                {
                    return ReportModel.HasReport;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the current report model.
        /// </summary>
        [JsonPropertyAttribute]
        internal ReportModel ReportModel { get; set; }

        /// <summary>
        /// Gets or sets the report stream.
        /// </summary>
        [JsonPropertyAttribute]
        public Stream ReportStream { get; set; }

        /// <summary>
        /// Gets or sets the report definition.
        /// </summary>
        [JsonPropertyAttribute]
        public ReportDefinition ReportDefinition { get; set; }

        /// <summary>
        /// Gets or sets the report path.
        /// </summary>
        [JsonPropertyAttribute]
        public string ReportPath { get; set; }

        /// <summary>
        /// Gets or sets the current report server URI.
        /// </summary>
        [JsonPropertyAttribute]
        public string ReportServerUrl { get; set; }

        /// <summary>
        /// Gets or sets the network credentials that are sent to the host and used to authenticate the request.
        /// </summary>
        [JsonPropertyAttribute]
        private ICredentials reportServerCredential = CredentialCache.DefaultCredentials;

        /// <summary>
        /// Gets or sets whether to enable virtual evaluations for large volume of data.
        /// </summary>
        [JsonPropertyAttribute]
        public bool EnableVirtualEvaluation { get; set; }

        /// <summary>
        /// Gets or sets whether to disable page-splitting while rendering large reports.
        /// </summary>
        [JsonPropertyAttribute]
        public bool DisablePageSplitting { get; set; }

        /// <summary>
        /// Gets or sets user profiles for enabling common cache at report level.
        /// </summary>
        [JsonPropertyAttribute]
        public BoldReports.Web.UserProfile UserProfile { get; set; }

        /// <summary>
        /// Gets or sets network credentials that are sent to the host and used to authenticate the request. 
        /// </summary>
        [JsonPropertyAttribute]
        public ICredentials ReportServerCredential
        {
            get { return reportServerCredential; }
            set { reportServerCredential = value; }
        }

        /// <summary>
        /// Gets or sets the forms credential used to authenticate with the report server.
        /// </summary>
        [JsonPropertyAttribute]
        public ReportServerFormsCredential ReportServerFormsCredential { get; set; }

        /// <summary>
        /// Gets or sets the ReportServer instance.
        /// </summary>
        [JsonPropertyAttribute]
        public ReportingServer ReportServer { get; set; }

        /// <summary>
        /// Represents the method that will handle the report load event.
        /// </summary>
        public event ReportLoadedEventHandler ReportLoaded;

        /// <summary>
        /// Sets the reportParameter.
        /// </summary>
        /// <param name="reportParameters">reportParameter to set.</param>
        internal void SetParameters(IEnumerable<ReportParameter> reportParameters)
        {
            if (ReportModel != null)
                ReportModel.SetParameters(reportParameters);
        }

        internal ReportParameterInfoCollection SetParameter(ReportParameterInfo reportParameterInfo)
        {
            if (ReportModel != null)
            {
                //In Render time, we need to set parameters from viewer input.
                if (reportParameterInfo != null && ReportModel.ParameterModel != null && ReportModel.ParameterModel.ParametersExpVal != null)
                {
                    var model = ReportModel.ParameterModel.ParametersExpVal.Where((modelParameter) =>
                    {
                        return modelParameter.Name.Equals(reportParameterInfo.Name);
                    }).FirstOrDefault();

                    if (model != null)
                    {
                        //Need to update in model.
                        model.AllowBlank = reportParameterInfo.AllowBlank;
                        model.Nullable = reportParameterInfo.Nullable;
                        model.Prompt = reportParameterInfo.Prompt;
                        ReportModel.ParameterModel.UpdateParameterValues(model, reportParameterInfo.Values, reportParameterInfo.Labels);
                    }
                }
                ReportParameterInfoCollection reportParameters = ReportModel.GetParameters();
                if (reportParameters != null)
                    if (ReportModel.ProcessedData != null && ReportModel.ProcessedData.DataSourceObjects != null)
                    {
                        var dataSources = ReportModel.ProcessedData.DataSourceObjects;
                        if (dataSources != null)
                        {
                            foreach (ReportParameterInfo parameter in reportParameters)
                            {
                                if (parameter != null && parameter.RelationInfo != null)
                                {
                                    parameter.DataSources = new Dictionary<string, IEnumerable>();
                                    foreach (string dataset in parameter.RelationInfo.DependentDatasets)
                                    {
                                        if (dataSources.ContainsKey(dataset))
                                            parameter.DataSources.Add(dataset, dataSources[dataset]);
                                    }
                                }
                            }
                        }
                    }
                return reportParameters;
            }
            return null;
        }

        internal ReportParameterInfoCollection GetParameters()
        {
            return SetParameter(null);
        }

        /// <summary>
        /// Sets the data source credential(user name and password).
        /// </summary>
        /// <param name="dataSourceCredentials">dataSourceCredential which has the user name and password.</param>
        internal void SetDataSourceCredentials(IEnumerable<DataSourceCredentials> dataSourceCredentials)
        {
            if (ReportModel != null && !ReportModel.IsRDLC && ReportModel.HasReport)
                ReportModel.SetDataSourceCredentials(dataSourceCredentials);
        }

        internal ReportDataSourceInfoCollection GetDataSources()
        {
            if (ReportModel != null && !ReportModel.IsRDLC && ReportModel.HasReport)
                return ReportModel.GetDataSources();
            return null;
        }

        /// <summary>
        /// Process and loads the report from the specified report stream/definition.
        /// </summary>
        public void LoadReport()
        {
            try
            {
                if (!isReportLoaded)
                {
                    if (ReportModel == null)
                    {
                        ReportModel = new ReportModel();
                        ReportModel.ReportLoaded += ReportModel_ReportLoaded;
                    }

                    ReportModel.isGetSchemaRequest = this._isGetSchemaRequest;
                    ReportModel.isGetDataRequest = this._isGetDataRequest;

                    ReportModel.ReportServerUrl = ReportServerUrl;
                    ReportModel.ReportingServer = ReportServer;
                    ReportModel.ReportServerCredential = ReportServerCredential;
                    ReportModel.ReportServerFormsCredential = ReportServerFormsCredential;
                    ReportModel.EnableVirtualEvaluation = EnableVirtualEvaluation;
                    ReportModel.DisablePageSplitting = DisablePageSplitting;
                    ReportModel.UserProfile = UserProfile;
                    if (ReportStream != null)
                        ReportModel.LoadReport(ReportStream);
                    else if(ReportDefinition != null)
                        ReportModel.LoadReport(ReportDefinition);
                    else
                    {
                        ReportModel.ReportPath = ReportPath;
                        ReportModel.ProcessReport();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error stays on the model, where GetReportErrorDetails reads it.
                ReportModel.AddExceptionDetails(ex is ReportException ? ((ReportException)ex).ErrorInformation : new ErrorInformation() { Message = ex.Message, Detail = ex.StackTrace });
            }
        }

        /// <summary>
        /// Checks whether the report model contains any user parameters reference.
        /// </summary>
        /// <param name="errorMsg">Return common cache error message.</param>
        /// <returns>True if user params are found in report.</returns>
        public bool EnableReportCommonCache(out string errorMsg)
        {
            errorMsg = "";
            return ReportModel != null ? ReportModel.HasUserProfiles(out errorMsg) : false;
        }

        /// <summary>
        /// Created to get the report item + values in a report using Filter object(s) and isSchema flag for specific report item.
        /// </summary>
        /// <param name="filter">JSON list of report items and parameter values to filter by.</param>
        /// <param name="isSchema">True to get the schema instead of the data.</param>
        /// <returns>The serialized report data, or null on failure.</returns>
        public string GetReportData(object filter = null, bool isSchema = false)
        {
            var dataSets = new Dictionary<string, SortedList<string, ReportDataResult>>();
            List<object> reportItems = new List<object>();
            List<string> filterItemNames = new List<string>();
            List<string> filterColumns = new List<string>();
            Dictionary <string, List<string>> filterJsonItems = new Dictionary<string, List<string>>();
            List<ReportParameter> _reportParameters = new List<ReportParameter>();

            if (filter != null && !isSchema)
            {
                reportItems = JsonConvert.DeserializeObject<List<object>>(filter.ToString());
                foreach (var object_item in reportItems)
                {
                    var _itemDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(object_item.ToString());
                    bool _isReportParameter = _itemDictionary.ContainsKey("Value");
                    if (_isReportParameter)
                    {
                        ReportParameter _reportParameter = new ReportParameter();
                        foreach (var _pair in _itemDictionary)
                        {
                            if (_pair.Key == "name" && _reportParameter.Name == null)
                                _reportParameter.Name = _pair.Value.ToString();
                            else if (_pair.Key == "Value" && _reportParameter.Values.Count == 0)
                                _reportParameter.Values = JsonConvert.DeserializeObject<List<string>>(_pair.Value.ToString());
                            else if (_pair.Key == "Label" && _reportParameter.Labels.Count == 0)
                                _reportParameter.Labels = JsonConvert.DeserializeObject<List<string>>(_pair.Value.ToString());
                        }
                        _reportParameters.Add(_reportParameter);
                    }
                    else
                    {
                        string _itemName = _itemDictionary["name"].ToString();
                        List<string> _columns = JsonConvert.DeserializeObject<List<string>>(_itemDictionary["data-columns"].ToString());
                        filterItemNames.Add(_itemName);
                        filterColumns.AddRange(_columns);
                        filterJsonItems.Add(_itemName, _columns);
                    }
                }
            }

            _isGetSchemaRequest = isSchema;
            _isGetDataRequest = !isSchema;

            LoadReport();
            if (!ReportModel.HasReport)
                return null;

            if (_reportParameters.Count > 0)
            {
                ReportModel.SetParameters(_reportParameters);
            }

            List<IReportItemModeler> filterItems = null;
            List<IReportItemModeler> reportItemModelers = new List<IReportItemModeler>();

            if (ReportModel.BodyReportItemModels.Count > 0) reportItemModelers.AddRange(ReportModel.BodyReportItemModels);
            if (ReportModel.HeaderReportItemModels != null) reportItemModelers.AddRange(ReportModel.HeaderReportItemModels);
            if (ReportModel.FooterReportItemModels != null) reportItemModelers.AddRange(ReportModel.FooterReportItemModels);

            if (filterItemNames != null && filterItemNames.Count > 0)
            {
                filterItems = reportItemModelers.Where(item => filterItemNames.Contains(item.Name)).ToList();
            }
            else
                filterItems = reportItemModelers;

            try
            {
                if (filterItems.Count > 0)
                {
                    SortedList<string, ReportDataResult> _datasetsData = new SortedList<string, ReportDataResult>();
                    ReportModel.Evaluate();

                    foreach (IReportItemModeler item in filterItems)
                    {
                        ReportDataResult chartDataResult = item.GetItemData(filterJsonItems, isSchema);
                        if (chartDataResult != null)
                            _datasetsData.Add(item.Name, chartDataResult);
                    }
                    if (_datasetsData.Count > 0)
                        dataSets.Add("reportitems", _datasetsData);
                }
                if (ReportModel.ParameterModel != null && filter == null)
                {
                    SortedList<string, ReportDataResult> _parameterData = ReportModel.ParameterModel.GetParameterData(filter, isSchema);
                    if (_parameterData != null && _parameterData.Count > 0)
                        dataSets.Add("parameter", _parameterData);
                }
                Dispose();
                return BoldReports.Web.ReportViewer.Internal.JSONSerializer.Serialize(dataSets);
            }
            catch (Exception) { }
            return null;
        }

        internal string GetReportErrorDetails()
        {
            string _exceptionDetails = string.Empty;
            if (ReportModel != null)
            {
                if (ReportModel.ExceptionDetails != null && ReportModel.ExceptionDetails.Count > 0)
                {
                    _exceptionDetails = ReportModel.ExceptionDetails.Aggregate(string.Empty, (current, msg) => current + msg.Message + "\n");
                }
                if (ReportModel.ProcessedData != null && ReportModel.ProcessedData.HasException && ReportModel.ProcessedData.Exception != null && !ReportModel.ProcessedData.Exception.Message.ToLower().Contains("parameter"))
                    _exceptionDetails += ReportModel.ProcessedData.Exception.Message;
            }
            return _exceptionDetails;
        }

        /// <summary>
        /// Clear properties used in GetData
        /// </summary>
        public void Dispose()
        {
            if (this.ReportModel != null)
            {
                this.ReportModel.Dispose();
                this.ReportModel = null;
            }
            this.ReportServerUrl = null;
            reportServerCredential = null;
            this.ReportServer = null;
            this.ReportServerFormsCredential = null;
            this.ReportPath = null;
            this.ReportStream = null;
            this.ReportDefinition = null;
            this.isReportLoaded = false;
        }

        private void ReportModel_ReportLoaded(object sender, EventArgs e)
        {
            if (ReportModel != null && ReportModel.HasReport)
            {
                HasUserId = ReportModel.ExpressionEngine.HasUserId;
                ReportModel.InitilizeReport();
            }
            ReportLoadedEventHandler handler = this.ReportLoaded;
            if (handler != null)
                handler(this, e);
        }
    }
}
#endregion
