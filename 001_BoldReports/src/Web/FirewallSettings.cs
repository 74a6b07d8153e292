namespace BoldReports.Web
{
    /// <summary>
    /// The firewall settings a data extension uses when it makes web requests. The host keeps one per extension name.
    /// </summary>
    public class FirewallSettings
    {
    }
}
