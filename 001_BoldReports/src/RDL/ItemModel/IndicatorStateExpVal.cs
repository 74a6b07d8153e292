/*
 * Carries gauge settings as JSON: the gauge, its frame, labels, images, custom labels and
 * indicator states. GaugePropertiesExpVal is the top node, holding a style, a
 * FramePropertiesExpVal, a scale list and an optional top image. An indicator state holds start
 * and end bounds plus a state image. Many members are numbers, booleans or enum types, so a
 * missing key leaves 0, false or the enum default rather than null. JSON keys equal the property
 * names.
 */
using System.Collections.Generic;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{

    /// <summary>
    /// StartValue and EndValue are full input-value objects, so each bound carries its own
    /// Multiplier, AddConstant and Formula. Both stay null when absent.
    /// </summary>
    [JsonObject]
    internal class IndicatorStateExpVal
    {
        [JsonProperty]
        public ResizeMode ResizeMode { get; set; }

        [JsonProperty]
        public string FillColor { get; set; }

        [JsonProperty]
        public GaugeInputValueExpVal StartValue { get; set; }

        [JsonProperty]
        public GaugeInputValueExpVal EndValue { get; set; }

        [JsonProperty]
        public GaugeStateIndicatorStyles IndicatorStyle { get; set; }

        [JsonProperty]
        public int ScaleValue { get; set; }

        [JsonProperty]
        public double ScaleFactor { get; set; }

        [JsonProperty]
        public BaseImageExpVal StateImage { get; set; }

        [JsonProperty]
        public string HugeColor { get; set; }

        /// <summary>
        /// Transparency is a double here but a string on BaseImageExpVal, so moving it between the
        /// two needs an explicit conversion.
        /// </summary>
        [JsonProperty]
        public double Transparency { get; set; }
    }

    /// <summary>
    /// AddConstant is a float while the other numbers are doubles, so it keeps only single
    /// precision.
    /// </summary>
    [JsonObject]
    internal class GaugeInputValueExpVal
    {
        [JsonProperty]
        public double Multiplier { get; set; }

        [JsonProperty]
        public string DataElementName { get; set; }

        [JsonProperty]
        public float AddConstant { get; set; }

        [JsonProperty]
        public DataElementOutputs DataElementOutput { get; set; }

        [JsonProperty]
        public Formula Formula { get; set; }

        [JsonProperty]
        public double MaxPercent { get; set; }

        [JsonProperty]
        public double MinPercent { get; set; }

        [JsonProperty]
        public double Value { get; set; }
    }

    /// <summary>
    /// ResizeMode is a string here but typed on IndicatorStateExpVal. TextAlign, TextDecoration and
    /// VerticalAlign are typed here, while the chart style keeps them as strings.
    /// </summary>
    [JsonObject]
    internal class GaugeLabelExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public GaugeStyleExpVal LabelStyle { get; set; }

        [JsonProperty]
        public double Angle { get; set; }

        [JsonProperty]
        public string ResizeMode { get; set; }

        [JsonProperty]
        public string Text { get; set; }

        [JsonProperty]
        public bool UseFontPercent { get; set; }

        [JsonProperty]
        public string ParentItem { get; set; }

        /// <summary>
        /// Fully qualified because this type lives in BoldReports.ItemModels, not in this
        /// namespace.
        /// </summary>
        [JsonProperty]
        public BoldReports.ItemModels.ReportActionInfoExpVal ActionInfo { get; set; }

        [JsonProperty]
        public double Top { get; set; }

        [JsonProperty]
        public double Left { get; set; }

        [JsonProperty]
        public double Height { get; set; }

        [JsonProperty]
        public double Width { get; set; }

        [JsonProperty]
        public int ZIndex { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public TextAlign TextAlign { get; set; }

        [JsonProperty]
        public TextDecoration TextDecoration { get; set; }

        [JsonProperty]
        public string TextColor { get; set; }

        [JsonProperty]
        public double TextShadowOffset { get; set; }

        [JsonProperty]
        public VerticalAlign VerticalAlign { get; set; }

        [JsonProperty]
        public bool ShowEndLabels { get; set; }

        [JsonProperty]
        public string FormatString { get; set; }

        [JsonProperty]
        public bool AllowUpsideDown { get; set; }

        [JsonProperty]
        public bool RotateLabels { get; set; }

        /// <summary>
        /// The JSON key is written as ScalePlacment, matching this spelling.
        /// </summary>
        [JsonProperty]
        public string ScalePlacment { get; set; }

        [JsonProperty]
        public float ScaleDistance { get; set; }

        [JsonProperty]
        public double LabelInterval { get; set; }

        [JsonProperty]
        public double LabelIntervalOffset { get; set; }

        [JsonProperty]
        public double FontAngle { get; set; }

    }

    /// <summary>
    /// GaugeScales is a plain List rather than a JsonArray subclass. It still serializes as an
    /// array and stays null when the key is missing.
    /// </summary>
    [JsonObject]
    internal class GaugePropertiesExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string GaugeTooltip { get; set; }

        [JsonProperty]
        public double GaugeWidth { get; set; }

        [JsonProperty]
        public double GaugeHeight { get; set; }

        [JsonProperty]
        public double AspectRatio { get; set; }

        [JsonProperty]
        public GaugeStyleExpVal GaugeStyle { get; set; }

        [JsonProperty]
        public FramePropertiesExpVal GaugeFrame { get; set; }

        [JsonProperty]
        public bool ClipContent { get; set; }

        [JsonProperty]
        public List<GaugeScalePropertiesExpVal> GaugeScales { get; set; }

        [JsonProperty]
        public BoldReports.ItemModels.ReportActionInfoExpVal ActionInfo { get; set; }

        [JsonProperty]
        public double Top { get; set; }

        [JsonProperty]
        public double Left { get; set; }

        [JsonProperty]
        public int ZIndex { get; set; }

        [JsonProperty]
        public BaseImageExpVal GaugeTopImage { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public double Xposition { get; set; }

        [JsonProperty]
        public double Yposition { get; set; }

        [JsonProperty]
        public Orientation Orientation { get; set; }
    }

    /// <summary>
    /// BackFrameStyle and FrameProperty are separate GaugeStyleExpVal blocks. FrameImage stays null
    /// when absent.
    /// </summary>
    [JsonObject]
    internal class FramePropertiesExpVal
    {
        [JsonProperty]
        public FrameStyle FrameStyle { get; set; }

        [JsonProperty]
        public FrameShape FrameShape { get; set; }

        [JsonProperty]
        public double FrameWidth { get; set; }

        [JsonProperty]
        public GlassEffect FrameGlassEffect { get; set; }

        [JsonProperty]
        public GaugeStyleExpVal BackFrameStyle { get; set; }

        [JsonProperty]
        public BaseImageExpVal FrameImage { get; set; }

        [JsonProperty]
        public GaugeStyleExpVal FrameProperty { get; set; }

    }

    /// <summary>
    /// Used for StateImage, GaugeTopImage and FrameImage, so any change here alters all three JSON
    /// shapes.
    /// </summary>
    [JsonObject]
    internal class BaseImageExpVal
    {
        [JsonProperty]
        public bool ClipImage { get; set; }

        [JsonProperty]
        public string HueColor { get; set; }

        [JsonProperty]
        public string Transparency { get; set; }

        [JsonProperty]
        public string MIMEType { get; set; }

        [JsonProperty]
        public Source Source { get; set; }

        [JsonProperty]
        public string TransparentColor { get; set; }

        [JsonProperty]
        public string Value { get; set; }
    }

    /// <summary>
    /// Pairs one GaugeLabelExpVal with a TickMarksExpVal. Value here is a string, unlike the
    /// numeric GaugeInputValueExpVal.Value.
    /// </summary>
    [JsonObject]
    internal class CustomLabelsExpVal
    {
        [JsonProperty]
        public GaugeLabelExpVal CustomLabel { get; set; }

        [JsonProperty]
        public TickMarksExpVal TickMarkStyle { get; set; }

        [JsonProperty]
        public string Value { get; set; }
    }
}
