/*
 * Routes report-server operations to SQL Server Reporting Services through versioned SOAP endpoint
 * wrappers. For most calls, SqlReportingServer first uses the 2006 wrapper when the report path or
 * target begins with "http", and the 2005 wrapper otherwise. Right after that call it reads the
 * wrapper's IsExecuted flag, and if the call did not complete it repeats the call on the 2010
 * wrapper. Shared data sets, item definitions and catalog item creation go straight to the 2010
 * wrapper. ReportService2005 keeps a reference to the server that created it and copies that
 * server's path, URL and credentials into itself before each request, so a change made on the
 * outer server is seen on the next call.
 */
namespace BoldReports.Intenal.Server
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.IO;
    using BoldReports.RDL.DOM;
    using Syncfusion.Reports.EJ.Server;
    using Newtonsoft.Json;
    using BoldReports.RDL.DOM.Server;

    #endregion

    [JsonObject]
    internal class SqlReportingServer : ReportServer
    {
        #region Sharepoint_Optimization
        /// <summary>
        /// Stays null until the Service2005 property first reads it.
        /// </summary>
        [JsonProperty]
        private ReportService2005 service2005;
        
        /// <summary>
        /// Creates the wrapper on first read and passes this server so the wrapper can copy its
        /// connection settings before each request. Later reads return the same instance, so its
        /// IsExecuted flag reflects the last call made through it.
        /// </summary>
        [JsonProperty]
        private ReportService2005 Service2005
        {
            get
            {
                if (this.service2005 == null)
                    this.service2005 = new ReportService2005(this);
                return this.service2005;                               
            }
            set
            {
                this.service2005 = value;
            }
        }

        [JsonProperty]
        private ReportService2006 service2006;
        
        /// <summary>
        /// Lazily created on first read with this server passed to its constructor; the same
        /// instance is reused, so IsExecuted checks refer to the call just made.
        /// </summary>
        [JsonProperty]
        private ReportService2006 Service2006
        {
            get
            {
                if (this.service2006 == null)
                    this.service2006 = new ReportService2006(this);
                return this.service2006;                               
            }
            set
            {
                this.service2006 = value;
            }
        }

        [JsonProperty]
        private ReportService2010 service2010;
        
        /// <summary>
        /// Lazily created like the other wrappers; it is the fallback endpoint, and several
        /// operations use only this one.
        /// </summary>
        [JsonProperty]
        private ReportService2010 Service2010
        {
            get
            {
                if (this.service2010 == null)
                    this.service2010 = new ReportService2010(this);
                return this.service2010;
            }
            set
            {
                this.service2010 = value;
            }
        }
        #endregion

        #region Constructor

        public SqlReportingServer()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// True when ReportPath, after trimming whitespace, begins with "http"; a null or empty
        /// path counts as not SharePoint. The prefix test is case-sensitive, and a server path such
        /// as "/Folder/Report" gives false.
        /// </summary>
        private bool IsSharePointReport()
        {
            return !string.IsNullOrEmpty(this.ReportPath) && this.ReportPath.Trim().StartsWith("http");
        }

        /// <summary>
        /// Same prefix test applied to a folder name; folderName must not be null, because Trim on
        /// null throws NullReferenceException.
        /// </summary>
        private bool IsSharePointFolder(string folderName)
        {
            return folderName.Trim().StartsWith("http");
        }

        #endregion

        #region Public Methods

        #region Shared Datasets

        /// <summary>
        /// Delegated to the 2010 wrapper only; no other endpoint is tried.
        /// </summary>
        public override List<SharedDataSet> GetSharedDataSetDefinitions(List<string> references)
        {
            List<SharedDataSet> definitions = null;
            definitions = Service2010.GetSharedDataSetDefinitions(references);
            return definitions;
        }

        #endregion

        #region Shared Data source

        /// <summary>
        /// Returns null without contacting any endpoint when references is null or empty. Only the
        /// first reference is checked for the "http" prefix, untrimmed. A list whose first entry is
        /// a server path therefore goes to the 2005 wrapper even if later entries are web
        /// addresses, unless the report path itself is one.
        /// </summary>
        public override List<DataSourceDefinition> GetSharedDataSourceDefinitions(List<string> references)
        {
            List<DataSourceDefinition> dataSourceDefinition = null;
            if (references != null && references.Count > 0)
            {
                if (IsSharePointReport() || references.First().StartsWith("http"))
                {
                    dataSourceDefinition = Service2006.GetSharedDataSourceDefinitions(references);
                    // IsExecuted is read after the call, so the 2010 attempt happens whenever the
                    // first wrapper did not finish, whatever it returned.
                    if (!(Service2006.IsExecuted))
                        dataSourceDefinition = Service2010.GetSharedDataSourceDefinitions(references);
                }
                else
                {
                    dataSourceDefinition = Service2005.GetSharedDataSourceDefinitions(references);
                    if (!(Service2005.IsExecuted))
                        dataSourceDefinition = Service2010.GetSharedDataSourceDefinitions(references);
                }
            }
            return dataSourceDefinition;
        }

        #endregion

        /// <summary>
        /// Delegated to the 2010 wrapper only.
        /// </summary>
        public override List<ReferenceInfo> GetSharedDataSetReferences(ReportDefinition reportDefinition)
        {
            List<ReferenceInfo> refenceInfo = null;
            refenceInfo = Service2010.GetSharedDataSetReferences(reportDefinition);
            return refenceInfo;
        }
        
        /// <summary>
        /// Same first-wrapper-then-2010 fallback as the definition lookup above, but the choice
        /// rests on the report path alone.
        /// </summary>
        public override List<ReferenceInfo> GetSharedDataSourceReferences(ReportDefinition reportDefinition)
        {
            List<ReferenceInfo> refenceInfo = null;
            if (IsSharePointReport())
            {
                refenceInfo = Service2006.GetSharedDataSourceReferences(reportDefinition);
                if (!(Service2006.IsExecuted))
                    refenceInfo = Service2010.GetSharedDataSourceReferences(reportDefinition);
            }
            else
            {
                refenceInfo = Service2005.GetSharedDataSourceReferences(reportDefinition);
                if (!Service2005.IsExecuted)
                    refenceInfo = Service2010.GetSharedDataSourceReferences(reportDefinition);
            }
            return refenceInfo;
        }

        /// <summary>
        /// Fetches the report's definition bytes. As a side effect it loads SSRSReportParameters
        /// and may replace ReportPath with the link the server reports. exception holds the full
        /// ToString text of a caught failure; a failure caught later overwrites an earlier one, and
        /// a successful attempt resets it to null.
        /// </summary>
        public override Stream GetReportDefinition(out string exception)
        {
            byte[] definition = null;
            exception = null;
            string reportPath = null;
            if (IsSharePointReport())
            {
                try
                {
                    // On this branch the 2006 wrapper supplies only the definition; report
                    // parameters and the link are loaded only if the call falls back to 2010.
                    definition = Service2006.GetReportDefinition();
                    exception = null;
                }
                catch (Exception ex)
                {
                    definition = null;
                    exception = ex.ToString();
                }
                if (!(Service2006.IsExecuted))
                {
                    try
                    {
                        // Parameters are read before ReportPath is replaced, so they belong to the
                        // original path. A null or empty link leaves ReportPath as it was.
                        reportPath = Service2010.GetReportLink();
                        if (!(string.IsNullOrEmpty(reportPath)))
                        {
                            this.SSRSReportParameters = Service2010.GetReportParameters();
                            this.ReportPath = reportPath;
                        }
                        else
                        {
                            this.SSRSReportParameters = Service2010.GetReportParameters();
                        }
                        definition = Service2010.GetReportDefinition();
                        exception = null;
                    }
                    catch (Exception ex)
                    {
                        definition = null;
                        exception = ex.ToString();
                    }
                }
            }
            else
            {
                try
                {
                    // Parameters are fetched before ReportPath is replaced, so they are read for
                    // the original path. Because the 2005 wrapper copies ReportPath from this
                    // server on every request, the GetReportDefinition call below uses the
                    // returned link. A null or empty link keeps the current path.
                    reportPath = Service2005.GetReportLink();
                    if (!(string.IsNullOrEmpty(reportPath)))
                    {
                        this.SSRSReportParameters = Service2005.GetReportParameters();
                        this.ReportPath = reportPath;
                    }
                    else
                    {
                        this.SSRSReportParameters = Service2005.GetReportParameters();
                    }
                    definition = Service2005.GetReportDefinition();
                    exception = null;
                }
                catch (Exception ex)
                {
                    // When the 2005 definition request fails, its IsExecuted stays false, and that
                    // sends the call on to the 2010 attempt below.
                    definition = null;
                    exception = ex.ToString();
                }
                if (!(Service2005.IsExecuted))
                {
                    try
                    {
                        reportPath = Service2010.GetReportLink();
                        if (!(string.IsNullOrEmpty(reportPath)))
                        {
                            this.SSRSReportParameters = Service2010.GetReportParameters();
                            this.ReportPath = reportPath;
                        }
                        else
                        {
                            this.SSRSReportParameters = Service2010.GetReportParameters();
                        }
                        definition = Service2010.GetReportDefinition();
                        exception = null;
                    }
                    catch (Exception ex)
                    {
                        definition = null;
                        exception = ex.ToString();
                    }
                }
            }
            // The bytes are wrapped in a MemoryStream positioned at the start; null comes back
            // when no attempt produced a definition.
            if (definition != null)
            {
                MemoryStream stream = new MemoryStream(definition);
                return stream;
            }
            return null;
        }

        /// <summary>
        /// Uploads the definition to ReportPath. The result comes from whichever wrapper ran last,
        /// so false after a fallback means the 2010 attempt also returned false.
        /// </summary>
        public override bool SetReportDefinition(byte[] reportData)
        {
            bool uploaded = false;
            if (IsSharePointReport())
            {
                uploaded = Service2006.SetReportDefinition(reportData);
                if (!(Service2006.IsExecuted))
                    uploaded = Service2010.SetReportDefinition(reportData);
            }
            else
            {
                uploaded = Service2005.SetReportDefinition(reportData);
                if (!(Service2005.IsExecuted))
                    uploaded = Service2010.SetReportDefinition(reportData);
            }
            return uploaded;
        }

        /// <summary>
        /// Returns null without a request when no server URL is set; otherwise only the 2010
        /// wrapper is asked.
        /// </summary>
        public override byte[] GetItemDefinition(string itemName)
        {
            byte[] definition = null;
            if (string.IsNullOrEmpty(ReportServerUrl))
                return null;
            definition = Service2010.GetItemDefinition(itemName);
            return definition;
        }
        
        /// <summary>
        /// Either folder kind starts with the 2005 wrapper and falls back to 2010 when that call
        /// did not complete. Any exception, including the NullReferenceException from a null
        /// folderName in IsSharePointFolder, becomes false with exception set to the message only.
        /// On a normal return exception is null even when result is false.
        /// </summary>
        public override bool CreateReport(string reportname, string folderName, byte[] reportdata, out string exception)
        {
            try
            {
                bool result = false;
                if (IsSharePointFolder(folderName))
                {
                    result = Service2005.CreateReportDefinition(reportname, folderName, reportdata);
                    if (!(Service2005.IsExecuted))
                        result = Service2010.CreateReportDefinition(reportname, folderName, reportdata);
                }
                else
                {
                    result = Service2005.CreateReportDefinition(reportname, folderName, reportdata);
                    if (!(Service2005.IsExecuted))
                        result = Service2010.CreateReportDefinition(reportname, folderName, reportdata);
                }
                exception = null;
                return result;
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends the request to the 2010 wrapper's CreateCatalogItem for either folder kind; a
        /// thrown exception yields false with its message.
        /// </summary>
        public override bool CreateItem(ItemTypeEnum ItemType, string Name, string folderName, bool overWrite, byte[] itemData, out string exception)
        {
            try
            {
                bool result = false;
                if (IsSharePointFolder(folderName))
                {
                    if ((Service2010) != null)
                        result = Service2010.CreateCatalogItem(ItemType, Name, folderName, overWrite, itemData, out exception);
                }
                else
                {
                    if ((Service2010) != null)
                        result = Service2010.CreateCatalogItem(ItemType, Name, folderName, overWrite, itemData, out exception);
                }
                exception = null;
                return result;
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Shorthand that lists only Report items in the folder.
        /// </summary>
        public override bool GetCatalogItem(string folderName, out List<CatalogItem> items)
        {
            return this.GetCatalogItem(folderName, ItemTypeEnum.Report, out items);
        }

        /// <summary>
        /// Lists the folder's children through the first wrapper, or through 2010 if that call did
        /// not complete, then keeps only items whose Type equals type. The return value is the
        /// IsExecuted flag of the wrapper whose list was used, and items is null when that list is
        /// null. For example, a folder holding two reports and one data source, queried with
        /// Report, gives a list of two.
        /// </summary>
        public override bool GetCatalogItem(string folderName, ItemTypeEnum type, out List<CatalogItem> items)
        {
            List<CatalogItem> reportItem = null;
            bool status = false;
            if (IsSharePointFolder(folderName))
            {
                reportItem = Service2006.GetCatalogItem(folderName);
                status = Service2006.IsExecuted;
                if (!Service2006.IsExecuted)
                {
                    reportItem = Service2010.GetCatalogItem(folderName);
                    status = Service2010.IsExecuted;
                }
            }
            else
            {
                reportItem = Service2005.GetCatalogItem(folderName);
                status = Service2005.IsExecuted;
                if (!Service2005.IsExecuted)
                {
                    reportItem = Service2010.GetCatalogItem(folderName);
                    status = Service2010.IsExecuted;
                }
            }
            items = reportItem != null ? reportItem.Where(item => item.Type == type).ToList() : null;
            return status;
        }

        #endregion
    }

    /// <summary>
    /// Wraps the SSRS 2005 SOAP proxy. Each request runs in order: clear IsExecuted, copy settings
    /// from the owning server with SetReportingServer, call the proxy, then log off and mark
    /// IsExecuted true once the call succeeds. SqlReportingServer reads IsExecuted right after a
    /// call to decide whether to retry on 2010.
    /// </summary>
    [JsonObject]
    internal class ReportService2005 : ReportServer
    {
        #region Private Members

        /// <summary>
        /// The server whose settings are copied before every request; set once in the constructor.
        /// </summary>
        [JsonProperty]
        private ReportServer reportingServer;

        [JsonProperty]
        private Microsoft.SqlServer.ReportingServices2005.ReportingService2005 ServiceProxy { get; set; }

        #endregion

        #region Public Members

        /// <summary>
        /// Set true only after a request completes without an exception. Every request method
        /// clears it at the start, except GetReportParameters and SetReportParameters, which leave
        /// it unchanged.
        /// </summary>
        [JsonProperty]
        public bool IsExecuted { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the proxy at once but leaves its URL and credentials unset until
        /// SetReportingServer runs at the start of a request.
        /// </summary>
        public ReportService2005(ReportServer reportingServer)
        {
            this.ServiceProxy = new Microsoft.SqlServer.ReportingServices2005.ReportingService2005();
            this.reportingServer = reportingServer;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies path, URL, credentials and flags from the owning server, then points the proxy at
        /// the 2005 service URL that ServerUtility derives from ReportServerUrl. With forms
        /// credentials it logs on, so the proxy holds the session cookie; otherwise
        /// ReportServerCredential becomes the proxy's network credentials. Every caller runs this
        /// before its try block, so a failed logon propagates out of the caller.
        /// </summary>
        public void SetReportingServer()
        {
            ReportPath = reportingServer.ReportPath;
            ReportServerCredential = reportingServer.ReportServerCredential;
            ReportServerFormsCredential = reportingServer.ReportServerFormsCredential;
            ReportServerUrl = reportingServer.ReportServerUrl;
            IsServerReport = reportingServer.IsServerReport;
            PreAuthenticate = reportingServer.PreAuthenticate;
            ServiceProxy.Url = ServerUtility.GetServiceUrl(ReportServerUrl, "2005");
            ServiceProxy.PreAuthenticate = PreAuthenticate;
            if (ReportServerFormsCredential != null)
            {
                // A new container on each request drops any cookie left from an earlier logon.
                ServiceProxy.CookieContainer = new System.Net.CookieContainer();
                string userName = ReportServerFormsCredential.UserName;
                string password = ReportServerFormsCredential.Password;
                ServiceProxy.LogonUser(userName, password, ServerUtility.GetAuthortiy(ReportServerUrl));
            }
            else
            {
                ServiceProxy.Credentials = ReportServerCredential;
            }
        }

        /// <summary>
        /// Ends the forms session opened by SetReportingServer and drops its cookies; with network
        /// credentials there is no session, so nothing is done.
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
        /// Writes reportData over the definition at ReportPath; an exception from the proxy call is
        /// swallowed and returned as false.
        /// </summary>
        public override bool SetReportDefinition(byte[] reportData)
        {
            IsExecuted = false;
            SetReportingServer();
            try
            {
                ServiceProxy.SetReportDefinition(ReportPath, reportData);
                IsExecuted = true;
                CloseReportingServer();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Publishes a report named reportname into folderName with overwrite enabled and sets its
        /// Description property to the same name. Failures return false and leave IsExecuted false.
        /// </summary>
        public bool CreateReportDefinition(string reportname, string folderName, byte[] reportData)
        {
            IsExecuted = false;
            SetReportingServer();
            var myProperty = new Microsoft.SqlServer.ReportingServices2005.Property();
            myProperty.Name = "Description";
            myProperty.Value = reportname;
            var properties = new Microsoft.SqlServer.ReportingServices2005.Property[] { myProperty };
            try
            {
                ServiceProxy.CreateReport(reportname, folderName, true, reportData, properties);
                IsExecuted = true;
                CloseReportingServer();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Lists only the direct children, since the recursive flag is false, and maps each item's
        /// type by its enum name through ServerUtility. Any failure returns null.
        /// </summary>
        public List<CatalogItem> GetCatalogItem(string folderName)
        {
            IsExecuted = false;
            SetReportingServer();
            try
            {
                Microsoft.SqlServer.ReportingServices2005.CatalogItem[] resourpath = ServiceProxy.ListChildren(folderName, false);
                List<CatalogItem> reports = new List<CatalogItem>();
                foreach (var item in resourpath)
                {
                    CatalogItem c = new CatalogItem();
                    c.Name = item.Name;
                    c.Type = ServerUtility.GetItemTypeEnum(item.Type.ToString());
                    reports.Add(c);
                }
                IsExecuted = true;
                CloseReportingServer();
                return reports;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Returns one entry, with name and reference path, for each data source of the report at
        /// ReportPath that points to a shared data source. Embedded definitions and null entries
        /// are skipped, so a report without shared sources yields an empty list, not null. SOAP or
        /// web errors return null; other exceptions propagate.
        /// </summary>
        public override List<ReferenceInfo> GetSharedDataSourceReferences(ReportDefinition reportDefinition)
        {
            IsExecuted = false;
            SetReportingServer();
            try
            {
                List<ReferenceInfo> refenceInfo = new List<ReferenceInfo>();
                Microsoft.SqlServer.ReportingServices2005.DataSource[] dataSources = ServiceProxy.GetItemDataSources(ReportPath);
                foreach (var dataSource in dataSources)
                {
                    if (dataSource != null && dataSource.Item is Microsoft.SqlServer.ReportingServices2005.DataSourceReference)
                    {
                        ReferenceInfo info = new ReferenceInfo();
                        info.Name = dataSource.Name;
                        info.ReferencePath = (dataSource.Item as Microsoft.SqlServer.ReportingServices2005.DataSourceReference).Reference;
                        refenceInfo.Add(info);
                    }
                }
                // Logoff runs before the flag is set, so a SOAP or web error while logging off
                // also returns null with IsExecuted false.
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
        /// Fetches each reference's contents in order and converts it with GetDataSourceDefinition,
        /// so the result lines up with references. A SOAP or web error on any one of them discards
        /// the whole list and returns null. Null or empty input returns null without logging on and
        /// without touching IsExecuted.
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
                        Microsoft.SqlServer.ReportingServices2005.DataSourceDefinition dataSourceDefinition = ServiceProxy.GetDataSourceContents(reference);
                        DataSources.Add(GetDataSourceDefinition(dataSourceDefinition));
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
        /// Returns the raw definition bytes for ReportPath. SOAP and web errors are thrown again
        /// rather than turned into null, which leaves IsExecuted false; SqlReportingServer catches
        /// them and keeps their text.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2200:Rethrow to preserve stack details")]
        public byte[] GetReportDefinition()
        {
            IsExecuted = false;
            SetReportingServer();
            byte[] definition = null;
            try
            {
                definition = ServiceProxy.GetReportDefinition(ReportPath);
                CloseReportingServer();
                IsExecuted = true;
                return definition;
            }
            catch (System.Web.Services.Protocols.SoapException e)
            {
                throw e;
            }
            catch (System.Net.WebException e)
            {
                throw e;
            }
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Copies every field of the proxy's data source definition into the library's own type;
        /// CredentialRetrieval moves between the two enums by name through ServerUtility.
        /// </summary>
        private DataSourceDefinition GetDataSourceDefinition(Microsoft.SqlServer.ReportingServices2005.DataSourceDefinition dataSourceDefinition)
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

        #region Parameter Methodss
        /// <summary>
        /// Asks the server for the link of the item at ReportPath; SOAP or web errors return null,
        /// and SqlReportingServer then keeps the current path.
        /// </summary>
        public string GetReportLink()
        {
            IsExecuted = false;
            SetReportingServer();
            string result = null;
            try
            {
                result = ServiceProxy.GetReportLink(this.ReportPath);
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
        /// Reads the parameters of the report at ReportPath with ForRendering true and maps each
        /// one into the RDL parameter model. A parameter is hidden when its prompt is null or
        /// empty. Its data type comes from a case-insensitive parse of the proxy type name, which
        /// throws if DataTypes has no member of that name. A null array or a SOAP or web error
        /// returns null.
        /// </summary>
        public override RDL.DOM.ReportParameters GetReportParameters()
        {
            SetReportingServer();
            try
            {
                Microsoft.SqlServer.ReportingServices2005.ReportParameter[] reportParameters = ServiceProxy.GetReportParameters(this.ReportPath, null, true, null, null);
                CloseReportingServer();
                if (reportParameters != null)
                {
                    ReportParameters  definition = new ReportParameters();
                    foreach (var parameter in reportParameters)
                    {
                        ReportParameter reportParameter = new ReportParameter();
                        reportParameter.Name = parameter.Name;
                        reportParameter.Nullable = parameter.Nullable;
                        reportParameter.AllowBlank = parameter.AllowBlank;
                        reportParameter.Prompt = parameter.Prompt;
                        reportParameter.MultiValue = parameter.MultiValue;
                        reportParameter.DataType = (DataTypes)Enum.Parse(typeof(DataTypes), parameter.Type.ToString(), true);
                        reportParameter.Hidden = string.IsNullOrEmpty(parameter.Prompt);
                        // The default and valid value lists are created only when the server sent
                        // at least one value; otherwise DefaultValue and ValidValues stay null.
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
        /// <summary>
        /// Applies the same mapping as GetReportParameters to an array already in hand, with no
        /// server call. reportParameters must not be null, and an empty array yields an empty
        /// collection.
        /// </summary>
        public RDL.DOM.ReportParameters SetReportParameters(Microsoft.SqlServer.ReportingServices2005.ReportParameter[] reportParameters)
        {
            ReportParameters definition = new ReportParameters();
            foreach (var parameter in reportParameters)
            {
                ReportParameter reportParameter = new ReportParameter();
                reportParameter.Name = parameter.Name;
                reportParameter.Nullable = parameter.Nullable;
                reportParameter.AllowBlank = parameter.AllowBlank;
                reportParameter.Prompt = parameter.Prompt;
                reportParameter.MultiValue = parameter.MultiValue;
                reportParameter.DataType = (DataTypes)Enum.Parse(typeof(DataTypes), parameter.Type.ToString(), true);
                reportParameter.Hidden = string.IsNullOrEmpty(parameter.Prompt);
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
        #endregion
    }
}
