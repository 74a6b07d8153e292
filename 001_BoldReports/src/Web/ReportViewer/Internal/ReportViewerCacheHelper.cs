/*
 * Per-request helper that finds the viewer's identifiers in the request and keeps report objects
 * in a cache. Tokens come from the parsed client payload in JsonArray or from headers. Form values
 * are looked up in the ASP.NET HttpContext, then in the HttpRequestMessage held in Request,
 * including url-encoded and multipart bodies. Cache reads and writes use a System.Runtime.Caching
 * MemoryCache when there is no HttpContext or memory caching is switched on, and HttpContext.Cache
 * otherwise. Depending on StorageSettings, data also goes to a byte store as deflate-compressed
 * JSON written by Serialize and read by Deserialize. Request and JsonArray must be assigned before
 * token or form lookups, since those methods read them directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.Caching;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using BoldReports.Base.Utils;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using ReportUtil = BoldReports.Base.Utils.ReportUtil;

namespace BoldReports.Web.ReportViewer.Internal
{
    [JsonObject]
    internal class ReportViewerCacheHelper
    {
        /// <summary>
        /// Backing field for MemoryCache; it stays null until first read, when the getter
        /// substitutes MemoryCache.Default.
        /// </summary>
        [JsonProperty]
        private MemoryCache memoryCache;
        /// <summary>
        /// Explicit memory-cache switch; IsMemoryCache also reports true without it when
        /// self-hosted.
        /// </summary>
        [JsonProperty]
        private bool isMemoryCache = false;

        [JsonProperty]
        public CommonProperties CommonProperties { get; set; }
        /// <summary>
        /// Fallback request source used when HttpContext.Current is missing or lacks the header or
        /// form field; its content is read for url-encoded and multipart bodies.
        /// </summary>
        [JsonProperty]
        internal HttpRequestMessage Request { get; set; }
        /// <summary>
        /// Parsed client payload; the keys read here are reportViewerToken, reportCacheID,
        /// reportAction and isMemoryCache.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, object> JsonArray { get; set; }

        /// <summary>
        /// When null, every cache read and write goes to the in-process cache only.
        /// </summary>
        public StorageSettings StorageSettings { get; set; }

        public CacheSettings CacheSettings { get; set; }

        /// <summary>
        /// Setting false has no effect when there is no HttpContext: self-hosted code always uses
        /// MemoryCache because HttpContext.Cache is unavailable.
        /// </summary>
        [JsonProperty]
        public bool IsMemoryCache
        {
            get
            {
                if (this.isMemoryCache || this.IsSelfHost)
                {
                    return true;
                }
                return false;
            }
            set
            {
                this.isMemoryCache = value;
            }
        }

        /// <summary>
        /// True whenever HttpContext.Current or its Request is null, which is the case outside an
        /// ASP.NET request, such as under a self-hosted server.
        /// </summary>
        [JsonProperty]
        internal bool IsSelfHost
        {
            get
            {
                if (HttpContext.Current == null || HttpContext.Current.Request == null)
                {
                    return true;
                }
                return false;

            }
        }

        /// <summary>
        /// Self-hosting counts as true. Otherwise the payload's isMemoryCache value must render as
        /// exactly the lowercase string "true" under an ordinal comparison.
        /// </summary>
        [JsonProperty]
        public bool HasMemoryCacheAttribute
        {
            get
            {
                if (this.IsSelfHost)
                {
                    return true;
                }
                else if (this.JsonArray != null && !string.IsNullOrEmpty(ReportUtil.GetJsonValue(this.JsonArray, "isMemoryCache")) && this.JsonArray["isMemoryCache"].ToString() == "true")
                {
                    return true;
                }
                return false;
            }
        }

        [JsonProperty]
        public MemoryCache MemoryCache
        {
            get
            {
                // Lazy default; entries then share the process-wide default cache with any other
                // code using it.
                if (this.memoryCache == null)
                {
                    this.memoryCache = MemoryCache.Default;
                }
                return this.memoryCache;
            }
            set
            {
                this.memoryCache = value;
            }
        }

        #region Disposal implementation
        /// <summary>
        /// Not IDisposable, so callers must invoke it themselves. Nulling the field only makes the
        /// next MemoryCache read return MemoryCache.Default again, and clearing JsonArray empties
        /// the dictionary for every holder of that same reference.
        /// </summary>
        internal void Dispose()
        {
            this.MemoryCache = null;
            if (this.JsonArray != null)
            {
                this.JsonArray.Clear();
                this.JsonArray = null;
            }
        }
        #endregion
        #region  HTTPRequest tokens
        /// <summary>
        /// A fresh random GUID on every call, so it only identifies anything if the caller keeps
        /// it.
        /// </summary>
        public string GenerateReportViewerToken()
        {
            return Guid.NewGuid().ToString();
        }
        /// <summary>
        /// Lookup order: reportViewerToken in the payload, then the reportViewerToken header, then
        /// the ejAuthenticationToken header. When none is present, a new GUID is returned, which
        /// matches no stored cache entry.
        /// </summary>
        public string GetReportViewerToken()
        {
            if (this.JsonArray != null && this.JsonArray.Keys.Contains("reportViewerToken"))
            {
                return ReportUtil.GetJsonValue(this.JsonArray, "reportViewerToken");
            }
            else if (!this.IsSelfHost)
            {
                if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["reportViewerToken"]))
                {
                    return HttpContext.Current.Request.Headers["reportViewerToken"];
                }
                else if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["ejAuthenticationToken"]))
                {
                    return HttpContext.Current.Request.Headers["ejAuthenticationToken"];
                }
            }
            return GenerateReportViewerToken();
        }
        public string GetReportCacheToken()
        {
            // Self-hosted requests carry the cache ID in the payload; hosted ones carry it in the
            // reportCacheID header, which SetReportCacheHeader can write.
            return this.IsSelfHost ? ReportUtil.GetJsonValue(this.JsonArray, "reportCacheID") : Convert.ToString(HttpContext.Current.Request.Headers["reportCacheID"]);
        }
        public bool IsExportRequest()
        {
            // The HttpContext branch needs a non-null Form even to check the header. Without
            // HttpContext, only a url-encoded body is examined, not a multipart one.
            if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.Form != null &&
                    (!string.IsNullOrEmpty(HttpContext.Current.Request.Form["downloadreportid"]) ||
                    !string.IsNullOrEmpty(HttpContext.Current.Request.Headers["downloadreportid"])))
            {
                return true;
            }
            else if (this.IsFormData() && !string.IsNullOrEmpty(this.GetFormData("downloadreportid")))
            {
                return true;
            }
            return false;
        }
        public string GetDownloadReportId()
        {
            // Sources in order: the HttpContext form field, the HttpContext header, the first
            // value of the HttpRequestMessage header, then the url-encoded body. Returns null when
            // none holds it.
            if (HttpContext.Current != null && HttpContext.Current.Request.Form != null &&
                     (!string.IsNullOrEmpty(HttpContext.Current.Request.Form["downloadreportid"])))
            {
                return HttpContext.Current.Request.Form["downloadreportid"];
            }
            else if (HttpContext.Current != null && HttpContext.Current.Request != null &&
                !string.IsNullOrEmpty(HttpContext.Current.Request.Headers["downloadreportid"]))
            {
                return HttpContext.Current.Request.Headers["downloadreportid"];
            }
            else if (this.Request != null && Request.Headers.Contains("downloadreportid"))
            {
                return Request.Headers.GetValues("downloadreportid").First();
            }
            else if (this.IsFormData() && !string.IsNullOrEmpty(this.GetFormData("downloadreportid")))
            {
                return this.GetFormData("downloadreportid");
            }
            return null;
        }
        public string GetHeaderValue(string key)
        {
            // A non-empty HttpContext header wins; otherwise the first value of the
            // HttpRequestMessage header is used. Request.Headers holds request headers only, so
            // content headers such as Content-Type are not found there.
            if (HttpContext.Current != null && HttpContext.Current.Request != null &&
                !string.IsNullOrEmpty(HttpContext.Current.Request.Headers[key]))
            {
                return HttpContext.Current.Request.Headers[key];
            }
            else if (this.Request != null && Request.Headers.Contains(key))
            {
                return Request.Headers.GetValues(key).First();
            }
            return null;
        }
        public bool HasHeaderValue(string key)
        {
            // Mirrors GetHeaderValue, except that an HttpRequestMessage header that is present but
            // empty still counts as present.
            if (HttpContext.Current != null && HttpContext.Current.Request != null && !string.IsNullOrEmpty(HttpContext.Current.Request.Headers[key]))
            {
                return true;
            }
            else if (this.Request != null && this.Request.Headers != null && this.Request.Headers.Contains(key))
            {
                return true;
            }
            return false;
        }

        private bool IsFormData()
        {
            // MediaType excludes parameters, so "application/x-www-form-urlencoded; charset=utf-8"
            // still matches, in any letter case.
            return this.Request != null && this.Request.Content != null && this.Request.Content.Headers.ContentType != null && string.Equals("application/x-www-form-urlencoded", this.Request.Content.Headers.ContentType.MediaType, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsMultipartContent()
        {
            return this.Request != null && this.Request.Content != null && this.Request.Content.Headers.ContentType != null && string.Equals("multipart/form-data", this.Request.Content.Headers.ContentType.MediaType, StringComparison.OrdinalIgnoreCase);
        }

        private string ExtractBoundary(string contentType)
        {
            // Example: for 'multipart/form-data; boundary="abc"' the index points at "boundary=",
            // 9 characters are skipped, and quotes are trimmed from both ends. The result is
            // "--abc", the delimiter form used inside the body.
            int boundaryIndex = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (boundaryIndex < 0)
            {
                return null; // no boundary
            }
            else
            {
                return "--" + contentType.Substring(boundaryIndex + 9).Trim('"');
            }
        }

        private string GetFormFieldName(Dictionary<string, string> headers)
        {
            // Matches the first ;param=value pair in Content-Disposition: group 1 is the parameter
            // name, group 3 a quoted value, group 4 an unquoted one. Only that first pair is
            // checked, so 'form-data; name="key"' yields key, while a header listing another
            // parameter before name yields null.
            var regex = new Regex(@";\s*([^=]+)=(""([^""]+)""|([^;]+))");
            string contentDisposition;
            if (headers.TryGetValue(@"Content-Disposition", out contentDisposition))
            {
                Match match = regex.Match(contentDisposition);
                if (match.Success && string.Equals(match.Groups[1].Value, "name", StringComparison.OrdinalIgnoreCase))
                {
                    // Check if the name value was quoted.
                    if (!match.Groups[3].Success)
                    {
                        return match.Groups[4].Value;
                    }
                    return match.Groups[3].Value;
                }
            }
            return null;
        }

        private string[] ReadMultipartData(string boundary)
        {
            // Blocks on the async read and decodes the whole body as text with StreamReader's
            // default UTF-8 detection before splitting.
            byte[] postData = Request.Content.ReadAsByteArrayAsync().Result;
            using (StreamReader formDataReader = new StreamReader(new MemoryStream(postData)))
            {
                // Splitting on the delimiter leaves the preamble, each part, and the closing "--"
                // tail; the tail has no blank line, so HasFieldVal passes over it.
                string formData = formDataReader.ReadToEnd();
                // Split data based on boundary
                return formData.Split(new string[] { boundary }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        private Dictionary<string, string> ParseHeaders(string header)
        {
            // Header names compare case-insensitively. Lines without a colon, or starting with
            // one, are skipped, and a repeated name keeps its last value.
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string[] headerLines = header.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in headerLines)
            {
                int colonIndex = line.IndexOf(':');
                if (colonIndex > 0)
                {
                    string name = line.Substring(0, colonIndex).Trim();
                    string value = line.Substring(colonIndex + 1).Trim();
                    headers[name] = value;
                }
            }
            return headers;
        }

        // Method to extract form field value from multipart content
        public bool HasFieldVal(string fieldName, out string value)
        {
            // Stays empty unless a matching field is found. Any exception, such as a null Request
            // or missing content type, is swallowed and reported as false.
            value = string.Empty;
            try
            {
                // Extract boundary from the content type header
                string boundary = ExtractBoundary(Request.Content.Headers.ContentType.ToString());
                if (string.IsNullOrEmpty(boundary))
                {
                    return false;
                }
                // Read both the headers and the body of the multipart data
                string[] parts = ReadMultipartData(boundary);
                // Iterate over each part to find the field by name
                foreach (string part in parts)
                {
                    // Trim any leading or trailing \r\n from the part
                    string trimmedPart = part.Trim(new char[] { '\r', '\n' });
                    // Split each part into headers and content
                    string[] sections = trimmedPart.Split(new string[] { "\r\n\r\n" }, StringSplitOptions.None);
                    // Only parts that split at the blank line into exactly one header block and
                    // one body are considered. Trimming CR/LF beforehand removes the break before
                    // the next delimiter, so a part 'Content-Disposition: form-data;
                    // name="id"\r\n\r\n42\r\n' yields value 42.
                    if (sections.Length == 2)
                    {
                        string headerSection = sections[0];// Headers section
                        string bodySection = sections[1];  // Content section
                        // Parse the headers to get the field name
                        Dictionary<string, string> headers = ParseHeaders(headerSection);
                        string formFieldName = GetFormFieldName(headers);
                        // Check if the field name matches
                        if (string.Equals(formFieldName, fieldName, StringComparison.OrdinalIgnoreCase))
                        {
                            // Value of the form field
                            value = bodySection;
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // Do nothing
            }
            return false; // Form field not found
        }
        private string GetFormData(string key)
        {
            // Reads and URL-decodes the whole body on each call, so callers that check and then
            // fetch read it twice. Callers reach it only after IsFormData, which ensures Content
            // is present. A repeated key yields its values joined by commas.
            if (this.Request != null)
            {
                Task<string> readPayload = this.Request.Content.ReadAsStringAsync();
                var queryString = HttpUtility.ParseQueryString(readPayload.Result);
                return queryString[key];
            }
            return null;
        }
        public string GetFormValue(string key)
        {
            string value = string.Empty;
            // Returns null, not empty, when no source has a non-empty value. Sources are checked
            // in order: the HttpContext form, a url-encoded body, then a multipart body.
            if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.Form != null &&
                !string.IsNullOrEmpty(HttpContext.Current.Request.Form[key]))
            {
                return HttpContext.Current.Request.Form[key];
            }
            else if (this.IsFormData() && !string.IsNullOrEmpty(this.GetFormData(key)))
            {
                return this.GetFormData(key);
            }
            else if (this.IsMultipartContent() && HasFieldVal(key, out value) == true)
            {
                return value;
            }
            return null;
        }
        /// <summary>
        /// Same checks as GetFormValue, but a multipart field that is present with an empty body
        /// still counts as present.
        /// </summary>
        public bool HasFormValue(string key)
        {
            string value = string.Empty;
            if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.Form != null &&
                !string.IsNullOrEmpty(HttpContext.Current.Request.Form[key]))
            {
                return true;
            }
            else if (this.IsFormData() && !string.IsNullOrEmpty(this.GetFormData(key)))
            {
                return true;
            }
            else if (this.IsMultipartContent() && HasFieldVal(key, out value) == true)
            {
                return true;
            }
            return false;
        }
        public void SetReportCacheHeader(string value)
        {
            // Needs an HttpContext; rewriting the incoming header lets GetReportCacheToken return
            // this value later in the same request.
            HttpContext.Current.Request.Headers["reportCacheID"] = value;
        }

        #endregion
        #region Cache Token
        /// <summary>
        /// Read rule when Report items are stored: the File provider tries memory first and reads
        /// storage only on a miss, the Memory provider reads memory only, and any other provider
        /// reads storage only. Without Report items or without StorageSettings, only memory is
        /// read.
        /// </summary>
        public object GetCacheValue(string instanceId, StorageContentType storageModelType, string parameterId = null)
        {
            object cacheObject = null;
            if (this.StorageSettings != null)
            {
                if ((this.StorageSettings.ItemTypes & StorageItemTypes.Report) == StorageItemTypes.Report || this.StorageSettings.ItemTypes == StorageItemTypes.All)
                {
                    if (this.StorageSettings.Provider == StorageProvider.File)
                    {
                        cacheObject = this.GetValueFromMemory(instanceId);
                        if (cacheObject == null)
                        {
                            cacheObject = this.GetValueFromFile(instanceId, storageModelType, parameterId);
                        }
                    }
                    else if (this.StorageSettings.Provider == StorageProvider.Memory)
                    {
                        cacheObject = this.GetValueFromMemory(instanceId);
                    }
                    else if (cacheObject == null && this.StorageSettings.Provider != StorageProvider.Memory)
                    {
                        cacheObject = this.GetValueFromFile(instanceId, storageModelType, parameterId);
                    }
                }
                else
                    cacheObject = this.GetValueFromMemory(instanceId);
            }
            else
                cacheObject = this.GetValueFromMemory(instanceId);
            return cacheObject;
        }
        private object GetValueFromFile(string instanceId, StorageContentType storageModelType, string parameterId)
        {
            byte[] dataObject = null;
            ReportAction reportAction;
            // reportAction comes from the payload and is parsed case-insensitively; for
            // ClearObjects the stored bytes are not read and null is returned.
            Enum.TryParse<ReportAction>(ReportUtil.GetJsonValue(this.JsonArray, "reportAction"), true, out reportAction);
            // ParameterId is set on the shared StorageSettings object and stays set after this
            // call.
            this.StorageSettings.ParameterId = parameterId;
            if (reportAction != ReportAction.ClearObjects)
                dataObject = this.StorageSettings.GetBytes(instanceId, storageModelType.ToString());
            if (dataObject != null)
            {
                // The stored content type decides the target type; any type not listed is read as
                // Dictionary<string, ReportObjectModel>.
                switch (storageModelType)
                {
                    case StorageContentType.ProcessedData:
                        return this.Deserialize<ReportViewerLayoutModel>(dataObject, storageModelType);
                    case StorageContentType.PrintData:
                        return this.Deserialize<ReportPrintInfo>(dataObject, storageModelType);
                    case StorageContentType.ExportData:
                        return this.Deserialize<ReportExportInfo>(dataObject, storageModelType);
                    case StorageContentType.ClientRequestData:
                        return this.Deserialize<Dictionary<string, object>>(dataObject, storageModelType);
                    case StorageContentType.Object:
                        return this.Deserialize<object>(dataObject, storageModelType);
                    default:
                        return this.Deserialize<Dictionary<string, ReportObjectModel>>(dataObject, storageModelType);
                }
            }
            return null;
        }
        private object GetValueFromMemory(string key)
        {
            // IsMemoryCache already includes IsSelfHost. With neither, HttpContext.Cache is used,
            // and null comes back when there is no context or no entry.
            if (this.IsSelfHost || this.IsMemoryCache)
            {
                CacheItem title = this.MemoryCache.GetCacheItem(key);
                return (title != null ? title.Value : null);
            }
            else if (HttpContext.Current != null && HttpContext.Current.Cache != null)
            {
                return HttpContext.Current.Cache[key];
            }

            return null;
        }

        /// <summary>
        /// Write rule when Report items are stored: File writes to memory and storage, and Memory
        /// writes to memory unless isFileStorgeCall is true, in which case nothing is written. Any
        /// other provider writes to storage only. Without Report items or StorageSettings, only
        /// memory is written.
        /// </summary>
        public void SetCacheValue(string instanceId, object value, StorageContentType storageModelType, bool isFileStorgeCall = false, string parameterId = null)
        {
            if (this.StorageSettings != null)
            {
                if ((this.StorageSettings.ItemTypes & StorageItemTypes.Report) == StorageItemTypes.Report || this.StorageSettings.ItemTypes == StorageItemTypes.All)
                {
                    if (this.StorageSettings.Provider == StorageProvider.File)
                    {
                        this.SetCacheToMemory(instanceId, value);
                        this.SetCacheToFile(instanceId, value, storageModelType, parameterId);
                    }
                    else if (this.StorageSettings.Provider == StorageProvider.Memory && isFileStorgeCall == false)
                    {
                        this.SetCacheToMemory(instanceId, value);
                    }
                    else if (this.StorageSettings.Provider != StorageProvider.Memory)
                    {
                        this.SetCacheToFile(instanceId, value, storageModelType, parameterId);
                    }
                }
                else
                    this.SetCacheToMemory(instanceId, value);
            }
            else
                this.SetCacheToMemory(instanceId, value);
        }
        private void SetCacheToFile(string instanceId, object value, StorageContentType storageModelType, string parameterId)
        {
            // Writes only while ReportViewerInternalHelper.enableSetByte is false; the content
            // type name passed with the bytes is the same name GetValueFromFile reads with.
            if ((Boolean)ReportViewerInternalHelper.enableSetByte == false)
            {
                this.StorageSettings.ParameterId = parameterId;
                if (storageModelType == StorageContentType.ExportData)
                {
                    byte[] dataObject = this.Serialize(value, storageModelType);
                    this.StorageSettings.SetBytes(instanceId, dataObject, storageModelType.ToString());
                }
                else
                {
                    byte[] dataObject = this.Serialize(value, storageModelType);
                    this.StorageSettings.SetBytes(instanceId, dataObject, storageModelType.ToString());
                }
            }
        }

        /// <summary>
        /// Memory-cache entries get no sliding expiry and the default infinite absolute expiry, so
        /// they stay until removed or evicted. The HttpContext.Cache path is only reached when a
        /// context exists, since without one IsMemoryCache is true.
        /// </summary>
        private void SetCacheToMemory(string key, object value)
        {
            if (this.IsMemoryCache)
            {
                CacheItem title = new CacheItem(key, value);

                CacheItemPolicy item = new CacheItemPolicy();
                item.SlidingExpiration = MemoryCache.NoSlidingExpiration;
                this.MemoryCache.Set(title, item);
                return;
            }
            HttpContext.Current.Cache[key] = value;
        }

        public byte[] Serialize(object value, StorageContentType storageModelType)
        {
            byte[] outputBytess = null;
            // Layering: JSON text goes through a StreamWriter into a DeflateStream over the
            // MemoryStream. The DeflateStream leaves the MemoryStream open and is disposed before
            // ToArray, so its final compressed block is flushed into the array.
            using (MemoryStream memoryStreamm = new MemoryStream())
            {
                using (DeflateStream deflateStreaam = new DeflateStream(memoryStreamm, CompressionMode.Compress, true))
                {
                    using (StreamWriter streamWriterr = new StreamWriter(deflateStreaam))
                    {
                        using (JsonTextWriter jsonTexxtWriter = new JsonTextWriter(streamWriterr))
                        {
                            JsonSerializer jsonSerializerr = JsonSerializer.Create(this.GetJsonSerializerSettings(storageModelType));
                            jsonSerializerr.Serialize(jsonTexxtWriter, value);
                        }
                        streamWriterr.Dispose();
                    }
                    deflateStreaam.Dispose();
                }
                outputBytess = memoryStreamm.ToArray();
                memoryStreamm.Dispose();
            }
            return outputBytess;
        }
        public T Deserialize<T>(byte[] jsonByte, StorageContentType storageModelType)
        {
            T temp;
            // Reverses Serialize: inflate, read as text, then deserialize with the same settings
            // so the $type and $id metadata written there resolve.
            using (MemoryStream responseStream = new MemoryStream(jsonByte))
            {
                using (DeflateStream deflateStreaam = new DeflateStream(responseStream, CompressionMode.Decompress, true))
                {
                    using (StreamReader streamReaader = new StreamReader(deflateStreaam))
                    {
                        using (JsonReader jsonReeader = new JsonTextReader(streamReaader))
                        {
                            JsonSerializer jsonSerializerr = JsonSerializer.Create(this.GetJsonSerializerSettings(storageModelType));
                            temp = jsonSerializerr.Deserialize<T>(jsonReeader);
                        }
                        streamReaader.Dispose();
                    }
                    deflateStreaam.Dispose();
                }
                responseStream.Dispose();
            }
            return temp;
        }

        private JsonSerializerSettings GetJsonSerializerSettings(StorageContentType storageModelType)
        {
            // TypeNameHandling.Auto writes $type where a value's type differs from the declared
            // one, so object and Dictionary<string, object> entries come back as their concrete
            // types. PreserveReferencesHandling writes $id/$ref so shared or cyclic objects are
            // stored once. Nulls and default values are left out, and enums are stored as names.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                TypeNameHandling = TypeNameHandling.Auto,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                NullValueHandling = NullValueHandling.Ignore,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Formatting = Formatting.Indented,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Full,
                TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                MaxDepth = Int32.MaxValue,
                Converters = { new StringEnumConverter() },
                DateParseHandling = DateParseHandling.DateTime,
                CheckAdditionalContent = true
            };
            // Export data keeps stream-typed properties; every other content type drops them
            // through IgnoreStreamsResolver.
            if (storageModelType != StorageContentType.ExportData)
            {
                settings.ContractResolver = new IgnoreStreamsResolver();
            }

            return settings;
        }

        /// <summary>
        /// Write rule with expiry: the File and Memory providers write to memory unless
        /// isFileStorageCall is true, and every provider other than Memory also writes to storage.
        /// So File normally writes both, and a file-storage call writes storage only.
        /// </summary>
        public void SetCacheValue(string instanceId, object value, CacheSettings cacheSettings, StorageContentType storageModelType, bool isFileStorageCall = false, string parameterId = null)
        {
            if (this.StorageSettings != null)
            {
                if ((this.StorageSettings.ItemTypes & StorageItemTypes.Report) == StorageItemTypes.Report || this.StorageSettings.ItemTypes == StorageItemTypes.All)
                {
                    if (this.StorageSettings.Provider == StorageProvider.File || this.StorageSettings.Provider == StorageProvider.Memory)
                    {
                        if (isFileStorageCall == false)
                            this.SetCacheToMemory(instanceId, value, cacheSettings);
                    }

                    if (this.StorageSettings.Provider != StorageProvider.Memory)
                    {
                        this.SetCacheToFile(instanceId, value, storageModelType, parameterId);
                    }
                }
                else
                    this.SetCacheToMemory(instanceId, value, cacheSettings);
            }
            else
                this.SetCacheToMemory(instanceId, value, cacheSettings);
        }

        private void SetCacheToMemory(string key, object value, CacheSettings cacheSettings)
        {
            if (this.IsMemoryCache)
            {
                CacheItem title = new CacheItem(key, value);
                // Example: SlidingTime with a 20-minute ExpireTimeSpan keeps the entry until 20
                // minutes pass without access; any other mode expires it at ExpireDateTime.
                if (cacheSettings.CachingMode == CachingMode.SlidingTime)
                {
                    var cacheItemPolicy = new CacheItemPolicy { SlidingExpiration = cacheSettings.ExpireTimeSpan };
                    this.MemoryCache.Set(title, cacheItemPolicy);
                }
                else
                {
                    var cacheItemPolicy = new CacheItemPolicy { AbsoluteExpiration = cacheSettings.ExpireDateTime };
                    this.MemoryCache.Set(title, cacheItemPolicy);
                }
                return;
            }

            // HttpContext.Cache.Insert replaces an existing entry and accepts either absolute or
            // sliding expiry, with the other set to its No value.
            if (cacheSettings.CachingMode == CachingMode.SlidingTime)
            {
                HttpContext.Current.Cache.Insert(key, value, null, System.Web.Caching.Cache.NoAbsoluteExpiration, cacheSettings.ExpireTimeSpan, System.Web.Caching.CacheItemPriority.Normal, null);
            }
            else
            {
                HttpContext.Current.Cache.Insert(key, value, null, cacheSettings.ExpireDateTime, System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
            }
        }
        public void RemoveCacheValue(string key, string storageModeType = null)
        {
            // With a non-Memory provider, the stored bytes are deleted and the cached entry is
            // removed without being disposed. Otherwise a MemoryCache entry is disposed first, and
            // an HttpContext.Cache entry is simply removed.
            if (this.StorageSettings != null && this.StorageSettings.Provider != StorageProvider.Memory)
            {
                this.StorageSettings.Delete(key);
                if (this.IsMemoryCache)
                    this.MemoryCache.Remove(key);
                else
                    HttpContext.Current.Cache.Remove(key);
            }
            else
            {
                if (this.IsMemoryCache)
                {
                    this.DisposeCacheObject(key);
                    this.MemoryCache.Remove(key);
                }
                else
                {
                    HttpContext.Current.Cache.Remove(key);
                }
            }
        }

        public object GetCurrentHttpContext()
        {
            // Returned as object, so callers can hand it back to SetCurrentHttpContext without
            // referencing HttpContext.
            return HttpContext.Current;
        }

        public void SetCurrentHttpContext(object context)
        {
            if (context != null)
            {
                // A null argument leaves the current context unchanged; a non-null object that is
                // not an HttpContext sets it to null through the as cast.
                HttpContext.Current = context as HttpContext;
            }
        }
        #endregion
        #region Report Dispose            

        public void DisposeResources(string key)
        {
            // The in-process cache is cleared in memory mode, and HttpContext.Cache is always
            // cleared. Stored bytes are deleted only for non-Memory providers whose
            // ReportCachingMode is not Cache, so cached reports survive this call.
            if (this.IsSelfHost || this.IsMemoryCache)
            {
                this.ClearInMemoryCache(key);
            }
            this.ClearHTTPCache(key);
            if (this.StorageSettings != null && this.StorageSettings.Provider != StorageProvider.Memory && this.StorageSettings.CacheSettings.ReportCachingMode != ReportCachingMode.Cache)
                this.StorageSettings.Delete(key);
        }
        public void DisposeResources()
        {
            // Uses the current request's token; when no token is present, GetReportViewerToken
            // returns a new GUID and nothing matching is removed.
            string key = this.GetReportViewerToken();
            this.DisposeResources(key);
        }
        public void ClearHTTPCache(string key)
        {
            // Disposes the cached value before removing the entry; without an HttpContext, only
            // the disposal step runs.
            DisposeCacheObject(key);
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Cache.Remove(key);
            }
        }
        public void ClearInMemoryCache(string key)
        {
            DisposeCacheObject(key);
            this.MemoryCache.Remove(key);
        }

        private void DisposeCacheObject(string key)
        {
            try
            {
                // GetCacheValue may fall back to storage, so with a File provider a memory miss
                // can load and deserialize the stored bytes just to test for IDisposable. Failures
                // are logged and not rethrown, so the caller's removal still proceeds.
                IDisposable disposableObject = this.GetCacheValue(key, StorageContentType.ClientRequestData) as IDisposable;
                if (disposableObject != null)
                {

                    disposableObject.Dispose();

                    disposableObject = null;
                }
            }
            catch (Exception ex)
            {
                BoldReports.RDL.Internal.ReportUtil.LogUnknownException(this.CommonProperties != null ? this.CommonProperties : null, ex.Message, "cache helper", ex, "ClearInMemoryCache", "ReportViewerCacheHelper");
            }

        }


        #endregion
    }
}
