/*
 * Lists the kinds of report item model; ChartModel sets ChartModel on itself when it is built, and
 * None is the default value.
 */
namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Kinds of report item models.
    /// </summary>
    internal enum ModelType
    {
        None,
        CanvasModel,
        TextBoxModel,
        RectangleModel,
        LineModel,
        ImageModel,
        SubReportModel,
        TablixModel,
        ChartModel,
        GaugeModel,
        MapModel,
        CustomReportItemModel
    }
}
