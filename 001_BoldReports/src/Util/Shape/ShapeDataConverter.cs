/*
 * Builds a GeoJSON-style dictionary from shape geometry plus optional attribute rows, and turns
 * GeoJSON geometry back into Base64 shape records. GetShapeJsonData fills two shared readers
 * first: shpreader holds the geometry records and the header bounds, and dbfreader holds one
 * attribute row per record. They are filled either from a .shp file and its .dbf file, or through
 * the engine from data-source rows. GeoJsonCoverter and GetGeometryPoints then read those readers
 * by record index. GetCenterPoints reads the same records, and GetVectorData appends new records
 * to them, so the results depend on what was loaded or added before.
 */
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Dynamic;


namespace BoldReports.Util.Shape
{
    /// <summary>
    /// The serializable state is the input settings and the three readers; after Dispose every
    /// method that reads shpreader throws a NullReferenceException.
    /// </summary>
    [DataContract]
    internal class ShapeDataConverter : IDisposable
    {
        /// <summary>
        /// Used only when the path is non-empty and the file exists; otherwise the data-source
        /// branch runs.
        /// </summary>
        [DataMember]
        internal string ShapeFileLocation { get; set; }

        /// <summary>
        /// Name of the column, dictionary key or property in each ShapeValues row whose value is
        /// the binary shape for that row.
        /// </summary>
        [DataMember]
        internal string ShapeData { get; set; }

        /// <summary>
        /// Rows read by the engine when no shape file is used; row n becomes shape record n and
        /// attribute row n.
        /// </summary>
        [DataMember]
        internal IEnumerable ShapeValues { get; set; }
        
        /// <summary>
        /// Its DBFFields list holds one attribute row per shape record, in record order;
        /// GeoJsonCoverter pairs them by index.
        /// </summary>
        [DataMember]
        private ShapeFileDBFReader dbfreader { get; set; }

        /// <summary>
        /// Handed to the engine for logging row failures; the engine gets the value this field
        /// holds when GetShapeJsonData runs.
        /// </summary>
        internal CommonProperties CommonProperties;

        /// <summary>
        /// Shared by every conversion method: its Records list and Header bounds are the geometry
        /// that is converted or extended.
        /// </summary>
        [DataMember]
        private ShapeFileReader shpreader { get; set; }

        /// <summary>
        /// Used only in the data-source branch to fill shpreader and dbfreader from ShapeValues.
        /// </summary>
        [DataMember]
        private ShapeDBFReaderEngine spatialreader { get; set; }

        /// <summary>
        /// Constructor for getting shape objects
        /// </summary>
        public ShapeDataConverter()
        {
            // All three readers are created here so each later method can use them without null
            // checks until Dispose clears them.
            dbfreader = new ShapeFileDBFReader();
            shpreader = new ShapeFileReader();
            spatialreader = new ShapeDBFReaderEngine { CommonProperties = CommonProperties};
        }


        /// <summary>
        /// Create shape data as dictionary
        /// </summary>
        internal Dictionary<string, object> GetShapeJsonData()
        {
            // A missing file falls through to the data-source branch without error, so a bad path
            // yields data from ShapeValues instead.
            if (!string.IsNullOrEmpty(ShapeFileLocation) && System.IO.File.Exists(ShapeFileLocation))
            {
                shpreader.ReadShapeFile(ShapeFileLocation);
                // The attribute file is found by text replacement: "maps/world.shp" becomes
                // "maps/world.dbf". Every ".shp" in the path is replaced, not only the extension.
                dbfreader.ReadDBFData(ShapeFileLocation.Replace(".shp", ".dbf"));
            }
            else
            {
                // ShapeDataPath must be set before UpdateShapeReader, which reads it to pick out
                // the shape column in each row.
                spatialreader.ShapeDataPath = ShapeData;
                spatialreader.CommonProperties = CommonProperties;
                spatialreader.UpdateShapeReader(ShapeValues, shpreader, dbfreader);
            }

            // Both branches leave shpreader and dbfreader filled, so the same conversion serves
            // either source.
            return GeoJsonCoverter();
        }

        /// <summary>
        /// Convert shape data to GeoJson format and get dictionary data
        /// </summary>
        private Dictionary<string, object> GeoJsonCoverter()
        {
            // A FeatureCollection with properties is produced only when attribute rows exist;
            // otherwise the result is a bare GeometryCollection.
            bool isFeatureType = dbfreader != null && dbfreader.DBFData != null && dbfreader.DBFData.DBFFields != null && dbfreader.DBFData.DBFFields.Count > 0;

            Dictionary<string, object> shapeJson = new Dictionary<string, object>() { };
            shapeJson.Add("type", isFeatureType ? "FeatureCollection" : "GeometryCollection");

            // The collection bounds come from the reader header as two corner pairs, [[minX,
            // minY], [maxX, maxY]].
            shapeJson.Add("bbox", new object[]
            {
                new object[]{ shpreader.Header.MinX, shpreader.Header.MinY},
                new object[]{ shpreader.Header.MaxX, shpreader.Header.MaxY},
            });

            // The array is added to the result before it is filled; because it is the same array,
            // the entries written below show up in shapeJson.
            object[] shapekeys = new object[shpreader.Records.Count];
            shapeJson.Add(isFeatureType ? "features" : "geometries", shapekeys);

            for (int index = 0; index < shpreader.Records.Count; index++)
            {
                Dictionary<string, object> shapeobj = new Dictionary<string, object>() { };

                if (isFeatureType)
                {
                    shapeobj.Add("type", "Feature");
                    // Each feature's bbox is a flat [minX, minY, maxX, maxY], unlike the nested
                    // corner pairs of the collection bbox.
                    shapeobj.Add("bbox", new object[] { shpreader.Records[index].MinX, shpreader.Records[index].MinY, shpreader.Records[index].MaxX, shpreader.Records[index].MaxY });

                    if (dbfreader != null && dbfreader.DBFData != null && dbfreader.DBFData.DBFFields.Count > 0)
                    {
                        Dictionary<string, object> properties = new Dictionary<string, object>() { };
                        shapeobj.Add("properties", properties);

                        // Attribute row index must match record index; the properties of feature 3
                        // come from DBFFields[3].
                        for (int i = 0; i < dbfreader.DBFData.DBFFields[index].Count; i++)
                        {
                            // Dictionary.Add throws if one row carries the same key twice.
                            properties.Add(dbfreader.DBFData.DBFFields[index][i].Key, dbfreader.DBFData.DBFFields[index][i].Value);
                        }
                    }
                }

                // In a FeatureCollection the geometry hangs under the feature's "geometry" key;
                // otherwise the geometry dictionary itself is the collection entry.
                Dictionary<string, object> geometry = new Dictionary<string, object>() { };

                if (isFeatureType)
                {
                    shapeobj.Add("geometry", geometry);
                }

                string type = null;
                // For any shape type other than polygon, polyline, point or multipoint, both the
                // type and the coordinates stay null.
                object[] points = GetGeometryPoints(index, out type);

                geometry.Add("type", type);
                geometry.Add("coordinates", points);

                shapekeys[index] = isFeatureType ? shapeobj : geometry;
            }

            return shapeJson;
        }

        /// <summary>
        /// Get Geometry points of shape data
        /// </summary>
        private object[] GetGeometryPoints(int index, out string shapeType)
        {
            // Example of a two-part polygon: [[[x,y],...]], [[[x,y],...]]]: each part becomes its
            // own polygon with a single ring. A one-part polygon gives [[[x,y],...]].
            shapeType = null;

            if (shpreader.Records[index].ShapeType == ShapeType.Polygon)
            {
                ShapeFileRecord record = shpreader.Records[index];

                if (record.Parts.Count > 1)
                {
                    shapeType = "MultiPolygon";
                    object[] pointObj = new object[record.Parts.Count];

                    for (int part = 0; part < record.Parts.Count; part++)
                    {
                        object[] points = GetPoints(record, part);
                        pointObj[part] = new object[] { points };
                    }
                    return pointObj;
                }
                else
                {
                    shapeType = "Polygon";
                    object[] points = GetPoints(record, 0);
                    return new object[] { points };
                }
            }
            else if (shpreader.Records[index].ShapeType == ShapeType.PolyLine)
            {
                ShapeFileRecord record = shpreader.Records[index];

                if (record.Parts.Count > 1)
                {
                    // Multi-part lines are an array of point lists with no extra wrapping; a
                    // one-part line is a flat list of [x, y] pairs.
                    shapeType = "MultiPolyLine";
                    object[] pointObj = new object[record.Parts.Count];

                    for (int part = 0; part < record.Parts.Count; part++)
                    {
                        object[] pathpoints = GetPoints(record, part);
                        pointObj[part] = pathpoints;
                    }
                    return pointObj;
                }
                else
                {
                    shapeType = "PolyLine";
                    object[] points = GetPoints(record, 0);
                    return points;
                }
            }
            else if (shpreader.Records[index].ShapeType == ShapeType.Point)
            {
                shapeType = "Point";
                // Only the first point of a point record is emitted, as a bare [x, y].
                return new object[] { shpreader.Records[index].Points[0].X, shpreader.Records[index].Points[0].Y };
            }
            else if (shpreader.Records[index].ShapeType == ShapeType.Multipoint)
            {
                shapeType = "Multipoint";
                object[] points = new object[shpreader.Records[index].Points.Count];

                for (int i = 0; i < shpreader.Records[index].Points.Count; i++)
                {
                    points[i] = new object[] { shpreader.Records[index].Points[i].X, shpreader.Records[index].Points[i].Y };
                }
                return points;
            }

            return null;
        }

        /// <summary>
        /// Get Geometry points for POLYLINE and POLYGON
        /// </summary>
        private object[] GetPoints(ShapeFileRecord record, int part)
        {
            // A part runs from its start offset to the next part's start, or to the end of Points
            // for the last part. With Parts [0, 5] and 9 points, part 0 takes indexes 0–4 and part
            // 1 takes indexes 5–8.
            int lastPoint = (record.Parts.Count > 1 && part != record.Parts.Count - 1) ? record.Parts[part + 1] : record.Points.Count;
            // GetRange takes the part's start index and a count of lastPoint minus that start.
            var points = record.Points.GetRange(record.Parts[part], lastPoint - record.Parts[part]).Select(pta => { return pta; }).ToList();

            object[] pointObj = new object[points.Count];

            for (var i = 0; i < points.Count; i++)
            {
                pointObj[i] = new object[] { points[i].X, points[i].Y };
            }
            return pointObj;
        }

        /// <summary>
        /// Convert GeoJson to shape record binary
        /// </summary>
        internal string GetVectorData(object[] geometry, string shapeType, int index)
        {
            // The new record is appended to shpreader.Records, so later GetCenterPoints and
            // GeoJSON calls include it as well.
            ShapeFileRecord record = GetShapeRecord(geometry, shapeType, index);
            shpreader.Records.Add(record);
            // The record is serialized by the reader and returned as Base64 text.
            byte[] shpBinary = shpreader.WritePathBinary(record);
            return Convert.ToBase64String(shpBinary);
        }

        /// <summary>
        /// Get geometry center points
        /// </summary>
        internal Dictionary<string, object> GetCenterPoints()
        {
            Dictionary<string, object> temp = new Dictionary<string, object>();
            // Keys are record indexes as strings, "0", "1", and so on, and each value is an {x, y}
            // dictionary.
            for (int index = 0; index < shpreader.Records.Count; index++)
            {
                var point = GetCenterPoint(index);
                Dictionary<string, object> point1 = new Dictionary<string, object>() { };
                point1.Add("x", point.X);
                point1.Add("y", point.Y);
                temp.Add(index.ToString(), point1);
            }
            return temp;
        }

        /// <summary>
        /// Calculates and returns the centroid of the shape instance.
        /// </summary>
        internal ShapePoint GetCenterPoint(int index)
        {
            ShapePoint point = new ShapePoint();
            double centerX = 0;
            double centerY = 0;

            // All parts of a record are treated as one closed point list; the divisor comes from
            // the reader's signed area.
            double part = shpreader.CalculateSignedArea(shpreader.Records[index].Points);
            var points = shpreader.Records[index].Points;
            for (var i = 0; i < points.Count; i++)
            {
                // The modulo pairs the last point with the first so that the ring closes.
                var j = (i + 1) % points.Count;
                var point1 = points[i];
                var point2 = points[j];

                // Shoelace centroid terms. For the square (0,0),(2,0),(2,2),(0,2) the sums are 24
                // and 24, and with a signed area of 4 the multiplier is 1/24, giving (1, 1).
                var factor = point1.X * point2.Y - point2.X * point1.Y;
                centerX += (point1.X + point2.X) * factor;
                centerY += (point1.Y + point2.Y) * factor;
            }
            // A zero area is replaced by 1 so the division stays finite; the result is then the
            // raw sums divided by 6.
            var multiplier = 1 / ((part == 0 ? 1 : part) * 6);

            point.X = centerX * multiplier;
            point.Y = centerY * multiplier;
            return point;
        }

        /// <summary>
        /// Convert geometry to shape record
        /// </summary>
        private ShapeFileRecord GetShapeRecord(object[] geometry, string shapeType, int recordIndex)
        {
            ShapeFileRecord record = new ShapeFileRecord();

            double minX = 0;
            double maxX = 0;
            double minY = 0;
            double maxY = 0;

            // For multi types GetSegments drops one extra level of nesting from each geometry item
            // before reading its points.
            int geometryCount = geometry.Count();
            bool isMulitType = IsMultiShapeType(shapeType);

            for (int geometryIndex = 0; geometryIndex < geometryCount; geometryIndex++)
            {
                var obj = GetSegments(geometry[geometryIndex], isMulitType);

                int pointCount = obj.Count();

                // Parts holds the start offset of each segment in Points. Segments of 4 and 3
                // points give Parts [0, 4].
                if (record.Parts.Count == 0)
                {
                    record.Parts.Add(0);
                }
                else
                {
                    record.Parts.Add(record.Points.Count);
                }

                for (int i = 0; i < pointCount; i++)
                {
                    // A point may be a [x, y] array, or a dictionary whose values, in order, are x
                    // and then y.
                    object[] value = (obj[i].GetType().Name == "Object[]") ? obj[i] as object[] : (obj[i] as Dictionary<string, object>).Values.ToArray();
                    ShapePoint point = new ShapePoint();
                    point.X = Convert.ToDouble(value[0].ToString());
                    point.Y = Convert.ToDouble(value[1].ToString());
                    record.Points.Add(point);
                }

                // Only this segment's points are scanned below, starting at its first index.
                int pointIndex = record.Points.Count - pointCount;

                // For the first segment each bound is seeded from the record's first point;
                // otherwise the earlier segments' bound carries forward, so the bounds cover every
                // segment.
                minX = (geometryIndex == 0) ? record.Points[0].X : record.MinX;
                maxX = (geometryIndex == 0) ? record.Points[0].X : record.MaxX;

                for (var i = pointIndex; i < record.Points.Count; i++)
                {
                    if (record.Points[i].X < minX)
                    {
                        minX = record.Points[i].X;
                    }

                    if (record.Points[i].X > maxX)
                    {
                        maxX = record.Points[i].X;
                    }
                }

                minY = (geometryIndex == 0) ? record.Points[0].Y : record.MinY;
                maxY = (geometryIndex == 0) ? record.Points[0].Y : record.MaxY;

                for (var i = pointIndex; i < record.Points.Count; i++)
                {
                    if (record.Points[i].Y < minY)
                    {
                        minY = record.Points[i].Y;
                    }

                    if (record.Points[i].Y > maxY)
                    {
                        maxY = record.Points[i].Y;
                    }
                }

                record.MaxX = maxX;
                record.MaxY = maxY;
                record.MinX = minX;
                record.MinY = minY;
            }

            // The record keeps the caller's index rather than its position in shpreader.Records.
            record.RecordIndex = recordIndex;

            // The shape type is chosen from the point and part counts once all segments have been
            // read.
            if (record.Points.Count == 1 && record.Parts.Count == 0)
            {
                record.ShapeType = ShapeType.Point;
            }
            else if (record.Points.Count > 1 && record.Parts.Count == 0)
            {
                record.ShapeType = ShapeType.Multipoint;
            }
            else
            {
                record.ShapeType = ShapeType.Polygon;
            }
            
            return record;
        }

        /// <summary>
        /// Get the geometry points
        /// </summary>
        private object[] GetSegments(object geometry, bool isMultiType)
        {
            // The runtime type name tells a JSON array apart from a dictionary-shaped JSON object.
            bool isObjArray = geometry.GetType().Name == "Object[]";
            if (isMultiType)
            {
                // For multi types only the first element of the item is used, for example the
                // outer ring of [[ring]].
                var values = isObjArray ? geometry as object[] : (geometry as Dictionary<string, object>).Values.ToArray();
                if (!isObjArray)
                {
                    return (values[0] as Dictionary<string, object>).Values.ToArray();
                }
                return values[0] as object[];
            }
            else
            {
                // For a single type the item itself is the list of points.
                if (!isObjArray)
                {
                    return (geometry as Dictionary<string, object>).Values.ToArray();
                }
                return geometry as object[];
            }
        }

        /// <summary>
        /// Returns whether the shape type is multi geometry types or not
        /// </summary>
        private bool IsMultiShapeType(string shapeType)
        {
            // Case-insensitive substring test: "MultiPolygon", "multipoint" and "MultiPolyLine"
            // all count as multi.
            return shapeType != null && shapeType.ToLower().Contains("multi");
        }

        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            // Only references are dropped here; the converter cannot be reused after this.
            shpreader = null;
            dbfreader = null;
            spatialreader = null;
            ShapeFileLocation = null;
            ShapeData = null;
            ShapeValues = null;
        }
    }
}
