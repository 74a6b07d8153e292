/*
 * Holds the start and last row and column numbers as plain settable integers, with no range
 * checks.
 */
using BoldReports.RDL.DOM;

namespace BoldReports.WPF
{
    internal class TablixInfo
    {
        internal int startrow { get; set; }
        internal int lastrow { get; set; }
        internal int startcolumn { get; set; }
        internal int lastcolumn { get; set; }
    }
}
