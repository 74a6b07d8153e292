/*
 * A length of the report definition, such as "2.5in", "10pt" or an expression like
 * "=Parameters!Width.Value". The text is kept as read, so writing gives back the same text, and
 * the numeric forms are worked out from it on demand: FloatValue is the number in the text's own
 * unit and PixelValue that length in pixels at 96 per inch. Units are in, cm, mm, pt, pc and px; a
 * number without a unit counts as pixels. An expression, or text without a number, has the value 0
 * until its evaluated text is read into a new Size.
 */
using System;
using System.Globalization;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A size (length) value of a report definition.
    /// </summary>
    public class Size : IReportClone
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Size class without a value.
        /// </summary>
        public Size()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Size class from its report definition text.
        /// </summary>
        /// <param name="size">The text, for example "1in" or "12pt".</param>
        public Size(string size)
        {
            this.size = size;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the size as written in the report definition.
        /// </summary>
        public string size { get; set; }

        /// <summary>
        /// Gets whether the size is an expression (its text starts with "=").
        /// </summary>
        public bool IsExpression
        {
            get { return size != null && size.TrimStart().StartsWith("="); }
        }

        /// <summary>
        /// Gets the number of the size in its own unit.
        /// </summary>
        public double FloatValue
        {
            get
            {
                string unit;
                return Parse(out unit);
            }
        }

        /// <summary>
        /// Gets the size in pixels (96 per inch).
        /// </summary>
        public double PixelValue
        {
            get
            {
                string unit;
                double value = Parse(out unit);
                switch (unit)
                {
                    case "in":
                        return value * 96;
                    case "cm":
                        return value * 96 / 2.54;
                    case "mm":
                        return value * 96 / 25.4;
                    case "pt":
                        return value * 96 / 72;
                    case "pc":
                        return value * 16;
                    default:
                        return value;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Splits the text into its number and its lower-case unit.
        /// </summary>
        private double Parse(out string unit)
        {
            unit = string.Empty;
            if (string.IsNullOrWhiteSpace(size) || IsExpression)
                return 0;

            string text = size.Trim();
            int index = text.Length;
            while (index > 0 && char.IsLetter(text[index - 1]))
                index--;
            unit = text.Substring(index).ToLowerInvariant();

            double value;
            if (double.TryParse(text.Substring(0, index).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return 0;
        }

        /// <summary>
        /// Returns a copy of this size.
        /// </summary>
        public object Clone()
        {
            return new Size(size);
        }

        /// <summary>
        /// Returns the size text.
        /// </summary>
        public override string ToString()
        {
            return size;
        }

        #endregion
    }
}
