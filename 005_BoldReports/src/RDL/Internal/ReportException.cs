/*
 * Report exception carrying a message and an ErrorInformation object, which is set separately and
 * serialized to JSON.
 */
using Newtonsoft.Json;
using System;
namespace BoldReports.RDL.Internal
{
    [Serializable]
    [JsonObject]
    internal class ReportException : Exception
    {
        public ReportException(string message) : base(message)
        {
        }

        [JsonProperty]
        public Windows.ErrorInformation ErrorInformation { get; set; }
    }
}
