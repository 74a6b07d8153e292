namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// The part of a page whose items a writer lays out.
    /// </summary>
    internal enum UpdateSection
    {
        /// <summary>
        /// The report body: the items of one page of the layout.
        /// </summary>
        Body,

        /// <summary>
        /// The page header.
        /// </summary>
        Header,

        /// <summary>
        /// The page footer.
        /// </summary>
        Footer
    }
}
