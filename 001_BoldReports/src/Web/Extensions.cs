namespace BoldReports.Web
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.ItemModel;
    using Newtonsoft.Json;

    /// <summary>
    /// The help class with list of extensions for data processing, rendering report and export/print services.
    /// </summary>
    [JsonObject]
    public class Extension
    {
        /// <summary>
        /// Gets or sets the extension's unique name. The name of the extension to be used to access the extension using extension helper.
        /// </summary>  
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the class internal name. This string must have $ReportExtension$ namespace. Provide the desired class name to this string while implementing any new card type.
        /// </summary>
        [JsonProperty]
        public string ClassType { get; set; }

        /// <summary>
        /// Gets or sets the assemmbly name of the assembly which has the class of extension type.
        /// </summary>
        [JsonProperty]
        public string AssemblyName { get; set; }

        /// <summary>
        /// Gets or sets the assembly path of the assembly which has the class of extension type.
        /// </summary>
        [JsonProperty]
        public string AssemblyLocation { get; set; }

        /// <summary>
        /// Gets or sets the instance of the extension.
        /// </summary>
        [JsonProperty]
        public object ExtensionInstance { get; set; }

        /// <summary>
        /// Gets or sets the type of the extension.
        /// </summary>
        [JsonProperty]
        public Type ExtensionObjectType { get; set; }

        /// <summary>
        /// Gets or sets the type of the extension.
        /// </summary>
        [JsonProperty]
        public ExtensionType ExtensionType { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the extension object instance.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, object> CustomProperties { get; set; }

        /// <summary>
        /// Gets or sets the is built in extension.
        /// </summary>
        [JsonProperty]
        internal bool IsBuiltInExtension { get; set; }
    }

    /// <summary>
    /// The help class with list of extensions for data processing, rendering report and export/print services.
    /// </summary>
    [JsonObject]
    public class ExtensionHelper
    {
        /// <summary>
        /// Gets or sets the uploaded report's path. Used to read the SharedDataset in report.
        /// </summary>
        [JsonProperty]
        public string ReportPath { get; set; }

        /// <summary>
        /// Gets or sets the logger to enable logging when extension is used.
        /// </summary>
        [JsonIgnore]
        public IReportLogger Logger { get; set; }

        /// <summary>
        /// Gets or sets the firewall settings to be used when data extensions makes web request.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, FirewallSettings> FirewallSettings { get; set; }

        /// <summary>
        /// Gets or sets the common properties.
        /// </summary>
        [JsonProperty]
        internal CommonProperties CommonProperties { get; set; }

        /// <summary>
        /// Gets or sets the data processed results for each dataset.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, IEnumerable> DataSetResults { get; set; }

        /// <summary>
        /// Gets or sets the actual DataSets from report dom model.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, BoldReports.RDL.DOM.DataSet> DataSets { get; set; }


        /// <summary>
        /// Gets or sets the application specific data to be used in extension.
        /// </summary>
        [JsonProperty]
        public object ApplicationData { get; set; }

    }
}
