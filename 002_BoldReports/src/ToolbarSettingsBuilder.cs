using System.Collections.Generic;
using BoldReports.Models;
using BoldReports.Models.ReportViewer;

namespace BoldReports
{
    public class ToolbarSettingsBuilder
    {
        ToolbarSettings toolbarSettings = new ToolbarSettings();

        public ToolbarSettingsBuilder(ToolbarSettings toolbarSettings)
        {
            this.toolbarSettings = toolbarSettings;
        }

        /// <summary>
        /// Enables or Disables the report viewer toolbar.
        /// </summary>   
        public ToolbarSettingsBuilder ShowToolbar(bool value)
        {
            toolbarSettings.ShowToolbar = value;
            return this;
        }

        /// <summary>
        /// Configure the items that should be rendered on the toolbar.
        /// </summary>      
        public ToolbarSettingsBuilder Items(ReportViewerEnums.ToolbarItems value)
        {
            toolbarSettings.Items = value;
            return this;
        }

        /// <summary>
        /// Enables or Disables the toolbar button tooltips for the report viewer.
        /// </summary>   
        public ToolbarSettingsBuilder ShowTooltip(bool value)
        {
            toolbarSettings.ShowTooltip = value;
            return this;
        }

        /// <summary>
        /// Triggers when toolbar items are clicked.
        /// </summary>   
        public ToolbarSettingsBuilder Click(string value)
        {
            toolbarSettings.Click = value;
            return this;
        }

        /// <summary>
        /// Id of the custom template that needs to be rendered on the toolbar.
        /// </summary>  
        public ToolbarSettingsBuilder TemplateId(string value)
        {
            toolbarSettings.TemplateId = value;
            return this;
        }

        /// <summary>
        /// Provides the options to import the custom items in toolbar.
        /// </summary>   
        public ToolbarSettingsBuilder CustomItems(List<CustomItem> value)
        {
            toolbarSettings.CustomItems = value;
            return this;
        }

        /// <summary>
        /// Allows group items.
        /// </summary>   
        public ToolbarSettingsBuilder CustomGroups(List<CustomGroup> value)
        {
            toolbarSettings.CustomGroups = value;
            return this;
        }
    }
}
