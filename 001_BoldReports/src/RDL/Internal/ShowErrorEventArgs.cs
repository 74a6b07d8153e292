using System;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Represents the method that handles the request to show the details of a report item's error.
    /// </summary>
    internal delegate void ShowErrorEventHandler(object sender, ShowErrorEventArgs e);

    /// <summary>
    /// The details of a report item's error the user asked to see.
    /// </summary>
    internal class ShowErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the error detail.
        /// </summary>
        public string Detail { get; set; }
    }
}
