namespace BoldReports.Web.ReportDesigner.Internal
{
    /// <summary>
    /// Defines the DocumentData class, a node of the <see cref="DocumentMapModel"/>.
    /// </summary>
    internal class DocumentData
    {
    }
}
