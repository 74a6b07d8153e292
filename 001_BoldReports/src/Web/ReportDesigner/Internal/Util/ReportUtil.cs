using System;
using System.IO;
using System.Text;
using BoldReports.RDL.DOM.Server;
using System.Xml;
using System.Reflection;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BoldReports.Util.Shape;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using System.Collections.Generic;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Linq;
using BoldReports.RDL;
using Newtonsoft.Json.Linq;
using BoldReports.Web.ReportDesigner.Internal.JsonModel;
using CustomReportItem = BoldReports.RDL.DOM.CustomReportItem;
using DataSet = BoldReports.RDL.DOM.DataSet;
using DataSource = BoldReports.RDL.DOM.DataSource;
using Image = System.Drawing.Image;
using Query = BoldReports.RDL.DOM.Query;
using Rectangle = BoldReports.RDL.DOM.Rectangle;
using SharedDataSet = BoldReports.RDL.DOM.Server.SharedDataSet;

namespace BoldReports.Web.ReportDesigner.Internal.Util
{
    /// <summary>
    /// ReportUtil used to rectify unnecessary code
    /// </summary>
    [SuppressMessage(category: "StyleCop.CSharp.DocumentationRules", checkId: "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    internal static class ReportUtil
    {
        #region Private Methods

        #region Image Serialization
        /// <summary>
        /// DeSerialize the rdl file path
        /// </summary>
        /// <param name="designConfig">Report design configuration properties</param>
        /// <param name="path">path</param>
        /// <param name="saveAction">saveaction</param>
        /// <param name="errorMsg">errorMsg</param>
        /// <returns>string</returns>
        public static object DeSerializeReport(DesignHelperSettings designConfig, string path, SaveAction saveAction, out string errorMsg)
        {
            try
            {
                // FileInfo resolves a relative path against the current directory, so the stream
                // opens the full path.
                FileInfo info = new FileInfo(path);
                // The file is opened read-only with FileShare.Read, so other readers can open it
                // at the same time; the Stream overload below does all the parsing and returns the
                // JSON text.
                FileStream fs = new FileStream(info.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
                var jsonString = DeSerializeReport(designConfig, fs, saveAction, out errorMsg);
                // The Stream overload catches its own exceptions and only reports them through
                // errorMsg, so a non-empty message is the only failure signal here; that overload
                // has already logged the error, so this branch just closes the file and returns
                // null.
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    fs.Close();
                    return null;
                }

                fs.Close();
                return jsonString;
            }
            catch (Exception ex)
            {
                // Only failures in opening the file reach this handler, such as a missing path or
                // denied access; the caller receives the exception text and a null result.
                errorMsg = ex.Message;
                LogError(designConfig.Logger, "Failed to DeSerialize the Report", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }

            return null;
        }

        /// <summary>
        /// DeSerialize the rdl file path
        /// </summary>
        /// <param name="designConfig">design helper</param>
        /// <param name="report">file path</param>
        /// <param name="saveAction">save action</param>
        /// <param name="errorMsg">error</param>
        /// <returns>return RDL object</returns>
        public static ReportDefinition DeSerializeDOM(DesignHelperSettings designConfig, Stream report, SaveAction saveAction, out string errorMsg)
        {
            try
            {
                // Produces the DOM object itself instead of JSON, and it decrypts rather than
                // encrypts; embedded images and data stay inline because nothing is written to
                // designer storage on this path.
                errorMsg = string.Empty;
                ReportDefinition jsonData = new ReportDefinition();
                using (XmlReader reader = XmlReader.Create(report))
                {
                    // MoveToContent skips the XML declaration, comments and whitespace, so
                    // NamespaceURI below is the namespace of the root element.
                    reader.MoveToContent();
                    string namespaceURI = reader.NamespaceURI;
                    // The first run of four digits in the root namespace is taken as the schema
                    // year; a namespace containing ".../2016/01/..." yields "2016", and a
                    // namespace with no digits yields an empty string, which falls through to
                    // RDL2010.
                    string version = Regex.IsMatch(namespaceURI, @"\d{4}") ? Regex.Match(namespaceURI, @"\d{4}").Value : string.Empty;
                    ReportSerializer deserializer = new ReportSerializer();
                    // A null result means the root was not a report element; a non-empty
                    // ErrorMessage means the parser found problems. Either case becomes an
                    // XmlException so the single catch below reports it.
                    jsonData = deserializer.GetReportDefinition(reader);
                    if (jsonData == null || !string.IsNullOrEmpty(deserializer.ErrorMessage))
                    {
                        throw new XmlException(jsonData == null ? "The root element '" + reader.Name + "' is not a Report element." : deserializer.ErrorMessage);
                    }

                    // Mapping: "2008" gives RDL2008, "2016" gives RDL2016, and any other year or
                    // none gives RDL2010.
                    if (version == "RDL2008" || version == "2008")
                    {
                        jsonData.RDLType = RDLType.RDL2008;
                    }
                    else if (version == "RDL2016" || version == "2016")
                    {
                        jsonData.RDLType = RDLType.RDL2016;
                        // Sets process-wide static state that the shared serialization code reads
                        // for 2016 reports; it must be cleared with ResetDefaults or the next
                        // report processed would inherit the 2016 type and font.
                        BoldReports.Base.Utils.ReportUtil.RDLType = RDLType.RDL2016;
                        if (!string.IsNullOrEmpty(jsonData.DefaultFontFamily))
                        {
                            // The default font family is copied only when the report declares one,
                            // so an empty value keeps whatever default the base utility already
                            // holds.
                            BoldReports.Base.Utils.ReportUtil.DefaultFontFamily = jsonData.DefaultFontFamily;
                        }
                    }
                    else
                    {
                        jsonData.RDLType = RDLType.RDL2010;
                    }
                }

                // For a ServerRpt action, EmbedCredentials is recomputed from whether both user
                // name and password are present; other actions leave the flag as parsed.
                UpdateEmbedCredential(jsonData.DataSources, saveAction);
                // If the designer does not implement ICryptoHelper the cast yields null, and
                // DecryptData then returns every value unchanged.
                DecryptDataModel(jsonData, designConfig.Designer as ICryptoHelper);
                BoldReports.Base.Utils.ReportUtil.ResetDefaults();
                return jsonData;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LogError(designConfig.Logger, "Failed to DeSerialize the RDL DOM", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }
            finally
            {
                // The finally block makes sure the static RDL type and font are reset even when
                // parsing throws part way through.
                BoldReports.Base.Utils.ReportUtil.ResetDefaults();
            }

            return null;
        }

        /// <summary>
        /// Serialize the jsonstring with emdedded image to RDL file
        /// </summary>
        /// <param name="designConfig">designConfig</param>
        /// <param name="saveAction">saveAction</param>
        /// <param name="jsonData">jsonData</param>
        /// <param name="errorMsg">errorMsg</param>
        /// <returns>string</returns>
        public static string DeSerializeJSON(DesignHelperSettings designConfig, string jsonData, SaveAction saveAction, out string errorMsg)
        {
            try
            {
                // Takes JSON from the client, not RDL. Inline images and embedded data files are
                // pushed to designer storage, secrets are encrypted, and the model is serialized
                // back to JSON.
                errorMsg = string.Empty;
                ReportDefinition jsonD = JsonConverter.RDLTypeDeSerializeObject<ReportDefinition>(jsonData);
                // Each image's inline ImageData is cleared only when storing it succeeded, so an
                // image that fails to store stays inline in the returned JSON.
                WriteEmbeddedImg(designConfig, jsonD.EmbeddedImages);
                WriteEmbeddedData(designConfig, jsonD.DataSources);
                // Encryption runs after the files have been written out, so only connection fields
                // and query text are affected and the stored files keep their plain bytes.
                EncryptDataModel(jsonD, designConfig.Designer as ICryptoHelper);
                var rs = JsonConverter.RDLTypeSerializeObject(jsonD);
                return rs;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LogError(designConfig.Logger, "Failed to Deserialize the Report Json", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }

            return null;
        }

        /// <summary>
        /// DeSerialize the rdl file path
        /// </summary>
        /// <param name="designConfig">Report design configuration properties</param>
        /// <param name="report">xml file</param>
        /// <param name="saveAction">save action</param>
        /// <param name="errorMsg">errorMsg</param>
        /// <returns>string</returns>
        public static object DeSerializeReport(DesignHelperSettings designConfig, Stream report, SaveAction saveAction, out string errorMsg)
        {
            try
            {
                // Same XML parsing and version detection as DeSerializeDOM, but this one ends by
                // producing the designer JSON that the client edits.
                errorMsg = string.Empty;
                ReportDefinition jsonData = new ReportDefinition();
                using (XmlReader reader = XmlReader.Create(report))
                {
                    reader.MoveToContent();
                    string namespaceURI = reader.NamespaceURI;
                    // Example: a root namespace ending in ".../2008/01/reportdefinition" gives
                    // "2008" and therefore RDL2008.
                    string version = Regex.IsMatch(namespaceURI, @"\d{4}") ? Regex.Match(namespaceURI, @"\d{4}").Value : string.Empty;
                    ReportSerializer deserializer = new ReportSerializer();
                    jsonData = deserializer.GetReportDefinition(reader);
                    if (jsonData == null || !string.IsNullOrEmpty(deserializer.ErrorMessage))
                    {
                        // The message names the reader's current node when no report could be
                        // built; otherwise it carries the serializer's own error text.
                        throw new XmlException(jsonData == null ? "The root element '" + reader.Name + "' is not a Report element." : deserializer.ErrorMessage);
                    }

                    if (version == "RDL2008" || version == "2008")
                    {
                        jsonData.RDLType = RDLType.RDL2008;
                    }
                    else if (version == "RDL2016" || version == "2016")
                    {
                        jsonData.RDLType = RDLType.RDL2016;
                        // The static 2016 flag and font stay set until ResetDefaults, which runs
                        // both after JSON serialization and in the finally block.
                        BoldReports.Base.Utils.ReportUtil.RDLType = RDLType.RDL2016;
                        if (!string.IsNullOrEmpty(jsonData.DefaultFontFamily))
                        {
                            BoldReports.Base.Utils.ReportUtil.DefaultFontFamily = jsonData.DefaultFontFamily;
                        }
                    }
                    else
                    {
                        jsonData.RDLType = RDLType.RDL2010;
                    }
                }

                // Images and embedded data files are moved out of the model into designer storage
                // before serialization, so the JSON carries names and types instead of large
                // base64 payloads.
                WriteEmbeddedImg(designConfig, jsonData.EmbeddedImages);
                WriteEmbeddedData(designConfig, jsonData.DataSources);
                // Credential flags are settled before encryption so the check on user name and
                // password sees plain values.
                UpdateEmbedCredential(jsonData.DataSources, saveAction);
                EncryptDataModel(jsonData, designConfig.Designer as ICryptoHelper);
                // The JSON is produced while the static 2016 settings are still in effect;
                // ResetDefaults runs only after this.
                var jsonString = JsonConverter.RDLTypeSerializeObject(jsonData);
                BoldReports.Base.Utils.ReportUtil.ResetDefaults();
                return jsonString;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LogError(designConfig.Logger, "Failed to DeSerialize the Report", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }
            finally
            {
                BoldReports.Base.Utils.ReportUtil.ResetDefaults();
            }

            return null;
        }

        /// <summary>
        /// Serialize the jsonstring with embeded image to RDL file
        /// </summary>
        /// <param name="designConfig">designConfig</param>
        /// <param name="jsonData">jsondata</param>
        /// <param name="saveAction">save action</param>
        /// <param name="errorMsg">errorMsg</param>
        /// <returns>Report definition</returns>
        public static string SerializeReportJSON(DesignHelperSettings designConfig, string jsonData, SaveAction saveAction, out string errorMsg)
        {
            try
            {
                // Reverse of the JSON load path: inline data is restored from storage, code is
                // stripped if disabled, credential flags are set for the save action, and secrets
                // are decrypted before the JSON is rebuilt.
                errorMsg = string.Empty;
                var reportDefinition = JsonConverter.RDLTypeDeSerializeObject<ReportDefinition>(jsonData);
                // Image names are rebuilt from Name plus the extension derived from the MIME type,
                // the same rule WriteEmbeddedImg used to store them, so the lookup finds the
                // stored file.
                ReadEmbeddedImg(designConfig, reportDefinition.EmbeddedImages);
                ReadEmbeddedData(designConfig, reportDefinition.DataSources);
                ResetCodeModuleData(designConfig, reportDefinition);
                // Preview forces EmbedCredentials on, and DesignRpt forces it off, for every data
                // source that has no shared reference.
                UpdateDatasourceCredential(reportDefinition.DataSources, saveAction);
                // Decryption comes last so the earlier steps never see plain secrets they do not
                // need.
                DecryptDataModel(reportDefinition, designConfig.Designer as ICryptoHelper);
                var jsonString = JsonConverter.RDLTypeSerializeObject(reportDefinition);
                return jsonString;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LogError(designConfig.Logger, "Failed to serialize the Report Json", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }

            return null;
        }

        /// <summary>
        /// Serialize the jsonstring with embeded image to RDL file
        /// </summary>
        /// <param name="designConfig">design helper</param>
        /// <param name="reportPath">path of rdl file</param>
        /// <param name="jsonData">report file</param>
        /// <param name="saveAction">set save action</param>
        /// <param name="errorMsg">return error msg</param>
        public static void SerializeReport(DesignHelperSettings designConfig, string reportPath, string jsonData, SaveAction saveAction, out string errorMsg)
        {
            try
            {
                errorMsg = string.Empty;
                // The 2008 namespace is the default. It is kept for RDL2008 and for any other
                // RDLType not matched below.
                var xmlns = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
                var reportDefinition = JsonConverter.RDLTypeDeSerializeObject<ReportDefinition>(jsonData);
                ReadEmbeddedImg(designConfig, reportDefinition.EmbeddedImages);
                ReadEmbeddedData(designConfig, reportDefinition.DataSources);
                ResetCodeModuleData(designConfig, reportDefinition);
                UpdateDatasourceCredential(reportDefinition.DataSources, saveAction);
                DecryptDataModel(reportDefinition, designConfig.Designer as ICryptoHelper);
                // RDL2010 switches to the 2010 namespace. RDL2016 switches to the 2016 namespace
                // and also sets the static type and font used while the object graph is
                // serialized.
                if (reportDefinition.RDLType == RDLType.RDL2010)
                {
                    xmlns = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
                }
                else if (reportDefinition.RDLType == RDLType.RDL2016)
                {
                    BoldReports.Base.Utils.ReportUtil.RDLType = RDLType.RDL2016;
                    if (!string.IsNullOrEmpty(reportDefinition.DefaultFontFamily))
                        BoldReports.Base.Utils.ReportUtil.DefaultFontFamily = reportDefinition.DefaultFontFamily;
                    xmlns = "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition";
                }

                // The namespace given here becomes the default namespace of the written document,
                // so the schema year of the output follows the report's RDLType.
                XmlSerializer x = new XmlSerializer(typeof(ReportDefinition), xmlns);
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // The rd prefix is always declared, so designer-specific elements are written with
                // that prefix instead of inline namespace declarations.
                ns.Add("rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                if (reportDefinition.RDLType == RDLType.RDL2016)
                {
                    // The df prefix for the default font family is added only for 2016 reports,
                    // which are the only ones that carry that setting.
                    ns.Add("df", "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition/defaultfontfamily");
                }

                // StreamWriter creates the file or overwrites an existing one at reportPath; a
                // failure here leaves errorMsg set and nothing is returned to signal it otherwise.
                using (TextWriter writer = new StreamWriter(reportPath))
                {
                    x.Serialize(writer, reportDefinition, ns);
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LogError(designConfig.Logger, "Failed to serialize the Report", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }

            // The catch does not rethrow, so this reset runs after both success and failure and
            // clears the static 2016 settings.
            BoldReports.Base.Utils.ReportUtil.ResetDefaults();
        }

        /// <summary>
        /// Serialize the shared data
        /// </summary>
        /// <param name="designConfig">Design configuration properties</param>
        /// <param name="jsonData">json data</param>
        /// <param name="errorMsg">error msg</param>
        /// <returns>Stream</returns>
        public static Stream SerializeSharedData(DesignHelperSettings designConfig, string jsonData, out string errorMsg)
        {
            // Builds a standalone shared dataset document from dataset JSON. The deserialization
            // and decryption here sit outside the try, so malformed JSON throws to the caller
            // instead of setting errorMsg.
            errorMsg = string.Empty;
            SharedDataSet sharedDataSet = new SharedDataSet();
            sharedDataSet.DataSet = DecryptDataModel(JsonConverter.RDLTypeDeSerializeObject<BoldReports.RDL.DOM.Server.DataSet>(jsonData), designConfig.Designer as ICryptoHelper);
            // Shared dataset documents are always written with the 2010 namespace, whatever schema
            // the source used.
            string xmlns = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
            XmlSerializer x = new XmlSerializer(typeof(SharedDataSet), xmlns);
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            // The memory stream is owned by the caller, who must dispose it.
            MemoryStream stream = new MemoryStream();
            try
            {
                x.Serialize(stream, sharedDataSet, ns);
                // Rewinds so the caller reads the document from the start.
                stream.Position = 0;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LogError(designConfig.Logger, "Failed to serialize the SharedData", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }

            // The stream is returned even after a serialization failure, possibly partly written,
            // so callers must check errorMsg rather than test for null.
            return stream;
        }

        /// <summary>
        /// Return report definition with resource data
        /// </summary>
        /// <param name="designConfig">Report design configuration properties</param>
        /// <param name="jsonData">Report JSON data</param>
        /// <returns>ReportDefinition</returns>
        public static ReportDefinition GetReportDefinition(DesignHelperSettings designConfig, string jsonData)
        {
            // Produces a DOM ready for processing, with images and data inline and secrets
            // decrypted. It has no try block, so errors propagate, and it neither changes
            // credential flags nor touches the static 2016 state.
            var reportDefinition = JsonConverter.RDLTypeDeSerializeObject<ReportDefinition>(jsonData);
            ReadEmbeddedImg(designConfig, reportDefinition.EmbeddedImages);
            ReadEmbeddedData(designConfig, reportDefinition.DataSources);
            ResetCodeModuleData(designConfig, reportDefinition);
            DecryptDataModel(reportDefinition, designConfig.Designer as ICryptoHelper);
            return reportDefinition;
        }
        /// <summary>
        /// Serialize the jsonstring with embeded image to RDL file
        /// </summary>
        /// <param name="designConfig">design helper</param>
        /// <param name="jsonData">report file</param>
        /// <param name="saveAction">save action</param>
        /// <param name="errorMsg">error</param>
        /// <returns>xml file</returns>
        public static Stream SerializeReport(DesignHelperSettings designConfig, string jsonData, SaveAction saveAction, out string errorMsg)
        {
            try
            {
                // Same preparation as the file-writing overload, but the report is written by
                // ReportSerializer into memory and returned as a stream, so namespaces are chosen
                // by that serializer.
                errorMsg = string.Empty;
                var reportDefinition = JsonConverter.RDLTypeDeSerializeObject<ReportDefinition>(jsonData);
                ReadEmbeddedImg(designConfig, reportDefinition.EmbeddedImages);
                ResetCodeModuleData(designConfig, reportDefinition);
                ReadEmbeddedData(designConfig, reportDefinition.DataSources);
                UpdateDatasourceCredential(reportDefinition.DataSources, saveAction);
                DecryptDataModel(reportDefinition, designConfig.Designer as ICryptoHelper);
                // Only 2016 reports need the static type and font set before saving; the finally
                // block below clears them again.
                if (reportDefinition.RDLType == RDLType.RDL2016)
                {
                    BoldReports.Base.Utils.ReportUtil.RDLType = RDLType.RDL2016;
                    if (!string.IsNullOrEmpty(reportDefinition.DefaultFontFamily))
                        BoldReports.Base.Utils.ReportUtil.DefaultFontFamily = reportDefinition.DefaultFontFamily;
                }

                // The caller owns the returned stream and must dispose it; on failure null is
                // returned and errorMsg is set.
                MemoryStream memoryStream = new MemoryStream();
                new ReportSerializer().SaveReportDefinition(memoryStream, reportDefinition);
                // Rewinds after writing so the stream can be read or copied from the start.
                memoryStream.Position = 0;
                return memoryStream;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LogError(designConfig.Logger, "Failed to serialize the Report", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }
            finally
            {
                BoldReports.Base.Utils.ReportUtil.ResetDefaults();
            }

            return null;
        }
        #endregion

        #region Shape serilaization
        /// <summary>
        /// Get Map polygons from shape data
        /// </summary>
        /// <param name="shapeType">shape type</param>
        /// <returns>Returns map polygons</returns>
        internal static MapPolygons GetMapPolygonsDOM(string shapeType)
        {
            // Pipeline: shape name, then GeoJSON-style data from a .shp or .js file, then a
            // dictionary of polygon entries keyed "1", "2" and so on, then one MapPolygon for each
            // entry. The result is null when no shape file exists or it yields no features.
            MapPolygons mapPolygons = null;
            var shapeData = GetShapeData(shapeType);
            var polygonValues = GetPolygonValues(shapeData);
            if (polygonValues != null && polygonValues.Count > 0)
            {
                mapPolygons = new MapPolygons();
                foreach (var polygonValue in polygonValues.Values.ToArray())
                {
                    // Each entry is the dictionary built by GetPolygonValues; an entry of another
                    // type becomes null in the cast and is skipped.
                    var polygon = GetMapPolygon(polygonValue as Dictionary<string, object>);
                    if (polygon != null)
                    {
                        mapPolygons.Add(polygon);
                    }
                }
            }

            return mapPolygons;
        }

        /// <summary>
        /// Converts the Map Polygon
        /// </summary>
        /// <param name="polygonValues">Pass polygon values</param>
        /// <returns>Returns map polygon</returns>
        private static MapPolygon GetMapPolygon(Dictionary<string, object> polygonValues)
        {
            // Expects the "VectorData" and "MapFields" keys produced by GetPolygonValues; the
            // indexer throws KeyNotFoundException if either key is absent.
            MapPolygon mapPolygon = null;
            if (polygonValues != null)
            {
                mapPolygon = new MapPolygon();
                mapPolygon.VectorData = polygonValues["VectorData"] as string;
                // MapFields must be the List of Name/Value dictionaries built by
                // GetFieldsFromProperties; any other type casts to null and the polygon gets no
                // fields.
                var jMapFields = polygonValues["MapFields"] as List<Dictionary<string, object>>;
                MapFields mapFields = null;
                if (jMapFields != null && jMapFields.Count > 0)
                {
                    mapFields = new MapFields();
                    for (int i = 0; i < jMapFields.Count; i++)
                    {
                        var jMapField = jMapFields[i];
                        MapField mapField = new MapField();
                        // Name is required and a null name throws; Value uses a null-conditional
                        // call, so a null property value stays null instead of throwing.
                        mapField.Name = jMapField["Name"].ToString();
                        mapField.Value = jMapField["Value"]?.ToString();
                        mapFields.Add(mapField);
                    }
                }

                // When the polygon has no fields, MapFields is set to null rather than to an empty
                // collection.
                mapPolygon.MapFields = mapFields;
            }

            return mapPolygon;
        }

        /// <summary>
        /// Get Map field definitions
        /// </summary>
        /// <param name="mapPolygons">Map polygons</param>
        /// <returns>Returns map field definitions</returns>
        internal static MapFieldDefinitions GetMapFieldsDOM(MapPolygons mapPolygons)
        {
            // The field schema is taken from the first polygon only, so every polygon is assumed
            // to carry the same field names. The result is null when there are no polygons and an
            // empty collection when the first polygon has no fields.
            MapFieldDefinitions fieldDefinitions = null;
            if (mapPolygons != null && mapPolygons.Count > 0)
            {
                fieldDefinitions = new MapFieldDefinitions();
                var mapPolygon = mapPolygons[0];
                if (mapPolygon != null && mapPolygon.MapFields != null && mapPolygon.MapFields.Count > 0)
                {
                    MapFields jMapFields = mapPolygon.MapFields;
                    for (int i = 0; i < jMapFields.Count; i++)
                    {
                        var jMapField = jMapFields[i];
                        MapFieldDefinition fieldDefinition = new MapFieldDefinition();
                        fieldDefinition.Name = jMapField.Name;
                        // The data type is inferred from the first polygon's value string alone; a
                        // column whose first value is "12" becomes Integer even if later polygons
                        // hold text.
                        fieldDefinition.DataType = GetDataType(jMapField.Value);
                        fieldDefinitions.Add(fieldDefinition);
                    }
                }
            }

            return fieldDefinitions;
        }

        /// <summary>
        /// Get Datatype based on field value
        /// </summary>
        /// <param name="dataType">Data type of field</param>
        /// <returns>Returns field data type</returns>
        private static DataTypes GetDataType(string dataType)
        {
            // The checks run in a fixed order and the first parse that succeeds decides the type.
            // "true" gives Boolean. "42" gives Integer, and "3000000000", too large for int, still
            // gives Integer through long. "3.5" gives Float. A value that parses only as a date
            // gives DateTime, and anything else, including null, gives String.
            bool boolVal;
            double doubleVal;
            DateTime dateTimeVal;
            float floatVal;
            int intVal;
            long longVal;
            // Boolean.TryParse accepts only "true" or "false" in any case, so "1" and "0" are not
            // treated as Boolean and fall through to Integer.
            if (Boolean.TryParse(dataType, out boolVal))
            {
                return DataTypes.Boolean;
            }
            else if (int.TryParse(dataType, out intVal) || long.TryParse(dataType, out longVal))
            {
                return DataTypes.Integer;
            }
            else if (double.TryParse(dataType, out doubleVal) || float.TryParse(dataType, out floatVal))
            {
                return DataTypes.Float;
            }
            else if (DateTime.TryParse(dataType, out dateTimeVal))
            {
                return DataTypes.DateTime;
            }
            else
            {
                return DataTypes.String;
            }
        }
        #endregion

        #region Encrypt and Decrypt methods
        /// <summary>Encrypts string.</summary>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        /// <param name="plainText">plain text</param>
        /// <returns>Returns encrypted string.</returns>
        public static string EncryptData(ICryptoHelper cryptoHelper, string plainText)
        {
            // A null helper or an empty input returns the value unchanged, so null stays null and
            // "" stays ""; this lets every EncryptDataModel overload pass optional fields without
            // checks.
            if (cryptoHelper != null && !string.IsNullOrEmpty(plainText))
            {
                return cryptoHelper.EncryptData(plainText);
            }

            return plainText;
        }

        /// <summary>Decrypt the encrypted string.</summary>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        /// <param name="encodedData">encoded data</param>
        /// <returns>Returns Decrypted string.</returns>
        public static string DecryptData(ICryptoHelper cryptoHelper, string encodedData)
        {
            // Mirrors EncryptData: with no helper or an empty value, the input comes back as it
            // was, so decrypting an already plain model is harmless whenever there is no helper.
            if (cryptoHelper != null && !string.IsNullOrEmpty(encodedData))
            {
                return cryptoHelper.DecryptData(encodedData);
            }

            return encodedData;
        }
        #endregion Encrypt and Decrypt methods

        /// <summary>
        /// Convert Stream to byte array
        /// </summary>
        /// <param name="input">stream content</param>
        /// <returns>Byte array</returns>
        public static byte[] CovertToByte(Stream input)
        {
            // Copies in 16 KB chunks from the stream's current position to its end; the input is
            // neither rewound nor disposed here, so the caller must position it first and close it
            // afterwards.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Write Img from client base64 string
        /// </summary>
        /// <param name="designConfig">design configuration</param>
        /// <param name="baseStr">base64 string</param>
        /// <param name="fileName">file name</param>
        public static void WriteImg(DesignHelperSettings designConfig, string baseStr, string fileName)
        {
            // Convert.FromBase64String throws FormatException on text that is not valid base64,
            // and the success flag from SetItemData is dropped, so callers get no signal if
            // storing fails.
            byte[] imageBytes = Convert.FromBase64String(baseStr);
            SetItemData(designConfig, imageBytes, fileName);
        }

        /// <summary>
        /// Read Img return client base64 string
        /// </summary>
        /// <param name="designConfig">design configuration</param>
        /// <param name="imageName">image name</param>
        /// <param name="mimeType">image type</param>
        /// <returns>base64 string</returns>
        public static string ReadImg(DesignHelperSettings designConfig, string imageName, string mimeType)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    string errorMsg = string.Empty;
                    // An error message from the designer is turned into an exception so it goes
                    // through the single logging path below and the method returns an empty
                    // string.
                    byte[] imageBytes = GetItemByte(designConfig, imageName, out errorMsg);
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        throw new Exception(errorMsg);
                    }

                    // SVG bytes are returned as stored because System.Drawing cannot decode SVG;
                    // the MIME check here must match the "image/svg" check in GetExtImgFormat.
                    if (mimeType != null && mimeType.ToLower() == "image/svg")
                    {
                        return Convert.ToBase64String(imageBytes);
                    }

                    // Other images are decoded and saved again in the format named by the MIME
                    // type, so stored PNG bytes requested as "image/jpeg" come back as JPEG. No
                    // data at all, or a null MIME type, throws inside this block and ends as an
                    // empty string.
                    using (MemoryStream imageStream = new MemoryStream(imageBytes))
                    using (Image image = Image.FromStream(imageStream))
                    {
                        image.Save(ms, GetImgFormat(mimeType));
                        return Convert.ToBase64String(ms.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    LogError(designConfig.Logger, "Failed to serialize the embedded image", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
                }
            }

            // Reached only after a logged failure; an empty string, not null, is what ends up in
            // ImageData.
            return string.Empty;
        }

        /// <summary>
        /// Type convert with default value
        /// </summary>
        /// <typeparam name="T">Target type</typeparam>
        /// <param name="value">Obect value</param>
        /// <returns>Converted value</returns>
        public static T TryParse<T>(object value)
        {
            // Conversion uses the invariant culture, so TryParse<double>("1.5") is 1.5 on any
            // server. Unconvertible input such as TryParse<int>("abc") returns 0, and null returns
            // default(T) without calling ChangeType.
            try
            {
                if (value == null)
                {
                    return default(T);
                }

                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// To log error
        /// </summary>
        /// <param name="logger">Report logger</param>
        /// <param name="message">Log message</param>
        /// <param name="exception">Log exception</param>
        /// <param name="methodType">Method type</param>
        /// <param name="errorType">Error type</param>
        public static void LogError(IReportLogger logger, string message, Exception exception, MethodBase methodType, ErrorType errorType)
        {
            // With a null logger the error is dropped silently; every catch block in this class
            // depends on this method for its only trace of the failure.
            if (logger != null)
            {
                logger.LogError(message, exception, methodType, errorType);
            }
        }

        /// <summary>
        /// Return data source name from the dataset query reference
        /// </summary>
        /// <param name="reference">Data source dataset reference</param>
        /// <returns>Data source name</returns>
        public static string GetDataSrcNameFromReference(string reference)
        {
            // Returns the text before the first slash: "Sales/Orders" gives "Sales", and a
            // reference without a slash is returned whole; a null reference throws.
            string[] dsString = reference.Split(new char[] { '/' });
            return dsString.First();
        }

        /// <summary>
        /// Get report parameters
        /// </summary>
        /// <param name="reportDOM">report definition</param>
        /// <returns>Report parameter list</returns>
        internal static List<string> GetReportParameters(ReportDefinition reportDOM)
        {
            // Names are returned in declaration order, and the list is empty, never null, when the
            // report has no parameters.
            List<string> reportParams = new List<string>();
            if (reportDOM != null && reportDOM.ReportParameters != null && reportDOM.ReportParameters.Count > 0)
            {
                for (int i = 0; i < reportDOM.ReportParameters.Count; i++)
                {
                    reportParams.Add(reportDOM.ReportParameters[i].Name);
                }
            }

            return reportParams;
        }

        /// <summary>
        /// Return custom report item json string content based on implementation
        /// </summary>
        /// <param name="logger">Report logger</param>
        /// <param name="criItem">Custom report item DOM</param>
        /// <returns>Returns custom report item json data</returns>
        internal static string GetCustomItemData(IReportLogger logger, CustomReportItem criItem)
        {
            // The renderer extension is looked up by the item's Type string; when none is
            // registered the method returns null and the item gets no data.
            var rie = RDL.Internal.ReportExtensionHelper.GetRendererExtensionObject(criItem.Type);
            if (rie != null)
            {
                // The extension is given the caller's logger so its errors land in the same log as
                // this class's.
                rie.Logger = logger;
                var cr = new RDL.Data.CustomReportItem(criItem);
                return rie.GetReportItemData(cr);
            }

            return null;
        }

        /// <summary>
        /// Get json string without assembly end with ", BoldReports.RDL"
        /// </summary>
        /// <param name="input">json string</param>
        /// <returns>json string without assembly</returns>
        internal static string GetJSONWithoutAssembly(string input)
        {
            // Turns the $type markers into __type and removes the type name's assembly suffix.
            // Example: "$type":"N.Textbox, Asm" with Asm as the DOM assembly name becomes
            // "__type":"N.Textbox". Replace applies to the whole string, so the same suffix inside
            // any other value is removed as well.
            var assemblyName = typeof(BoldReports.RDL.DOM.ReportDefinition).Assembly.GetName().Name;
            return input.Replace("$type", "__type").Replace(", " + assemblyName, string.Empty);
        }

        /// <summary>
        /// Get json string with assembly end with ", BoldReports.RDL"
        /// </summary>
        /// <param name="input">json string</param>
        /// <returns>json string with assembly</returns>
        internal static string GetJSONWithAssembly(string input)
        {
            // The lazy group captures the type name up to the next quote after "__type":", and the
            // match is rebuilt as "$type" with ", " plus the assembly name appended. This reverses
            // GetJSONWithoutAssembly: "__type":"N.Textbox" becomes "$type":"N.Textbox, Asm".
            string pattern = @"(?:""__type"":"")(.*?)(?:"")";
            var assemblyName = typeof(BoldReports.RDL.DOM.ReportDefinition).Assembly.GetName().Name;
            // RegexOptions.IgnoreCase lets "__TYPE" keys match too; they are rewritten with the
            // lowercase "$type" key.
            string output = Regex.Replace(input, pattern, m => $"\"$type\":\"{m.Groups[1].Value + ", " + assemblyName}\"", RegexOptions.IgnoreCase);
            return output;
        }

        /// <summary>
        /// Convert JSON Shared Data Source to RDL Data Source
        /// </summary>
        /// <param name="designConfig">design helper</param>
        /// <param name="sharedDataSource">Shared Data Source</param>
        /// <param name="sharedDataSet">Shared Data Set</param>
        /// <returns>JSON Data Source</returns>
        internal static Tuple<DataSource, DataSet> ConvertSharedToLocalData(DesignHelperSettings designConfig, DataSourceDefinition sharedDataSource, SharedDataSet sharedDataSet)
        {
            // The two conversions are independent; either tuple item is null when its input is
            // null.
            return new Tuple<DataSource, DataSet>(ConvertSharedDataSource(designConfig,sharedDataSource), ConvertSharedDataSet(sharedDataSet));
        }

        /// <summary>
        /// Read Img in jsonReport
        /// </summary>
        /// <param name="designConfig">design configuration</param>
        /// <param name="images">JSON embedded image</param>
        private static void ReadEmbeddedImg(DesignHelperSettings designConfig, EmbeddedImages images)
        {
            // File names are Name plus the lowercase extension from GetExtImgFormat: "image/png"
            // gives "Png", then "logo.png"; "image/jpg" gives "logo.jpeg"; an unknown type gives
            // ".bmp". WriteEmbeddedImg uses the same rule, which is what lets the round trip find
            // the file.
            if (images != null && images.Count > 0)
            {
                for (int i = 0; i < images.Count; i++)
                {
                    var eI = images[i];
                    var ext = GetExtImgFormat(eI.MIMEType);
                    // There is no per-image catch here, unlike WriteEmbeddedImg; a failure while
                    // building the name reaches the caller's handler, while ReadImg failures just
                    // leave an empty string.
                    eI.ImageData = ReadImg(designConfig, eI.Name + "." + ext.ToLower(), eI.MIMEType);
                }
            }
        }

        /// <summary>
        /// Write Img in jsonReport
        /// </summary>
        /// <param name="designConfig">design configuration</param>
        /// <param name="images">JSON embedded image</param>
        private static void WriteEmbeddedImg(DesignHelperSettings designConfig, EmbeddedImages images)
        {
            // Each image has its own try, so one bad base64 string or storage failure is logged
            // and the remaining images are still written.
            if (images != null && images.Count > 0)
            {
                for (int i = 0; i < images.Count; i++)
                {
                    try
                    {
                        var eI = images[i];
                        var ext = GetExtImgFormat(eI.MIMEType);
                        byte[] imageBytes = Convert.FromBase64String(eI.ImageData);
                        // The name is built with the same rule as ReadEmbeddedImg, so saving the
                        // report can restore the image from storage.
                        if (SetItemData(designConfig, imageBytes, eI.Name + "." + ext.ToLower()))
                        {
                            // Clearing ImageData only after a successful store keeps the bytes
                            // inline when storage fails, so no image is lost from the JSON.
                            eI.ImageData = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(designConfig.Logger, "Failed to write image", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Read embedded data in datasource
        /// </summary>
        /// <param name="designConfig">design configuration</param>
        /// <param name="datasources">datasource</param>
        private static void ReadEmbeddedData(DesignHelperSettings designConfig, DataSources datasources)
        {
            // Restores embedded file data for each data source that names one, looking it up as
            // Name plus "." plus FileType, for example "sales" and "csv" give "sales.csv".
            if (datasources != null && datasources.Count > 0)
            {
                for (int i = 0; i < datasources.Count; i++)
                {
                    var eD = datasources[i].ConnectionProperties != null ? datasources[i].ConnectionProperties.EmbeddedData : null;
                    if (eD != null && !string.IsNullOrEmpty(eD.Name))
                    {
                        string error = string.Empty;
                        byte[] itemBytes = GetItemByte(designConfig, eD.Name + "." + eD.FileType, out error);
                        // The error text from storage is ignored; when nothing is found, the
                        // existing Data value is left as it was.
                        if (itemBytes != null)
                        {
                            eD.Data = Convert.ToBase64String(itemBytes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reset the Code Module data based on configuration
        /// </summary>
        /// <param name="designConfig">design configuration</param>
        /// <param name="jsonData">jsonData</param>
        private static void ResetCodeModuleData(DesignHelperSettings designConfig, ReportDefinition jsonData)
        {
            // Runs only when DesignerSettings.DisableCodeModule is set; then the report code,
            // classes and code modules are all removed, so the saved output carries no custom
            // code.
            if (jsonData != null && designConfig != null && designConfig.DesignerSettings != null && designConfig.DesignerSettings.DisableCodeModule)
            {
                jsonData.Code = null;
                jsonData.Classes = null;
                jsonData.CodeModules = null;
            }
        }

        /// <summary>
        /// Write embedded data in datasource
        /// </summary>
        /// <param name="designConfig">design configuration</param>
        /// <param name="datasources">datasource</param>
        private static void WriteEmbeddedData(DesignHelperSettings designConfig, DataSources datasources)
        {
            // Mirror of ReadEmbeddedData: each named embedded file is decoded from base64 and
            // stored under Name.FileType, with a separate try for each data source.
            if (datasources != null && datasources.Count > 0)
            {
                for (int i = 0; i < datasources.Count; i++)
                {
                    try
                    {
                        var eD = datasources[i].ConnectionProperties != null ? datasources[i].ConnectionProperties.EmbeddedData : null;
                        if (eD != null && !string.IsNullOrEmpty(eD.Name))
                        {
                            byte[] plainData = Convert.FromBase64String(eD.Data);
                            // Data is cleared only when storing succeeds, so a failed write leaves
                            // the file inline in the model.
                            if (SetItemData(designConfig, plainData, eD.Name + "." + eD.FileType))
                            {
                                eD.Data = null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(designConfig.Logger, "Failed to write datasource data", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Get Image extension
        /// </summary>
        /// <param name="extension">img extension</param>
        /// <returns>extension</returns>
        private static string GetExtImgFormat(string extension)
        {
            // SVG has no ImageFormat in GetImgFormat's switch, so it gets the literal "svg"; every
            // other type uses the ImageFormat name, such as "Png" or "Jpeg".
            if (extension != null && extension.ToLower() == "image/svg")
            {
                return "svg";
            }

            return GetImgFormat(extension).ToString();
        }

        /// <summary>
        /// Get ImageFormat
        /// </summary>
        /// <param name="extension">img extension</param>
        /// <returns>ImageFormat</returns>
        private static ImageFormat GetImgFormat(string extension)
        {
            // MIME types are matched case-insensitively through ToLower. Any unlisted type, such
            // as "image/tiff", maps to Bmp, and a null argument throws NullReferenceException.
            switch (extension.ToLower())
            {
                case "image/png":
                    return ImageFormat.Png;
                case "image/jpeg":
                case "image/jpg":
                case "image/jpe":
                    return ImageFormat.Jpeg;
                case "image/bmp":
                    return ImageFormat.Bmp;
                case "image/gif":
                    return ImageFormat.Gif;
                case "image/emf":
                    return ImageFormat.Emf;
                default:
                    return ImageFormat.Bmp;
            }
        }

        /// <summary>
        /// Get supported item in DOM
        /// </summary>
        /// <param name="item">ReportObject</param>
        /// <returns>Is supported item</returns>
        private static bool IsSupportedItem(ReportItem item)
        {
            // Recursive check: a Map or GaugePanel at this level, or anywhere inside nested
            // rectangles, makes the item unsupported. Only Rectangle children are inspected, so
            // items held by other container types are not searched.
            if (item is Map || item is GaugePanel)
            {
                return false;
            }

            if (item is Rectangle rect)
            {
                if (rect.ReportItems != null && rect.ReportItems.Count > 0)
                {
                    foreach (var repItem in rect.ReportItems)
                    {
                        if (!IsSupportedItem(repItem))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Update report dataource credential
        /// </summary>
        /// <param name="datasources">DOM data sources</param>
        /// <param name="saveAction">saveAction</param>
        private static void UpdateDatasourceCredential(DataSources datasources, SaveAction saveAction)
        {
            // Only embedded data sources are changed, meaning those without a DataSourceReference
            // and with connection properties. Preview sets EmbedCredentials true, DesignRpt sets
            // it false, and other save actions leave it alone.
            if (datasources != null && datasources.Any())
            {
                foreach (DataSource dataSource in datasources)
                {
                    if (string.IsNullOrEmpty(dataSource.DataSourceReference) && dataSource.ConnectionProperties != null)
                    {
                        if (saveAction == SaveAction.Preview)
                        {
                            dataSource.ConnectionProperties.EmbedCredentials = true;
                        }
                        else if (saveAction == SaveAction.DesignRpt)
                        {
                            dataSource.ConnectionProperties.EmbedCredentials = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update embed credential  in rdl report
        /// </summary>
        /// <param name="datasources">Data sources</param>
        /// <param name="saveAction">save action</param>
        private static void UpdateEmbedCredential(DataSources datasources, SaveAction saveAction)
        {
            // For ServerRpt only, EmbedCredentials becomes true exactly when both user name and
            // password are non-empty. A user name of "sa" with an empty password gives false.
            if (datasources != null && datasources.Any())
            {
                foreach (DataSource dataSource in datasources)
                {
                    if (string.IsNullOrEmpty(dataSource.DataSourceReference) && dataSource.ConnectionProperties != null)
                    {
                        if (saveAction == SaveAction.ServerRpt)
                        {
                            dataSource.ConnectionProperties.EmbedCredentials = dataSource.ConnectionProperties.UserName != null && dataSource.ConnectionProperties.UserName.Length > 0
                                && dataSource.ConnectionProperties.PassWord != null && dataSource.ConnectionProperties.PassWord.Length > 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Convert Server data source to Report Dom Data Souce
        /// </summary>
        /// <param name="designConfig">design helper</param>
        /// <param name="sharedDataSource">Server Data Source</param>
        /// <returns>RDL Data Source</returns>
        private static DataSource ConvertSharedDataSource(DesignHelperSettings designConfig, DataSourceDefinition sharedDataSource)
        {
            // Turns a shared data source definition into a local report data source: the reference
            // is cleared, IsShared is false and EmbedCredentials is on, so the report carries its
            // own connection.
            if (sharedDataSource != null)
            {
                DataSource dataSource = new DataSource();
                dataSource.ConnectionProperties = new ConnectionProperties();
                dataSource.Name = sharedDataSource.Name;
                dataSource.ConnectionProperties.ConnectString = sharedDataSource.ConnectString;
                dataSource.ConnectionProperties.CustomProperties = sharedDataSource.CustomProperties;
                dataSource.ConnectionProperties.DataProvider = sharedDataSource.Extension;
                dataSource.ConnectionProperties.Prompt = sharedDataSource.Prompt;
                dataSource.ConnectionProperties.EmbeddedData = sharedDataSource.EmbeddedData;
                dataSource.ConnectionProperties.EmbedCredentials = true;
                dataSource.DataSourceReference = null;
                dataSource.IsShared = false;
                dataSource.ConnectionProperties.SSHConnectionSettings = sharedDataSource.SSHConnectionSettings;
                // Credential handling depends on the retrieval mode; a value not listed below
                // leaves IntegratedSecurity and SecurityType at the defaults of a new object.
                switch (sharedDataSource.CredentialRetrieval)
                {
                    case CredentialRetrievalEnum.Prompt:
                        dataSource.ConnectionProperties.IntegratedSecurity = false;
                        // Prompt mode copies the user name and password in either case;
                        // WindowsCredentials only decides whether they are tagged as Windows or
                        // database credentials.
                        dataSource.SecurityType = sharedDataSource.WindowsCredentials ? SecurityType.Windows : SecurityType.DataBase;
                        dataSource.ConnectionProperties.PassWord = sharedDataSource.Password;
                        dataSource.ConnectionProperties.UserName = sharedDataSource.UserName;
                        break;
                    case CredentialRetrievalEnum.Store:
                        // Stored credentials are checked in priority order: impersonation first,
                        // which takes the user name but no password, then Windows credentials,
                        // which take neither, then a plain database login, which takes both.
                        if (sharedDataSource.ImpersonateUser)
                        {
                            dataSource.ConnectionProperties.IntegratedSecurity = true;
                            dataSource.SecurityType = SecurityType.DataBase;
                            dataSource.ConnectionProperties.UserName = sharedDataSource.UserName;
                        }
                        else if (sharedDataSource.WindowsCredentials)
                        {
                            dataSource.ConnectionProperties.IntegratedSecurity = true;
                            dataSource.SecurityType = SecurityType.Windows;
                        }
                        else
                        {
                            dataSource.ConnectionProperties.IntegratedSecurity = false;
                            dataSource.SecurityType = SecurityType.DataBase;
                            dataSource.ConnectionProperties.UserName = sharedDataSource.UserName;
                            dataSource.ConnectionProperties.PassWord = sharedDataSource.Password;
                        }

                        break;
                    case CredentialRetrievalEnum.Integrated:
                        dataSource.ConnectionProperties.IntegratedSecurity = true;
                        dataSource.SecurityType = SecurityType.Integrated;
                        break;
                    case CredentialRetrievalEnum.None:
                        dataSource.ConnectionProperties.IntegratedSecurity = false;
                        dataSource.SecurityType = SecurityType.None;
                        break;
                }

                // The data source is wrapped in a temporary collection only to reuse
                // WriteEmbeddedData, which moves any embedded file into storage and clears its
                // inline data on success.
                WriteEmbeddedData(designConfig, new DataSources() { dataSource });
                return dataSource;
            }

            return null;
        }

        /// <summary>
        /// Convert Shared Data Set to Report DOM Data Set
        /// </summary>
        /// <param name="sharedDataSet">Server Data Set</param>
        /// <returns>RDL Data Set</returns>
        private static DataSet ConvertSharedDataSet(SharedDataSet sharedDataSet)
        {
            // sharedDataSet.DataSet and its Query are dereferenced without checks, so a shared
            // dataset without a query throws here.
            if (sharedDataSet != null)
            {
                DataSet dataSet = new DataSet();
                dataSet.Query = new Query();
                dataSet.Name = sharedDataSet.DataSet.Name;
                dataSet.Query.QueryParameters = ConvertQueryParameters(sharedDataSet.DataSet.Query.DataSetParameters);
                dataSet.Query.CommandText = sharedDataSet.DataSet.Query.CommandText;
                dataSet.Query.CommandType = sharedDataSet.DataSet.Query.CommandType;
                // The local query names its data source by the first path segment of the shared
                // reference, for example "Sales/Orders" gives "Sales".
                dataSet.Query.DataSourceName = GetDataSrcNameFromReference(sharedDataSet.DataSet.Query.DataSourceReference);
                dataSet.Query.QueryDesignerState = sharedDataSet.DataSet.Query.QueryDesignerState;
                dataSet.Query.Timeout = sharedDataSet.DataSet.Query.Timeout;
                dataSet.WidthSensitvity = sharedDataSet.DataSet.WidthSensitvity;
                dataSet.KanatypeSensitivity = sharedDataSet.DataSet.KanatypeSensitivity;
                dataSet.InterpretSubtotalsAsDetails = sharedDataSet.DataSet.InterpretSubtotalsAsDetails;
                dataSet.Filters = sharedDataSet.DataSet.Filters;
                dataSet.Fields = sharedDataSet.DataSet.Fields;
                dataSet.Collation = sharedDataSet.DataSet.Collation;
                dataSet.CaseSensitivity = sharedDataSet.DataSet.CaseSensitivity;
                dataSet.AccentSensitivity = sharedDataSet.DataSet.AccentSensitivity;
                return dataSet;
            }

            return null;
        }

        /// <summary>
        /// Convert Shared Query Parameters to Report DOM Query Parameters
        /// </summary>
        /// <param name="parameters">SharedDataSetParameters</param>
        /// <returns>DOM Query Parameters</returns>
        private static QueryParameters ConvertQueryParameters(DataSetParameters parameters)
        {
            // Each shared parameter becomes a query parameter whose Value is the shared
            // DefaultValue and whose Type is the DbType; null input gives null, not an empty
            // collection.
            if (parameters != null)
            {
                QueryParameters queryParameters = new QueryParameters();
                foreach (DataSetParameter parameter in parameters)
                {
                    QueryParameter queryParameter = new QueryParameter();
                    queryParameter.Name = parameter.Name;
                    queryParameter.Value = parameter.DefaultValue;
                    queryParameter.UserDefined = parameter.UserDefined;
                    queryParameter.Type = parameter.DbType;
                    queryParameters.Add(queryParameter);
                }

                return queryParameters;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Return geojson character from csv or shape data
        /// </summary>
        /// <param name="shapeType">shape type</param>
        /// <param name="polygons">polygons</param>
        /// <param name="saptialData">shape file</param>
        /// <param name="designConfig">design helper</param>
        /// <returns>returns geojson data</returns>
        internal static Dictionary<string, object> GetGeoJson(string shapeType, string polygons, string saptialData, DesignHelperSettings designConfig)
        {
            // Polygon sources are chosen in order: a built-in shape name is used only when no
            // polygon JSON is given, and otherwise the polygon JSON is deserialized.
            MapPolygons mapPolygons = new MapPolygons();
            MapShapefile mapShapeFile = null;
            if (!string.IsNullOrEmpty(shapeType) && string.IsNullOrEmpty(polygons))
            {
                mapPolygons = GetMapPolygonsDOM(shapeType);
            }
            else if (!string.IsNullOrEmpty(polygons))
            {
                mapPolygons = JsonConverter.RDLTypeDeSerializeObject<MapPolygons>(polygons);
            }

            // Spatial data describes a shape file; when present it takes priority over polygons in
            // the branch below.
            if (!string.IsNullOrEmpty(saptialData))
            {
                mapShapeFile = JsonConverter.RDLTypeDeSerializeObject<MapShapefile>(saptialData);
            }

            Dictionary<string, object> geoData = new Dictionary<string, object>();
            if (mapShapeFile != null && mapShapeFile != null)
            {
                MapShapefile jMapFile = mapShapeFile;
                using (ShapeDataConverter converter = new ShapeDataConverter() { CommonProperties = new CommonProperties() { Logger = designConfig.Logger } })
                {
                    // An absolute URI such as a file URI is reduced to its local path, while a
                    // relative source is passed through as written.
                    Uri source = new Uri(jMapFile.Source, UriKind.RelativeOrAbsolute);
                    converter.ShapeFileLocation = source.IsAbsoluteUri ? source.LocalPath : jMapFile.Source;
                    var jsonGeoData = converter.GetShapeJsonData();
                    var centerPoint = converter.GetCenterPoints();
                    // Shape-file output holds only "GeoJson" and "CenterPoints"; the polygon
                    // branch also returns "Polygons". With neither source the dictionary is empty.
                    geoData.Add("GeoJson", jsonGeoData);
                    geoData.Add("CenterPoints", centerPoint);
                }
            }
            else if (mapPolygons != null && mapPolygons.Count > 0)
            {
                // Only the per-polygon dictionaries are passed on; their "MapFieldsN" keys served
                // only to keep entries distinct.
                var fields = GetMapFields(mapPolygons).Select(t => t.Value);
                ShapeDataConverter converter = new ShapeDataConverter() { CommonProperties = new CommonProperties() { Logger = designConfig.Logger } };
                using (converter)
                {
                    converter.ShapeValues = fields;
                    // Names the entry in each polygon dictionary that holds the decoded vector
                    // bytes, matching the "VectorData" key added by GetMapFields.
                    converter.ShapeData = "VectorData";
                    var jsonGeoData = converter.GetShapeJsonData();
                    var centerPoint = converter.GetCenterPoints();
                    geoData.Add("Polygons", mapPolygons);
                    geoData.Add("GeoJson", jsonGeoData);
                    geoData.Add("CenterPoints", centerPoint);
                }
            }

            return geoData;
        }

        /// <summary>
        /// Get map fields from map polygons
        /// </summary>
        /// <param name="mapPolygons">Map polygon DOM</param>
        /// <returns>Returns map fields</returns>
        private static Dictionary<string, object> GetMapFields(MapPolygons mapPolygons)
        {
            // Builds one dictionary per polygon, keyed "MapFields0", "MapFields1" and so on,
            // holding each field name and value plus "VectorData" as bytes decoded from base64.
            var shapeValues = new Dictionary<string, object>();
            int count = 0;
            foreach (var polygon in mapPolygons)
            {
                var mapFields = new Dictionary<string, object>();
                var jsonMapFields = polygon.MapFields;
                foreach (var jsonMapField in jsonMapFields ?? new MapFields())
                {
                    // Dictionary.Add throws ArgumentException on a repeated field name, and also
                    // if a field is itself named "VectorData", because that key is added next.
                    mapFields.Add(jsonMapField.Name, jsonMapField.Value);
                }

                // VectorData must be valid base64; a null or malformed value throws here.
                mapFields.Add("VectorData", Convert.FromBase64String(polygon.VectorData));
                shapeValues.Add("MapFields" + count.ToString(), mapFields);
                count++;
            }

            return shapeValues;
        }

        /// <summary>
        /// Get PolygonValues from geo json data
        /// </summary>
        /// <param name="geoJson">Geo json data</param>
        /// <param name="designConfig">design configurations</param>
        /// <returns>Polygon values</returns>
        internal static Dictionary<string, object> GetPolygonValues(Dictionary<string, object> geoJson, DesignHelperSettings designConfig = null)
        {
            // Accepts only a GeoJSON FeatureCollection; any other type, or null input, yields an
            // empty dictionary. Entries are keyed "1", "2" and so on in feature order.
            var polygons = new Dictionary<string, object>();
            if (geoJson != null)
            {
                var featureType = geoJson["type"];
                if (featureType.Equals("FeatureCollection"))
                {
                    int count = 0;
                    object[] values;
                    // Features may arrive either as an object array or as a dictionary indexed by
                    // position; in the latter case its values are used in enumeration order.
                    if (geoJson["features"].GetType().Name == "Object[]")
                    {
                        values = geoJson["features"] as object[];
                    }
                    else
                    {
                        values = ((geoJson["features"] as Dictionary<string, object>).Values).ToArray();
                    }

                    foreach (var data in values)
                    {
                        var poly = new Dictionary<string, object>();
                        // Features that are already dictionaries are used directly; any other
                        // value is turned to text and parsed as GeoJSON.
                        var srcData = data.GetType().Name == "Object[]" || data.GetType().Name.StartsWith("Dictionary") ? (Dictionary<string, object>)data : JsonConverter.DeSerializeGeoJson(data.ToString());
                        var geoData = (Dictionary<string, object>)srcData["geometry"];
                        var properties = (Dictionary<string, object>)srcData["properties"];
                        string type = (string)geoData["type"];
                        object[] geoJsonPoints;
                        // Coordinates come in the same two forms as features and are normalized to
                        // an object array in the same way.
                        if (geoData["coordinates"].GetType().Name == "Object[]")
                        {
                            geoJsonPoints = geoData["coordinates"] as object[];
                        }
                        else
                        {
                            geoJsonPoints = ((geoData["coordinates"] as Dictionary<string, object>).Values).ToArray();
                        }

                        // Feature properties become the Name/Value list that GetMapPolygon later
                        // reads back as MapFields.
                        poly.Add("MapFields", GetFieldsFromProperties(properties));
                        using (ShapeDataConverter converter = new ShapeDataConverter() { CommonProperties = new CommonProperties() { Logger = designConfig != null ? designConfig.Logger : null } })
                        {
                            // A new converter is created for each feature, so the vector data is
                            // produced with the running feature index while the center point is
                            // read at index 0 of that converter.
                            var vectorData = converter.GetVectorData(geoJsonPoints, type, count);
                            var centerPoint = converter.GetCenterPoint(0);
                            var centerPointValue = new Dictionary<string, object>();
                            centerPointValue.Add("x", centerPoint.X);
                            centerPointValue.Add("y", centerPoint.Y);
                            poly.Add("VectorData", vectorData);
                            poly.Add("CenterPoint", centerPointValue);
                        }

                        count++;
                        // The counter is incremented before the key is added, so the first feature
                        // is passed to the converter as index 0 but stored under key "1".
                        polygons.Add(count.ToString(), poly);
                    }
                }
            }

            return polygons;
        }

        /// <summary>
        /// Get Map fileds from properties
        /// </summary>
        /// <param name="properties">Map fileds</param>
        /// <returns>Map fileds</returns>
        private static List<Dictionary<string, object>> GetFieldsFromProperties(Dictionary<string, object> properties)
        {
            // Each property becomes a {"Name": key, "Value": value} dictionary in the dictionary's
            // enumeration order; null values are kept as null.
            var fields = new List<Dictionary<string, object>>();
            foreach (var data in properties)
            {
                var fieldData = new Dictionary<string, object>();
                fieldData.Add("Name", data.Key);
                fieldData.Add("Value", data.Value);
                fields.Add(fieldData);
            }

            return fields;
        }

        /// <summary>
        /// Get shape Data
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>Shape data</returns>
        internal static Dictionary<string, object> GetShapeData(string fileName)
        {
            // A .shp file is preferred over a .js file of the same name. The location is joined by
            // plain concatenation, so it must end with a separator, as the App_Data fallback does:
            // "App_Data\\" + "world" + ".shp".
            var shapeLocation = GetShapeLocation();
            Dictionary<string, object> shapeData = null;
            if (File.Exists(shapeLocation + fileName + ".shp"))
            {
                using (ShapeDataConverter shapeConverter = new ShapeDataConverter() { CommonProperties = new CommonProperties() })
                {
                    shapeConverter.ShapeFileLocation = shapeLocation + fileName + ".shp";
                    shapeData = shapeConverter.GetShapeJsonData();
                }
            }
            else if (File.Exists(shapeLocation + fileName + ".js"))
            {
                string shapeFile = File.ReadAllText(shapeLocation + fileName + ".js");
                // The .js file is expected to contain GeoJSON text only; it is parsed directly
                // with no wrapper handling.
                shapeData = JsonConverter.DeSerializeGeoJson(shapeFile);
            }

            // Null when neither file exists; GetPolygonValues then returns an empty dictionary and
            // no polygons are built.
            return shapeData;
        }

        /// <summary>
        /// Get shape names
        /// </summary>
        /// <returns>List of shape names</returns>
        internal static List<MapShape> GetShapeNames()
        {
            // Returns the configured shapes only when at least one exists; an empty or missing
            // setting gives null rather than an empty list.
            if (ReportConfig.DefaultSettings != null && ReportConfig.DefaultSettings.MapSetting != null && ReportConfig.DefaultSettings.MapSetting.MapShapes != null && ReportConfig.DefaultSettings.MapSetting.MapShapes.Count > 0)
            {
                return ReportConfig.DefaultSettings.MapSetting.MapShapes;
            }

            return null;
        }

        /// <summary>
        /// True only when the default settings hold at least one extension entry.
        /// </summary>
        internal static bool HasExtensions()
        {
            if (ReportConfig.DefaultSettings != null && ReportConfig.DefaultSettings.Extensions != null && ReportConfig.DefaultSettings.Extensions.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Collects built-in data extension names. When a connector filter is set, an extension is
        /// kept only if the part of its name before the first underscore matches a filter entry,
        /// ignoring case: "Alpha_Beta" with filter ["alpha"] is kept. With no filter every built-in
        /// is kept, and null is returned when the helper lists no extensions.
        /// </summary>
        internal static List<string> GetBuiltInExtensions(DesignerSettings designerSettings)
        {
            List<Extension> extensions = RDL.Internal.ReportExtensionHelper.GetBuiltInDataExtensions();
            var filterData = designerSettings != null ? designerSettings.FilterDataConnectors : null;
            if (extensions.Any())
            {
                List<string> extNames = new List<string>();
                var hasFilterData = filterData != null && filterData.Count > 0;
                for (int i = 0; i < extensions.Count; i++)
                {
                    var provider = extensions[i].Name.Split('_');
                    if (extensions[i].IsBuiltInExtension)
                    {
                        if (hasFilterData)
                        {
                            if (filterData.Where(t => t.ToLower() == provider[0].ToLower()).Any())
                            {
                                extNames.Add(extensions[i].Name);
                            }
                        }
                        else
                        {
                            extNames.Add(extensions[i].Name);
                        }
                    }
                }

                return extNames;
            }

            return null;
        }

        /// <summary>
        /// Get shape location
        /// </summary>
        /// <returns>Shape location</returns>
        internal static string GetShapeLocation()
        {
            // Resolution order: the configured map ShapePath, then the ShapePath app setting taken
            // relative to the application base directory, then App_Data under the base directory.
            if (ReportConfig.DefaultSettings != null && ReportConfig.DefaultSettings.MapSetting != null && !string.IsNullOrEmpty(ReportConfig.DefaultSettings.MapSetting.ShapePath))
            {
                return ReportConfig.DefaultSettings.MapSetting.ShapePath;
            }
            else if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ShapePath"]))
            {
                // The app setting is appended to the base directory as text, and GetFullPath then
                // normalizes segments such as "..".
                return Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["ShapePath"]);
            }
            else
            {
                return AppDomain.CurrentDomain.BaseDirectory + "App_Data\\";
            }
        }

        /// <summary>
        /// Get data of the file
        /// </summary>
        /// <param name="designConfig">Design configuration</param>
        /// <param name="itemName">Item name</param>
        /// <param name="errorMessage">error message</param>
        /// <returns>Item data</returns>
        internal static Stream GetItemData(DesignHelperSettings designConfig, string itemName, out string errorMessage)
        {
            // Asks the designer for a stored item by name with the session's DesignerToken.
            // errorMessage is null when the designer returns nothing, and missing or zero-length
            // data gives null instead of an empty stream.
            ResourceInfo rsInfo = designConfig.Designer.GetData(designConfig.DesignerToken, itemName);
            errorMessage = rsInfo?.ErrorMessage;
            if (rsInfo != null && rsInfo.Data != null && rsInfo.Data.Length > 0)
            {
                return new MemoryStream(rsInfo.Data);
            }

            return null;
        }

        /// <summary>
        /// Get data of the file
        /// </summary>
        /// <param name="designConfig">Design configuration</param>
        /// <param name="itemName">Item name</param>
        /// <param name="errorMessage">error message</param>
        /// <returns>Item data</returns>
        internal static byte[] GetItemByte(DesignHelperSettings designConfig, string itemName, out string errorMessage)
        {
            // Same lookup as GetItemData, but it returns the designer's array directly; an empty
            // array becomes null, so callers only need a null check.
            ResourceInfo rsInfo = designConfig.Designer.GetData(designConfig.DesignerToken, itemName);
            errorMessage = rsInfo?.ErrorMessage;
            if (rsInfo != null && rsInfo.Data != null && rsInfo.Data.Length > 0)
            {
                return rsInfo.Data;
            }

            return null;
        }

        /// <summary>
        /// Set data to the designer
        /// </summary>
        /// <param name="designConfig">Design configuration</param>
        /// <param name="data">data</param>
        /// <param name="itemName">Item name</param>
        /// <returns>Status of storing item</returns>
        internal static bool SetItemData(DesignHelperSettings designConfig, byte[] data, string itemName)
        {
            // The designer's error text is discarded, so only the returned flag tells the caller
            // whether the item was stored.
            ItemInfo item = new ItemInfo() { Data = data };
            string errorMsg;
            return designConfig.Designer.SetData(designConfig.DesignerToken, itemName, item, out errorMsg);
        }

        /// <summary>
        /// Set data to the designer
        /// </summary>
        /// <param name="designConfig">Design configuration</param>
        /// <param name="data">data</param>
        /// <param name="itemName">Item name</param>
        /// <returns>Status of storing item</returns>
        internal static bool SetItemData(DesignHelperSettings designConfig, System.Web.HttpPostedFile data, string itemName)
        {
            // Posted-file overload: the uploaded file is passed through unread, and the designer
            // reads it.
            ItemInfo item = new ItemInfo() { PostedFile = data };
            string errorMsg;
            return designConfig.Designer.SetData(designConfig.DesignerToken, itemName, item, out errorMsg);
        }

        /// <summary>
        /// Replaces the special character in the JSON with escape sequence.
        /// </summary>
        /// <param name="specialChar">specialChar</param>
        /// <returns>escape char</returns>
        internal static string EscapeSpecialChar(string specialChar)
        {
            try
            {
                // Every character in the class is swapped for a named token, for example "a.b&c"
                // becomes "a__dot__b__amp__c". Each character in the pattern has a dictionary
                // entry, so the lookup inside the replacement always finds one.
                string pattern = "([&!<>'*$@%+,.=?])";
                Dictionary<string, string> charEntities = new Dictionary<string, string>()
                {
                        { "&", "__amp__" },
                        { "<", "__lt__" },
                        { ">", "__gt__" },
                        { "'", "__39__" },
                        { "*", "__star__" },
                        { "$", "__dollar__" },
                        { "@", "__at__" },
                        { "%", "__percen__" },
                        { "+", "__plus__" },
                        { ",", "__comma__" },
                        { ".", "__dot__" },
                        { "=", "__equal__" },
                        { "?", "__quest__" },
                        { "!", "__excl__" }
                };
                return Regex.Replace(specialChar, pattern, delegate(Match match) { return (!string.IsNullOrEmpty(charEntities[match.Value])) ? charEntities[match.Value] : match.Value; });
            }
            catch (Exception)
            {
            }

            // Any exception, such as a null input, is swallowed and the input is returned
            // unchanged.
            return specialChar;
        }

        /// <summary>
        /// Get the OS user
        /// </summary>
        /// <returns>Current os</returns>
        internal static string GetOsRuntime()
        {
            // Always returns the fixed value "windows"; no runtime check is made.
            string os = "windows";
            return os;
        }

        /// <summary>
        /// Decrypt data source model datum
        /// </summary>
        /// <param name="_datasource">Data source model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static JsonModel.DataSource DecryptDataModel(JsonModel.DataSource _datasource, ICryptoHelper cryptoHelper)
        {
            // Decrypts the JSON model in place and returns the same instance. Connection string,
            // user name and password are always passed through DecryptData, which leaves empty
            // values alone.
            if (_datasource != null)
            {
                _datasource.ConnectionString = DecryptData(cryptoHelper, _datasource.ConnectionString);
                _datasource.Username = DecryptData(cryptoHelper, _datasource.Username);
                _datasource.Password = DecryptData(cryptoHelper, _datasource.Password);

                // SSH fields are handled only when Host is non-empty; the test runs on the still
                // encrypted host, so a missing host leaves the SSH user name and password
                // untouched.
                if (_datasource.SSHConnectionSettings != null && !string.IsNullOrEmpty(_datasource.SSHConnectionSettings.Host))
                {
                    _datasource.SSHConnectionSettings.Host = DecryptData(cryptoHelper, _datasource.SSHConnectionSettings.Host);
                    _datasource.SSHConnectionSettings.Username = DecryptData(cryptoHelper, _datasource.SSHConnectionSettings.Username);
                    _datasource.SSHConnectionSettings.Password = DecryptData(cryptoHelper, _datasource.SSHConnectionSettings.Password);
                }

                if (_datasource.CustomProperties != null && _datasource.CustomProperties.Count > 0)
                {
                    foreach (var customProperty in _datasource.CustomProperties)
                    {
                        // Each custom property value is decrypted in place; properties with empty
                        // values stay empty.
                        customProperty.Value = DecryptData(cryptoHelper, customProperty.Value);
                    }
                }
            }

            return _datasource;
        }

        /// <summary>
        /// Decrypt data source model datum
        /// </summary>
        /// <param name="_datasource">Data source model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static DataSourceDefinition DecryptDataModel(DataSourceDefinition _datasource, ICryptoHelper cryptoHelper)
        {
            // Same in-place decryption for a shared data source definition, whose fields are named
            // ConnectString and UserName.
            if (_datasource != null)
            {
                _datasource.ConnectString = DecryptData(cryptoHelper, _datasource.ConnectString);
                _datasource.UserName = DecryptData(cryptoHelper, _datasource.UserName);
                _datasource.Password = DecryptData(cryptoHelper, _datasource.Password);

                if (_datasource.SSHConnectionSettings != null && !string.IsNullOrEmpty(_datasource.SSHConnectionSettings.Host))
                {
                    _datasource.SSHConnectionSettings.Host = DecryptData(cryptoHelper, _datasource.SSHConnectionSettings.Host);
                    _datasource.SSHConnectionSettings.Username = DecryptData(cryptoHelper, _datasource.SSHConnectionSettings.Username);
                    _datasource.SSHConnectionSettings.Password = DecryptData(cryptoHelper, _datasource.SSHConnectionSettings.Password);
                }

                if (_datasource.CustomProperties != null && _datasource.CustomProperties.Count > 0)
                {
                    foreach (var customProperty in _datasource.CustomProperties)
                    {
                        customProperty.Value = DecryptData(cryptoHelper, customProperty.Value);
                    }
                }
            }

            return _datasource;
        }

        /// <summary>
        /// Decrypt data source model datum
        /// </summary>
        /// <param name="_datasource">Data source model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static DataSource DecryptDataModel(DataSource _datasource, ICryptoHelper cryptoHelper)
        {
            // RDL data sources keep their secrets under ConnectionProperties, so a data source
            // without connection properties, for example one that uses a shared reference, is
            // returned untouched.
            if (_datasource != null && _datasource.ConnectionProperties != null)
            {
                _datasource.ConnectionProperties.ConnectString = DecryptData(cryptoHelper, _datasource.ConnectionProperties.ConnectString);
                _datasource.ConnectionProperties.UserName = DecryptData(cryptoHelper, _datasource.ConnectionProperties.UserName);
                _datasource.ConnectionProperties.PassWord = DecryptData(cryptoHelper, _datasource.ConnectionProperties.PassWord);

                if (_datasource.ConnectionProperties.SSHConnectionSettings != null && !string.IsNullOrEmpty(_datasource.ConnectionProperties.SSHConnectionSettings.Host))
                {
                    _datasource.ConnectionProperties.SSHConnectionSettings.Host = DecryptData(cryptoHelper, _datasource.ConnectionProperties.SSHConnectionSettings.Host);
                    _datasource.ConnectionProperties.SSHConnectionSettings.Username = DecryptData(cryptoHelper, _datasource.ConnectionProperties.SSHConnectionSettings.Username);
                    _datasource.ConnectionProperties.SSHConnectionSettings.Password = DecryptData(cryptoHelper, _datasource.ConnectionProperties.SSHConnectionSettings.Password);
                }

                if (_datasource.ConnectionProperties.CustomProperties != null && _datasource.ConnectionProperties.CustomProperties.Count > 0)
                {
                    foreach (var customProperty in _datasource.ConnectionProperties.CustomProperties)
                    {
                        customProperty.Value = DecryptData(cryptoHelper, customProperty.Value);
                    }
                }
            }

            return _datasource;
        }

        /// <summary>
        /// Decrypt dataset model datum
        /// </summary>
        /// <param name="_dataset">Data set model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static DataSet DecryptDataModel(DataSet _dataset, ICryptoHelper cryptoHelper)
        {
            // For datasets, only the query's CommandText is treated as secret; names, fields and
            // filters are left as they are.
            if (_dataset != null && _dataset.Query != null && _dataset.Query.CommandText != null)
            {
                _dataset.Query.CommandText = DecryptData(cryptoHelper, _dataset.Query.CommandText);
            }

            return _dataset;
        }

        /// <summary>
        /// Decrypt dataset model datum
        /// </summary>
        /// <param name="_dataset">Data set model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static BoldReports.RDL.DOM.Server.DataSet DecryptDataModel(BoldReports.RDL.DOM.Server.DataSet _dataset, ICryptoHelper cryptoHelper)
        {
            // Same CommandText decryption for the server-side dataset type used by shared dataset
            // documents.
            if (_dataset != null && _dataset.Query != null && _dataset.Query.CommandText != null)
            {
                _dataset.Query.CommandText = DecryptData(cryptoHelper, _dataset.Query.CommandText);
            }

            return _dataset;
        }

        /// <summary>
        /// Decrypt SQL query model datum
        /// </summary>
        /// <param name="_queryInfo">SQL query model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static SQLQueryInfo DecryptQueryModel(SQLQueryInfo _queryInfo, ICryptoHelper cryptoHelper)
        {
            // The SQL query model has one protected field, QueryText, which is decrypted in place.
            if (_queryInfo != null && _queryInfo.QueryText != null)
            {
                _queryInfo.QueryText = DecryptData(cryptoHelper, _queryInfo.QueryText);
            }

            return _queryInfo;
        }

        /// <summary>
        /// Decrypt report definion datum
        /// </summary>
        /// <param name="_reportDefinition">Report definition</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static ReportDefinition DecryptDataModel(ReportDefinition _reportDefinition, ICryptoHelper cryptoHelper)
        {
            // Walks the report's data sources and datasets and decrypts each in place; no other
            // part of the definition is touched.
            if (_reportDefinition != null)
            {
                if (_reportDefinition.DataSources != null && _reportDefinition.DataSources.Any())
                {
                    foreach (DataSource dataSource in _reportDefinition.DataSources)
                    {
                        DecryptDataModel(dataSource, cryptoHelper);
                    }
                }

                if (_reportDefinition.DataSets != null && _reportDefinition.DataSets.Any())
                {
                    foreach (DataSet dataset in _reportDefinition.DataSets)
                    {
                        DecryptDataModel(dataset, cryptoHelper);
                    }
                }
            }

            return _reportDefinition;
        }

        /// <summary>
        /// Encrypt DataSource model datum
        /// </summary>
        /// <param name="_datasource">Data source model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static JsonModel.DataSource EncryptDataModel(JsonModel.DataSource _datasource, ICryptoHelper cryptoHelper)
        {
            // Encrypts the JSON model in place and returns the same instance. Empty values stay
            // empty, so an unset password does not become a ciphertext.
            if (_datasource != null)
            {
                _datasource.ConnectionString = EncryptData(cryptoHelper, _datasource.ConnectionString);
                _datasource.Username = EncryptData(cryptoHelper, _datasource.Username);
                _datasource.Password = EncryptData(cryptoHelper, _datasource.Password);
                // The SSH guard reads the plain host before it is encrypted, so SSH credentials
                // are protected only when a host is set, which matches the guard used on
                // decryption.
                if (_datasource.SSHConnectionSettings != null && !string.IsNullOrEmpty(_datasource.SSHConnectionSettings.Host))
                {
                    _datasource.SSHConnectionSettings.Host = EncryptData(cryptoHelper, _datasource.SSHConnectionSettings.Host);
                    _datasource.SSHConnectionSettings.Username = EncryptData(cryptoHelper, _datasource.SSHConnectionSettings.Username);
                    _datasource.SSHConnectionSettings.Password = EncryptData(cryptoHelper, _datasource.SSHConnectionSettings.Password);
                }

                if (_datasource.CustomProperties != null && _datasource.CustomProperties.Count > 0)
                {
                    foreach (var customProperty in _datasource.CustomProperties)
                    {
                        customProperty.Value = EncryptData(cryptoHelper, customProperty.Value);
                    }
                }
            }

            return _datasource;
        }

        /// <summary>
        /// Encrypt data source model datum
        /// </summary>
        /// <param name="_datasource">Data source model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static DataSource EncryptDataModel(DataSource _datasource, ICryptoHelper cryptoHelper)
        {
            // Data sources without connection properties are returned as they are; for the rest,
            // connection string, user name, password, SSH settings and custom properties are
            // encrypted.
            if (_datasource != null && _datasource.ConnectionProperties != null)
            {
                _datasource.ConnectionProperties.ConnectString = EncryptData(cryptoHelper, _datasource.ConnectionProperties.ConnectString);
                _datasource.ConnectionProperties.UserName = EncryptData(cryptoHelper, _datasource.ConnectionProperties.UserName);
                _datasource.ConnectionProperties.PassWord = EncryptData(cryptoHelper, _datasource.ConnectionProperties.PassWord);

                if (_datasource.ConnectionProperties.SSHConnectionSettings != null && !string.IsNullOrEmpty(_datasource.ConnectionProperties.SSHConnectionSettings.Host))
                {
                    _datasource.ConnectionProperties.SSHConnectionSettings.Host = EncryptData(cryptoHelper, _datasource.ConnectionProperties.SSHConnectionSettings.Host);
                    _datasource.ConnectionProperties.SSHConnectionSettings.Username = EncryptData(cryptoHelper, _datasource.ConnectionProperties.SSHConnectionSettings.Username);
                    _datasource.ConnectionProperties.SSHConnectionSettings.Password = EncryptData(cryptoHelper, _datasource.ConnectionProperties.SSHConnectionSettings.Password);
                }

                if (_datasource.ConnectionProperties.CustomProperties != null && _datasource.ConnectionProperties.CustomProperties.Count > 0)
                {
                    foreach (var customProperty in _datasource.ConnectionProperties.CustomProperties)
                    {
                        customProperty.Value = EncryptData(cryptoHelper, customProperty.Value);
                    }
                }
            }

            return _datasource;
        }

        /// <summary>
        /// Encrypt data source model datum
        /// </summary>
        /// <param name="_datasource">Data source model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static DataSourceDefinition EncryptDataModel(DataSourceDefinition _datasource, ICryptoHelper cryptoHelper)
        {
            // Shared definition counterpart of the encryption above, using the ConnectString and
            // UserName field names.
            if (_datasource != null)
            {
                _datasource.ConnectString = EncryptData(cryptoHelper, _datasource.ConnectString);
                _datasource.UserName = EncryptData(cryptoHelper, _datasource.UserName);
                _datasource.Password = EncryptData(cryptoHelper, _datasource.Password);

                if (_datasource.SSHConnectionSettings != null && !string.IsNullOrEmpty(_datasource.SSHConnectionSettings.Host))
                {
                    _datasource.SSHConnectionSettings.Host = EncryptData(cryptoHelper, _datasource.SSHConnectionSettings.Host);
                    _datasource.SSHConnectionSettings.Username = EncryptData(cryptoHelper, _datasource.SSHConnectionSettings.Username);
                    _datasource.SSHConnectionSettings.Password = EncryptData(cryptoHelper, _datasource.SSHConnectionSettings.Password);
                }

                if (_datasource.CustomProperties != null && _datasource.CustomProperties.Count > 0)
                {
                    foreach (var customProperty in _datasource.CustomProperties)
                    {
                        customProperty.Value = EncryptData(cryptoHelper, customProperty.Value);
                    }
                }
            }

            return _datasource;
        }

        /// <summary>
        /// Encrypt dataset model datum
        /// </summary>
        /// <param name="_dataset">Data set</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static DataSet EncryptDataModel(DataSet _dataset, ICryptoHelper cryptoHelper)
        {
            // Only the CommandText of a dataset is encrypted, and only when a query with text
            // exists.
            if (_dataset != null && _dataset.Query != null && _dataset.Query.CommandText != null)
            {
                _dataset.Query.CommandText = EncryptData(cryptoHelper, _dataset.Query.CommandText);
            }

            return _dataset;
        }

        /// <summary>
        /// Encrypt dataset model datum
        /// </summary>
        /// <param name="_dataset">Data set</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static BoldReports.RDL.DOM.Server.DataSet EncryptDataModel(BoldReports.RDL.DOM.Server.DataSet _dataset, ICryptoHelper cryptoHelper)
        {
            // Server dataset counterpart: CommandText is encrypted in place when present.
            if (_dataset != null && _dataset.Query != null && _dataset.Query.CommandText != null)
            {
                _dataset.Query.CommandText = EncryptData(cryptoHelper, _dataset.Query.CommandText);
            }

            return _dataset;
        }

        /// <summary>
        /// Encrypt SQL query model datum
        /// </summary>
        /// <param name="_queryInfo">SQL query model</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static SQLQueryInfo EncryptQueryModel(SQLQueryInfo _queryInfo, ICryptoHelper cryptoHelper)
        {
            // QueryText is encrypted in place; a model without query text is returned unchanged.
            if (_queryInfo != null && _queryInfo.QueryText != null)
            {
                _queryInfo.QueryText = EncryptData(cryptoHelper, _queryInfo.QueryText);
            }

            return _queryInfo;
        }

        /// <summary>
        /// Encrypt report definion datum
        /// </summary>
        /// <param name="_reportDefinition">Report definition</param>
        /// <param name="cryptoHelper">Encrypt and Decrypt Helper.</param>
        public static ReportDefinition EncryptDataModel(ReportDefinition _reportDefinition, ICryptoHelper cryptoHelper)
        {
            // Encrypts every data source and dataset of the report in place, mirroring
            // DecryptDataModel so that a load followed by a save round-trips the same fields.
            if (_reportDefinition != null)
            {
                if (_reportDefinition.DataSources != null && _reportDefinition.DataSources.Any())
                {
                    foreach (DataSource dataSource in _reportDefinition.DataSources)
                    {
                        EncryptDataModel(dataSource, cryptoHelper);
                    }
                }

                if (_reportDefinition.DataSets != null && _reportDefinition.DataSets.Any())
                {
                    foreach (DataSet dataset in _reportDefinition.DataSets)
                    {
                        EncryptDataModel(dataset, cryptoHelper);
                    }
                }
            }

            return _reportDefinition;
        }

        /// <summary>
        /// Normalize the original text
        /// </summary>
        /// <param name="originalString">pass original string</param>
        /// <returns>Formatted text</returns>
        internal static string NormalizeText(string originalString)
        {
            // ASCII characters, which include tab and newline, are kept along with letters,
            // digits, punctuation and symbols. Other non-control whitespace or separators become a
            // space, and everything else is dropped.
            StringBuilder stringBuilder = new StringBuilder();

            // Normalize text
            string normalizeText;

            // A null input throws here, because the loop enumerates the string directly.
            foreach (char toFilter in originalString)
            {
                if (toFilter <= 127 || char.IsLetterOrDigit(toFilter) || char.IsPunctuation(toFilter) || char.IsSymbol(toFilter))
                {
                    stringBuilder.Append(toFilter);
                }
                else if (!char.IsControl(toFilter))
                {
                    if (char.IsWhiteSpace(toFilter) || char.IsSeparator(toFilter))
                    {
                        stringBuilder.Append(' ');
                    }
                }
            }

            normalizeText = stringBuilder.ToString();

            // Remove the repeated whitespaces
            normalizeText = Regex.Replace(normalizeText, @"\s+", " ");

            // Trim the whitespaces
            return normalizeText.Trim();
        }

        /// <summary>
        /// Validate the uploaded file type
        /// </summary>
        /// <param name="fileName">fileName</param>
        /// <param name="fileType">fileType</param>
        /// <returns>Returns boolean</returns>
        internal static bool HasValidFileType(string fileName, string fileType)
        {
            // The extension keeps its dot and is lowercased, so "Report.RDLC" gives ".rdlc"; a
            // name without an extension gives "" and matches nothing.
            string fileExtension = Path.GetExtension(fileName)?.ToLower();
            // The fileType must be exactly "image", "report" or "database"; any other value
            // returns false.
            if (fileType == "image")
            {
                string[] imgExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tiff", ".tif", ".svg", ".webp", ".raw", ".ico" };
                return IsSupportedFormat(fileExtension, imgExtensions);
            }
            else if (fileType == "report")
            {
                string[] rptExtensions = { ".rdl", ".rdlc" };
                return IsSupportedFormat(fileExtension, rptExtensions);
            }
            else if (fileType == "database")
            {
                string[] dbExtensions = { ".xml", ".json", ".csv", ".txt", ".xlsx", ".xls" };
                // Configured extensions are added to the database list and compared with the
                // leading dot, so an entry "parquet" would not match ".parquet". DefaultSettings
                // itself is dereferenced here without a null check.
                var extensions = ReportConfig.DefaultSettings.SupportedFileExtensions != null && ReportConfig.DefaultSettings.SupportedFileExtensions.Count > 0 ? ReportConfig.DefaultSettings.SupportedFileExtensions : new List<string>();
                return IsSupportedFormat(fileExtension, dbExtensions.Concat(extensions).ToArray());
            }

            return false;
        }

        /// <summary>
        /// Validates extension based on suplied type
        /// </summary>
        /// <param name="extension">current extension</param>
        /// <param name="supportedExtensions">supported file extensions</param>
        /// <returns>Returns boolean</returns>
        internal static bool IsSupportedFormat(string extension, string[] supportedExtensions)
        {
            // The comparison is ordinal and ignores case; a null extension matches nothing and
            // returns false.
            foreach (var fileExtension in supportedExtensions)
            {
                if (string.Equals(extension, fileExtension, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Validate whether the uploaded string contains valid xml content.
        /// </summary>
        /// <param name="xmlString">Report Json file</param>
        /// <param name="message">Pass invalid xml message </param>
        /// <returns>Returns boolean</returns>
        internal static bool IsValidXML(string xmlString, out string message)
        {
            message = string.Empty;
            try
            {
                System.Xml.Linq.XDocument XDoc = new System.Xml.Linq.XDocument();
                // Any parse failure, including a null input, is caught and reported through
                // message with the parser's text.
                XDoc = System.Xml.Linq.XDocument.Parse(xmlString);
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Validate whether the uploaded string contains valid JSON content
        /// </summary>
        /// <param name="jsonString">Json string</param>
        /// <param name="errMsg">Json error message</param>
        /// <returns>Returns boolean</returns>
        internal static bool IsValidJson(string jsonString, out string errMsg)
        {
            errMsg = string.Empty;
            try
            {
                // JToken.Parse accepts any JSON value, so "5" or "\"text\"" count as valid even
                // though they are not objects.
                var jsonObject = JToken.Parse(jsonString);
                return true;
            }
            catch (Exception ex)
            {
                // The parser's message, which usually gives the failing position, is returned for
                // display.
                errMsg = ex.Message;
                return false;
            }
        }
    }
}
