using System;
using System.Collections.Generic;

namespace BoldReports.Server.Report.Model
{
    /// <summary>
    /// Request of the report server's item services (download, data sources, datasets, files, favorites).
    /// </summary>
    public class ItemRequest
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
        /// Gets or sets item name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets server path, as /category/report
        /// </summary>
        public string ServerPath { get; set; }

        /// <summary>
        /// Gets or sets version id
        /// </summary>
        public string VersionId { get; set; }

        /// <summary>
        /// Gets or sets the names or ids of the shared items a report refers to
        /// </summary>
        public List<string> ReportReferences { get; set; }

        /// <summary>
        /// Gets or sets favorite value
        /// </summary>
        public bool FavoriteValue { get; set; }
    }

    /// <summary>
    /// Request of the item name check.
    /// </summary>
    public class AvailableItem
    {
        /// <summary>
        /// Gets or sets item type name
        /// </summary>
        public string ItemType { get; set; }

        /// <summary>
        /// Gets or sets item name
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// Gets or sets category name
        /// </summary>
        public string CategoryName { get; set; }
    }
}
