/*
 * One geometry of a shape file: its type, bounding box, the start offsets of its parts in Points
 * and the points of all parts in order. A record is read from a .shp file or from a shape record
 * binary by ShapeFileReader, or built from GeoJSON geometry by ShapeDataConverter.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BoldReports.Util.Shape
{
    /// <summary>
    /// Geometry record of a shape file.
    /// </summary>
    [DataContract]
    internal class ShapeFileRecord
    {
        #region Constructor

        /// <summary>
        /// Initializes a new record without parts and points.
        /// </summary>
        public ShapeFileRecord()
        {
            this.Parts = new List<int>();
            this.Points = new List<ShapePoint>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Zero-based index of the record in its source.
        /// </summary>
        [DataMember]
        public int RecordIndex { get; set; }

        /// <summary>
        /// Shape type of the record.
        /// </summary>
        [DataMember]
        public ShapeType ShapeType { get; set; }

        /// <summary>
        /// Smallest X value of the record's points.
        /// </summary>
        [DataMember]
        public double MinX { get; set; }

        /// <summary>
        /// Smallest Y value of the record's points.
        /// </summary>
        [DataMember]
        public double MinY { get; set; }

        /// <summary>
        /// Largest X value of the record's points.
        /// </summary>
        [DataMember]
        public double MaxX { get; set; }

        /// <summary>
        /// Largest Y value of the record's points.
        /// </summary>
        [DataMember]
        public double MaxY { get; set; }

        /// <summary>
        /// Index in Points of the first point of each part (polylines and polygons).
        /// </summary>
        [DataMember]
        public List<int> Parts { get; set; }

        /// <summary>
        /// Points of all parts, part after part.
        /// </summary>
        [DataMember]
        public List<ShapePoint> Points { get; set; }

        #endregion
    }
}
