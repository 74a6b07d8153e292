/*
 * Describes one sort instruction as the tag helper element b-sorted-column inside
 * b-sorted-columns: the field to sort on and the direction, which is serialized as a quoted string
 * through StringEnumConverter.
 */
using System.ComponentModel;
using BoldReports.Shared.Serializer;
using BoldReports.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace BoldReports.Models
{
    /// <summary>
    ///  Defines the column to be sorted in a data collection.
    /// </summary>
    [HtmlTargetElement("b-sorted-column", ParentTag = "b-sorted-columns")]
    public class SortedColumn : ReportsTagHelper
    {
        /// <summary>
        /// Starts as Ascending to agree with DefaultValue(SortOrder.Ascending), so a column with no
        /// direction set sorts ascending and equals its declared default.
        /// </summary>
        SortOrder _direction = SortOrder.Ascending;
        /// <summary>
        /// Gets or sets the name of the field to be filtered. 
        /// </summary>
        [JsonProperty("field")]
        [DefaultValue(null)]
        public string Field { get; set; }

        /// <summary>
        /// Gets or sets the sorting order in which the report header has to be sorted.
        /// </summary>
        /// <type>
        /// <table>
        /// <tr><td>SortOrder.Ascending</td><td>= 'Ascending'</td></tr>
        /// <tr><td>SortOrder.Descending</td><td>= 'Descending'</td></tr>
        /// </table>
        /// </type>
        [JsonProperty("direction")]
        [DefaultValue(SortOrder.Ascending)]
        [JsonConverter(typeof(StringEnumConverter))]
        public SortOrder Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                // Any SortOrder value is stored without a check.
                _direction=value;
            }
        }
    }
}
