using System;
using System.Collections.Generic;
using System.Linq;
using BoldReports.Models.ReportViewer;
using BoldReports.Models;

namespace BoldReports
{
    public class ReportViewerPropertiesBuilder : IPropertiesBuilder
    {
        private ReportViewer reportViewer;

        public ReportViewerPropertiesBuilder(ReportViewer reportViewer)
        {
            this.reportViewer = reportViewer;
        }

        public ReportViewerPropertiesBuilder()
        {

        }

        /// <summary>
        /// Configures the Data Sources for the ReportViewer
        /// </summary>
        /// <param name="datasources">data sources for the Report Viewer offers quick and easy reporting solution that reports data from any data sources.</param>
        public ReportViewerPropertiesBuilder DataSources(Action<ReportDataSourceBuilder> datasources)
        {
            var dataSources = new ReportDataSource();
            var reportDataSourceBuilder = new ReportDataSourceBuilder(dataSources, reportViewer);
            if (datasources != null)
                datasources(reportDataSourceBuilder);
            return this;
        }
        /// <summary>
        /// Configures the Data Sources for the ReportViewer
        /// </summary>
        /// <param name="datasources">data sources for the Report Viewer offers quick and easy reporting solution that reports data from any data sources.</param>
        public ReportViewerPropertiesBuilder DataSources(List<ReportDataSource> datasources)
        {
            reportViewer.ReportViewerModel.DataSources = datasources;
            return this;
        }


        /// <summary>
        /// Gets or sets a value for the Parameters that used to configure the result of the one or more ReportParameter.
        /// </summary>
        /// <param name="parameters"> Collection of ReportParameter object.</param>
        public ReportViewerPropertiesBuilder Parameters(Action<ReportParameterBuilder> parameters)
        {
            var reportParameters = new ReportParameter();
            var reportParameterBuilder = new ReportParameterBuilder(reportParameters, reportViewer);
            if (parameters != null)
                parameters(reportParameterBuilder);
            return this;
        }

        /// <summary>
        /// Gets or sets a value for the Parameters that used to configure the result of the one or more ReportParameter.
        /// </summary>
        /// <param name="parameters"> Collection of ReportParameter object.</param>
        public ReportViewerPropertiesBuilder Parameters(List<ReportParameter> parameters)
        {
            reportViewer.ReportViewerModel.Parameters = parameters;
            return this;
        }

        /// <summary>
        /// Configure the toolbar to customize the toolbar items like export, sarch, zoom and etc.
        /// </summary>
        /// <param name="toolbarSettings">Options to customize the properties for toolbar</param>
        public ReportViewerPropertiesBuilder ToolbarSettings(Action<ToolbarSettingsBuilder> toolbarSettings)
        {
            var toolbarsettingsProperties = new ToolbarSettings();
            reportViewer.ReportViewerModel.ToolbarSettings = toolbarsettingsProperties;
            var toolbarsettingsoptions = new ToolbarSettingsBuilder(toolbarsettingsProperties);
            if (toolbarSettings != null)
                toolbarSettings(toolbarsettingsoptions);
            return this;
        }


        /// <summary>
        /// Gets or sets a value for the Page settings that used to configure the result of the one or more PaperSize. 
        /// Page settings used to customize the PaperSize, Margins and etc.
        /// </summary>
        /// <param name="pageSettings">Options to customize the page settings properties for ReportViewer.</param>
        public ReportViewerPropertiesBuilder PageSettings(Action<PageSettingsBuilder> pageSettings)
        {
            var pagesettingsProperties = new PageSettings();
            reportViewer.ReportViewerModel.PageSettings = pagesettingsProperties;
            var pagesettingsoptions = new PageSettingsBuilder(pagesettingsProperties);
            if (pageSettings != null)
                pageSettings(pagesettingsoptions);
            return this;
        }

        /// <summary>
        /// Configure the ReportViewer for new report access experience.
        /// </summary>
        /// <param name="parameterSettings">Options to customize the Parameter Self Rendering.</param>        
        public ReportViewerPropertiesBuilder ParameterSettings(Action<ParameterSettingsBuilder> parameterSettings)
        {
            var parameterSettingsProperties = new ParameterSettings();
            reportViewer.ReportViewerModel.ParameterSettings = parameterSettingsProperties;
            var parameterSettingsoptions = new ParameterSettingsBuilder(parameterSettingsProperties);
            if (parameterSettings != null)
                parameterSettings(parameterSettingsoptions);
            return this;
        }

        /// <summary>
        /// Used to Export the format of report.
        /// </summary>
        /// <param name="exportSettings">Options to customize the Export settings.</param>
        public ReportViewerPropertiesBuilder ExportSettings(Action<ExportSettingsBuilder> exportSettings)
        {
            var exportSettingsProperties = new ExportSettings();
            reportViewer.ReportViewerModel.ExportSettings = exportSettingsProperties;
            var exportSettingsoptions = new ExportSettingsBuilder(exportSettingsProperties);
            if (exportSettings != null)
                exportSettings(exportSettingsoptions);
            return this;
        }

        /// <summary>
        /// Used to hide the specified parameters.
        /// </summary>
        /// <param name="parameterSettings">Options to customize the Parameter Self Rendering.</param>
        public ReportViewerPropertiesBuilder ParameterSettings(ParameterSettings parameterSettings)
        {
            reportViewer.ReportViewerModel.ParameterSettings = parameterSettings;
            return this;
        }

        /// <summary>
        /// URL of the service class where the request from the ReportViewer will be served.
        /// </summary>  
        public ReportViewerPropertiesBuilder ReportServiceUrl(string reportServiceUrl)
        {
            reportViewer.ReportViewerModel.ReportServiceUrl = reportServiceUrl;
            return this;
        }
        
        /// <summary>
        /// Token used to authorize the service. for the report processing.
        /// </summary>  
        public ReportViewerPropertiesBuilder ServiceAuthorizationToken(string serviceAuthorizationToken)
        {
            reportViewer.ReportViewerModel.ServiceAuthorizationToken = serviceAuthorizationToken;
            return this;
        }

        /// <summary>
        /// Triggered when exporting a report.
        /// </summary>  
        public ReportViewerPropertiesBuilder ReportExport(string reportExport)
        {
            reportViewer.ReportViewerModel.ReportExport = reportExport;
            return this;
        }

        /// <summary>
        /// Triggered when export is in progress.
        /// </summary>  
        public ReportViewerPropertiesBuilder ExportProgressChanged(string exportProgressChanged)
        {
            reportViewer.ReportViewerModel.ExportProgressChanged = exportProgressChanged;
            return this;
        }

        /// <summary>
        /// Triggered when a parameter is added to the parameter toolbar.
        /// </summary>  
        public ReportViewerPropertiesBuilder BeforeParameterAdd(string beforeParameterAdd)
        {
            reportViewer.ReportViewerModel.BeforeParameterAdd = beforeParameterAdd;
            return this;
        }

        /// <summary>
        /// Triggered while print is in progress.
        /// </summary>  
        public ReportViewerPropertiesBuilder PrintProgressChanged(string printProgressChanged)
        {
            reportViewer.ReportViewerModel.PrintProgressChanged = printProgressChanged;
            return this;
        }

        /// <summary>
        /// Triggered when an export item is clicked in the toolbar.
        /// </summary>  
        public ReportViewerPropertiesBuilder ExportItemClick(string exportItemClick)
        {
            reportViewer.ReportViewerModel.ExportItemClick = exportItemClick;
            return this;
        }

        /// <summary>
        /// Triggered when an toolbar item clicked.
        /// </summary>  
        public ReportViewerPropertiesBuilder ToolBarItemClick(string toolBarItemClick)
        {
            reportViewer.ReportViewerModel.ToolBarItemClick = toolBarItemClick;
            return this;
        }

        /// <summary>
        /// Triggered when submit the setparameter and get the result report.
        /// </summary>  
        public ReportViewerPropertiesBuilder ViewReportClick(string viewReportClick)
        {
            reportViewer.ReportViewerModel.ViewReportClick = viewReportClick;
            return this;
        }

        /// <summary>
        /// Triggered when an event occurs in the parameter.
        /// </summary>  
        public ReportViewerPropertiesBuilder ParameterUpdateStateChange(string parameterUpdateStateChange)
        {
            reportViewer.ReportViewerModel.ParameterUpdateStateChange = parameterUpdateStateChange;
            return this;
        }

        /// <summary>
        /// Enables or disables the auto caching feature.
        /// </summary>   
        public ReportViewerPropertiesBuilder EnablePageCache(bool enablePageCache)
        {
            reportViewer.ReportViewerModel.EnablePageCache = enablePageCache;
            return this;
        }

        /// <summary>
        /// Enables or disables the virtual paging.
        /// </summary>   
        public ReportViewerPropertiesBuilder EnablePageVirtualization(bool enablePageVirtualization)
        {
            reportViewer.ReportViewerModel.EnablePageVirtualization = enablePageVirtualization;
            return this;
        }

        /// <summary>
        /// Enables or disables the parameter scroller.
        /// </summary>   
        public ReportViewerPropertiesBuilder EnableParameterBlockScroller(bool enableParameterBlockScroller)
        {
            reportViewer.ReportViewerModel.EnableParameterBlockScroller = enableParameterBlockScroller;
            return this;
        }

        /// <summary>
        /// This will enable of disable the autosizing feature for the report.
        /// </summary>   
        public ReportViewerPropertiesBuilder SizeToReportContent(bool sizeToReportContent)
        {
            reportViewer.ReportViewerModel.SizeToReportContent = sizeToReportContent;
            return this;
        }

        /// <summary>
        /// Enables or disables the auto rendering for the report.
        /// </summary>   
        public ReportViewerPropertiesBuilder AutoRender(bool autoRender)
        {
            reportViewer.ReportViewerModel.AutoRender = autoRender;
            return this;
        }

        /// <summary>
        /// Enables or disables the Datasource scroller.
        /// </summary>   
        public ReportViewerPropertiesBuilder EnableDatasourceBlockScroller(bool enableDatasourceBlockScroller)
        {
            reportViewer.ReportViewerModel.EnableDatasourceBlockScroller = enableDatasourceBlockScroller;
            return this;
        }

        /// <summary>
        /// Enables or disables the UI rendering during print. 
        /// </summary>   
        public ReportViewerPropertiesBuilder PrintMode(bool printMode)
        {
            reportViewer.ReportViewerModel.PrintMode = printMode;
            return this;
        }

        /// <summary>
        /// Provides the folder which has the .rdl report or a .rdlc report to view.
        /// </summary>   
        public ReportViewerPropertiesBuilder ReportPath(string reportPath)
        {
            reportViewer.ReportViewerModel.ReportPath = reportPath;
            return this;
        }

        /// <summary>
        /// Enables/Disables the virtual evaluation for the .rdlc report.
        /// </summary>   
        public ReportViewerPropertiesBuilder EnableVirtualEvaluation(bool enableVirtualEvaluation)
        {
            reportViewer.ReportViewerModel.EnableVirtualEvaluation = enableVirtualEvaluation;
            return this;
        }

        /// <summary>
        /// A template for waiting popup that will be shown when an action is performed.
        /// </summary>   
        public ReportViewerPropertiesBuilder WaitingPopupTemplate(string waitingPopupTemplate)
        {
            reportViewer.ReportViewerModel.WaitingPopupTemplate = waitingPopupTemplate;
            return this;
        }

        /// <summary>
        /// Enables or disables the responsive mode for the Report.
        /// </summary>   
        public ReportViewerPropertiesBuilder IsResponsive(bool isResponsive)
        {
            reportViewer.ReportViewerModel.IsResponsive = isResponsive;
            return this;
        }

        /// <summary>
        /// Triggers when drill through action happens from the report.
        /// </summary>   
        public ReportViewerPropertiesBuilder DrillThrough(string drillThrough)
        {
            reportViewer.ReportViewerModel.DrillThrough = drillThrough;
            return this;
        }

        /// <summary>
        /// Triggers when hyperlink is clicked from the report.
        /// </summary>   
        public ReportViewerPropertiesBuilder Hyperlink(string hyperlink)
        {
            reportViewer.ReportViewerModel.Hyperlink = hyperlink;
            return this;
        }

        /// <summary>
        /// Triggers when the rendering of the report begins.
        /// </summary>   
        public ReportViewerPropertiesBuilder RenderingBegin(string renderingBegin)
        {
            reportViewer.ReportViewerModel.RenderingBegin = renderingBegin;
            return this;
        }

        /// <summary>
        /// Triggers before an AJAX request happens.
        /// </summary>   
        public ReportViewerPropertiesBuilder AjaxBeforeLoad(string ajaxBeforeLoad)
        {
            reportViewer.ReportViewerModel.AjaxBeforeLoad = ajaxBeforeLoad;
            return this;
        }

        /// <summary>
        /// Triggers  when the AJAX response is success.
        /// </summary>   
        public ReportViewerPropertiesBuilder AjaxSuccess(string ajaxSuccess)
        {
            reportViewer.ReportViewerModel.AjaxSuccess = ajaxSuccess;
            return this;
        }

        /// <summary>
        /// Triggers  when there is error in the AJAX request.
        /// </summary>   
        public ReportViewerPropertiesBuilder AjaxError(string ajaxError)
        {
            reportViewer.ReportViewerModel.AjaxError = ajaxError;
            return this;
        }

        /// <summary>
        /// Triggers  before the toolbar of the report viewaer is rendered.
        /// </summary>   
        public ReportViewerPropertiesBuilder ToolbarRendering(string toolbarRendering)
        {
            reportViewer.ReportViewerModel.ToolbarRendering = toolbarRendering;
            return this;
        }

        /// <summary>
        /// Triggers when the report is successfully rendered.
        /// </summary>   
        public ReportViewerPropertiesBuilder RenderingComplete(string renderingComplete)
        {
            reportViewer.ReportViewerModel.RenderingComplete = renderingComplete;
            return this;
        }

        /// <summary>
        /// Triggers when error occurs during the report processing.
        /// </summary>   
        public ReportViewerPropertiesBuilder ReportError(string reportError)
        {
            reportViewer.ReportViewerModel.ReportError = reportError;
            return this;
        }

        /// <summary>
        /// Triggers when error occurs during the report display time.
        /// </summary>   
        public ReportViewerPropertiesBuilder ShowError(string showError)
        {
            reportViewer.ReportViewerModel.ShowError = showError;
            return this;
        }

        /// <summary>
        /// Set the processing mode.
        /// </summary>   
        public ReportViewerPropertiesBuilder ProcessingMode(ReportViewerEnums.ProcessingMode processingMode)
        {
            reportViewer.ReportViewerModel.ProcessingMode = processingMode;
            return this;
        }

        /// <summary>
        /// Set the render mode to the ReportViewer.
        /// </summary>   
        public ReportViewerPropertiesBuilder RenderMode(ReportViewerEnums.RenderMode renderMode)
        {
            reportViewer.ReportViewerModel.RenderMode = renderMode;
            return this;
        }

        /// <summary>
        /// Set the option for print rendering.
        /// </summary>   
        public ReportViewerPropertiesBuilder PrintOption(ReportViewerEnums.PrintOptions printOption)
        {
            reportViewer.ReportViewerModel.PrintOption = printOption;
            return this;
        }

        /// <summary>
        /// Triggers when the report is loaded.
        /// </summary>   
        public ReportViewerPropertiesBuilder ReportLoaded(string reportLoaded)
        {
            reportViewer.ReportViewerModel.ReportLoaded = reportLoaded;
            return this;
        }
        
        /// <summary>
        /// Provides the Jasper Server url where the report is saved.
        /// </summary>   
        public ReportViewerPropertiesBuilder ReportServerUrl(string reportServerUrl)
        {
            reportViewer.ReportViewerModel.ReportServerUrl = reportServerUrl;
            return this;
        }

        /// <summary>
        /// ZoomFactor of the report.
        /// </summary>   
        public ReportViewerPropertiesBuilder ZoomFactor(string zoomFactor)
        {
            try
            {
                reportViewer.ReportViewerModel.ZoomFactor = Convert.ToDouble(zoomFactor);
            }
            catch (Exception)
            {
            }
            return this;
        }
        
        /// <summary>
        /// Localizes the text displayed in the report viewer based on the selected language.
        /// </summary>   
        public ReportViewerPropertiesBuilder Locale(string locale)
        {
            reportViewer.ReportViewerModel.Locale = locale;
            return this;
        }

        public void Render()
        {
            reportViewer.Render();
        }

        public string ToHtmlString()
        {
            return reportViewer.ToHtmlString();
        }

        /// <summary>
        /// Enables or disables the dropdown search box for drop-downs.
        /// </summary>   
        public ReportViewerPropertiesBuilder EnableDropDownSearch(bool enableDropDownSearch)
        {
            reportViewer.ReportViewerModel.EnableDropDownSearch = enableDropDownSearch;
            return this;
        }

        /// <summary>
        /// Enables or disables showing the exceptions encountered during the report processing in modal dialog instead of the notification bar.
        /// </summary>   
        public ReportViewerPropertiesBuilder ShowExceptionsInDialog(bool showExceptionsInDialog)
        {
            reportViewer.ReportViewerModel.ShowExceptionsInDialog = showExceptionsInDialog;
            return this;
        }

        /// <summary>
        /// Enables or disables the notification bar.
        /// </summary>   
        public ReportViewerPropertiesBuilder EnableNotificationBar(bool enableNotificationBar)
        {
            reportViewer.ReportViewerModel.EnableNotificationBar = enableNotificationBar;
            return this;
        }

        /// <summary>
        /// Triggers when printing is triggered from the report viewer.
        /// </summary>   
        public ReportViewerPropertiesBuilder ReportPrint(string reportPrint)
        {
            reportViewer.ReportViewerModel.ReportPrint = reportPrint;
            return this;
        }

    }
}
