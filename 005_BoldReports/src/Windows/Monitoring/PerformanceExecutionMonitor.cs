/*
 * JSON-serializable records for execution timing. One holds a start time, and two log-argument
 * types pair a report, user and item name with start and end times, plus a status for performance
 * entries.
 */
using System;
using Newtonsoft.Json;
namespace BoldReports.Windows.Monitoring
{
    [JsonObject]
    internal class PerformanceExecutionMonitor
    {
        /// <summary>
        /// Json.NET skips non-public members unless they are marked, so this attribute is what
        /// makes the internal StartTime serialize.
        /// </summary>
        [JsonProperty]
        internal DateTime StartTime { get; set; }
    }

    [JsonObject]
    internal class PerformanceExecutionLogArgs
    {
        [JsonProperty]
        public string ReportName { get; set; }

        [JsonProperty]
        public string UserID { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Although it has no attribute, Json.NET's default opt-out mode under [JsonObject] still
        /// serializes this public property.
        /// </summary>
        public DateTime TimeStart { get; set; }

        [JsonProperty]
        public DateTime TimeEnd { get; set; }

        [JsonProperty]
        public string Status { get; set; }
    }

    [JsonObject]
    internal class ReportItemExecutionLogArgs
    {
        [JsonProperty]
        public string ReportName { get; set; }

        [JsonProperty]
        public string UserID { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public DateTime TimeStart { get; set; }

        [JsonProperty]
        public DateTime TimeEnd { get; set; }
    }
}
