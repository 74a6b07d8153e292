using System;
using System.ComponentModel;
using BoldReports.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using BoldReports;

namespace BoldReports.Models.ReportDesigner
{
    /// <summary>
    /// More options to customize the designer's toolbar.
    /// </summary>
    [Serializable]
    [HtmlTargetElement("b-toolbar-settings", ParentTag = "bold-report-designer")]
    public class ToolbarSettings : ReportsTagHelper
    {
        #region Private Variables

        private ReportDesignerEnums.ToolbarItems items = ReportDesignerEnums.ToolbarItems.All;
        private bool showToolbar = true;
        private string templateId = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Specify whether the toolbar should be rendered or not. The default value is "true".
        /// </summary>
        [JsonProperty("showToolbar")]
        [DefaultValue(true)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public bool ShowToolbar
        {
            get { return showToolbar; }
            set { showToolbar = value; }
        }

        /// <summary>
        /// Specifies the items which will be visible in the toolbar. The default value is "ToolbarItems.All".
        /// </summary>
        [JsonProperty("items")]
        [DefaultValue(ReportDesignerEnums.ToolbarItems.All)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public ReportDesignerEnums.ToolbarItems Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// Defines the HTML template, which can be used for overriding the default toolbar.
        /// </summary>
        [JsonProperty("templateId")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string TemplateId
        {
            get { return templateId; }
            set { templateId = value; }
        }

        #endregion
    }
}
