/*
 * Collects the constants shared by the report server client code: relative API routes, header and
 * form field names, cache folder names, a date format, timeout and expiry values, and two
 * process-wide locks. Routes come in mixed forms: some begin with a slash and some carry a version
 * prefix, so code that joins them to a base URL meets both. AzureBlobHelper takes fileLock and
 * then the write side of readWriteFileLock before it uploads a blob or downloads one to a stream.
 */
using System;

namespace BoldReports.Server.Report.ApiHelper
{
    /// <summary>
    /// Server API Constants
    /// </summary>
    internal class ServerApiConstants
    {
        public const string ContentType = "application/json";
        public const string ContentMode = "Content-Type";
        public const string MethodTypePost = "POST";
        public const string DraftPath = "DesignerCache";
        public const string CachePath = "ReportCache";     
        /// <summary>
        /// FFF writes up to three fraction digits and drops trailing zeros; K adds the offset, Z
        /// for UTC, or nothing for an unspecified DateTime kind.
        /// </summary>
        public const string Iso8601DateFormat = "yyyy-MM-dd'T'HH:mm:ss.FFFK";
        public const string Authorization = "Authorization";
        public const string XServerToken = "X-Server-Token";
        public const string GrantType = "grant_type";
        public const string Username = "username";
        public const string BearerGrantType = "Bearer";
        public const string PasswordGrantType = "password";
        public const string GetTokenApi = "Token";
        public const string GetUserKeyApi = "get-user-key";
        public const string GetDecryptInfo = "decrypt-token";
        public const string GetAzureBlobApi = "/azureblob";
        public const string GetCatagoriesApi = "categories/with-permissions/get";
        public const string CreateCategoryApi = "v1.0/categories";
        /// <summary>
        /// Same value as ItemAvailableApi below.
        /// </summary>
        public const string CategoryAvailableApi = "v1.0/items/is-name-exists";
        public const string GetSharedDataSourceApi = "/reports/data-sources/download";
        public const string GetSharedDataSetApi = "/reports/datasets/get";
        /// <summary>
        /// Add and edit share one path here, as they do for reports and files, so the URL alone
        /// does not tell the two calls apart.
        /// </summary>
        public const string AddDataSetApi = "v1.0/reports/datasets";
        public const string EditDataSetApi = "v1.0/reports/datasets";
        public const string GetReportApi = "reports/download";
        public const string GetReportServerCulture = "system-settings/culture/get";
        public const string AddReportApi = "v1.0/reports";
        public const string EditReportApi = "v1.0/reports";
        public const string GetFavoriteItemsApi = "favorites/get";
        public const string EditFavoritApi = "favorites/edit";
        public const string GetFileApi = "reports/file/get";
        public const string AddFilesApi = "v1.0/files";
        public const string EditFilesApi = "v1.0/files";
        public const string GetItemsApi = "v1.0/items";
        /// <summary>
        /// The brace token in this route and in the cache-expiry route is left in the string and is
        /// not filled in here.
        /// </summary>
        public const string GetItemApi = "v1.0/items/{id}";
        public const string ItemAvailableApi = "v1.0/items/is-name-exists";
        public const string GetCacheSettingApi = "v1.0/cache-expiry-time/{itemId}";
        public const string GetSsoSettingApi = "sso-settings/get";
        public const string MachineKeyConfig = "system.web/machineKey";
        public const string EmptyString = "";
        public const string TokenExpiresIn = "300";
        public const string InternalExpireToken = "90";
        public const int WebClientTimeOut = 240000;
        public const string CryptoServiceKey = "PrivateKeys.dat";
        /// <summary>
        /// Static, so every AzureBlobHelper instance in the process contends on this same monitor.
        /// </summary>
        public static readonly object fileLock = new object();
        /// <summary>
        /// ReaderWriterLockSlim defaults to no recursion, so a thread that already holds the write
        /// lock and enters it again gets a LockRecursionException.
        /// </summary>
        public static readonly System.Threading.ReaderWriterLockSlim readWriteFileLock = new System.Threading.ReaderWriterLockSlim();
    }
}
