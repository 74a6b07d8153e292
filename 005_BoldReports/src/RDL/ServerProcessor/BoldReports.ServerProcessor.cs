/*
 * Plain data holders for server-side report processing: a dataset stream bundled with a data
 * source definition and an id, a named reference path, data source settings shaped for
 * XmlSerializer, and a catalog entry's listing fields. None of them holds logic, so validation and
 * the stream's lifetime rest with whatever code fills them. DataSourceDefinition is the only type
 * here with serialization rules, set through element namespaces and Specified flags.
 */
using BoldReports.RDL.DOM;
using BoldReports.RDL.DOM.Server;
using System.IO;

namespace BoldReports.RDL.ServerProcessor
{
    #region SharedDataset
    /// <summary>
    /// Bundles a stream, a DataSourceDefinition and an id in one object; nothing checks that the
    /// three belong together.
    /// </summary>
    public class SharedDatasetinfo
    {
        /// <summary>
        /// Only stored: this class never reads, rewinds or disposes the stream, so its position and
        /// lifetime stay with the caller.
        /// </summary>
        public Stream DataSetStream { get; set; }
        public DataSourceDefinition DataSourceDefinition { get; set; }
        /// <summary>
        /// Kept as text, so a malformed or empty id passes through unparsed.
        /// </summary>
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
    /// <summary>
    /// With XmlSerializer, each public read/write property maps to an element of the same name, so
    /// renaming a property renames its element.
    /// </summary>
    public class DataSourceDefinition
    {
        #region CustomProperties

        public CustomProperties CustomProperties { get; set; }
  
        /// <summary>
        /// These three elements are bound in the designer namespace named on the attribute, so an
        /// element of the same name in another namespace is not read into them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public EmbeddedData EmbeddedData { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public SSHConnectionSettings SSHConnectionSettings { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public SSLConnectionSettings SSLConnectionSettings { get; set; }
        #endregion

        #region CustomAttribute

        /// <summary>
        /// Each private field backs exactly one property below; unset strings stay null and unset
        /// bools false.
        /// </summary>
        private string name;

        private string extensionField;

        private string connectStringField;

        private bool useOriginalConnectStringField;

        private bool originalConnectStringExpressionBasedField;

        /// <summary>
        /// No constructor sets this, so CredentialRetrieval starts at the enum's zero value.
        /// </summary>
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

        /// <summary>
        /// XmlIgnore keeps this flag out of the XML. By XmlSerializer's Specified convention it
        /// decides whether Enabled is written, and reading an Enabled element sets it true. Left
        /// false, Enabled is omitted even when true.
        /// </summary>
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

        /// <summary>
        /// Same convention: ImpersonateUser is written only while this is true.
        /// </summary>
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

        /// <summary>
        /// This bool has no Specified partner, so XmlSerializer always writes it, false included.
        /// </summary>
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
    /// <summary>
    /// Type is an enum, while PartType and Id stay unchecked strings.
    /// </summary>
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
