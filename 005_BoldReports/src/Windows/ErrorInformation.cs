/*
 * Serializable error record sent as JSON, holding a code, message, detail, a Handled flag and the
 * exception itself.
 */
using System;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;
namespace BoldReports.Web
{
    [JsonObject]
    public class ErrorInformation
    {
        [JsonProperty]
        public string Code { get; set; }
        [JsonProperty]
        public string Message { get; set; }
        [JsonProperty]
        public string Detail { get; set; }
        [JsonProperty]
        public bool Handled { get; set; }
        /// <summary>
        /// Json.NET serializes the whole Exception object, so the JSON output includes its message
        /// and other data.
        /// </summary>
        [JsonProperty]
        public Exception Exception { get; set; }
    }
}
