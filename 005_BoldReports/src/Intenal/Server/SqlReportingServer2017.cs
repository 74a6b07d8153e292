/*
 * Reads report content and related items from a SQL Server 2017 Reporting Services REST API (v2.0)
 * using the path templates declared below. Each public method formats a template with a key from
 * GetItemPath, sends a GET through InvokeServerApiRequest and parses the JSON reply with
 * Newtonsoft. Content is fetched in two steps: the catalog item is looked up by path or GUID to
 * learn its Id, then its Content/$value is downloaded by that Id. A failed request ends the method
 * with an exception carrying the server's response text. ReportPath, ReportServerUrl and
 * ReportServerCredential come from the ReportServer base and must be set before any call.
 */
using BoldReports.RDL.DOM.Server;
using BoldReports.Windows.Server;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace BoldReports.Intenal.Server
{
    /// <summary>
    /// Represents the class that defines SQL Server 2017 Reporting services properties.
    /// </summary>
    [JsonObject]
    internal class SqlReportingServer2017 : ReportServer
    {
        #region Properties

        /// <summary>
        /// Specify the GetCatalogItemApi API path 
        /// </summary>
        [JsonProperty]
        public const string GetCatalogItemApi = "/api/v2.0/CatalogItems({0})";

        /// <summary>
        /// Specify the GetCatalogItemApi API path value
        /// </summary>
        [JsonProperty]
        public const string GetCatalogItemApiValue = "/api/v2.0/CatalogItems({0})/Content/$value";


        /// <summary>
        /// Specify the GetReportDataSourcesApi API path
        /// </summary>
        [JsonProperty]
        public const string GetReportDataSourcesApi = "/api/v2.0/Reports({0})/DataSources";

        /// <summary>
        /// Specify the GetReportSharedDataSetsApi API path
        /// </summary>
        [JsonProperty]
        public const string GetReportSharedDataSetsApi = "/api/v2.0/Reports({0})/SharedDataSets";

        /// <summary>
        /// Specify the GetDataSetDataSourcesApi API path
        /// </summary>
        [JsonProperty]
        public const string GetDataSetDataSourcesApi = "/api/v2.0/DataSets({0})/DataSources";

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the  SqlReportingServer2017 class.
        /// </summary>
        public SqlReportingServer2017()
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the shared data set definitions for specified references.
        /// </summary>
        /// <param name="references">The SDS paths.</param>
        /// <returns>List of SDS definitions.</returns>
        public override List<SharedDataSet> GetSharedDataSetDefinitions(List<string> references)
        {
            // Returns null when references is null. Otherwise the list holds one entry per
            // reference, in the same order. Because InvokeServerApiRequest always returns an
            // object, each failed request takes one of the throwing branches and aborts the whole
            // call.
            List<SharedDataSet> sharedDataSets = null;

            if (references != null)
            {
                sharedDataSets = new List<SharedDataSet>();
                foreach (var refer in references)
                {
                    SharedDataSet sharedDataSet = null;
                    // The first request only resolves the reference, which may be a GUID or a
                    // path, to a catalog item. The item's Id is then used to build the content
                    // URL.
                    ApiHelperResponse response = InvokeServerApiRequest(string.Format(GetCatalogItemApi, GetItemPath(refer)), RequestTypes.Get);
                    if (response != null && response.IsSuccess && response.Result != null)
                    {
                        CatalogItem catalogItem = JsonConvert.DeserializeObject<CatalogItem>(new StreamReader(response.Result as Stream).ReadToEnd());
                        response = InvokeServerApiRequest(string.Format(GetCatalogItemApiValue, catalogItem.Id), RequestTypes.Get);
                        if (response != null && response.IsSuccess && response.Result != null)
                        {
                            BoldReports.RDL.DOM.ReportSerializer reportSerialize = new BoldReports.RDL.DOM.ReportSerializer();
                            sharedDataSet = reportSerialize.GetSharedDataSet(response.Result as Stream);

                            // The data source lookup uses the original reference rather than the
                            // catalog Id. When it succeeds, the first data source's Path replaces
                            // the DataSourceReference parsed from the definition.
                            response = InvokeServerApiRequest(string.Format(GetDataSetDataSourcesApi, GetItemPath(refer)), RequestTypes.Get);
                            if (!response.IsSuccess)
                                throw new Exception(response.Message);

                            // Only Value[0] is used, so further data sources are ignored. With an
                            // empty list, or a definition without a DataSet, the parsed
                            // DataSourceReference is kept unchanged.
                            Items sharedDataSource = JsonConvert.DeserializeObject<Items>(new StreamReader(response.Result as Stream).ReadToEnd());
                            if (sharedDataSource != null && sharedDataSource.Value != null && sharedDataSource.Value.Count > 0 && sharedDataSet.DataSet != null)
                                sharedDataSet.DataSet.Query.DataSourceReference = sharedDataSource.Value[0].Path;
                        }
                        else if (response != null)
                            throw new Exception(response.Message);
                    }
                    else if (response != null)
                        throw new Exception(response.Message);
                    sharedDataSets.Add(sharedDataSet);
                }
            }

            return sharedDataSets;
        }


        /// <summary>
        /// Gets the shared data source definitions for specified references
        /// </summary>
        /// <param name="dataSourceReferences">The SDS paths.</param>
        /// <returns>list of SDS definitions.</returns>
        public override List<DataSourceDefinition> GetSharedDataSourceDefinitions(List<string> dataSourceReferences)
        {
            // Follows the same two-step lookup as GetSharedDataSetDefinitions but skips the data
            // source query. It returns null for null input, and each entry is whatever
            // GetSharedDataSourceDefinition parses from the downloaded content.
            List<DataSourceDefinition> DataSourceDefinitions = null;
            if (dataSourceReferences != null)
            {
                DataSourceDefinitions = new List<DataSourceDefinition>();
                foreach (var refer in dataSourceReferences)
                {
                    var response = InvokeServerApiRequest(string.Format(GetCatalogItemApi, GetItemPath(refer)), RequestTypes.Get);
                    BoldReports.RDL.DOM.Server.DataSourceDefinition reportServerSharedDataSource = null;
                    if (response != null && response.IsSuccess && response.Result != null)
                    {
                        CatalogItem catalogItem = JsonConvert.DeserializeObject<CatalogItem>(new StreamReader(response.Result as Stream).ReadToEnd());
                        response = InvokeServerApiRequest(string.Format(GetCatalogItemApiValue, catalogItem.Id), RequestTypes.Get);
                        if (response != null && response.IsSuccess && response.Result != null)
                        {
                            BoldReports.RDL.DOM.ReportSerializer sd = new BoldReports.RDL.DOM.ReportSerializer();
                            reportServerSharedDataSource = sd.GetSharedDataSourceDefinition(response.Result as Stream);
                        }
                        else if (response != null)
                            throw new Exception(response.Message);
                    }
                    else if (response != null)
                        throw new Exception(response.Message);
                    DataSourceDefinitions.Add(reportServerSharedDataSource);
                }
            }

            return DataSourceDefinitions;
        }

        /// <summary>
        /// The method to get the reference of the report.
        /// </summary>
        /// <param name="reportDefinition">The report definition.</param>
        /// <returns>List of report reference.</returns>
        public override List<ReferenceInfo> GetSharedDataSourceReferences(BoldReports.RDL.DOM.ReportDefinition reportDefinition)
        {
            List<ReferenceInfo> references = null;

            // The report is identified by ReportPath. Each item returned by the server becomes a
            // ReferenceInfo with its Name and Path. A reply without a Value list yields null,
            // while an empty Value list yields an empty list.
            var response = InvokeServerApiRequest(string.Format(GetReportDataSourcesApi, GetItemPath(ReportPath)), RequestTypes.Get);
            if (!response.IsSuccess)
                throw new Exception(response.Message);
            Items dataSources = JsonConvert.DeserializeObject<Items>(new StreamReader(response.Result as Stream).ReadToEnd());

            if (dataSources != null && dataSources.Value != null)
            {
                references = new List<ReferenceInfo>();
                foreach (var item in dataSources.Value)
                {
                    BoldReports.Windows.Server.ReferenceInfo reference = new BoldReports.Windows.Server.ReferenceInfo();
                    reference.Name = item.Name;
                    reference.ReferencePath = item.Path;
                    references.Add(reference);
                }
            }

            return references;
        }

        /// <summary>
        /// The method to get the reference of the report.
        /// </summary>
        /// <param name="reportDefinition">The report definition.</param>
        /// <returns>List of report reference.</returns>
        public override List<ReferenceInfo> GetSharedDataSetReferences(BoldReports.RDL.DOM.ReportDefinition reportDefinition)
        {
            List<ReferenceInfo> references = null;

            // Mirrors GetSharedDataSourceReferences but queries the report's SharedDataSets
            // endpoint. Each item's Path becomes the ReferencePath used later by
            // GetSharedDataSetDefinitions.
            var response = InvokeServerApiRequest(string.Format(GetReportSharedDataSetsApi, GetItemPath(ReportPath)), RequestTypes.Get);
            if (!response.IsSuccess)
                throw new Exception(response.Message);
            Items datasets = JsonConvert.DeserializeObject<Items>(new StreamReader(response.Result as Stream).ReadToEnd());

            if (datasets != null && datasets.Value != null)
            {
                references = new List<ReferenceInfo>();
                foreach (var item in datasets.Value)
                {
                    BoldReports.Windows.Server.ReferenceInfo reference = new BoldReports.Windows.Server.ReferenceInfo();
                    reference.Name = item.Name;
                    reference.ReferencePath = item.Path;
                    references.Add(reference);
                }
            }

            return references;
        }

        /// <summary>
        /// Gets the report definition from report server.
        /// </summary>
        /// <param name="exception">The exception message.</param>
        /// <returns>The report definition.</returns>
        public override Stream GetReportDefinition(out string exception)
        {
            var response = InvokeServerApiRequest(string.Format(GetCatalogItemApi, GetItemPath(ReportPath)), RequestTypes.Get);
            // On a failed request, exception receives the server message before the throw. Callers
            // therefore see the same text both in the exception and in the out parameter.
            exception = null;
            if (response != null && response.IsSuccess && response.Result != null)
            {
                CatalogItem catalogItem = JsonConvert.DeserializeObject<CatalogItem>(new StreamReader(response.Result as Stream).ReadToEnd());
                response = InvokeServerApiRequest(string.Format(GetCatalogItemApiValue, catalogItem.Id), RequestTypes.Get);
                if (response != null && response.IsSuccess && response.Result != null)
                {
                    // The returned stream is the HTTP content read by InvokeServerApiRequest. The
                    // caller is responsible for reading it and disposing it.
                    return response.Result as Stream;
                }
                else if (response != null)
                {
                    exception = response.Message;
                    throw new Exception(response.Message);
                }
            }
            else if (response != null)
            {
                exception = response.Message;
                throw new Exception(response.Message);
            }
            // Reached only when a response object is null, which InvokeServerApiRequest never
            // produces. In practice every path above either returns a stream or throws.
            return base.GetReportDefinition(out exception);
        }

        /// <summary>
        /// Defines the get item definition.
        /// </summary>
        /// <param name="ItemPath">The item path.</param>
        /// <returns>Return item definition.</returns>
        public override ItemDefinition GetItemDefinition(string ItemPath)
        {
            ItemDefinition itemDefinition = new ItemDefinition();
            var response = InvokeServerApiRequest(string.Format(GetCatalogItemApi, GetItemPath(ItemPath)), RequestTypes.Get);
            if (response != null && response.IsSuccess && response.Result != null)
            {
                CatalogItem catalogItem = JsonConvert.DeserializeObject<CatalogItem>(new StreamReader(response.Result as Stream).ReadToEnd());

                response = InvokeServerApiRequest(string.Format(GetCatalogItemApiValue, catalogItem.Id), RequestTypes.Get);
                // FileContent is filled only when the content stream is a MemoryStream, whose
                // ToArray copies the whole body. Any other result goes to the throwing branch.
                if (response != null && response.IsSuccess && response.Result != null && response.Result is MemoryStream)
                {
                    itemDefinition.FileContent = (response.Result as MemoryStream).ToArray();

                    return itemDefinition;
                }
                else if (response != null)
                    throw new Exception(response.Message);
            }
            else if (response != null)
                throw new Exception(response.Message);

            return null;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Invoke the report server's API request.
        /// </summary>
        /// <param name="apiUrl">The api url.</param>
        /// <param name="type">The request type.</param>
        /// <returns>Return response model.</returns>
        private ApiHelperResponse InvokeServerApiRequest(string apiUrl, RequestTypes type = RequestTypes.Get)
        {
            // IsSuccess stays false unless a response arrives, so the caller always gets a
            // non-null model. Message is set only for error statuses and for a WebException that
            // carries a response.
            ApiHelperResponse responseModel = new ApiHelperResponse();

            HttpClientHandler handler = new HttpClientHandler();
            handler.Credentials = ReportServerCredential;

            // HttpClient resolves a relative path that starts with "/" against the host root,
            // discarding the base address's own path. The server URL's path is therefore copied
            // back onto the front of apiUrl.
            Uri url = new Uri(ReportServerUrl);
            string localPath = url.LocalPath.ToLower().Replace("/", "");
            if (localPath != "reports" && localPath != "reportserver")
                apiUrl = url.LocalPath.TrimEnd('/') + apiUrl;
            else
                apiUrl = "/Reports" + apiUrl;

            HttpClient client = new HttpClient(handler);

            try
            {
                client.BaseAddress = url;
                HttpResponseMessage response = null;
                if (type == RequestTypes.Get)
                {
                    // Result blocks until the request finishes, and failures raised inside the
                    // task arrive wrapped in an AggregateException. Only Get sends anything; any
                    // other request type leaves response null and IsSuccess false.
                    response = client.GetAsync(apiUrl).Result;
                }

                if (response != null)
                {
                    // On an error status, the body is read as text into Message and is also
                    // exposed as Result. Callers must check IsSuccess before treating Result as
                    // item content.
                    if (!response.IsSuccessStatusCode)
                        responseModel.Message = response.Content.ReadAsStringAsync().Result;
                    responseModel.Result = response.Content.ReadAsStreamAsync().Result;
                    responseModel.IsSuccess = response.IsSuccessStatusCode;
                }
            }
            catch (WebException ex)
            {
                // Apart from this branch, which copies the HTTP error body into Message, the catch
                // branches only clear IsSuccess. Message then stays null, and the exception
                // callers throw carries no server text.
                responseModel.IsSuccess = false;
                if (ex.Response is HttpWebResponse)
                {
                    string responsePayload = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                    responseModel.Message = responsePayload;
                }
            }
            catch (AggregateException)
            {
                responseModel.IsSuccess = false;
            }
            catch (HttpRequestException)
            {
                responseModel.IsSuccess = false;
            }
            finally
            {
                // By default GetAsync buffers the whole body before it returns, so the stream
                // placed in Result stays readable after the client is disposed. A new handler and
                // client are built for every call.
                client.Dispose();
            }
            return responseModel;
        }

        /// <summary>
        /// Defines the parse item path.
        /// </summary>
        /// <param name="path">The parse item path value.</param>
        /// <returns>The item path used to get the items.</returns>
        private string GetItemPath(string path)
        {
            // A GUID key is returned in its standard dashed form and used directly inside the
            // parentheses. Any other value is treated as a catalog path, and a null path throws at
            // StartsWith.
            string refer = path;
            Guid id = Guid.Empty;
            if (Guid.TryParse(refer, out id))
                return id.ToString();
            else
            {
                if (!refer.StartsWith("/"))
                    refer = "/" + refer;
                // Single quotes are doubled to escape them in the quoted key. For example,
                // "Sales/O'Brien" becomes "path='/Sales/O''Brien'", giving the URL
                // "/api/v2.0/CatalogItems(path='/Sales/O''Brien')".
                refer = "path=" + "'" + (refer.Replace("'", "''")) + "'";
                return refer;
            }
        }
        #endregion
    }
}
