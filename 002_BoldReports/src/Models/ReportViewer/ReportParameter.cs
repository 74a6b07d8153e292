using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using BoldReports.TagHelpers;

namespace BoldReports.Models.ReportViewer
{
    /// <summary>
    /// The name of a report parameter.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [HtmlTargetElement("b-report-parameter", ParentTag = "bold-report-viewer")]
    public class ReportParameter : ReportsTagHelper
    {
        #region Private Variables

        private string name;
        private string prompt;
        private bool nullable;
        private List<string> values;
        private List<string> labels;

        #endregion

        #region Public Properties

        /// <summary>
        /// Sets the parameter name which has to be mapped with the parameter of the applied report.
        /// </summary>
        /// <example>
        /// This example will show how to set the name for the report parameter.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI",
        ///             reportParameters: [{
        ///                {
        ///                     name: "country",
        ///                     values: ["France"]
        ///                 }
        ///              }]
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("name")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Sets the label text for the parameter which will be displayed in the parameter pane.
        /// </summary>
        /// <example>
        /// This example will show how to set the label for the report parameter.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI",
        ///             reportParameters: [{
        ///                 {
        ///                     name: "country",
        ///                     prompt: "Country",
        ///                     values: ["France"]
        ///                 }
        ///              }]
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("prompt")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        /// <summary>
        /// If true, the parameter can be set to null. Default value is false.
        /// </summary>
        /// <example>
        /// This example will show how to set the value is nullable or not for the report parameter.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI",
        ///             reportParameters: [{
        ///                 {
        ///                     name: "country",
        ///                     prompt: "Country",
        ///                     nullable: true,
        ///                     values: ["France"]
        ///                 }
        ///              }]
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("nullable")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public bool Nullable
        {
            get { return nullable; }
            set { nullable = value; }
        }

        /// <summary>
        /// Sets the value or collection of values that will be sent to report for processing. The type of value should be same as the specified type in the report parameter.
        /// </summary>
        /// <example>
        /// This example will show how to set the value for the report parameter.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI",
        ///             reportParameters: [{
        ///                 {
        ///                     name: "country",
        ///                     prompt: "Country",
        ///                     values: ["France"]
        ///                 }
        ///              }]
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("values")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public List<string> Values
        {
            get
            {
                if (values == null)
                    return values = new List<string>();
                else
                    return values;
            }
            set
            {
                List<String> Values = new List<String>();
                foreach (var Value in value ?? new List<string>())
                {
                    if (Value !=null && ReportingControls.UnObtrusive)
                    {
                        Values.Add(Utils.EscapeString(Value.ToString()));
                    }
                    else
                    { 
                        Values.Add(Value);
                    }
                }
                values = Values;
            }
        }

        /// <summary>
        /// Sets the label for the value in the labels array which indicates the value in the value array. This array is completely based on the value array.
        /// </summary>
        /// <example>
        /// This example will show how to set the label for the report parameter.
        /// <code>
        /// <![CDATA[
        /// <script type="text/javascript">
        ///     function InitializeReport(args) {
        ///         $("#container").find("#default_b-1bvrbdl537938").ejReportViewer({
        ///             processingMode: BoldReports.ReportViewerEnum.ProcessingMode.Remote,
        ///             reportPath:"../Resource/Sales-Order-Detail.rdl",
        ///             serviceUrl: "../api/ReportingAPI",
        ///             reportParameters: [{
        ///                 {
        ///                     name: "country",
        ///                     prompt: "Country",
        ///                     labels: ["France"],
        ///                     values: ["France"]
        ///                 }
        ///              }]
        ///         });
        ///     }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("labels")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public List<string> Labels
        {
            get
            {
                if (labels == null)
                {
                    labels = new List<string>();
                }
                return labels;
            }
            set { labels = value; }
        }

        #endregion
    }
}
