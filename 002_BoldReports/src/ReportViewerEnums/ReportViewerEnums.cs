using System;

namespace BoldReports.ReportViewerEnums
{
    /// <summary>
    /// Specifies where the report is processed.
    /// </summary>
    public enum ProcessingMode
    {
        /// <summary>The report is processed by the report service.</summary>
        Remote,
        /// <summary>The report is processed with the data given to the viewer.</summary>
        Local
    }

    /// <summary>
    /// Specifies the layout the viewer renders in.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>Chosen from the device.</summary>
        Default,
        /// <summary>The mobile layout.</summary>
        Mobile,
        /// <summary>The desktop layout.</summary>
        Desktop
    }

    /// <summary>
    /// Specifies where the printed report opens.
    /// </summary>
    public enum PrintOptions
    {
        /// <summary>The default print dialog.</summary>
        Default,
        /// <summary>A new browser tab.</summary>
        NewTab,
        /// <summary>The current page.</summary>
        None
    }

    /// <summary>
    /// Specifies the items shown in the viewer toolbar.
    /// </summary>
    [Flags]
    public enum ToolbarItems
    {
        /// <summary>Print.</summary>
        Print = 1,
        /// <summary>Refresh.</summary>
        Refresh = 2,
        /// <summary>Zoom.</summary>
        Zoom = 4,
        /// <summary>Fit to page.</summary>
        FittoPage = 8,
        /// <summary>Export.</summary>
        Export = 16,
        /// <summary>Page navigation.</summary>
        PageNavigation = 32,
        /// <summary>Parameters.</summary>
        Parameters = 64,
        /// <summary>Print layout.</summary>
        PrintLayout = 128,
        /// <summary>Page setup.</summary>
        PageSetup = 256,
        /// <summary>Document map.</summary>
        DocumentMap = 512,
        /// <summary>Export setup.</summary>
        ExportSetup = 1024,
        /// <summary>Find.</summary>
        FindTool = 2048,
        /// <summary>Bookmark.</summary>
        Bookmark = 4096,
        /// <summary>Editing.</summary>
        Editing = 8192,
        /// <summary>Email.</summary>
        Email = 16384
    }

    /// <summary>
    /// Specifies how a custom toolbar item is drawn.
    /// </summary>
    public enum ToolBarItemType
    {
        /// <summary>An icon.</summary>
        Default,
        /// <summary>A button.</summary>
        Button,
        /// <summary>An item with a drop-up.</summary>
        Up
    }

    /// <summary>
    /// Specifies the formats offered for export.
    /// </summary>
    [Flags]
    public enum ExportOptions
    {
        /// <summary>PDF.</summary>
        Pdf = 1,
        /// <summary>Word.</summary>
        Word = 2,
        /// <summary>Excel.</summary>
        Excel = 4,
        /// <summary>HTML.</summary>
        Html = 8,
        /// <summary>PowerPoint.</summary>
        PPT = 16,
        /// <summary>XML.</summary>
        XML = 32,
        /// <summary>CSV.</summary>
        CSV = 64,
        /// <summary>All formats.</summary>
        All = Pdf | Word | Excel | Html | PPT | XML | CSV
    }

    /// <summary>
    /// Specifies the Excel version of the export.
    /// </summary>
    public enum ExcelFormats
    {
        /// <summary>Excel 97 to 2003.</summary>
        Excel97to2003,
        /// <summary>Excel 2007.</summary>
        Excel2007,
        /// <summary>Excel 2010.</summary>
        Excel2010,
        /// <summary>Excel 2013.</summary>
        Excel2013,
        /// <summary>Excel 2016.</summary>
        Excel2016
    }

    /// <summary>
    /// Specifies the Word format of the export.
    /// </summary>
    public enum WordFormats
    {
        /// <summary>Word 97 to 2003.</summary>
        Doc,
        /// <summary>Word 2007 and later.</summary>
        Docx,
        /// <summary>Rich text.</summary>
        Rtf
    }

    /// <summary>
    /// Specifies the PowerPoint version of the export.
    /// </summary>
    public enum PPTFormats
    {
        /// <summary>PowerPoint 97 to 2003.</summary>
        PowerPoint97to2003,
        /// <summary>PowerPoint 2007.</summary>
        PowerPoint2007,
        /// <summary>PowerPoint 2010.</summary>
        PowerPoint2010,
        /// <summary>PowerPoint 2013.</summary>
        PowerPoint2013
    }

    /// <summary>
    /// Specifies the page orientation.
    /// </summary>
    public enum Orientation
    {
        /// <summary>Portrait.</summary>
        Portrait,
        /// <summary>Landscape.</summary>
        Landscape
    }

    /// <summary>
    /// Specifies the paper size.
    /// </summary>
    public enum PaperSize
    {
        /// <summary>A3.</summary>
        A3,
        /// <summary>A4.</summary>
        A4,
        /// <summary>A5.</summary>
        A5,
        /// <summary>Letter.</summary>
        Letter,
        /// <summary>Legal.</summary>
        Legal
    }

    /// <summary>
    /// Specifies how date-time parameters are picked.
    /// </summary>
    public enum DateTimePickerType
    {
        /// <summary>A calendar.</summary>
        Default,
        /// <summary>Drop-down lists.</summary>
        Dropdown
    }
}
