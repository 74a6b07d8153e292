using System;
using System.Collections.Generic;

namespace BoldReports
{
    /// <summary>
    /// SortDescriptor
    /// </summary>
    public class Sort
    {
        /// <summary>
        /// Gets or sets the field name by which the data should be sorted.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the direction by which the data should be sorted. Accepted values are “Descending” and “Ascending”.
        /// </summary>
        public string Direction { get; set; }
    }

    /// <summary>
    /// Provides information related to data filtering based on a particular column value.
    /// </summary>
    public class SearchFilter
    {

        /// <summary>
        /// Gets or sets the array of column names. Datamanager will perform the searching based on the column names defined for every search criteria
        /// </summary>
        public List<string> Fields { get; set; }

        /// <summary>
        /// Gets or sets the searching criteria.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the comparing operation equal, less than, greater than etc.
        /// </summary>
        public string Operator { get; set; }
    }

    /// <summary>
    /// Provides information related to aggregate function.
    /// </summary>
    public class Aggregate
    {
        /// <summary>
        /// Gets or sets the column name on which need to perform aggregate operation.
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// Gets or sets the operation to be performed such as sum, min, max.
        /// </summary>
        public string Type { get; set; }
    }

    /// <summary>
    /// Provides information related to data filtering based on a particular column value.
    /// </summary>
    public class WhereFilter
    {
        /// <summary>
        /// Gets or sets the field name to filter the data source.
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// Whether the string value is in case-insensitive comparison.
        /// </summary>
        public bool IgnoreCase { get; set; }

        /// <summary>
        /// To generate whether the where filter runs as complex evaluation or not
        /// </summary>
        public bool IsComplex { get; set; }

        /// <summary>
        /// Gets or sets the filter operator for the filtering action.
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// Gets or sets the condition between each where filter conditions.
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// Gets or sets the type of filtering value.
        /// </summary>
        public object value { get; set; }

        /// <summary>
        /// Gets or sets the predicates to apply multiple filters.
        /// </summary>
        public List<WhereFilter> predicates { get; set; }

    }


    /// <summary>
    /// Provides information about insert, update and delete data.
    /// </summary>
    public class CRUDModel<T> where T : class
    {
        /// <summary>
        /// Determines the AJAX post action type.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets the table name to perform the inline operation.
        /// </summary>
        public string Table { get; set; }

        /// <summary>
        /// Gets or sets the primary key of the table to perform the inline operation.
        /// </summary>
        public string KeyColumn { get; set; }

        /// <summary>
        /// Gets or sets the primary key of the table to perform the inline operation.
        /// </summary>
        public object Key { get; set; }

        /// <summary>
        /// Gets or sets newly edited record.
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// Gets or sets newly added records.
        /// </summary>
        public List<T> Added { get; set; }

        /// <summary>
        /// Gets or sets updated records.
        /// </summary>
        public List<T> Changed { get; set; }

        /// <summary>
        /// Gets or sets deleted records.
        /// </summary>
        public List<T> Deleted { get; set; }

        /// <summary>
        /// To get the CRUD params.
        /// </summary>
        public IDictionary<string, object> Params { get; set; }
    }

    /// <summary>
    /// Provides information about insert, update and delete data.
    /// </summary>
    public class CRUDModel
    {
        /// <summary>
        /// Determines the AJAX post action type.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets the table name to perform the inline operation.
        /// </summary>
        public string Table { get; set; }

        /// <summary>
        /// Gets or sets the primary key of the table to perform the inline operation.
        /// </summary>
        public string KeyColumn { get; set; }

        /// <summary>
        /// Gets or sets the primary key of the table to perform the inline operation.
        /// </summary>
        public object Key { get; set; }

        /// <summary>
        /// Gets or sets newly edited record.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets newly added records.
        /// </summary>
        public List<object> Added { get; set; }

        /// <summary>
        /// Gets or sets updated records.
        /// </summary>
        public List<object> Changed { get; set; }

        /// <summary>
        /// Gets or sets deleted records.
        /// </summary>
        public List<object> Deleted { get; set; }

        /// <summary>
        /// To get the CRUD params.
        /// </summary>
        public IDictionary<string, object> Params { get; set; }
    }
}
