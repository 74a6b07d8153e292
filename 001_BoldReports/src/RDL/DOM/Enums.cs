/*
 * Enumerations for chart, gauge and map styling, text and font options, layout, sorting,
 * filtering, units and data commands, plus a clone contract and, in a nested server namespace,
 * credential retrieval modes. Except for AllowLabelRotation, members get implicit values counted
 * from 0 in declaration order. The first member is therefore what an unassigned field holds, and
 * reordering or inserting a member renumbers every member after it. Several names recur across
 * enums with different numbers, so values must be carried between enums by name, not by integer
 * cast.
 */
using System;
using Encoding = System.Text.Encoding;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using BoldReports.Web;
using System.Drawing;

namespace BoldReports.RDL.DOM
{
	public enum AlignOrientation
	{
		None,
		Vertical,
		Horizontal,
		All
	};

	/// <summary>
	/// True and False are ordinary members, not bools: True is 1, False is 2, and an unset value
	/// reads as Partial (0).
	/// </summary>
	public enum AllowOutSidePlotArea
	{
		Partial,
		True,
		False
	};
	
	public enum AntiAliasing
	{
		All,
		None,
		Text,
		Graphics
	};

	public enum Calendar
	{
		Default,
		Gregorian,
		GregorianArabic,
		GregorianMiddleEastFrench,
		GregorianTransliteratedEnglish,
		GregorianTransliteratedFrench,
		GregorianUSEnglish,
		Hebrew,
		Hijri,
		Japanese,
		Korean,
		Taiwan,
		ThaiBuddhist
	}
	
	public enum CapStyle
	{
		RoundedDark,
		Rounded,
		RoundedLight,
		RoundedWithAdditionalTop,
		RoundedWithWideIndentation,
		FlattenedWithIndentation,
		FlattenedWithWideIndentation,
		RoundedGlossyWithIndentation,
		RoundedWithIndentation
	};

	/// <summary>
	/// Same names in the same order as BoldReports.Data.CommandType (Text 0, StoredProcedure 1,
	/// TableDirect 2), so an integer cast maps one onto the other; code importing both namespaces
	/// must qualify the name.
	/// </summary>
	public enum CommandType
	{
		Text,
		StoredProcedure,
		TableDirect
	};

	public enum DataElementOutputGauge
	{
		Output,
		NoOutput
	};

	public enum DataElementStyle
	{
		Auto,
		Attribute,
		Element
	};

	/// <summary>
	/// RateOfChange is 9 here and also 9 in Formula, but Median is 14 here and 5 in Formula, so
	/// convert between the two by name.
	/// </summary>
	public enum DerivedSeriesFormula
	{
		BollingerBands,
		MovingAverage,
		ExponentialMovingAverage,
		TriangularMovingAverage,
		WeightedMovingAverage,
		MACD,
		DetrendedPriceOscillator,
		Envelopes,
		Performance,
		RateOfChange,
		RelativeStrengthIndex,
		StandardDeviation,
		TRIX,
		Mean,
		Median
	};

	public enum Direction
	{
		Default,
		LTR,
		RTL
	};
		
	public enum DistributionType
	{
		Optimal,
		EqualInterval,
		EqualDistribution,
		Custom
	};

	/// <summary>
	/// The attribute only silences a code-analysis naming rule; it leaves the enum and its values
	/// unchanged.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1717: Only FlagsAttribute enums should have plural names")]
	public enum FilterOperators
	{
		Equal,
		Like,
		NotEqual,
		GreaterThan,
		GreaterThanOrEqual,
		LessThan,
		LessThanOrEqual,
		TopN,
		BottomN,
		TopPercent,
		BottomPercent,
		In,
		Between
	};

	/// <summary>
	/// Default (0) is a separate member from Normal (1), so an unset style is distinguishable from
	/// an explicit normal one; TextDecoration and TextAlign keep Default apart in the same way.
	/// </summary>
	public enum FontStyle
	{
		Default,
		Normal,
		Italic
	};

	/// <summary>
	/// After Default at 0, Thin is 1 and Heavy is 9; for example, Bold is 7 and Normal is 4.
	/// </summary>
	public enum FontWeight
	{
		Default,
		Thin,
		ExtraLight,
		Light,
		Normal,
		Medium,
		SemiBold,
		Bold,
		ExtraBold,
		Heavy,
		Bolder
	};

	public enum FormatText
	{
		Number,
		Currency,
		Date,
		Time,
		Percentage,
		Scientific
	};

	public enum Formula
	{
		None,
		Average,
		Linear,
		Max,
		Min,
		Median,
		OpenClose,
		Percentile,
		Variance,
		RateOfChange,
		Integral
	}

	/// <summary>
	/// The five named shapes take 0 to 4, so CustomCircular1 is 5, and the last member,
	/// CustomQuarterCircularSW4, is 51.
	/// </summary>
	public enum FrameShape
	{
		Default,
		Circular,
		Rectangular,
		RoundedRectangular,
		AutoShape,
		CustomCircular1,
		CustomCircular2,
		CustomCircular3,
		CustomCircular4,
		CustomCircular5,
		CustomCircular6,
		CustomCircular7,
		CustomCircular8,
		CustomCircular9,
		CustomCircular10,
		CustomCircular11,
		CustomCircular12,
		CustomCircular13,
		CustomCircular14,
		CustomCircular15,
		CustomSemiCircularN1,
		CustomSemiCircularN2,
		CustomSemiCircularN3,
		CustomSemiCircularN4,
		CustomSemiCircularS1,
		CustomSemiCircularS2,
		CustomSemiCircularS3,
		CustomSemiCircularS4,
		CustomSemiCircularE1,
		CustomSemiCircularE2,
		CustomSemiCircularE3,
		CustomSemiCircularE4,
		CustomSemiCircularW1,
		CustomSemiCircularW2,
		CustomSemiCircularW3,
		CustomSemiCircularW4,
		CustomQuarterCircularNE1,
		CustomQuarterCircularNE2,
		CustomQuarterCircularNE3,
		CustomQuarterCircularNE4,
		CustomQuarterCircularNW1,
		CustomQuarterCircularNW2,
		CustomQuarterCircularNW3,
		CustomQuarterCircularNW4,
		CustomQuarterCircularSE1,
		CustomQuarterCircularSE2,
		CustomQuarterCircularSE3,
		CustomQuarterCircularSE4,
		CustomQuarterCircularSW1,
		CustomQuarterCircularSW2,
		CustomQuarterCircularSW3,
		CustomQuarterCircularSW4
	};

	public enum FrameStyle
	{
		None,
		Simple,
		Edged
	};

	/// <summary>
	/// Values do not follow fill level: BoxesAllFilled is 7 and BoxesNoneFilled is 8, and
	/// SignalMeterFourFilled (22) comes before SignalMeterNoneFilled (23). None is last at 53, so
	/// an unset value is Circle, not None.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1717: Only FlagsAttribute enums should have plural names")]
	public enum GaugeStateIndicatorStyles
	{
		Circle,
		/// <summary>
		/// This attribute also affects only code analysis; Flag keeps the value 1.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1726: Use preferred terms")]
		Flag,
		ArrowDown,
		ArrowDownIncline,
		ArrowSide,
		ArrowUp,
		ArrowUpIncline,
		BoxesAllFilled,
		BoxesNoneFilled,
		BoxesOneFilled,
		BoxesTwoFilled,
		BoxesThreeFilled,
		LightArrowDown,
		LightArrowDownIncline,
		LightArrowSide,
		LightArrowUp,
		LightArrowUpIncline,
		QuartersAllFilled,
		QuartersNoneFilled,
		QuartersOneFilled,
		QuartersTwoFilled,
		QuartersThreeFilled,
		SignalMeterFourFilled,
		SignalMeterNoneFilled,
		SignalMeterOneFilled,
		SignalMeterThreeFilled,
		SignalMeterTwoFilled,
		StarQuartersAllFilled,
		StarQuartersNoneFilled,
		StarQuartersOneFilled,
		StarQuartersTwoFilled,
		StarQuartersThreeFilled,
		ThreeSignsCircle,
		ThreeSignsDiamond,
		ThreeSignsTriangle,
		ThreeSymbolCheck,
		ThreeSymbolCross,
		ThreeSymbolExclamation,
		ThreeSymbolUnCircledCheck,
		ThreeSymbolUnCircledCross,
		ThreeSymbolUnCircledExclamation,
		TrafficLight,
		TrafficLightUnrimmed,
		TriangleDash,
		TriangleDown,
		TriangleUp,
		ButtonStop,
		ButtonPlay,
		ButtonPause,
		FaceSmile,
		FaceNeutral,
		FaceFrown,
		Image,
		None
	};

	public enum GlassEffect
	{
		None,
		Simple
	};

	public enum KeepWithGroup
	{
		None,
		Before,
		After
	};

	public enum LabelBehavior
	{
		Auto,
		ShowMiddleValue,
		ShowBorderValue
	};

	public enum LabelOverFlowMode
	{
		Trim,
		Hide
	};

	/// <summary>
	/// Seventeen placements mix compound positions with plain sides and Above, Below and Alternate;
	/// an unset value is MiddleCenter (0).
	/// </summary>
	public enum LabelPlacement
	{
		MiddleCenter,
		MiddleLeft,
		MiddleRight,
		TopCenter,
		TopLeft,
		TopRight,
		BottomCenter,
		BottomLeft,
		BottomRight,
		Bottom,
		Top,
		Left,
		Right,
		Center,
		Above,
		Below,
		Alternate
	};

	/// <summary>
	/// Near is 0 and Far is 4 here, but ChartAxisTitlePosition puts Center at 0, Near at 1 and Far
	/// at 2.
	/// </summary>
	public enum LabelPosition
	{
		Near,
		OneQuarter,
		Center,
		ThreeQuarters,
		Far
	};

	[SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
	public enum Layout
	{
		AutoTable,
		Column,
		Row,
		WideTable,
		TallTable
	};

	public enum LineStyle
	{
		Solid,
		None,
		Dotted,
		Dashed,
		Double,
		DashDot,
		DashDotDot
	};

	public enum LinearPointerType
	{
		Marker,
		Bar,
		Thermometer
	};

	public enum ListStyle
	{
		None,
		Numbered,
		Bulleted
	};

	public enum Location
	{
		Default,
		Opposite
	};

	public enum MapColorPalette
	{
		Random,
		Light,
		SemiTransparent,
		BrightPastel,
		Pacific
	};

	public enum MapCoordinateSystem
	{
		Planar,
		Geographic
	};

	/// <summary>
	/// The same shape names carry different numbers than in MarkerStyle and Shape: Triangle is 4
	/// here, 0 in MarkerStyle and 1 in Shape, while Circle is 2 in all three. None is 0 here but
	/// last in the other two.
	/// </summary>
	public enum MapMarkerStyle
	{
		None,
		Rectangle,
		Circle,
		Diamond,
		Triangle,
		Trapezoid,
		Star,
		Wedge,
		Pentagon,
		PushPin,
		Image
	};

	public enum MapProjection 
	{
		Equirectangular,
		Mercator,
		Robinson,
		Fahey,
		Eckert1,
		Eckert3,
		HammerAitoff,
		Wagner3,
		Bonne
	};

	public enum MarkerStyle
	{
		Triangle,
		Rectangle,
		Circle,
		Diamond,
		Trapezoid,
		Star,
		Wedge,
		Pentagon,
		None
	};

    public enum MarkupType
    {
        None,
        HTML
    };

    public enum NeedleStyleGauge
    {
        Triangular,

        Rectangular,

        TaperedWithTail,

        Tapered,

        ArrowWithTail,

        Arrow,

        StealthArrowWithTail,

        StealthArrow,

        TaperedWithStealthArrow,

        StealthArrowWithWideTail,

        TaperedWithRoundedPoint
    };

	public enum Orientation
	{
		Auto,
		Horizontal,
		Vertical
	};

	public enum Palette
	{
		Default,
		EarthTones,
		Excel,
		GrayScale,
		Light,
		Pastel,
		SemiTransparent,
		Berry,
		Chocolate,
		Fire,
		SeaGreen,
		BrightPastel,
		Custom
	};

	public enum PaletteHatchBehavior
	{
		Default,
		None,
		Always
	};

	/// <summary>
	/// Inside is 0 here but 1 in ChartTickMarksType, which lists Outside first.
	/// </summary>
	public enum Placement
	{
		Inside,
		Outside,
		Cross
	};

	public enum ProjectionMode
	{
		Oblique,
		Perspective
	}

	public enum RadialPointerType
	{
		Needle,
		Marker,
		Bar
	};

	/// <summary>
	/// None is declared last, so it is 3 and an unset RDLType reads as RDL2008 (0); test for None
	/// explicitly.
	/// </summary>
	public enum RDLType
	{
		RDL2008,
		RDL2010,
		RDL2016,
		None
	}

	/// <summary>
	/// In is 0 and Px is 5; the Unit enum lists its lengths in a different order (Percentage 0,
	/// Inch 1), so units do not cast between the two.
	/// </summary>
	public enum ReportUnitType
	{
		In,
		Cm,
		Mm,
		Pt,
		Pc,
		Px
	};

	public enum ResizeMode
	{
		AutoFit,
		None
	};

	public enum Shading
	{
		Real,
		Simple,
		None
	};

	[SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
	public enum Shape
	{
		Rectangle,
		Triangle,
		Circle,
		Diamond,
		Trapezoid,
		Star,
		Wedge,
		Pentagon,
		RoundedRectangle,
		Ellipse,
		None
	};

	public enum ChartAxisTitlePosition
	{
		Center,
		Near,
		Far
	};

	public enum Sizing
	{
		AutoSize,
		Fit,
		FitProportional,
		Clip
	};

	/// <summary>
	/// None is last (2), so an unset direction sorts Ascending.
	/// </summary>
	public enum SortDirection
	{
		Ascending,
		Descending,        
		None
	};

	public enum Source
	{
		External,
		Embedded,
		Database
	};

	public enum SchemaType
	{
		Schema,
		Table,
		View,
		Procedure,
		Parameter,
		Method,
		Field,
		Category,
		Database
	};

	/// <summary>
	/// Matches BoldReports.Data.SecurityType, which assigns None 0, Integrated 1, DataBase 2 and
	/// Windows 3 explicitly; the implicit values here line up with those.
	/// </summary>
	public enum SecurityType
	{
		None,
		Integrated,
		DataBase,
		Windows
	};

	public enum TextAlign
	{
		Default,
		General,
		Left,
		Center,
		Right
	};

	public enum TextDecoration
	{
		Default,
		None,
		Underline,
		Overline,
		LineThrough
	};

	public enum TextOrientation
	{
		Auto,
		Horizontal,
		Rotated90,
		Rotated270,
		Stacked
	};

	/// <summary>
	/// Clone returns object, so callers cast the copy back to its type; the contract does not say
	/// how deep the copy goes.
	/// </summary>
	public interface IReportClone
	{
		object Clone();
	};

	public enum VerticalAlign
	{
		Default,
		Top,
		Middle,
		Bottom
	};

	[SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
	public enum VisualizationType
	{
		Column,
		Bar,
		Line,
		Shape,
		Scatter,
		Area,
		Range,
		Polar
	};

	/// <summary>
	/// The subtypes Bar (13) and Column (14) are distinct values from VisualizationType.Bar (1) and
	/// VisualizationType.Column (0).
	/// </summary>
	public enum VisualizationSubType
	{
		Plain,
		Stacked,
		PercentStacked,
		Smooth,
		Stepped,
		Pie,
		ExplodedPie,
		Doughnut,
		Funnel,
		Pyramid,
		Bubble,
		Candlestick,
		Stock,
		Bar,
		Column,
		BoxPlot,
		ErrorBar,
		ExplodedDoughnut,
		Radar
	};
	
	public enum VisibilityMode
	{
		Visible,
		Hidden,
		ZoomBased
	};
	
	public enum WritingMode
	{
		Default,
		Horizontal,
		Vertical
	};

	public enum TextAntiAliasingQuality
	{
		High,
		Normal,
		SystemDefault
	};

	public enum ChartTickMarksType
	{
		Outside,
		Inside,
		Cross,
		None
	};

	public enum BreakLineType
	{
		Ragged,
		Straight,
		Wave,
		None
	};

	public enum BreakLocation
	{
		None,
		Start,
		End,
		StartAndEnd,
		Between
	};

	public enum ThermometerStyle
	{
		Standard,
		Flask
	};

	/// <summary>
	/// The only enum here with explicit values, each equal to the degree count in its name, so
	/// declaration order does not matter. None is 0, so an unset value means no rotation. Casting
	/// another integer, such as 60, yields an unnamed value without error.
	/// </summary>
	public enum AllowLabelRotation
	{
		Rotate90 = 90,
		Rotate30 = 30,
		Rotate45 = 45,
		Rotate360 = 360,
		None = 0
	};

	public enum TileStyle
	{
		Road,
		Aerial,
		Hybrid
	};

	/// <summary>
	/// Zero is the member with value 1; ScaleStart is 0 and is the default.
	/// </summary>
	public enum BarStart
	{
		ScaleStart,
		Zero
	};

	public enum CalloutLineAnchor
	{
		None,
		Arrow,
		Diamond,
		Square,
		Round
	};

	public enum CalloutStyle
	{
		Underline,
		Box,
		None
	};

	public enum BackgroundRepeat
	{
		Default,
		Repeat,
		RepeatX,
		RepeatY,
		Fit,
		Clip
	};

	public enum Unit
	{
		Percentage,
		Inch,
		Point,
		Centimeter,
		Millimeter,
		Pica
	};

	public enum TransformationType
	{
		Percentage,
		None
	}
}

namespace BoldReports.RDL.DOM.Server
{
	/// <summary>
	/// An unset value holds Prompt (0); the attribute again affects only code analysis.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1711: Identifiers should not have incorrect suffix")]
	public enum CredentialRetrievalEnum
	{
		Prompt,
		Store,
		Integrated,
		None
	};
}
