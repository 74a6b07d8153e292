namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Handles the loaded event of a report item model.
    /// </summary>
    internal delegate void ReportItemLoadedHandler(object sender, ReportItemLoadedEventArgs e);

    /// <summary>
    /// Handles the evaluated event of a report item model.
    /// </summary>
    internal delegate void ReportItemEvaluatedHanlder(object sender, ReportItemEvaluatedEventArgs e);

    /// <summary>
    /// Handles the evaluated event of a collection of report item models.
    /// </summary>
    internal delegate void ReportItemsEvaluatedHanlder(object sender, ReportItemsEvaluatedEventArgs e);
}
