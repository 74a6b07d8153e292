namespace BoldReports.Web
{
    using System.Collections.Generic;

    /// <summary>
    /// The application wide report settings: map shapes, extensions, uploadable file types and branding.
    /// </summary>
    public class ReportSettings
    {
        /// <summary>
        /// Gets or sets where the map shape files are and which shapes the designer offers.
        /// </summary>
        public MapSetting MapSetting { get; set; }

        /// <summary>
        /// Gets or sets the extensions (data, report item) loaded by name.
        /// </summary>
        public List<Extension> Extensions { get; set; }

        /// <summary>
        /// Gets or sets the file extensions accepted for data files besides the built-in ones.
        /// </summary>
        public List<string> SupportedFileExtensions { get; set; }

        /// <summary>
        /// Gets or sets the brand names and links used in the messages shown to the user.
        /// </summary>
        public CustomBranding CustomBranding { get; set; }
    }
}
