#define CODE_ANALYSIS

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using BoldReports.Processing;
using System.Collections;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using BoldReports.Web.ReportViewer.Internal;
using BoldReports.RDL.Data;
using System.IO;
using BoldReports.Web.ReportViewer.Interaction;
using System.Globalization;
using System.Net;
using Syncfusion.Reports.EJ.Server;
using BoldReports.Writer;
using BoldReports.RDL.DOM;
using BoldReports.ServerProcessor;

namespace BoldReports.Web.ReportViewer
{
    /// <summary>
    /// Gets the report viewer model.
    /// </summary>
    [JsonObject]
    public class ReportViewerModel
    {
        [JsonProperty]
        private string m_filePath;

        [JsonProperty]
        private Stream m_stream;

        [JsonProperty]
        private bool isVirtualEvaluation;

        [JsonProperty]
        [JsonConverter(typeof(ReflectionSerializer))]
        private List<Assembly> assemblies;

        [JsonProperty]
        private bool preAuthenticate = false;

        /// <summary>
        /// Gets or sets the name of a report.
        /// </summary>
        [JsonProperty]
        public string ReportName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the data sources.
        /// </summary>
        [JsonProperty]
        public ReportDataSourceCollection DataSources
        {
            get;
            set;
        }

        [JsonProperty]
        private PerformanceSetting _performanceSetting = null;

        /// <summary>
        /// Gets or sets the name of a performance setting.
        /// </summary>
        [JsonProperty]
        public PerformanceSetting PerformanceSetting
        {
            get
            {
                return _performanceSetting;
            }
            set
            {
                _performanceSetting = value;
            }
        }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        [JsonProperty]
        public IEnumerable<ReportParameter> Parameters
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the report server.
        /// </summary>
        [JsonProperty]
        internal ReportServer ReportServer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the cache settings.
        /// </summary>
        [JsonProperty]
        public CacheSettings CacheSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the languages date format.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, string> LanguagesDateFormat
        {
            get;
            set;
        }

        [JsonProperty]
        private ReportingServer reportingServer;

        /// <summary>
        /// Gets the reporting server
        /// </summary>
        [JsonProperty]
        public ReportingServer ReportingServer
        {
            get
            {
                return reportingServer;
            }
            set
            {
                reportingServer = value;
            }
        }

        /// <summary>
        /// Gets the font settings.
        /// </summary>
        [JsonProperty]
        public FontSettings FontSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the report path.
        /// </summary>
        [JsonProperty]
        public string ReportPath
        {
            get
            {
                return m_filePath;
            }
            set
            {
                m_filePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the export settings.
        /// </summary>
        [JsonProperty]
        public ExportSettings ExportSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the report Stream.
        /// </summary>
        [JsonProperty]
        public Stream Stream 
        {
            get
            {
                return m_stream;
            }
            set
            {
                m_stream = value;
            }
        }

        /// <summary>
        /// Get or sets the image resources.
        /// </summary>
        [JsonProperty]
        public ExportResources ExportResources
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the report server URL.
        /// </summary>
        [JsonProperty]
        [SuppressMessage("Microsoft.Design", "CA1056: URI properties should not be strings")]
        public string ReportServerUrl
        {
            get;
            set;
        }

        [JsonProperty]
        private System.Net.ICredentials reportServerCredential = CredentialCache.DefaultCredentials;

        [JsonProperty]
        private bool m_layoutMeasures = true;

        /// <summary>
        /// Gets or sets the RoundLayoutMeasures.
        /// </summary>
        [JsonProperty]
        public bool RoundLayoutMeasures
        {
            get
            {
                return this.m_layoutMeasures;
            }
            set
            {
                this.m_layoutMeasures = value;
            }
        }

        /// <summary>
        /// Gets or sets the AccessInternalValue.
        /// </summary>
        [JsonProperty]
        public bool AccessInternalValue { get; set; }

        /// <summary>
        /// To enable embedded search functionality for report
        /// </summary>
        internal bool EnableSearchTxt { get; set; }

        /// <summary>
        /// Gets or sets the timeout for previewing a report.
        /// </summary>
        [JsonProperty]
        public double MaxResponseTimeInterval { get; set; }

        /// <summary>
        /// To check if the report is a Drill-through report
        /// </summary>
        [JsonProperty]
        public bool IsDrillthroughReport
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the collection of assembly
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(ReflectionSerializer))]
        public List<Assembly> Assemblies
        {
            get
            {
                if (assemblies == null)
                {
                    assemblies = new List<Assembly>();
                }
                return assemblies;
            }
        }

        /// <summary>
        /// Gets or sets the user profile.
        /// </summary>
        [JsonProperty]
        public UserProfile UserProfile
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the report server credential.
        /// </summary>
        [JsonProperty]
        public System.Net.ICredentials ReportServerCredential
        {
            get
            {
                return reportServerCredential;
            }
            set
            {
                reportServerCredential = value;
            }
        }

        /// <summary>
        /// Gets or sets the report server form credential.
        /// </summary>
        [JsonProperty]
        public ReportServerFormsCredential ReportServerFormsCredential
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the data source credential.
        /// </summary>
        [JsonProperty]
        public List<DataSourceCredentials> DataSourceCredentials
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the EnableVirtualEvaluation.
        /// </summary>
        [JsonProperty]
        public bool EnableVirtualEvaluation
        {
            get
            {
                return isVirtualEvaluation;
            }
            set
            {
                isVirtualEvaluation = value;
            }
        }

        /// <summary>
        /// Gets or sets the IsDesignerPreview.
        /// </summary>
        [JsonProperty]
        public bool IsDesignerPreview { get; set; }

        /// <summary>
        /// To disable Report Page Splitting
        /// </summary>
        [JsonProperty]
        public bool DisablePageSplitting { get; set; }

        /// <summary>
        /// To disable Preview DataLimit
        /// </summary>
        [JsonProperty]
        public bool DisablePreviewDataLimit { get; set; }

        /// <summary>
        /// To Enable Request Limiting
        /// </summary>
        [JsonProperty]
        public bool EnableRequestLimiting { get; set; }

        /// <summary>
        /// Gets or sets the MeasureTextOption
        /// </summary>
        [JsonProperty]
        public MeasureTextOptions MeasureTextOption { get; set; }

        /// <summary>
        /// To set the embed image data option
        /// </summary>
        [JsonProperty]
        public bool EmbedImageData { get; set; }

        /// <summary>
        /// Gets or sets the report server prefernece.
        /// </summary>
        [JsonProperty]
        public bool ReportServerPreAuthentication
        {
            get
            {
                return preAuthenticate;
            }
            set
            {
                preAuthenticate = value;
            }
        }

        /// <summary>
        /// Gets or sets the processing mode.
        /// </summary>
        [JsonProperty]
        public ProcessingMode ProcessingMode { get; set; }

        /// <summary>
        /// Gets or sets the json serializers.
        /// </summary>
        [JsonProperty]
        public JSONSerializers JSONSerializers { get; set; }

        /// <summary>
        /// Gets or sets the report definition.
        /// </summary>
        [JsonProperty]
        public ReportDefinition ReportDefinition { get; set; }

        /// <summary>
        /// Gets or sets the word options.
        /// </summary>
        [JsonProperty]
        public WordOptions WordOptions { get; set; }

        /// <summary>
        /// Gets or sets the excel options.
        /// </summary>
        [JsonProperty]
        public ExcelOptions ExcelOptions { get; set; }

        /// <summary>
        /// Gets or sets the PDF options.
        /// </summary>
        [JsonProperty]
        public PDFOptions PDFOptions { get; set; }

        /// <summary>
        /// Get or sets the CustomFontsLocation
        /// </summary>
        internal string CustomFontsLocation { get; set; }

        /// <summary>
        /// To set Csv options
        /// </summary>
        [JsonProperty]
        public CsvOptions CsvOptions { get; set; }

        /// <summary>
        /// To set HTML options
        /// </summary>
        [JsonProperty]
        public HTMLOptions HTMLOptions { get; set; }

        /// <summary>
        /// To set PowerPoint options
        /// </summary>
        [JsonProperty]
        public PPTOptions PPTOptions { get; set; }

        /// <summary>
        /// Initializes a new instance of the ReportViewerModel class.
        /// </summary>
        public ReportViewerModel()
        {
            DataSourceCredentials = new List<DataSourceCredentials>();
            DataSources = new ReportDataSourceCollection();
            ExportSettings = new ExportSettings();
            CacheSettings = new CacheSettings()
            {
                CachingMode = CachingMode.SlidingTime,
                ExpireDateTime = DateTime.Now.AddMinutes(60),
                ExpireTimeSpan = new TimeSpan(0, 60, 0)
            };

            ExportResources = new ExportResources();
        }

        internal void UpdateServerReportModel(ReportModel reportmodel)
        {
            if (this.ProcessingMode == ProcessingMode.Remote)
            {
                if (this.DataSourceCredentials != null && this.DataSourceCredentials.Count > 0)
                    reportmodel.SetDataSourceCredentials(this.DataSourceCredentials);
            }
            else if (this.DataSources != null && this.DataSources.Count > 0)
                reportmodel.DataSources = DataSources;

            if (this.Parameters != null && this.Parameters.Count() > 0)
                reportmodel.SetParameters(this.Parameters);

            if (this.IsDesignerPreview)
                reportmodel.IsDesignerPreview = true;
        }

        /// <summary>
        /// Dispose report viewer model
        /// </summary>
        public void Dispose()
        {
            CustomFontsLocation = null;
            Parameters = null;
            ReportServer = null;
            CacheSettings = null;
            ReportingServer = null;
            ReportPath = null;
            if (ExportResources != null)
            {
                ExportResources.Dispose();
                ExportResources = null;
            }
            ReportServerUrl = null;
            ReportServerCredential = null;
            ReportDefinition = null;
            if (DataSources != null)
            {
                for (int i = 0; i < DataSources.Count; i++)
                {
                    DataSources[i] = null;
                }
                DataSources.Clear();
                DataSources = null;
            }
            if (LanguagesDateFormat != null)
            {
                LanguagesDateFormat.Clear();
                LanguagesDateFormat = null;
            }

            if (Stream != null) 
            {
                Stream.Dispose();
            }

            if (UserProfile != null)
            {
                UserProfile.Dispose();
                UserProfile = null;
            }
            if (ReportServerFormsCredential != null)
            {
                ReportServerFormsCredential.Dispose();
                ReportServerFormsCredential = null;
            }

            if (DataSourceCredentials != null)
            {
                for (int i = 0; i < DataSourceCredentials.Count; i++)
                {
                    DataSourceCredentials[i] = null;
                }
                DataSourceCredentials.Clear();
                DataSourceCredentials = null;
            }

            if (WordOptions != null)
            {
                WordOptions.Dispose();
                WordOptions = null;
            }

            if (ExcelOptions != null)
            {
                ExcelOptions.Dispose();
                ExcelOptions = null;
            }

            if (PDFOptions != null)
            {
                PDFOptions.Dispose();
                PDFOptions = null;
            }

            if (CsvOptions != null)
            {
                CsvOptions.Dispose();
                CsvOptions = null;
            }
            if (FontSettings != null)
            {
                FontSettings.Dispose();
                FontSettings = null;
            }
            if (HTMLOptions != null)
            {
                HTMLOptions = null;
            }
            if (PPTOptions != null)
            {
                PPTOptions.Dispose();
                PPTOptions = null;
            }

        }
    }

    /// <summary>
    /// Gets the cache settings.
    /// </summary>
    public class CacheSettings
    {
        /// <summary>
        /// Initializes a new instance of CacheSettings class
        /// </summary>
        public CacheSettings()
        {
            CachingMode = CachingMode.SlidingTime;
            ReportCachingMode = ReportCachingMode.Live;
        }

        [JsonProperty]
        private long _expiredAfter;

        [JsonProperty]
        private DateTime _expiredDateTime = DateTime.Now.AddMinutes(30);

        [JsonProperty]
        private TimeSpan _expiredTimeSpan = new TimeSpan(0, 20, 0);

        /// <summary>
        /// Absolute expired date time.
        /// </summary>
        [JsonProperty]
        public DateTime ExpireDateTime
        {
            get
            {
                return _expiredDateTime;
            }
            set
            {
                _expiredDateTime = value;
            }

        }

        /// <summary>
        /// sliding expired time span.
        /// </summary>
        [JsonProperty]
        public TimeSpan ExpireTimeSpan
        {
            get
            {
                return _expiredTimeSpan;
            }
            set
            {
                _expiredTimeSpan = value;
            }
        }

        /// <summary>
        /// Excution Time cache id.
        /// </summary>
        [JsonProperty]
        public long ExpiredAfter
        {
            get
            {
                return _expiredAfter;
            }
            set
            {
                _expiredAfter = value;
            }
        }

        /// <summary>
        /// Gets or sets the caching option
        /// </summary>
        [JsonProperty]
        public CachingMode CachingMode { get; set; }

        /// <summary>
        /// Gets or sets the report caching option
        /// </summary>
        [JsonProperty]
        public ReportCachingMode ReportCachingMode { get; set; }
    };

    /// <summary>
    /// Gets the report viewer options.
    /// </summary>
    [JsonObject]
    public class ReportViewerOptions
    {
        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        [JsonProperty]
        public string ClientID { get; set; }

        /// <summary>
        /// Gets or sets the control ID
        /// </summary>
        [JsonProperty]
        public string ControlId { get; set; }

        /// <summary>
        /// Gets or sets the cache id.
        /// </summary>
        [JsonProperty]
        public string CacheId { get; set; }

        /// <summary>
        /// Gets or sets the report viewer model.
        /// </summary>
        [JsonProperty]
        public ReportViewerModel ReportModel { get; set; }

        /// <summary>
        /// Get or sets the SubReportModel
        /// </summary>
        [JsonProperty]
        public SubReportModel SubReportModel { get; set; }

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        [JsonProperty]
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Gets or sets the report language.
        /// </summary>
        [JsonProperty]
        public string ReportLangauge { get; set; }

        public void Dispose()
        {
            ControlId = null;
            CacheId = null;
            ReportLangauge = null;
            Culture = null;
            if (this.ReportModel != null)
            {
                ReportModel.Dispose();
                ReportModel = null;
            }
            if (this.SubReportModel != null)
            {
                this.SubReportModel.Dispose();
                this.SubReportModel = null;
            }
        }
    }

    /// <summary>
    /// Gets the SubReport model.
    /// </summary>
    [JsonObject]
    public class SubReportModel
    {
        /// <summary>
        /// Get or Set the User Profile 
        /// </summary>
        [JsonProperty]
        public UserProfile UserProfile { get; internal set; }

        /// <summary>
        /// Gets or sets data source names.
        /// </summary>
        [JsonProperty]
        public IList<string> DataSourceNames { get; set; }

        /// <summary>
        /// Gets or sets the stream.
        /// </summary>
        [JsonProperty]
        public Stream Stream { get; set; }

        /// <summary>
        /// Get or sets the Datasources
        /// </summary>
        [JsonProperty]
        public ReportDataSourceCollection DataSources { get; set; }

        /// <summary>
        /// Get or sets the Datasources credentials
        /// </summary>
        [JsonProperty]
        public List<DataSourceCredentials> DataSourceCredentials { get; set; }

        /// <summary>
        /// Get or sets the Available Parameters
        /// </summary>
        [JsonProperty]
        public ReportParameterInfoCollection Parameters { get; set; }

        /// <summary>
        /// Gets or sets the local report path
        /// </summary>
        [JsonProperty]
        public string ReportPath { get; set; }

        internal void RemoveReferenceObject()
        {
            DataSourceCredentials = null;
            DataSourceNames = null;
            DataSources = null;
            Parameters = null;
            ReportPath = null;
            Stream = null;
            UserProfile = null;
        }

        /// <summary>
        /// Dispose the Subreport Model
        /// </summary>
        public void Dispose()
        {
            if (UserProfile != null)
            {
                UserProfile.Dispose();
                UserProfile = null;
            }

            if (DataSourceNames != null)
            {
                DataSourceNames.Clear();
                DataSourceNames = null;
            }

            if (Stream != null)
            {
                Stream.Dispose();
            }

            if (DataSources != null)
            {
                DataSources.Clear();
                DataSources = null;
            }

            if (DataSourceCredentials != null)
            {
                DataSourceCredentials.Clear();
                DataSourceCredentials = null;
            }

            if (Parameters != null)
            {
                Parameters.Clear();
                Parameters = null;
            }
        }
    }
}
