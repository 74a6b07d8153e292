/*
 * Carries chart legend settings, plus the style, fill, background image, border skin, chart
 * member, group and filter shapes they share with other report items, as JSON. A legend nests an
 * ItemStyleExp, which nests FillStyleExp and BackGroundImageExp. A group nests FiltersExp; each
 * FilterExp nests FilterValuesExp. Almost every leaf is a string, so values pass through as text
 * with no parsing or checking here, and any nested object missing from the JSON stays null. Each
 * JSON key is the property name itself, so renaming a property changes the wire format.
 */
#define CODE_ANALYSIS
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Root of the legend JSON. LegendTile, Style and ChartElementPosition are nested objects.
    /// Flags such as Hidden, Reversed or InterlacedRows are kept as text rather than booleans, so
    /// any value the client sends is stored as given.
    /// </summary>
    [JsonObject]
    internal class ChartLegendExp
    {
        [JsonProperty]
        public ChartLegandTileExp LegendTile { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Position { get; set; }

        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public ItemStyleExp Style { get; set; }

        /// <summary>
        /// SuppressMessage is conditional on the CODE_ANALYSIS symbol defined at the top of the
        /// file, so removing that define drops this suppression.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
        [JsonProperty]
        public string Layout { get; set; }

        [JsonProperty]
        public string DockToChartArea { get; set; }

        [JsonProperty]
        public string DockOutsideChartArea { get; set; }

        [JsonProperty]
        public ChartElementPositionExp ChartElementPosition { get; set; }

        [JsonProperty]
        public string AutoFitTextDisabled { get; set; }

        [JsonProperty]
        public string MinFontSize { get; set; }

        [JsonProperty]
        public string HeaderSeparator { get; set; }

        [JsonProperty]
        public string HeaderSeparatorColor { get; set; }

        [JsonProperty]
        public string ColumnSeparator { get; set; }

        [JsonProperty]
        public string ColumnSeparatorColor { get; set; }

        [JsonProperty]
        public string ColumnSpacing { get; set; }

        [JsonProperty]
        public string InterlacedRows { get; set; }

        [JsonProperty]
        public string InterlacedRowsColor { get; set; }

        [JsonProperty]
        public string EquallySpacedItems { get; set; }

        [JsonProperty]
        public string Reversed { get; set; }

        [JsonProperty]
        public string MaxAutoSize { get; set; }

        [JsonProperty]
        public string TextWrapThreshold { get; set; }
    }

    /// <summary>
    /// Settings for a single legend entry. ActionInfo is a plain string here, while the gauge
    /// models carry a structured ReportActionInfoExpVal.
    /// </summary>
    [JsonObject]
    internal class ChartItemInLegendExp
    {
        [JsonProperty]
        public string LegendText { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public string ActionInfo { get; set; }

        [JsonProperty]
        public string Hidden { get; set; }
    }

    /// <summary>
    /// Deriving from List under JsonArray makes this value a JSON array. An empty array gives an
    /// empty list, while a missing key leaves the owning property null.
    /// </summary>
    [JsonArray]
    internal class CustomPropertiesExp : List<CustomPropertyExp>
    {
    }

    [JsonObject]
    internal class BackGroundImageExp
    {
        [JsonProperty]
        public string Source { get; set; }

        [JsonProperty]
        public string Value { get; set; }

        [JsonProperty]
        public string MimeType { get; set; }

        [JsonProperty]
        public string BackgroundRepeat { get; set; }

        [JsonProperty]
        public string TransparentColor { get; set; }

        [JsonProperty]
        public string Position { get; set; }
    }
    /// <summary>
    /// Shared style block. Its first four members have the same types as those on BorderSkinExp, so
    /// changing FillStyleExp or BackGroundImageExp alters both shapes.
    /// </summary>
    [JsonObject]
    internal class ItemStyleExp
    {
        [JsonProperty]
        public FillStyleExp FillStyle { get; set; }

        [JsonProperty]
        public BackGroundImageExp BackgroundImage { get; set; }

        [JsonProperty]
        public string BackgroundPattern { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public string Color { get; set; }

        [JsonProperty]
        public string TextOrientation { get; set; }

        [JsonProperty]
        public FontExp Font { get; set; }

        [JsonProperty]
        public string TextEffect { get; set; }

        [JsonProperty]
        public string TextDecoration { get; set; }

        [JsonProperty]
        public string ShadowColor { get; set; }

        [JsonProperty]
        public string ShadowOffset { get; set; }

        [JsonProperty]
        public string TextAlign { get; set; }

        [JsonProperty]
        public string VerticalAlign { get; set; }
    }
    /// <summary>
    /// No PropertyName is set, so serialization writes keys with exactly this casing, for example
    /// BackgroundGradientEndcolor.
    /// </summary>
    [JsonObject]
    internal class FillStyleExp
    {
        [JsonProperty]
        public string BackgroundColor { get; set; }

        [JsonProperty]
        public string BackgroundGradientEndcolor { get; set; }

        [JsonProperty]
        public string BackgroundGradientType { get; set; }

        [JsonProperty]
        public string BackgroundHatchType { get; set; }
    }


    /// <summary>
    /// Has the same background and border members as ItemStyleExp, plus PageColor, but no text or
    /// font settings.
    /// </summary>
    [JsonObject]
    internal class BorderSkinExp
    {
        [JsonProperty]
        public FillStyleExp FillStyle { get; set; }

        [JsonProperty]
        public BackGroundImageExp BackgroundImage { get; set; }

        [JsonProperty]
        public string BackgroundPattern { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public string PageColor { get; set; }

    }

    [JsonArray]
    internal class ChartMembersExp : List<ChartMemberExp>
    {
    }

    [JsonObject]
    internal class ChartMemberExp
    {
        [JsonProperty]
        public string Label { get; set; }

        [JsonProperty]
        public CustomPropertiesExp CustomProperties { get; set; }
    }

    /// <summary>
    /// GroupExpressions holds one string per expression and stays null when the key is absent.
    /// Filters nests through FiltersExp, FilterExp and FilterValuesExp down to FilterValueExp, so
    /// filter data sits four levels deep in the JSON.
    /// </summary>
    [JsonObject]
    internal class GroupExp
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        [JsonProperty]
        public List<string> GroupExpressions { get; set; }

        [JsonProperty]
        public string DomainScope { get; set; }

        [JsonProperty]
        public string BreakLocation { get; set; }

        [JsonProperty]
        public FiltersExp Filters { get; set; }

        [JsonProperty]
        public string Parent { get; set; }

        [JsonProperty]
        public string DataElementName { get; set; }
    }

    [JsonArray]
    internal class FiltersExp : List<FilterExp>
    {
    }

    /// <summary>
    /// Operator is free text, so nothing here limits it to a known set. FilterValues is a JSON
    /// array of value and data-type pairs.
    /// </summary>
    [JsonObject]
    internal class FilterExp
    {
        [JsonProperty]
        public string FilterExpression { get; set; }

        [JsonProperty]
        public string Operator { get; set; }

        [JsonProperty]
        public FilterValuesExp FilterValues { get; set; }
    }

    [JsonArray]
    internal class FilterValuesExp : List<FilterValueExp>
    {
    }

    /// <summary>
    /// The data type travels as its own string next to the value, rather than through JSON typing.
    /// </summary>
    [JsonObject]
    internal class FilterValueExp
    {
        [JsonProperty]
        public string Value { get; set; }

        [JsonProperty]
        public string DataType { get; set; }
    }
}
