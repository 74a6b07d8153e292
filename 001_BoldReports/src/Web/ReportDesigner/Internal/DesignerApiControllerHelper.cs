/*
 * Exposes ReportViewerCacheHelper to designer code under another name, adding no members.
 */
using BoldReports.Web.ReportViewer.Internal;

namespace BoldReports.Web.ReportDesigner.Internal
{
    internal class DesignerApiControllerHelper : ReportViewerCacheHelper
    {
        public DesignerApiControllerHelper()
            : base()
        {
        }
    }
}
