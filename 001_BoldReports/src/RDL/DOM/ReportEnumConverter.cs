/*
 * Turns the text of a report definition element into the enum value the object model holds. The
 * text is matched against the member names without regard to letter case; text that names no
 * member, such as an expression, gives the enum's first member, the same value an unset property
 * holds. The writers turn the values back into text with ReportUtil.GetString.
 */
using System;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Converts element text of a report definition to the object model's enum values.
    /// </summary>
    internal static class ReportEnumConverter
    {
        /// <summary>
        /// Returns the <see cref="BackgroundGradientTypes"/> value named by the text.
        /// </summary>
        internal static BackgroundGradientTypes GetBackgroundGradientTypes(string value)
        {
            return GetEnum<BackgroundGradientTypes>(value);
        }

        /// <summary>
        /// Returns the <see cref="BarStart"/> value named by the text.
        /// </summary>
        internal static BarStart GetBarStart(string value)
        {
            return GetEnum<BarStart>(value);
        }

        /// <summary>
        /// Returns the <see cref="BooleanOptions"/> value named by the text.
        /// </summary>
        internal static BooleanOptions GetBooleanOptions(string value)
        {
            return GetEnum<BooleanOptions>(value);
        }

        /// <summary>
        /// Returns the <see cref="BreakLineType"/> value named by the text.
        /// </summary>
        internal static BreakLineType GetBreakLineType(string value)
        {
            return GetEnum<BreakLineType>(value);
        }

        /// <summary>
        /// Returns the <see cref="BreakLocation"/> value named by the text.
        /// </summary>
        internal static BreakLocation GetBreakLocation(string value)
        {
            return GetEnum<BreakLocation>(value);
        }

        /// <summary>
        /// Returns the <see cref="CapStyle"/> value named by the text.
        /// </summary>
        internal static CapStyle GetCapStyle(string value)
        {
            return GetEnum<CapStyle>(value);
        }

        /// <summary>
        /// Returns the <see cref="CommandType"/> value named by the text.
        /// </summary>
        internal static CommandType GetCommandType(string value)
        {
            return GetEnum<CommandType>(value);
        }

        /// <summary>
        /// Returns the <see cref="DataElementOutputs"/> value named by the text.
        /// </summary>
        internal static DataElementOutputs GetDataElementOutput(string value)
        {
            return GetEnum<DataElementOutputs>(value);
        }

        /// <summary>
        /// Returns the <see cref="DataElementStyle"/> value named by the text.
        /// </summary>
        internal static DataElementStyle GetDataElementStyle(string value)
        {
            return GetEnum<DataElementStyle>(value);
        }

        /// <summary>
        /// Returns the <see cref="DataTypes"/> value named by the text.
        /// </summary>
        internal static DataTypes GetDataTypes(string value)
        {
            return GetEnum<DataTypes>(value);
        }

        /// <summary>
        /// Returns the <see cref="DerivedSeriesFormula"/> value named by the text.
        /// </summary>
        internal static DerivedSeriesFormula GetDerivedSeriesFormula(string value)
        {
            return GetEnum<DerivedSeriesFormula>(value);
        }

        /// <summary>
        /// Returns the <see cref="FilterOperators"/> value named by the text.
        /// </summary>
        internal static FilterOperators GetFilterOperators(string value)
        {
            return GetEnum<FilterOperators>(value);
        }

        /// <summary>
        /// Returns the <see cref="Source"/> value named by the text.
        /// </summary>
        internal static Source GetImageSource(string value)
        {
            return GetEnum<Source>(value);
        }

        /// <summary>
        /// Returns the <see cref="IntervalType"/> value named by the text.
        /// </summary>
        internal static IntervalType GetIntervalType(string value)
        {
            return GetEnum<IntervalType>(value);
        }

        /// <summary>
        /// Returns the <see cref="KeepWithGroup"/> value named by the text.
        /// </summary>
        internal static KeepWithGroup GetKeepWithGroup(string value)
        {
            return GetEnum<KeepWithGroup>(value);
        }

        /// <summary>
        /// Returns the <see cref="LinearPointerType"/> value named by the text.
        /// </summary>
        internal static LinearPointerType GetLinearPointerType(string value)
        {
            return GetEnum<LinearPointerType>(value);
        }

        /// <summary>
        /// Returns the <see cref="MarkerStyle"/> value named by the text.
        /// </summary>
        internal static MarkerStyle GetMarkerStyle(string value)
        {
            return GetEnum<MarkerStyle>(value);
        }

        /// <summary>
        /// Returns the <see cref="MarkupType"/> value named by the text.
        /// </summary>
        internal static MarkupType GetMarkupType(string value)
        {
            return GetEnum<MarkupType>(value);
        }

        /// <summary>
        /// Returns the <see cref="NeedleStyleGauge"/> value named by the text.
        /// </summary>
        internal static NeedleStyleGauge GetNeedleStyle(string value)
        {
            return GetEnum<NeedleStyleGauge>(value);
        }

        /// <summary>
        /// Returns the <see cref="Orientation"/> value named by the text.
        /// </summary>
        internal static Orientation GetOrientation(string value)
        {
            return GetEnum<Orientation>(value);
        }

        /// <summary>
        /// Returns the <see cref="Palette"/> value named by the text.
        /// </summary>
        internal static Palette GetPalette(string value)
        {
            return GetEnum<Palette>(value);
        }

        /// <summary>
        /// Returns the <see cref="PaletteHatchBehavior"/> value named by the text.
        /// </summary>
        internal static PaletteHatchBehavior GetPaletteHatchBehavior(string value)
        {
            return GetEnum<PaletteHatchBehavior>(value);
        }

        /// <summary>
        /// Returns the <see cref="RadialPointerType"/> value named by the text.
        /// </summary>
        internal static RadialPointerType GetRadialPointerType(string value)
        {
            return GetEnum<RadialPointerType>(value);
        }

        /// <summary>
        /// Returns the <see cref="ResizeModes"/> value named by the text.
        /// </summary>
        internal static ResizeModes GetResizeModes(string value)
        {
            return GetEnum<ResizeModes>(value);
        }

        /// <summary>
        /// Returns the <see cref="SchemaType"/> value named by the text.
        /// </summary>
        internal static SchemaType GetSchemaType(string value)
        {
            return GetEnum<SchemaType>(value);
        }

        /// <summary>
        /// Returns the <see cref="SecurityType"/> value named by the text.
        /// </summary>
        internal static SecurityType GetSecurityType(string value)
        {
            return GetEnum<SecurityType>(value);
        }

        /// <summary>
        /// Returns the <see cref="Separator"/> value named by the text.
        /// </summary>
        internal static Separator GetSeparator(string value)
        {
            return GetEnum<Separator>(value);
        }

        /// <summary>
        /// Returns the <see cref="Shape"/> value named by the text.
        /// </summary>
        internal static Shape GetShape(string value)
        {
            return GetEnum<Shape>(value);
        }

        /// <summary>
        /// Returns the <see cref="Sizing"/> value named by the text.
        /// </summary>
        internal static Sizing GetSizing(string value)
        {
            return GetEnum<Sizing>(value);
        }

        /// <summary>
        /// Returns the <see cref="SortDirection"/> value named by the text.
        /// </summary>
        internal static SortDirection GetSortDirection(string value)
        {
            return GetEnum<SortDirection>(value);
        }

        /// <summary>
        /// Returns the <see cref="StateIndicatorIconsSet"/> value named by the text.
        /// </summary>
        internal static StateIndicatorIconsSet GetStateIndicatorIconsSet(string value)
        {
            return GetEnum<StateIndicatorIconsSet>(value);
        }

        /// <summary>
        /// Returns the <see cref="TextOrientation"/> value named by the text.
        /// </summary>
        internal static TextOrientation GetTextOrientation(string value)
        {
            return GetEnum<TextOrientation>(value);
        }

        /// <summary>
        /// Returns the <see cref="ThermometerStyle"/> value named by the text.
        /// </summary>
        internal static ThermometerStyle GetThermometerStyle(string value)
        {
            return GetEnum<ThermometerStyle>(value);
        }

        /// <summary>
        /// Returns the <see cref="TransformationType"/> value named by the text.
        /// </summary>
        internal static TransformationType GetTransformationType(string value)
        {
            return GetEnum<TransformationType>(value);
        }

        /// <summary>
        /// Returns the <see cref="AllowOutSidePlotArea"/> value named by the text.
        /// </summary>
        internal static AllowOutSidePlotArea GetAllowOutSidePlotArea(string value)
        {
            return GetEnum<AllowOutSidePlotArea>(value);
        }

        /// <summary>
        /// Returns the <see cref="CalloutLineAnchor"/> value named by the text.
        /// </summary>
        internal static CalloutLineAnchor GetCalloutLineAnchor(string value)
        {
            return GetEnum<CalloutLineAnchor>(value);
        }

        /// <summary>
        /// Returns the <see cref="CalloutStyle"/> value named by the text.
        /// </summary>
        internal static CalloutStyle GetCalloutStyle(string value)
        {
            return GetEnum<CalloutStyle>(value);
        }

        /// <summary>
        /// Returns the <see cref="VisualizationType"/> value named by the text.
        /// </summary>
        internal static VisualizationType GetVisualizationType(string value)
        {
            return GetEnum<VisualizationType>(value);
        }

        /// <summary>
        /// Returns the <see cref="VisualizationSubType"/> value named by the text.
        /// </summary>
        internal static VisualizationSubType GetVisualizationSubType(string value)
        {
            return GetEnum<VisualizationSubType>(value);
        }

        /// <summary>
        /// Returns the <see cref="AntiAliasing"/> value named by the text.
        /// </summary>
        internal static AntiAliasing GetAntiAliasing(string value)
        {
            return GetEnum<AntiAliasing>(value);
        }

        /// <summary>
        /// Returns the <see cref="TextAntiAliasingQuality"/> value named by the text.
        /// </summary>
        internal static TextAntiAliasingQuality GetTextAntiAliasingQuality(string value)
        {
            return GetEnum<TextAntiAliasingQuality>(value);
        }

        /// <summary>
        /// Returns the <see cref="TileStyle"/> value named by the text.
        /// </summary>
        internal static TileStyle GetTileStyle(string value)
        {
            return GetEnum<TileStyle>(value);
        }

        /// <summary>
        /// Returns the <see cref="MapCoordinateSystem"/> value named by the text.
        /// </summary>
        internal static MapCoordinateSystem GetMapCoordinateSystem(string value)
        {
            return GetEnum<MapCoordinateSystem>(value);
        }

        /// <summary>
        /// Returns the <see cref="MapProjection"/> value named by the text.
        /// </summary>
        internal static MapProjection GetMapProjection(string value)
        {
            return GetEnum<MapProjection>(value);
        }

        /// <summary>
        /// Returns the <see cref="FrameShape"/> value named by the text.
        /// </summary>
        internal static FrameShape GetFrameShape(string value)
        {
            return GetEnum<FrameShape>(value);
        }

        /// <summary>
        /// Returns the <see cref="FrameStyle"/> value named by the text.
        /// </summary>
        internal static FrameStyle GetFrameStyle(string value)
        {
            return GetEnum<FrameStyle>(value);
        }

        /// <summary>
        /// Returns the <see cref="GlassEffect"/> value named by the text.
        /// </summary>
        internal static GlassEffect GetGlassEffect(string value)
        {
            return GetEnum<GlassEffect>(value);
        }

        /// <summary>
        /// Returns the <see cref="Formula"/> value named by the text.
        /// </summary>
        internal static Formula GetFormula(string value)
        {
            return GetEnum<Formula>(value);
        }

        /// <summary>
        /// Returns the <see cref="DataElementOutputGauge"/> value named by the text.
        /// </summary>
        internal static DataElementOutputGauge GetDataElementOutputGauge(string value)
        {
            return GetEnum<DataElementOutputGauge>(value);
        }

        private static T GetEnum<T>(string value) where T : struct
        {
            T result;
            if (!string.IsNullOrEmpty(value) && Enum.TryParse(value.Trim(), true, out result) && Enum.IsDefined(typeof(T), result))
                return result;
            return default(T);
        }
    }
}
