using System;
using System.ComponentModel;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using BoldReports.TagHelpers;
using BoldReports;

namespace BoldReports.Models.ReportViewer
{
    /// <summary>
    /// Prompts values to pass into a report at runtime.
    /// </summary>
    [Serializable]
    [HtmlTargetElement("b-parameter-settings", ParentTag = "bold-report-viewer")]
    public class ParameterSettings : ReportsTagHelper
    {
        #region Private Variables

        private Nullable<DateTime> minDateTime;
        private Nullable<DateTime> maxDateTime;
        private string delimiterChar = ",";
        private string popupHeight = "152px";
        private string popupWidth = "auto";
        private string itemWidth = "185px";
        private string labelWidth = "110px";
        private ReportViewerEnums.DateTimePickerType dateTimePickerType = ReportViewerEnums.DateTimePickerType.Default;
        private bool hideParameterBlock = false;
        private string timeDisplayFormat = "";
        private string dateTimeFormat = "";
        private int timeInterval = 30;
        private bool accessInternalValue = false;

        #endregion

        #region Public Properties
        /// <summary>
        /// Defines the character used to separate parameter values in a string version of an array or a multi-value parameter. The default value is “,”.
        /// </summary>
        /// <example>
        /// This example will show how to pass the multiple parameter values into the report by using comma “,” as delimiter.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI"
        ///             parameterSettings: {
        ///                 delimiterChar: ","
        ///              }
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("delimiterChar")]
        [DefaultValue(",")]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string DelimiterChar
        {
            get { return delimiterChar; }
            set { delimiterChar = value; }
        }

        /// <summary>
        /// Defines the height for the parameter popup in the Parameter panel. The default value is “152px”.
        /// </summary>
        /// <example>
        /// This example will show how to set the height for the parameter popup inside parameter panel.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI"
        ///             parameterSettings: {
        ///                 popupHeight: "320px"
        ///              }
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("popupHeight")]
        [DefaultValue("152px")]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string PopupHeight
        {
            get { return popupHeight; }
            set { popupHeight = value; }
        }

        /// <summary>
        /// Defines the width for the parameter popup in the Parameter panel. The default value is “auto”.
        /// </summary>
        /// <example>
        /// This example will show how to set the width for the parameter popup inside parameter panel.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI"
        ///             parameterSettings: {
        ///                 popupWidth: "320px"
        ///              }
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("popupWidth")]
        [DefaultValue("auto")]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string PopupWidth
        {
            get { return popupWidth; }
            set { popupWidth = value; }
        }

        /// <summary>
        /// Defines the width for the parameter loaded in the Parameter panel. The default value is “185px”.
        /// </summary>
        /// <example>
        /// This example will show how to set the width for the parameter loaded inside parameter panel.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI"
        ///             parameterSettings: {
        ///                 itemWidth: "320px"
        ///              }
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("itemWidth")]
        [DefaultValue("185px")]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string ItemWidth
        {
            get { return itemWidth; }
            set { itemWidth = value; }
        }

        /// <summary>
        /// Defines the width for the parameter name loaded in the Parameter panel. The default value is “110px”.
        /// </summary>
        /// <example>
        /// This example will show how to set the width for the parameter name loaded inside parameter panel.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI"
        ///             parameterSettings: {
        ///                 labelWidth: "320px"
        ///              }
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("labelWidth")]
        [DefaultValue("110px")]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string LabelWidth
        {
            get { return labelWidth; }
            set { labelWidth = value; }
        }

        /// <summary>
        /// Specifies the type of the date time picker that should be displayed in the parameter panel.
        /// </summary>
        /// <example>
        /// This example will show how to set the date and time picker as a drop down to the parameter panel.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI"
        ///             parameterSettings: {
        ///                 dateTimePickerType: BoldReports.ReportViewerEnum.DateTimePickerType.Dropdown
        ///              }
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("dateTimePickerType")]
        [DefaultValue(ReportViewerEnums.DateTimePickerType.Default)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public ReportViewerEnums.DateTimePickerType DateTimePickerType
        {
            get { return dateTimePickerType; }
            set { dateTimePickerType = value; }
        }

        /// <summary>
        /// Hides the parameter block loaded in the parameter panel. The user will be prompted with a friendly message. The default value is “false”.
        /// </summary>
        /// <example>
        /// This example will show how to hide the parameter block loaded in the parameter panel.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI"
        ///             parameterSettings: {
        ///                 hideParameterblock: true
        ///              }
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("hideParameterBlock")]
        [DefaultValue(false)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public bool HideParameterBlock
        {
            get { return hideParameterBlock; }
            set { hideParameterBlock = value; }
        }

        /// <summary>
        /// Provides the ability to call the API's with the mapped query string value instead of available value while bounding parameters to the report. The default value is false.
        /// </summary>
        /// <example>
        /// This example will show how to Provides the ability to call the API's with the mapped query string value instead of available value while bounding parameters to the report.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").Width("100%").ServiceUrl("/api/ReportViewer").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ParameterSettings(Parametersetting=>Parametersetting.AccessInternalValue(true)).DataSources(ds =>{ ds.Name("AdventureWorks_DataSet").Value(DataSource.Tolist());})
        ///.Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("accessInternalValue")]
        [DefaultValue(false)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public bool AccessInternalValue
        {
            get { return accessInternalValue; }
            set { accessInternalValue = value; }
        }

        /// <summary>
        ///Specifies the minimum date time in the date parameter that the reportviewer allows the user to select, as an integer value. By default, the MinDateTime value is set as null.
        /// </summary>
        /// <example>
        /// This example will show how to set MinDateTime as "timestampValue" for the param2 report parameter and MinDateTime as "System.DateTime.Now" for the param1 report parameter.
        /// </example>
        [System.ComponentModel.Description("Specifies the minimum date time in the date parameter that the user can select. By default, the MinDateTime value is set as null.")]
        [JsonProperty("minDateTime")]
        [Bindable(true)]
        [DefaultValue(null)]
        public Nullable<DateTime> MinDateTime
        {
            get
            {
                return this.minDateTime;
            }
            set
            {
                this.minDateTime = value;
            }
        }

        /// <summary>
        ///Specifies the maximum date time in the date parameter that the reportviewer allows the user to select, as an integer value. By default, the MaxDateTime value is set as null.
        /// </summary>
        /// <example>
        /// This example will show how to set MaxDateTime as "timestampValue" for the param2 report parameter and MaxDateTime as "System.DateTime.Now" for the param1 report parameter.
        /// </example>
        [System.ComponentModel.Description("Specifies the maximum date time in the date parameter that the user can select. By default, the MaxDateTime value is set as null.")]
        [JsonProperty("maxDateTime")]
        [Bindable(true)]
        [DefaultValue(null)]
        public Nullable<DateTime> MaxDateTime
        {
            get
            {
                return this.maxDateTime;
            }
            set
            {
                this.maxDateTime = value;
            }
        }

        /// <summary>
        ///Defines the time format displayed in the time dropdown inside the DateTimePicker popup.
        /// </summary>
        /// <example>
        /// This example shows how to set a time format for the timepart in the DateTimePicker while prompting the Date and Time parameter.
        /// </example>
        [System.ComponentModel.Description("Defines the time format displayed in the time dropdown inside the DateTimePicker popup.")]
        [JsonProperty("timeDisplayFormat")]
        [Bindable(true)]
        [DefaultValue("")]
        public string TimeDisplayFormat
        {
            get
            {
                return this.timeDisplayFormat;
            }
            set
            {
                this.timeDisplayFormat = value;
            }
        }

        /// <summary>
        ///Defines the datetime format displayed in the DateTimePicker textbox.
        /// </summary>
        /// <example>
        /// This example shows how to set a datetime format displayed in the DateTimePicker textbox while prompting the Date and Time parameter.
        /// </example>
        [System.ComponentModel.Description("Defines the datetime format displayed in the DateTimePicker.")]
        [JsonProperty("dateTimeFormat")]
        [Bindable(true)]
        [DefaultValue("")]
        public string DateTimeFormat
        {
            get
            {
                return this.dateTimeFormat;
            }
            set
            {
                this.dateTimeFormat = value;
            }
        }

        /// <summary>
        ///Sets the time interval between the two adjacent time values in the DateTimepicker time popup.
        /// </summary>
        /// <example>
        /// This example will show how to set a TimeInerval for the DateTimePicker control to prompt Date and Time parameter.
        /// </example>
        [System.ComponentModel.Description("Sets the time interval between the two adjacent time values in the DateTimepicker time popup.")]
        [JsonProperty("timeInterval")]
        [Bindable(true)]
        [DefaultValue(30)]
        public int TimeInterval
        {
            get
            {
                return this.timeInterval;
            }
            set
            {
                this.timeInterval = value;
            }
        }
        #endregion
    }
}
