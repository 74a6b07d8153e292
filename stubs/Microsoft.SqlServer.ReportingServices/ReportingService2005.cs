// Stand-in for the SOAP client proxy of an SSRS report server's ReportService2005.asmx endpoint (native
// mode): the operations and types that 001's Intenal/Server/SqlReportingServer.cs (ReportService2005)
// calls, written from those calls on System.Web.Services' SoapHttpClientProtocol. Document/literal,
// wrapped, in the endpoint's namespace; the SOAP action is the namespace and the operation name.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Microsoft.SqlServer.ReportingServices2005
{
    /// <summary>
    /// Client of the ReportService2005 endpoint.
    /// </summary>
    [WebServiceBinding(Name = "ReportingService2005Soap", Namespace = ReportingService2005.Namespace)]
    public class ReportingService2005 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Namespace of the endpoint's messages.
        /// </summary>
        public const string Namespace = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices";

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
        public CatalogItem[] ListChildren(string Item, bool Recursive)
        {
            return (CatalogItem[])this.Invoke("ListChildren", new object[] { Item, Recursive })[0];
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
        /// Creates a report in a folder.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/CreateReport", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void CreateReport(string Report, string Parent, bool Overwrite, [XmlElement(DataType = "base64Binary")] byte[] Definition, Property[] Properties)
        {
            this.Invoke("CreateReport", new object[] { Report, Parent, Overwrite, Definition, Properties });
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

        /// <summary>
        /// Gets the report a linked report points at.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetReportLink", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("Link")]
        public string GetReportLink(string Report)
        {
            return (string)this.Invoke("GetReportLink", new object[] { Report })[0];
        }

        /// <summary>
        /// Gets the parameters of a report.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/GetReportParameters", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("Parameters")]
        public ReportParameter[] GetReportParameters(string Report, string HistoryID, bool ForRendering, ParameterValue[] Values, DataSourceCredentials[] Credentials)
        {
            return (ReportParameter[])this.Invoke("GetReportParameters", new object[] { Report, HistoryID, ForRendering, Values, Credentials })[0];
        }
    }

    /// <summary>
    /// An item of a folder.
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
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
    /// Types of the items of a native-mode report server.
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
    public enum ItemTypeEnum
    {
        Unknown,
        Folder,
        Report,
        Resource,
        LinkedReport,
        DataSource,
        Model
    }

    /// <summary>
    /// A property of an item.
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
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
    /// A data source of a report.
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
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
    [XmlType(Namespace = ReportingService2005.Namespace)]
    [XmlInclude(typeof(DataSourceDefinition))]
    [XmlInclude(typeof(DataSourceReference))]
    public class DataSourceDefinitionOrReference
    {
    }

    /// <summary>
    /// A reference to a shared data source.
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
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
    [XmlType(Namespace = ReportingService2005.Namespace)]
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
    [XmlType(Namespace = ReportingService2005.Namespace)]
    public enum CredentialRetrievalEnum
    {
        Prompt,
        Store,
        Integrated,
        None
    }

    /// <summary>
    /// A parameter of a report.
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
    public class ReportParameter
    {
        public string Name { get; set; }

        public ParameterTypeEnum Type { get; set; }

        public bool Nullable { get; set; }

        public bool AllowBlank { get; set; }

        public bool MultiValue { get; set; }

        public string Prompt { get; set; }

        [XmlArrayItem("Value")]
        public string[] DefaultValues { get; set; }

        public ValidValue[] ValidValues { get; set; }
    }

    /// <summary>
    /// Data types of report parameters.
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
    public enum ParameterTypeEnum
    {
        Boolean,
        DateTime,
        Integer,
        Float,
        String
    }

    /// <summary>
    /// An available value of a report parameter.
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
    public class ValidValue
    {
        public string Label { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// A parameter value sent with GetReportParameters (the callers send none).
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
    public class ParameterValue
    {
    }

    /// <summary>
    /// Data source credentials sent with GetReportParameters (the callers send none).
    /// </summary>
    [XmlType(Namespace = ReportingService2005.Namespace)]
    public class DataSourceCredentials
    {
    }
}
