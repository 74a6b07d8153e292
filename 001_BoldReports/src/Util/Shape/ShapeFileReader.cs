/*
 * Reads the geometry of an ESRI shape file (.shp) and single shape records. The file starts with a
 * 100-byte header (file code and length big-endian, shape type and bounding box little-endian);
 * each record follows as a big-endian record number and content length (in 16-bit words) and the
 * little-endian record content: the shape type, then for a point its X and Y, for a multipoint its
 * box, point count and points, for a polyline or polygon its box, part count, point count, the
 * first point index of each part and the points. A shape record binary (the vector data of a map
 * polygon) is one such record content; WritePathBinary writes it and ReadPathRecord reads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace BoldReports.Util.Shape
{
    /// <summary>
    /// Bounding box of all records of a shape file.
    /// </summary>
    [DataContract]
    internal class ShapeFileHeader
    {
        /// <summary>
        /// Smallest X value of the file.
        /// </summary>
        [DataMember]
        public double MinX { get; set; }

        /// <summary>
        /// Smallest Y value of the file.
        /// </summary>
        [DataMember]
        public double MinY { get; set; }

        /// <summary>
        /// Largest X value of the file.
        /// </summary>
        [DataMember]
        public double MaxX { get; set; }

        /// <summary>
        /// Largest Y value of the file.
        /// </summary>
        [DataMember]
        public double MaxY { get; set; }
    }

    /// <summary>
    /// Reads shape files and shape record binaries into records.
    /// </summary>
    [DataContract]
    internal class ShapeFileReader
    {
        #region Constants

        /// <summary>
        /// Length of the shape file header in bytes.
        /// </summary>
        private const int HeaderLength = 100;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new reader without records.
        /// </summary>
        public ShapeFileReader()
        {
            this.Header = new ShapeFileHeader();
            this.Records = new List<ShapeFileRecord>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Bounding box of the records read.
        /// </summary>
        [DataMember]
        public ShapeFileHeader Header { get; set; }

        /// <summary>
        /// Records in the order they were read.
        /// </summary>
        [DataMember]
        public List<ShapeFileRecord> Records { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the header bounds and every record of a shape file.
        /// </summary>
        /// <param name="fileName">Path of the .shp file</param>
        internal void ReadShapeFile(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            int fileLength = Math.Min(ReadBigEndianInt32(data, 24) * 2, data.Length);

            this.Header.MinX = BitConverter.ToDouble(data, 36);
            this.Header.MinY = BitConverter.ToDouble(data, 44);
            this.Header.MaxX = BitConverter.ToDouble(data, 52);
            this.Header.MaxY = BitConverter.ToDouble(data, 60);

            int offset = HeaderLength;
            while (offset + 8 <= fileLength)
            {
                int contentLength = ReadBigEndianInt32(data, offset + 4) * 2;
                this.Records.Add(ReadRecord(data, offset + 8, this.Records.Count));
                offset += 8 + contentLength;
            }
        }

        /// <summary>
        /// Reads one shape record binary, adds it to the records and widens the header bounds by it.
        /// </summary>
        /// <param name="data">Record content</param>
        /// <param name="recordIndex">Index of the record in its source</param>
        internal void ReadPathRecord(byte[] data, int recordIndex)
        {
            ShapeFileRecord record = ReadRecord(data, 0, recordIndex);
            this.Records.Add(record);
            bool isFirst = this.Records.Count == 1;
            this.Header.MinX = isFirst ? record.MinX : Math.Min(this.Header.MinX, record.MinX);
            this.Header.MinY = isFirst ? record.MinY : Math.Min(this.Header.MinY, record.MinY);
            this.Header.MaxX = isFirst ? record.MaxX : Math.Max(this.Header.MaxX, record.MaxX);
            this.Header.MaxY = isFirst ? record.MaxY : Math.Max(this.Header.MaxY, record.MaxY);
        }

        /// <summary>
        /// Writes a record as a shape record binary.
        /// </summary>
        /// <param name="record">Shape record</param>
        /// <returns>Record content</returns>
        internal byte[] WritePathBinary(ShapeFileRecord record)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((int)record.ShapeType);
                if (record.ShapeType == ShapeType.Point)
                {
                    writer.Write(record.Points[0].X);
                    writer.Write(record.Points[0].Y);
                }
                else if (record.ShapeType != ShapeType.NullShape)
                {
                    writer.Write(record.MinX);
                    writer.Write(record.MinY);
                    writer.Write(record.MaxX);
                    writer.Write(record.MaxY);
                    if (record.ShapeType != ShapeType.Multipoint)
                    {
                        writer.Write(record.Parts.Count);
                    }

                    writer.Write(record.Points.Count);
                    if (record.ShapeType != ShapeType.Multipoint)
                    {
                        foreach (int part in record.Parts)
                        {
                            writer.Write(part);
                        }
                    }

                    foreach (ShapePoint point in record.Points)
                    {
                        writer.Write(point.X);
                        writer.Write(point.Y);
                    }
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Returns the signed area of a closed ring of points: positive when the points run
        /// counter-clockwise, negative when they run clockwise.
        /// </summary>
        /// <param name="points">Points of the ring; the last point is joined to the first</param>
        /// <returns>Signed area</returns>
        internal double CalculateSignedArea(List<ShapePoint> points)
        {
            double area = 0;
            for (int i = 0; i < points.Count; i++)
            {
                int j = (i + 1) % points.Count;
                area += points[i].X * points[j].Y - points[j].X * points[i].Y;
            }

            return area / 2;
        }

        /// <summary>
        /// Reads the record content that starts at the offset.
        /// </summary>
        private static ShapeFileRecord ReadRecord(byte[] data, int offset, int recordIndex)
        {
            ShapeFileRecord record = new ShapeFileRecord() { RecordIndex = recordIndex };
            int type = BitConverter.ToInt32(data, offset);

            // PointZ (11) to MultiPointZ (18) and PointM (21) to MultiPointM (28) keep X and Y where
            // their plain types do; their Z and M values are not read.
            record.ShapeType = (ShapeType)(type > 10 && type < 30 ? type % 10 : type);

            if (record.ShapeType == ShapeType.Point)
            {
                ShapePoint point = new ShapePoint(BitConverter.ToDouble(data, offset + 4), BitConverter.ToDouble(data, offset + 12));
                record.Points.Add(point);
                record.MinX = record.MaxX = point.X;
                record.MinY = record.MaxY = point.Y;
            }
            else if (record.ShapeType == ShapeType.Multipoint || record.ShapeType == ShapeType.PolyLine || record.ShapeType == ShapeType.Polygon)
            {
                record.MinX = BitConverter.ToDouble(data, offset + 4);
                record.MinY = BitConverter.ToDouble(data, offset + 12);
                record.MaxX = BitConverter.ToDouble(data, offset + 20);
                record.MaxY = BitConverter.ToDouble(data, offset + 28);
                int position = offset + 36;
                int partCount = 0;
                if (record.ShapeType != ShapeType.Multipoint)
                {
                    partCount = BitConverter.ToInt32(data, position);
                    position += 4;
                }

                int pointCount = BitConverter.ToInt32(data, position);
                position += 4;
                for (int i = 0; i < partCount; i++, position += 4)
                {
                    record.Parts.Add(BitConverter.ToInt32(data, position));
                }

                for (int i = 0; i < pointCount; i++, position += 16)
                {
                    record.Points.Add(new ShapePoint(BitConverter.ToDouble(data, position), BitConverter.ToDouble(data, position + 8)));
                }
            }

            return record;
        }

        /// <summary>
        /// Reads a big-endian 32-bit integer.
        /// </summary>
        private static int ReadBigEndianInt32(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        #endregion
    }
}
