/*
 * The shape types of the ESRI shape file format, with the values the format stores in the file
 * header and at the start of each record. The Z and M variants are read as their plain types.
 */
using System.Runtime.Serialization;

namespace BoldReports.Util.Shape
{
    /// <summary>
    /// Shape type of a shape file record.
    /// </summary>
    [DataContract]
    internal enum ShapeType
    {
        /// <summary>
        /// A record without geometry.
        /// </summary>
        [EnumMember]
        NullShape = 0,

        /// <summary>
        /// A single point.
        /// </summary>
        [EnumMember]
        Point = 1,

        /// <summary>
        /// One or more lines, each a part of connected points.
        /// </summary>
        [EnumMember]
        PolyLine = 3,

        /// <summary>
        /// One or more rings, each a closed part of points.
        /// </summary>
        [EnumMember]
        Polygon = 5,

        /// <summary>
        /// A set of points.
        /// </summary>
        [EnumMember]
        Multipoint = 8
    }
}
