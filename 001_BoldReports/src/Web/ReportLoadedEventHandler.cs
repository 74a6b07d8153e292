namespace BoldReports.Web
{
    using System;

    /// <summary>
    /// Represents the method that handles the event raised when a report is loaded.
    /// </summary>
    /// <param name="sender">The report model that loaded the report.</param>
    /// <param name="e">The event data.</param>
    public delegate void ReportLoadedEventHandler(object sender, EventArgs e);
}
