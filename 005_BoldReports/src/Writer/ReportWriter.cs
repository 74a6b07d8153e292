/*
 * Renders a loaded report definition into one of several output formats by handing the shared
 * report model to a format-specific writer. A constructor or LoadReport supplies the report.
 * Save(stream, format) then applies the report's custom properties to the matching options, builds
 * the writer for that format, copies this instance's settings onto it, runs it, and detaches and
 * disposes it. Subreport requests from the model are forwarded through SubreportProcessing, and
 * failures inside rendering are reported through ReportErrorOccurred rather than thrown. Dispose
 * releases any writer still held and then the model.
 */
using BoldReports.Base.Utils;
using BoldReports.RDL;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using BoldReports.RDL.ItemModel;
using BoldReports.Web;
using BoldReports.Windows;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Security;
using Syncfusion.Presentation;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Windows;
using ChartLegend = BoldReports.RDL.DOM.ChartLegend;

namespace BoldReports.Writer
{
    /// <summary>
    /// Provides a processor that can render a report in a variety of formats
    /// </summary>
    public class ReportWriter : WriterBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Per-format writers, each created inside Save for one export. Most are disposed and set
        /// back to null there, so outside Save these normally hold nothing. The CSV and XML writers
        /// are the exception: they stay referenced until Dispose.
        /// </summary>
        PdfWriter pdfWriter;
        CsvReportWriter csvWriter;
        XmlReportWriter xmlWriter;
        WordWriterAdv wordWriter;
        /// <summary>
        /// wordWriterAdv and excelWriterAdv serve only the TopLevel Word layout and the
        /// IgnoreCellMerge Excel layout; wordWriter and excelWriter hold the same types for every
        /// other layout.
        /// </summary>
        WordWriterAdv wordWriterAdv;
        ExcelWriterAdv excelWriterAdv;
        ExcelWriterAdv excelWriter;
        HtmlWriter htmlWriter;
        PresentationWriter pptWriter;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ReportWriter"/> class for server-based processing.
        /// </summary>
        public ReportWriter()
        {
            // Every overloaded constructor chains here first, so data sources, assemblies and
            // export settings start as empty defaults before any argument is applied.
            DataSources = new ReportDataSourceCollection();
            Assemblies = new List<Assembly>();
            ExportSettings = new ExportSettings();
            // The model's subreport requests are forwarded to this writer's SubreportProcessing
            // event; Save removes and re-adds this handler so it is attached exactly once per
            // export.
            ReportModel.SubreportProcessing += ReportModel_SubreportProcessing;

            // The license message is read once here and copied onto each Word, Excel, PPT, PDF and
            // HTML writer that Save creates.
            licenseMessage = BoldReports.Base.Utils.ReportUtil.GetLicenseMsg().LicenseMessage;
            // Gives the model's shared properties a reference back to this writer.
            ReportModel.CommonProperties.ReportWriter = this;
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ReportWriter"/> with the specified report definition (.rdl) file.
        /// </summary>
        /// <param name="rdlFileName">The name of the report definition (.rdl) file.</param>
        public ReportWriter(string rdlFileName)
            : this()
        {
            // string.IsNullOrEmpty already covers a zero length, so this rejects a null or empty
            // path. The error is first raised through ReportErrorOccurred and then the same
            // exception is thrown, so construction fails either way.
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                ReportErrorOccurredEventArgs outEventArgs = new ReportErrorOccurredEventArgs();
                outEventArgs.Exception = new ArgumentException("Filename should be null or empty");
                this.RaiseReportErrorOccurredEvent(outEventArgs);
                throw outEventArgs.Exception;
            }

            // Only the path is stored; the definition is not read here.
            ReportPath = rdlFileName;
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ReportWriter"/> with the specified report definition (.rdl) file, 
        /// and data source.
        /// </summary>
        /// <param name="rdlFileName">The name of the report definition (.rdl) file.</param>
        /// <param name="reportDataSources">The collection of data sources.</param>
        public ReportWriter(string rdlFileName, ReportDataSourceCollection reportDataSources)
            : this()
        {
            if (string.IsNullOrEmpty(rdlFileName) || rdlFileName.Length == 0)
            {
                ReportErrorOccurredEventArgs outEventArgs = new ReportErrorOccurredEventArgs();
                outEventArgs.Exception = new ArgumentException("Filename should be null or empty");
                this.RaiseReportErrorOccurredEvent(outEventArgs);
                throw outEventArgs.Exception;
            }

            // A null collection is rejected rather than keeping the empty collection created by
            // the chained constructor.
            if (reportDataSources == null)
            {
                ReportErrorOccurredEventArgs outEventArgs = new ReportErrorOccurredEventArgs();
                outEventArgs.Exception = new ArgumentException("Datasource should be null");
                this.RaiseReportErrorOccurredEvent(outEventArgs);
                throw outEventArgs.Exception;
            }

            ReportPath = rdlFileName;
            DataSources = reportDataSources;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportWriter"/> with
        /// the specified report definition (.rdl) stream.
        /// </summary>
        /// <param name="rdlStream">The report definition (.rdl) stream</param>
        public ReportWriter(Stream rdlStream)
            : this()
        {
            // Reading Length needs a seekable stream; a non-seekable one throws
            // NotSupportedException here before the empty check can run.
            if (rdlStream == null || rdlStream.Length == 0)
            {
                ReportErrorOccurredEventArgs outEventArgs = new ReportErrorOccurredEventArgs();
                outEventArgs.Exception = new ArgumentException("Stream is null or empty");
                this.RaiseReportErrorOccurredEvent(outEventArgs);
                throw outEventArgs.Exception;
            }
            // Rewinding lets a stream that was just written, and so sits at its end, load from its
            // first byte.
            rdlStream.Position = 0;
            LoadReport(rdlStream);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportWriter"/> 
        /// class with the specified report definition stream data source profile.
        /// </summary>
        /// <param name="rdlStream">The report definition stream</param>
        /// <param name="reportDataSources">The collection of data sources.</param>
        public ReportWriter(Stream rdlStream, ReportDataSourceCollection reportDataSources)
            : this()
        {
            if (rdlStream == null || rdlStream.Length == 0)
            {
                ReportErrorOccurredEventArgs outEventArgs = new ReportErrorOccurredEventArgs();
                outEventArgs.Exception = new ArgumentException("Stream is null or empty");
                this.RaiseReportErrorOccurredEvent(outEventArgs);
                throw outEventArgs.Exception;
            }

            if (reportDataSources == null)
            {
                ReportErrorOccurredEventArgs outEventArgs = new ReportErrorOccurredEventArgs();
                outEventArgs.Exception = new ArgumentException("Datasource should be null");
                this.RaiseReportErrorOccurredEvent(outEventArgs);
                throw outEventArgs.Exception;
            }

            // Stream constructors load the definition immediately, whereas the path constructors
            // only record ReportPath; the data sources are assigned after loading.
            rdlStream.Position = 0;
            LoadReport(rdlStream);
            DataSources = reportDataSources;
        }

        #endregion Constructor

        /// <summary>
        /// Render a report to the specified file.
        /// The file extension of the report is appended to the report 
        /// when the WriterFormat is CSV.
        /// </summary>
        /// <param name="fileName">The name of the report's file.</param>
        /// <param name="format">An enumeration value specifying the format of the report.</param>
        public void Save(string fileName, WriterFormat format)
        {
            // The CSV extension is appended only when CSV options and both strings are present and
            // the name does not already contain the extension, compared case-insensitively. With
            // FileExtension ".csv", "report" becomes "report.csv", while "Report.CSV" and
            // "data.csv.old" are kept as given.
            if (format == WriterFormat.CSV && this.CsvOptions != null && !string.IsNullOrEmpty(fileName)
                && !string.IsNullOrEmpty(CsvOptions.FileExtension) && !fileName.ToLower().Contains(this.CsvOptions.FileExtension.ToLower()))
            {
                fileName += this.CsvOptions.FileExtension;
            }
            // FileMode.Create overwrites an existing file and opens it for reading as well as
            // writing, so the ExportCompleted path can read the written bytes back; the using
            // block closes the file once the export returns.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                Save(fs, format);
            }
        }

        /// <summary>
        /// Load the report using the given report definition model.
        /// </summary>
        /// <param name="reportDefinition">The report definition (.rdl) model.</param>
        public void LoadReport(ReportDefinition reportDefinition)
        {
            // Does nothing when the definition or the model is null; otherwise the language and
            // writer properties are set before the model loads the definition.
            if (reportDefinition != null && ReportModel != null)
            {
                SetLanguage();
                SetWriterProperties();
                ReportModel.LoadReport(reportDefinition);
            }
        }

        /// <summary>
        /// Render a report to the specified stream.
        /// The file extension of the report is appended to the report when the 
        /// WriterFormat is CSV.
        /// </summary>
        /// <param name="stream">
        /// The store for the report content. The stream will not be closed.
        /// </param>
        /// <param name="format">
        /// An enumeration value specifying the format the report.</param>
        public void Save(Stream stream, WriterFormat format)
        {
            // With no loaded report, the call returns without writing anything or raising any
            // event.
            if (ReportModel.HasReport)
            {
                // Removing before adding keeps a single subscription whether or not the previous
                // Save detached the handler at its end; removing a handler that is not attached
                // has no effect.
                ReportModel.SubreportProcessing -= ReportModel_SubreportProcessing;
                ReportModel.SubreportProcessing += ReportModel_SubreportProcessing;
                // The model is told the target format before the custom properties are applied and
                // before any writer runs.
                ReportModel.SetRenderFormat(format.ToString());
                // This runs before the try block, so a custom property value that fails to parse
                // throws straight to the caller without raising ReportErrorOccurred.
                SetExportCustomProperties(format);
                byte[] exportArray;

                try
                {
                    // Each branch follows the same sequence: create the writer, wire its events to
                    // this instance, copy options, page settings, data sources and the model onto
                    // it, and save into the caller's stream. It then carries the
                    // empty-visualization flag back, unwires the events and clears the writer's
                    // references.
                    if ((format == WriterFormat.Word))
                    {
                        // The TopLevel layout uses wordWriterAdv; unlike the other Word path, that
                        // writer is not given ExportImages.
                        if (this.WordOptions != null && this.WordOptions.LayoutOption == WordLayoutOptions.TopLevel)
                        {
                            wordWriterAdv = new WordWriterAdv();
                            this.WireEvents(wordWriterAdv);
                            wordWriterAdv.ExportLayout = ExportLayout;
                            wordWriterAdv.WordOptions = this.WordOptions;
                            wordWriterAdv.PageSettings = this.PageSettings;
                            wordWriterAdv.DataSources = this.DataSources;
                            wordWriterAdv.ReportModel = ReportModel;
                            wordWriterAdv.licenseMessage = this.licenseMessage;
                            wordWriterAdv.ExportSettings = this.ExportSettings;
                            wordWriterAdv.Save(stream);
                            // This only ever sets the flag to true, recording that the shared
                            // model met an empty visualization during this export; it is not
                            // cleared here.
                            if (wordWriterAdv.ReportModel != null && wordWriterAdv.ReportModel.HasEmptyVisualization)
                            {
                                this.HasEmtpyVisualization = true;
                            }
                            // Events are unwired and the model and data sources cleared before
                            // Dispose, so the disposed writer no longer refers to objects this
                            // instance keeps using for later exports.
                            this.UnWireEvents(wordWriterAdv);
                            wordWriterAdv.ReportModel = null;
                            wordWriterAdv.DataSources = null;
                            wordWriterAdv.Dispose();
                            wordWriterAdv = null;
                        }
                        else
                        {
                            wordWriter = new WordWriterAdv();
                            this.WireEvents(wordWriter);
                            wordWriter.ExportLayout = ExportLayout;
                            wordWriter.PageSettings = this.PageSettings;
                            wordWriter.DataSources = this.DataSources;
                            wordWriter.ReportModel = ReportModel;
                            wordWriter.licenseMessage = this.licenseMessage;
                            wordWriter.ExportImages = ExportImages;
                            wordWriter.ExportSettings = this.ExportSettings;
                            wordWriter.WordOptions = this.WordOptions;
                            wordWriter.Save(stream);
                            if (wordWriter.ReportModel != null && wordWriter.ReportModel.HasEmptyVisualization)
                            {
                                this.HasEmtpyVisualization = true;
                            }
                            this.UnWireEvents(wordWriter);
                            wordWriter.ReportModel = null;
                            wordWriter.DataSources = null;
                            wordWriter.Dispose();
                            wordWriter = null;
                        }
                    }
                    else if ((format == WriterFormat.CSV || format == WriterFormat.TXT))
                    {
                        // TXT goes through the same CSV writer as CSV. This writer, like both
                        // Excel writers, also receives SecurityOptions.
                        csvWriter = new CsvReportWriter();
                        this.WireEvents(csvWriter);
                        csvWriter.CsvOptions = CsvOptions;
                        csvWriter.ExportLayout = ExportLayout;
                        csvWriter.DataSources = this.DataSources;
                        csvWriter.ReportModel = ReportModel;
                        csvWriter.PageSettings = this.PageSettings;
                        csvWriter.SecurityOptions = SecurityOptions;
                        csvWriter.Save(stream);
                        if (csvWriter.ReportModel != null && csvWriter.ReportModel.HasEmptyVisualization)
                        {
                            this.HasEmtpyVisualization = true;
                        }
                        // The CSV writer is neither disposed nor nulled here; the switch after the
                        // try disposes it when the format is CSV, and Dispose releases it later.
                        this.UnWireEvents(csvWriter);
                        csvWriter.DataSources = null;
                        csvWriter.ReportModel = null;
                        csvWriter.PageSettings = null;
                    }
                    else if ((format == WriterFormat.XML))
                    {
                        // The XML writer is configured from CsvOptions and, like the CSV writer,
                        // is disposed by the switch after the try rather than here.
                        xmlWriter = new XmlReportWriter();
                        this.WireEvents(xmlWriter);
                        xmlWriter.CsvOptions = CsvOptions;
                        xmlWriter.ExportLayout = ExportLayout;
                        xmlWriter.DataSources = this.DataSources;
                        xmlWriter.ReportModel = ReportModel;
                        xmlWriter.PageSettings = this.PageSettings;
                        xmlWriter.Save(stream);
                        if (xmlWriter.ReportModel != null && xmlWriter.ReportModel.HasEmptyVisualization)
                        {
                            this.HasEmtpyVisualization = true;
                        }
                        this.UnWireEvents(xmlWriter);
                        xmlWriter.DataSources = null;
                        xmlWriter.ReportModel = null;
                        xmlWriter.PageSettings = null;
                    }
                    else if ((format == WriterFormat.Excel))
                    {
                        // The IgnoreCellMerge layout, which can also come from an
                        // EXCELLAYOUTOPTION custom property applied above, selects excelWriterAdv;
                        // that path does not receive ExportImages.
                        if (this.ExcelOptions != null && this.ExcelOptions.LayoutOption == ExcelLayoutOptions.IgnoreCellMerge)
                        {
                            excelWriterAdv = new ExcelWriterAdv();
                            this.WireEvents(excelWriterAdv);
                            excelWriterAdv.ExcelOptions = this.ExcelOptions;
                            excelWriterAdv.ExportLayout = this.ExportLayout;
                            excelWriterAdv.PageSettings = this.PageSettings;
                            excelWriterAdv.DataSources = this.DataSources;
                            excelWriterAdv.ReportModel = ReportModel;
                            excelWriterAdv.licenseMessage = this.licenseMessage;
                            excelWriterAdv.ExportSettings = this.ExportSettings;
                            excelWriterAdv.SecurityOptions = SecurityOptions;
                            excelWriterAdv.Save(stream);
                            if (excelWriterAdv.ReportModel != null && excelWriterAdv.ReportModel.HasEmptyVisualization)
                            {
                                this.HasEmtpyVisualization = true;
                            }
                            this.UnWireEvents(excelWriterAdv);
                            excelWriterAdv.ReportModel = null;
                            excelWriterAdv.DataSources = null;
                            excelWriterAdv.Dispose();
                            excelWriterAdv = null;
                        }
                        else
                        {
                            // Every other Excel layout, including a null ExcelOptions, uses
                            // excelWriter.
                            excelWriter = new ExcelWriterAdv();
                            this.WireEvents(excelWriter);
                            excelWriter.ExportLayout = ExportLayout;
                            excelWriter.PageSettings = this.PageSettings;
                            excelWriter.DataSources = this.DataSources;
                            excelWriter.ReportModel = ReportModel;
                            excelWriter.licenseMessage = this.licenseMessage;
                            excelWriter.ExcelOptions = this.ExcelOptions;
                            excelWriter.ExportImages = ExportImages;
                            excelWriter.ExportSettings = this.ExportSettings;
                            excelWriter.SecurityOptions = SecurityOptions;
                            excelWriter.Save(stream);
                            if (excelWriter.ReportModel != null && excelWriter.ReportModel.HasEmptyVisualization)
                            {
                                this.HasEmtpyVisualization = true;
                            }
                            this.UnWireEvents(excelWriter);
                            excelWriter.ReportModel = null;
                            excelWriter.DataSources = null;
                            excelWriter.Dispose();
                            excelWriter = null;
                        }
                    }
                    else if ((format == WriterFormat.PPT))
                    {
                        // PPTOptions may already have been created or changed by the custom
                        // properties applied at the start of Save.
                        pptWriter = new PresentationWriter();
                        this.WireEvents(pptWriter);
                        pptWriter.PPTOptions = this.PPTOptions;
                        pptWriter.ExportImages = ExportImages;
                        pptWriter.ExportSettings = this.ExportSettings;
                        pptWriter.ExportLayout = ExportLayout;
                        pptWriter.DataSources = this.DataSources;
                        pptWriter.ReportModel = ReportModel;
                        pptWriter.licenseMessage = this.licenseMessage;
                        pptWriter.PageSettings = this.PageSettings;
                        pptWriter.Save(stream);
                        if (pptWriter.ReportModel != null && pptWriter.ReportModel.HasEmptyVisualization)
                        {
                            this.HasEmtpyVisualization = true;
                        }
                        this.UnWireEvents(pptWriter);
                        pptWriter.DataSources = null;
                        pptWriter.ReportModel = null;
                        pptWriter.PageSettings = null;
                        pptWriter.Dispose();
                        pptWriter = null;
                    }
                    else if ((format == WriterFormat.PDF))
                    {
                        // PDF is the only branch that also writes options onto the shared model
                        // itself. PDF options and the custom fonts location are always copied, but
                        // font settings only when non-null, so a null here keeps the model's
                        // existing font settings.
                        pdfWriter = new PdfWriter();
                        this.WireEvents(pdfWriter);
                        pdfWriter.PDFOptions = this.PDFOptions;
                        ReportModel.PDFOptions = this.PDFOptions;
                        ReportModel.CustomFontsLocation = this.CustomFontsLocation;
                        if (this.FontSettings != null) ReportModel.FontSettings = this.FontSettings;
                        pdfWriter.ExportImages = ExportImages;
                        pdfWriter.ExportSettings = this.ExportSettings;
                        pdfWriter.ExportLayout = ExportLayout;
                        pdfWriter.DataSources = this.DataSources;
                        pdfWriter.ReportModel = ReportModel;
                        pdfWriter.licenseMessage = this.licenseMessage;
                        pdfWriter.PageSettings = this.PageSettings;
                        pdfWriter.Save(stream);
                        if (pdfWriter.ReportModel != null && pdfWriter.ReportModel.HasEmptyVisualization)
                        {
                            this.HasEmtpyVisualization = true;
                        }
                        this.UnWireEvents(pdfWriter);
                        pdfWriter.DataSources = null;
                        pdfWriter.ReportModel = null;
                        pdfWriter.PageSettings = null;
                        pdfWriter.Dispose();
                        pdfWriter = null;
                    }
                    else if (format == WriterFormat.HTML)
                    {
                        // HTML output also takes its client-export flag from IsHtmlClientExport.
                        htmlWriter = new HtmlWriter();
                        this.WireEvents(htmlWriter);
                        htmlWriter.ExportImages = ExportImages;
                        htmlWriter.ExportSettings = this.ExportSettings;
                        htmlWriter.HTMLOptions = this.HTMLOptions;
                        htmlWriter.ExportLayout = ExportLayout;
                        htmlWriter.PageSettings = this.PageSettings;
                        htmlWriter.IsClientExport = this.IsHtmlClientExport;
                        htmlWriter.DataSources = this.DataSources;
                        htmlWriter.ReportModel = ReportModel;
                        htmlWriter.licenseMessage = this.licenseMessage;
                        htmlWriter.Save(stream);
                        if (htmlWriter.ReportModel != null && htmlWriter.ReportModel.HasEmptyVisualization)
                        {
                            this.HasEmtpyVisualization = true;
                        }
                        this.UnWireEvents(htmlWriter);
                        htmlWriter.DataSources = null;
                        htmlWriter.ReportModel = null;
                        htmlWriter.Dispose();
                        htmlWriter = null;
                    }
                    // The export flag is cleared here on success, and in the catch block on
                    // failure.
                    ReportModel.IsExport = false;

                    // The written bytes are read back and the execution log filled only when
                    // someone listens to ExportCompleted; with no subscriber, neither happens.
                    if (this.ExportCompleted != null)
                    {
                        // ReadFully takes its bytes from the caller's stream, the same one the
                        // writer has just written into.
                        exportArray = BoldReports.RDL.Internal.ReportUtil.ReadFully(stream);

                        if (ReportModel != null && ReportModel.ExecutionInfo != null)
                        {
                            // End time, format name and byte count are recorded before
                            // SetExecutionLog, so handlers receive a filled ExecutionInfo; a
                            // 2048-byte result gives ByteCount 2048.
                            ReportModel.ProcessEndTime = System.DateTime.Now;
                            ReportModel.ExecutionInfo.Format = format.ToString();
                            ReportModel.ExecutionInfo.ByteCount = exportArray.Count();
                            ReportModel.SetExecutionLog();
                        }

                        // Raised inside the try, so an exception thrown by a handler is caught
                        // below and reported through ReportErrorOccurred like a rendering failure.
                        this.ExportCompleted(this, new ExportCompletedEventArgs()
                        {
                            ByteArray = exportArray,
                            ExecutionInfo = ReportModel.ExecutionInfo
                        });

                        if (ReportModel != null && ReportModel.ExecutionInfo != null)
                        {
                            // ResetExecutionLog runs only after every handler has returned, so
                            // handlers see the values set above.
                            ReportModel.ResetExecutionLog();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures become a ReportErrorOccurred event and are not rethrown, so Save
                    // returns normally and the caller learns of the error only through that event.
                    ErrorInformation errorInformation = null;

                    ReportModel.IsExport = false;
                    // IsExcelExport is a static flag on ExcelWriterAdv, shared beyond this
                    // instance, and is cleared here so a failed export does not leave it set.
                    ExcelWriterAdv.IsExcelExport = false;
                    // A ReportException already carries its error information; any other exception
                    // is wrapped under code RE0045 with its message, and the original exception is
                    // attached.
                    if (ex is ReportException)
                    {
                        errorInformation = (ex as ReportException).ErrorInformation;
                    }
                    else
                    {
                        errorInformation = BoldReports.RDL.Internal.ReportUtil.UpdateException(ReportModel.CommonProperties, "RE0045", null, null, null, null, ex.Message, null, ex, null, null).ErrorInformation;
                        errorInformation.Exception = ex;
                    }
                    // The message is the exception's message when one is attached, otherwise the
                    // error information's own message.
                    ReportErrorOccurredEventArgs outEventArgs = new ReportErrorOccurredEventArgs()
                    {
                        Exception = errorInformation.Exception,
                        Message = errorInformation.Exception != null ? errorInformation.Exception.Message : errorInformation.Message,
                        ErrorCode = errorInformation.Code,
                        MethodName = BoldReports.RDL.Internal.ReportUtil.MethodName,
                        ClassName = BoldReports.RDL.Internal.ReportUtil.ClassName,
                        ErrorDetail = errorInformation.Detail
                    };

                    this.RaiseReportErrorOccurredEvent(outEventArgs);
                }

                // The forwarding handler is detached only when this writer has subscribers of its
                // own; otherwise it stays attached, and the next Save re-attaches it in either
                // case.
                if (this.SubreportProcessing != null)
                {
                    ReportModel.SubreportProcessing -= ReportModel_SubreportProcessing;
                }
                // Disposes the field held for the format. Most branches already disposed and
                // nulled theirs, so this mainly releases the CSV and XML writers, plus any listed
                // writer left behind when an exception skipped its own cleanup.
                switch (format)
                {
                    case WriterFormat.PDF:
                        if (pdfWriter != null)
                        {
                            pdfWriter.Dispose();
                        }
                        break;
                    case WriterFormat.Excel:
                        if (excelWriter != null)
                        {
                            excelWriter.Dispose();
                        }
                        break;
                    case WriterFormat.Word:
                        if (wordWriter != null)
                        {
                            wordWriter.Dispose();
                        }
                        break;
                    case WriterFormat.HTML:
                        if (htmlWriter != null)
                        {
                            htmlWriter.Dispose();
                        }
                        break;
                    case WriterFormat.PPT:
                        if (pptWriter != null)
                        {
                            pptWriter.Dispose();
                        }
                        break;
                    case WriterFormat.CSV:
                        if (csvWriter != null)
                        {
                            csvWriter.Dispose();
                        }
                        break;
                    case WriterFormat.XML:
                        if (xmlWriter != null)
                        {
                            xmlWriter.Dispose();
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Turns the report's custom properties into export options for the given format, creating
        /// the options object when it is null, so a report definition can carry its own export
        /// settings. Options changed here stay on this instance for later exports.
        /// </summary>
        internal void SetExportCustomProperties(WriterFormat format)
        {
            // The expression form is evaluated only when no evaluated ReportBehaviour exists yet.
            // The result is stored on the model, so later calls reuse the first evaluation instead
            // of evaluating names and values again.
            if (ReportModel.ReportBehaviour == null && ReportModel.ReportBehaviourExp != null && ReportModel.ReportBehaviourExp.CustomPropertiesExp != null && ReportModel.ReportBehaviourExp.CustomPropertiesExp.Count > 0)
            {
                ReportModel.ReportBehaviour = new ReportExpval()
                {
                    CustomPropertiesExpVal = new CustomPropertiesExpVal()
                };
                foreach (CustomPropertyExp property in ReportModel.ReportBehaviourExp.CustomPropertiesExp)
                {
                    ReportModel.ReportBehaviour.CustomPropertiesExpVal.Add(new CustomPropertyExpVal()
                    {
                        Name = ReportModel.GetEvalExpressionString(property.Name),
                        Value = ReportModel.GetEvalExpressionString(property.Value)
                    });
                }
            }
            // Each evaluated property with a non-empty name and value is matched, by its
            // upper-cased name, against the settings of the current format only; unknown names and
            // names belonging to other formats are ignored.
            if (ReportModel.ReportBehaviour != null && ReportModel.ReportBehaviour.CustomPropertiesExpVal != null)
            {
                foreach (CustomPropertyExpVal cpro in ReportModel.ReportBehaviour.CustomPropertiesExpVal)
                {
                    if (!string.IsNullOrEmpty(cpro.Name) && !string.IsNullOrEmpty(cpro.Value))
                    {
                        // Upper-casing makes the name match case-insensitive, so "fitToPagesWide"
                        // and "FITTOPAGESWIDE" set the same option.
                        string name = cpro.Name.ToUpper();
                        if (format == WriterFormat.Excel)
                        {
                            // The options object is created as soon as any qualifying property is
                            // seen for this format, even when its name matches none of the
                            // settings below.
                            if (this.ExcelOptions == null)
                                this.ExcelOptions = new ExcelOptions();
                            // Enum values are parsed case-insensitively, while bool.Parse and
                            // int.Parse follow their usual rules. Name "excellayoutoption" with
                            // Value "ignorecellmerge" becomes ExcelLayoutOptions.IgnoreCellMerge,
                            // whereas "yes" for a bool or "abc" for an int throws FormatException.
                            if (name == "DISABLEEXCELCELLFORMAT")
                                this.ExcelOptions.DisableCellFormat = (DisableCellFormat)Enum.Parse(typeof(DisableCellFormat), cpro.Value, true);
                            else if (name == "EXCELTOGGLELAYOUT")
                                this.ExcelOptions.ExcelToggleLayout = (ExcelToggleLayout)Enum.Parse(typeof(ExcelToggleLayout), cpro.Value, true);
                            else if (name == "HIDEEXCELUNUSEDCELLS")
                                this.ExcelOptions.HideUnUsedCells = bool.Parse(cpro.Value);

                            else if (name == "ENABLECOMMENTSFOREXCEL")
                                this.ExcelOptions.EnableCommentsForExcel = bool.Parse(cpro.Value);

                            else if (name == "EXCELLAYOUTOPTION")
                                this.ExcelOptions.LayoutOption = (ExcelLayoutOptions)Enum.Parse(typeof(ExcelLayoutOptions), cpro.Value, true);

                            else if (name == "DOCUMENTOPENPASSWORD")
                                this.ExcelOptions.PasswordToOpen = cpro.Value;
                            else if (name == "DOCUMENTEDITPASSWORD")
                                this.ExcelOptions.PasswordToModify = cpro.Value;
                            else if (name == "EXCELPROTECTIONTYPE")
                                this.ExcelOptions.ExcelSheetProtection = (ExcelSheetProtection)Enum.Parse(typeof(ExcelSheetProtection), cpro.Value, true);
                            else if (name == "FITTOPAGESWIDE")
                                this.ExcelOptions.FitToPagesWide = int.Parse(cpro.Value);
                            else if (name == "FITTOPAGESTALL")
                                this.ExcelOptions.FitToPagesTall = int.Parse(cpro.Value);
                            else if (name == "ISFITTOPAGE")
                                this.ExcelOptions.IsFitToPage = bool.Parse(cpro.Value);
                            else if (name == "EXCELSAVETYPE")
                                this.ExcelOptions.ExcelSaveType = (ExcelVersion)Enum.Parse(typeof(ExcelVersion), cpro.Value, true);
                            else if (name == "READONLYRECOMMENDED")
                                this.ExcelOptions.ReadOnlyRecommended = bool.Parse(cpro.Value);
                            else if (name == "INCLUDERAWDATA")
                                this.ExcelOptions.IncludeRawData = bool.Parse(cpro.Value);
                            else if (name == "EXPORTRAWDATAONLY")
                                this.ExcelOptions.ExportRawDataOnly = bool.Parse(cpro.Value);
                            else if (name == "HIDEEXCELHEADER")
                                this.ExcelOptions.HideExcelHeader = bool.Parse(cpro.Value);
                        }
                        else if (format == WriterFormat.PDF)
                        {
                            if (this.PDFOptions == null)
                                this.PDFOptions = new PDFOptions();

                            if (name == "ENABLECOMPLEXSCRIPT")
                                this.PDFOptions.EnableComplexScript = bool.Parse(cpro.Value);
                            else if (name == "ENABLETABLEOFCONTENTS")
                                this.PDFOptions.EnableTableOfContents = bool.Parse(cpro.Value);
                            else if (name == "PDFCONFORMANCELEVEL")
                                this.PDFOptions.PdfConformanceLevel = (PdfConformanceLevel)Enum.Parse(typeof(PdfConformanceLevel), cpro.Value, true);
                            else if (name == "DOCUMENTOPENPASSWORD")
                            {
                                // A new PdfSecurity object replaces any existing one, so earlier
                                // Security settings on PDFOptions are discarded and only this user
                                // password remains.
                                this.PDFOptions.Security = new PdfSecurity()
                                {
                                    UserPassword = cpro.Value
                                };
                            }
                            else if (name == "ENABLEUNIQUERESOURCENAMING")
                                this.PDFOptions.EnableUniqueResourceNaming = bool.Parse(cpro.Value);

                            else if (name == "EXCLUDEPDFBLANKPAGE")
                                this.PDFOptions.ExcludePDFBlankPage = bool.Parse(cpro.Value);
                        }
                        else if (format == WriterFormat.Word)
                        {
                            if (this.WordOptions == null)
                                this.WordOptions = new WordOptions();
                            // ROWHEIGHTTYPE is tested by its own if, so the password checks below
                            // still run, but since the names differ a property still changes at
                            // most one Word setting.
                            if (name == "ROWHEIGHTTYPE")
                            {
                                this.WordOptions.RowHeightType = (Syncfusion.DocIO.DLS.TableRowHeightType)Enum.Parse(typeof(Syncfusion.DocIO.DLS.TableRowHeightType), cpro.Value, true);
                            }
                            if (name == "DOCUMENTOPENPASSWORD")
                                this.WordOptions.EncryptionPassword = cpro.Value;
                            else if (name == "WORDPROTECTIONTYPE")
                                this.WordOptions.ProtectionType = (Syncfusion.DocIO.ProtectionType)Enum.Parse(typeof(Syncfusion.DocIO.ProtectionType), cpro.Value, true);
                        }
                        else if (format == WriterFormat.PPT)
                        {
                            if (this.PPTOptions == null)
                                this.PPTOptions = new PPTOptions();
                            if (name == "DOCUMENTOPENPASSWORD")
                                this.PPTOptions.EncryptionPassword = cpro.Value;
                            else if (name == "EXCLUDEPPTBLANKPAGE")
                                this.PPTOptions.ExcludePPTBlankPage = bool.Parse(cpro.Value);
                        }
                        else if (format == WriterFormat.CSV)
                        {
                            if (this.CsvOptions == null)
                                this.CsvOptions = new CsvOptions();
                            if (name == "ENCODING")
                            {
                                // The value "default", in any case, selects Encoding.Default. Any
                                // other value, such as "utf-8", is passed to Encoding.GetEncoding
                                // as an encoding name, and an unrecognised name throws
                                // ArgumentException.
                                if (cpro.Value.ToLower() == "default")
                                    this.CsvOptions.Encoding = System.Text.Encoding.Default;
                                else
                                    this.CsvOptions.Encoding = System.Text.Encoding.GetEncoding(cpro.Value);
                            }
                            // Each CSV name has its own if rather than an else chain; since every
                            // name is distinct, one property still sets at most one option.
                            if (name == "FIELDDELIMITER")
                                this.CsvOptions.FieldDelimiter = cpro.Value;
                            if (name == "USEFORMATTEDVALUES")
                                this.CsvOptions.UseFormattedValues = bool.Parse(cpro.Value);
                            if (name == "ELIMINATEHEADER")
                                this.CsvOptions.EliminateHeader = bool.Parse(cpro.Value);
                            if (name == "QUALIFIER")
                                this.CsvOptions.Qualifier = cpro.Value;
                            if (name == "RECORDDELIMITER")
                                this.CsvOptions.RecordDelimiter = cpro.Value;
                            if (name == "SUPPRESSLINEBREAKS")
                                this.CsvOptions.SuppressLineBreaks = bool.Parse(cpro.Value);
                            // Save(string) checks FileExtension before calling Save(stream), which
                            // applies these properties, so an extension set by a report property
                            // is appended to the file name only on a later Save(string) call on
                            // this instance.
                            if (name == "FILEEXTENSION")
                                this.CsvOptions.FileExtension = cpro.Value;
                        }
                    }
                }
            }
        }
        #region Events for download 

        /// <summary>
        /// Signature for ExportCompleted handlers, which receive the written bytes and the
        /// execution info.
        /// </summary>
        public delegate void ExportCompletedEventHandler(object sender, ExportCompletedEventArgs args);


        /// <summary>
        /// This delegate holds the arguments given by ReportError event.
        /// </summary>
        /// <param name="e">An object that contains the event data</param>
        public delegate void ReportErrorHandler(object sender, ReportErrorEventArgs e);

        /// <summary>
        /// Carries a list of error strings for the ReportError event.
        /// </summary>
        public class ReportErrorEventArgs : EventArgs
        {
            public List<string> Error { get; set; }
        }

        /// <summary>
        /// Occurs when the error is resolved in the client-side.
        /// </summary>
        public event ReportErrorHandler ReportError;

        /// <summary>
        /// Forwards a ReportError to this writer's subscribers with this writer as the sender;
        /// nothing happens when there are none.
        /// </summary>
        protected void ReportModelReportException(object sender, ReportErrorEventArgs arg)
        {
            if (ReportError != null)
            {
                ReportError(this, arg);
            }
        }

        /// <summary>
        /// Occurs when the export is completed.
        /// </summary>
        public event ExportCompletedEventHandler ExportCompleted;

        #endregion

        /// <summary>
        /// Raised when the report model asks for subreport data; handlers receive this writer as
        /// the sender and the model's event arguments object as it was passed in.
        /// </summary>
        public event SubreportProcessingEventHandler SubreportProcessing;

        private void ReportModel_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            RaiseSubReportProcessingEvent(e);
        }

        /// <summary>
        /// Virtual so a derived writer can change how subreport requests are handled; the base
        /// version passes them to SubreportProcessing subscribers and does nothing if none are
        /// attached.
        /// </summary>
        protected virtual void RaiseSubReportProcessingEvent(SubreportProcessingEventArgs e)
        {
            if (this.SubreportProcessing != null)
            {
                this.SubreportProcessing(this, e);
            }
        }

        /// <summary>
        /// Release the managed and un-managed resources.
        /// </summary>
        public void Dispose()
        {
            // Disposes and clears every writer still held, then the report model. Save should not
            // be called afterwards, since the model it renders has been disposed and released.
            if (wordWriter != null)
            {
                wordWriter.Dispose();
                wordWriter = null;
            }

            if (wordWriterAdv != null)
            {
                wordWriterAdv.Dispose();
                wordWriterAdv = null;
            }

            if (excelWriter != null)
            {
                excelWriter.Dispose();
                excelWriter = null;
            }

            if (excelWriterAdv != null)
            {
                excelWriterAdv.Dispose();
                excelWriterAdv = null;
            }

            if (pdfWriter != null)
            {
                pdfWriter.Dispose();
                pdfWriter = null;
            }

            if (pptWriter != null)
            {
                pptWriter.Dispose();
                pptWriter = null;
            }

            if (htmlWriter != null)
            {
                htmlWriter.Dispose();
                htmlWriter = null;
            }

            if (csvWriter != null)
            {
                csvWriter.Dispose();
                csvWriter = null;
            }

            if (xmlWriter != null)
            {
                xmlWriter.Dispose();
                xmlWriter = null;
            }

            // The model is shared with every writer that Save creates, so it is released only
            // here, after all the writers are gone.
            if (this.ReportModel != null)
            {
                this.ReportModel.Dispose();
                this.ReportModel = null;
            }

            // Security options are only dropped, not disposed.
            if (SecurityOptions != null)
                SecurityOptions = null;
        }
    }
}
