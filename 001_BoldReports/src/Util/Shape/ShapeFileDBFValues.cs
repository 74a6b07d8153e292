using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using System.Resources;
using System.Runtime.Serialization;
namespace BoldReports.Util.Shape
{
    /// <summary>
    /// ShapeFileDBFValues details
    /// </summary> 
    [DataContract]
    internal class ShapeFileDBFValues
    {
        /// <summary>
        /// This const represents the end of the data.
        /// </summary>
        public const byte EndOfData = 0x1A;

        /// <summary>
        /// This const represents the end of the field.
        /// </summary>
        public const byte EndOfField = 0x0D;

        /// <summary>
        /// This const represents the false value.
        /// </summary>
        public const byte False = 0x46;

        /// <summary>
        /// This const represents the Space value.
        /// </summary>
        public const byte Space = 0x20;

        /// <summary>
        /// This const represents the true value.
        /// </summary>
        public const byte True = 0x54;

        /// <summary>
        /// This const represents the unknown value.
        /// </summary>
        public const string Unknown = "?";
    }
}
