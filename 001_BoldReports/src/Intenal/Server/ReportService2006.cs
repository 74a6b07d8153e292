/*
 * Wraps the SharePoint-mode ReportService2006 SOAP proxy behind the ReportServer contract. Each
 * public method first runs SetReportingServer, which copies the wrapped server's path, url,
 * credentials and pre-authentication flag onto this object and the proxy. It then makes its proxy
 * call and maps the result into the designer's own types. IsExecuted is cleared at the start of
 * each call and set only once the proxy call returns. Most failures come back as null or false,
 * while GetReportDefinition lets them reach the caller.
 */
namespace BoldReports.Intenal.Server
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.DOM.Server;
    using Newtonsoft.Json;
    using Syncfusion.Reports.EJ.Server;

    #endregion

    /// <summary>
    /// Reports and shared data sources of a SharePoint-integrated report server through its ReportService2006
    /// endpoint; item paths are SharePoint URLs.
    /// </summary>
    [JsonObject]
    internal class ReportService2006 : ReportServer
    {
        #region Private Members

        /// <summary>
        /// Source of the connection settings, read again on every call, so changes made to it after
        /// construction apply to the next request.
        /// </summary>
        [JsonProperty]
        private ReportServer reportingServer;

        /// <summary>
        /// Serialized with the object through JsonProperty; its Url and Credentials are set by
        /// SetReportingServer, not at construction.
        /// </summary>
        [JsonProperty]
        private Microsoft.SqlServer.ReportingServices2006.ReportingService2006 ServiceProxy { get; set; }

        #endregion

        #region Public Members

        /// <summary>
        /// False from the start of each server call until its proxy request returns; it stays false
        /// when the request throws.
        /// </summary>
        [JsonProperty]
        public bool IsExecuted { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The proxy starts without an endpoint; SetReportingServer, which every public method
        /// calls first, gives it the url and credentials.
        /// </summary>
        public ReportService2006(ReportServer reportingServer)
        {
            this.ServiceProxy = new Microsoft.SqlServer.ReportingServices2006.ReportingService2006();
            this.reportingServer = reportingServer;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies the settings onto the inherited ReportServer properties, then points the proxy at
        /// the url ServerUtility builds from ReportServerUrl for the "2006" endpoint. Only network
        /// credentials are applied here; forms credentials are not copied.
        /// </summary>
        public void SetReportingServer()
        {
            ReportPath = reportingServer.ReportPath;
            ReportServerCredential = reportingServer.ReportServerCredential;
            ReportServerUrl = reportingServer.ReportServerUrl;
            IsServerReport = reportingServer.IsServerReport;
            PreAuthenticate = reportingServer.PreAuthenticate;
            ServiceProxy.Url = ServerUtility.GetServiceUrl(ReportServerUrl, "2006");
            ServiceProxy.PreAuthenticate = PreAuthenticate;
            ServiceProxy.Credentials = ReportServerCredential;
        }

        /// <summary>
        /// Any exception from the upload is swallowed and reported as false, with IsExecuted left
        /// false.
        /// </summary>
        public override bool SetReportDefinition(byte[] reportData)
        {
            IsExecuted = false;
            SetReportingServer();
            try
            {
                ServiceProxy.SetReportDefinition(ReportPath, reportData);
                IsExecuted = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// ListChildren here takes only the folder path. Each item's Type enum is turned into its
        /// name for ServerUtility.GetItemTypeEnum, and any exception gives null instead of an empty
        /// list.
        /// </summary>
        public List<CatalogItem> GetCatalogItem(string folderName)
        {
            IsExecuted = false;
            SetReportingServer();
            try
            {
                List<CatalogItem> items = ServiceProxy.ListChildren(folderName).Select(item => new CatalogItem() { Name = item.Name, Type = ServerUtility.GetItemTypeEnum(item.Type.ToString()) }).ToList();
                IsExecuted = true;
                return items;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Keeps only the data sources that point at a shared item through a DataSourceReference
        /// and skips embedded definitions. SOAP and network failures give null, and other
        /// exceptions propagate.
        /// </summary>
        public override List<ReferenceInfo> GetSharedDataSourceReferences(ReportDefinition reportDefinition)
        {
            IsExecuted = false;
            SetReportingServer();
            try
            {
                List<ReferenceInfo> refenceInfo = new List<ReferenceInfo>();
                foreach (var dataSource in ServiceProxy.GetItemDataSources(ReportPath))
                {
                    if (dataSource != null && dataSource.Item is Microsoft.SqlServer.ReportingServices2006.DataSourceReference)
                    {
                        refenceInfo.Add(new ReferenceInfo() { Name = dataSource.Name, ReferencePath = (dataSource.Item as Microsoft.SqlServer.ReportingServices2006.DataSourceReference).Reference });
                    }
                }
                IsExecuted = true;
                return refenceInfo;
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                return null;
            }
            catch (System.Net.WebException)
            {
                return null;
            }
        }

        /// <summary>
        /// A null or empty list returns null without contacting the server. References are fetched
        /// one at a time, so a SOAP or network failure on any of them discards those already read
        /// and yields null.
        /// </summary>
        public override List<DataSourceDefinition> GetSharedDataSourceDefinitions(List<string> references)
        {
            if (references != null && references.Count > 0)
            {
                IsExecuted = false;
                SetReportingServer();
                try
                {
                    List<DataSourceDefinition> DataSources = new List<DataSourceDefinition>();
                    foreach (var reference in references)
                    {
                        DataSources.Add(GetDataSourceDefinition(ServiceProxy.GetDataSourceContents(reference)));
                    }
                    IsExecuted = true;
                    return DataSources;
                }
                catch (System.Web.Services.Protocols.SoapException)
                {
                }
                catch (System.Net.WebException)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// No exception handling: failures propagate to the caller with IsExecuted still false.
        /// </summary>
        public byte[] GetReportDefinition()
        {
            IsExecuted = false;
            SetReportingServer();
            byte[] definition = ServiceProxy.GetReportDefinition(ReportPath);
            IsExecuted = true;
            return definition;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies each field of the proxy's definition into the designer's type;
        /// CredentialRetrieval has a different type on each side, so it passes through its enum
        /// name to ServerUtility.GetCredential.
        /// </summary>
        private DataSourceDefinition GetDataSourceDefinition(Microsoft.SqlServer.ReportingServices2006.DataSourceDefinition dataSourceDefinition)
        {
            DataSourceDefinition _dataSourceDefinition = new DataSourceDefinition();
            _dataSourceDefinition.ConnectString = dataSourceDefinition.ConnectString;
            _dataSourceDefinition.CredentialRetrieval = ServerUtility.GetCredential(dataSourceDefinition.CredentialRetrieval.ToString());
            _dataSourceDefinition.Enabled = dataSourceDefinition.Enabled;
            _dataSourceDefinition.EnabledSpecified = dataSourceDefinition.EnabledSpecified;
            _dataSourceDefinition.Extension = dataSourceDefinition.Extension;
            _dataSourceDefinition.ImpersonateUser = dataSourceDefinition.ImpersonateUser;
            _dataSourceDefinition.ImpersonateUserSpecified = dataSourceDefinition.ImpersonateUserSpecified;
            _dataSourceDefinition.OriginalConnectStringExpressionBased = dataSourceDefinition.OriginalConnectStringExpressionBased;
            _dataSourceDefinition.Password = dataSourceDefinition.Password;
            _dataSourceDefinition.Prompt = dataSourceDefinition.Prompt;
            _dataSourceDefinition.UseOriginalConnectString = dataSourceDefinition.UseOriginalConnectString;
            _dataSourceDefinition.UserName = dataSourceDefinition.UserName;
            _dataSourceDefinition.WindowsCredentials = dataSourceDefinition.WindowsCredentials;
            return _dataSourceDefinition;
        }

        #endregion
    }
}
