// Stand-in for the maker's spreadsheet library (Syncfusion.XlsIO): the enumerations that
// 001's ExcelWriterAdv and ExportOptions name. Own code, written from those callers.
namespace Syncfusion.XlsIO
{
    /// <summary>
    /// File format a workbook is kept for. The stand-in always writes an Office Open XML workbook (.xlsx);
    /// the value is kept on the workbook.
    /// </summary>
    public enum ExcelVersion
    {
        Excel97to2003,
        Excel2007,
        Excel2010,
        Excel2013,
        Excel2016,
        Xlsx
    }

    /// <summary>
    /// How a workbook is saved to an HTTP response: as a workbook.
    /// </summary>
    public enum ExcelSaveType
    {
        SaveAsXLS
    }

    /// <summary>
    /// How a browser receives a workbook written to an HTTP response.
    /// </summary>
    public enum ExcelDownloadType
    {
        /// <summary>Shown in the browser (inline).</summary>
        Open,
        /// <summary>Offered as a file to save (attachment).</summary>
        PromptDialog
    }

    /// <summary>
    /// Content type of a workbook written to an HTTP response; names follow <see cref="ExcelVersion"/>, plus CSV.
    /// </summary>
    public enum ExcelHttpContentType
    {
        Excel97to2003,
        Excel2007,
        Excel2010,
        Excel2013,
        Excel2016,
        Xlsx,
        CSV
    }

    /// <summary>
    /// Edge of a cell that a border applies to.
    /// </summary>
    public enum ExcelBordersIndex
    {
        DiagonalDown,
        DiagonalUp,
        EdgeLeft,
        EdgeTop,
        EdgeBottom,
        EdgeRight
    }

    /// <summary>
    /// Line style of a cell border.
    /// </summary>
    public enum ExcelLineStyle
    {
        None,
        Thin,
        Medium,
        Dashed,
        Dotted,
        Thick,
        Double,
        Medium_dashed,
        Dash_dot,
        Medium_dash_dot,
        Dash_dot_dot,
        Medium_dash_dot_dot
    }

    /// <summary>
    /// Horizontal alignment of cell text.
    /// </summary>
    public enum ExcelHAlign
    {
        HAlignLeft,
        HAlignCenter,
        HAlignRight,
        HAlignJustify
    }

    /// <summary>
    /// Vertical alignment of cell text.
    /// </summary>
    public enum ExcelVAlign
    {
        VAlignTop,
        VAlignCenter,
        VAlignBottom
    }

    /// <summary>
    /// Target kind of a hyperlink.
    /// </summary>
    public enum ExcelHyperLinkType
    {
        /// <summary>An address outside the workbook.</summary>
        Url,
        /// <summary>A cell or range of this workbook.</summary>
        Workbook
    }

    /// <summary>
    /// What merging does with the values of the covered cells.
    /// </summary>
    public enum ExcelMergeOperation
    {
        /// <summary>The values stay where they are.</summary>
        Leave
    }

    /// <summary>
    /// Underline of a font.
    /// </summary>
    public enum ExcelUnderline
    {
        None,
        Single
    }
}
