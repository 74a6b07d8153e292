/*
 * Holds four integer row and column limits for a tablix; each stays 0 until set.
 */
using System.Web;
using BoldReports.Processing;
namespace BoldReports.Writer
{
    class TablixInfo
    {
        internal int startrow
        {
            get;
            set;
        }
        internal int lastrow
        {
            get;
            set;
        }
        internal int startcolumn
        {
            get;
            set;
        }
        internal int lastcolumn
        {
            get;
            set;
        }
    }
}
