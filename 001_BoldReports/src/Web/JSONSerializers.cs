namespace BoldReports.Web
{
    /// <summary>
    /// The JSON serializers a host sets on the viewer model.
    /// </summary>
    public class JSONSerializers
    {
    }
}
