/*
 * Describes a chart legend for serialization with Newtonsoft.Json: its title, name, position,
 * visibility, style, layout, docking, position within the chart, text fitting, separators,
 * spacing, interlaced rows, ordering and size limits. The class only stores these values and has
 * no copy method.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartLegendExpVal
    {
        #region Properties
        [JsonProperty]
        public ChartLegandTileExpVal LegendTile { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public Positions Position { get; set; }
        [JsonProperty]
        public bool Hidden { get; set; }
        [JsonProperty]
        public ItemStyleExpVal Style { get; set; }
        /// <summary>
        /// The attribute silences a code-analysis naming rule for this member; it does not change
        /// serialization.
        /// </summary>
        [JsonProperty]
        [SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
        public string Layout { get; set; }
        [JsonProperty]
        public string DockToChartArea { get; set; }
        [JsonProperty]
        public bool DockOutsideChartArea { get; set; }
        [JsonProperty]
        public ChartElementPositionExpVal ChartElementPosition { get; set; }
        /// <summary>
        /// Several flags here are stored as strings rather than bool: this one, InterlacedRows,
        /// EquallySpacedItems and Reversed. Their text is kept as given.
        /// </summary>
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
        /// <summary>
        /// ColumnSpacing, MaxAutoSize and TextWrapThreshold are ints that stay 0 when absent from
        /// the JSON.
        /// </summary>
        [JsonProperty]
        public int ColumnSpacing { get; set; }
        [JsonProperty]
        public string InterlacedRows { get; set; }
        [JsonProperty]
        public string InterlacedRowsColor { get; set; }
        [JsonProperty]
        public string EquallySpacedItems { get; set; }
        [JsonProperty]
        public string Reversed { get; set; }
        [JsonProperty]
        public int MaxAutoSize { get; set; }
        [JsonProperty]
        public int TextWrapThreshold { get; set; }
        #endregion
    }
}
