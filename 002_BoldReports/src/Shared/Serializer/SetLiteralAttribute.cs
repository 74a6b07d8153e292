using System;

namespace BoldReports.Shared.Serializer
{
    /// <summary>
    /// Represents the SetLiteralAttribute class.
    /// </summary>
    public class SetLiteralAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetLiteralAttribute"/> class.
        /// </summary>
        public SetLiteralAttribute() : base()
        {
        }
    }
}
