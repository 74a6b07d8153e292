using System;
using System.ComponentModel;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using BoldReports.TagHelpers;

namespace BoldReports.Models.ReportDesigner
{
    /// <summary>
    /// object model to display report item extension modules in report designer.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [HtmlTargetElement("b-report-item-extensions", ParentTag = "bold-report-designer")]
    public class ReportItemExtensionsModule : ReportsTagHelper
    {
        #region Private Variables

        private string name;
        private string className;
        private string imageClass;
        private string displayName;
        private string category;

        #endregion

        #region Public Properties

        /// <summary>
        /// Sets the name of the report item extension module.
        /// </summary>
        /// <example>
        /// This example will show how to set the report item extension module.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().ReportDesigner("report").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ServiceUrl("/api/ReportDesigner").ReportItemExtensions(rex=>rex.Name("Slicer").DisplayName("Slicer").Category("Data Visualization").ClassName("Report.Designer.ConfigurePane.ReportItem.Slicer, Report.Designer").ImageClass("e-slicer")).Render()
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
        /// Sets the class name for report item extension module
        /// </summary>
        /// <example>
        /// This example will show how to set the class name for the report item extension module.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().ReportDesigner("report").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ServiceUrl("/api/ReportDesigner").ReportItemExtensions(rex=>rex.Name("Slicer").DisplayName("Slicer").Category("Data Visualization").ClassName("Report.Designer.ConfigurePane.ReportItem.Slicer, Report.Designer").ImageClass("e-slicer")).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("className")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }

        /// <summary>
        /// Sets the icon class name to display an icon in the report item extension module.
        /// </summary>
        /// <example>
        /// This example will show how to set the icon class to display an icon in the report item extension module.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().ReportDesigner("report").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ServiceUrl("/api/ReportDesigner").ReportItemExtensions(rex=>rex.Name("Slicer").DisplayName("Slicer").Category("Data Visualization").ClassName("Report.Designer.ConfigurePane.ReportItem.Slicer, Report.Designer").ImageClass("e-slicer")).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("imageClass")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string ImageClass
        {
            get { return imageClass; }
            set { imageClass = value; }
        }

        /// <summary>
        /// Sets the display name for report item extension module.
        /// </summary>
        /// <example>
        /// This example will show how to set the display name for the report item extension module.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().ReportDesigner("report").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ServiceUrl("/api/ReportDesigner").ReportItemExtensions(rex=>rex.Name("Slicer").DisplayName("Slicer").Category("Data Visualization").ClassName("Report.Designer.ConfigurePane.ReportItem.Slicer, Report.Designer").ImageClass("e-slicer")).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("displayName")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// Sets the category for report item extension module.
        /// </summary>
        /// <example>
        /// This example will show how to set the display name for the report item extension module.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().ReportDesigner("report").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ServiceUrl("/api/ReportDesigner").ReportItemExtensions(rex=>rex.Name("Slicer").DisplayName("Slicer").Category("Data Visualization").ClassName("Report.Designer.ConfigurePane.ReportItem.Slicer, Report.Designer").ImageClass("e-slicer")).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("category")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        #endregion
    }
}
