using System.Collections.Generic;
using BoldReports.Shared.Serializer;
using Newtonsoft.Json;
using System.Reflection;
using System.Linq;

namespace BoldReports
{
    /// <summary>
    /// Handles the DataManger Client-side Definitions
    /// Cannot inherit the ReportsTagHelper.
    /// </summary>
    public class DataSourceBuilder : IPropertiesBuilder
    {
        /// <summary>
        /// The data manger
        /// </summary>
        public DataControl dataManger;
        /// <summary>
        /// The data source
        /// </summary>
        public DataSource dataSource = new DataSource();

        /// <summary>
        /// Datas the source builder.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        public DataSourceBuilder(DataSource dataSource)
        {
            this.dataSource = dataSource;
        }

        /// <summary>
        /// Datas the source builder.
        /// </summary>
        /// <param name="dataManger">The data manger.</param>
        public DataSourceBuilder(DataControl dataManger)
        {
            this.dataManger = dataManger;
            this.dataSource = dataManger.DataModel;
        }

        /// <summary>
        /// Functionalities Description :Specify the URL to read the data.
        /// </summary>
        /// <param name="url">Url.</param>
        public DataSourceBuilder URL(string url)
        {
            dataSource.URL = url;
            return this;
        }

        /// <summary>
        /// Functionalities Description : Specify the local path for the client-side insert action for remote data binding.
        /// </summary>
        /// <param name="insertUrl">Insert url.</param>
        public DataSourceBuilder InsertURL(string insertUrl)
        {
            dataSource.InsertURL = insertUrl;
            return this;
        }

        /// <summary>
        /// Functionalities Description : Specify the client-side caching page size for the server mode processing
        /// </summary>
        /// <param name="cachingPageSize">Caching page size.</param>
        public DataSourceBuilder CachingPageSize(int cachingPageSize)
        {
            dataSource.CachingPageSize = cachingPageSize;
            return this;
        }

        /// <summary>
        ///Functionalities Description : Specify the local path for the client-side update action for remote data binding.
        /// </summary>
        /// <param name="updateUrl">Update URL.</param>
        public DataSourceBuilder UpdateURL(string updateUrl)
        {
            dataSource.UpdateURL = updateUrl;
            return this;
        }

        /// <summary>
        /// Functionality Description : Specifies the duration the cached page is available before it is fetched again.
        /// </summary>
        /// <param name="timeToExpire">Pass the expiration time.</param>
        public DataSourceBuilder TimeTillExpiration(int? timeToExpire)
        {
            dataSource.TimeTillExpiration = timeToExpire;
            return this;
        }

        /// <summary>
        /// Enable page caching
        /// </summary>
        public DataSourceBuilder EnableCaching()
        {
            dataSource.EnableCaching = true;
            return this;
        }

        /// <summary>
        /// Functionalities Description : Specifies whether to enable cache on the ajax request.
        /// </summary>
        /// <param name="enableAjaxCache">Pass the enable cache true/false value.</param>
        public DataSourceBuilder EnableAjaxCache(bool enableAjaxCache)
        {
            dataSource.EnableAjaxCache = enableAjaxCache;
            return this;
        }

        /// <summary>
        /// Specify the SerializationMode
        /// </summary>
        /// <param name="serializerMode">serializer mode</param>
        public DataSourceBuilder SerializerMode(SerializerMode serializerMode)
        {
            dataSource.SerializerMode = serializerMode;
            return this;
        }

        /// <summary>
        /// Specify the serializer settings
        /// </summary>
        /// <param name="serializerSettings">serializer settings</param>
        public DataSourceBuilder SerializerSettings(JsonSerializerSettings serializerSettings)
        {
            dataSource.SerializerSettings = serializerSettings;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Specify the local path for the client-side remove action for remote data binding.
        /// </summary>
        /// <param name="removeUrl">Remove url.</param>
        public DataSourceBuilder RemoveURL(string removeUrl)
        {
            dataSource.RemoveURL = removeUrl;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  URL for all CRUD operations.
        /// </summary>
        /// <param name="crudUrl">CRUD url.</param>
        public DataSourceBuilder CrudURL(string crudUrl)
        {
            dataSource.CrudURL = crudUrl;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Specify the remote binding Batchurl
        /// </summary>
        /// <param name="batchURL">Batch url.</param>
        public DataSourceBuilder BatchURL(string batchURL)
        {
            dataSource.BatchURL = batchURL;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Specify the adaptor details to bind the remote and other adaptor source to the DataManager.
        /// </summary>
        /// <param name="adaptor">Adaptor string.</param>
        public DataSourceBuilder Adaptor(string adaptor)
        {
            dataSource.Adaptor = adaptor;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Specify the adaptor details to bind the remote and other adaptor source to the DataManager.
        /// </summary>
        /// <param name="adaptor">Adaptor.</param>
        public DataSourceBuilder Adaptor(AdaptorType adaptor)
        {
            StringEnumConverter conv = new StringEnumConverter();
            IDictionary<string, object> dict = conv.BuildJsonDictionary(adaptor);
            dataSource.Adaptor = dict["AdaptorType"].ToString();
            return this;
        }

        /// <summary>
        /// Functionalities Description :  To perform the inline edit operation under remote data service from the model. IE perform CRUD operation within one or more data row.
        /// </summary>
        /// <param name="table">Table.</param>
        public DataSourceBuilder Table(string table)
        {
            dataSource.Table = table;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Data collection used in batch binding. Locally present data that undergoes binding process.
        /// </summary>
        /// <param name="json">JSON.</param>
        public DataSourceBuilder Json(object json)
        {
            dataSource.Json = json;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Specify the header details for service request.
        /// </summary>
        /// <param name="headers">Header.</param>
        public DataSourceBuilder Headers(System.Action<HeaderBuilder> headers)
        {
            HeaderBuilder builder = new HeaderBuilder(this.dataSource.Headers);
            headers.Invoke(builder);
            dataSource.Headers = builder.headers;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  HTTP request headers to add with each AJAX request
        /// </summary>
        /// <param name="headers">headers.</param>
        public DataSourceBuilder Headers(object headers)
        {
            HeaderBuilder builder = new HeaderBuilder(dataSource.Headers);
            builder.Add(headers);
            dataSource.Headers = builder.headers;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Specify the odata version for service request.
        /// </summary>
        /// <param name="accept">Accept.</param>
        public DataSourceBuilder Accept(string accept)
        {
            dataSource.Accept = accept;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Specify the secret key to access the service request for authentication.
        /// </summary>
        /// <param name="key">Key.</param>
        public DataSourceBuilder Key(string key)
        {
            dataSource.Key = key;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  allow the cross domain from other web page
        /// </summary>
        /// <param name="crossDomain">If set to <c>true</c> cross domain.</param>
        public DataSourceBuilder CrossDomain(bool crossDomain)
        {
            dataSource.CrossDomain = crossDomain;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  enables a antiforgery for remote binding operation
        /// </summary>
        /// <param name="enableAntiForgery">If set to <c>true</c> enable anti forgery.</param>
        public DataSourceBuilder EnableAntiForgery(bool enableAntiForgery)
        {
            dataSource.EnableAntiForgery = enableAntiForgery;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Set as jsonp when request need to be cross domain URL is in different domain, or need to render JSONP response.
        /// </summary>
        /// <param name="jsonp">Jsonp.</param>
        public DataSourceBuilder Jsonp(string jsonp)
        {
            dataSource.Jsonp = jsonp;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Specify the data type of service request is json or jsonp
        /// </summary>
        /// <param name="dataType">Data type.</param>
        public DataSourceBuilder DataType(string dataType)
        {
            dataSource.DataType = dataType;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Initialize the Offline mode the cache all request, and downloadies the data once in given interval time
        /// </summary>
        /// <param name="offline">If set to <c>true</c> offline.</param>
        public DataSourceBuilder Offline(bool offline)
        {
            dataSource.Offline = offline;
            return this;
        }

        /// <summary>
        /// Functionalities Description :  Enable the format for OData service
        /// </summary>
        /// <param name="requireFormat">If set to <c>true</c> require format.</param>
        public DataSourceBuilder Accept(bool requireFormat)
        {
            dataSource.RequireFormat = requireFormat;
            return this;
        }

        /// <summary>
        /// Renders the DataSource HTML to the Writer
        /// </summary>
        public void Render()
        {
            dataManger.Render();
        }

        /// <summary>
        /// Returns the DataSource HTML as String
        /// </summary>
        public string ToHtmlString()
        {
            return dataManger.ToHtmlString();
        }
    }

    /// <summary>
    /// Generates the headers
    /// </summary>
    public class HeaderBuilder
    {
        /// <summary>
        /// Gets or sets the headers.
        /// </summary>
        /// <value>
        /// The headers.
        /// </value>
        public List<Dictionary<string, object>> headers { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderBuilder"/> class.
        /// </summary>
        /// <param name="header">The header.</param>
        public HeaderBuilder(List<Dictionary<string, object>> header)
        {
            headers = header;
        }

        /// <summary>
        /// Adds the specified headers.
        /// </summary>
        /// <param name="headers">The headers.</param>
        /// <returns></returns>
        public HeaderBuilder Add(object headers)
        {
            var properties = headers.GetType().GetProperties();

            foreach (PropertyInfo proper in properties)
            {
                this.headers.Add(new Dictionary<string, object> { { proper.Name, proper.GetValue(headers, null) } });
            }
            return this;
        }

        /// <summary>
        /// Adds the specified header.
        /// </summary>
        /// <param name="key">The header name.</param>
        /// <param name="value">The header value.</param>
        /// <returns></returns>
        public HeaderBuilder Add(string key, object value)
        {
            headers.Add(new Dictionary<string, object> { { key, value } });
            return this;
        }
    }
}
