using System;
using System.Collections.Generic;

namespace BoldReports.Server.Report.Model
{
    /// <summary>
    /// Request to add a category or a report.
    /// </summary>
    public class ApiReportAdd
    {
        /// <summary>
        /// Gets or sets item type
        /// </summary>
        public ItemType ItemType { get; set; }

        /// <summary>
        /// Gets or sets item name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets item content
        /// </summary>
        public byte[] ItemContent { get; set; }

        /// <summary>
        /// Gets or sets server path (/category for a new report, /category/report for an update)
        /// </summary>
        public string ServerPath { get; set; }

        /// <summary>
        /// Gets or sets whether the report is public
        /// </summary>
        public bool IsPublic { get; set; }

        /// <summary>
        /// Gets or sets the server data sources the report's data sources map to
        /// </summary>
        public List<DataSourceMappingInfo> DataSourceMappingInfo { get; set; }

        /// <summary>
        /// Gets or sets the server datasets the report's datasets map to
        /// </summary>
        public List<DatasetMappingInfo> DataSetMappingInfo { get; set; }
    }

    /// <summary>
    /// Request to update a report.
    /// </summary>
    public class ApiReportUpdate : ApiReportAdd
    {
        /// <summary>
        /// Gets or sets item id
        /// </summary>
        public Guid ItemId { get; set; }

        /// <summary>
        /// Gets or sets category id
        /// </summary>
        public Guid CategoryId { get; set; }
    }

    /// <summary>
    /// Request to add a shared dataset.
    /// </summary>
    public class ApiReportDataSetAdd
    {
        /// <summary>
        /// Gets or sets dataset name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets item content
        /// </summary>
        public byte[] ItemContent { get; set; }

        /// <summary>
        /// Gets or sets the server data sources the dataset's data source maps to
        /// </summary>
        public List<DataSourceMappingInfo> DataSourceMappingInfo { get; set; }
    }

    /// <summary>
    /// Request to update a shared dataset, found by id or by name.
    /// </summary>
    public class ApiReportDataSetUpdate : ApiReportDataSetAdd
    {
        /// <summary>
        /// Gets or sets item type
        /// </summary>
        public ItemType ItemType { get; set; }

        /// <summary>
        /// Gets or sets item id
        /// </summary>
        public Guid ItemId { get; set; }

        /// <summary>
        /// Gets or sets dataset name
        /// </summary>
        public string DataSetName { get; set; }
    }

    /// <summary>
    /// Maps a report's data source to a server data source, by id or by name.
    /// </summary>
    public class DataSourceMappingInfo
    {
        /// <summary>
        /// Gets or sets the data source name in the report
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the server data source id
        /// </summary>
        public string DataSourceId { get; set; }

        /// <summary>
        /// Gets or sets the server data source name
        /// </summary>
        public string DataSourceName { get; set; }
    }

    /// <summary>
    /// Maps a report's dataset to a server dataset, by id or by name.
    /// </summary>
    public class DatasetMappingInfo
    {
        /// <summary>
        /// Gets or sets the dataset name in the report
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the server dataset id
        /// </summary>
        public string DataSetId { get; set; }

        /// <summary>
        /// Gets or sets the server dataset name
        /// </summary>
        public string DataSetName { get; set; }
    }
}
