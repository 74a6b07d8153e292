/*
 * Loads report definitions, shared datasets and shared data source definitions from XML, and
 * writes them back as indented XML. For reading, this object acts as the cursor that the DOM
 * classes read from. A Get method stores the reader in a field, positions it on the root element
 * and passes this object to the root type's constructor. That constructor walks its children
 * through Read, IsElement, IsEndElement and ReadValueElementValue, and the field is cleared once
 * it returns. For saving, a writer is stored, and Serialize starts the document, lets the object's
 * WriteElement emit through the Write wrappers, then flushes and closes the writer. Read problems
 * are reported through ErrorMessage rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using BoldReports.RDL.DOM.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Converters;
using System.Text.RegularExpressions;
using System.Linq;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Provides method for reading and writing RDL XML into object.
    /// </summary>
    [JsonObject]
    public class ReportSerializer
    {
        #region Private Variable(s)
        /// <summary>
        /// The current read cursor. It is non-null only while a Get method is building an object,
        /// and every reading helper below uses it without a null check, so they must only be called
        /// during such a read.
        /// </summary>
        [JsonProperty]
        private XmlReader xmlReader;
        /// <summary>
        /// The target of the Write wrappers. While it is null those wrappers do nothing, and it
        /// keeps its value after Serialize has closed it.
        /// </summary>
        [JsonProperty]
        private XmlWriter xmlWriter;
        #endregion

        #region Public Properties        
        /// <summary>
        /// Get the error message.
        /// </summary>
        [JsonProperty]
        public string ErrorMessage { get; set; }
        #endregion

        #region Constructor        
        public ReportSerializer()
        {
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Tests whether the reader is on a start tag with this name, ignoring case, so
        /// "actioninfo" matches "ActionInfo". The reader does not move.
        /// </summary>
        public bool IsElement(string name)
        {
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.ToLower() == name.ToLower())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true on a closing tag with this name, and also on a self-closing start tag such
        /// as &lt;TopBorder/&gt;, which has no separate closing tag. Element constructors loop
        /// until this is true, so an empty element ends their loop before any Read and the reader
        /// stays on it.
        /// </summary>
        public bool IsEndElement(string name)
        {
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                if (xmlReader.Name.ToLower() == name.ToLower())
                {
                    return true;
                }
            }
            else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.ToLower() == name.ToLower() &&
                (xmlReader.IsEmptyElement))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches any closing tag, whatever its name.
        /// </summary>
        public bool IsEndElement()
        {
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                return true;
            }
            return false;
        }

        public bool IsWhitespaceElement()
        {
            if (xmlReader.NodeType == XmlNodeType.Whitespace)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The read loops use this to skip whitespace and every closing tag, including those of
        /// value children. A loop's own closing tag is still caught by IsEndElement(name) at the
        /// top of the next pass, because continue returns there.
        /// </summary>
        public bool CanIgnore()
        {
            if (IsWhitespaceElement() || IsEndElement())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs the same test as IsElement. The read loops use it for children whose text is
        /// then taken with ReadValueElementValue.
        /// </summary>
        public bool IsValueElement(string name)
        {
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.ToLower() == name.ToLower())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the current node has no attributes. Otherwise the lookup is by
        /// qualified name, for example "xsi:nil".
        /// </summary>
        public string GetAttribute(string name)
        {
            if (xmlReader.HasAttributes)
            {
                return xmlReader.GetAttribute(name);
            }
            return null;
        }

        /// <summary>
        /// An attribute that is present but has an empty value counts as absent.
        /// </summary>
        public bool HasAttribute(string name)
        {
            return !string.IsNullOrEmpty(GetAttribute(name));
        }

        public bool HasAttributes()
        {
            return xmlReader.HasAttributes;
        }

        public void Read()
        {
            xmlReader.Read();
        }

        /// <summary>
        /// Reads the text of a simple element while the reader is on its start tag. An empty
        /// element yields null when it is marked nil with the value true (case ignored), using the
        /// xsi prefix or the d6p1 prefix as fallback. Otherwise an empty element yields an empty
        /// string. For &lt;Hyperlink&gt;abc&lt;/Hyperlink&gt; the reader moves to the text node and
        /// returns abc, and the caller's loop later skips the closing tag. For
        /// &lt;Hyperlink&gt;&lt;/Hyperlink&gt; the Read lands on the closing tag, and its empty
        /// value is returned.
        /// </summary>
        public string ReadValueElementValue()
        {
            if (xmlReader.IsEmptyElement)
            {
                if (HasAttributes())
                {
                    string strNil = GetAttribute("xsi:nil");
                    if (string.IsNullOrEmpty(strNil))
                        strNil = GetAttribute("d6p1:nil");

                    if (null != strNil && strNil.ToLower() == "true")
                    {
                        return null;
                    }
                }
                return string.Empty;
            }
            
            xmlReader.Read(); // need to read next node to read value so calling Read here
            return xmlReader.Value;
        }

        public bool IsStartElement()
        {
            return xmlReader.IsStartElement();
        }

        /// <summary>
        /// Each Write wrapper forwards to the current writer and does nothing when no writer has
        /// been set.
        /// </summary>
        internal void WriteStartElement(string localName)
        {
            if (xmlWriter != null)
                xmlWriter.WriteStartElement(localName);
        }

        internal void WriteStartElement(string localName, string ns)
        {
            if (xmlWriter != null)
                xmlWriter.WriteStartElement(localName, ns);
        }

        internal void WriteStartElement(string prefix, string localName, string ns)
        {
            if (xmlWriter != null)
                xmlWriter.WriteStartElement(prefix, localName, ns);
        }

        internal void WriteElementString(string localName, string value)
        {
            if (xmlWriter != null)
                xmlWriter.WriteElementString(localName, value);
        }

        internal void WriteElementString(string localName, string ns, string value)
        {
            if (xmlWriter != null)
                xmlWriter.WriteElementString(localName, ns, value);
        }

        internal void WriteElementString(string prefix, string localName, string ns, string value)
        {
            if (xmlWriter != null)
                xmlWriter.WriteElementString(prefix, localName, ns, value);
        }

        internal void WriteAttributeString(string localName, string value)
        {
            if (xmlWriter != null)
                xmlWriter.WriteAttributeString(localName, value);
        }

        internal void WriteAttributeString(string localName, string ns, string value)
        {
            if (xmlWriter != null)
                xmlWriter.WriteAttributeString(localName, ns, value);
        }

        internal void WriteAttributeString(string prefix, string localName, string ns, string value)
        {
            if (xmlWriter != null)
                xmlWriter.WriteAttributeString(prefix, localName, ns, value);
        }

        internal void WriteValue(string value)
        {
            if (xmlWriter != null)
                xmlWriter.WriteValue(value);
        }

        internal void WriteEndElement()
        {
            if (xmlWriter != null)
                xmlWriter.WriteEndElement();
        }
        #endregion
                        
        #region Public Methods

        /// <summary>
        /// Saves the Report definition xml to the stream.
        /// </summary>
        /// <param name="stream">Save Report definition to stream.</param>
        /// <param name="o">ReportDefinition to need to be serialized.</param>
        public void SaveReportDefinition(Stream stream, object o)
        {
            // The writer is created with indentation on. Serialize closes this writer, but with
            // the default CloseOutput setting the stream itself stays open.
            this.xmlWriter = XmlWriter.Create(stream, GetXmlWriterSettings());
            this.Serialize(o);
        }

        /// <summary>
        /// Saves the Report definition xml to the text writer.
        /// </summary>
        /// <param name="textWriter">Save Report definition to text writer.</param>
        /// <param name="o">ReportDefinition to need to be serialized.</param>
        public void SaveReportDefinition(TextWriter textWriter, object o)
        {
            this.xmlWriter = XmlWriter.Create(textWriter, GetXmlWriterSettings());
            this.Serialize(o);
        }

        /// <summary>
        /// Saves the Report definition xml to the XML Writer.
        /// </summary>
        /// <param name="xmlWriterObject">Save Report definition to XML Writer.</param>
        /// <param name="o">ReportDefinition to need to be serialized.</param>
        public void SaveReportDefinition(XmlWriter xmlWriterObject, object o)
        {
            // A caller-supplied writer is used with its own settings, and Serialize closes it when
            // done.
            this.xmlWriter = xmlWriterObject;
            this.Serialize(o);
        }

        /// <summary>
        /// Serialize Report element to XmlWriter.
        /// </summary>
        internal void Serialize(object obj)
        {
            // A null object writes nothing, not even the XML declaration.
            if (obj == null)
                return;
            xmlWriter.WriteStartDocument();
            // Dispatches on the runtime type to the matching object's own WriteElement.
            if (obj is ReportDefinition)
            {
                ReportDefinition report = obj as ReportDefinition;
                report.WriteElement(this);
            }
            else if (obj is SharedDataSet)
            {
                SharedDataSet sdataset = obj as SharedDataSet;
                sdataset.WriteElement(this);
            }
            else if (obj is DataSourceDefinition)
            {
                DataSourceDefinition dSource = obj as DataSourceDefinition;
                dSource.WriteElement(this);
            }
            // Ending the document closes any elements still open. The writer is then flushed and
            // closed, so each writer serves one document.
            xmlWriter.WriteEndDocument();
            xmlWriter.Flush();
            xmlWriter.Close();
        }

        /// <summary>
        /// Only indentation is changed from the XmlWriterSettings defaults.
        /// </summary>
        internal XmlWriterSettings GetXmlWriterSettings()
        {
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;
            return xmlWriterSettings;
        }

        /// <summary>
        /// Reader the RDL Report definition data from xml.
        /// </summary>
        /// <param name="Reader">Reads Report definition from xml.</param> 
        public ReportDefinition GetReportDefinition(XmlReader reader)
        {
            // The field must be set before the ReportDefinition constructor runs, because that
            // constructor reads through this object.
            this.xmlReader = reader;
            ErrorMessage = null;
            // MoveToContent skips the declaration, comments and whitespace, so the reader ends up
            // on the root element.
            reader.MoveToContent();
            string ns = reader.NamespaceURI;
            // The version is the first run of four digits in the root namespace. For a namespace
            // containing /reporting/2010/01/ it is 2010. With no namespace it is empty, which
            // falls to the default case below.
            string schemaVersion = !string.IsNullOrEmpty(ns) && Regex.IsMatch(ns, @"\d{4}") ? Regex.Match(ns, @"\d{4}").Value : string.Empty;
            ReportDefinition report = null;

            // A root element other than Report returns null without setting ErrorMessage.
            if (IsElement("Report"))
            {
                report = new ReportDefinition(this);
                if (report != null)
                {
                    // The whole report has already been read by this point. It is returned even
                    // when ErrorMessage is set, so callers must check ErrorMessage as well as
                    // null.
                    switch (schemaVersion)
                    {
                        case "2008":
                            report.RDLType = RDLType.RDL2008;
                            // For 2008 the body sits directly on the report, while 2010 and 2016
                            // keep it in the first report section.
                            if (report.Body == null)
                            {
                                ErrorMessage = "The element 'Report' in namespace 'http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition' has invalid child element";
                            }
                            break;
                        case "2010":
                            report.RDLType = RDLType.RDL2010;
                            if (report.ReportSections == null || report.ReportSections.FirstOrDefault() == null || report.ReportSections.FirstOrDefault().Body == null)
                            {
                                ErrorMessage = "The element 'Report' in namespace 'http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition' has invalid child element";
                            }
                            break;
                        case "2016":
                            // Only the 2016 case copies the schema type, and any default font
                            // family, into static members of ReportUtil, which are shared across
                            // the process.
                            BoldReports.Base.Utils.ReportUtil.RDLType = report.RDLType = RDLType.RDL2016;
                            if (!string.IsNullOrEmpty(report.DefaultFontFamily))
                            {
                                ReportUtil.DefaultFontFamily = report.DefaultFontFamily;
                            }
                            if (report.ReportSections == null || report.ReportSections.FirstOrDefault() == null || report.ReportSections.FirstOrDefault().Body == null)
                            {
                                ErrorMessage = "The element 'Report' in namespace 'http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition' has invalid child element";
                            }
                            break;
                        default:
                            ErrorMessage = "The report definition has an invalid schema version '" + schemaVersion + "',\nSupported versions are 2008 and 2010.";
                            break;
                    }
                }
            }
            // Clearing the field ends the read. The reader itself belongs to the caller and is not
            // closed here.
            this.xmlReader = null;
            return report;
        }

        /// <summary>
        /// Reader the RDL Report definition data from Stream.
        /// </summary>
        /// <param name="stream">Reads Report definition from stream.</param> 
        public ReportDefinition GetReportDefinition(Stream stream)
        {
            // The reader created here is disposed after parsing. XmlReader.Create leaves the
            // stream open by default.
            using (XmlReader reader = XmlReader.Create(stream))
            {
                return GetReportDefinition(reader);
            }
        }

        /// <summary>
        /// Reads the SharedDataSet data from Stream.
        /// </summary>
        /// <param name="stream">Reads SharedDataSet from stream.</param>        
        public SharedDataSet GetSharedDataSet(Stream stream)
        {
            using (XmlReader reader = XmlReader.Create(stream))
            {
                return GetSharedDataSet(reader);
            }
        }
        /// <summary>
        /// No namespace or schema version is checked here. Only the root name DataSourceDefinition
        /// is required, and any other root yields null.
        /// </summary>
        internal DataSourceDefinition GetSharedDataSourceDefinition(Stream stream)
        {
            using (XmlReader reader = XmlReader.Create(stream))
            {
                this.xmlReader = reader;
                reader.MoveToContent();
                DataSourceDefinition SDataSource = null;

                if (IsElement("DataSourceDefinition"))
                {
                    SDataSource = new DataSourceDefinition(this);
                }
                this.xmlReader = null;
                return SDataSource;
            }
        }

        /// <summary>
        /// Reads the SharedDataSourceDeinition data from Stream in Asynchronously.
        /// </summary>
        /// <param name="stream">Reads SharedDataSourceDeinition from stream.</param>        
        public async Task<DataSourceDefinition> GetSharedDataSourceDefinitionAsync(Stream stream)
        {
            // Nothing is awaited, so the read runs synchronously on the caller's thread and the
            // returned task is already complete. The same holds for GetSharedDataSetAsync.
            return this.GetSharedDataSourceDefinition(stream);
        }

        /// <summary>
        /// Reads the SharedDataSet data from Stream in Asynchronously.
        /// </summary>
        /// <param name="stream">Reads SharedDataSet from stream.</param>        
        public async Task<SharedDataSet> GetSharedDataSetAsync(Stream stream)
        {
            return this.GetSharedDataSet(stream);
        }

        /// <summary>
        /// Reader the RDL SharedDataSet definition data from xml.
        /// </summary>
        /// <param name="Reader">Reads SharedDataSet from xml.</param>        
        public SharedDataSet GetSharedDataSet(XmlReader reader)
        {
            this.xmlReader = reader;
            reader.MoveToContent();
            string ns = reader.NamespaceURI;
            string schemaVersion = !string.IsNullOrEmpty(ns) && Regex.IsMatch(ns, @"\d{4}") ? Regex.Match(ns, @"\d{4}").Value : string.Empty;
            SharedDataSet sdataset = null;

            // Requires both a four-digit version in the namespace and a SharedDataSet root. If
            // either is missing the result is null and ErrorMessage is not set.
            if (!string.IsNullOrEmpty(schemaVersion) && IsElement("SharedDataSet"))
            {
                sdataset = new SharedDataSet(this);
            }
            this.xmlReader = null;
            return sdataset;
        }

        /// <summary>
        /// Maps an object to its root element name, its default namespace and any extra prefix
        /// declarations. Any report type other than 2010 or 2016 gets the 2008 namespace. The df
        /// prefix is added only when a default font family is set. Data source definitions have no
        /// default namespace but declare xsd and xsi. Any other type gets null for all three
        /// outputs.
        /// </summary>
        internal IDictionary<string, string> GetNamespaces(object obj, out string name, out string ns)
        {
            if (obj is ReportDefinition)
            {
                name = "Report";
                RDLType rdlType = (obj as ReportDefinition).RDLType;
                ns = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
                if (rdlType == RDLType.RDL2010)
                    ns = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
                else if (rdlType == RDLType.RDL2016)
                    ns = "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition";
                Dictionary<string, string> namespaces = new Dictionary<string, string>() { { "rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner" } };
                if (!string.IsNullOrEmpty((obj as ReportDefinition).DefaultFontFamily))
                {
                    namespaces.Add("df", "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition/defaultfontfamily");
                }
                return namespaces;
            }
            else if (obj is SharedDataSet)
            {
                name = "SharedDataSet";
                ns = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/shareddatasetdefinition";
                return new Dictionary<string, string>() { { "rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner" } };
            }
            else if (obj is DataSourceDefinition)
            {
                name = "DataSourceDefinition";
                ns = null;
                return new Dictionary<string, string>() { { "xsd", "http://www.w3.org/2001/XMLSchema" }, { "xsi", "http://www.w3.org/2001/XMLSchema-instance" } };
            }
            else
            {
                name = null;
                ns = null;
                return null;
            }
        }

        #endregion
    }
}
