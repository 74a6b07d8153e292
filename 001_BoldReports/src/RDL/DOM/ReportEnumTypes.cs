/*
 * Value sets of the report definition schema that the object model holds as enums, beside those
 * in Enums.cs. As there, members get implicit values counted from 0, so the first member is what
 * an unset field holds; each set puts the schema's default, or the value the writers leave out,
 * first.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Whether and how an item appears in data renderings such as XML and CSV.
    /// </summary>
    public enum DataElementOutputs
    {
        Auto,
        Output,
        NoOutput,
        ContentsOnly
    }

    /// <summary>
    /// Data types of fields, filter values, parameters and map fields.
    /// </summary>
    public enum DataTypes
    {
        String,
        Boolean,
        DateTime,
        Integer,
        Float,
        Decimal
    }

    /// <summary>
    /// A three-state option of a dataset, where Auto leaves the choice to the data provider.
    /// </summary>
    public enum BooleanOptions
    {
        Auto,
        True,
        False
    }

    /// <summary>
    /// Unit of a chart interval.
    /// </summary>
    public enum IntervalType
    {
        Auto,
        Default,
        Number,
        Years,
        Months,
        Weeks,
        Days,
        Hours,
        Minutes,
        Seconds,
        Milliseconds
    }

    /// <summary>
    /// Line drawn between parts of a chart legend.
    /// </summary>
    public enum Separator
    {
        None,
        Line,
        ThickLine,
        DoubleLine,
        DashLine,
        DotLine,
        GradientLine,
        ThickGradientLine
    }

    /// <summary>
    /// How a gauge indicator image is fitted into its area.
    /// </summary>
    public enum ResizeModes
    {
        AutoFit,
        None
    }

    /// <summary>
    /// The icon family a state indicator was designed with (report designer setting).
    /// </summary>
    public enum StateIndicatorIconsSet
    {
        None,
        Directional,
        Symbols,
        Shapes,
        Ratings
    }

    /// <summary>
    /// Direction of a background gradient.
    /// </summary>
    public enum BackgroundGradientTypes
    {
        Default,
        None,
        LeftRight,
        TopBottom,
        Center,
        DiagonalLeft,
        DiagonalRight,
        HorizontalCenter,
        VerticalCenter
    }

    /// <summary>
    /// Hatching pattern of a background.
    /// </summary>
    public enum BackgroundHatchTypes
    {
        Default,
        None,
        BackwardDiagonal,
        Cross,
        DarkDownwardDiagonal,
        DarkHorizontal,
        DarkUpwardDiagonal,
        DarkVertical,
        DashedDownwardDiagonal,
        DashedHorizontal,
        DashedUpwardDiagonal,
        DashedVertical,
        DiagonalBrick,
        DiagonalCross,
        Divot,
        DottedDiamond,
        DottedGrid,
        ForwardDiagonal,
        Horizontal,
        HorizontalBrick,
        LargeCheckerBoard,
        LargeConfetti,
        LargeGrid,
        LightDownwardDiagonal,
        LightHorizontal,
        LightUpwardDiagonal,
        LightVertical,
        NarrowHorizontal,
        NarrowVertical,
        OutlinedDiamond,
        Percent05,
        Percent10,
        Percent20,
        Percent25,
        Percent30,
        Percent40,
        Percent50,
        Percent60,
        Percent70,
        Percent75,
        Percent80,
        Percent90,
        Plaid,
        Shingle,
        SmallCheckerBoard,
        SmallConfetti,
        SmallGrid,
        SolidDiamond,
        Sphere,
        Trellis,
        Vertical,
        Wave,
        Weave,
        WideDownwardDiagonal,
        WideUpwardDiagonal,
        ZigZag
    }

    /// <summary>
    /// Border line styles. NotSet (0) marks a border whose style was never given.
    /// </summary>
    public enum BorderStyles
    {
        NotSet,
        Default,
        None,
        Dotted,
        Dashed,
        Solid,
        Double,
        DashDot,
        DashDotDot,
        Groove,
        Ridge,
        Inset,
        WindowInset,
        Outset
    }

    /// <summary>
    /// Placement of a background image or a chart data label within its area.
    /// </summary>
    public enum Position
    {
        Default,
        Auto,
        Top,
        TopLeft,
        TopRight,
        Left,
        Center,
        Right,
        BottomRight,
        Bottom,
        BottomLeft,
        Outside
    }

    /// <summary>
    /// Docking position of a legend, title or scale around a chart or map.
    /// </summary>
    public enum Positions
    {
        TopCenter,
        TopLeft,
        TopRight,
        LeftTop,
        LeftCenter,
        LeftBottom,
        RightTop,
        RightCenter,
        RightBottom,
        BottomRight,
        BottomCenter,
        BottomLeft
    }

    /// <summary>
    /// Frame drawn around a map.
    /// </summary>
    public enum MapBorderSkinType
    {
        None,
        Emboss,
        Raised,
        Sunken,
        FrameThin1,
        FrameThin2,
        FrameThin3,
        FrameThin4,
        FrameThin5,
        FrameThin6,
        FrameTitle1,
        FrameTitle2,
        FrameTitle3,
        FrameTitle4,
        FrameTitle5,
        FrameTitle6,
        FrameTitle7,
        FrameTitle8
    }
}
