/*
 * Connects the report designer to a report server through one lazily created
 * ServerReportProcessor. The constructor copies URL, path and credentials from the configured
 * ReportServer, then from ReportingServer, then from a request's reportInfo JSON, each later
 * source overwriting the earlier ones. It also loads shared data source, dataset and report part
 * mappings. The public methods then forward to the processor to load, draft, publish and list
 * reports, report parts, categories, attributes and shared data. They log any error message and
 * mostly return null or false rather than throwing. Loaded report streams are rewound and
 * deserialized through ReportUtil, and PublishStatus carries publish results back to callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using BoldReports.Intenal.Server;
using BoldReports.RDL.DOM;
using BoldReports.RDL.DOM.Server;
using BoldReports.ServerProcessor;
using BoldReports.Web.ReportDesigner.Internal;
using BoldReports.Web.ReportDesigner.Internal.JsonModel;
using BoldReports.Web.ReportDesigner.Internal.Util;
using Syncfusion.Reports.EJ.Server;
using CatalogItem = Syncfusion.Reports.EJ.Server.CatalogItem;
using ItemTypeEnum = Syncfusion.Reports.EJ.Server.ItemTypeEnum;
using DataSourceDefinition = BoldReports.RDL.DOM.Server.DataSourceDefinition;

namespace BoldReports.Web.ReportDesigner
{
    /// <summary>
    /// Exception that carries only a message; GetSharedDataInfo throws it when the server returns a
    /// null shared data source definition.
    /// </summary>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
        "CA1032:Implement standard exception constructors")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1064:Exceptions should be public")]
    internal class DataException : Exception
    {
        public DataException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Configured once in the constructor. Every later call goes through the ServerReportProcessor
    /// property, so settings applied to the processor there persist for the life of the instance.
    /// </summary>
    internal class ReportProcessor
    {
        /// <summary>
        /// Backing field created on first use by the ServerReportProcessor property and not
        /// replaced afterwards, so mapping and credential settings made on it accumulate.
        /// </summary>
        private ServerReportProcessor serverReportProcessor;

        internal DesignHelperSettings DesignConfig { get; set; }

        /// <summary>
        /// designConfig must be non-null because its servers are read at once. reportJson is
        /// optional; when it is null or empty, only the configured servers are applied.
        /// </summary>
        public ReportProcessor(DesignHelperSettings designConfig, Dictionary<string, object> reportJson = null)
        {
            this.DesignConfig = designConfig;
            // Both servers must be assigned before the first ServerReportProcessor access, because
            // that getter copies them onto the processor every time it is read.
            this.ReportServer = designConfig.ReportServer;
            this.ReportingServer = designConfig.ReportingServer;

            if (this.ReportServer != null)
            {
                if (!string.IsNullOrEmpty(this.ReportServer.ReportPath))
                {
                    this.ServerReportProcessor.ReportPath = this.ReportServer.ReportPath;
                }

                if (!string.IsNullOrEmpty(this.ReportServer.ReportServerUrl))
                {
                    this.ServerReportProcessor.ReportServerUrl = this.ReportServer.ReportServerUrl;
                }

                if (this.ReportServer.ReportServerCredential != null)
                {
                    this.ServerReportProcessor.ReportServerCredential = this.ReportServer.ReportServerCredential;
                }
            }

            // Applied after ReportServer, so any non-empty ReportingServer value replaces the one
            // just set; a URL present in both ends up as the ReportingServer URL.
            if (this.ReportingServer != null)
            {
                if (!string.IsNullOrEmpty(this.ReportingServer.ReportPath))
                {
                    this.ServerReportProcessor.ReportPath = this.ReportingServer.ReportPath;
                }

                if (!string.IsNullOrEmpty(this.ReportingServer.ReportServerUrl))
                {
                    this.ServerReportProcessor.ReportServerUrl = this.ReportingServer.ReportServerUrl;
                }

                if (this.ReportingServer.ReportServerCredential != null)
                {
                    this.ServerReportProcessor.ReportServerCredential =
                        this.ReportingServer.ReportServerCredential;
                }
            }

            if (reportJson != null && reportJson.Count > 0)
            {
                if (reportJson.ContainsKey("reportInfo"))
                {
                    if (reportJson["reportInfo"] != null)
                    {
                        // reportInfo arrives as a JSON string inside the outer dictionary and is
                        // parsed a second time here. Its values win over both configured servers
                        // because they are applied last.
                        var reportInfo = JsonConverter.Deserialize<Dictionary<string, object>>(
                            reportJson["reportInfo"].ToString());
                        if (reportInfo != null && reportInfo.Count > 0)
                        {
                            if (reportInfo.ContainsKey("reportServerUrl"))
                            {
                                if (reportInfo["reportServerUrl"] != null)
                                {
                                    this.ServerReportProcessor.ReportServerUrl =
                                        reportInfo["reportServerUrl"].ToString();
                                }
                            }

                            if (reportInfo.ContainsKey("reportPath"))
                            {
                                this.ServerReportProcessor.ReportPath = reportInfo["reportPath"].ToString();
                            }

                            // The credential is replaced only when both keys are present; a
                            // request carrying just a username keeps whatever credential the
                            // servers supplied.
                            if (reportInfo.ContainsKey("username") && reportInfo.ContainsKey("password"))
                            {
                                this.Username = reportInfo["username"].ToString();
                                this.Password = reportInfo["password"].ToString();
                                this.ServerReportProcessor.ReportServerCredential =
                                    new NetworkCredential(this.Username, this.Password);
                            }

                            // These two names later decide which shared item GetSharedDataSource,
                            // GetSharedDataInfo and GetSharedDataSetInfo fetch.
                            if (reportInfo.ContainsKey("dataSourceRefer"))
                            {
                                this.ShareDataSource = reportInfo["dataSourceRefer"].ToString();
                            }

                            if (reportInfo.ContainsKey("dataSetRefer"))
                            {
                                this.ShareDataSet = reportInfo["dataSetRefer"].ToString();
                            }
                        }
                    }
                }

                // A sharedDataMapping key takes priority through the else-if. While that key
                // exists, datasourceMapping is ignored even when the sharedDataMapping value is
                // null.
                if (reportJson.ContainsKey("sharedDataMapping"))
                {
                    if (reportJson["sharedDataMapping"] != null)
                    {
                        var sharedDataInfo = JsonConverter.Deserialize<DataSourceMapping>(
                            reportJson["sharedDataMapping"].ToString());
                        if (sharedDataInfo != null)
                        {
                            // Replaces any earlier mapping with a one-entry dictionary that maps
                            // the shared mapping's Name to its DataSourceId.
                            this.ServerReportProcessor.DataSourceMappingInfo =
                                new Dictionary<string, string>();
                            this.ServerReportProcessor.DataSourceMappingInfo.Add(
                                sharedDataInfo.Name,
                                sharedDataInfo
                                    .DataSourceId);
                        }
                    }
                }
                else if (reportJson.ContainsKey("datasourceMapping"))
                {
                    if (reportJson["datasourceMapping"] != null)
                    {
                        this.UpdateDataSourceMapping(reportJson["datasourceMapping"].ToString());
                    }
                }

                if (reportJson.ContainsKey("datasetMapping"))
                {
                    if (reportJson["datasetMapping"] != null)
                    {
                        this.UpdateDataSetMapping(reportJson["datasetMapping"].ToString());
                    }
                }

                if (reportJson.ContainsKey("reportPartMapping"))
                {
                    if (reportJson["reportPartMapping"] != null)
                    {
                        // The report part mapping is a plain list of strings, stored on the
                        // processor as parsed.
                        this.ServerReportProcessor.ReportPartMappingInfo =
                            JsonConverter.Deserialize<List<string>>(reportJson["reportPartMapping"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Leaves DesignConfig and both servers null. The error paths read DesignConfig.Logger, so
        /// DesignConfig must be assigned before any call that can fail.
        /// </summary>
        public ReportProcessor()
        {
        }

        internal string Username { get; set; }

        internal string Password { get; set; }

        internal string ShareDataSource { get; set; }

        internal string ShareDataSet { get; set; }
        /// <summary>
        /// Creates the processor lazily. On every read it copies the current ReportServer and
        /// ReportingServer onto the processor, so later changes to those properties reach it on its
        /// next use.
        /// </summary>
        internal ServerReportProcessor ServerReportProcessor
        {
            get
            {
                if (this.serverReportProcessor == null)
                {
                    this.serverReportProcessor = new ServerReportProcessor();
                }

                this.serverReportProcessor.ReportServer = this.ReportServer;
                this.serverReportProcessor.ReportingServer = this.ReportingServer;
                return this.serverReportProcessor;
            }
        }

        internal ReportServer ReportServer { get; set; }

        internal ReportingServer ReportingServer { get; set; }

      
        #region Save Load Report

        /// <summary>
        /// Any error message from the processor counts as failure: it is logged and null is
        /// returned. Otherwise the stream is rewound so deserialization starts at the first byte,
        /// wherever the processor left the position. Errors from the deserializer come back through
        /// errorMsg.
        /// </summary>
        public object GetDraftReport(SaveAction saveAction, string reportName, out string errorMsg)
        {
            var reportStream = this.ServerReportProcessor.GetDraftReport(reportName, out errorMsg);

            if (!string.IsNullOrEmpty(errorMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to retrive report from Draft", new Exception(errorMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return null;
            }

            reportStream.Position = 0;
            return ReportUtil.DeSerializeReport(this.DesignConfig, reportStream, saveAction, out errorMsg);
        }

        /// <summary>
        /// Same flow as GetDraftReport, but it reads the report definition the processor is
        /// configured for instead of a named draft.
        /// </summary>
        public object GetReport(SaveAction saveAction, out string errorMsg)
        {
            var reportStream = this.ServerReportProcessor.GetReportDefinition(out errorMsg);

            if (!string.IsNullOrEmpty(errorMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to retrive report from ReportServer", new Exception(errorMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return null;
            }

            reportStream.Position = 0;
            return ReportUtil.DeSerializeReport(this.DesignConfig, reportStream, saveAction, out errorMsg);
        }

        /// <summary>
        /// An error message is logged but does not change the result; the processor's status is
        /// returned as is.
        /// </summary>
        public bool HasDraftReport()
        {
            var msg = string.Empty;
            var status = this.ServerReportProcessor.HasDraftReport(out msg);
            if (!string.IsNullOrEmpty(msg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to save the report into ReportServer draft", new Exception(msg), MethodBase.GetCurrentMethod(), ErrorType.Error);
            }

            return status;
        }

        public bool CreateDraftReport(string reportName, byte[] report, out string errMsg)
        {
            bool status = this.ServerReportProcessor.CreateDraftReport(reportName, report, out errMsg);

            // Failure means either a false status or any error message. A true status that comes
            // with a message is still reported as false.
            if (!status || !string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(
                    this.DesignConfig.Logger,
                    "Failed to save the report into ReportServer draft",
                    new Exception(errMsg),
                    MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return false;
            }

            return status;
        }

        /// <summary>
        /// Returns null on failure. On success the status fields are filled only when a
        /// ReportingServer is configured; otherwise the returned object keeps its defaults, Status
        /// false and Version null.
        /// </summary>
        public PublishStatus SetReport(byte[] report, out string errMsg)
        {
            PublishStatus status = new PublishStatus();
            bool state = this.ServerReportProcessor.SetReportDefinition(report, out errMsg);

            if (!state || !string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to save report into ReportServer", new Exception(errMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return null;
            }

            if (this.ServerReportProcessor.ReportingServer != null)
            {
                status.Status = state;
                status.Version = this.ServerReportProcessor.ReportingServer.Version;
            }

            return status;
        }

        /// <summary>
        /// Publishes a new report under category with the same failure rule as SetReport. On
        /// success with a ReportingServer, the result also carries the PublishId and Version the
        /// server recorded.
        /// </summary>
        public PublishStatus CreateReport(
            string reportName,
            string category,
            byte[] report,
            out string errMsg)
        {
            PublishStatus status = new PublishStatus();
            bool state = this.ServerReportProcessor.CreateReport(reportName, category, report, out errMsg);

            if (!state || !string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to save report into ReportServer", new Exception(errMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return null;
            }

            if (this.ServerReportProcessor.ReportingServer != null)
            {
                status.Status = state;
                status.PublishId = this.ServerReportProcessor.ReportingServer.PublishId;
                status.Version = this.ServerReportProcessor.ReportingServer.Version;
            }

            return status;
        }

        /// <summary>
        /// Like HasDraftReport, this logs an error message but still returns the processor's
        /// status; the message also goes back to the caller through errMsg.
        /// </summary>
        public bool HasReportPart(string reportPartName, Guid reportPartId, out string errMsg)
        {
            var status = this.ServerReportProcessor.HasReportPart(reportPartName, reportPartId, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                "Failed to validate the report part exist in ReportServer", new Exception(errMsg), MethodBase.GetCurrentMethod(),
                ErrorType.Error);
            }

            return status;
        }

        /// <summary>
        /// Same success and failure rules as CreateReport, applied to a report part with its type
        /// and description.
        /// </summary>
        public PublishStatus CreateReportPart(
            string reportPartName,
            string reportPartType,
            string partDescription,
            byte[] reportPartData,
            out string errMsg)
        {
            PublishStatus status = new PublishStatus();
            bool state = this.ServerReportProcessor.CreateReportPart(
                reportPartName,
                reportPartType,
                partDescription,
                reportPartData,
                out errMsg);

            if (!state || !string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to save report part in ReportServer", new Exception(errMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return null;
            }

            if (this.ServerReportProcessor.ReportingServer != null)
            {
                status.Status = state;
                status.Version = this.ServerReportProcessor.ReportingServer.Version;
                status.PublishId = this.ServerReportProcessor.ReportingServer.PublishId;
            }

            return status;
        }

        /// <summary>
        /// Updates the part identified by reportPartId; the result follows the same rules as
        /// CreateReportPart.
        /// </summary>
        public PublishStatus EditReportPart(
            string reportPartName,
            Guid reportPartId,
            string reportPartType,
            string partDescription,
            byte[] reportPartData,
            out string errMsg)
        {
            PublishStatus status = new PublishStatus();
            bool state = this.ServerReportProcessor.EditReportPart(
                reportPartName,
                reportPartId,
                reportPartType,
                partDescription,
                reportPartData,
                out errMsg);

            if (!state || !string.IsNullOrEmpty(errMsg))
            {
                 ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to update the report part in ReportServer", new Exception(errMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return null;
            }

            if (this.ServerReportProcessor.ReportingServer != null)
            {
                status.Status = state;
                status.Version = this.ServerReportProcessor.ReportingServer.Version;
                status.PublishId = this.ServerReportProcessor.ReportingServer.PublishId;
            }

            return status;
        }

        /// <summary>
        /// A null stream counts as failure here, as does any error message. The server Version is
        /// written into the caller's publishStatus, so that argument must be non-null whenever a
        /// ReportingServer is configured.
        /// </summary>
        public object GetReportPart(SaveAction saveAction, string reportPartName, Guid reportPartId, 
            PublishStatus publishStatus, out string errorMsg)
        {
            var reportStream = this.ServerReportProcessor.GetReportPart(reportPartName, reportPartId,
                out errorMsg);

            if (reportStream == null || !string.IsNullOrEmpty(errorMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to download the report part from ReportServer", new Exception(errorMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return null;
            }

            if (this.ServerReportProcessor.ReportingServer != null)
            {
                publishStatus.Version = this.ServerReportProcessor.ReportingServer.Version;
            }

            reportStream.Position = 0;
            return ReportUtil.DeSerializeReport(this.DesignConfig, reportStream, saveAction, out errorMsg);
        }
        #endregion

        #region Category Items

        /// <summary>
        /// Returns the processor's catalog as an object, or null when the catalog is null or an
        /// error message is set.
        /// </summary>
        public object GetReportPartCatalog(out string errMsg)
        {
            var status = this.ServerReportProcessor.GetReportPartCatalog(out errMsg);

            if (status == null || !string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to get the report part catelogue items",
                    new Exception(errMsg), MethodBase.GetCurrentMethod(), ErrorType.Error);
                return null;
            }

            return status;
        }

        #endregion

        #region Category Directory

        /// <summary>
        /// Same null-or-message failure rule as GetReportPartCatalog, applied to the category the
        /// processor creates.
        /// </summary>
        public object CreateCategory(string categoryName, string description, out string errMsg)
        {
            var status = this.ServerReportProcessor.CreateCategory(categoryName, description, out errMsg);

            if (status == null || !string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to create category into ReportServer", new Exception(errMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return null;
            }

            return status;
        }
        #endregion
        #region GetAttributes
        /// <summary>
        /// Unlike most methods here, an error message is logged and then thrown as an Exception, so
        /// callers must catch it. isIgnoreCache is passed straight to the processor.
        /// </summary>
        internal Dictionary<string, string> GetAttributeValues(List<string> customAttributes, bool isIgnoreCache)
        {
            string msg = null;
            Dictionary<string, string> values = this.ServerReportProcessor.GetAttributeValues(customAttributes, out msg, isIgnoreCache);
            if (!string.IsNullOrEmpty(msg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to retrive attributes from ReportServer", new Exception(msg), MethodBase.GetCurrentMethod(), ErrorType.Error);
                throw new Exception(msg);
            }

            return values;
        }
        #endregion
        #region SharedData
        /// <summary>
        /// Looks up only the name taken from reportInfo's dataSourceRefer. Returns the first
        /// definition, or null when none came back.
        /// </summary>
        public DataSourceDefinition GetSharedDataSource()
        {
            var dataSources = this.ServerReportProcessor.GetSharedDataSourceDefinitions(new List<string> { this.ShareDataSource });

            if (dataSources != null && dataSources.Count > 0)
            {
                return dataSources[0];
            }

            return null;
        }

        /// <summary>
        /// Summarizes the shared data source named by dataSourceRefer as its provider extension,
        /// security type name and whether credentials must be asked for. Returns null when nothing
        /// came back and throws DataException when the first entry is null.
        /// </summary>
        public SharedDataInfo GetSharedDataInfo()
        {
            var dataSources = this.ServerReportProcessor.GetSharedDataSourceDefinitions(new List<string> { this.ShareDataSource });

            if (dataSources != null && dataSources.Count > 0)
            {
                var sharedDataInfo = dataSources[0];

                if (sharedDataInfo == null)
                {
                    ReportUtil.LogError(this.DesignConfig.Logger, "Failed to retrive the Shared Datasource details from ReportServer", null, MethodBase.GetCurrentMethod(), ErrorType.Error);
                    throw new DataException("Failed to retrive the Shared Datasource details from ReportServer");
                }

                // Credentials are always needed for Prompt. For Store they are needed only when no
                // password is stored and neither impersonation nor Windows credentials apply.
                // Example: Store with an empty Password, ImpersonateUser false and
                // WindowsCredentials false gives true; the same setup with a password gives false.
                bool isRequireCredentials = (sharedDataInfo.CredentialRetrieval == CredentialRetrievalEnum.Prompt) ||
                    (sharedDataInfo.CredentialRetrieval == CredentialRetrievalEnum.Store && !sharedDataInfo.ImpersonateUser
                        && !sharedDataInfo.WindowsCredentials &&
                        string.IsNullOrEmpty(sharedDataInfo.Password));

                return new SharedDataInfo()
                {
                    DataProvider = sharedDataInfo.Extension,
                    SecurityType = this.GetSecurityType(sharedDataInfo).ToString(),
                    IsRequiredCredential = isRequireCredentials
                };
            }

            return null;
        }

        /// <summary>
        /// Prompt and Store map to Windows or DataBase according to WindowsCredentials, Integrated
        /// maps to Integrated, and any other mode maps to None. Example: Store with
        /// WindowsCredentials true gives Windows. The argument must be non-null.
        /// </summary>
        public SecurityType GetSecurityType(DataSourceDefinition sharedDataSourceInfo)
        {
            switch (sharedDataSourceInfo.CredentialRetrieval)
            {
                case CredentialRetrievalEnum.Prompt:
                case CredentialRetrievalEnum.Store:
                    return sharedDataSourceInfo.WindowsCredentials ? SecurityType.Windows : SecurityType.DataBase;
                case CredentialRetrievalEnum.Integrated:
                    return SecurityType.Integrated;
                default:
                    return SecurityType.None;
            }
        }

        /// <summary>
        /// Alias that returns the same result as GetSharedDataSetInfo.
        /// </summary>
        public SharedDataSet GetSharedDataSet()
        {
            return this.GetSharedDataSetInfo();
        }
        /// <summary>
        /// Fetches only the dataset named by reportInfo's dataSetRefer and returns the first match,
        /// or null.
        /// </summary>
        public SharedDataSet GetSharedDataSetInfo()
        {
            var dataSets = this.ServerReportProcessor.GetSharedDataSetDefinitions(new List<string> { this.ShareDataSet });
            if (dataSets != null && dataSets.Count > 0)
            {
                return dataSets[0];
            }

            return null;
        }

        /// <summary>
        /// Stores a dataset item in the root folder. It differs from SetDataSet only in the boolean
        /// passed to CreateItem, false here. Any error message forces false, even if the processor
        /// reported success.
        /// </summary>
        public bool CreateSharedDataSet(string name, byte[] data, out string errMsg)
        {
            bool status = this.ServerReportProcessor.CreateItem(ItemTypeEnum.DataSet, name, "/", false, data, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to save Shared dataset into ReportServer", new Exception(errMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return false;
            }

            return status;
        }

        /// <summary>
        /// Passes true for the CreateItem flag; otherwise it behaves exactly like
        /// CreateSharedDataSet.
        /// </summary>
        public bool SetDataSet(string name, byte[] data, out string errMsg)
        {
            bool status = this.ServerReportProcessor.CreateItem(ItemTypeEnum.DataSet, name, "/", true, data, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to save the dataset into ReportServer", new Exception(errMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return false;
            }

            return status;
        }

        #endregion

        #region Authentication Manager

        public string GenerateToken()
        {
            return string.Empty;
        }
        #endregion
        #region Repots and Report part

        /// <summary>
        /// Lists items of itemType in the root folder. Returns the list on success but the
        /// exception's message string on failure, so callers must check the runtime type.
        /// </summary>
        public object GetCatalogItems(ItemTypeEnum itemType)
        {
            try
            {
                List<CatalogItem> items;
                this.ServerReportProcessor.GetCatalogItem("/", itemType, string.Empty, out items);
                return items;
            }
            catch (Exception ex)
            {
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to retrive the catelog items", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
                return ex.Message;
            }
        }

        /// <summary>
        /// Method to get the catalog items
        /// </summary>
        /// <param name="itemType">To filter the storage items</param>
        /// <returns>List of catalogItems</returns>
        public List<CatalogItem> GetCatalogItems(ItemTypeEnum itemType, string folderPath)
        {
            // Unlike the overload without folderPath, this one catches no exceptions. It passes an
            // empty permission filter and returns whatever list the processor wrote to items.
            List<CatalogItem> items;
            this.ServerReportProcessor.GetCatalogItem(folderPath, itemType, string.Empty, out items);
            return items;
        }

        /// <summary>
        /// Method to get the catalog items
        /// </summary>
        /// <param name="dirPath">current path</param>
        /// <param name="directoryId">directory ID</param>
        /// <param name="permissionType">type of the permission</param>
        /// <returns>Report directory</returns>
        public object GetCatalogItems(string dirPath, string directoryId, string permissionType)
        {
            try
            {
                ReportDirectory reportDirectory = new ReportDirectory();
                List<CatalogItem> catalogItems;
                string name = string.Empty;
                string parentName = string.Empty;
                string id = string.Empty;
                bool state;
                // The root path gets the name "/" and an id built by replacing each run of
                // non-alphanumeric characters with an underscore, so "/" becomes "_"; directoryId
                // is ignored in this case.
                if (!string.IsNullOrEmpty(dirPath) && dirPath.Trim() == "/")
                {
                    name = dirPath;
                    id = System.Text.RegularExpressions.Regex.Replace(name, @"[^0-9a-zA-Z]+", "_");
                }
                else if (!string.IsNullOrEmpty(dirPath))
                {
                    // For a nested path, the name is the last segment and the parent is the
                    // segment before it. Example: "/Sales/Monthly" splits into "", "Sales",
                    // "Monthly", giving name "Monthly" and parent "Sales". "/Sales" splits into
                    // only two parts, so its parent is "/".
                    var folders = dirPath.Split('/');
                    name = dirPath.Substring(dirPath.LastIndexOf("/") + 1);
                    parentName = folders.Length > 2 ? folders[folders.Length - 2] : "/";
                    id = directoryId;
                }

                // Subfolders are listed with the permission filter. Reports in the same folder are
                // then appended through the folderPath overload, which passes an empty filter, so
                // folders come before reports in DirectoryItems.
                state = this.ServerReportProcessor.GetCatalogItem(dirPath, ItemTypeEnum.Folder, permissionType, out catalogItems);
                if (state)
                {
                    reportDirectory.DirectoryItems = this.GetReportItems(catalogItems, name);
                }

                reportDirectory.DirectoryItems.AddRange(
                        this.GetReportItems(this.GetCatalogItems(ItemTypeEnum.Report, dirPath), name));

                reportDirectory.Name = name;
                reportDirectory.ParentName = parentName;
                reportDirectory.Type = "Folder";
                reportDirectory.Id = id;
                return reportDirectory;
            }
            catch (Exception ex)
            {
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to retrive the catelog items", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
                // On error the message string is returned instead of a ReportDirectory.
                return ex.Message;
            }
        }

        /// <summary>
        /// Same retrieval and rewind as GetReport, but it deserializes into a ReportDefinition
        /// object model instead of the form GetReport returns.
        /// </summary>
        internal ReportDefinition GetReportDOM(SaveAction saveAction, out string errMsg)
        {
            var reportStream = this.ServerReportProcessor.GetReportDefinition(out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                ReportUtil.LogError(this.DesignConfig.Logger,
                    "Failed to retrive report from ReportServer", new Exception(errMsg), MethodBase.GetCurrentMethod(),
                    ErrorType.Error);
                return null;
            }

            reportStream.Position = 0;

            return ReportUtil.DeSerializeDOM(this.DesignConfig, reportStream, saveAction, out errMsg);
        }
        #endregion
        #region ClientProcessing Methods
        /// <summary>
        /// Maps each catalog entry to a ReportDirectory tagged with parentName, copying its name,
        /// type name and id. Null or empty input gives an empty list, never null.
        /// </summary>
        private List<ReportDirectory> GetReportItems(List<CatalogItem> reportCatalog, string parentName)
        {
            List<ReportDirectory> reportItems = new List<ReportDirectory>();

            if (reportCatalog != null && reportCatalog.Count > 0)
            {
                foreach (CatalogItem item in reportCatalog)
                {
                    ReportDirectory reportDirectory = new ReportDirectory();
                    reportDirectory.Name = item.Name;
                    reportDirectory.ParentName = parentName;
                    reportDirectory.Type = item.Type.ToString();
                    reportDirectory.Id = item.Id;
                    reportItems.Add(reportDirectory);
                }
            }

            return reportItems;
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive and throws ArgumentException for a name that matches
        /// no ItemTypeEnum member.
        /// </summary>
        private ItemTypeEnum GetItemTypeEnum(string itemTypeEnum)
        {
            return ((ItemTypeEnum)Enum.Parse(typeof(ItemTypeEnum), itemTypeEnum));
        }
        #endregion
        /// <summary>
        /// A null or empty list leaves any existing mapping untouched; otherwise the mapping is
        /// rebuilt from each Name to its DataSourceId. Dictionary.Add throws on a repeated Name,
        /// and nothing here catches that exception, so it reaches the constructor's caller.
        /// </summary>
        private void UpdateDataSourceMapping(string mapdata)
        {
            var datasourceMapping = JsonConverter.Deserialize<List<DataSourceMapping>>(mapdata);
            if (datasourceMapping != null && datasourceMapping.Count > 0)
            {
                this.ServerReportProcessor.DataSourceMappingInfo = new Dictionary<string, string>();
                for (var index = 0; index < datasourceMapping.Count; index++)
                {
                    this.ServerReportProcessor.DataSourceMappingInfo.Add(
                        datasourceMapping[index].Name,
                        datasourceMapping[index].DataSourceId);
                }
            }
        }

        /// <summary>
        /// Same rules as UpdateDataSourceMapping, mapping each dataset Name to its DataSetId.
        /// </summary>
        private void UpdateDataSetMapping(string mapdata)
        {
            var datasetMapping = JsonConverter.Deserialize<List<DataSetMapping>>(mapdata);
            if (datasetMapping != null && datasetMapping.Count > 0)
            {
                this.ServerReportProcessor.DataSetMappingInfo = new Dictionary<string, string>();
                for (var index = 0; index < datasetMapping.Count; index++)
                {
                    this.ServerReportProcessor.DataSetMappingInfo.Add(
                        datasetMapping[index].Name,
                        datasetMapping[index].DataSetId);
                }
            }
        }
    }

    #region Server Processor

    /// <summary>
    /// Result of the publish and report part operations. Status, PublishId and Version keep their
    /// defaults unless a configured ReportingServer supplied them.
    /// </summary>
    public class PublishStatus
    {
        public bool Status { get; set; }

        public string PublishId { get; set; }

        public string Version { get; set; }
    }

    /// <summary>
    /// Attaches a CryptoMode to a method; AttributeUsage limits it to methods, and the attribute
    /// only stores the mode.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance",
        "CA1813: Avoid unsealed attributes")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
        "CA1019:Define accessors for attribute arguments")]
    [AttributeUsage(AttributeTargets.Method)]
    public class CryptoAttribute : Attribute
    {
        public CryptoAttribute(CryptoMode cryptoType)
        {
            this.CryptoType = cryptoType;
        }

        public CryptoMode CryptoType { get; set; }
    }
    #endregion
}
