/*
 * Converts between comma-separated text and lists. Text whose first item parses as an int becomes
 * a List<int>, and any other text a List<string>. In the other direction, a list becomes an
 * InstanceDescriptor that rebuilds it through the static FromInt or FromString methods. For other
 * destinations, a List<string> becomes its joined text, with an empty result giving null. FromInt
 * and FromString are found by name through reflection, so renaming them breaks the descriptors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace BoldReports.Models
{
    /// <summary>
    /// Represents the StlConverter class.
    /// </summary>
    public class StlConverter : TypeConverter
    {
        /// <summary>
        /// Determines whether this instance [can convert from] the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can convert from] the specified context; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // string and List<string> sources are accepted on top of the base converter's.
            if (sourceType == typeof(string) || sourceType == typeof(List<string>))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the specified value to the value being edited.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Only the first item decides the list type: "1,2,3" gives a List<int> of 1, 2 and
                // 3, while "a,1" gives a List<string> of "a" and "1".
                string[] Str_item = value.ToString().Split(',');
                int result;
                bool bResult = int.TryParse(Str_item[0], out result);
                if (bResult)
                {
                    // Once the first item is a number, every item must parse, since int.Parse
                    // throws on the x in "1,x".
                    List<int> colorstopsone = ((string)value).Split(',').Select(int.Parse).ToList();
                    return colorstopsone;
                }
                else
                {

                    // Empty entries are kept here, so "a,,b" gives three items with an empty
                    // middle one.
                    List<string> colorstops = new List<string>(((string)value).Split(new char[] { ',' }));
                    return colorstops;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Determines whether this instance [can convert to] the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can convert to] the specified context; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // InstanceDescriptor is the only target added to the base converter's.
            if (destinationType == typeof(InstanceDescriptor)) return true;
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Creates the string from the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static List<string> FromString(string value)
        {
            // Unlike ConvertFrom, this drops empty entries: "a,,b" gives "a" and "b", and "" gives
            // an empty list.
            return new List<string>(value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToString(s)));
        }

        /// <summary>
        /// Creates the int from the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static List<Int32> FromInt(string value)
        {
            // Empty entries are dropped, and each remaining item must parse as an int or int.Parse
            // throws.
            return new List<int>(value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));

        }

        /// <summary>
        /// Converts the specified value to new type.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Taken for an InstanceDescriptor target.
            if (destinationType == typeof(InstanceDescriptor))
            {
                if (value is List<Int32>)
                {
                    List<Int32> clrStops = (List<Int32>)value;
                    // The list is rejoined with commas, so 1, 2, 3 becomes a call to
                    // FromInt("1,2,3").
                    return new InstanceDescriptor(GetType().GetMethod("FromInt"), new object[] { string.Join(",", clrStops.Select(i => i.ToString()).ToArray()) });

                }
                else
                {
                    List<string> clrStops = (List<string>)value;
                    // A list of "a" and "b" becomes a call to FromString("a,b"), which drops empty
                    // items when rebuilt.
                    return new InstanceDescriptor(GetType().GetMethod("FromString"), new object[] { string.Join(",", clrStops.Select(i => i.ToString()).ToArray()) });
                }
            }
            else if (value is List<string>)
            {
                List<string> stl = (List<string>)value;
                var json_string = string.Join(",", stl.ToArray());
                // An empty list joins to "" and returns null; a list of "a" and "b" gives "a,b".
                return string.IsNullOrEmpty(json_string) ? null : json_string;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
