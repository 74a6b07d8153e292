using BoldReports.RDL.DOM;
using BoldReports.RDL.DOM.Server;
using BoldReports.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BoldReports.ServerProcessor
{
    #region ReportingServer

    /// <summary>
    ///     The base class used for report extension with SQL Server Reporting Service, Cloud and File System.
    /// </summary>
    public abstract class ReportingServer
    {
        private bool embedCredentials = true;

        /// <summary>
        /// Gets or sets a Value that is specify whether used or not use embed credentials
        /// </summary>
        public bool EmbedCredentials
        {
            get { return embedCredentials; }
            set { embedCredentials = value; }
        }
        /// <summary>
        /// Gets or sets a value that is specify whether than report is rendered form reporting service database or from the file system.
        /// </summary>
        internal bool IsInternalExtendedServer { get; set; }
        /// <summary>
        /// Gets or sets a Value that is specify whether than report is a server report or a share report.
        /// </summary>
        internal bool IsServerReport { get; set; }
        /// <summary>
        /// Gets or sets a Value that is reporting service Url
        /// </summary>
        public string ReportServerUrl { get; set; }
        /// <summary>
        /// Gets or sets a Value that is reporting service credentials
        /// </summary>
        public System.Net.ICredentials ReportServerCredential { get; set; }
        /// <summary>
        /// Gets or sets a Value that is reporting service form credentials
        /// </summary>
        internal ReportServerFormsCredential ReportServerFormsCredential
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a Value that is reportpath.
        /// </summary>
        public string ReportPath { get; set; }
        /// <summary>
        /// Gets or sets a Value that is used for specifing the secured data resources
        /// </summary>
        public Dictionary<string, string> DataSourceMappingInfo { get; set; }
        /// <summary>
        /// Gets or sets a Value that is used for specifing the dataset mapping info
        /// </summary>
        public Dictionary<string, string> DataSetMappingInfo { get; set; }
        /// <summary>
        /// Gets or sets s Value that is used for specifing the report part mapping info
        /// </summary>
        public List<string> ReportPartMappingInfo { get; set; }
        /// <summary>
        /// Gets or sets a value thar is used for getting the report publish ID
        /// </summary>
        internal string PublishId { get; set; }
        /// <summary>
        /// Gets or sets a Value that is used for specifing the version
        /// </summary>
        internal string Version { get; set; }
        /// <summary>
        /// Gets or sets a Value that is specify whether used or not Preauthenticate
        /// </summary>
        internal bool PreAuthenticate { get; set; }
        /// <summary>
        /// Gets or sets a value that specifies whether the report is a favorite report
        /// </summary>
        public bool IsFavoriteReport { get; set; }

        /// <summary>
        /// This method returns the stream for the corresponding reportName.
        /// </summary>
        /// <returns>Returns a report stream.</returns>
        public virtual System.IO.Stream GetReport()
        { return null; }
        /// <summary>
        /// This method returns the Report modified time for the corresponding reportName.
        /// </summary>
        /// <returns>Returns the report modified time.</returns>
        public virtual string GetReportModifiedTime(string reportId) { return null; }
        /// <summary>
        /// This method returns the Customfont Path for the corresponding font.
        /// This method is used to custom font form the reportserver.
        /// </summary>
        /// <returns>Returns the Customfont Path.</returns>
        public virtual string GetCustomFontPath(string fontName)
        { return null; }
        /// <summary>
        /// Encrypts the user and password information
        /// </summary>
        public virtual string EncryptString(string input, ItemTypeEnum itemType)
        { return input; }
        /// <summary>
        /// Descrypts the user and password information
        /// </summary>
        public virtual string DecryptString(string input,ItemTypeEnum itemType)
        { return input; }
        /// <summary>
        /// Gets the Datasource connection information.
        /// </summary>
        public virtual DataSourceDefinition GetDataSourceDefinition(string dataSource)
        { return null; }
        
        public virtual byte[] GetItemDefinition(string itemName)
        { return null; }

        public virtual Dictionary<string,string> GetAttributeValues(List<string> customAttributes,out string errorMessage, bool isIgnoreCache)
        {
            errorMessage = null;
            return null; 
        }

        public virtual List<CatalogItem> GetItems(string folderName,ItemTypeEnum type, string permissionType)
        { return GetItems(folderName, type); }

        /// <summary>
        /// Gets the items of the given type in the folder; a host's server overrides it.
        /// </summary>
        public virtual List<CatalogItem> GetItems(string folderName, ItemTypeEnum type)
        { return null; }

        public virtual bool CreateItem(ItemTypeEnum itemType, string itemName,string folderName,bool Overwrite,byte[] itemData,out string exception)
        {
            exception = null;
            return false;
        }
        /// <summary>
        /// Check report part is already present in database
        /// </summary>
        public virtual bool HasReportPart(string reportPartName, Guid reportPartId, out string exception)
        {
            exception = null;
            return false;
        }
        /// <summary>
        /// Creates a report part
        /// </summary>
        public virtual bool CreateReportPart(string reportPartName, string reportPartType, string partDescription, byte[] reportPartData, out string exception)
        {
            exception = null;
            return false;
        }
        /// <summary>
        ///  Edit a report part
        /// </summary>
        public virtual bool EditReportPart(string reportPartName, Guid reportPartId, string reportPartType, string partDescription, byte[] reportPartData, out string exception)
        {
            exception = null;
            return false;
        }
        /// <summary>
        /// Gets a report part data
        /// </summary>
        public virtual Stream GetReportPart(string reportPartName, Guid reportPartId, out string exception)
        {
            exception = null;
            return null;
        }
        /// <summary>
        /// Gets report parts under catalog
        /// </summary>
        public virtual List<CatalogItem> GetReportPartCatalog(out string exception)
        {
            exception = null;
            return null;
        }

        /// <summary>
        /// Check draft report is exist in data base
        /// </summary>
        public virtual bool HasDraftReport(out string exception)
        {
            return CheckDraftReport(out exception);
        }
        /// <summary>
        /// Checks whether a draft report exists on the server; a host's server overrides it.
        /// </summary>
        public virtual bool CheckDraftReport(out string exception)
        {
            exception = null;
            return false;
        }
        /// <summary>
        /// Creates a draft report
        /// </summary>
        public virtual bool CreateDraftReport(string reportname, byte[] reportdata, out string exception)
        {
            return AutoDraftReport(reportname, reportdata, out exception);
        }
        /// <summary>
        /// Saves the report as a draft on the server; a host's server overrides it.
        /// </summary>
        public virtual bool AutoDraftReport(string reportname, byte[] reportdata, out string exception)
        {
            exception = null;
            return false;
        }
        /// <summary>
        /// Gets the draft report
        /// </summary>
        public virtual Stream GetDraftReport(string reportName, out string exception)
        {
            exception = null;
            return null;
        }

        public virtual bool EditReport(byte[] reportdata)
        {
            return false;
        }

        public virtual bool CreateReport(string reportname, string folderName,byte[] reportdata, out string exception)
        {
            exception = null;
            return false;
        }

        public virtual object CreateCategory(string categoryName,string description,out string exception)
        {
            exception = null;
            return null;
        }
        /// <summary>
        /// This method returns the shared dataset catalog from the reportserver.
        /// </summary>
        /// <returns>Returns the shared dataset information.</returns>
        public virtual SharedDatasetinfo GetSharedDataDefinition(string path)
         { return null; }
        /// <summary>
        /// This method returns the corresponding datasources from the report server.
        /// </summary>
        /// <returns>Returns a list of data source definitions.</returns>
        internal virtual List<BoldReports.RDL.DOM.Server.DataSourceDefinition> GetSharedDataSourceDefinitions(List<string> dataSource)
        { return null; }
        /// <summary>
        /// This method returns the corresponding sharedDataset from the report server.
        /// </summary>
        /// <returns>Returns a list of shared datasets.</returns>
        internal virtual List<SharedDataSet> GetSharedDataSetDefinitions(List<string> references)
        { return null; }
        /// <summary>
        /// This method returns the shared datasource references from the Reportdefinition
        /// </summary>
        internal virtual List<ReferenceInfo> GetSharedDataSourceReferences(ReportDefinition reportDefinition)
        { return null; }
        /// <summary>
        /// This method returns the shared dataset references from the Reportdefinition
        /// </summary>
        internal virtual List<ReferenceInfo> GetSharedDataSetReferences(ReportDefinition reportDefinition)
        { return null; }               
      
    }
    #endregion
}
