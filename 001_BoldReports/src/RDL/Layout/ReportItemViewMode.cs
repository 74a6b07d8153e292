namespace BoldReports.RDL.Layout
{
    /// <summary>
    /// Layout modes that report item models are measured and paged for.
    /// </summary>
    internal enum ReportItemViewMode
    {
        NotSet,
        Normal,
        Print,
        Flow,
        FlowDesign,
        View,
        Web
    }
}
