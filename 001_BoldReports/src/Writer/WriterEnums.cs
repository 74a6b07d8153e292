/*
 * Value sets of the report writers and their export options. Members get implicit values counted
 * from 0, so the first member is what an unset option holds.
 */
namespace BoldReports.Writer
{
    /// <summary>
    /// Formats a report writer saves a report in.
    /// </summary>
    public enum WriterFormat
    {
        PDF,
        Word,
        Excel,
        HTML,
        PPT,
        CSV,
        XML,
        TXT
    }

    /// <summary>
    /// Layout the report items are exported in: flowing, or as laid out on the printed pages.
    /// </summary>
    public enum ExportLayout
    {
        Flow,
        Print
    }

    /// <summary>
    /// File format of the Word export.
    /// </summary>
    public enum WordFormatType
    {
        Doc,
        Docx,
        Rtf
    }

    /// <summary>
    /// Layout of the Word export: the layered document, or the report items at the top level of the document.
    /// </summary>
    public enum WordLayoutOptions
    {
        Auto,
        TopLevel
    }

    /// <summary>
    /// Layout of the Excel export: cells merged as the items span them, or no merged cells.
    /// </summary>
    public enum ExcelLayoutOptions
    {
        Auto,
        IgnoreCellMerge
    }

    /// <summary>
    /// Editing a protected worksheet allows.
    /// </summary>
    public enum ExcelSheetProtection
    {
        None
    }

    /// <summary>
    /// Cell formats the Excel export leaves out.
    /// </summary>
    public enum DisableCellFormat
    {
        None,
        Style,
        Border,
        All
    }

    /// <summary>
    /// How the Excel export lays out the rows and columns that toggle.
    /// </summary>
    public enum ExcelToggleLayout
    {
        Default
    }

    /// <summary>
    /// File format of the PowerPoint export.
    /// </summary>
    public enum PPTSaveType
    {
        PowerPoint2013,
        PowerPoint2010,
        PowerPoint2007,
        PowerPoint97to2003
    }
}
