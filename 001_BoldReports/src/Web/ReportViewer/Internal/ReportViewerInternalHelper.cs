/*
 * Answers the requests of a report viewer over one report kept in the cache under the viewer's
 * token. ProcessReport reads the action from the request's JSON dictionary or its form values,
 * then does one of three things: it forwards the whole request to a remote report service, loads a
 * new report, or fetches the cached ReportViewerLayoutModel and hands it to ProcessAction. A
 * report is built from ReportViewerOptions that the host can change in OnInitReportOptions. Its
 * pages come from a PageModelFactory that GetPageModelFactory rebuilds only after the report was
 * evaluated again or when the view switches between normal and print. After most actions the
 * layout is written back to the cache. The finally block of ProcessReport detaches the subreport
 * handler, clears the static ReportHelper.layoutModel and enableSetByte, and disposes the helper.
 * The internal methods after the requests serve ReportHelper calls outside that action flow.
 */
namespace BoldReports.Web.ReportViewer.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Reflection;
    using System.Text;
    using System.Web;
    using BoldReports.Processing;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.Layout;
    using BoldReports.Serialization.JsonModels;
    using BoldReports.ServerProcessor;
    using BoldReports.Web.ReportViewer.Interaction;
    using BoldReports.Writer;
    using Newtonsoft.Json;
    using Syncfusion.Reports.EJ.Server;
    using Syncfusion.XlsIO;
    using ReportDocumentMapNode = BoldReports.RDL.Data.DocumentMapNode;
    using ReportParameter = BoldReports.Web.ReportParameter;

    /// <summary>
    /// The server side of a Report Viewer: answers its requests (the <c>reportAction</c> of the request, see the
    /// README's "Viewer service requests") over the report kept in the cache under the viewer's token.
    /// </summary>
    internal class ReportViewerInternalHelper
    {
        #region Fields

        /// <summary>
        /// Whether the report being answered limits its requests (its <see cref="ReportViewerModel.EnableRequestLimiting"/>).
        /// </summary>
        internal static bool enableRequestLimiting;

        /// <summary>
        /// Set while a request only reads the report, so the report is not written again to the storage.
        /// </summary>
        [ThreadStatic]
        internal static bool enableSetByte;

        /// <summary>
        /// Reads the request's form values, headers and tokens, and reads and writes the cache; the
        /// ApiController and JsonArray setters give it the same request this helper reads.
        /// </summary>
        internal ReportViewerCacheHelper cacheHelper = new ReportViewerCacheHelper();

        /// <summary>
        /// When true, ProcessReport hands the whole request to ForwardRequest before any token is
        /// read or the cache is touched.
        /// </summary>
        internal bool isIntermediateService;

        /// <summary>
        /// Dispose sets this to null together with httpHandler; no other member of this class reads
        /// it.
        /// </summary>
        internal CookieContainer cookieContainer;

        /// <summary>
        /// Dispose drops this reference but does not dispose it; httpClient is the one that gets
        /// disposed.
        /// </summary>
        internal HttpClientHandler httpHandler;

        /// <summary>
        /// Sends the forwarded request, so it must be set whenever isIntermediateService is true;
        /// Dispose disposes it and sets it to null.
        /// </summary>
        internal HttpClient httpClient;

        /// <summary>
        /// Backing field of ApiController; Dispose clears it directly, so the setter's reflection
        /// step does not run then.
        /// </summary>
        private IReportController apiController;

        /// <summary>
        /// Backing field of JsonArray; Dispose clears it and cacheHelper's copy separately.
        /// </summary>
        private Dictionary<string, object> jsonArray;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the controller of the request; without an HTTP context its request is read from it.
        /// </summary>
        internal IReportController ApiController
        {
            get
            {
                // Returns the stored controller without any further lookup.
                return this.apiController;
            }

            set
            {
                // Always stored, even when it is null.
                this.apiController = value;
                // Under ASP.NET the cache helper can use HttpContext; only without it is the
                // request pulled from the controller.
                if (value != null && HttpContext.Current == null)
                {
                    // Read by reflection from a public property named Request, so any controller
                    // type that exposes one works.
                    PropertyInfo property = value.GetType().GetProperty("Request");
                    if (property != null)
                    {
                        // The as cast leaves cacheHelper.Request null when the property holds
                        // something other than an HttpRequestMessage.
                        this.cacheHelper.Request = property.GetValue(value, null) as HttpRequestMessage;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the request of the client.
        /// </summary>
        internal Dictionary<string, object> JsonArray
        {
            get
            {
                // Returns the dictionary last set, or null after Dispose.
                return this.jsonArray;
            }

            set
            {
                // Stored in both places so GetValue and the cache helper's token lookups read the
                // same request.
                this.jsonArray = value;
                // Without this, the token reads inside cacheHelper would see the dictionary of a
                // previous request or none at all.
                this.cacheHelper.JsonArray = value;
            }
        }

        /// <summary>
        /// Gets or sets the report the request is answered over.
        /// </summary>
        internal ReportViewerLayoutModel LayoutModel { get; set; }

        /// <summary>
        /// Gets or sets the token of the viewer.
        /// </summary>
        internal string ReportViewerControlToken { get; set; }

        /// <summary>
        /// GetErrorAnswer logs to it, and CreateReportModel hands it to each new model's
        /// CommonProperties.
        /// </summary>
        internal IReportLogger ReportLogger { get; set; }

        /// <summary>
        /// Gets the execution information after each evaluation in EvaluateReport and after each
        /// export.
        /// </summary>
        internal IExecutionLogger ExecutionLogger { get; set; }

        /// <summary>
        /// Fallback used when the viewer model brings no ReportingServer of its own.
        /// </summary>
        internal ReportingServer ReportingServer { get; set; }

        /// <summary>
        /// Fallback SSRS server for CreateReportModel, and the second choice in GetReportServer.
        /// </summary>
        internal ReportServer ReportServer { get; set; }

        /// <summary>
        /// Sent as the serviceAuthorizationToken header of a forwarded request, and only when it is
        /// not empty.
        /// </summary>
        internal string ServiceAuthorizationToken { get; set; }

        /// <summary>
        /// Base address of ForwardRequest; trailing slashes are trimmed before PostReportAction is
        /// appended.
        /// </summary>
        internal string ReportServiceURL { get; set; }

        /// <summary>
        /// Used when the request carries no reportServerUrl and the viewer model has none.
        /// </summary>
        internal string ReportServerURL { get; set; }

        /// <summary>
        /// Copied into the CommonProperties of every model that CreateReportModel builds.
        /// </summary>
        internal Dictionary<string, FirewallSettings> FirewallSettings { get; set; }

        /// <summary>
        /// Used when the viewer model brings no FontSettings.
        /// </summary>
        internal FontSettings FontSettings { get; set; }

        #endregion

        #region Requests

        /// <summary>
        /// Answers the request of the viewer.
        /// </summary>
        /// <returns>The answer: an object the host serializes as JSON, or the file of an export.</returns>
        internal object ProcessReport()
        {
            // Any exception below is turned into an error answer, so callers get an object rather
            // than an exception; the finally block still runs.
            try
            {
                // Forwarding needs none of the local state, so it comes before the token and
                // action are read.
                if (this.isIntermediateService)
                {
                    return this.ForwardRequest();
                }

                ReportAction action;
                // An export request names its report by a download id, which then serves as the
                // viewer token for the rest of the request.
                if (this.cacheHelper.IsExportRequest())
                {
                    this.ReportViewerControlToken = this.cacheHelper.GetDownloadReportId();
                    action = ReportAction.Export;
                }
                else if (Enum.TryParse(this.GetValue("reportAction"), true, out action))
                {
                    // Enum.TryParse ignores case here, so "getpagemodel" selects GetPageModel. A
                    // numeric string parses to that number even when no member has it, and
                    // ProcessAction's default branch then throws. A missing reportAction makes
                    // TryParse fail and leads to the exception below.
                    this.ReportViewerControlToken = this.cacheHelper.GetReportViewerToken();
                }
                else
                {
                    // Thrown inside the try, so the client gets an RE0001 error answer rather than
                    // an HTTP failure.
                    throw BoldReports.RDL.Internal.ReportUtil.UpdateException(null, "RE0001", null, null, null, null, "Unknown reportAction \"" + this.GetValue("reportAction") + "\".");
                }

                // Only loading may run without a cached report, because it creates one.
                if (action == ReportAction.ReportLoad)
                {
                    // LoadReport writes the new layout to the cache itself.
                    return this.LoadReport();
                }

                // LayoutModel is still null in a fresh helper, so GetLayoutModel reads the cache
                // under the token set above.
                this.LayoutModel = this.GetLayoutModel();
                if (this.LayoutModel == null || this.LayoutModel.ReportModel == null)
                {
                    // Reached when the token is unknown or its cache entry expired.
                    throw BoldReports.RDL.Internal.ReportUtil.UpdateException(null, "RE0001", null, null, null, null, "No report is loaded for the viewer token \"" + this.ReportViewerControlToken + "\".");
                }
                // Returns the answer of the action and, except for ClearObjects, stores the
                // changed layout.
                return this.ProcessAction(action, this.LayoutModel);
            }
            catch (Exception ex)
            {
                // The error is logged (when it is not a ReportException) and answered as
                // {Exception: code, message, detail}.
                return this.GetErrorAnswer(ex);
            }
            finally
            {
                // The cached model outlives this helper, so the handler added in ProcessAction or
                // LoadReport is removed to leave it no delegate pointing here.
                if (this.LayoutModel != null && this.LayoutModel.ReportModel != null)
                {
                    // Removing a handler that was never added does nothing, so this also holds for
                    // the branches that failed early.
                    this.LayoutModel.ReportModel.SubreportProcessing -= this.OnSubreportProcessing;
                }
                // The static is shared across requests; clearing it keeps a later request from
                // reaching this report through it.
                ReportHelper.layoutModel = null;
                // The field is thread-static, so the next request handled on this thread starts
                // with it false.
                enableSetByte = false;
                // Clears the request, the controller and the layout, so the helper holds none of
                // them after this request.
                this.Dispose();
            }
        }

        /// <summary>
        /// Runs over a layout whose ReportModel is known to be non-null; each case builds the
        /// answer and breaks out to store the layout.
        /// </summary>
        private object ProcessAction(ReportAction action, ReportViewerLayoutModel layout)
        {
            ReportModel model = layout.ReportModel;
            // Published through the static so code outside this helper (GetReportServer,
            // GetParametersInfo) can reach the report while the action runs.
            ReportHelper.layoutModel = layout;
            // A plain static, shared by every thread, and set again from the report of each
            // request.
            enableRequestLimiting = layout.ReportViewerOptions.ReportModel.EnableRequestLimiting;
            // Paired with the removal in ProcessReport's finally block; it lets subreports met
            // during evaluation reach the host.
            model.SubreportProcessing += this.OnSubreportProcessing;
            object answer;
            switch (action)
            {
                case ReportAction.UpdateParameters:
                    // The client sends the changed parameter as JSON with its name, values and
                    // labels.
                    UpdateParameter update = JSONSerializer.GetUpdateParameter(this.GetValue("updateParameter"));
                    // Matched by exact, case-sensitive name among the evaluated parameters.
                    ReportParameterInfo parameter = update != null && model.ParameterModel != null && model.ParameterModel.ParametersExpVal != null
                        ? model.ParameterModel.ParametersExpVal.FirstOrDefault(item => item.Name == update.Name) : null;
                    if (parameter == null)
                    {
                        // Also thrown when the JSON could not be read; the name is then shown as
                        // empty.
                        throw BoldReports.RDL.Internal.ReportUtil.UpdateException(model.CommonProperties, "RE0013", null, null, null, null, "The report has no parameter \"" + (update != null ? update.Name : null) + "\".");
                    }
                    // Missing values are taken as an empty list, which clears the parameter.
                    List<string> values = update.Values ?? new List<string>();
                    // Labels are used only when there is one per value; for values ["1","2"] with
                    // labels ["One"], the values serve as their own labels. The result lists the
                    // names of the parameters that were updated.
                    List<string> updated = model.ParameterModel.UpdateParameterValues(parameter, values, update.Labels != null && update.Labels.Count == values.Count ? update.Labels : values);
                    // Forces GetPageModelFactory to evaluate the report again before the next page
                    // is given.
                    model.IsEvaluatedReport = false;
                    ReportParameterInfoCollection parameters = model.GetParameters();
                    // Only the parameters whose names are in the updated list are sent back, so
                    // the client refreshes just those.
                    answer = new { Parameters = GetClientParameters(parameters != null ? parameters.Where(item => updated.Contains(item.Name)) : null) };
                    break;
                case ReportAction.SetDataSourceCredentials:
                    // Credentials reach the model before the answer is built, so the data sources
                    // they satisfy drop out of it.
                    this.SetDataSourceCredentials(model);
                    // The data sets must be read again with the new credentials.
                    model.IsEvaluatedReport = false;
                    // Parameters stay null while a parameter data set still waits on a data source
                    // without credentials.
                    answer = new { DataSources = GetClientDataSources(layout), Parameters = GetLoadParameters(layout) };
                    break;
                case ReportAction.GetPageModel:
                    // A page request can carry parameter values, and they are set before the page
                    // is laid out.
                    this.SetRequestParameters(model);
                    answer = this.GetPageAnswer(layout);
                    break;
                case ReportAction.Sorting:
                    // Sort returns false when the text box has no interactive sort; this also
                    // happens when sortModel is empty or cannot be read.
                    if (!ReportInteraction.Sort(model, JSONSerializer.GetSortingModel(this.GetValue("sortModel"))))
                    {
                        throw BoldReports.RDL.Internal.ReportUtil.UpdateException(model.CommonProperties, "RE0001", null, null, null, null, "The report has no interactive sort \"" + this.GetValue("sortModel") + "\".");
                    }
                    // A sort needs the data evaluated again; the toggles are kept so that expanded
                    // groups stay expanded after the sort.
                    this.EvaluateReport(layout, true);
                    answer = this.GetPageAnswer(layout);
                    break;
                case ReportAction.DrillDown:
                    // Toggle only flips the hidden state of items, so the data is not evaluated
                    // again.
                    if (!ReportInteraction.Toggle(model, JSONSerializer.GetDrillDownClientModel(this.GetValue("drillDownModel"))))
                    {
                        throw BoldReports.RDL.Internal.ReportUtil.UpdateException(model.CommonProperties, "RE0001", null, null, null, null, "The report has no toggle \"" + this.GetValue("drillDownModel") + "\".");
                    }
                    // Drops the layout so the next GetPageModelFactory call lays the pages out
                    // again with the new visibility.
                    layout.PageModelFactory = null;
                    answer = this.GetPageAnswer(layout);
                    break;
                case ReportAction.Bookmark:
                    // Bookmark, both document map actions and Export only read the report, so the
                    // storage write is skipped for them.
                    enableSetByte = true;
                    // The layout sets the page of each bookmark and map node; it uses the
                    // request's view, so the page numbers match what the client shows.
                    this.GetPageModelFactory(layout, this.IsPrint());
                    NavigateInfo bookmark = ReportInteraction.GetBookmark(model, this.GetValue("bookmarkId"));
                    if (bookmark == null)
                    {
                        // RE0205 carries the bookmark id as its detail.
                        throw BoldReports.RDL.Internal.ReportUtil.UpdateException(model.CommonProperties, "RE0205", null, null, null, null, this.GetValue("bookmarkId"));
                    }
                    answer = new { NavigateInfo = bookmark };
                    break;
                case ReportAction.DocumentMapNodes:
                    enableSetByte = true;
                    this.GetPageModelFactory(layout, this.IsPrint());
                    // Node ids are index paths; the first child of the second root node is "1_0".
                    answer = new { DocumentMapNodes = ReportInteraction.GetDocumentMap(model) };
                    break;
                case ReportAction.DocumentMap:
                    enableSetByte = true;
                    this.GetPageModelFactory(layout, this.IsPrint());
                    // The id is walked part by part from the root; an unknown part or a node
                    // without a page gives null.
                    NavigateInfo node = ReportInteraction.GetDocumentMapNode(model, this.GetValue("documentMapNodeId"));
                    if (node == null)
                    {
                        throw BoldReports.RDL.Internal.ReportUtil.UpdateException(model.CommonProperties, "RE0204", null, null, null, null, this.GetValue("documentMapNodeId"));
                    }
                    answer = new { NavigateInfo = node };
                    break;
                case ReportAction.PageSetup:
                    // Replaces any earlier page setup; GetPageModelFactory applies it only to the
                    // print layout, while Export applies it always.
                    layout.PageSetup = JSONSerializer.GetpageSetup(this.GetValue("pageSetup"));
                    // The print pages must be laid out again for the new paper size and margins.
                    layout.PageModelFactory = null;
                    answer = this.GetPageAnswer(layout);
                    break;
                case ReportAction.Export:
                    enableSetByte = true;
                    // Without exportOptions, Export uses only the options of the viewer model.
                    ExportSetupOptions options = string.IsNullOrEmpty(this.GetValue("exportOptions")) ? null : JSONSerializer.Deserialize<ExportSetupOptions>(this.GetValue("exportOptions"));
                    // The exportType name selects the WriterFormat; an unknown name throws RE0102.
                    ReportExportInfo export = this.Export(layout, this.GetValue("exportType"), options, this.GetValue("fileName"));
                    // The memory stream goes to StreamContent, which disposes it together with the
                    // response content.
                    HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StreamContent(export.Stream) };
                    response.Content.Headers.ContentType = new MediaTypeHeaderValue(export.MimeType);
                    // The attachment disposition makes the browser save the file under the
                    // export's name.
                    response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = export.FileName };
                    answer = response;
                    break;
                case ReportAction.Print:
                    // Lays out and returns every page of the print layout in one answer.
                    answer = new { PrintModel = this.GetPrintInfo(layout) };
                    break;
                case ReportAction.ClearObjects:
                    // In Cache mode the report stays cached; in every other mode, or without cache
                    // settings, its resources are released.
                    if (layout.ReportViewerOptions.ReportModel.CacheSettings == null || layout.ReportViewerOptions.ReportModel.CacheSettings.ReportCachingMode != ReportCachingMode.Cache)
                    {
                        model.SubreportProcessing -= this.OnSubreportProcessing;
                        this.cacheHelper.DisposeResources(this.ReportViewerControlToken);
                        // Cleared so the finally block of ProcessReport does not touch the
                        // released report.
                        this.LayoutModel = null;
                    }
                    // Returns at once, skipping SetCacheValue, so the released report is not
                    // stored again.
                    return new { Status = true };
                default:
                    // ReportLoad is handled before this method, so it, like any undefined number,
                    // lands here.
                    throw BoldReports.RDL.Internal.ReportUtil.UpdateException(model.CommonProperties, "RE0001", null, null, null, null, "Unknown reportAction \"" + action + "\".");
            }
            // Evaluation results, toggles, page setup and the page factory all live on the layout,
            // so the changed layout is stored after every action that reaches here.
            this.SetCacheValue(layout);
            return answer;
        }

        /// <summary>
        /// Loads the report the request names, in place of one the viewer's token held: a report kept under the
        /// request's reportCacheID, or else the report of the options the request and the host's OnInitReportOptions
        /// give (a stream, a report definition, a path under the application's folder or a server report); then the
        /// host's OnReportLoaded runs and the request's parameters and data source credentials are set.
        /// </summary>
        private object LoadReport()
        {
            // A reportCacheID in the request names a report that ProcessReport(model, id)
            // processed earlier.
            string cacheId = this.cacheHelper.GetReportCacheToken();
            // The as cast gives null when the id is unknown, so loading goes on as for a new
            // report.
            ReportViewerLayoutModel cached = string.IsNullOrEmpty(cacheId) ? null : this.cacheHelper.GetCacheValue(cacheId, StorageContentType.ProcessedData) as ReportViewerLayoutModel;
            if (cached != null)
            {
                // The viewer takes the cache id as its token, so its later requests work on the
                // shared cached report; nothing is stored again here.
                this.ReportViewerControlToken = cacheId;
                this.LayoutModel = cached;
                return this.GetLoadAnswer(cached);
            }

            // The report the token held is dropped before a new one is built under the same token.
            if (this.cacheHelper.GetCacheValue(this.ReportViewerControlToken, StorageContentType.ProcessedData) != null)
            {
                this.cacheHelper.RemoveCacheValue(this.ReportViewerControlToken);
            }

            // Filled from the request first; the host can change or replace any of it in
            // OnInitReportOptions.
            ReportViewerModel viewerModel = new ReportViewerModel();
            viewerModel.ReportPath = this.GetValue("reportPath");
            // The request's URL wins over the configured ReportServerURL.
            viewerModel.ReportServerUrl = this.GetValue("reportServerUrl") ?? this.ReportServerURL;
            viewerModel.ReportingServer = this.ReportingServer;
            viewerModel.ReportServer = this.ReportServer;
            viewerModel.FontSettings = this.FontSettings;
            ProcessingMode processingMode;
            // Parsed ignoring case; a missing or unknown name leaves the default processing mode.
            if (Enum.TryParse(this.GetValue("processingMode"), true, out processingMode))
            {
                viewerModel.ProcessingMode = processingMode;
            }
            bool virtualEvaluation;
            // Only "true" or "false" (in any case) change the default.
            if (bool.TryParse(this.GetValue("enableVirtualEvaluation"), out virtualEvaluation))
            {
                viewerModel.EnableVirtualEvaluation = virtualEvaluation;
            }
            object definition;
            // The dictionary can hold a ReportDefinition object under reportJSON; it is then
            // previewed as a designer report.
            if (this.JsonArray != null && this.JsonArray.TryGetValue("reportJSON", out definition))
            {
                // The as cast gives null for any other value, and the preview flag then stays
                // false.
                viewerModel.ReportDefinition = definition as ReportDefinition;
                viewerModel.IsDesignerPreview = viewerModel.ReportDefinition != null;
            }

            // CacheId keeps the report cache id (possibly empty) with the options.
            ReportViewerOptions options = new ReportViewerOptions() { ReportModel = viewerModel, ControlId = this.GetValue("controlId"), CacheId = cacheId };
            string locale = this.GetValue("locale");
            if (!string.IsNullOrEmpty(locale))
            {
                // An unknown name throws CultureNotFoundException, which ProcessReport turns into
                // an error answer.
                options.Culture = new CultureInfo(locale);
                options.ReportLangauge = locale;
            }

            ReportViewerLayoutModel layout = new ReportViewerLayoutModel() { ReportViewerControlToken = this.ReportViewerControlToken, ReportViewerOptions = options };
            // Set before the host runs, so OnInitReportOptions and OnSubreportProcessing can reach
            // the layout.
            this.LayoutModel = ReportHelper.layoutModel = layout;
            if (this.ApiController != null)
            {
                // The host can replace options.ReportModel, so it is read again below rather than
                // reused.
                this.ApiController.OnInitReportOptions(options);
            }
            viewerModel = options.ReportModel;
            // Taken after the host ran, so the host's setting counts.
            enableRequestLimiting = viewerModel.EnableRequestLimiting;

            // Built from the options as the host left them.
            ReportModel model = this.CreateReportModel(options);
            layout.ReportModel = model;
            // Added before the model loads, so the handler is in place for any subreport
            // processing from here on.
            model.SubreportProcessing += this.OnSubreportProcessing;
            if (viewerModel.Stream != null)
            {
                // A stream the host already read would otherwise be read from its end.
                if (viewerModel.Stream.CanSeek)
                {
                    viewerModel.Stream.Position = 0;
                }
                // A stream wins over a definition; with neither, the model processes the report
                // from its path or server.
                model.LoadReport(viewerModel.Stream);
            }
            else if (viewerModel.ReportDefinition != null)
            {
                model.LoadReport(viewerModel.ReportDefinition);
            }
            else
            {
                model.ProcessReport();
            }

            if (this.ApiController != null)
            {
                // Runs after loading and before the request's values are set, so request
                // parameters with the same names win over those the host set here.
                this.ApiController.OnReportLoaded(options);
            }
            // Copies the server report settings from the loaded model back into the viewer model.
            viewerModel.UpdateServerReportModel(model);
            this.SetRequestParameters(model);
            this.SetDataSourceCredentials(model);
            // Stored under the viewer token so the following requests find it.
            this.SetCacheValue(layout);
            return this.GetLoadAnswer(layout);
        }

        private object GetLoadAnswer(ReportViewerLayoutModel layout)
        {
            // The token is returned so the client can send it back with each later request.
            return new
            {
                reportViewerToken = this.ReportViewerControlToken,
                Parameters = GetLoadParameters(layout),
                DataSources = GetClientDataSources(layout),
                ExceptionDetails = GetExceptionDetails(layout.ReportModel)
            };
        }

        /// <summary>
        /// Gets the parameters of the report; none while a data set that a parameter takes its values from reads a data
        /// source that still needs credentials.
        /// </summary>
        private static List<ReportsParameter> GetLoadParameters(ReportViewerLayoutModel layout)
        {
            // Decides whether the client can be given parameters yet or must first ask for
            // credentials.
            ReportModel model = layout.ReportModel;
            // Names of the data sources that prompt for credentials and have none yet.
            List<string> waiting = GetClientDataSources(layout).Select(dataSource => dataSource.Name).ToList();
            // For example, data set Regions reads data source Sales, Sales prompts and has no
            // credentials, and Regions is a parameter data set: the answer then holds no
            // parameters until SetDataSourceCredentials supplies them.
            if (model.ReportDataSets != null && model.ReportDataSets.Any(dataSet => dataSet.Query != null && waiting.Contains(dataSet.Query.DataSourceName)
                && model.DataSetDetails.Any(info => info.Name == dataSet.Name && info.IsParamaterDataSet)))
            {
                // Null, not an empty list, so the client can tell waiting apart from a report
                // without parameters.
                return null;
            }
            // Gives an empty list when the model returns no parameters.
            return GetClientParameters(model.GetParameters());
        }

        /// <summary>
        /// Gets the page the request names (pageIndex, from 1; isPrint for the print layout) as JSON.
        /// </summary>
        private object GetPageAnswer(ReportViewerLayoutModel layout)
        {
            // Pages are counted from 1.
            int pageNumber;
            bool isPrint = this.IsPrint();
            // A missing or non-numeric pageIndex gives page 1.
            if (!int.TryParse(this.GetValue("pageIndex"), NumberStyles.Integer, CultureInfo.InvariantCulture, out pageNumber))
            {
                pageNumber = 1;
            }
            // Evaluates the report and lays it out first when needed.
            PageModelFactory factory = this.GetPageModelFactory(layout, isPrint);
            // The total is counted in the same view as the page that is returned.
            int totalPages = factory.GetOverallTotalPages(GetViewMode(isPrint));
            return new
            {
                reportViewerToken = this.ReportViewerControlToken,
                TotalPages = totalPages,
                PageModel = this.GetPageModel(layout, pageNumber, isPrint),
                ExceptionDetails = GetExceptionDetails(layout.ReportModel)
            };
        }

        /// <summary>
        /// Gives the print size of the pages and the model of every print page, for printing in one
        /// request.
        /// </summary>
        private ReportPrintInfo GetPrintInfo(ReportViewerLayoutModel layout)
        {
            // Each GetPageModel call below reuses this factory, because the view stays print.
            PageModelFactory factory = this.GetPageModelFactory(layout, true);
            ReportPrintInfo printInfo = new ReportPrintInfo() { PageWidth = factory.PageWidth, PageHeight = factory.PageHeight, Pages = new List<object>() };
            int totalPages = factory.GetOverallTotalPages(ReportItemViewMode.Print);
            // With 3 print pages, pages 1, 2 and 3 are added in order; with 0 pages the list stays
            // empty.
            for (int pageNumber = 1; pageNumber <= totalPages; pageNumber++)
            {
                printInfo.Pages.Add(this.GetPageModel(layout, pageNumber, true));
            }
            return printInfo;
        }

        #endregion

        #region Report processing

        /// <summary>
        /// The viewer model's values win, and the helper's settings fill in server, URL and fonts
        /// where it has none.
        /// </summary>
        private ReportModel CreateReportModel(ReportViewerOptions options)
        {
            ReportViewerModel viewerModel = options.ReportModel;
            ReportModel model = new ReportModel();
            model.ReportPath = GetReportPath(viewerModel);
            model.ReportServerUrl = viewerModel.ReportServerUrl ?? this.ReportServerURL;
            model.ReportingServer = viewerModel.ReportingServer ?? this.ReportingServer;
            model.ReportServer = viewerModel.ReportServer ?? this.ReportServer;
            model.ReportServerCredential = viewerModel.ReportServerCredential;
            model.ReportServerFormsCredential = viewerModel.ReportServerFormsCredential;
            model.PreAuthenticate = viewerModel.ReportServerPreAuthentication;
            model.EnableVirtualEvaluation = viewerModel.EnableVirtualEvaluation;
            model.DisablePageSplitting = viewerModel.DisablePageSplitting;
            model.RoundLayoutMeasures = viewerModel.RoundLayoutMeasures;
            model.PerformanceSetting = viewerModel.PerformanceSetting;
            model.IsDesignerPreview = viewerModel.IsDesignerPreview;
            model.UserProfile = viewerModel.UserProfile;
            model.FontSettings = viewerModel.FontSettings ?? this.FontSettings;
            model.PDFOptions = viewerModel.PDFOptions;
            model.CustomFontsLocation = viewerModel.CustomFontsLocation;
            // Tells the model whether the cache helper has storage settings.
            model.IsStorageSettings = this.cacheHelper.StorageSettings != null;
            // The model logs to the same logger as this helper and uses the helper's firewall
            // settings.
            model.CommonProperties.Logger = this.ReportLogger;
            model.CommonProperties.FirewallSettings = this.FirewallSettings;
            // The model's own assemblies and data sources stay unless the viewer model brings
            // some.
            if (viewerModel.Assemblies.Count > 0)
            {
                model.Assemblies = viewerModel.Assemblies;
            }
            if (viewerModel.DataSources != null && viewerModel.DataSources.Count > 0)
            {
                model.DataSources = viewerModel.DataSources;
            }
            // Both the formatting culture and the UI culture follow the requested locale.
            if (options.Culture != null)
            {
                model.Culture = options.Culture;
                model.UICulture = options.Culture;
            }
            return model;
        }

        /// <summary>
        /// Gets the path of a local report: a relative path names a file under the application's folder.
        /// </summary>
        private static string GetReportPath(ReportViewerModel viewerModel)
        {
            // Empty paths, paths with invalid characters (which Path.Combine would reject) and
            // rooted paths are returned unchanged.
            string path = viewerModel.ReportPath;
            if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || Path.IsPathRooted(path))
            {
                return path;
            }
            // The base folder is HttpRuntime.AppDomainAppPath under ASP.NET, or else the
            // application domain's base directory.
            string localPath = Path.Combine(HttpContext.Current != null ? HttpRuntime.AppDomainAppPath : AppDomain.CurrentDomain.BaseDirectory, path);
            // "Reports/sales.rdl" becomes the file under the base folder when it exists; otherwise
            // the path is kept as given, for example to name a server report.
            return File.Exists(localPath) ? localPath : path;
        }

        private void SetRequestParameters(ReportModel model)
        {
            // The parameters come from the request's JSON; a missing or empty list leaves the
            // current values.
            List<ReportParameter> parameters = JSONSerializer.GetReportParameter(this.GetValue("parameters"));
            if (parameters != null && parameters.Count > 0)
            {
                model.SetParameters(parameters);
            }
        }

        private void SetDataSourceCredentials(ReportModel model)
        {
            // The client's UserName becomes the UserId of the credentials handed to the model.
            List<DataSource> dataSources = JSONSerializer.GetDataSource(this.GetValue("dataSourceCredentials"));
            if (dataSources != null && dataSources.Count > 0)
            {
                // Credentials are matched to data sources by name.
                model.SetDataSourceCredentials(dataSources.Select(dataSource => new DataSourceCredentials() { Name = dataSource.Name, UserId = dataSource.UserName, Password = dataSource.Password }).ToList());
            }
        }

        /// <summary>
        /// Evaluates the report again: its data, its item models and their sizes; the interactive sorts stay, and the
        /// toggles the user turned over stay so when asked.
        /// </summary>
        private void EvaluateReport(ReportViewerLayoutModel layout, bool keepToggles = false)
        {
            // Called lazily by GetPageModelFactory and Export, and directly after a sort.
            ReportModel model = layout.ReportModel;
            // The states are read by toggle key before the toggles are cleared, since evaluation
            // builds them anew.
            Dictionary<string, bool> toggleStates = keepToggles ? model.ToggleItemsModel.ToDictionary(toggle => toggle.Key, toggle => toggle.Value.State) : null;
            // These collections are filled again by evaluation, so old entries are dropped first.
            model.ExceptionDetails.Clear();
            model.ToggleItemsModel.Clear();
            model.ToggleItemsCollection.Clear();
            model.BookmarkInfos.Clear();
            model.EditableItemModel.Clear();
            // A fresh root, so the document map holds only the nodes of this evaluation.
            model.DocumentMapNode = new ReportDocumentMapNode();
            // The viewer renders as RPL; Export sets this back after using another format.
            model.SetRenderFormat("RPL");
            // Initialize, evaluate, then size: the item models must exist before their sizes are
            // set.
            model.InitilizeReport();
            model.Evaluate();
            model.UpdateSize();
            // The old pages no longer match the new item models.
            layout.PageModelFactory = null;
            ReportToggleInfo toggleInfo;
            // A toggle whose key still exists but whose state differs is flipped once, which
            // brings back the saved state; for example saved true and now false gives one Toggle
            // call. Keys the new evaluation does not produce are dropped.
            foreach (KeyValuePair<string, bool> toggleState in toggleStates ?? new Dictionary<string, bool>())
            {
                if (model.ToggleItemsModel.TryGetValue(toggleState.Key, out toggleInfo) && toggleInfo.State != toggleState.Value)
                {
                    ReportInteraction.Toggle(model, new DrillDownClientModel() { ToggleName = toggleState.Key });
                }
            }
            // Logged only when a logger is set and the model records execution information.
            if (this.ExecutionLogger != null && model.ExecutionInfo != null)
            {
                model.ProcessEndTime = DateTime.Now;
                model.ExecutionInfo.Format = "RPL";
                // Sets the execution log on the model before it is handed to the logger and reset
                // again.
                model.SetExecutionLog();
                this.ExecutionLogger.UpdateExecutionLog(model.ExecutionInfo);
                model.ResetExecutionLog();
            }
        }

        /// <summary>
        /// Gets the pages of the report for the interactive view or for print, evaluating the report and laying it out
        /// first where needed; the pages of the bookmarks and document map nodes are set from the layout.
        /// </summary>
        private PageModelFactory GetPageModelFactory(ReportViewerLayoutModel layout, bool isPrint)
        {
            // Keeps one laid-out factory per layout, built for either the normal or the print
            // view.
            ReportModel model = layout.ReportModel;
            // The report is evaluated only when something marked it as not evaluated.
            if (!model.IsEvaluatedReport)
            {
                this.EvaluateReport(layout);
            }
            // Switching between the normal and the print view rebuilds the factory each time,
            // because only one is kept.
            if (layout.PageModelFactory == null || layout.IsPrintLayout != isPrint)
            {
                if (layout.PageModelFactory != null)
                {
                    // The old factory is disposed before it is replaced.
                    layout.PageModelFactory.Dispose();
                }
                PageModelFactory factory = new PageModelFactory(model);
                PageSetup pageSetup = layout.PageSetup;
                // Page setup applies to the print view only; a paper size of zero or less keeps
                // the report's size, while the margins are taken as given.
                if (isPrint && pageSetup != null)
                {
                    factory.PageWidth = pageSetup.PaperWidth > 0 ? pageSetup.PaperWidth : factory.PageWidth;
                    factory.PageHeight = pageSetup.PaperHeight > 0 ? pageSetup.PaperHeight : factory.PageHeight;
                    factory.Margin = new LayoutThicknessInfo(pageSetup.MarginLeft, pageSetup.MarginTop, pageSetup.MarginRight, pageSetup.MarginBottom);
                }
                // The model gets the new factory before its pages are laid out.
                model.PageModelFactory = factory;
                if (isPrint)
                {
                    factory.UpdatePrintPageLayout();
                }
                else
                {
                    factory.UpdatePageLayout();
                }
                // Pages are keyed by index from 0; the print and normal layouts keep separate
                // dictionaries.
                Dictionary<int, ReportPageInfo> pages = isPrint ? factory.PrintLayoutPageDictionary : factory.PageDictionary;
                if (pages != null)
                {
                    // Walked in page order, so each item records its pages from first to last.
                    foreach (KeyValuePair<int, ReportPageInfo> page in pages.OrderBy(item => item.Key))
                    {
                        if (page.Value != null && page.Value.ReportModelCollection != null)
                        {
                            foreach (ReportItemModeler item in page.Value.ReportModelCollection.OfType<ReportItemModeler>())
                            {
                                // Records the page of the item's bookmarks and document map nodes,
                                // which GetBookmark and GetDocumentMapNode read.
                                item.UpdateReportNavigationInfo(page.Key, GetViewMode(isPrint));
                            }
                        }
                    }
                }
                // Stored with its view so the next call can tell whether it fits.
                layout.PageModelFactory = factory;
                layout.IsPrintLayout = isPrint;
            }
            return layout.PageModelFactory;
        }

        private static ReportItemViewMode GetViewMode(bool isPrint)
        {
            // Print for the print layout, Normal otherwise.
            return isPrint ? ReportItemViewMode.Print : ReportItemViewMode.Normal;
        }

        /// <summary>
        /// Gets a page as JSON: its size, margins and the JSON models of the items of its page header, body and page footer.
        /// </summary>
        private object GetPageModel(ReportViewerLayoutModel layout, int pageNumber, bool isPrint)
        {
            // Builds the JSON of one page from the factory's page dictionary plus the header and
            // footer.
            ReportModel model = layout.ReportModel;
            PageModelFactory factory = this.GetPageModelFactory(layout, isPrint);
            ReportItemViewMode viewMode = GetViewMode(isPrint);
            int totalPages = factory.GetOverallTotalPages(viewMode);
            // Math.Max lets page 1 through even when there are no pages: with a total of 0, page 1
            // is allowed and page 2 throws RE0019.
            if (pageNumber < 1 || pageNumber > Math.Max(totalPages, 1))
            {
                throw BoldReports.RDL.Internal.ReportUtil.UpdateException(model.CommonProperties, "RE0019", null, null, null, null, "Page " + pageNumber + " of " + totalPages + ".");
            }

            Dictionary<int, ReportPageInfo> pages = isPrint ? factory.PrintLayoutPageDictionary : factory.PageDictionary;
            // A multi-column print report keeps one dictionary entry per column, and one printed
            // page shows all of its columns.
            int columns = isPrint && factory.IsMultiColumnReport ? factory.Columns : 1;
            // With 2 columns, page 3 reads keys 4 and 5.
            int pageKey = (pageNumber - 1) * columns;
            // One handler serves the images of every item on this page.
            ResourceHandler handler = new ResourceHandler(layout);
            bool embedImageData = layout.ReportViewerOptions.ReportModel.EmbedImageData;
            List<ReportItemBaseModel> bodyItems = new List<ReportItemBaseModel>();
            ReportPageInfo firstPage = null;
            for (int column = 0; column < columns; column++)
            {
                ReportPageInfo page;
                // A key missing from the dictionary is skipped.
                if (pages != null && pages.TryGetValue(pageKey + column, out page) && page != null && page.ReportModelCollection != null)
                {
                    // The first column found gives the page its size in the normal view.
                    firstPage = firstPage ?? page;
                    // Only the top-level items of this page are emitted; an item whose container
                    // is on the same page comes out through its container's model.
                    foreach (IReportItemModeler item in page.ReportModelCollection.Where(item => item.ContainerModel == null || !page.ReportModelCollection.Contains(item.ContainerModel)).ToList())
                    {
                        // The key of the item's own column is passed on, so page-split items
                        // render their part for that column.
                        bodyItems.Add(GetItemModel(item, isPrint, pageKey + column, handler, embedImageData, false, pageNumber, totalPages));
                    }
                }
            }

            // In the normal view, the size comes from the page itself; margins are sent only for
            // print.
            return new
            {
                PageNumber = pageNumber,
                TotalPages = totalPages,
                IsPrintLayout = isPrint,
                PageWidth = isPrint || firstPage == null ? factory.PageWidth : firstPage.Width,
                PageHeight = isPrint || firstPage == null ? factory.PageHeight : firstPage.Height,
                Margin = isPrint ? factory.Margin : null,
                HeaderHeight = factory.HeaderHeight,
                FooterHeight = factory.FooterHeight,
                BackgroundColor = model.BodyBehaviour != null ? model.BodyBehaviour.BackgroudColor : null,
                HeaderItems = this.GetSectionModel(layout, factory, true, pageKey, pageNumber, totalPages, isPrint, handler, embedImageData),
                BodyItems = bodyItems,
                FooterItems = this.GetSectionModel(layout, factory, false, pageKey, pageNumber, totalPages, isPrint, handler, embedImageData)
            };
        }

        /// <summary>
        /// Gives the header or footer items of one page, or null when there are none.
        /// </summary>
        private List<ReportItemBaseModel> GetSectionModel(ReportViewerLayoutModel layout, PageModelFactory factory, bool isHeader, int pageKey, int pageNumber, int totalPages, bool isPrint, ResourceHandler handler, bool embedImageData)
        {
            ReportModel model = layout.ReportModel;
            ReportModelContentCollection items = isHeader ? model.HeaderReportItemModels : model.FooterReportItemModels;
            // Also null when the model reports that this section is not shown on this page.
            if (items == null || items.Count == 0 || !model.HasHeaderFooter(pageNumber, totalPages, isHeader))
            {
                return null;
            }
            // The header or footer is laid out again for this page, since its content can differ
            // from page to page.
            factory.UpdateHeaderFooterLayout(pageKey, isHeader, GetViewMode(isPrint));
            // The collection is read again after the layout instead of reusing the reference taken
            // before it.
            items = isHeader ? model.HeaderReportItemModels : model.FooterReportItemModels;
            // Only the items without a container are emitted; nested items come out through them.
            return items.Where(item => item.ContainerModel == null).Select(item => GetItemModel(item, isPrint, pageKey, handler, embedImageData, true, pageNumber, totalPages)).ToList();
        }

        /// <summary>
        /// Picks the JSON model for an item by its model type; every model is built for the client
        /// and shares the page's resource handler, except the line, which gets none.
        /// </summary>
        private static ReportItemBaseModel GetItemModel(IReportItemModeler item, bool isPrint, int pageKey, ResourceHandler handler, bool embedImageData, bool isHeaderFooter, int pageNumber, int totalPages)
        {
            switch (item.ModelType)
            {
                case ModelType.TextBoxModel:
                    // Text boxes also get the header/footer flag, the page number and the total
                    // pages.
                    TextBoxJsonModel textBox = new TextBoxJsonModel() { IsClient = true, EmbedImageData = embedImageData, ResourceHandler = handler };
                    textBox.IsHeaderFooter = isHeaderFooter;
                    textBox.Pagenumber = pageNumber;
                    textBox.TotalPages = totalPages;
                    return textBox.GetModel(item, isPrint, pageKey);
                case ModelType.ImageModel:
                    return new ImageJsonModel() { IsClient = true, EmbedImageData = embedImageData, ResourceHandler = handler }.GetModel(item, isPrint);
                case ModelType.LineModel:
                    return new LineJsonModel() { IsClient = true, EmbedImageData = embedImageData }.GetModel(item, isPrint);
                case ModelType.CustomReportItemModel:
                    return new CustomReportItemJsonModel() { IsClient = true, EmbedImageData = embedImageData, ResourceHandler = handler }.GetModel(item, isPrint);
                case ModelType.RectangleModel:
                // Subreports are rendered with the rectangle model.
                case ModelType.SubReportModel:
                    RectangleJsonModel rectangle = new RectangleJsonModel() { IsClient = true, EmbedImageData = embedImageData, ResourceHandler = handler, IsPrintMode = isPrint, CurrentPage = pageKey };
                    // The page index is looked up in the print view or the web view.
                    rectangle.PageIndex = item.GetPage(pageKey, isPrint ? ReportItemViewMode.Print : ReportItemViewMode.Web);
                    ReportItemBaseModel rectangleModel = rectangle.GetModel(item, isPrint, pageKey);
                    // Called only after the rectangle's model has been built.
                    rectangle.InnerReportItems(null);
                    return rectangleModel;
                case ModelType.TablixModel:
                    return new TablixJsonModel() { IsClient = true, EmbedImageData = embedImageData, ResourceHandler = handler }.GetModel(item, isPrint, pageKey, null);
                case ModelType.ChartModel:
                    return new ChartJsonModel() { IsClient = true, EmbedImageData = embedImageData, ResourceHandler = handler }.GetModel(item, isPrint);
                case ModelType.GaugeModel:
                    return new GaugeJsonModel() { IsClient = true, EmbedImageData = embedImageData, ResourceHandler = handler }.GetModel(item, isPrint);
                case ModelType.MapModel:
                    return new MapJsonModel() { IsClient = true, EmbedImageData = embedImageData, ResourceHandler = handler }.GetModel(item, isPrint);
                default:
                    // Any other model type gives null, and that null is added to the list as it
                    // is.
                    return null;
            }
        }

        /// <summary>
        /// Exports the report through <see cref="ReportWriter"/>, with the export options of the host and of the request;
        /// the charts, gauges and maps are drawn first by the browser the host's ExportResources name. The execution
        /// logger gets the export's execution information.
        /// </summary>
        private ReportExportInfo Export(ReportViewerLayoutModel layout, string formatName, ExportSetupOptions setupOptions, string fileName)
        {
            // Exports through ReportWriter into a memory stream that the caller owns; the report
            // is evaluated first if needed.
            WriterFormat format;
            ReportModel model = layout.ReportModel;
            // The format name is parsed ignoring case; an unknown name throws RE0102.
            if (!Enum.TryParse(formatName, true, out format))
            {
                throw BoldReports.RDL.Internal.ReportUtil.UpdateException(model.CommonProperties, "RE0102", null, null, null, null, "Unknown export format \"" + formatName + "\".");
            }
            if (!model.IsEvaluatedReport)
            {
                this.EvaluateReport(layout);
            }

            ReportViewerModel viewerModel = layout.ReportViewerOptions.ReportModel;
            // Not disposed here, because it is returned inside the ReportExportInfo.
            MemoryStream stream = new MemoryStream();
            // Collects writer errors, which only fail the export when nothing was written.
            List<string> errors = new List<string>();
            ReportWriter writer = new ReportWriter();
            try
            {
                writer.ReportModel = model;
                writer.DataSources = viewerModel.DataSources;
                writer.Assemblies = viewerModel.Assemblies;
                writer.ExportResources = viewerModel.ExportResources;
                // For each option group, the request's options win when present; otherwise the
                // viewer model's options are used.
                writer.ExportSettings = setupOptions != null && setupOptions.CommonOptions != null ? setupOptions.CommonOptions : viewerModel.ExportSettings;
                writer.WordOptions = setupOptions != null && setupOptions.WordOptions != null ? setupOptions.WordOptions : viewerModel.WordOptions;
                writer.ExcelOptions = setupOptions != null && setupOptions.ExcelOptions != null ? setupOptions.ExcelOptions : viewerModel.ExcelOptions;
                writer.PDFOptions = setupOptions != null && setupOptions.PDFOptions != null ? setupOptions.PDFOptions : viewerModel.PDFOptions;
                writer.PPTOptions = setupOptions != null && setupOptions.PPTOptions != null ? setupOptions.PPTOptions : viewerModel.PPTOptions;
                writer.CsvOptions = setupOptions != null && setupOptions.CsvOptions != null ? setupOptions.CsvOptions : viewerModel.CsvOptions;
                writer.HTMLOptions = setupOptions != null && setupOptions.HTMLOptions != null ? setupOptions.HTMLOptions : viewerModel.HTMLOptions;
                writer.FontSettings = model.FontSettings;
                writer.CustomFontsLocation = viewerModel.CustomFontsLocation;
                // Setup names that parse to an enum override the format types, creating the
                // options objects when neither side had one.
                if (setupOptions != null)
                {
                    WordFormatType wordFormat;
                    ExcelVersion excelVersion;
                    if (Enum.TryParse(setupOptions.WordFormat, true, out wordFormat))
                    {
                        writer.WordOptions = writer.WordOptions ?? new WordOptions();
                        writer.WordOptions.FormatType = wordFormat;
                    }
                    if (Enum.TryParse(setupOptions.ExcelVersion, true, out excelVersion))
                    {
                        writer.ExcelOptions = writer.ExcelOptions ?? new ExcelOptions();
                        writer.ExcelOptions.ExcelSaveType = excelVersion;
                    }
                    // A quality of zero or less leaves the image quality as it was; a fractional
                    // value is cut to its integer part.
                    if (setupOptions.ImageQuality > 0)
                    {
                        writer.ExportSettings = writer.ExportSettings ?? new ExportSettings();
                        writer.ExportSettings.ImageQuality = (int)setupOptions.ImageQuality;
                    }
                }
                // The page setup of the print view also sizes the export, with its values passed
                // as they are, zeros included.
                if (layout.PageSetup != null)
                {
                    writer.PageSettings = new PageSettings()
                    {
                        PageWidth = layout.PageSetup.PaperWidth,
                        PageHeight = layout.PageSetup.PaperHeight,
                        LeftMargin = layout.PageSetup.MarginLeft,
                        TopMargin = layout.PageSetup.MarginTop,
                        RightMargin = layout.PageSetup.MarginRight,
                        BottomMargin = layout.PageSetup.MarginBottom
                    };
                }
                ExportResources resources = viewerModel.ExportResources;
                // Charts, gauges and maps are turned into images beforehand only when the export
                // resources ask for a non-default browser or the other rendering flag.
                if (resources != null && (resources.BrowserType != ExportResources.BrowserTypes.Default || resources.UsePhantomJS))
                {
                    using (ExportComponentConverter converter = new ExportComponentConverter(resources, model))
                    {
                        // Uses the print layout, which replaces the current factory if it was
                        // built for the normal view.
                        writer.ExportImages = converter.GetExportImages(null, this.GetPageModelFactory(layout, true), writer.ExportSettings ?? new ExportSettings());
                    }
                }
                // Each writer error is recorded by its message.
                writer.ReportErrorOccurred += (sender, args) => errors.Add(args.Message);
                if (this.ExecutionLogger != null)
                {
                    writer.ExportCompleted += (sender, args) => this.ExecutionLogger.UpdateExecutionLog(args.ExecutionInfo);
                }
                // Writes the whole export into the memory stream.
                writer.Save(stream, format);
            }
            finally
            {
                // Runs whether Save succeeded or threw; the writer lets go of the cached model
                // before it is disposed.
                writer.ReportModel = null;
                writer.Dispose();
                // The export used its own layout, so the viewer's pages are laid out again on the
                // next request.
                layout.PageModelFactory = null;
                // The render format goes back to RPL so later viewer requests render as before the
                // export.
                model.SetRenderFormat("RPL");
                if (model.HasRenderFormat)
                {
                    model.EvaluateRenderFormat();
                }
            }

            // Errors fail the export only when nothing was written: two errors with 0 bytes throw
            // RE0102 with both messages on separate lines, while the same errors with output are
            // ignored.
            if (stream.Length == 0 && errors.Count > 0)
            {
                throw BoldReports.RDL.Internal.ReportUtil.UpdateException(model.CommonProperties, "RE0102", null, null, null, null, string.Join(Environment.NewLine, errors));
            }
            // Rewound so the stream is read from its start.
            stream.Position = 0;
            string extension = GetExtension(format, writer);
            // The name is the request's fileName, else the report's name, else "Report"; report
            // Sales exported as Excel 97-2003 becomes "Sales.xls".
            string name = !string.IsNullOrEmpty(fileName) ? fileName : (model.Globals != null && !string.IsNullOrEmpty(model.Globals.ReportName) ? model.Globals.ReportName : "Report");
            return new ReportExportInfo() { FileName = name + "." + extension, MimeType = GetMimeType(extension), Stream = stream };
        }

        /// <summary>
        /// The file extension follows the writer's final options, not only the format.
        /// </summary>
        private static string GetExtension(WriterFormat format, ReportWriter writer)
        {
            switch (format)
            {
                case WriterFormat.Word:
                    // Word gives "docx" unless another format type is set, in which case the
                    // type's name in lower case is used.
                    return writer.WordOptions == null || writer.WordOptions.FormatType == WordFormatType.Docx ? "docx" : writer.WordOptions.FormatType.ToString().ToLowerInvariant();
                case WriterFormat.Excel:
                    // Excel gives "xls" only for the 97-2003 save type.
                    return writer.ExcelOptions != null && writer.ExcelOptions.ExcelSaveType == ExcelVersion.Excel97to2003 ? "xls" : "xlsx";
                case WriterFormat.PPT:
                    return writer.PPTOptions != null && writer.PPTOptions.FormatType == PPTSaveType.PowerPoint97to2003 ? "ppt" : "pptx";
                default:
                    // Any other format gives its name in lower case.
                    return format.ToString().ToLowerInvariant();
            }
        }

        /// <summary>
        /// Maps a file extension to its content type.
        /// </summary>
        private static string GetMimeType(string extension)
        {
            switch (extension)
            {
                case "pdf":
                    return "application/pdf";
                case "docx":
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case "doc":
                    return "application/msword";
                case "rtf":
                    return "application/rtf";
                case "xlsx":
                    return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case "xls":
                    return "application/vnd.ms-excel";
                case "pptx":
                    return "application/vnd.openxmlformats-officedocument.presentationml.presentation";
                case "ppt":
                    return "application/vnd.ms-powerpoint";
                case "html":
                    return "text/html";
                case "csv":
                    return "text/csv";
                case "xml":
                    return "text/xml";
                default:
                    // Any extension not listed gets "text/plain".
                    return "text/plain";
            }
        }

        /// <summary>
        /// Gives the host the subreport of an RDLC report to set its data: OnInitReportOptions runs with the
        /// options' SubReportModel naming the subreport and holding its parameters.
        /// </summary>
        private void OnSubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            // Nothing is done when there is no host controller or no layout.
            if (this.ApiController == null || this.LayoutModel == null)
            {
                return;
            }
            ReportViewerOptions options = this.LayoutModel.ReportViewerOptions;
            // A fresh model that carries the subreport's path, data source names and parameters,
            // with an empty collection for the host to fill.
            options.SubReportModel = new SubReportModel() { ReportPath = e.ReportPath, DataSourceNames = e.DataSourceNames, Parameters = e.Parameters, DataSources = new ReportDataSourceCollection() };
            // The host is called again with the same options; a non-null SubReportModel tells it
            // this call is for a subreport.
            this.ApiController.OnInitReportOptions(options);
            if (e.DataSources != null && options.SubReportModel.DataSources != null)
            {
                // The data sources the host added reach the event.
                e.DataSources.AddRange(options.SubReportModel.DataSources);
            }
            options.SubReportModel.RemoveReferenceObject();
            // Cleared so later OnInitReportOptions calls see no subreport.
            options.SubReportModel = null;
        }

        #endregion

        #region Calls of ReportHelper

        /// <summary>
        /// Gets an image of a rendered page by its key (the token of the viewer comes before "_sf_"): as the image for
        /// a resource type other than "base64", else as its content type and data URL. A print image is given once.
        /// </summary>
        internal object GetResource(string key, string resourcetype, bool isPrint)
        {
            // For key "abc_sf_img1" the token is "abc"; a key that lacks "_sf_" or starts with it
            // finds no report.
            int index = key != null ? key.IndexOf("_sf_", StringComparison.Ordinal) : -1;
            ReportViewerLayoutModel layout = index > 0 ? this.cacheHelper.GetCacheValue(key.Substring(0, index), StorageContentType.ProcessedData) as ReportViewerLayoutModel : null;
            ImageResource resource;
            // An unknown report or image key gives an RE0206 error answer, not an exception.
            if (layout == null || layout.ImageDictonary == null || !layout.ImageDictonary.TryGetValue(key, out resource))
            {
                return this.GetErrorAnswer(BoldReports.RDL.Internal.ReportUtil.UpdateException(null, "RE0206", null, null, null, null, key));
            }

            // Stored bytes are used when present; otherwise the image is written out to get them.
            byte[] data = resource.Byte;
            if (data == null && resource.Image != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    resource.WriteTo(stream);
                    data = stream.ToArray();
                }
            }
            // A print image is removed and the report stored again, so a second request for it
            // fails.
            if (isPrint)
            {
                new ResourceHandler(layout).RemoveResource(key);
                this.cacheHelper.SetCacheValue(layout.ReportViewerControlToken, layout, layout.ReportViewerOptions.ReportModel.CacheSettings, StorageContentType.ProcessedData);
            }
            // Only the exact value "base64" gives the data URL form.
            if (resourcetype == "base64")
            {
                return new ReportResourceInfo() { ContentType = resource.ContentType, ResourceByte = "data:" + resource.ContentType + ";base64," + Convert.ToBase64String(data) };
            }
            // Any other resource type gives the raw bytes with their content type.
            HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(data) };
            response.Content.Headers.ContentType = new MediaTypeHeaderValue(resource.ContentType);
            return response;
        }

        /// <summary>
        /// Gets the parameters of the report with the values the request carries set.
        /// </summary>
        internal ReportParameterInfoCollection GetParameters()
        {
            // Uses the layout in hand or the one cached under the token.
            ReportViewerLayoutModel layout = this.GetLayoutModel();
            if (layout == null || layout.ReportModel == null)
            {
                return null;
            }
            // The request's values are set on the model in hand; nothing here stores it back to
            // the cache.
            this.SetRequestParameters(layout.ReportModel);
            return layout.ReportModel.GetParameters();
        }

        /// <summary>
        /// Gets the parameters of the report with the values set before.
        /// </summary>
        internal ReportParameterInfoCollection GetParametersWithValues()
        {
            ReportViewerLayoutModel layout = this.GetLayoutModel();
            // Null when no report is found.
            return layout != null && layout.ReportModel != null ? layout.ReportModel.GetParameters() : null;
        }

        /// <summary>
        /// Gets the data sources of the report: all of them, or only those whose credentials are asked for.
        /// </summary>
        internal List<BoldReports.Web.ReportViewer.DataSourceInfo> GetDataSources(bool includeAllSources)
        {
            ReportViewerLayoutModel layout = this.GetLayoutModel();
            if (layout == null || layout.ReportModel == null)
            {
                return null;
            }
            // A data source with a prompt is one whose credentials are asked for.
            return layout.ReportModel.GetDataSources()
                .Where(dataSource => includeAllSources || !string.IsNullOrEmpty(dataSource.Prompt))
                .Select(dataSource => new BoldReports.Web.ReportViewer.DataSourceInfo()
                {
                    DataSourceName = dataSource.DataSourceName,
                    SharedDataSourceName = dataSource.SharedDataSourceName,
                    DataProvider = dataSource.DataProvider,
                    ConnectString = dataSource.ConnectString,
                    IntegratedSecurity = dataSource.IntegratedSecurity,
                    UserName = dataSource.UserName
                }).ToList();
        }

        /// <summary>
        /// Gets the names of the data sets of the report.
        /// </summary>
        internal IList<string> GetDataSetNames()
        {
            ReportViewerLayoutModel layout = this.GetLayoutModel();
            if (layout == null || layout.ReportModel == null || layout.ReportModel.ReportDataSets == null)
            {
                // Null when no report is found or it has no data sets.
                return null;
            }
            return layout.ReportModel.ReportDataSets.Select(dataSet => dataSet.Name).ToList();
        }

        /// <summary>
        /// Gets the report server of the viewer's report, or else of the settings.
        /// </summary>
        internal ReportingServer GetReportingServer()
        {
            ReportViewerLayoutModel layout = this.GetLayoutModel();
            // Falls back to the configured server when there is no report or it has no server.
            return layout != null && layout.ReportModel != null && layout.ReportModel.ReportingServer != null ? layout.ReportModel.ReportingServer : this.ReportingServer;
        }

        /// <summary>
        /// Exports the report kept under the viewer's token.
        /// </summary>
        internal Stream GetReport(string instanceId, string format)
        {
            // The id is used directly as the cache key.
            ReportViewerLayoutModel layout = this.cacheHelper.GetCacheValue(instanceId, StorageContentType.ProcessedData) as ReportViewerLayoutModel;
            if (layout == null || layout.ReportModel == null)
            {
                return null;
            }
            // The flag is set only for the export and cleared in the finally block.
            enableSetByte = true;
            try
            {
                // Only the stream is returned; the file name and content type are dropped.
                return this.Export(layout, format, null, null).Stream;
            }
            finally
            {
                enableSetByte = false;
            }
        }

        /// <summary>
        /// Gets the SSRS report server of the report being loaded, or else the one ReportHelper holds.
        /// </summary>
        internal ReportServer GetReportServer()
        {
            // Checks the layout being loaded, then the static one, then the configured server,
            // then ReportHelper's.
            ReportViewerLayoutModel layout = this.LayoutModel ?? ReportHelper.layoutModel;
            return layout != null && layout.ReportModel != null && layout.ReportModel.ReportServer != null ? layout.ReportModel.ReportServer : this.ReportServer ?? ReportHelper.ReportServer;
        }

        /// <summary>
        /// Keeps the report cached under the id with the given expiration.
        /// </summary>
        internal void UpdateCacheExpiration(string reportCacheId, CacheSettings cacheSettings)
        {
            // An unknown id leaves the cache unchanged.
            object value = this.cacheHelper.GetCacheValue(reportCacheId, StorageContentType.ProcessedData);
            if (value != null)
            {
                // The entry is removed from whichever cache holds it and added again with the new
                // settings; the non-memory cache needs an HttpContext.
                if (this.cacheHelper.IsMemoryCache)
                {
                    this.cacheHelper.MemoryCache.Remove(reportCacheId);
                }
                else
                {
                    HttpContext.Current.Cache.Remove(reportCacheId);
                }
                this.cacheHelper.SetCacheValue(reportCacheId, value, cacheSettings, StorageContentType.ProcessedData);
            }
        }

        /// <summary>
        /// Processes the report of the options and keeps it under the id, for viewers whose request names the id
        /// (reportCacheID).
        /// </summary>
        /// <returns>Whether the report was processed without an error.</returns>
        internal bool ProcessReport(ReportViewerModel model, string reportCacheId)
        {
            // The cache id also serves as the layout's token, so a viewer that loads by this id
            // works on this layout.
            ReportViewerOptions options = new ReportViewerOptions() { ReportModel = model, CacheId = reportCacheId };
            ReportViewerLayoutModel layout = new ReportViewerLayoutModel() { ReportViewerControlToken = reportCacheId, ReportViewerOptions = options };
            try
            {
                layout.ReportModel = this.CreateReportModel(options);
                // Same loading order as LoadReport, but without host calls or request values.
                if (model.Stream != null)
                {
                    layout.ReportModel.LoadReport(model.Stream);
                }
                else if (model.ReportDefinition != null)
                {
                    layout.ReportModel.LoadReport(model.ReportDefinition);
                }
                else
                {
                    layout.ReportModel.ProcessReport();
                }
                model.UpdateServerReportModel(layout.ReportModel);
                // Evaluates and lays out the normal view now, so the first page requests need not
                // do it.
                this.GetPageModelFactory(layout, false);
            }
            catch (Exception ex)
            {
                // The error is logged and its answer discarded; the layout is disposed and nothing
                // is cached.
                this.GetErrorAnswer(ex);
                layout.Dispose();
                return false;
            }
            // Stored only after a successful load.
            this.cacheHelper.SetCacheValue(reportCacheId, layout, model.CacheSettings, StorageContentType.ProcessedData);
            // Normally true, since the layout step above evaluates the report.
            return layout.ReportModel.IsEvaluatedReport;
        }

        /// <summary>
        /// Gets the parameters of the report being loaded.
        /// </summary>
        internal ReportParameterInfoCollection GetParametersInfo()
        {
            // Reads the layout being loaded or the static one, without looking at the cache.
            ReportViewerLayoutModel layout = this.LayoutModel ?? ReportHelper.layoutModel;
            return layout != null && layout.ReportModel != null ? layout.ReportModel.GetParameters() : null;
        }

        /// <summary>
        /// Releases what the helper holds; the request dictionary of the caller stays as it is.
        /// </summary>
        internal void Dispose()
        {
            // Both the field and the cache helper's copy are cleared; the dictionary itself is not
            // changed.
            this.jsonArray = null;
            this.cacheHelper.JsonArray = null;
            this.cacheHelper.Dispose();
            if (this.httpClient != null)
            {
                // The client is disposed only here.
                this.httpClient.Dispose();
                this.httpClient = null;
            }
            this.httpHandler = null;
            this.cookieContainer = null;
            this.LayoutModel = null;
            this.apiController = null;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Reads from the JSON dictionary first, then from the form; null when neither has the key.
        /// </summary>
        private string GetValue(string key)
        {
            return BoldReports.Base.Utils.ReportUtil.GetJsonValue(this.JsonArray, key) ?? this.cacheHelper.GetFormValue(key);
        }

        private bool IsPrint()
        {
            // Only a value that parses as true, in any case, selects print; missing or other
            // values do not.
            bool isPrint;
            return bool.TryParse(this.GetValue("isPrint"), out isPrint) && isPrint;
        }

        /// <summary>
        /// Gets the report of the viewer: the one being loaded, or the one cached under the viewer's token.
        /// </summary>
        private ReportViewerLayoutModel GetLayoutModel()
        {
            // The layout already in hand wins over the cache.
            if (this.LayoutModel != null)
            {
                return this.LayoutModel;
            }
            string token = this.ReportViewerControlToken;
            // The token is read from the request only when none is set and the JSON or the headers
            // carry reportViewerToken.
            if (string.IsNullOrEmpty(token) && ((this.JsonArray != null && this.JsonArray.ContainsKey("reportViewerToken")) || this.cacheHelper.HasHeaderValue("reportViewerToken")))
            {
                token = this.cacheHelper.GetReportViewerToken();
            }
            // Null when there is no token or nothing is cached under it.
            return string.IsNullOrEmpty(token) ? null : this.cacheHelper.GetCacheValue(token, StorageContentType.ProcessedData) as ReportViewerLayoutModel;
        }

        private void SetCacheValue(ReportViewerLayoutModel layout)
        {
            // Stored under the layout's own token, which is the cache id when LoadReport took a
            // cached report.
            this.cacheHelper.SetCacheValue(layout.ReportViewerControlToken, layout, layout.ReportViewerOptions.ReportModel.CacheSettings, StorageContentType.ProcessedData);
        }

        /// <summary>
        /// Converts parameters into the client's form; a null input gives an empty list.
        /// </summary>
        private static List<ReportsParameter> GetClientParameters(IEnumerable<ReportParameterInfo> parameters)
        {
            List<ReportsParameter> clientParameters = new List<ReportsParameter>();
            if (parameters == null)
            {
                return clientParameters;
            }
            foreach (ReportParameterInfo parameter in parameters)
            {
                // Value and Label hold only the first entry; Hidden counts as true only when it is
                // set to true.
                ReportsParameter clientParameter = new ReportsParameter()
                {
                    Name = parameter.Name,
                    Prompt = parameter.Prompt,
                    Operator = parameter.Operator,
                    DataType = parameter.DataType.ToString(),
                    ParameterElementType = parameter.ElementType.ToString(),
                    IsMultiValue = parameter.MultiValue,
                    IsNullable = parameter.Nullable,
                    AllowBlank = parameter.AllowBlank,
                    Hidden = parameter.Hidden == true,
                    IsEnabled = parameter.IsEnabled,
                    IsDisplayTime = parameter.IsDisplayTime,
                    IsDependent = parameter.RelationInfo != null && parameter.RelationInfo.DependentParameters != null && parameter.RelationInfo.DependentParameters.Count > 0,
                    RelationInfo = parameter.RelationInfo,
                    Values = parameter.Values,
                    Labels = parameter.Labels,
                    Value = parameter.Values != null ? parameter.Values.FirstOrDefault() : null,
                    Label = parameter.Labels != null ? parameter.Labels.FirstOrDefault() : null
                };
                if (parameter.Values != null)
                {
                    // The current values also serve as the defaults the client shows.
                    clientParameter.DefaultValues.AddRange(parameter.Values);
                }
                if (parameter.ReportParameterData != null)
                {
                    foreach (ParameterReportData data in parameter.ReportParameterData)
                    {
                        clientParameter.AvailableValues.Add(data.ValueField);
                        // A value without a display text is shown by its value.
                        clientParameter.AvailableLabels.Add(data.DisplayField ?? data.ValueField);
                    }
                }
                clientParameters.Add(clientParameter);
            }
            return clientParameters;
        }

        /// <summary>
        /// Gets the data sources whose credentials the report asks for and that have none yet.
        /// </summary>
        private static List<ReportsDataSource> GetClientDataSources(ReportViewerLayoutModel layout)
        {
            // Lists the data sources that still wait for credentials.
            ReportModel model = layout.ReportModel;
            if (model.IsRDLC)
            {
                // RDLC reports get their data from the host, so they never ask for credentials.
                return new List<ReportsDataSource>();
            }
            return model.GetDataSources()
                .Where(dataSource => !string.IsNullOrEmpty(dataSource.Prompt) && model.GetDataSourceCredentials(dataSource.DataSourceName) == null)
                .Select(dataSource => new ReportsDataSource() { ControlId = layout.ReportViewerOptions.ControlId, Name = dataSource.DataSourceName, Prompt = dataSource.Prompt })
                .ToList();
        }

        private static List<ErrorInformation> GetExceptionDetails(ReportModel model)
        {
            // Copies each recorded error into a new ErrorInformation for the answer.
            return model.ExceptionDetails.Select(error => new ErrorInformation() { Code = error.Code, Message = error.Message, Detail = error.Detail }).ToList();
        }

        /// <summary>
        /// Gets the answer of a request that failed: the error's code, message and detail; the error is logged.
        /// </summary>
        private object GetErrorAnswer(Exception ex)
        {
            // A ReportException with error information keeps its code; any other error becomes
            // RE0003 with its message and stack trace.
            ReportException reportException = ex as ReportException;
            ErrorInformation error = reportException != null && reportException.ErrorInformation != null ? reportException.ErrorInformation : new ErrorInformation() { Code = "RE0003", Message = ex.Message, Detail = ex.StackTrace };
            // Only errors that are not ReportExceptions are logged here.
            if (this.ReportLogger != null && reportException == null)
            {
                this.ReportLogger.LogError(error.Code, error.Message, ex, error.Detail, "ProcessReport", "ReportViewerInternalHelper");
            }
            // A copy of the error is returned as {Exception: ...}.
            return new { Exception = new ErrorInformation() { Code = error.Code, Message = error.Message, Detail = error.Detail } };
        }

        /// <summary>
        /// Hands the request to the report service at ReportServiceURL and gives its answer.
        /// </summary>
        private object ForwardRequest()
        {
            // A base of "svc/" gives "svc/PostReportAction"; trailing slashes are trimmed first.
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, this.ReportServiceURL.TrimEnd('/') + "/PostReportAction"))
            {
                // The whole request dictionary is sent as the JSON body.
                request.Content = new StringContent(JsonConvert.SerializeObject(this.JsonArray), Encoding.UTF8, "application/json");
                if (!string.IsNullOrEmpty(this.ServiceAuthorizationToken))
                {
                    request.Headers.Add("serviceAuthorizationToken", this.ServiceAuthorizationToken);
                }
                // Blocks until the remote service answers.
                HttpResponseMessage response = this.httpClient.SendAsync(request).Result;
                MediaTypeHeaderValue contentType = response.Content != null ? response.Content.Headers.ContentType : null;
                // JSON answers are parsed into an object for the host to serialize again.
                if (contentType != null && contentType.MediaType == "application/json")
                {
                    return JsonConvert.DeserializeObject(response.Content.ReadAsStringAsync().Result);
                }
                // Any other answer, such as an exported file, is returned as the response itself.
                return response;
            }
        }

        #endregion
    }
}
