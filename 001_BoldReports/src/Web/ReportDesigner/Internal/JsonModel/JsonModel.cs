/*
 * Shapes exchanged as JSON with the report designer: a data source with credentials and SSH
 * settings, SQL text with its visual query model, a report directory tree, name-to-id mappings for
 * data sources and datasets, shared data details and table columns.
 */
namespace BoldReports.Web.ReportDesigner.Internal.JsonModel
{
    using System;
    using System.Collections.Generic;
    using System.IO.Compression;
    using System.Web;
    using BoldReports.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.Web;
    using BoldReports.Web.ReportDesigner;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Designer-side form of a data source; its fields largely match ConnectionProperties, but
    /// CustomProperties is a list here.
    /// </summary>
    public class DataSource
    {
        public string Name { get; set; }

        public string ConnectionString { get; set; }

        public string Provider { get; set; }

        public bool IsIntegrated { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool ImpersonateUser { get; set; }

        public BoldReports.RDL.DOM.SecurityType SecurityType { get; set; }

        public IList<CustomProperty> CustomProperties { get; set; }

        public EmbeddedData EmbeddedData { get; set; }

        public SSHConnectionSettings SSHConnectionSettings { get; set; }

    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed.")]
    public class SQLQueryInfo
    {
        public string QueryText { get; set; }

        public QueryBuilderDesignInfo QueryModel { get; set; }
    }

    /// <summary>
    /// One node of a directory tree; children sit in DirectoryItems.
    /// </summary>
    public class ReportDirectory
    {
        /// <summary>
        /// Starts DirectoryItems as an empty list so a new node can take children without a null
        /// check.
        /// </summary>
        public ReportDirectory() { this.DirectoryItems = new List<ReportDirectory>(); }

        public string Name { get; set; }

        public string ParentName { get; set; }

        public string Id { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public string Type { get; set; }

        public List<ReportDirectory> DirectoryItems { get; set; }
    }

    public class DataSourceMapping
    {
        public string Name { get; set; }

        public string DataSourceId { get; set; }
    }

    public class DataSetMapping
    {
        public string Name { get; set; }

        public string DataSetId { get; set; }
    }

    public class SharedDataInfo
    {
        public bool IsRequiredCredential { get; set; }

        public string DataProvider { get; set; }

        /// <summary>
        /// Held as text; DataExtensionEnumConvertor.GetSecurityType maps such text to the enum.
        /// </summary>
        public string SecurityType { get; set; }

    }

    public class TableColumns
    {
        public string Name { get; set; }

        public string DataType { get; set; }
    }
}
