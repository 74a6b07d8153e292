using System.Collections.Generic;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the expression keys of an item's action: a hyperlink, a bookmark link or a drillthrough report with its parameters.
    /// </summary>
    [JsonObject]
    internal class ReportActionInfoExp
    {
        [JsonProperty]
        public string Hyperlink { get; set; }

        [JsonProperty]
        public string BookmarkLink { get; set; }

        [JsonProperty]
        public string ReportName { get; set; }

        [JsonProperty]
        public List<ReportParameterExp> Parameters { get; set; }
    }

    /// <summary>
    /// Holds the expression keys of a drillthrough parameter.
    /// </summary>
    [JsonObject]
    internal class ReportParameterExp
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Value { get; set; }

        [JsonProperty]
        public string Omit { get; set; }
    }
}
