/*
 * Exports an evaluated report as XML. A constructor takes the report definition as a path or
 * stream, with optional data sources. Save evaluates the report model, opens an XmlWriter over the
 * target, and walks the body's item models into nested elements and attributes. The walk recurses
 * from ProcessReportItemModels through ItemProcessModel into the textbox, tablix row/column-group
 * and chart handlers. All of them write through guarded wrappers that reach the shared xmlWriter
 * field, which holds a writer only while Save runs. Each element is filled in two passes, a false
 * flag writing attributes and a true flag writing child elements, because XmlWriter accepts
 * attributes only before an element's content; the file ends with plain property holders for Excel
 * cell, layout and section models.
 */
using System;
using System.Linq;
using System.IO;
using System.Web;
using System.Collections.Generic;
using System.Xml;

using BoldReports.RDL.DOM;
using BoldReports.RDL.Data;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Internal;
using BoldReports.RDL;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Exporting;
using BoldReports.RDL.Internal;
using BoldReports.Writer;
using System.Runtime.Caching;

namespace BoldReports.Writer
{
    /// <summary>
    /// This class is used to create a new XML file having the contents of a specified Report.
    /// </summary>

    public class XmlReportWriter : ReportWriter
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="BoldReports.Writer.XmlReportWriter" /> class.
        /// </summary>
        public XmlReportWriter()
        {
            // Starting from an empty collection keeps DataSources non-null for every constructor
            // and lets UpdateReportModel treat a count of zero as "no supplied sources".
            DataSources = new Web.ReportDataSourceCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoldReports.Writer.XmlReportWriter" /> class with the specified Report file (.rdl or .rdlc).
        /// </summary>
        /// <param name="rdlFileName">The file name to be loaded.</param>
        public XmlReportWriter(string rdlFileName)
            : this()
        {
            // Only the path is stored here; a null or empty name is rejected before it reaches
            // ReportPath, and no loading happens in this constructor.
            if (string.IsNullOrEmpty(rdlFileName))
            {
                throw new ArgumentException("Filename should be null or empty");
            }
            ReportPath = rdlFileName;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="BoldReports.Writer.XmlReportWriter"/> class with the specified Report Stream (.rdl or .rdlc).
        /// </summary>
        /// <param name="rdlStream">The stream to be Loaded.</param>
        public XmlReportWriter(Stream rdlStream)
            : this()
        {
            // Reading Length needs a seekable stream, and a zero-length stream is rejected because
            // it cannot hold a report definition.
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }
            // The position is rewound because a stream that was just written sits at its end;
            // LoadReport then reads from the first byte.
            rdlStream.Position = 0;
            // Unlike the path constructors, which only record ReportPath, the stream constructors
            // load the report at once.
            LoadReport(rdlStream);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoldReports.Writer.XmlReportWriter" /> class with the specified Report file (.rdl or .rdlc) and ReportDataSource Collections.
        /// </summary>
        /// <param name="rdlFileName">The file name to be loaded.</param>
        /// <param name="reportDataSources">The DataSource to be used to evaluate the Report.</param>
        public XmlReportWriter(string rdlFileName, Web.ReportDataSourceCollection reportDataSources)
            : this()
        {
            // Both arguments are checked before any assignment; replacing the default empty
            // collection means UpdateReportModel takes its RDLC branch whenever reportDataSources
            // holds at least one source.
            if (string.IsNullOrEmpty(rdlFileName))
            {
                throw new ArgumentException("Filename should be null or empty");
            }
            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }
            ReportPath = rdlFileName;
            DataSources = reportDataSources;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoldReports.Writer.XmlReportWriter" /> class with the specified Report Stream (.rdl or .rdlc) and ReportDataSource Collections.
        /// </summary>
        /// <param name="rdlStream">The stream to be Loaded.</param>
        /// <param name="reportDataSources">The DataSource to be used to evaluate the Report.</param>
        public XmlReportWriter(Stream rdlStream, Web.ReportDataSourceCollection reportDataSources)
            : this()
        {
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }
            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }
            // The report is loaded before DataSources is replaced; the sources reach the model
            // only later, in UpdateReportModel during Save.
            rdlStream.Position = 0;
            LoadReport(rdlStream);
            DataSources = reportDataSources;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the report as output based on the parameter passed.
        /// </summary>
        /// <param name="fileName">XML file name to be saved.</param>
        /// <param name="response">Represents the Http response.</param>
        public void Save(string fileName, HttpResponse response)
        {
            // Without a loaded report this throws before any header is touched, so the response is
            // left as it was.
            if (ReportModel.HasReport)
            {

                if (ReportModel.HasReport)
                {
                    // Buffered output is discarded and buffering kept on, so the headers below can
                    // still be set and the XML is sent as one body at Flush.
                    response.ClearContent();

                    // An Expires of 0 marks the response as already expired, so clients do not
                    // reuse a cached copy.
                    response.Expires = 0;
                    response.Buffer = true;

                    // The attachment disposition makes browsers offer the XML as a download named
                    // fileName rather than show it inline.
                    response.AddHeader("content-disposition",
                        "attachment; filename=" + fileName);

                    response.AddHeader("Content-Type", "text/xml");
                    // Output is cleared again right before writing, so only the XML body reaches
                    // the client.
                    response.Clear();
                    // The stream overload does the real work here too, including evaluation and
                    // the progress events.
                    Save(response.OutputStream);
                    response.Flush();
                    // End finishes the request after the flushed XML; in ASP.NET it aborts the
                    // request thread, so caller code after this Save does not run normally.
                    response.End();
                }
                else
                {
                    throw new Exception("Load the Report for PDF Writer");
                }
            }
            else
            {
                throw new Exception("Load the Report for PDF Writer");
            }
        }

        /// <summary>
        /// Saves the report output as stream.
        /// </summary>
        /// <param name="xmlStream">xml stream.</param>
        public void Save(Stream xmlStream)
        {
            // Started and Changed are both raised before any work; Completed is raised only when
            // writing succeeds, because a failure is logged and rethrown first.
            RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs()
            {
                Format = "XML"
            });
            RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs()
            {
                Format = "XML"
            });
            // Evaluation must finish before writing, since the walk below reads evaluated values
            // such as paragraph runs and tablix group layout.
            UpdateReportModel();
            // XmlWriter.Create with default settings leaves the target stream open when the writer
            // is disposed, so the caller keeps ownership of xmlStream.
            using (XmlWriter _XmlWriter = XmlWriter.Create(xmlStream))
            {
                try
                {
                    // Publishing the writer in the field is what switches the Write wrappers on;
                    // while the field is null they do nothing.
                    this.xmlWriter = _XmlWriter;

                    // A null container marks the body, so the walk opens the root "Report" element
                    // and takes only items whose ContainerModel is null.
                    ProcessReportItemModels(ReportModel.BodyReportItemModels, null, true);
                    this.xmlWriter = null;
                    // Flush pushes the buffered XML into xmlStream before the using block disposes
                    // the writer.
                    _XmlWriter.Flush();
                }
                catch (Exception exception)
                {
                    // The failure is logged with its code, and the bare throw keeps the original
                    // stack trace for the caller.
                    RDL.Internal.ReportUtil.LogUnknownException(ReportModel.CommonProperties, "RE0580", "XML Export", exception, "Save", "XmlReportWriter");
                    throw;
                }
            }
            RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs()
            {
                Format = "XML"
            });
        }

        /// <summary>
        /// Each wrapper checks the xmlWriter field, so a call made outside Save is skipped instead
        /// of failing on a null writer.
        /// </summary>
        private void WriteStartElement(string localName)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteStartElement(localName);
            }
        }

        private void WriteStartElement(string localName, string ns)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteStartElement(localName, ns);
            }
        }

        private void WriteElementString(string localName, object value)
        {
            if (this.xmlWriter != null)
            {
                // A null value is passed on as a null string, which XmlWriter writes as an empty
                // element; any other value goes through ToString under the current culture, so a
                // double 12.5 becomes "12.5" or "12,5".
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

        private void WriteAttributeString(string localName, object value)
        {
            // A null value writes no attribute at all, unlike WriteElementString, so a textbox
            // whose value is null leaves nothing in the attribute pass.
            if (this.xmlWriter != null && value != null)
            {
                // Spaces are replaced because XML names cannot contain them: "Sales Total" is
                // written as "Sales_Total", while other characters reach XmlWriter unchanged.
                localName = localName.Replace(" ", "_");
                this.xmlWriter.WriteAttributeString(localName, value.ToString());
            }
        }

        /// <summary>
        /// This overload and the prefixed one below pass names and values through unchanged, with
        /// none of the null or space handling above.
        /// </summary>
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

        /// <summary>
        /// WriteValue adds the string as text content of the element currently open.
        /// </summary>
        private void WriteValue(string value)
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteValue(value);
            }
        }

        /// <summary>
        /// Closes the innermost open element; every call must pair with an earlier
        /// WriteStartElement in the same walk, or all later nesting shifts by one level.
        /// </summary>
        private void WriteEndElement()
        {
            if (this.xmlWriter != null)
            {
                this.xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Saves the report output as file.
        /// </summary>
        /// <param name="xmlFileName">xml file name.</param>
        public void Save(string xmlFileName)
        {
            // FileMode.Create overwrites an existing file, and the using block closes it after the
            // stream overload returns or throws.
            using (FileStream xmlFile = new FileStream(xmlFileName, FileMode.Create))
            {
                Save(xmlFile);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the report model.
        /// </summary>
        private void UpdateReportModel()
        {
            // A model already marked as evaluated only has its render format refreshed; any other
            // model is first initialized and then fully evaluated.
            if (!ReportModel.IsEvaluatedReport)
            {
                if (DataSources.Count == 0)
                {
                    ReportModel.InitilizeReport();
                }
                else
                {
                    // With supplied sources, the model is marked as RDLC and given the collection
                    // before InitilizeReport runs; with none, InitilizeReport runs without these
                    // assignments.
                    ReportModel.IsRDLC = true;
                    ReportModel.DataSources = DataSources;
                    ReportModel.InitilizeReport();
                }
                ReportModel.Evaluate();
            }
            else
            {
                ReportModel.EvaluateRenderFormat();
            }
        }

        /// <summary>
        /// Processes the report item models.
        /// </summary>
        private void ProcessReportItemModels(List<IReportItemModeler> modeles, IReportItemModeler container, bool isElementWriteCall)
        {
            // These flags decide whether this container opens its own element. The body and
            // subreports always do, and rectangles only when their DataElementOutput is Output.
            // Any other container, such as an Auto rectangle, merges its children into the element
            // already open.
            bool isBodyItem = false, isRectangle = false, IsSubReport = false;
            // "Report" is the default name, kept for the body and for subreports; only an Output
            // rectangle takes its own element name.
            string rectangleElementName = "Report";

            if (container == null)
            {
                isBodyItem = true;
            }
            else
            {
                // A NoOutput container drops its whole subtree, children included.
                if (container.ReportItem.DataElementOutput == RDL.DOM.DataElementOutputs.NoOutput)
                {
                    return;
                }

                if (container.ModelType == ModelType.SubReportModel)
                {
                    IsSubReport = true;
                }

                if (container.ModelType == ModelType.RectangleModel && container.ReportItem.DataElementOutput == RDL.DOM.DataElementOutputs.Output)
                {
                    isRectangle = true;
                    rectangleElementName = container.GetElementName();
                }
            }
            // Opening an element resets the flag to false, so the first loop writes only
            // attributes of the new element; the second loop over the same children writes child
            // elements, since XmlWriter rejects attributes once content has started.
            if (isBodyItem || isRectangle || IsSubReport)
            {
                WriteStartElement(rectangleElementName);
                isElementWriteCall = false;

                // The subreport's ReportName becomes the Name attribute of its inner "Report"
                // element, written first so it comes before all child content.
                if (IsSubReport)
                {
                    RDL.DOM.SubReport subReport = container.ReportItem as RDL.DOM.SubReport;
                    WriteAttributeString("Name", subReport.ReportName);
                }
            }

            // Only direct children of this container are taken. For a merging container this
            // single loop uses the caller's flag, so its children land in whichever pass the
            // caller is running.
            foreach (IReportItemModeler item in modeles.Where(item => item.ContainerModel == container))
            {
                ItemProcessModel(item, isElementWriteCall);
            }

            if (isBodyItem || isRectangle || IsSubReport)
            {
                // In the element pass every child is visited again with the flag true, now writing
                // tablixes, charts, subreports, Output rectangles and element-style textboxes.
                foreach (IReportItemModeler item in modeles.Where(item => item.ContainerModel == container))
                {
                    ItemProcessModel(item, true);
                }

                // Closes the element opened above; for the body this is the document's root
                // element.
                WriteEndElement();
            }
        }

        /// <summary>
        /// item model for each item in report.
        /// </summary>
        /// <param name="item"></param>
        private void ItemProcessModel(IReportItemModeler item, bool isElementWriteCall)
        {
            // NoOutput items produce nothing in either pass.
            if (item.ReportItem.DataElementOutput == RDL.DOM.DataElementOutputs.NoOutput)
            {
                return;
            }
            else if (item.ModelType == ModelType.SubReportModel || item.ModelType == ModelType.TablixModel
                || item.ModelType == ModelType.SubReportModel || item.ModelType == ModelType.GaugeModel || item.ModelType == ModelType.ChartModel)
            {
                // These model types only ever become child elements, so the attribute pass skips
                // them and leaves them for the element pass.
                if (!isElementWriteCall)
                {
                    return;
                }
            }
            else if (item.ModelType == ModelType.RectangleModel && item.ReportItem.DataElementOutput == RDL.DOM.DataElementOutputs.Output && !isElementWriteCall)
            {
                // An Output rectangle opens its own element, which must not start while the parent
                // is still receiving attributes.
                return;
            }
            // Dispatch by model type; a type without a branch here writes nothing.
            if (item.ModelType == ModelType.TablixModel)
            {
                ProcessTablixModel(item as TablixModel);
            }
            else if (item.ModelType == ModelType.TextBoxModel)
            {
                ProcessTextBoxModel(item as TextboxModel, isElementWriteCall);
            }
            else if (item.ModelType == ModelType.RectangleModel)
            {
                // A rectangle recurses with the current flag. An Output one opens its own element
                // and runs both passes, while an Auto one adds its children to the current element
                // in the current pass.
                ProcessReportItemModels(item.ReportItemModelers, item, isElementWriteCall);
            }
            else if (item.ModelType == ModelType.SubReportModel)
            {
                // A subreport gets an outer element named by GetElementName, and the recursive
                // call opens a nested "Report" element carrying the Name attribute inside it.
                WriteStartElement(item.GetElementName());
                ProcessReportItemModels(item.ReportItemModelers, item, isElementWriteCall);
                WriteEndElement();
            }
            else if (item.ModelType == ModelType.ChartModel)
            {
                // A chart is written as an element named by GetElementName, opened and closed
                // around ProcessChartModel.
                WriteStartElement(item.GetElementName());
                ProcessChartModel(item as ChartModel);
                WriteEndElement();
            }
        }

        /// <summary>
        /// Processes the text box model.
        /// </summary>
        private void ProcessTextBoxModel(TextboxModel textbox, bool isElementWriteCall)
        {
            bool dataElementVisible = false;

            // An Auto textbox is written only when hasExpression is set; textboxes with Output are
            // always written.
            if (textbox.ReportItem.DataElementOutput == RDL.DOM.DataElementOutputs.Auto && !textbox.hasExpression)
            {
                return;
            }

            TextBox currentTextbox = textbox.ReportItem as TextBox;
            // Element style turns the textbox into a child element; any other style turns it into
            // an attribute of the enclosing element.
            if (currentTextbox.DataElementStyle == RDL.DOM.DataElementStyle.Element)
            {
                dataElementVisible = true;
            }

            // Each textbox is written in exactly one pass: element style with the flag true,
            // attribute style with the flag false.
            if (dataElementVisible && !isElementWriteCall)
            {
                return;
            }

            string tbName;

            tbName = textbox.GetElementName();

            // For example, a textbox whose element name is "Amount" and whose value is 12 yields
            // Amount="12" in the attribute pass, or <Amount>12</Amount> in the element pass with
            // element style; an attribute-style textbox reaching the element pass matches neither
            // branch.
            if (!dataElementVisible && !isElementWriteCall)
            {
                WriteAttributeString(tbName, GetTextBoxValue(textbox));
            }
            else if (dataElementVisible && isElementWriteCall)
            {
                WriteElementString(tbName, GetTextBoxValue(textbox));
            }
        }

        private object GetTextBoxValue(TextboxModel textbox)
        {
            string textboxValue = string.Empty;

            // A hidden textbox whose paragraph values were never built has them evaluated here, so
            // hidden items still export their data.
            if (textbox.Hidden && textbox.ParaExpval == null)
            {
                textbox.EvaluateParagraph(false);
            }

            if (textbox.ParaExpval != null && textbox.ParaExpval.Count > 0)
            {
                // A visible textbox with HideDuplicate exports an empty value; a hidden one skips
                // this check and keeps its text.
                if (!textbox.Hidden && textbox.TextBoxProperties.HideDuplicate)
                {
                    return textboxValue;
                }

                foreach (ParagraphExpval paraExpval in textbox.ParaExpval)
                {
                    if (paraExpval.Runs != null && paraExpval.Runs.Count > 0)
                    {

                        // One paragraph holding one run returns RunText as it is, without
                        // ToString, so a typed value reaches the writer and is converted there.
                        if (paraExpval.Runs.Count == 1 && textbox.ParaExpval.Count == 1)
                        {
                            return paraExpval.Runs[0].RunText;
                        }
                        else
                        {
                            // Otherwise every run of every paragraph is joined with no separator,
                            // and null runs add nothing: paragraphs ["A","B"] and ["C"] give
                            // "ABC".
                            foreach (TextRunExpval runExpval in paraExpval.Runs)
                            {
                                textboxValue += (runExpval.RunText != null ? runExpval.RunText.ToString() : runExpval.RunText);
                            }
                        }
                    }
                }
            }
            // With no evaluated paragraphs the result is an empty string, which still writes an
            // empty attribute or element.
            return textboxValue;
        }

        /// <summary>
        /// Processes the tablix model.
        /// </summary>
        /// <param name="tablixModel">Tablix model.</param>
        private void ProcessTablixModel(TablixModel tablixModel)
        {
            // A tablix with data is written only as its row-group collections, with no element of
            // its own; an empty one becomes a single empty element named by GetElementName.
            if (!tablixModel.IsEmptyDataSource)
            {
                ProcessTablixRowGroups(tablixModel, tablixModel.RowCollection, null, true);
            }
            else
            {
                WriteStartElement(tablixModel.GetElementName());
                WriteEndElement();
            }
        }

        /// <summary>
        /// Processes the tablix row groups.
        /// </summary>
        /// <param name="tablixModel">Tablix model.</param>
        /// <param name="rowGroups">Row groups.</param>
        private void ProcessTablixRowGroups(TablixModel tablixModel, List<TablixGroupInfo> rowGroups, TablixGroupInfo parentGroup, bool isElementWriteCall)
        {
            // td holds the Name of the group whose "_Collection" wrapper is open at this level. It
            // stays empty until a wrapper opens, and the wrapper closes when a different group
            // starts or the loop ends.
            string td = string.Empty;
            // Toggle groups are skipped, and groups without Info or with NoOutput write nothing.
            foreach (TablixGroupInfo rowGroup in rowGroups.Where(group => group.IsToggle == false))
            {
                if (rowGroup.Info != null && rowGroup.Info.DataElementOutput != DataElementOutputs.NoOutput)
                {
                    bool isCollection = false;
                    // A real group needs its own element, so in the attribute pass the whole level
                    // returns at the first one; because the flag is fixed for the call, td was
                    // never set and no wrapper is left open.
                    if (rowGroup.Info.Type != GroupType.None && !isElementWriteCall)
                    {
                        return;
                    }

                    if (rowGroup.Info.Type != GroupType.None)
                    {
                        string groupElementName = rowGroup.Info.DataElementName;
                        isCollection = true;
                        // Consecutive instances of one group share one wrapper. Instances of group
                        // A, A, then B give A_Collection holding two A elements, closed before
                        // B_Collection opens, each named from DataElementName. A root group gets
                        // no wrapper.
                        if (!rowGroup.Info.IsRoot && td != rowGroup.Info.Name)
                        {
                            if (!string.IsNullOrEmpty(td))
                            {
                                WriteEndElement();
                            }
                            WriteStartElement(groupElementName + "_Collection");
                            td = rowGroup.Info.Name;
                        }
                        // Each group instance gets its own element, which is closed after both
                        // passes below.
                        WriteStartElement(groupElementName);
                    }

                    if (rowGroup.HeaderInfo != null && rowGroup.HeaderInfo.ItemModel != null)
                    {
                        // The header is evaluated at (StartIndex, HeaderLevel - 1) just before use
                        // and disposed right after, so level 1 maps to index 0 and the element
                        // pass must evaluate it again.
                        rowGroup.HeaderInfo.Evaluate(tablixModel, rowGroup.StartIndex, rowGroup.HeaderLevel - 1);
                        IReportItemModeler rowHeader = rowGroup.HeaderInfo.ItemModel;
                        // Inside a group element this first visit writes attributes only; for an
                        // entry of type None it passes the caller's flag on, so its content merges
                        // into the enclosing element.
                        ItemProcessModel(rowHeader, isCollection ? false : isElementWriteCall);
                        rowGroup.HeaderInfo.DisposeEvalObjects();
                    }

                    // Nested row groups recurse; a leaf row group hands over to the column groups,
                    // which write the cells of its row.
                    if (rowGroup.Groups.Count > 0)
                    {
                        ProcessTablixRowGroups(tablixModel, rowGroup.Groups, rowGroup, isCollection ? false : isElementWriteCall);
                    }
                    else
                    {
                        ProcessTablixColumnGroups(tablixModel, rowGroup, tablixModel.ColumnCollection, null, isCollection ? false : isElementWriteCall);
                    }

                    // Element pass for this group instance: the header and children are visited
                    // again with the flag true to write child elements, and then the instance
                    // element is closed.
                    if (isCollection)
                    {
                        if (rowGroup.HeaderInfo != null && rowGroup.HeaderInfo.ItemModel != null)
                        {
                            rowGroup.HeaderInfo.Evaluate(tablixModel, rowGroup.StartIndex, rowGroup.HeaderLevel - 1);
                            IReportItemModeler rowHeader = rowGroup.HeaderInfo.ItemModel;
                            ItemProcessModel(rowHeader, true);
                            rowGroup.HeaderInfo.DisposeEvalObjects();
                        }

                        if (rowGroup.Groups.Count > 0)
                        {
                            ProcessTablixRowGroups(tablixModel, rowGroup.Groups, rowGroup, true);
                        }
                        else
                        {
                            ProcessTablixColumnGroups(tablixModel, rowGroup, tablixModel.ColumnCollection, null, true);
                        }

                        WriteEndElement();
                    }
                }
            }

            // Closes the last "_Collection" wrapper left open at this level.
            if (!string.IsNullOrEmpty(td))
            {
                WriteEndElement();
            }
        }

        /// <summary>
        /// Processes the tablix column groups.
        /// </summary>
        /// <param name="tablixModel">Tablix model.</param>
        /// <param name="columnGroups">Column groups.</param>
        private void ProcessTablixColumnGroups(TablixModel tablixModel, TablixGroupInfo rowInfo, List<TablixGroupInfo> columnGroups, TablixGroupInfo parentGroup, bool isElementWriteCall)
        {
            // Mirrors the row-group walk with the same wrapper, pass and early-return rules; td
            // here tracks wrappers among column groups only.
            string td = string.Empty;
            foreach (TablixGroupInfo columnGroup in columnGroups.Where(group => group.IsToggle == false))
            {
                if (columnGroup.Info != null && columnGroup.Info.DataElementOutput != DataElementOutputs.NoOutput)
                {
                    bool isCollection = false;
                    if (columnGroup.Info.Type != GroupType.None && !isElementWriteCall)
                    {
                        return;
                    }
                    if (columnGroup.Info.Type != GroupType.None)
                    {
                        string groupElementName = columnGroup.Info.DataElementName;
                        isCollection = true;
                        if (!columnGroup.Info.IsRoot && td != columnGroup.Info.Name)
                        {
                            if (!string.IsNullOrEmpty(td))
                            {
                                WriteEndElement();
                            }
                            WriteStartElement(groupElementName + "_Collection");
                            td = columnGroup.Info.Name;
                        }
                        WriteStartElement(groupElementName);
                    }
                    if (columnGroup.HeaderInfo != null && columnGroup.HeaderInfo.ItemModel != null)
                    {
                        // Column headers swap the coordinates compared with row headers:
                        // HeaderLevel - 1 comes first and StartIndex second.
                        columnGroup.HeaderInfo.Evaluate(tablixModel, columnGroup.HeaderLevel - 1, columnGroup.StartIndex);
                        IReportItemModeler colHeader = columnGroup.HeaderInfo.ItemModel;
                        ItemProcessModel(colHeader, isCollection ? false : isElementWriteCall);
                        columnGroup.HeaderInfo.DisposeEvalObjects();
                    }

                    if (columnGroup.Groups.Count > 0)
                    {
                        ProcessTablixColumnGroups(tablixModel, rowInfo, columnGroup.Groups, columnGroup, isCollection ? false : isElementWriteCall);
                    }
                    else
                    {
                        // A leaf column group covers CellInfo indexes StartIndex to StartIndex +
                        // Count - 1 in the leaf row group's row: StartIndex 2 and Count 3 read
                        // CellInfo[2], [3] and [4] of Data[rowInfo.StartIndex].
                        for (int i = columnGroup.StartIndex; i < columnGroup.StartIndex + columnGroup.Count; i++)
                        {
                            TablixCellInfo cellinfo = tablixModel.Data[rowInfo.StartIndex].CellInfo[i];
                            // Null cells are skipped; each present cell is evaluated for its
                            // position, written and disposed in turn, so only one cell's
                            // evaluation objects are held at a time.
                            if (cellinfo != null)
                            {
                                cellinfo.Evaluate(tablixModel, rowInfo.StartIndex, i);
                                IReportItemModeler rowItem = cellinfo.ItemModel;
                                ItemProcessModel(rowItem, isCollection ? false : isElementWriteCall);
                                cellinfo.DisposeEvalObjects();
                            }
                        }
                    }

                    // The element pass repeats the header and cells with the flag true, evaluating
                    // each again because the first visit disposed them.
                    if (isCollection)
                    {
                        if (columnGroup.HeaderInfo != null && columnGroup.HeaderInfo.ItemModel != null)
                        {
                            columnGroup.HeaderInfo.Evaluate(tablixModel, columnGroup.HeaderLevel - 1, columnGroup.StartIndex);
                            IReportItemModeler colHeader = columnGroup.HeaderInfo.ItemModel;
                            ItemProcessModel(colHeader, true);
                            columnGroup.HeaderInfo.DisposeEvalObjects();
                        }

                        if (columnGroup.Groups.Count > 0)
                        {
                            ProcessTablixColumnGroups(tablixModel, rowInfo, columnGroup.Groups, columnGroup, true);
                        }
                        else
                        {
                            for (int i = columnGroup.StartIndex; i < columnGroup.StartIndex + columnGroup.Count; i++)
                            {
                                TablixCellInfo cellinfo = tablixModel.Data[rowInfo.StartIndex].CellInfo[i];
                                if (cellinfo != null)
                                {
                                    cellinfo.Evaluate(tablixModel, rowInfo.StartIndex, i);
                                    IReportItemModeler rowItem = cellinfo.ItemModel;
                                    ItemProcessModel(rowItem, true);
                                    cellinfo.DisposeEvalObjects();
                                }
                            }
                        }

                        WriteEndElement();
                    }
                }
            }
            // Closes the last column "_Collection" wrapper left open at this level.
            if (!string.IsNullOrEmpty(td))
            {
                WriteEndElement();
            }
        }

        /// <summary>
        /// Processes the chart model.
        /// </summary>
        /// <param name="chartModel">Chart model.</param>
        private void ProcessChartModel(ChartModel chartModel)
        {
        }

        #endregion
        #region Private Variables

        /// <summary>
        /// The XML writer
        /// </summary>
        private XmlWriter xmlWriter;

        #endregion
    }
    #region Excel Models

    /// <summary>
    /// Stores position and size values as doubles, toggle flags and spans, and the tablix cell,
    /// group-evaluation and item objects for one cell; all members are auto-properties with no
    /// logic.
    /// </summary>
    internal class ExcelReportItemCellModel
    {
        /// <summary>
        /// Gets or sets Top
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// Gets or sets Left
        /// </summary>
        public double Left { get; set; }
        
        /// <summary>
        /// Gets or sets Height
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets Width
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets TotalWidth
        /// </summary>
        public double TotalWidth { get; set; }

        /// <summary>
        /// Gets or sets TotalHeight
        /// </summary>
        public double TotalHeight { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsHeaderItem
        /// </summary>
        public bool IsHeaderItem { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsToggleCell
        /// </summary>
        public bool IsToggle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether InitialToggle
        /// </summary>
        public bool InitialToggle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsRowToggle
        /// </summary>
        public bool IsRowToggle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ToggleRowHight
        /// </summary>
        public double ToggleRowHight { get; set; }

        /// <summary>
        /// Gets or sets ToggleRowSpan
        /// </summary>
        public int ToggleRowSpan { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsTablixCell
        /// </summary>
        public bool IsTablixCell { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ItemName
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// Gets or sets CellInfo
        /// </summary>
        public TablixCellInfo CellInfo { get; set; }

        /// <summary>
        /// Gets or sets GroupEvaulatedValueInfo
        /// </summary>
        public GroupEvaulatedValueInfo GroupEvaulatedValueInfo { get; set; }

        /// <summary>
        /// Gets or sets ItemEvaluatedValueInfo
        /// </summary>
        public object ItemEvaluatedValueInfo { get; set; }

        /// <summary>
        /// Gets or sets ReportItemModel
        /// </summary>
        public IReportItemModeler ReportItemModel { get; set; }

        /// <summary>
        /// Gets or sets EvalRowIndex
        /// </summary>
        public int EvalRowIndex { get; set; }

        /// <summary>
        /// Gets or sets EvalColumnIndex
        /// </summary>
        public int EvalColumnIndex { get; set; }
    }

    /// <summary>
    /// Stores row and column indexes, spans, nullable Bottom and Right values where null means
    /// unset, toggle flags, and a link to an ExcelReportItemCellModel; all members are plain
    /// auto-properties.
    /// </summary>
    internal class ExcelReportItemCellValue
    {
        /// <summary>
        /// Gets or sets RowIndex
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Gets or sets LastRowIndex
        /// </summary>
        public int LastRowIndex { get; set; }

        /// <summary>
        /// Gets or sets ToggleSpanCount
        /// </summary>
        public int ToggleSpanCount { get; set; }

        /// <summary>
        /// Gets or sets ColumnIndex
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Gets or sets RowSpan
        /// </summary>
        public int RowSpan { get; set; }

        /// <summary>
        /// Gets or sets ColumnSpan
        /// </summary>
        public int ColumnSpan { get; set; }

        /// <summary>
        /// Gets or sets Bottom
        /// </summary>
        public double? Bottom { get; set; }

        /// <summary>
        /// Gets or sets Right
        /// </summary>
        public double? Right { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsToggleCell
        /// </summary>
        public bool IsToggle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsModelToggle
        /// </summary>
        public bool IsModelToggle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether InitialToggle
        /// </summary>
        public bool InitialToggle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsRowToggle
        /// </summary>
        public bool IsRowToggle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ItemName
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// Gets or sets ExcelReportItemCellModel
        /// </summary>
        public ExcelReportItemCellModel ReportItemCellModel { get; set; }
    }

    /// <summary>
    /// Layout cell data: geometry as doubles, indexes and spans as ints, and references to a tablix
    /// cell, a parent tablix model, a model type and an item model; each member keeps its default
    /// value until set.
    /// </summary>
    internal class ExcelLayoutCellModel
    {
        public double Top { get; set; }
        public double Left { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double ActualTop { get; set; }
        public bool IsContainerModel { get; set; }
        public bool IsHeaderItem { get; set; }
        public double TotalWidth { get; set; }
        public double TotalHeight { get; set; }
        public int ModelRowCount { get; set; }
        public bool IsContainerStyleModel { get; set; }
		public bool IsTablixCell { get; set; }
        public int RowIndex { get; set; }
        public int TotalRows { get; set; }
        public int TotalColumns { get; set; }
        public int ColumnIndex { get; set; }
        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }
        public int EvalRowIndex { get; set; }
        public int EvalColumnIndex { get; set; }
        public TablixCellInfo CellInfo { get; set; }
        public TablixModel ParentModel { get; set; }
        public ModelType ModelType { get; set; }
        public IReportItemModeler ReportItemModel { get; set; }
    }

    /// <summary>
    /// Represents Section layout page model content.
    /// </summary>
    internal class ExcelSectionItemModel
    {
        /// <summary>
        /// ItemModels starts as an empty list, so items can be added to it right away.
        /// </summary>
        internal List<ExcelLayoutCellModel> ItemModels = new List<ExcelLayoutCellModel>();
        internal bool IsChildModel { get; set; }
        internal bool KeepTogether { get; set; }
        internal bool HasMultiColumn { get; set; }
        internal double SectionHeight { get; set; }
        internal double SectionWidth { get; set; }
        internal bool IsHeader { get; set; }
        internal IReportItemModeler ContainerModel { get; set; }
        /// <summary>
        /// InnerSectionModels has no initializer and stays null until assigned, so readers must
        /// check it before iterating.
        /// </summary>
        internal List<ExcelSectionItemModel> InnerSectionModels { get; set; }
    }
    #endregion
}
