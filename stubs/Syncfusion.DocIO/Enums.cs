// Stand-in for the maker's word-processing library (Syncfusion.DocIO): the enumerations that 001's
// Writer/WordWriterAdv.cs and Writer/ExportOptions.cs (and 005's Writer/ReportWriter.cs) name.
// Own code, written from those callers.
namespace Syncfusion.DocIO
{
    /// <summary>
    /// File format a document is saved in. The stand-in writes an Office Open XML document (.docx) for each.
    /// </summary>
    public enum FormatType
    {
        Docx,
        Doc,
        Rtf
    }

    /// <summary>
    /// How a browser receives a document written to an HTTP response.
    /// </summary>
    public enum HttpContentDisposition
    {
        /// <summary>Offered as a file to save.</summary>
        Attachment
    }

    /// <summary>
    /// Kind of field appended to a paragraph.
    /// </summary>
    public enum FieldType
    {
        /// <summary>Number of the current page.</summary>
        FieldPage,
        /// <summary>Number of pages of the document.</summary>
        FieldNumPages
    }

    /// <summary>
    /// Editing a protected document allows (kept with the export options).
    /// </summary>
    public enum ProtectionType
    {
        NoProtection,
        AllowOnlyRevisions,
        AllowOnlyComments,
        AllowOnlyFormFields,
        AllowOnlyReading
    }
}

namespace Syncfusion.DocIO.DLS
{
    /// <summary>
    /// View a document opens in.
    /// </summary>
    public enum DocumentViewType
    {
        NormalLayout,
        PrintLayout
    }

    /// <summary>
    /// Built-in paragraph styles.
    /// </summary>
    public enum BuiltinStyle
    {
        Normal,
        /// <summary>Single line spacing, no space after.</summary>
        NoSpacing
    }

    /// <summary>
    /// Kind of hyperlink target.
    /// </summary>
    public enum HyperlinkType
    {
        /// <summary>A web address.</summary>
        WebLink
    }

    /// <summary>
    /// Horizontal alignment of a paragraph.
    /// </summary>
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    /// <summary>
    /// Vertical alignment of a table cell's content.
    /// </summary>
    public enum VerticalAlignment
    {
        Top,
        Middle,
        Bottom
    }

    /// <summary>
    /// Line style of a border.
    /// </summary>
    public enum BorderStyle
    {
        None,
        Single,
        Dot,
        DashSmallGap,
        DashDot,
        LargeDashDotDot,
        Double
    }

    /// <summary>
    /// Part a cell plays in a merge.
    /// </summary>
    public enum CellMerge
    {
        None,
        /// <summary>First cell of the merged cells.</summary>
        Start,
        /// <summary>A cell merged into the one before it.</summary>
        Continue
    }

    /// <summary>
    /// Direction of text in a table cell.
    /// </summary>
    public enum TextDirection
    {
        Horizontal,
        /// <summary>Read from bottom to top.</summary>
        VerticalBottomToTop,
        /// <summary>Read from top to bottom.</summary>
        VerticalTopToBottom
    }

    /// <summary>
    /// How a table row's height applies.
    /// </summary>
    public enum TableRowHeightType
    {
        /// <summary>The row grows past the height when its content needs it.</summary>
        AtLeast,
        /// <summary>The row is exactly the height.</summary>
        Exactly
    }

    /// <summary>
    /// Number style of page numbers.
    /// </summary>
    public enum PageNumberStyle
    {
        /// <summary>1, 2, 3, ...</summary>
        Arabic
    }
}

namespace Syncfusion.DocIO.Rendering
{
    /// <summary>
    /// Holds the namespace that 001's Writer/WordWriterAdv.cs imports; that file uses none of its types.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
