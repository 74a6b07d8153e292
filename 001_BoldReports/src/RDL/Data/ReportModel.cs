/*
 * The processing model of one report. LoadReport (or ReportPath with ProcessReport) reads the
 * definition, parses its parameters, variables and data set details into the expression engine
 * and raises ReportLoaded. InitilizeReport makes the item models of the body, page header and
 * page footer and the globals; GetParameters evaluates the parameters (fetching the data sets
 * their values come from); Evaluate fetches the remaining data sets, computes the data-set
 * scope aggregates and the report variables and evaluates the item models. Data comes from the
 * caller (DataSources, an RDLC report) or through the data extension of each data source (an
 * RDL report); ProcessedData holds it, one list of ReportData rows per data set.
 */
namespace BoldReports.RDL.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Text;
    using BoldReports.Intenal.Server;
    using BoldReports.Processing;
    using BoldReports.Processing.Internal.ObjectModels;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.ItemModel;
    using BoldReports.RDL.Layout;
    using BoldReports.Web;
    using Newtonsoft.Json;
    using DataSet = BoldReports.RDL.DOM.DataSet;
    using DataSource = BoldReports.RDL.DOM.DataSource;
    using DataSets = BoldReports.RDL.DOM.DataSets;
    using DataSources = BoldReports.RDL.DOM.DataSources;
    using ReportItems = BoldReports.RDL.DOM.ReportItems;
    using TablixRow = BoldReports.RDL.DOM.TablixRow;
    using Globals = BoldReports.Processing.ObjectModels.Globals;
    using ReportItem = BoldReports.RDL.DOM.ReportItem;
    using ReportParameter = BoldReports.Web.ReportParameter;
    using SortExpression = BoldReports.RDL.Internal.SortExpression;

    /// <summary>
    /// The processing model of a report: its definition, parameters, data, expressions and item models.
    /// </summary>
    [JsonObject]
    internal class ReportModel : IDisposable
    {
        #region Fields

        /// <summary>
        /// These are the credentials set by SetDataSourceCredentials, keyed by data source name and
        /// compared without case. The dictionary is created lazily, so null means no credentials
        /// were set. ClearReport does not reset it, so the credentials carry over when another
        /// definition is loaded into the same model.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, DataSourceCredentials> dataSourceCredentials;

        /// <summary>
        /// This holds the interactive sort state of each text box by name. GetSortInfo creates it
        /// on first use, and ClearReport resets it to null, so sort directions never carry over to
        /// another definition.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, UserSortInfo> userSortInfos;

        /// <summary>
        /// Each data set name maps to the root scope made for it by PushDataSetScopes.
        /// EvaluateDataSetScopes walks this map to compute the aggregates that are taken over all
        /// rows of a data set.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, BaseGroupInfo> dataSetScopes;

        /// <summary>
        /// This is a LIFO stack of expression-engine contexts. PushData saves the current context
        /// and PopData restores it, so calls must nest in pairs. The field is not serialized, so a
        /// deserialized model starts with no saved contexts.
        /// </summary>
        [JsonIgnore]
        private Stack<DataState> dataStates;

        /// <summary>
        /// This holds the field engines replaced by PushReportDataSetEngine. PopReportDataSetEngine
        /// restores them in reverse order.
        /// </summary>
        [JsonIgnore]
        private Stack<ReportingAggEngineBase> dataSetEngines;

        /// <summary>
        /// This caches external images by their path or URL, so an image referred to many times is
        /// read once. A failed read is never stored, so the next request tries again.
        /// </summary>
        [JsonIgnore]
        private Dictionary<string, EmbeddedImageInfo> externalImages;

        /// <summary>
        /// LoadReport sets this value. It feeds Globals.ExecutionTime, the start time of
        /// ExecutionInfo and the ParseTime measured at the end of loading.
        /// </summary>
        [JsonProperty]
        private DateTime processStartTime;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ReportModel class.
        /// </summary>
        public ReportModel()
        {
            // The collections are created here because ClearReport, run at the start of every
            // LoadReport, calls Clear on them without checking for null. Culture and UICulture
            // both start from the culture of the current thread.
            this.CommonProperties = new CommonProperties();
            this.Globals = new Globals();
            this.Culture = CultureInfo.CurrentCulture;
            this.UICulture = CultureInfo.CurrentCulture;
            this.ExceptionDetails = new List<ErrorInformation>();
            this.CustomAttributes = new Dictionary<string, string>();
            this.BookmarkInfos = new Dictionary<string, BookmarkInfo>();
            this.DocumentMapNode = new DocumentMapNode();
            this.EditableItemModel = new Dictionary<string, IReportItemModeler>();
            this.ToggleItemsCollection = new List<ReportToggleInfo>();
            this.ToggleItemsModel = new Dictionary<string, ReportToggleInfo>();
            this.TableGroups = new List<TableGroupInfo>();
            this.DataSetDetails = new List<DataSetInfo>();
            this.Assemblies = new List<Assembly>();
            this.SearchSB = new StringBuilder();
            // Server calls use the credentials of the running process unless the caller sets other
            // credentials here.
            this.ReportServerCredential = CredentialCache.DefaultCredentials;
            // The body collection starts non-empty rather than null because BodyBottomGap,
            // Evaluate and UpdateSize read it without a null check, even before InitilizeReport
            // has built any models.
            this.BodyReportItemModels = new ReportModelContentCollection();
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the report definition is loaded and parsed.
        /// </summary>
        public event ReportLoadedEventHandler ReportLoaded;

        /// <summary>
        /// Occurs when a subreport of an RDLC report asks the caller for its data.
        /// </summary>
        public event SubreportProcessingEventHandler SubreportProcessing;

        /// <summary>
        /// Occurs when a report item meets an error.
        /// </summary>
        public event EventHandler<ReportErrorOccurredEventArgs> ReportException;

        /// <summary>
        /// Occurs when the user asks for the details of a report item's error.
        /// </summary>
        public event ShowErrorEventHandler ShowError;

        #endregion

        #region Report source

        /// <summary>
        /// ProcessReport reads this path to find a local file or a server report. The path is also
        /// used to detect an .rdlc report, to derive Globals.ReportName and ReportFolder, to
        /// resolve relative external images and to choose the folder of the search text file.
        /// </summary>
        [JsonProperty]
        public string ReportPath { get; set; }

        /// <summary>
        /// This URL is copied into Globals.ReportServerUrl. When the path is not a local file, a
        /// non-empty URL makes ProcessReport fetch the definition from the server.
        /// </summary>
        [JsonProperty]
        public string ReportServerUrl { get; set; }

        /// <summary>
        /// When this is set and ReportPath is not a local file, ProcessReport goes to the server.
        /// GetAttributeValues does nothing unless this is set.
        /// </summary>
        [JsonIgnore]
        public BoldReports.ServerProcessor.ReportingServer ReportingServer { get; set; }

        /// <summary>
        /// Either this or ReportingServer being set sends ProcessReport to the server when
        /// ReportPath is not a local file.
        /// </summary>
        [JsonIgnore]
        public Syncfusion.Reports.EJ.Server.ReportServer ReportServer { get; set; }

        [JsonIgnore]
        public ICredentials ReportServerCredential { get; set; }

        /// <summary>
        /// This credential is serialized with the model, unlike ReportServerCredential, which is
        /// marked JsonIgnore and is lost on deserialization.
        /// </summary>
        [JsonProperty]
        public ReportServerFormsCredential ReportServerFormsCredential { get; set; }

        [JsonProperty]
        public bool PreAuthenticate { get; set; }

        /// <summary>
        /// Gets or sets whether the report is read from a report server.
        /// </summary>
        [JsonProperty]
        public bool IsServerReport { get; set; }

        /// <summary>
        /// Gets or sets whether the report takes its data from the caller (an RDLC report).
        /// </summary>
        [JsonProperty]
        public bool IsRDLC { get; set; }

        /// <summary>
        /// When this is true, toggle keys and embedded image names carry SubReportName plus "_" as
        /// a prefix. This keeps the keys of a subreport apart from those of its parent.
        /// </summary>
        [JsonProperty]
        public bool IsSubReport { get; set; }

        /// <summary>
        /// This value is used as the prefix described for IsSubReport. For example, a subreport
        /// named "Sub1" turns the toggle item "Detail" into the key "Sub1_Detail".
        /// </summary>
        [JsonProperty]
        public string SubReportName { get; set; }

        [JsonProperty]
        public bool IsDesignerPreview { get; set; }

        [JsonProperty]
        public bool IsWebBrowser { get; set; }

        [JsonProperty]
        public bool IsStorageSettings { get; set; }

        /// <summary>
        /// Gets or sets the storage the viewer keeps the processed report in, when it keeps it outside memory.
        /// </summary>
        [JsonIgnore]
        public StorageSettings StorageSettings { get; set; }

        [JsonProperty]
        public bool isGetSchemaRequest { get; set; }

        [JsonProperty]
        public bool isGetDataRequest { get; set; }

        #endregion

        #region Definition

        /// <summary>
        /// Gets whether a report definition is loaded.
        /// </summary>
        [JsonProperty]
        public bool HasReport { get; private set; }

        /// <summary>
        /// Gets the report definition.
        /// </summary>
        [JsonProperty]
        public ReportDefinition Report { get; private set; }

        /// <summary>
        /// Gets the page settings of the report (of its first section for RDL 2010 and later).
        /// </summary>
        [JsonProperty]
        public Page Page { get; private set; }

        /// <summary>
        /// Gets the body of the report (of its first section for RDL 2010 and later).
        /// </summary>
        [JsonProperty]
        public Body Body { get; private set; }

        /// <summary>
        /// These three properties are taken from the definition at load. They can be null when the
        /// definition has none, so every loop over them checks for null first.
        /// </summary>
        [JsonProperty]
        public DataSets ReportDataSets { get; private set; }

        [JsonProperty]
        public DataSources ReportDataSources { get; private set; }

        [JsonProperty]
        public ReportParameters ReportParameters { get; private set; }

        /// <summary>
        /// This is reset to null on each load and on Dispose. Nothing in this class fills it.
        /// </summary>
        [JsonIgnore]
        public Hashtable ReportDataSetsHash { get; set; }

        /// <summary>
        /// Gets the report items of the page header.
        /// </summary>
        [JsonIgnore]
        public ReportItems HeaderReportItems
        {
            // This returns null when the report has no page or no page header. Callers treat null
            // as no header; InitilizeReport then leaves HeaderReportItemModels null.
            get { return this.Page != null && this.Page.PageHeader != null ? this.Page.PageHeader.ReportItems : null; }
        }

        /// <summary>
        /// Gets the report items of the page footer.
        /// </summary>
        [JsonIgnore]
        public ReportItems FooterReportItems
        {
            // This returns null when there is no page or no page footer, in the same way as the
            // header.
            get { return this.Page != null && this.Page.PageFooter != null ? this.Page.PageFooter.ReportItems : null; }
        }

        /// <summary>
        /// This is copied from the definition by LoadReport.
        /// </summary>
        [JsonProperty]
        public bool ConsumeContainerWhitespace { get; set; }

        /// <summary>
        /// Gets the space below the lowest item of the body.
        /// </summary>
        [JsonIgnore]
        public double BodyBottomGap
        {
            get
            {
                // A missing body height counts as 0, so the gap is also 0.
                double height = this.Body != null && this.Body.Height != null ? this.Body.Height.PixelValue : 0;
                // The extent of the lowest top-level item is subtracted from the body height, and
                // the result is clamped at 0. It is rounded only when RoundLayoutMeasures is set.
                // For example, a 500 px body whose lowest item ends at 420 px gives 80; an item
                // ending at 530 px gives 0.
                return ReportUtil.GetRoundValue(this.RoundLayoutMeasures, Math.Max(0, height - this.GetBodyItemsExtent(false)), 0);
            }
        }

        /// <summary>
        /// Gets the space right of the rightmost item of the body.
        /// </summary>
        [JsonIgnore]
        public double BodyRightGap
        {
            get
            {
                // For RDL 2010 and later, the width of the first report section is used. Older
                // definitions, or a section without a width, fall back to the report's own width.
                ReportSection section = this.Report != null && this.Report.ReportSections != null && this.Report.ReportSections.Count > 0 ? this.Report.ReportSections[0] : null;
                Size width = section != null && section.Width != null ? section.Width : this.Report != null ? this.Report.Width : null;
                // The rightmost edge of the top-level items is subtracted from the width. For
                // example, an 800 px width with items reaching 650 px gives 150; items wider than
                // the report give 0, never a negative gap.
                return ReportUtil.GetRoundValue(this.RoundLayoutMeasures, Math.Max(0, (width != null ? width.PixelValue : 0) - this.GetBodyItemsExtent(true)), 0);
            }
        }

        /// <summary>
        /// Gets or sets the data sets and what they depend on.
        /// </summary>
        [JsonProperty]
        public List<DataSetInfo> DataSetDetails { get; set; }

        /// <summary>
        /// This returns the furthest right edge (Left+Width) or bottom edge (Top+Height) of the
        /// body models that have no ContainerModel. Items inside a container are not measured.
        /// </summary>
        private double GetBodyItemsExtent(bool isWidth)
        {
            List<IReportItemModeler> items = this.BodyReportItemModels != null ? this.BodyReportItemModels.Where(item => item != null && item.ContainerModel == null).ToList() : new List<IReportItemModeler>();
            // The early return is needed because Enumerable.Max throws on an empty sequence. A
            // body with no items therefore reports an extent of 0.
            if (items.Count == 0)
            {
                return 0;
            }

            return isWidth ? items.Max(item => item.Left + item.Width) : items.Max(item => item.Top + item.Height);
        }

        #endregion

        #region Processing state

        /// <summary>
        /// ReportUtil.UpdateException and LogUnknownException receive this when they build or log
        /// an error. Dispose disposes it but does not set it to null.
        /// </summary>
        [JsonProperty]
        public CommonProperties CommonProperties { get; set; }

        /// <summary>
        /// A new engine is made on each LoadReport, and ClearReport disposes the previous one. The
        /// engine holds the parsed expressions, scopes, variables and the current row. It is null
        /// before the first load, so the expression methods of this class need a loaded report.
        /// </summary>
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        /// <summary>
        /// The parameter model is created on each load. UpdateDataSetDetails asks it for the
        /// parameters each data set and data source depends on, and GetParameters and SetParameters
        /// work through it.
        /// </summary>
        [JsonProperty]
        public ParameterModel ParameterModel { get; set; }

        /// <summary>
        /// This holds the rows of each data set, either from the caller or fetched through the data
        /// extensions. SetParameters and SetDataSourceCredentials remove cached data sets from it
        /// so they are fetched again.
        /// </summary>
        [JsonProperty]
        public ProcessedData ProcessedData { get; set; }

        /// <summary>
        /// The globals carry the execution time, report name, folder, server URL and render format
        /// that expressions read. UpdateGlobals refreshes them on load and again in
        /// InitilizeReport.
        /// </summary>
        [JsonProperty]
        public Globals Globals { get; set; }

        /// <summary>
        /// Gets or sets the report object the Code block reads (Report.Parameters, Report.Globals ...).
        /// </summary>
        [JsonIgnore]
        public ReportClass ReportObject { get; set; }

        [JsonIgnore]
        public PageModelFactory PageModelFactory { get; set; }

        /// <summary>
        /// When this has a PageCreation other than Default and EnableVirtualEvaluation is on,
        /// UseThreadStaticBackStore returns true.
        /// </summary>
        [JsonProperty]
        public PerformanceSetting PerformanceSetting { get; set; }

        /// <summary>
        /// Gets or sets the data the caller supplies, one entry per data set name.
        /// </summary>
        [JsonIgnore]
        public ReportDataSourceCollection DataSources { get; set; }

        /// <summary>
        /// The user ID of the profile goes into the execution log. UpdateUserProfile copies its
        /// date and time formats into LocaleSettings.
        /// </summary>
        [JsonProperty]
        public UserProfile UserProfile { get; set; }

        /// <summary>
        /// UpdateUserProfile creates these settings when they are null and a date or time format is
        /// present.
        /// </summary>
        [JsonProperty]
        public LocaleSettings LocaleSettings { get; set; }

        [JsonProperty]
        public FontSettings FontSettings { get; set; }

        [JsonIgnore]
        public BoldReports.Writer.PDFOptions PDFOptions { get; set; }

        [JsonProperty]
        public string CustomFontsLocation { get; set; }

        /// <summary>
        /// Gets or sets the culture values of the report are read and formatted in.
        /// </summary>
        [JsonIgnore]
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Gets or sets the culture parameter values are shown to the user in.
        /// </summary>
        [JsonIgnore]
        public CultureInfo UICulture { get; set; }

        /// <summary>
        /// Gets or sets the culture of the report's Language.
        /// </summary>
        [JsonIgnore]
        public CultureInfo ReportCulture { get; set; }

        /// <summary>
        /// Gets or sets the evaluated Language of the report.
        /// </summary>
        [JsonProperty]
        public string ReportLanguageVal { get; set; }

        [JsonIgnore]
        public List<Assembly> Assemblies { get; set; }

        /// <summary>
        /// Gets or sets the custom attributes (${{:name}}) the expressions use, with their values.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, string> CustomAttributes { get; set; }

        /// <summary>
        /// Errors from InitilizeReport, Evaluate and the behaviour expressions are gathered here
        /// instead of being thrown. AddExceptionDetails drops an entry with the same code and
        /// message as an earlier one, and the list is cleared on each load.
        /// </summary>
        [JsonProperty]
        public List<ErrorInformation> ExceptionDetails { get; set; }

        /// <summary>
        /// This guards EvaluateParameters, so the parameters are evaluated once per load.
        /// SetParameters uses it to decide between updating evaluated values and storing values for
        /// the first evaluation.
        /// </summary>
        [JsonProperty]
        public bool IsParameterEvaluated { get; set; }

        /// <summary>
        /// This is set only after Evaluate finishes without an exception. Loading, InitilizeReport
        /// and SetParameters set it back to false, telling callers that another Evaluate is needed.
        /// </summary>
        [JsonProperty]
        public bool IsEvaluatedReport { get; set; }

        [JsonProperty]
        public bool IsExport { get; set; }

        [JsonProperty]
        public bool IsDrillDown { get; set; }

        /// <summary>
        /// EvaluateRenderFormat does nothing unless this is true.
        /// </summary>
        [JsonProperty]
        public bool HasRenderFormat { get; set; }

        [JsonProperty]
        public bool HasEmptyVisualization { get; set; }

        /// <summary>
        /// Together with PerformanceSetting, this decides the result of UseThreadStaticBackStore.
        /// </summary>
        [JsonProperty]
        public bool EnableVirtualEvaluation { get; set; }

        [JsonProperty]
        public bool DisablePageSplitting { get; set; }

        /// <summary>
        /// When true, BodyBottomGap and BodyRightGap are rounded through ReportUtil.GetRoundValue.
        /// </summary>
        [JsonProperty]
        public bool RoundLayoutMeasures { get; set; }

        [JsonProperty]
        public bool DisableBorderEval { get; set; }

        [JsonProperty]
        public bool DisableStyleEval { get; set; }

        [JsonProperty]
        public bool IgnoreChildItemPropertiesEvalCall { get; set; }

        /// <summary>
        /// Gets whether an item needs the whole report processed before its page can be made
        /// (document map labels, bookmark links, drill-through).
        /// </summary>
        [JsonProperty]
        public bool HasOnDemandProcessLimitation { get; private set; }

        #endregion

        #region Item models

        /// <summary>
        /// This is a flattened list. GetModels adds each top-level model followed by its child
        /// modelers, and a null ContainerModel marks a top-level entry, which the gap properties
        /// and EvaluateRenderFormat rely on.
        /// </summary>
        [JsonProperty]
        public ReportModelContentCollection BodyReportItemModels { get; set; }

        /// <summary>
        /// This stays null when the report has no page header; Evaluate and UpdateSize skip it in
        /// that case.
        /// </summary>
        [JsonProperty]
        public ReportModelContentCollection HeaderReportItemModels { get; set; }

        /// <summary>
        /// This stays null when the report has no page footer, in the same way as the header.
        /// </summary>
        [JsonProperty]
        public ReportModelContentCollection FooterReportItemModels { get; set; }

        /// <summary>
        /// Each part has two properties. The one ending in Exp holds expression keys built in
        /// InitilizeReport; the other holds the values EvaluateBehaviour computes from those keys
        /// at the end of Evaluate.
        /// </summary>
        [JsonProperty]
        public ReportExpval ReportBehaviour { get; set; }

        /// <summary>
        /// These are the expression keys for the custom properties of the report and the page
        /// style. InitilizeReport builds them from the definition.
        /// </summary>
        [JsonProperty]
        public ReportExp ReportBehaviourExp { get; set; }

        [JsonProperty]
        public ReportExpval BodyBehaviour { get; set; }

        [JsonProperty]
        public ReportExpval HeaderBehaviour { get; set; }

        [JsonProperty]
        public ReportExpval FooterBehaviour { get; set; }

        [JsonProperty]
        public ReportExp BodyBehaviourExp { get; set; }

        [JsonProperty]
        public ReportExp HeaderBehaviourExp { get; set; }

        [JsonProperty]
        public ReportExp FooterBehaviourExp { get; set; }

        /// <summary>
        /// Bookmarks map to their locations. GetBookMarkLink reads this map, and ClearReport
        /// empties it on each load.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, BookmarkInfo> BookmarkInfos { get; set; }

        [JsonProperty]
        public DocumentMapNode DocumentMapNode { get; set; }

        [JsonProperty]
        public Dictionary<string, IReportItemModeler> EditableItemModel { get; set; }

        [JsonProperty]
        public List<string> GroupPageNames { get; set; }

        /// <summary>
        /// A toggle's key is its index in this list, as returned by GetToggleKey. Entries are
        /// therefore only ever appended during a load; the list is cleared when the next definition
        /// is loaded.
        /// </summary>
        [JsonProperty]
        public List<ReportToggleInfo> ToggleItemsCollection { get; set; }

        /// <summary>
        /// This maps the toggle item name, prefixed for subreports, to its toggle info.
        /// AddToggleItems uses it so each toggle item gets one shared ReportToggleInfo.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, ReportToggleInfo> ToggleItemsModel { get; set; }

        [JsonProperty]
        public bool isContainsToggle { get; set; }

        [JsonProperty]
        public List<TableGroupInfo> TableGroups { get; set; }

        /// <summary>
        /// Gets or sets whether the text of tablix cells is collected for searching.
        /// </summary>
        [JsonProperty]
        public bool EnableSearchTxt { get; set; }

        /// <summary>
        /// CreateSearchTextFile appends the text collected here to a file. Nothing in this class
        /// clears it.
        /// </summary>
        [JsonIgnore]
        public StringBuilder SearchSB { get; set; }

        #endregion

        #region Execution log

        /// <summary>
        /// This is rebuilt by LoadReport and ResetExecutionLog, completed by SetExecutionLog, and
        /// disposed and set to null by Dispose.
        /// </summary>
        [JsonProperty]
        public ExecutionInfo ExecutionInfo { get; set; }

        /// <summary>
        /// SetExecutionLog treats the default DateTime as "not set" and uses the current time
        /// instead. ResetExecutionLog puts it back to the default.
        /// </summary>
        [JsonProperty]
        public DateTime ProcessEndTime { get; set; }

        #endregion

        #region Loading

        /// <summary>
        /// Loads the report definition from the stream.
        /// </summary>
        public void LoadReport(Stream stream)
        {
            ReportSerializer serializer = new ReportSerializer();
            ReportDefinition definition;
            try
            {
                // The serializer turns the stream into the definition object; any failure is
                // handled below.
                definition = serializer.GetReportDefinition(stream);
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    // A ReportException is rethrown unchanged so that its own error code and
                    // information are kept.
                    throw;
                }
                // Any other failure is wrapped as RE0570, with its message and stack trace and the
                // inner exception, before it reaches the caller.
                throw ReportUtil.UpdateException(this.CommonProperties, "RE0570", "report", "definition", null, null, ex.Message, ex.StackTrace, ex, "LoadReport", "ReportModel");
            }

            this.LoadReport(definition);
        }

        /// <summary>
        /// Loads the report definition and parses what the expressions of the report need.
        /// </summary>
        public void LoadReport(ReportDefinition reportDefinition)
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ReportModel", "LoadReport");
            // The start time is taken before ClearReport, so the ParseTime measured at the end of
            // loading includes the clearing.
            this.processStartTime = DateTime.Now;
            // Clearing first disposes the previous expression engine and empties the collections
            // from the last definition. Without it, scopes, toggles, bookmarks and errors of the
            // old report would mix with the new one.
            this.ClearReport();
            this.Report = reportDefinition;
            // A null definition leaves the model cleared with HasReport false. InitilizeReport and
            // Evaluate then return at once, GetParameters returns null, and ReportLoaded is not
            // raised.
            if (reportDefinition == null)
            {
                return;
            }

            // RDL 2010 and later keep the page and body in report sections. The first section is
            // preferred, and the definition's own Page and Body are used when there is no section
            // or the section lacks them.
            ReportSection section = reportDefinition.ReportSections != null && reportDefinition.ReportSections.Count > 0 ? reportDefinition.ReportSections[0] : null;
            this.Page = section != null && section.Page != null ? section.Page : reportDefinition.Page;
            this.Body = section != null && section.Body != null ? section.Body : reportDefinition.Body;
            this.ReportDataSets = reportDefinition.DataSets;
            this.ReportDataSources = reportDefinition.DataSources;
            this.ReportParameters = reportDefinition.ReportParameters;
            this.ConsumeContainerWhitespace = reportDefinition.ConsumeContainerWhitespace;
            // Once IsRDLC is true, for example because the caller set it, it stays true. Otherwise
            // it is inferred: a path ending in ".rdlc" in any case, such as "Sales.RDLC", or any
            // caller-supplied data source makes the report RDLC.
            if (!this.IsRDLC)
            {
                this.IsRDLC = (!string.IsNullOrEmpty(this.ReportPath) && this.ReportPath.EndsWith(".rdlc", StringComparison.OrdinalIgnoreCase))
                    || (this.DataSources != null && this.DataSources.Count > 0);
            }

            // The globals are refreshed before the expression engine exists, so the name, folder
            // and render format are in place when expressions are parsed.
            this.UpdateGlobals();
            // Each load starts a new execution record with a fresh GUID as its ID.
            // ResetExecutionLog builds the same kind of record for a later run.
            this.ExecutionInfo = new ExecutionInfo()
            {
                ItemPath = this.ReportPath,
                UserName = this.UserProfile != null ? this.UserProfile.UserID : null,
                ExecutionID = Guid.NewGuid().ToString(),
                ItemAction = "Render",
                TimeStart = this.processStartTime
            };

            // The engine is created first because everything after it may parse expressions
            // through GetExpressionKey. ParseVariables and PushDataSetScopes also write into the
            // engine directly.
            this.ExpressionEngine = new ExpressionEngine(this);
            this.ReportObject = new ReportClass(this);
            this.ProcessedData = new ProcessedData(this);
            // The shared data sets are resolved right after ProcessedData is created, before the
            // data set details and parameters are worked out.
            this.ProcessedData.UpdateSharedDataSets();
            this.UpdateReportCulture();

            // The parameter model must exist before UpdateDataSetDetails, which asks it for the
            // parameters each data set and data source depends on. Parse runs afterwards.
            this.ParameterModel = new ParameterModel(this);
            this.UpdateDataSetDetails();
            this.ParameterModel.Parse();
            this.ParseVariables();
            // Data set scopes are pushed last, after the parameters and variables have been
            // parsed.
            this.PushDataSetScopes();
            // HasReport becomes true only when every step above has succeeded. An exception thrown
            // earlier leaves it false, so later calls treat the model as empty.
            this.HasReport = true;
            // ParseTime is recorded in milliseconds, measured from processStartTime.
            this.ExecutionInfo.ParseTime = (DateTime.Now - this.processStartTime).TotalMilliseconds;

            // The event is raised after HasReport is set, so handlers can already call
            // GetParameters or set parameters on a loaded model.
            this.OnReportLoaded();
        }

        /// <summary>
        /// Loads the report at ReportPath, from the report server when the report is not a local file.
        /// </summary>
        public void ProcessReport()
        {
            // An empty path cannot be resolved, so it fails with RE0005 before any file or server
            // is tried.
            if (string.IsNullOrEmpty(this.ReportPath))
            {
                throw ReportUtil.UpdateException(this.CommonProperties, "RE0005", this.ReportPath, null, null, null, "The report path is not set.", "", null, "ProcessReport", "ReportModel");
            }

            // A local file wins even when a server is configured. The stream is closed once the
            // definition has been read.
            if (File.Exists(this.ReportPath))
            {
                using (FileStream stream = File.OpenRead(this.ReportPath))
                {
                    this.LoadReport(stream);
                }
                return;
            }

            // The server is used only when the path is not a local file and a reporting server,
            // report server or server URL is set.
            if (this.ReportingServer != null || this.ReportServer != null || !string.IsNullOrEmpty(this.ReportServerUrl))
            {
                // IsServerReport is set before the definition is fetched, so the model is marked
                // as a server report even if the fetch fails.
                this.IsServerReport = true;
                string exception;
                Stream definition = new ServerReportProcessor(this).GetReportDefinition(out exception);
                // A null stream means the server gave no definition. The error text from the fetch
                // is passed into exception RE0002 together with the path and URL.
                if (definition == null)
                {
                    throw ReportUtil.UpdateException(this.CommonProperties, "RE0002", this.ReportPath, this.ReportServerUrl, null, null, exception, "", null, "ProcessReport", "ReportModel");
                }
                // The server stream is disposed after loading, whether LoadReport succeeds or
                // throws.
                using (definition)
                {
                    this.LoadReport(definition);
                }
                return;
            }

            // The report is neither a local file nor reachable on a server, so processing fails
            // with RE0005.
            throw ReportUtil.UpdateException(this.CommonProperties, "RE0005", this.ReportPath, null, null, null, "The report file is not found.", "", null, "ProcessReport", "ReportModel");
        }

        private void OnReportLoaded()
        {
            if (this.ReportLoaded != null)
            {
                // The event is raised only when a handler is attached.
                this.ReportLoaded(this, EventArgs.Empty);
            }
        }

        private void ClearReport()
        {
            // The flags are reset so that nothing evaluated for the previous definition counts for
            // the new one.
            this.HasReport = false;
            this.IsEvaluatedReport = false;
            this.IsParameterEvaluated = false;
            this.ExceptionDetails.Clear();
            this.CustomAttributes.Clear();
            this.DataSetDetails.Clear();
            this.BookmarkInfos.Clear();
            this.ToggleItemsCollection.Clear();
            this.ToggleItemsModel.Clear();
            this.EditableItemModel.Clear();
            // The body collection gets a new empty instance while the header and footer become
            // null. Code reads the body without a null check, whereas the header and footer are
            // checked. The data source credentials, cultures, caller data and settings are not
            // touched, so they carry over to the next definition.
            this.BodyReportItemModels = new ReportModelContentCollection();
            this.HeaderReportItemModels = null;
            this.FooterReportItemModels = null;
            this.ReportDataSetsHash = null;
            this.dataSetScopes = null;
            this.userSortInfos = null;
            // The old engine is disposed and set to null here. LoadReport then creates a new one.
            if (this.ExpressionEngine != null)
            {
                this.ExpressionEngine.Dispose();
                this.ExpressionEngine = null;
            }
        }

        private void UpdateGlobals()
        {
            // The execution time is the start of the current load, so every evaluation of one load
            // sees the same Globals.ExecutionTime.
            this.Globals.ExecutionTime = this.processStartTime;
            this.Globals.ReportServerUrl = this.ReportServerUrl;
            if (!string.IsNullOrEmpty(this.ReportPath))
            {
                // Backslashes become slashes so that Windows and URL-style paths split the same
                // way. For example, "Reports\Sales\Q1.rdl" gives ReportName "Q1" and ReportFolder
                // "Reports/Sales".
                string path = this.ReportPath.Replace('\\', '/');
                int index = path.LastIndexOf('/');
                string name = index >= 0 ? path.Substring(index + 1) : path;
                this.Globals.ReportName = Path.GetFileNameWithoutExtension(name);
                // A path whose only slash comes first, such as "/Q1.rdl", has its slash at index 0
                // and gets an empty folder. An empty ReportPath leaves the name and folder from
                // before.
                this.Globals.ReportFolder = index > 0 ? path.Substring(0, index) : string.Empty;
            }
            // The render format defaults to RPL only when none has been set, so a format chosen
            // with SetRenderFormat before loading is kept.
            if (this.Globals.RenderFormat.Name == null)
            {
                this.SetRenderFormat("RPL");
            }
        }

        private void UpdateReportCulture()
        {
            // Both values are cleared first, so a report without a Language, or with one that
            // fails to parse, leaves no culture from the previous report.
            this.ReportCulture = null;
            this.ReportLanguageVal = null;
            if (this.Report == null || string.IsNullOrEmpty(this.Report.Language))
            {
                return;
            }

            string language = this.Report.Language;
            // A Language that is an expression (its text starts with "=") is kept as text in
            // ReportLanguageVal, and ReportCulture stays null. It can only be resolved by
            // evaluating it later.
            if (language.Trim().StartsWith("="))
            {
                this.ReportLanguageVal = language;
                return;
            }

            this.ReportLanguageVal = language;
            try
            {
                // A literal such as "fr-FR" is parsed into a CultureInfo.
                this.ReportCulture = new CultureInfo(language);
            }
            catch (CultureNotFoundException ex)
            {
                // An unknown culture name is logged as RE0583 and not rethrown, so loading
                // continues with ReportCulture null.
                ReportUtil.LogUnknownException(this.CommonProperties, "RE0583", "report language", ex, "UpdateReportCulture", "ReportModel");
            }
        }

        /// <summary>
        /// Records, for each data set, the parameters its query, filters and data source depend
        /// on, whether a parameter takes its values from it and whether a report item uses it.
        /// </summary>
        private void UpdateDataSetDetails()
        {
            // The details are rebuilt from nothing on every load, so data sets removed from the
            // definition do not linger.
            this.DataSetDetails.Clear();
            if (this.ReportDataSets == null)
            {
                return;
            }

            // These are the names of the data sets used by data regions in the body, page header
            // or page footer, found recursively through rectangles and tablix cells.
            List<string> usedDataSets = new List<string>();
            this.CollectDataSetNames(this.Body != null ? this.Body.ReportItems : null, usedDataSets);
            this.CollectDataSetNames(this.HeaderReportItems, usedDataSets);
            this.CollectDataSetNames(this.FooterReportItems, usedDataSets);

            foreach (DataSet dataSet in this.ReportDataSets)
            {
                DataSetInfo info = new DataSetInfo() { Name = dataSet.Name };
                // A data set without its own parameters starts from an empty list. The parameters
                // of its data source are then merged in.
                List<string> parameters = this.ParameterModel.GetDataSetParameters(dataSet.Name) ?? new List<string>();
                if (dataSet.Query != null && !string.IsNullOrEmpty(dataSet.Query.DataSourceName))
                {
                    List<string> dataSourceParameters = this.ParameterModel.GetDataSourceParameters(dataSet.Query.DataSourceName);
                    if (dataSourceParameters != null)
                    {
                        // Only parameters not yet in the list are added. For example, data set
                        // parameters [A] and data source parameters [A, B] give [A, B].
                        parameters.AddRange(dataSourceParameters.Where(parameter => !parameters.Contains(parameter)));
                    }
                }

                info.DependentParameters = parameters;
                // A data set counts as a parameter data set when any report parameter takes its
                // default or valid values from it through a DataSetReference.
                info.IsParamaterDataSet = this.ReportParameters != null && this.ReportParameters.Any(parameter =>
                    (parameter.DefaultValue != null && parameter.DefaultValue.DataSetReference != null && parameter.DefaultValue.DataSetReference.DataSetName == dataSet.Name)
                    || (parameter.ValidValues != null && parameter.ValidValues.DataSetReference != null && parameter.ValidValues.DataSetReference.DataSetName == dataSet.Name));
                // Only data sets marked as used have their data dropped by SetParameters when a
                // parameter they depend on changes.
                info.IsUsedDataSet = usedDataSets.Contains(dataSet.Name);
                this.DataSetDetails.Add(info);
            }
        }

        /// <summary>
        /// This adds the data set of each data region to names, once per name. It descends into
        /// rectangles and into each item of a tablix, so data regions nested in containers are
        /// found too.
        /// </summary>
        private void CollectDataSetNames(IEnumerable reportItems, List<string> names)
        {
            if (reportItems == null)
            {
                return;
            }

            foreach (object item in reportItems)
            {
                DataRegion dataRegion = item as DataRegion;
                if (dataRegion != null && !string.IsNullOrEmpty(dataRegion.DataSetName) && !names.Contains(dataRegion.DataSetName))
                {
                    names.Add(dataRegion.DataSetName);
                }

                Rectangle rectangle = item as Rectangle;
                if (rectangle != null)
                {
                    // Items inside a rectangle are searched the same way, so a chart inside a
                    // rectangle still counts.
                    this.CollectDataSetNames(rectangle.ReportItems, names);
                }

                // GetTablixReportItems returns an empty list when the item is not a tablix, so
                // this loop only runs for a tablix. Each cell, header or corner item is searched
                // as a list of one, so its own nested regions are found.
                foreach (ReportItem inner in GetTablixReportItems(item as Tablix))
                {
                    this.CollectDataSetNames(new ReportItem[] { inner }, names);
                }
            }
        }

        /// <summary>
        /// Makes the report variables known to the expression engine; their values are evaluated
        /// with the report.
        /// </summary>
        private void ParseVariables()
        {
            // The variable list is replaced on every load. Report is non-null here because
            // LoadReport has already returned for a null definition.
            this.ExpressionEngine.ReportVariables = new List<VariableInfo>();
            if (this.Report.Variables == null)
            {
                return;
            }

            foreach (Variable variable in this.Report.Variables)
            {
                // Only the expression key is stored now. EvaluateVariables computes the values, in
                // definition order, during Evaluate once the data sets are fetched.
                this.ExpressionEngine.ReportVariables.Add(new VariableInfo(this.ExpressionEngine)
                {
                    Name = variable.Name,
                    Writable = variable.Writable,
                    Expression = this.GetExpressionKey(variable.Value)
                });
            }
        }

        /// <summary>
        /// Gives each data set a scope, so aggregates naming a data set (or, outside data regions,
        /// the data set of the report) are computed over its rows.
        /// </summary>
        private void PushDataSetScopes()
        {
            // A new map is made on every load, so scopes from an earlier definition are gone.
            this.dataSetScopes = new Dictionary<string, BaseGroupInfo>();
            if (this.ReportDataSets == null)
            {
                return;
            }

            foreach (DataSet dataSet in this.ReportDataSets)
            {
                // Each data set gets a root scope with no grouping. Its name and OrgName are both
                // the data set name, and IsDataSetScope marks it as covering the whole data set.
                BaseGroupInfo scope = new BaseGroupInfo() { Name = dataSet.Name, OrgName = dataSet.Name, IsDataSetScope = true, IsRoot = true, Type = GroupType.None };
                this.dataSetScopes[dataSet.Name] = scope;
                // The scope is pushed onto the expression engine as well as stored in the map.
                // EvaluateDataSetScopes later reads the fields that the parsed expressions
                // registered on each scope.
                this.ExpressionEngine.PushScope(scope);
            }
        }

        #endregion

        #region Initialization and evaluation

        /// <summary>
        /// Prepares the report for evaluation: the caller's data, the globals and the item models of
        /// the body, page header and page footer.
        /// </summary>
        public void InitilizeReport()
        {
            // Nothing can be built until a definition has loaded successfully.
            if (!this.HasReport)
            {
                return;
            }

            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ReportModel", "InitilizeReport");
            // Caller data set after loading still switches the report to RDLC here.
            if (this.DataSources != null && this.DataSources.Count > 0)
            {
                this.IsRDLC = true;
            }

            // UpdateGlobals runs again so that a path, URL or render format changed since load is
            // seen. Caller data is then taken into ProcessedData, and field values are reset
            // before any item model is made.
            this.IsEvaluatedReport = false;
            this.UpdateGlobals();
            this.ProcessedData.UpdateCallerData();
            this.ExpressionEngine.ResetFieldValue();

            try
            {
                // The body always gets a collection, even an empty one. The header and footer get
                // one only when the report has them, otherwise they stay null.
                this.BodyReportItemModels = this.GetModels(this.Body != null ? this.Body.ReportItems : null);
                this.HeaderReportItemModels = this.HeaderReportItems != null ? this.GetModels(this.HeaderReportItems) : null;
                this.FooterReportItemModels = this.FooterReportItems != null ? this.GetModels(this.FooterReportItems) : null;
                // The report-level behaviour uses the report's custom properties with the page
                // style. The body, header and footer behaviours use only their own style.
                this.ReportBehaviourExp = this.GetBehaviourExp(this.Report.CustomProperties, this.Page != null ? this.Page.Style : null);
                this.BodyBehaviourExp = this.GetBehaviourExp(null, this.Body != null ? this.Body.Style : null);
                this.HeaderBehaviourExp = this.GetBehaviourExp(null, this.Page != null && this.Page.PageHeader != null ? this.Page.PageHeader.Style : null);
                this.FooterBehaviourExp = this.GetBehaviourExp(null, this.Page != null && this.Page.PageFooter != null ? this.Page.PageFooter.Style : null);
            }
            catch (Exception ex)
            {
                // An error stops the building of the remaining models and is recorded in
                // ExceptionDetails instead of being thrown. Callers need to check ExceptionDetails
                // to see it.
                this.AddException(ex, "InitilizeReport");
            }
        }

        /// <summary>
        /// This builds a flat list in which each top-level model is followed by its child modelers.
        /// For example, a model with two child modelers adds three entries, container first.
        /// </summary>
        private ReportModelContentCollection GetModels(ReportItems reportItems)
        {
            ReportModelContentCollection models = new ReportModelContentCollection();
            if (reportItems == null)
            {
                return models;
            }

            foreach (ReportItem reportItem in reportItems)
            {
                // Top-level items are built with no tablix parent, no keep-together and no
                // inherited data set.
                IReportItemModeler model = this.GetModel(reportItem, false, false, null);
                // An item of a kind GetModel does not know returns null and is left out of the
                // list.
                if (model != null)
                {
                    models.Add(model);
                    if (model.ReportItemModelers != null)
                    {
                        models.AddRange(model.ReportItemModelers);
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Makes the item model of a report item.
        /// </summary>
        /// <param name="reportItem">Report item of the definition.</param>
        /// <param name="isTablixChild">Whether the item is in a tablix.</param>
        /// <param name="keepTogether">Whether the item keeps together with its container.</param>
        /// <param name="dataSetName">Data set of the container, for the items that have none of their own.</param>
        /// <returns>The item model, or null for an item of an unknown kind.</returns>
        public IReportItemModeler GetModel(ReportItem reportItem, bool isTablixChild, bool keepTogether, string dataSetName)
        {
            // A null item has no model.
            if (reportItem == null)
            {
                return null;
            }

            // The engine's current item name and model are saved here and restored after
            // construction. The model constructors receive this model, and whatever they set there
            // must not leak into the caller's context.
            string previousItemName = this.ExpressionEngine.ReportItemName;
            IReportItemModeler previousItemModel = this.ExpressionEngine.ReportItemModel;
            IReportItemModeler model = null;
            // The kinds are tested in this order, and the first match decides the model class. An
            // unmatched kind leaves model null.
            if (reportItem is TextBox)
            {
                model = new TextboxModel(reportItem, this, isTablixChild, keepTogether);
            }
            else if (reportItem is Tablix)
            {
                model = new TablixModel(reportItem, this, isTablixChild, keepTogether);
            }
            else if (reportItem is Rectangle)
            {
                model = new RectangleModel(reportItem, this, isTablixChild, keepTogether);
            }
            else if (reportItem is SubReport)
            {
                model = new SubReportModel(reportItem, this, isTablixChild, keepTogether);
            }
            else if (reportItem is BoldReports.RDL.DOM.Image)
            {
                model = new ImageModel(reportItem, this, isTablixChild, keepTogether);
            }
            else if (reportItem is Line)
            {
                model = new LineModel(reportItem, this, isTablixChild, keepTogether);
            }
            else if (reportItem is BoldReports.RDL.DOM.CustomReportItem)
            {
                model = new CustomReportItemModel(reportItem, this, isTablixChild, keepTogether);
            }
            else if (reportItem is Chart)
            {
                model = new ChartModel(reportItem, this, isTablixChild, keepTogether);
            }
            else if (reportItem is GaugePanel)
            {
                model = new GaugeModel(reportItem, this, isTablixChild, keepTogether);
            }
            else if (reportItem is Map)
            {
                model = new MapModel(reportItem, this, isTablixChild, keepTogether);
            }

            this.ExpressionEngine.ReportItemName = previousItemName;
            this.ExpressionEngine.ReportItemModel = previousItemModel;
            // A model with no data set of its own inherits the container's. For example, a text
            // box in a tablix bound to "Orders" gets "Orders", while a chart naming its own data
            // set keeps it.
            if (model != null && string.IsNullOrEmpty(model.DataSetName))
            {
                model.DataSetName = dataSetName;
            }

            return model;
        }

        private ReportExp GetBehaviourExp(CustomProperties customProperties, Style style)
        {
            // A ReportExp is always returned, even an empty one, so EvaluateBehaviour gets a
            // non-null object for each of the four parts built in InitilizeReport.
            ReportExp behaviour = new ReportExp();
            if (customProperties != null && customProperties.Count > 0)
            {
                behaviour.CustomPropertiesExp = new CustomPropertiesExp();
                foreach (CustomProperty property in customProperties)
                {
                    // Both the name and the value of each custom property are parsed, so either
                    // can be an expression.
                    behaviour.CustomPropertiesExp.Add(new CustomPropertyExp() { Name = this.GetExpressionKey(property.Name), Value = this.GetExpressionKey(property.Value) });
                }
            }

            if (style != null && style.BackgroundImage != null)
            {
                // The image source is kept as written, and only the image value is parsed into an
                // expression key.
                behaviour.ImageSource = style.BackgroundImage.Source;
                behaviour.ImageValue = this.GetExpressionKey(style.BackgroundImage.Value);
            }

            if (style != null)
            {
                // A temporary ContainerItemModel parses the border of the style. Any errors it
                // collects are copied into this model's ExceptionDetails.
                ContainerItemModel section = new ContainerItemModel() { Model = this };
                behaviour.BackgroundColor = this.GetExpressionKey(style.BackgroundColor);
                behaviour.Border = section.GetBorderExp(style);
                section.ExceptionDetails?.ForEach(this.AddExceptionDetails);
            }

            return behaviour;
        }

        /// <summary>
        /// Evaluates the report: its parameters, the data of its data sets, the data-set aggregates,
        /// the report variables and the item models.
        /// </summary>
        public void Evaluate()
        {
            // Without a loaded definition there is nothing to evaluate.
            if (!this.HasReport)
            {
                return;
            }

            ReportUtil.UpdateMethodType("BoldReports.RDL.Data.ReportModel", "Evaluate");
            // The start time is kept so EvaluateTime can be recorded even when evaluation fails.
            DateTime start = DateTime.Now;
            try
            {
                // Parameters come first because data set queries and filters depend on them. They
                // are evaluated only once per load.
                this.EvaluateParameters();
                // A non-empty name from GetHiddenParamName stops evaluation with RE0073 before any
                // data set is fetched. The error is recorded, not thrown to the caller.
                string hiddenParameter = this.ParameterModel.GetHiddenParamName();
                if (!string.IsNullOrEmpty(hiddenParameter))
                {
                    throw ReportUtil.UpdateException(this.CommonProperties, "RE0073", hiddenParameter);
                }

                // The data sets are fetched before the aggregates and variables, because both read
                // the fetched rows.
                this.ProcessedData.UpdateDataSets();
                this.EvaluateDataSetScopes();
                this.EvaluateVariables();
                // The current data set and row are cleared, so item models start without the row
                // left over from the aggregate and variable steps.
                this.ExpressionEngine.DataSetName = null;
                this.ExpressionEngine.Data = null;

                // The body is evaluated first, then the header and footer, which are skipped when
                // absent.
                this.BodyReportItemModels.Evaluate();
                if (this.HeaderReportItemModels != null)
                {
                    this.HeaderReportItemModels.Evaluate();
                }
                if (this.FooterReportItemModels != null)
                {
                    this.FooterReportItemModels.Evaluate();
                }

                // The report, body, header and footer behaviours are evaluated last, after all
                // item models.
                this.EvaluateBehaviour();
                // This is reached only when every step succeeded. A caught exception leaves
                // IsEvaluatedReport false.
                this.IsEvaluatedReport = true;
            }
            catch (Exception ex)
            {
                // Any failure is recorded in ExceptionDetails. A non-ReportException is wrapped as
                // RE0003 by AddException.
                this.AddException(ex, "Evaluate");
            }

            if (this.ExecutionInfo != null)
            {
                // EvaluateTime, in milliseconds, is written whether or not evaluation succeeded.
                this.ExecutionInfo.EvaluateTime = (DateTime.Now - start).TotalMilliseconds;
            }
        }

        /// <summary>
        /// Evaluates again the items whose values depend on the render format.
        /// </summary>
        public void EvaluateRenderFormat()
        {
            // Unless some item depends on the render format, nothing has to be evaluated again.
            if (!this.HasRenderFormat)
            {
                return;
            }

            // The header and footer collections may be null and are skipped.
            foreach (ReportModelContentCollection models in new ReportModelContentCollection[] { this.BodyReportItemModels, this.HeaderReportItemModels, this.FooterReportItemModels })
            {
                if (models == null)
                {
                    continue;
                }

                // A model is skipped when its container also depends on the render format, so only
                // the outermost such model of each chain is called. The ToList snapshot lets
                // Evaluate change the collection without breaking the loop.
                foreach (IReportItemModeler model in models.Where(item => item != null && item.HasRenderFormat && (item.ContainerModel == null || !item.ContainerModel.HasRenderFormat)).ToList())
                {
                    model.Evaluate();
                }
            }
        }

        /// <summary>
        /// Updates the size of the evaluated item models.
        /// </summary>
        public void UpdateSize()
        {
            // The body collection is used without a null check; the constructor and ClearReport
            // always give it an instance.
            this.BodyReportItemModels.UpdateSize();
            if (this.HeaderReportItemModels != null)
            {
                this.HeaderReportItemModels.UpdateSize();
            }
            if (this.FooterReportItemModels != null)
            {
                this.FooterReportItemModels.UpdateSize();
            }
        }

        /// <summary>
        /// Sets the render format the expressions read through Globals!RenderFormat.
        /// </summary>
        public void SetRenderFormat(string format)
        {
            // This is the name expressions read as Globals!RenderFormat.Name.
            this.Globals.RenderFormat.Name = format;
            // Only "RPL" and "HTML" count as interactive, compared without case. For example,
            // "html" gives true and "PDF" gives false.
            this.Globals.RenderFormat.IsInteractive = string.Equals(format, "RPL", StringComparison.OrdinalIgnoreCase) || string.Equals(format, "HTML", StringComparison.OrdinalIgnoreCase);
        }

        private void EvaluateParameters()
        {
            // This runs only once per load; SetParameters updates the values directly instead of
            // resetting this flag.
            if (!this.IsParameterEvaluated && this.ParameterModel != null)
            {
                this.ParameterModel.Evaluate();
                this.IsParameterEvaluated = true;
            }
        }

        private void EvaluateDataSetScopes()
        {
            if (this.dataSetScopes == null)
            {
                return;
            }

            // There is one pass per data set scope made by PushDataSetScopes.
            foreach (KeyValuePair<string, BaseGroupInfo> scope in this.dataSetScopes)
            {
                // A scope whose data set no expression aggregates over has no summary, scope or
                // miscellaneous fields. It is skipped, so its rows are not read here.
                if (scope.Value.SummaryFields.Count == 0 && scope.Value.ScopeFields.Count == 0 && scope.Value.MiscellaneousFields.Count == 0)
                {
                    continue;
                }

                // A data set without rows is given an empty list, so its aggregates are taken over
                // no rows.
                IEnumerable rows = this.ProcessedData.GetDataSource(scope.Key) as IEnumerable;
                this.ExpressionEngine.DataSetName = scope.Key;
                // MiscellaneousValues is created the first time it is needed and then shared by
                // all scopes.
                this.ExpressionEngine.MiscellaneousValues = this.ExpressionEngine.MiscellaneousValues ?? new List<ReportingEngineFieldValue>();
                ReportingAggEngine engine = new ReportingAggEngine() { Model = this, GroupInfo = scope.Value, DataSource = rows ?? new List<ReportData>() };
                // The engine computes the aggregate values of the scope over its rows. The values
                // are added to the expression engine, and the engine is disposed before the next
                // scope.
                List<ReportFieldValue> values = engine.PopulateValue();
                this.ExpressionEngine.AddAggregationFieldValue(values);
                engine.DisposeEngine();
            }

            // The current data set is cleared after the loop so later steps do not evaluate
            // against the last scope.
            this.ExpressionEngine.DataSetName = null;
        }

        private void EvaluateVariables()
        {
            // This list is null only when no report has been loaded.
            if (this.ExpressionEngine.ReportVariables == null)
            {
                return;
            }

            foreach (VariableInfo variable in this.ExpressionEngine.ReportVariables)
            {
                // The values are computed in definition order, one expression per variable.
                variable.Value = this.GetEvalExpression(variable.Expression);
            }
        }

        private void EvaluateBehaviour()
        {
            // Each part with its expression keys is evaluated into its value object.
            this.ReportBehaviour = this.EvaluateBehaviour(this.ReportBehaviourExp);
            this.BodyBehaviour = this.EvaluateBehaviour(this.BodyBehaviourExp);
            this.HeaderBehaviour = this.EvaluateBehaviour(this.HeaderBehaviourExp);
            this.FooterBehaviour = this.EvaluateBehaviour(this.FooterBehaviourExp);
        }

        private ReportExpval EvaluateBehaviour(ReportExp behaviourExp)
        {
            // A null expression gives a null behaviour. After InitilizeReport has run, none of the
            // four is null.
            if (behaviourExp == null)
            {
                return null;
            }

            ReportExpval behaviour = new ReportExpval();
            if (behaviourExp.CustomPropertiesExp != null)
            {
                behaviour.CustomPropertiesExpVal = new CustomPropertiesExpVal();
                foreach (CustomPropertyExp property in behaviourExp.CustomPropertiesExp)
                {
                    // The name and value of each custom property are both evaluated to text.
                    behaviour.CustomPropertiesExpVal.Add(new CustomPropertyExpVal() { Name = this.GetEvalExpressionString(property.Name), Value = this.GetEvalExpressionString(property.Value) });
                }
            }

            // The image source is copied only when there is an image value, matching how
            // GetBehaviourExp stored them.
            if (behaviourExp.ImageValue != null)
            {
                behaviour.ImageSource = behaviourExp.ImageSource;
                behaviour.ImageValue = this.GetEvalExpressionString(behaviourExp.ImageValue);
            }

            // As when parsing, a temporary ContainerItemModel evaluates the border, and its errors
            // go to ExceptionDetails.
            ContainerItemModel section = new ContainerItemModel() { Model = this };
            behaviour.BackgroudColor = this.GetEvalExpressionString(behaviourExp.BackgroundColor);
            behaviour.Border = section.GetBorderEval(behaviourExp.Border);
            section.ExceptionDetails?.ForEach(this.AddExceptionDetails);
            return behaviour;
        }

        private void AddException(Exception ex, string methodName)
        {
            // A ReportException keeps its own error information. Any other exception is wrapped as
            // RE0003 with its message, stack trace and the name of the failing method.
            ReportException reportException = ex as ReportException;
            if (reportException == null)
            {
                reportException = ReportUtil.UpdateException(this.CommonProperties, "RE0003", null, null, null, null, ex.Message, ex.StackTrace, ex, methodName, "ReportModel");
            }

            // Only the error information is stored; a duplicate of an earlier code and message is
            // dropped.
            this.AddExceptionDetails(reportException.ErrorInformation);
        }

        #endregion

        #region Expressions

        /// <summary>
        /// Parses the expression and returns the key it is evaluated by; a value that is not an
        /// expression is returned as it is.
        /// </summary>
        public string GetExpressionKey(string expression)
        {
            // Values that are not expressions pass through unchanged. This method needs an
            // expression engine, so it only works after LoadReport.
            return this.ExpressionEngine.GetExpressionKey(expression);
        }

        /// <summary>
        /// Evaluates the expression of the key; a value that is not a key is returned as it is.
        /// </summary>
        public object GetEvalExpression(string key)
        {
            return this.ExpressionEngine.GetEvalExpression(key);
        }

        /// <summary>
        /// Evaluates the expression of the key to text.
        /// </summary>
        public string GetEvalExpressionString(string key)
        {
            return this.ExpressionEngine.GetEvalExpressionString(key);
        }

        /// <summary>
        /// Returns whether the report uses a thread-static store for its evaluation state, as it
        /// does when pages are made on demand with virtual evaluation.
        /// </summary>
        public bool UseThreadStaticBackStore()
        {
            // Both conditions must hold: virtual evaluation is enabled, and a PerformanceSetting
            // exists with a PageCreation other than Default.
            return this.EnableVirtualEvaluation && this.PerformanceSetting != null && this.PerformanceSetting.PageCreation != PageCreation.Default;
        }

        /// <summary>
        /// Reads the values of the custom attributes the expressions use from the report server.
        /// </summary>
        public void GetAttributeValues()
        {
            // Only attributes that have no value yet are requested. Attributes already filled are
            // never asked for again.
            List<string> names = this.CustomAttributes.Where(attribute => string.IsNullOrEmpty(attribute.Value)).Select(attribute => attribute.Key).ToList();
            // Without a reporting server, or with nothing to ask for, no request is made.
            if (names.Count == 0 || this.ReportingServer == null)
            {
                return;
            }

            string errorMessage;
            Dictionary<string, string> values = new ServerReportProcessor(this).GetAttributeValues(names, out errorMessage, false);
            // Returned values overwrite the entries. Names the server leaves out keep their empty
            // value.
            if (values != null)
            {
                foreach (KeyValuePair<string, string> value in values)
                {
                    this.CustomAttributes[value.Key] = value.Value;
                }
            }
        }

        /// <summary>
        /// Finds the report item of the name and tells whether it is in a tablix, and in a matrix
        /// (a tablix with column groups) as a header or as a cell.
        /// </summary>
        /// <returns>The tablix that holds the item, or null.</returns>
        public Tablix GetParentModel(string name, out bool isMatrixItem, out bool isTablixMember, out bool isMatrixCell)
        {
            // All three flags start false, so they stay false when the item is not found or is
            // outside any tablix.
            isMatrixItem = false;
            isTablixMember = false;
            isMatrixCell = false;
            if (string.IsNullOrEmpty(name) || this.Report == null)
            {
                return null;
            }

            // The body is searched first, then the header, then the footer, and the first tablix
            // found wins.
            List<ReportItems> roots = new List<ReportItems>() { this.Body != null ? this.Body.ReportItems : null, this.HeaderReportItems, this.FooterReportItems };
            foreach (ReportItems items in roots)
            {
                Tablix tablix = this.FindTablix(items, name, ref isMatrixItem, ref isTablixMember, ref isMatrixCell);
                if (tablix != null)
                {
                    return tablix;
                }
            }

            return null;
        }

        /// <summary>
        /// This returns the innermost tablix that holds the named item and sets the flags for it.
        /// Rectangles are searched before the item itself is tested as a tablix.
        /// </summary>
        private Tablix FindTablix(IEnumerable reportItems, string name, ref bool isMatrixItem, ref bool isTablixMember, ref bool isMatrixCell)
        {
            if (reportItems == null)
            {
                return null;
            }

            foreach (object item in reportItems)
            {
                Rectangle rectangle = item as Rectangle;
                if (rectangle != null)
                {
                    Tablix inner = this.FindTablix(rectangle.ReportItems, name, ref isMatrixItem, ref isTablixMember, ref isMatrixCell);
                    if (inner != null)
                    {
                        return inner;
                    }
                }

                Tablix tablix = item as Tablix;
                if (tablix == null)
                {
                    continue;
                }

                // A tablix counts as a matrix when any member of its column hierarchy, at any
                // depth, has a group.
                bool hasColumnGroups = tablix.TablixColumnHierarchy != null && HasGroups(tablix.TablixColumnHierarchy.TablixMembers);
                bool inBody = false;
                if (tablix.TablixBody != null && tablix.TablixBody.TablixRows != null)
                {
                    foreach (TablixRow row in tablix.TablixBody.TablixRows)
                    {
                        // inBody is true when a body cell holds the item, directly or nested in a
                        // rectangle or tablix inside the cell.
                        if (row.TablixCells != null && row.TablixCells.Any(cell => cell != null && cell.CellContents != null && Contains(cell.CellContents.ReportItem, name)))
                        {
                            inBody = true;
                        }
                    }
                }

                // Header and corner items count as tablix members as well. Only an item found in a
                // body cell of a matrix is a matrix cell. For example, in a tablix with a column
                // group, a cell text box sets all three flags, while a row header text box leaves
                // isMatrixCell false.
                if (inBody || GetTablixReportItems(tablix).Any(inner => Contains(inner, name)))
                {
                    isTablixMember = true;
                    isMatrixItem = hasColumnGroups;
                    isMatrixCell = hasColumnGroups && inBody;
                    // The search continues inside the tablix for a nested tablix holding the item.
                    // If one is found, the flags are set again for it and it is returned;
                    // otherwise this tablix is returned.
                    Tablix nested = this.FindTablix(GetTablixReportItems(tablix), name, ref isMatrixItem, ref isTablixMember, ref isMatrixCell);
                    return nested ?? tablix;
                }
            }

            return null;
        }

        private static bool HasGroups(TablixMembers members)
        {
            // The search recurses, so a group on a nested member also counts.
            return members != null && members.Any(member => member != null && (member.Group != null || HasGroups(member.TablixMembers)));
        }

        /// <summary>
        /// This tells whether the item is the named item or holds it, searching rectangles and
        /// tablix contents recursively. Names are compared with exact case.
        /// </summary>
        private static bool Contains(ReportItem reportItem, string name)
        {
            if (reportItem == null)
            {
                return false;
            }
            if (reportItem.Name == name)
            {
                return true;
            }

            Rectangle rectangle = reportItem as Rectangle;
            if (rectangle != null && rectangle.ReportItems != null && rectangle.ReportItems.Any(item => Contains(item, name)))
            {
                return true;
            }

            return GetTablixReportItems(reportItem as Tablix).Any(item => Contains(item, name));
        }

        /// <summary>
        /// Returns the report items of the cells, headers and corner of a tablix.
        /// </summary>
        private static IEnumerable<ReportItem> GetTablixReportItems(Tablix tablix)
        {
            // This collects only the items placed directly in body cells, then column headers, row
            // headers and corner cells. Items nested inside those items are not included. A null
            // tablix gives an empty list.
            List<ReportItem> items = new List<ReportItem>();
            if (tablix == null)
            {
                return items;
            }

            if (tablix.TablixBody != null && tablix.TablixBody.TablixRows != null)
            {
                foreach (TablixRow row in tablix.TablixBody.TablixRows)
                {
                    if (row.TablixCells != null)
                    {
                        items.AddRange(row.TablixCells.Where(cell => cell != null && cell.CellContents != null && cell.CellContents.ReportItem != null).Select(cell => cell.CellContents.ReportItem));
                    }
                }
            }

            if (tablix.TablixColumnHierarchy != null)
            {
                AddHeaderItems(tablix.TablixColumnHierarchy.TablixMembers, items);
            }
            if (tablix.TablixRowHierarchy != null)
            {
                AddHeaderItems(tablix.TablixRowHierarchy.TablixMembers, items);
            }

            if (tablix.TablixCorner != null && tablix.TablixCorner.TablixCornerRows != null)
            {
                foreach (object row in tablix.TablixCorner.TablixCornerRows)
                {
                    // Each corner row is read as a sequence of cells; a row that is not enumerable
                    // is skipped.
                    IEnumerable cells = row as IEnumerable;
                    if (cells == null)
                    {
                        continue;
                    }
                    foreach (object cell in cells)
                    {
                        TablixCornerCell cornerCell = cell as TablixCornerCell;
                        if (cornerCell != null && cornerCell.CellContents != null && cornerCell.CellContents.ReportItem != null)
                        {
                            items.Add(cornerCell.CellContents.ReportItem);
                        }
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// This walks the members depth first, adding a member's header item before those of its
        /// child members.
        /// </summary>
        private static void AddHeaderItems(TablixMembers members, List<ReportItem> items)
        {
            if (members == null)
            {
                return;
            }

            foreach (TablixMember member in members)
            {
                if (member == null)
                {
                    continue;
                }
                if (member.TablixHeader != null && member.TablixHeader.CellContents != null && member.TablixHeader.CellContents.ReportItem != null)
                {
                    items.Add(member.TablixHeader.CellContents.ReportItem);
                }
                AddHeaderItems(member.TablixMembers, items);
            }
        }

        /// <summary>
        /// Makes the filters of a data set, data region or group into filter expressions of the
        /// expression engine.
        /// </summary>
        public List<ExpFilter> GetExpFilters(Filters filters)
        {
            List<ExpFilter> expFilters = new List<ExpFilter>();
            if (filters == null)
            {
                return expFilters;
            }

            foreach (Filter filter in filters)
            {
                // A filter expression written without "=" is treated as a quoted text literal by
                // StripEqualSign.
                string expression = StripEqualSign(filter.FilterExpression);
                // Null filter values are dropped first, so the indexes used below count only real
                // values.
                List<FilterValue> values = filter.FilterValues != null ? filter.FilterValues.Where(value => value != null).ToList() : new List<FilterValue>();
                switch (filter.Operator)
                {
                    case FilterOperators.TopN:
                    case FilterOperators.BottomN:
                    case FilterOperators.TopPercent:
                    case FilterOperators.BottomPercent:
                        // The Top and Bottom operators select rows rather than test each one. The
                        // filter expression and the first value (N or the percent) are kept as
                        // separate keys, and a missing value becomes "0".
                        expFilters.Add(new ExpFilter()
                        {
                            IsSelectType = true,
                            OperatorType = filter.Operator,
                            FilterExp = this.GetExpressionKey("=" + expression),
                            FieldValue = values.Count > 0 ? this.GetExpressionKey(values[0].Value) : "0"
                        });
                        continue;
                }

                string condition;
                switch (filter.Operator)
                {
                    case FilterOperators.In:
                        // Each value becomes one test, and the tests are joined with OrElse. An
                        // expression value (for example a multi-value parameter) is tested with
                        // IIf(IsArray(...)): it is searched when it is an array and compared when
                        // it is not. Literal values are compared as typed literals.
                        condition = string.Join(" OrElse ", values.Select(value => IsExpression(value.Value)
                            ? "IIf(IsArray(" + StripEqualSign(value.Value) + "), (" + StripEqualSign(value.Value) + ").Contains(" + expression + "), (" + expression + ") = (" + StripEqualSign(value.Value) + "))"
                            : "(" + expression + ") = " + GetFilterLiteral(value)).ToArray());
                        // An In filter with no values passes no row.
                        if (string.IsNullOrEmpty(condition))
                        {
                            condition = "False";
                        }
                        break;
                    case FilterOperators.Between:
                        // Between uses the first two values as inclusive bounds, and a missing
                        // bound becomes Nothing.
                        condition = "(" + expression + ") >= " + GetFilterOperand(values, 0) + " AndAlso (" + expression + ") <= " + GetFilterOperand(values, 1);
                        break;
                    case FilterOperators.Like:
                        condition = "(" + expression + ") Like " + GetFilterOperand(values, 0);
                        break;
                    default:
                        // For example, an expression "=Fields!Qty.Value" with GreaterThan and the
                        // Integer value "10" becomes (Fields!Qty.Value) > CLng("10").
                        condition = "(" + expression + ") " + GetComparison(filter.Operator) + " " + GetFilterOperand(values, 0);
                        break;
                }

                // The built condition is parsed with a leading "=" so the engine treats it as an
                // expression.
                expFilters.Add(new ExpFilter() { IsSelectType = false, OperatorType = filter.Operator, FilterExp = this.GetExpressionKey("=" + condition) });
            }

            return expFilters;
        }

        /// <summary>
        /// Equal, and any operator not listed here, map to "=".
        /// </summary>
        private static string GetComparison(FilterOperators filterOperator)
        {
            switch (filterOperator)
            {
                case FilterOperators.NotEqual:
                    return "<>";
                case FilterOperators.GreaterThan:
                    return ">";
                case FilterOperators.GreaterThanOrEqual:
                    return ">=";
                case FilterOperators.LessThan:
                    return "<";
                case FilterOperators.LessThanOrEqual:
                    return "<=";
                default:
                    return "=";
            }
        }

        private static string GetFilterOperand(List<FilterValue> values, int index)
        {
            // A value the filter does not have becomes Nothing.
            if (values.Count <= index)
            {
                return "Nothing";
            }

            FilterValue value = values[index];
            // An expression value is wrapped in parentheses so that its operators bind before the
            // comparison around it.
            return IsExpression(value.Value) ? "(" + StripEqualSign(value.Value) + ")" : GetFilterLiteral(value);
        }

        /// <summary>
        /// Writes a literal filter value as an expression of the value's data type.
        /// </summary>
        private static string GetFilterLiteral(FilterValue value)
        {
            // Quotes are doubled as a VB string literal needs, so O"Neil becomes "O""Neil". A null
            // value becomes an empty string literal.
            string text = "\"" + (value.Value ?? string.Empty).Replace("\"", "\"\"") + "\"";
            switch (value.DataType)
            {
                case DataTypes.Boolean:
                    return "CBool(" + text + ")";
                case DataTypes.DateTime:
                    return "CDate(" + text + ")";
                case DataTypes.Integer:
                    return "CLng(" + text + ")";
                case DataTypes.Float:
                    return "CDbl(" + text + ")";
                case DataTypes.Decimal:
                    return "CDec(" + text + ")";
                // String and any other data type stay as quoted text.
                default:
                    return text;
            }
        }

        private static bool IsExpression(string value)
        {
            // Leading white space is ignored, so " =Now()" counts as an expression.
            return value != null && value.Trim().StartsWith("=");
        }

        private static string StripEqualSign(string value)
        {
            if (value == null)
            {
                // A missing value is written as Nothing.
                return "Nothing";
            }

            string trimmed = value.Trim();
            // An expression loses its "="; anything else becomes a quoted literal. For example,
            // "=Fields!A.Value" gives Fields!A.Value, and Sales gives "Sales".
            return trimmed.StartsWith("=") ? trimmed.Substring(1) : "\"" + trimmed.Replace("\"", "\"\"") + "\"";
        }

        #endregion

        #region Data context

        /// <summary>
        /// The data an expression reads, saved while another context is evaluated.
        /// </summary>
        private class DataState
        {
            /// <summary>
            /// These fields mirror the engine properties that PushData saves and PopData writes
            /// back.
            /// </summary>
            internal object Data;
            internal string DataSetName;
            internal List<ReportFieldValue> ExpressionFieldValues;
            internal Dictionary<string, object> FieldValues;
            internal string ReportItemName;
            internal IReportItemModeler ReportItemModel;
        }

        /// <summary>
        /// Saves the data the expressions read.
        /// </summary>
        public void PushData()
        {
            if (this.dataStates == null)
            {
                this.dataStates = new Stack<DataState>();
            }

            // The field-value list and dictionary are copied, so later changes the engine makes to
            // its collections do not alter the saved state. The row data and item model are kept
            // as references.
            this.dataStates.Push(new DataState()
            {
                Data = this.ExpressionEngine.Data,
                DataSetName = this.ExpressionEngine.DataSetName,
                ExpressionFieldValues = this.ExpressionEngine.ExpressionFieldValues != null ? new List<ReportFieldValue>(this.ExpressionEngine.ExpressionFieldValues) : null,
                FieldValues = this.ExpressionEngine.FieldValues != null ? new Dictionary<string, object>(this.ExpressionEngine.FieldValues) : null,
                ReportItemName = this.ExpressionEngine.ReportItemName,
                ReportItemModel = this.ExpressionEngine.ReportItemModel
            });
        }

        /// <summary>
        /// Restores the data saved by the last PushData.
        /// </summary>
        public void PopData()
        {
            // A pop without a matching push does nothing.
            if (this.dataStates == null || this.dataStates.Count == 0)
            {
                return;
            }

            DataState state = this.dataStates.Pop();
            this.ExpressionEngine.Data = state.Data;
            this.ExpressionEngine.DataSetName = state.DataSetName;
            this.ExpressionEngine.ExpressionFieldValues = state.ExpressionFieldValues;
            this.ExpressionEngine.FieldValues = state.FieldValues;
            this.ExpressionEngine.ReportItemName = state.ReportItemName;
            this.ExpressionEngine.ReportItemModel = state.ReportItemModel;
        }

        /// <summary>
        /// Makes the fields of the data set the ones expressions read their values through.
        /// </summary>
        public void PushReportDataSetEngine(string dataSetName)
        {
            if (this.dataSetEngines == null)
            {
                this.dataSetEngines = new Stack<ReportingAggEngineBase>();
            }

            // The current field engine, which may be null, is saved before it is replaced.
            this.dataSetEngines.Push(this.ExpressionEngine.FieldEngineBase);
            ReportingAggEngineBase engine = new ReportingAggEngineBase() { Model = this };
            // With no data set name, or no ProcessedData, the new engine gets no rows and is not
            // initialized.
            if (!string.IsNullOrEmpty(dataSetName) && this.ProcessedData != null)
            {
                engine.DataSource = this.ProcessedData.GetDataSource(dataSetName);
                engine.IntializeEngine();
            }

            this.ExpressionEngine.FieldEngineBase = engine;
        }

        /// <summary>
        /// Restores the field engine saved by the last PushReportDataSetEngine.
        /// </summary>
        public void PopReportDataSetEngine(string dataSetName)
        {
            ReportingAggEngineBase engine = this.ExpressionEngine.FieldEngineBase;
            // The saved engine comes back; with nothing saved, the engine's field engine becomes
            // null.
            this.ExpressionEngine.FieldEngineBase = this.dataSetEngines != null && this.dataSetEngines.Count > 0 ? this.dataSetEngines.Pop() : null;
            if (engine != null)
            {
                // The engine being replaced has its initialized properties released.
                engine.DisposeIntializeProperties();
            }
        }

        #endregion

        #region Parameters and data sources

        /// <summary>
        /// Returns the parameters of the report with their values, evaluating them the first time.
        /// </summary>
        public ReportParameterInfoCollection GetParameters()
        {
            // Without a loaded report, or without a parameter model, there are no parameters to
            // return.
            if (!this.HasReport || this.ParameterModel == null)
            {
                return null;
            }

            // Parameters are evaluated on the first call only. Later calls return the same
            // collection.
            this.EvaluateParameters();
            ReportParameterInfoCollection parameters = this.ParameterModel.ParametersExpVal;
            if (parameters != null)
            {
                foreach (ReportParameterInfo parameter in parameters)
                {
                    ParameterModelExp parameterExp;
                    // The relation info found when parsing is copied onto each value by parameter
                    // name. A parameter without a parsed entry keeps what it has.
                    if (this.ParameterModel.ParametersExp != null && this.ParameterModel.ParametersExp.TryGetValue(parameter.Name, out parameterExp))
                    {
                        parameter.RelationInfo = parameterExp.RelationInfo;
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Sets values of report parameters; the parameters and data sets that depend on them are
        /// evaluated again.
        /// </summary>
        public void SetParameters(IEnumerable<ReportParameter> reportParameters)
        {
            // Before a report is loaded or its parameters are known, there is nothing to set.
            if (reportParameters == null || this.ParameterModel == null || this.ParameterModel.ParametersExpVal == null)
            {
                return;
            }

            foreach (ReportParameter reportParameter in reportParameters)
            {
                if (reportParameter == null)
                {
                    continue;
                }

                // Names are matched without case, and a name the report does not define is
                // skipped.
                ReportParameterInfo parameter = this.ParameterModel.ParametersExpVal.FirstOrDefault(item => string.Equals(item.Name, reportParameter.Name, StringComparison.OrdinalIgnoreCase));
                if (parameter == null)
                {
                    continue;
                }

                List<string> values = reportParameter.Values != null ? reportParameter.Values.ToList() : new List<string>();
                // The labels are used only when there is one per value; otherwise the values
                // double as labels. For example, values [1, 2] with labels [One] give labels [1,
                // 2].
                List<string> labels = reportParameter.Labels != null && reportParameter.Labels.Count == values.Count ? reportParameter.Labels.ToList() : values.ToList();
                // Parameters that are already evaluated are updated through the parameter model.
                // Otherwise the values are stored and marked as modified and set in code, for the
                // first evaluation to use.
                if (this.IsParameterEvaluated)
                {
                    this.ParameterModel.UpdateParameterValues(parameter, values, labels);
                }
                else
                {
                    parameter.Values = values;
                    parameter.Labels = labels;
                    parameter.IsModified = true;
                    parameter.IsSetCodeBehind = true;
                }

                // Used data sets that depend on the parameter lose their cached data, so the next
                // evaluation fetches them with the new value.
                foreach (DataSetInfo info in this.DataSetDetails.Where(item => item.IsUsedDataSet && item.DependentParameters != null && item.DependentParameters.Contains(parameter.Name)))
                {
                    this.ProcessedData.RemoveDataSet(info.Name);
                }
            }

            // The report must be evaluated again after any parameter change.
            this.IsEvaluatedReport = false;
        }

        /// <summary>
        /// Sets the credentials the data sources connect with.
        /// </summary>
        public void SetDataSourceCredentials(IEnumerable<DataSourceCredentials> credentials)
        {
            if (credentials == null)
            {
                return;
            }

            if (this.dataSourceCredentials == null)
            {
                // Names are compared without case, so "Sales" and "SALES" refer to the same data
                // source.
                this.dataSourceCredentials = new Dictionary<string, DataSourceCredentials>(StringComparer.OrdinalIgnoreCase);
            }

            foreach (DataSourceCredentials credential in credentials)
            {
                if (credential != null && !string.IsNullOrEmpty(credential.Name))
                {
                    // A later credential with the same name replaces the earlier one.
                    this.dataSourceCredentials[credential.Name] = credential;
                    if (this.ProcessedData != null)
                    {
                        // The data sets of that source are dropped so they are fetched again with
                        // the new credentials.
                        this.ProcessedData.RemoveDataSetsOfDataSource(credential.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the credentials set for the data source, or null.
        /// </summary>
        internal DataSourceCredentials GetDataSourceCredentials(string dataSourceName)
        {
            DataSourceCredentials credentials;
            // The null name is checked first because Dictionary throws on a null key.
            if (this.dataSourceCredentials != null && dataSourceName != null && this.dataSourceCredentials.TryGetValue(dataSourceName, out credentials))
            {
                return credentials;
            }
            return null;
        }

        /// <summary>
        /// Returns the data sources of the report.
        /// </summary>
        public ReportDataSourceInfoCollection GetDataSources()
        {
            ReportDataSourceInfoCollection dataSources = new ReportDataSourceInfoCollection();
            if (this.ReportDataSources == null)
            {
                return dataSources;
            }

            foreach (DataSource dataSource in this.ReportDataSources)
            {
                ConnectionProperties properties = dataSource.ConnectionProperties;
                // Credentials set by the caller take precedence over the definition for
                // IntegratedSecurity and UserName. The other values always come from the
                // definition.
                DataSourceCredentials credentials = this.GetDataSourceCredentials(dataSource.Name);
                dataSources.Add(new ReportDataSourceInfo()
                {
                    DataSourceName = dataSource.Name,
                    SharedDataSourceName = dataSource.DataSourceReference,
                    DataProvider = properties != null ? properties.DataProvider : null,
                    ConnectString = properties != null ? properties.ConnectString : null,
                    IntegratedSecurity = credentials != null ? credentials.IntegratedSecurity : properties != null && properties.IntegratedSecurity,
                    UserName = credentials != null ? credentials.UserId : properties != null ? properties.UserName : null,
                    Prompt = properties != null ? properties.Prompt : null
                });
            }

            return dataSources;
        }

        /// <summary>
        /// Returns the number of records of each data set.
        /// </summary>
        public List<BoldReports.Web.DataSetInfo> GetDataSetRecordsCount()
        {
            List<BoldReports.Web.DataSetInfo> counts = new List<BoldReports.Web.DataSetInfo>();
            if (this.ReportDataSets == null)
            {
                return counts;
            }

            // Parameters are evaluated first, since the rows of a data set may depend on them.
            this.EvaluateParameters();
            foreach (DataSet dataSet in this.ReportDataSets)
            {
                // A data set whose rows are missing or are not an ICollection reports 0 records.
                ICollection rows = this.ProcessedData.GetDataSource(dataSet.Name) as ICollection;
                counts.Add(new BoldReports.Web.DataSetInfo() { Name = dataSet.Name, RecordCount = rows != null ? rows.Count : 0 });
            }

            return counts;
        }

        /// <summary>
        /// Returns whether the report reads the user (User!UserID), which keeps it out of a cache
        /// common to all users.
        /// </summary>
        public bool HasUserProfiles(out string errorMsg)
        {
            errorMsg = string.Empty;
            // This is true only after an expression engine exists and has recorded a reference to
            // the user ID.
            if (this.ExpressionEngine != null && this.ExpressionEngine.HasUserId)
            {
                errorMsg = "The report refers to User!UserID, so it cannot be cached for all users.";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes the date and time formats of the user profile for reading parameter values.
        /// </summary>
        public void UpdateUserProfile()
        {
            // Nothing is copied unless the profile has a date or a time format.
            if (this.UserProfile == null || (string.IsNullOrEmpty(this.UserProfile.DateFormat) && string.IsNullOrEmpty(this.UserProfile.TimeFormat)))
            {
                return;
            }

            if (this.LocaleSettings == null)
            {
                this.LocaleSettings = new LocaleSettings();
            }

            // Both formats are copied even when one is empty. For example, a date format with an
            // empty time format clears LocaleSettings.TimeFormat.
            this.LocaleSettings.DateFormat = this.UserProfile.DateFormat;
            this.LocaleSettings.TimeFormat = this.UserProfile.TimeFormat;
        }

        /// <summary>
        /// Raises the SubreportProcessing event, for the caller to give a subreport its data.
        /// </summary>
        public void RaiseSubreportProcessingEvent(SubreportProcessingEventArgs args)
        {
            // Nothing is raised when no handler is attached.
            if (this.SubreportProcessing != null)
            {
                this.SubreportProcessing(this, args);
            }
        }

        #endregion

        #region Errors

        /// <summary>
        /// Records an error of the report.
        /// </summary>
        public void AddExceptionDetails(ErrorInformation errorInformation)
        {
            // A null entry, or one with the same code and message as an earlier entry, is not
            // added.
            if (errorInformation != null && !this.ExceptionDetails.Any(detail => detail.Code == errorInformation.Code && detail.Message == errorInformation.Message))
            {
                this.ExceptionDetails.Add(errorInformation);
            }
        }

        /// <summary>
        /// Raises the ReportException event for an error of a report item.
        /// </summary>
        /// <returns>True when a handler took the error.</returns>
        public bool RaiseReportExceptionEvent(string errorCode, string message, Exception exception, string errorDetail, string methodName, string className)
        {
            // Returning false tells the caller that no handler saw the error, so it has to deal
            // with the error itself.
            if (this.ReportException == null)
            {
                return false;
            }

            this.ReportException(this, new ReportErrorOccurredEventArgs()
            {
                ErrorCode = errorCode,
                Message = message,
                Exception = exception,
                ErrorDetail = errorDetail,
                MethodName = methodName,
                ClassName = className
            });
            return true;
        }

        /// <summary>
        /// Raises the ShowError event with the details of a report item's error.
        /// </summary>
        public void RaiseShowErrorEvent(ShowErrorEventArgs args)
        {
            if (this.ShowError != null)
            {
                this.ShowError(this, args);
            }
        }

        #endregion

        #region Interactivity

        /// <summary>
        /// Notes that an item needs the whole report processed before its page is made.
        /// </summary>
        public void UpdateOnDemandProcessLimitation(bool hasLimitation)
        {
            // This flag only ever turns on. Passing false never clears it, and it stays set for
            // the life of the model.
            if (hasLimitation)
            {
                this.HasOnDemandProcessLimitation = true;
            }
        }

        public void AddToggleInfo(ReportToggleInfo toggleInfo)
        {
            // Each ReportToggleInfo is added once, as checked by List.Contains, so its index, and
            // therefore its toggle key, never changes.
            if (toggleInfo != null && !this.ToggleItemsCollection.Contains(toggleInfo))
            {
                this.ToggleItemsCollection.Add(toggleInfo);
            }
        }

        /// <summary>
        /// Records a tablix cell whose item the toggle item of the item shows or hides.
        /// </summary>
        public void AddToggleItems(TablixCellInfo cellInfo, int row, int column)
        {
            // Only cells whose item model names a toggle item are recorded.
            if (cellInfo == null || cellInfo.ItemModel == null || string.IsNullOrEmpty(cellInfo.ItemModel.ToggleItem))
            {
                return;
            }

            // Inside a subreport, the toggle item name is prefixed so that subreports with the
            // same item names do not share toggles.
            string toggleItem = this.IsSubReport ? this.SubReportName + "_" + cellInfo.ItemModel.ToggleItem : cellInfo.ItemModel.ToggleItem;
            ReportToggleInfo toggleInfo;
            // The first cell for a toggle item creates its info and appends it to
            // ToggleItemsCollection, which gives it a key.
            if (!this.ToggleItemsModel.TryGetValue(toggleItem, out toggleInfo))
            {
                toggleInfo = new ReportToggleInfo();
                this.ToggleItemsModel.Add(toggleItem, toggleInfo);
                this.AddToggleInfo(toggleInfo);
            }

            // A cell is recorded once per row, column and tablix model, so re-evaluating the same
            // cell does not add it again.
            if (!toggleInfo.TablixCells.Any(cell => cell.RowIndex == row && cell.ColumnIndex == column && cell.TablixModel == cellInfo.TablixModel))
            {
                toggleInfo.TablixCells.Add(new ToggleCell() { RowIndex = row, ColumnIndex = column, TablixModel = cellInfo.TablixModel });
            }
        }

        /// <summary>
        /// Returns the key the viewer names a toggle by.
        /// </summary>
        public string GetToggleKey(ReportToggleInfo toggleInfo)
        {
            // An info not yet known is appended first, so every call returns a key.
            this.AddToggleInfo(toggleInfo);
            // The key is the list index written with the invariant culture. For example, the third
            // toggle gets "2".
            return this.ToggleItemsCollection.IndexOf(toggleInfo).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the interactive sort of the text box of the name.
        /// </summary>
        public UserSortInfo GetSortInfo(string name)
        {
            // A null name has no sort state.
            if (name == null)
            {
                return null;
            }

            if (this.userSortInfos == null)
            {
                this.userSortInfos = new Dictionary<string, UserSortInfo>();
            }

            UserSortInfo sortInfo;
            // The first request creates the state with no direction. Later requests return the
            // same object, so a direction set on it lasts until the next load.
            if (!this.userSortInfos.TryGetValue(name, out sortInfo))
            {
                sortInfo = new UserSortInfo() { Name = name, SortDirection = SortDirection.None };
                this.userSortInfos.Add(name, sortInfo);
            }

            return sortInfo;
        }

        /// <summary>
        /// Returns the location of the bookmark, or null.
        /// </summary>
        public BookmarkInfo GetBookMarkLink(string bookmark)
        {
            BookmarkInfo info;
            // A null bookmark returns null instead of reaching TryGetValue, which would throw on a
            // null key.
            return bookmark != null && this.BookmarkInfos.TryGetValue(bookmark, out info) ? info : null;
        }

        /// <summary>
        /// Returns whether the page header (or footer) is printed on the page of the given number, counted from 1.
        /// </summary>
        public bool HasHeaderFooter(int pageNumber, int totalPages, bool isHeader)
        {
            // When there is no page, or no header or footer of the asked kind, nothing is printed.
            PageSection section = this.Page == null ? null : isHeader ? (PageSection)this.Page.PageHeader : this.Page.PageFooter;
            if (section == null)
            {
                return false;
            }

            // Page 1 is left out when the section must not print on the first page.
            if (pageNumber == 1 && !section.PrintOnFirstPage)
            {
                return false;
            }

            // The last page is left out only when the report has more than one page, so a single
            // page is governed by the first-page flag alone. For example, with 1 page,
            // PrintOnFirstPage true and PrintOnLastPage false, the section is printed.
            if (pageNumber == totalPages && totalPages > 1 && !section.PrintOnLastPage)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the file the collected text of tablix cells is written to, next to the report,
        /// and appends the text collected so far.
        /// </summary>
        public void CreateSearchTextFile()
        {
            // No file is written when no text was collected.
            if (this.SearchSB == null || this.SearchSB.Length == 0)
            {
                return;
            }

            // The file goes next to the report when ReportPath is an existing file, otherwise to
            // the temp folder.
            string directory = !string.IsNullOrEmpty(this.ReportPath) && File.Exists(this.ReportPath) ? Path.GetDirectoryName(this.ReportPath) : Path.GetTempPath();
            // The file name combines the report name (or "report") with the execution ID, for
            // example Q1_<id>.search.txt. ExecutionInfo must exist, so this works only after a
            // load. The text is appended and SearchSB is not cleared, so a second call writes the
            // same text again.
            string file = Path.Combine(directory, (this.Globals.ReportName ?? "report") + "_" + this.ExecutionInfo.ExecutionID + ".search.txt");
            File.AppendAllText(file, this.SearchSB.ToString());
        }

        #endregion

        #region Images

        /// <summary>
        /// Returns the embedded image of the name, or null.
        /// </summary>
        public EmbeddedImageInfo GetEmbeddedImage(string imageName)
        {
            // Without a name or a definition holding embedded images, null is returned.
            if (string.IsNullOrEmpty(imageName) || this.Report == null || this.Report.EmbeddedImages == null)
            {
                return null;
            }

            // Inside a subreport, a name carrying the subreport prefix is stripped back to the
            // name in the definition. For example, "Sub1_logo" becomes "logo".
            string name = this.IsSubReport && imageName.StartsWith(this.SubReportName + "_") ? imageName.Substring(this.SubReportName.Length + 1) : imageName;
            // The name is matched with exact case, and the first image with that name is used.
            EmbeddedImage image = this.Report.EmbeddedImages.FirstOrDefault(item => item.Name == name);
            return image != null ? GetImageInfo(image) : null;
        }

        /// <summary>
        /// Returns the embedded images of the report by name.
        /// </summary>
        public Dictionary<string, EmbeddedImageInfo> GetEmbeddedImageInfo()
        {
            // If two images share a name, the later one replaces the earlier in the dictionary.
            Dictionary<string, EmbeddedImageInfo> images = new Dictionary<string, EmbeddedImageInfo>();
            if (this.Report != null && this.Report.EmbeddedImages != null)
            {
                foreach (EmbeddedImage image in this.Report.EmbeddedImages)
                {
                    images[image.Name] = GetImageInfo(image);
                }
            }

            return images;
        }

        private static EmbeddedImageInfo GetImageInfo(EmbeddedImage image)
        {
            // A missing MIME type is passed on as an empty string.
            string mimeType = image.MIMEType ?? string.Empty;
            return new EmbeddedImageInfo()
            {
                Name = image.Name,
                Data = string.IsNullOrEmpty(image.ImageData) ? null : Convert.FromBase64String(image.ImageData),
                ImageFormat = ReportUtil.GetImageFormat(mimeType)
            };
        }

        /// <summary>
        /// Reads an external image from its URL, or from its file relative to the report.
        /// </summary>
        public EmbeddedImageInfo GetExternalImage(string path, string imageName, string mimeType)
        {
            // An empty path has no image.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            if (this.externalImages == null)
            {
                this.externalImages = new Dictionary<string, EmbeddedImageInfo>();
            }

            EmbeddedImageInfo info;
            // A path read before returns the cached image without reading it again.
            if (this.externalImages.TryGetValue(path, out info))
            {
                return info;
            }

            byte[] data = null;
            try
            {
                // A URL with a valid protocol is downloaded. Anything else is read as a file,
                // resolved against the report path when one is set.
                if (ReportUtil.IsValidURLProtocol(path))
                {
                    using (WebClient client = new WebClient())
                    {
                        data = client.DownloadData(path);
                    }
                }
                else
                {
                    string file = !string.IsNullOrEmpty(this.ReportPath) ? ReportUtil.GetCombinedPath(this.ReportPath, path) : path;
                    if (File.Exists(file))
                    {
                        data = File.ReadAllBytes(file);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed download or read is logged as RE0584 and not rethrown. The method then
                // returns null.
                ReportUtil.LogUnknownException(this.CommonProperties, "RE0584", "external image", ex, "GetExternalImage", "ReportModel");
            }

            // A file that does not exist or a failed read returns null before anything is cached.
            if (data == null)
            {
                return null;
            }

            // A MIME type containing "/" is used as it is. Otherwise one is built from the file
            // extension, so "logo.png" gives "image/png".
            string extension = !string.IsNullOrEmpty(mimeType) && mimeType.Contains("/") ? mimeType : "image/" + Path.GetExtension(path).TrimStart('.');
            info = new EmbeddedImageInfo() { Name = imageName, Data = data, ImageFormat = ReportUtil.GetImageFormat(extension) };
            this.externalImages[path] = info;
            return info;
        }

        /// <summary>
        /// Records an error when an item refers to an embedded image the report does not hold.
        /// </summary>
        public void ValidateEmbeddedImage(string itemName, string imageName, List<string> logEntries)
        {
            // Empty names, expression names (which are known only after evaluation) and names that
            // are found pass the check.
            if (string.IsNullOrEmpty(imageName) || (imageName.Trim().StartsWith("=")) || this.GetEmbeddedImage(imageName) != null)
            {
                return;
            }

            string message = "The image '" + imageName + "' of the report item '" + itemName + "' is not an embedded image of the report.";
            // When the caller passes a log list, the message goes there; otherwise it becomes an
            // error of the report.
            if (logEntries != null)
            {
                logEntries.Add(message);
            }
            else
            {
                this.AddExceptionDetails(new ErrorInformation() { Message = message, Detail = message });
            }
        }

        #endregion

        #region Execution log

        /// <summary>
        /// Completes the execution information of the processing that ends now.
        /// </summary>
        public void SetExecutionLog()
        {
            // There is nothing to complete before a load or a reset has created the execution
            // record.
            if (this.ExecutionInfo == null)
            {
                return;
            }

            // An end time already set in ProcessEndTime is used; otherwise the current time is.
            DateTime end = this.ProcessEndTime == default(DateTime) ? DateTime.Now : this.ProcessEndTime;
            this.ExecutionInfo.TimeEnd = end;
            // Processing time is the total time minus the time spent retrieving data. For example,
            // 1500 ms in total with 400 ms of retrieval gives 1100.
            this.ExecutionInfo.TimeProcessing = (int)(end - this.ExecutionInfo.TimeStart).TotalMilliseconds - this.ExecutionInfo.TimeDataRetrieval;
            // The profile's user replaces the recorded user name only when a profile is set.
            this.ExecutionInfo.UserName = this.UserProfile != null ? this.UserProfile.UserID : this.ExecutionInfo.UserName;
            if (this.ParameterModel != null && this.ParameterModel.ParametersExpVal != null)
            {
                // Each value of each parameter becomes one name=value pair, joined with "&", and
                // the values are not encoded. For example, A with [1, 2] and B with [x] gives
                // "A=1&A=2&B=x".
                this.ExecutionInfo.Parameters = string.Join("&", this.ParameterModel.ParametersExpVal
                    .Where(parameter => parameter.Values != null)
                    .SelectMany(parameter => parameter.Values.Select(value => parameter.Name + "=" + value)).ToArray());
            }
        }

        /// <summary>
        /// Starts the execution information of a new processing of the report.
        /// </summary>
        public void ResetExecutionLog()
        {
            // This starts a new record with a fresh ID and the current time, for a run that does
            // not reload the definition.
            this.ExecutionInfo = new ExecutionInfo()
            {
                ItemPath = this.ReportPath,
                UserName = this.UserProfile != null ? this.UserProfile.UserID : null,
                ExecutionID = Guid.NewGuid().ToString(),
                ItemAction = "Render",
                TimeStart = DateTime.Now
            };
            // Resetting the end time lets SetExecutionLog use the real end time of the new run.
            this.ProcessEndTime = default(DateTime);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Releases the definition, the data and the item models of the report.
        /// </summary>
        public void Dispose()
        {
            // The data, parameters, expression engine, report object and execution record are
            // disposed in this order and set to null, so a second Dispose skips them.
            if (this.ProcessedData != null)
            {
                this.ProcessedData.Dispose();
                this.ProcessedData = null;
            }

            if (this.ParameterModel != null)
            {
                this.ParameterModel.Dispose();
                this.ParameterModel = null;
            }

            if (this.ExpressionEngine != null)
            {
                this.ExpressionEngine.Dispose();
                this.ExpressionEngine = null;
            }

            if (this.ReportObject != null)
            {
                this.ReportObject.Dispose();
                this.ReportObject = null;
            }

            if (this.ExecutionInfo != null)
            {
                this.ExecutionInfo.Dispose();
                this.ExecutionInfo = null;
            }

            if (this.CommonProperties != null)
            {
                // CommonProperties is disposed but kept, so error calls that still pass it do not
                // meet a null.
                this.CommonProperties.Dispose();
            }

            this.BodyReportItemModels = null;
            this.HeaderReportItemModels = null;
            this.FooterReportItemModels = null;
            this.DataSources = null;
            this.Report = null;
            this.Page = null;
            this.Body = null;
            this.ReportDataSets = null;
            this.ReportDataSources = null;
            this.ReportParameters = null;
            this.ReportDataSetsHash = null;
            this.dataSourceCredentials = null;
            this.dataSetScopes = null;
            this.externalImages = null;
            this.PageModelFactory = null;
            // With HasReport false, InitilizeReport, Evaluate and GetParameters do nothing after
            // disposal.
            this.HasReport = false;
        }

        #endregion
    }
}
