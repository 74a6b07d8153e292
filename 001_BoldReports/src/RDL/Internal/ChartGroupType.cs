namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// The hierarchy of a chart a group belongs to.
    /// </summary>
    internal enum ChartGroupType
    {
        /// <summary>
        /// A group of the category hierarchy: its instances are the points along the category axis.
        /// </summary>
        Category,

        /// <summary>
        /// A group of the series hierarchy: each of its instances is a series.
        /// </summary>
        Series
    }
}
