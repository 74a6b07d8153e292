/*
 * Sets the visibility, items and template id on a ToolbarSettings object that the caller owns.
 * Each setter writes directly into that object and returns this builder, so calls chain and the
 * owner sees every value as soon as it is set.
 */
using BoldReports.Models.ReportDesigner;

namespace BoldReports
{
    /// <summary>
    /// Represents the ToolbarSettings class
    /// </summary>
    public class DesignerToolbarSettingsBuilder
    {
        /// <summary>
        /// The constructor replaces this instance with the caller's object, so changes reach the
        /// toolbar settings the caller attached.
        /// </summary>
        ToolbarSettings toolbarSettings = new ToolbarSettings();
        
        /// <summary>
        /// Extension method for Report Toolbar Settings method
        /// </summary>
        /// <param name="toolbarSettings"></param>
        public DesignerToolbarSettingsBuilder(ToolbarSettings toolbarSettings)
        {
            this.toolbarSettings = toolbarSettings;
        }

        public DesignerToolbarSettingsBuilder ShowToolbar(bool value)
        {
            toolbarSettings.ShowToolbar = value;
            return this;
        }

        public DesignerToolbarSettingsBuilder Items(BoldReports.ReportDesignerEnums.ToolbarItems value)
        {
            toolbarSettings.Items = value;
            return this;
        }

        public DesignerToolbarSettingsBuilder TemplateId(string value)
        {
            toolbarSettings.TemplateId = value;
            return this;
        }

    }
}
