/*
 * Maps between .NET types and the data-type names number, date and string. ConvertFrom turns a
 * name into a Type, and ConvertTo turns a Type into a name through GetString. The two directions
 * are not inverses: every integer, floating and decimal type gives number, but number reads back
 * as int, so a double round-trips to int. Any unknown name or type becomes string.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
namespace BoldReports.Models
{
    /// <summary>
    /// Provides a type converter to convert object property and string values.
    /// </summary>
    public class DataTypeTypeConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="sourceType">A Type that represents the type you wish to convert from.</param>
        /// <returns>Always true.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // string is the only source added to the base converter's.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you wish to convert to.</param>
        /// <returns>Always true.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
        /// <param name="value">The System.Object to convert.</param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Matching is exact and case-sensitive: "Number" or "Date" fall to the default and
            // give typeof(string).
            if (value is string v1)
            {
                switch (v1)
                {
                    // number maps to int alone, not to long, double or decimal.
                    case "number":
                        return typeof(int);
                    case "date":
                        return typeof(DateTime);
                    default:
                        // Any other text, including "string", "" or an unknown name, gives
                        // typeof(string).
                        return typeof(string);
                }
            }
            // Non-string input goes to the base TypeConverter.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any destination other than string is left to the base TypeConverter.
            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);
            // The value must be a Type, or this cast throws InvalidCastException.
            var type = (Type)value;
            return GetString(type);
        }
        /// <inheritdoc cref="ConvertTo"/>
        /// <param name="type">The Type to convert the value parameter to.</param>
        public static string GetString(Type type)
        {
            // The checks compare exact Type objects: typeof(int) gives number, but int?
            // (Nullable<int>) or byte falls through to string.
            if (type == typeof(int) || type == typeof(long) || type == typeof(short))
            {
                return "number";
            }
            else if (type == typeof(double) || type == typeof(decimal) || type == typeof(float))
            {
                // Floating and decimal types share the name number; for example, typeof(decimal)
                // gives number.
                return "number";
            }
            else if (type == typeof(DateTime))
            {
                // Only DateTime maps to date; DateTimeOffset gives string.
                return "date";
            }
            else
            {
                // Everything else, including bool, gives string.
                return "string";
            }
        }
    }
}
