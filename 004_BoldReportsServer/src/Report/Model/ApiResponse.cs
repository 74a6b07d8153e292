using System;

namespace BoldReports.Server.Report.Model
{
    /// <summary>
    /// Response of the report server's update services, and body of its failures.
    /// </summary>
    public class ApiResponse
    {
        /// <summary>
        /// Gets or sets api status
        /// </summary>
        public bool ApiStatus { get; set; }

        /// <summary>
        /// Gets or sets message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets status code
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the version the update made
        /// </summary>
        public int Version { get; set; }
    }

    /// <summary>
    /// Response of the report server's add services.
    /// </summary>
    public class ApiItemResponse
    {
        /// <summary>
        /// Gets or sets status
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// Gets or sets message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets status code
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the id of the added item
        /// </summary>
        public Guid PublishedItemId { get; set; }
    }

    /// <summary>
    /// Item of the report server's item listing.
    /// </summary>
    public class ApiItemDetail
    {
        /// <summary>
        /// Gets or sets item id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets item name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets item type
        /// </summary>
        public ItemType ItemType { get; set; }

        /// <summary>
        /// Gets or sets display name of the creator
        /// </summary>
        public string CreatedByDisplayName { get; set; }

        /// <summary>
        /// Gets or sets created date, as displayed
        /// </summary>
        public string CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets full name of the last modifier
        /// </summary>
        public string ModifiedByFullName { get; set; }

        /// <summary>
        /// Gets or sets modified date, as displayed
        /// </summary>
        public string ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets modified date (UTC)
        /// </summary>
        public DateTime ItemModifiedDate { get; set; }
    }
}
