/*
 * Wraps the ReportService2010 SOAP proxy of a report server behind the ReportServer contract,
 * adding shared datasets, item creation, item links and parameters to what the 2006 wrapper
 * offers. Every public method runs SetReportingServer first, which copies the wrapped server's
 * settings and either logs on with forms credentials or sets network credentials. It then makes
 * its proxy calls and ends with CloseReportingServer to log off again. Most methods clear
 * IsExecuted before the proxy work and set it after. Read methods turn SOAP and network failures
 * into null, while the write methods and the definition getters let exceptions reach the caller.
 */
namespace BoldReports.Intenal.Server
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.DOM.Server;
    using Newtonsoft.Json;
    using Syncfusion.Reports.EJ.Server;

    #endregion

    /// <summary>
    /// Reports, shared data sources and shared datasets of a report server through its ReportService2010 endpoint.
    /// </summary>
    [JsonObject]
    internal class ReportService2010 : ReportServer
    {
        #region Private Members

        /// <summary>
        /// Source of the connection settings, read again on every call, so later changes to it
        /// apply to the next request.
        /// </summary>
        [JsonProperty]
        private ReportServer reportingServer;

        /// <summary>
        /// Serialized with the object; its url, credentials and cookie container are set per call
        /// by SetReportingServer.
        /// </summary>
        [JsonProperty]
        private Microsoft.SqlServer.ReportingServices2010.ReportingService2010 ServiceProxy { get; set; }

        #endregion

        #region Public Members

        /// <summary>
        /// False from the start of a call until its proxy work completes; stays false when that
        /// work throws.
        /// </summary>
        [JsonProperty]
        public bool IsExecuted { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The proxy starts without an endpoint or credentials; SetReportingServer supplies them
        /// before each request.
        /// </summary>
        public ReportService2010(ReportServer reportingServer)
        {
            this.ServiceProxy = new Microsoft.SqlServer.ReportingServices2010.ReportingService2010();
            this.reportingServer = reportingServer;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Forms credentials take priority over network credentials. Because this runs at the start
        /// of every method, each method performs its own logon, using the authority
        /// ServerUtility.GetAuthortiy derives from the server url.
        /// </summary>
        public void SetReportingServer()
        {
            ReportPath = reportingServer.ReportPath;
            ReportServerCredential = reportingServer.ReportServerCredential;
            ReportServerFormsCredential = reportingServer.ReportServerFormsCredential;
            ReportServerUrl = reportingServer.ReportServerUrl;
            IsServerReport = reportingServer.IsServerReport;
            PreAuthenticate = reportingServer.PreAuthenticate;
            ServiceProxy.Url = ServerUtility.GetServiceUrl(ReportServerUrl, "2010");
            ServiceProxy.PreAuthenticate = PreAuthenticate;
            if (ReportServerFormsCredential != null)
            {
                // LogonUser needs a cookie container to keep the authentication cookie for the
                // calls that follow. A new container per call keeps earlier sessions out.
                ServiceProxy.CookieContainer = new System.Net.CookieContainer();
                ServiceProxy.LogonUser(ReportServerFormsCredential.UserName, ReportServerFormsCredential.Password, ServerUtility.GetAuthortiy(ReportServerUrl));
            }
            else
            {
                ServiceProxy.Credentials = ReportServerCredential;
            }
        }

        /// <summary>
        /// Pairs with SetReportingServer: only a forms logon opens a session, so only then is
        /// Logoff called and the cookie container released; with network credentials nothing is
        /// done.
        /// </summary>
        public void CloseReportingServer()
        {
            if (ReportServerFormsCredential != null)
            {
                ServiceProxy.Logoff();
                ServiceProxy.CookieContainer = null;
            }
        }

        /// <summary>
        /// Replaces the definition of the existing item at ReportPath; the null stands in for the
        /// item's property list. Exceptions are not caught, so IsExecuted stays false when the
        /// upload throws.
        /// </summary>
        public override bool SetReportDefinition(byte[] reportData)
        {
            IsExecuted = false;
            SetReportingServer();
            ServiceProxy.SetItemDefinition(ReportPath, reportData, null);
            IsExecuted = true;
            CloseReportingServer();
            return true;
        }

        /// <summary>
        /// Creates a Report item named reportname in folderName, overwriting any item of that name,
        /// and stores the name again as its Description property.
        /// </summary>
        public bool CreateReportDefinition(string reportname, string folderName, byte[] reportData)
        {
            IsExecuted = false;
            SetReportingServer();
            var property = new Microsoft.SqlServer.ReportingServices2010.Property() { Name = "Description", Value = reportname };
            ServiceProxy.CreateCatalogItem("Report", reportname, folderName, true, reportData, new[] { property });
            IsExecuted = true;
            CloseReportingServer();
            return true;
        }

        /// <summary>
        /// The type string sent to the server is the enum member's name, for example "DataSource"
        /// for ItemTypeEnum.DataSource. exception is set to null and not changed afterwards; a
        /// failing call throws instead.
        /// </summary>
        public bool CreateCatalogItem(ItemTypeEnum itemType, string name, string folderName, bool overWrite, byte[] itemData, out string exception)
        {
            IsExecuted = false;
            SetReportingServer();
            exception = null;
            ServiceProxy.CreateCatalogItem(itemType.ToString(), name, folderName, overWrite, itemData, null);
            IsExecuted = true;
            CloseReportingServer();
            return true;
        }

        public List<CatalogItem> GetCatalogItem(string folderName)
        {
            IsExecuted = false;
            SetReportingServer();
            try
            {
                // The false asks for the folder's direct children only, not a recursive listing.
                // Each item's TypeName string goes to ServerUtility.GetItemTypeEnum, and any
                // exception gives null.
                List<CatalogItem> items = ServiceProxy.ListChildren(folderName, false).Select(item => new CatalogItem() { Name = item.Name, Type = ServerUtility.GetItemTypeEnum(item.TypeName) }).ToList();
                IsExecuted = true;
                CloseReportingServer();
                return items;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Keeps only the data sources backed by a shared DataSourceReference. ReferencePath holds
        /// the shared item's server path, and SOAP or network failures give null.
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
                    if (dataSource != null && dataSource.Item is Microsoft.SqlServer.ReportingServices2010.DataSourceReference)
                    {
                        refenceInfo.Add(new ReferenceInfo() { Name = dataSource.Name, ReferencePath = (dataSource.Item as Microsoft.SqlServer.ReportingServices2010.DataSourceReference).Reference });
                    }
                }
                CloseReportingServer();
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
        /// GetItemReferences with "DataSet" lists the shared datasets the report at ReportPath
        /// uses. Each becomes a ReferenceInfo with its name in the report and the shared dataset's
        /// server path.
        /// </summary>
        public override List<ReferenceInfo> GetSharedDataSetReferences(ReportDefinition reportDefinition)
        {
            IsExecuted = false;
            SetReportingServer();
            try
            {
                List<ReferenceInfo> refenceInfo = ServiceProxy.GetItemReferences(ReportPath, "DataSet").Select(reference => new ReferenceInfo() { Name = reference.Name, ReferencePath = reference.Reference }).ToList();
                CloseReportingServer();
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
        /// A null or empty list returns null without contacting the server. A SOAP or network
        /// failure on any reference discards the definitions already read and yields null.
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
                    CloseReportingServer();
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
        /// Each reference's definition bytes are read from the server and parsed by
        /// ReportSerializer into a SharedDataSet, and the stream is disposed after each parse. Null
        /// or empty references return null without a call, and a SOAP or network failure on any
        /// reference yields null.
        /// </summary>
        public override List<SharedDataSet> GetSharedDataSetDefinitions(List<string> references)
        {
            if (references != null && references.Count > 0)
            {
                IsExecuted = false;
                SetReportingServer();
                try
                {
                    List<SharedDataSet> dataSets = new List<SharedDataSet>();
                    foreach (var reference in references)
                    {
                        using (MemoryStream stream = new MemoryStream(ServiceProxy.GetItemDefinition(reference)))
                        {
                            dataSets.Add(new ReportSerializer().GetSharedDataSet(stream));
                        }
                    }
                    CloseReportingServer();
                    IsExecuted = true;
                    return dataSets;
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
        /// Reads the raw definition of any item by its path, while GetReportDefinition does the
        /// same for ReportPath. Exceptions propagate with IsExecuted still false.
        /// </summary>
        public override byte[] GetItemDefinition(string itemName)
        {
            IsExecuted = false;
            SetReportingServer();
            byte[] definition = ServiceProxy.GetItemDefinition(itemName);
            CloseReportingServer();
            IsExecuted = true;
            return definition;
        }

        public byte[] GetReportDefinition()
        {
            IsExecuted = false;
            SetReportingServer();
            byte[] definition = ServiceProxy.GetItemDefinition(ReportPath);
            CloseReportingServer();
            IsExecuted = true;
            return definition;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies each field into the designer's type; CredentialRetrieval passes through its enum
        /// name to ServerUtility.GetCredential because the two types differ.
        /// </summary>
        private DataSourceDefinition GetDataSourceDefinition(Microsoft.SqlServer.ReportingServices2010.DataSourceDefinition dataSourceDefinition)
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

        #region Parameter Methods

        /// <summary>
        /// SOAP or network failures give null, and a null returned by the server is passed through
        /// unchanged.
        /// </summary>
        public override string GetReportLink()
        {
            IsExecuted = false;
            SetReportingServer();
            string result = null;
            try
            {
                result = ServiceProxy.GetItemLink(this.ReportPath);
                CloseReportingServer();
                IsExecuted = true;
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                return null;
            }
            catch (System.Net.WebException)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Unlike the other methods, this one leaves IsExecuted untouched. A null parameter list
        /// from the server gives null.
        /// </summary>
        public override ReportParameters GetReportParameters()
        {
            SetReportingServer();
            try
            {
                // forRendering is true so the server resolves the defaults and valid values; no
                // history id, values or credentials are sent.
                var itemParameters = ServiceProxy.GetItemParameters(this.ReportPath, null, true, null, null);
                CloseReportingServer();
                if (itemParameters != null)
                {
                    ReportParameters definition = new ReportParameters();
                    foreach (var parameter in itemParameters)
                    {
                        ReportParameter reportParameter = new ReportParameter();
                        reportParameter.Name = parameter.Name;
                        reportParameter.Nullable = parameter.Nullable;
                        reportParameter.AllowBlank = parameter.AllowBlank;
                        reportParameter.Prompt = parameter.Prompt;
                        reportParameter.MultiValue = parameter.MultiValue;
                        // Enum.Parse matches ParameterTypeName against DataTypes ignoring case, so
                        // "DateTime" and "datetime" give the same member. A name with no matching
                        // member throws ArgumentException, which is not caught here.
                        reportParameter.DataType = (DataTypes)Enum.Parse(typeof(DataTypes), parameter.ParameterTypeName, true);
                        // A parameter without a prompt is treated as hidden.
                        reportParameter.Hidden = string.IsNullOrEmpty(parameter.Prompt);
                        // DefaultValue, and ValidValues below, are created only when the server
                        // supplied at least one value; otherwise they stay null.
                        if (parameter.DefaultValues != null && parameter.DefaultValues.Count() > 0)
                        {
                            reportParameter.DefaultValue = new DefaultValue();
                            reportParameter.DefaultValue.Values = new Values();
                            foreach (var value in parameter.DefaultValues)
                            {
                                reportParameter.DefaultValue.Values.Add(value);
                            }
                        }
                        if (parameter.ValidValues != null && parameter.ValidValues.Count() > 0)
                        {
                            reportParameter.ValidValues = new ValidValues();
                            reportParameter.ValidValues.ParameterValues = new ParameterValues();
                            foreach (var value in parameter.ValidValues)
                            {
                                reportParameter.ValidValues.ParameterValues.Add(new ParameterValue { Label = value.Label, Value = value.Value });
                            }
                        }
                        definition.Add(reportParameter);
                    }
                    return definition;
                }
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                return null;
            }
            catch (System.Net.WebException)
            {
                return null;
            }
            return null;
        }

        #endregion
    }
}
