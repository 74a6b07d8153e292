/*
 * Plain data holders: a category name, a catalog entry with name, item type and category as
 * strings, and a report path paired with a server URL.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using BoldReports.Base.Logger;
using BoldReports.Server.DataClasses;
using BoldReports.Server.Extension;
using BoldReports.Server.Models;
using BoldReports.Server.Report.ApiHelper;

namespace BoldReports.Server.Services
{
    public class Category
    {
        public string Name { get; set; }
    }

    public class ReportCatelog
    {
        public string Name { get; set; }

        /// <summary>
        /// The item type is kept as a string here, not as the ItemType enum.
        /// </summary>
        public string ItemType { get; set; }

        public string Category { get; set; }
    }

    public class ReportInfo
    {
        public string reportPath { get; set; }
        public string serverUrl { get; set; }
    }
}
