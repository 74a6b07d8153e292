using System.Collections.Generic;
using System.ComponentModel;

namespace BoldReports
{
    /// <summary>
    /// Manages data for on any data sources
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// [Optional] Gets or sets the number of records to skip
        /// </summary>
        [DefaultValue(null)]
        public int Skip { get; set; }

        /// <summary>
        /// [Optional] Gets or sets the number of records to take
        /// </summary>
        [DefaultValue(null)]
        public int Take { get; set; }

        /// <summary>
        /// [Optional] Gets or sets the anti-forgery token
        /// </summary>
        public string antiForgery { get; set; }

        /// <summary>
        /// Gets or sets whether the server query needs to return count with result.
        /// </summary>
        [DefaultValue(null)]
        public bool RequiresCounts { get; set; }

        /// <summary>
        /// Name of the Table in DataSource.
        /// </summary>
        public string Table { get; set; }

        /// <summary>
        /// To get GroupBy queries
        /// </summary>
        public List<string> Group { get; set; }

        /// <summary>
        /// To get Select queries
        /// </summary>
        public List<string> Select { get; set; }

        /// <summary>
        /// To get Expand queries
        /// </summary>
        public List<string> Expand { get; set; }

        /// <summary>
        /// To get Sorting details
        /// </summary>
        public List<Sort> Sorted { get; set; }

        /// <summary>
        /// To get Searching details
        /// </summary>
        public List<SearchFilter> Search { get; set; }

        /// <summary>
        /// To get where clause.
        /// </summary>
        public List<WhereFilter> Where { get; set; }

        /// <summary>
        /// To get Aggregate details
        /// </summary>
        public List<Aggregate> Aggregates { get; set; }
    }
}
