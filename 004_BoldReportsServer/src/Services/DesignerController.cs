/*
 * Web API controller for the report designer and embedded viewer. It forwards requests to
 * ReportDesignerHelper and ReportHelper and supplies the callbacks their interfaces require. The
 * constructor picks an authorization token from the current request and builds an SfReportServer
 * from it. It publishes that server to the CacheHelper singleton and to the static
 * ReportDesignerHelper.ReportingServer, so those shared places hold the server of the most
 * recently constructed controller. Actions first require IsAuthenticatedReportServerRequest or
 * IsRequestValid and otherwise return null or false. Cached designer files go through CacheHelper,
 * which keeps them under the application's Cache folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Net.Http.Headers;
using BoldReports.Web.ReportDesigner;
using BoldReports.Server.Report.Helper;
using System.Net.Http;
using BoldReports.ServerProcessor;
using System.Web.Script.Serialization;
using System.Reflection;

using BoldReports.Web.ReportViewer;
using static BoldReports.Server.Report.ApiHelper.ServerApiHelper;
using BoldReports.Server.Report.Model;
using BoldReports.Server.Report.ApiHelper;
using BoldReports.Server.Report.BlobHelper;
using System.Net.Http.Formatting;
using BoldReports.Server.Report.CompressionHelper;
using BoldReports.Base.Logger;
using BoldReports.Web;
using System.Security.Cryptography;
using System.Globalization;
using BoldReports.Server.Services.Draft;

namespace BoldReports.Server.Services
{
    /// <summary>
    /// Any origin, header and HTTP method may call these actions across sites.
    /// </summary>
    [EnableCors("*", "*", "*")]
    public class DesignerController : ApiController, IReportDesignerController , IReportController,IReportLogger, IReportHelperSettings
    {
        #region Variables

        private SfReportServer _server;

        /// <summary>
        /// Setting Server also hands it to the shared CacheHelper instance, so every assignment
        /// here overwrites the value other requests see there.
        /// </summary>
        internal SfReportServer Server {
            get { return _server; } 
            set
            {
                _server = value;
                CacheHelper.Instance.Server = _server;
            }
        }

        /// <summary>
        /// Captured in the constructor and reused by GetCatelogs for the categories call.
        /// </summary>
        internal string ServerURL { get; set; }
        internal string AuthorizationHeaderValue { get; set; }
        #endregion
        /// <summary>
        /// Tokens are tried in a fixed order: the signed-in user's token, then an X-Server token,
        /// then a service authorization token. The X-Server branch also turns on the static
        /// EnableXServerToken flag. If none is present, Server stays null and the actions that
        /// dereference it fail. Any exception is logged and swallowed rather than failing
        /// construction.
        /// </summary>
        public DesignerController()
        {
            try
            {
                if (ServerApiHelper.IsAuthenticatedReportServerRequest())
                {
                    SfReportServer server = new SfReportServer();
                    // Result blocks on the asynchronous token lookup.
                    server.AuthorizationHeaderValue = ServerApiHelper.GetAuthorizationTokenStringFromUser().Result.ToString();
                    this.Server = server;
                    ServerURL = ServiceUtil.GetServerUriStringFromReportService();
                    server.ReportServerUrl = ServerURL;
                    ReportDesignerHelper.ReportingServer = server;
                }
                else if (ServerApiHelper.HasXServerToken())
                {
                    SfReportServer server = new SfReportServer();
                    ServerApiHelper.EnableXServerToken = true;
                    server.AuthorizationHeaderValue = ServerApiHelper.GetXServerToken();
                    this.Server = server;
                    ServerURL = ServiceUtil.GetServerUriStringFromReportService();
                    server.ReportServerUrl = ServerURL;
                    ReportDesignerHelper.ReportingServer = server;
                }
                else if (ServerApiHelper.HasServiceAuthorizationToken())
                {
                    SfReportServer server = new SfReportServer();
                    server.AuthorizationHeaderValue = ServerApiHelper.GetServiceAuthorizationToken();
                    this.Server = server;
                    ServerURL = ServiceUtil.GetServerUriStringFromReportService();
                    server.ReportServerUrl = ServerURL;
                    ReportDesignerHelper.ReportingServer = server;
                }
                // Null when no token branch ran.
                AuthorizationHeaderValue = Server != null ? Server.AuthorizationHeaderValue : null;
                // When validation succeeds, the credential's user name is the validated token's
                // UserName. With no token, a failed validation or any exception, it falls back to
                // the fixed name UserID. The password is always the same fixed string.
                try
                {
                    if(Server != null)
                    {
                        if(!string.IsNullOrEmpty(Server.AuthorizationHeaderValue))
                        {
                            ApiHelperResponse tokenResponse = ServerApiHelper.GetValidatedUser(Server.AuthorizationHeaderValue);
                            if(tokenResponse.IsSuccess)
                            {
                                ValidatedUser user = tokenResponse.Result as ValidatedUser;
                                // If Result is not a ValidatedUser, user is null, the dereference
                                // throws and the catch below applies the fallback credential.
                                Server.ReportServerCredential = new System.Net.NetworkCredential(user.UserName, "Passwprd");
                            }
                            else
                                Server.ReportServerCredential = new System.Net.NetworkCredential("UserID", "Passwprd");
                        }
                        else
                            Server.ReportServerCredential = new System.Net.NetworkCredential("UserID", "Passwprd");
                    }
                }
                catch
                {
                    if (Server != null)
                        Server.ReportServerCredential = new System.Net.NetworkCredential("UserID", "Passwprd");
                }
            }
            catch (Exception ex)
            {
                LogExtension.LogError("Failed to invoke Designer Controller", ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
        }

        /// <summary>
        /// Method will be called for uploading report in designer.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public void UploadReportAction()
        {
            // Files[0] requires at least one uploaded file; with none the indexer throws. The
            // designer helper receives no JSON for uploads.
            if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
                ReportDesignerHelper.ProcessDesigner(null, this, System.Web.HttpContext.Current.Request.Files[0]);
        }

        /// <summary>
        /// Method will be called for getting images for report in designer.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object GetImage(string key, string image)
        {
            if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
                return ReportDesignerHelper.GetImage(key, image, this);
            return null;
        }

        /// <summary>
        /// Method will be called for all report actions like preview,validation,refresh report,deletion etc.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [CustomCompression]
        public object PostDesignerAction(Dictionary<string, object> jsonResult)
        {
            // Any exception, including a missing designerAction key or a null action value, is
            // logged and turns into a null response.
            try
            {
                if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
                {
                    if (jsonResult != null && jsonResult.Count > 0)
                    {
                        // The indexer throws KeyNotFoundException when designerAction is absent.
                        var actionType = jsonResult["designerAction"];

                        // Converting action type string value to lower case.
                        if (actionType != null)
                        {
                            // This step makes the matching below case-insensitive:
                            // "OpenServerReport" becomes "openserverreport". A null value stays
                            // null, and the Equals call next throws.
                            actionType = actionType.ToString().ToLower();
                        }
                        if (actionType.Equals("openreport") || actionType.Equals("openserverreport") || actionType.Equals("opendraftreport") || actionType.Equals("saveserverreport") || actionType.Equals("autodraftreport") || actionType.Equals("createserverreport") || actionType.Equals("savereport") || actionType.Equals("controlinitialization"))
                        {
                            // The license is validated once and kept in a static field for every
                            // later request. It is fetched only on actions that open, save, create
                            // or initialize.
                            if (ReportDesignerHelper.License == null)
                                ReportDesignerHelper.License = ServiceUtil.GetLicenseValidation("ReportDesigner");
                        }
                        // For server report actions and the draft check, customData arrives as a
                        // JSON string, and its known keys are copied onto Server. Absent keys
                        // leave those Server properties untouched. A null Server throws here,
                        // which ends in a null response.
                        if (actionType.Equals("openserverreport") || actionType.Equals("saveserverreport") || actionType.Equals("createserverreport") || actionType.Equals("checkdraftreport")) {
                            if (jsonResult.ContainsKey("customData"))
                            {
                                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                                Dictionary<string, object> customData = jsSerializer.Deserialize<Dictionary<string, object>>(jsonResult["customData"].ToString());
                                if (customData.ContainsKey("category"))
                                {
                                    // The as cast yields null when the value is not a string, such
                                    // as a number.
                                    Server.Catagory = customData["category"] as string;
                                }
                                if(customData.ContainsKey("categoryId"))
                                {
                                    Server.CategoryId = customData["categoryId"] as string;
                                }
                                if (customData.ContainsKey("isDraft"))
                                {
                                    // bool.TryParse accepts only true or false in any case. A JSON
                                    // true becomes the string True and parses to true, while "1"
                                    // or "yes" leave the value false.
                                    string val = customData["isDraft"].ToString();
                                    bool value = false;
                                    bool.TryParse(val, out value);
                                    Server.IsDraft = value;
                                }
                                if (customData.ContainsKey("reportName"))
                                {
                                    Server.ReportName = customData["reportName"] as string;
                                }
                                if (customData.ContainsKey("description"))
                                {
                                    Server.Description = customData["description"] as string;
                                }
                                if (customData.ContainsKey("version"))
                                {
                                    Server.Version = customData["version"] as string;
                                }
                                if (customData.ContainsKey("isPublic"))
                                {
                                    string val = customData["isPublic"].ToString();
                                    bool value;
                                    bool.TryParse(val, out value);
                                    Server.IsPublicReport = value;
                                }
                                
                            }
                        }
                    }
                    // Reached even when jsonResult is null or empty; only the access check gates
                    // this call.
                    var result = ReportDesignerHelper.ProcessDesigner(jsonResult, this);
                    return result;
                }
            }
            catch (Exception ex)
            {
                LogExtension.LogError("Failed to invoke Designer Action", ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return null;
        }

        /// <summary>
        /// Report viewer post action method
        /// </summary>
        /// <param name="dataArray"></param>
        /// <returns></returns>
        [CustomCompression]
        public object PostReportAction(Dictionary<string, object> dataArray)
        {
            // The reporting server comes from the posted data through ReportHelper. Its
            // authorization header is refreshed from this request, preferring the user's token
            // over a service token, and left unchanged when neither exists. The access check runs
            // only after that update.
            SfReportServer server = ReportHelper.GetReportingServer(dataArray, this) as SfReportServer;
            if (server != null)
            {
                if (ServerApiHelper.IsAuthenticatedReportServerRequest())
                    server.AuthorizationHeaderValue = ServerApiHelper.GetAuthorizationTokenStringFromUser().Result.ToString();
                else if (ServerApiHelper.HasServiceAuthorizationToken())
                    server.AuthorizationHeaderValue = ServerApiHelper.GetServiceAuthorizationToken();
            }
            if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
            {
                return ReportHelper.ProcessReport(dataArray, this);
            }
            return null;
        }

        /// <summary>
        /// Sets the reporting server, culture and credentials for report preview.
        /// </summary>
        /// <param name="reportOption"></param>
        public void OnInitReportOptions(ReportViewerOptions reportOption)
        {
            // Server may be null here when the constructor found no token; then the culture, user
            // profile and credential are left as they were.
            reportOption.ReportModel.ReportingServer = this.Server;
            if(this.Server != null && this.Server != null)
                reportOption.Culture = new System.Globalization.CultureInfo(this.Server.GetCulture());
            reportOption.ReportModel.ReportServerUrl = ServiceUtil.GetServerUriStringFromReportService();
            try
            {
                if(Server != null)
                {
                    if(!string.IsNullOrEmpty(Server.AuthorizationHeaderValue))
                    {
                        ApiHelperResponse tokenResponse = ServerApiHelper.GetValidatedUser(Server.AuthorizationHeaderValue);
                        if(tokenResponse.IsSuccess)
                        {
                            ValidatedUser user = tokenResponse.Result as ValidatedUser;
                            // UserName falls back to Email when null, and the same value becomes
                            // the profile's UserID.
                            reportOption.ReportModel.ReportServerCredential = new System.Net.NetworkCredential(user.UserName ?? user.Email , "Passwprd");
                            if(reportOption.ReportModel.UserProfile == null)
                                reportOption.ReportModel.UserProfile = new UserProfile();
                            reportOption.ReportModel.UserProfile.UserID = user.UserName ?? user.Email;
                            reportOption.ReportModel.UserProfile.Language = reportOption.Culture.Name;
                        }
                        else
                            reportOption.ReportModel.ReportServerCredential = new System.Net.NetworkCredential("UserID", "Passwprd");
                            
                    }
                    else
                        reportOption.ReportModel.ReportServerCredential = new System.Net.NetworkCredential("UserID", "Passwprd");
                }
            }
            catch
            {
                if (Server != null)
                    reportOption.ReportModel.ReportServerCredential = new System.Net.NetworkCredential("UserID", "Passwprd");
            }
        }

        /// <summary>
        /// Actions while report as returned from report preview.
        /// </summary> 
        /// <param name="reportOption"></param>
        public void OnReportLoaded(ReportViewerOptions reportOption)
        {
            
        }
        public object GetResource(string key,string resourcetype, bool isPrint)
        {
            // Returns Image and resource that are used
            // Images and resources are present as key and values in Dictionary format
            return ReportHelper.GetResource(key, resourcetype, isPrint);
        }
        /// <summary>
        /// The detail string joins the parts as code-detail (class.method): errorCode E1,
        /// errorDetail x, class C and method M give "E1-x (C.M)". GetCurrentMethod names this
        /// LogError method, not the caller.
        /// </summary>
        public void LogError(string errorCode, string message, Exception exception, string errorDetail, string methodName, string className)
        {
            LogExtension.LogError(message, exception, System.Reflection.MethodBase.GetCurrentMethod(), errorCode + "-" + errorDetail + " (" + className + "." + methodName + ")", ServiceUtil.GetServerUriStringFromReportService());
        }
        public void LogError(string message, Exception exception, System.Reflection.MethodBase methodType, Web.ErrorType errorType)
        {
            // Only ErrorType.Error is logged as an error with its exception; every other type is
            // logged as information and the exception is dropped.
            if(errorType == Web.ErrorType.Error)
                LogExtension.LogError(message, exception, methodType, "", ServiceUtil.GetServerUriStringFromReportService());
            else
                LogExtension.LogInfo(message, methodType, "", ServiceUtil.GetServerUriStringFromReportService());
        }
        #region Interface Implementation
        /// <summary>
        /// Gives the designer and viewer helpers this request's report server, in place of the one the last request set.
        /// </summary>
        /// <param name="helperSettings">The settings to fill.</param>
        public void InitializeSettings(ReportHelperSettings helperSettings)
        {
            // Null when the constructor found no token.
            helperSettings.ReportingServer = this.Server;
        }

        ///<summary>
        ///Process the Save action of Images.
        ///<summary>
        ///<param name="key">Cache id(Unique Id) of item</param>
        ///<param name="itemId">Unique Id of item</param>
        ///<param name="itemData">Data object of item</param>
        public bool SetData(string key, string itemId, ItemInfo itemData, out string errMsg)
        {
            // CacheHelper writes either the raw bytes or the posted file to Cache\key\itemId under
            // the application root. It uses the posted file's own name when itemId is empty and
            // rejects paths that leave that folder. Failures come back through errMsg and a false
            // result instead of an exception. When neither Data nor PostedFile is set, nothing is
            // written and the result is still true.
            return CacheHelper.Instance.SetData(key, itemId, itemData, out errMsg);
        }

        ///<summary>
        ///Process the Gettting  of Images.
        ///<summary>
        ///<param name="key">Cache id(Unique Id) of item</param>
        ///<param name="itemId">Unique Id of item</param>
        public ResourceInfo GetData(string key, string itemId)
        {
            // A read failure is logged and returned in ResourceInfo.ErrorMessage, with Data left
            // unset.
            return CacheHelper.Instance.GetData(key, itemId);
        }

        /// <summary>
        /// New Addtional Action for report designer in Application when you proceed with open new report for defult option
        /// </summary>
        [HttpPost]
        public bool DeleteTempData(string cacheId)
        {
            // CacheHelper deletes Cache\cacheId recursively and returns true when the folder is
            // already gone. It refuses any id that resolves outside the Cache folder, including an
            // empty id, which points at the Cache folder itself. Failures are logged and give
            // false.
            if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
                return CacheHelper.Instance.DeleteTempData(cacheId);
            return false;
        }

        /// <summary>
        /// Delete the draft report for current draft Id.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public bool DeleteDraftReport()
        {
            // Requires a Server built in the constructor as well as a passing access check.
            if (this.Server == null || !(ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid()))
                return false;
            // -1 stays as the user id when the token does not validate, and is passed on to
            // DraftHelper as is.
            string userId = "-1";
            string reportId = DraftHelper.GetReportId();
            //Retrieve the user id from the validated token
            ApiHelperResponse tokenKeyResponse = ServerApiHelper.GetValidatedUser(this.Server.GetAuthorizationHeaderValue());
            if (tokenKeyResponse.IsSuccess)
            {
                ValidatedUser usr = tokenKeyResponse.Result as ValidatedUser;
                userId = usr.UserId;
            }
            //Retrieve the Blob settings based applied in the portal
            AzureBlobResponse response = AzureBlobHelper.GetAzureBlobSettings(this.Server.GetAuthorizationHeaderValue(), this.Server.GetReportServerUrl());
            return DraftHelper.DeleteDraftReport(response, userId, reportId);
        }

        /// <summary>
        /// Method is to dispose the cached objects.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public bool DisposeObjects()
        {
            // CacheHelper passes -2 as disposeDays, so each subfolder of Cache is removed when it
            // is empty or when every file in it was last accessed more than two days ago. For
            // example, a folder with one file read an hour ago is kept.
            if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
                return CacheHelper.Instance.DisposeObjects();
            return false;
        }
            #region other actions
        /// <summary>
        /// The catalog path wraps the category in slashes, so category Sales asks for /Sales/. A
        /// missing category key or a null Server throws here, since nothing in this method catches.
        /// </summary>
        [HttpPost]
        public object GetReportCatelog(Dictionary<string, object> json)
        {
            if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
            {
                //Method to get all folders and reports from Category folder in Applications
                List<CatalogItem> catalog = this.Server.GetItems("/" + json["category"].ToString() + "/", ItemTypeEnum.All);
                List<ReportCatelog> catalogs = new List<ReportCatelog>();
                // Each catalog item becomes a ReportCatelog holding the category, the item type as
                // text and the item name.
                for (int i = 0; i < catalog.Count; i++)
                {
                    catalogs.Add(new ReportCatelog
                    {
                        Category = json["category"].ToString(),
                        ItemType = catalog[i].Type.ToString(),
                        Name = catalog[i].Name
                    });
                }
            return catalogs;
            }
            return null;
        }

        //Method to get all categories from Application
        [HttpPost]
        public object GetCatelogs(Dictionary<string, object> json)
        {
            if (ServerApiHelper.IsAuthenticatedReportServerRequest() || ServerApiHelper.IsRequestValid())
            {
                // Uses the header and URL stored by the constructor. A failed call or failed
                // access check returns null, and only each category's name is copied out.
                ApiHelperResponse categories = ServerApiHelper.GetCategories(AuthorizationHeaderValue, ServerURL);
                if (categories.IsSuccess)
                {
                    List<ItemDetail> items = categories.Result as List<ItemDetail>;
                    List<Category> objCategories = new List<Category>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        objCategories.Add(new Category
                        {
                            Name = items[i].Name
                        });
                    }
                    return objCategories;
                }
            }
            return null;
        }
        #endregion

        #endregion
    }
}
