namespace BoldReports.Web
{
    using Newtonsoft.Json;

    /// <summary>
    /// The number of records of a dataset of the report.
    /// </summary>
    [JsonObject]
    public class DataSetInfo
    {
        /// <summary>
        /// Gets or sets the dataset name.
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the number of records.
        /// </summary>
        [JsonProperty]
        public long RecordCount { get; set; }
    }
}
