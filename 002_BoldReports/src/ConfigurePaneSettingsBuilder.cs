/*
 * Sets the configure pane's visibility and items on a ConfigurePaneSettings object that the caller
 * owns. Each setter writes straight into that object and returns the same builder, so calls chain
 * and no separate build step is needed.
 */
using BoldReports.Models.ReportDesigner;

namespace BoldReports
{
    /// <summary>
    /// Represents the ConfigurePaneSettings class
    /// </summary>
    public class ConfigurePaneSettingsBuilder
    {
        /// <summary>
        /// The constructor replaces this initial instance with the caller's object, so every write
        /// lands on the shared settings.
        /// </summary>
        ConfigurePaneSettings configurePaneSettings = new ConfigurePaneSettings();

        /// <summary>
        /// Extension method for Report Configure Pane Settings method
        /// </summary>
        /// <param name="configurePaneSettings"></param>
        public ConfigurePaneSettingsBuilder(ConfigurePaneSettings configurePaneSettings)
        {
            this.configurePaneSettings = configurePaneSettings;
        }

        public ConfigurePaneSettingsBuilder ShowConfigurePane(bool value)
        {
            configurePaneSettings.ShowConfigurePane = value;
            return this;
        }

        public ConfigurePaneSettingsBuilder Items(BoldReports.ReportDesignerEnums.ConfigurePaneItems value)
        {
            configurePaneSettings.Items = value;
            return this;
        }
    }
}
