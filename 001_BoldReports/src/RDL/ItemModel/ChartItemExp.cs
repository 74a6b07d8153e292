/*
 * Gathers the top-level settings of a chart report item into one Newtonsoft.Json object: tooltip,
 * language, border, palette, visibility, legends, chart areas, chart type and subtype, titles,
 * border skin, no-data message, style, navigation labels, page breaks, dynamic sizing, designer
 * mode, custom properties and page name. It holds data only; nothing here validates or copies it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartItemExp
    {
        #region Properties
        [JsonProperty]
        public string ToolTip { get; set; }
        [JsonProperty]
        public string Language { get; set; }
        [JsonProperty]
        public BorderExp Border { get; set; }
      
        [JsonProperty]
        public string ColorPalette { get; set; }
        /// <summary>
        /// Holds the color strings of a custom palette. The list is not created here, so it is null
        /// until it is assigned or filled by deserialization.
        /// </summary>
        [JsonProperty]
        public List<string> CustomPaletteColors { get; set; }
        [JsonProperty]
        public string Visibility { get; set; }
        [JsonProperty]
        public List<ChartLegendExp> ChartLegends { get; set; }
        [JsonProperty]
        public List<ChartAreasExp> ChartAreas { get; set; }
        [JsonProperty]
        public VisualizationType Type { get; set; }
        [JsonProperty]
        public VisualizationSubType SubType { get; set; }
        [JsonProperty]
        public List<ChartTileExp> ChartTiles { get; set; }
        [JsonProperty]
        public ChartBorderSkinExp ChartBorderSkin { get; set; }
        /// <summary>
        /// Typed as ChartTileExp, the same type used for the entries of ChartTiles.
        /// </summary>
        [JsonProperty]
        public ChartTileExp ChartNoDataMessage { get; set; }
        [JsonProperty]
        public ItemStyleExp ChartStyle { get; set; }
        [JsonProperty]
        public string DocumentMapLable { get; set; }
        [JsonProperty]
        public string Bookmark { get; set; }
        [JsonProperty]
        public PageBreakExp PageBreakExp { get; set; }
        /// <summary>
        /// Height and width share the DynamicSizeExp type.
        /// </summary>
        [JsonProperty]
        public DynamicSizeExp DynamicHeight { get; set; }
        [JsonProperty]
        public DynamicSizeExp DynamicWidth { get; set; }
        [JsonProperty]
        public string DesignerMode { get; set; }
        [JsonProperty]
        public CustomPropertiesExp CustomPropertiesExp { get; set; }
        [JsonProperty]
        public string PageName { get; set; }

        #endregion
    }
}
