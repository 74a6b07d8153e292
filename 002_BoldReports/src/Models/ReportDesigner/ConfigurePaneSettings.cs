using System;
using System.ComponentModel;
using BoldReports.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using BoldReports;

namespace BoldReports.Models.ReportDesigner
{
    /// <summary>
    /// Provides additional settings for the Properties pane.
    /// </summary>
    [Serializable]
    [HtmlTargetElement("b-configurepane-settings", ParentTag = "bold-report-designer")]
    public class ConfigurePaneSettings : ReportsTagHelper
    {
        #region Private Variables

        private ReportDesignerEnums.ConfigurePaneItems items = ReportDesignerEnums.ConfigurePaneItems.All;
        private bool showPane = true;

        #endregion

        #region Public Properties

        /// <summary>
        /// Specify whether to display the entire configure pane or not. The default value is “true”.
        /// </summary>
        /// <example>
        /// This example will show how to hide the Properties pane, by setting true to the ShowPane property.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().ReportDesigner("container").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ServiceUrl("/api/ReportDesigner").ConfigurePaneSettings(pane=>pane.ShowPane(false)).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("showPane")]
        [DefaultValue(true)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public bool ShowConfigurePane
        {
            get { return showPane; }
            set { showPane = value; }
        }

        /// <summary>
        /// Specifies the item that will be visible in the configure pane. The default value is "ConfigurePaneItems.All".
        /// </summary>
        /// <example>
        /// This example will show how to display only Report Item properties in the Properties pane.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().ReportDesigner("container").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ServiceUrl("/api/ReportDesigner").ConfigurePaneSettings(pane=>pane.Items(BoldReports.ReportDesignerEnums.ConfigurePaneItems.Report|BoldReports.ReportDesignerEnums.ConfigurePaneItems.ReportItems)).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("items")]
        [DefaultValue(ReportDesignerEnums.ConfigurePaneItems.All)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public ReportDesignerEnums.ConfigurePaneItems Items
        {
            get { return items; }
            set
            {
                if (this.items != value)
                {
                    this.items = value;
                }
            }
        }
        #endregion
    }
}
