/*
 * Static helpers for the report service's HTTP and configuration environment. The path getters
 * resolve folders from app settings, either under the Azure site root or the application base
 * directory. The URL helpers read the current request to rebuild the report server's base address
 * and to find viewer or designer calls. The remaining helpers assemble script resources for export
 * and map the license provider's result into a license object. Most members read
 * HttpContext.Current or configuration directly, so they only give sensible results inside a
 * running web request with those settings present.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Script.Serialization;
using Bold.Licensing;
using BoldReports.Base.Logger;
using BoldReports.Base.Utils;
using BoldReports.Server.Extension;
using BoldReports.Server.Report;
using BoldReports.Server.Report.ApiHelper;
using BoldReports.Server.Report.Model;
using BoldReports.Server.Report.SwaggerModel.Managerapi;
using BoldReports.Server.Report.SwaggerModel.Managerapi.Models;
using BoldReports.Server.Security;
using BoldReports.Web.ReportViewer;
using BoldReports.Writer;
using Environment = System.Environment;

namespace BoldReports.Server.Services
{
    public class ServiceUtil
    {
        /// <summary>
        /// On Azure, the result is the Home environment variable plus the site root plus the
        /// AppDataPath setting. Elsewhere it is the base directory plus that setting, made
        /// absolute. If Home is unset, calling ToString on null throws. That exception, and any
        /// other, is caught, so the caller receives null instead of an exception.
        /// </summary>
        public static string GetAppDataFolderPath()
        {
            try
            {
                if (IsAzureApplication())
                    return Environment.GetEnvironmentVariable("Home").ToString() + @"\site\wwwroot" + ConfigurationManager.AppSettings["AppDataPath"];
                return Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["AppDataPath"]);
            }
            catch { return null; }
        }

        /// <summary>
        /// Works like GetAppDataFolderPath but uses the SystemConfigurationPath setting. Any
        /// failure yields null.
        /// </summary>
        public static string GetAppConfigPath()
        {
            try
            {
                if (IsAzureApplication())
                    return Environment.GetEnvironmentVariable("Home").ToString() + @"\site\wwwroot" + ConfigurationManager.AppSettings["SystemConfigurationPath"];
                return Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["SystemConfigurationPath"]);
            }
            catch { return null; }
        }

        /// <summary>
        /// Works like GetAppDataFolderPath but uses the log4net.Config setting. Any failure yields
        /// null.
        /// </summary>
        public static string GetLogNetPath()
        {
            try
            {
                if (IsAzureApplication())
                    return Environment.GetEnvironmentVariable("Home").ToString() + @"\site\wwwroot" + ConfigurationManager.AppSettings["log4net.Config"];
                return Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["log4net.Config"]);
            }
            catch { return null; }
        }
        /// <summary>
        /// Unlike the getters above, this method has no catch, so a missing Home variable on Azure
        /// throws. Only the Azure branch appends SubAppName. Off Azure, the result is simply the
        /// absolute base directory.
        /// </summary>
        public static string GetSiteFolderPath()
        {
            if (IsAzureApplication())
                return Environment.GetEnvironmentVariable("Home").ToString() + @"\site\wwwroot" + (IsSubAppName() ? WebConfigurationManager.AppSettings["SubAppName"] : string.Empty);
            return Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
        }

        public static bool IsSubAppName()
        {
            if (!string.IsNullOrEmpty(WebConfigurationManager.AppSettings["SubAppName"]))
                return true;
            return false;
        }

        public static bool IsAzureApplication()
        {
            // An absent or empty setting means false. Any value other than "true" or "false"
            // (case-insensitive) makes Convert.ToBoolean throw a FormatException.
            return (!string.IsNullOrEmpty(WebConfigurationManager.AppSettings["IsAzureApplication"]) && Convert.ToBoolean(WebConfigurationManager.AppSettings["IsAzureApplication"]));
        }

        /// <summary>
        /// The whole formatted result is lowercased, including the arguments. For example,
        /// "{0}/{1}" with "DesignerCache" and "R1" gives "designercache/r1".
        /// </summary>
        public static string FormatLowerCase(string value, params object[] args)
        {
            return string.Format(value, args).ToLower();
        }

        /// <summary>
        /// Appends the request's site query value to the given action. For example, "reports" with
        /// site=t1 becomes "reports/?site=t1", while "reports?x=1" becomes
        /// "reports?x=1&amp;site=t1". Without a site value, the action is returned unchanged.
        /// </summary>
        internal static string GetTenantName(string actionName)
        {
            string multiTenant = actionName;
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["site"]))
            {
                if (actionName.Contains("?"))
                    multiTenant = multiTenant + "&site=" + HttpContext.Current.Request.QueryString["site"];
                else
                    multiTenant = multiTenant + "/?site=" + HttpContext.Current.Request.QueryString["site"];
            }
            return multiTenant;
        }
        /// <summary>
        /// Returns true only for an authenticated request whose URL has a segment containing VIEWER
        /// or DESIGNER that comes after a segment containing REPORTSERVICE. For example, the
        /// segments "/", "app/", "ReportService/", "api/", "Viewer/" give true. A Viewer segment
        /// that comes before ReportService is not counted.
        /// </summary>
        internal static bool IsReportServerServiceRequest()
        {
            bool isReportServiceRequest = false;
            bool isViewerRequest = false;

            if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.User.Identity.IsAuthenticated)
            {
                foreach (string urlSegment in HttpContext.Current.Request.Url.Segments)
                {
                    string segment = urlSegment.Trim().ToUpperInvariant();
                    if (segment.Contains("REPORTSERVICE"))
                    {
                        isReportServiceRequest = true;
                    }
                    else if (isReportServiceRequest)
                    {
                        if (segment.Contains("VIEWER") || segment.Contains("DESIGNER"))
                        {
                            isViewerRequest = true;
                        }
                    }
                }
            }
            if (isViewerRequest)
                return true;
            return false;
        }
       
        /// <summary>
        /// Rebuilds the server base address from the current request. It keeps the path segments up
        /// to, but not including, the first segment exactly equal to "ReportService/"
        /// (case-insensitive). For example, the segments "/", "app/", "ReportService/", "api/" give
        /// the path "/app/". If no such segment exists, the whole path is kept.
        /// </summary>
        internal static Uri GetServerUriFromReportService()
        {
            if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.Url != null)
            {
                StringBuilder builder = new StringBuilder();
                string serviceUrl = string.Empty;
                foreach (string urlSegment in HttpContext.Current.Request.Url.Segments)
                {
                    string segment = urlSegment.Trim().ToUpperInvariant();
                    if (segment == "REPORTSERVICE/")
                        break;
                    builder.Append(urlSegment);
                }
                serviceUrl = new UriBuilder(HttpContext.Current.Request.Url.Scheme, HttpContext.Current.Request.Url.Host, HttpContext.Current.Request.Url.Port, builder.ToString()).ToString();
                bool useProxy = false;
                bool.TryParse(WebConfigurationManager.AppSettings["UseProxyServer"], out useProxy);
                // When UseProxyServer parses as true, the configured Schema, HostName and Port
                // replace the request's scheme, host and port, but the rebuilt path is kept.
                if (useProxy)
                    serviceUrl = new UriBuilder(WebConfigurationManager.AppSettings["Schema"], WebConfigurationManager.AppSettings["HostName"], Convert.ToInt32(WebConfigurationManager.AppSettings["Port"]), builder.ToString()).ToString();

                // An explicit ServerUrl overrides everything above. The header is checked first,
                // then the form field, then the query string.
                if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["ServerUrl"]))
                    serviceUrl = HttpContext.Current.Request.Headers["ServerUrl"];
                else if (!string.IsNullOrEmpty(HttpContext.Current.Request.Form["ServerUrl"]))
                    serviceUrl = HttpContext.Current.Request.Form["ServerUrl"];
                else if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["ServerUrl"]))
                    serviceUrl = HttpContext.Current.Request.QueryString["ServerUrl"];
                // GetReportServerURL ensures a trailing slash. A relative or malformed ServerUrl
                // makes the Uri constructor throw a UriFormatException.
                return new Uri(GetReportServerURL(serviceUrl));
            }
            return null;
        }

        /// <summary>
        /// Returns null for null or empty input. Otherwise it appends "/" if the URL does not
        /// already end with one, so "x/y" becomes "x/y/".
        /// </summary>
        public static string GetReportServerURL(string serverUri)
        {
            if (!string.IsNullOrEmpty(serverUri))
            {
                if (!serverUri.EndsWith("/"))
                {
                    serverUri += '/';
                }
                return serverUri;
            }
            return null;
        }

        internal static string GetServerUriStringFromReportService()
        {
            Uri serverurl = GetServerUriFromReportService();
            if (serverurl != null)
            {
                return serverurl.ToString();
            }
            return null;
        }

        /// <summary>
        /// Whitespace-only input also returns null. The trailing slash is added before parsing, and
        /// invalid text throws from the Uri constructor.
        /// </summary>
        public static Uri GetServerUri(string serverUrl)
        {
            if (string.IsNullOrEmpty(serverUrl) || string.IsNullOrWhiteSpace(serverUrl))
                return null;

            if (!serverUrl.EndsWith("/"))
            {
                serverUrl += '/';
            }
            Uri url = new Uri(serverUrl);
            return url;
        }

        /// <summary>
        /// Three outcomes are possible. On Azure with ExportHelpers\phantomjs.exe present,
        /// PhantomJS is enabled and the script lists point to relative paths or configured CDN
        /// links. On Azure without that file, PhantomJS, Scripts and DependentScripts are not
        /// assigned here. Elsewhere, the scripts come from the Scripts folder one level above the
        /// site folder.
        /// </summary>
        public static ExportResources GetExportResources()
        {
            string path = string.Empty;
            var exportResources = new ExportResources();
            if (ServiceUtil.IsAzureApplication())
            {
                path = Path.GetFullPath(ServiceUtil.GetSiteFolderPath());
                if (File.Exists(path + @"\ExportHelpers\phantomjs.exe"))
                {
                    exportResources.UsePhantomJS = true;
                    exportResources.PhantomJSPath = path + @"\ExportHelpers\";
                    LogExtension.LogInfo("Report Service PhantomJSPath path = " + exportResources.PhantomJSPath, MethodInfo.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
                    string jqueryCdnLink = @"../../Scripts/jQuery/jquery-1.10.2.min.js";
                    string boldEjsLink = @"../../Scripts/EssentialJS/bold.reportviewer.min.js";
                    // A configured link has its trailing slashes trimmed and is lowercased before
                    // the file name is added. For example, "Cdn/Libs/" becomes
                    // "cdn/libs/jquery-1.10.2.min.js".
                    if (!string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["JQueryCdnLink"]))
                    {
                        jqueryCdnLink = ConfigurationManager.AppSettings["JQueryCdnLink"].TrimEnd('/').ToLower() + @"/jquery-1.10.2.min.js";
                    }
                    if (!string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["ViewerCdnLink"]))
                    {
                        boldEjsLink = ConfigurationManager.AppSettings["ViewerCdnLink"].TrimEnd('/').ToLower() + @"/bold.reportviewer.min.js";
                    }

                    exportResources.Scripts = new System.Collections.Generic.List<string>() { boldEjsLink };
                    exportResources.DependentScripts = new List<string>() { jqueryCdnLink };
                }
            }
            else
            {
                path = Path.GetFullPath(ServiceUtil.GetSiteFolderPath() + "/../Scripts");
                LogExtension.LogInfo("Report Service scripts resource path = " + path, MethodInfo.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());

                exportResources.Scripts = new List<string>() { path + @"\EssentialJS\bold.reportviewer.min.js" };
                exportResources.DependentScripts = new List<string>() { path + @"\jQuery\jquery-1.10.2.min.js" };
            }
            return exportResources;
        }
        /// <summary>
        /// There are three cases. For an ES user, IsESUser is true and ESLicenseMessage holds the
        /// provider's text, or a fixed message when that text is empty. For any other user,
        /// non-empty provider text sets IsLicenseExpire. Otherwise both flags are false.
        /// LicenseMessage always carries the raw provider text.
        /// </summary>
        internal static BoldReports.Base.Utils.ReportUtil.BoldLicense GetLicenseValidation(string component)
        {
            var licenseType = LicenseProvider.GetLicenseType(BoldPlatform.DotNet);
            bool isESUser = false;
            bool isLicenseExpire = false;
            string esMessage = string.Empty;
            if (BoldLicenseProvider.IsESUser)
            {
                esMessage = licenseType;
                if (string.IsNullOrEmpty(licenseType))
                {
                    esMessage = "This application was built using an invalid license. Please include the Bold Reporting license to perform full-fledged report designing actions like open, save, and export the report. For more information, refer to this help topic(https://documentation.example/licensing/license-key/).";
                }

                isESUser = true;
            }
            else if (!string.IsNullOrEmpty(licenseType))
            {
                isLicenseExpire = true;
            }
            return new BoldReports.Base.Utils.ReportUtil.BoldLicense() { IsESUser = isESUser, IsLicenseExpire = isLicenseExpire, LicenseMessage = licenseType, ESLicenseMessage = esMessage };
        }
    }
}
