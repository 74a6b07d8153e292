/*
 * Reads and writes one data source's connection settings as an element of a report definition. The
 * serializer constructor pulls child elements into the properties, and WriteElement emits them
 * back through the same ReportSerializer. Custom properties, embedded data and SSH/SSL settings
 * are parsed and written by their own classes. Those classes are handed the shared serializer, so
 * whatever they read or write moves the same position this class uses.
 */
using BoldReports.Base.Utils;
using BoldReports.RDL.DOM.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM.Server
{
    public class DataSourceDefinition
    {
        #region Properties
        public string ConnectString { get; set; }

        public CredentialRetrievalEnum CredentialRetrieval { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Marked XmlIgnore so XmlSerializer does not emit it as an element. By XmlSerializer's
        /// naming convention, a bool named XSpecified tells it whether to write property X, so
        /// Enabled is written that way only when this is true. The custom reader and writer below
        /// still treat it as an ordinary child element.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool EnabledSpecified { get; set; }

        public string Extension { get; set; }

        public bool ImpersonateUser { get; set; }

        /// <summary>
        /// Same pattern as EnabledSpecified, deciding whether XmlSerializer writes ImpersonateUser.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool ImpersonateUserSpecified { get; set; }        

        public bool OriginalConnectStringExpressionBased { get; set; }

        public string Password { get; set; }

        public string Prompt { get; set; }

        public bool UseOriginalConnectString { get; set; }

        public string UserName { get; set; }

        public bool WindowsCredentials { get; set; }

        public string Name { get; set; }

        public string Guid { get; set; }

        /// <summary>
        /// Serialized in the report designer namespace rather than the default one. The reader
        /// matches EmbeddedData, SSHConnectionSettings and SSLConnectionSettings under the rd:
        /// prefix, while CustomProperties is matched without it.
        /// </summary>
        [XmlArrayAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public CustomProperties CustomProperties { get; set; }

        [XmlElementAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]

        public EmbeddedData EmbeddedData { get; set; }

        [XmlElementAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public SSHConnectionSettings SSHConnectionSettings { get; set; }

        [XmlElementAttribute(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public SSLConnectionSettings SSLConnectionSettings { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves every property at its default; a public parameterless constructor is also what
        /// XmlSerializer needs to create the object.
        /// </summary>
        public DataSourceDefinition()
        {

        }

        /// <summary>
        /// Consumes the children of a DataSourceDefinition element one node at a time until the
        /// serializer reports that element's end tag. Each recognized name fills one property, and
        /// booleans and CredentialRetrieval go through ReportUtil converters. Names that match
        /// nothing are stepped over, and a name seen twice keeps the last value.
        /// </summary>
        public DataSourceDefinition(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataSourceDefinition"))
            {
                // Advancing before testing means the node current on entry is never tested itself;
                // every test below sees the following node.
                serializer.Read();
                // Nodes the serializer classifies as ignorable skip all the name tests below.
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("ConnectString"))
                    this.ConnectString = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("CredentialRetrieval"))
                    this.CredentialRetrieval = ReportUtil.GetCredentialRetrieval(serializer.ReadValueElementValue());
                else if (serializer.IsElement("rd:EmbeddedData"))
                    this.EmbeddedData = new EmbeddedData(serializer);
                else if (serializer.IsElement("CustomProperties"))
                    this.CustomProperties = new CustomProperties(serializer, false);
                else if (serializer.IsValueElement("Enabled"))
                    this.Enabled = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("EnabledSpecified"))
                    this.EnabledSpecified = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("Extension"))
                    this.Extension = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("ImpersonateUser"))
                    this.ImpersonateUser = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("ImpersonateUserSpecified"))
                    this.ImpersonateUserSpecified = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("OriginalConnectStringExpressionBased"))
                    this.OriginalConnectStringExpressionBased = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("Password"))
                    this.Password = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Prompt"))
                    this.Prompt = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("UseOriginalConnectString"))
                    this.UseOriginalConnectString = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("UserName"))
                    this.UserName = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("WindowsCredentials"))
                    this.WindowsCredentials = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("Name"))
                    this.Name = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Guid"))
                    this.Guid = serializer.ReadValueElementValue();
                else if (serializer.IsElement("rd:SSHConnectionSettings"))
                    this.SSHConnectionSettings = new SSHConnectionSettings(serializer);
                else if (serializer.IsElement("rd:SSLConnectionSettings"))
                    this.SSLConnectionSettings = new SSLConnectionSettings(serializer);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Writes the start element from the name and value GetNamespaces supplies, declares the
        /// extra namespaces as xmlns attributes, then writes the children in a fixed order. Strings
        /// are written only when non-empty and booleans only when true. As a result, an omitted
        /// value comes back as null or false when the constructor reads the element again. The four
        /// settings at the end are written every time.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            string attr, attrValue;

            IDictionary<string, string> attributes;
            attributes = serializer.GetNamespaces(this, out attr, out attrValue);

            serializer.WriteStartElement(attr, attrValue);
            if (attributes != null)
            {
                foreach (string key in attributes.Keys)
                {
                    // Namespaces with an empty value are left out rather than written as empty
                    // xmlns declarations.
                    if (!string.IsNullOrEmpty(attributes[key]))
                        serializer.WriteAttributeString("xmlns", key, null, attributes[key]);
                }
            }

            if (!String.IsNullOrEmpty(this.ConnectString))
                serializer.WriteElementString("ConnectString", this.ConnectString);
            if (this.Enabled)
                serializer.WriteElementString("Enabled", ReportUtil.GetString(this.Enabled));
            if (this.EnabledSpecified)
                serializer.WriteElementString("EnabledSpecified", ReportUtil.GetString(this.EnabledSpecified));
            if (!String.IsNullOrEmpty(this.Extension))
                serializer.WriteElementString("Extension", this.Extension);
            if (this.ImpersonateUser)
                serializer.WriteElementString("ImpersonateUser", ReportUtil.GetString(this.ImpersonateUser));
            if (this.ImpersonateUserSpecified)
                serializer.WriteElementString("ImpersonateUserSpecified", ReportUtil.GetString(this.ImpersonateUserSpecified));
            if (!String.IsNullOrEmpty(this.Password))
                serializer.WriteElementString("Password", this.Password);
            if (!String.IsNullOrEmpty(this.Prompt))
                serializer.WriteElementString("Prompt", this.Prompt);
            if (!String.IsNullOrEmpty(this.UserName))
                serializer.WriteElementString("UserName", this.UserName);
            if (!String.IsNullOrEmpty(this.Name))
                serializer.WriteElementString("Name", this.Name);
            if (!String.IsNullOrEmpty(this.Guid))
                serializer.WriteElementString("Guid", this.Guid);
            // Custom properties are written only when the collection exists and holds at least one
            // entry.
            if (this.CustomProperties != null && this.CustomProperties.Count() > 0)
                this.CustomProperties.WriteRDElement(serializer, true);
            if (this.EmbeddedData != null)
                this.EmbeddedData.WriteElement(serializer);
            // SSH settings without a host count as unset and are not written, even if other fields
            // hold values.
            if (this.SSHConnectionSettings != null && !string.IsNullOrEmpty(this.SSHConnectionSettings.Host))
                this.SSHConnectionSettings.WriteElement(serializer);
            // SSL settings are written only when they carry either embedded data with a file name
            // or a password. For example, an object with a blank password and no embedded data
            // produces nothing.
            if (this.SSLConnectionSettings != null && ((this.SSLConnectionSettings.EmbeddedData != null && !string.IsNullOrEmpty(this.SSLConnectionSettings.EmbeddedData.FileName)) || !string.IsNullOrEmpty(this.SSLConnectionSettings.Password)))
                this.SSLConnectionSettings.WriteElement(serializer);
            // These four are written unconditionally, false values included, unlike the optional
            // booleans above.
            serializer.WriteElementString("CredentialRetrieval", ReportUtil.GetString(this.CredentialRetrieval));
            serializer.WriteElementString("OriginalConnectStringExpressionBased", ReportUtil.GetString(this.OriginalConnectStringExpressionBased));
            serializer.WriteElementString("UseOriginalConnectString", ReportUtil.GetString(this.UseOriginalConnectString));
            serializer.WriteElementString("WindowsCredentials", ReportUtil.GetString(this.WindowsCredentials));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
