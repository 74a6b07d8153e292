namespace BoldReports.Web
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Data the caller gives for a dataset of the report.
    /// </summary>
    [JsonObject]
    public class ReportDataSource
    {
        /// <summary>
        /// Gets or sets the name of the dataset the data is for.
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the data: an enumerable of records, a DataTable or a DataView.
        /// </summary>
        [JsonProperty]
        public object Value { get; set; }
    }

    /// <summary>
    /// The data the caller gives for the datasets of a report.
    /// </summary>
    public class ReportDataSourceCollection : List<ReportDataSource>
    {
    }
}
