using System;
using System.Collections.Generic;
using System.ComponentModel;
using BoldReports.Shared.Serializer;
using BoldReports.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Models;
using System.Linq;
using System.Drawing.Design;


namespace BoldReports
{
    /// <summary>
    /// Defines the properties of the DataManager that are serialized to the client-side widget.
    /// </summary>
    [HtmlTargetElement("bold-data-manager")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class DataSource : ReportsTagHelper
    {
        bool _enableCaching = false;
        SerializerMode serializerMode = SerializerMode.JavaScript;
        string url = null;
        string insertUrl = null;
        string updateUrl = null;
        int? timetoExpire = null;
        bool enableAjaxCache;
        string removeUrl = null;
        string crudUrl = null;
        string batchUrl = null;
        string adaptor = null;
        string table = null;
        object json = null;
        List<KeyValue> header = new List<KeyValue>();
        string accept = @"application/json;odata=light;q=1,application/json;odata=verbose;q=0.5";
        string key = null;
        int cachingPageSize;
        bool crossDomain = false;
        bool enableAntiForgery = false;
        string jsonp = null;
        string dataType = null;
        bool offline = false;
        bool requireFormat = false;
        Newtonsoft.Json.JsonSerializerSettings serializerSettings;

        /// <summary>
        /// Building the control details
        /// </summary>
        /// <returns></returns>
		protected override object GetControlDetails()
        {
            return new { type = typeof(DataControl) };
        }

        /// <summary>
        /// Gets or sets the URL. URL to read the data. URL acts as a single end point for all read,insert, update, and delete operations, control confers the type of action using actionObject.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        [JsonProperty("url")]
        [DefaultValue(null)]
        public string URL { get { return url; } set { url = value; } }

        /// <summary>
        /// Gets or sets the insert URL. URL which handles the insert operation of remote data. It has two parameters, added records, and changed records.
        /// </summary>
        /// <value>
        /// The insert URL.
        /// </value>
        [JsonProperty("insertUrl")]
        [DefaultValue(null)]
        public string InsertURL { get { return insertUrl; } set { insertUrl = value; } }

        /// <summary>
        /// Gets or sets the update URL. URL which handles update operation of remote data. If insertUrl and removeUrl is not assigned, batch editing backend action will perform using crudUrl instead.
        /// </summary>
        /// <value>
        /// The update URL.
        /// </value>
        [JsonProperty("updateUrl")]
        [DefaultValue(null)]
        public string UpdateURL { get { return updateUrl; } set { updateUrl = value; } }

        /// <summary>
        /// Gets or sets the size of the caching page.  Number of record that is pre fetched from remote URL. Value is set in Remote Data binding scenarios
        /// </summary>
        /// <value>
        /// The size of the caching page.
        /// </value>
        [JsonProperty("cachingPageSize")]
        [DefaultValue(null)]
        public int CachingPageSize { get { return cachingPageSize; } set { cachingPageSize = value; } }

        /// <summary>
        /// Gets or sets the time till expiration. Defines the duration(in ms) of time the cached page has to available before it fetch the record from URL
        /// </summary>
        /// <value>
        /// The time till expiration.
        /// </value>
        [JsonProperty("timeTillExpiration")]
        [DefaultValue(null)]
        public int? TimeTillExpiration { get { return timetoExpire; } set { timetoExpire = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether [enable caching]. Dynamically Enable/Disable pagecaching for url binding
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable caching]; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("enableCaching")]
        [DefaultValue(false)]
        public bool EnableCaching { get { return _enableCaching; } set { _enableCaching = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether [enable page ajax cache]. Enables or Disable cache on the ajax request used to fetched the records from the url.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable page ajax cache]; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("enableAjaxCache")]
        [DefaultValue(true)]
        public bool EnableAjaxCache { get { return enableAjaxCache; } set { enableAjaxCache = value; } }

        /// <summary>
        /// Gets or sets the remove URL. URL which handles remove operation of remote data. If insertUrl and updateUrl is not assigned, batch editing backend action will performing using crudUrl instead
        /// </summary>
        /// <value>
        /// The remove URL.
        /// </value>
        [JsonProperty("removeUrl")]
        [DefaultValue(null)]
        public string RemoveURL { get { return removeUrl; } set { removeUrl = value; } }

        /// <summary>
        /// Gets or sets the CRUD URL. URL which handles saveChanges operations of batch editing.
        /// </summary>
        /// <value>
        /// The CRUD URL.
        /// </value>
        [JsonProperty("crudUrl")]
        [DefaultValue(null)]
        public string CrudURL { get { return this.crudUrl; } set { this.crudUrl = value; } }

        /// <summary>
        /// Gets or sets the batch URL. URL for OData batch operation
        /// </summary>
        /// <value>
        /// The batch URL.
        /// </value>
        [JsonProperty("batchUrl")]
        [DefaultValue(null)]
        public string BatchURL { get { return batchUrl; } set { batchUrl = value; } }

        /// <summary>
        /// Gets or sets the adaptor, to customize the request and response made into service calls.
        /// </summary>
        /// <value>
        /// The adaptor.
        /// </value>
        [JsonProperty("adaptor")]
        [DefaultValue(null)]
        public string Adaptor { get { return adaptor; } set { adaptor = value; } }

        /// <summary>
        /// Gets or sets the one or more row data from a table to perform the CRUD operation.
        /// </summary>
        /// <value>
        /// The table.
        /// </value>
        [JsonProperty("table")]
        [DefaultValue(null)]
        public string Table { get { return table; } set { table = value; } }

        /// <summary>
        /// Gets or sets the json. Data collection used in batch  binding. Locally present data that undergoes binding process.
        /// </summary>
        /// <value>
        /// The json.
        /// </value>
        [JsonProperty("json")]
        [DefaultValue(null)]
        [JsonConverter(typeof(DataManagerConverter))]
        public object Json { get { return json; } set { json = value; } }

        /// <summary>
        /// Gets or sets the header key value pair. HTTP request headers to add with each AJAX request
        /// </summary>
        /// <value>
        /// The Header.
        /// </value>
        [JsonProperty("headers")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Dictionary<string, object>> Headers
        {
            get
            {
                List<Dictionary<string, object>> collection = new List<Dictionary<string, object>>();
                foreach (var item in header)
                {
                    collection.Add(new Dictionary<string, object> { { item.Key, item.Value } });
                }
                return collection;
            }
            set
            {
                Utils.KeyValueToDictionary(header, value);
            }
        }

        /// <summary>
        /// Gets the header key value pair. HTTP request headers to add with each AJAX request
        /// </summary>
        /// <value>
        /// The Header.
        /// </value>
        [JsonIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [PersistenceModeAttribute(PersistenceMode.InnerProperty)]
        [Editor(typeof(KeyValueCollectionEditor), typeof(UITypeEditor))]
        public List<KeyValue> Header
        {
            get { return header; }
        }

        /// <summary>
        /// Gets or sets the accept. Accepting the numerous odata versions.
        /// </summary>
        /// <value>
        /// The accept.
        /// </value>
        [JsonProperty("accept")]
        [DefaultValue(@"application/json;odata=light;q=1,application/json;odata=verbose;q=0.5")]
        public string Accept { get { return accept; } set { accept = value; } }

        /// <summary>
        /// Gets or sets the secret key that grants access for private resources.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        [JsonProperty("key")]
        [DefaultValue(null)]
        public string Key { get { return key; } set { key = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether [cross domain].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [cross domain]; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("crossDomain")]
        [DefaultValue(false)]
        public bool CrossDomain { get { return crossDomain; } set { crossDomain = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether [enable anti forgery].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable anti forgery]; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("antiForgery")]
        [DefaultValue(false)]
        public bool EnableAntiForgery { get { return enableAntiForgery; } set { enableAntiForgery = value; } }

        /// <summary>
        /// Gets or sets the JSONP.
        /// </summary>
        /// <value>
        /// The JSONP.
        /// </value>
        [JsonProperty("jsonp")]
        [DefaultValue(null)]
        public string Jsonp { get { return jsonp; } set { jsonp = value; } }

        /// <summary>
        /// Gets or sets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        [JsonProperty("dataType")]
        [HtmlAttributeName("datatype")]
        [DefaultValue(null)]
        public string DataType { get { return dataType; } set { dataType = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether [enable offline].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable offline]; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("offline")]
        [DefaultValue(false)]
        public bool Offline { get { return offline; } set { offline = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether [require format].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [require format]; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("requireFormat")]
        [DefaultValue(false)]
        public bool RequireFormat { get { return requireFormat; } set { requireFormat = value; } }

        /// <summary>
        /// Gets or sets the serialization of Url Binding dataSources.
        /// </summary>
        /// <value>
        /// The serialized Value.
        /// </value>
        [DefaultValue(SerializerMode.JavaScript)]
        [JsonConverter(typeof(StringEnumConverter))]
        [Bindable(true)]
        public SerializerMode SerializerMode { get { return serializerMode; } set { serializerMode = value; } }

        /// <summary>
        /// Gets or sets the serializer settings
        /// </summary>
        /// <value>
        /// The serialized Value.
        /// </value>
        [DefaultValue(null)]
        public object SerializerSettings { get { return serializerSettings; } set { serializerSettings = (Newtonsoft.Json.JsonSerializerSettings)value; } }
    }
}
