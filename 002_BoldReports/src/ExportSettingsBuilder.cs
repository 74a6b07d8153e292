using BoldReports.Models;
using BoldReports.Models.ReportViewer;
using System.Collections.Generic;



namespace BoldReports
{
    /// <summary>
    /// Represents the PageSettings class
    /// </summary>
    public class ExportSettingsBuilder
    {
        ExportSettings exportSettings = new ExportSettings();
        /// <summary>
        /// Extension method for Report Export Settings method
        /// </summary>
        /// <param name="exportSettings"></param>
        public ExportSettingsBuilder(ExportSettings exportSettings)
        {
            this.exportSettings = exportSettings;
        }

        /// <summary>
        /// Specifies the type of ExportOptions
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ExportSettingsBuilder ExportOptions(BoldReports.ReportViewerEnums.ExportOptions value)
        {
            exportSettings.ExportOptions = value;
            return this;
        }

        /// <summary>
        /// Specifies the ExcelVersion
        /// </summary>
        /// <param name="excelVersion"></param>
        /// <returns></returns>
        public ExportSettingsBuilder ExcelVersion(BoldReports.ReportViewerEnums.ExcelFormats excelVersion)
        {
            exportSettings.ExcelFormat = excelVersion;
            return this;
        }

        /// <summary>
        /// Specifies the WordFormat
        /// </summary>
        /// <param name="wordFormat"></param>
        /// <returns></returns>
        public ExportSettingsBuilder WordFormatType(BoldReports.ReportViewerEnums.WordFormats wordFormat)
        {
            exportSettings.WordFormat = wordFormat;
            return this;
        }
        /// <summary>
        /// Specifies the ImageQuality
        /// </summary>
        /// <param name="imageQuality"></param>
        /// <returns></returns>
        public ExportSettingsBuilder ImageQuality(int imageQuality)
        {
            exportSettings.ImageQuality = imageQuality;
            return this;
        }
        /// <summary>
        /// Specifies the PPTFormat
        /// </summary>
        /// <param name="pptFormat"></param>
        /// <returns></returns>
        public ExportSettingsBuilder PPTFormatType(BoldReports.ReportViewerEnums.PPTFormats pptFormat)
        {
            exportSettings.PPTFormat = pptFormat;
            return this;
        }

        /// <summary>
        /// Specifies the customExportItems
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ExportSettingsBuilder CustomItems(List<CustomExportItem> value)
        {
            exportSettings.CustomItems = value;
            return this;
        }
    }
}
