namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Kinds of group in a group tree.
    /// </summary>
    internal enum GroupType
    {
        /// <summary>
        /// A static member that groups nothing.
        /// </summary>
        None,

        /// <summary>
        /// A group with group expressions.
        /// </summary>
        Group,

        /// <summary>
        /// The detail group, one instance per data row.
        /// </summary>
        Detail
    }
}
