/*
 * Holds the outcome of one server API call: a success flag, a message, two status codes as strings
 * and an untyped result payload.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

namespace BoldReports.Server.Report.ApiHelper
{
    /// <summary>
    /// Server API call response model
    /// </summary>
    public class ApiHelperResponse
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string InternalStatusCode { get; set; }
        public object Result { get; set; }
        public ApiHelperResponse()
        {
            // The message starts as a connection failure, so a response that nothing fills in
            // still reads as a failure.
            this.Message = "Could not connect with the Report Server Service.";
        }
    }
}
