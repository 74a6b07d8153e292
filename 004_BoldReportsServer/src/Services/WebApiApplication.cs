/*
 * Configures the report service when the application starts. It sets the allowed TLS versions,
 * points logging at the configured log4net file, and registers the license read from
 * BoldLicense.txt in the system configuration folder. It then enables CORS, maps the default API
 * route and installs default report settings. Those settings include map shape data loaded from
 * disk and one SSAS data extension entry.
 */
using BoldReports.Base.Logger;
using BoldReports.Web;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web.Http;

namespace BoldReports.Server.Services
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // The AppDataPath logging property is set before the log4net configuration is
            // registered, so it is already in place when that configuration loads.
            GlobalContext.Properties["AppDataPath"] = ServiceUtil.GetAppDataFolderPath();
            BoldReports.Base.Logger.LogExtension.RegisterLog4NetConfig(ServiceUtil.GetLogNetPath());
            // If the license file or configuration path is missing, ReadAllText throws and startup
            // stops at this point.
            string text = File.ReadAllText(ServiceUtil.GetAppConfigPath() + "\\" + "BoldLicense.txt", System.Text.Encoding.UTF8);
            Bold.Licensing.BoldLicenseProvider.RegisterLicense(text);
            System.Web.Http.CorsHttpConfigurationExtensions.EnableCors(GlobalConfiguration.Configuration);
            System.Web.Http.HttpRouteCollectionExtensions.MapHttpRoute(GlobalConfiguration.Configuration.Routes, "DefaultApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
            ReportConfig.DefaultSettings = new ReportSettings() { MapSetting = GetMapSettings(), Extensions = new List<BoldReports.Web.Extension>() { new BoldReports.Web.Extension() { Name = "SSAS", ClassType = "BoldReports.DataExtensions.SSAS.SSASDataExtension", AssemblyName = "BoldReports.DataExtensions.SSAS" } } };
        }

        /// <summary>
        /// ShapePath defaults to "\ShapeData\" under the base directory, and the shape list is read
        /// as JSON from mapshapes.txt inside it. If reading or parsing fails, the error is logged
        /// and null is returned, so the default settings carry no map setting.
        /// </summary>
        private MapSetting GetMapSettings()
        {
            string mapShapePath = !string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["ShapePath"]) ? System.Configuration.ConfigurationManager.AppSettings["ShapePath"] : "\\ShapeData\\";
            try
            {
                return new MapSetting()
                {
                    ShapePath = AppDomain.CurrentDomain.BaseDirectory + mapShapePath,
                    MapShapes = JsonConvert.DeserializeObject<List<MapShape>>(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + mapShapePath + "\\mapshapes.txt"))
                };
            }
            catch (Exception ex)
            {
                LogExtension.LogError("Failed to Load Map Settings", ex, MethodBase.GetCurrentMethod(), "", null);
            }
            return null;
        }
    }
}
