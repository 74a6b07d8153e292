/*
 * Defines the JSON shapes for chart elements: data labels, markers, fonts, fills, borders, images,
 * titles, legends, styles and evaluated chart points. Newtonsoft.Json reads and writes each member
 * under a key taken from the property name, so spellings such as Borderwidth or SeperatorColor are
 * part of the JSON format. The types nest: ItemStyleExpVal holds a FillStyleExpVal, a
 * BackGroundImageExpVal, a border and a FontExpVal, and ChartPointValue carries its own data
 * label, style and marker. Each Clone method builds a new instance and copies strings, bools and
 * enums directly. It also calls Clone on the nested objects it lists, leaving them null when the
 * source's are null, so those nested instances are not shared between the copy and the source.
 */
using BoldReports.RDL.Internal;
using BoldReports.UI.Xaml;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Label settings for one data point; ChartPointValue.ChartDataLabel holds an instance and
    /// copies it through Clone below.
    /// </summary>
    [JsonObject]
    internal class ChartDataLabelExpVal
    {
        [JsonProperty]
        public string BorderColor { get; set; }

        [JsonProperty]
        public string BorderStyle { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.Size BorderWidth { get; set; }

        [JsonProperty]
        public string TextColor { get; set; }

        [JsonProperty]
        public FontExpVal Font { get; set; }

        [JsonProperty]
        public string Format { get; set; }

        [JsonProperty]
        public string Label { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.TextDecoration TextDecoration { get; set; }

        [JsonProperty]
        public bool UseValueAsLabel { get; set; }

        [JsonProperty]
        public bool Visible { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.Position Position { get; set; }

        [JsonProperty]
        public int Rotation { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }
        
        [JsonProperty]
        public BoldReports.RDL.DOM.ActionInfo ActionInfo { get; set; }

      /// <summary>
      /// The capital G in BackGroundColor becomes the JSON key, so this key differs from
      /// FillStyleExpVal.BackgroundColor; renaming either property changes what the JSON must
      /// contain.
      /// </summary>
      [JsonProperty]
        public string BackGroundColor { get; set; }

        /// <summary>
        /// Returns object, so callers cast the result with as, which yields null if the cast type
        /// does not match. BorderWidth, Font and ActionInfo get their own clones. Position and
        /// TextDecoration are assigned as they are, so if either is a reference type, the copy and
        /// the source share it.
        /// </summary>
        internal object Clone()
        {
            return new ChartDataLabelExpVal()
            {

                BorderColor = this.BorderColor,
                BorderStyle = this.BorderStyle,
                BorderWidth = this.BorderWidth != null ? this.BorderWidth.Clone() as BoldReports.RDL.DOM.Size : null,
                TextColor = this.TextColor,
                Font = this.Font != null ? this.Font.Clone() as FontExpVal : null,
                Format = this.Format,
                Label = this.Label,
                TextDecoration = this.TextDecoration,
                UseValueAsLabel = this.UseValueAsLabel,
                Visible = this.Visible,
                Position = this.Position,
                Rotation = this.Rotation,
                ToolTip = this.ToolTip,
                ActionInfo = this.ActionInfo != null ? this.ActionInfo.Clone() as BoldReports.RDL.DOM.ActionInfo : null,
                BackGroundColor = this.BackGroundColor
            };
        }
    }

    /// <summary>
    /// Pairs an item style with a marker for point styling.
    /// </summary>
    [JsonObject]
    internal class PointStylesExpVal
    {
        [JsonProperty]
        public ItemStyleExpVal Style { get; set; }

        [JsonProperty]
        public ChartMarkerExpVal ChartMarker { get; set; }

        /// <summary>
        /// Gives the copy its own Style and ChartMarker instances through their Clone methods, and
        /// keeps each null when the source's is null.
        /// </summary>
        internal object Clone()
        {
            return new PointStylesExpVal()
            {
                Style = this.Style != null ? this.Style.Clone() as ItemStyleExpVal : null,
                ChartMarker = this.ChartMarker != null ? this.ChartMarker.Clone() as ChartMarkerExpVal : null
            };
        }
    }
    /// <summary>
    /// Marker look for a point. Type and MarkerType are separate strings, each with its own key.
    /// Borderwidth and Shadowoffset keep their lowercase second word in the JSON.
    /// </summary>
    [JsonObject]
    internal class ChartMarkerExpVal
    {
        [JsonProperty]
        public string BorderColor { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.Size Borderwidth { get; set; }

        [JsonProperty]
        public string Color { get; set; }

        [JsonProperty]
        public string Type { get; set; }

        [JsonProperty]
        public string MarkerType { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.Size Size { get; set; }

        [JsonProperty]
        public string ShadowColor { get; set; }

        [JsonProperty]
        public string Shadowoffset { get; set; }

        [JsonProperty]
        public BackGroundImageExpVal Image { get; set; }

        /// <summary>
        /// Borderwidth, Size and Image are cloned when present. Shadowoffset is a plain string
        /// copied as it is, unlike ItemStyleExpVal.ShadowOffset, which is a Size and is cloned.
        /// </summary>
        internal object Clone()
        {
            return new ChartMarkerExpVal()
            {
                BorderColor = this.BorderColor,
                Borderwidth = this.Borderwidth != null ? this.Borderwidth.Clone() as BoldReports.RDL.DOM.Size : null,
                Color = this.Color,
                Type = this.Type,
                MarkerType = this.MarkerType,
                Size = this.Size != null ? this.Size.Clone() as BoldReports.RDL.DOM.Size : null,
                ShadowColor = this.ShadowColor,
                Shadowoffset = this.Shadowoffset,
                Image = this.Image != null ? this.Image.Clone() as BackGroundImageExpVal : null
            };
        }
    }
    /// <summary>
    /// One name and value pair; CustomPropertiesExpVal collects these into a list.
    /// </summary>
    [JsonObject]
    internal class CustomPropertyExpVal
    {

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Value { get; set; }

        /// <summary>
        /// Unlike the other Clone methods in this file, this one is public. Both members are
        /// strings, which are immutable, so copying the references already gives an independent
        /// copy.
        /// </summary>
        public object Clone()
        {
            return new CustomPropertyExpVal
            {
                Name = Name,
                Value = Value
            };
        }
    }
    /// <summary>
    /// Axis caption text with its color, font and alignment. Textalign and Textorientation keep
    /// lowercase second words in their keys while TextDecoration does not, so incoming JSON must
    /// match each spelling.
    /// </summary>
    [JsonObject]
    internal class ChartAxiesExpVal
    {

        [JsonProperty]
        public string Caption { get; set; }

        [JsonProperty]
        public string TextColor { get; set; }

        [JsonProperty]
        public FontExpVal Font { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.TextAlign Textalign { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.TextOrientation Textorientation { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.TextDecoration TextDecoration { get; set; }
    }
    /// <summary>
    /// Font settings shared in shape by data labels, axes and item styles.
    /// </summary>
    [JsonObject]
    internal class FontExpVal
    {
        [JsonProperty]
        public BoldReports.RDL.DOM.Size FontSize { get; set; }

        [JsonProperty]
        public string FontFamily { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.FontWeight FontWeight { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.FontStyle FontStyle { get; set; }

        /// <summary>
        /// FontSize is the only member cloned, because it is a Size object; FontFamily, FontWeight
        /// and FontStyle are assigned directly.
        /// </summary>
        internal object Clone()
        {
            return new FontExpVal()
            {
                FontSize = this.FontSize != null ? this.FontSize.Clone() as BoldReports.RDL.DOM.Size : null,
                FontFamily = this.FontFamily,
                FontWeight = this.FontWeight,
                FontStyle = this.FontStyle
            };
        }
    }
    /// <summary>
    /// Title settings. DocToChartArea is a string and DockOutChartArea a bool, and these names are
    /// their keys, so they do not match ChartLegendExpVal's DockToChartArea and
    /// DockOutsideChartArea. ActionInfo here is a ReportActionInfoExpVal, not the DOM ActionInfo
    /// used by data labels.
    /// </summary>
    [JsonObject]
    internal class ChartTileExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Caption { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public ItemStyleExpVal Style { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.Positions Position { get; set; }

        [JsonProperty]
        public string DocToChartArea { get; set; }

        [JsonProperty]
        public bool DockOutChartArea { get; set; }

        /// <summary>
        /// Json.NET leaves a property untouched when its key is absent, so DockOffset stays 0 for
        /// JSON that omits it.
        /// </summary>
        [JsonProperty]
        public int DockOffset { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.TextOrientation TextOrientation { get; set; }

        [JsonProperty]
        public ReportActionInfoExpVal ActionInfo { get; set; }
    }
    /// <summary>
    /// Legend title settings held in ChartLegendExpVal.LegendTile; the Seperator spellings are the
    /// JSON keys exactly as written.
    /// </summary>
    [JsonObject]
    internal class ChartLegandTileExpVal
    {
        [JsonProperty]
        public string Caption { get; set; }

        [JsonProperty]
        public string TitleSeparator { get; set; }

        [JsonProperty]
        public string TileAlignment { get; set; }

        [JsonProperty]
        public string SeperatorStyle { get; set; }

        [JsonProperty]
        public string SeperatorColor { get; set; }

        [JsonProperty]
        public ItemStyleExpVal Style { get; set; }
    }
    /// <summary>
    /// Legend settings. AutoFitTextDisabled, InterlacedRows, EquallySpacedItems and Reversed are
    /// strings rather than bools, so they hold whatever text the JSON carries. Hidden and
    /// DockOutsideChartArea are real bools that default to false.
    /// </summary>
    [JsonObject]
    internal class ChartLegendExpVal
    {
        [JsonProperty]
        public ChartLegandTileExpVal LegendTile { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.Positions Position { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public ItemStyleExpVal Style { get; set; }

        [JsonProperty]
        public string Layout { get; set; }

        [JsonProperty]
        public string DockToChartArea { get; set; }

        [JsonProperty]
        public bool DockOutsideChartArea { get; set; }

        [JsonProperty]
        public ChartElementPositionExpVal ChartElementPosition { get; set; }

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
        /// ColumnSpacing, MaxAutoSize and TextWrapThreshold are ints and stay 0 when the JSON
        /// leaves them out.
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
    }

    /// <summary>
    /// Legend entry text, tooltip, action and visibility for a single item.
    /// </summary>
    [JsonObject]
    internal class ChartItemInLegendExpVal
    {
        [JsonProperty]
        public string LegendText { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.ActionInfo ActionInfo { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        /// <summary>
        /// Copies the two strings and Hidden directly and clones ActionInfo when present, so the
        /// copy's action can change without touching the source.
        /// </summary>
        internal object Clone()
        {
            return new ChartItemInLegendExpVal()
            {
                LegendText = this.LegendText,
                ToolTip = this.ToolTip,
                ActionInfo = this.ActionInfo != null ? this.ActionInfo.Clone() as BoldReports.RDL.DOM.ActionInfo : null,
                Hidden = this.Hidden
            };
        }
    }

    /// <summary>
    /// Derives from List, so it serializes as a bare JSON array of name and value objects with no
    /// wrapping object around the list.
    /// </summary>
    [JsonArray]
    internal class CustomPropertiesExpVal : List<CustomPropertyExpVal>
    {
    }

    /// <summary>
    /// Image used for backgrounds and marker images. Value and DataBaseImageData are typed object,
    /// so after deserialization they hold whatever Json.NET builds for the token: a primitive such
    /// as a string or number, or a JToken for nested JSON.
    /// </summary>
    [JsonObject]
    internal class BackGroundImageExpVal
    {
        [JsonProperty]
        public BoldReports.RDL.DOM.Source Source { get; set; }

        [JsonProperty]
        public object Value { get; set; }

        [JsonProperty]
        public string MimeType { get; set; }

        [JsonProperty]
        public string BackgroundRepeat { get; set; }

        [JsonProperty]
        public string TransparentColor { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.Position Position { get; set; }

        [JsonProperty]
        public object DataBaseImageData { get; set; }


        /// <summary>
        /// Every member is assigned directly. Value and DataBaseImageData are object references, so
        /// the copy shares them with the source rather than getting its own.
        /// </summary>
        internal object Clone()
        {
            return new BackGroundImageExpVal()
            {
                Source = this.Source,
                Value = this.Value,
                MimeType = this.MimeType,
                BackgroundRepeat = this.BackgroundRepeat,
                TransparentColor = this.TransparentColor,
                Position = this.Position,
                DataBaseImageData = this.DataBaseImageData
            };
        }
    }

    /// <summary>
    /// General style used by points, point styles, titles and legends. It carries a FillStyleExpVal
    /// alongside its own Color and BackgroundPattern, so both fill data and a color can be present
    /// at once.
    /// </summary>
    [JsonObject]
    internal class ItemStyleExpVal
    {
        [JsonProperty]
        public FillStyleExpVal FillStyle { get; set; }

        [JsonProperty]
        public BackGroundImageExpVal BackgroundImage { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.BackgroundHatchTypes BackgroundPattern { get; set; }

        [JsonProperty]
        public BorderExpval Border { get; set; }

        [JsonProperty]
        public string Color { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.TextOrientation TextOrientation { get; set; }

        [JsonProperty]
        public FontExpVal Font { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.TextEffects TextEffect { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.TextDecoration TextDecoration { get; set; }

        [JsonProperty]
        public string ShadowColor { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.Size ShadowOffset { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.TextAlign TextAlign { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.VerticalAlign VerticalAlign { get; set; }
        /// <summary>
        /// The copy gets its own FillStyle, BackgroundImage, Border, Font and ShadowOffset
        /// instances through their Clone methods, each left null when the source's is null. Strings
        /// and enum members are assigned directly.
        /// </summary>
        internal object Clone()
        {
            return new ItemStyleExpVal()
            {
                FillStyle = this.FillStyle != null ? this.FillStyle.Clone() as FillStyleExpVal : null,
                BackgroundImage = this.BackgroundImage != null ? this.BackgroundImage.Clone() as BackGroundImageExpVal : null,
                BackgroundPattern = this.BackgroundPattern,
                Border = this.Border != null ? this.Border.Clone() as BorderExpval : null,
                Color = this.Color,
                TextOrientation = this.TextOrientation,
                Font = this.Font != null ? this.Font.Clone() as FontExpVal : null,
                TextEffect = this.TextEffect,
                TextDecoration = this.TextDecoration,
                ShadowColor = this.ShadowColor,
                ShadowOffset = this.ShadowOffset != null ? this.ShadowOffset.Clone() as BoldReports.RDL.DOM.Size : null,
                TextAlign = this.TextAlign,
                VerticalAlign = this.VerticalAlign
            };
        }
    }

    /// <summary>
    /// Background color, gradient end color, gradient type and hatch type for a fill.
    /// </summary>
    [JsonObject]
    internal class FillStyleExpVal
    {
        [JsonProperty]
        public string BackgroundColor { get; set; }

        [JsonProperty]
        public string BackgroundGradientEndcolor { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.BackgroundGradientTypes BackgroundGradientType { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.BackgroundHatchTypes BackgroundHatchType { get; set; }

      
        /// <summary>
        /// All four members are assigned as they are; the two colors are immutable strings.
        /// </summary>
        internal object Clone()
        {
            return new FillStyleExpVal()
            {
                BackgroundColor = this.BackgroundColor,
                BackgroundGradientEndcolor = this.BackgroundGradientEndcolor,
                BackgroundGradientType = this.BackgroundGradientType,
                BackgroundHatchType = this.BackgroundHatchType
            };
        }

    }

    /// <summary>
    /// Border skin look. BackgroundPattern is a string here, while ItemStyleExpVal and
    /// ChartStyleExpVal type it as BackgroundHatchTypes.
    /// </summary>
    [JsonObject]
    internal class BorderSkinExpVal
    {
        [JsonProperty]
        public FillStyleExpVal FillStyle { get; set; }

        [JsonProperty]
        public BackGroundImageExpVal BackgroundImage { get; set; }

        [JsonProperty]
        public string BackgroundPattern { get; set; }

        [JsonProperty]
        public BorderExpval Border { get; set; }

        [JsonProperty]
        public string PageColor { get; set; }
    }

    /// <summary>
    /// Chart-level background image, pattern, border and fill.
    /// </summary>
    [JsonObject]
    internal class ChartStyleExpVal
    {
        [JsonProperty]
        public BackGroundImageExpVal BackgroundImage { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.BackgroundHatchTypes BackgroundPattern { get; set; }

        [JsonProperty]
        public BorderExpval Border { get; set; }

        [JsonProperty]
        public FillStyleExpVal FillStyle { get; set; }
    }

    /// <summary>
    /// One evaluated chart point. The class is public, but LabelValue, ChartDataLabel, Style and
    /// MarkerStyle are internal. Json.NET still reads and writes those four because they carry
    /// JsonProperty, so they appear in the JSON next to the public members.
    /// </summary>
    [JsonObject]
    public class ChartPointValue
    {
        /// <summary>
        /// X through Median are typed object, so each keeps whatever value was assigned or
        /// deserialized. After deserialization, Json.NET fills them with primitives or JToken
        /// instances.
        /// </summary>
        [JsonProperty]
        public object X { get; set; }

        [JsonProperty]
        public object Y { get; set; }

        [JsonProperty]
        public object Size { get; set; }

        [JsonProperty]
        public object Low { get; set; }

        [JsonProperty]
        public object High { get; set; }

        [JsonProperty]
        public object End { get; set; }

        [JsonProperty]
        public object Start { get; set; }

        [JsonProperty]
        public object Mean { get; set; }

        [JsonProperty]
        public object Median { get; set; }

        [JsonProperty]
        public string Label { get; set; }

        [JsonProperty]
        internal object LabelValue { get; set; }

        /// <summary>
        /// LegendHidden is a string, unlike the bool Hidden members on the other legend types.
        /// </summary>
        [JsonProperty]
        public string LegendHidden { get; set; }

        [JsonProperty]
        public string LegendText { get; set; }

        [JsonProperty]
        public ReportActionInfoExpVal ActionInfo { get; set; }

        [JsonProperty]
        internal ChartDataLabelExpVal ChartDataLabel { get; set; }

        [JsonProperty]
        internal ItemStyleExpVal Style { get; set; }

        [JsonProperty]
        internal ChartMarkerExpVal MarkerStyle { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        /// <summary>
        /// The Formated spelling is the JSON key for both formatted axis labels.
        /// </summary>
        [JsonProperty]
        public string FormatedXLabel { get; set; }

        [JsonProperty]
        public string FormatedYLabel { get; set; }

        /// <summary>
        /// X through Median and LabelValue are copied by reference. That is harmless for boxed
        /// numbers and strings, but any mutable object is shared with the source. ActionInfo,
        /// ChartDataLabel, Style and MarkerStyle are cloned when present, so the copy's label,
        /// style and marker can be edited on their own.
        /// </summary>
        internal object Clone()
        {
            return new ChartPointValue()
            {
                X = this.X,
                Y = this.Y,
                Size = this.Size,
                Low = this.Low,
                High = this.High,
                End = this.End,
                Start = this.Start,
                Mean = this.Mean,
                Median = this.Median,
                Label = this.Label,
                LabelValue = this.LabelValue,
                LegendHidden = this.LegendHidden,
                LegendText = this.LegendText,
                ActionInfo = this.ActionInfo != null ? this.ActionInfo.Clone() as ReportActionInfoExpVal : null,
                ChartDataLabel = this.ChartDataLabel != null ? this.ChartDataLabel.Clone() as ChartDataLabelExpVal : null,
                Style = this.Style != null ? this.Style.Clone() as ItemStyleExpVal : null,
                ToolTip = this.ToolTip,
                FormatedXLabel = this.FormatedXLabel,
                FormatedYLabel = this.FormatedYLabel,
                MarkerStyle = this.MarkerStyle != null ? this.MarkerStyle.Clone() as ChartMarkerExpVal : null
            };
        }
    }

    /// <summary>
    /// Pairs one GroupEvaulatedValueInfo for the series with a list of per-point entries.
    /// PointsValueInfo stays null unless it is assigned or appears in the JSON.
    /// </summary>
    [JsonObject]
    internal class SeriesEvaulatedValueInfo
    {
        [JsonProperty]
        public GroupEvaulatedValueInfo EvaulatedValueInfo { get; set; }

        [JsonProperty]
        public List<GroupEvaulatedPointValueInfo> PointsValueInfo { get; set; }
    }

    /// <summary>
    /// Per-point pair of category info and value info, both of type GroupEvaulatedValueInfo.
    /// </summary>
    [JsonObject]
    internal class GroupEvaulatedPointValueInfo
    {
        [JsonProperty]
        public GroupEvaulatedValueInfo CatagoryValueInfo { get; set; }

        [JsonProperty]
        public GroupEvaulatedValueInfo ValueInfo { get; set; }
    }

    /// <summary>
    /// Top-level chart description that gathers legends, chart areas, titles, border skin, style,
    /// page break and dynamic sizing. It refers to ChartLegendExp, ChartAreasExp, ChartTileExp and
    /// ItemStyleExp rather than to the ExpVal classes above. Its list members stay null until
    /// assigned or read from JSON, so readers must check them before iterating.
    /// </summary>
    [JsonObject]
    internal class ChartItemExp
    {
        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public string Language { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public string ColorPalette { get; set; }

        /// <summary>
        /// Palette colors as strings, held next to the ColorPalette name.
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
        public BoldReports.RDL.DOM.VisualizationType Type { get; set; }

        [JsonProperty]
        public BoldReports.RDL.DOM.VisualizationSubType SubType { get; set; }

        [JsonProperty]
        public List<ChartTileExp> ChartTiles { get; set; }

        [JsonProperty]
        public ChartBorderSkinExp ChartBorderSkin { get; set; }

        /// <summary>
        /// The no-data message reuses the title shape ChartTileExp, so it has the same members as
        /// an entry in ChartTiles.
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
    }

    /// <summary>
    /// Border skin for ChartItemExp: the skin kind is a free string, and its look is kept in Style.
    /// </summary>
    [JsonObject]
    internal class ChartBorderSkinExp
    {
        [JsonProperty]
        public string ChartBorderSkinType { get; set; }

        [JsonProperty]
        public ItemStyleExp Style { get; set; }
    }
}
