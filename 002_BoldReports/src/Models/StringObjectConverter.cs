/*
 * Converts values of loosely typed Value properties. Text is accepted and handed back as a string,
 * with empty text becoming null, and conversion to object returns the value unchanged. Conversion
 * to InstanceDescriptor describes how to rebuild the value by calling an ObjectConverter
 * constructor whose parameter type matches the value's own type.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace BoldReports.Models
{ /// <summary>
  /// Represents the StringObjectConverter class.
  /// </summary>
    public class StringObjectConverter : TypeConverter
    {
        /// <summary>
        /// Determines whether this instance [can convert from] the specified ITD context.
        /// </summary>
        /// <param name="itdContext">The ITD context.</param>
        /// <param name="type">The type.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can convert from] the specified ITD context; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext itdContext, Type type)
        {
            // Only string is added as a source; other source types fall back to the base
            // converter.
            if (type == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(itdContext, type);
        }

        /// <summary>
        /// Determines whether this instance [can convert to] the specified ITD context.
        /// </summary>
        /// <param name="itdContext">The ITD context.</param>
        /// <param name="type">The type.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can convert to] the specified ITD context; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext itdContext, Type type)
        {
            // object and InstanceDescriptor are accepted as targets on top of what the base
            // TypeConverter allows.
            if (type == typeof(object))
            {
                return true;
            }
            if (type == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(itdContext, type);
        }

        /// <summary>
        /// Converts the specified value to the value being edited.
        /// </summary>
        /// <param name="itdContext"></param>
        /// <param name="cultureInfo"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext itdContext, CultureInfo cultureInfo, object value)
        {
            // The value must not be null. For example, "" gives null, and "42" stays the string
            // "42" rather than becoming a number.
            string strValue = value.ToString();
            return string.IsNullOrEmpty(strValue) ? null : strValue;
        }

        /// <summary>
        /// Converts the specified value to new type.
        /// </summary>
        /// <param name="itdContext"></param>
        /// <param name="cultureInfo"></param>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext itdContext, CultureInfo cultureInfo, object value, Type type)
        {
            if (type == typeof(object))
            {
                return value;
            }
            if (type == typeof(InstanceDescriptor))
            {
                // For a string value the constructor found is ObjectConverter(string), so
                // rebuilding reparses the text into an int, bool, double, date or string.
                return new InstanceDescriptor(typeof(ObjectConverter).
                    GetConstructor(new Type[] { value.GetType() }), new object[] { value });
            }
            // Other targets go to the base TypeConverter.
            return base.ConvertTo(itdContext, cultureInfo, value, type);
        }
    }
}
