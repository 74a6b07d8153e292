/*
 * A serializable key and value pair whose value is loosely typed. StringObjectConverter fills it
 * from text, and the setter stores the inner Value of any ObjectConverter it receives instead of
 * the wrapper, so a pair given ObjectConverter("true") reads back the bool true.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using BoldReports.Shared.Serializer;

namespace BoldReports.Models
{
    /// <summary>
    /// Specifies the key and value.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class KeyValue
    {
        private object _value = null;
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        [JsonProperty("key")]
        [DefaultValue(null)]
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [TypeConverter(typeof(StringObjectConverter))]
        [JsonProperty("value")]
        [DefaultValue(null)]
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Null is not an ObjectConverter, so assigning null stores null.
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
