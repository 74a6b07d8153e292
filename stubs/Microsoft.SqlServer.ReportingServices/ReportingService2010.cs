// Stand-in for the SOAP client proxy of an SSRS report server's ReportService2010.asmx endpoint: the
// operations and types that 001's Intenal/Server/ReportService2010.cs calls, written from those calls on
// System.Web.Services' SoapHttpClientProtocol. Document/literal, wrapped, in the endpoint's namespace.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Microsoft.SqlServer.ReportingServices2010
{
    /// <summary>
    /// Client of the ReportService2010 endpoint.
    /// </summary>
    [WebServiceBinding(Name = "ReportingService2010Soap", Namespace = ReportingService2010.Namespace)]
    public class ReportingService2010 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Namespace of the endpoint's messages.
        /// </summary>
        public const string Namespace = "http://schemas.microsoft.com/sqlserver/reporting/2010/03/01/ReportServer";

        /// <summary>
        /// Logs on with forms credentials; the server answers with the cookie that the later calls send.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/LogonUser", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void LogonUser(string userName, string password, string authority)
        {
            this.Invoke("LogonUser", new object[] { userName, password, authority });
        }

        /// <summary>
        /// Ends the forms logon.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/Logoff", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void Logoff()
        {
            this.Invoke("Logoff", new object[0]);
        }

        /// <summary>
        /// Lists the items of a folder.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/ListChildren", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("CatalogItems")]
        public CatalogItem[] ListChildren(string ItemPath, bool Recursive)
        {
            return (CatalogItem[])this.Invoke("ListChildren", new object[] { ItemPath, Recursive })[0];
        }

        /// <summary>
        /// Gets the definition of an item (report, shared dataset, ...).
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetItemDefinition", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("Definition", DataType = "base64Binary")]
        public byte[] GetItemDefinition(string ItemPath)
        {
            return (byte[])this.Invoke("GetItemDefinition", new object[] { ItemPath })[0];
        }

        /// <summary>
        /// Replaces the definition of an item.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/SetItemDefinition", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetItemDefinition(string ItemPath, [XmlElement(DataType = "base64Binary")] byte[] Definition, Property[] Properties)
        {
            this.Invoke("SetItemDefinition", new object[] { ItemPath, Definition, Properties });
        }

        /// <summary>
        /// Creates an item of a type (Report, DataSource, DataSet, ...) in a folder.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/CreateCatalogItem", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void CreateCatalogItem(string ItemType, string Name, string Parent, bool Overwrite, [XmlElement(DataType = "base64Binary")] byte[] Definition, Property[] Properties)
        {
            this.Invoke("CreateCatalogItem", new object[] { ItemType, Name, Parent, Overwrite, Definition, Properties });
        }

        /// <summary>
        /// Gets the data sources of an item: embedded definitions or references to shared data sources.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetItemDataSources", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("DataSources")]
        public DataSource[] GetItemDataSources(string ItemPath)
        {
            return (DataSource[])this.Invoke("GetItemDataSources", new object[] { ItemPath })[0];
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

        /// <summary>
        /// Gets the references of an item to shared items of a type (DataSet, DataSource).
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetItemReferences", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("ItemReferences")]
        public ItemReferenceData[] GetItemReferences(string ItemPath, string ReferenceItemType)
        {
            return (ItemReferenceData[])this.Invoke("GetItemReferences", new object[] { ItemPath, ReferenceItemType })[0];
        }

        /// <summary>
        /// Gets the report an item links to.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetItemLink", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("Link")]
        public string GetItemLink(string ItemPath)
        {
            return (string)this.Invoke("GetItemLink", new object[] { ItemPath })[0];
        }

        /// <summary>
        /// Gets the parameters of an item.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetItemParameters", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("Parameters")]
        public ItemParameter[] GetItemParameters(string ItemPath, string HistoryID, bool ForRendering, ParameterValue[] Values, DataSourceCredentials[] Credentials)
        {
            return (ItemParameter[])this.Invoke("GetItemParameters", new object[] { ItemPath, HistoryID, ForRendering, Values, Credentials })[0];
        }
    }

    /// <summary>
    /// An item of a folder.
    /// </summary>
    [XmlType(Namespace = ReportingService2010.Namespace)]
    public class CatalogItem
    {
        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type name of the item (Folder, Report, DataSource, DataSet, ...).
        /// </summary>
        public string TypeName { get; set; }
    }

    /// <summary>
    /// A property of an item.
    /// </summary>
    [XmlType(Namespace = ReportingService2010.Namespace)]
    public class Property
    {
        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// A reference of an item to a shared item.
    /// </summary>
    [XmlType(Namespace = ReportingService2010.Namespace)]
    public class ItemReferenceData
    {
        /// <summary>
        /// Gets or sets the name of the reference in the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the path of the shared item.
        /// </summary>
        public string Reference { get; set; }
    }

    /// <summary>
    /// A data source of a report.
    /// </summary>
    [XmlType(Namespace = ReportingService2010.Namespace)]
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
    [XmlType(Namespace = ReportingService2010.Namespace)]
    [XmlInclude(typeof(DataSourceDefinition))]
    [XmlInclude(typeof(DataSourceReference))]
    public class DataSourceDefinitionOrReference
    {
    }

    /// <summary>
    /// A reference to a shared data source.
    /// </summary>
    [XmlType(Namespace = ReportingService2010.Namespace)]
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
    [XmlType(Namespace = ReportingService2010.Namespace)]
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
    [XmlType(Namespace = ReportingService2010.Namespace)]
    public enum CredentialRetrievalEnum
    {
        Prompt,
        Store,
        Integrated,
        None
    }

    /// <summary>
    /// A parameter of an item.
    /// </summary>
    [XmlType(Namespace = ReportingService2010.Namespace)]
    public class ItemParameter
    {
        public string Name { get; set; }

        public string ParameterTypeName { get; set; }

        public bool Nullable { get; set; }

        public bool AllowBlank { get; set; }

        public bool MultiValue { get; set; }

        public string Prompt { get; set; }

        [XmlArrayItem("Value")]
        public string[] DefaultValues { get; set; }

        public ValidValue[] ValidValues { get; set; }
    }

    /// <summary>
    /// An available value of a parameter.
    /// </summary>
    [XmlType(Namespace = ReportingService2010.Namespace)]
    public class ValidValue
    {
        public string Label { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// A parameter value sent with GetItemParameters (the callers send none).
    /// </summary>
    [XmlType(Namespace = ReportingService2010.Namespace)]
    public class ParameterValue
    {
    }

    /// <summary>
    /// Data source credentials sent with GetItemParameters (the callers send none).
    /// </summary>
    [XmlType(Namespace = ReportingService2010.Namespace)]
    public class DataSourceCredentials
    {
    }
}
