/*
 * Turns an evaluated report model into delimiter-separated text and writes it to a stream. Save
 * can hand the whole job to an Excel writer in CSV mode when one of two static switches is set.
 * Otherwise it evaluates the model, walks the body items and gathers text fragments in
 * resultStringLines, then writes them to the stream in one pass. Loose text boxes become a line of
 * item names followed by a line of values. Each outermost tablix is walked twice: first to
 * register its data-bearing cells as columns, then to evaluate the cells and emit a row at each
 * leaf. Charts and gauges either write their own name and value blocks or return them to be folded
 * into tablix rows. The fields that hold this state are created per Save or per outermost tablix,
 * so the methods depend on Save's call order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;
using System.Threading;
using BoldReports;
using BoldReports.Windows;
using BoldReports.RDL;
using BoldReports.RDL.Internal;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Data;
using BoldReports.RDL.ItemModel;
using System.Collections;
using BoldReports.RDL.Resources;
using System.Security;
using Syncfusion.Windows;
using System.Windows;
using System.Windows.Threading;
using Syncfusion.UI.Xaml.Grid;

namespace BoldReports.Writer
{
    /// <summary>
    /// Represents the CSV rendering extension.
    /// </summary>
    /// 
    public class CsvReportWriter : ReportWriter
    {
        #region Fields

        /// <summary>
        /// Default output encoding. Only the in-process rendering path replaces it with
        /// CsvOptions.Encoding; the two delegating paths never copy the encoding into this field.
        /// </summary>
        Encoding encoding = System.Text.Encoding.UTF8;
        /// <summary>
        /// Ordered output buffer. Each entry is either a piece of text or a record delimiter, and
        /// Save writes the entries back to back with no separator added. Save creates the buffer
        /// and drops it after writing. ProcessChartModel also creates it if it is missing.
        /// </summary>
        internal List<string> resultStringLines;
        internal Dictionary<string, object> fieldValues;
        /// <summary>
        /// Default field delimiter, used when CsvOptions is null. A Save call that has options
        /// overwrites this field and the other option fields below, and the new values stay on the
        /// instance for any later Save.
        /// </summary>
        string fieldDelimiter = ",";
        string fileExtension = ".CSV";
        /// <summary>
        /// Text placed around each value. Because fieldDelimiter is normally non-empty, the
        /// separator checks in WriteNonDataRegionModels and WriteCellData wrap every value in this
        /// text.
        /// </summary>
        string qualifier = "\"";
        /// <summary>
        /// Appended as its own buffer entry by AddNewLine. Lines are therefore separated by this
        /// text, and nothing is added after the last line.
        /// </summary>
        string recordDelimiter = Environment.NewLine;
        /// <summary>
        /// Read only by WriteCell. When true, the paragraphs of a tablix cell are concatenated with
        /// nothing between them instead of being joined with "\n".
        /// </summary>
        bool suppressLineBreaks;
        /// <summary>
        /// When true, text runs contribute their formatted Text. When false, they contribute
        /// RunText.ToString(), which is the raw value.
        /// </summary>
        bool useFormattedValues = true;
        /// <summary>
        /// Static, so the switch affects every instance in the process. Save checks
        /// useObsoleteExcelAdvRendering first, so that switch wins if both are set.
        /// </summary>
        internal static bool useObsoleteExcelRendering;
        internal static bool useObsoleteExcelAdvRendering;
         

        /// <summary>
        /// Stack of scope names used during collection. The top entry is the tablix or dynamic
        /// group that receives newly registered item names. Each push during collection is matched
        /// by a pop once that scope's children are done.
        /// </summary>
        List<string> groupItemsStack; // stores the tablix group name items
        /// <summary>
        /// Maps each scope name to the item names registered inside it. ResetValues clears those
        /// items' values when a group instance finishes, so the next instance starts with empty
        /// values.
        /// </summary>
        Dictionary<string, List<string>> groupItems;// stores the group level data item name with tablix group name as a key
        /// <summary>
        /// Registered column items keyed by report item name. The header and each data row
        /// enumerate this same, unchanged dictionary, so the two line up. A name is added only
        /// once, so the first registration decides its column.
        /// </summary>
        Dictionary<string, object> dataItemObjects;// stores the all data item object with report item name as key
        /// <summary>
        /// Latest text for each registered column. A null value means the column has not been
        /// written since its scope was last reset. WriteCellData skips a row when every value is
        /// null.
        /// </summary>
        Hashtable dataItemObjectValues;// store the data item object value as paragraph value with report item as key

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvReportWriter"/> class.
        /// </summary>
        public CsvReportWriter() 
        {
            //DataSources
            DataSources = new ReportDataSourceCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvReportWriter"/> class using an RDL/RDLC file name.
        /// </summary>
        /// <param name="rdlFileName">Specifies the path of the report file.</param>
        public CsvReportWriter(string rdlFileName) : this()
        {
            // Only a null or empty path is rejected. The path is only stored here; nothing is read
            // from it in this constructor.
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }
            ReportPath = rdlFileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvReportWriter"/> class using the RDL file as a stream.
        /// </summary>
        /// <param name="rdlStream">Specifies RDL stream.</param>
        public CsvReportWriter(Stream rdlStream) : this()
        {
            // Reading Length requires a stream that supports it. The stream is rewound to position
            // 0 so that a stream already read by the caller is loaded from its start.
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }
            rdlStream.Position = 0;
            LoadReport(rdlStream);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvReportWriter"/> class using the RDL/RDLC file and data sources.
        /// </summary>
        /// <param name="rdlFileName">The path of the report file.</param>
        /// <param name="reportDataSources">Datasources to be processed with the report.</param>
        public CsvReportWriter(string rdlFileName, ReportDataSourceCollection reportDataSources) : this()
        {
            // Validates both arguments before anything is stored, so a failed call leaves neither
            // the path nor the data sources assigned.
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }
            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }
            ReportPath = rdlFileName;
            // Replaces the empty collection created by the default constructor. A non-zero count
            // later makes UpdateReportModel treat the report as RDLC and pass these sources to the
            // model.
            DataSources = reportDataSources;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvReportWriter"/> class using the RDL/RDLC file as stream and data sources.
        /// </summary>
        /// <param name="rdlStream">The stream file of the RDL/RDLC report.</param>
        /// <param name="reportDataSources">Datasources to be processed with the report.</param>
        public CsvReportWriter(Stream rdlStream, ReportDataSourceCollection reportDataSources) : this()
        {
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }
            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }
            // The stream is rewound and loaded before the data sources are assigned. The supplied
            // collection therefore replaces the empty default only after LoadReport has run.
            rdlStream.Position = 0;
            LoadReport(rdlStream);
            DataSources = reportDataSources;
        }
        #endregion

        /// <summary>
        /// Processes the CSV file to the stream based on the report and data sources.
        /// </summary>
        /// <param name="csvStream">The stream that the CSV file is to be processed.</param>
        public void Save(Stream csvStream)
        {
            // Both collections are created fresh on every call, so fragments from an earlier Save
            // never leak into this output.
            fieldValues = new Dictionary<string, object>();
            resultStringLines = new List<string>();
            
            // The start and progress events fire before any work. The completion event at the end
            // of the method fires even after a failure, because every exception below is caught.
            RaiseWriterProgressStartedEvent(new WriterProgressStartedEventArgs() { Format = "CSV" });
            RaiseWriterProgressChangedEvent(new WriterProgressChangedEventArgs() { Format = "CSV" });
            
            // Every exception inside is turned into a ReportErrorOccurred event and is not
            // rethrown. Callers must listen for that event to learn of failures, since Save itself
            // returns normally.
            try
            {
                if (useObsoleteExcelAdvRendering)
                {
                    ExcelWriterAdv excelAdvWriter = new ExcelWriterAdv();
                    // The options are copied into this instance's fields, but the Excel writer
                    // also receives CsvOptions directly. Of these fields, only useFormattedValues
                    // is passed across explicitly.
                    if (CsvOptions != null)
                    {
                        qualifier = CsvOptions.Qualifier;
                        recordDelimiter = CsvOptions.RecordDelimiter;
                        fieldDelimiter = CsvOptions.FieldDelimiter;
                        suppressLineBreaks = CsvOptions.SuppressLineBreaks;
                        useFormattedValues = CsvOptions.UseFormattedValues;
                        suppressLineBreaks = CsvOptions.SuppressLineBreaks;
                    }
                    excelAdvWriter.isCsvExportCall = true;
                    excelAdvWriter.useFormattedValues = this.useFormattedValues;
                                excelAdvWriter.PageSettings = PageSettings;
                                excelAdvWriter.DataSources = DataSources;
                                excelAdvWriter.ReportModel = ReportModel;
                                excelAdvWriter.CsvOptions = CsvOptions;
                                // The Excel writer gets a new ExcelOptions with every cell format
                                // disabled. The CSV it produces therefore carries no cell
                                // formatting.
                                excelAdvWriter.ExcelOptions = new ExcelOptions();
                                excelAdvWriter.ExcelOptions.DisableCellFormat = DisableCellFormat.All;
                                excelAdvWriter.Save(csvStream);
                                // UnWireEvents is called on the helper writer before it is
                                // disposed and released.
                                UnWireEvents(excelAdvWriter);
                               
                               
                                excelAdvWriter.Dispose();
                                excelAdvWriter = null;
                }
                else
            if (useObsoleteExcelRendering)
            {
                    ExcelWriter excelWriter = new ExcelWriter();
                    if (CsvOptions != null)
                    {
                        qualifier = CsvOptions.Qualifier;
                        recordDelimiter = CsvOptions.RecordDelimiter;
                        fieldDelimiter = CsvOptions.FieldDelimiter;
                        suppressLineBreaks = CsvOptions.SuppressLineBreaks;
                        useFormattedValues = CsvOptions.UseFormattedValues;
                        suppressLineBreaks = CsvOptions.SuppressLineBreaks;
                    }
                    // Same hand-off as the branch above, but with the plain ExcelWriter. Encoding
                    // and file extension are not copied on this path either.
                    excelWriter.isCsvExportCall = true;
                    excelWriter.useFormattedValues = useFormattedValues ;
                    excelWriter.PageSettings = PageSettings;
                    excelWriter.DataSources = DataSources;
                    excelWriter.ReportModel = ReportModel;
                    excelWriter.CsvOptions = CsvOptions;
                    excelWriter.ExcelOptions = new ExcelOptions();
                    excelWriter.ExcelOptions.DisableCellFormat = DisableCellFormat.All;
                    excelWriter.Save(csvStream);
                    UnWireEvents(excelWriter);
                    excelWriter.Dispose();
                    excelWriter = null;

            }
            else
            {
                // The model is evaluated first. UpdateReportModel throws on failure, which the
                // outer catch reports. In that case no StreamWriter is created and nothing is
                // written to the stream.
                UpdateReportModel();
                // Only this path also takes Encoding and FileExtension from the options.
                if (CsvOptions != null)
                {
                    qualifier = CsvOptions.Qualifier;
                    recordDelimiter = CsvOptions.RecordDelimiter;
                    fieldDelimiter = CsvOptions.FieldDelimiter;
                    suppressLineBreaks = CsvOptions.SuppressLineBreaks;
                    useFormattedValues = CsvOptions.UseFormattedValues;
                    suppressLineBreaks = CsvOptions.SuppressLineBreaks;
                    encoding = CsvOptions.Encoding;
                    fileExtension = CsvOptions.FileExtension;
                }

                StreamWriter Sw;
                // Errors while walking the items are reported, but the method continues. Whatever
                // fragments were gathered before the failure are still written, so the output can
                // be partial.
                try
                {
                    ProcessReportItemModels(ReportModel.BodyReportItemModels,null);
                }
                catch (Exception ex)
                {
                    ReportErrorOccurredEventArgs eArgs = new ReportErrorOccurredEventArgs() { Exception = ex };
                    RaiseReportErrorOccurredEvent(eArgs);
                }

                // The StreamWriter is flushed but not disposed, so the caller's stream stays open
                // after Save returns.
                Sw = new StreamWriter(csvStream, encoding);
                // When nothing was gathered, a single space is written instead, so the output is
                // never zero bytes long.
                if (resultStringLines != null && resultStringLines.Count > 0)
                {
                    foreach (string line in resultStringLines)
                    {
                        // The fragments already contain their record delimiters, so they are
                        // written exactly as they are.
                        Sw.Write(line);
                    }
                }
                else
                {
                    Sw.Write(" ");
                }
                resultStringLines = null;
                Sw.Flush();
            }
            }
            catch (Exception ex)
            {
                ReportErrorOccurredEventArgs eArgs = new ReportErrorOccurredEventArgs() { Exception = ex };
                RaiseReportErrorOccurredEvent(eArgs);
            }
            RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs() { Format = "CSV" });
        }

        /// <summary>
        /// Processes the CSV file based on the report and data sources.
        /// </summary>
        /// <param name="csvFileName">The path of the CSV being generated.</param>
        /// 
        public void Save(string csvFileName)
        {
            // FileMode.Create creates the file or truncates an existing one. The stream is
            // disposed when Save(Stream) returns. Because that method swallows errors, a failed
            // render can leave a partial or empty file.
            using (FileStream output = new FileStream(csvFileName, FileMode.Create))
                Save(output);
        }


        private void UpdateReportModel()
        {
            try
            {
                // A model that has not been evaluated is initialized and evaluated in full. One
                // that is already evaluated only re-evaluates for the render format.
                if (!ReportModel.IsEvaluatedReport)
                {
                    // With no data sources supplied, the model is initialized from its own
                    // definition. With data sources, it is first marked as RDLC and given this
                    // writer's collection.
                    if (DataSources.Count == 0)
                    {
                        ReportModel.InitilizeReport();
                    }
                    else
                    {
                        this.ReportModel.IsRDLC = true;
                        this.ReportModel.DataSources = this.DataSources;
                        this.ReportModel.InitilizeReport();
                    }
                    ReportModel.Evaluate();
                }
                else
                    ReportModel.EvaluateRenderFormat();
                // Errors the model recorded without throwing are turned into an exception carrying
                // the first recorded message.
                if (this.ReportModel.ExceptionDetails != null && this.ReportModel.ExceptionDetails.Count > 0)
                {
                    throw new Exception(this.ReportModel.ExceptionDetails[0].Message);
                }
            }
            catch (Exception ex)
            {
                // Report exceptions pass through unchanged. Any other exception is logged under a
                // fixed code with this method's name, then rethrown as a plain Exception that
                // carries only the message.
                if (ex is RDL.Internal.ReportException)
                    throw;
                else
                {
                    ReportUtil.LogUnknownException(this.ReportModel.CommonProperties, "RE0580", "CSV Export", ex,
                        "UpdateReportModel", "CSVWriter");
                    throw new Exception(ex.Message);
                }
            }

        }

        #region Internal Process

        void AddNewLine()
        {
            // The delimiter is stored as a separate entry, not appended to the previous line. That
            // is why callers can add line breaks between blocks without touching the text already
            // written.
            resultStringLines.Add(recordDelimiter);
        }

        void AddLine(string line)
        {
            resultStringLines.Add(line);
        }

         
        /// <summary>
        /// Runs in two phases. The four-argument overload collects text boxes into writableModels
        /// and defers a tablix or top-level subreport into pendingModels once a text box has been
        /// collected. The text box block is written first, then each deferred item. Example: body
        /// [TextA, Table1, TextB, Table2] gives "TextA,TextB", the value line, a break, Table1's
        /// block, a break, and Table2's block.
        /// </summary>
        void ProcessReportItemModels(List<IReportItemModeler> modeles,IReportItemModeler container)
        {
            List<IReportItemModeler> writableModels = new List<IReportItemModeler>();
            List<IReportItemModeler> pendingModels = new List<IReportItemModeler>();
            ProcessReportItemModels(modeles, container, writableModels, pendingModels);
            if (writableModels.Count > 0)
                WriteNonDataRegionModels(writableModels);

            if (pendingModels.Count > 0)
            {
                // Separates the text box block from the first deferred item. The block itself ends
                // without a delimiter.
                if (writableModels.Count > 0)
                    AddNewLine();
                for (int index = 0; index < pendingModels.Count; index++)
                {
                    // A record delimiter goes between deferred items but not after the last one.
                    if (index > 0)
                        AddNewLine();
                    // Each deferred item is reprocessed with its own ContainerModel as the
                    // container. This is needed because the overload's filter only accepts direct
                    // children of the container it is given.
                    ProcessReportItemModels(new List<IReportItemModeler> { pendingModels[index] }, pendingModels[index].ContainerModel);
                }
            }
        }

        /// <summary>
        /// Builds two lines from the collected text boxes: one with report item names and one with
        /// their values. Only text boxes with an expression take part. The two lines are separated
        /// by a record delimiter, and nothing follows the value line.
        /// </summary>
        void WriteNonDataRegionModels(List<IReportItemModeler> modeles)
        {
            string StringLine = string.Empty;
            string ValueLine = string.Empty;
            foreach (IReportItemModeler item in modeles)
            {
                if (item.ModelType == ModelType.TextBoxModel)
                {
                    TextboxModel txtModel = item as TextboxModel;
                    if (txtModel.hasExpression)
                    {
                        // The emptiness test is done on the name line, because a name is always
                        // added while the value text can be empty. This keeps the delimiters in
                        // both lines in step.
                        if (!String.IsNullOrEmpty(StringLine))
                        {
                            StringLine += fieldDelimiter;

                            ValueLine += fieldDelimiter;
                        }
                        bool qualifierNeedToApply = false;
                        // When fieldDelimiter is non-empty, both separators are set to it, so the
                        // test below is true and the value is wrapped in the qualifier. Example:
                        // with "," and a value 5, the value line gets "\"5\"". The culture
                        // separators are used only when the delimiter is empty.
                        string decimalSeparator = !String.IsNullOrEmpty(fieldDelimiter) ? fieldDelimiter : Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                        string groupSeparator = !String.IsNullOrEmpty(fieldDelimiter) ? fieldDelimiter : Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
                        if ((decimalSeparator == fieldDelimiter) || (groupSeparator == fieldDelimiter))
                        {
                            qualifierNeedToApply = true;
                            ValueLine += qualifier;
                        }

                        StringLine += item.ReportItem.Name;
                        // Text boxes with HideDuplicate set still add their name and qualifiers,
                        // but no value text.
                        if (txtModel.ParaExpval != null && txtModel.ParaExpval.Count > 0 && !txtModel.TextBoxProperties.HideDuplicate)
                        {
                            List<ParagraphExpval> ParagraphList = txtModel.ParaExpval;
                            for (int para = 0; para < ParagraphList.Count; para++)
                            {
                                if (ParagraphList[para].Runs != null && ParagraphList[para].Runs.Count > 0)
                                {
                                    foreach (TextRunExpval textRun in ParagraphList[para].Runs)
                                    {
                                        // Embedded double quotes are doubled, so "a"b" becomes
                                        // "a""b" inside the qualifier.
                                        if (useFormattedValues)
                                            ValueLine += textRun.Text?.Replace("\"", "\"\"");
                                        else
                                            ValueLine += textRun.RunText?.ToString().Replace("\"", "\"\"");
                                    }
                                }
                                // Paragraphs are joined with "\n" here whatever suppressLineBreaks
                                // says. Example: paragraphs "A" and "B" give A, a line feed, then
                                // B inside one qualified field.
                                ValueLine = (para != ParagraphList.Count - 1) ? ValueLine + "\n" : ValueLine;
                            }
                        }
                        if (qualifierNeedToApply)
                            ValueLine += qualifier;
                    }
                }
            }
            AddLine(StringLine);
            AddNewLine();//new line character
            AddLine(ValueLine);
        }

        /// <summary>
        /// Sorts the direct, non-hidden children of a container into output actions. Text boxes are
        /// collected. Each tablix is either processed now or deferred. Charts and gauges are
        /// written at once, so they land in the buffer before any collected text box block.
        /// Rectangles are flattened into the same lists.
        /// </summary>
        void ProcessReportItemModels(List<IReportItemModeler> modeles, IReportItemModeler container, List<IReportItemModeler> writableModels, List<IReportItemModeler> pendingModels)
        {
            // Set after a tablix, chart or gauge writes its block. A record delimiter is then
            // inserted before the next output-producing item, so blocks are separated without a
            // trailing delimiter after the last one.
            bool AddLineChanged = false;
            foreach (IReportItemModeler pReportItem in modeles.Where((item) => { return item.ContainerModel == container && !item.Hidden; }))
            {
                ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                // Models without a ReportItem are always handled. Items whose DataElementOutput is
                // NoOutput are skipped completely, including all of their children.
                if (pReportItem.ReportItem == null || pReportItem.ReportItem.DataElementOutput != DataElementOutputs.NoOutput)
                {
                    if (AddLineChanged)
                    {
                        AddNewLine();
                        AddLineChanged = false;
                    }

                    // Subreports that sit directly in the body take the same deferral slot as
                    // tablixes. When they are not deferred, they produce no text here.
                    if (pReportItem.ModelType == ModelType.TablixModel || (pReportItem.ModelType == ModelType.SubReportModel && !pReportItem.IsTablixChild && !pReportItem.IsTablixInnerChild))
                    {
                        // Once any text box has been collected, the tablix is deferred so that the
                        // text box block is written before it.
                        if (writableModels.Count > 0)
                        {
                            pendingModels.Add(pReportItem);
                        }
                        else
                        {
                            if (pReportItem.ModelType == ModelType.TablixModel)
                                ProcessTablixModel(pReportItem as TablixModel);
                            AddLineChanged = true;
                        }
                    }
                    else if (pReportItem.ModelType == ModelType.ChartModel)
                    {
                        ProcessChartModel(pReportItem as ChartModel);
                        AddLineChanged = true;
                    }
                    else if (pReportItem.ModelType == ModelType.GaugeModel)
                    {
                        ProcessGuageModel(pReportItem as GaugeModel);
                        AddLineChanged = true;
                    }
                    else if (pReportItem.ModelType == ModelType.TextBoxModel)
                    {
                        // Text boxes are only collected here. The caller writes them together as
                        // one name line and one value line.
                        writableModels.Add(pReportItem);
                    }
                    else if (pReportItem.ModelType == ModelType.RectangleModel)
                    {
                        // The rectangle becomes the container, and the same lists are passed down.
                        // Text boxes inside rectangles therefore join the single text box block,
                        // and their tablixes follow the same deferral rule.
                        ProcessReportItemModels(pReportItem.ReportItemModelers, pReportItem, writableModels, pendingModels);
                    }

                }
            }
        }

        /// <summary>
        /// Outer driver for one tablix. It collects the columns into the shared dictionaries, and
        /// for the outermost tablix it then writes the header row and all data rows. Finally it
        /// clears the shared state, so the next top-level tablix starts with fresh columns.
        /// </summary>
        void ProcessTablixModel(TablixModel tablixModel)
        {
            bool isParent = true;// store whether it is first TablixModel or not
            // dataItemObjects doubles as the ownership marker. When it is null, this call creates
            // the shared collections and later tears them down. Otherwise the call adds to the
            // existing collections and only ends with a record delimiter.
            if (this.dataItemObjects == null)
            {
                this.dataItemObjects = new Dictionary<string, object>();
                this.groupItemsStack = new List<string>();
                this.groupItems = new Dictionary<string, List<string>>();
            }
            else
                isParent = false;

            // The tablix name becomes the outermost scope. Dictionary.Add requires that no scope
            // with this name already exists.
            this.groupItems.Add(tablixModel.Name, new List<string>());
            this.groupItemsStack.Add(tablixModel.Name);
            List<string> rowGroupNames = new List<string>();
            // With data, columns are collected from the evaluated row and column hierarchy. With
            // an empty data source, the static group structure is walked instead, so the header
            // still lists the columns.
            if (!tablixModel.IsEmptyDataSource)
            {
                ProcessTablixRowGroups(tablixModel, rowGroupNames, tablixModel.RowCollection);
            }
            else
            {
                foreach (GroupInfo group in tablixModel.TablixGroup.Groups)
                {
                    // The condition holds for any group that has child groups or has column
                    // groups.
                    if (group.Groups.Count > 0 || (group.Groups.Count <= 0 && group.ColumnGroups != null))
                    {
                        ProcessEmptyTablix(group, tablixModel);
                    }
                }
            }
            // Pops the tablix scope pushed above, leaving the stack as it was before this call.
            this.groupItemsStack.RemoveAt(this.groupItemsStack.Count - 1);
            if (isParent)
            {
                // The values table is sized to the number of collected columns.
                // WriteDataItemColumnLabel then adds one null entry per column before any rows are
                // written.
                this.dataItemObjectValues = new System.Collections.Hashtable(this.dataItemObjects.Count);
                WriteDataItemColumnLabel();
                // The second walk evaluates the cells group by group and emits a row whenever a
                // leaf is reached. It must run after the header, because the header fills
                // dataItemObjectValues.
                WriteTablixRowGroups(tablixModel, tablixModel.RowCollection, true);
                ResetValues(tablixModel.Name);
                this.dataItemObjects = null;
                this.dataItemObjectValues = null;
                this.groupItems = null;
            }
            else
            {
                AddNewLine();
            }
        }

        /// <summary>
        /// Recursive column collection for a tablix with no data. The group's header item is
        /// registered first. Then, when there is no header but there are column groups, each column
        /// group that has children is walked and paired with the next row cell. Leaf rows without
        /// column groups register every non-null cell, and child groups are walked last.
        /// </summary>
        void ProcessEmptyTablix(GroupInfo group, TablixModel tablixModel)
        {
            if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null)
            {
                IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                this.ExportWritingCondition(itemModel);
            }
            if (group.HeaderInfo == null && group.ColumnGroups != null)
            {
                // i moves to the next row cell only for column groups that have children, so row
                // cell i pairs with the i-th such column group.
                int i = 0;
                foreach (GroupInfo columngroup in tablixModel.ColumnGroup.Groups)
                {
                    if (columngroup.Groups.Count > 0)
                    {
                        ProcessEmptyTablix(columngroup, tablixModel);
                        if (group.HeaderInfo == null && group.Row != null)
                        {
                            IReportItemModeler itemModel = group.Row[i].ItemModel;
                            i++;
                            this.ExportWritingCondition(itemModel);
                        }
                    }
                }
            }
            // This is a leaf row with no column groups, so each of its non-null cells is a column
            // candidate.
            if (group.HeaderInfo == null && group.Row != null && group.ColumnGroups == null)
            {
                foreach (var row in group.Row)
                {
                    if (row != null)
                    {
                        IReportItemModeler itemModel = row.ItemModel;
                        this.ExportWritingCondition(itemModel);
                    }
                }
            }
            if (group.Groups.Count > 0)
            {
                foreach (GroupInfo childGroup in group.Groups)
                {
                    ProcessEmptyTablix(childGroup, tablixModel);
                }
            }
        }
        /// <summary>
        /// Registers a text box that has an expression and produces output. Only the first
        /// registration adds it to dataItemObjects and fixes its column position. Every call
        /// appends the name to the current scope's list, so that list can repeat names without
        /// changing the output.
        /// </summary>
        void ExportWritingCondition(IReportItemModeler model)
        {
            if (model.ModelType == ModelType.TextBoxModel && (model as TextboxModel).hasExpression && model.ReportItem.DataElementOutput != DataElementOutputs.NoOutput)
            {
                if (!this.dataItemObjects.ContainsKey(model.Name))
                {
                    this.dataItemObjects.Add(model.Name, model);
                }
                this.groupItems[this.groupItemsStack.Last()].Add(model.Name);
            }
        }

        /// <summary>
        /// Nulls the value of every item registered in the scope. The next group instance then
        /// starts blank, and a row made only of cleared values is not written. The scope name must
        /// be a key in groupItems.
        /// </summary>
        void ResetValues(string groupName)
        {
            foreach (string itemName in this.groupItems[groupName])
            {
                this.dataItemObjectValues[itemName] = null;
            }
        }

        /// <summary>
        /// Builds the header row in dataItemObjects order and registers a null value for each
        /// column at the same time. The header line is added only when it is not suppressed by the
        /// options, but the registration always happens.
        /// </summary>
        void WriteDataItemColumnLabel()
        {
            string dataItems = string.Empty;

            foreach (KeyValuePair<string, object> dataItem in dataItemObjects)
            {
                // Rectangles add no delimiter of their own. Their chart and gauge children each
                // add one before their names.
                if (!String.IsNullOrEmpty(dataItems) && !(dataItem.Value is RectangleModel))
                {
                    dataItems += fieldDelimiter;
                }
                if (dataItem.Value is TextboxModel)
                {
                    // A text box column is headed by the element name from GetElementName, not by
                    // the report item name.
                    dataItems += (dataItem.Value as TextboxModel).GetElementName();
                }
                else if (dataItem.Value is ChartModel)
                {
                    ChartModel chartModel = dataItem.Value as ChartModel;
                    // The chart is processed here only to obtain its header. For a chart inside a
                    // tablix, the single key of the returned map is that header text. A chart with
                    // no data points configured returns null and contributes no text.
                    Dictionary<string, List<string>> outputResult = ProcessChartModel(chartModel);
                    dataItems += outputResult != null ? outputResult.Keys.First() : string.Empty;
                }
                else if (dataItem.Value is GaugeModel)
                {
                   
                    GaugeModel gaugeModel = dataItem.Value as GaugeModel;
                    // Appends the nested gauge's name line, including its leading spaces and
                    // trailing comma, straight into the header.
                    WriteGaugeModel(gaugeModel, ref dataItems);
                }
                else if (dataItem.Value is RectangleModel)
                {
                    RectangleModel rectangleModel = dataItem.Value as RectangleModel;
                    if (rectangleModel.ReportItemModelers.Count > 0)
                    {
                        foreach (IReportItemModeler childItemModel in rectangleModel.ReportItemModelers)
                        {
                            if (childItemModel is ChartModel || childItemModel is GaugeModel)
                            {
                                dataItems += fieldDelimiter;
                            }
                            if (childItemModel is ChartModel)
                            {
                                ChartModel chartModel = childItemModel as ChartModel;
                                Dictionary<string, List<string>> outputResult = ProcessChartModel(chartModel);
                                dataItems += outputResult != null ? outputResult.Keys.First() : string.Empty;
                            }
                            else if (childItemModel is GaugeModel)
                            {

                                GaugeModel gaugeModel = childItemModel as GaugeModel;
                                WriteGaugeModel(gaugeModel, ref dataItems);
                            }
                        }
                    }
                }
                dataItemObjectValues.Add(dataItem.Key, null);
            }
            // The header line is written when there are no options or when EliminateHeader is
            // false.
            if((CsvOptions != null && !CsvOptions.EliminateHeader) || CsvOptions == null)
            {
              AddLine(dataItems);
              AddNewLine();
            }
        }

        /// <summary>
        /// First walk over the row hierarchy, which registers columns and scopes. Toggle groups are
        /// ignored. rowGroupNames is shared across the recursion. After a dynamic group is handled,
        /// its name is added, so later entries with the same name are skipped and each dynamic
        /// group is collected once. Static groups are always walked.
        /// </summary>
        void ProcessTablixRowGroups(TablixModel tablixModel, List<string> rowGroupNames, List<TablixGroupInfo> rowGroups)
        {
            foreach (TablixGroupInfo group in rowGroups.Where((group) => { return !group.IsToggle; }))
            {
                ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                if ((group.Info == null) || !(rowGroupNames.Contains(group.Info.Name)) || group.Info.Type == TablixMemberTypes.Static)
                {
                    // A dynamic group gets its own scope list, created only the first time its
                    // name is seen, and becomes the current scope for its subtree.
                    if (group.Info != null && group.Info.Type != TablixMemberTypes.Static)
                    {
                        if (!this.groupItems.ContainsKey(group.Info.Name))
                        {
                            List<string> allReportItemValues = new List<string>();
                            this.groupItems.Add(group.Info.Name, allReportItemValues);
                        }
                        this.groupItemsStack.Add(group.Info.Name);
                    }
                    if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null)
                    {
                        IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                        if (itemModel.ModelType == ModelType.TextBoxModel)
                        {
                            // Row headers are registered only when they are visible, have an
                            // expression and produce output.
                            if (!(itemModel as TextboxModel).Hidden && (itemModel as TextboxModel).hasExpression && itemModel.ReportItem.DataElementOutput != DataElementOutputs.NoOutput)
                            {
                                if (!this.dataItemObjects.ContainsKey(itemModel.Name))
                                {
                                    this.dataItemObjects.Add(itemModel.Name, itemModel);
                                }
                                this.groupItems[this.groupItemsStack.Last()].Add(itemModel.Name);
                            }
                        }
                    }
                    if (group.Groups.Count > 0)
                    {
                        ProcessTablixRowGroups(tablixModel, rowGroupNames, group.Groups);
                    }
                    else
                    {
                        // At a leaf row, the column hierarchy is walked with a fresh name list.
                        // Column group deduplication therefore applies within one leaf row only.
                        List<string> columnGroupNames = new List<string>();
                        ProcessTablixColumnGroups(tablixModel, group, columnGroupNames, tablixModel.ColumnCollection);
                    }
                    // The name is recorded after the subtree is done, so nested groups are
                    // unaffected. The scope pushed above is popped here.
                    if (group.Info != null && group.Info.Type != TablixMemberTypes.Static)
                    {
                        rowGroupNames.Add(group.Info.Name);
                        this.groupItemsStack.RemoveAt(this.groupItemsStack.Count - 1);
                    }
                }

            }
        }

        /// <summary>
        /// Column counterpart of ProcessTablixRowGroups for a single leaf row. It skips toggle and
        /// hidden groups. A column scope is pushed only when both the row and the column group are
        /// dynamic. At each leaf it registers the cell at the row's and column's start indexes.
        /// </summary>
        void ProcessTablixColumnGroups(TablixModel tablixModel, TablixGroupInfo rowInfo, List<string> columnGroupNames, List<TablixGroupInfo> columnGroups)
        {
            foreach (TablixGroupInfo group in columnGroups.Where((group) => { return !group.IsToggle && !group.Hidden; }))
            {
                ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                // Always processed when the row or the column group has no Info, or when the
                // column group is static. Otherwise each dynamic column group name is processed
                // once per leaf row.
                if ((rowInfo.Info == null) || (group.Info == null) || !(columnGroupNames.Contains(group.Info.Name)) || group.Info.Type == TablixMemberTypes.Static)
                {
                    if (rowInfo.Info != null && group.Info != null && group.Info.Type != TablixMemberTypes.Static)
                    {
                        if (!this.groupItems.ContainsKey(group.Info.Name))
                        {
                            List<string> allReportItemValues = new List<string>();
                            this.groupItems.Add(group.Info.Name, allReportItemValues);
                        }
                        this.groupItemsStack.Add(group.Info.Name);
                    }
                    // Column headers are registered only under dynamic rows, which are rows that
                    // have Info.
                    if (group.HeaderInfo != null && rowInfo.Info != null && group.HeaderInfo.ItemModel != null)
                    {
                        IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                        if (itemModel.ModelType == ModelType.TextBoxModel)
                        {
                            if ((itemModel as TextboxModel).hasExpression && itemModel.ReportItem.DataElementOutput != DataElementOutputs.NoOutput)
                            {
                                if (!this.dataItemObjects.ContainsKey(itemModel.Name))
                                {
                                    this.dataItemObjects.Add(itemModel.Name, itemModel);
                                }
                                this.groupItems[this.groupItemsStack.Last()].Add(itemModel.Name);
                            }
                        }
                    }
                    if (group.Groups.Count > 0)
                    {
                        ProcessTablixColumnGroups(tablixModel, rowInfo, columnGroupNames, group.Groups);
                    }
                    else
                    {
                        // The data cell sits at row StartIndex and column StartIndex of the tablix
                        // data grid.
                        TablixCellInfo cellInfo = tablixModel.Data[rowInfo.StartIndex].CellInfo[group.StartIndex];
                        if (cellInfo != null)
                        {
                            // With virtual evaluation, the cell must be evaluated before its
                            // ItemModel can be inspected.
                            if (ReportModel.EnableVirtualEvaluation)
                                cellInfo.Evaluate(tablixModel, rowInfo.StartIndex, group.StartIndex);

                            IReportItemModeler itemModel = cellInfo.ItemModel;
                            if (itemModel.ModelType == ModelType.TextBoxModel)
                            {
                                // Text boxes need an expression, visibility and output to become a
                                // column. Charts, gauges and rectangles are registered without
                                // those checks.
                                if ((itemModel as TextboxModel).hasExpression && !(itemModel as TextboxModel).Hidden && itemModel.ReportItem.DataElementOutput != DataElementOutputs.NoOutput)
                                {
                                    if (!this.dataItemObjects.ContainsKey(itemModel.Name))
                                    {
                                        this.dataItemObjects.Add(itemModel.Name, itemModel);
                                    }
                                    this.groupItems[this.groupItemsStack.Last()].Add(itemModel.Name);
                                }
                            }
                            else if (itemModel.ModelType == ModelType.ChartModel)
                            {
                                if (!this.dataItemObjects.ContainsKey(itemModel.Name))
                                {
                                    this.dataItemObjects.Add(itemModel.Name, itemModel);
                                }
                                this.groupItems[this.groupItemsStack.Last()].Add(itemModel.Name);
                            }
                            else if (itemModel.ModelType == ModelType.GaugeModel)
                            {
                                if (!this.dataItemObjects.ContainsKey(itemModel.Name))
                                {
                                    this.dataItemObjects.Add(itemModel.Name, itemModel);
                                }
                                this.groupItems[this.groupItemsStack.Last()].Add(itemModel.Name);
                            }
                            else if (itemModel.ModelType == ModelType.RectangleModel)
                            {
                                if (!this.dataItemObjects.ContainsKey(itemModel.Name))
                                {
                                    this.dataItemObjects.Add(itemModel.Name, itemModel);
                                }
                                this.groupItems[this.groupItemsStack.Last()].Add(itemModel.Name);
                            }
                        }
                    }
                    // Mirrors the push above: records the column group name and pops its scope.
                    if (rowInfo.Info != null && group.Info != null && group.Info.Type != TablixMemberTypes.Static)
                    {
                        columnGroupNames.Add(group.Info.Name);
                        this.groupItemsStack.RemoveAt(this.groupItemsStack.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for any dynamic group. A static group returns true only if some descendant
        /// is dynamic. Example: static, then static, then dynamic gives true, while a lone static
        /// leaf gives false. The write walk uses this to split groups that hold a dynamic level
        /// from purely static ones.
        /// </summary>
        bool HasChildGroup(TablixGroupInfo tablixGroup)
        {
            bool hasChildGroup = false;
            if (tablixGroup.Type != TablixMemberTypes.Static)
            {
                return true;
            }
            if (tablixGroup.Groups != null && tablixGroup.Groups.Count > 0)
            {
                foreach (TablixGroupInfo childGroup in tablixGroup.Groups)
                {
                    if (this.HasChildGroup(childGroup))
                    {
                        hasChildGroup = true;
                        break;
                    }
                }
            }

            return hasChildGroup;
        }

        /// <summary>
        /// Second walk over the rows. Visible groups with output are split into those that contain
        /// a dynamic level and purely static ones. The dynamic ones are written first, each
        /// followed by a reset of its values. The static siblings then fill their values but may
        /// not emit rows.
        /// </summary>
        void WriteTablixRowGroups(TablixModel tablixModel, List<TablixGroupInfo> rowGroups, bool canWrite)
        {
            List<TablixGroupInfo> rowChildParentList = new List<TablixGroupInfo>();
            List<TablixGroupInfo> rowChildList = new List<TablixGroupInfo>();
            // A null or empty list skips the loop, so the final else branch gets an empty list and
            // writes nothing.
            IEnumerable<TablixGroupInfo> rowGroupsList = rowGroups != null && rowGroups.Count > 0 ? rowGroups.Where((group) => { return !group.IsToggle; }) : null;

            if (rowGroupsList != null)
                foreach (TablixGroupInfo group in rowGroupsList)
                {
                    ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                    if(group.Info==null ||group.Info.DataElementOutput != DataElementOutputs.NoOutput)
                    {
                    if (this.HasChildGroup(group))
                    {
                        rowChildParentList.Add(group);
                    }
                    else
                    {
                        rowChildList.Add(group);
                    }
                    }
                }
            if (rowChildParentList.Count > 0)
            {
                foreach (TablixGroupInfo childGroup in rowChildParentList)
                {
                    if (childGroup.HeaderInfo != null && childGroup.HeaderInfo.ItemModel != null)
                    {
                        // Row headers are evaluated at their StartIndex and at HeaderLevel - 1.
                        // WriteCell stores the text, and the evaluation objects are released right
                        // after.
                        childGroup.HeaderInfo.Evaluate(tablixModel, childGroup.StartIndex, childGroup.HeaderLevel - 1);
                        this.WriteCell(childGroup.HeaderInfo.ItemModel);
                        childGroup.HeaderInfo.DisposeEvalObjects();
                    }
                    // Rows may always be written beneath a group that contains a dynamic level.
                    this.WriteTablixRowGroups(tablixModel, childGroup.Groups, true);
                    if (childGroup.Type != TablixMemberTypes.Static)
                    {
                        // Clearing the group's values after its subtree stops them from being
                        // repeated in rows of the next instance.
                        this.ResetValues(childGroup.Info.Name);
                    }
                }
                // Static siblings of dynamic groups get canWrite false. They update values that
                // the dynamic rows already wrote, but they never emit a row of their own.
                WriterTablixRowGroupChild(tablixModel, rowChildList, false);
            }
            else
            {
                WriterTablixRowGroupChild(tablixModel, rowChildList, canWrite);
            }
        }

        /// <summary>
        /// Evaluates the visible headers of a group list. Only the last group in the list can pass
        /// canWrite down, and only when canWrite was given and that group has Info. Example: three
        /// groups with canWrite true and Info on the last give false, false, true to their
        /// subtrees.
        /// </summary>
        void WriterTablixRowGroupChild(TablixModel tablixModel, List<TablixGroupInfo> groups, bool canWrite)
        {
            int count = groups.Count();
            int j = 0;
            bool canWriteCell = false;
            foreach (TablixGroupInfo childGroup in groups)
            {
                ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                if (childGroup.HeaderInfo != null && childGroup.HeaderInfo.ItemModel != null && !childGroup.HeaderInfo.ItemModel.Hidden)
                {
                    childGroup.HeaderInfo.Evaluate(tablixModel, childGroup.StartIndex, childGroup.HeaderLevel - 1);
                    this.WriteCell(childGroup.HeaderInfo.ItemModel);
                    childGroup.HeaderInfo.DisposeEvalObjects();
                }
                j++;
                if (canWrite && j == count && childGroup.Info != null)
                {
                    canWriteCell = true;
                }
                if (childGroup.Groups.Count > 0)
                {
                    this.WriterTablixRowGroupChild(tablixModel, childGroup.Groups, canWriteCell);
                }
                else
                {
                    // A leaf row hands over to the column walk, and the permission to write rows
                    // is carried along.
                    WriteTablixColumnGroups(tablixModel, childGroup, tablixModel.ColumnCollection, canWriteCell);
                }
            }
        }

        /// <summary>
        /// Second walk over the columns of one leaf row. Only column groups that match the row are
        /// taken: both have Info, or neither does. Groups that contain a dynamic level are written
        /// after the static ones, and each is followed by a reset of its values.
        /// </summary>
        void WriteTablixColumnGroups(TablixModel tablixModel, TablixGroupInfo rowInfo, List<TablixGroupInfo> columnGroups, bool canWrite)
        {
            List<TablixGroupInfo> columnChileParentsList = new List<TablixGroupInfo>();
            List<TablixGroupInfo> columnChildsList = new List<TablixGroupInfo>();
            IEnumerable<TablixGroupInfo> columnGroupsList = columnGroups.Where((group) =>
                                                {
                                                    return !group.IsToggle && ((rowInfo.Info == null && group.Info == null) || (rowInfo.Info != null && group.Info != null));
                                                });

            foreach (TablixGroupInfo group in columnGroupsList)
            {
                ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                if(group.Info==null ||group.Info.DataElementOutput != DataElementOutputs.NoOutput)
                {
                if (this.HasChildGroup(group))
                {
                    columnChileParentsList.Add(group);
                }
                else
                {
                    columnChildsList.Add(group);
                }
                }
            }
            if (columnChileParentsList.Count > 0)
            {
                // Here the static column groups are written first, with canWrite false, so they
                // only fill values.
                this.WriterTablixColumnGroupChild(tablixModel, rowInfo, columnChildsList, false);
                foreach (TablixGroupInfo childGroup in columnChileParentsList)
                {
                    ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                    if (childGroup.HeaderInfo != null && rowInfo.Info != null && childGroup.HeaderInfo.ItemModel != null)
                    {
                        // The column header arguments are given in the reverse order to row
                        // headers: HeaderLevel - 1 first, then StartIndex.
                        childGroup.HeaderInfo.Evaluate(tablixModel,  childGroup.HeaderLevel - 1, childGroup.StartIndex);
                        WriteCell(childGroup.HeaderInfo.ItemModel);
                        childGroup.HeaderInfo.DisposeEvalObjects();
                    }
                    WriteTablixColumnGroups(tablixModel, rowInfo, childGroup.Groups, true);
                    if (childGroup.Type != TablixMemberTypes.Static)
                    {
                        ResetValues(childGroup.Info.Name);
                    }
                }
            }
            else
            {
                this.WriterTablixColumnGroupChild(tablixModel, rowInfo, columnChildsList, canWrite);
            }
        }

        /// <summary>
        /// Evaluates the visible column headers and, at each leaf, the data cell. Only the last
        /// group in the list, under a dynamic row and with canWrite given, can emit a row.
        /// WriteCellData then writes one line from all the values stored so far.
        /// </summary>
        void WriterTablixColumnGroupChild(TablixModel tablixModel, TablixGroupInfo rowInfo, List<TablixGroupInfo> groups, bool canWrite)
        {
            int count = groups.Count();
            int j = 0;
            bool canWriteCell = false;
            foreach (TablixGroupInfo childGroup in groups)
            {
                ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                if (childGroup.HeaderInfo != null && rowInfo.Info != null && childGroup.HeaderInfo.ItemModel != null && !childGroup.HeaderInfo.ItemModel.Hidden)
                {
                    childGroup.HeaderInfo.Evaluate(tablixModel,  childGroup.HeaderLevel - 1, childGroup.StartIndex);
                    this.WriteCell(childGroup.HeaderInfo.ItemModel);
                    childGroup.HeaderInfo.DisposeEvalObjects();
                }
                j++;
                if (canWrite && j == count && rowInfo.Info != null)
                {
                    canWriteCell = true;
                }
                if (childGroup.Groups.Count > 0)
                {
                    WriterTablixColumnGroupChild(tablixModel, rowInfo, childGroup.Groups, canWriteCell);
                }
                else
                {
                    // Cells without an ItemModel are not evaluated, but they can still trigger a
                    // row from the values already stored.
                    TablixCellInfo cellInfo = tablixModel.Data[rowInfo.StartIndex].CellInfo[childGroup.StartIndex];
                    bool isValidCell = false;
                    if (cellInfo != null && cellInfo.ItemModel != null)
                    {
                        isValidCell = true;
                        cellInfo.Evaluate(tablixModel, rowInfo.StartIndex, childGroup.StartIndex);
                        this.WriteCell(cellInfo.ItemModel);
                    }
                    if (canWriteCell)
                    {                        
                        // The row is emitted only after the leaf cell's own value is stored. The
                        // cell's evaluation objects are released only on this emitting path.
                        this.WriteCellData();
                        if (isValidCell)
                        {
                            cellInfo.DisposeEvalObjects();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers a chart's series group names, category group names, series names, data element
        /// names and point rows, then builds the header and rows through WriteChartData. A chart
        /// outside a tablix writes everything and returns null. A chart inside a tablix returns a
        /// map from header to rows. A chart with no data points configured writes the fixed
        /// two-column header and returns null.
        /// </summary>
        Dictionary<string, List<string>> ProcessChartModel(ChartModel chartModel)
        {
            List<string> seriesGroups = new List<string>();
            List<string> categoryGroups = new List<string>();
            List<string> pointValues = new List<string>();
            List<string> pointValuesNames = new List<string>();
            HashSet<string> pointValueLabels = new HashSet<string>();

            if (!chartModel.IsEmptyDataSource)
            {
                if (this.resultStringLines == null)
                {
                    this.resultStringLines = new List<string>();
                }
                if (!chartModel.IsNoDataPointConfigured())
                {

                    foreach (ChartGroupInfo group in chartModel.ChartGroup.Groups)
                    {
                        // Only series groups with group expressions count toward the header.
                        if (group.GroupExpressions != null)
                        {
                            ProcessChartGroups(chartModel, seriesGroups, group);
                        }
                    }
                    foreach (ChartGroupInfo group in chartModel.CatagoryGroup.Groups)
                    {
                        ProcessChartGroups(chartModel, categoryGroups, group);
                    }

                    if (chartModel.ChartProperties != null)
                    {
                        foreach (ChartAreasExpVal chartArea in chartModel.ChartProperties.ChartAreas)
                        {
                            // The set keeps each series name once, even when several series share
                            // it. ProcessChartDataPoints uses its count as a stride.
                            pointValueLabels.UnionWith(chartArea.ChartSeries.Select(chartSeries => chartSeries.Name));
                            pointValuesNames.AddRange(chartArea.ChartSeries.Where(series => series.DataElementName != null).Select(series => series.DataElementName));
                            ProcessChartDataPoints(chartArea, pointValues, pointValueLabels);
                        }
                    }
                }
                else
                {
                    this.AddLine("Label,Label");
                    this.AddNewLine();
                }
            }
            // A chart with an empty data source skips collection. If it has data points
            // configured, WriteChartData still runs, but with empty lists.
            if (!chartModel.IsNoDataPointConfigured())
            {
                return WriteChartData(chartModel, seriesGroups, categoryGroups, pointValueLabels, pointValues, pointValuesNames);
            }
            return null;
        }

        /// <summary>
        /// Adds the group's name once, then follows only the first child for as long as
        /// HasChildGroup says there is a dynamic level below.
        /// </summary>
        private void ProcessChartGroups(ChartModel chartModel, List<string> chartGroups, ChartGroupInfo chartGroup)
        {
            if (!chartGroups.Contains(chartGroup.Name))
            {
                chartGroups.Add(chartGroup.Name);
            }
            if (this.HasChildGroup(chartGroup))
            {
                ProcessChartGroups(chartModel, chartGroups, chartGroup.Groups[0]);
            }
        }

        private void ProcessChartDataPoints(ChartAreasExpVal chartArea, List<string> pointValues, HashSet<string> pointValueLabels)
        {
            // Steps through the series by the number of distinct series names. Example: four
            // series with two distinct names visits indexes 0 and 2, and the series in between are
            // reached through seriesIndex + 1.
            for (int seriesIndex = 0; seriesIndex < chartArea.ChartSeries.Count; seriesIndex = seriesIndex + pointValueLabels.Count)
            {
                ChartSeriesExpVal chartSeries = chartArea.ChartSeries[seriesIndex];
                for (int pointIndex = 0; pointIndex < chartSeries.PointValues.Count; pointIndex++)
                {
                    StringBuilder pointValue = new StringBuilder();
                    // The series label goes first, with each '-' turned into ','. A null label
                    // appends nothing.
                    pointValue.Append(chartSeries.Label != null ? chartSeries.Label.Replace('-', ',') : chartSeries.Label).Append(',');
                    // Commas inside the X value become spaces, and then each '-' becomes ','. Null
                    // X values give an empty text.
                    string pointLabel = chartSeries.PointValues[pointIndex].X != null ? (chartSeries.PointValues[pointIndex].X.ToString().Contains(',') ? chartSeries.PointValues[pointIndex].X.ToString().Replace(',', ' ') : chartSeries.PointValues[pointIndex].X.ToString()) : "";
                    pointLabel = pointLabel != null ? pointLabel.Replace('-', ',') : "";
                    string pointXValue = chartSeries.PointValues[pointIndex].Y != null ? chartSeries.PointValues[pointIndex].Y.ToString() : "";
                    foreach (string labelName in pointValueLabels)
                    {
                        // The first label adds the point's X and Y. Each later label adds its name
                        // and the Y from the next series at the same point index. Example: label
                        // S1, X Jan, Y 10, next Y 20, names A then B gives "S1,Jan,10,B,20,". An
                        // empty X is always found, so it takes the second form every time.
                        if (!pointValue.ToString().Contains(pointLabel))
                        {
                            pointValue.Append(pointLabel).Append(',');
                            pointValue.Append(pointXValue).Append(',');
                        }
                        else
                        {
                            ChartSeriesExpVal singleSeriesChart = ((seriesIndex + 1) < chartArea.ChartSeries.Count) ? chartArea.ChartSeries[seriesIndex + 1] : chartArea.ChartSeries[seriesIndex];
                            string secondMetricValue = singleSeriesChart.PointValues[pointIndex].Y != null ? singleSeriesChart.PointValues[pointIndex].Y.ToString() : "";
                            pointValue.Append(labelName).Append(',').Append(secondMetricValue).Append(',');
                        }
                    }
                    pointValues.Add(pointValue.ToString());
                }
                
            }
        }

        private Dictionary<string, List<string>> WriteChartData(ChartModel chartModel, List<string> seriesGroups, List<string> categoryGroups, HashSet<string> pointValueLabels, List<string> pointValues, List<string> pointValuesNames)
        {

            // Joined group names are used inside the Y column names.
            string catagoryValue = string.Join("_", categoryGroups);
            string seriesValue = string.Join("_", seriesGroups);
            StringBuilder firstLine = new StringBuilder();
            StringBuilder valueLine = new StringBuilder();
            // Each series group extends the running prefix and adds a label column. Example:
            // groups Region and Year give Region_label and Region_Year_label.
            if (seriesGroups.Count > 0)
            {
                for (int index = 0; index < seriesGroups.Count; index++)
                {
                    firstLine.Append((index != 0) ? ("_" + seriesGroups[index]) : (seriesGroups[index] ?? ""));
                    valueLine.Append($"{firstLine}_label,");
                }
            }
            // A column for the first series name is added when there are no series groups, or when
            // there are several series names.
            if ((seriesGroups.Count > 0 && pointValueLabels.Count > 1) || seriesGroups.Count <= 0)
            {
                firstLine.Append((seriesGroups.Count > 0) ? ("_" + pointValueLabels.First()) : (pointValueLabels.First() ?? ""));
                valueLine.Append($"{firstLine}_label,");
            }

            // Worked example: series group Region, category Month, one series name and no data
            // element names. The header becomes
            // "Region_label,Region_Month_label,Region_Month_Value_Y" after the final comma is
            // trimmed.
            foreach (string labelName in pointValueLabels)
            {
                foreach (string categoryName in categoryGroups)
                {
                    // If the category name already appears in the header, a series or label column
                    // is added instead, and the category scan stops for this label.
                    if (!valueLine.ToString().Contains(categoryName ?? ""))
                    {
                        firstLine.Append($"_{categoryName}");
                        valueLine.Append($"{firstLine}_label,");
                    }
                    else
                    {
                        valueLine.Append(seriesGroups.Count > 0 ? (pointValueLabels.Count > 1 ? seriesValue + "_" + labelName + "_label," : seriesValue + "_label,") : labelName + "_label,");
                        break;
                    }
                }
                // Data element names are used one per label, in order, by removing the first each
                // time. Once they run out, the generic Value_Y column name is used.
                if (pointValuesNames.Count > 0)
                {
                    valueLine.Append(seriesGroups.Count > 0 ? (pointValueLabels.Count > 1 ? $"{seriesValue}_{labelName}_{catagoryValue}_{pointValuesNames[0]}_Y," : $"{seriesValue}_{catagoryValue}_{pointValuesNames[0]}_Y,") : $"{labelName}_{catagoryValue}_{pointValuesNames[0]}_Y,");
                    pointValuesNames.Remove(pointValuesNames[0]);
                }
                else
                {
                    valueLine.Append(seriesGroups.Count > 0 ? (pointValueLabels.Count > 1 ? $"{seriesValue}_{labelName}_{catagoryValue}_Value_Y," : seriesValue + "_" + catagoryValue + "_Value_Y," ) : (labelName + "_" + catagoryValue + "_Value_Y,"));

                }
            }
            // A chart outside a tablix writes its header and rows now. A chart inside a tablix
            // returns them, so that the header or the cell row can include them.
            if (!chartModel.IsTablixInnerChild && !chartModel.IsTablixChild)
            {
                this.AddLine(valueLine.ToString().TrimEnd(','));
                this.AddNewLine();
                foreach (string point in pointValues)
                {
                    this.AddLine(point);
                    this.AddNewLine();
                }
            }
            else
            {
                return new Dictionary<string, List<string>>() { { valueLine.ToString().TrimEnd(','), pointValues } };
            }
            return null;
        }

        /// <summary>
        /// Unlike the tablix overload, this returns true only when a dynamic group has children, or
        /// when some descendant does. A dynamic group with no children gives false.
        /// </summary>
        bool HasChildGroup(ChartGroupInfo chartGroup)
        {
            if (chartGroup.Type != ChartGroupTypes.Static && chartGroup.Groups != null && chartGroup.Groups.Count > 0)
            {
                return true;
            }
            if (chartGroup.Groups != null && chartGroup.Groups.Count > 0)
            {
                foreach (ChartGroupInfo childGroup in chartGroup.Groups)
                {
                    if (this.HasChildGroup(childGroup))
                    {
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Writes a standalone gauge panel using the first kind it has, checked in this order:
        /// radial gauges, linear gauges, then state indicators. The returned maps are not used
        /// here, because these gauges write their lines directly.
        /// </summary>
        void ProcessGuageModel(GaugeModel gaugeModel)
        {
            GaugePanel gauge = gaugeModel.ReportItem as GaugePanel;                  
            if (gauge.RadialGauges != null && gauge.RadialGauges.Count > 0)
            {
                ProcessRadialGauges(gaugeModel, gauge);
            }

            else if (gauge.LinearGauges != null && gauge.LinearGauges.Count > 0)
            {
                ProcessLinearGauges(gaugeModel, gauge);
            }

            else if (gaugeModel.GaugePanelProperties != null && gaugeModel.GaugePanelProperties.Indicators.Count > 0)
            {
                ProcessIndicatorModel(gaugeModel, gauge);
            }
        }

        /// <summary>
        /// Builds a name line and a list of value pieces for every scale of every radial gauge.
        /// Each gauge definition is paired by position with its evaluated properties. For each
        /// scale it adds min and max, each pointer value (empty when null) and each range's start
        /// and end. A gauge outside a tablix writes both lines and returns an empty map. A gauge
        /// inside a tablix returns a single entry from values to names.
        /// </summary>
        Dictionary<List<string>, string> ProcessRadialGauges(GaugeModel gaugeModel, GaugePanel gaugePanel)
        {
            string nameLine = "";
            List<string> valueLine = new List<string>();
            Dictionary<List<string>, string> outputResult = new Dictionary<List<string>, string>();

            if (gaugePanel!=null && gaugePanel.RadialGauges != null)
            {
                int panelIndex = 0;
                foreach (RadialGauge panel in gaugePanel.RadialGauges)
                {
                    GaugePropertiesExpVal gaugeProp = gaugeModel.GaugePanelProperties.RadialGauges[panelIndex++];
                    {
                        for (int i = 0; i < gaugeProp.GaugeScales.Count; i++)
                        {
                            GaugeScalePropertiesExpVal scaleProperties = gaugeProp.GaugeScales[i];
                            // Each name entry starts with a space and ends with a comma. Only the
                            // trailing comma of the whole line is trimmed before writing.
                            nameLine += $" {gaugeProp.Name}_{panel.GaugeScales[i].Name}_MinimumValue, {gaugeProp.Name}_{panel.GaugeScales[i].Name}_MaximumValue,";
                            if (panel.GaugeScales[i].GaugePointers != null)
                            {
                                foreach (GaugePointer gaugePointer in panel.GaugeScales[i].GaugePointers)
                                {
                                    nameLine += $" {panel.Name}_{gaugePointer.Name}_GaugeInputValue,";
                                }
                            }
                            if (panel.GaugeScales[i].GaugePointers != null && panel.GaugeScales[i].ScaleRanges != null)
                            {
                                foreach (ScaleRange range in panel.GaugeScales[i].ScaleRanges)
                                {
                                    nameLine += $" {panel.Name}_{range.Name}_StartValue, {panel.Name}_{range.Name}_EndValue,";
                                }
                            }
                            // The min and max of one scale form a single piece. After the pieces
                            // are joined with commas, a scale with 0 to 100 and a pointer at 42
                            // gives "0,100,42".
                            valueLine.Add(
                               $"{scaleProperties.MinimumValue.Value},{scaleProperties.MaximumValue.Value}");
                            if (scaleProperties.ScalePointer != null)
                            {
                                foreach (PointerExpVal gaugePointer in scaleProperties.ScalePointer)
                                {
                                    valueLine.Add(gaugePointer.Value != null ? gaugePointer.Value.Value.ToString() : "");
                                }
                            }
                            if (scaleProperties.ScaleRange != null)
                            {
                                foreach (ScaleRangeExpVal range in scaleProperties.ScaleRange)
                                {
                                    valueLine.Add($"{range.StartValue.Value.ToString()},{range.EndValue.Value.ToString()}");
                                }
                            }
                        }
                }
                }
            }
            // Standalone gauges write the name line, a break, the value line and a break, then
            // return an empty map.
            if (!gaugeModel.IsTablixInnerChild && !gaugeModel.IsTablixChild)
            {
                resultStringLines.Add(nameLine.TrimEnd(','));
                AddNewLine();
                string valueString = string.Join(",", valueLine);
                resultStringLines.Add(valueString);
                AddNewLine();
                return new Dictionary<List<string>, string>();
            }
            else
            {

                outputResult.Add(valueLine, nameLine);
                return outputResult;
            }
        }

        /// <summary>
        /// Linear counterpart of ProcessRadialGauges, with the same positional pairing, the same
        /// name and value layout, and the same split between standalone and nested output.
        /// </summary>
        Dictionary<List<string>, string> ProcessLinearGauges(GaugeModel gaugeModel, GaugePanel gaugePanel)
        {
            string nameLine = "";
            List<string> valueLine = new List<string>();
            Dictionary<List<string>, string> outputResult = new Dictionary<List<string>, string>();

            if (gaugePanel != null && gaugePanel.LinearGauges != null)
            {
                int panelIndex = 0;
                foreach (LinearGauge panel in gaugePanel.LinearGauges)
                {
                    GaugePropertiesExpVal gaugeProp = gaugeModel.GaugePanelProperties.LinearGauges[panelIndex++];
                    {
                        for (int i = 0; i < gaugeProp.GaugeScales.Count; i++)
                        {
                            GaugeScalePropertiesExpVal scaleProperties = gaugeProp.GaugeScales[i];
                            nameLine += $" {gaugeProp.Name}_{panel.GaugeScales[i].Name}_MinimumValue, {gaugeProp.Name}_{panel.GaugeScales[i].Name}_MaximumValue,";
                            if (panel.GaugeScales[i].GaugePointers != null)
                            {
                                foreach (GaugePointer gaugePointer in panel.GaugeScales[i].GaugePointers)
                                {
                                    nameLine += $" {panel.Name}_{gaugePointer.Name}_GaugeInputValue,";
                                }
                            }
                            if (panel.GaugeScales[i].GaugePointers != null && panel.GaugeScales[i].ScaleRanges != null)
                            {
                                foreach (ScaleRange range in panel.GaugeScales[i].ScaleRanges)
                                {
                                    nameLine += $" {panel.Name}_{range.Name}_StartValue, {panel.Name}_{range.Name}_EndValue,";
                                }
                            }
                            valueLine.Add(
                               $"{scaleProperties.MinimumValue.Value},{scaleProperties.MaximumValue.Value}");
                            if (scaleProperties.ScalePointer != null)
                            {
                                foreach (PointerExpVal gaugePointer in scaleProperties.ScalePointer)
                                {
                                    valueLine.Add(gaugePointer.Value != null ? gaugePointer.Value.Value.ToString() : "");
                                }
                            }
                            if (scaleProperties.ScaleRange != null)
                            {
                                foreach (ScaleRangeExpVal range in scaleProperties.ScaleRange)
                                {
                                    valueLine.Add($"{range.StartValue.Value.ToString()},{range.EndValue.Value.ToString()}");
                                }
                            }
                        }
                    }
                }
            }
            if (!gaugeModel.IsTablixInnerChild && !gaugeModel.IsTablixChild)
            {
                resultStringLines.Add(nameLine.TrimEnd(','));
                AddNewLine();
                string valueString = string.Join(",", valueLine);
                resultStringLines.Add(valueString);
                AddNewLine();
                return new Dictionary<List<string>, string>();
            }
            else
            {

                outputResult.Add(valueLine, nameLine);
                return outputResult;
            }
        }

        /// <summary>
        /// Writes a header and a value line for state indicators. Each indicator contributes a
        /// StateName column and start and end columns for each of its states. The value line names
        /// the state whose range contains the indicator's data value, followed by the start and end
        /// of every state. Example: states Low 0 to 50 and High 50 to 100 with data 70 give
        /// "High,0,50,50,100".
        /// </summary>
        void ProcessIndicatorModel(GaugeModel gaugeModel, GaugePanel gaugePanel)
        {
            string nameLine = "";
            int indicatorPosition = 0;
            foreach (StateIndicator indicator in gaugePanel.StateIndicators)
            {
                nameLine = nameLine + indicator.Name + "_StateName,";
                nameLine = nameLine + string.Join(",", indicator.IndicatorStates.Select((indicatorStyle) =>
                {
                    return $" {indicator.Name}_{indicatorStyle.Name}_StartValue, {indicator.Name}_{indicatorStyle.Name}_EndValue";
                })) + ",";
            }
            resultStringLines.Add(nameLine.TrimEnd(','));
            AddNewLine();
            nameLine = "";
            foreach (IndicatorsExpVal indicatorProp in gaugeModel.GaugePanelProperties.Indicators)
            {
                // Each evaluated indicator is paired with a definition through indicatorPosition.
                // That position moves only when a matching state is written, so the pairing
                // follows the matches.
                StateIndicator indicator = gaugePanel.StateIndicators[indicatorPosition];
                for (int i = 0; i < indicatorProp.IndicatorState.Count; i++)
                {
                    // The range test includes both ends, so a value equal to a bound matches the
                    // state.
                    if ((indicatorProp.IndicatorState[i].StartValue.Value <= indicatorProp.IndicatorData.Value) && (indicatorProp.IndicatorData.Value <= indicatorProp.IndicatorState[i].EndValue.Value))
                    {
                        if (indicatorProp.IndicatorState[i] != null)
                        {
                            int index = i;
                            for (int j = 0; j < indicator.IndicatorStates.Count; j++)
                            {
                                // The evaluated state is matched to its definition by comparing
                                // the start and end values as ordinal strings.
                                if (indicatorProp.IndicatorState[index].StartValue.Value.ToString().Equals(indicator.IndicatorStates[j].StartValue.Value, StringComparison.Ordinal))
                                {
                                    if (indicatorProp.IndicatorState[index].EndValue.Value.ToString().Equals(indicator.IndicatorStates[j].EndValue.Value, StringComparison.Ordinal))
                                    {
                                        nameLine = nameLine + indicator.IndicatorStates[j].Name + ",";
                                        foreach (IndicatorState indicatorState in indicator.IndicatorStates)
                                        {
                                            nameLine = nameLine + indicatorState.StartValue.Value + "," + indicatorState.EndValue.Value + ",";
                                        }
                                        indicatorPosition++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            resultStringLines.Add(nameLine.TrimEnd(','));
            AddNewLine();
        }

        /// <summary>
        /// Appends a nested gauge's name line to the header being built. Linear gauges are checked
        /// before radial ones here, which is the reverse of ProcessGuageModel. The gauge must be
        /// inside a tablix, so that the returned map has an entry.
        /// </summary>
        void WriteGaugeModel(GaugeModel gaugeModel,ref string nameLine)
        {
            GaugePanel gauge = gaugeModel.ReportItem as GaugePanel;
            if (gauge.LinearGauges != null && gauge.LinearGauges.Count > 0)
            {
                Dictionary<List<string>, string> outputResult = this.ProcessLinearGauges(gaugeModel, gauge);
                nameLine += outputResult.Values.First();
                return;
            }
            if (gauge.RadialGauges != null && gauge.RadialGauges.Count > 0)
            {
                Dictionary<List<string>, string> outputResult = this.ProcessRadialGauges(gaugeModel, gauge);
                nameLine += outputResult.Values.First();
            }
        }


        /// <summary>
        /// Folds a nested chart or gauge into the row text built so far, and stores the result in
        /// valueStringLines under a text key. Returns null for any other model, and the caller then
        /// keeps its own text. Dictionary.Add requires that the key is not already present in the
        /// map.
        /// </summary>
        Dictionary<string, List<string>> ProcessNestedReportItems(object reportModel, string valueLine, Dictionary<string, List<string>> valueStringLines)
        {
            List<string> addingValues = new List<string>();
            if (reportModel is ChartModel)
            {
                string valueStringLine = valueLine;
                ChartModel chartModel = reportModel as ChartModel;
                Dictionary<string, List<string>> outputResult = ProcessChartModel(chartModel);
                // Each chart point row is prefixed with the current row text, and its trailing
                // comma is trimmed. Together they form the lines stored under that prefix.
                foreach (string pointValue in outputResult != null ? outputResult.Values.First() : new List<string>())
                {
                    addingValues.Add(valueStringLine + pointValue.TrimEnd(','));
                }
                valueStringLines.Add(valueLine, addingValues);
                return valueStringLines;
            }
            else if (reportModel is GaugeModel)
            {
                GaugeModel gaugeModel = reportModel as GaugeModel;
                GaugePanel gauge = gaugeModel.ReportItem as GaugePanel;
                if (gauge != null && gauge.RadialGauges != null && gauge.RadialGauges.Count > 0)
                {
                    Dictionary<List<string>, string> outputResult = ProcessRadialGauges(gaugeModel, gauge);
                    addingValues.AddRange(outputResult.Keys.First().ToList());
                    // Gauge values are appended to the row text, and the extended text becomes the
                    // key. WriteCellData reads it back as the new row text.
                    valueLine += string.Join(",", addingValues);
                }
                else if (gauge != null && gauge.LinearGauges != null && gauge.LinearGauges.Count > 0)
                {
                    Dictionary<List<string>, string> outputResult = ProcessLinearGauges(gaugeModel, gauge);
                    addingValues.AddRange(outputResult.Keys.First().ToList());
                    valueLine += string.Join(",", addingValues);
                }
                valueStringLines.Add(valueLine, addingValues);
                return valueStringLines;
            }
            return null;
        }

        /// <summary>
        /// Builds one output row from the current values in column order. Each value is qualified
        /// as in WriteNonDataRegionModels. Nested charts and gauges replace the row text with the
        /// key that ProcessNestedReportItems returns. The row is written unless every value is
        /// null. Example: three columns that are all null give a count of 3 against 3, and no line.
        /// </summary>
        private void WriteCellData()
        {
            string data = string.Empty;
            // Despite its name, this counts the columns whose value is null.
            int dataItemsNotNullCount = 0;
            int chartItemPos = -1;
            int count = dataItemObjects.Count();
            Dictionary<string, List<string>> ValueStringLines = new Dictionary<string, List<string>>();
            foreach (KeyValuePair<string, object> dataItem in this.dataItemObjects)
            {
                ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                object dataItemValue = this.dataItemObjectValues[dataItem.Key];

                if (dataItemValue == null)
                {
                    dataItemsNotNullCount++;
                }

                if (!String.IsNullOrEmpty(data))
                {
                    data += fieldDelimiter;
                }
                bool qualifierNeedToApply = false;
                string decimalSeparator = !String.IsNullOrEmpty(fieldDelimiter) ? fieldDelimiter : Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                string groupSeparator = !String.IsNullOrEmpty(fieldDelimiter) ? fieldDelimiter : Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
                if ((decimalSeparator == fieldDelimiter) || (groupSeparator == fieldDelimiter))
                {
                    qualifierNeedToApply = true;
                    data += qualifier;
                }
                // A null value adds nothing, so it appears as an empty qualified field.
                data += dataItemValue != null ? dataItemValue.ToString() : null;
                if (qualifierNeedToApply)
                {
                    qualifierNeedToApply = true;
                    data += qualifier;
                }
                if (!(dataItem.Value is TextboxModel) && !(dataItem.Value is RectangleModel))
                {
                    // Remembers the column index of a chart. A gauge seen later resets it to -1.
                    chartItemPos = (dataItem.Value is ChartModel) ? dataItemObjects.Keys.ToList().IndexOf(dataItem.Key) : -1;
                    ValueStringLines = ProcessNestedReportItems(dataItem.Value, data, ValueStringLines);
                    data = ValueStringLines != null ? ValueStringLines.Keys.Last() : string.Empty;
                }
                else if (dataItem.Value is RectangleModel)
                {
                    RectangleModel rectangleModel = dataItem.Value as RectangleModel;
                    if (rectangleModel.ReportItemModelers.Count > 0)
                    {
                        foreach (IReportItemModeler childItemModel in rectangleModel.ReportItemModelers)
                        {
                            ReportUtil.ValidateReportCancellationRequested(ReportModel);//Bug 987280:Need to validate the report cancellation

                            Dictionary<string, List<string>> nestedLines = ProcessNestedReportItems(childItemModel, data, ValueStringLines);
                            ValueStringLines = nestedLines ?? ValueStringLines;
                            data = nestedLines != null ? ValueStringLines.Keys.Last() : data;
                            // When the row now ends with the qualifier, it is cut back to before
                            // its last field delimiter. This drops the rectangle's own placeholder
                            // field. Example: "x","" becomes "x".
                            if(data.EndsWith(qualifier))
                            data = data.LastIndexOf(fieldDelimiter) >= 0 ? data.Substring(0, data.LastIndexOf(qualifier)).Substring(0, data.LastIndexOf(fieldDelimiter)) : string.Empty;
                        }
                    }
                }
            }
            // When a chart column is followed by another column, each chart row is written on its
            // own line with the next column's raw value appended after a comma.
            if (chartItemPos != -1 && chartItemPos < count - 1)
            {
                KeyValuePair<string, object> chartDataItem = dataItemObjects.ElementAt(chartItemPos + 1);
                object dataItemValue = this.dataItemObjectValues[chartDataItem.Key];
                foreach (string items in ValueStringLines.Values.First())
                {
                    this.AddLine(items + "," + dataItemValue);
                    this.AddNewLine();
                }
            }
            // The combined row is also written, unless every column value was null.
            if(dataItemsNotNullCount != count)
            { 
               this.AddLine(data);
               this.AddNewLine();
            }
        }

        /// <summary>
        /// Stores the current text of an evaluated text box as its column value. The paragraphs are
        /// joined with "\n" unless suppressLineBreaks is set. A hidden text box, or one without an
        /// expression, stores an empty string, and WriteCellData counts that as present. Names that
        /// were never registered as columns are ignored.
        /// </summary>
        void WriteCell(IReportItemModeler model)
        {
            if (model.ModelType == ModelType.TextBoxModel && model.ReportItem.DataElementOutput != DataElementOutputs.NoOutput)
            {
                TextboxModel textModel = (model as TextboxModel);
                string writingValue = string.Empty;
                if (!textModel.Hidden && textModel.hasExpression)
                {
                    if (textModel.ParaExpval != null && textModel.ParaExpval.Count > 0)
                    {
                        List<ParagraphExpval> ParagraphList = textModel.ParaExpval;
                        for (int para = 0; para < ParagraphList.Count; para++)
                        {
                            if (ParagraphList[para].Runs != null && ParagraphList[para].Runs.Count > 0)
                            {
                                foreach (TextRunExpval textRun in ParagraphList[para].Runs)
                                {

                                    if (useFormattedValues)
                                        writingValue += textRun.Text;
                                    else
                                        writingValue += textRun.RunText?.ToString();
                                }
                            }
                            writingValue = (para != ParagraphList.Count - 1 && !suppressLineBreaks) ? writingValue + "\n" : writingValue;
                        }
                    }
                }
                // Embedded quotes are always doubled. With an empty qualifier, the value is also
                // wrapped in quotes, because WriteCellData will not add any.
                if (!String.IsNullOrEmpty(writingValue) && writingValue.Contains("\""))
                {
                    writingValue = string.IsNullOrEmpty(qualifier) ? 
                        "\"" + writingValue.Replace("\"", "\"\"") + "\"": writingValue.Replace("\"", "\"\"");
                }
                // With export sanitization enabled, non-empty values are passed through the
                // sanitizer together with the configured prefixes before they are stored.
                if(SecurityOptions != null && SecurityOptions.ContentSanitization == ContentSanitization.Export && !string.IsNullOrEmpty(writingValue))
                {
                    writingValue = ReportUtil.TextboxContentSanitaization(writingValue, SecurityOptions.ContentSanitizedPrefixes);
                }
                if (this.dataItemObjectValues.ContainsKey(textModel.Name))
                {
                    this.dataItemObjectValues[textModel.Name] = writingValue;
                }
            }
        }
        #endregion
    }
}
