using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds a page break's location and the expression keys of its Disabled and ResetPageNumber settings.
    /// </summary>
    [JsonObject]
    internal class PageBreakExp
    {
        [JsonProperty]
        public BreakLocation BreakLocation { get; set; }

        [JsonProperty]
        public string Disabled { get; set; }

        [JsonProperty]
        public string ResetPageNumber { get; set; }
    }
}
