/*
 * JSON shapes identifying server items by Path. Reports and datasets also carry string-to-string
 * mapping dictionaries, and reports carry a favourite flag.
 */
using System;
using System.Collections.Generic;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;
namespace BoldReports.Windows.Server
{
    [JsonObject]
    internal class ReportInfo
    {
        [JsonProperty]
        public string Path { get; set; }
        [JsonProperty]
        public bool IsFavoriteReport { get; set; }
        /// <summary>
        /// Both mapping dictionaries are plain string-to-string maps. They are null until assigned,
        /// and no keys are validated here.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, string> DataSourceMappingInfo { get; set; }
        [JsonProperty]
        public Dictionary<string, string> DataSetMappingInfo { get; set; }
    }

    [JsonObject]
    internal class DataSetInfo
    {
        [JsonProperty]
        public string Path { get; set; }
        [JsonProperty]
        public Dictionary<string, string> DataSourceMappingInfo { get; set; }
    }

    [JsonObject]
    internal class DataSourceInfo
    {
        [JsonProperty]
        public string Path { get; set; }
    }

    [JsonObject]
    internal class ItemInfo
    {
        [JsonProperty]
        public string Path { get; set; }
    }
}
