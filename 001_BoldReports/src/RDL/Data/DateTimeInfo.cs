namespace BoldReports.RDL.Data
{
    using Newtonsoft.Json;

    /// <summary>
    /// The parts of a date and time value, as the viewer's client builds a date from them.
    /// </summary>
    [JsonObject]
    public class DateTimeInfo
    {
        /// <summary>
        /// Gets or sets the year.
        /// </summary>
        [JsonProperty]
        public int Year { get; set; }

        /// <summary>
        /// Gets or sets the month (1 to 12).
        /// </summary>
        [JsonProperty]
        public int Month { get; set; }

        /// <summary>
        /// Gets or sets the day of the month.
        /// </summary>
        [JsonProperty]
        public int Day { get; set; }

        /// <summary>
        /// Gets or sets the hour.
        /// </summary>
        [JsonProperty]
        public int Hour { get; set; }

        /// <summary>
        /// Gets or sets the minute.
        /// </summary>
        [JsonProperty]
        public int Minute { get; set; }

        /// <summary>
        /// Gets or sets the second.
        /// </summary>
        [JsonProperty]
        public int Second { get; set; }
    }
}
