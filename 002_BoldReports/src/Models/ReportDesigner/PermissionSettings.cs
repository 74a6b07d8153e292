using System;
using System.ComponentModel;
using BoldReports.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using BoldReports;

namespace BoldReports.Models.ReportDesigner
{
    /// <summary>
    /// Provides permission settings for panes.
    /// </summary>
    [Serializable]
    [HtmlTargetElement("b-permission-settings", ParentTag = "bold-report-designer")]
    public class PermissionSettings : ReportsTagHelper
    {
        #region Private Variables

        private ReportDesignerEnums.Permission dataSetPermission = ReportDesignerEnums.Permission.All;
        private ReportDesignerEnums.Permission dataSourcePermission = ReportDesignerEnums.Permission.All;

        #endregion

        #region Public Properties

        /// <summary>
        /// Specify whether to permit the datasets in the Report Data pane. The default value is “Permission.All”.
        /// </summary>
        /// <example>
        /// This example will show how to Hide the Datasets in Report Data pane, by setting them to “Permission.Hide”.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().ReportDesigner("container").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ServiceUrl("/api/ReportDesigner").PermissionSettings(rdlPermission=>rdlPermission.DataSet(BoldReports.ReportDesignerEnums.Permission.Hide)).Render()
        /// ]]>
        /// </code>
        /// </example>
        [DefaultValue(ReportDesignerEnums.Permission.All)]
        [JsonProperty("dataSet")]
        [HtmlAttributeName("dataSet")]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public ReportDesignerEnums.Permission DataSet
        {
            get { return dataSetPermission; }
            set
            {
                if (this.dataSetPermission != value)
                {
                    this.dataSetPermission = value;
                }
            }
        }

        /// <summary>
        /// Specify whether to permit the datasources in the Report Data pane. The default value is “Permission.All”.
        /// </summary>
        /// <example>
        /// This example will show how to Hide the Datasources in Report Data pane, by setting them to “Permission.Hide”.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().ReportDesigner("container").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ServiceUrl("/api/ReportDesigner").PermissionSettings(rdlPermission=>rdlPermission.DataSource(BoldReports.ReportDesignerEnums.Permission.Hide)).Render()
        /// ]]>
        /// </code>
        /// </example>
        [DefaultValue(ReportDesignerEnums.Permission.All)]
        [JsonProperty("dataSource")]
        [HtmlAttributeName("dataSource")]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public ReportDesignerEnums.Permission DataSource
        {
            get { return dataSourcePermission; }
            set
            {
                if (this.dataSourcePermission != value)
                {
                    this.dataSourcePermission = value;
                }
            }
        }
        #endregion
    }
}
