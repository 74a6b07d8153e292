/*
 * A color value holding a name and red, green and blue components. A string converts implicitly to
 * a Color with only the name set, leaving the components at zero and isUnKnownColor false. The
 * four-argument constructor sets all of them and marks isUnKnownColor true.
 */
using System;

namespace BoldReports.Models
{
    /// <summary>
    /// Specifies the color.
    /// </summary>
    public struct Color
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the r.
        /// </summary>
        /// <value>The r.</value>
        public int Red { get; set; }
        /// <summary>
        /// Gets or sets the g.
        /// </summary>
        /// <value>The g.</value>
        public int Green { get; set; }
        /// <summary>
        /// Gets or sets the b.
        /// </summary>
        /// <value>The b.</value>
        public int Blue { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [is UN known color].
        /// </summary>
        /// <value><c>true</c> if [is UN known color]; otherwise, <c>false</c>.</value>
        public bool isUnKnownColor { get; set; }
        /// <summary>
        /// to the color.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The result of the operator.</returns>
        public static implicit operator Color(string value)
        {
            // For example, Color c = "Red" gives Name "Red", all three components 0 and
            // isUnKnownColor false.
            return new Color() { Name = value };
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Color"/> struct.
        /// </summary>
        /// <param name="r">The r.</param>
        /// <param name="g">The g.</param>
        /// <param name="b">The b.</param>
        /// <param name="name">The name.</param>
        public Color(Int32 r, Int32 g, Int32 b, String name)
            : this()
        {
            // Calling this() first gives every property its default, which a struct constructor
            // needs before it assigns auto-properties.
            Red = r;
            Green = g;
            Blue = b;
            Name = name;
            // Components are stored as given, with no 0 to 255 range check.
            isUnKnownColor = true;
        }
    }
}
