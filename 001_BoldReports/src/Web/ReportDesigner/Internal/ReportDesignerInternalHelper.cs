/*
 * Handles one report designer request: it works out which designer action was asked for, runs the
 * branch for that action and returns an object for the host to send back. ProcessDesigner takes
 * the action from form fields, from a posted file or multipart content, or from the
 * "designerAction" entry of JsonArray. It then parses the name into DesignerAction and reads
 * further JsonArray entries to pass to ReportUtil, DataProvider, ReportProcessor or the viewer's
 * ReportHelper. The instance keeps per-request state in JsonArray, HttpPostedFileInstance,
 * Request, DesignConfig and SaveAction, and its private helpers read these. Failures are caught
 * and returned as strings or objects that start with "Sf_Exception - " rather than being thrown to
 * the host.
 */
using BoldReports.Data;
using BoldReports.DataExtensions.Odbc;
using BoldReports.RDL.DOM;
using BoldReports.RDL.DOM.Server;
using BoldReports.Web.ReportDesigner.Internal.JsonModel;
using BoldReports.Web.ReportDesigner.Internal.Util;
using BoldReports.Web.ReportViewer;
using Syncfusion.Reports.EJ.Server;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Web;

namespace BoldReports.Web.ReportDesigner.Internal
{
    /// <summary>
    /// Report designer internal helper
    /// </summary>
    internal class ReportDesignerInternalHelper
    {
        /// <summary>
        /// Backing field for DesignerApiController. ProcessDesigner casts it to ICryptoHelper,
        /// IDesignerSettings or IReportController as each action needs. The `as` casts give null
        /// when the controller lacks the interface, and that null is then passed on to ReportUtil.
        /// </summary>
        private IReportDesignerController _controller;

        /// <summary>
        /// File posted through a classic HttpContext request. When it is set, GetActionContentType
        /// picks the upload action from its ContentType and file name, and SaveItem passes it to
        /// ReportUtil.SetItemData for storage.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Reviewed.")]
        internal HttpPostedFile HttpPostedFileInstance { get; set; }

        /// <summary>
        /// Request message used when there is no HttpContext. The caller can assign it, or the
        /// DesignerApiController setter fills it from the controller's Request property.
        /// GetActionContentType checks it for multipart form data. ControlInitialization reports
        /// IsCloudReport as true when this is set and no HttpContext exists.
        /// </summary>
        internal HttpRequestMessage Request { get; set; }

        /// <summary>
        /// Used to get and set the dictionary value
        /// </summary>
        public Dictionary<string, object> JsonArray { get; set; }

        /// <summary>
        /// Used to get and set the designer api controller
        /// </summary>
        public IReportDesignerController DesignerApiController
        {
            get
            {
                return _controller;
            }

            // Assigning a controller can also pull the request message off it, so hosts without
            // HttpContext still get a Request and a cacheHelper that can read headers and form
            // values.
            set
            {
                _controller = value;
                // The pull runs only when no Request has been assigned yet, no HttpContext is
                // current and the new controller is not null. An explicitly set Request is never
                // replaced. Assigning null, as Dispose does, skips the block entirely.
                if (Request == null && _controller != null
                    && HttpContext.Current == null && _controller != null)
                {
                    // The property is looked up by name through reflection, so any controller type
                    // with a Request property works. If the property is missing, or its value is
                    // not an HttpRequestMessage, Request stays null.
                    var property = _controller.GetType().GetProperty("Request");
                    if (property != null)
                    {
                        Request = property.GetValue(_controller, null) as HttpRequestMessage;
                    }

                    // cacheHelper gets the same message, so its header and form lookups read the
                    // request this helper was given.
                    if (cacheHelper != null)
                    {
                        cacheHelper.Request = Request;
                    }
                }
            }
        }

        /// <summary>
        /// Settings for the current call. ProcessDesigner stores them before any branch runs, so
        /// the private helpers (SaveReport, GetReport, SaveSharedDataSet, SaveItem, GetSaveAction,
        /// GetLocalizationFormat) read the same configuration without taking it as a parameter.
        /// </summary>
        internal DesignHelperSettings DesignConfig { get; set; }

        /// <summary>
        /// Mode passed to every ReportUtil and ReportProcessor serialize or deserialize call.
        /// Branches that set it go through GetSaveAction. Branches that do not set it (OpenReport,
        /// the JSON and XML open and save actions, ReportParameters) use whatever value the
        /// instance already holds, which is the enum default if nothing assigned it.
        /// </summary>
        internal SaveAction SaveAction { get; set; }

        /// <summary>
        /// Reads header and form values of the current request for ProcessDesigner, SaveItem and
        /// GetEncodedCode. It is created with the instance and receives Request in the controller
        /// setter.
        /// </summary>
        private DesignerApiControllerHelper cacheHelper = new DesignerApiControllerHelper();

        /// <summary>
        /// Process the designer actions based on the type
        /// </summary>
        /// <param name="designConfig">DesignHelperSettings</param>
        /// <returns>The output</returns>
        [SuppressMessage("Microsoft.Performance", "CA1809:Avoid excessive locals")]
        public object ProcessDesigner(DesignHelperSettings designConfig)
        {
            // Default result for branches that assign nothing: ScriptException,
            // CustomBrandSettings, a successful CreateDraftReport, and CustomReportItem without a
            // customItem entry. In those cases the caller receives a bare object.
            object actionResult = new object();
            // Stored first so the helper methods called from the branches below see these
            // settings.
            this.DesignConfig = designConfig;
            try
            {
                // The token is taken from the header first. The form field below is only a
                // fallback.
                string designerToken = cacheHelper.GetHeaderValue("reportDesignerToken");
                // A form post carrying reportPath means the designed report is to be downloaded. A
                // post with sharedData but no reportPath means a shared dataset download. Both
                // form-based choices win over JsonArray's designerAction, but an upload detected
                // by GetActionContentType replaces them.
                string actionType = cacheHelper.GetFormValue("reportPath") != null ? DesignerAction.SaveReport.ToString() : string.Empty;

                if (string.IsNullOrEmpty(actionType) && cacheHelper.GetFormValue("sharedData") != null)
                {
                    actionType = DesignerAction.DownloadSharedDataSet.ToString();
                }

                if (string.IsNullOrEmpty(designerToken))
                {
                    // The form token is read only when no JSON body was parsed, that is when
                    // JsonArray is null or empty, as happens for form and file posts.
                    if ((this.JsonArray != null && this.JsonArray.Count == 0) || this.JsonArray == null)
                    {
                        designerToken = cacheHelper.GetFormValue("reportDesignerToken");
                    }
                }

                // Stored even when null, so downstream processors see exactly what the request
                // supplied.
                designConfig.DesignerToken = designerToken;
                // Upload detection has the highest priority. For example, a multipart post with
                // the fileType form field set to "image" becomes ImageLoad even if reportPath was
                // also posted.
                string actionContentType = GetActionContentType();
                if (!string.IsNullOrEmpty(actionContentType))
                {
                    actionType = actionContentType;
                }
                else if (string.IsNullOrEmpty(actionType) && this.JsonArray != null && this.JsonArray.Count > 0)
                {
                    // Ordinary JSON calls name their action in designerAction. A missing key
                    // throws KeyNotFoundException, which the general catch turns into an
                    // Sf_Exception string.
                    actionType = this.JsonArray["designerAction"].ToString();
                }

                // Parsing ignores case, so "reportload" and "ReportLoad" select the same action.
                // An empty or unknown name makes Enum.Parse throw ArgumentException, and the call
                // ends in the catch with an Sf_Exception string.
                var designerAction = (DesignerAction)(Enum.Parse(typeof(DesignerAction), actionType, true));
                // Scratch variable shared by the branches that read the datasource or embeddedData
                // entry.
                string jsonDatasource = string.Empty;
                if (designerAction == DesignerAction.ReportLoad)
                {
                    // The three upload actions return SaveItem's HttpResponseMessage directly and
                    // skip the common return at the end. The designer token is passed as
                    // SaveItem's first argument.
                    return SaveItem(designerToken, "report");
                }
                else if (designerAction == DesignerAction.ImageLoad)
                {
                    return SaveItem(designerToken, "image");
                }
                else if (designerAction == DesignerAction.DBUpload)
                {
                    return SaveItem(designerToken, "database");
                }
                else if (designerAction == DesignerAction.EmbeddedData)
                {
                    // Embedded data arrives as JSON text under embeddedData. It is deserialized
                    // into the RDL embedded-data model and given to DataProvider, and only the
                    // Data part of the result goes back.
                    jsonDatasource = this.JsonArray["embeddedData"].ToString();
                    RDL.DOM.EmbeddedData embdedDataSource = JsonConverter.Deserialize<RDL.DOM.EmbeddedData>(jsonDatasource);
                    var embeddedDataModel = new DataProvider(designConfig).GetEmbedData(embdedDataSource);
                    actionResult = new
                    {
                        Data = embeddedDataModel.Data
                    };
                }
                else if (designerAction == DesignerAction.SaveReport)
                {
                    // Form downloads ask for Download. GetSaveAction returns it unchanged because
                    // only ServerRpt is ever rewritten.
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.Download);
                    // Returns an HttpResponseMessage whose attachment is the serialized report,
                    // named after reportPath.
                    return SaveReport(cacheHelper.GetFormValue("reportPath"), cacheHelper.GetFormValue("reportData"));
                }
                else if (designerAction == DesignerAction.OpenReport)
                {
                    string errorMessageReport = string.Empty;
                    // fileName must be present in JsonArray. GetReport loads the stored item and
                    // deserializes it. If an error message comes back, it replaces the model with
                    // an Sf_Exception string, so the client always reads ReportModel.
                    object reportResultObj = GetReport(this.JsonArray["fileName"].ToString(), out errorMessageReport);
                    actionResult = new { ReportModel = !string.IsNullOrEmpty(errorMessageReport) ? "Sf_Exception - " + errorMessageReport : reportResultObj };
                }
                else if (designerAction == DesignerAction.OpenJSONReport)
                {
                    string errorMessage = string.Empty;
                    string jsonReport = string.Empty;
                    // With reportData missing or null, jsonReport stays empty and is still passed
                    // to ReportUtil. The error message it returns then decides the response.
                    if (this.JsonArray.ContainsKey("reportData") && this.JsonArray["reportData"] != null)
                    {
                        jsonReport = this.JsonArray["reportData"].ToString();
                    }

                    // The JSON text is converted to the designer's report model with the current
                    // SaveAction.
                    string resultReport = ReportUtil.DeSerializeJSON(designConfig, jsonReport, this.SaveAction, out errorMessage);
                    actionResult = new { ReportModel = !string.IsNullOrEmpty(errorMessage) ? "Sf_Exception - " + errorMessage : resultReport };
                }
                else if (designerAction == DesignerAction.SaveJSONReport)
                {
                    string errorMessage = string.Empty;
                    string jsonReport = string.Empty;
                    // Save actions read the designer's model from reportJSON, while the open
                    // actions read reportData.
                    if (this.JsonArray.ContainsKey("reportJSON") && this.JsonArray["reportJSON"] != null)
                    {
                        jsonReport = this.JsonArray["reportJSON"].ToString();
                    }

                    string resultReport = ReportUtil.SerializeReportJSON(designConfig, jsonReport, this.SaveAction, out errorMessage);
                    actionResult = new { ReportModel = !string.IsNullOrEmpty(errorMessage) ? "Sf_Exception - " + errorMessage : resultReport };
                }
                else if (designerAction == DesignerAction.OpenXMLReport)
                {
                    // The XML report text is wrapped as UTF-8 bytes in a memory stream so
                    // ReportUtil can read it like a stored file. With no reportData, the stream
                    // stays null and null is what DeSerializeReport receives.
                    Stream reportStream = null;
                    string errorMessage = string.Empty;
                    if (this.JsonArray.ContainsKey("reportData") && this.JsonArray["reportData"] != null)
                    { reportStream = new MemoryStream(Encoding.UTF8.GetBytes(this.JsonArray["reportData"].ToString())); }

                    object resultReport = ReportUtil.DeSerializeReport(designConfig, reportStream, this.SaveAction, out errorMessage);
                    actionResult = new { ReportModel = !string.IsNullOrEmpty(errorMessage) ? "Sf_Exception - " + errorMessage : resultReport };
                }
                else if (designerAction == DesignerAction.SaveXMLReport)
                {
                    string result = string.Empty;
                    string errorMessage = string.Empty;
                    // The serializer runs only when reportJSON is present. Otherwise result stays
                    // empty and the client gets an empty ReportModel with no error.
                    if (this.JsonArray.ContainsKey("reportJSON") && this.JsonArray["reportJSON"] != null)
                    {
                        Stream reportXML = ReportUtil.SerializeReport(designConfig, this.JsonArray["reportJSON"].ToString(), this.SaveAction, out errorMessage);
                        if (reportXML != null)
                        {
                            // The serialized report bytes go back Base64-encoded, so they travel
                            // as plain text inside the JSON response.
                            result = Convert.ToBase64String(ReportUtil.CovertToByte(reportXML));
                        }
                    }

                    actionResult = new { ReportModel = !string.IsNullOrEmpty(errorMessage) ? "Sf_Exception - " + errorMessage : result };
                }
                else if (designerAction == DesignerAction.OpenServerReport)
                {
                    string errorMessage = string.Empty;
                    // Server actions ask for ServerRpt. GetSaveAction turns it into Download when
                    // a reporting server is configured without embedded credentials.
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.ServerRpt);
                    // ReportProcessor receives the whole JsonArray and reads its own parameters
                    // from it, so this branch passes nothing else.
                    ReportProcessor reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    object result = reportProcessor.GetReport(this.SaveAction, out errorMessage);
                    actionResult = new { ReportModel = !string.IsNullOrEmpty(errorMessage) ? "Sf_Exception - " + errorMessage : result };
                }
                else if (designerAction == DesignerAction.HasDraftReport)
                {
                    ReportProcessor reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    // Returns only the HasDraft flag reported by the processor.
                    actionResult = new { HasDraft = reportProcessor.HasDraftReport() };
                }
                else if (designerAction == DesignerAction.CreateDraftReport)
                {
                    string errorMessage = string.Empty;
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.ServerRpt);
                    ReportProcessor reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    byte[] draftReport = null;
                    string reportName = string.Empty;
                    // The draft can come as designer JSON (rdlJSON), which is serialized to report
                    // bytes, or as ready report text (rdlXML), which is stored as UTF-8. rdlJSON
                    // wins when both are present. With neither, draftReport stays null and is
                    // still passed on.
                    if (this.JsonArray.ContainsKey("rdlJSON") && this.JsonArray["rdlJSON"] != null)
                    {
                        Stream rdlDraftData = ReportUtil.SerializeReport(designConfig, this.JsonArray["rdlJSON"].ToString(), this.SaveAction, out errorMessage);
                        if (rdlDraftData != null)
                        {
                            draftReport = ReportUtil.CovertToByte(rdlDraftData);
                        }
                    }
                    else if (this.JsonArray.ContainsKey("rdlXML") && this.JsonArray["rdlXML"] != null)
                    {
                        draftReport = Encoding.UTF8.GetBytes(this.JsonArray["rdlXML"].ToString());
                    }

                    // A serialization error ends the action before anything is written to the
                    // server.
                    if (!string.IsNullOrEmpty(errorMessage)) { return new { ExceptionMessage = "Sf_Exception - " + errorMessage }; }

                    if (this.JsonArray.ContainsKey("reportName") && this.JsonArray["reportName"] != null)
                    {
                        reportName = this.JsonArray["reportName"].ToString();
                    }

                    // A false result with no message still yields an Sf_Exception, using a fixed
                    // text. On success this branch assigns nothing, so the caller gets the default
                    // empty object.
                    bool result = reportProcessor.CreateDraftReport(reportName, draftReport, out errorMessage);
                    if (!result || !string.IsNullOrEmpty(errorMessage)) { return new { ExceptionMessage = "Sf_Exception - " + (string.IsNullOrEmpty(errorMessage) ? "Failed to save the report into ReportServer draft" : errorMessage) }; }
                }
                else if (designerAction == DesignerAction.OpenDraftReport)
                {
                    string errorMessage = string.Empty;
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.ServerRpt);
                    ReportProcessor reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    string draftReportPath = string.Empty;
                    // reportName supplies the path of the draft to open.
                    if (this.JsonArray.ContainsKey("reportName") && this.JsonArray["reportName"] != null)
                    {
                        draftReportPath = this.JsonArray["reportName"].ToString();
                    }

                    object draftJsonResult = reportProcessor.GetDraftReport(this.SaveAction, draftReportPath, out errorMessage);
                    actionResult = new { ReportModel = !string.IsNullOrEmpty(errorMessage) ? "Sf_Exception - " + errorMessage : draftJsonResult };
                }
                else if (designerAction == DesignerAction.SaveServerReport)
                {
                    string errorMessage = string.Empty;
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.ServerRpt);
                    ReportProcessor reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    byte[] reportData = null;
                    // Unlike CreateDraftReport, both inputs are validated first. IsValidJson or
                    // IsValidXML fill errorMessage, so invalid input is returned as an
                    // Sf_Exception before SetReport runs.
                    if (this.JsonArray.ContainsKey("rdlJSON") && this.JsonArray["rdlJSON"] != null)
                    {
                        string rdlData = this.JsonArray["rdlJSON"].ToString();
                        if (ReportUtil.IsValidJson(rdlData, out errorMessage))
                        {
                            Stream rdlJSonData = ReportUtil.SerializeReport(designConfig, rdlData, this.SaveAction, out errorMessage);
                            if (rdlJSonData != null)
                            {
                                reportData = ReportUtil.CovertToByte(rdlJSonData);
                            }
                        }
                    }
                    else if (this.JsonArray.ContainsKey("rdlXML") && this.JsonArray["rdlXML"] != null)
                    {
                        string rdlXmlData = this.JsonArray["rdlXML"].ToString();
                        if (ReportUtil.IsValidXML(rdlXmlData, out errorMessage))
                        {
                            reportData = Encoding.UTF8.GetBytes(rdlXmlData);
                        }
                    }

                    if (!string.IsNullOrEmpty(errorMessage)) { return new { ExceptionMessage = "Sf_Exception - " + errorMessage }; }

                    // On success the client receives the publish status and version; otherwise it
                    // receives ExceptionMessage.
                    PublishStatus reportPublish = reportProcessor.SetReport(reportData, out errorMessage);
                    actionResult = string.IsNullOrEmpty(errorMessage) ? new { Status = reportPublish.Status, Version = reportPublish.Version } : (object)new { ExceptionMessage = "Sf_Exception - " + errorMessage };
                }
                else if (designerAction == DesignerAction.PreviewReport)
                {
                    // Preview is handed to the report viewer's processing, and its result is
                    // returned as is.
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.Preview);
                    ////Converting RDL JSON to RDLX JSON for Preview from RDL viewer.
                    this.JsonArray["reportJSON"] = ReportUtil.GetReportDefinition(designConfig, this.JsonArray["reportJSON"].ToString());
                    // These are assigned through the type name, so they are static and shared by
                    // every request in the process. They are set right before ProcessReport so
                    // that it uses this call's servers.
                    BoldReports.Web.ReportViewer.ReportHelper.ReportServer = designConfig.ReportServer;
                    BoldReports.Web.ReportViewer.ReportHelper.ReportingServer = designConfig.ReportingServer;
                    // The controller must implement IReportController. The direct cast throws
                    // InvalidCastException otherwise, and the catch returns that as an
                    // Sf_Exception string.
                    return BoldReports.Web.ReportViewer.ReportHelper.ProcessReport(this.JsonArray, (IReportController)this.DesignerApiController);
                }
                else if (designerAction == DesignerAction.CreateServerReport)
                {
                    string errorMessage = string.Empty;
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.ServerRpt);
                    ReportProcessor reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    byte[] reportData = null;
                    string reportName = string.Empty;
                    string reportCategory = string.Empty;
                    // New reports are accepted only as rdlJSON. Without it, reportData stays null
                    // and is still sent to CreateReport.
                    if (this.JsonArray.ContainsKey("rdlJSON") && this.JsonArray["rdlJSON"] != null)
                    {
                        Stream rdlData = ReportUtil.SerializeReport(designConfig, this.JsonArray["rdlJSON"].ToString(), this.SaveAction, out errorMessage);
                        if (rdlData != null)
                        {
                            reportData = ReportUtil.CovertToByte(rdlData);
                        }
                    }

                    if (this.JsonArray.ContainsKey("reportName") && this.JsonArray["reportName"] != null)
                    {
                        reportName = this.JsonArray["reportName"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("category") && this.JsonArray["category"] != null)
                    {
                        reportCategory = this.JsonArray["category"].ToString();
                    }

                    // Checked after the name and category are read but before any server call, so
                    // a failed serialization creates nothing.
                    if (!string.IsNullOrEmpty(errorMessage)) { return new { ExceptionMessage = "Sf_Exception - " + errorMessage }; }

                    PublishStatus reportPublish = reportProcessor.CreateReport(reportName, reportCategory, reportData, out errorMessage);
                    // A created report also returns its PublishId along with status and version.
                    actionResult = string.IsNullOrEmpty(errorMessage) ? new { Status = reportPublish.Status, PublishId = reportPublish.PublishId, Version = reportPublish.Version } : (object)new { ExceptionMessage = "Sf_Exception - " + errorMessage };
                }
                else if (designerAction == DesignerAction.HasReportPart)
                {
                    string errorMessage = string.Empty;
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    string reportPartName = string.Empty;
                    // new Guid() is Guid.Empty, and the value stays so when reportPartId is
                    // absent.
                    Guid reportPartId = new Guid();
                    if (this.JsonArray.ContainsKey("reportPartName") && this.JsonArray["reportPartName"] != null)
                    {
                        reportPartName = this.JsonArray["reportPartName"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("reportPartId") && this.JsonArray["reportPartId"] != null)
                    {
                        // Guid.Parse throws FormatException on a malformed id, which ends the call
                        // in the general catch.
                        reportPartId = Guid.Parse(this.JsonArray["reportPartId"].ToString());
                    }

                    // The processor's answer goes back as HasDuplicate.
                    var result = reportProcessor.HasReportPart(reportPartName, reportPartId, out errorMessage);
                    actionResult = string.IsNullOrEmpty(errorMessage) ? new { HasDuplicate = result } : (object)new { ExceptionMessage = "Sf_Exception - " + errorMessage };
                }
                else if (designerAction == DesignerAction.CreateReportPart)
                {
                    string errorMessage = string.Empty;
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.ServerRpt);
                    // Report parts are serialized the same way as whole reports, from the
                    // reportPartJson entry.
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    string reportPartName = string.Empty;
                    string type = string.Empty;
                    string description = string.Empty;
                    byte[] jsonData = null;
                    if (this.JsonArray.ContainsKey("reportPartName") && this.JsonArray["reportPartName"] != null)
                    {
                        reportPartName = this.JsonArray["reportPartName"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("reportPartType") && this.JsonArray["reportPartType"] != null)
                    {
                        type = this.JsonArray["reportPartType"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("reportPartDescription") && this.JsonArray["reportPartDescription"] != null)
                    {
                        description = this.JsonArray["reportPartDescription"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("reportPartJson") && this.JsonArray["reportPartJson"] != null)
                    {
                        Stream rdlData = ReportUtil.SerializeReport(designConfig, this.JsonArray["reportPartJson"].ToString(), this.SaveAction, out errorMessage);
                        if (rdlData != null)
                        {
                            jsonData = ReportUtil.CovertToByte(rdlData);
                        }
                    }

                    if (!string.IsNullOrEmpty(errorMessage)) { return new { ExceptionMessage = "Sf_Exception - " + errorMessage }; }

                    PublishStatus reportPublish = reportProcessor.CreateReportPart(reportPartName, type, description, jsonData, out errorMessage);
                    actionResult = string.IsNullOrEmpty(errorMessage) ? new { Status = reportPublish.Status, Version = reportPublish.Version, PublishId = reportPublish.PublishId } : (object)new { ExceptionMessage = "Sf_Exception - " + errorMessage };
                }
                else if (designerAction == DesignerAction.SaveReportPart)
                {
                    string errorMessage = string.Empty;
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.ServerRpt);
                    // Editing differs from CreateReportPart only in also reading reportPartId to
                    // pick the part, and in calling EditReportPart.
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    Guid reportPartId = new Guid();
                    string reportPartName = string.Empty;
                    string type = string.Empty;
                    string description = string.Empty;
                    byte[] jsonData = null;
                    if (this.JsonArray.ContainsKey("reportPartName") && this.JsonArray["reportPartName"] != null)
                    {
                        reportPartName = this.JsonArray["reportPartName"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("reportPartId") && this.JsonArray["reportPartId"] != null)
                    {
                        reportPartId = Guid.Parse(this.JsonArray["reportPartId"].ToString());
                    }

                    if (this.JsonArray.ContainsKey("reportPartType") && this.JsonArray["reportPartType"] != null)
                    {
                        type = this.JsonArray["reportPartType"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("reportPartDescription") && this.JsonArray["reportPartDescription"] != null)
                    {
                        description = this.JsonArray["reportPartDescription"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("reportPartJson") && this.JsonArray["reportPartJson"] != null)
                    {
                        Stream rdlData = ReportUtil.SerializeReport(designConfig, this.JsonArray["reportPartJson"].ToString(), this.SaveAction, out errorMessage);
                        if (rdlData != null)
                        {
                            jsonData = ReportUtil.CovertToByte(rdlData);
                        }
                    }

                    if (!string.IsNullOrEmpty(errorMessage)) { return new { ExceptionMessage = "Sf_Exception - " + errorMessage }; }

                    PublishStatus reportPublish = reportProcessor.EditReportPart(reportPartName, reportPartId, type, description, jsonData, out errorMessage);
                    actionResult = string.IsNullOrEmpty(errorMessage) ? new { Status = reportPublish.Status, Version = reportPublish.Version, PublishId = reportPublish.PublishId } : (object)new { ExceptionMessage = "Sf_Exception - " + errorMessage };
                }
                else if (designerAction == DesignerAction.OpenReportPart)
                {
                    string errorMessage = string.Empty;
                    this.SaveAction = this.GetSaveAction(BoldReports.Web.ReportDesigner.SaveAction.ServerRpt);
                    // Opening a part reads its name and id the same way as HasReportPart, then
                    // asks the processor for the model.
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    string reportPartName = string.Empty;
                    Guid reportPartId = new Guid();
                    if (this.JsonArray.ContainsKey("reportPartName") && this.JsonArray["reportPartName"] != null)
                    {
                        reportPartName = this.JsonArray["reportPartName"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("reportPartId") && this.JsonArray["reportPartId"] != null)
                    {
                        reportPartId = Guid.Parse(this.JsonArray["reportPartId"].ToString());
                    }

                    if (!string.IsNullOrEmpty(errorMessage)) { return new { ExceptionMessage = "Sf_Exception - " + errorMessage }; }

                    // Passed into GetReportPart, and its Version is read back afterwards to go out
                    // with the model.
                    var statusResult = new PublishStatus();
                    object reportPartResult = reportProcessor.GetReportPart(this.SaveAction, reportPartName, reportPartId, statusResult, out errorMessage);
                    actionResult = string.IsNullOrEmpty(errorMessage) ? new { ReportModel = reportPartResult, Version = statusResult.Version } : (object)new { ExceptionMessage = "Sf_Exception - " + errorMessage };
                }
                else if (designerAction == DesignerAction.ReportPartCatalog)
                {
                    string errorMessage = string.Empty;
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    // The catalog result or an Sf_Exception string is returned under ReportModel.
                    object reportResultObj = reportProcessor.GetReportPartCatalog(out errorMessage);
                    actionResult = new { ReportModel = !string.IsNullOrEmpty(errorMessage) ? "Sf_Exception - " + errorMessage : reportResultObj };
                }
                else if (designerAction == DesignerAction.TestConnection)
                {
                    // The data actions require the datasource entry. Without it, the indexer
                    // throws KeyNotFoundException.
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    bool isDOMModel = false;
                    // isDOMModel selects the JSON shape of datasource: the RDL DOM data source or
                    // the designer's JsonModel.DataSource. bool.Parse accepts "true" or "false" in
                    // any case; other text throws FormatException.
                    if (this.JsonArray.ContainsKey("isDOMModel") && this.JsonArray["isDOMModel"] != null)
                    {
                        isDOMModel = bool.Parse(this.JsonArray["isDOMModel"].ToString());
                    }

                    // Either shape goes through DecryptDataModel with the controller as
                    // ICryptoHelper before DataProvider tests the connection.
                    DataProvider detailsProvider = isDOMModel ? new DataProvider(designConfig, ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper)) : new DataProvider(designConfig, ReportUtil.DecryptDataModel(JsonConverter.Deserialize<BoldReports.Web.ReportDesigner.Internal.JsonModel.DataSource>(jsonDatasource), this.DesignerApiController as ICryptoHelper));
                    actionResult = new
                    {
                        TestConnection = detailsProvider.IsTestConnection()
                    };
                }
                else if (designerAction == DesignerAction.DataBases)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    // DataBases and ServerInstance always use the JsonModel shape, while the
                    // schema and query actions below use the DOM shape.
                    JsonModel.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.Deserialize<BoldReports.Web.ReportDesigner.Internal.JsonModel.DataSource>(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    DataProvider databaseProvider = new DataProvider(designConfig, dataSource);
                    actionResult = new
                    {
                        Databases = databaseProvider.GetDataBases()
                    };
                }
                else if (designerAction == DesignerAction.ServerInstance)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    JsonModel.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.Deserialize<BoldReports.Web.ReportDesigner.Internal.JsonModel.DataSource>(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    DataProvider databaseProvider = new DataProvider(designConfig, dataSource);
                    actionResult = new
                    {
                        ServerInstances = databaseProvider.GetServerNames()
                    };
                }
                else if (designerAction == DesignerAction.LoadColumnData)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    RDL.DOM.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    DataProvider schemaProvider = new DataProvider(designConfig, dataSource);
                    List<BoldReports.Data.SchemaDataInfo> schemaData = null;
                    if (this.JsonArray.ContainsKey("schemaData") && this.JsonArray["schemaData"] != null)
                    {
                        // Here schemaData is deserialized as a list of SchemaDataInfo. Without the
                        // entry, null is passed to GetColumnData.
                        schemaData = JsonConverter.Deserialize<List<BoldReports.Data.SchemaDataInfo>>(this.JsonArray["schemaData"].ToString());
                    }

                    actionResult = new
                    {
                        SchemaData = schemaProvider.GetColumnData(schemaData),
                    };
                }
                else if (designerAction == DesignerAction.DatabaseSchema)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    RDL.DOM.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    DataProvider schemaProvider = new DataProvider(designConfig, dataSource);
                    BoldReports.Data.SchemaDataInfo schemaInfo = null;
                    if (this.JsonArray.ContainsKey("schemaData") && this.JsonArray["schemaData"] != null)
                    {
                        // In this action schemaData holds a single SchemaDataInfo, not a list as
                        // in LoadColumnData.
                        schemaInfo = JsonConverter.Deserialize<BoldReports.Data.SchemaDataInfo>(this.JsonArray["schemaData"].ToString());
                    }

                    actionResult = new
                    {
                        SchemaData = schemaProvider.GetSchema(schemaInfo),
                    };
                }
                else if (designerAction == DesignerAction.ValidateAutoJoin)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    RDL.DOM.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    DataProvider schemaProvider = new DataProvider(designConfig, dataSource);
                    List<string> tableNames = null;
                    if (this.JsonArray.ContainsKey("tableNames") && this.JsonArray["tableNames"] != null)
                    {
                        // The table names to check arrive as a JSON array of strings. Without
                        // them, null is passed.
                        tableNames = JsonConverter.Deserialize<List<string>>(this.JsonArray["tableNames"].ToString());
                    }

                    actionResult = new
                    {
                        AutoJoin = schemaProvider.ValidateAutoJoin(tableNames),
                    };
                }
                else if (designerAction == DesignerAction.RemoveQueryTable)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    RDL.DOM.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    DataProvider schemaProvider = new DataProvider(designConfig, dataSource);
                    QueryJoinerInfo joinerTableInfo = null;
                    if (this.JsonArray.ContainsKey("joinerTableInfo") && this.JsonArray["joinerTableInfo"] != null)
                    {
                        // The joiner description is optional. The query text returned by
                        // RemoveQueryTable goes back as FinalQuery.
                        joinerTableInfo = JsonConverter.Deserialize<QueryJoinerInfo>(this.JsonArray["joinerTableInfo"].ToString());
                    }

                    actionResult = new
                    {
                        FinalQuery = schemaProvider.RemoveQueryTable(joinerTableInfo),
                    };
                }
                else if (designerAction == DesignerAction.ValidateTableRelations)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    RDL.DOM.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    DataProvider schemaProvider = new DataProvider(designConfig, dataSource);
                    List<Joiner> joiners = null;
                    if (this.JsonArray.ContainsKey("joiners") && this.JsonArray["joiners"] != null)
                    {
                        // The joins to validate arrive as a JSON list of Joiner objects.
                        joiners = JsonConverter.Deserialize<List<Joiner>>(this.JsonArray["joiners"].ToString());
                    }
 
                    actionResult = new
                    {
                        ValidateRelations = schemaProvider.ValidateTableRelations(joiners),
                    };
                }
                else if (designerAction == DesignerAction.ExecuteQuery)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    string commandType = string.Empty;
                    List<BoldReports.Data.Parameter> parameters = null;
                    SQLQueryInfo queryInfo = null;
                    if (this.JsonArray.ContainsKey("commandType") && this.JsonArray["commandType"] != null)
                    {
                        // commandType defaults to an empty string when not given.
                        commandType = this.JsonArray["commandType"].ToString();
                    }
                                         
                    if (this.JsonArray.ContainsKey("queryInfo") && this.JsonArray["queryInfo"] != null)
                    {
                        // queryInfo is decrypted with the controller's crypto helper before its
                        // QueryText and QueryModel are used.
                        queryInfo = ReportUtil.DecryptQueryModel(JsonConverter.Deserialize<SQLQueryInfo>(this.JsonArray["queryInfo"].ToString()), this.DesignerApiController as ICryptoHelper);
                    }

                    if (this.JsonArray.ContainsKey("parameters") && this.JsonArray["parameters"] != null)
                    {
                        parameters = JsonConverter.Deserialize<List<BoldReports.Data.Parameter>>(this.JsonArray["parameters"].ToString());
                    }

                    RDL.DOM.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    // queryInfo is dereferenced here, so the queryInfo entry is a precondition.
                    // Without it, a NullReferenceException ends in the general catch.
                    DataProvider queryProvider = new DataProvider(designConfig, dataSource, queryInfo.QueryText, commandType, parameters, queryInfo.QueryModel);
                    // Item1 carries the result data and Item2 the error text, returned as
                    // ResultData and ErrorInfo.
                    Tuple<string, string> queryResult = queryProvider.GetTableData();
                    actionResult = new
                    {
                        ResultData = queryResult.Item1,
                        ErrorInfo = queryResult.Item2
                    };
                }
                else if (designerAction == DesignerAction.QuerySchema)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    string commandType = string.Empty;
                    List<BoldReports.Data.Parameter> parameters = null;
                    SQLQueryInfo queryInfo = null;
                    if (this.JsonArray.ContainsKey("commandType") && this.JsonArray["commandType"] != null)
                    {
                        commandType = this.JsonArray["commandType"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("parameters") && this.JsonArray["parameters"] != null)
                    {
                        parameters = JsonConverter.Deserialize<List<BoldReports.Data.Parameter>>(this.JsonArray["parameters"].ToString());
                    }

                    if (this.JsonArray.ContainsKey("queryInfo") && this.JsonArray["queryInfo"] != null)
                    {
                        queryInfo = ReportUtil.DecryptQueryModel(JsonConverter.Deserialize<SQLQueryInfo>(this.JsonArray["queryInfo"].ToString()), this.DesignerApiController as ICryptoHelper);
                    }

                    RDL.DOM.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    DataProvider queryProvider = new DataProvider(designConfig, dataSource, queryInfo.QueryText, commandType, parameters, queryInfo.QueryModel);
                    // The tuple order here is read differently from ExecuteQuery. Item2 is
                    // returned as the schema, and Item1 as the query model, which is encrypted
                    // before it leaves.
                    Tuple<string, string> schemaResult = queryProvider.GetQuerySchema();
                    actionResult = new
                    {
                        QuerySchema = schemaResult.Item2,
                        QueryModel = ReportUtil.EncryptData(this.DesignerApiController as ICryptoHelper, schemaResult.Item1),
                    };
                }
                else if (designerAction == DesignerAction.SQLQuery)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    SQLQueryInfo queryInfo = null;
                    List<BoldReports.Data.Parameter> parameters = null;
                    string commandType = string.Empty;
                    if (this.JsonArray.ContainsKey("queryInfo") && this.JsonArray["queryInfo"] != null)
                    {
                        queryInfo = ReportUtil.DecryptQueryModel(JsonConverter.Deserialize<SQLQueryInfo>(this.JsonArray["queryInfo"].ToString()), this.DesignerApiController as ICryptoHelper);
                    }

                    if (this.JsonArray.ContainsKey("commandType") && this.JsonArray["commandType"] != null)
                    {
                        commandType = this.JsonArray["commandType"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("parameters") && this.JsonArray["parameters"] != null)
                    {
                        parameters = JsonConverter.Deserialize<List<BoldReports.Data.Parameter>>(this.JsonArray["parameters"].ToString());
                    }

                    RDL.DOM.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    // An empty query text is passed, and the command text comes from
                    // GetCommandText. It is encrypted and returned as the bare result, not wrapped
                    // in an object.
                    DataProvider queryProvider = new DataProvider(designConfig, dataSource, string.Empty, commandType, parameters, queryInfo.QueryModel);
                    actionResult = ReportUtil.EncryptData(this.DesignerApiController as ICryptoHelper,
                        queryProvider.GetCommandText());
                }
                else if (designerAction == DesignerAction.RSGenerateToken)
                {
                    // The access token is requested with whatever server details the processor
                    // reads from JsonArray.
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    actionResult = new
                    {
                        AccessToken = reportProcessor.GenerateToken()
                    };
                }
                else if (designerAction == DesignerAction.DataSourceCatalog)
                {
                    // The catalog actions differ only in the ItemTypeEnum passed and the name of
                    // the result field.
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    actionResult = new
                    {
                        Datasources = reportProcessor.GetCatalogItems(ItemTypeEnum.DataSource)
                    };
                }
                else if (designerAction == DesignerAction.ReportCatalog)
                {
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    actionResult = new
                    {
                        Reports = reportProcessor.GetCatalogItems(ItemTypeEnum.Report)
                    };
                }
                else if (designerAction == DesignerAction.CategoryCatalog)
                {
                    string directoryPath = string.Empty;
                    string directoryId = string.Empty;
                    string Type = string.Empty;
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    // Directory path, directory id and permissionType are all optional and default
                    // to empty strings. They are passed to the three-argument GetCatalogItems
                    // overload.
                    if (this.JsonArray.ContainsKey("directoryPath") && this.JsonArray["directoryPath"] != null)
                    {
                        directoryPath = this.JsonArray["directoryPath"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("directoryId") && this.JsonArray["directoryId"] != null)
                    {
                        directoryId = this.JsonArray["directoryId"].ToString();
                    }

                    if (this.JsonArray.ContainsKey("permissionType") && this.JsonArray["permissionType"] != null)
                    {
                        Type = this.JsonArray["permissionType"].ToString();
                    }

                    actionResult = new
                    {
                        Categories = reportProcessor.GetCatalogItems(directoryPath, directoryId, Type)
                    };
                }
                else if (designerAction == DesignerAction.DataSetCatalog)
                {
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    actionResult = new
                    {
                        Datasets = reportProcessor.GetCatalogItems(ItemTypeEnum.DataSet)
                    };
                }
                else if (designerAction == DesignerAction.SharedDataSource)
                {
                    // The shared data source definition is encrypted with the controller's crypto
                    // helper before it leaves the server.
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    actionResult = new
                    {
                        DataSourceDefinition = ReportUtil.EncryptDataModel(reportProcessor.GetSharedDataSource(), this.DesignerApiController as ICryptoHelper)
                    };
                }
                else if (designerAction == DesignerAction.LoadODBCDrivers)
                {
                    // The ODBC driver list is returned together with Environment.UserName, the
                    // account the server process runs under.
                    DataProvider databaseProvider = new DataProvider(designConfig);
                    actionResult = new
                    {
                        OdbcDrivers = databaseProvider.GetODBCDrivers(),
                        UserName = Environment.UserName
                    };
                }
                else if (designerAction == DesignerAction.SharedDataSet)
                {
                    // hideQuery is lowered before comparison, so "True" also hides the query. The
                    // command text is cleared only on the returned definition, and only when its
                    // dataset and query exist.
                    string hideQuery = this.JsonArray.ContainsKey("hideQuery") && this.JsonArray["hideQuery"] != null ? this.JsonArray["hideQuery"].ToString() : string.Empty;
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    var dataSetDefinition = reportProcessor.GetSharedDataSet();
                    if (hideQuery.ToLower() == "true" && dataSetDefinition.DataSet != null && dataSetDefinition.DataSet.Query != null)
                    {
                        dataSetDefinition.DataSet.Query.CommandText = null;
                    }

                    actionResult = new
                    {
                        DataSetDefinition = ReportUtil.EncryptDataModel(dataSetDefinition.DataSet, this.DesignerApiController as ICryptoHelper)
                    };
                }
                else if (designerAction == DesignerAction.SharedDataInfo)
                {
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    actionResult = new
                    {
                        SharedInfo = reportProcessor.GetSharedDataInfo(),
                    };
                }
                else if (designerAction == DesignerAction.CreateSharedDataSet)
                {
                    string errorMessage = string.Empty;
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    byte[] datasetData = null;
                    string datasetName = this.JsonArray.ContainsKey("name") && this.JsonArray["name"] != null ? this.JsonArray["name"].ToString() : string.Empty;
                    if (this.JsonArray.ContainsKey("sharedData") && this.JsonArray["sharedData"] != null)
                    {
                        // The designer's shared dataset JSON is serialized into a stream. An error
                        // stops the action before the server is contacted.
                        Stream sharedData = ReportUtil.SerializeSharedData(designConfig, this.JsonArray["sharedData"].ToString(), out errorMessage);
                        if (sharedData != null)
                        {
                            datasetData = ReportUtil.CovertToByte(sharedData);
                        }
                    }

                    if (!string.IsNullOrEmpty(errorMessage)) { return new { ExceptionMessage = "Sf_Exception - " + errorMessage }; }

                    bool result = reportProcessor.CreateSharedDataSet(datasetName, datasetData, out errorMessage);
                    // Success is reported as ExceptionMessage "true", so the client reads the same
                    // field in both outcomes.
                    actionResult = !result || !string.IsNullOrEmpty(errorMessage) ? new { ExceptionMessage = "Sf_Exception - " + (string.IsNullOrEmpty(errorMessage) ? "Failed to create the DataSet into ReportServer" : errorMessage) } : new { ExceptionMessage = "true" };
                }
                else if (designerAction == DesignerAction.SaveSharedDataSet)
                {
                    string errorMessage = string.Empty;
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    byte[] datasetData = null;
                    string datasetName = this.JsonArray.ContainsKey("name") && this.JsonArray["name"] != null ? this.JsonArray["name"].ToString() : string.Empty;
                    if (this.JsonArray.ContainsKey("sharedData") && this.JsonArray["sharedData"] != null)
                    {
                        Stream sharedData = ReportUtil.SerializeSharedData(designConfig, this.JsonArray["sharedData"].ToString(), out errorMessage);
                        if (sharedData != null)
                        {
                            datasetData = ReportUtil.CovertToByte(sharedData);
                        }
                    }

                    if (!string.IsNullOrEmpty(errorMessage)) { return new { ExceptionMessage = "Sf_Exception - " + errorMessage }; }

                    bool result = reportProcessor.SetDataSet(datasetName, datasetData, out errorMessage);
                    // A false result with no message gets a fixed failure text, as in
                    // CreateSharedDataSet.
                    actionResult = !result || !string.IsNullOrEmpty(errorMessage) ? new { ExceptionMessage = "Sf_Exception - " + (string.IsNullOrEmpty(errorMessage) ? "Failed to save the DataSet into ReportServer" : errorMessage) } : new { ExceptionMessage = "true" };
                }
                else if (designerAction == DesignerAction.DownloadSharedDataSet)
                {
                    // Like SaveReport, this form-post download returns the HttpResponseMessage
                    // directly.
                    return SaveSharedDataSet(cacheHelper.GetFormValue("name"), cacheHelper.GetFormValue("sharedData"));
                }
                else if (designerAction == DesignerAction.ReportParameters)
                {
                    string errorMessage = string.Empty;
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    // The report is loaded through the processor with the current SaveAction, and
                    // only its parameters are returned.
                    ReportDefinition reportDefinition = reportProcessor.GetReportDOM(this.SaveAction, out errorMessage);
                    actionResult = !string.IsNullOrEmpty(errorMessage) ? new { ExceptionMessage = "Sf_Exception - " + errorMessage } : ((object)new
                    {
                        ReportParameters = ReportUtil.GetReportParameters(reportDefinition)
                    });
                }
                else if (designerAction == DesignerAction.CustomReportItem)
                {
                    // Without customItem, actionResult stays the default empty object.
                    if (this.JsonArray.ContainsKey("customItem") && this.JsonArray["customItem"] != null)
                    {
                        var customItem = JsonConverter.DeSerializeCustomReportItem(this.JsonArray["customItem"].ToString());
                        actionResult =
                            new
                            {
                                ClientData = ReportUtil.GetCustomItemData(designConfig.Logger, customItem)
                            };
                    }
                }
                else if (designerAction == DesignerAction.DataExtensions)
                {
                    actionResult =
                        new
                        {
                            DataExtensions = new DataProvider(designConfig).GetDataExtensions()
                        };
                }
                else if (designerAction == DesignerAction.DataDesignerState)
                {
                    jsonDatasource = this.JsonArray["datasource"].ToString();
                    RDL.DOM.DataSource dataSource = ReportUtil.DecryptDataModel(JsonConverter.DeSerializeDataSourceDOM(jsonDatasource), this.DesignerApiController as ICryptoHelper);
                    DataProvider dataProvider = new DataProvider(designConfig, dataSource);
                    // The designer state depends on the provider named in the decrypted data
                    // source.
                    actionResult = dataProvider.GetDesignerState(dataProvider.DataSource.Provider);
                }
                else if (designerAction == DesignerAction.SharedDataDetails)
                {
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    SharedDataSet dataset = reportProcessor.GetSharedDataSet();
                    // The data source name is taken from the dataset's DataSourceReference and
                    // stored on the processor before GetSharedDataSource, so this order is
                    // required. dataset.DataSet.Query must not be null here.
                    reportProcessor.ShareDataSource = ReportUtil.GetDataSrcNameFromReference(dataset.DataSet.Query.DataSourceReference);
                    DataSourceDefinition sharedDataSource = reportProcessor.GetSharedDataSource();
                    if (sharedDataSource != null)
                    {
                        // The fetched definition is renamed to the referenced name, so it matches
                        // what the dataset points to.
                        sharedDataSource.Name = reportProcessor.ShareDataSource;
                    }

                    // Converts the shared pair into local report data. Item1 is the data source
                    // and Item2 the dataset, and each is encrypted, then serialized with the RDL
                    // type serializer.
                    var convertedDOM = ReportUtil.ConvertSharedToLocalData(designConfig, sharedDataSource, dataset);
                    actionResult = new
                    {
                        SharedDataSrc = JsonConverter.RDLTypeSerializeObject(ReportUtil.EncryptDataModel(convertedDOM.Item1, this.DesignerApiController as ICryptoHelper)),
                        SharedDataSet = JsonConverter.RDLTypeSerializeObject(ReportUtil.EncryptDataModel(convertedDOM.Item2, this.DesignerApiController as ICryptoHelper))
                    };
                }
                else if (designerAction == DesignerAction.CreateCategory)
                {
                    string errorMessage = string.Empty;
                    // Both categoryName and categoryDescription are required; a missing key throws
                    // into the general catch.
                    string categoryName = this.JsonArray["categoryName"].ToString();
                    string categoryDescription = this.JsonArray["categoryDescription"].ToString();
                    var reportProcessor = new ReportProcessor(designConfig, this.JsonArray);
                    object categoryResult = reportProcessor.CreateCategory(categoryName, categoryDescription, out errorMessage);
                    actionResult = string.IsNullOrEmpty(errorMessage) ? new { Status = categoryResult } : (object)new { ExceptionMessage = "Sf_Exception - " + errorMessage };
                }
                else if (designerAction == DesignerAction.VectorToGeoJson)
                {
                    string type = string.Empty;
                    string shapeData = string.Empty;
                    string spatialData = string.Empty;
                    // All three inputs are optional and default to empty strings.
                    if (JsonArray.ContainsKey("shapeType") && this.JsonArray["shapeType"] != null)
                    {
                        type = this.JsonArray["shapeType"].ToString();
                    }

                    if (JsonArray.ContainsKey("polygons") && this.JsonArray["polygons"] != null)
                    {
                        shapeData = this.JsonArray["polygons"].ToString();
                    }

                    if (JsonArray.ContainsKey("spatialData") && this.JsonArray["spatialData"] != null)
                    {
                        spatialData = this.JsonArray["spatialData"].ToString();
                    }

                    var geoJsonData = ReportUtil.GetGeoJson(type, shapeData, spatialData, designConfig);
                    // Polygons is optional in the returned dictionary, but GeoJson and
                    // CenterPoints are read with the indexer and must be present.
                    actionResult = new
                    {
                        ShapePolygons = geoJsonData.ContainsKey("Polygons") ? geoJsonData["Polygons"] : null,
                        GeoJson = geoJsonData["GeoJson"],
                        CenterPoints = geoJsonData["CenterPoints"]
                    };
                }
                else if (designerAction == DesignerAction.GeoJsonToVector)
                {
                    // shapeType is required, and the shape data and polygon values are both
                    // returned.
                    string type = this.JsonArray["shapeType"].ToString();
                    var shapeData = ReportUtil.GetShapeData(type);
                    var polygonData = ReportUtil.GetPolygonValues(shapeData, designConfig);
                    actionResult = new
                    {
                        Polygons = polygonData.Values,
                        ShapeData = shapeData
                    };
                }
                else if (designerAction == DesignerAction.ScriptException)
                {
                    // Script errors reported by the client are only logged. The call returns the
                    // default empty object.
                    string errorInfo = this.JsonArray["errorInfo"].ToString();
                    ReportUtil.LogError(designConfig.Logger, errorInfo, null, System.Reflection.MethodBase.GetCurrentMethod(), ErrorType.Error);
                }
                else if (designerAction == DesignerAction.ControlInitialization)
                {
                    bool isCloudReport = false;
                    // Whether a reporting server is configured is returned as
                    // IsReportServerConfigExist.
                    bool hasServerConfig = designConfig.ReportingServer != null;
                    bool hasNoExtensions = false;
                    // Settings come from the serverConfig entry. GetDesignerSettings returns null
                    // when that entry is missing or fails to parse. The controller can still
                    // adjust them through IDesignerSettings before they are stored.
                    DesignerSettings designerSettings = this.GetDesignerSettings(designConfig, this.JsonArray);
                    var iSettings = this.DesignerApiController as IDesignerSettings;
                    if (iSettings != null)
                    {
                        iSettings.InitializeSettings(designerSettings);
                    }

                    // Stored on DesignConfig before GetBuiltInExtensions reads them below.
                    this.DesignConfig.DesignerSettings = designerSettings;
                    if (this.JsonArray != null && this.JsonArray.ContainsKey("customBrandSettings") && this.JsonArray["customBrandSettings"] != null)
                    {
                        // Brand settings are applied during initialization as well as by the
                        // separate CustomBrandSettings action.
                        BoldReports.Base.Utils.ReportUtil.SetCustomBrandSettings(this.JsonArray["customBrandSettings"].ToString());
                    }

                    var license = BoldReports.Base.Utils.ReportUtil.ValidateLicense();
                    if (license != null)
                    {
                        // License details are logged at Info level only when the license has
                        // expired, IsESUser is set, or either message is non-empty. The serialized
                        // license is used as the log text.
                        if (license.IsLicenseExpire || license.IsESUser || !string.IsNullOrEmpty(license.ESLicenseMessage) || !string.IsNullOrEmpty(license.LicenseMessage))
                        {
                            string licenseResult = JsonConverter.SerializeObject(license);
                            ReportUtil.LogError(designConfig.Logger, licenseResult, new Exception(licenseResult), MethodBase.GetCurrentMethod(), ErrorType.Info);
                        }
                    }

                    BoldReports.Base.Utils.ReportUtil.BoldLicense licMessage = BoldReports.Base.Utils.ReportUtil.GetDesignerLicenseMsg(license);
                    // The localeSettings header selects the culture. GetLocalizationFormat gives
                    // null on failure.
                    object localeSettings = this.GetLocalizationFormat(cacheHelper.GetHeaderValue("localeSettings"));


                    // A request served without HttpContext but with a Request message is reported
                    // as a cloud report.
                    isCloudReport = HttpContext.Current == null && this.Request != null;

                    actionResult =
                        new
                        {
                            SqlServerDataProvider = hasNoExtensions,
                            LicenseValidate = licMessage,
                            IsCloudReport = isCloudReport,
                            MapShapeNames = ReportUtil.GetShapeNames(),
                            HasExtensions = ReportUtil.HasExtensions(),
                            BuiltInExtensions = ReportUtil.GetBuiltInExtensions(DesignConfig.DesignerSettings),
                            IsReportServerConfigExist = hasServerConfig,
                            CurrentCulture = localeSettings,
                            buildVersion = ReportUtil.GetOsRuntime()
                        };
                }
                else if (designerAction == DesignerAction.LocaleSettings)
                {
                    object localeSettings = this.GetLocalizationFormat(cacheHelper.GetHeaderValue("localeSettings"));
                    actionResult = localeSettings;
                }
                else if (designerAction == DesignerAction.CustomBrandSettings)
                {
                    if (this.JsonArray != null && this.JsonArray.ContainsKey("customBrandSettings") && this.JsonArray["customBrandSettings"] != null)
                    {
                        BoldReports.Base.Utils.ReportUtil.SetCustomBrandSettings(this.JsonArray["customBrandSettings"].ToString());
                    }
                }
            }
            catch (DataException dataExp)
            {
                // Data errors and all other errors produce the same Sf_Exception string and the
                // same log entry. Only the exception type caught differs.
                actionResult = "Sf_Exception - " + dataExp.Message;
                ReportUtil.LogError(designConfig.Logger, dataExp.Message, dataExp, System.Reflection.MethodBase.GetCurrentMethod(), ErrorType.Error);
            }
            catch (Exception exp)
            {
                actionResult = "Sf_Exception - " + exp.Message;
                ReportUtil.LogError(designConfig.Logger, exp.Message, exp, System.Reflection.MethodBase.GetCurrentMethod(), ErrorType.Error);
            }

            return actionResult;
        }

        /// <summary>
        /// Returns null when serverConfig is absent, null or fails to deserialize. Parse failures
        /// are logged rather than thrown, so initialization continues with null settings.
        /// </summary>
        private DesignerSettings GetDesignerSettings(DesignHelperSettings designConfig, Dictionary<string, object> jsonArray)
        {
            try
            {
                if (jsonArray != null && jsonArray.ContainsKey("serverConfig") && jsonArray["serverConfig"] != null)
                {
                    string serverConfig = jsonArray["serverConfig"].ToString();
                    return JsonConverter.Deserialize<DesignerSettings>(serverConfig);
                }
            }
            catch (Exception exception)
            {
                ReportUtil.LogError(designConfig.Logger, exception.Message, exception, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }
            return null;
        }

        /// <summary>
        /// Internal helper object will dispose
        /// </summary>
        public void Dispose()
        {
            // Drops the references. Setting DesignerApiController through the property runs its
            // setter with null, which skips the Request pickup.
            this.JsonArray = null;
            this.cacheHelper = null;
            this.DesignerApiController = null;
        }

        /// <summary>
        /// Returns the keyCode header as read by cacheHelper, without any decoding.
        /// </summary>
        internal string GetEncodedCode()
        {
            return cacheHelper.GetHeaderValue("keyCode");
        }

        /// <summary>
        /// Only ServerRpt can change: with a reporting server configured whose EmbedCredentials is
        /// false, it becomes Download. For example, ServerRpt with EmbedCredentials true, or with
        /// no ReportingServer, stays ServerRpt. Every other mode is returned unchanged.
        /// DesignConfig must already be set.
        /// </summary>
        internal SaveAction GetSaveAction(SaveAction actionType)
        {
            if (actionType == BoldReports.Web.ReportDesigner.SaveAction.ServerRpt && this.DesignConfig.ReportingServer != null && !this.DesignConfig.ReportingServer.EmbedCredentials)
            {
                return BoldReports.Web.ReportDesigner.SaveAction.Download;
            }
            else
            {
                return actionType;
            }
        }

        internal bool IsMimeMultipartContent(HttpContent content)
        {
            // Requires a Content-Type header on non-null content, since ContentType is
            // dereferenced. The media type comparison ignores case, so "Multipart/Form-Data"
            // matches.
            return content != null && string.Equals("multipart/form-data", content.Headers.ContentType.MediaType, StringComparison.OrdinalIgnoreCase);
        }

        private string GetActionContentType()
        {
            // An empty result means no upload was detected, so ProcessDesigner falls back to form
            // fields or designerAction.
            string actionType = string.Empty;
            if (this.HttpPostedFileInstance != null)
            {
                // A posted file without a content type falls back to the fileType header.
                if (this.HttpPostedFileInstance.ContentType == null)
                {
                    string type = cacheHelper.GetHeaderValue("fileType");
                    actionType = this.GetActionType(type);
                }
                else if (this.HttpPostedFileInstance.ContentType.Contains("image"))
                {
                    actionType = DesignerAction.ImageLoad.ToString();
                }
                else if (ReportUtil.HasValidFileType(this.HttpPostedFileInstance.FileName, "database"))
                {
                    actionType = DesignerAction.DBUpload.ToString();
                }
                else
                {
                    // Files that neither look like images nor pass the database check are treated
                    // as report uploads.
                    actionType = DesignerAction.ReportLoad.ToString();
                }
            }
            else if (this.Request != null && this.IsMimeMultipartContent(this.Request.Content))
            {
                string type = cacheHelper.GetHeaderValue("fileType");
                if (string.IsNullOrEmpty(type))
                {
                    type = cacheHelper.GetFormValue("fileType");
                }
                actionType = this.GetActionType(type);
            }
 
            return actionType;
        }

        private string GetActionType(string fileType)
        {
            string actionType = string.Empty;
            // Only exact, case-sensitive matches are recognized. Any other value, including null
            // or "Image", gives an empty string and leaves the choice to ProcessDesigner.
            if (fileType != null && fileType.Equals("image"))
            {
                actionType = DesignerAction.ImageLoad.ToString();
            }
            else if (fileType != null && fileType.Equals("database"))
            {
                actionType = DesignerAction.DBUpload.ToString();
            }
            else if (fileType != null && fileType.Equals("report"))
            {
                actionType = DesignerAction.ReportLoad.ToString();
            }

            return actionType;
        }

        private object SaveReport(string reportPath, string reportData)
        {
            string errorMessage = string.Empty;
            var result = new HttpResponseMessage();
            try
            {
                // Serializes the posted designer JSON with the current SaveAction.
                Stream reportModel = ReportUtil.SerializeReport(this.DesignConfig, reportData, this.SaveAction, out errorMessage);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // On a reported error, the error text is sent instead as error.txt, still with
                    // status 200. Only an exception gives status 500.
                    reportModel = new MemoryStream(Encoding.UTF8.GetBytes(errorMessage));
                    reportPath = "error.txt";
                }

                // The stream is rewound so StreamContent sends it from the start.
                reportModel.Position = 0;
                result.Content = new StreamContent(reportModel);
                result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                result.Content.Headers.ContentDisposition.FileName = reportPath;
                result.StatusCode = System.Net.HttpStatusCode.OK;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to download the content", exception, System.Reflection.MethodBase.GetCurrentMethod(), ErrorType.Error);
                result.StatusCode = System.Net.HttpStatusCode.InternalServerError;
            }

            return result;
        }

        private object GetReport(string fileName, out string errorMessage)
        {
            // Returns null when the stored item cannot be read. The errorMessage from GetItemData
            // then explains why.
            Stream reportData = ReportUtil.GetItemData(this.DesignConfig, fileName, out errorMessage);
            if (reportData != null)
            {
                return ReportUtil.DeSerializeReport(this.DesignConfig, reportData, this.SaveAction, out errorMessage);
            }

            return null;
        }

        private object SaveSharedDataSet(string datasetPath, string datasetData)
        {
            string errorMessage = string.Empty;
            var result = new HttpResponseMessage();
            try
            {
                // Same flow as SaveReport, but the shared dataset serializer takes no SaveAction.
                Stream datasetSchema = ReportUtil.SerializeSharedData(this.DesignConfig, datasetData, out errorMessage);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    datasetSchema = new MemoryStream(Encoding.UTF8.GetBytes(errorMessage));
                    datasetPath = "error.txt";
                }

                datasetSchema.Position = 0;
                result.Content = new StreamContent(datasetSchema);
                result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                result.Content.Headers.ContentDisposition.FileName = datasetPath;
                result.StatusCode = System.Net.HttpStatusCode.OK;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to download the content", exception, System.Reflection.MethodBase.GetCurrentMethod(), ErrorType.Error);
                result.StatusCode = System.Net.HttpStatusCode.InternalServerError;
            }

            return result;
        }

        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Reviewed.")]
        private object SaveItem(string ejId, string fileType)
        {
            // The file name is URL-decoded because it arrives in a header or form field. The form
            // field is used when the header is empty.
            string fileName = HttpUtility.UrlDecode(cacheHelper.GetHeaderValue("fileName"));
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = HttpUtility.UrlDecode(cacheHelper.GetFormValue("fileName"));
            }

            // The status carries the outcome: 415 UnsupportedMediaType when the name fails the
            // type check for fileType, 202 Accepted when SetItemData stores the file, and 500
            // otherwise. For example, fileType "image" with a failing name never reaches
            // SetItemData.
            HttpResponseMessage outResponse = new HttpResponseMessage()
            {
                StatusCode = ReportUtil.HasValidFileType(fileName, fileType) ? (ReportUtil.SetItemData(this.DesignConfig, this.HttpPostedFileInstance, fileName) ? HttpStatusCode.Accepted : HttpStatusCode.InternalServerError) : System.Net.HttpStatusCode.UnsupportedMediaType
            };

            return outResponse;
        }

        private object GetLocalizationFormat(string localeSettings)
        {
            try
            {
                // Resolves the culture named by the localeSettings header and returns it
                // serialized and normalized by ReportUtil. It returns null when no culture is
                // found or an exception is logged.
                LocaleHelper localeHelper = new LocaleHelper();
                LocalizationSettings currentCulture = localeHelper.GetCulture(localeSettings);
                if (currentCulture != null)
                {
                    return ReportUtil.NormalizeText(JsonConverter.SerializeObject(currentCulture));
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogError(this.DesignConfig.Logger, "Unable to retrieve the localization format", ex, System.Reflection.MethodBase.GetCurrentMethod(), ErrorType.Error);
            }

            return null;
        }
    }
}
