/*
 * Reads regions.shp and regions.dbf from the ShapeData folder under the test output directory
 * through ShapeDataConverter, then checks the feature collection, bounding boxes, properties and
 * center points it produces. A second test encodes two rings as base64 vector data with one
 * converter and decodes them with another. The last two tests go through
 * ReportDesignerHelper.ProcessDesigner instead. In those tests the designer finds the shape file
 * either from MapSetting.ShapePath plus a shapeType name or from a full Source path inside
 * spatialData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoldReports.Util.Shape;
using BoldReports.Web.ReportDesigner;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// The shape file 004 ships (ShapeData/regions.shp and .dbf: the squares West (0,0)-(10,10) and
    /// East (10,0)-(20,10), the rectangle North (0,10)-(20,20)) read through Util/Shape, and the designer's
    /// conversion of it to vector data and back.
    /// </summary>
    public class ShapeFileTests
    {
        /// <summary>
        /// The trailing separator lets file names be appended by plain concatenation.
        /// </summary>
        private static readonly string ShapePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShapeData") + Path.DirectorySeparatorChar;

        [Fact]
        public void ShapeFileGivesItsPolygonsAttributesAndCenterPoints()
        {
            using (ShapeDataConverter converter = new ShapeDataConverter() { ShapeFileLocation = ShapePath + "regions.shp" })
            {
                JObject json = JObject.FromObject(converter.GetShapeJsonData());
                Assert.Equal("FeatureCollection", (string)json["type"]);
                // The collection bbox is given as a min corner and a max corner; all three shapes
                // lie within (0,0)-(20,20).
                Assert.Equal("[[0.0,0.0],[20.0,20.0]]", json["bbox"].ToString(Newtonsoft.Json.Formatting.None));
                // Each feature's property values are joined with spaces, in the order of the
                // file's records.
                Assert.Equal(new[] { "West W 120", "East E 80", "North N 45" }, json["features"].Select(feature => string.Join(" ", feature["properties"].Values())));
                Assert.Equal("Polygon", (string)json["features"][2]["geometry"]["type"]);
                // The ring closes by repeating its first point, so the rectangle has five points.
                Assert.Equal("[[[0.0,10.0],[0.0,20.0],[20.0,20.0],[20.0,10.0],[0.0,10.0]]]", json["features"][2]["geometry"]["coordinates"].ToString(Newtonsoft.Json.Formatting.None));

                JObject centers = JObject.FromObject(converter.GetCenterPoints());
                // Centers are the box midpoints: West (0,0)-(10,10) gives (5,5), East gives
                // (15,5), and North (0,10)-(20,20) gives (10,15). Rounding to six places absorbs
                // floating-point error.
                Assert.Equal(new[] { 5.0, 5.0, 15.0, 5.0, 10.0, 15.0 }, centers.Properties().SelectMany(center => new[] { Math.Round((double)center.Value["x"], 6), Math.Round((double)center.Value["y"], 6) }));
            }
        }

        [Fact]
        public void TwoRingPolygonKeepsTheBoundsOfBothRings()
        {
            // The rings do not overlap: the first spans (0,0)-(5,5) and the second spans
            // (10,10)-(20,20). A bbox taken from the first ring alone would be [0,0,5,5] instead
            // of [0,0,20,20].
            object[] rings =
            {
                new object[] { new object[] { 5, 0 }, new object[] { 0, 0 }, new object[] { 0, 5 }, new object[] { 5, 5 }, new object[] { 5, 0 } },
                new object[] { new object[] { 10, 10 }, new object[] { 20, 10 }, new object[] { 20, 20 }, new object[] { 10, 20 }, new object[] { 10, 10 } }
            };
            string vectorData;
            using (ShapeDataConverter converter = new ShapeDataConverter())
                vectorData = converter.GetVectorData(rings, "Polygon", 0);

            // ShapeData names the key in each ShapeValues dictionary whose value holds the vector
            // bytes.
            using (ShapeDataConverter converter = new ShapeDataConverter() { ShapeData = "VectorData" })
            {
                converter.ShapeValues = new[] { new Dictionary<string, object> { { "VectorData", Convert.FromBase64String(vectorData) }, { "Name", "Two" } } };
                JObject json = JObject.FromObject(converter.GetShapeJsonData());
                // A feature's bbox is flat (min x, min y, max x, max y), unlike the two-point
                // collection bbox read from the shape file.
                Assert.Equal("[0.0,0.0,20.0,20.0]", json["features"][0]["bbox"].ToString(Newtonsoft.Json.Formatting.None));
            }
        }

        [Fact]
        public void DesignerTurnsTheShapeFileIntoVectorDataAndBack()
        {
            ReportConfig.DefaultSettings = ReportConfig.DefaultSettings ?? new ReportSettings();
            // Replacing MapSetting on the shared settings points the designer's "regions" shape
            // type at the test's ShapeData folder.
            ReportConfig.DefaultSettings.MapSetting = new MapSetting() { ShapePath = ShapePath };
            var designer = new ReportDesignerTests.DesignerController();

            JToken vectors = JToken.FromObject(ReportDesignerHelper.ProcessDesigner(new Dictionary<string, object> { { "designerAction", "GeoJsonToVector" }, { "shapeType", "regions" } }, designer));
            Assert.Equal(3, vectors["Polygons"].Count());
            Assert.Equal("North", (string)vectors["Polygons"][2]["MapFields"][0]["Value"]);

            JToken geoJson = JToken.FromObject(ReportDesignerHelper.ProcessDesigner(new Dictionary<string, object> { { "designerAction", "VectorToGeoJson" }, { "shapeType", "regions" } }, designer));
            // Round trip: each feature geometry from VectorToGeoJson must deep-equal the geometry
            // in the ShapeData that GeoJsonToVector answered, in the same order.
            Assert.Equal(vectors["ShapeData"]["features"].Select(feature => feature["geometry"]), geoJson["GeoJson"]["features"].Select(feature => feature["geometry"]), JToken.EqualityComparer);
            Assert.Equal("East", (string)geoJson["GeoJson"]["features"][1]["properties"]["Name"]);
        }

        [Fact]
        public void DesignerTurnsTheShapeFileOfSpatialDataIntoGeoJson()
        {
            // spatialData is a JSON string whose Source is a full file path, so no shapeType is
            // needed here.
            var spatialData = new Dictionary<string, object> { { "designerAction", "VectorToGeoJson" }, { "spatialData", "{\"Source\":\"" + ShapePath + "regions.shp\"}" } };
            JToken geoJson = JToken.FromObject(ReportDesignerHelper.ProcessDesigner(spatialData, new ReportDesignerTests.DesignerController()));

            Assert.Equal(new[] { "West", "East", "North" }, geoJson["GeoJson"]["features"].Select(feature => (string)feature["properties"]["Name"]));
            // There is one center point per feature.
            Assert.Equal(3, geoJson["CenterPoints"].Count());
        }
    }
}
