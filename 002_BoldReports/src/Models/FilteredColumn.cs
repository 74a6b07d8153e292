/*
 * Describes one filter condition as the tag helper element b-filtered-column, which sits inside
 * b-filtered-columns. The field name, match-case flag, operator, predicate and value are
 * serialized under the names in their JsonProperty attributes, and the operator is written as a
 * quoted string through StringEnumConverter. Value is loosely typed: StringObjectConverter turns
 * markup text into it, and its setter unwraps ObjectConverter instances. A value given as an
 * ObjectConverter therefore reads back as the int, bool, double, date or string that it parsed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BoldReports.Shared.Serializer;
using BoldReports.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace BoldReports.Models
{
    /// <summary>
    /// Represents the column to be filtered in a data collection.
    /// </summary>
    [HtmlTargetElement("b-filtered-column", ParentTag = "b-filtered-columns")]
    public class FilteredColumn : ReportsTagHelper
    {
        /// <summary>
        /// Backing store for Value; it stays null until something is assigned.
        /// </summary>
        private object _value = null;

        /// <summary>
        /// Gets or sets the name of the field to be filtered.
        /// </summary>
        [JsonProperty("field")]
        [DefaultValue(null)]
        public string Field { get; set; }

        /// <summary>
        /// Gets or sets whether the filter has to be case-sensitive or not. Default value is false.
        /// </summary>
        [JsonProperty("matchcase")]
        [DefaultValue(false)]
        public bool MatchCase { get; set; }

        /// <summary>
        /// Gets or sets the operator to be used to match the filter condition.
        /// </summary>
        /// <type>
        /// <table>
        /// <tr><td>FilterOperatorType.EndsWith</td><td>= 'endswith'</td></tr>
        /// <tr><td>FilterOperatorType.Contains</td><td>= 'contains'</td></tr>
        /// <tr><td>FilterOperatorType.DoesNotContain</td><td>= 'doesnotcontain'</td></tr>
        /// <tr><td>FilterOperatorType.EqualTo</td><td>= 'equalto'</td></tr>
        /// <tr><td>FilterOperatorType.GreaterThan</td><td>= 'greaterthan'</td></tr>
        /// <tr><td>FilterOperatorType.GreaterThanOrEqualTo</td><td>= 'greaterthanorequalto'</td></tr>
        /// <tr><td>FilterOperatorType.LessThan</td><td>= 'lessthan'</td></tr>
        /// <tr><td>FilterOperatorType.LessThanOrEqualTo</td><td>= 'lessthanorequalto'</td></tr>
        /// <tr><td>FilterOperatorType.NotEqualTo</td><td>= 'notequalto'</td></tr>
        /// <tr><td>FilterOperatorType.StartsWith</td><td>= 'startswith'</td></tr>
        /// </table>
        /// </type>
        [JsonProperty("operator")]
        [DefaultValue(null)]
        [JsonConverter(typeof(StringEnumConverter))]
        public FilterOperatorType Operator { get; set; }

        /// <summary>
        /// Gets or sets a value for multiple filtering values.
        /// </summary>
        [JsonProperty("predicate")]
        [DefaultValue(null)]
        public string Predicate { get; set; }

        /// <summary>
        /// Gets or sets the value, to be checked with the filter condition.
        /// </summary>
        [JsonProperty("value")]
        [TypeConverter(typeof(StringObjectConverter))]
        [DefaultValue(null)]
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // An ObjectConverter built from the text 42 leaves the int 42 here, not the
                // wrapper; any other value, null included, is stored unchanged.
                if ((value is ObjectConverter))
                {
                    _value = ((ObjectConverter)value).Value;
                }
                else
                {
                    _value = value;
                }
            }
        }
    }
}
