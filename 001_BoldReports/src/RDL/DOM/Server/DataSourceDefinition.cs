/*
 * Holds the connection and credential settings of a data source and converts them to and from the
 * data-source definition element. The reading constructor advances node by node until the
 * DataSourceDefinition end element, filling properties from value elements in any order. It hands
 * custom properties, embedded data and SSH settings to their own constructors. WriteElement emits
 * the element with namespace declarations from the serializer, writes optional values only when
 * set, and writes four settings unconditionally at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using BoldReports.Base.Utils;
namespace BoldReports.RDL.DOM.Server
{
    /// <summary>
    /// Property bag for one data source; every property is a plain backed field with no validation,
    /// so whatever is assigned is what gets written.
    /// </summary>
    public class DataSourceDefinition
    {

        string connectString = null;
        public string ConnectString
        {
            get { return connectString; }
            set { connectString = value; }
        }
        CredentialRetrievalEnum credentialRetrieval;
        public CredentialRetrievalEnum CredentialRetrieval
        {
            get { return credentialRetrieval; }
            set { credentialRetrieval = value; }
        }
        /// <summary>
        /// WriteElement writes this only when true, so false and an absent element read back the
        /// same.
        /// </summary>
        bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        /// <summary>
        /// XmlIgnore keeps this flag out of XmlSerializer output, where a property named after
        /// another plus Specified controls whether that other is emitted. The custom reader and
        /// writer here still treat it as its own element, written only when true.
        /// </summary>
        bool enabledSpecified;
        [XmlIgnore()]
        public bool EnabledSpecified
        {
            get { return enabledSpecified; }
            set { enabledSpecified = value; }
        }
        string extension = null;
        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        bool impersonateUser;
        public bool ImpersonateUser
        {
            get { return impersonateUser; }
            set { impersonateUser = value; }
        }
        /// <summary>
        /// Handled the same way as EnabledSpecified: ignored by XmlSerializer, but read and written
        /// as an element by the custom code, and written only when true.
        /// </summary>
        bool impersonateUserSpecified;
        [XmlIgnore()]
        public bool ImpersonateUserSpecified
        {
            get { return impersonateUserSpecified; }
            set { impersonateUserSpecified = value; }
        }
        bool originalConnectStringExpressionBased;
        public bool OriginalConnectStringExpressionBased
        {
            get { return originalConnectStringExpressionBased; }
            set { originalConnectStringExpressionBased = value; }
        }
        /// <summary>
        /// Kept as plain text and written as element text whenever it is non-empty.
        /// </summary>
        string password = null;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        string prompt = null;
        public string Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }
        bool useOriginalConnectString;
        public bool UseOriginalConnectString
        {
            get { return useOriginalConnectString; }
            set { useOriginalConnectString = value; }
        }

        string guid = null;
        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }
        string username = null;
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }

        bool windowsCredentials;
        public bool WindowsCredentials
        {
            get { return windowsCredentials; }
            set { windowsCredentials = value; }
        }


        /// <summary>
        /// Read with a false flag, but written through WriteRDElement with true, and only when it
        /// has at least one item.
        /// </summary>
        CustomProperties customProperties;
        [XmlArrayAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public CustomProperties CustomProperties
        {
            get { return customProperties; }
            set { customProperties = value; }
        }

        EmbeddedData embeddedData;
        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public EmbeddedData EmbeddedData
        {
            get { return embeddedData; }
            set { embeddedData = value; }
        }

        SSHConnectionSettings sshConnectionSettings;
        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public SSHConnectionSettings SSHConnectionSettings
        {
            get { return sshConnectionSettings; }
            set { sshConnectionSettings = value; }
        }

        /// <summary>
        /// Unlike the DataSet name, this Name is a child value element rather than an attribute.
        /// </summary>
        public string Name { get; set; }

        #region Constructor
        public DataSourceDefinition()
        {

        }
        /// <summary>
        /// Advances before each test, so the start element is passed over; a repeated element
        /// overwrites the earlier value, and unrecognised nodes are stepped over.
        /// </summary>
        public DataSourceDefinition(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement(ReportElementConstants.DataSourceDefinition))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement(ReportElementConstants.ConnectString))
                    this.ConnectString = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(ReportElementConstants.CredentialRetrieval))
                    this.CredentialRetrieval = ReportUtil.GetCredentialRetrieval(serializer.ReadValueElementValue());
                else if (serializer.IsElement(ReportElementConstants.RdEmbeddedData))
                    this.EmbeddedData = new EmbeddedData(serializer);
                else if (serializer.IsElement(ReportElementConstants.CustomProperties))
                    this.CustomProperties = new CustomProperties(serializer, false);
                else if (serializer.IsValueElement(ReportElementConstants.Enabled))
                    this.Enabled = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.EnabledSpecified))
                    this.EnabledSpecified = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.Extension))
                    this.Extension = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(ReportElementConstants.ImpersonateUser))
                    this.ImpersonateUser = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.ImpersonateUserSpecified))
                    this.ImpersonateUserSpecified = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.OriginalConnectStringExpressionBased))
                    this.OriginalConnectStringExpressionBased = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.Password))
                    this.Password = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(ReportElementConstants.Prompt))
                    this.Prompt = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(ReportElementConstants.UseOriginalConnectString))
                    this.UseOriginalConnectString = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.UserName))
                    this.UserName = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(ReportElementConstants.WindowsCredentials))
                    this.WindowsCredentials = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.Name))
                    this.Name = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(ReportElementConstants.Guid))
                    this.Guid = serializer.ReadValueElementValue();
                else if (serializer.IsElement(ReportElementConstants.RdSSHConnectionSettings))
                    this.SSHConnectionSettings = new SSHConnectionSettings(serializer);
            }
        }

        #endregion Constructor

        #region Serialization/Deserialization


        /// <summary>
        /// Namespace handling matches SharedDataSet: the name, namespace and non-empty prefix
        /// declarations all go on the start element before any child.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            string name;
            string nameSpace;
            IDictionary<string, string> namespaces = serializer.GetNamespaces(this, out name, out nameSpace);

            serializer.WriteStartElement(name, nameSpace);


            if (namespaces != null)
            {
                foreach (string key in namespaces.Keys)
                {
                    if (!string.IsNullOrEmpty(namespaces[key]))
                        serializer.WriteAttributeString(DesignerConstants.XmlNamespacePrefix, key, null, namespaces[key]);
                }
            }

            // Strings are written only when non-empty, and Enabled, EnabledSpecified,
            // ImpersonateUser and ImpersonateUserSpecified only when true; for example,
            // ImpersonateUser false produces no element and reads back as false.
            if (!string.IsNullOrEmpty(this.ConnectString))
                serializer.WriteElementString(ReportElementConstants.ConnectString, ConnectString);
            if (this.Enabled)
                serializer.WriteElementString(ReportElementConstants.Enabled, ReportUtil.GetString(Enabled));
            if (this.EnabledSpecified)
                serializer.WriteElementString(ReportElementConstants.EnabledSpecified, ReportUtil.GetString(EnabledSpecified));
            if (!string.IsNullOrEmpty(this.Extension))
                serializer.WriteElementString(ReportElementConstants.Extension, Extension);
            if (this.ImpersonateUser)
                serializer.WriteElementString(ReportElementConstants.ImpersonateUser, ReportUtil.GetString(ImpersonateUser));
            if (this.ImpersonateUserSpecified)
                serializer.WriteElementString(ReportElementConstants.ImpersonateUserSpecified, ReportUtil.GetString(ImpersonateUserSpecified));
            if (!string.IsNullOrEmpty(this.Password))
                serializer.WriteElementString(ReportElementConstants.Password, Password);
            if (!string.IsNullOrEmpty(this.Prompt))
                serializer.WriteElementString(ReportElementConstants.Prompt, Prompt);
            if (!string.IsNullOrEmpty(this.UserName))
                serializer.WriteElementString(ReportElementConstants.UserName, UserName);
            if (!string.IsNullOrEmpty(this.Name))
                serializer.WriteElementString(ReportElementConstants.Name, Name);
            if (!string.IsNullOrEmpty(this.Guid))
                serializer.WriteElementString(ReportElementConstants.Guid, Guid);

            if (this.CustomProperties != null && this.CustomProperties.Count() > 0)
                this.CustomProperties.WriteRDElement(serializer, true);
            if (this.EmbeddedData != null)
                this.EmbeddedData.WriteElement(serializer);

            // SSH settings are written only when Host is non-empty, so settings read without a
            // host are dropped on save.
            if (this.SSHConnectionSettings != null && !string.IsNullOrEmpty(this.SSHConnectionSettings.Host))
                this.SSHConnectionSettings.WriteElement(serializer);


            // These four are always written after all optional elements, defaults included, so
            // CredentialRetrieval appears even when never read, as whatever the enum's default
            // value converts to.
            serializer.WriteElementString(ReportElementConstants.CredentialRetrieval, ReportUtil.GetString(this.CredentialRetrieval));
            serializer.WriteElementString(ReportElementConstants.OriginalConnectStringExpressionBased, ReportUtil.GetString(this.OriginalConnectStringExpressionBased));
            serializer.WriteElementString(ReportElementConstants.UseOriginalConnectString, ReportUtil.GetString(this.UseOriginalConnectString));


            serializer.WriteElementString(ReportElementConstants.WindowsCredentials, ReportUtil.GetString(this.WindowsCredentials));

            serializer.WriteEndElement();

        }
        #endregion
    }
}
