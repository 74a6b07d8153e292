namespace BoldReports.RDL.Data
{
    /// <summary>
    /// How the pages of a report with virtual evaluation are made.
    /// </summary>
    public enum PageCreation
    {
        /// <summary>
        /// All pages are made when the report is processed.
        /// </summary>
        Default,

        /// <summary>
        /// A page is made when it is asked for; its items are cloned for the page and the
        /// evaluation state is kept per thread.
        /// </summary>
        OnDemand
    }
}
