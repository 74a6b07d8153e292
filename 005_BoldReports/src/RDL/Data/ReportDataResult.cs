/*
 * Plain data holder mapped to JSON by Json.NET, with each attributed property reading and writing
 * the lowercase or hyphenated key named in its attribute.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


namespace BoldReports.RDL.Data
{
    public class ReportDataResult
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("prompt")]
        public string Prompt { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so Json.NET uses the property name itself as the key.
        /// </summary>
        public bool? IsTypeModified { get; set; }

        [JsonProperty("multiselect")]
        public bool? IsMultiselect { get; set; }

        [JsonProperty("nullable")]
        public bool? Nullable { get; set; }

        [JsonProperty("isqueryparameter")]
        public bool? HasQueryParameter { get; set; }

        [JsonProperty("displayname")]
        public string DisplayName { get; set; }

        [JsonProperty("datatype")]
        public string DataType { get; set; }

        [JsonProperty("chart-data")]
        public string ChartData { get; set; }

        [JsonProperty("gauge-data")]
        public string GaugeData { get; set; }

        [JsonProperty("map-data")]
        public string MapData { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("format")]
        public string Format { get; set; }

        [JsonProperty("aggregation")]
        public string Aggregate { get; set; }

        /// <summary>
        /// Elements that are JSON objects or arrays arrive as Json.NET token objects rather than
        /// typed classes, because the list holds plain objects.
        /// </summary>
        [JsonProperty("data-columns")]
        public List<object> DataColumns { get; set; }

        [JsonProperty("data-rows")]
        public List<object> DataRows { get; set; }

        [JsonProperty("values")]
        public IList<string> Values { get; set; }

        /// <summary>
        /// Binds only to the key spelled exactly as in the attribute.
        /// </summary>
        [JsonProperty("lables")]
        public IList<string> Lables { get; set; }

        [JsonProperty("selected-item")]
        public IList<string> SelectedItems { get; set; }

    }
}
