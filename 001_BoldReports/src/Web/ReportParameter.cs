namespace BoldReports.Web
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// The values a caller sets for a report parameter.
    /// </summary>
    [JsonObject]
    public class ReportParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameter"/> class with no values.
        /// </summary>
        public ReportParameter()
        {
            this.Values = new List<string>();
            this.Labels = new List<string>();
        }

        /// <summary>
        /// Gets or sets the parameter name.
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the parameter values.
        /// </summary>
        [JsonProperty]
        public List<string> Values { get; set; }

        /// <summary>
        /// Gets or sets the labels of the values.
        /// </summary>
        [JsonProperty]
        public List<string> Labels { get; set; }
    }
}
