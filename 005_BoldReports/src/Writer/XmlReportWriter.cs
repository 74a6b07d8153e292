/*
 * Exports an evaluated report as XML by walking the report model's items and writing each one as
 * an element or an attribute, through a shared XmlWriter field that is set only while Save runs.
 * Save evaluates the model and then starts at the body's top-level items under a Report element.
 * The root, rectangles marked Output, subreports and non-Dynamic tablix groups are each visited
 * twice: first to write attribute-style textboxes, then to write child elements, because an
 * XmlWriter accepts attributes only before any child content. Tablixes are walked from row groups
 * to column groups to cells, and each header or cell is evaluated just before it is written and
 * disposed right after. Charts and gauges become nested collection elements built from their
 * evaluated series, points, scales and indicator states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoldReports.RDL.Internal;
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Data;
using System.Xml;
using System.IO;
using BoldReports.UI;

namespace BoldReports.Writer
{
    /// <summary>
    /// Represents the Custom Extension Writer class to export the RDLC report in xml format.
    /// </summary>
    /// <remarks></remarks>
    public class XmlReportWriter : ReportWriter
    {
        /// <summary>
        /// The writer for the current Save call. It is assigned just before the tree walk and set
        /// back to null afterwards. Every Write helper below does nothing while it is null, so
        /// calls made outside Save produce no output.
        /// </summary>
        private XmlWriter xmlWriter = null;
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlReportWriter"/> class.
        /// </summary>
        /// <remarks><para>
        /// <b>Example snippet</b>
        /// <code>
        /// XmlReportWriter xmlWriter = new XmlReportWriter();
        /// xmlWriter.ReportPath = "report path";//report path may be the RDL file path or RDL stream.
        /// xmlWriter.DataSources = datasource;//For .RDLC report, which needs value for DataSource collection
        /// xmlWriter.XmlFileName = "file name";//XML File Name
        /// xmlWriter.Params = parameter;//Optional Parameter
        /// xmlWriter.Save(stream);
        /// </code>
        /// </para></remarks>
        public XmlReportWriter()
        {
            // Starts with an empty collection, so unless a constructor or caller supplies data
            // sources, UpdateReportModel sees a count of zero and initializes the report without
            // RDLC data binding.
            DataSources = new BoldReports.Windows.ReportDataSourceCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlReportWriter"/> class.
        /// Load the specified RDL file in the <b>XmlReportWriter</b>.
        /// </summary>
        /// <param name="rdlFileName">Specifies the rdl file name. Requires a complete path for rdlFileName.</param>
        /// <remarks><para>
        /// <b>Example snippet</b>
        /// <code>
        /// XmlReportWriter xmlWriter = new XmlReportWriter("report path");//report path may be the RDL file path or RDL stream.
        /// xmlWriter.XmlFileName = "file name";//XML File Name
        /// xmlWriter.Save(stream);
        /// </code>
        /// </para></remarks>
        public XmlReportWriter(string rdlFileName) : this()
        {
            // Rejects null and empty paths up front. The path is only stored in ReportPath here;
            // nothing in this constructor opens it.
            if (string.IsNullOrEmpty(rdlFileName))
            {
                throw new ArgumentException("Filename should be null or empty");
            }
            ReportPath = rdlFileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlReportWriter"/> class.
        /// Load the specified RDL stream in the <b>XmlReportWriter</b>.
        /// </summary>
        /// <param name="rdlStream">Specifies the rdl stream. Must be a valid report stream before passing to XmlReportWriter.</param>
        /// <remarks><para>
        /// <b>Example snippet</b>
        /// <code>
        /// XmlReportWriter xmlWriter = new XmlReportWriter(rdlStream);//report path may be the RDL file path or RDL stream.
        /// xmlWriter.XmlFileName = "file name";//XML File Name
        /// xmlWriter.Save(stream);
        /// </code>
        /// </para></remarks>
        public XmlReportWriter(Stream rdlStream) : this()
        {
            // Reading Length requires a seekable stream. A zero-length stream is rejected the same
            // way as null.
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }
            // Rewinds before loading, so a stream that was just written and left positioned at its
            // end is still read from its first byte.
            rdlStream.Position = 0;
            LoadReport(rdlStream);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlReportWriter"/> class.
        /// Load the specified RDL file and DataSorce collection in the <b>XmlReportWriter</b>.
        /// </summary>
        /// <param name="rdlFileName">Specifies the rdl file name. Requires a complete path for rdlFileName.</param>
        /// <param name="reportDataSources">Specifies the DataSource collection. Should be a valid data source collection.</param>
        /// <remarks><para>
        /// <b>Example snippet</b>
        /// <code>
        /// XmlReportWriter xmlWriter = new XmlReportWriter("report path", dataSourceCollection);//report path may be the RDL file path or RDL stream.
        /// xmlWriter.XmlFileName = "file name";//XML File Name
        /// xmlWriter.Save(stream);
        /// </code>
        /// </para></remarks>
        public XmlReportWriter(string rdlFileName, BoldReports.Windows.ReportDataSourceCollection reportDataSources) : this()
        {
            if (string.IsNullOrEmpty(rdlFileName))
            {
                throw new ArgumentException("Filename should be null or empty");
            }

            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }
            // The data sources are kept for Save, where a non-empty collection switches the model
            // to RDLC mode in UpdateReportModel.
            ReportPath = rdlFileName;
            DataSources = reportDataSources;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlReportWriter"/> class.
        /// Load the specified RDL stream and DataSorce collection in the <b>XmlReportWriter</b>.
        /// </summary>
        /// <param name="rdlStream">Specifies the rdl stream. Must be a valid report stream before passing to XmlReportWriter.</param>
        /// <param name="reportDataSources">Specifies the DataSource collection. Should be a valid data source collection.</param>
        /// <remarks><para>
        /// <b>Example snippet</b>
        /// <code>
        /// XmlReportWriter xmlWriter = new XmlReportWriter(rdlStream, dataSourceCollection);//report path may be the RDL file path or RDL stream.
        /// xmlWriter.XmlFileName = "file name";//XML File Name
        /// xmlWriter.Save(stream);
        /// </code>
        /// </para></remarks>
        public XmlReportWriter(Stream rdlStream, BoldReports.Windows.ReportDataSourceCollection reportDataSources) : this()
        {
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }

            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }
            rdlStream.Position = 0;
            // The report is loaded before the data sources are assigned. DataSources is read
            // later, by UpdateReportModel during Save.
            LoadReport(rdlStream);
            DataSources = reportDataSources;
        }

        /// <summary>
        /// Saves the report in XML format to the specified stream.
        /// </summary>
        /// <param name="xmlStream"> The stream to which the report is saved.</param>
        /// <remarks><para>
        /// <b>XmlReportWriter report</b>
        /// <code>
        /// XmlReportWriter xmlWriter = new XmlReportWriter();
        /// xmlWriter.XmlFileName = "file name";
        /// MemoryStream stream = new MemoryStream();
        /// xmlWriter.Save(stream);
        /// </code>
        /// </para></remarks>
        public void Save(Stream xmlStream)
        {
            // Progress events carry the format name XML. Started and changed are raised before any
            // evaluation; completed is raised only after the writer has been disposed.
            RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs { Format = "XML" });
            RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs { Format = "XML" });
            // The model is evaluated before the writer is opened, because the walk below reads
            // evaluated values such as paragraph texts, chart series and gauge values.
            UpdateReportModel();
            // With the default settings used by XmlWriter.Create, disposing the writer does not
            // close the caller's stream.
            using (var writer = XmlWriter.Create(xmlStream))
            {
                try
                {
                    // Publishing the writer in the field is what enables the Write helpers. The
                    // walk starts with a null container, which ProcessReportItemModels treats as
                    // the root Report element, and with the element-writing flag set.
                    this.xmlWriter = writer;
                    this.ProcessReportItemModels(ReportModel.BodyReportItemModels, null, true);
                    // Cleared before flushing, so any helper call made after the walk writes
                    // nothing.
                    this.xmlWriter = null;
                    writer.Flush();
                }
                catch (Exception ex)
                {
                    // A ReportException whose error code is RV0602 is absorbed, and Save continues
                    // to the completed event as if the export had finished. Any other exception is
                    // logged with code RE0580 and rethrown unchanged.
                    if (!((ex is BoldReports.RDL.Internal.ReportException) && ((ex as BoldReports.RDL.Internal.ReportException).ErrorInformation.Code == "RV0602")))
                    {
                        ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "XML Export", ex, "Save", "XmlReportWriter");
                        throw;
                    }
                }
            }
            // Reached after a normal finish or an absorbed RV0602 exception; any other exception
            // skips it.
            RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs { Format = "XML" });
        }
        #region Xml Write Operation Methods

        /// <summary>
        /// Only this overload passes the element name through ReportUtil.NormalizeXmlName before
        /// writing.
        /// </summary>
        private void WriteStartElement(string localName)
        {
            if (this.xmlWriter != null)
            {
                localName = ReportUtil.NormalizeXmlName(localName);
                this.xmlWriter.WriteStartElement(localName);
            }
        }

        /// <summary>
        /// The namespaced and prefixed overloads pass names through exactly as given, with no
        /// normalization or space replacement.
        /// </summary>
        private void WriteStartElement(string localName, string ns)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteStartElement(localName, ns);
            }
        }

        /// <summary>
        /// A null value is handed to the XmlWriter as a null string rather than being skipped,
        /// unlike the attribute helper below.
        /// </summary>
        private void WriteElementString(string localName, object value)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteElementString(localName, value != null ? value.ToString() : null);
            }
        }

        private void WriteElementString(string localName, string ns, string value)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteElementString(localName, ns, value);
            }
        }

        private void WriteElementString(string prefix, string localName, string ns, string value)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteElementString(prefix, localName, ns, value);
            }
        }

        /// <summary>
        /// Skips null values entirely, so no attribute appears for them. Spaces in the name become
        /// underscores, so a name Unit Price is written as Unit_Price; no other name change is made
        /// here.
        /// </summary>
        private void WriteAttributeString(string localName, object value)
        {
            if (this.xmlWriter != null && value != null)
            {
                localName = localName.Replace(" ", "_");
                this.xmlWriter.WriteAttributeString(localName, value.ToString());
            }
        }

        private void WriteAttributeString(string localName, string ns, string value)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteAttributeString(localName, ns, value);
            }
        }

        private void WriteAttributeString(string prefix, string localName, string ns, string value)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteAttributeString(prefix, localName, ns, value);
            }
        }

        private void WriteValue(string value)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteValue(value);
            }
        }

        /// <summary>
        /// Closes the innermost open element. Callers must pair each WriteStartElement with one
        /// call here, including the _Collection wrappers opened by the tablix and chart walkers.
        /// </summary>
        private void WriteEndElement()
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteEndElement();
            }
        }
        #endregion

        /// <summary>
        /// Saves the report in XML format to the specified file name.
        /// </summary>
        /// <param name="xmlFileName">The file name to which the report is saved.</param>
        /// <remarks><para>
        /// <b>XmlReportWriter report</b>
        /// <code>
        /// XmlReportWriter xmlWriter = new XmlReportWriter();
        /// xmlWriter.XmlFileName = "file name";
        /// xmlWriter.Save("report path");
        /// </code>
        /// </para></remarks>
        public void Save(string xmlFileName)
        {
            // FileMode.Create creates the file or overwrites an existing one. The file is closed
            // when the stream-based Save returns or throws.
            using (FileStream xmlStream = new FileStream(xmlFileName, FileMode.Create))
            {
                this.Save(xmlStream);
            }
        }

        private void UpdateReportModel()
        {
            // A model that is already evaluated only needs its render format evaluated. Otherwise
            // it is initialized and fully evaluated here.
            if (!ReportModel.IsEvaluatedReport)
            {
                // With no data sources, the report is initialized from its own definition. With
                // any data sources, the model is first marked as RDLC and given the collection;
                // both are set before InitilizeReport runs.
                if (DataSources.Count == 0)
                {
                    ReportModel.InitilizeReport();
                }
                else
                {
                    ReportModel.IsRDLC = true;
                    ReportModel.DataSources = DataSources;
                    ReportModel.InitilizeReport();
                }
                ReportModel.Evaluate();
            }
            else
            {
                //Evaluate paginated Report Format
                ReportModel.EvaluateRenderFormat();
            };
        }

        /// <summary>
        /// Writes the direct children of container. The root (a null container), a rectangle whose
        /// DataElementOutput is Output, and a subreport each get their own element, and their
        /// children are walked twice. In the first pass isElementWriteCall is false, and only
        /// attribute-style textboxes write; in the second it is true, and child elements write. Any
        /// other rectangle gets no element and passes the caller's flag through, so its children
        /// land on the enclosing element in whichever pass is running.
        /// </summary>
        private void ProcessReportItemModels(List<IReportItemModeler> modeles, IReportItemModeler container, bool isElementWriteCall)
        {
            bool isRoot = false;
            bool isRectangle = false;
            bool isSubReport = false;
            // The root and subreport containers keep this name; only an output rectangle replaces
            // it with its own element name.
            string containerName = "Report";
            if (container == null)
            {
                isRoot = true;
            }
            else
            {
                // NoOutput on the container suppresses its whole subtree, including every nested
                // item.
                if (container.ReportItem.DataElementOutput == DataElementOutputs.NoOutput)
                {
                    return;
                }
                isSubReport = (container.ModelType == ModelType.SubReportModel);
                if (container.ModelType == ModelType.RectangleModel && (container.ReportItem.DataElementOutput == DataElementOutputs.Output))
                {
                    isRectangle = true;
                    containerName = container.GetElementName();
                }
            }
            if (((isRoot) || (isRectangle)) || (isSubReport))
            {
                this.WriteStartElement(containerName);
                // Forcing the first pass into attribute mode lets attribute-style textboxes be
                // written while the new start tag is still open.
                isElementWriteCall = false;
                if (isSubReport)
                {
                    // The subreport's report name becomes the Name attribute of its Report
                    // element. It is written before either child pass, so it lands on the start
                    // tag.
                    SubReport subReport = (container.ReportItem as SubReport);
                    this.WriteAttributeString("Name", subReport.ReportName);
                }

            }
            // Only items whose ContainerModel is this container are visited; deeper items are
            // reached through their own container's recursion. The cancellation check runs before
            // each item, so a cancelled export stops between items.
            foreach (IReportItemModeler item in Enumerable.Where(modeles, item => item.ContainerModel == container))
            {
                ReportUtil.ValidateReportCancellationRequested(this.ReportModel);
                this.ItemProcessModel(item, isElementWriteCall);
            }
            if (isRoot || isRectangle || isSubReport)
            {
                // Second pass over the same children, now writing elements. Textboxes already
                // written as attributes are skipped by ProcessTextBoxModel in this pass.
                foreach (IReportItemModeler item in Enumerable.Where(modeles, item => item.ContainerModel == container))
                {
                    ReportUtil.ValidateReportCancellationRequested(this.ReportModel);
                    this.ItemProcessModel(item, true);
                }
                this.WriteEndElement();
            }
        }

        /// <summary>
        /// Dispatches one item by its ModelType. Items of any type other than tablix, textbox,
        /// rectangle, subreport, chart, map and gauge write nothing.
        /// </summary>
        private void ItemProcessModel(IReportItemModeler item, bool isElementWriteCall)
        {
            if (item.ReportItem.DataElementOutput == DataElementOutputs.NoOutput)
            {
                return;
            }
            // These item types produce child elements, so they are skipped in the attribute pass
            // and written only when isElementWriteCall is true. The same applies to a rectangle
            // marked Output, which opens its own element. Textboxes and other rectangles go on in
            // both passes.
            if (item.ModelType == ModelType.SubReportModel || item.ModelType == ModelType.TablixModel ||
                item.ModelType == ModelType.SubReportModel || item.ModelType == ModelType.GaugeModel ||
                item.ModelType == ModelType.ChartModel || item.ModelType == ModelType.MapModel)
            {
                if (!isElementWriteCall)
                    return;
            }
            else if (item.ModelType == ModelType.RectangleModel && (item.ReportItem.DataElementOutput == DataElementOutputs.Output))
            {
                if (!isElementWriteCall)
                    return;
            }
            // No tablix wrapper is opened here; ProcessTablixModel decides which elements the
            // tablix writes.
            if (item.ModelType == ModelType.TablixModel)
            {
                this.ProcessTablixModel(item as TablixModel);
            }
            else if (item.ModelType == ModelType.TextBoxModel)
            {
                this.ProcessTextBoxModel(item as TextboxModel, isElementWriteCall);
            }
            else if (item.ModelType == ModelType.RectangleModel)
            {
                // A rectangle that reaches here in the attribute pass has a DataElementOutput
                // other than Output. The recursion then adds no element, and its children write
                // into the current element.
                this.ProcessReportItemModels(item.ReportItemModelers, item, isElementWriteCall);
            }
            else if (item.ModelType == ModelType.SubReportModel)
            {
                // The subreport gets an outer element from its own element name, and the recursion
                // nests a Report element with the Name attribute inside it, giving two levels for
                // one subreport.
                this.WriteStartElement(item.GetElementName());
                this.ProcessReportItemModels(item.ReportItemModelers, item, isElementWriteCall);
                this.WriteEndElement();
            }
            else if (item.ModelType == ModelType.ChartModel)
            {
                // Chart, map and gauge elements are opened and closed here, so their Process
                // methods write only the content inside them.
                this.WriteStartElement(item.GetElementName());
                this.ProcessChartModel(item as ChartModel);
                this.WriteEndElement();
            }
            else if (item.ModelType == ModelType.MapModel)
            {
                this.WriteStartElement(item.GetElementName());
                this.ProcessMapModel(item as MapModel);
                this.WriteEndElement();
            }
            else if (item.ModelType == ModelType.GaugeModel)
            {
                this.WriteStartElement(item.GetElementName());
                this.ProcessGaugeModel(item as GaugeModel);
                this.WriteEndElement();
            }

        }

        /// <summary>
        /// Writes one textbox. A textbox whose DataElementStyle is not Element becomes an attribute
        /// of the enclosing element during the attribute pass; an Element-style textbox becomes a
        /// child element during the element pass. In the opposite pass it writes nothing, which is
        /// why each textbox appears once even though it is visited twice.
        /// </summary>
        private void ProcessTextBoxModel(TextboxModel textbox, bool isElementWriteCall)
        {
            // Under Auto output, a textbox whose hasExpression flag is false is left out.
            if (textbox.ReportItem.DataElementOutput == DataElementOutputs.Auto && !textbox.hasExpression)
                return;
            bool isElement = false;
            if ((textbox.ReportItem as TextBox).DataElementStyle == DataElementStyle.Element)
            {
                isElement = true;
            }
            if (isElement && !isElementWriteCall)
            {
                return;
            }
            string textBoxName = textbox.GetElementName();
            if (!isElement && !isElementWriteCall)
            {
                // Example: a textbox named Total with value 42, directly inside the root, writes
                // Total="42" on the Report start tag in the first pass and nothing in the second.
                this.WriteAttributeString(textBoxName, this.GetTextBoxValue(textbox));
            }
            else if (isElement & isElementWriteCall)
            {
                this.WriteElementString(textBoxName, this.GetTextBoxValue(textbox));
            }
        }

        /// <summary>
        /// Concatenates the text of every run within a paragraph and joins paragraphs with one
        /// space, with no trailing space. Example: paragraphs with runs A and B, then C, give "AB
        /// C". Paragraphs X, an empty one, and Y give X, two spaces, Y, because the separator is
        /// added even after a paragraph with no runs.
        /// </summary>
        private object GetTextBoxValue(TextboxModel textbox)
        {
            string textValue = string.Empty;
            // A hidden textbox may not have evaluated paragraphs yet, so they are evaluated on
            // demand before being read.
            if (textbox.Hidden && textbox.ParaExpval == null)
                textbox.EvaluateParagraph(false);
            if (textbox.ParaExpval != null)
            {
                if (textbox.ParaExpval.Count > 0)
                {
                    // A visible textbox with HideDuplicate set exports an empty string even when
                    // it has text; a hidden one with the flag set still exports its text.
                    if (!textbox.Hidden && textbox.TextBoxProperties.HideDuplicate)
                    {
                        return textValue;
                    }
                        List<ParagraphExpval> paragraphExpvals = textbox.ParaExpval;
                        for (int i = 0; i < paragraphExpvals.Count; i++)
                        {
                            if (paragraphExpvals[i].Runs != null && paragraphExpvals[i].Runs.Count > 0)
                            {
                                foreach (TextRunExpval textRunExp in paragraphExpvals[i].Runs)
                                {
                                    // A null RunText adds nothing: the conditional yields null,
                                    // and concatenating null onto a string leaves the string
                                    // unchanged.
                                    textValue = textValue + (textRunExp.RunText != null ? textRunExp.RunText.ToString() : textRunExp.RunText);
                                }
                            }
                            textValue = (i != paragraphExpvals.Count - 1 ? textValue + " " : textValue);
                        }
                    
                }
            }
            // Returns an empty string, not null, when ParaExpval is null or empty.
            return textValue;
        }

        private void ProcessTablixModel(TablixModel tablixModel)
        {
            // With an empty data source, or a null or empty row collection, the tablix is written
            // as an empty element under its element name. Otherwise no tablix-level element is
            // written here, and the output starts with the row groups.
            if (tablixModel.IsEmptyDataSource || tablixModel.RowCollection == null || tablixModel.RowCollection.Count <= 0)
            {
                this.WriteStartElement(tablixModel.GetElementName());
                this.WriteEndElement();
                return;
            }
            this.ProcessTablixRowGroups(tablixModel, tablixModel.RowCollection, null, true);
        }

        /// <summary>
        /// Walks row groups depth-first. A group whose Info.Type is not Dynamic wraps its content
        /// in an element named by its DataElementName and uses the same two passes as containers:
        /// header and descendants first in attribute mode, then again in element mode, then the
        /// element is closed. A Dynamic group gets no element of its own and is walked once with
        /// the caller's flag. Leaf row groups hand over to ProcessTablixColumnGroups for their
        /// cells.
        /// </summary>
        private void ProcessTablixRowGroups(TablixModel tablixModel, List<TablixGroupInfo> rowGroups, TablixGroupInfo parentGroup, bool isElementWriteCall)
        {
            // Holds the group Name that owns the open _Collection element, so consecutive sibling
            // groups sharing a Name are written inside one collection.
            string currentCollectionGroup = string.Empty;
            // Groups flagged IsToggle are left out of the export, together with their subtrees.
            foreach (TablixGroupInfo group in Enumerable.Where(rowGroups, group => !group.IsToggle))
            {
                ReportUtil.ValidateReportCancellationRequested(tablixModel.Model);
                // Groups without Info, or marked NoOutput, are skipped together with their whole
                // subtree.
                if (group.Info != null && group.Info.DataElementOutput != DataElementOutputs.NoOutput)
                {
                    //Element based
                    bool isElement = false;
                    // In the attribute pass, a non-Dynamic group ends this level of the walk,
                    // since it needs its own element and is written in the element pass. No
                    // collection can be open at this point, because collections are opened only
                    // when isElementWriteCall is true.
                    if (group.Info.Type != TablixTypes.Dynamic && (!isElementWriteCall))
                    {
                        return;
                    }
                    if ((group.Info.Type != TablixTypes.Dynamic))
                    {

                        string groupName = group.Info.DataElementName;
                        isElement = true;
                        // Example: three consecutive groups named Region with DataElementName
                        // Region give a Region_Collection holding three Region elements. A
                        // following group with another Name closes that collection and opens its
                        // own. A root group gets its element without a collection.
                        if (!group.Info.IsRoot && currentCollectionGroup != group.Info.Name)
                        {
                            if (!string.IsNullOrEmpty(currentCollectionGroup))
                            {
                                this.WriteEndElement();
                            }
                            this.WriteStartElement(groupName + "_Collection");
                            currentCollectionGroup = group.Info.Name;
                        }
                        this.WriteStartElement(groupName);
                    }
                    if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null)
                    {
                        // Headers are evaluated at row StartIndex and level HeaderLevel - 1, used,
                        // and then disposed. For that reason the element pass evaluates them
                        // again.
                        group.HeaderInfo.Evaluate(tablixModel, group.StartIndex, group.HeaderLevel - 1);
                        IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                        // Inside an element-producing group, the first walk runs in attribute mode
                        // so header textboxes can still land on the group's start tag.
                        this.ItemProcessModel(itemModel, isElement ? false : isElementWriteCall);
                        group.HeaderInfo.DisposeEvalObjects();
                    }
                    if (group.Groups.Count > 0)
                    {
                        this.ProcessTablixRowGroups(tablixModel, group.Groups, group, isElement ? false : isElementWriteCall);
                    }
                    else
                    {
                        // A leaf row group passes itself as rowInfo, so its StartIndex selects the
                        // data row whose cells the column walk reads.
                        this.ProcessTablixColumnGroups(tablixModel, group, tablixModel.ColumnCollection, null, isElement ? false : isElementWriteCall);
                    }
                    // Element pass for a non-Dynamic group: the header and descendants are visited
                    // again with the flag true, so their element-style content is written, and
                    // then the group element is closed.
                    if(isElement)
                    {
                        if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null)
                        {
                            group.HeaderInfo.Evaluate(tablixModel, group.StartIndex, group.HeaderLevel - 1);
                            IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                            this.ItemProcessModel(itemModel, true);
                            group.HeaderInfo.DisposeEvalObjects();
                        }
                        if (group.Groups.Count > 0)
                        {
                            this.ProcessTablixRowGroups(tablixModel, group.Groups, group, true);
                        }
                        else
                        {
                            this.ProcessTablixColumnGroups(tablixModel, group, tablixModel.ColumnCollection, null, true);
                        }
                        this.WriteEndElement();
                    }
                }
            }
            // Closes the last open collection, since inside the loop a collection is closed only
            // when a new Name starts.
            if (!string.IsNullOrEmpty(currentCollectionGroup))
            {
                this.WriteEndElement();
            }
        }

        /// <summary>
        /// Mirrors the row walk for the column groups under one leaf row group, with the same
        /// element, collection and two-pass rules. Leaf column groups write the cells of that row.
        /// </summary>
        private void ProcessTablixColumnGroups(TablixModel tablixModel, TablixGroupInfo rowInfo, List<TablixGroupInfo> columnGroups, TablixGroupInfo parentGroup, bool isElementWriteCall)
        {
            string currentCollectionGroup = string.Empty;
            foreach (TablixGroupInfo group in Enumerable.Where(columnGroups, group => !group.IsToggle))
            {
                ReportUtil.ValidateReportCancellationRequested(tablixModel.Model);
                if (group.Info != null && group.Info.DataElementOutput != DataElementOutputs.NoOutput)
                {
                    //Element based
                    bool isElement = false;
                    if (group.Info.Type != TablixTypes.Dynamic && (!isElementWriteCall))
                    {
                        return;
                    }
                    if ((group.Info.Type != TablixTypes.Dynamic))
                    {
                        string groupName = group.Info.DataElementName;
                        isElement = true;
                        if (!group.Info.IsRoot && currentCollectionGroup != group.Info.Name)
                        {
                            if (!string.IsNullOrEmpty(currentCollectionGroup))
                            {
                                this.WriteEndElement();
                            }
                            this.WriteStartElement(groupName + "_Collection");
                            currentCollectionGroup = group.Info.Name;
                        }
                        this.WriteStartElement(groupName);
                    }
                    if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null)
                    {
                        // Column headers are evaluated with the arguments in the reverse order
                        // from row headers: level HeaderLevel - 1 first, then StartIndex.
                        group.HeaderInfo.Evaluate(tablixModel, group.HeaderLevel - 1, group.StartIndex);
                        IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                        this.ItemProcessModel(itemModel, isElement ? false : isElementWriteCall);
                        group.HeaderInfo.DisposeEvalObjects();
                    }
                    if (group.Groups.Count > 0)
                    {
                        this.ProcessTablixColumnGroups(tablixModel, rowInfo, group.Groups, group, isElement ? false : isElementWriteCall);
                    }
                    else
                    {
                        // A leaf column group covers Count columns starting at StartIndex. For
                        // example, StartIndex 2 and Count 3 read cells 2, 3 and 4 of the row at
                        // rowInfo.StartIndex. Null cells are skipped, and each cell is evaluated,
                        // handed to ItemProcessModel and disposed in turn.
                        for (int columnInfoIndex = group.StartIndex; columnInfoIndex < group.StartIndex + group.Count; columnInfoIndex++)
                        {
                            ReportUtil.ValidateReportCancellationRequested(tablixModel.Model);
                            TablixCellInfo cellInfo = tablixModel.Data[rowInfo.StartIndex].CellInfo[columnInfoIndex];
                            if (cellInfo != null)
                            {
                                cellInfo.Evaluate(tablixModel, rowInfo.StartIndex, columnInfoIndex);
                                IReportItemModeler itemModel = cellInfo.ItemModel;
                                this.ItemProcessModel(itemModel, isElement ? false : isElementWriteCall);
                                cellInfo.DisposeEvalObjects();
                            }
                        }
                    }
                    // Element pass for a non-Dynamic column group. It repeats the header, child
                    // and cell walk with the flag true, then closes the group element.
                    if(isElement)
                    {
                        if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null)
                        {
                            group.HeaderInfo.Evaluate(tablixModel, group.HeaderLevel - 1, group.StartIndex);
                            IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                            this.ItemProcessModel(itemModel, true);
                            group.HeaderInfo.DisposeEvalObjects();
                        }
                        if (group.Groups.Count > 0)
                        {
                            this.ProcessTablixColumnGroups(tablixModel, rowInfo, group.Groups, group, true);
                        }
                        else
                        {
                            for (int columnInfoIndex = group.StartIndex; columnInfoIndex < group.StartIndex + group.Count; columnInfoIndex++)
                            {
                                ReportUtil.ValidateReportCancellationRequested(tablixModel.Model);
                                TablixCellInfo cellInfo = tablixModel.Data[rowInfo.StartIndex].CellInfo[columnInfoIndex];
                                if (cellInfo != null)
                                {
                                    cellInfo.Evaluate(tablixModel, rowInfo.StartIndex, columnInfoIndex);
                                    IReportItemModeler itemModel = cellInfo.ItemModel;
                                    this.ItemProcessModel(itemModel, true);
                                    cellInfo.DisposeEvalObjects();
                                }
                            }
                        }
                        this.WriteEndElement();
                    }
                }
            }
            if (!string.IsNullOrEmpty(currentCollectionGroup))
            {
                this.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes chart content inside the element opened by ItemProcessModel. It first collects
        /// the names of nested series and category groups, then the distinct series names across
        /// all chart areas, and then writes each area's data points. A chart with an empty data
        /// source or no configured data points gets a fixed placeholder instead.
        /// </summary>
        private void ProcessChartModel(ChartModel chartModel)
        {
            List<string> seriesGroups = new List<string>();
            List<string> categoryGroups = new List<string>();
            List<string> seriesGroupNames = new List<string>();
            List<string> categoryGroupNames = new List<string>();
            HashSet<string> pointValueLabels = new HashSet<string>();
            if (!chartModel.IsEmptyDataSource)
            {
                if (!chartModel.IsNoDataPointConfigured())
                {
                    // Only series groups with group expressions are collected; category groups are
                    // collected without that check.
                    if (chartModel.ChartGroup?.Groups != null)
                    {
                        foreach (BoldReports.RDL.Internal.ChartGroupInfo group in chartModel.ChartGroup.Groups)
                        {
                            if (group?.GroupExpressions != null)
                            {
                                ProcessChartGroups(chartModel, seriesGroups, group, seriesGroupNames);
                            }
                        }
                    }
                    if (chartModel.CatagoryGroup?.Groups != null)
                    {
                        foreach (BoldReports.RDL.Internal.ChartGroupInfo group in chartModel.CatagoryGroup.Groups)
                        {
                            ProcessChartGroups(chartModel, categoryGroups, group, categoryGroupNames);
                        }
                    }
                    if (chartModel.ChartProperties?.ChartAreas != null)
                    {
                        foreach (ChartAreasExpVal expVal in chartModel.ChartProperties.ChartAreas)
                        {
                            if (expVal?.ChartSeries != null)
                            {
                                // The set is shared across areas, so an area's walk also sees
                                // series names collected from earlier areas. Its size sets how
                                // many series make up one series group instance in
                                // ProcessChartDataPoints.
                                pointValueLabels.UnionWith(expVal.ChartSeries.Select(chartSeries => chartSeries?.Name).Where(n => n != null));
                            }
                            ProcessChartDataPoints(chartModel, expVal, seriesGroups, categoryGroups, pointValueLabels, seriesGroupNames, categoryGroupNames);
                        }
                    }
                }
                else
                {
                    ProcessEmptyChart();
                }
            }
            else
            {
                ProcessEmptyChart();
            }
        }

        /// <summary>
        /// Adds the group's Name, and its DataElementName when that is non-empty and differs from
        /// Name, skipping values already present, then follows only the first child group. Example:
        /// nested groups A, B and C with DataElementNames A, BItems and C give group names A, B, C
        /// and element names BItems.
        /// </summary>
        private void ProcessChartGroups(ChartModel chartModel, List<string> chartGroups, BoldReports.RDL.Internal.ChartGroupInfo chartGroup, List<string> groupNames)
        {
            if (!chartGroups.Contains(chartGroup.Name))
            {
                chartGroups.Add(chartGroup.Name);
                if (!groupNames.Contains(chartGroup.DataElementName))
                {
                    if (chartGroup.DataElementName != "" && chartGroup.DataElementName != null)
                    {
                        if (chartGroup.Name != chartGroup.DataElementName)
                        {
                            groupNames.Add(chartGroup.DataElementName);
                        }
                    }
                }
            }

            if (HasChildGroup(chartGroup))
            {
                ProcessChartGroups(chartModel, chartGroups, chartGroup.Groups[0], groupNames);
            }
        }

        /// <summary>
        /// Writes one chart area's points as nested elements. When the first series group has group
        /// expressions, the series list is walked in steps of pointValueLabels.Count, each step
        /// being one series group instance whose series sit at i + 0, i + 1 and so on. For example,
        /// six series with labels Sales and Cost give instances at 0, 2 and 4. Within each
        /// instance, every label gets a category wrapper and one value element per point, nested
        /// under one element per category group level.
        /// </summary>
        private void ProcessChartDataPoints(ChartModel chartModel, ChartAreasExpVal chartArea, List<string> seriesGroups, List<string> categoryGroups, HashSet<string> pointValueLabels, List<string> seriesGroupNames, List<string> categoryGroupNames)
        {
            List<string> seriesDataElementNames = new List<string>();
            foreach (ChartSeriesExpVal serie in chartArea.ChartSeries)
            {
                if (serie.DataElementName != null)
                {
                    seriesDataElementNames.Add(serie.DataElementName);
                }
            }
            // The wrapper is seriesGroups[0] plus _Collection when no series DataElementName was
            // collected, else the first collected name; it is closed after the loop. Reading
            // Groups[0] needs at least one series group in the model.
            if (chartModel.ChartGroup.Groups[0].GroupExpressions != null && seriesGroupNames.Count == 0)
            {
                WriteStartElement(seriesGroups[0] + "_Collection");
            }
            else if (chartModel.ChartGroup.Groups[0].GroupExpressions != null)
            {
                WriteStartElement(seriesGroupNames[0]);
            }
            for (int i = 0; i < chartArea.ChartSeries.Count; i += pointValueLabels.Count)
            {
                if (chartModel.ChartGroup.Groups[0].GroupExpressions != null)
                {
                    int j = 1;
                    int k = 0;
                    // The series label is split on hyphens, one part per series group level, and
                    // part k labels level k. Example: series groups G1 and G2 with label A-B open
                    // G1 Label=A and then G2 Label=B. Collected names from index 1 on are opened
                    // as extra wrappers between levels.
                    string[] serieValues = chartArea.ChartSeries[i].Label.Split('-');
                    foreach (string sg in seriesGroups)
                    {
                        this.WriteStartElement(sg);
                        WriteAttributeString("Label", serieValues[k]);
                        k++;
                        if (seriesGroupNames.Count > 0 && j < seriesGroupNames.Count)
                        {
                            WriteStartElement(seriesGroupNames[j]);
                            ++j;
                        }
                    }
                }
                int l = 0;
                foreach (string pl in pointValueLabels)
                {
                    int sIndex = i + l;
                    // A per-label element is opened when there is more than one label under series
                    // grouping, or when there are no series groups at all. With exactly one label
                    // under series grouping, none is written. The same test decides the matching
                    // close below.
                    if ((pointValueLabels.Count > 1 && seriesGroups.Count > 0) || seriesGroups.Count <= 0)
                    {
                        this.WriteStartElement(pl);
                        this.WriteAttributeString("Label", pl);
                    }
                    // Category points go inside the first category DataElementName, or inside
                    // categoryGroups[0] plus _Collection when none was collected.
                    if (categoryGroupNames.Count > 0)
                    {
                        WriteStartElement(categoryGroupNames[0]);
                    }
                    else
                    {
                        WriteStartElement(categoryGroups[0] + "_Collection");
                    }
                    for (int j = 0; j < chartArea.ChartSeries[sIndex].PointValues.Count; j++)
                    {
                        int k = 0;
                        int h = 1;
                        // The point's X value is split on hyphens like the series label, giving
                        // one Label per category group level.
                        string[] categoryValues = chartArea.ChartSeries[sIndex].PointValues[j].X.ToString().Split('-');

                        object value = chartArea.ChartSeries[sIndex].PointValues[j].Y;

                        foreach (string cg in categoryGroups)
                        {
                            this.WriteStartElement(cg);
                            WriteAttributeString("Label", categoryValues[k]);
                            k++;
                            if (categoryGroupNames.Count > 0 && h < categoryGroupNames.Count)
                            {
                                WriteStartElement(categoryGroupNames[h]);
                                ++h;
                            }
                        }
                        // Each point's value element takes the first remaining series
                        // DataElementName, or Value when the list is empty, and holds Y as an
                        // attribute. A null Y is written as an empty string, so
                        // WriteAttributeString does not drop the attribute.
                        if (seriesDataElementNames.Count > 0)
                        {
                            WriteStartElement(seriesDataElementNames[0]);
                        }
                        else
                        {
                            WriteStartElement("Value");
                        }
                        this.WriteAttributeString("Y", value != null ? value : "");

                        this.WriteEndElement();

                        // Closes one element per category group, then Count - 1 elements for the
                        // category names opened from index 1.
                        foreach (string cg in categoryGroups)
                        {
                            this.WriteEndElement();
                        }
                        if (categoryGroupNames.Count > 0)
                        {
                            for (int m = 0; m < categoryGroupNames.Count - 1; m++)
                            {
                                this.WriteEndElement();
                            }
                        }
                    }
                    // Closes the category wrapper opened before the point loop.
                    this.WriteEndElement();
                    if ((pointValueLabels.Count > 1 && (seriesGroups.Count > 0)) || seriesGroups.Count <= 0)
                    {
                        this.WriteEndElement();
                    }
                    if (seriesDataElementNames != null && seriesDataElementNames.Count > 0)
                    {
                        // Removes the name just used from the front of the list, so the next label
                        // in this area uses the next series DataElementName.
                        seriesDataElementNames.Remove(seriesDataElementNames[0]);
                    }
                    ++l;
                }
                // Closes one element per series group, then Count - 1 elements for the series
                // names opened from index 1.
                foreach (string sg in seriesGroups)
                {
                    this.WriteEndElement();
                }
                if (seriesGroupNames.Count > 0)
                {
                    for (int m = 0; m < seriesGroupNames.Count - 1; m++)
                    {
                        this.WriteEndElement();
                    }
                }
            }
            if (chartModel.ChartGroup.Groups[0].GroupExpressions != null)
            {
                this.WriteEndElement();
            }
        }

        /// <summary>
        /// Placeholder for charts with no data or no configured data points: an empty Category0
        /// element inside Series0.
        /// </summary>
        private void ProcessEmptyChart()
        {
            this.WriteStartElement("Series0");
            this.WriteStartElement("Category0");
            this.WriteEndElement();
            this.WriteEndElement();
        }

        /// <summary>
        /// True when the group is not Dynamic and has children. For a Dynamic group, it is true
        /// only if some child is itself true by the same rule. Example: a Dynamic group whose
        /// children are all childless yields false, so ProcessChartGroups stops at it.
        /// </summary>
        private bool HasChildGroup(ChartGroupInfo chartGroup)
        {
            if (chartGroup.Type != ChartInfoType.Dynamic && chartGroup.Groups != null && chartGroup.Groups.Count > 0)
            {
                return true;
            }
            else if (chartGroup.Groups != null && chartGroup.Groups.Count > 0)
            {
                foreach (ChartGroupInfo child in chartGroup.Groups)
                {
                    if (HasChildGroup(child))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gauges with scales take precedence: indicators are written only when neither the radial
        /// nor the linear gauge list is present.
        /// </summary>
        private void ProcessGaugeModel(GaugeModel gaugeModel)
        {
            GaugePanel panel = (gaugeModel.ReportItem as GaugePanel);
            if ((gaugeModel.GaugePanelProperties.RadialGauges ?? gaugeModel.GaugePanelProperties.LinearGauges) != null)
            {
                this.ProcessGauges(gaugeModel);
            }
            else if (gaugeModel.GaugePanelProperties != null && gaugeModel.GaugePanelProperties.Indicators.Count > 0)
            {
                this.ProcessIndicatorModel(gaugeModel, panel);
            }
        }

        private void ProcessGauges(GaugeModel gaugeModel)
        {
            // Radial gauges are used when present and linear gauges only otherwise, so one panel
            // writes just one of the two lists.
            List<GaugePropertiesExpVal> gauges = gaugeModel.GaugePanelProperties.RadialGauges != null ? gaugeModel.GaugePanelProperties.RadialGauges :
                        gaugeModel.GaugePanelProperties.LinearGauges != null ? gaugeModel.GaugePanelProperties.LinearGauges : null;

            if (gauges != null)
            {
                foreach (GaugePropertiesExpVal radialGauge in gauges)
                {
                    if (radialGauge.GaugeScales != null && radialGauge.GaugeScales.Count > 0)
                    {
                        int GaugeScale_Index = 0;
                        // Each gauge is written as Gauge0, since no gauge index is kept. Scales,
                        // pointers and ranges are numbered from 0 within their parent; for
                        // example, two scales with one pointer each give GaugeScale0 and
                        // GaugeScale1, each holding GaugePointer0.
                        this.WriteStartElement("Gauge0");
                        this.WriteStartElement("GaugeScale_Collection");
                        foreach (GaugeScalePropertiesExpVal RadialGaugeScale in radialGauge.GaugeScales)
                        {
                            this.WriteStartElement("GaugeScale" + GaugeScale_Index);
                            // Bounds, pointer values and range ends are written from their
                            // evaluated Value through ToString.
                            this.WriteAttributeString("MinimumValue", RadialGaugeScale.MinimumValue.Value.ToString());
                            this.WriteAttributeString("MaximumValue", RadialGaugeScale.MaximumValue.Value.ToString());
                            if (RadialGaugeScale.ScalePointer != null && RadialGaugeScale.ScalePointer.Count > 0)
                            {
                                int GaugePointer_Index = 0;
                                this.WriteStartElement("GaugePointer_Collection");
                                foreach (PointerExpVal RadialScalePointer in RadialGaugeScale.ScalePointer)
                                {
                                    this.WriteStartElement("GaugePointer" + GaugePointer_Index);
                                    this.WriteAttributeString("GaugeInputValue", RadialScalePointer.Value.Value.ToString());
                                    this.WriteEndElement();
                                    GaugePointer_Index++;
                                }
                                this.WriteEndElement();
                            }
                            if (RadialGaugeScale.ScaleRange != null && RadialGaugeScale.ScaleRange.Count > 0)
                            {
                                int ScaleRange_Index = 0;
                                this.WriteStartElement("ScaleRange_Collection");
                                foreach (ScaleRangeExpVal RadialScaleRange in RadialGaugeScale.ScaleRange)
                                {
                                    this.WriteStartElement("ScaleRange" + ScaleRange_Index);
                                    this.WriteAttributeString("StartValue", RadialScaleRange.StartValue.Value.ToString());
                                    this.WriteAttributeString("EndValue", RadialScaleRange.EndValue.Value.ToString());
                                    this.WriteEndElement();
                                    ScaleRange_Index++;
                                }
                                this.WriteEndElement();
                            }
                            this.WriteEndElement();
                            GaugeScale_Index++;
                        }
                        this.WriteEndElement();
                        this.WriteEndElement();
                    }
                    else
                    {
                        // A gauge with no scales is still represented, as an empty Gauge0 element.
                        this.WriteStartElement("Gauge0");
                        this.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Writes state indicators. For each evaluated indicator, every state whose inclusive
        /// StartValue to EndValue range contains IndicatorData is compared with the design-time
        /// states of a StateIndicator of the panel. Each design-time state whose bounds equal the
        /// ToString text of the evaluated bounds writes a StateIndicator element. That element is
        /// numbered by the running match count, carries the design-time state's name, and lists the
        /// evaluated states of the indicator at Indicator_Index.
        /// </summary>
        private void ProcessIndicatorModel(GaugeModel gaugeModel, GaugePanel panel)
        {
            int StateIndicator_Index = 0;
            int IndicatorCount = 0;
            int indicatorState_Index;
            string Indicator_Name = "";
            int Indicator_Index = 0;
            foreach (IndicatorsExpVal panelIndicator in gaugeModel.GaugePanelProperties.Indicators)
            {
                // StateIndicator_Index advances once per written StateIndicator element, and
                // Indicator_Index once per state whose range contains the data value. Neither
                // advances once per pass of this loop.
                StateIndicator targetIndicator = panel.StateIndicators[StateIndicator_Index];
                for (int i = 0; i < panelIndicator.IndicatorState.Count; i++)
                {
                    // Both bounds are inclusive: with states 0 to 50 and 50 to 100 and a data
                    // value of 50, both states match.
                    if (panelIndicator.IndicatorState[i].StartValue.Value <= panelIndicator.IndicatorData.Value && panelIndicator.IndicatorData.Value <= panelIndicator.IndicatorState[i].EndValue.Value)
                        if (panelIndicator.IndicatorState[i] != null)
                        {
                            int j = i;
                            for (int k = 0; k < targetIndicator.IndicatorStates.Count; k++)
                            {
                                // Example: an evaluated state from 0 to 50 matches a design-time
                                // state whose StartValue is the text 0 and whose EndValue is the
                                // text 50.
                                if (panelIndicator.IndicatorState[j].StartValue.Value.ToString() == targetIndicator.IndicatorStates[k].StartValue.Value)
                                {
                                    if (panelIndicator.IndicatorState[j].EndValue.Value.ToString() == targetIndicator.IndicatorStates[k].EndValue.Value)
                                    {
                                        this.WriteStartElement("StateIndicator" + IndicatorCount);
                                        Indicator_Name = $"{targetIndicator.IndicatorStates[k].Name}" ?? "";
                                        this.WriteAttributeString("StateName", Indicator_Name);
                                        this.WriteStartElement("IndicatorState_Collection");
                                        indicatorState_Index = 0;
                                        // Lists every evaluated state of the indicator at
                                        // Indicator_Index, not just the matching one. For example,
                                        // data 30 with states 0 to 50 and 50 to 100 writes
                                        // IndicatorState0 with 0 and 50, and IndicatorState1 with
                                        // 50 and 100.
                                        foreach (IndicatorStateExpVal indicatorsExpVal in gaugeModel.GaugePanelProperties.Indicators[Indicator_Index].IndicatorState)
                                        {
                                            this.WriteStartElement("IndicatorState" + indicatorState_Index);
                                            this.WriteAttributeString("StartValue", indicatorsExpVal.StartValue.Value.ToString());
                                            this.WriteAttributeString("EndValue", indicatorsExpVal.EndValue.Value.ToString());
                                            this.WriteEndElement();
                                            indicatorState_Index++;
                                        }
                                        this.WriteEndElement();
                                        this.WriteEndElement();
                                        IndicatorCount++;
                                        StateIndicator_Index++;
                                    }
                                }
                            }
                            Indicator_Index++;
                        }

                }
            }
        }

        private void ProcessMapModel(MapModel mapModel)
        {

        }
    }
}
