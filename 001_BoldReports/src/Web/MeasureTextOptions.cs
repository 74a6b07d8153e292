namespace BoldReports.Web
{
    /// <summary>
    /// The text measuring options a host sets on the viewer model.
    /// </summary>
    public class MeasureTextOptions
    {
    }
}
