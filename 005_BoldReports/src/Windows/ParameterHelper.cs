namespace BoldReports.Windows
{
    using BoldReports.RDL.ServerProcessor;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents the class that contains methods to set parameter values, datasources etc.
    /// </summary>
    [JsonObject]
    public class ParameterHelper
    {
        #region Fields

        [JsonProperty]
        private bool isReportLoaded;

        [JsonProperty]
        private ICredentials reportServerCredential = CredentialCache.DefaultCredentials;

        #endregion


        #region Properties

        [JsonProperty]
        internal BoldReports.RDL.Data.ReportModel ReportModel { get; set; }

        [JsonProperty]
        internal bool HasUserId { get; set; }

        [JsonProperty]
        internal bool HasExtendedAttributes { get; set; }

        /// <summary>
        /// Get or set report stream.
        /// </summary>
        [JsonProperty]
        public Stream ReportStream { get; set; }

        /// <summary>
        /// Get or set report definition.
        /// </summary>
        [JsonProperty]
        public BoldReports.RDL.DOM.ReportDefinition ReportDefinition { get; set; }

        /// <summary>
        /// Gets or sets the ReportPath.
        /// </summary>
        [JsonProperty]
        public string ReportPath { get; set; }

        /// <summary>
        /// Gets or sets the Report Server URL.
        /// </summary>
        [JsonProperty]
        public string ReportServerUrl { get; set; }

        /// <summary>
        /// Gets or sets the Server Credential.
        /// </summary>
        [JsonProperty]
        public ICredentials ReportServerCredential
        {
            get
            {
                return this.reportServerCredential;
            }
            set
            {
                this.reportServerCredential = value;
            }
        }

        /// <summary>
        /// Gets or sets the Server Forms Credential.
        /// </summary>
        [JsonProperty]
        public ReportServerFormsCredential ReportServerFormsCredential { get; set; }

        /// <summary>
        /// Gets or sets the boolean value to enable virtual evaluation.
        /// </summary>
        [JsonProperty]
        public bool EnableVirtualEvaluation { get; set; }

        /// <summary>
        /// Gets or sets the boolean value to disable page splitting.
        /// </summary>
        [JsonProperty]
        public bool DisablePageSplitting { get; set; }


        /// <summary>
        /// Get or sets the user profile.
        /// </summary>
        [JsonProperty]
        public UserProfile UserProfile { get; set; }

        /// <summary>
        /// Gets or sets the report server type.
        /// </summary>
        [JsonProperty]
        public ReportingServer ReportServer { get; set; }

        #endregion

        #region Public Events

        /// <summary>
        /// Event will raise after layout report is processed.
        /// </summary>
        public event ReportLoadedEventHandler ReportLoaded;

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the report parameters.
        /// </summary>
        /// <param name="reportParameters">To pass report parameters.</param>
        public void SetParameters(IEnumerable<ReportParameter> reportParameters)
        {
            if (this.ReportModel != null)
            {
                this.ReportModel.SetParameters(reportParameters);
            }
        }

        /// <summary>
        /// Sets the report parameter.
        /// </summary>
        /// <param name="reportParameterInfo">To pass report parameter.</param>
        /// <returns>Returns the report parameter info collection.</returns>
        public ReportParameterInfoCollection SetParameter(ReportParameterInfo reportParameterInfo)
        {
            if (this.ReportModel != null)
            {
                List<string> updatedParams = new List<string>();
                if (reportParameterInfo != null && this.ReportModel.ParameterModel != null && this.ReportModel.ParameterModel.ParametersExpVal != null)
                {
                    var parameter = this.ReportModel.ParameterModel.ParametersExpVal.Where(modelParameter => modelParameter.Name.Equals(reportParameterInfo.Name)).FirstOrDefault();

                    if (parameter != null)
                    {
                        parameter.AllowBlank = reportParameterInfo.AllowBlank;
                        parameter.Nullable = reportParameterInfo.Nullable;
                        parameter.Prompt = reportParameterInfo.Prompt;
                        updatedParams = this.ReportModel.ParameterModel.UpdateParameterValues(parameter, reportParameterInfo.Values, reportParameterInfo.Labels);
                    }
                }
                var updatedParameters = new ReportParameterInfoCollection();

                if (updatedParams != null && updatedParams.Count > 0)
                {
                    var reportParameters = this.ReportModel.GetParameters();
                    if (reportParameters != null)
                    {
                        foreach (var parameter in reportParameters)
                        {
                            if (updatedParams.Contains(parameter.Name))
                            {
                                updatedParameters.Add(parameter);
                            }
                        }
                    }

                    if (updatedParameters != null && updatedParameters.Count > 0)
                    {
                        if (this.ReportModel.ProcessedData != null && this.ReportModel.ProcessedData.DataSourceObjects != null)
                        {
                            Dictionary<string, IEnumerable> datasources = this.ReportModel.ProcessedData.DataSourceObjects;

                            foreach (ReportParameterInfo parameterInfo in updatedParameters)
                            {
                                if (parameterInfo != null && parameterInfo.RelationInfo != null)
                                {
                                    parameterInfo.DataSources = new Dictionary<string, IEnumerable>();

                                    foreach (string dataset in parameterInfo.RelationInfo.DependentDatasets)
                                    {
                                        if (datasources.ContainsKey(dataset))
                                        {
                                            parameterInfo.DataSources.Add(dataset, datasources[dataset]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return updatedParameters;
            }
            return null;
        }

        /// <summary>
        /// Gets report parameters.
        /// </summary>
        /// <returns>Return report parameters.</returns>
        public ReportParameterInfoCollection GetParameters()
        {
            if (this.ReportModel == null)
            {
                return null;
            }

            return this.ReportModel.GetParameters();
        }

        /// <summary>
        /// Sets the data source credentials.
        /// </summary>
        /// <param name="dataSourceCredentials">To pass data source credentials.</param>
        public void SetDataSourceCredentials(IEnumerable<DataSourceCredentials> dataSourceCredentials)
        {
            if (this.ReportModel != null && !this.ReportModel.IsRDLC && this.ReportModel.HasReport)
            {
                this.ReportModel.SetDataSourceCredentials(dataSourceCredentials);
            }
        }

        /// <summary>
        /// Gets the report data sources.
        /// </summary>
        /// <returns>Returns the report data source info collection.</returns>
        public ReportDataSourceInfoCollection GetDataSources()
        {
            if (this.ReportModel != null && !this.ReportModel.IsRDLC && this.ReportModel.HasReport)
            {
                return this.ReportModel.GetDataSources();
            }

            return null;
        }

        /// <summary>
        /// Get records count.
        /// </summary>
        /// <returns>Returns the list of data set info.</returns>
        public List<DataSetInfo> GetDataSetRecordsCount()
        {
            if (this.ReportModel != null)
            {
                return this.ReportModel.GetDataSetRecordsCount();
            }
            return null;
        }

        /// <summary>
        /// Load Report.
        /// </summary>        
        public void LoadReport()
        {
            try
            {
                if (!isReportLoaded)
                {
                    if (this.ReportModel == null)
                    {
                        this.ReportModel = new BoldReports.RDL.Data.ReportModel();
                        this.ReportModel.ReportLoaded += ReportModel_ReportLoaded;
                    }
                    this.ReportModel.ReportServerUrl = this.ReportServerUrl;

                    this.ReportModel.ReportingServer = this.ReportServer;

                    this.ReportModel.ReportServerCredential = this.ReportServerCredential;
                    this.ReportModel.ReportServerFormsCredential = this.ReportServerFormsCredential;

                    this.ReportModel.EnableVirtualEvaluation = this.EnableVirtualEvaluation;
                    this.ReportModel.DisablePageSplitting = this.DisablePageSplitting;

                    this.ReportModel.UserProfile = this.UserProfile;

                    if (this.ReportStream != null)
                    {
                        this.ReportModel.LoadReport(this.ReportStream);
                    }
                    else if (this.ReportDefinition != null)
                    {
                        this.ReportModel.LoadReport(this.ReportDefinition);
                    }
                    else
                    {
                        this.ReportModel.ReportPath = this.ReportPath;
                        this.ReportModel.ProcessReport();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Dispose the report created using parameterhelper.
        /// </summary>
        public void Dispose()
        {
            if (this.ReportModel != null)
            {
                this.ReportModel.ReportLoaded -= this.ReportModel_ReportLoaded;
                this.ReportModel.Dispose();
                this.ReportModel = null;
            }

            this.ReportServerUrl = null;
            this.reportServerCredential = null;
            this.ReportServer = null;
            this.ReportServerFormsCredential = null;
            this.ReportPath = null;
            this.ReportStream = null;
            this.ReportDefinition = null;
            this.isReportLoaded = false;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Triggered while ReportModel is loaded successfully.
        /// </summary>
        /// <param name="sender">Indicates the Report Model.</param>
        /// <param name="e">Event argument for layout report.</param>
        private void ReportModel_ReportLoaded(object sender, EventArgs e)
        {
            if (this.ReportModel != null && this.ReportModel.HasReport)
            {
                this.HasUserId = this.ReportModel.ExpressionEngine.HasUserId;
                this.HasExtendedAttributes = this.ReportModel.ExpressionEngine.HasExtendedAttributes;
            }
            ReportLoadedEventHandler handler = this.ReportLoaded;
            if (handler != null)
                handler(this, e);
        }
        #endregion
    }
}
