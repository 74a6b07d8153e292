/*
 * Wraps a ReportModel and drives it from the settings placed on this helper. The caller sets a
 * report source (stream, definition or path) plus server and profile settings, then LoadReport
 * creates the model on demand, copies those settings onto it and loads the report. The model's
 * ReportLoaded event is handled here and raised again to this helper's own subscribers.
 * GetReportData parses a JSON filter, loads the report as a schema or data request, evaluates it
 * and serializes the item and parameter results, then disposes the helper. Load errors are
 * recorded on the model and read back by GetReportErrorDetails.
 */
namespace BoldReports.Windows.Helper
{
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.ServerProcessor;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    /// <summary>
    ///ReportHelper loads the report model. 
    /// </summary>
    [JsonObject]
    internal class ReportHelper : IDisposable
    {
        /// <summary>
        /// Guards LoadReport: while true, LoadReport skips loading; Dispose resets it to false.
        /// </summary>
        [JsonProperty]
        private bool isReportLoaded;

        /// <summary>
        /// Starts as the process's default credentials; LoadReport passes this value to the model,
        /// and Dispose sets it to null.
        /// </summary>
        [JsonProperty]
        private ICredentials reportServerCredential = CredentialCache.DefaultCredentials;

        /// <summary>
        /// Leaves ReportModel null; the first LoadReport call creates it.
        /// </summary>
        public ReportHelper()
        {}

        [JsonProperty]
        internal bool HasUserId { get; set; }
        
        [JsonProperty]
        internal bool HasExtendedAttributes { get; set; }

        [JsonProperty]
        internal bool _isGetSchemaRequest { get; set; }

        [JsonProperty]
        internal bool _isGetDataRequest { get; set; }

        /// <summary>
        /// Computed from the model rather than from the isReportLoaded field, so it reads false
        /// whenever no model exists, including after Dispose.
        /// </summary>
        [JsonProperty]
        internal bool IsReportLoaded
        {
            get
            {
                if (ReportModel != null)
                {
                    return ReportModel.HasReport;
                }
                return false;
            }
        }

        [JsonProperty]
        internal ReportModel ReportModel { get; set; }

        /// <summary>
        /// Gets and Sets ReportStream.
        /// </summary>
        [JsonProperty]
        public Stream ReportStream { get; set; }

        /// <summary>
        /// Gets and Sets ReportDefinition.
        /// </summary>
        [JsonProperty]
        public ReportDefinition ReportDefinition { get; set; }

        /// <summary>
        /// Gets and Sets ReportPath.
        /// </summary>
        [JsonProperty]
        public string ReportPath { get; set; }

        /// <summary>
        /// Gets and Sets report server url.
        /// </summary>
        [JsonProperty]
        public string ReportServerUrl { get; set; }

        /// <summary>
        /// Gets and Sets virtual evaluation.
        /// </summary>
        [JsonProperty]
        public bool EnableVirtualEvaluation { get; set; }

        /// <summary>
        /// Gets and Sets to enable page splitting.
        /// </summary>
        [JsonProperty]
        public bool DisablePageSplitting { get; set; }

        /// <summary>
        /// Gets and Sets user profile.
        /// </summary>
        [JsonProperty]
        public UserProfile UserProfile { get; set; }

        /// <summary>
        /// Gets and Sets report server credential.
        /// </summary>
        [JsonProperty]
        public ICredentials ReportServerCredential
        {
            get { return reportServerCredential; }
            set { reportServerCredential = value; }
        }

        /// <summary>
        /// Gets and Sets report server formal credential.
        /// </summary>
        [JsonProperty]
        public ReportServerFormsCredential ReportServerFormsCredential { get; set; }

        /// <summary>
        /// Gets and Sets report server.
        /// </summary>
        [JsonProperty]
        public ReportingServer ReportServer { get; set; }

        /// <summary>
        /// Raised from ReportModel_ReportLoaded after the model finishes loading, with this helper
        /// as sender.
        /// </summary>
        public event ReportLoadedEventHandler ReportLoaded;
        
        /// <summary>
        /// Has no effect before LoadReport has created a model.
        /// </summary>
        internal void SetParameters(IEnumerable<ReportParameter> reportParameters)
        {
            if (ReportModel != null)
            {
                ReportModel.SetParameters(reportParameters);
            }
        }

        /// <summary>
        /// Copies AllowBlank, Nullable, Prompt, values and labels from the given info onto the
        /// model parameter whose Name matches exactly. It then returns the model's parameter
        /// collection with the dependent data attached. Passing null skips the update and only
        /// gathers parameters. Returns null when no model exists.
        /// </summary>
        internal ReportParameterInfoCollection SetParameter(ReportParameterInfo reportParameterInfo)
        {
            if (ReportModel != null)
            {
                if (reportParameterInfo != null && ReportModel.ParameterModel != null && ReportModel.ParameterModel.ParametersExpVal != null)
                {
                    // Name matching is case-sensitive, and only the first match is updated; an
                    // info with an unknown name changes nothing but still returns the collection.
                    ReportParameterInfo selectedParameter = ReportModel.ParameterModel.ParametersExpVal.Where(modelParameter => modelParameter.Name.Equals(reportParameterInfo.Name)).FirstOrDefault();
                    if (selectedParameter != null)
                    {
                        selectedParameter.AllowBlank = reportParameterInfo.AllowBlank;
                        selectedParameter.Nullable = reportParameterInfo.Nullable;
                        selectedParameter.Prompt = reportParameterInfo.Prompt;
                        ReportModel.ParameterModel.UpdateParameterValues(selectedParameter, reportParameterInfo.Values, reportParameterInfo.Labels);
                    }                    
                }

                // Runs whether or not an update happened, so callers always see the current
                // parameters.
                var parameters = ReportModel.GetParameters();

                if (parameters != null && ReportModel.ProcessedData != null && ReportModel.ProcessedData.DataSourceObjects != null)
                {
                    var dataSourceObjects = ReportModel.ProcessedData.DataSourceObjects;
                    if (dataSourceObjects != null)
                    {
                        foreach (var parameter in parameters)
                        {
                            if (parameter != null && parameter.RelationInfo != null)
                            {
                                // The dictionary is rebuilt on each call so it never keeps
                                // datasets from an earlier call.
                                parameter.DataSources = new Dictionary<string, IEnumerable>();
                                // Dependent datasets that have no processed data are left out
                                // rather than added with empty values.
                                foreach (var dataSet in parameter.RelationInfo.DependentDatasets)
                                {
                                    if (dataSourceObjects.ContainsKey(dataSet))
                                    {
                                        parameter.DataSources.Add(dataSet, dataSourceObjects[dataSet]);
                                    }
                                }
                            }
                        }
                    }
                }
                return parameters;
            }
            return null;
        }

        /// <summary>
        /// Routes through SetParameter with null, which skips the update branch.
        /// </summary>
        internal ReportParameterInfoCollection GetParameters()
        {
            return SetParameter(null as ReportParameterInfo);
        }

        /// <summary>
        /// Credentials are applied only to a loaded report that is not RDLC; otherwise the call
        /// does nothing.
        /// </summary>
        internal void SetDataSourceCredentials(IEnumerable<DataSourceCredentials> dataSourceCredentials)
        {
            if (ReportModel != null && !ReportModel.IsRDLC && ReportModel.HasReport)
            {
                ReportModel.SetDataSourceCredentials(dataSourceCredentials);
            }
        }

        /// <summary>
        /// Returns null for RDLC reports, for a model with no report, and before any load.
        /// </summary>
        internal ReportDataSourceInfoCollection GetDataSources()
        {
            if (ReportModel != null && !ReportModel.IsRDLC && ReportModel.HasReport)
            {
                return ReportModel.GetDataSources();
            }
            return null;
        }

        /// <summary>
        /// Loads from the first source that is set, in priority order ReportStream, then
        /// ReportDefinition, then ReportPath. Any exception is stored on the model instead of being
        /// thrown.
        /// </summary>
        public void LoadReport()
        {
            try
            {
                if (!isReportLoaded)
                {
                    // The handler is attached only when the model is created, so repeated loads on
                    // the same model do not subscribe it twice.
                    if (ReportModel == null)
                    {                       
                        ReportModel = new ReportModel();
                        ReportModel.ReportLoaded += ReportModel_ReportLoaded;
                    }
                    // Settings are copied on every load, so changes made to this helper between
                    // loads reach the model.
                    ReportModel.isGetSchemaRequest = _isGetSchemaRequest;
                    ReportModel.isGetDataRequest = _isGetDataRequest;
                    ReportModel.ReportServerUrl = ReportServerUrl;
                    ReportModel.ReportingServer = ReportServer;
                    ReportModel.ReportServerCredential = ReportServerCredential;
                    ReportModel.ReportServerFormsCredential = ReportServerFormsCredential;
                    ReportModel.EnableVirtualEvaluation = EnableVirtualEvaluation;
                    ReportModel.DisablePageSplitting = DisablePageSplitting;
                    ReportModel.UserProfile = UserProfile;

                    if (ReportStream != null)
                    {
                        ReportModel.LoadReport(this.ReportStream);
                    }
                    else if (ReportDefinition != null)
                    {
                        ReportModel.LoadReport(this.ReportDefinition);
                    }
                    else
                    {
                        // A path-based report is processed by the model from ReportPath instead of
                        // being loaded from an object.
                        ReportModel.ReportPath = this.ReportPath;
                        ReportModel.ProcessReport();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error stays on the model, where GetReportErrorDetails reads it.
                ReportModel.AddExceptionDetails(ex is ReportException ? ((ReportException)ex).ErrorInformation : new ErrorInformation() { Message = ex.Message, Detail = ex.StackTrace });
            }
        }

        /// <summary>
        /// When no model exists the method returns false and errorMsg stays empty.
        /// </summary>
        public bool EnableReportCommonCache(out string errorMsg)
        {
            errorMsg = "";
            return ReportModel != null ? ReportModel.HasUserProfiles(out errorMsg): false;
        }

        public bool HasParameters()
        {
            return this.ReportModel != null ? this.ReportModel.HasParameters() : false;
        }
        
        /// <summary>
        /// Returns a JSON object with an optional "reportitems" map and an optional "parameter"
        /// map, each keyed by name. It returns null when no report loads or an error occurs during
        /// evaluation. After a successful call the helper is disposed, so every source and server
        /// setting must be set again before the next call.
        /// </summary>
        public string GetReportData(object filter = null, bool isSchema = false)
        {
            Dictionary<string, SortedList<string, ReportDataResult>> data = new Dictionary<string, SortedList<string, ReportDataResult>>();
            var filterItemNames = new List<string>();
            var filterItems = new List<string>();
            var filterIndex = new Dictionary<string, List<string>>();
            var parameters = new List<ReportParameter>();
            // Schema requests ignore the filter entirely. Each filter entry holding a "Value" key
            // becomes a report parameter; any other entry names a report item and its data
            // columns.
            if (filter != null && !isSchema)
            {
                var filterDataColl = JsonConvert.DeserializeObject<List<object>>(filter.ToString());
                foreach (var data1 in filterDataColl)
                {
                    Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(data1.ToString());
                    // For example
                    // [{"name":"Region","Value":["East"]},{"name":"Chart1","data-columns":["Sales"]}]
                    // yields parameter Region=East, filterItemNames [Chart1] and filterIndex
                    // {Chart1:[Sales]}.
                    if (values.ContainsKey("Value"))
                    {
                        ReportParameter reportParameter = new ReportParameter();
                        foreach (KeyValuePair<string,object> info in values)
                        {
                            if (info.Key == "name" && reportParameter.Name == null)
                            {
                                reportParameter.Name = info.Value.ToString();
                            }
                            if (info.Key == "Value" && reportParameter.Values.Count == 0)
                            {
                                reportParameter.Values = JsonConvert.DeserializeObject<List<string>>(info.Value.ToString());
                            }
                            if (info.Key == "Label" && reportParameter.Labels.Count == 0)
                            {
                                reportParameter.Labels = JsonConvert.DeserializeObject<List<string>>(info.Value.ToString());
                            }
                        }
                        parameters.Add(reportParameter);
                    }
                    else
                    {
                        var filterData = JsonConvert.DeserializeObject<Dictionary<string, object>>(data1.ToString());
                        // An item entry missing "name" or "data-columns" throws here, outside the
                        // try block, so the exception reaches the caller.
                        var filterItemName = filterData["name"].ToString();
                        var filterColumns = JsonConvert.DeserializeObject<List<string>>(filterData["data-columns"].ToString());
                        filterItemNames.Add(filterItemName);
                        filterItems.AddRange(filterColumns);
                        // A second entry with the same item name throws, because Dictionary.Add
                        // rejects duplicate keys.
                        filterIndex.Add(filterItemName, filterColumns);
                    }
                }
            }
            // These flags must be set before LoadReport, which copies them onto the model.
            _isGetSchemaRequest = isSchema;
            _isGetDataRequest = !isSchema;
            this.LoadReport();
            if (!ReportModel.HasReport)
            {
                return null;
            }
            // Parameters from the filter are applied only after the report has loaded and before
            // evaluation.
            if (parameters.Count > 0)
            {
                ReportModel.SetParameters(parameters);
            }
            List<IReportItemModeler> reportItems = null;
            List<IReportItemModeler> reportItemModelers = new List<IReportItemModeler>();
            if (ReportModel.BodyReportItemModels.Count > 0)
            {
                reportItemModelers.AddRange(ReportModel.BodyReportItemModels);
            }
            // Header and footer item lists are null-checked, while the body list is expected to be
            // non-null.
            if (ReportModel.HeaderReportItemModels != null)
            {
                reportItemModelers.AddRange(ReportModel.HeaderReportItemModels);
            }
            if (ReportModel.FooterReportItemModels != null)
            {
                reportItemModelers.AddRange(ReportModel.FooterReportItemModels);
            }
            // With item filters, only the named items are evaluated; names that match no item are
            // silently ignored.
            if (filterItemNames != null && filterItemNames.Count > 0)
            {
                reportItems = reportItemModelers.Where(item => filterItemNames.Contains(item.Name)).ToList();
            }
            else
            {
                reportItems = reportItemModelers;
            }
            try
            {
                if (reportItems.Count > 0)
                {
                    // Keyed by item name, so results serialize in sorted name order. Two items
                    // with the same name make Add throw, and the catch then turns that into a null
                    // result.
                    SortedList<string, ReportDataResult> reportItemData = new SortedList<string, ReportDataResult>();
                    // Evaluation runs once for all items, before any item data is read.
                    ReportModel.Evaluate();
                    foreach (var itemModel in reportItems)
                    {
                        var resultData = itemModel.GetItemData(filterIndex, isSchema);
                        if(resultData != null)
                        {
                            reportItemData.Add(itemModel.Name, resultData);
                        }
                    }
                    if(reportItemData.Count > 0)
                    {
                        data.Add("reportitems", reportItemData);
                    }
                }
                // Parameter data is returned only when no filter was given at all.
                if (ReportModel.ParameterModel != null && filter == null)
                {
                    SortedList<string, ReportDataResult> sortedList = ReportModel.ParameterModel.GetParameterData(filter, isSchema);
                    if (sortedList != null && sortedList.Count > 0)
                    {
                        data.Add("parameter", sortedList);
                    }
                }
                // Dispose runs only on this success path. The early null return and the catch path
                // leave the model and its settings in place.
                this.Dispose();
                // Null properties are dropped from the output, and a run that found no data
                // serializes as "{}".
                return JsonConvert.SerializeObject(data, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Joins every recorded error message, each followed by a newline; for example, messages A
        /// and B give "A\nB\n". A processing exception is appended after them unless its message
        /// contains "parameter" in any letter case.
        /// </summary>
        internal string GetReportErrorDetails()
        {
            string errorMessage = string.Empty;
            if(ReportModel != null)
            {
                if (ReportModel.ExceptionDetails != null && ReportModel.ExceptionDetails.Count > 0)
                {
                    errorMessage = ReportModel.ExceptionDetails.Aggregate(string.Empty, (current, msg) => current + msg?.Message + "\n");
                }
                if (ReportModel.ProcessedData != null && ReportModel.ProcessedData.HasException && ReportModel.ProcessedData.Exception != null)
                {
                    if (!ReportModel.ProcessedData.Exception.Message.ToLower().Contains("parameter"))
                        errorMessage += ReportModel.ProcessedData.Exception.Message;
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// Validates if the provided PFX file bytes and password can be used to open the certificate.
        /// </summary>
        /// <param name="pfxFileBytes">The bytes of the PFX file.</param>
        /// <param name="pfxPassword">The password for the PFX file.</param>
        /// <returns>True if the PFX file and password are valid; otherwise, false.</returns>
        public static bool IsPfxFileValid(byte[] pfxFileBytes, string pfxPassword)
        {
            // An empty password is rejected before the certificate is opened, even for a PFX file
            // that has no password.
            if (pfxFileBytes == null || pfxFileBytes.Length == 0 || string.IsNullOrEmpty(pfxPassword))
            {
                return false;
            }

            try
            {
                // Opening the certificate checks the password and the file format, and the using
                // block releases the certificate on every return path.
                using (X509Certificate2 certificate = new X509Certificate2(pfxFileBytes, pfxPassword, X509KeyStorageFlags.DefaultKeySet))
                {
                    // Ensure the certificate has a private key
                    if (!certificate.HasPrivateKey)
                    {
                        return false;
                    }

                    return true;
                }
            }
            catch (CryptographicException)
            {
                // Invalid password or corrupted PFX file
                return false;
            }
            catch (Exception)
            {
                // Any other unexpected errors
                return false;
            }
        }

        /// <summary>
        /// Clears the model and every source and server setting, so reusing the helper needs a
        /// fresh source and fresh settings.
        /// </summary>
        public void Dispose()
        {
            if (this.ReportModel != null)
            {
                this.ReportModel.Dispose();
                ReportModel = null;
            }
            ReportServerUrl = null;
            reportServerCredential = null;
            ReportServer = null;
            ReportServerFormsCredential = null;
            ReportPath = null;
            ReportStream = null;
            ReportDefinition = null;
            isReportLoaded = false;
        }

        /// <summary>
        /// Copies the user-related flags from the model's expression engine and initializes the
        /// report, but only when a report actually loaded. The event is forwarded in either case.
        /// </summary>
        private void ReportModel_ReportLoaded(object sender, EventArgs e)
        {
            if (ReportModel != null && ReportModel.HasReport)
            {
                HasUserId = ReportModel.ExpressionEngine.HasUserId;
                HasExtendedAttributes = ReportModel.ExpressionEngine.HasExtendedAttributes;
                ReportModel.InitilizeReport();
            }
            // The handler is copied to a local first so that an unsubscribe between the null check
            // and the call cannot cause a null invoke.
            ReportLoadedEventHandler handler = this.ReportLoaded;
            if (handler != null)
                handler(this, e);
        }
    }
}
