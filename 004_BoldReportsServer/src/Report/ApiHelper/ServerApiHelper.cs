/*
 * Acts as the client for a report server's web API. Each call builds a request model, hands it to
 * InvokeServerApiRequest, and then reshapes the returned ApiHelperResponse by deserializing its
 * JSON body into a typed result. InvokeServerApiRequest resolves the server address, lets
 * UpdateHttpClient pick the authentication header, serializes the payload through GetHttpContent,
 * and sends it synchronously; UpdateApiHelperResponse then copies the status and body. The header
 * choice depends on two per-thread flags and, when AddXToken is set, on the lazily loaded
 * TokenCryptography keys. Other helpers read tokens and the user's identity from the current
 * ASP.NET request, so they need an active HttpContext.
 */
using BoldReports.Base.Logger;
using BoldReports.Server.Report.CustomSecurity;
using BoldReports.Server.Report.Model;
using BoldReports.Server.Services;
using BoldReports.Server.Report.Security;
using Newtonsoft.Json;
using System.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Configuration;
using Syncfusion.Server.Base.Encryption;
using System.Net.Http;
using System.Web.Http;

namespace BoldReports.Server.Report.ApiHelper
{
    /// <summary>
    /// Server API authentication helper class
    /// </summary>
    public class ServerApiHelper
    {
        /// <summary>
        /// Loaded on the first successful access of TokenCryptography and then shared by every
        /// thread. It stays null while the key file is missing or unreadable, so each later access
        /// tries to load it again.
        /// </summary>
        private static TokenCryptography _tokenCryptography;
        /// <summary>
        /// Each thread has its own copy. When true, UpdateHttpClient sends a freshly encrypted
        /// server token in X-Server-Token instead of the caller's token.
        /// </summary>
        [ThreadStatic]
        internal static bool AddXToken = false;
        /// <summary>
        /// Also per thread, and checked after AddXToken. When this is true and AddXToken is false,
        /// the caller's token goes out in X-Server-Token instead of Authorization.
        /// </summary>
        [ThreadStatic]
        internal static bool EnableXServerToken = false;

        #region Properties

        /// <summary>
        /// To Get Token cryptography service class instance 
        /// </summary>
        public static TokenCryptography TokenCryptography
        {
            get
            {
                // Loading is tried only while no instance exists. A failed attempt leaves the
                // field null, so callers such as GetServerToken get null from this property.
                if (_tokenCryptography == null)
                {
                    try
                    {
                        // The configured folder is joined to the application base directory by
                        // plain concatenation, so the setting must end with a separator. For
                        // example, base C:\app\ plus Keys\ gives C:\app\Keys\PrivateKeys.dat.
                        var privateKeyDirPath = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["PrivateKeysPath"]);
                        var tokenCryptFile = privateKeyDirPath + "PrivateKeys.dat";
                        // A missing key file is not treated as an error: nothing is logged and the
                        // property returns null.
                        if (File.Exists(tokenCryptFile))
                        {
                            var machineKey = (MachineKeySection)ConfigurationManager.GetSection("system.web/machineKey");
                            var strPassword = machineKey.DecryptionKey; // Same password should be used while encrypting & decrypting.
                            // Only the first line of the file is used. It holds the protected key
                            // XML, which is unprotected with the machine decryption key and then
                            // deserialized into a key and an initialization vector.
                            var privateKeyXmlData = File.ReadAllLines(tokenCryptFile);
                            var unProtectedPrivateKeyXml = ProtectPrivateKeyXmlHelper.UnProtectPrivateKey(strPassword, privateKeyXmlData[0]);
                            var cryptoServiceKey = EncryptionXmlSerializerHelper.DeSerializeXmlToObject<Syncfusion.Server.Base.Encryption.Model.CryptoServiceKeys>(unProtectedPrivateKeyXml);

                            // The key and initialization vector read from the file are what
                            // DoEncryption uses later in GetServerToken.
                            _tokenCryptography = new TokenCryptography(cryptoServiceKey.TokenCryptoServiceKeys.KeyBytes, cryptoServiceKey.TokenCryptoServiceKeys.InitVectorBytes);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading, unprotecting or deserializing is logged and
                        // swallowed, which leaves the property null.
                        LogExtension.LogError("Failed to Load TokenCryptography instance", ex, MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
                    }
                }

                return _tokenCryptography;
            }
        }

        #endregion Properties

        #region Public methods
        /// <summary>
        /// Get authentication token string using username and password credentails for a server 
        /// </summary>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="userName">User name for authentication</param>
        /// <param name="password">Password for authentication</param>
        /// <returns>string of an authentication token</returns>
        public static ApiHelperResponse GetAuthorizationTokenString(string serverUrl, string userName, string password)
        {
            // Builds an Authorization header value from the token object: token_type "bearer" and
            // access_token "abc" give "bearer abc". On failure the response passes through
            // unchanged.
            ApiHelperResponse response = GetAuthorizationToken(serverUrl, userName, password);
            if (response.IsSuccess)
            {
                response.Result = (response.Result as Token).token_type + " " + (response.Result as Token).access_token;
            }
            return response;
        }
        /// <summary>
        /// Get authentication token for a server 
        /// </summary>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="userName">User name for authentication</param>
        /// <param name="password">Password for authentication</param>
        /// <returns>The authentication token</returns>
        public static ApiHelperResponse GetAuthorizationToken(string serverUrl, string userName, string password)
        {
            // Sends a password grant as form content. Because the data is FormUrlEncodedContent,
            // InvokeServerApiRequest posts it unchanged on its outer client and attaches no
            // authentication header.
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
              {
                new KeyValuePair<string, string>("grant_type", "password"),
                new KeyValuePair<string, string>("username", userName),
                new KeyValuePair<string, string>("password", password)
              });
            ApiHelperResponse response = InvokeServerApiRequest(null, serverUrl, "Token", content, RequestTypes.Post);
            if (response.IsSuccess)
            {
                // On success the raw JSON body is replaced by a Token object. On failure, Message
                // holds the server's error text.
                Token token = JsonConvert.DeserializeObject<Token>(response.Result as string);
                response.Result = token;
            }
            return response;
        }
        #endregion Public methods

        #region Internal Methods

        /// <summary>
        /// Checks only that the token is present, looking in headers, then form fields, then the
        /// query string. It needs an active request, because HttpContext.Current is dereferenced
        /// without a null check.
        /// </summary>
        internal static bool HasServiceAuthorizationToken()
        {
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["serviceAuthorizationToken"]) ||
                !string.IsNullOrEmpty(HttpContext.Current.Request.Form["serviceAuthorizationToken"]) ||
                !string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["serviceAuthorizationToken"]))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Unlike the service token, the X-Server-Token is accepted only from headers and form
        /// fields, not from the query string.
        /// </summary>
        internal static bool HasXServerToken()
        {
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["X-Server-Token"]) ||
                !string.IsNullOrEmpty(HttpContext.Current.Request.Form["X-Server-Token"]))
                return true;
            else
                return false;
        }
        internal static string GetXServerToken()
        {
            // A header value wins over a form field. An absent token yields an empty string, never
            // null.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["X-Server-Token"]))
                return HttpContext.Current.Request.Headers["X-Server-Token"].ToString();
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.Form["X-Server-Token"]))
                return (HttpContext.Current.Request.Form["X-Server-Token"]).ToString();

            return string.Empty;
        }
        internal static string GetServiceAuthorizationToken()
        {
            // Searches in the same order as HasServiceAuthorizationToken, so whenever that method
            // returns true this one returns a non-empty value.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["serviceAuthorizationToken"]))
                return HttpContext.Current.Request.Headers["serviceAuthorizationToken"].ToString();
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.Form["serviceAuthorizationToken"]))
                return HttpContext.Current.Request.Form["serviceAuthorizationToken"].ToString();
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["serviceAuthorizationToken"]))
                return HttpContext.Current.Request.QueryString["serviceAuthorizationToken"].ToString();

            return string.Empty;
        }

        internal static bool IsRequestValid()
        {
            // Validity here means only that a service authorization token is present somewhere in
            // the request; its content is not checked.
            return HasServiceAuthorizationToken();
        }

        internal static bool IsAuthenticatedReportServerRequest()
        {
            // Returns false instead of throwing when there is no current request.
            if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.User.Identity.IsAuthenticated)
                return true;
            else
                return false;
        }

        public static string GetIdentityUserName()
        {
            // Gives null for anonymous or missing requests. GetAuthorizationTokenFromUser sends
            // this value as the UserId, so it may send null.
            if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.User.Identity.IsAuthenticated)
            {
                return HttpContext.Current.User.Identity.Name;
            }
            else
                return null;
        }

        internal static ApiHelperResponse GetAuthorizationTokenStringFromUser()
        {
            // Uses the same "type token" formatting as GetAuthorizationTokenString, but the token
            // is issued for the signed-in user of the current request instead of for a username
            // and password.
            ApiHelperResponse response = GetAuthorizationTokenFromUser();
            if (response.IsSuccess)
            {
                response.Result = (response.Result as Token).token_type + " " + (response.Result as Token).access_token;
            }
            return response;
        }

        internal static string GetServerToken()
        {
            // Builds a small JSON text holding a UTC timestamp in invariant MM/dd/yyyy HH:mm:ss
            // form and both machine keys, then encrypts it. Calls made in different seconds
            // therefore give different tokens. It relies on TokenCryptography having loaded; when
            // that property is null, the call throws.
            var machineKey = (MachineKeySection)ConfigurationManager.GetSection("system.web/machineKey");
            var tokenSinature = TokenCryptography.DoEncryption("{\"timeStamp\":\"" + DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "\",\"validationKey\":\"" + machineKey.ValidationKey + "\",\"decryptionKey\":\"" + machineKey.DecryptionKey + "\"}");
            return tokenSinature;
        }

        internal static ApiHelperResponse GetAuthorizationTokenFromUser()
        {
            try
            {
                // The server address comes from the report service context, not from a URL
                // supplied by the caller.
                string serverUrl = ServiceUtil.GetServerUriStringFromReportService();
                var machineKey = (MachineKeySection)ConfigurationManager.GetSection("system.web/machineKey");
                // Requests a key for the current identity and sends both machine keys with it.
                // ExpiresIn is sent as the text 90.
                UserToken tokenInfo = new UserToken
                {
                    UserId = GetIdentityUserName(),
                    DecryptionKey = machineKey.DecryptionKey,
                    ValidationKey = machineKey.ValidationKey,
                    ExpiresIn = "90",
                };

                ApiHelperResponse response = InvokeServerApiRequest(null, serverUrl, "get-user-key", tokenInfo, RequestTypes.Post);
                if (response.IsSuccess)
                {
                    // The reply nests the token: ApiServiceResponse.Token is itself a JSON string,
                    // so it is deserialized a second time into a Token.
                    ApiServiceResponse apiResponse = JsonConvert.DeserializeObject<ApiServiceResponse>(response.Result as string);
                    response.Result = JsonConvert.DeserializeObject<Token>(apiResponse.Token);
                }
                return response;
            }
            catch (Exception ex)
            {
                // Any exception, including a JSON error, is logged, and the caller receives a new
                // response instead of the partly filled one.
                LogExtension.LogError("Failed the autherization token from user", ex, MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return new ApiHelperResponse();
        }

        internal static ApiHelperResponse GetValidatedUser(string token)
        {
            try
            {
                var serverURL = ServiceUtil.GetServerUriStringFromReportService();
                var machineKey = (MachineKeySection)ConfigurationManager.GetSection("system.web/machineKey");
                // Trimming removes spaces around the value, so the first space found below is the
                // one between the scheme and the token.
                token = token != null ? token.Trim() : token;
                // Token keeps everything after the first space. In "bearer abc" the space is at
                // index 6, so Substring(7, 10 - 6 - 1) gives "abc". With no space, IndexOf returns
                // -1 and the whole token is kept. A null token throws here, is logged, and
                // produces a new response.
                ValidateToken tokenInfo = new ValidateToken
                {
                    Token = token.Substring(token.IndexOf(' ') + 1, token.Length - token.IndexOf(' ') - 1),
                    DecryptionKey = machineKey.DecryptionKey,
                    ValidationKey = machineKey.ValidationKey,
                };

                ApiHelperResponse response = InvokeServerApiRequest(null, serverURL, "decrypt-token", tokenInfo, RequestTypes.Post);
                if (response.IsSuccess)
                {
                    ValidatedUser result = JsonConvert.DeserializeObject<ValidatedUser>(response.Result as string);
                    // The server can answer with HTTP success but Status "false". That case
                    // becomes a failed response whose Result is still the raw JSON string.
                    if (result.Status == "false")
                        response.IsSuccess = false;
                    else
                        response.Result = result;
                }
                return response;
            }
            catch (Exception ex)
            {
                LogExtension.LogError("Failed to validate user token", ex, MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return new ApiHelperResponse();
        }

        internal static ApiHelperResponse GetCategories(string authenticationToken, string serverUrl)
        {
            ItemRequest inputItem = new ItemRequest();
            inputItem.ItemType = ItemType.Category;

            // Requests categories together with their permissions. When ResponseContent is null,
            // the response stays successful and Result is the raw JSON string rather than a list.
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "categories/with-permissions/get", inputItem, RequestTypes.Post);
            if (response.IsSuccess)
            {
                ItemResponse itemResponse = JsonConvert.DeserializeObject<ItemResponse>(response.Result as string);
                if (itemResponse.ResponseContent != null)
                    response.Result = JsonConvert.DeserializeObject<List<ItemDetail>>(itemResponse.ResponseContent.ToString());
            }

            return response;
        }

        /// <summary>
        /// Downloads a report addressed by its id. The out flags stay false unless the request
        /// succeeds; on success Result becomes the report's FileContent.
        /// </summary>
        internal static ApiHelperResponse GetReport(string authenticationToken, string serverUrl, Guid reportId, string version, out bool isPublic, out bool isFavorite)
        {
            isPublic = false;
            isFavorite = false;
            ItemRequest inputItem = new ItemRequest { ItemType = ItemType.Report };
            // A null or empty version leaves VersionId unset in the request.
            if (!string.IsNullOrEmpty(version))
            {
                inputItem.VersionId = version;
            }
            inputItem.ItemId = reportId;

            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "reports/download", inputItem, RequestTypes.Post);
            if (response.IsSuccess)
            {
                ItemResponse itemResponse = JsonConvert.DeserializeObject<ItemResponse>(response.Result as string);
                // The visibility and favorite flags are read from the same reply that carries the
                // file content.
                isPublic = itemResponse.IsPublic;
                isFavorite = itemResponse.IsFavorite;
                response.Result = itemResponse.FileContent;
                return response;
            }
            return response;
        }

        /// <summary>
        /// Works like the id overload; only the way the report is named in the request differs.
        /// </summary>
        internal static ApiHelperResponse GetReport(string authenticationToken, string serverUrl, string reportName, string catagoryName, string version, out bool isPublic, out bool isFavorite)
        {
            isPublic = false;
            isFavorite = false;
            ItemRequest inputItem = new ItemRequest { ItemType = ItemType.Report };
            if (!string.IsNullOrEmpty(version))
            {
                inputItem.VersionId = version;
            }
            // Category "Sales" and report "Summary" give the path "/Sales/Summary".
            inputItem.ServerPath = "/" + catagoryName + "/" + reportName;

            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "reports/download", inputItem, RequestTypes.Post);
            if (response.IsSuccess)
            {
                ItemResponse itemResponse = JsonConvert.DeserializeObject<ItemResponse>(response.Result as string);
                isPublic = itemResponse.IsPublic;
                isFavorite = itemResponse.IsFavorite;
                response.Result = itemResponse.FileContent;
                return response;
            }

            return response;
        }

        /// <summary>
        /// Resolves the shared data sources a report refers to. The references list is enumerated
        /// directly, so it must not be null.
        /// </summary>
        internal static ApiHelperResponse GetSharedDataSources(string authenticationToken, string serverUrl, List<string> references)
        {
            ItemRequest inputItem = new ItemRequest();
            inputItem.ItemType = ItemType.Datasource;
            inputItem.ReportReferences = new List<string>();
            foreach (string reference in references)
            {
                string referenceItem = reference;
                // A reference may be a path, and only its last segment is kept, so
                // "/Shared/Orders" becomes "Orders". Null entries skip this step.
                if (referenceItem != null && referenceItem.Contains("/"))
                {
                    string[] segments = referenceItem.Split('/');
                    referenceItem = segments.Last();
                }
                Guid guidResult;
                // A reference that parses as a GUID is rewritten in the standard lowercase
                // hyphenated form, so braced or uppercase input matches plain input. Anything
                // else, including null, is passed on as it is.
                if (Guid.TryParse(referenceItem, out guidResult))
                {
                    inputItem.ReportReferences.Add(guidResult.ToString());
                }
                else
                {
                    inputItem.ReportReferences.Add(referenceItem);
                }
            }

            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "/reports/data-sources/download", inputItem, RequestTypes.Post);
            if (response.IsSuccess)
            {
                // On success the JSON array body is deserialized into a list of ItemResponse.
                response.Result = JsonConvert.DeserializeObject<List<ItemResponse>>(response.Result as string);
            }

            return response;
        }

        /// <summary>
        /// Works like GetSharedDataSources but uses ItemType.Dataset and a different endpoint;
        /// references are normalized the same way.
        /// </summary>
        internal static ApiHelperResponse GetSharedDataSets(string authenticationToken, string serverUrl, List<string> references)
        {
            ItemRequest inputItem = new ItemRequest();
            inputItem.ItemType = ItemType.Dataset;
            inputItem.ReportReferences = new List<string>();
            foreach (string reference in references)
            {
                string referenceItem = reference;
                if (referenceItem != null && referenceItem.Contains("/"))
                {
                    string[] segments = referenceItem.Split('/');
                    referenceItem = segments.Last();
                }
                Guid guidResult;
                if (Guid.TryParse(referenceItem, out guidResult))
                {
                    inputItem.ReportReferences.Add(guidResult.ToString());
                }
                else
                {
                    inputItem.ReportReferences.Add(referenceItem);
                }
            }

            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "/reports/datasets/get", inputItem, RequestTypes.Post);
            if (response.IsSuccess)
            {
                response.Result = JsonConvert.DeserializeObject<List<ItemResponse>>(response.Result as string);
            }

            return response;
        }

        /// <summary>
        /// Fetches a file by name alone. On success Result holds the FileContent from the
        /// ItemResponse; otherwise the error response is returned.
        /// </summary>
        internal static ApiHelperResponse GetFileContent(string authenticationToken, string serverUrl, string fileName)
        {
            ItemRequest inputItem = new ItemRequest();
            inputItem.ItemType = ItemType.File;
            inputItem.Name = fileName;
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "reports/file/get", inputItem, RequestTypes.Post);
            if (response.IsSuccess)
            {
                ItemResponse itemResponse = JsonConvert.DeserializeObject<ItemResponse>(response.Result as string);
                response.Result = itemResponse.FileContent;
            }

            return response;
        }

        /// <summary>
        /// The only instance method in the class, so it needs a ServerApiHelper object. On success
        /// with content, Result becomes an EntityData of ItemDetail; otherwise the raw JSON string
        /// stays.
        /// </summary>
        internal ApiHelperResponse GetFavoriteItems(string authenticationToken, string serverUrl)
        {
            ItemRequest itemRequest = new ItemRequest();
            itemRequest.ItemType = ItemType.Report;

            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "favorites/get", itemRequest, RequestTypes.Post);
            if (response.IsSuccess)
            {
                ApiResponse result = new ApiResponse();

                using (MemoryStream memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(response.Result as string)))
                {
                    ItemResponse itemResponse = JsonConvert.DeserializeObject<ItemResponse>(response.Result as string);
                    if (itemResponse.ResponseContent != null)
                    {
                        EntityData<ItemDetail> categories = JsonConvert.DeserializeObject<EntityData<ItemDetail>>(itemResponse.ResponseContent.ToString());
                        response.Result = categories;
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Sets or clears the favorite flag of a report named by its category path. The response is
        /// returned without parsing its body.
        /// </summary>
        internal static ApiHelperResponse EditFavoriteItem(string authenticationToken, string serverUrl, string reportName, string catagory, bool isFavorite)
        {
            ItemRequest itemRequest = new ItemRequest
            {
                FavoriteValue = isFavorite,
                ItemType = ItemType.Report,
                ServerPath = "/" + catagory + "/" + reportName
            };
            return InvokeServerApiRequest(authenticationToken, serverUrl, "favorites/edit", itemRequest, RequestTypes.Post);
        }


        /// <summary>
        /// Sent with no authentication token and an empty request model. On success Result becomes
        /// the SSOSettingsResponse part of the reply.
        /// </summary>
        internal static ApiHelperResponse GetSSOSettings(string serverUrl)
        {
            ItemRequest inputItem = new ItemRequest();

            ApiHelperResponse response = InvokeServerApiRequest(null, serverUrl, "sso-settings/get", inputItem, RequestTypes.Post);
            if (response.IsSuccess)
            {
                ItemResponse itemResponse = JsonConvert.DeserializeObject<ItemResponse>(response.Result as string);
                response.Result = itemResponse.SSOSettingsResponse;
            }

            return response;
        }

        #endregion Internal methods

        #region public API methods

        /// <summary>
        /// Create a new category
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="catagoryName">Category name</param>
        /// <param name="description">Category description</param>
        /// <returns>Success status of create category with category detail</returns>
        public static ApiHelperResponse CreateCategory(string authenticationToken, string serverUrl, string catagoryName, string description)
        {
            ApiReportAdd itemRequest = new ApiReportAdd { ItemType = ItemType.Category, Name = catagoryName, Description = description };
            // Uses the default POST. After a 2xx reply, the server's own Status decides IsSuccess,
            // and its message and status code replace the transport values.
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/categories", itemRequest);
            if (response.IsSuccess)
            {
                var result = JsonConvert.DeserializeObject<ApiItemResponse>(response.Result.ToString());
                response.Result = result;
                response.IsSuccess = result.Status;
                response.Message = result.Message;
                response.StatusCode = result.StatusCode;
            }
            return response;
        }

        /// <summary>
        /// Check whether a category already exist
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="categoryName">Category name</param>
        /// <returns>Whether the category is already exists or not with a status</returns>
        public static bool IsCategoryExist(string authenticationToken, string serverUrl, string categoryName)
        {
            // Only CategoryName is filled, so the server checks the name of a category.
            AvailableItem availableItem = new AvailableItem
            {
                ItemType = ItemType.Category.ToString(),
                CategoryName = categoryName
            };
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/items/is-name-exists", availableItem, RequestTypes.Post);
            // The body is a JSON boolean such as true. A failed request also returns false, so
            // false does not tell an absent name from an unreachable server.
            return response.IsSuccess && JsonConvert.DeserializeObject<bool>(response.Result.ToString());
        }

        /// <summary>
        /// Check whether a report already exist
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="reportname">Report name</param>
        /// <param name="catagoryName">Category name</param>
        /// <returns>Whether the report is already exists or not with a status</returns>
        public static bool IsItemExist(string authenticationToken, string serverUrl, string reportname, string catagoryName)
        {
            // Report existence is checked inside the named category.
            AvailableItem availableItem = new AvailableItem
            {
                ItemType = ItemType.Report.ToString(),
                ItemName = reportname,
                CategoryName = catagoryName
            };
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/items/is-name-exists", availableItem, RequestTypes.Post);
            return response.IsSuccess && JsonConvert.DeserializeObject<bool>(response.Result.ToString());
        }

        /// <summary>
        /// Create a new report item
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="reportname">Report name</param>
        /// <param name="catagoryName">Category name</param>
        /// <param name="reportdata">Report data</param>
        /// <param name="dataSourceMapInfo">Defines -->The name of the data source in the report-->Defines --> The name of the data source in the report server</param>
        /// <param name="dataSetMapInfo">Defines -->The name of the data set in the report--> Defines--> The name of the data set in the report server</param>
        /// <returns>Succees status of the create report with report info</returns>
        public static ApiHelperResponse CreateReport(string authenticationToken, string serverUrl, string reportname, string catagoryName, byte[] reportdata, List<DataSourceMappingInfo> dataSourceMapInfo = null, List<DatasetMappingInfo> dataSetMapInfo = null, bool isPublicReport = false, string description = "")
        {
            // ServerPath here names only the target category, such as "/Sales"; the report name is
            // sent separately in Name.
            ApiReportAdd itemRequest = new ApiReportAdd
            {
                ItemType = ItemType.Report,
                ItemContent = reportdata,
                Name = reportname,
                Description = description,
                DataSourceMappingInfo = dataSourceMapInfo,
                DataSetMappingInfo = dataSetMapInfo,
                ServerPath = "/" + catagoryName,
                IsPublic = isPublicReport
            };
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/reports", itemRequest);
            if (response.IsSuccess)
            {
                ApiItemResponse result = JsonConvert.DeserializeObject<ApiItemResponse>(response.Result.ToString());
                response.Result = result;
                // Status in the body overrides the HTTP result, so a 2xx reply with Status false
                // is reported as a failure carrying the server's message.
                response.IsSuccess = result.Status;
                response.Message = result.Message;
                response.StatusCode = result.StatusCode;
            }
            return response;
        }
        /// <summary>
        /// Edit a report item
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="reportname">Report name</param>
        /// <param name="catagoryName">Category name</param>
        /// <param name="reportdata">Report data</param>
        /// <param name="dataSourceMapInfo">Defines -->The name of the data source in the report-->Defines --> The name of the data source in the report server</param>
        /// <param name="dataSetMapInfo">Defines -->The name of the data set in the report--> Defines--> The name of the data set in the report server</param>
        /// <returns>Succees status of the  report with report info</returns>
        public static ApiHelperResponse EditReport(string authenticationToken, string serverUrl, string reportname, string catagoryName, byte[] reportdata, List<DataSourceMappingInfo> dataSourceMapInfo = null, List<DatasetMappingInfo> dataSetMapInfo = null, bool isPublicReport = false, string description = "")
        {
            // For an edit, ServerPath names the existing report in full, such as "/Sales/Summary",
            // and the request uses PUT.
            ApiReportUpdate itemRequest = new ApiReportUpdate
            {
                ItemType = ItemType.Report,
                ItemContent = reportdata,
                Name = reportname,
                Description = description,
                DataSourceMappingInfo = dataSourceMapInfo,
                DataSetMappingInfo = dataSetMapInfo,
                ServerPath = "/" + catagoryName + "/" + reportname,
                IsPublic = isPublicReport
            };
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/reports", itemRequest, RequestTypes.Put);
            if (response.IsSuccess)
            {
                // Edit replies are parsed as ApiResponse, and its ApiStatus, not Status, becomes
                // IsSuccess.
                ApiResponse result = JsonConvert.DeserializeObject<ApiResponse>(response.Result.ToString());
                response.IsSuccess = result.ApiStatus;
                response.Result = result;
                response.Message = result.Message;
                response.StatusCode = result.StatusCode;
            }
            return response;
        }

        /// <summary>
        /// Edit a report item
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="categoryId">Category id</param>
        /// <param name="reportId">Report id</param>
        /// <param name="reportdata">Report data</param>
        /// <param name="reportName">Report name</param>
        /// <param name="catagoryName">Category name</param>
        /// <param name="dataSourceMapInfo">Defines -->The name of the data source in the report-->Defines --> The name of the data source in the report server</param>
        /// <param name="dataSetMapInfo">Defines -->The name of the data set in the report--> Defines--> The name of the data set in the report server</param>
        /// <returns>Succees status of the  report with report info</returns>
        public static ApiHelperResponse EditReport(string authenticationToken, string serverUrl, Guid categoryId, Guid reportId, byte[] reportdata, string reportName = "", string catagoryName = "", List<DataSourceMappingInfo> dataSourceMapInfo = null, List<DatasetMappingInfo> dataSetMapInfo = null, bool isPublicReport = false, string description = "")
        {
            // The report is located by ItemId here, so no ServerPath is sent.
            ApiReportUpdate itemRequest = new ApiReportUpdate
            {
                ItemType = ItemType.Report,
                ItemContent = reportdata,
                ItemId = reportId,
                Description = description,
                DataSourceMappingInfo = dataSourceMapInfo,
                DataSetMappingInfo = dataSetMapInfo,
                IsPublic = isPublicReport
            };
            // CategoryId and Name are sent only when a report name is given; otherwise neither is
            // included in the request.
            if (!string.IsNullOrEmpty(reportName))
            {
                itemRequest.CategoryId = categoryId;
                itemRequest.Name = reportName;
            }
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/reports", itemRequest, RequestTypes.Put);
            if (response.IsSuccess)
            {
                ApiResponse result = JsonConvert.DeserializeObject<ApiResponse>(response.Result.ToString());
                response.IsSuccess = result.ApiStatus;
                response.Result = result;
                response.Message = result.Message;
                response.StatusCode = result.StatusCode;
            }
            return response;
        }

        /// <summary>
        /// Create new data set
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="dataSetName">Data set name</param>
        /// <param name="dataSetData">data set data</param>
        /// <param name="dataSourceMappinginfo">Defines -->The name of the data source in the report-->Defines --> The name of the data source in the report server</param>
        /// <param name="description">Data set description</param>
        /// <returns>Succees status of the create data set with data set info</returns>
        public static ApiHelperResponse CreateDataSet(string authenticationToken, string serverUrl, string dataSetName, byte[] dataSetData, List<DataSourceMappingInfo> dataSourceMappinginfo = null, string description = null)
        {
            ApiReportDataSetAdd itemRequest = new ApiReportDataSetAdd
            {
                ItemContent = dataSetData,
                Name = dataSetName,
                Description = description,
                DataSourceMappingInfo = dataSourceMappinginfo
            };
            // Uses POST. Unlike CreateCategory, Result keeps the raw JSON string, while IsSuccess,
            // Message and StatusCode come from the parsed body.
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/reports/datasets", itemRequest);
            if (response.IsSuccess)
            {
                ApiItemResponse result = JsonConvert.DeserializeObject<ApiItemResponse>(response.Result.ToString());
                response.IsSuccess = result.Status;
                response.Message = result.Message;
                response.StatusCode = result.StatusCode;
            }
            return response;
        }
        /// <summary>
        /// Edit a shared data set
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="dataSet">Data set item or reference name or id</param>
        /// <param name="dataSetData">data set data</param>
        /// <param name="dataSourceMappinginfo">Defines -->The name of the data source in the report-->Defines --> The name of the data source in the report server</param>
        /// <param name="description">Data set description</param>
        /// <returns>Succees status of the edit data set</returns>
        public static ApiHelperResponse EditDataSet(string authenticationToken, string serverUrl, string dataSet, byte[] dataSetData, List<DataSourceMappingInfo> dataSourceMappinginfo, string description = "")
        {
            ApiReportDataSetUpdate itemRequest = new ApiReportDataSetUpdate
            {
                ItemType = ItemType.Dataset,
                ItemContent = dataSetData,
                Description = description,
                DataSourceMappingInfo = dataSourceMappinginfo
            };
            Guid guidResult;
            // A GUID selects the data set by id. Any other text is treated as a name or path and
            // reduced to the file name without its extension, so "/Shared/Orders.rsd" becomes
            // "Orders".
            if (Guid.TryParse(dataSet, out guidResult))
                itemRequest.ItemId = guidResult;
            else
                itemRequest.DataSetName = Path.GetFileNameWithoutExtension(dataSet);

            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/reports/datasets", itemRequest, RequestTypes.Put);
            if (response.IsSuccess)
            {
                ApiResponse result = JsonConvert.DeserializeObject<ApiResponse>(response.Result.ToString());
                // Only IsSuccess is taken from the body; Result, Message and StatusCode keep their
                // transport values.
                response.IsSuccess = result.ApiStatus;
            }
            return response;
        }
        /// <summary>
        /// Get folder or file items in server
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="itemType">item type should be either category or reports</param>
        /// <param name="serverPath">If requesting for report within a category, this must be the category serverpath that contains the reports.</param>
        /// <returns>List of available item in server</returns>
        public static ApiHelperResponse GetItems(string authenticationToken, string serverUrl, ItemType itemType = ItemType.Category, string serverPath = "/")
        {
            // Builds the query string for the GET. Category always gives
            // "itemType=Category&serverPath=/", whatever serverPath was passed. Report with
            // "/Sales" gives "itemType=Report&serverPath=%2fSales". Other types send itemType
            // alone.
            string queryParams = "itemType=" + itemType;
            if (itemType == ItemType.Category)
            {
                queryParams += "&serverPath=" + "/";
            }
            else if (itemType == ItemType.Report)
            {
                queryParams += "&serverPath=" + HttpUtility.UrlEncode(serverPath);
            }
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/items", queryParams, RequestTypes.Get);
            if (response.IsSuccess)
            {
                // The body is a JSON array, deserialized into ApiItemDetail objects.
                response.Result = JsonConvert.DeserializeObject<List<ApiItemDetail>>(response.Result as string);
            }
            return response;
        }
        /// <summary>
        /// Get the item based on itemguid provided.
        /// </summary>
        /// <param name="authenticationToken">Authentication token</param>
        /// <param name="serverUrl">Report server url</param>
        /// <param name="itemGuid">Item id </param>
        /// <returns>Returns the requested item.The name,description,folder details and other permission details</returns>
        public static ApiHelperResponse GetItem(string authenticationToken, string serverUrl, Guid itemGuid)
        {
            // The id is placed into the route in lowercase hyphenated form. Null data means no
            // query string is appended.
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/items/{id}".Replace("{id}",itemGuid.ToString()), null, RequestTypes.Get);
            if (response.IsSuccess)
            {
                response.Result = JsonConvert.DeserializeObject<ApiItemDetail>(response.Result as string);
            }
            return response;
        }
        public static ApiHelperResponse GetCahcheSetting(string authenticationToken, string serverUrl, Guid itemGuid)
        {
            // Reads the cache expiry setting of an item. The reply wraps an ItemDetail inside
            // ResponseContent, which is deserialized a second time.
            ApiHelperResponse response = InvokeServerApiRequest(authenticationToken, serverUrl, "v1.0/cache-expiry-time/{itemId}".Replace("{itemId}", itemGuid.ToString()), null, RequestTypes.Get);
            if (response.IsSuccess)
            {
                ItemResponse itemResponse = JsonConvert.DeserializeObject<ItemResponse>(response.Result as string);
                response.Result = JsonConvert.DeserializeObject<ItemDetail>(itemResponse.ResponseContent.ToString());
            }
            return response;
        }

        #endregion public API methods

        #region Common methods

        /// <summary>
        /// Every request in this class goes through this method. It returns a response instead of
        /// throwing: transport errors fill Message, and a request type other than Post, Get or Put
        /// leaves the response untouched.
        /// </summary>
        internal static ApiHelperResponse InvokeServerApiRequest(string authenticationToken, string serverUrl, string method, object data, RequestTypes type = RequestTypes.Post)
        {
            ApiHelperResponse response = new ApiHelperResponse();
            try
            {
                // The using block disposes the outer client, and the finally disposes the second
                // client created for non-form data. Form content is sent on the outer client
                // itself.
                using (HttpClient httpClient = new CustomHttpClient())
                {
                    // Hold the HTTP client in a separate object
                    HttpClient client = httpClient;
                    // Use a new client unless the data is url encoded form content
                    if (!(data is FormUrlEncodedContent))
                    {
                        client = new CustomHttpClient();
                    }
                    try
                    {
                        // When the current request is a report service request, that service's
                        // server address is used and serverUrl is ignored.
                        Uri serverUri = ServiceUtil.IsReportServerServiceRequest() ? ServiceUtil.GetServerUriFromReportService() : ServiceUtil.GetServerUri(serverUrl);
                        // The headers go on a client that no other request uses, so they never
                        // build up across calls.
                        UpdateHttpClient(client, authenticationToken);
                        HttpResponseMessage messageResponse = null;

                        // Invoke .NET web API with HTTP client
                        if (type == RequestTypes.Post)
                            messageResponse = client.PostAsync(serverUri + ServiceUtil.GetTenantName(method), GetHttpContent(data)).Result;
                        else if (type == RequestTypes.Get)
                        {
                            // For GET, the data becomes a query string through ToString, as with
                            // the string GetItems passes. The method path then goes through
                            // ServiceUtil.GetTenantName before being appended to the server
                            // address.
                            if (data != null)
                                method = method + "?" + data.ToString();
                            messageResponse = client.GetAsync(serverUri + ServiceUtil.GetTenantName(method)).Result;
                        }
                        else if (type == RequestTypes.Put)
                            messageResponse = client.PutAsync(serverUri + ServiceUtil.GetTenantName(method), GetHttpContent(data)).Result;

                        // Blocking on .Result wraps network failures in AggregateException, so
                        // those reach the outer catch below rather than the WebException handler.
                        UpdateApiHelperResponse(response, messageResponse);
                    }
                    catch (WebException ex)
                    {
                        response.IsSuccess = false;
                        if (ex.Response is HttpWebResponse)
                        {
                            // For a WebException that carries an HTTP response, the body text
                            // becomes Message and is logged. Other WebExceptions only mark the
                            // response as failed.
                            var resp = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                            response.Message = resp;
                            LogExtension.LogError(response.Message, ex, MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
                        }
                    }
                    finally
                    {
                        // The outer client is not disposed here, because its using block already
                        // does that.
                        if (client != httpClient)
                            client.Dispose();
                    }
                    client = null;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the caller. IsSuccess is not set here and
                // keeps the value it had in the new ApiHelperResponse.
                response.Message = ex.Message;
                LogExtension.LogError("Failed the invoke API Request", ex, MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return response;
        }

        internal static void UpdateApiHelperResponse(ApiHelperResponse helperResponse, HttpResponseMessage httpResponse)
        {
            // A null message, as left by an unsupported request type, leaves the response as it
            // was.
            if (httpResponse != null)
            {
                if (httpResponse.IsSuccessStatusCode)
                {
                    // On success the body text becomes Result and Message is cleared. StatusCode
                    // is not changed.
                    helperResponse.Result = httpResponse.Content.ReadAsStringAsync().Result;
                    helperResponse.Message = null;
                    helperResponse.IsSuccess = true;
                }
                else
                {
                    helperResponse.Message = httpResponse.Content.ReadAsStringAsync().Result;
                    helperResponse.IsSuccess = false;
                    // A failure records the numeric HTTP status as text; for example, 404 becomes
                    // "404".
                    helperResponse.StatusCode = ((int)httpResponse.StatusCode).ToString();
                    ApiResponse apiResponse = null;
                    try
                    {
                        // If the error body is JSON shaped like ApiResponse, its Message and
                        // StatusCode replace the raw body. A non-JSON body throws JsonException,
                        // which is ignored, so the raw text stays in Message.
                        apiResponse = JsonConvert.DeserializeObject<ApiResponse>(helperResponse.Message);
                    }
                    catch (JsonException)
                    {
                    }
                    if (apiResponse != null)
                    {
                        helperResponse.Message = apiResponse.Message;
                        helperResponse.InternalStatusCode = apiResponse.StatusCode;
                    }
                }
            }
        }

        internal static void UpdateHttpClient(HttpClient httpClient, string authenticationToken)
        {
            // A null or empty token means no authentication header at all, and the Accept header
            // is cleared.
            if (!string.IsNullOrEmpty(authenticationToken))
            {
                // AddXToken takes priority: the passed token only has to be non-empty and is
                // replaced by a newly built server token. Otherwise EnableXServerToken sends the
                // caller's token in X-Server-Token. By default the token goes into Authorization
                // as given, such as "bearer abc" from GetAuthorizationTokenString.
                if (AddXToken == true)
                    httpClient.DefaultRequestHeaders.Add("X-Server-Token", GetServerToken());
                else if (EnableXServerToken == true)
                    httpClient.DefaultRequestHeaders.Add("X-Server-Token", authenticationToken);
                else
                    httpClient.DefaultRequestHeaders.Add("Authorization", authenticationToken);
            }
            else
                httpClient.DefaultRequestHeaders.Accept.Clear();
        }

        internal static HttpContent GetHttpContent(object data)
        {
            // Form content is sent unchanged and keeps its form-url-encoded content type.
            if (data != null && data is FormUrlEncodedContent)
                return data as FormUrlEncodedContent;
            if (data != null)
            {
                // Any other object is serialized by its runtime type with
                // DataContractJsonSerializer and sent as UTF-8 application/json.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(data.GetType());
                MemoryStream ms = new MemoryStream();
                serializer.WriteObject(ms, data);
                // View the JSON output
                string json = Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length);
                HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");
                return content;
            }
            // Null data gives null content, so a POST or PUT with null data sends no body.
            return null;

        }
        #endregion Common Methods
    }
}
