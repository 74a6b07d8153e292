using System;
using System.ComponentModel;
using System.Collections.Generic;
using BoldReports.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using BoldReports;

namespace BoldReports.Models.ReportViewer
{
    /// <summary>
    /// More options to customize the viewer’s default toolbar.
    /// </summary>
    [Serializable]
    [HtmlTargetElement("b-toolbar-settings", ParentTag = "bold-report-viewer")]
    public class ToolbarSettings : ReportsTagHelper
    {
        #region Private Variables

        private ReportViewerEnums.ToolbarItems items = ReportViewerEnums.ToolbarItems.Export | ReportViewerEnums.ToolbarItems.Zoom | ReportViewerEnums.ToolbarItems.PageNavigation | ReportViewerEnums.ToolbarItems.Refresh | ReportViewerEnums.ToolbarItems.Print | ReportViewerEnums.ToolbarItems.DocumentMap | ReportViewerEnums.ToolbarItems.Parameters | ReportViewerEnums.ToolbarItems.PrintLayout | ReportViewerEnums.ToolbarItems.FittoPage | ReportViewerEnums.ToolbarItems.PageSetup | ReportViewerEnums.ToolbarItems.ExportSetup;
        private bool showToolbar = true;
        private bool showTooltip = true;
        private string click = null;
        private string templateId = null;
        private List<CustomItem> customItems = new List<CustomItem>();
        private List<CustomGroup> customGroups = new List<CustomGroup>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Specify whether the toolbar should be rendered or not. The default value is "true".
        /// </summary>
        /// <example>
        /// This example will show how to hide the toolbar.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").Width("100%").ServiceUrl("/api/ReportViewer").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ToolbarSettings(tool=>tool.ShowToolbar(false)).Render()
        /// ]]>
        /// </code>
        /// </example>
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
        /// Specifies the items which will be visible in the toolbar.
        /// </summary>
        /// <example>
        /// This example will show how to show the items in toolbar.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").Width("100%").ServiceUrl("/api/ReportViewer").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ToolbarSettings(tool=>tool.Items(BoldReports.ReportViewerEnums.ToolbarItems.Export|BoldReports.ReportViewerEnums.ToolbarItems.Print)).Render()
        /// .....
        /// .....
        /// for v18.2.36 and above
        /// .....
        /// @Html.EJS().Report("container").Height("1000px").Width("100%").ServiceUrl("/api/ReportViewer").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ToolbarSettings(tool=>tool.Items(BoldReports.ReportViewerEnums.ToolbarItems.Bookmark | BoldReports.ReportViewerEnums.ToolbarItems.Editing | BoldReports.ReportViewerEnums.ToolbarItems.Export | BoldReports.ReportViewerEnums.ToolbarItems.Email | BoldReports.ReportViewerEnums.ToolbarItems.FindTool | BoldReports.ReportViewerEnums.ToolbarItems.PageNavigation | BoldReports.ReportViewerEnums.ToolbarItems.Parameters | BoldReports.ReportViewerEnums.ToolbarItems.Print | BoldReports.ReportViewerEnums.ToolbarItems.Zoom )).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("items")]
        [DefaultValue(ReportViewerEnums.ToolbarItems.Export | ReportViewerEnums.ToolbarItems.Zoom | ReportViewerEnums.ToolbarItems.PageNavigation | ReportViewerEnums.ToolbarItems.Refresh | ReportViewerEnums.ToolbarItems.Print | ReportViewerEnums.ToolbarItems.DocumentMap | ReportViewerEnums.ToolbarItems.Parameters | ReportViewerEnums.ToolbarItems.PrintLayout | ReportViewerEnums.ToolbarItems.FittoPage | ReportViewerEnums.ToolbarItems.PageSetup | ReportViewerEnums.ToolbarItems.ExportSetup)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public ReportViewerEnums.ToolbarItems Items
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

        /// <summary>
        /// Defines whether to show the tooltip for the report viewer or not. The default value is “true”.
        /// </summary>
        /// <example>
        /// This example will show how to hide the tooltip for the report viewer buttons.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").Width("100%").ServiceUrl("/api/ReportViewer").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).ToolbarSettings(tool=>tool.ShowTooltip(false)).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("showTooltip")]
        [DefaultValue(true)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public bool ShowTooltip
        {
            get { return showTooltip; }
            set { showTooltip = value; }
        }

        /// <summary>
        /// Defines the HTML template, which can be used for overriding the default toolbar.
        /// </summary>
        /// <example>
        /// This example will show how to include the custom toolbar.
        /// <code>
        /// <![CDATA[
        ///<script type=”text/x-template” id=”toolbarTemplate”>
        ///  <div id="toolbar">
        ///  <span id=”firstPage” class=”e-report-icon report-btn first-btn”></span><span id=”prevPage” class=”e-report-icon report-btn prev-btn”></span><span id="pageNo"></span><span id=”lastPage” class=”e-report-icon report-btn last-btn”></span><span id=”nextPage” class=”e-report-icon report-btn next-btn”></span>
        ///   </div>
        ///</script>
        ///<script type=”text/javascript”>
        ///  $(#container).ejReportViewer({
        ///     toolbarSettings:
        ///     {
        ///       ShowToolbar: true,
        ///       items:ej.datavisualization.ReportViewer.ToolbarItems.Navigation,
        ///       TemplateId:"#toolbarTemplate",
        ///       Click: "CustomItemClick"
        ///     }
        ///  });
        ///</script>
        /// ]]>
        /// </code>
        /// </example>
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

        /// <summary>
        /// Handles the while ckicking the custom Item
        /// </summary>
        /// <example>
        /// This example will show how to handle click event while clicking custom user action button.
        /// <code>
        /// <![CDATA[
        ///<script type=”text/x-template” id=”toolbarTemplate”>
        ///  <div id="toolbar">
        ///  <span id=”firstPage” class=”e-report-icon report-btn first-btn”></span><span id=”prevPage” class=”e-report-icon report-btn prev-btn”></span><span id="pageNo"></span><span id=”lastPage” class=”e-report-icon report-btn last-btn”></span><span id=”nextPage” class=”e-report-icon report-btn next-btn”></span>
        ///   </div>
        ///</script>
        ///<script type=”text/javascript”>
        ///  $(#container).ejReportViewer({
        ///     toolbarSettings:
        ///     {
        ///       ShowToolbar: true,
        ///       items:ej.datavisualization.ReportViewer.ToolbarItems.Navigation,
        ///       TemplateId:"#toolbarTemplate",
        ///       Click: "CustomItemClick"
        ///     }
        ///  });
        ///</script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("click")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string Click
        {
            get { return click; }
            set { click = value; }
        }

        /// <summary>
        /// Defines the collection of CustomItem, which can be used for adding the user action button for the corresponding report and showing it in the custom way.
        /// </summary>
        /// <example>
        /// This example will show how to include the custom user action button.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7).CssClass("e-icon-star1")
        /// .Tooltip(tool => tool.Header("Add To Favourites").Content("Favourites")).Click("Favourites"))).Render()
        /// 
        /// <script type="text/javascript">
        /// function Favourites() {
        /// alert("Added to the favroutie list");
        /// }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("customItems")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public List<CustomItem> CustomItems
        {
            get { return customItems; }
            set { customItems = value; }
        }

        /// <summary>
        /// Defines the collection of CustomGroup, which can be used for adding the new group to the toolbar and showing it in the custom way for the corresponding report.
        /// </summary>
        /// <example>
        /// This example will show how to include the custom group.
        /// <code>
        /// <![CDATA[
        /// @using BoldReports.Models
        /// @Html.EJS().Report("container").Height("100%").Width("100%").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(
        /// tool=>tool.CustomGroups(group=>
        /// group.GroupIndex(7).Items(new List<CustomItem>
        /// {
        ///new CustomItem{CssClass= "e-icon-star1",Type=ReportViewerEnums.ToolBarItemType.Up,Click="Favourites"},
        ///new CustomItem { CssClass="e-icon-email1",Type=ReportViewerEnums.ToolBarItemType.Up,Click="Email"}})
        ///)).
        ///
        /// <script type="text/javascript">
        /// function Favourites() {
        /// alert("Added to the favroutie list");
        /// }
        /// function Email() {
        /// alert("You have successfully emailed the report to the manager");
        /// }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("customGroups")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public List<CustomGroup> CustomGroups
        {
            get { return customGroups; }
            set { customGroups = value; }
        }
        #endregion
    }

    /// <summary>
    /// Allows you to add an icon group with an index in the toolbar.
    /// </summary>
    [Serializable]
    [HtmlTargetElement("b-custom-group", ParentTag = "bold-report-viewer")]
    public class CustomGroup : ReportsTagHelper
    {
        #region Private Variables

        private List<CustomItem> items;
        private int groupIndex;
        private string cssClass;

        #endregion

        #region Public Properties

        /// <summary>
        /// Defines the Icon which will be displayed and the corresponding task associated.
        /// </summary>
        /// <example>
        /// This example will show how to include the custom items in the custom group.
        /// <code>
        /// <![CDATA[
        /// @using BoldReports.Models
        /// @Html.EJS().Report("container").Height("100%").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(
        /// tool=>tool.CustomGroups(group=>
        /// group.GroupIndex(7).Items(new List<CustomItem>
        /// {
        ///new CustomItem{CssClass= "e-icon-star1",Type=ReportViewerEnums.ToolBarItemType.Up,Click="Favourites"},
        ///new CustomItem { CssClass="e-icon-email1",Type=ReportViewerEnums.ToolBarItemType.Up,Click="Email"}})
        ///)).
        ///
        /// <script type="text/javascript">
        /// function Favourites() {
        /// alert("Added to the favroutie list");
        /// }
        /// function Email() {
        /// alert("You have successfully emailed the report to the manager");
        /// }
        /// </script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("items")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public List<CustomItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// Defines the index where the custom group will be placed. Group item index specifies where the group will be inserted.
        /// </summary>
        /// <example>
        /// This example will show how to set the index where the currom group will be placed.
        /// <code>
        /// <![CDATA[
        /// @using BoldReports.Models
        /// @Html.EJS().Report("container").Height("100%").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(
        /// tool=>tool.CustomGroups(group=>
        /// group.GroupIndex(7).Items(new List<CustomItem>
        /// {
        ///new CustomItem{CssClass= "e-icon-star1",Type=ReportViewerEnums.ToolBarItemType.Up,Click="Favourites"},
        ///new CustomItem { CssClass="e-icon-email1",Type=ReportViewerEnums.ToolBarItemType.Up,Click="Email"}})
        ///)).
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("groupIndex")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public int GroupIndex
        {
            get { return groupIndex; }
            set { groupIndex = value; }
        }

        /// <summary>
        /// Defines a custom cssClass to add a specific CSS functionality to the custom icon group items.
        /// </summary>
        /// <example>
        /// This example shows how to handle the click event for the custom icon group items.
        /// <code>
        /// <![CDATA[
        /// @using BoldReports.Models
        /// @Html.EJS().Report("container").Height("100%").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(
        /// tool=>tool.CustomGroups(group=>
        /// group.GroupIndex(7).Items(new List<CustomItem>
        /// {
        ///new CustomItem{CssClass= "e-icon-star1",Type=ReportViewerEnums.ToolBarItemType.Up,Click="Favourites"},
        ///new CustomItem { CssClass="e-icon-email1",Type=ReportViewerEnums.ToolBarItemType.Up,Click="Email"}})
        ///)).
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("cssClass")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string CssClass
        {
            get { return cssClass; }
            set { cssClass = value; }
        }
        #endregion
    }

    /// <summary>
    /// Allows you to add a custom icon in the toolbar.
    /// </summary>
    [Serializable]
    [HtmlTargetElement("b-custom-item", ParentTag = "bold-report-viewer")]
    public class CustomItem : ReportsTagHelper
    {
        #region Private Variables

        private int groupIndex;
        private int index;
        private string cssClass;
        private string id;
        private object value;
        private ReportViewerEnums.ToolBarItemType type = ReportViewerEnums.ToolBarItemType.Default;
        private ToolTip tooltip;

        #endregion

        #region Public Properties

        /// <summary>
        /// Defines the group of options that should be placed inside the custom item.
        /// </summary>
        /// <example>
        /// This example will show how to define the group of options that will be placed inside the custom item.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7)
        /// .CssClass("e-icon-email1").Tooltip(tool => tool.Header("Email").Content("Email"))
        /// .Value("Email Report").Click("EmailReport"))).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("groupIndex")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public int GroupIndex
        {
            get { return groupIndex; }
            set { groupIndex = value; }
        }

        /// <summary>
        /// Defines the index value that should be placed inside the custom item.
        /// </summary>
        /// <example>
        /// This example will show how to define the index value that should be placed inside the custom item.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7)
        /// .Index(3).CssClass("e-icon-email1").Tooltip(tool => tool.Header("Email").Content("Email"))
        /// .Value("Email Report").Click("EmailReport"))).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("index")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Defines a custom cssClass to add a specific CSS functionality to the custom icon item.
        /// </summary>
        /// <example>
        /// This example will show how to add specific CSS functionality for the custom icon item.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7)
        /// .CssClass("e-icon-email1").Tooltip(tool => tool.Header("Email").Content("Email"))
        /// .Value("Email Report").Click("EmailReport")))        .Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("cssClass")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string CssClass
        {
            get { return cssClass; }
            set { cssClass = value; }
        }

        /// <summary>
        /// Defines the ID value that should be placed inside the custom item.
        /// </summary>
        /// <example>
        /// This example shows how to define the ID that should be placed for custom item to handle the provided Click event with the custom item.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7)
        /// .CssClass("e-icon-email1").Tooltip(tool => tool.Header("Email").Content("Email"))
        /// .Id("emailid"))).Render()
        /// <script type="text/javascript">
        ///    function OnLoad(args) {
        ///        $("#emailid").on("click", function () {
        ///        alert("You have successfully emailed the report to the manager");
        ///        });
        ///    }
        ///</script>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("id")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Defines the value/data to be placed inside the custom item.
        /// </summary>
        /// <example>
        /// This example will show how to pass the value to the custom item.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7)
        /// .CssClass("e-icon-email1").Tooltip(tool => tool.Header("Email").Content("Email"))
        /// .Value("Email Report").Click("EmailReport"))).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("value")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Defines the type of item that should be placed on the inside the custom item.
        /// </summary>
        /// <example>
        /// This example will show how to set the type of item that should be placed on the custom item.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7)
        /// .CssClass("e-icon-email1").Type(ReportViewer.ToolBarItemType.Button).Tooltip(tool => tool.Header("Email").Content("Email"))
        /// .Value("Email Report").Click("EmailReport"))).Render()
        /// ]]>
        /// </code>
        /// <code>
        /// See Also: <see cref="ReportViewerEnums.ToolBarItemType"/>
        /// </code>
        /// </example>
        [JsonProperty("type")]
        [DefaultValue(null)]
        [JsonConverter(typeof(StringEnumConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReportViewerEnums.ToolBarItemType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Defines the tooltip to the custom item.
        /// </summary>
        /// <example>
        /// This example will show how to define the tooltip to the custom item.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7)
        /// .CssClass("e-icon-email1").Tooltip(tool => tool.Header("Email").Content("Email"))
        /// .Value("Email Report").Click("EmailReport"))).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("tooltip")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public ToolTip Tooltip
        {
            get { return tooltip; }
            set { tooltip = value; }
        }
        #endregion

        #region Constructor

        public CustomItem()
        {

        }
        #endregion
    }

    /// <summary>
    /// Allows you to add a tooltip for the custom item in the toolbar.
    /// </summary>
    [Serializable]
    [HtmlTargetElement("b-tooltip", ParentTag = "bold-report-viewer")]
    public class ToolTip : ReportsTagHelper
    {
        #region Private Variables

        private string header;
        private string content;

        #endregion

        #region Public Properties

        /// <summary>
        /// Defines the header for the tooltip in custom item.
        /// </summary>
        /// <example>
        /// This example will show how to create tooltip in custom item.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7)
        /// .CssClass("e-icon-email1").Type(ReportViewer.ToolBarItemType.Button).Tooltip(tool => tool.Header("Email").Content("Email"))
        /// .Value("Email Report").Click("EmailReport"))).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("header")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        /// <summary>
        /// Define the message content to be displayed in tooltip.
        /// </summary>
        /// <example>
        /// This example shows how to create tooltip for custom item.
        /// <code>
        /// <![CDATA[
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        /// .ToolbarSettings(tool => tool.CustomItems(cus => cus.GroupIndex(7)
        /// .CssClass("e-icon-email1").Type(ReportViewer.ToolBarItemType.Button).Tooltip(tool => tool.Header("Email").Content("Email"))
        /// .Value("Email Report").Click("EmailReport"))).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("content")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        #endregion
    }
}
