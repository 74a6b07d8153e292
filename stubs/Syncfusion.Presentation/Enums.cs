// Stand-in for the maker's presentation library (Syncfusion.Presentation): the enumerations that 001's
// Writer/PresentationWriter.cs names. Own code, written from that caller.
namespace Syncfusion.Presentation
{
    /// <summary>
    /// File format a presentation is saved in; the stand-in writes .pptx.
    /// </summary>
    public enum FormatType
    {
        /// <summary>The format the file name asks for; .pptx here.</summary>
        Automatic
    }

    /// <summary>
    /// Layout of a new slide.
    /// </summary>
    public enum SlideLayoutType
    {
        /// <summary>No placeholders.</summary>
        Blank
    }

    /// <summary>
    /// Named slide sizes.
    /// </summary>
    public enum SlideSizeType
    {
        /// <summary>A4 paper.</summary>
        A4
    }

    /// <summary>
    /// Geometry of a shape.
    /// </summary>
    public enum AutoShapeType
    {
        Rectangle,
        /// <summary>A straight line from the top-left to the bottom-right corner of the bounds.</summary>
        Line
    }

    /// <summary>
    /// Dash pattern of a line.
    /// </summary>
    public enum LineDashStyle
    {
        Solid,
        Dash,
        DashDot,
        /// <summary>Square dots.</summary>
        Square
    }

    /// <summary>
    /// How line segments join.
    /// </summary>
    public enum LineJoinType
    {
        Round
    }

    /// <summary>
    /// Vertical alignment of text in its body.
    /// </summary>
    public enum VerticalAlignmentType
    {
        Top,
        Middle,
        Bottom
    }

    /// <summary>
    /// Horizontal alignment of a paragraph.
    /// </summary>
    public enum HorizontalAlignmentType
    {
        Left,
        Center,
        Right,
        Justify
    }

    /// <summary>
    /// Underline of text.
    /// </summary>
    public enum TextUnderlineType
    {
        None,
        Single
    }

    /// <summary>
    /// Strike-through of text.
    /// </summary>
    public enum TextStrikethroughType
    {
        None,
        Single
    }
}
