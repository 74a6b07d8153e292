using System.Runtime.Serialization;

namespace BoldReports.Models
{
    /// <summary>
    /// Specifies the sort direction.
    /// </summary>
    public enum SortOrder
    {
        /// <summary>Ascending.</summary>
        Ascending,
        /// <summary>Descending.</summary>
        Descending
    }

    /// <summary>
    /// Specifies how the search key is matched.
    /// </summary>
    public enum Operator
    {
        /// <summary>Starts with.</summary>
        [EnumMember(Value = "startswith")]
        StartsWith,
        /// <summary>Ends with.</summary>
        [EnumMember(Value = "endswith")]
        EndsWith,
        /// <summary>Contains.</summary>
        [EnumMember(Value = "contains")]
        Contains,
        /// <summary>Does not contain.</summary>
        [EnumMember(Value = "doesnotcontain")]
        DoesNotContain,
        /// <summary>Equal to.</summary>
        [EnumMember(Value = "equalto")]
        EqualTo,
        /// <summary>Not equal to.</summary>
        [EnumMember(Value = "notequalto")]
        NotEqualTo,
        /// <summary>Greater than.</summary>
        [EnumMember(Value = "greaterthan")]
        GreaterThan,
        /// <summary>Greater than or equal to.</summary>
        [EnumMember(Value = "greaterthanorequalto")]
        GreaterThanOrEqualTo,
        /// <summary>Less than.</summary>
        [EnumMember(Value = "lessthan")]
        LessThan,
        /// <summary>Less than or equal to.</summary>
        [EnumMember(Value = "lessthanorequalto")]
        LessThanOrEqualTo
    }

    /// <summary>
    /// Specifies how a filtered column's value is compared.
    /// </summary>
    public enum FilterOperatorType
    {
        /// <summary>Starts with.</summary>
        [EnumMember(Value = "startswith")]
        StartsWith,
        /// <summary>Ends with.</summary>
        [EnumMember(Value = "endswith")]
        EndsWith,
        /// <summary>Contains.</summary>
        [EnumMember(Value = "contains")]
        Contains,
        /// <summary>Does not contain.</summary>
        [EnumMember(Value = "doesnotcontain")]
        DoesNotContain,
        /// <summary>Equal to.</summary>
        [EnumMember(Value = "equalto")]
        EqualTo,
        /// <summary>Not equal to.</summary>
        [EnumMember(Value = "notequalto")]
        NotEqualTo,
        /// <summary>Greater than.</summary>
        [EnumMember(Value = "greaterthan")]
        GreaterThan,
        /// <summary>Greater than or equal to.</summary>
        [EnumMember(Value = "greaterthanorequalto")]
        GreaterThanOrEqualTo,
        /// <summary>Less than.</summary>
        [EnumMember(Value = "lessthan")]
        LessThan,
        /// <summary>Less than or equal to.</summary>
        [EnumMember(Value = "lessthanorequalto")]
        LessThanOrEqualTo
    }
}
