/*
 * Static entry points that serve report viewer requests by creating a new
 * ReportViewerInternalHelper for each call, configuring it, forwarding the request and returning
 * the helper's result. SetHelperProperties sets the loggers, server settings and HTTP client on
 * each helper. Configuration comes either from the controller, through IReportHelperSettings, or
 * from the static properties here, which every thread and request shares. The thread-static
 * layoutModel is handed to the parameter and data source lookups. The file also holds serializable
 * data types whose Dispose methods dispose or null their members. Defining CODE_ANALYSIS keeps the
 * SuppressMessage attributes, which are conditional on that symbol, in the compiled assembly.
 */
#define CODE_ANALYSIS

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Diagnostics.CodeAnalysis;
using BoldReports.Processing;
using BoldReports.Web.ReportViewer.Internal;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using Syncfusion.Reports.EJ.Server;
using BoldReports.Writer;
using BoldReports.RDL.DOM;
using BoldReports.ServerProcessor;

namespace BoldReports.Web.ReportViewer
{
    /// <summary>
    /// Gets the report resource.
    /// </summary>
    [JsonObject]
    public class ReportResource
    {
        /// <summary>
        /// Gets the resource key.
        /// </summary>
        [JsonProperty]
        public string key { get; set; }

        /// <summary>
        /// Gets the resource type.
        /// </summary>
        [JsonProperty]
        public string resourcetype { get; set; }

        /// <summary>
        /// Gets the IsPrint.
        /// </summary>
        [JsonProperty]
        public bool isPrint { get; set; }
    }

    /// <summary>
    /// Gets the report helper.
    /// </summary>
    [JsonObject]
    public static class ReportHelper
    {
        /// <summary>
        /// Gets or sets the report URL.
        /// </summary>
        [JsonProperty]
        [SuppressMessage("Microsoft.Design", "CA1056: URI properties should not be strings")]
        public static string ReportServiceURL { get; set; }

        /// <summary>
        /// Gets or sets the service authorization token.
        /// </summary>
        [JsonProperty]
        public static string ServiceAuthorizationToken { get; set; }

        /// <summary>
        /// Gets or sets the reporting server
        /// </summary>
        [JsonProperty]
        [SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public static ReportingServer ReportingServer { get; set; }

        /// <summary>
        /// Gets or sets the report server.
        /// </summary>
        [JsonProperty]
        internal static ReportServer ReportServer { get; set; }

        /// <summary>
        /// Each thread sees its own copy, so a value assigned on one request thread is invisible to
        /// others. On a thread that never assigned it, the value is null, and that null is what the
        /// helper receives.
        /// </summary>
        [JsonProperty]
        [ThreadStatic]
        internal static ReportViewerLayoutModel layoutModel;

        /// <summary>
        /// Proccess the report.
        /// </summary>
        /// <param name="jsonArray">The report viewer model.</param>
        public static object ProcessReport(Dictionary<string, object> jsonArray, IReportController reportController)
        {
            // To get the initial Start time
            ReportUtil.StartTime = DateTime.Now;

            // A new helper per call means no helper state carries over from one request to the
            // next.
            var internalHelper = new ReportViewerInternalHelper();

            SetHelperProperties(internalHelper, reportController);
            internalHelper.ApiController = reportController;
            internalHelper.JsonArray = jsonArray;
            return internalHelper.ProcessReport();
        }

        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="resourcetype">The resourcetype.</param>
        /// <param name="isPrint">The IsPrint.</param>
        public static object GetResource(string key, string resourcetype, bool isPrint)
        {
            // No SetHelperProperties call is made here, so this helper gets no loggers, server
            // settings or HTTP client, whatever static values are set.
            var internalHelper = new ReportViewerInternalHelper();
            var data = internalHelper.GetResource(key, resourcetype, isPrint);
            // The result is read into data before Dispose runs, and only that local is returned.
            internalHelper.Dispose();
            return data;
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <param name="jsonArray">The report viewer model.</param>
        public static ReportParameterInfoCollection GetParameters(Dictionary<string, object> jsonArray, IReportController reportController)
        {
            var internalHelper = new ReportViewerInternalHelper();

            SetHelperProperties(internalHelper, reportController);
            internalHelper.ApiController = reportController;
            // This passes the calling thread's layoutModel, which is null on a thread that never
            // set it.
            internalHelper.LayoutModel = layoutModel;
            internalHelper.JsonArray = jsonArray;
            var data = internalHelper.GetParameters();
            internalHelper.Dispose();

            return data;
        }

        /// <summary>
        /// Gets the parameters with old values
        /// </summary>
        /// <param name="jsonArray">The report viewer model.</param>
        public static ReportParameterInfoCollection GetParametersWithValues(Dictionary<string, object> jsonArray, IReportController reportController)
        {
            var internalHelper = new ReportViewerInternalHelper();

            SetHelperProperties(internalHelper, reportController);
            internalHelper.ApiController = reportController;
            internalHelper.LayoutModel = layoutModel;
            internalHelper.JsonArray = jsonArray;
            // Same setup as GetParameters; only the helper method called differs.
            var data = internalHelper.GetParametersWithValues();
            internalHelper.Dispose();

            return data;
        }

        /// <summary>
        /// Gets the data sources.
        /// </summary>
        /// <param name="jsonArray">The report viewer model.</param>
        /// <param name="includeAllSources">Whether the collection includes all datasources </param>
        [SuppressMessage("Microsoft.Design", "CA1026: Default parameters should not be used")]
        public static List<DataSourceInfo> GetDataSources(Dictionary<string, object> jsonArray, IReportController reportController, bool includeAllSources = false)
        {
            var internalHelper = new ReportViewerInternalHelper();

            SetHelperProperties(internalHelper, reportController);
            internalHelper.ApiController = reportController;
            internalHelper.LayoutModel = layoutModel;
            internalHelper.JsonArray = jsonArray;
            // includeAllSources defaults to false, so callers that omit it get the helper's
            // narrower selection.
            var data = internalHelper.GetDataSources(includeAllSources);
            internalHelper.Dispose();
            return data;
        }

        /// <summary>
        /// Gets the DataSet Names
        /// </summary>
        /// <param name="jsonArray">The report viewer model.</param>
        public static IList<string> GetDataSetNames(Dictionary<string, object> jsonArray, IReportController reportController)
        {
            var internalHelper = new ReportViewerInternalHelper();
            SetHelperProperties(internalHelper, reportController);
            internalHelper.ApiController = reportController;
            internalHelper.LayoutModel = layoutModel;
            internalHelper.JsonArray = jsonArray;
            // Configured like the other layout-based lookups, including the thread's layoutModel.
            var data = internalHelper.GetDataSetNames();
            internalHelper.Dispose();
            return data;
        }

        /// <summary>
        /// Gets the report server object used to preview server report
        /// </summary>
        /// <param name="jsonArray">The reportservermodel.</param>
        public static ReportingServer GetReportingServer(Dictionary<string, object> jsonArray, IReportController reportController)
        {
            // Unlike the lookups above, no LayoutModel is assigned before asking for the reporting
            // server.
            var internalHelper = new ReportViewerInternalHelper();
            internalHelper.ApiController = reportController;
            SetHelperProperties(internalHelper, reportController);
            internalHelper.JsonArray = jsonArray;
            var data = internalHelper.GetReportingServer();
            internalHelper.Dispose();
            return data;
        }

        /// <summary>
        /// Get the report content based on instance id.
        /// </summary>
        /// <param name="reportViewerInstanceId">The report viewer instance Id.</param>
        /// /// <param name="format">The rendering format like pdf,word,excel</param>
        /// <param name="reportController"></param>
        [SuppressMessage("Microsoft.Design", "CA1026: Default parameters should not be used")]
        public static Stream GetReport(string reportViewerInstanceId, string format, IReportController reportController = null)
        {
            // reportController defaults to null, and then SetHelperProperties sets nothing. The
            // static ReportServiceURL, ReportServer and token are also not applied in that case.
            var internalHelper = new ReportViewerInternalHelper();

            SetHelperProperties(internalHelper, reportController);

            // The same instance id serves as the helper's control token and as the key passed to
            // GetReport.
            internalHelper.ReportViewerControlToken = reportViewerInstanceId;
            var data = internalHelper.GetReport(reportViewerInstanceId, format);
            internalHelper.Dispose();

            return data;
        }

        /// <summary>
        /// Gets the report server.
        /// </summary>
        internal static ReportServer GetReportServer()
        {
            // These internal entry points take no controller, so their helpers are never
            // configured through SetHelperProperties.
            var internalHelper = new ReportViewerInternalHelper();
            var data = internalHelper.GetReportServer();
            internalHelper.Dispose();
            return data;
        }

        /// <summary>
        /// Update cache expiration.
        /// </summary>
        /// <param name="reportCacheId">The report cache ID.</param>
        /// <param name="cacheSettings">The cacheSettings.</param>
        internal static void UpdateCacheExpiration(string reportCacheId, CacheSettings cacheSettings)
        {
            // The expiration for reportCacheId is changed through a throwaway helper, so nothing
            // is returned.
            var internalHelper = new ReportViewerInternalHelper();

            internalHelper.UpdateCacheExpiration(reportCacheId, cacheSettings);

            internalHelper.Dispose();
        }

        /// <summary>
        ///  Preview report with the given option
        /// </summary>
        /// <param name="model">The Report viewer model</param>
        /// <param name="reportCacheId">Report cacheId</param>
        internal static bool ProcessReport(ReportViewerModel model, string reportCacheId)
        {
            // This overload takes a ready model and cache id rather than the JSON dictionary, and
            // returns the helper's bool result.
            var internalHelper = new ReportViewerInternalHelper();
            var result = internalHelper.ProcessReport(model, reportCacheId);
            internalHelper.Dispose();
            return result;
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        internal static ReportParameterInfoCollection GetParametersInfo()
        {
            var internalHelper = new ReportViewerInternalHelper();
            var data = internalHelper.GetParametersInfo();
            internalHelper.Dispose();
            return data;
        }

        /// <summary>
        /// Copies the configuration onto the helper in two ways. A controller that implements
        /// IReportHelperSettings fills a fresh ReportHelperSettings. Any other non-null controller
        /// falls back to the static properties. In both cases the intermediate-service HTTP client
        /// is then set up when a service URL is present.
        /// </summary>
        private static void SetHelperProperties(ReportViewerInternalHelper helper, IReportController reportController)
        {
            // With a null controller nothing is assigned, so loggers, settings and
            // isIntermediateService keep whatever the helper had on construction.
            if (reportController != null)
            {
                // The as casts yield null when the controller does not implement the logger
                // interface, so a plain controller leaves both loggers null.
                helper.ReportLogger = reportController as IReportLogger;
                helper.ExecutionLogger = reportController as IExecutionLogger;

                if (reportController is IReportHelperSettings)
                {
                    // The settings object is new for each call and filled only by the controller.
                    // Its values, nulls included, replace the helper's, and the static
                    // ReportHelper properties are not consulted on this path.
                    ReportHelperSettings settings = new ReportHelperSettings();
                    (reportController as IReportHelperSettings).InitializeSettings(settings);
                    helper.ReportingServer = settings.ReportingServer;
                    helper.ReportServer = settings.ReportServer;
                    helper.ServiceAuthorizationToken = settings.ServiceAuthorizationToken;
                    helper.ReportServiceURL = settings.ReportServiceURL;
                    helper.ReportServerURL = settings.ReportServerURL;
                    helper.FirewallSettings = settings.FirewallSettings;
                    helper.FontSettings = settings.Fontsettings;
                    // Only StorageSettings is guarded: when it is null, the cache helper keeps its
                    // existing storage settings rather than being overwritten.
                    if (settings.StorageSettings != null) helper.cacheHelper.StorageSettings = settings.StorageSettings;
                }
                else
                {
                    // The fallback reads process-wide static properties, so a change made by one
                    // request affects every later request whose controller lacks
                    // IReportHelperSettings.
                    helper.ReportServiceURL = ReportServiceURL;
                    helper.ReportServer = ReportServer;
                    helper.ReportingServer = ReportingServer;
                    helper.ServiceAuthorizationToken = ServiceAuthorizationToken;
                }
                helper.isIntermediateService = !string.IsNullOrEmpty(helper.ReportServiceURL);
                if (helper.isIntermediateService)
                {
                    // Each helper gets its own cookie container, handler and client. With
                    // UseCookies true, cookies returned by the service are resent on later calls
                    // through the same helper.
                    helper.cookieContainer = new System.Net.CookieContainer();
                    helper.httpHandler = new System.Net.Http.HttpClientHandler() { CookieContainer = helper.cookieContainer, UseCookies = true };
                    helper.httpClient = new System.Net.Http.HttpClient(helper.httpHandler);
                }
            }
        }
    }

    /// <summary>
    /// Serializable description of one report data source.
    /// </summary>
    [JsonObject]
    public class DataSourceInfo
    {
        [JsonProperty]
        public string DataSourceName { get; set; }

        [JsonProperty]
        public string SharedDataSourceName { get; set; }

        [JsonProperty]
        public string DataProvider { get; set; }

        [JsonProperty]
        public string ConnectString { get; set; }

        [JsonProperty]
        public bool IntegratedSecurity { get; set; }

        [JsonProperty]
        public string UserName { get; set; }

        /// <summary>
        /// Clears the string members only; IntegratedSecurity keeps its value.
        /// </summary>
        internal void Dispose()
        {
            DataSourceName = null;
            SharedDataSourceName = null;
            DataProvider = null;
            ConnectString = null;
            UserName = null;
        }
    }

    /// <summary>
    /// Serializable page size and margins.
    /// </summary>
    [JsonObject]
    public class PageSetup
    {
        /// <summary>
        /// Although this lacks [JsonProperty], [JsonObject] defaults to opt-out serialization in
        /// Newtonsoft.Json, so this public property is still serialized.
        /// </summary>
        public double PaperHeight { get; set; }

        [JsonProperty]
        public double PaperWidth { get; set; }

        [JsonProperty]
        public double MarginTop { get; set; }

        [JsonProperty]
        public double MarginRight { get; set; }

        [JsonProperty]
        public double MarginBottom { get; set; }

        [JsonProperty]
        public double MarginLeft { get; set; }
    }

    /// <summary>
    /// Pairs a cloned and a snapped layout model.
    /// </summary>
    [JsonObject]
    internal class ReportObjectModel
    {
        /// <summary>
        /// Gets the cloned report viewer layout model.
        /// </summary>
        [JsonProperty]
        public ReportViewerLayoutModel ClonedInstance { get; set; }

        /// <summary>
        /// Gets the snapped report viewer layout model.
        /// </summary>
        [JsonProperty]
        public ReportViewerLayoutModel SnappedInstance { get; set; }

        /// <summary>
        /// Each model is disposed before its reference is dropped, and a second call finds both
        /// null and does nothing.
        /// </summary>
        internal void Dispose()
        {
            if (ClonedInstance != null)
            {
                ClonedInstance.Dispose();
                ClonedInstance = null;
            }
            if (SnappedInstance != null)
            {
                SnappedInstance.Dispose();
                SnappedInstance = null;
            }
        }
    }
}
