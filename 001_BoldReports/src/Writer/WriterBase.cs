/*
 * The base of every export writer. It holds the report model the writers render and what the
 * caller sets for an export (data sources, the options of each format, page and export settings,
 * the security options and the licence message), loads the report from a path or a stream, and
 * raises the progress and error events; a writer that hands the work to another writer wires the
 * other writer's events to its own. It also keeps what the writers share: the images of charts,
 * gauges and maps made for an export, the external images read from their URLs, and the colour
 * parsing of report colour strings.
 */
namespace BoldReports.Writer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.Layout;
    using BoldReports.Web;
    using BoldReports.Web.ReportViewer.Internal;
    using BoldReports.Windows;

    /// <summary>
    /// Provides the report model, the export options and the events that all report writers share.
    /// </summary>
    public abstract class WriterBase
    {
        #region Fields

        private string reportPath;

        /// <summary>
        /// The licence message the writers put into the export.
        /// </summary>
        internal string licenseMessage;

        /// <summary>
        /// Data of the external images read from their URLs, by image item name.
        /// </summary>
        internal static Dictionary<string, object> ExternalImageDatas;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WriterBase"/> class with an empty report model.
        /// </summary>
        protected WriterBase()
        {
            this.ReportModel = new ReportModel();
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Occurs when an error is met while the report is loaded, processed or written.
        /// </summary>
        public event EventHandler<ReportErrorOccurredEventArgs> ReportErrorOccurred;

        internal event EventHandler<WriterProgressStartedEventArgs> WriterProgressStarted;

        internal event EventHandler<WriterProgressChangedEventArgs> WriterProgressChanged;

        internal event EventHandler<WriterProgressCompletedEventArgs> WriterProgressCompleted;

        internal event EventHandler<WriterPageProgressEventArgs> WriterPageProgress;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets or sets the path of the report definition (.rdl or .rdlc); setting it loads the report.
        /// </summary>
        public string ReportPath
        {
            get
            {
                return this.reportPath;
            }

            set
            {
                this.reportPath = value;
                if (this.ReportModel != null)
                {
                    this.ReportModel.ReportPath = value;
                    this.SetLanguage();
                    this.SetWriterProperties();
                    this.ReportModel.ProcessReport();
                }
            }
        }

        /// <summary>
        /// Gets or sets the data the caller gives for the datasets of the report.
        /// </summary>
        public ReportDataSourceCollection DataSources { get; set; }

        /// <summary>
        /// Gets or sets the assemblies the expressions of the report may call.
        /// </summary>
        public List<Assembly> Assemblies { get; set; }

        /// <summary>
        /// Gets or sets the page settings that replace the page size and margins of the report.
        /// </summary>
        public PageSettings PageSettings { get; set; }

        /// <summary>
        /// Gets or sets the export settings.
        /// </summary>
        public ExportSettings ExportSettings { get; set; }

        /// <summary>
        /// Gets or sets the resources used to render charts, gauges and maps as images.
        /// </summary>
        public ExportResources ExportResources { get; set; }

        /// <summary>
        /// Gets or sets the layout the report items are exported in.
        /// </summary>
        public ExportLayout ExportLayout { get; set; }

        /// <summary>
        /// Gets or sets the options of the Word export.
        /// </summary>
        public WordOptions WordOptions { get; set; }

        /// <summary>
        /// Gets or sets the options of the Excel export.
        /// </summary>
        public ExcelOptions ExcelOptions { get; set; }

        /// <summary>
        /// Gets or sets the options of the PowerPoint export.
        /// </summary>
        public PPTOptions PPTOptions { get; set; }

        /// <summary>
        /// Gets or sets the options of the PDF export.
        /// </summary>
        public PDFOptions PDFOptions { get; set; }

        /// <summary>
        /// Gets or sets the options of the HTML export.
        /// </summary>
        public HTMLOptions HTMLOptions { get; set; }

        /// <summary>
        /// Gets or sets the options of the CSV export.
        /// </summary>
        public CsvOptions CsvOptions { get; set; }

        /// <summary>
        /// Gets or sets the security options of the export.
        /// </summary>
        public SecurityOptions SecurityOptions { get; set; }

        /// <summary>
        /// Gets or sets the folder of the custom fonts used by the PDF export.
        /// </summary>
        public string CustomFontsLocation { get; set; }

        /// <summary>
        /// Gets or sets the font settings used by the PDF export.
        /// </summary>
        public FontSettings FontSettings { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the HTML export is made for the client.
        /// </summary>
        public bool IsHtmlClientExport { get; set; }

        /// <summary>
        /// Gets or sets the images of the charts, gauges and maps made for the export, as base64 by item name.
        /// </summary>
        internal Dictionary<string, string> ExportImages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the last export met a data visualization without data.
        /// </summary>
        internal bool HasEmtpyVisualization { get; set; }

        /// <summary>
        /// Gets or sets the processing model of the report.
        /// </summary>
        internal ReportModel ReportModel { get; set; }

        #endregion Properties

        #region Report loading

        /// <summary>
        /// Loads the report definition (.rdl or .rdlc) from the stream.
        /// </summary>
        /// <param name="stream">The report definition stream.</param>
        public void LoadReport(Stream stream)
        {
            if (stream != null && this.ReportModel != null)
            {
                this.SetLanguage();
                this.SetWriterProperties();
                this.ReportModel.LoadReport(stream);
            }
        }

        /// <summary>
        /// Processes the report in the culture of the calling thread.
        /// </summary>
        internal void SetLanguage()
        {
            this.ReportModel.Culture = CultureInfo.CurrentCulture;
            this.ReportModel.UICulture = CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Hands the writer's data sources and assemblies to the report model.
        /// </summary>
        internal void SetWriterProperties()
        {
            if (this.DataSources != null && this.DataSources.Count > 0)
            {
                this.ReportModel.DataSources = this.DataSources;
            }

            if (this.Assemblies != null)
            {
                this.ReportModel.Assemblies = this.Assemblies;
            }
        }

        #endregion Report loading

        #region Events raising

        internal void RaiseReportErrorOccurredEvent(ReportErrorOccurredEventArgs args)
        {
            if (this.ReportErrorOccurred != null)
            {
                this.ReportErrorOccurred(this, args);
            }
        }

        internal void RaiseWriterProgressStartedEvent(WriterProgressStartedEventArgs args)
        {
            if (this.WriterProgressStarted != null)
            {
                this.WriterProgressStarted(this, args);
            }
        }

        internal void RaiseWriterProgressChangedEvent(WriterProgressChangedEventArgs args)
        {
            if (this.WriterProgressChanged != null)
            {
                this.WriterProgressChanged(this, args);
            }
        }

        internal void RaiseWriterProgressCompletedEvent(WriterProgressCompletedEventArgs args)
        {
            if (this.WriterProgressCompleted != null)
            {
                this.WriterProgressCompleted(this, args);
            }
        }

        internal void RaiseWriterPageProgressEvent(WriterPageProgressEventArgs args)
        {
            if (this.WriterPageProgress != null)
            {
                this.WriterPageProgress(this, args);
            }
        }

        /// <summary>
        /// Raises the events of the writer that does the work as events of this writer.
        /// </summary>
        /// <param name="writer">The writer the export is handed to.</param>
        internal void WireEvents(WriterBase writer)
        {
            writer.ReportErrorOccurred += this.OnReportErrorOccurred;
            writer.WriterProgressStarted += this.OnWriterProgressStarted;
            writer.WriterProgressChanged += this.OnWriterProgressChanged;
            writer.WriterProgressCompleted += this.OnWriterProgressCompleted;
            writer.WriterPageProgress += this.OnWriterPageProgress;
        }

        /// <summary>
        /// Detaches the events attached by <see cref="WireEvents"/>.
        /// </summary>
        /// <param name="writer">The writer the export was handed to.</param>
        internal void UnWireEvents(WriterBase writer)
        {
            writer.ReportErrorOccurred -= this.OnReportErrorOccurred;
            writer.WriterProgressStarted -= this.OnWriterProgressStarted;
            writer.WriterProgressChanged -= this.OnWriterProgressChanged;
            writer.WriterProgressCompleted -= this.OnWriterProgressCompleted;
            writer.WriterPageProgress -= this.OnWriterPageProgress;
        }

        private void OnReportErrorOccurred(object sender, ReportErrorOccurredEventArgs args)
        {
            this.RaiseReportErrorOccurredEvent(args);
        }

        private void OnWriterProgressStarted(object sender, WriterProgressStartedEventArgs args)
        {
            this.RaiseWriterProgressStartedEvent(args);
        }

        private void OnWriterProgressChanged(object sender, WriterProgressChangedEventArgs args)
        {
            this.RaiseWriterProgressChangedEvent(args);
        }

        private void OnWriterProgressCompleted(object sender, WriterProgressCompletedEventArgs args)
        {
            this.RaiseWriterProgressCompletedEvent(args);
        }

        private void OnWriterPageProgress(object sender, WriterPageProgressEventArgs args)
        {
            this.RaiseWriterPageProgressEvent(args);
        }

        #endregion Events raising

        #region Images

        /// <summary>
        /// Makes the images of the charts, gauges and maps of the laid out pages when the export has
        /// none yet and the resources to render them are given.
        /// </summary>
        /// <param name="pageModelFactory">The laid out pages of the report.</param>
        internal void ProcessExportImages(PageModelFactory pageModelFactory)
        {
            if ((this.ExportImages == null || this.ExportImages.Count == 0) && this.ExportResources != null && pageModelFactory != null)
            {
                using (ExportComponentConverter converter = new ExportComponentConverter(this.ExportResources, this.ReportModel))
                {
                    this.ExportImages = converter.GetExportImages(null, pageModelFactory, this.ExportSettings ?? new ExportSettings());
                }
            }
        }

        /// <summary>
        /// Gets the image made for the export of a chart, gauge or map.
        /// </summary>
        /// <param name="model">The item model of the chart, gauge or map.</param>
        /// <returns>The image stream, or null when the export holds no image of the item.</returns>
        internal MemoryStream GetModelImageStream(IReportItemModeler model)
        {
            string image;
            if (model != null && this.ExportImages != null && this.ExportImages.Count > 0
                && this.ExportImages.TryGetValue(!string.IsNullOrEmpty(model.ItemName) ? model.ItemName : model.Name, out image)
                && !string.IsNullOrEmpty(image))
            {
                return new MemoryStream(Convert.FromBase64String(image));
            }

            return null;
        }

        /// <summary>
        /// Reads the data of an external image from its URL and keeps it by the name of the image item.
        /// </summary>
        /// <param name="url">The URL of the image.</param>
        /// <param name="isServerReport">Whether the report comes from a report server, whose credentials are sent.</param>
        /// <param name="imageName">The name of the image item.</param>
        /// <param name="credentials">The credentials of the report server.</param>
        /// <returns>The image bytes, or null when the image cannot be read.</returns>
        internal object GetImageDataFromUrl(string url, bool isServerReport, string imageName, ICredentials credentials)
        {
            byte[] data = null;
            try
            {
                using (WebClient client = new WebClient())
                {
                    if (isServerReport && credentials != null)
                    {
                        client.Credentials = credentials;
                    }

                    data = client.DownloadData(url);
                }
            }
            catch (Exception ex)
            {
                BoldReports.RDL.Internal.ReportUtil.LogUnknownException(this.ReportModel != null ? this.ReportModel.CommonProperties : null, "RE0584", "external image", ex, "GetImageDataFromUrl", "WriterBase");
            }

            if (data != null && !string.IsNullOrEmpty(imageName))
            {
                if (ExternalImageDatas == null)
                {
                    ExternalImageDatas = new Dictionary<string, object>();
                }

                ExternalImageDatas[imageName] = data;
            }

            return data;
        }

        #endregion Images

        #region Colors

        /// <summary>
        /// Converts a report colour string (a name, #RRGGBB or #AARRGGBB) to a colour.
        /// </summary>
        /// <param name="colorName">The colour string.</param>
        /// <returns>The colour; Transparent when the string is empty.</returns>
        internal static Color GetColorFromHexa(string colorName)
        {
            if (string.IsNullOrEmpty(colorName))
            {
                return Color.Transparent;
            }

            if (colorName.StartsWith("#", StringComparison.Ordinal) && colorName.Length == 9)
            {
                return Color.FromArgb(int.Parse(colorName.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }

            return ColorTranslator.FromHtml(colorName);
        }

        /// <summary>
        /// Converts a colour string of a report item to a colour, reading LightGrey as LightGray and
        /// "No Color" as Transparent.
        /// </summary>
        /// <param name="colorName">The colour string.</param>
        /// <returns>The colour; Transparent when the string is empty.</returns>
        internal Color ConvertStringToColor(string colorName)
        {
            if (string.IsNullOrEmpty(colorName))
            {
                return Color.Transparent;
            }

            if (colorName.ToLower() == "lightgrey")
            {
                colorName = "LightGray";
            }

            if (colorName.ToLower() == "no color")
            {
                colorName = "Transparent";
            }

            return GetColorFromHexa(colorName);
        }

        #endregion Colors
    }
}
