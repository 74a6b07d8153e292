namespace BoldReports.Web
{
    using System;
    using System.Reflection;

    /// <summary>
    /// The interface a controller implements to receive the errors raised while processing a report.
    /// </summary>
    public interface IReportLogger
    {
        /// <summary>
        /// Logs an error raised while processing a report.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="message">The error message.</param>
        /// <param name="exception">The exception, if any.</param>
        /// <param name="errorDetail">The error detail.</param>
        /// <param name="methodName">The name of the method that raised the error.</param>
        /// <param name="className">The name of the class that raised the error.</param>
        void LogError(string errorCode, string message, Exception exception, string errorDetail, string methodName, string className);

        /// <summary>
        /// Logs an error or an information message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception, if any.</param>
        /// <param name="methodType">The method that logs the message.</param>
        /// <param name="errorType">Whether the message is an error or an information.</param>
        void LogError(string message, Exception exception, MethodBase methodType, ErrorType errorType);
    }
}
