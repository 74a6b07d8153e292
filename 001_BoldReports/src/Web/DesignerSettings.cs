namespace BoldReports.Web
{
    using System.Collections.Generic;

    /// <summary>
    /// The Report Designer settings sent by the client when the designer initializes.
    /// </summary>
    public class DesignerSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether the code module of a report is removed when the report is saved.
        /// </summary>
        public bool DisableCodeModule { get; set; }

        /// <summary>
        /// Gets or sets the names of the data connectors the designer offers; all when empty.
        /// </summary>
        public List<string> FilterDataConnectors { get; set; }
    }
}
