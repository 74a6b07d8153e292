/*
 * Serializable event payloads: an exception raised while loading report items, the result of a
 * connection check for a named data source, and the name, prompt, user name, provider and password
 * used to connect to a data source.
 */
using System;
using Newtonsoft.Json;
namespace BoldReports.RDL.Internal
{
    [JsonObject]
    internal class ReportItemsLoadedEventArgs
    {
        [JsonProperty]
        public Exception Exception { get; set; }
    }

    [JsonObject]
    internal class ReportingConnectionValidationEventArgs
    {
        [JsonProperty]
        public bool Success { get; set; }
        [JsonProperty]
        public string DataSourceName { get; set; }
    }

    [JsonObject]
    internal class ReportingConnectionEventArgs
    {
        [JsonProperty]
        public string DataSourceName { get; set; }
        [JsonProperty]
        public string Prompt { get; set; }
        [JsonProperty]
        public string UserName { get; set; }
        [JsonProperty]
        public string DataProvider { get; set; }
        /// <summary>
        /// This property is marked for JSON like the others, so it is written out whenever this
        /// object is serialized.
        /// </summary>
        [JsonProperty]
        public string Password { get; set; }
    }

}
