namespace BoldReports.Web
{
    using System;

    /// <summary>
    /// Provides the details of an error met while a report is loaded, processed or exported.
    /// </summary>
    public class ReportErrorOccurredEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the exception of the error, if any.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Gets or sets the message of the error.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the error code, for example RE0045.
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the name of the method the error was met in.
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// Gets or sets the name of the class the error was met in.
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// Gets or sets the details of the error.
        /// </summary>
        public string ErrorDetail { get; set; }
    }
}
