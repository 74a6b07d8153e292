/*
 * The release contract of the engine's and viewer's objects, beside IReportClone: Dispose clears
 * what the object holds (lists, cached values, child objects) so it can be dropped.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// An object that releases what it holds when the report no longer needs it.
    /// </summary>
    public interface IReportDispose
    {
        /// <summary>
        /// Releases the values and objects this object holds.
        /// </summary>
        void Dispose();
    }
}
