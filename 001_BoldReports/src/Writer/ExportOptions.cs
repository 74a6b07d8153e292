using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using Syncfusion.XlsIO;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf.Security;
using Syncfusion.Pdf;
using Newtonsoft.Json;
using System.IO;
using System.Web.Script.Serialization;
using BoldReports.RDL.DOM;

namespace BoldReports.Writer
{
    /// <summary>
    ///  Container for output options for Microsoft word.
    /// </summary>
    public class WordOptions : IReportDispose
    {
        private WordFormatType _formatType = WordFormatType.Docx;

        /// <summary>
        /// Word format type.
        /// </summary>
        public WordFormatType FormatType
        {
            get { return _formatType; }
            set { _formatType = value; }
        }

        private TableRowHeightType _tableRowHeightType = TableRowHeightType.Exactly;

        /// <summary>
        /// Row height type of word table.
        /// </summary>
        public TableRowHeightType RowHeightType
        {
            get { return _tableRowHeightType; }
            set { _tableRowHeightType = value; }
        }

        /// <summary>
        /// Word layout options.
        /// </summary>
        public WordLayoutOptions LayoutOption { get; set; }

        /// <summary>
        /// Allowed paragraph spacing.
        /// </summary>
        public ParagraphSpacing ParagraphSpacing { get; set; }

        /// <summary>
        /// Specifies the restriction that should be applied upon the document.
        /// </summary>
        public ProtectionType ProtectionType { get; set; }

        /// <summary>
        /// Specifies the password used to protect the element.
        /// </summary>
        public string ProtectionPassword { get; set; }
        
        /// <summary>
        /// Specifies the password used to encrypt the presentation
        /// </summary>
        public string EncryptionPassword { get; set; }

        #region IDisposable Members

        public void Dispose()
        {
            EncryptionPassword = null;
            ProtectionPassword = null;
            this.ParagraphSpacing = null;
        }
        #endregion
    }

    /// <summary>
    /// Container for output options for Microsoft excel.
    /// </summary>
    public class ExcelOptions : IReportDispose
    {
        ExcelVersion excelSaveType = ExcelVersion.Excel2013;
        /// <summary>
        /// Excel format type.
        /// </summary>
        public ExcelVersion ExcelSaveType
        {
            get { return excelSaveType; }
            set { excelSaveType = value; }
        }

        /// <summary>
        /// Excel layout options.
        /// </summary>
        public ExcelLayoutOptions LayoutOption { get; set; }

        /// <summary>
        /// Open document password.
        /// </summary>
        public string PasswordToOpen { get; set; }

        /// <summary>
        /// Password that is set to modify the document.
        /// </summary>
        public string PasswordToModify { get; set; }

        /// <summary>
        /// Specifies the restrictions that are applied upon the worksheet.
        /// </summary>
        public ExcelSheetProtection ExcelSheetProtection { get; set; }

        /// <summary>
        /// Rendering comments in excel file.
        /// </summary>
        public bool EnableCommentsForExcel { get; set; }

        /// <summary>
        /// The document is to be opened as read-only.
        /// </summary>
        public bool ReadOnlyRecommended { get; set; }

        /// <summary>
        /// Enable the cell level formats for all cell's.
        /// </summary>
        public DisableCellFormat DisableCellFormat { get; set; }

        /// <summary>
        /// Specifies whethert the document has macros.
        /// </summary>
        internal bool HasMacros { get; set; }

        /// <summary>
        /// Specifies whether to include data source raw data in the report output.
        /// </summary>
        public bool IncludeRawData
        {
            get;set;
        }
        /// <summary>
        /// Specifies whether to fit the data to the number of "pages tall".
        /// </summary>
        public int FitToPagesTall
        {
            get;
            set;
        }
        /// <summary>
        /// Specifies whether to fit the data to the number of "pages wide".
        /// </summary>
        public int FitToPagesWide
        {
            get;
            set;
        }
        /// <summary>
        /// Specifies whether fit the report output to the worksheet width.
        /// </summary>
        public bool IsFitToPage { get; set; }

        /// <summary>
        /// Specifies how the rows and columns that toggle are laid out.
        /// </summary>
        public ExcelToggleLayout ExcelToggleLayout { get; set; }

        /// <summary>
        /// Specifies whether the cells the report does not use are hidden.
        /// </summary>
        public bool HideUnUsedCells { get; set; }

        /// <summary>
        /// Specifies whether only the raw data of the data sources is exported.
        /// </summary>
        public bool ExportRawDataOnly { get; set; }

        /// <summary>
        /// Specifies whether the page header of the report is left out.
        /// </summary>
        public bool HideExcelHeader { get; set; }

        #region "IDisposable Support"

        /// <summary>
        /// Disposes resource of the object.
        /// </summary>
        public void Dispose() 
        {
            PasswordToModify = null;
            PasswordToOpen = null;
        }
        #endregion
    }

    /// <summary>
    ///  Container for output options for CSV.
    /// </summary>
    public class CsvOptions : IReportDispose
    {
        private Encoding encoding = System.Text.Encoding.UTF8;
	    /// <summary>
        /// File encoding.
        /// </summary>
        [JsonIgnore]
        [ScriptIgnore]
        public Encoding Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }

        private string fieldDelimiter = ",";
	    /// <summary>
        /// Field delimiter.
        /// </summary>
        public string FieldDelimiter
        {
            get { return fieldDelimiter; }
            set { fieldDelimiter = value; }
        }

        private string fileExtension = ".csv";
	    /// <summary>
        /// File extension.
        /// </summary>
        public string FileExtension
        {
            get { return fileExtension; }
            set { fileExtension = value; }
        }

        private string qualifier = "\"";
	    /// <summary>
        /// Qualifier.
        /// </summary>
        public string Qualifier
        {
            get { return qualifier; }
            set { qualifier = value; }
        }

        private string recordDelimiter = Environment.NewLine;
	    /// <summary>
        /// Record delimiter.
        /// </summary>
        public string RecordDelimiter
        {
            get { return recordDelimiter; }
            set { recordDelimiter = value; }
        }

        /// <summary>
        /// Optionally suppresses line breaks. If False, carriage return and linefeeds are written to the rendering extension output. When possible, they are preserved in the final output. If True, carriage return and linefeeds are converted to blanks and are not preserved in the final output.
        /// </summary>
        public bool SuppressLineBreaks { get; set; }

        private bool useFormattedValues = true;
	    /// <summary>
        /// Use formatted values.
        /// </summary>
        public bool UseFormattedValues
        {
            get { return useFormattedValues; }
            set { useFormattedValues = value; }
        }

        /// <summary>
        /// Optionally suppresses csv header and will be export without header.
        /// </summary>
        public bool EliminateHeader { get; set; }

        #region "IDisposable Support"
        /// <summary>
        /// Disposes resource of the object.
        /// </summary>
        public void Dispose()
        {
            encoding = null;
            Encoding = null;
            fieldDelimiter = null;
            FieldDelimiter = null;
            fileExtension = null;
            FileExtension = null;
            qualifier = null;
            Qualifier = null;
            recordDelimiter = null;
            RecordDelimiter = null;
        }
        #endregion
    }

    /// <summary>
    /// Container for output options for HTML.
    /// </summary>
    public class HTMLOptions
    {
        /// <summary>
        /// Optionally suppresses page seperator t add in the last of content.
        /// </summary>
        public bool HidePageSeparator { get; set; }        
    }

    /// <summary>
    /// Container for output options for Microsoft pdf.
    /// </summary>
    public class PDFOptions : IReportDispose
    {
        bool _enableUniqueResourceNaming = true;
        /// <summary>
        /// Image processing options.
        /// </summary>
        public PdfImageProcessOptions ImageProcessOption { get; set; }

        /// <summary>
        /// Specifies the list of fonts.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, Stream> Fonts { get; set; }

        /// <summary>
        /// Specifies the pdf conformance level.
        /// </summary>
        public PdfConformanceLevel PdfConformanceLevel { get; set; }
     
        /// <summary>
        /// Specifies the pdf security for encryption.
        /// </summary>
        public PdfSecurity Security { get; set; }

        /// <summary>
        /// Specifies the enable support for arabic (complex) language.
        /// </summary>
        public bool EnableComplexScript { get; set; }

        /// <summary>
        /// Legacy setting, defaults to true.
        /// </summary>
        public bool EnableUniqueResourceNaming
        {
            get { return _enableUniqueResourceNaming; }
            set { _enableUniqueResourceNaming = value; }
        }

        /// <summary>
        /// Specifies whether a table of contents is added from the document map.
        /// </summary>
        public bool EnableTableOfContents { get; set; }

        /// <summary>
        /// Specifies whether blank pages are left out.
        /// </summary>
        public bool ExcludePDFBlankPage { get; set; }

        #region "IDisposable Support"
        /// <summary>
        /// Disposes resource of the object.
        /// </summary>
        public void Dispose()
        {
            if (ImageProcessOption != null)
            {
                ImageProcessOption.Dispose();
                ImageProcessOption = null;
            }
            Security = null;
            if (Fonts !=null)
            {
                foreach (var value in Fonts)
                {
                    if (value.Value != null)
                    {
                        value.Value.Close();
                    }
                }
                Fonts.Clear();
                Fonts = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Container for output options for Microsoft PPT.
    /// </summary>
    public class PPTOptions : IReportDispose
    {
        /// <summary>
        /// Ppt format type.
        /// </summary>
        public PPTSaveType FormatType { get; set; }

        /// <summary>
        /// Specifies the password used to encrypt the presentation
        /// </summary>
        public string EncryptionPassword { get; set; }

        /// <summary>
        /// Specifies whether blank pages are left out.
        /// </summary>
        public bool ExcludePPTBlankPage { get; set; }

        #region IDisposable Members

        public void Dispose()
        {
            EncryptionPassword = null;
        }
        #endregion

    }


    /// <summary>
    /// Container for output options for image.
    /// </summary>
    public class PdfImageProcessOptions : IReportDispose
    {
        /// <summary>
        /// Specifies whether to use the file stream processing for saving pdf images.
        /// </summary>
        public bool UseFileStreamProcess { get; set; }

        /// <summary>
        /// Specifies the temporary folder path for pdf image processing. 
        /// </summary>
        public string TempFolderPath { get; set; }

        #region IDisposable Members

        public void Dispose()
        {
            TempFolderPath = null;
        }
        #endregion
    }

    /// <summary>
    /// Container for output resources for html, image and pdf converter.
    /// </summary>
    public class ExportResources : IReportDispose
    {
        public ExportResources()
        {
            Scripts = new List<string>();
            DependentScripts = new List<string>();
            Styles = new List<string>();
        }

        /// <summary>
        /// Report export scripts to be affected report by scripts.
        /// </summary>
        public List<string> Scripts { get; set; }

        /// <summary>
        /// Dependent report export scripts.
        /// </summary>
        public List<string> DependentScripts { get; set; }

        /// <summary>
        /// Report export styles to be affected report by styles.
        /// </summary>
        public List<string> Styles { get; set; }

        /// <summary>
        /// Specifies whether the PhantomJS is used to render report to image or pdf.
        /// </summary>
        [Obsolete("UsePhantomJS")]
        public bool UsePhantomJS { get; set; }

        /// <summary>
        /// Specifies the directory path of the PhantomJS exe file.
        /// </summary>
        [Obsolete("PhantomJSPath")]
        public string PhantomJSPath { get; set; }

        /// <summary>
        /// Specifies the directory path of the resources.
        /// </summary>
        public string ResourcePath { get; set; }

        /// <summary>
        /// Specifies the browser types to convert the report to pdf / image.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1717: Only FlagsAttribute enums should have plural names")]
        public enum BrowserTypes
        {
            Default = 0,
            PhantomJS = 1,
            External = 2,
            WebBrowser = 3,
        }

        /// <summary>
        /// Specifies the browser type to convert the report to pdf / image.
        /// </summary>
        public BrowserTypes BrowserType { get; set; }

        /// <summary>
        /// Specifies whether the text element needs to be included into the export output.
        /// </summary>
        public bool IncludeText { get; set; }

        #region "IDisposable Support"
        /// <summary>
        /// Disposes resource of the object.
        /// </summary>
        public void Dispose()
        {
            PhantomJSPath = null;
            ResourcePath = null;
            if (Scripts != null)
            {
                for (int i = 0; i < Scripts.Count; i++)
                {
                    if (Scripts[i] != null)
                        Scripts[i] = null;
                }
                Scripts.Clear();
                Scripts = null;
            }
            if (DependentScripts != null)
            {
                for (int i = 0; i < DependentScripts.Count; i++)
                {
                    if (DependentScripts[i] != null)
                        DependentScripts[i] = null;
                }
                DependentScripts.Clear();
                DependentScripts = null;
            }
            if (Styles != null)
            {
                for (int i = 0; i < Styles.Count; i++)
                {
                    if (Styles[i] != null)
                        Styles[i] = null;
                }
                Styles.Clear();
                Styles = null;
            }
        } 
        #endregion
    }
}
