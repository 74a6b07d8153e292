/*
 * Base for report server clients, serialized with Newtonsoft.Json. The JsonProperty attributes
 * make the internal report parameters and server flag travel with the public connection settings.
 * Every operation is virtual with a do-nothing default that returns null, false or its input
 * unchanged, so a subclass overrides only what its server supports. These defaults set out
 * parameters such as exception and items to null, so a false result alone carries no reason.
 */
using System.Collections.Generic;
using BoldReports.RDL.DOM;
using BoldReports.Web;
using Newtonsoft.Json;
namespace Syncfusion.Reports.EJ.Server
{
    [JsonObject]
    internal abstract class ReportServer
    {
        [JsonProperty]
        public string ReportServerUrl { get; set; }
        [JsonProperty]
        public bool PreAuthenticate { get; set; }
        [JsonProperty]
        public System.Net.ICredentials ReportServerCredential { get; set; }
        [JsonProperty]
        public ReportServerFormsCredential ReportServerFormsCredential { get; set; }
        [JsonProperty]
        internal ReportParameters SSRSReportParameters { get; set; }
        [JsonProperty]
        internal bool IsServerReport { get; set; }
        [JsonProperty]
        public string ReportPath { get; set; }
        [JsonProperty]
        public Dictionary<string, string> DataSourceMappingInfo { get; set; }
        [JsonProperty]
        public Dictionary<string, string> DataSetMappingInfo { get; set; }
        [JsonProperty]
        public bool IsFavoriteReport { get; set; }

        /// <summary>
        /// GetReport, GetReportLink and GetReportParameters return null by default, meaning no
        /// report, link or parameters are available.
        /// </summary>
        public virtual System.IO.Stream GetReport()
        {
            return null;
        }

        public virtual string GetReportLink()
        {
            return null;
        }

        public virtual BoldReports.RDL.DOM.ReportParameters GetReportParameters()
        {
            return null;
        }

        /// <summary>
        /// The default pair is the identity: encrypting and then decrypting returns the same text,
        /// whatever the itemType.
        /// </summary>
        public virtual string EncryptString(string inputString, ItemTypeEnum itemType)
        {
            return inputString;
        }

        public virtual string DecryptString(string inputString, ItemTypeEnum itemType)
        {
            return inputString;
        }

        public virtual byte[] GetItemDefinition(string itemName)
        {
            return null;
        }

        public virtual List<CatalogItem> GetItems(string folderName, ItemTypeEnum type)
        {
            return null;
        }

        /// <summary>
        /// The defaults for CreateItem, CreateReport and CreateCategory report failure or null and
        /// leave exception null, so callers that show exception text get nothing from them.
        /// </summary>
        public virtual bool CreateItem(ItemTypeEnum itemType, string itemName, string folderName, bool Overwrite, byte[] itemData, out string exception)
        {
            exception = null;
            return false;
        }

        public virtual bool EditReport(byte[] reportdata)
        {
            return false;
        }

        public virtual bool CreateReport(string reportname, string folderName, byte[] reportdata, out string exception)
        {
            exception = null;
            return false;
        }

        public virtual object CreateCategory(string categoryName, string description, out string exception)
        {
            exception = null;
            return null;
        }

        /// <summary>
        /// The shared reference and definition lookups default to null rather than an empty list,
        /// so callers that iterate the result must check for null first.
        /// </summary>
        public virtual List<ReferenceInfo> GetSharedDataSourceReferences(BoldReports.RDL.DOM.ReportDefinition reportDefinition)
        {
            return null;
        }

        public virtual List<ReferenceInfo> GetSharedDataSetReferences(BoldReports.RDL.DOM.ReportDefinition reportDefinition)
        {
            return null;
        }

        public virtual List<BoldReports.RDL.DOM.Server.DataSourceDefinition> GetSharedDataSourceDefinitions(List<string> dataSource)
        {
            return null;
        }

        public virtual List<BoldReports.RDL.DOM.Server.SharedDataSet> GetSharedDataSetDefinitions(List<string> references)
        {
            return null;
        }

        public virtual bool SetReportDefinition(byte[] reportData)
        {
            return false;
        }

        /// <summary>
        /// Both overloads default to false with items null, so a caller must check the result
        /// before using the list.
        /// </summary>
        public virtual bool GetCatalogItem(string folderName, out List<CatalogItem> items)
        {
            items = null;
            return false;
        }

        public virtual bool GetCatalogItem(string folderName, ItemTypeEnum type, out List<CatalogItem> items)
        {
            items = null;
            return false;
        }

        public virtual System.IO.Stream GetReportDefinition(out string exception)
        {
            exception = null;
            return null;
        }
    }

    /// <summary>
    /// Pairs a name with the path it refers to; GetSharedDataSourceReferences and
    /// GetSharedDataSetReferences return lists of these.
    /// </summary>
    [JsonObject]
    internal class ReferenceInfo
    {
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string ReferencePath { get; set; }
    }

    /// <summary>
    /// Folder entry as GetItems and GetCatalogItem list it. It is a separate type from the
    /// ReportingService2005 CatalogItem, which carries only Name and Type.
    /// </summary>
    [JsonObject]
    internal class CatalogItem
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public ItemTypeEnum Type { get; set; }

        [JsonProperty]
        public string PartType { get; set; }

        [JsonProperty]
        public string Id { get; set; }

        [JsonProperty]
        public string Description { get; set; }

        [JsonProperty]
        public string CreatedBy { get; set; }

        [JsonProperty]
        public string LastModifiedBy { get; set; }

        [JsonProperty]
        public string Extension { get; set; }
    }
}
