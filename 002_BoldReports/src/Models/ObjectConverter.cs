/*
 * Turns text into a typed value by trying int, then bool, then double, then DateTime, and keeps
 * the text itself when none of them parses; the first check that succeeds decides the type of
 * Value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web;

namespace BoldReports.Models
{
    /// <summary>
    /// Represents the ObjectConverter class.
    /// </summary>
    public class ObjectConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectConverter"/> class.
        /// </summary>
        public ObjectConverter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectConverter"/> class.
        /// </summary>
        /// <param name="stringValue">The string value.</param>
        public ObjectConverter(string stringValue)
            : this()
        {
            int dintValue = 0;
            bool dboolValue = false;
            double ddoubleval = 0;
            DateTime dDateTime = default(DateTime);

            // Order matters: "5" becomes the int 5 and never reaches the double check, while "5.5"
            // fails as int and becomes the double 5.5.
            if (int.TryParse(stringValue, out dintValue))
            {
                Value = dintValue;
            }
            else if (bool.TryParse(stringValue, out dboolValue))
            {
                Value = dboolValue;
            }
            else if (double.TryParse(stringValue, System.Globalization.NumberStyles.Any,
               System.Globalization.CultureInfo.InvariantCulture, out ddoubleval))
            {
                // Any number style with the invariant culture reads "1,000" as 1000, so such text
                // is never tried as a date.
                Value = (double)ddoubleval;
            }
            else if (DateTime.TryParse(stringValue, out dDateTime))
            {
                Value = dDateTime;
            }
            else
            {
                Value = stringValue;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; set; }
    }
}
