using BoldReports.Models.ReportViewer;
using BoldReports.ReportViewerEnums;
using BoldReports.Shared.Serializer;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BoldReports.Models
{
    #region Properties.
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [HtmlTargetElement("bold-report-viewer")]
    [RestrictChildren("b-export-settings", "b-custom-exportitem", "b-margins", "b-page-settings" ,"b-data-sources", "b-report-parameter", "b-parameter-settings", "b-toolbar-settings", "b-custom-group", "b-custom-item", "b-tooltip")]
    public class ReportViewerProperties : BoldReports.TagHelpers.ReportsTagHelper
    {
       /// <summary>Overrides the Tag helper and returns an object holding the ReportViewer type.</summary>
        protected override object GetControlDetails()
        {
            return new { type = typeof(BoldReports.ReportViewer) };
        }

        /// <summary>Gets or sets the value of the ReportServiceUrl property, The URL of the ReportWriter is mapped to control.</summary>
        [JsonProperty("reportServiceUrl")]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ReportServiceUrl
        {
            get { return reportServiceUrl; }
            set { reportServiceUrl = value; }
        }

        string reportServiceUrl = "";

        /// <summary>Gets or sets the value of the ServiceAuthorizationToken property. The authentication token will pass to the controller if any actions are needed to be directed to the controller in a secured mode.</summary>
        [JsonProperty("serviceAuthorizationToken")]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ServiceAuthorizationToken
        {
            get { return serviceAuthorizationToken; }
            set { serviceAuthorizationToken = value; }
        }

        string serviceAuthorizationToken = "";

        /// <summary>Gets or sets the value of the ReportPath property. Specifies the path of the WDL (or) RDL file to be rendered.</summary>
        [JsonProperty("reportPath")]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ReportPath
        {
            get { return reportPath; }
            set { reportPath = value; }
        }

        string reportPath = "";

        /// <summary>Gets or sets the value of the EnableVirtualEvaluation property.</summary>
        [JsonProperty("enableVirtualEvaluation")]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableVirtualEvaluation
        {
            get { return enableVirtualEvaluation; }
            set { enableVirtualEvaluation = value; }
        }

        bool enableVirtualEvaluation = false;

        /// <summary>Gets or sets the value of the IsResponsive property. If responsive parameters are not true, the responsiveness of the parameters panel and viewer container is not maintained.</summary>
        [JsonProperty("isResponsive")]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsResponsive
        {
            get { return isResponsive; }
            set { isResponsive = value; }
        }

        bool isResponsive = true;

        /// <summary>Gets or sets the value of the WaitingPopupTemplate property. Sets the custom wait popup template while the control is loading.</summary>
        [JsonProperty("waitingPopupTemplate")]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string WaitingPopupTemplate
        {
            get { return waitingPopupTemplate; }
            set { waitingPopupTemplate = value; }
        }

        string waitingPopupTemplate = null;

        /// <summary>Gets or sets the value of the ReportServerUrl property. This URL is for the API service of the ReportWriter.</summary>
        [JsonProperty("reportServerUrl")]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ReportServerUrl
        {
            get { return reportServerUrl; }
            set { reportServerUrl = value; }
        }

        string reportServerUrl = "";

        /// <summary>Gets or sets the value of the DataSources property. Gets the collection of ReportDataSource.</summary>
        [JsonProperty("dataSources")]
        [HtmlAttributeName("dataSources")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public List<ReportDataSource> DataSources
        {
            get { return dataSources; }
            set { dataSources = value; }
        }

        List<ReportDataSource> dataSources = null;

        /// <summary>Gets or sets the value of the Parameters property. Specifies the collection of report parameters.</summary>
        [JsonProperty("parameters")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public List<ReportParameter> Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        List<ReportParameter> parameters = null;

        /// <summary>Gets or sets the value of the ToolbarSettings property.Configures the toolbar items.</summary>
        [JsonProperty("toolbarSettings")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolbarSettings ToolbarSettings
        {
            get { return toolbarSettings; }
            set { toolbarSettings = value; }
        }

        ToolbarSettings toolbarSettings = new ToolbarSettings();

        /// <summary>Gets or sets the value of the PageSettings property.</summary>
        [JsonProperty("pageSettings")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        public PageSettings PageSettings
        {
            get { return pageSettings; }
            set { pageSettings = value; }
        }

        PageSettings pageSettings = new PageSettings();

        /// <summary>Gets or sets the value of the ParameterSettings property.</summary>
        [JsonProperty("parameterSettings")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        public ParameterSettings ParameterSettings
        {
            get { return parameterSettings; }
            set { parameterSettings = value; }
        }

        ParameterSettings parameterSettings = new ParameterSettings();

        /// <summary>Gets or sets the value of the ReportLoaded property.</summary>
        [JsonProperty("reportLoaded")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ReportLoaded
        {
            get { return reportLoaded; }
            set { reportLoaded = value; }
        }

        string reportLoaded = null;

        /// <summary>Gets or sets the value of the RenderMode property.Gets or sets Specifies the report mode.</summary>
        [JsonProperty("renderMode")]
        [DefaultValue(RenderMode.Default)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public RenderMode RenderMode
        {
            get { return renderMode; }
            set 
            {
                if (renderMode != value)
                    renderMode = value;
            }
        }

        RenderMode renderMode = RenderMode.Default;

        /// <summary>Gets or sets the value of the PrintOption property.</summary>
        [JsonProperty("printOption")]
        [DefaultValue(PrintOptions.Default)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public PrintOptions PrintOption
        {
            get { return printOption; }
            set
            {
                if (printOption != value)
                    printOption = value;
            }
        }

        PrintOptions printOption = PrintOptions.Default;

        /// <summary>Gets or sets the value of the ViewReportClick property.</summary>
        [JsonProperty("viewReportClick")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ViewReportClick
        {
            get { return viewReportClick; }
            set { viewReportClick = value; }
        }

        string viewReportClick = null;

        /// <summary>Gets or sets the value of the ReportError property.</summary>
        [JsonProperty("reportError")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ReportError
        {
            get { return reportError; }
            set { reportError = value; }
        }

        string reportError = null;

        /// <summary>Gets or sets the value of the ReportExport property.</summary>
        [JsonProperty("reportExport")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ReportExport
        {
            get { return reportExport; }
            set { reportExport = value; }
        }

        string reportExport = null;

        /// <summary>Gets or sets the value of the ExportSettings property.</summary>
        [JsonProperty("exportSettings")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExportSettings ExportSettings
        {
            get { return exportSettings; }
            set { exportSettings = value; }
        }

        ExportSettings exportSettings = new ExportSettings();

        /// <summary>Gets or sets the value of the renderingBegin property.</summary>
        [JsonProperty("renderingBegin")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RenderingBegin
        {
            get { return renderingBegin; }
            set { renderingBegin = value; }
        }

        string renderingBegin = null;

        /// <summary>Gets or sets the value of the renderingComplete property.</summary>
        [JsonProperty("renderingComplete")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RenderingComplete
        {
            get { return renderingComplete; }
            set { renderingComplete = value; }
        }

        string renderingComplete = null;

        /// <summary>Gets or sets the value of the drillThrough property.</summary>
        [JsonProperty("drillThrough")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DrillThrough
        {
            get { return drillThrough; }
            set { drillThrough = value; }
        }

        string drillThrough = null;

        /// <summary>Gets or sets the value of the hyperlink property.</summary>
        [JsonProperty("hyperlink")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Hyperlink
        {
            get { return hyperlink; }
            set { hyperlink = value; }
        }

        string hyperlink = null;

        /// <summary>Gets or sets the value of the ajaxBeforeLoad property.</summary>
        [JsonProperty("ajaxBeforeLoad")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AjaxBeforeLoad
        {
            get { return ajaxBeforeLoad; }
            set { ajaxBeforeLoad = value; }
        }

        string ajaxBeforeLoad = null;

        /// <summary>Gets or sets the value of the ajaxSuccess property.</summary>
        [JsonProperty("ajaxSuccess")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AjaxSuccess
        {
            get { return ajaxSuccess; }
            set { ajaxSuccess = value; }
        }

        string ajaxSuccess = null;

        /// <summary>Gets or sets the value of the ajaxError property.</summary>
        [JsonProperty("ajaxError")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AjaxError
        {
            get { return ajaxError; }
            set { ajaxError = value; }
        }

        string ajaxError = null;

        /// <summary>Gets or sets the value of the toolbarRendering property.</summary>
        [JsonProperty("toolbarRendering")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ToolbarRendering
        {
            get { return toolbarRendering; }
            set { toolbarRendering = value; }
        }

        string toolbarRendering = null;

        /// <summary>Gets or sets the value of the processingMode property.</summary>
        [JsonProperty("processingMode")]
        [DefaultValue(ProcessingMode.Remote)]
        [JsonConverter(typeof(StringEnumConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProcessingMode ProcessingMode
        {
            get { return processingMode; }
            set
            {
                if (processingMode != value)
                {
                    processingMode = value;
                }
            }
        }

        ProcessingMode processingMode = ProcessingMode.Remote;

        /// <summary>Gets or sets the value of the zoomFactor property.</summary>
        [JsonProperty("zoomFactor")]
        [DefaultValue(1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double ZoomFactor
        {
            get { return zoomFactor; }
            set { zoomFactor = value; }
        }

        double zoomFactor = 1;

        /// <summary>Gets or sets the value of the enablePageCache property.</summary>
        [JsonProperty("enablePageCache")]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnablePageCache
        {
            get { return enablePageCache; }
            set { enablePageCache = value; }
        }

        bool enablePageCache = false;

        /// <summary>Gets or sets the value of the enablePageVirtualization property.</summary>
        [JsonProperty("enablePageVirtualization")]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnablePageVirtualization
        {
            get { return enablePageVirtualization; }
            set { enablePageVirtualization = value; }
        }

        bool enablePageVirtualization = false;

        /// <summary>Gets or sets the value of the enableParameterBlockScroller property.</summary>
        [JsonProperty("enableParameterBlockScroller")]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableParameterBlockScroller
        {
            get { return enableParameterBlockScroller; }
            set { enableParameterBlockScroller = value; }
        }

        bool enableParameterBlockScroller = true;

        /// <summary>Gets or sets the value of the sizeToReportContent property.</summary>
        [JsonProperty("sizeToReportContent")]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SizeToReportContent
        {
            get { return sizeToReportContent; }
            set { sizeToReportContent = value; }
        }

        bool sizeToReportContent = false;

        /// <summary>Gets or sets the value of the AutoRender property.</summary>
        [JsonProperty("autoRender")]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoRender
        {
            get { return autoRender; }
            set { autoRender = value; }
        }

        bool autoRender = true;

        /// <summary>Gets or sets the value of the EnableDatasourceBlockScroller property.</summary>
        [JsonProperty("enableDatasourceBlockScroller")]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableDatasourceBlockScroller
        {
            get { return enableDatasourceBlockScroller; }
            set { enableDatasourceBlockScroller = value; }
        }

        bool enableDatasourceBlockScroller = true;

        /// <summary>Gets or sets the value of the PrintMode property.</summary>
        [JsonProperty("printMode")]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PrintMode
        {
            get { return printMode; }
            set { printMode = value; }
        }

        bool printMode = false;

        /// <summary> Gets or sets the value of the Destroy property.</summary>
        [JsonProperty("destroy")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Destroy
        {
            get { return destroy; }
            set { destroy = value; }
        }
        
        string destroy = null;

        /// <summary> Gets or sets the value of the Locale property.</summary>
        [JsonProperty("locale")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Locale
        {
            get { return locale; }
            set { locale = value; }
        }

        string locale = null;

        /// <summary>Gets or sets the value of the EnableDropDownSearch property. Enable search textbox and filter the parameter list items.</summary>
        [JsonProperty("enableDropDownSearch")]
        [DefaultValue("false")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableDropDownSearch
        {
            get { return enableDropDownSearch; }
            set { enableDropDownSearch = value; }
        }

        bool enableDropDownSearch = false;

        /// <summary>Gets or sets the value of the EnableNotificationBar property.If true, it enbales the notification bar to displayed the report rendering status.</summary>
        [JsonProperty("enableNotificationBar")]
        [DefaultValue("true")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableNotificationBar
        {
            get { return enableNotificationBar; }
            set { enableNotificationBar = value; }
        }

        bool enableNotificationBar = true;

        /// <summary>Gets or sets the value of the ShowExceptionsInDialog property.When it is true, the control shows an error message in a dialog box; othersie in the viewer itself.</summary>
        [JsonProperty("showExceptionsInDialog")]
        [DefaultValue("false")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowExceptionsInDialog
        {
            get { return showExceptionsInDialog; }
            set { showExceptionsInDialog = value; }
        }

        bool showExceptionsInDialog = false;

        /// <summary> Gets or sets the value of the ReportPrint property.</summary>
        [JsonProperty("reportPrint")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ReportPrint
        {
            get { return reportPrint; }
            set { reportPrint = value; }
        }

        string reportPrint = null;

        /// <summary> Gets or sets the value of the ShowError property.</summary>
        [JsonProperty("showError")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ShowError
        {
            get { return showError; }
            set { showError = value; }
        }

        string showError = null;

        /// <summary> Gets or sets the value of the ExportProgressChanged property.</summary>
        [JsonProperty("exportProgressChanged")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ExportProgressChanged
        {
            get { return exportProgressChanged; }
            set { exportProgressChanged = value; }
        }

        string exportProgressChanged = null;

        /// <summary> Gets or sets the value of the BeforeParameterAdd property.</summary>
        [JsonProperty("beforeParameterAdd")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string BeforeParameterAdd
        {
            get { return beforeParameterAdd; }
            set { beforeParameterAdd = value; }
        }

        string beforeParameterAdd = null;

        /// <summary> Gets or sets the value of the PrintProgressChanged property.</summary>
        [JsonProperty("printProgressChanged")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PrintProgressChanged
        {
            get { return printProgressChanged; }
            set { printProgressChanged = value; }
        }

        string printProgressChanged = null;

        /// <summary> Gets or sets the value of the ExportItemClick property.</summary>
        [JsonProperty("exportItemClick")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ExportItemClick
        {
            get { return exportItemClick; }
            set { exportItemClick = value; }
        }

        string exportItemClick = null;

        /// <summary> Gets or sets the value of the ToolBarItemClick property.</summary>
        [JsonProperty("toolBarItemClick")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ToolBarItemClick
        {
            get { return toolBarItemClick; }
            set { toolBarItemClick = value; }
        }

        string toolBarItemClick = null;

        /// <summary> Gets or sets the value of the ParameterUpdateStateChange property.</summary>
        [JsonProperty("parameterUpdateStateChange")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ParameterUpdateStateChange
        {
            get { return parameterUpdateStateChange; }
            set { parameterUpdateStateChange = value; }
        }

        string parameterUpdateStateChange = null;

        /// <summary>
        /// Determines whether the data sources should be serialized.
        /// </summary>
        public bool ShouldSerializeDataSources()
        {
            return dataSources != null && dataSources.Count > 0;
        }

        /// <summary>
        /// Determines whether the report parameters should be serialized.
        /// </summary>
        public bool ShouldSerializeParameters()
        {
            return parameters != null && parameters.Count > 0;
        }
    }
    #endregion
}
