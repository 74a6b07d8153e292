namespace BoldReports.RDL.Internal
{
    using System.Collections.Generic;
    using BoldReports.RDL.Data;
    using Newtonsoft.Json;

    /// <summary>
    /// Wraps a report item model with the names of the items placed before it and the gaps to them.
    /// </summary>
    [JsonObject]
    internal class ReportItemContiner
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public IReportItemModeler ReportItem { get; set; }

        [JsonProperty]
        public List<string> PreviousLeftControlNames { get; set; }

        [JsonProperty]
        public List<string> PreviousTopControlNames { get; set; }

        [JsonProperty]
        public double LeftGap { get; set; }

        [JsonProperty]
        public double TopGap { get; set; }
    }
}
