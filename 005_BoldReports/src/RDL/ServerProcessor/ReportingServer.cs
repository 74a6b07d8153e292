using BoldReports.RDL.DOM;
using BoldReports.RDL.DOM.Server;
using BoldReports.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BoldReports.RDL.ServerProcessor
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
        
        public virtual ItemDefinition GetItemDefinition(string itemName)
        { return null; }

        public virtual Dictionary<string,string> GetAttributeValues(List<string> customAttributes,out string errorMessage, bool isIgnoreCache)
        {
            errorMessage = null;
            return null; 
        }

        public virtual List<CatalogItem> GetItems(string folderName,ItemTypeEnum type, string permissionType)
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
            exception = null;
            return false;
        }
        /// <summary>
        /// Creates a draft report
        /// </summary>
        public virtual bool CreateDraftReport(string reportname, byte[] reportdata, out string exception)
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

        public virtual object CreateCategory(string parentId, string categoryName,string description,out string exception)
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
    #region SharedDataset
    public class SharedDatasetinfo
    {
        public Stream DataSetStream { get; set; }
        public DataSourceDefinition DataSourceDefinition { get; set; }
        public string Guid { get; set; }
    }
    #endregion
    #region Reference
    public class ReferenceInfo
    {
        public string Name { get; set; }
        public string ReferencePath { get; set; }
    }
    #endregion
    #region CustomAttribute
    public class DataSourceDefinition
    {
        #region CustomProperties

        public CustomProperties CustomProperties { get; set; }
  
        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public EmbeddedData EmbeddedData { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public SSHConnectionSettings SSHConnectionSettings { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public SSLConnectionSettings SSLConnectionSettings { get; set; }
        #endregion

        #region CustomAttribute

        private string name;

        private string extensionField;

        private string connectStringField;

        private bool useOriginalConnectStringField;

        private bool originalConnectStringExpressionBasedField;

        private CredentialRetrievalEnum credentialRetrievalField;

        private bool windowsCredentialsField;

        private bool impersonateUserField;

        private bool impersonateUserFieldSpecified;

        private string promptField;

        private string userNameField;

        private string passwordField;

        private bool enabledField;

        private bool enabledFieldSpecified;

        private string guid;


        public string ConnectString
        {
            get
            {
                return this.connectStringField;
            }
            set
            {
                this.connectStringField = value;
            }
        }

        public CredentialRetrievalEnum CredentialRetrieval
        {
            get
            {
                return this.credentialRetrievalField;
            }
            set
            {
                this.credentialRetrievalField = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                this.enabledField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnabledSpecified
        {
            get
            {
                return this.enabledFieldSpecified;
            }
            set
            {
                this.enabledFieldSpecified = value;
            }
        }

        public string Extension
        {
            get
            {
                return this.extensionField;
            }
            set
            {
                this.extensionField = value;
            }
        }

        public bool ImpersonateUser
        {
            get
            {
                return this.impersonateUserField;
            }
            set
            {
                this.impersonateUserField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ImpersonateUserSpecified
        {
            get
            {
                return this.impersonateUserFieldSpecified;
            }
            set
            {
                this.impersonateUserFieldSpecified = value;
            }
        }

        public bool OriginalConnectStringExpressionBased
        {
            get
            {
                return this.originalConnectStringExpressionBasedField;
            }
            set
            {
                this.originalConnectStringExpressionBasedField = value;
            }
        }

        public string Password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        public string Prompt
        {
            get
            {
                return this.promptField;
            }
            set
            {
                this.promptField = value;
            }
        }

        public bool UseOriginalConnectString
        {
            get
            {
                return this.useOriginalConnectStringField;
            }
            set
            {
                this.useOriginalConnectStringField = value;
            }
        }

        public string UserName
        {
            get
            {
                return this.userNameField;
            }
            set
            {
                this.userNameField = value;
            }
        }

        public bool WindowsCredentials
        {
            get
            {
                return this.windowsCredentialsField;
            }
            set
            {
                this.windowsCredentialsField = value;
            }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }  
      

        public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }
        
        #endregion
    }
    #endregion
    #region DataModel
    public class CatalogItem
    {
        public string Name { get; set; }

        public ItemTypeEnum Type { get; set; }

        public string PartType { get; set; }

        public string Id { get; set; }

        public string Description { get; set; }

        public string CreatedBy { get; set; }

        public string LastModifiedBy { get; set; }

        public string Extension { get; set; }
    }
    #endregion
}
