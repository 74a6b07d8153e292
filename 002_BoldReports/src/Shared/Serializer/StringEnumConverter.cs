/*
 * Writes enum values as JSON text. SerializeToJson checks the enum type for [Flags]: flag enums
 * are written as their bare integer, and all others as a quoted string. That string comes from
 * BuildJsonDictionary, which returns a one-entry dictionary keyed by the enum type's name. The
 * entry holds the member's EnumMember value, or the member name when none is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace BoldReports.Shared.Serializer
{
    /// <summary>
    /// Represents the StringEnumConverter class.
    /// </summary>
    public class StringEnumConverter : Converter
    {
        /// <summary>
        /// Builds the json dictionary.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected internal override IDictionary<string, object> BuildJsonDictionary(object value)
        {
            IDictionary<string, object> dic = new Dictionary<string, object>();
            var type = value.GetType();
            // The field is looked up by the value's ToString text, so it is found only for a value
            // equal to one named member.
            var fi = type.GetField(value.ToString(), BindingFlags.Static | BindingFlags.Public);
            var attributes = (fi != null) ? fi.GetCustomAttributes(typeof(EnumMemberAttribute), true) : new object[0];
            var data = attributes.OfType<EnumMemberAttribute>().FirstOrDefault();
            var val = (data != null) ? data.Value : value.ToString();
            dic.Add(value.GetType().Name, val);
            return dic;
        }

        /// <summary>
        /// Serializes to json.
        /// </summary>
        /// <param name="inputObject"></param>
        /// <param name="serializerMode"></param>
        /// <param name="serializerSettings"></param>
        /// <returns></returns>
        public override string SerializeToJson(object inputObject, string serializerMode, object serializerSettings)
        {
            var filterarr = inputObject.GetType().GetCustomAttributes(false);
            var lstmember = filterarr.ToList();
            var filterAttr = (filterarr.Count() != 0) ? (FlagsAttribute)lstmember.Find(item => item.GetType() == typeof(FlagsAttribute)) : null;
            var isFlag = (filterAttr != null) ? true : false;
            if (isFlag)
            {
                // Unboxing to int needs an int-based enum; a flag value of 1|2 is written as 3,
                // without quotes.
                int val = (int)inputObject;
                var json_int = val.ToString();
                return json_int;
            }
            else
            {
                IDictionary<string, object> dict = BuildJsonDictionary(inputObject);
                var val = dict.First().Value;
                // An EnumMember value of endswith is written as "endswith", quotes included.
                var json_string_enum = "\"" + val.ToString() + "\"";
                return json_string_enum;
            }
        }
    }
}
