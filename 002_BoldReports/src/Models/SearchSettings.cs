/*
 * Holds the report viewer's search options as the tag helper element b-search-settings: a search
 * key, the field names to search, the match operator and whether case is ignored. Each property
 * only reads and writes its own private field, and each is serialized under its JsonProperty name.
 * The obsolete SearchKey and SearchFields keep separate fields and do not pass values on to Key
 * and Fields, although they carry the same JSON names key and fields. Because nothing links the
 * pairs, a page that sets both Key and SearchKey holds two separate values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BoldReports.Shared.Serializer;
using BoldReports.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace BoldReports.Models
{
    /// <summary>
    /// Represents the search style for the report.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [HtmlTargetElement("b-search-settings",ParentTag = "bold-")]
    public class SearchSettings : ReportsTagHelper
    {
        /// <summary>
        /// Empty string, in line with the DefaultValue("") declared on Key.
        /// </summary>
        string _key = "";
        /// <summary>
        /// Separate from _key, so a value set through SearchKey is not seen through Key.
        /// </summary>
        string _skey = "";
        /// <summary>
        /// Starts as an empty list rather than null, so Fields.Add works on a new instance, as the
        /// documented example does.
        /// </summary>
        List<string> _fields = new List<string>();
        /// <summary>
        /// Separate from _fields; items added through SearchFields do not appear in Fields.
        /// </summary>
        List<string> _sfields = new List<string>();
        /// <summary>
        /// Contains agrees with DefaultValue(Operator.Contains) on the Operator property.
        /// </summary>
        Operator _operator = Operator.Contains;
        /// <summary>
        /// True agrees with DefaultValue(true), so matching ignores case unless a page sets it to
        /// false.
        /// </summary>
        private bool _ignoreCase = true;
        /// <summary>
        /// Gets or sets the property key in stylesheet for search settings.
        /// </summary>
        /// <example>
        ///     <code>
        ///         {
        ///         var reportViewer = new BoldReportViewer();
        ///          reportViewer.AppearanceSettings.SearchSettings.Key = "Custom-Key";
        ///         }
        ///      </code>
        ///  </example>
        [JsonProperty("key")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [MergableProperty(false)]
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                // Stored as given with no check; null is accepted.
                _key = value;
            }
        }


        /// <summary>
        /// Gets or sets the property key in stylesheet for search settings.
        /// </summary>
        /// <example>
        ///     <code>
        ///         {
        ///         var reportViewer = new BoldReportViewer();
        ///          reportViewer.AppearanceSettings.SearchSettings.Key = "Custom-Key";
        ///         }
        ///      </code>
        ///  </example>
        [Obsolete("SearchKey property has been deprecated, , please use Key property instead.")]
        [JsonProperty("key")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [MergableProperty(false)]
        public string SearchKey
        {
            get
            {
                return _skey;
            }
            set
            {
                // Writes only _skey; Key keeps whatever it held.
                _skey = value;
            }
        }

        /// <summary>
        /// Gets the collection of column name from dataset that can be used for search operation.
        /// </summary>
        /// <example>
        ///     <code>
        ///         {
        ///         var reportViewer = new BoldReportViewer();
        ///            reportViewer.AppearanceSettings.SearchSettings.Fields.Add ("Field1");
        ///         }
        ///      </code>
        ///  </example>
        [JsonProperty("fields")]
        [TypeConverter(typeof(StlConverter))]
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        public List<string> Fields
        {
            get
            {
                // Returns the live list, so callers can add or remove fields in place.
                return _fields;
            }
            set
            {
                // Replaces the list reference itself, so code still holding the old list no longer
                // changes what Fields returns; null is stored as given.
                _fields = value;
            }
        }

        /// <summary>
        /// Gets the collection of column name from dataset that can be used for search operation.
        /// </summary>
        /// <example>
        ///     <code>
        ///         {
        ///         var reportViewer = new BoldReportViewer();
        ///            reportViewer.AppearanceSettings.SearchSettings.Fields.Add ("Field1");
        ///         }
        ///      </code>
        ///  </example>
        [Obsolete("SearchFields property has been deprecated, please use Fields property instead.")]
        [JsonProperty("fields")]
        [TypeConverter(typeof(StlConverter))]
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        public List<string> SearchFields
        {
            get
            {
                return _sfields;
            }
            set
            {
                // Like Fields, this swaps the whole list reference held in _sfields.
                _sfields = value;
            }
        }

        /// <summary>
        /// Gets or sets the operator to be used for search operation.
        /// </summary>
        /// <type>
        /// <table>
        /// <tr><td>Operator.EndsWith</td><td>= 'endswith'</td></tr>
        /// <tr><td>Operator.Contains</td><td>= 'contains'</td></tr>
        /// <tr><td>Operator.DoesNotContain</td><td>= 'doesnotcontain'</td></tr>
        /// <tr><td>Operator.EqualTo</td><td>= 'equalto'</td></tr>
        /// <tr><td>Operator.GreaterThan</td><td>= 'greaterthan'</td></tr>
        /// <tr><td>Operator.GreaterThanOrEqualTo</td><td>= 'greaterthanorequalto'</td></tr>
        /// <tr><td>Operator.LessThan</td><td>= 'lessthan'</td></tr>
        /// <tr><td>Operator.LessThanOrEqualTo</td><td>= 'lessthanorequalto'</td></tr>
        /// <tr><td>Operator.NotEqualTo</td><td>= 'notequalto'</td></tr>
        /// <tr><td>Operator.StartsWith</td><td>= 'startswith'</td></tr>
        /// </table>
        /// </type>
        ///  <example>
        ///     <code>
        ///         {
        ///         var reportViewer = new BoldReportViewer();
        ///         reportViewer.AppearanceSettings.SearchSettings.Operator = Operator.StartsWith;
        ///         }
        ///      </code>
        ///  </example>
        [JsonProperty("operator")]
        [DefaultValue(Operator.Contains)]
        [JsonConverter(typeof(StringEnumConverter))]
        [NotifyParentProperty(true)]
        [MergableProperty(false)]
        public Operator Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                // Kept as the enum value; StringEnumConverter turns it into a quoted string only
                // when the settings are serialized.
                _operator = value;
            }
        }
        /// <summary>
        /// Gets or sets the filter to be case-insensitive. The start with filter requires exact match of user input text with report item value when IgnoreCase is set to false.
        /// </summary>
        [JsonProperty("ignoreCase")]
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        [MergableProperty(false)]
        public bool IgnoreCase
        {
            get { return _ignoreCase; }
            set { _ignoreCase = value; }
        }
    }
}
