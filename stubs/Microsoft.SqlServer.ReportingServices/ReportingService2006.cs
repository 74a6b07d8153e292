// Stand-in for the SOAP client proxy of an SSRS report server's ReportService2006.asmx endpoint
// (SharePoint integrated mode, item paths are URLs): the operations and types that 001's
// Intenal/Server/ReportService2006.cs calls, written from those calls on System.Web.Services'
// SoapHttpClientProtocol. Document/literal, wrapped, in the endpoint's namespace.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Microsoft.SqlServer.ReportingServices2006
{
    /// <summary>
    /// Client of the ReportService2006 endpoint.
    /// </summary>
    [WebServiceBinding(Name = "ReportingService2006Soap", Namespace = ReportingService2006.Namespace)]
    public class ReportingService2006 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Namespace of the endpoint's messages.
        /// </summary>
        public const string Namespace = "http://schemas.microsoft.com/sqlserver/2006/03/15/reporting/reportingservices";

        /// <summary>
        /// Lists the items of a SharePoint folder.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/ListChildren", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("CatalogItems")]
        public CatalogItem[] ListChildren(string Item)
        {
            return (CatalogItem[])this.Invoke("ListChildren", new object[] { Item })[0];
        }

        /// <summary>
        /// Gets the report definition (RDL) of a report.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetReportDefinition", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("Definition", DataType = "base64Binary")]
        public byte[] GetReportDefinition(string Report)
        {
            return (byte[])this.Invoke("GetReportDefinition", new object[] { Report })[0];
        }

        /// <summary>
        /// Replaces the report definition of a report.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/SetReportDefinition", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetReportDefinition(string Report, [XmlElement(DataType = "base64Binary")] byte[] Definition)
        {
            this.Invoke("SetReportDefinition", new object[] { Report, Definition });
        }

        /// <summary>
        /// Gets the data sources of a report: embedded definitions or references to shared data sources.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetItemDataSources", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("DataSources")]
        public DataSource[] GetItemDataSources(string Item)
        {
            return (DataSource[])this.Invoke("GetItemDataSources", new object[] { Item })[0];
        }

        /// <summary>
        /// Gets the definition of a shared data source.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetDataSourceContents", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("Definition")]
        public DataSourceDefinition GetDataSourceContents(string DataSource)
        {
            return (DataSourceDefinition)this.Invoke("GetDataSourceContents", new object[] { DataSource })[0];
        }
    }

    /// <summary>
    /// An item of a SharePoint folder.
    /// </summary>
    [XmlType(Namespace = ReportingService2006.Namespace)]
    public class CatalogItem
    {
        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the item.
        /// </summary>
        public ItemTypeEnum Type { get; set; }
    }

    /// <summary>
    /// Types of the items of a SharePoint-mode report server.
    /// </summary>
    [XmlType(Namespace = ReportingService2006.Namespace)]
    public enum ItemTypeEnum
    {
        Unknown,
        Folder,
        Report,
        Resource,
        DataSource,
        Model
    }

    /// <summary>
    /// A data source of a report.
    /// </summary>
    [XmlType(Namespace = ReportingService2006.Namespace)]
    public class DataSource
    {
        /// <summary>
        /// Gets or sets the name of the data source in the report.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the embedded definition or the reference to a shared data source.
        /// </summary>
        [XmlElement("DataSourceDefinition", typeof(DataSourceDefinition))]
        [XmlElement("DataSourceReference", typeof(DataSourceReference))]
        public DataSourceDefinitionOrReference Item { get; set; }
    }

    /// <summary>
    /// Base of a data source's definition or reference.
    /// </summary>
    [XmlType(Namespace = ReportingService2006.Namespace)]
    [XmlInclude(typeof(DataSourceDefinition))]
    [XmlInclude(typeof(DataSourceReference))]
    public class DataSourceDefinitionOrReference
    {
    }

    /// <summary>
    /// A reference to a shared data source.
    /// </summary>
    [XmlType(Namespace = ReportingService2006.Namespace)]
    public class DataSourceReference : DataSourceDefinitionOrReference
    {
        /// <summary>
        /// Gets or sets the path of the shared data source.
        /// </summary>
        public string Reference { get; set; }
    }

    /// <summary>
    /// The definition of a data source.
    /// </summary>
    [XmlType(Namespace = ReportingService2006.Namespace)]
    public class DataSourceDefinition : DataSourceDefinitionOrReference
    {
        public string Extension { get; set; }

        public string ConnectString { get; set; }

        public bool UseOriginalConnectString { get; set; }

        public bool OriginalConnectStringExpressionBased { get; set; }

        public CredentialRetrievalEnum CredentialRetrieval { get; set; }

        public bool WindowsCredentials { get; set; }

        public bool ImpersonateUser { get; set; }

        [XmlIgnore]
        public bool ImpersonateUserSpecified { get; set; }

        public string Prompt { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool Enabled { get; set; }

        [XmlIgnore]
        public bool EnabledSpecified { get; set; }
    }

    /// <summary>
    /// How a data source gets its credentials.
    /// </summary>
    [XmlType(Namespace = ReportingService2006.Namespace)]
    public enum CredentialRetrievalEnum
    {
        Prompt,
        Store,
        Integrated,
        None
    }
}
