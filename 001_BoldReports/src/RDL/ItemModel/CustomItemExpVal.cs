using Newtonsoft.Json;
using BoldReports.ItemModels;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the CustomItemExpVal.
    /// </summary>
    internal class CustomItemExpVal : ReportItemExpval
    {
        /// <summary>
        /// Gets or sets the Style.
        /// </summary>
        public StyleExpval Style { get; set; }
    }
}
