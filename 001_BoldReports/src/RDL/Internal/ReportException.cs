/*
 * Defines an internal exception for report processing that carries a message plus an optional
 * ErrorInformation object, both marked for Newtonsoft.Json serialization.
 */
using System;
using Newtonsoft.Json;
using BoldReports.Web;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Represents report exception
    /// </summary>
    [Serializable]
    [JsonObject]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1032:Implement standard exception constructors")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1064:Exceptions should be public")]
    internal class ReportException : Exception
    {
        /// <summary>
        /// Error Information to the report exception.
        /// </summary>
        [JsonProperty]
        public ErrorInformation ErrorInformation { get; set; }

        /// <summary>
        /// Sets only the message; ErrorInformation stays null until a caller assigns it after
        /// construction.
        /// </summary>
        public ReportException(string message)
            : base(message)
        {
        }
    }
}
