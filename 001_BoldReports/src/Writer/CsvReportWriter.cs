namespace BoldReports.Writer
{
    using BoldReports.Web;
    using BoldReports.RDL.Internal;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Web;
    using Data = BoldReports.RDL.Data;
    using Internal = BoldReports.RDL.Internal;
    /// <summary>
    /// This class is used to convert the report as CSV file.
    /// </summary>
    public partial class CsvReportWriter : ReportWriter
    {
        internal List<string> resultStringLines;
        internal Dictionary<string, object> fieldValues;
        internal static bool useObsoleteExcelRendering;
        internal static bool useObsoleteExcelAdvRendering;
        List<string> groupItemsStack;
        Dictionary<string, List<string>> groupItems;
        Dictionary<string, object> dataItemObjects;
        Hashtable dataItemObjectValues;
        /// <summary>
        /// This is a string containing value, which is used to specify a field/column delimiter.
        /// </summary>
        string fieldDelimiter = ",";
        
        [SuppressMessage("Microsoft.Performance", "CA1823: Avoid unused private fields")]
        string fileExtension = ".CSV";

        /// <summary>
        /// The character(sting will be trimmed to single char) used for text qualification.
        /// </summary>
        string qualifier = "\"";

        /// <summary>
        /// Represents the character or characters used to indicate the end of a record(line).
        /// </summary>
        string recordDelimiter = Environment.NewLine;

        /// <summary>
        /// This option specifies whether to remove cr/lf values from the exported CSV file
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823: Avoid unused private fields")]
        bool suppressLineBreaks;

        /// <summary>
        /// This option specifies whether the exported data should be the ReportItem value or formatted text value
        /// </summary>
        bool useFormattedValues = true;

        /// <summary>
        /// This Field represents the Encoding value which should be used while exporting CSV.
        /// </summary>
        Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Creates a new instance of CsvReportWriter class.
        /// </summary>
        public CsvReportWriter()
        {
            DataSources = new ReportDataSourceCollection();
        }


        /// <summary>
        /// Creates a new writer with the report name from the filename passed.Note that in this constructor 
        /// the datasource programmed need not set because for all datasource that are inside the report the 
        /// program need not set since the object is loaded with the rdlfile passed.
        /// </summary>
        /// <param name="rdlFileName">Represents the report filename.The file must exist physically in the the 
        /// directory of the Project</param>
        public CsvReportWriter(string rdlFileName)
            : this()
        {
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }

            this.ReportPath = rdlFileName;
        }

        /// <summary>
        /// Creates a new writer with the Stream that represents the report.Note that in this constructor the 
        /// datasource programmed need not set because for all datasource that are inside the report the program 
        /// need not set since the object is loaded with the rdlstream passed.
        /// </summary>
        /// <param name="rdlStream"></param>
        public CsvReportWriter(Stream rdlStream)
            : this()
        {
            if (rdlStream == null || rdlStream.Length == 0)
            {
                throw new ArgumentException("Stream is null or empty");
            }

            rdlStream.Position = 0;
            LoadReport(rdlStream);
        }

        /// <summary>
        /// Creates a new writer with the report name from the filename passed and ReportDataSourceCollection 
        /// which represents the datasource that need to passed for that report file.Enter all the datasource 
        /// that need for the report in the rdlFile into the ReportDataSourceCollection object.
        /// </summary>
        /// <param name="rdlFileName"> Represents the report filename.The file must exist physically in the 
        /// the directory of the Project</param>
        /// <param name="reportDataSources">Programmer must set the Datasources, otherwise while converting the
        /// pdf writer will prompt error.</param>
        public CsvReportWriter(string rdlFileName, ReportDataSourceCollection reportDataSources)
            : this()
        {
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                throw new ArgumentException("Filename should be null or empty");
            }

            if (reportDataSources == null)
            {
                throw new ArgumentException("Datasource should be null");
            }

            this.ReportPath = rdlFileName;
            DataSources = reportDataSources;
        }

        /// <summary>
        /// Creates a new writer with the report name from the filename passed and ReportDataSourceCollection 
        /// which represents the datasource that need to passed for that report file.Enter all the datasource 
        /// that need for the report in the rdlFile into the ReportDataSourceCollection object.
        /// </summary>
        /// <param name="rdlStream">This stream represents the report on which to perform the action.</param>
        /// <param name="reportDataSources">Programmer must set the Datasources, otherwise while converting the
        /// pdf writer will prompt error</param>
        public CsvReportWriter(Stream rdlStream, ReportDataSourceCollection reportDataSources)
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

            rdlStream.Position = 0;
            LoadReport(rdlStream);
            DataSources = reportDataSources;
        }

        /// <summary>
        /// It sends the csv output stream as a file attachment to the client.
        /// </summary>
        /// <param name="fileName">This is string value which represents the name of the File.</param> 
        /// <param name="response">This is HttpResponse object.</param>
        public void Save(string fileName, HttpResponse response)
        {
            if (ReportModel.HasReport)
            {
                if (ReportModel.HasReport)
                {
                    response.ClearContent();
                    response.Expires = 0;
                    response.Buffer = true;
                    response.AddHeader("content-disposition", "attachment; filename=" + fileName);
                    response.AddHeader("Content-Type", "text/csv");
                    response.Clear();
                    //Generates the Csv report.
                    this.Save(response.OutputStream);
                    response.Flush();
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
        /// This method is used to convert the stream of a loaded report to csv file.
        /// If a file saved with this method,this file can opened in the MS Excel.
        /// <example>
        /// <code>
        /// CsvReportWriter csvWriter= new CsvReportWriter(@"../../Data/Report_1.rdl");
        /// CsvWriterOptions csvOptions = new CsvWriterOptions();
        /// csvOptions.RecordDelimiter = "\r\n";
        /// csvOptions.FieldDelimiter = "\t";
        /// csvOptions.Qualifier = "";
        /// csvOptions.SuppressLineBreaks = false;
        /// csvOptions.UseFormattedValues = true;
        /// csvWriter.CsvOptions = csvOptions;
        /// using (ProcessingReport report = new ProcessingReport("Writing the csv file", csvWriter as ReportWriter, false))
        /// {
        ///    Stream stream = new FileStream("Output.csv", FileMode.Create, FileAccess.Write);
        ///    csvWriter.Save(stream);
        /// }
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="csvStream">This stream represents the csv file.</param>
        public new void Save(Stream csvStream)
        {
            this.fieldValues = new Dictionary<string, object>();
            this.resultStringLines = new List<string>();

            this.RaiseWriterProgressStartedEvent(
                new WriterProgressStartedEventArgs
                {
                    Format = "CSV"
                });
            this.RaiseWriterProgressChangedEvent(
                new WriterProgressChangedEventArgs
                {
                    Format = "CSV"
                });

            try
            {
                if (useObsoleteExcelAdvRendering)
                {
                    ExcelWriterAdv excelWriter = new ExcelWriterAdv();

                    if (this.CsvOptions != null)
                    {
                        this.qualifier = this.CsvOptions.Qualifier;
                        this.recordDelimiter = this.CsvOptions.RecordDelimiter;
                        this.fieldDelimiter = this.CsvOptions.FieldDelimiter;
                        this.suppressLineBreaks = this.CsvOptions.SuppressLineBreaks;
                        this.useFormattedValues = this.CsvOptions.UseFormattedValues;
                        this.suppressLineBreaks = this.CsvOptions.SuppressLineBreaks;
                    }

                    excelWriter.isCsvExportCall = true;
                    excelWriter.useFormattedValues = this.useFormattedValues;
                    excelWriter.PageSettings = this.PageSettings;
                    excelWriter.DataSources = this.DataSources;
                    excelWriter.ReportModel = this.ReportModel;
                    excelWriter.CsvOptions = this.CsvOptions;

                    excelWriter.ExcelOptions = new ExcelOptions();
                    excelWriter.ExcelOptions.DisableCellFormat = DisableCellFormat.All;
                    excelWriter.Save(csvStream);
                    this.UnWireEvents(excelWriter);
                    excelWriter.Dispose();
                    excelWriter = null;
                }
                else if (useObsoleteExcelRendering)
                {
                    ExcelWriterAdv excelWriter = new ExcelWriterAdv();

                    if (this.CsvOptions != null)
                    {
                        this.qualifier = this.CsvOptions.Qualifier;
                        this.recordDelimiter = this.CsvOptions.RecordDelimiter;
                        this.fieldDelimiter = this.CsvOptions.FieldDelimiter;
                        this.suppressLineBreaks = this.CsvOptions.SuppressLineBreaks;
                        this.useFormattedValues = this.CsvOptions.UseFormattedValues;
                        this.suppressLineBreaks = this.CsvOptions.SuppressLineBreaks;
                    }

                    excelWriter.isCsvExportCall = true;
                    excelWriter.useFormattedValues = this.useFormattedValues;
                    excelWriter.PageSettings = this.PageSettings;
                    excelWriter.DataSources = this.DataSources;
                    excelWriter.ReportModel = this.ReportModel;
                    excelWriter.CsvOptions = this.CsvOptions;

                    excelWriter.ExcelOptions = new ExcelOptions();
                    excelWriter.ExcelOptions.DisableCellFormat = DisableCellFormat.All;
                    excelWriter.Save(csvStream);
                    this.UnWireEvents(excelWriter);
                    excelWriter.Dispose();
                    excelWriter = null;
                }
                else
                {
                    this.UpdateReportModel();

                    if (this.CsvOptions != null)
                    {
                        this.qualifier = this.CsvOptions.Qualifier;
                        this.recordDelimiter = this.CsvOptions.RecordDelimiter;
                        this.fieldDelimiter = this.CsvOptions.FieldDelimiter;
                        this.suppressLineBreaks = this.CsvOptions.SuppressLineBreaks;
                        this.useFormattedValues = this.CsvOptions.UseFormattedValues;
                        this.suppressLineBreaks = this.CsvOptions.SuppressLineBreaks;
                        this.encoding = this.CsvOptions.Encoding;
                        this.fileExtension = this.CsvOptions.FileExtension;
                    }

                    try
                    {
                        this.ProcessReportItemModels(this.ReportModel.BodyReportItemModels, null);
                    }
                    catch (Exception exception)
                    {
                        ReportErrorOccurredEventArgs eventArgs = new ReportErrorOccurredEventArgs
                        {
                            Exception = exception
                        };

                        this.RaiseReportErrorOccurredEvent(eventArgs);
                    }

                    var streamWriter = new StreamWriter(csvStream, this.encoding);
                    if (this.resultStringLines != null && this.resultStringLines.Count > 0)
                    {
                        foreach (string line in this.resultStringLines)
                        {
                            streamWriter.Write(line);
                        }
                    }
                    else
                    {
                        streamWriter.Write(" ");
                    }

                    this.resultStringLines = null;
                    streamWriter.Flush();
                }
            }
            catch (Exception exception)
            {
                ReportErrorOccurredEventArgs eventArgs = new ReportErrorOccurredEventArgs
                {
                    Exception = exception
                };

                this.RaiseReportErrorOccurredEvent(eventArgs);
            }

            this.RaiseWriterProgressCompletedEvent(new WriterProgressCompletedEventArgs { Format = "CSV" });
        }

        /// <summary>
        /// This method is used to convert the loaded report to csv file with the file name given.
        /// If a file saved with this method,this file can opened in the MS Excel.
        /// <example>
        /// <code>
        /// //Loads the Sales Order Detail Report to csvWriter object.
        /// CsvReportWriter csvWriter = new CsvReportWriter(@"../../Data/SalesOrderDetail.rdl");
        /// //Assigns the dataset values to the csvwriter objects.
        /// csvWriter.DataSources = this.DataSets;
        /// //Creates a instance of CsvWriteroptions.
        /// CsvWriterOptions csvOptions = new CsvWriterOptions();
        /// //updates the CSVWriteroptions with changes user changes
        /// csvOptions.EliminateHeader = true;
        /// csvOptions.Qualifier = string.Empty;
        /// csvWriter.CsvOptions = csvOptions;
        /// //Converts the report as .csv by passing the FileName and FileStream
        /// csvWriter.Save(@"../../Output/Csv/SalesOrderDetail.csv");
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="csvFileName">This is a string which represents the name of the csv file where the stream will 
        /// be saved.</param>
        public new void Save(string csvFileName)
        {
            using (FileStream stream = new FileStream(csvFileName, FileMode.Create))
            {
                this.Save(stream);
            }
        }

        #region Private Method

        /// <summary>
        /// This method is used to update the report model of the loaded report.
        /// </summary>
        private void UpdateReportModel()
        {
            try
            {
                if (!this.ReportModel.IsEvaluatedReport)
                {
                    if (this.DataSources.Count == 0)
                    {
                        this.ReportModel.InitilizeReport();
                    }
                    else
                    {
                        this.ReportModel.IsRDLC = true;
                        this.ReportModel.DataSources = this.DataSources;
                        this.ReportModel.InitilizeReport();
                    }

                    this.ReportModel.Evaluate();
                }
                else
                {
                    this.ReportModel.EvaluateRenderFormat();
                }

                if (this.ReportModel.ExceptionDetails != null &&
                    this.ReportModel.ExceptionDetails.Count > 0)
                {
                    throw new Exception(this.ReportModel.ExceptionDetails[0].Message);
                }
            }
            catch (Exception exception)
            {
                if (exception is RDL.Internal.ReportException)
                {
                    throw;
                }

                RDL.Internal.ReportUtil.LogUnknownException(
                                    this.ReportModel.CommonProperties,
                                    "RE0580",
                                    "CSV Export",
                                    exception,
                                    "UpdateReportModel",
                                    "CSVWriter");
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// This method is used to write the new line based on Report Items.
        /// </summary>
        private void AddNewLine()
        {
            this.resultStringLines.Add(this.recordDelimiter);
        }

        /// <summary>
        /// This method is used to write the given line string into the cvs stream based on Report Items.
        /// </summary>
        /// <param name="line">Line which should be written into the cvs stream.</param>
        private void AddLine(string line)
        {
            this.resultStringLines.Add(line);
        }

        /// <summary>
        /// This method is used to process all the reportitem model and write it into the stream.
        /// It will process all tablix content first and write to the stream and then it process non datain region model
        ///  content and write it into the stream
        /// </summary>
        /// <param name="modeles">It represents the list of all report item models which should be processed.</param>
        /// <param name="container">It represents the container of the report item models. If report item is under the container
        /// then contain the container otherwise it would be null.</param>
        private void ProcessReportItemModels(List<Data.IReportItemModeler> modeles, Data.IReportItemModeler container)
        {
            List<Data.IReportItemModeler> writableModels = new List<Data.IReportItemModeler>();
            List<Data.IReportItemModeler> pendingModels = new List<Data.IReportItemModeler>();
            this.ProcessReportItemModels(modeles, container, writableModels, pendingModels);

            if (writableModels.Count > 0)
            {
                this.WriteNonDataRegionModels(writableModels);
            }

            if (pendingModels.Count > 0)
            {
                if (writableModels.Count > 0)
                {
                    this.AddNewLine();
                }

                for (int index = 0; index < pendingModels.Count; index++)
                {
                    if (index > 0)
                    {
                        this.AddNewLine();
                    }

                    this.ProcessReportItemModels(new List<Data.IReportItemModeler> { pendingModels[index] }, pendingModels[index].ContainerModel);
                }
            }
        }

        /// <summary>
        /// This method is used to write the NonDataRegion Report Item Models. It is processed after non tablix symbol collected
        /// and then convert the corresponding value into the string based on the csv writer option.
        /// </summary>
        /// <param name="modeles">It represents the non data region models which should be written to the stream.</param>
        private void WriteNonDataRegionModels(List<Data.IReportItemModeler> modeles)
        {
            string fieldNameLine = string.Empty;
            string fieldValueLine = string.Empty;
            
            foreach (Data.IReportItemModeler nDataRegionModel in modeles)
            {
                if (nDataRegionModel.ModelType == Internal.ModelType.TextBoxModel)
                {
                    RDL.ItemModel.TextboxModel textBox = nDataRegionModel as RDL.ItemModel.TextboxModel;

                    if (textBox.hasExpression)
                    {
                        if (!string.IsNullOrEmpty(fieldNameLine))
                        {
                            fieldNameLine += this.fieldDelimiter;
                            fieldValueLine += this.fieldDelimiter;
                        }

                        bool shouldQualify = false;
                        string decimalSeparator = string.IsNullOrEmpty(fieldDelimiter) ? System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator : fieldDelimiter;
                        string groupSeperator = string.IsNullOrEmpty(fieldDelimiter) ? System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator : fieldDelimiter;

                        if (decimalSeparator == fieldDelimiter || groupSeperator == fieldDelimiter)
                        {
                             shouldQualify = true;
                             fieldValueLine += this.qualifier;
                        }

                        fieldNameLine += nDataRegionModel.ReportItem.Name;
                        if (textBox.ParaExpval != null && textBox.ParaExpval.Count > 0 && !textBox.TextBoxProperties.HideDuplicate)
                        {
                           
                            foreach (RDL.ItemModel.ParagraphExpval para in textBox.ParaExpval)
                            {
                                if (para.Runs != null && para.Runs.Count > 0)
                                {
                                    foreach (RDL.ItemModel.TextRunExpval textRun in para.Runs)
                                    {
                                        if (this.useFormattedValues)
                                        {
                                            fieldValueLine += (textRun.Text != null) ? textRun.Text.Replace("\"", "\"\"") : textRun.Text;
                                        }
                                        else
                                        {
                                            fieldValueLine += (textRun.RunText != null) ? textRun.RunText.ToString().Replace("\"", "\"\"") : textRun.RunText;
                                        }
                                    }
                                }
                            }
                        }

                        if (shouldQualify)
                        { 
                            fieldValueLine += this.qualifier;
                        }
                    }
                }
            }

            this.AddLine(fieldNameLine);
            this.AddNewLine();
            this.AddLine(fieldValueLine);
        }

        /// <summary>
        /// This method is used to process the report item collection either Report Item Collection of Report
        /// or Report Item Collection of container whose visibility are false.
        /// </summary>
        /// <param name="modeles">It represents the Report Item Collection which should be processed.</param>
        /// <param name="container">It represents the container in which report item models are placed.</param>
        /// <param name="writableModels">It represents the temporary storage for non tablix report item models.</param>
        /// <param name="pendingModels">Report item models other than tablix and rectangle and non tablix report item models stored as pending.</param>
        private void ProcessReportItemModels(List<Data.IReportItemModeler> modeles, Data.IReportItemModeler container, List<Data.IReportItemModeler> writableModels, List<Data.IReportItemModeler> pendingModels)
        {
            bool isNewLineAdded = false;
            IEnumerable<Data.IReportItemModeler> itemModels = modeles.Where(item => item.ContainerModel == container && !item.Hidden);
            foreach (Data.IReportItemModeler itemModel in itemModels)
            {
                if (itemModel.ReportItem != null && itemModel.ReportItem.DataElementOutput == RDL.DOM.DataElementOutputs.NoOutput)
                {
                    continue;
                }

                if (isNewLineAdded)
                {
                    this.AddNewLine();
                    isNewLineAdded = false;
                }

                if (itemModel.ModelType == Internal.ModelType.TablixModel || (itemModel.ModelType == Internal.ModelType.SubReportModel && !itemModel.IsTablixChild && !itemModel.IsTablixInnerChild))
                {
                    if (writableModels.Count > 0)
                    {
                        pendingModels.Add(itemModel);
                    }
                    else
                    {
                        if (itemModel.ModelType == Internal.ModelType.TablixModel)
                        {
                            this.ProcessTablixModel(itemModel as RDL.ItemModel.TablixModel);
                        }
                        isNewLineAdded = true;
                    }
                }
                else if (itemModel.ModelType == Internal.ModelType.TextBoxModel)
                {
                    writableModels.Add(itemModel);
                }
                else if (itemModel.ModelType == Internal.ModelType.RectangleModel)
                {
                    this.ProcessReportItemModels(itemModel.ReportItemModelers, itemModel, writableModels, pendingModels);
                }
            }
        }

        /// <summary>
        /// This method is used to process the tablix model.
        /// 1. If it is first tablix report item means with no data elements or items to process. First it would process
        /// all the items and add it to the corresponding storage.
        /// 2. If it is not first tablix model.Then it process the columns labels and then row group content. After
        /// writing tablix model tablix reportitem data would be removed.
        /// </summary>
        /// <param name="tablixModel">It represents the tablix model.</param>
        private void ProcessTablixModel(RDL.ItemModel.TablixModel tablixModel)
        {
            bool firstTablix = true;
            if (this.dataItemObjects == null)
            {
                this.dataItemObjects = new Dictionary<string, object>();
                this.groupItemsStack = new List<string>();
                this.groupItems = new Dictionary<string, List<string>>();
            }
            else
            {
                firstTablix = false;
            }

            this.groupItems.Add(tablixModel.Name, new List<string>());
            this.groupItemsStack.Add(tablixModel.Name);

            List<string> rowGroupNames = new List<string>();
            if (!tablixModel.IsEmptyDataSource)
            {
                this.ProcessTablixRowGroups(tablixModel, rowGroupNames, tablixModel.RowCollection);
            }
            else
            {
                foreach (GroupInfo group in tablixModel.TablixGroup.Groups)
                {
                    if (group.Groups.Count > 0 || (group.Groups.Count <= 0 && group.ColumnGroups != null))
                    {
                        this.ProcessEmptyTablix(group, tablixModel);
                    }
                }
            }

            this.groupItemsStack.RemoveAt(this.groupItemsStack.Count - 1);

            if (firstTablix)
            {
                this.dataItemObjectValues = new Hashtable(this.dataItemObjects.Count);
                this.WriteDataItemColumnLabel();
                this.WriteTablixRowGroups(tablixModel, tablixModel.RowCollection, true);
                this.ResetValues(tablixModel.Name);
                this.dataItemObjects = null;
                this.dataItemObjectValues = null;
                this.groupItems = null;
            }
            else
            {
                this.AddNewLine();
            }
        }

        /// <summary>
        /// This method is used to process the empty tablix other than first tablix in the report.
        /// </summary>
        /// <param name="group">It represents the tablix group info.</param>
        /// <param name="tablixModel">It is the tablix model of the tablix.</param>
        private void ProcessEmptyTablix(GroupInfo group, RDL.ItemModel.TablixModel tablixModel)
        {
            if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null)
            {
                Data.IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                this.ExportWritingCondition(itemModel);
            }

            if (group.HeaderInfo == null && group.ColumnGroups != null)
            {
                int columnIndex = 0;
                foreach (GroupInfo childGroup in tablixModel.ColumnGroup.Groups)
                {
                    if (childGroup.Groups.Count > 0)
                    {
                        this.ProcessEmptyTablix(childGroup, tablixModel);
                        if (group.HeaderInfo == null && group.Row != null)
                        {
                            GroupRow rows = group.Row;
                            Data.IReportItemModeler itemModel = rows[columnIndex].ItemModel;
                            columnIndex++;
                            this.ExportWritingCondition(itemModel);
                        }
                    }
                }
            }

            if (group.HeaderInfo == null && group.Row != null && group.ColumnGroups == null)
            {
                GroupRow rows = group.Row;
                foreach (TablixCellInfo cell in rows)
                {
                    if (cell != null)
                    {
                        Data.IReportItemModeler itemModel = cell.ItemModel;
                        this.ExportWritingCondition(itemModel);
                    }
                }
            }

            if (group.Groups.Count > 0)
            {
                foreach (GroupInfo childGroup in group.Groups)
                {
                    this.ProcessEmptyTablix(childGroup, tablixModel);
                }
            }
        }

        /// <summary>
        /// This method is used to check the model is valid for adding to store it for the corresponding grouping column
        /// in the store.
        /// </summary>
        /// <param name="model">It represents the report item model.</param>
        private void ExportWritingCondition(Data.IReportItemModeler model)
        {
            if (model.ModelType == Internal.ModelType.TextBoxModel && (model as RDL.ItemModel.TextboxModel).hasExpression && model.ReportItem.DataElementOutput != RDL.DOM.DataElementOutputs.NoOutput)
            {
                if (!this.dataItemObjects.ContainsKey(model.Name))
                {
                    this.dataItemObjects.Add(model.Name, model);
                }

                this.groupItems[this.groupItemsStack.Last()].Add(model.Name);
            }
        }

        /// <summary>
        /// This method is used to reset the values of the corresponding group. So it is exported data could be
        /// reset before writing another group.
        /// </summary>
        /// <param name="groupName">Represents the group name.</param>
        private void ResetValues(string groupName)
        {
            List<string> groupNames = this.groupItems[groupName];
            foreach (string dataItemName in groupNames)
            {
                this.dataItemObjectValues[dataItemName] = null;
            }
        }

        /// <summary>
        /// This method is used to process the columns label for the tablix model and write it into the stream based on
        /// the column group object.
        /// </summary>
        private void WriteDataItemColumnLabel()
        {
            string columnName = string.Empty;
            foreach (KeyValuePair<string, object> item in this.dataItemObjects)
            {
                if (!string.IsNullOrEmpty(columnName))
                {
                    columnName += this.fieldDelimiter;
                }

                if (item.Value is RDL.ItemModel.TextboxModel)
                {
                    columnName += (item.Value as RDL.ItemModel.TextboxModel).GetElementName();
                }
                else
                {
                    columnName += item.Key;
                }

                this.dataItemObjectValues.Add(item.Key, null);
            }

            if (this.CsvOptions == null || !this.CsvOptions.EliminateHeader)
            {
                this.AddLine(columnName);
                this.AddNewLine();
            }
        }

        /// <summary>
        /// This is recursion method to collect the row header textbox to every item in the store which is
        /// corresponding to every grouping column inside the report.
        /// </summary>
        /// <param name="tablixModel">It represents the tablix model of the report.</param>
        /// <param name="rowGroupNames">Row group names to check the parent group exists before adding item to store.</param>
        /// <param name="rowGroups">Row groups of the tablix.</param>
        private void ProcessTablixRowGroups(RDL.ItemModel.TablixModel tablixModel, List<string> rowGroupNames, List<TablixGroupInfo> rowGroups)
        {
            IEnumerable<TablixGroupInfo> groups = rowGroups.Where(group => !group.IsToggle);
            foreach (TablixGroupInfo group in groups)
            {
                if (group.Info == null || (!rowGroupNames.Contains(group.Info.Name) || group.Info.Type == GroupType.None))
                {
                    if (group.Info != null && group.Info.Type != GroupType.None)
                    {
                        if (!this.groupItems.ContainsKey(group.Info.Name))
                        {
                            List<string> groupStack = new List<string>();
                            this.groupItems.Add(group.Info.Name, groupStack);
                        }

                        this.groupItemsStack.Add(group.Info.Name);
                    }

                    if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null)
                    {
                        Data.IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                        if (itemModel.ModelType == Internal.ModelType.TextBoxModel && (itemModel as RDL.ItemModel.TextboxModel).hasExpression && itemModel.ReportItem.DataElementOutput != RDL.DOM.DataElementOutputs.NoOutput)
                        {
                            if (!this.dataItemObjects.ContainsKey(itemModel.Name))
                            {
                                this.dataItemObjects.Add(itemModel.Name, itemModel);
                            }

                            this.groupItems[this.groupItemsStack.Last()].Add(itemModel.Name);
                        }
                    }

                    if (group.Groups.Count > 0)
                    {
                        this.ProcessTablixRowGroups(tablixModel, rowGroupNames, group.Groups);
                    }
                    else
                    {
                        List<string> columnGroupNames = new List<string>();
                        this.ProcessTablixColumnGroups(tablixModel, group, columnGroupNames, tablixModel.ColumnCollection);
                    }

                    if (group.Info != null && group.Info.Type != GroupType.None)
                    {
                        rowGroupNames.Add(group.Info.Name);
                        this.groupItemsStack.RemoveAt(this.groupItemsStack.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// This is recursion method to collect the column header textbox to every item in the store which is
        /// corresponding to every grouping column inside the report.
        /// </summary>
        /// <param name="tablixModel">It represents the tablix model of the report.</param>
        /// <param name="rowInfo">Represents the row group.</param>
        /// <param name="columnGroupNames">Column group names to check the parent group exists before adding item to store.</param>
        /// <param name="columnGroups">Column groups of the tablix.</param>
        private void ProcessTablixColumnGroups(RDL.ItemModel.TablixModel tablixModel, TablixGroupInfo rowInfo, List<string> columnGroupNames, List<TablixGroupInfo> columnGroups)
        {
            IEnumerable<TablixGroupInfo> groups = columnGroups.Where(group => !group.IsToggle);
            foreach (TablixGroupInfo group in groups)
            {
                if (rowInfo.Info == null || group.Info == null || !columnGroupNames.Contains(group.Info.Name) || group.Info.Type == GroupType.None)
                {
                    if (rowInfo.Info != null && group.Info != null && group.Info.Type != GroupType.None)
                    {
                        if (!this.groupItems.ContainsKey(group.Info.Name))
                        {
                            List<string> groupStack = new List<string>();
                            this.groupItems.Add(group.Info.Name, groupStack);
                        }

                        this.groupItemsStack.Add(group.Info.Name);
                    }

                    if (group.HeaderInfo != null && rowInfo.Info != null && group.HeaderInfo.ItemModel != null)
                    {
                        Data.IReportItemModeler itemModel = group.HeaderInfo.ItemModel;
                        if (itemModel.ModelType == Internal.ModelType.TextBoxModel && (itemModel as RDL.ItemModel.TextboxModel).hasExpression && itemModel.ReportItem.DataElementOutput != RDL.DOM.DataElementOutputs.NoOutput)
                        {
                            if (!this.dataItemObjects.ContainsKey(itemModel.Name))
                            {
                                this.dataItemObjects.Add(itemModel.Name, itemModel);
                            }

                            this.groupItems[this.groupItemsStack.Last()].Add(itemModel.Name);
                        }
                    }

                    if (group.Groups.Count > 0)
                    {
                        this.ProcessTablixColumnGroups(tablixModel, rowInfo, columnGroupNames, group.Groups);
                    }
                    else
                    {
                        TablixCellInfo cells = tablixModel.Data[rowInfo.StartIndex].CellInfo[group.StartIndex];
                        if (cells != null)
                        {
                            Data.IReportItemModeler itemModel = cells.ItemModel;
                            if (itemModel.ModelType == Internal.ModelType.TextBoxModel && (itemModel as RDL.ItemModel.TextboxModel).hasExpression && itemModel.ReportItem.DataElementOutput != RDL.DOM.DataElementOutputs.NoOutput)
                            {
                                if (!this.dataItemObjects.ContainsKey(itemModel.Name))
                                {
                                    this.dataItemObjects.Add(itemModel.Name, itemModel);
                                }

                                this.groupItems[this.groupItemsStack.Last()].Add(itemModel.Name);
                            }
                        }
                    }

                    if (rowInfo.Info != null && group.Info != null && group.Info.Type != GroupType.None)
                    {
                        columnGroupNames.Add(group.Info.Name);
                        this.groupItemsStack.RemoveAt(this.groupItemsStack.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to check the tablix group has child group.
        /// </summary>
        /// <param name="tablixGroup">Represents the tablix group.</param>
        /// <returns>True value if the tablix group has child group otherwise false.</returns>
        private bool HasChildGroup(TablixGroupInfo tablixGroup)
        {
            bool hasChildGroup = false;
            if (tablixGroup.Type != GroupType.None)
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
        /// This is recursion method to write the row headers.
        /// During the first tablix, it write the columns labels.
        /// For other tablix, it would only collect the row header textbox contents and columns data contents.
        /// After collecting the contents it write the enable group items into the csv stream.
        /// </summary>
        /// <param name="tablixModel">It represents the tablix model of the report.</param>
        /// <param name="rowGroups">Represents the row group.</param>
        /// <param name="canWrite">If set as true, it write the collected confents into the stream.</param>
        private void WriteTablixRowGroups(RDL.ItemModel.TablixModel tablixModel, List<TablixGroupInfo> rowGroups, bool canWrite)
        {
            List<TablixGroupInfo> childGroups = new List<TablixGroupInfo>();
            List<TablixGroupInfo> rowData = new List<TablixGroupInfo>();
            IEnumerable<TablixGroupInfo> groups = rowGroups != null && rowGroups.Count > 0 ? rowGroups.Where(group => !group.IsToggle) : null;
            if (groups != null)
            {
                foreach (TablixGroupInfo group in groups)
                {
                    if (group.Info != null && group.Info.DataElementOutput == RDL.DOM.DataElementOutputs.NoOutput)
                    {
                        continue;
                    }

                    if (this.HasChildGroup(group))
                    {
                        childGroups.Add(group);
                    }
                    else
                    {
                        rowData.Add(group);
                    }
                }
            }

            if (childGroups.Count > 0)
            {
                this.WriterTablixRowGroupChild(tablixModel, rowData, false);
                foreach (TablixGroupInfo group in childGroups)
                {
                    if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null)
                    {
                        group.HeaderInfo.Evaluate(tablixModel, group.StartIndex, group.HeaderLevel - 1);
                        this.WriteCell(group.HeaderInfo.ItemModel);
                        group.HeaderInfo.DisposeEvalObjects();
                    }

                    if (group.Groups.Count > 0)
                    {
                        this.WriteTablixRowGroups(tablixModel, group.Groups, true);
                    }
                    else
                    {
                        this.WriterTablixRowGroupChild(tablixModel, new List<TablixGroupInfo> { group }, true);
                    }
                    if (group.Type != GroupType.None)
                    {
                        this.ResetValues(group.Info.Name);
                    }
                }
            }
            else
            {
                this.WriterTablixRowGroupChild(tablixModel, rowData, canWrite);
            }
        }

        /// <summary>
        /// This is recursion method to write the row headers, only the innermost child of row groups.
        /// During the first tablix, it write the columns labels.
        /// For other tablix, it would only collect the row header textbox contents and columns data contents.
        /// After collecting the contents it write the enable group items into the csv stream.
        /// </summary>
        /// <param name="tablixModel">It represents the tablix model of the report.</param>
        /// <param name="groups">Represents the row group.</param>
        /// <param name="canWrite">If set as true, it write the collected confents into the stream.</param>
        private void WriterTablixRowGroupChild(RDL.ItemModel.TablixModel tablixModel, List<TablixGroupInfo> groups, bool canWrite)
        {
            int count = groups.Count();
            int currentCount = 0;
            bool writeColumnData = false;

            foreach (TablixGroupInfo group in groups)
            {
                if (group.HeaderInfo != null && group.HeaderInfo.ItemModel != null && !group.HeaderInfo.ItemModel.Hidden)
                {
                    group.HeaderInfo.Evaluate(tablixModel, group.StartIndex, group.HeaderLevel - 1);
                    this.WriteCell(group.HeaderInfo.ItemModel);
                    group.HeaderInfo.DisposeEvalObjects();
                }

                currentCount++;
                if (canWrite && currentCount == count && group.Info != null)
                {
                    writeColumnData = true;
                }

                if (group.Groups.Count > 0)
                {
                    this.WriterTablixRowGroupChild(tablixModel, group.Groups, writeColumnData);
                }
                else
                {
                    this.WriteTablixColumnGroups(tablixModel, group, tablixModel.ColumnCollection, writeColumnData);
                }
            }
        }

        /// <summary>
        /// This is a recursion method to write the column group contents, if inner group has child group.
        /// Once group has no child group, it calls the WriterTablixColumnGroupChild.
        /// </summary>
        /// <param name="tablixModel">It represents the tablix model of the report.</param>
        /// <param name="rowInfo">Represents the current row group info.</param>
        /// <param name="columnGroups">Represents the column groups for the tablix.</param>
        /// <param name="canWrite">If set as true, it write the collected confents into the stream.</param>
        private void WriteTablixColumnGroups(RDL.ItemModel.TablixModel tablixModel, TablixGroupInfo rowInfo, List<TablixGroupInfo> columnGroups, bool canWrite)
        {
            List<TablixGroupInfo> childGroups = new List<TablixGroupInfo>();
            List<TablixGroupInfo> columnGroup = new List<TablixGroupInfo>();
            IEnumerable<TablixGroupInfo> groups = columnGroups.Where(group => !group.IsToggle && ((rowInfo.Info == null && group.Info == null) || (rowInfo.Info != null && group.Info != null)));
            foreach (TablixGroupInfo group in groups)
            {
                if (group.Info != null && group.Info.DataElementOutput == RDL.DOM.DataElementOutputs.NoOutput)
                {
                    continue;
                }

                if (this.HasChildGroup(group))
                {
                    childGroups.Add(group);
                }
                else
                {
                    columnGroup.Add(group);
                }
            }

            if (childGroups.Count > 0)
            {
                this.WriterTablixColumnGroupChild(tablixModel, rowInfo, columnGroup, false);
                foreach (TablixGroupInfo group in childGroups)
                {
                    if (group.HeaderInfo != null && rowInfo.Info != null && group.HeaderInfo.ItemModel != null)
                    {
                        group.HeaderInfo.Evaluate(tablixModel, group.HeaderLevel - 1, group.StartIndex);
                        this.WriteCell(group.HeaderInfo.ItemModel);
                        group.HeaderInfo.DisposeEvalObjects();
                    }

                    if (group.Groups.Count > 0)
                    {
                        this.WriteTablixColumnGroups(tablixModel, rowInfo, group.Groups, true);
                    }
                    else
                    {
                        this.WriterTablixColumnGroupChild(tablixModel, rowInfo, new List<TablixGroupInfo> { group }, true);
                    }
                    if (group.Type != GroupType.None)
                    {
                        this.ResetValues(group.Info.Name);
                    }
                }
            }
            else
            {
                this.WriterTablixColumnGroupChild(tablixModel, rowInfo, columnGroup, canWrite);
            }
        }

        /// <summary>
        /// This is a recursion method to write the column group contents, and write the remaining column header textbox
        /// if group has no child group.
        /// </summary>
        /// <param name="rowInfo">Represents the current row group info.</param>
        /// <param name="tablixModel">It represents the tablix model of the report.</param>
        /// <param name="groups">Represents the column groups for the tablix.</param>
        /// <param name="canWrite">If set as true, it write the collected confents into the stream.</param>
        private void WriterTablixColumnGroupChild(RDL.ItemModel.TablixModel tablixModel, TablixGroupInfo rowInfo, List<TablixGroupInfo> groups, bool canWrite)
        {
            int count = groups.Count();
            int currentCount = 0;
            bool writeColumnData = false;

            foreach (TablixGroupInfo group in groups)
            {
                if (group.HeaderInfo != null && rowInfo.Info != null && group.HeaderInfo.ItemModel != null && !group.HeaderInfo.ItemModel.Hidden)
                {
                    group.HeaderInfo.Evaluate(tablixModel, group.HeaderLevel - 1, group.StartIndex);
                    this.WriteCell(group.HeaderInfo.ItemModel);
                    group.HeaderInfo.DisposeEvalObjects();
                }

                currentCount++;
                if (canWrite && currentCount == count && rowInfo.Info != null)
                {
                    writeColumnData = true;
                }

                if (group.Groups.Count > 0)
                {
                    this.WriterTablixColumnGroupChild(tablixModel, rowInfo, group.Groups, writeColumnData);
                }
                else
                {
                    TablixCellInfo cellInfo = tablixModel.Data[rowInfo.StartIndex].CellInfo[group.StartIndex];
                    if (cellInfo != null && cellInfo.ItemModel != null)
                    {
                        cellInfo.Evaluate(tablixModel, rowInfo.StartIndex, group.StartIndex);
                        this.WriteCell(cellInfo.ItemModel);
                        cellInfo.DisposeEvalObjects();
                    }

                    if (writeColumnData)
                    {
                        this.WriteCellData();
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to write the complete collected item in the Store. Which will either be
        /// column label data contents or row and column data contents.
        /// </summary>
        private void WriteCellData()
        {
            string cellValue = string.Empty;
            int noOfEmptyItems = 0;
            int noOfItems = this.dataItemObjects.Count();
            foreach (var dataItemObject in this.dataItemObjects)
            {
                object value = this.dataItemObjectValues[dataItemObject.Key];
                if (value == null)
                {
                    noOfEmptyItems += 1;
                }

                if (!string.IsNullOrEmpty(cellValue))
                {
                    cellValue += this.fieldDelimiter;
                }

                bool shouldQualify = false;
                string decimalSeparator = string.IsNullOrEmpty(fieldDelimiter) ? System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator : fieldDelimiter;
                string groupSeperator = string.IsNullOrEmpty(fieldDelimiter) ? System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator : fieldDelimiter;

                if (decimalSeparator == fieldDelimiter || groupSeperator == fieldDelimiter)
                {
                    shouldQualify = true;
                    cellValue += this.qualifier;
                }

                cellValue += value;

                if (shouldQualify)
                {
                    shouldQualify = true;
                    cellValue += this.qualifier;
                }
            }

            if (noOfEmptyItems != noOfItems)
            {
                this.AddLine(cellValue);
                this.AddNewLine();
            }
        }

        /// <summary>
        /// This method is used to set the report item value to the corresponding textbox object.
        /// </summary>
        /// <param name="model">Represents the report item model.</param>
        private void WriteCell(Data.IReportItemModeler model)
        {
            if (model.ModelType == Internal.ModelType.TextBoxModel && model.ReportItem.DataElementOutput != RDL.DOM.DataElementOutputs.NoOutput)
            {
                RDL.ItemModel.TextboxModel textBox = model as RDL.ItemModel.TextboxModel;
                string fieldValueLine = string.Empty;
                if (!textBox.Hidden && textBox.hasExpression && textBox.ParaExpval != null && textBox.ParaExpval.Count > 0)
                {
                    foreach (RDL.ItemModel.ParagraphExpval para in textBox.ParaExpval)
                    {
                        if (para.Runs != null && para.Runs.Count > 0)
                        {
                            foreach (RDL.ItemModel.TextRunExpval textRun in para.Runs)
                            {
                                if (this.useFormattedValues)
                                {
                                    fieldValueLine += textRun.Text;
                                }
                                else
                                {
                                    fieldValueLine += (textRun.RunText != null) ? textRun.RunText.ToString() : textRun.RunText;
                                }
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(fieldValueLine) && fieldValueLine.Contains("\""))
                {
                    fieldValueLine = string.IsNullOrEmpty(this.qualifier) ? "\"" + fieldValueLine.Replace("\"", "\"\"") + "\"" : fieldValueLine.Replace("\"", "\"\"");
                }

                if (this.dataItemObjectValues.ContainsKey(textBox.Name))
                {
                    this.dataItemObjectValues[textBox.Name] = fieldValueLine;
                }
            }
        }

        #endregion
    }
}
