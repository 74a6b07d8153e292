using System.Collections.Generic;

namespace BoldReports.Serialization.JsonModels
{
    /// <summary>
    /// Defines the ActionInfo class.
    /// </summary>
    public class ActionInfo
    {
        /// <summary>
        /// Gets or sets the hyperlink value.
        /// </summary>
        public string Hyperlink { get; set; }

        /// <summary>
        /// Gets or sets the report name.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets the bookmark link.
        /// </summary>
        public string BookmarkLink { get; set; }

        /// <summary>
        /// Gets or sets the collection of parameters.
        /// </summary>
        public List<Parameter> Parameters { get; set; }

    }
}
