namespace BoldReports.Web.ReportViewer.Internal
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.Layout;
    using Newtonsoft.Json;

    /// <summary>
    /// A report a viewer has loaded, kept in the cache under the viewer's token between its requests: the options the
    /// request and the host gave, the processed report, its pages and the images its pages refer to.
    /// </summary>
    [JsonObject]
    internal class ReportViewerLayoutModel : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportViewerLayoutModel"/> class.
        /// </summary>
        [JsonConstructor]
        internal ReportViewerLayoutModel()
        {
            this.ImageDictonary = new Dictionary<string, ImageResource>();
        }

        /// <summary>
        /// Gets or sets the token of the viewer the report is kept for; the resource keys start with it.
        /// </summary>
        [JsonProperty]
        internal string ReportViewerControlToken { get; set; }

        /// <summary>
        /// Gets or sets the images of the rendered pages, by resource key.
        /// </summary>
        [JsonProperty]
        internal Dictionary<string, ImageResource> ImageDictonary { get; set; }

        /// <summary>
        /// Gets or sets the options of the report, as the request and the host's OnInitReportOptions set them.
        /// </summary>
        [JsonProperty]
        internal ReportViewerOptions ReportViewerOptions { get; set; }

        /// <summary>
        /// Gets or sets the processing model of the report.
        /// </summary>
        [JsonProperty]
        internal ReportModel ReportModel { get; set; }

        /// <summary>
        /// Gets or sets the pages of the report; null until the report is laid out, or after a change that needs a new layout.
        /// </summary>
        [JsonProperty]
        internal PageModelFactory PageModelFactory { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the pages are laid out for print rather than for the interactive view.
        /// </summary>
        [JsonProperty]
        internal bool IsPrintLayout { get; set; }

        /// <summary>
        /// Gets or sets the page size and margins the user set, in pixels; null keeps those of the report.
        /// </summary>
        [JsonProperty]
        internal PageSetup PageSetup { get; set; }

        /// <summary>
        /// Releases the images, the pages and the report.
        /// </summary>
        public void Dispose()
        {
            if (this.ImageDictonary != null)
            {
                foreach (ImageResource resource in this.ImageDictonary.Values)
                {
                    resource.Dispose();
                }
                this.ImageDictonary.Clear();
                this.ImageDictonary = null;
            }
            if (this.PageModelFactory != null)
            {
                this.PageModelFactory.Dispose();
                this.PageModelFactory = null;
            }
            if (this.ReportModel != null)
            {
                this.ReportModel.Dispose();
                this.ReportModel = null;
            }
            if (this.ReportViewerOptions != null)
            {
                this.ReportViewerOptions.Dispose();
                this.ReportViewerOptions = null;
            }
            this.PageSetup = null;
            this.ReportViewerControlToken = null;
        }
    }

    /// <summary>
    /// The pages of a report laid out for print, as the viewer's Print request answers them.
    /// </summary>
    [JsonObject]
    internal class ReportPrintInfo
    {
        /// <summary>
        /// Gets or sets the width of a printed page in pixels.
        /// </summary>
        [JsonProperty]
        public double PageWidth { get; set; }

        /// <summary>
        /// Gets or sets the height of a printed page in pixels.
        /// </summary>
        [JsonProperty]
        public double PageHeight { get; set; }

        /// <summary>
        /// Gets or sets the pages, each as the page model of a GetPageModel answer.
        /// </summary>
        [JsonProperty]
        public List<object> Pages { get; set; }
    }

    /// <summary>
    /// A report exported to a file format.
    /// </summary>
    [JsonObject]
    internal class ReportExportInfo
    {
        /// <summary>
        /// Gets or sets the file name of the export, with its extension.
        /// </summary>
        [JsonProperty]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the media type of the file.
        /// </summary>
        [JsonProperty]
        public string MimeType { get; set; }

        /// <summary>
        /// Gets or sets the content of the file.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StreamToBase64StringConverter))]
        public Stream Stream { get; set; }
    }
}
