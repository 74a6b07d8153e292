/*
 * Renders chart, gauge and map report items to base64 PNG strings. It writes the items' JSON
 * models to a file and builds an HTML page whose script draws each item with the client report
 * viewer and turns it into PNG data. GetExportImages takes the models from the caller or builds
 * them from a PageModelFactory through UpdateJsonModels and GetReportItemJsonModel. It then hands
 * the page to one of three hosts, chosen by flags set in the constructor: an in-process WebBrowser
 * control on an STA thread, a PhantomJS process, or the ExportSettings.GetImageFromHTML callback.
 * Each host reads back a JSON map of item name to base64 PNG, and GetImageModelStreams turns that
 * map into memory streams. The token and tempDirectory fields are set for each call before the
 * page is generated, because the page refers to the token-named model file; failures are collected
 * in errorMessage or caught and passed to ReportUtil.UpdateException.
 */
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Diagnostics;
using System;
using BoldReports.RDL.Internal;
using BoldReports.Writer;
using BoldReports.RDL.Data;
using BoldReports.Serialization.JsonModels;
using BoldReports.RDL.Layout;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.DOM;

namespace BoldReports.Web.ReportViewer.Internal
{
    /// <summary>
    /// Exports DataVisualization control`s as images.
    /// </summary>
    /// <exclude/>
    internal class ExportComponentConverter:IDisposable
    {
        #region Variables

        /// <summary>
        /// Folder that holds the phantomjs binary and the Temp subfolder for non-WebBrowser
        /// exports; the constructor takes PhantomJSPath when it is set and ResourcePath otherwise.
        /// </summary>
        private string resourcePath;
        private bool isOSLinux;
        private bool isOSMac;
        private List<string> ejScripts;
        private List<string> jQuery;
        private List<string> ejStyles;
        /// <summary>
        /// A new GUID for each GetExportImages call, used as the prefix of every temp file name
        /// (model script, HTML page, PhantomJS script and output) so that files from separate calls
        /// get distinct names.
        /// </summary>
        private string token;
        /// <summary>
        /// Folder that holds the token files; GetExportImages turns it into a full path ending with
        /// a separator, because the file names are joined to it by plain string concatenation.
        /// </summary>
        private string tempDirectory;
        /// <summary>
        /// Models to render; the list passed to GetExportImages is kept by reference, so the items
        /// added by GetReportItemJsonModel and the clearing in Dispose both act on the caller's
        /// list.
        /// </summary>
        private List<object> ExportJsonModels;
        /// <summary>
        /// Set by the PhantomJS error file, the page's window.onerror text or a WebBrowser
        /// exception; GetExportImages reports it when it is not null after a host has run.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// Scale factor written into the page script as the canvas ratio; with 2, a 300x200 SVG is
        /// drawn onto a 600x400 canvas through setTransform(2,0,0,2,0,0).
        /// </summary>
        private int imageQuality = 1;
        internal bool IsWebBrowser = false;
        internal bool IsPhantomJs;
        internal bool IsExternal;
        /// <summary>
        /// When true, the page script takes the same chart path as the WebBrowser host and uses
        /// ejChart export().toDataURL directly instead of rasterizing an SVG blob through an image.
        /// </summary>
        private bool includeText = false;
        internal ReportModel ReportModel;
        internal ExportSettings ExportSettings;
        /// <summary>
        /// Backing field for Browser; ExportUsingWebBrowser assigns it directly, so on that thread
        /// the Browser property returns the instance created there.
        /// </summary>
        WebBrowser _browser;

        #endregion


        #region Properties

        /// <summary>
        /// Creates the control on first access with script errors suppressed, shortcuts disabled
        /// and a 1200x900 size, then returns the same instance until the field is replaced.
        /// </summary>
        internal WebBrowser Browser {
            get {
                if (_browser == null) {
                    _browser = new WebBrowser {
                        ScriptErrorsSuppressed = true,
                        WebBrowserShortcutsEnabled = false,
                        Size = new System.Drawing.Size(1200, 900)
                    };
                }
                return _browser;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportComponentConverter"/> class.
        /// </summary>
        /// <param name="resources">Gets the resource references from the Export Helper.</param>
        /// <param name="reportModel">The report model.</param>
        /// <exclude/>
        public ExportComponentConverter(ExportResources resources, ReportModel reportModel)
        {
            // IsWebBrowser is first copied from the report model, and BrowserType can only switch
            // it on. PhantomJS is chosen when either BrowserType or UsePhantomJS asks for it, but
            // GetExportImages tests IsWebBrowser first, so a report model flag still wins.
            this.ReportModel = reportModel;
            this.IsWebBrowser = reportModel.IsWebBrowser;
            this.ejScripts = resources.Scripts;
            this.ejStyles = resources.Styles;
            this.jQuery = resources.DependentScripts;
            this.resourcePath = string.IsNullOrEmpty(resources.PhantomJSPath) ? resources.ResourcePath : resources.PhantomJSPath;
            this.includeText = resources.IncludeText;
            this.isOSLinux = BoldReports.RDL.Internal.ReportUtil.IsOSLinux();
            this.isOSMac = BoldReports.RDL.Internal.ReportUtil.IsOSMac();
            if (resources.BrowserType == ExportResources.BrowserTypes.PhantomJS || resources.UsePhantomJS)
                IsPhantomJs = true;
            else if (resources.BrowserType == ExportResources.BrowserTypes.WebBrowser)
                IsWebBrowser = true;
            else if (resources.BrowserType == ExportResources.BrowserTypes.External)
                IsExternal = true;
        }

        #endregion

        #region Set Scripts for HTML
        
        /// <summary>
        /// Appends the scripts to HTML.
        /// </summary>
        /// <param name="isScript">if set to <c>true</c> [is script].</param>
        /// <returns>Return string builder.</returns>
        private string AppendScriptsToHtml(bool isScript)
        {
            // With isScript true the dependent scripts are emitted before the ej scripts, so they
            // load first. Both branches end with the tag for the token-named model file, which
            // defines the global data array read by the export script.
            string lineBreak = "\n";
            StringBuilder returnStatement = new StringBuilder();
            string path = "";
            if (isScript)
            {
                foreach (string jScript in jQuery)
                    returnStatement.Append("<script src=\"" + jScript + "\" type=\"text/javascript\"></script>").Append(lineBreak);
                foreach (string script in ejScripts)
                    returnStatement.Append("<script src=\"" + script + "\" type=\"text/javascript\"></script>").Append(lineBreak);
            }
           else
               foreach (string style in ejStyles)
                   returnStatement.Append("<link href=\"" + style + "\" rel=\"stylesheet\" />").Append(lineBreak);

            // The WebBrowser host loads the page through DocumentText, which has no file location
            // to resolve a relative name against, so it gets the absolute temp path. The other
            // hosts open the HTML file from tempDirectory, where the bare file name resolves.
            path = this.IsWebBrowser ? tempDirectory : "";
            returnStatement.Append("<script src='"+path+ token + "_jsonModels.js' type='text/javascript'></script>");
            return returnStatement.ToString();
        }

        #endregion

        #region Set Export Objects for HTML

        /// <summary>
        /// Generates the models export function.
        /// </summary>
        /// <returns>
        /// Return HTML Content as String
        /// </returns>
        private string GenerateModelsExportScript() 
        { 
            // C# booleans are lower-cased so that they can be pasted into the script as the
            // JavaScript literals true or false.
            string isWeb = (IsWebBrowser || includeText).ToString().ToLower(); 
            string isPhantomJs = IsPhantomJs.ToString().ToLower(); 
            StringBuilder exportFunction = new StringBuilder();
            // On document ready, the script renders each model by ItemType into #renderContainer,
            // builds the id of the rendered element, converts it with AppendSvgImgData and empties
            // the container. Images are stored in imageDataCollection by item name. When a name
            // repeats, modelsCount is decremented, so the completion test still matches: with 3
            // models where two share a name, the count drops to 2 and the result is written once 2
            // keys exist. Items of any other ItemType are skipped but still count in modelsCount.
            exportFunction.Append("<script type=\"text/javascript\">")
            .Append("$(function () {")
            .Append("var exportModels = [];")
            .Append("var imageData;")
            .Append("var imageDataCollection = {};")

            .Append("exportModels = data;")
            .Append("var modelsCount = exportModels.length;")
            .Append("for (var index = 0; index < exportModels.length; index++) {")
            .Append("var name = exportModels[index].ItemName ? exportModels[index].ItemName : exportModels[index].Name;")
            .Append("var modelType = exportModels[index].ItemType;")
            .Append("if( modelType == 'ChartModel'){")
            .Append("ej.ReportViewer.prototype._renderChartControl(exportModels[index], true, false, {}, $('#renderContainer'), 'renderContainer', false, 0, true," + isWeb + ");")
            .Append(" var id = '#'+ 'chartCtrl' +'_'+ 'renderContainer' + '_' + name + '_' + (exportModels[index].ChartAreas != null ? exportModels[index].ChartAreas[0].Name : exportModels[index].ChartNoDataMessage.Name);")
            .Append("AppendSvgImgData(id, 'chart');")
            .Append("} else if( modelType == 'GaugeModel') {")
            .Append("ej.ReportViewer.prototype._renderGaugeControl(exportModels[index], true, false, {}, $('#renderContainer'), 'renderContainer', false, 0);")
            .Append("var gaugeModelName = exportModels[index].GaugePanel.Indicator != null ? exportModels[index].GaugePanel.Indicator[0].Name : (exportModels[index].GaugePanel.LinearGauges != null ? exportModels[index].GaugePanel.LinearGauges[0].Name : exportModels[index].GaugePanel.RadialGauges[0].Name);")
            .Append("var id = '#' + 'renderContainer' + '_' + name + '_' + gaugeModelName +'_'+'renderContainer';")
            .Append("var model = 'linear';")
            .Append("if (gaugeModelName == 'Indicator') {")
            .Append("model = 'indicator';")
            .Append("} else if (gaugeModelName == 'RadialGaugeSet') {")
            .Append("model = 'radial';")
            .Append("}")
            .Append("AppendSvgImgData(id, model);")
            .Append("} else if( modelType == 'MapModel') {")
            .Append("ej.ReportViewer.prototype._renderMapControl(exportModels[index], true, $('#renderContainer'), 'renderContainer', false, 0);")
            .Append("var id = '#' + 'renderContainer' + '_' + name + '_' + 'renderContainer' + '_' + name;")
            .Append("AppendSvgImgData(id, 'map');")
            .Append("}")
            .Append("$('#renderContainer').empty();")
            .Append("}")

            .Append("function AppendSvgImgData(id, itemName){")
            //base64 image data generation
            .Append("if(itemName == 'chart' && ej.isNullOrUndefined(ej.ReportViewer.prototype._renderClassicUI)){")
            .Append("if(" + isWeb + "){")
            .Append("var chart = $(id).ejChart('instance'); ")
            .Append("var imageData = chart.export().toDataURL('image/png', 0.89); ")
            .Append("if(imageDataCollection[name]){modelsCount--; }else{imageDataCollection[name] = imageData.replace('data:image/png;base64,', ''); }")
            .Append("WriteImgaeBase64Data();")
            .Append("}else{")
            .Append("var chart = $(id).ejChart('instance'), exporting = chart.model.exportSettings, data, type; exporting.type = 'svg'; var svg = decodeURIComponent(chart.export());svg = svg.replace(/&nbsp;/g,' ');")
            .Append("var canvas = document.createElement('canvas');")
            .Append("var ctx = canvas.getContext('2d');")
            .Append("var ratio =" + imageQuality + ";")
            .Append("canvas.width = chart.svgWidth * ratio;")
            .Append("canvas.height = chart.svgHeight * ratio;")
            .Append("document.body.appendChild(canvas);")
            .Append("var url = window.URL.createObjectURL(new Blob([svg], {type: 'image/svg+xml'}));")
            .Append("var img = new Image();")
            .Append("img.setAttribute('model-name', name);")
            .Append("img.onload = function (e) { ctx.setTransform(ratio, 0, 0, ratio, 0, 0);ctx.imageSmoothingEnabled = false;ctx.drawImage(img, 0, 0);var imageData = canvas.toDataURL('image/png', 0.89);var modelName = e.target.getAttribute('model-name');if(imageDataCollection[modelName]){modelsCount--; }else{imageDataCollection[modelName] = imageData.replace('data:image/png;base64,', ''); }; canvas.getContext('2d').clearRect(0, 0, canvas.width, canvas.height);$(canvas).remove();WriteImgaeBase64Data(); };")
            .Append("img.src = url;")
            .Append("}}else{"); //Base64Image src Generation

            // Reached for gauges and maps, and for charts when _renderClassicUI is defined. The
            // SVG is serialized, loaded as a base64 data-URI image sized to the SVG's bounding
            // box, and drawn onto a canvas in onload. The item name is stored on the img element
            // because onload runs after the loop has moved to later models. For radial gauges the
            // drawing is a square of the smaller side, so a 400x300 box draws at 300x300. For
            // non-PhantomJS indicators the image is centred: a 200x100 image on a 300x300 canvas
            // gives a ratio of 2, replaceHeight 150 and y = (300-150)/2 = 75.
            exportFunction.Append("var svg = document.querySelector(id).querySelector('svg');")
            // It used for remove dynamic stroke given for chart, because while export concurance heppend by black border.
            .Append("if (itemName == 'chart'){")
            .Append("var chartAreaBorder = svg.querySelector(id + '_ChartAreaBorder');")
            .Append("var chartLegendElement = svg.querySelector(id + '_chart_legend_element');")
            .Append("if (chartAreaBorder && chartAreaBorder.getAttribute('stroke') === 'transparent'){")
            .Append("chartAreaBorder.setAttribute('opacity', '0');}")
            .Append("if (chartLegendElement && chartLegendElement.getAttribute('stroke') === 'transparent'){")
            .Append("chartLegendElement.setAttribute('opacity', '0');}}")

            .Append("var svgData = new XMLSerializer().serializeToString(svg);")
            // To get optimal quality image, we need to set width and height to the image element which is equal to svg element width and height.
            .Append("var svgSize = svg.getBoundingClientRect();")
            .Append("var img = document.createElement('img');")
            .Append("var ratio = " + imageQuality + ";")
            .Append("img.setAttribute('width',svgSize.width);")
            .Append("img.setAttribute('height', svgSize.height);")
            // Encoding(btoa) the inner content of the svg element will give proper base64 src for the image element.
            .Append("img.setAttribute('src', 'data:image/svg+xml;base64,' + btoa(unescape(encodeURIComponent(svgData))));")
            //Util we extract the image data, we need to store the model name and Id to the dynamically added elements.
            .Append("img.setAttribute('model-name', name);")
            .Append("img.setAttribute('id', name);")
            .Append("document.body.appendChild(img);")
            .Append("img.onload = function (e) {")
            .Append("var arg = e.target;")
            .Append("var canvas = document.createElement('canvas');")
            .Append("var ctx = canvas.getContext('2d');")
            .Append("document.body.appendChild(canvas);")
            .Append("if (itemName == 'indicator' && " + isPhantomJs + ") {")
            .Append("canvas.setAttribute('width', arg.width);")
            .Append("canvas.setAttribute('height', arg.height);")
            .Append("} else {")
            .Append("canvas.setAttribute('width', svgSize.width * ratio);")
            .Append("canvas.setAttribute('height', svgSize.height * ratio);")
            .Append("}")
            .Append("canvas.setAttribute('id', 'png');")
            // For Gauges, the image data generation is differ based on the type of Gauges like Radial and Indicator.
            .Append("if (itemName == 'radial') {")
            .Append("ctx.setTransform(ratio, 0, 0, ratio, 0, 0);")
            .Append("ctx.webkitImageSmoothingEnabled = false;")
            .Append("ctx.mozImageSmoothingEnabled = false;")
            .Append("ctx.imageSmoothingEnabled = false;")
            .Append("(svgSize.width < svgSize.height) ? ctx.drawImage(arg, 0, 0, svgSize.width, svgSize.width) : ctx.drawImage(arg, 0, 0, svgSize.height, svgSize.height);")
            .Append("} else if (itemName == 'indicator') {")
            .Append("if(" + isPhantomJs + ") {")
            .Append("canvas.getContext('2d').drawImage(arg, 0, 0);")
            .Append("} else {")
            // This is used to calculate the ratio to draw the image data in canvas tag because, by default Browser will not draw the Image data according to the Canvas Width and Height. It generates poor image quality.
            .Append("var imgSizeRatio = img.width / img.height;")
            .Append("var replaceWidth = canvas.width;")
            .Append("var replaceHeight = replaceWidth / imgSizeRatio;")
            .Append("if (replaceHeight > canvas.height) {")
            .Append("replaceHeight = canvas.height;")
            .Append("replaceWidth = replaceHeight * imgSizeRatio;")
            .Append("}")
            .Append("var x = replaceWidth < canvas.width ? ((canvas.width - replaceWidth) / 2) : 0;")
            .Append("var y = replaceHeight < canvas.height ? ((canvas.height - replaceHeight) / 2) : 0;")
            .Append("ctx.drawImage(img, x, y);")
            .Append("}")
            .Append("} else {")
            .Append("ctx.setTransform(ratio, 0, 0, ratio, 0, 0);")
            .Append("ctx.webkitImageSmoothingEnabled = false;")
            .Append("ctx.mozImageSmoothingEnabled = false;")
            .Append("ctx.imageSmoothingEnabled = false;")
            .Append("ctx.drawImage(img, 0, 0);")
            .Append("}")
            .Append("imageData = canvas.toDataURL('image/png', 0.89);")
            .Append("var modelName = arg.getAttribute('model-name');")
            .Append("if(imageDataCollection[modelName]){modelsCount--; }else{imageDataCollection[modelName] = imageData.replace('data:image/png;base64,', ''); }")
            //After getting the image data, it should be cleared.
            .Append("canvas.getContext('2d').clearRect(0, 0, canvas.width, canvas.height);")
            .Append("$('#png').remove();")
            .Append("$('#'+ modelName).remove();")
            .Append("WriteImgaeBase64Data();")
            .Append("}")
        .Append("}")
        .Append("}")
        //Writing data into Html page
        .Append("function WriteImgaeBase64Data(){" )
        .Append("if(Object.keys(imageDataCollection).length == modelsCount){") 
        .Append("var imageBase64 = JSON.stringify(imageDataCollection);")
        .Append("document.getElementById('imagejsonData').innerHTML = imageBase64;}}")
        // Export function ends here
        .Append("});")                    
        .Append("</script>");
            return exportFunction.ToString();
        }

        /// <summary>
        /// Generates the container tag.
        /// </summary>
        /// <returns>Returns the DIV Tag</returns>
        private string GenerateContainerTag()
        {
            // The absolute top-left position keeps the rendered items at the page origin while
            // they are drawn and then removed.
            StringBuilder div = new StringBuilder();
            div.Append("<div id=\"renderContainer\" style=\"position: absolute; top: 0px; left: 0px\"></div>");
            return div.ToString();
        }
        /// <summary>
        /// Generates the console error tag.
        /// </summary>
        /// <returns>Returns the script Tag</returns>
        private string GenerateErrorErrorTag()
        {
            // Installs a window.onerror handler that keeps only the latest error text in the
            // global message variable. The WebBrowser host reads it through getConsoleError with
            // InvokeScript. The handler returns false, so the browser's own error handling still
            // runs.
            StringBuilder error = new StringBuilder();
            error.Append("<script type=\"text/javascript\">var message;"
                        + "window.onerror = function (msg, url, lineNo, columnNo, error) {"
                        + "var string = msg.toLowerCase();"
                        + "message = ['Message: ' + msg,"
                        + "'URL: ' + url,"
                        + "'Line: ' + lineNo,"
                        + "'Column: ' + columnNo,"
                        + "'Error object: ' + JSON.stringify(error)].join(' - ');"
                        + " return false;};"
                        + "function getConsoleError() {return message;};"
                        + "</script>");
            return error.ToString();
        }

        /// <summary>
        /// Generates the html page.
        /// </summary>
        /// <returns>
        /// Return HTML Content as String
        /// </returns>
        private string GenerateHtmlPage()
        {
            // The head gets the library and model scripts. The body then holds #imagejsonData,
            // where WriteImgaeBase64Data puts the result JSON that every host reads back, the
            // render container, and the error handler. The error handler comes before the export
            // script so that errors raised while the export runs are recorded.
            StringBuilder htmlContent = new StringBuilder();
            htmlContent.Append("<!DOCTYPE html><html><head><meta http-equiv='X-UA-Compatible' content='IE=edge' />")
            .Append(AppendScriptsToHtml(true))
            .Append("</head>")
            .Append("<body>")
            .Append("<div id=\"imagejsonData\" style=\"position: absolute; top: 0px; left: 0px\"></div>") //the Json is placedin the div tag to response from ExportUsingWebBrowser()
            .Append(GenerateContainerTag())
            .Append(GenerateErrorErrorTag());           
            htmlContent.Append(GenerateModelsExportScript());
            htmlContent.Append("</body></html>");
            return htmlContent.ToString();
        }

        #endregion

        #region Get Export Actions

        /// <summary>
        /// Gets the model data Stream.
        /// </summary>
        /// <param name="pageModelFactory">The PageModelFactory</param>
        /// <returns></returns>
        internal Dictionary<string, string> GetExportImages(List<object> exportJsonModels, BoldReports.RDL.Layout.PageModelFactory pageModelFactory, ExportSettings exportSettings)
        {            
            // Returns null when there are no models to render or when any step throws. Failures
            // are passed to ReportUtil.UpdateException and are not thrown to the caller.
            try
            {
                // These assignments come first because the page script and the host methods read
                // imageQuality, ExportJsonModels and ExportSettings from fields rather than
                // parameters.
                this.imageQuality = exportSettings.ImageQuality;
                this.ExportJsonModels = exportJsonModels;
                this.ExportSettings = exportSettings;
                // Models are built from the factory only when the caller passed none; if the
                // caller passed an empty list, nothing is rendered.
                if (ExportJsonModels == null && pageModelFactory != null)
                {
                    UpdateJsonModels(pageModelFactory);
                }                
                if (ExportJsonModels != null && ExportJsonModels.Count > 0)
                {
                    Dictionary<string, string> exportImages = new Dictionary<string, string>();
                    token = Guid.NewGuid().ToString();
                    // The WebBrowser host uses the system temp folder directly; the other hosts
                    // use a per-call folder, such as resourcePath/Temp/<token>/ on Linux or macOS,
                    // with backslashes on Windows.
                    tempDirectory = this.IsWebBrowser ? Path.GetTempPath() : Path.Combine(resourcePath, isOSLinux || isOSMac ? "Temp/" + token + "/" : "Temp\\" + token + "\\");
                    BoldReports.RDL.Internal.ReportUtil.CreateDirectory(ReportModel.CommonProperties, tempDirectory);
                    // The path is made absolute so that the file URI built later and the PhantomJS
                    // working directory do not depend on the process's current directory.
                    tempDirectory = Path.GetFullPath(tempDirectory);
                    string jsonFilePath = tempDirectory + token + "_jsonModels.js";
                    // Passing null selects the JavaScriptSerializer branch of Serialize.
                    // Backslashes are doubled because the JSON is placed inside a single-quoted
                    // JavaScript string: a JSON escape \n becomes \\n in the source, the string
                    // literal turns it back into \n, and JSON.parse reads that as a newline.
                    string json = JSONSerializer.Serialize(ExportJsonModels, null).Replace("\\", "\\\\").Replace(@"\\r\\n", "\\\r\\\n");
                    // The file defines the global data array that the page script copies into
                    // exportModels.
                    BoldReports.RDL.Internal.ReportUtil.WriteFileText(ReportModel.CommonProperties, jsonFilePath, "var data =JSON.parse('" + json + "');");
                    // The current directory is captured here and set back after the PhantomJS and
                    // external paths return.
                    string currentdirectory = Environment.CurrentDirectory;
                    if (this.IsWebBrowser)
                        exportImages = ExportUsingWebBrowser();
                    else if (this.IsPhantomJs)
                    {
                        exportImages = ExportUsingPhantomJS();
                        Environment.CurrentDirectory = currentdirectory;
                    }
                    else if (this.IsExternal)
                    {
                        exportImages = ExportUsingExternal();
                        Environment.CurrentDirectory = currentdirectory;
                    }
                    // The source label is "WebBrowser Control" for the browser host and
                    // "PhantomJS" for every other host.
                    if (errorMessage != null) //errorCommentFrom WebBrowser
                        BoldReports.RDL.Internal.ReportUtil.UpdateException(ReportModel.CommonProperties, "RE0575", this.IsWebBrowser ? "WebBrowser Control" : "PhantomJS", "DataVisualization", null, null, errorMessage);
                    // Cleanup failures are reported but do not discard images that were already
                    // produced. For the WebBrowser host only the model file is deleted, because
                    // tempDirectory is then the shared system temp folder.
                    try
                    {
                        if (System.IO.File.Exists(jsonFilePath))
                            System.IO.File.Delete(jsonFilePath);
                        if (Directory.Exists(tempDirectory) && !this.IsWebBrowser)
                        {
                            string[] files = Directory.GetFiles(tempDirectory);
                            foreach (string file in files)
                                File.Delete(file);
                            Directory.Delete(tempDirectory);
                        }
                    }
                    catch (Exception ex)
                    {
                        BoldReports.RDL.Internal.ReportUtil.UpdateException(ReportModel.CommonProperties, "RE0575", this.IsWebBrowser ? "WebBrowser Control" : "PhantomJS", "DataVisualization", null, null, ex.Message, ex.StackTrace, ex);
                    }
                    return exportImages;
                }
            }
            catch (Exception ex)
            {
                BoldReports.RDL.Internal.ReportUtil.UpdateException(ReportModel.CommonProperties, "RE0575", this.IsWebBrowser ? "WebBrowser Control" : "PhantomJS", "DataVisualization", null, null, ex.Message, ex.StackTrace, ex);
            }
            return null;
        }

        /// <summary>
        /// Exports the using phantom js.
        /// </summary>
        /// <returns>
        /// Export files
        /// </returns>
        private Dictionary<string, string> ExportUsingPhantomJS()
        {
            // Writes the page and a PhantomJS script into tempDirectory, runs phantomjs to
            // completion, reads the JSON it wrote and deletes the token files; a recorded page
            // error is moved into errorMessage.
            Dictionary<string, string> exportImages = new Dictionary<string, string>();
            using (Process jsProcess = new Process())
            {
                //Write the HTML page and the phantomjs script to the temp folder
                string htmlFilePath = tempDirectory + token + "_HTMLDocument.html";
                string htmlPage = GenerateHtmlPage();
                BoldReports.RDL.Internal.ReportUtil.WriteFileText(ReportModel.CommonProperties, htmlFilePath, htmlPage);
                string urlPath = new Uri(htmlFilePath).AbsoluteUri;
                // The PhantomJS script writes any page error and its trace to the token
                // errorDetails file. It then opens the page by file URI and polls #imagejsonData
                // once every 1000 ms. It stops at the first non-empty value or after 60 polls,
                // about a minute, writes what it found to the token _base64datas file and exits.
                // Both output paths are relative, so they land in the working directory.
                string jsScript = "var page = require('webpage').create();" +
                                    "var msgStack;" +
                                    "var fs = require('fs');" +
                                    "var path ='" + token + "errorDetails.txt';" +
                                    "var _base64datas;" +
                                    "page.onError = function(msg, trace) {" +
                                    "msgStack = ['PHANTOM ERROR: ' + msg];" +
                                    "if (trace && trace.length)" +
                                    "{" +
                                    "msgStack.push('TRACE:');" +
                                    "trace.forEach(function(t) {" +
                                    "msgStack.push(' -> ' + (t.file || t.sourceURL) + ': ' + t.line + (t.function ? ' (in function ' + t.function + ')' : ''));" +
                                    "});}" +
                                    "fs.write(path,msgStack, 'w');" +
                                    "};" +
                                    "page.open('" + urlPath + "', function() { " +
                                    "var waits = 0, timer = window.setInterval(function () { " +
                                    "_base64datas = page.evaluate(function() {" +
                                    "return document.getElementById('imagejsonData').innerHTML;});" +
                                    "if (!_base64datas && ++waits < 60) return;" +
                                    "window.clearInterval(timer);" +
                                    "var fs = require('fs');" +
                                    "var filePath ='" + token + "_base64datas.txt';" +
                                    "fs.write(filePath, _base64datas, 'w');" +
                                    "phantom.exit(); },"+1*1000+");" +
                                    "})";

                string jsScriptPath = tempDirectory + token + "js.js";
                BoldReports.RDL.Internal.ReportUtil.WriteFileText(ReportModel.CommonProperties, jsScriptPath, jsScript);
                // The working directory is tempDirectory so that the relative script name in
                // Arguments and the relative output paths in the script resolve to the token
                // files.
                jsProcess.StartInfo.WorkingDirectory = tempDirectory;

                // On Linux and macOS a phantomjs binary in resourcePath is used when it exists;
                // otherwise the name is left for the system to find. Windows always uses
                // phantomjs.exe in resourcePath.
                if (isOSLinux || isOSMac)
                {
                    string phantomJSPath = Path.Combine(resourcePath, "phantomjs");
                    jsProcess.StartInfo.FileName = File.Exists(phantomJSPath) ? phantomJSPath : "phantomjs";
                }
                else
                    jsProcess.StartInfo.FileName = System.IO.Path.Combine(resourcePath, "phantomjs.exe");

                jsProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                jsProcess.StartInfo.Arguments = token + "js.js" + "  --disk-cache=[true]";
                jsProcess.Start();
                // This blocks with no timeout; the 60-poll limit in the script is what makes
                // phantomjs exit when the page never produces a result.
                jsProcess.WaitForExit();

                string base64DatasPath = tempDirectory + token + "_base64datas.txt";
                string errorDetailsPath = tempDirectory + token + "errorDetails.txt";

                // A missing output file makes ReadAllText throw, and GetExportImages then catches
                // and reports the exception.
                exportImages = JSONSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(base64DatasPath));
                if (System.IO.File.Exists(htmlFilePath))
                    System.IO.File.Delete(htmlFilePath);
                if (System.IO.File.Exists(jsScriptPath))
                    System.IO.File.Delete(jsScriptPath);
                if (System.IO.File.Exists(base64DatasPath))
                    System.IO.File.Delete(base64DatasPath);
                if(System.IO.File.Exists(errorDetailsPath))
                {
                    errorMessage = File.ReadAllText(errorDetailsPath);
                    System.IO.File.Delete(errorDetailsPath);
                }

            }
            return exportImages;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2200:Rethrow to preserve stack details")]
        private Dictionary<string, string> ExportUsingExternal()
        {
            try
            {
                // Rendering is delegated to the caller-supplied GetImageFromHTML, which receives
                // the page's file URL and must return JSON that maps item names to base64 PNG
                // strings. Exceptions propagate to the catch in GetExportImages.
                Dictionary<string, string> exportImages = new Dictionary<string, string>();
                string htmlFilePath = tempDirectory + token + "_HTMLDocument.html";
                string htmlPage = GenerateHtmlPage();
                BoldReports.RDL.Internal.ReportUtil.WriteFileText(ReportModel.CommonProperties, htmlFilePath, htmlPage);

                string urlPath = new Uri(htmlFilePath).AbsoluteUri;
                string json = ExportSettings.GetImageFromHTML(urlPath);
                exportImages = JSONSerializer.Deserialize<Dictionary<string, string>>(json);
                if (System.IO.File.Exists(htmlFilePath))
                    System.IO.File.Delete(htmlFilePath);
                return exportImages;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region WebBrowser methods

        /// <summary>
        /// Exports the using web browser.
        /// </summary>
        /// <returns>
        /// Return export files
        /// </returns>
        private Dictionary<string, string> ExportUsingWebBrowser()
        {
            // The WebBrowser control must run on an STA thread, so the work runs on a new STA
            // thread and the calling thread waits for it with Join. Results and errors come back
            // through the captured exportImages local and the errorMessage field.
            Dictionary<string, string> exportImages = null;
            Thread thread;
            thread = new Thread((ThreadStart)delegate
            {
                try
                {
                    // Assigning the field makes every Browser access below use this control
                    // instead of the lazily created default.
                    WebBrowser _browser = this._browser = new WebBrowser();
                    using (_browser)
                    {
                        Browser.ScriptErrorsSuppressed = true;
                        Browser.DocumentText = GenerateHtmlPage();
                        Browser.Width = 1335;
                        Browser.Height = 618;
                        // This thread has no message loop, so Application.DoEvents pumps messages
                        // in 5 ms steps until the document reports Complete and is no longer busy;
                        // without it, navigation would not progress.
                        while (Browser.ReadyState != WebBrowserReadyState.Complete || Browser.IsBusy)
                        {
                            Application.DoEvents();
                            Thread.Sleep(5);
                        }
                        if (Browser.Document != null && Browser.Document.Body != null)
                        {
                            // Returns the last text recorded by the page's window.onerror handler,
                            // or null when no script error occurred.
                            var errorFromPage = Browser.Document.InvokeScript("getConsoleError");
                            if (errorFromPage != null)                            
                                errorMessage = errorFromPage.ToString();
                            // Reads the JSON that WriteImgaeBase64Data placed in the page when the
                            // collection was complete.
                            HtmlElement imageModels = Browser.Document.GetElementById("imagejsonData");
                            if (imageModels.InnerHtml != null)
                            {
                                exportImages = JSONSerializer.Deserialize<Dictionary<string, string>>(imageModels.InnerHtml);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }
                finally
                {
                    Browser.Dispose();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            thread.Abort();
            return exportImages;
        }
        #endregion

        /// <summary>
        /// Gets the report item json model.
        /// </summary>
        /// <param name="itemCollection">The item collection.</param>
        /// <param name="pageNo">The page no.</param>
        /// <param name="printMode">if set to <c>true</c> [print mode].</param>
        private void GetReportItemJsonModel(ReportModelContentCollection itemCollection, int? pageNo, bool printMode)
        {
            // Sets the host flag on each item's model before building its JSON. Tablix items
            // receive the shared ExportJsonModels list directly instead of returning a model.
            // Chart and map models are always added. Gauges are added only when they have panel
            // properties and the host is not WebBrowser. Items of any other type are skipped. A
            // null pageNo is treated as page 0.
            for (int itemIndex = 0; itemIndex < itemCollection.Count; itemIndex++)
            {
                IReportItemModeler item = itemCollection[itemIndex];
                item.Model.IsWebBrowser = IsWebBrowser;
                if (item.ModelType == ModelType.TablixModel)
                {
                    TablixJsonModel tablix = new TablixJsonModel();
                    tablix.IsClientExport = true;
                    tablix.CurrentPage = pageNo.HasValue ? pageNo.Value : 0;                    
                    tablix.PageIndex = item.GetPage(tablix.CurrentPage, printMode ? ReportItemViewMode.Print : ReportItemViewMode.NotSet);
                    tablix.GetModel(item, printMode, pageNo.HasValue ? pageNo.Value : 0,ExportJsonModels);
                    tablix.Dispose();
                    tablix = null;
                }
                else if (item.ModelType == ModelType.ChartModel)
                {
                    ChartJsonModel chart = new ChartJsonModel();
                    ExportJsonModels.Add(chart.GetModel(item, printMode));
                    chart.Dispose();
                    chart = null;
                }
                else if (item.ModelType == ModelType.GaugeModel && (item as GaugeModel).GaugePanelProperties != null && !IsWebBrowser)
                {
                    GaugeJsonModel gauge = new GaugeJsonModel();
                    ExportJsonModels.Add(gauge.GetModel(item, printMode));
                    gauge.Dispose();
                    gauge = null;
                }
                else if (item.ModelType == ModelType.MapModel)
                {
                    MapJsonModel map = new MapJsonModel();
                    ExportJsonModels.Add(map.GetModel(item, printMode));
                    map.Dispose();
                    map = null;
                }

                // For subreport children the flag set at the top of the loop is reset to false
                // once the model has been built.
                if (item.IsSubReportChild)
                    item.Model.IsWebBrowser = false;
            }
        }

        /// <summary>
        /// Updates the json models.
        /// </summary>
        /// <param name="pageModelFactory">The page model factory.</param>
        private void UpdateJsonModels(BoldReports.RDL.Layout.PageModelFactory pageModelFactory)
        {
            if (pageModelFactory != null)
            {
                // Pages come from PrintLayoutPageDictionary in print mode, otherwise from
                // FlowLayoutDictionary when it has entries, and otherwise from PageDictionary.
                // Only pages flagged HasVisualizationItem are visited.
                int pageNo = 0;
                if (ExportJsonModels == null)
                    ExportJsonModels = new List<object>();
                foreach (KeyValuePair<int, ReportPageInfo> page in pageModelFactory.IsPrintMode ? pageModelFactory.PrintLayoutPageDictionary : pageModelFactory.FlowLayoutDictionary != null && pageModelFactory.FlowLayoutDictionary.Count > 0 ? pageModelFactory.FlowLayoutDictionary : pageModelFactory.PageDictionary)
                {
                    if (page.Value.HasVisualizationItem)
                    {
                        // pageNo stays 0, so the test compares each key with -1 and -Columns. For
                        // example, with Columns 2 and key 3, 3 != -1 and 3 > -2, so the page is
                        // processed.
                        if (pageModelFactory.IsMultiColumnReport)
                        {
                            if (pageNo - 1 != page.Key && (page.Key > (pageNo - 1) * pageModelFactory.Columns || page.Key < (pageNo - 1) * pageModelFactory.Columns))
                                GetReportItemJsonModel(page.Value.ReportModelCollection, page.Key, pageModelFactory.IsPrintMode);
                        }
                        else
                            GetReportItemJsonModel(page.Value.ReportModelCollection, page.Key, pageModelFactory.IsPrintMode);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the image model base64 data.
        /// </summary>
        /// <param name="imageDataJson">The image data json.</param>
        /// <returns>Image model Base64 Streams</returns>
        internal static Dictionary<string, Stream> GetImageModelStreams(Dictionary<string, string> imageDataJson)
        {            
            // Returns null for null or empty input. Each value is decoded with
            // Convert.FromBase64String, which throws FormatException on malformed data, and
            // wrapped in a new MemoryStream that the caller owns.
            if (imageDataJson != null && imageDataJson.Count > 0)
            {
                Dictionary<string, Stream> imageModelStreams = new Dictionary<string, Stream>();
                foreach (KeyValuePair<string, string> imageContent in imageDataJson)
                    imageModelStreams.Add(imageContent.Key, new MemoryStream(Convert.FromBase64String(imageContent.Value)));
                return imageModelStreams;
            }
            return null;
        }
        #endregion
        #region IDispose

        /// <summary>
        /// Clearing empties the caller's list as well, because the same reference was stored; the
        /// fields are reset so that the next GetExportImages call sets them again.
        /// </summary>
        public void Dispose()
        {
            if (ExportJsonModels != null)
            {
                ExportJsonModels.Clear();
                ExportJsonModels = null;
            }
            token = null;
            tempDirectory = null;
        }
        #endregion
    }
}
