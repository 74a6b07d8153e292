/*
 * Routes report-server operations for a viewer to one of two backends. When ReportingServer is set
 * it always wins; otherwise the work goes to the ReportServer property, which creates a
 * SqlReportingServer on first use. Most public methods call SetReportServer first, which copies
 * connection settings from ReportModel onto this object and then onto both backends, so model
 * changes take effect on the next call. Results from ReportingServer come back in ServerProcessor
 * types and are converted here into the Syncfusion.Reports.EJ.Server and RDL.DOM.Server types that
 * callers use. Most failures come back as an out message with a false or null result rather than a
 * thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using Syncfusion.Reports.EJ.Server;
using BoldReports.RDL.DOM.Server;
using BoldReports.ServerProcessor;
using BoldReports.RDL.Internal;
using System.Reflection.Emit;
using BoldReports.Web;
using BoldReports.Web.ReportViewer;
using System.Diagnostics.CodeAnalysis;
using BoldReports.RDL.Layout;
using Newtonsoft.Json;
using CatalogItem = Syncfusion.Reports.EJ.Server.CatalogItem;
using ItemTypeEnum = Syncfusion.Reports.EJ.Server.ItemTypeEnum;
using ReferenceInfo = Syncfusion.Reports.EJ.Server.ReferenceInfo;
using DataSourceDefinition = BoldReports.RDL.DOM.Server.DataSourceDefinition;
using SharedDataSet = BoldReports.RDL.DOM.Server.SharedDataSet;

namespace BoldReports.Intenal.Server
{
    /// <summary>
    /// Server report class
    /// </summary>
    internal class ServerReportProcessor
    {
        #region Properties

        /// <summary>
        /// Gets or sets the ReportServerUrl
        /// </summary>
        public string ReportServerUrl
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the PreAuthenticate
        /// </summary>
        public bool PreAuthenticate
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the ReportServerCredential
        /// </summary>
        public ICredentials ReportServerCredential
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the ReportServerFormsCredential
        /// </summary>
        public ReportServerFormsCredential ReportServerFormsCredential
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the IsServerReport
        /// </summary>
        internal bool IsServerReport
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the ReportPath
        /// </summary>
        public string ReportPath
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the DataSourceMappingInfo
        /// </summary>
        public Dictionary<string, string> DataSourceMappingInfo
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the DataSetMappingInfo
        /// </summary>
        public Dictionary<string, string> DataSetMappingInfo
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the ReportPartMappingInfo
        /// </summary>
        public List<string> ReportPartMappingInfo
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the IsFavoriteReport
        /// </summary>
        public bool IsFavoriteReport
        {
            get; set;
        }

        /// <summary>
        /// Source of the path, credentials, URL and flags that SetReportServer copies on every
        /// call. JsonProperty makes Newtonsoft.Json include it even though it is internal.
        /// </summary>
        [JsonProperty]
        internal RDL.Data.ReportModel ReportModel { get; set; }

        /// <summary>
        /// Backing field for ReportServer. It stays null until the getter first runs or a value is
        /// assigned.
        /// </summary>
        private Syncfusion.Reports.EJ.Server.ReportServer reportserver;

        /// <summary>
        /// The getter never returns null: if the field is null it creates a SqlReportingServer and
        /// keeps it. Assigning null therefore gives a fresh instance on the next read, and every
        /// null check on this property elsewhere in the class passes.
        /// </summary>
        internal Syncfusion.Reports.EJ.Server.ReportServer ReportServer
        {
            get
            {
                if (reportserver == null)
                {
                    reportserver = new SqlReportingServer();
                }

                return reportserver;
            }
            set
            {
                reportserver = value;
            }
        }

        /// <summary>
        /// Filled only by GetReportDefinition on the ReportServer path, and only when that backend
        /// reports parameters; otherwise it keeps its earlier value. Serialized through
        /// JsonProperty.
        /// </summary>
        [JsonProperty]
        internal RDL.DOM.ReportParameters SSRSReportParameters { get; set; }

        /// <summary>
        /// When non-null, this backend takes precedence over ReportServer in every method, and most
        /// methods that need it return false or null without it. It is assigned from the model in
        /// the constructor or set directly.
        /// </summary>
        internal ReportingServer ReportingServer { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerReportProcessor"/> class
        /// </summary>
        public ServerReportProcessor()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerReportProcessor"/> class
        /// </summary>
        /// <param name="reportModel">ReportModel instance</param>
        public ServerReportProcessor(RDL.Data.ReportModel reportModel)
        {
            // Adopts the model's backends only when they are non-null, so a model without a
            // ReportServer leaves the lazily created default in place.
            ReportModel = reportModel;

            if (ReportModel.ReportingServer != null)
            {
                ReportingServer = ReportModel.ReportingServer;
            }

            if (ReportModel.ReportServer != null)
            {
                ReportServer = ReportModel.ReportServer;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Applies the report model settings to the report servers
        /// </summary>
        private void SetReportServer()
        {
            // Model values overwrite the properties on each call, so values set directly on this
            // object for path, credentials, URL, IsServerReport and PreAuthenticate last only
            // until the next call when a model is present. IsFavoriteReport and the mapping
            // collections are never read from the model and keep what was set here.
            if (ReportModel != null)
            {
                ReportPath = ReportModel.ReportPath;
                ReportServerCredential = ReportModel.ReportServerCredential;
                ReportServerFormsCredential = ReportModel.ReportServerFormsCredential;
                ReportServerUrl = ReportModel.ReportServerUrl;
                IsServerReport = ReportModel.IsServerReport;
                PreAuthenticate = ReportModel.PreAuthenticate;
            }

            // Always true because of the getter, so this step also forces the default
            // SqlReportingServer to exist even when ReportingServer will handle the call.
            if (ReportServer != null)
            {
                ReportServer.ReportPath = ReportPath;
                ReportServer.ReportServerCredential = ReportServerCredential;
                ReportServer.ReportServerFormsCredential = ReportServerFormsCredential;
                ReportServer.ReportServerUrl = ReportServerUrl;
                ReportServer.IsFavoriteReport = IsFavoriteReport;
                ReportServer.DataSourceMappingInfo = DataSourceMappingInfo;
                ReportServer.DataSetMappingInfo = DataSetMappingInfo;
                ReportServer.IsServerReport = IsServerReport;
                ReportServer.PreAuthenticate = PreAuthenticate;
            }

            // This backend also gets ReportPartMappingInfo. It is not given IsServerReport or
            // PreAuthenticate.
            if (ReportingServer != null)
            {
                ReportingServer.ReportPath = ReportPath;
                ReportingServer.ReportServerCredential = ReportServerCredential;
                ReportingServer.ReportServerFormsCredential = ReportServerFormsCredential;
                ReportingServer.ReportServerUrl = ReportServerUrl;
                ReportingServer.IsFavoriteReport = IsFavoriteReport;
                ReportingServer.DataSourceMappingInfo = DataSourceMappingInfo;
                ReportingServer.DataSetMappingInfo = DataSetMappingInfo;
                ReportingServer.ReportPartMappingInfo = ReportPartMappingInfo;
            }
        }

        /// <summary>
        /// Lists report items in a folder. On the ReportingServer path any exception is swallowed
        /// and reported only as a false result with null items. The ReportServer path returns
        /// whatever that backend returns.
        /// </summary>
        public bool GetCatalogItem(string folderName, out List<CatalogItem> items)
        {
            SetReportServer();
            Boolean success;
            if (ReportingServer != null)
            {
                try
                {
                    // An empty permission type is passed, so no permission filter is requested
                    // from this overload.
                    items = (GetNewCatalogItems(ReportingServer.GetItems(folderName, ServerProcessor.ItemTypeEnum.Report, string.Empty)));
                    success = true;
                }
                catch
                {
                    items = null;
                    success = false;
                }
            }
            else
            {
                return ReportServer.GetCatalogItem(folderName, Syncfusion.Reports.EJ.Server.ItemTypeEnum.Report, out items);
            }

            return success;
        }

        /// <summary>
        /// Unlike the other overload, exceptions from ReportingServer reach the caller here; the
        /// attribute only silences the analyzer warning on the rethrow.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2200:Rethrow to preserve stack details")]
        public bool GetCatalogItem(string folderName, Syncfusion.Reports.EJ.Server.ItemTypeEnum type, string permissionType, out List<CatalogItem> items)
        {
            SetReportServer();
            Boolean isvalid;
            if (ReportingServer != null)
            {
                try
                {
                    // The item type is converted by enum member name through GetClassicItemType,
                    // so a type whose name does not exist in ServerProcessor.ItemTypeEnum throws
                    // before the server is called.
                    items = (GetNewCatalogItems(ReportingServer.GetItems(folderName, GetClassicItemType(type), permissionType)));
                    isvalid = true;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            else
            {
                // permissionType is not passed on this path, so the fallback backend returns items
                // regardless of it.
                return ReportServer.GetCatalogItem(folderName, type, out items);
            }

            return isvalid;
        }

        /// <summary>
        /// Reads the definition at the configured ReportPath. On the ReportingServer path a failure
        /// yields a null stream with the exception message in the out parameter, and a success sets
        /// that message to null.
        /// </summary>
        public Stream GetReportDefinition(out string exception)
        {
            SetReportServer();
            if (ReportingServer != null)
            {
                Stream definition;

                try
                {
                    exception = null;
                    definition = (ReportingServer.GetReport());
                }
                catch (Exception ex)
                {
                    exception = ex.Message;
                    definition = null;
                }

                return definition;
            }
            else
            {
                // The fallback backend may also produce report parameters; they are copied out so
                // callers can read them from SSRSReportParameters after this call.
                Stream definition = ReportServer.GetReportDefinition(out exception);
                if (ReportServer.SSRSReportParameters != null)
                {
                    SSRSReportParameters = ReportServer.SSRSReportParameters;
                }
                return definition;
            }
        }

        /// <summary>
        /// errorMessage starts empty so callers get a defined value. Without ReportingServer the
        /// result is null, not an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetAttributeValues(List<string> customAttributes, out string errorMessage, bool isIgnoreCache)
        {
            errorMessage = string.Empty;
            SetReportServer();
            if (ReportingServer != null)
            {
                return ReportingServer.GetAttributeValues(customAttributes, out errorMessage, isIgnoreCache);
            }

            return null;
        }

        /// <summary>
        /// Checks whether the specified report part exists
        /// </summary>
        /// <param name="reportPartName">Report Part Name</param>
        /// <param name="reportPartId">Report Part id</param>
        /// <param name="exception">Error message</param>
        /// <returns>Boolean flag</returns>
        public bool HasReportPart(string reportPartName, Guid reportPartId, out string exception)
        {
            // A false result means either that the part was not found or that an error occurred;
            // only a non-empty exception message tells the two apart. Without ReportingServer it
            // returns false with an empty message.
            SetReportServer();
            try
            {
                exception = string.Empty;
                if (ReportingServer != null)
                {
                    bool flag = ReportingServer.HasReportPart(reportPartName, reportPartId, out exception);
                    // A message from the server overrides its flag, so a true flag that comes with
                    // an error still returns false.
                    if (!string.IsNullOrEmpty(exception))
                    {
                        return false;
                    }

                    return flag;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Creates report part using the specified report part data.
        /// </summary>
        /// <param name="reportPartName">Report part name.</param>
        /// <param name="reportPartType">Report part type.</param>
        /// <param name="partDescription">Report part description.</param>
        /// <param name="reportPartData">Report part data.</param>
        /// <param name="exception">Error message string.</param>
        /// <returns>Boolean flag.</returns>
        public bool CreateReportPart(string reportPartName, string reportPartType, string partDescription, byte[] reportPartData, out string exception)
        {
            // Success is judged only by the out message being empty. Without ReportingServer the
            // result is false with an empty message, because ReportServer has no report-part
            // support here.
            SetReportServer();
            try
            {
                exception = string.Empty;
                if (ReportingServer != null)
                {
                    ReportingServer.CreateReportPart(reportPartName, reportPartType, partDescription, reportPartData, out exception);
                    if (!string.IsNullOrEmpty(exception))
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same contract as CreateReportPart: the part to replace is identified by both name and
        /// id, and true means the server returned no error message.
        /// </summary>
        public bool EditReportPart(string reportPartName, Guid reportPartId, string reportPartType, string partDescription, byte[] reportPartData, out string exception)
        {
            SetReportServer();
            try
            {
                exception = string.Empty;
                if (ReportingServer != null)
                {
                    ReportingServer.EditReportPart(reportPartName, reportPartId, reportPartType, partDescription, reportPartData, out exception);
                    if (!string.IsNullOrEmpty(exception))
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Gets the report part using the specified reportpart name.
        /// </summary>
        /// <param name="reportPartName">Report part name.</param>
        /// <param name="reportPartId">Report part id.</param>
        /// <param name="exception">Error message string.</param>
        /// <returns>Report part stream.</returns>
        public Stream GetReportPart(string reportPartName, Guid reportPartId, out string exception)
        {
            // Exceptions from the server are not caught here, unlike GetReportPartCatalog. Without
            // ReportingServer the result is null with a null message.
            SetReportServer();
            exception = null;
            if (ReportingServer != null)
            {
                return ReportingServer.GetReportPart(reportPartName, reportPartId, out exception);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the report part catalog.
        /// </summary>
        /// <returns>Report part catalog item list.</returns>
        public List<CatalogItem> GetReportPartCatalog(out string exception)
        {
            // Converts the server's catalog into EJ CatalogItem objects. A thrown exception
            // becomes a null list with its message, and a null list from the server also stays
            // null.
            SetReportServer();
            exception = null;
            if (ReportingServer != null)
            {
                List<CatalogItem> items;
                try
                {
                    items = (GetNewCatalogItems(ReportingServer.GetReportPartCatalog(out exception)));
                }
                catch (Exception ex)
                {
                    exception = ex.Message;
                    items = null;
                }

                return items;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Check if any draft report present in the server.
        /// </summary>
        /// <param name="exception">Error message string.</param>
        /// <returns>Boolean flag based on the result.</returns>
        public bool HasDraftReport(out string exception)
        {
            // Same false-on-error pattern as HasReportPart: check the message before treating
            // false as meaning no draft exists.
            SetReportServer();
            try
            {
                exception = string.Empty;
                if (ReportingServer != null)
                {
                    bool flag = ReportingServer.HasDraftReport(out exception);
                    if (!string.IsNullOrEmpty(exception))
                    {
                        return false;
                    }

                    return flag;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Creates draft report using the specified report name.
        /// </summary>
        /// <param name="reportName">Report name.</param>
        /// <param name="reportData">Report file as bytes.</param>
        /// <param name="exception">Error message string.</param>
        /// <returns>Boolean flag.</returns>
        public bool CreateDraftReport(string reportName, byte[] reportData, out string exception)
        {
            // On the ReportServer path reportName is ignored and the bytes replace the current
            // report definition through SetReportDefinition, so the out message stays empty even
            // if that returns false.
            SetReportServer();
            try
            {
                exception = string.Empty;
                if (ReportingServer != null)
                {
                    ReportingServer.CreateDraftReport(reportName, reportData, out exception);
                    if (!string.IsNullOrEmpty(exception))
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return ReportServer.SetReportDefinition(reportData);
                }
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get the draft report stream by using the specified report name.
        /// </summary>
        /// <param name="reportName">Report name.</param>
        /// <param name="exception">Error message string.</param>
        /// <returns>Stream of the Draft file.</returns>
        public Stream GetDraftReport(string reportName, out string exception)
        {
            // Without ReportingServer there is no draft storage, so the result is null. Server
            // exceptions become a null stream with the message.
            SetReportServer();
            exception = null;
            if (ReportingServer != null)
            {
                Stream stream;
                try
                {
                    stream = ReportingServer.GetDraftReport(reportName, out exception);
                }
                catch (Exception ex)
                {
                    exception = ex.Message;
                    stream = null;
                }

                return stream;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Set the report definition using the specified report data.
        /// </summary>
        /// <param name="reportData">Report data.</param>
        /// <param name="exception">Error message string.</param>
        /// <returns>Boolean flag.</returns>
        public bool SetReportDefinition(byte[] reportData, out string exception)
        {
            // Saves the bytes under the current ReportPath with a null folder on ReportingServer.
            // The catch returns false with the exception message in the out parameter.
            SetReportServer();
            exception = string.Empty;
            try
            {
                if (ReportingServer != null)
                {
                    ReportingServer.CreateReport(ReportPath, null, reportData, out exception);
                    if (!string.IsNullOrEmpty(exception))
                    {
                        return false;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }

            // Reached only when ReportingServer is null, because every branch above returns once
            // it is set.
            return ReportServer.SetReportDefinition(reportData);
        }

        /// <summary>
        /// Treats each reference as a file path and parses it as a shared data source. Null
        /// references give null and an empty list gives an empty list. A parse or open failure
        /// propagates to the caller, unlike the dataset version.
        /// </summary>
        private List<DataSourceDefinition> GetLocalDataSourceDefinitions(List<string> references)
        {
            List<DataSourceDefinition> dataSources = null;
            if (references != null)
            {
                dataSources = new List<DataSourceDefinition>();

                foreach (string referPath in references)
                {
                    using (FileStream stream = new FileStream(referPath, FileMode.Open, FileAccess.Read))
                    {
                        RDL.DOM.ReportSerializer serializer = new RDL.DOM.ReportSerializer();
                        DataSourceDefinition dataSource = serializer.GetSharedDataSourceDefinition(stream);

                        stream.Close();
                        dataSources.Add(dataSource);
                    }
                }
            }

            return dataSources;
        }

        /// <summary>
        /// Chooses the source: local files, an internal extended server, another ReportingServer,
        /// or ReportServer. Virtual so a subclass can replace the lookup.
        /// </summary>
        internal virtual List<DataSourceDefinition> GetSharedDataSourceDefinitions(List<string> references)
        {
            SetReportServer();

            // Only the first reference is tested, and if it exists every reference is read as a
            // local file. For an empty list, FirstOrDefault gives null and File.Exists(null) is
            // false, so the code falls through to the servers.
            if (references != null && File.Exists(references.FirstOrDefault()))
            {
                return this.GetLocalDataSourceDefinitions(references);
            }

            if (ReportingServer != null)
            {
                // An internal extended server returns definitions already in the target type.
                // Other servers are queried one path at a time and converted, and a null or empty
                // reference list then yields null rather than an empty list.
                if (ReportingServer.IsInternalExtendedServer)
                {
                    return ReportingServer.GetSharedDataSourceDefinitions(references);
                }
                else
                {
                    List<DataSourceDefinition> dataSources = null;
                    if (references != null && references.Count > 0)
                    {
                        dataSources = new List<DataSourceDefinition>();

                        foreach (string referPath in references)
                        {
                            // A null definition from the server becomes a null entry, so the list
                            // keeps one slot per reference in the same order.
                            dataSources.Add(GetNewDataSourceDefinition(ReportingServer.GetDataSourceDefinition(referPath)));
                        }
                    }

                    return dataSources;
                }
            }
            else
            {
                return ReportServer.GetSharedDataSourceDefinitions(references);
            }
        }

        /// <summary>
        /// Get the Shared DataSetsdefinitions using the specified shared dataset references.
        /// </summary>
        /// <param name="references">Shared DataSets references</param>
        /// <returns>DataSets Definitions</returns>
        internal List<SharedDataSet> GetSharedDataSetDefinitions(List<string> references)
        {
            // Mirrors GetSharedDataSourceDefinitions, including the first-reference file test,
            // except that local read failures return null instead of throwing.
            SetReportServer();

            if (references != null && File.Exists(references.FirstOrDefault()))
            {
                return this.GetLocalDataSetDefinitions(references);
            }

            if (ReportingServer != null)
            {
                if (ReportingServer.IsInternalExtendedServer)
                {
                    return ReportingServer.GetSharedDataSetDefinitions(references);
                }
                else
                {
                    List<SharedDataSet> sharedDataSets = null;
                    if (references != null && references.Count > 0)
                    {
                        sharedDataSets = new List<SharedDataSet>();
                        foreach (string path in references)
                        {
                            // Each server result is parsed from its DataSetStream, and a null
                            // result becomes a null entry that keeps the order of the references.
                            sharedDataSets.Add(GetNewSharedDataSetDefinition(ReportingServer.GetSharedDataDefinition(path)));
                        }
                    }

                    return sharedDataSets;
                }
            }
            else
            {
                return ReportServer.GetSharedDataSetDefinitions(references);
            }
        }

        /// <summary>
        /// Get the given item definition
        /// </summary>
        /// <param name="itemName">Item name</param>
        /// <returns>Contains the Definition of given item</returns>
        public byte[] GetItemDefinition(string itemName)
        {
            // Does not call SetReportServer, so the backend uses whatever settings the last call
            // that did so pushed to it.
            if (ReportingServer != null)
            {
                return ReportingServer.GetItemDefinition(itemName);
            }

            return ReportServer.GetItemDefinition(itemName);
        }

        /// <summary>
        /// Get the shared datasource references which is referred by report.
        /// </summary>
        /// <param name="reportDefinition">Report definition</param>
        /// <returns>Shared data sources</returns>
        internal virtual List<ReferenceInfo> GetSharedDataSourceReferences(RDL.DOM.ReportDefinition reportDefinition)
        {
            // Converts the backend's references to EJ ReferenceInfo, keeping only Name and
            // ReferencePath. A null list stays null. Virtual so a subclass can resolve references
            // differently.
            SetReportServer();
            if (ReportingServer != null)
            {
                return GetNewItemReferences(ReportingServer.GetSharedDataSourceReferences(reportDefinition));
            }

            return ReportServer.GetSharedDataSourceReferences(reportDefinition);
        }

        /// <summary>
        /// Get the shared dataset references which was referred by report
        /// </summary>
        /// <param name="reportDefinition">Report definition</param>
        /// <returns>Shared datasets</returns>
        internal virtual List<ReferenceInfo> GetSharedDataSetReferences(RDL.DOM.ReportDefinition reportDefinition)
        {
            // Same conversion as for data source references, applied to shared datasets.
            SetReportServer();
            if (ReportingServer != null)
            {
                return GetNewItemReferences(ReportingServer.GetSharedDataSetReferences(reportDefinition));
            }
            else
            {
                return ReportServer.GetSharedDataSetReferences(reportDefinition);
            }
        }

        /// <summary>
        /// Create the item with the given item data
        /// </summary>
        /// <param name="itemType">Type of item</param>
        /// <param name="itemName">Item name</param>
        /// <param name="folderName">Folder</param>
        /// <param name="overwrite">overwrite flag</param>
        /// <param name="itemData">Item definition</param>
        /// <param name="exception">Errror message string.</param>
        /// <returns>Item has been created properly or not</returns>
        public bool CreateItem(ItemTypeEnum itemType, string itemName, string folderName, bool overwrite, byte[] itemData, out string exception)
        {
            // The item type is mapped by name for ReportingServer but passed unchanged to
            // ReportServer.
            SetReportServer();
            if (ReportingServer != null)
            {
                return ReportingServer.CreateItem(GetClassicItemType(itemType), itemName, folderName, overwrite, itemData, out exception);
            }

            return ReportServer.CreateItem(itemType, itemName, folderName, overwrite, itemData, out exception);
        }

        /// <summary>
        /// Creates report definition using the specified report data.
        /// </summary>
        /// <param name="reportname">The report name of report.</param>
        /// <param name="folderName">Folder name of report.</param>
        /// <param name="reportdata">The report as bytes.</param>
        /// <returns>Boolean flag.</returns>
        public bool CreateReport(string reportname, string folderName, byte[] reportdata, out string exception)
        {
            // Unlike SetReportDefinition, this passes an explicit name and folder instead of the
            // current ReportPath.
            SetReportServer();
            if (ReportingServer != null)
            {
                return ReportingServer.CreateReport(reportname, folderName, reportdata, out exception);
            }

            return ReportServer.CreateReport(reportname, folderName, reportdata, out exception);
        }

        /// <summary>
        /// Create the Category for the item based on the category name and description
        /// </summary>
        /// <param name="categoryName">Category name to be needed to store</param>
        /// <param name="description">Description for that category</param>
        /// <param name="exception">error message string.</param>
        /// <returns>Return the created categoryid</returns>
        public object CreateCategory(string categoryName, string description, out string exception)
        {
            // The returned id's type depends on the backend, hence object.
            SetReportServer();
            if (ReportingServer != null)
            {
                return ReportingServer.CreateCategory(categoryName, description, out exception);
            }

            return ReportServer.CreateCategory(categoryName, description, out exception);
        }

        /// <summary>
        ///  Encrypts the given input string
        /// </summary>
        /// <param name="inputString">The string to be encrypted</param>
        /// <param name="itemType">Type of the Item</param>
        /// <returns>Encrypted string</returns>
        public virtual string EncryptString(string inputString, ItemTypeEnum itemType)
        {
            // Does not call SetReportServer, so encryption uses the backend settings from the last
            // call that did. If both backends are absent, the input is returned unchanged.
            if (ReportingServer != null)
            {
                return ReportingServer.EncryptString(inputString, GetClassicItemType(itemType));
            }
            else if (ReportServer != null)
            {
                return ReportServer.EncryptString(inputString, itemType);
            }
            else
            {
                return inputString;
            }
        }

        /// <summary>
        /// Decrypts the given input string
        /// </summary>
        /// <param name="inputString">The string to be decrypted</param>
        /// <param name="itemType">Type of the Item</param>
        /// <returns>Decrypted string</returns>
        public virtual string DecryptString(string inputString, ItemTypeEnum itemType)
        {
            // Must use the same backend and item type as the matching EncryptString call, because
            // the string is handed to whichever backend is selected here.
            if (ReportingServer != null)
            {
                return ReportingServer.DecryptString(inputString, GetClassicItemType(itemType));
            }
            else if (ReportServer != null)
            {
                return ReportServer.DecryptString(inputString, itemType);
            }
            else
            {
                return inputString;
            }
        }
        #endregion

        #region Move to Integration Project

        /// <summary>
        /// Get the data sets managed in local using the specified references
        /// </summary>
        /// <param name="references">Referene path</param>
        /// <returns>Collection of SharedDataSet</returns>
        private List<SharedDataSet> GetLocalDataSetDefinitions(List<string> references)
        {
            // Any failure, such as a missing or unreadable file after the first, discards the
            // partial work and returns null for the whole list.
            try
            {
                List<SharedDataSet> sharedDataSets = null;

                if (references != null)
                {
                    sharedDataSets = new List<SharedDataSet>();

                    foreach (string referPath in references)
                    {
                        // Each file is opened read-only and closed after parsing, before the next
                        // path is opened.
                        using (FileStream stream = new FileStream(referPath, FileMode.Open, FileAccess.Read))
                        {
                            RDL.DOM.ReportSerializer serializer = new RDL.DOM.ReportSerializer();
                            SharedDataSet sharedDataSet = serializer.GetSharedDataSet(stream);
                            stream.Close();
                            sharedDataSets.Add(sharedDataSet);
                        }
                    }
                }

                return sharedDataSets;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Get the ServerProcessor.ItemType from Server.ItemType
        /// </summary>
        /// <param name="itemType">New ItemType</param>
        /// <returns>Classic ItemType</returns>
        private ServerProcessor.ItemTypeEnum GetClassicItemType(Syncfusion.Reports.EJ.Server.ItemTypeEnum itemType)
        {
            // Maps by member name, e.g. a value named Report becomes the ServerProcessor member
            // named Report. A name missing from the target enum makes Enum.Parse throw
            // ArgumentException.
            return (ServerProcessor.ItemTypeEnum)Enum.Parse(typeof(ServerProcessor.ItemTypeEnum), itemType.ToString());
        }

        /// <summary>
        /// Get the new Server.ItemType from ServerProcessor.ItemType
        /// </summary>
        /// <param name="itemType">Old ItemType</param>
        /// <returns>New ItemType</returns>
        private Syncfusion.Reports.EJ.Server.ItemTypeEnum GetNewItemType(ServerProcessor.ItemTypeEnum itemType)
        {
            // Reverse of GetClassicItemType, also keyed on the member name, resolved through
            // ServerUtility.GetItemTypeEnum.
            return ServerUtility.GetItemTypeEnum(itemType.ToString());
        }

        /// <summary>
        /// Get the DataSourceDefinition in new format from old DataSourceDefinition
        /// </summary>
        /// <param name="dataSourceDef">old DataSourceDefinition</param>
        /// <returns>New DataSourceDefinition</returns>
        private DataSourceDefinition GetNewDataSourceDefinition(ServerProcessor.DataSourceDefinition dataSourceDef)
        {
            // A null input gives null, so per-reference results keep their position in the
            // caller's list.
            if (dataSourceDef != null)
            {
                return ReportUtil.GetSharedDataSourceDefinition(dataSourceDef);
            }

            return null;
        }

        /// <summary>
        /// Get the item references in new format from old format.
        /// </summary>
        /// <param name="referencesInfo">List of old item references</param>
        /// <returns>List of refereence in new format</returns>
        private List<ReferenceInfo> GetNewItemReferences(List<BoldReports.ServerProcessor.ReferenceInfo> referencesInfo)
        {
            // Only Name and ReferencePath are copied; a null input list gives null and an empty
            // one gives an empty list.
            List<ReferenceInfo> references = null;
            if (referencesInfo != null)
            {
                references = new List<ReferenceInfo>();

                foreach (BoldReports.ServerProcessor.ReferenceInfo referInfo in referencesInfo)
                {
                    ReferenceInfo itemInfo = new ReferenceInfo();
                    itemInfo.Name = referInfo.Name;
                    itemInfo.ReferencePath = referInfo.ReferencePath;
                    references.Add(itemInfo);
                }
            }

            return references;
        }

        /// <summary>
        /// Get the shared dataset definition in new format.
        /// </summary>
        /// <param name="datasetInfo">DataSet Info</param>
        /// <returns>SharedDataSet</returns>
        private SharedDataSet GetNewSharedDataSetDefinition(ServerProcessor.SharedDatasetinfo datasetInfo)
        {
            // The definition is parsed from DataSetStream; a null info gives null.
            SharedDataSet sharedDataSet = null;
            if (datasetInfo != null)
            {
                RDL.DOM.ReportSerializer serializer = new RDL.DOM.ReportSerializer();
                sharedDataSet = serializer.GetSharedDataSet(datasetInfo.DataSetStream);
            }

            return sharedDataSet;
        }

        /// <summary>
        /// Gets equalent new <see cref="CatalogItem"/>
        /// </summary>
        /// <param name="items">BoldReports.ServerProcessor.<see cref="CatalogItem"/> list</param>
        /// <returns>Equivalent CatalogItem</returns>
        public List<CatalogItem> GetNewCatalogItems(List<ServerProcessor.CatalogItem> items)
        {
            // Copies Id, Name, PartType, Description, CreatedBy and LastModifiedBy, and converts
            // Type by name. Null input gives null; public because callers convert server catalogs
            // with it too.
            List<CatalogItem> catalogItems = null;
            if (items != null)
            {
                catalogItems = new List<CatalogItem>();
                foreach (var item in items)
                {
                    CatalogItem newItem = new CatalogItem();
                    newItem.Id = item.Id;
                    newItem.Name = item.Name;
                    newItem.Type = GetNewItemType(item.Type);
                    newItem.PartType = item.PartType;
                    newItem.Description = item.Description;
                    newItem.CreatedBy = item.CreatedBy;
                    newItem.LastModifiedBy = item.LastModifiedBy;
                    catalogItems.Add(newItem);
                }
            }

            return catalogItems;
        }
        #endregion
    }
}
