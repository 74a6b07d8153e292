/*
 * Holds the settings for a Razor tag helper on the bold-report-designer element, with each value
 * stored in a private field and given a JSON name through JsonProperty. Most string, enum and flag
 * settings are plain get/set pairs over fields whose initial values match their DefaultValue
 * attributes. The nested toolbar, configure-pane and permission objects start out created, while
 * the extension lists and string arrays start as null. GetControlDetails hands the base tag helper
 * the ReportDesigner type, and the ShouldSerialize methods test for null or emptiness, or compare
 * against a fresh ToolbarSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using BoldReports.Models.ReportDesigner;
using BoldReports.TagHelpers;

namespace BoldReports.Models
{
    /// <summary>
    /// The Razor attributes bind this class to the bold-report-designer tag and allow only
    /// b-toolbar-settings, b-report-item-extensions and b-report-data-extensions as child tags, so
    /// any other child element is rejected by the tag helper framework.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    [HtmlTargetElement("bold-report-designer")]
    [RestrictChildren("b-toolbar-settings", "b-report-item-extensions", "b-report-data-extensions")]
    public class ReportDesignerProperties : ReportsTagHelper    
    {  

        /// <summary>
        /// Starts as null, so ShouldSerializeServiceUrl returns false until a non-empty URL is
        /// assigned.
        /// </summary>
        private string serviceUrl = null;



        private string reportpath = null;



        /// <summary>
        /// Starts as "en-US", matching the DefaultValue on Locale, so ShouldSerializeLocale returns
        /// true unless a caller sets null or an empty string.
        /// </summary>
        private string locale = "en-US";



        private string reportServerUrl = null;



        /// <summary>
        /// Starts as an empty string rather than null, matching DefaultValue(""); both cases make
        /// ShouldSerializeServiceAuthorizationToken return false.
        /// </summary>
        private string serviceAuthorizationToken = "";



        /// <summary>
        /// Null until a caller assigns a list; ShouldSerializeReportItemExtensions treats null and
        /// an empty list the same.
        /// </summary>
        private List<ReportItemExtensionsModule> reportItemExtensions = null;



        private List<ReportDataExtensionsModule> reportDataExtensions = null;



        /// <summary>
        /// The three settings objects are created up front, so their getters return a usable
        /// instance unless a caller explicitly assigns null.
        /// </summary>
        private ToolbarSettings toolbarSettings = new ToolbarSettings();



        private ConfigurePaneSettings configurePaneSettings = new ConfigurePaneSettings();



        private PermissionSettings permissionSettings = new PermissionSettings();



        /// <summary>
        /// RDL is the initial type and the value named in the DefaultValue attribute on ReportType.
        /// </summary>
        private ReportDesignerEnums.ReportType reportType = ReportDesignerEnums.ReportType.RDL;



        private ReportDesignerEnums.ReportVersion reportVersion = ReportDesignerEnums.ReportVersion.Default;




        /// <summary>
        /// The event fields hold string values that are stored and returned unchanged; each starts
        /// as null, matching DefaultValue(null) on its property.
        /// </summary>
        private string destroy = null;



        private string ajaxBeforeLoad = null;



        private string ajaxError = null;



        private string ajaxSuccess = null;



        private string create = null;



        private string openReportClick = null;



        private string newDataClick = null;



        private string previewReport = null;



        private string reportModified = null;



        private string reportOpened = null;



        private string reportSaved = null;



        private string saveReportClick = null;



        private string toolbarClick = null;



        private string toolbarRendering = null;



        private string extensionLocaleChanged = null;


        /// <summary>
        /// Null by default, like the event fields, and exposed through WaitingPopupTemplate with no
        /// checks.
        /// </summary>
        private string waitingPopupTemplate = null;



        /// <summary>
        /// The array is kept by reference: the setter stores the caller's array itself, so later
        /// changes to its elements show through FontNames.
        /// </summary>
        private string[] fontNames = null;

        private string[] filterDataConnectors = null;

        /// <summary>
        /// False by default, matching DefaultValue(false) on EnableImpersonate.
        /// </summary>
        private bool enableImpersonate = false;





        /// <summary>
        /// Overrides the base tag helper hook and returns a ControlDetails built over the
        /// BoldReports.ReportDesigner type, so the base class receives that type rather than this
        /// settings class.
        /// </summary>
        protected override Object GetControlDetails()

        {

            return new ControlDetails<Type>(typeof(BoldReports.ReportDesigner));

        }




        /// <summary>
        /// Serialized as serviceUrl; the getter returns whatever was last assigned, including null
        /// or an empty string, without any validation.
        /// </summary>
        [JsonProperty("serviceUrl")]
        [System.ComponentModel.DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ServiceUrl
        {
            get
            {
                return this.serviceUrl;
            }
            set
            {
                this.serviceUrl=value;
            }
        }



        [JsonProperty("locale")]
        [System.ComponentModel.DefaultValue("en-US")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String Locale
        {
            get
            {
                return this.locale;
            }
            set
            {
                this.locale=value;
            }
        }



        [JsonProperty("destroy")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String Destroy 
        { 
            get
            {
                return this.destroy; 
            }
            set
            {
                this.destroy = value;
            }
        }

        /// <summary>
        /// The JSON name is reportPath although the backing field is spelled reportpath; the
        /// serialized name comes only from the attribute.
        /// </summary>
        [JsonProperty("reportPath")]
        [System.ComponentModel.DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ReportPath
        {
            get
            {
                return this.reportpath;
            }
            set
            {
                this.reportpath=value;
            }
        }



        [JsonProperty("reportServerUrl")]
        [System.ComponentModel.DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ReportServerUrl
        {
           get
           {
               return this.reportServerUrl;
           }
           set
           {
               this.reportServerUrl=value;
           }
        }



        /// <summary>
        /// The getter and setter pass the value through unchanged, so a null assigned here stays
        /// null.
        /// </summary>
        [JsonProperty("serviceAuthorizationToken")]
        [System.ComponentModel.DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ServiceAuthorizationToken
        {
           get
           {
               return this.serviceAuthorizationToken;
           }
           set
           {
               this.serviceAuthorizationToken=value;
           }
        } 

       


        /// <summary>
        /// Marked as an inner property, so it is filled from nested content rather than a flat
        /// attribute; replacing it discards the instance created at construction.
        /// </summary>
        [JsonProperty("toolbarSettings")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolbarSettings ToolbarSettings
        {
            get
            {
                return this.toolbarSettings;
            }
            set
            {
                this.toolbarSettings=value;
            }
        }

        [JsonProperty("configurePaneSettings")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ConfigurePaneSettings ConfigurePaneSettings
        {
            get
            {
                return this.configurePaneSettings;
            }
            set
            {
                this.configurePaneSettings=value;
            }
        }  

        /// <summary>
        /// The enum goes through the shared serializer's StringEnumConverter instead of being
        /// written as a bare number.
        /// </summary>
        [JsonProperty("reportType")]
        [System.ComponentModel.DefaultValue(ReportDesignerEnums.ReportType.RDL)]
        [JsonConverter(typeof(Shared.Serializer.StringEnumConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReportDesignerEnums.ReportType ReportType
        {
            get { return this.reportType; }
            set
            {
                // The value is written only when it differs from the current one; since nothing
                // else runs inside the branch, the result is the same as a plain assignment.
                if (this.reportType != value)
                {
                    this.reportType = value;

                }
            }
        } 

        [JsonProperty("permissionSettings")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PermissionSettings PermissionSettings
        {
            get
            {
                return this.permissionSettings;
            }
            set
            {
                this.permissionSettings=value;
            }
        }    
       

       

        /// <summary>
        /// This property and the event properties that follow share one pattern: Category Events, a
        /// null default, and a plain pass-through getter and setter.
        /// </summary>
        [JsonProperty("ajaxBeforeLoad")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String AjaxBeforeLoad 
        { 
            get
            {
                return this.ajaxBeforeLoad; 
            }
            set
            {
                this.ajaxBeforeLoad = value;
            }
        }

        [JsonProperty("ajaxError")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String AjaxError 
        { 
            get
            {
                return this.ajaxError; 
            }
            set
            {
                this.ajaxError = value;
            }
        }

        [JsonProperty("ajaxSuccess")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String AjaxSuccess 
        { 
            get
            {
                return this.ajaxSuccess; 
            }
            set
            {
                this.ajaxSuccess = value;
            }
        }

        [JsonProperty("create")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String Create 
        { 
            get
            {
                return this.create; 
            }
            set
            {
                this.create = value;
            }
        }

        [JsonProperty("openReportClick")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String OpenReportClick 
        { 
            get
            {
                return this.openReportClick; 
            }
            set
            {
                this.openReportClick = value;
            }
        }

        [JsonProperty("newDataClick")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String NewDataClick 
        { 
            get
            {
                return this.newDataClick; 
            }
            set
            {
                this.newDataClick = value;
            }
        }

        [JsonProperty("previewReport")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String PreviewReport 
        { 
            get
            {
                return this.previewReport; 
            }
            set
            {
                this.previewReport = value;
            }
        }

        [JsonProperty("reportModified")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ReportModified 
        { 
            get
            {
                return this.reportModified; 
            }
            set
            {
                this.reportModified = value;
            }
        }

        [JsonProperty("reportOpened")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ReportOpened 
        { 
            get
            {
                return this.reportOpened; 
            }
            set
            {
                this.reportOpened = value;
            }
        }

        [JsonProperty("reportSaved")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ReportSaved 
        { 
            get
            {
                return this.reportSaved; 
            }
            set
            {
                this.reportSaved = value;
            }
        }

        [JsonProperty("saveReportClick")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String SaveReportClick 
        { 
            get
            {
                return this.saveReportClick; 
            }
            set
            {
                this.saveReportClick = value;
            }
        }

        [JsonProperty("toolbarClick")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ToolbarClick 
        { 
            get
            {
                return this.toolbarClick; 
            }
            set
            {
                this.toolbarClick = value;
            }
        }
        
        [JsonProperty("toolbarRendering")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ToolbarRendering 
        { 
            get
            {
                return this.toolbarRendering; 
            }
            set
            {
                this.toolbarRendering = value;
            }
        }

        [JsonProperty("extensionLocaleChanged")]
        [System.ComponentModel.DefaultValue(null)]
        [Category("Events")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ExtensionLocaleChanged 
        { 
            get
            {
                return this.extensionLocaleChanged; 
            }
            set
            {
                this.extensionLocaleChanged = value;
            }
        }


        /// <summary>
        /// Settable from nested content, with MergableProperty(false) and
        /// NotifyParentProperty(true) set for component-model tooling; no copy or validation
        /// happens in the setter.
        /// </summary>
        [JsonProperty("reportItemExtensions")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [System.ComponentModel.Bindable(true)]
        public List<ReportItemExtensionsModule> ReportItemExtensions
        {
            get
            {
                return this.reportItemExtensions;
            }
            set
            {
                this.reportItemExtensions = value;

            }
        }

        /// <summary>
        /// Behaves like ReportItemExtensions but holds ReportDataExtensionsModule entries.
        /// </summary>
        [JsonProperty("reportDataExtensions")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [System.ComponentModel.Bindable(true)]
        public List<ReportDataExtensionsModule> ReportDataExtensions
        {
            get
            {
                return this.reportDataExtensions;
            }
            set
            {
                this.reportDataExtensions = value;

            }
        }

        /// <summary>
        /// Returns true only when the list exists and has at least one entry; for example, null
        /// gives false, an empty list gives false, and a list with one module gives true.
        /// </summary>
        public bool ShouldSerializeReportDataExtensions()
        {
            return reportDataExtensions != null && reportDataExtensions.Count > 0;
        }

        /// <summary>
        /// Same test as for the data extensions, applied to reportItemExtensions.
        /// </summary>
        public bool ShouldSerializeReportItemExtensions()
        {
            return reportItemExtensions != null && reportItemExtensions.Count > 0;
        }

        /// <summary>
        /// Hidden from designer serialization like the other scalar settings; the string is stored
        /// as given.
        /// </summary>
        [JsonProperty("waitingPopupTemplate")]
        [System.ComponentModel.DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String WaitingPopupTemplate 
        { 
            get
            {
                return this.waitingPopupTemplate; 
            }
            set
            {
                this.waitingPopupTemplate = value;
            }
        }

        /// <summary>
        /// A plain boolean with no dependency on the other settings in this class.
        /// </summary>
        [JsonProperty("enableImpersonate")]
        [System.ComponentModel.DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableImpersonate 
        { 
            get
            {
                return this.enableImpersonate; 
            }
            set
            {
                this.enableImpersonate = value;
            }
        }

        /// <summary>
        /// Uses the same string enum converter and change-only setter as ReportType, starting at
        /// ReportVersion.Default.
        /// </summary>
        [JsonProperty("reportVersion")]
        [System.ComponentModel.DefaultValue(ReportDesignerEnums.ReportVersion.Default)]
        [JsonConverter(typeof(Shared.Serializer.StringEnumConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReportDesignerEnums.ReportVersion ReportVersion
        {
            get { return this.reportVersion; }
            set
            {
                if (this.reportVersion != value)
                {
                    this.reportVersion = value;

                }
            }
        }

        /// <summary>
        /// Null by default; ShouldSerializeFontNames reports false for both null and a zero-length
        /// array.
        /// </summary>
        [JsonProperty("fontNames")]
        [System.ComponentModel.DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String[] FontNames
        {
            get { return this.fontNames; }
            set
            {
                this.fontNames = value;
            }
        }

        /// <summary>
        /// Stored by reference the same way as FontNames, and checked by
        /// ShouldSerializeFilterDataConnectors.
        /// </summary>
        [JsonProperty("filterDataConnectors")]
        [System.ComponentModel.DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String[] FilterDataConnectors
        {
            get { return this.filterDataConnectors; }
            set
            {
                this.filterDataConnectors = value;
            }
        }

        /// <summary>
        /// Returns whatever Utils.PropertyCompare reports when the current ToolbarSettings is
        /// compared with a newly constructed ToolbarSettings, which carries the same starting
        /// values as the field.
        /// </summary>
        public bool ShouldSerializeToolbar()
        {
            return (Utils.PropertyCompare(this.ToolbarSettings, new ToolbarSettings()));
        }

        /// <summary>
        /// For example, "fr-FR" has length 5, so this returns true, while "" has length 0 and
        /// returns false; the null check comes first so Length is never read on null.
        /// </summary>
        public bool ShouldSerializeLocale()
        {
            return this.locale != null && this.locale.Length > 0;
        }

        /// <summary>
        /// Reads the reportpath field directly and returns true only for a non-null, non-empty
        /// path.
        /// </summary>
        public bool ShouldSerializeReportpath()
        {
            return this.reportpath != null && this.reportpath.Length > 0;
        }

        /// <summary>
        /// Returns true for an array with at least one element; an array holding only null entries
        /// still counts, because only the array's own length is checked.
        /// </summary>
        public bool ShouldSerializeFontNames()
        {
            return this.fontNames != null && fontNames.Length > 0;
        }

        /// <summary>
        /// Follows the FontNames rule: null or zero-length gives false.
        /// </summary>
        public bool ShouldSerializeFilterDataConnectors()
        {
            return this.filterDataConnectors != null && filterDataConnectors.Length > 0;
        }

        /// <summary>
        /// Only emptiness is tested; the URL text itself is not checked.
        /// </summary>
        public bool ShouldSerializeReportServerUrl()
        {
            return this.reportServerUrl != null && this.reportServerUrl.Length > 0;
        }

        /// <summary>
        /// Because the field starts as "", this returns false until a token of at least one
        /// character is assigned.
        /// </summary>
        public bool ShouldSerializeServiceAuthorizationToken()
        {
            return this.serviceAuthorizationToken != null && this.serviceAuthorizationToken.Length > 0;
        }

        /// <summary>
        /// The same null-then-length test as the other string checks, applied to serviceUrl.
        /// </summary>
        public bool ShouldSerializeServiceUrl()
        {
            return this.serviceUrl != null && this.serviceUrl.Length > 0;
        }
    }
}
