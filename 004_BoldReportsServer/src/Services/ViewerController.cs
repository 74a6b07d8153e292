/*
 * Web API controller for the report viewer. Each posted viewer action refreshes the reporting
 * server's authorization from the current request and, once the access check passes, is handed to
 * ReportHelper.ProcessReport. The class also supplies the OnInitReportOptions, GetResource and
 * LogError members of the IReportController and IReportLogger interfaces. OnInitReportOptions
 * builds a fresh SfReportServer on each call from the request's token, points it at the report
 * server URL, and fills in the credential, user profile and culture.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Net.Http.Headers;
using BoldReports.Web.ReportViewer;
using BoldReports.Server.Report.Helper;
using System.Net.Http.Formatting;
using System.Security.Cryptography;
using BoldReports.Web;
using System.Globalization;
using BoldReports.Base.Configuration;
using BoldReports.Server.Report.CompressionHelper;
using BoldReports.Base.Logger;
using BoldReports.ServerProcessor;
using BoldReports.Server.Report.ApiHelper;
using BoldReports.Server.Report.Model;

namespace BoldReports.Server.Services
{
    /// <summary>
    /// Cross-site calls are allowed from any origin, with any header and method.
    /// </summary>
    [EnableCors("*", "*", "*")]
    public class ViewerController : ApiController, IReportController, IReportLogger
    {


        #region Report Viewer Action

        [CustomCompression]
        public object PostReportAction(Dictionary<string, object> dataArray)
        {
            // Tokens are tried in order: the signed-in user's token, then an X-Server token, which
            // also sets the static EnableXServerToken flag, then a service token. With none, the
            // server keeps its existing header. Returns null when the access check fails.
            SfReportServer server = ReportHelper.GetReportingServer(dataArray, this) as SfReportServer;
            if (server != null)
            {
                if (ServerApiHelper.IsAuthenticatedReportServerRequest())
                    server.AuthorizationHeaderValue = ServerApiHelper.GetAuthorizationTokenStringFromUser().Result.ToString();
                else if (ServerApiHelper.HasXServerToken())
                {
                    ServerApiHelper.EnableXServerToken = true;
                    server.AuthorizationHeaderValue = ServerApiHelper.GetXServerToken();
                }
                else if (ServerApiHelper.HasServiceAuthorizationToken())
                    server.AuthorizationHeaderValue = ServerApiHelper.GetServiceAuthorizationToken();
            }
            if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
            {
                return ReportHelper.ProcessReport(dataArray, this);
            }
            return null;
        }

        public void OnInitReportOptions(ReportViewerOptions reportOption)
        {
            // A new server is made per call, and only the user and service tokens are consulted
            // here, not the X-Server token.
            SfReportServer server = new SfReportServer();
            if (ServerApiHelper.IsAuthenticatedReportServerRequest())
                server.AuthorizationHeaderValue = ServerApiHelper.GetAuthorizationTokenStringFromUser().Result.ToString();
            else if (ServerApiHelper.HasServiceAuthorizationToken())
            {
                string tokenstr = ServerApiHelper.GetServiceAuthorizationToken();
                server.AuthorizationHeaderValue = tokenstr;
            }
            // Only a passing request gets the server, Remote processing and a default credential
            // attached. ReportServerUrl is filled from the service URL only when the caller left
            // it empty.
            if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
            {
                if (string.IsNullOrEmpty(reportOption.ReportModel.ReportServerUrl))
                    reportOption.ReportModel.ReportServerUrl = ServiceUtil.GetServerUriStringFromReportService();
                
                server.ReportServerUrl = reportOption.ReportModel.ReportServerUrl;
                reportOption.ReportModel.ReportServerCredential = new System.Net.NetworkCredential("user", "password");
                reportOption.ReportModel.ProcessingMode = ProcessingMode.Remote;
                reportOption.ReportModel.ReportingServer = server;
            }
            // The credential set above is then replaced. On success it uses the validated user's
            // UserName, or Email when that is null. On a failed validation, a missing token or any
            // exception, it uses the fixed name UserID.
            try
            {
                if(server != null && !string.IsNullOrEmpty(server.AuthorizationHeaderValue))
                {
                    ApiHelperResponse tokenResponse = ServerApiHelper.GetValidatedUser(server.AuthorizationHeaderValue);
                    if(tokenResponse.IsSuccess)
                    {
                        ValidatedUser user = tokenResponse.Result as ValidatedUser;
                        reportOption.ReportModel.ReportServerCredential = new System.Net.NetworkCredential(user.UserName ?? user.Email , "Passwprd");
                        if(reportOption.ReportModel.UserProfile == null)
                            reportOption.ReportModel.UserProfile = new UserProfile();
                        reportOption.ReportModel.UserProfile.UserID = user.UserName ?? user.Email;
                        // en-US is used when no culture has been set yet; the culture assigned at
                        // the end of this method is not seen here.
                        reportOption.ReportModel.UserProfile.Language = reportOption.Culture == null ?"en-US" : reportOption.Culture.Name;
                    }
                    else
                        reportOption.ReportModel.ReportServerCredential = new System.Net.NetworkCredential("UserID", "Passwprd");

                }
                else
                    reportOption.ReportModel.ReportServerCredential = new System.Net.NetworkCredential("UserID", "Passwprd");
            }
            catch
            {
                if(server != null)
                    reportOption.ReportModel.ReportServerCredential = new System.Net.NetworkCredential("UserID", "Passwprd");
            }
            // Runs after the try block on every call, so the culture is replaced from the new
            // server's GetCulture even when the access check failed.
            reportOption.Culture = new CultureInfo(server.GetCulture());
        }

        public void OnReportLoaded(ReportViewerOptions reportOption)
        {
        }

        public object GetResource(string key,string resourcetype, bool isPrint)
        {
            return ReportHelper.GetResource(key, resourcetype, isPrint);
        }
        
        /// <summary>
        /// Builds the detail as errorCode-errorDetail (className.methodName) and logs it against
        /// this method.
        /// </summary>
        public void LogError(string errorCode,string message, Exception exception, string errorDetail, string methodName, string className)
        {
            LogExtension.LogError(message, exception, System.Reflection.MethodBase.GetCurrentMethod(), errorCode + "-" + errorDetail + " (" + className + "." + methodName + ")", ServiceUtil.GetServerUriStringFromReportService());
        }


        public void LogError(string message, Exception exception, System.Reflection.MethodBase methodType, Web.ErrorType errorType)
        {
            // Non-error types go to the info log without the exception.
            if(errorType == Web.ErrorType.Error)
                LogExtension.LogError(message, exception, methodType, "", ServiceUtil.GetServerUriStringFromReportService());
            else
                LogExtension.LogInfo(message, methodType, "", ServiceUtil.GetServerUriStringFromReportService());
        }
        #endregion
    }
}
