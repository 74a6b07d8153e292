namespace BoldReports.RDL.ItemModel
{
    using BoldReports.ItemModels;
    using BoldReports.RDL.DOM;
    using BoldReports.Web;
    using BoldReports.Web.ReportViewer;
    using Newtonsoft.Json;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;

    /// <summary>
    /// Class to hold Scale Pin expression values.
    /// </summary>
    [JsonObject]
    internal class ScalePinExpVal
    {
        /// <summary>
        /// Gets or sets the style of the scale pin.
        /// </summary>
        /// <value>The PinStyle is GaugeStyleExpVal</value>
        [JsonProperty]
        public GaugeStyleExpVal PinStyle { get; set; }

        /// <summary>
        /// Gets or sets the distance between scale and pin.
        /// </summary>
        /// <value>The DistanceFromScale is double</value>
        [JsonProperty]
        public double DistanceFromScale { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether the gradient effect is enabled for a given object.
        /// </summary>
        /// <value>The EnableGradient is boolean</value>
        [JsonProperty]
        public bool EnableGradient { get; set; }

        /// <summary>
        /// Gets or sets the hexadecimal code that specifies the pin color.
        /// </summary>
        /// <value>The FillColor is string</value>
        [JsonProperty]
        public string FillColor { get; set; }

        /// <summary>
        /// Gets or sets the color gradient density inside the pin.
        /// </summary>
        /// <value>The GradientDensity is double</value>
        [JsonProperty]
        public double GradientDensity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether make pin visibility.
        /// </summary>
        /// <value>The hidden is boolean</value>
        [JsonProperty]
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets the size for the pin length. 
        /// </summary>
        /// <value>The Length is double</value>
        [JsonProperty]
        public double Length { get; set; }

        /// <summary>
        /// Gets or sets the horizontal placement of the pin inside the scale.
        /// </summary>
        /// <value>The Location is string</value>
        [JsonProperty]
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the vertical placement of the pin inside the scale.
        /// </summary>
        /// <value>The PinLocation is string</value>
        [JsonProperty]
        public string PinLocation { get; set; }
        
        /// <summary>
        /// Gets or sets whether to enable display of pins on scale.
        /// </summary>
        /// <value>The enable is boolean</value>
        [JsonProperty]
        public bool Enable { get; set; }

        /// <summary>
        /// Gets or sets the pin placement inside scale.
        /// </summary>
        /// <value>The Placement is string</value>
        [JsonProperty]
        public string Placement { get; set; }

        /// <summary>
        /// Gets or sets the shape of the scale pin.
        /// </summary>
        /// <value>The shape is string</value>
        [JsonProperty]
        [SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
        public string Shape { get; set; }

        /// <summary>
        /// Gets or sets the pin width.
        /// </summary>
        /// <value>The double value.</value>
        [JsonProperty]
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the image of the scale pin.
        /// </summary>
        /// <value>The pin image is BaseImageExpVal</value>
        [JsonProperty]
        public BaseImageExpVal PinImage { get; set; }

        /// <summary>
        /// Gets or sets the appearance of the scale pin.
        /// </summary>
        /// <value>The pin label is GaugeLabelExpVal</value>
        [JsonProperty]
        public GaugeLabelExpVal PinLabel { get; set; }
    }

    /// <summary>
    /// Class to hold Tick marks expression values.
    /// </summary>
    [JsonObject]
    internal class TickMarksExpVal
    {
        /// <summary>
        /// Gets or sets value for hide tick mark.
        /// </summary>
        /// <value>The hide tick mark  is boolean</value>
        [JsonProperty]
        public bool HideTickMark { get; set; }

        /// <summary>
        /// Gets or sets the shape of the scale tickmarks.
        /// </summary>
        /// <value>The tickMarkShape is string</value>
        [JsonProperty]
        public string TickMarkShape { get; set; }

        /// <summary>
        /// Gets or sets the value that indicates where tick marks are placed relative to the scale.
        /// </summary>
        /// <value>TickMarkPlacement is string</value>
        [JsonProperty]
        public string TickMarkPlacement { get; set; }

        /// <summary>
        /// Gets or sets the width of the tickmarks in gauge scale.
        /// </summary>
        /// <value>Width is double</value>
        [JsonProperty]
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the length of the scale tickmarks.
        /// </summary>
        /// <value>Length is double</value>
        [JsonProperty]
        public double Length { get; set; }

        /// <summary>
        /// Gets or sets the distance between tickmarks.
        /// </summary>
        /// <value>Interval is double</value>
        [JsonProperty]
        public double Interval { get; set; }

        /// <summary>
        /// Gets or sets the tickmark position to start the interval.
        /// </summary>
        /// <value>IntervalOffset is double</value>
        [JsonProperty]
        public double IntervalOffset { get; set; }

        /// <summary>
        /// Gets or sets the tickmark image for the scale.
        /// </summary>
        /// <value>TickMarkImage is ItemModel.BaseImageExpVal</value>
        [JsonProperty]
        public BaseImageExpVal TickMarkImage { get; set; }

        /// <summary>
        /// Gets or sets the type of tick mark.
        /// </summary>
        /// <value>TickMarkStyle is ItemModel.GaugeStyleExpVal</value>
        [JsonProperty]
        public GaugeStyleExpVal TickMarkStyle { get; set; }

        /// <summary>
        /// Gets or sets the distance between tickmark and scale.
        /// </summary>
        /// <value>DistanceFromScale is double</value>
        [JsonProperty]
        public double DistanceFromScale { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether color gradient effect inside tickmark is to be enabled.
        /// </summary>
        /// <value>EnableGradient is boolean</value>
        [JsonProperty]
        public bool EnableGradient { get; set; }

        /// <summary>
        /// Gets or sets the color gradient density inside the scale tickmark.
        /// </summary>
        /// <value>GradientDensity is double</value>
        [JsonProperty]
        public double GradientDensity { get; set; }

        /// <summary>
        /// Gets or sets the hexadecimal color code or a named color for the scale tickmark.
        /// </summary>
        /// <value> FillColor is string</value>
        [JsonProperty]
        public string FillColor { get; set; }
    }

    /// <summary>
    /// Class to hold RadialPointer expression values.
    /// </summary>
    [JsonObject]
    internal class RadialPointerExpVal
    {
        /// <summary>
        /// Gets or sets the preferred size of a pointer to be drawn.
        /// </summary>
        /// <value>PointerType is DOM.RadialPointerType</value>
        [JsonProperty]
        public RadialPointerType PointerType { get; set; }

        /// <summary>
        /// Gets or sets the type of pin.
        /// </summary>
        /// <value>NeedleStyle is DOM.NeedleStyleGauge</value>
        [JsonProperty]
        public NeedleStyleGauge NeedleStyle { get; set; }

        /// <summary>
        /// Gets or sets the type of marker.
        /// </summary>
        /// <value> MarkerStyle is DOM.MarkerStyle</value>
        [JsonProperty]
        public MarkerStyle MarkerStyle { get; set; }

        /// <summary>
        /// Gets or sets the appearance of a needle to be drawn.
        /// </summary>
        /// <value> CapProperties is ItemModel.PointerCapExpVal</value>
        [JsonProperty]
        public PointerCapExpVal CapProperties { get; set; }
    }

    /// <summary>
    /// Class to hold PointerCap expression values.
    /// </summary>
    [JsonObject]
    internal class PointerCapExpVal
    {
        /// <summary>
        /// Gets or sets a value indicating whether cap image is hide or not.
        /// </summary>
        /// <value>The hidden is boolean</value>
        [JsonProperty]
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the gauge pin cap moves with the pointer.
        /// </summary>
        /// <value>OnTop is boolean</value>
        [JsonProperty]
        public bool OnTop { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the gauge pin cap reflects any gauge patterns. 
        /// </summary>
        /// <value>Reflection is boolean</value>
        [JsonProperty]
        public bool Reflection { get; set; }

        /// <summary>
        /// Gets or sets the gauge pin cap style.
        /// </summary>
        /// <value>PointerCapStyle is DOM.CapStyle</value>
        [JsonProperty]
        public CapStyle PointerCapStyle { get; set; }

        /// <summary>
        /// Gets or sets the width of the pointer cap.
        /// </summary>
        /// <value>PointerCapWidth is double</value>
        [JsonProperty]
        public double PointerCapWidth { get; set; }

        /// <summary>
        /// Gets or sets the appearance of a needle cap to be drawn.
        /// </summary>
        /// <value> CapStyle is ItemModel.GaugeStyleExpVal</value>
        [JsonProperty]
        public GaugeStyleExpVal CapStyle { get; set; }
		
        /// <summary>
        /// Gets or sets the gauge pin cap image.
        /// </summary>
        /// <value>CapImage is ItemModel.BaseImageExpVal</value>
        [JsonProperty]
        public BaseImageExpVal CapImage { get; set; }

        /// <summary>
        /// Gets or sets the X-coordinate of the pointer pivot point. 
        /// </summary>
        /// <value>double is double</value>
        [JsonProperty]
        public double OffsetX { get; set; }

        /// <summary>
        /// Gets or sets the Y-coordinate of the pointer pivot point.
        /// </summary>
        /// <value>double is double</value>
        [JsonProperty]
        public double OffsetY { get; set; }
    }

    /// <summary>
    /// Class to hold PointerImage expression values.
    /// </summary>
    [JsonObject]
    internal class PointerImageExpVal
    {
        /// <summary>
        /// Gets or sets the x-coordinate of the pointer image pivot point.
        /// </summary>
        /// <value>The PivotX is double</value>
        [JsonProperty]
        public double PivotX { get; set; }

        /// <summary>
        /// Gets or sets the y-coordinate of the pointer image pivot point.
        /// </summary>
        /// <value>The PivotY is double</value>
        [JsonProperty]
        public double PivotY { get; set; }
        
        /// <summary>
        /// Gets or sets the image to be used for the pointer.
        /// </summary>
        /// <value>The PointerImage is ItemModel.BaseImageExpVal</value>
        [JsonProperty]
        public BaseImageExpVal PointerImage { get; set; }

    }

    /// <summary>
    /// Class to hold LinearPointer expression values.
    /// </summary>
    [JsonObject]
    internal class LinearPointerExpVal
    {
        /// <summary>
        /// Gets or sets the preferred linear pointer type to be drawn.
        /// </summary>
        /// <value>PointerType is DOM.LinearPointerType</value>
        [JsonProperty]
        public LinearPointerType PointerType { get; set; }

        /// <summary>
        /// Gets or sets the appearance of a thermometer pointer to be drawn.
        /// </summary>
        /// <value>ThermometerProperty is ItemModel.GaugeStyleExpVal</value>
        [JsonProperty]
        public GaugeStyleExpVal ThermometerProperty { get; set; }

        /// <summary>
        /// Gets or sets the size of a thermometer bulb pointer. 
        /// </summary>
        /// <value>BulbSize is double</value>
        [JsonProperty]
        public double BulbSize { get; set; }

        /// <summary>
        /// Gets or sets the offset value for the thermometer bulb shape.
        /// </summary>
        /// <value>BulbOffset is double</value>
        [JsonProperty]
        public double BulbOffset { get; set; }

        /// <summary>
        /// Gets or sets the preferred size of thermometer to be drawn.
        /// </summary>
        /// <value>ThermometerStyle is DOM.ThermometerStyle</value>
        [JsonProperty]
        public ThermometerStyle ThermometerStyle { get; set; }
    }

    /// <summary>
    /// Class to hold ScaleRange expression values.
    /// </summary>
    [JsonObject]
    internal class ScaleRangeExpVal
    {
        /// <summary>
        /// Gets or sets the start value of a scale range.
        /// </summary>
        /// <value>The startValue is ItemModel.GaugeInputValueExpVal</value>
        [JsonProperty]
        public GaugeInputValueExpVal StartValue { get; set; }

        /// <summary>
        /// Gets or sets the end value of the scale range.
        /// </summary>
        /// <value>The endvalue is ItemModel.GaugeInputValueExpVal</value>
        [JsonProperty]
        public GaugeInputValueExpVal EndValue { get; set; }

        /// <summary>
        /// Gets or sets the placement of a Scalerange inside the scale.
        /// </summary>
        /// <value>The RangePlacement is string</value>
        [JsonProperty]
        public string RangePlacement { get; set; }

        /// <summary>
        /// Gets or sets the distance between the scale and the range.
        /// </summary>
        /// <value>The Scaledistance is double</value>
        [JsonProperty]
        public double ScaleDistance { get; set; }

        /// <summary>
        /// Gets or sets the starting width of the scale range.
        /// </summary>
        /// <value>The startWidth is double</value>
        [JsonProperty]
        public double StartWidth { get; set; }

        /// <summary>
        /// Gets or sets the ending width of the scale range.
        /// </summary>
        /// <value>The endWidth is double</value>
        [JsonProperty]
        public double EndWidth { get; set; }

        /// <summary>
        ///  Gets or sets the appearance of the range.
        /// </summary>
        /// <value>The RangeStyle is ItemModel.GaugeStyleExpVal</value>
        [JsonProperty]
        public GaugeStyleExpVal RangeStyle { get; set; }
        
        /// <summary>
        /// Gets or sets the hyperlink action.
        /// </summary>
        /// <value>The ActionInfo is ReportActionInfoExpVal</value>
        [JsonProperty]
        public ReportActionInfoExpVal ActionInfo { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether hide the scale range or not.
        /// </summary>
        /// <value>The hidden is boolean</value>
        [JsonProperty]
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets the hexadecimal code or a named color of the in-range bar inside the scale range.
        /// </summary>
        /// <value>The InRangeBarColor is string</value>
        [JsonProperty]
        public string InRangeBarColor { get; set; }

        /// <summary>
        /// Gets or sets the hexadecimal code or a named color of the tickmark when it comes under the scale range.
        /// </summary>
        /// <value>The InRangeTickmarkColor is string</value>
        [JsonProperty]
        public string InRangeTickmarkColor { get; set; }

        /// <summary>
        /// Gets or sets the hexadecimal code or a named color of the label when it comes under the scale range.
        /// </summary>
        /// <value>The InRangeLabelColor is string</value>
        [JsonProperty]
        public string InRangeLabelColor { get; set; }

        /// <summary>
        /// Gets or sets the plain text tool tip for the scale range.
        /// </summary>
        /// <value>The tooltip is string</value>
        [JsonProperty]
        public string ToolTip { get; set; }
    }

    /// <summary>
    /// Class to hold GaugeStyle expression values.
    /// </summary>
    [JsonObject]
    internal class GaugeStyleExpVal
    {
        /// <summary>
        /// Gets or sets the hexadecimal code or a named color for the background color when it is used in two-color gradient.
        /// </summary>
        /// <value>The Backgroundcolor is as string</value>
        [JsonProperty]
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the hexadecimal code or a named color for the background color when it is used in two-color gradient.
        /// </summary>
        /// <value>The BackgroundGradientEndcolor is as string</value>
        [JsonProperty]
        public string BackgroundGradientEndcolor { get; set; }

        /// <summary>
        /// Gets or sets the gradient type of radial pin area.
        /// </summary>
        /// <value>The BackgroundGradientType is DOM.BackgroundGradientTypes</value>
        [JsonProperty]
        public BackgroundGradientTypes BackgroundGradientType { get; set; }

        /// <summary>
        /// Gets or sets the hatch background style for radial pin area.
        /// </summary>
        /// <value>The BackgroundHatchType is DOM.BackgroundHatchTypes</value>
        [JsonProperty]
        public BackgroundHatchTypes BackgroundHatchType { get; set; }

        /// <summary>
        /// Gets or sets the border width for the report item.
        /// </summary>
        /// <value> The BorderWidth is double</value>
        [JsonProperty]
        public double BorderWidth { get; set; }

        /// <summary>
        /// Gets or sets the border style of the report item.
        /// </summary>
        /// <value>The BorderStyle is DOM.BorderStyles</value>
        [JsonProperty]
        public BorderStyles BorderStyle { get; set; }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        /// <value>The BorderColor is string</value>
        [JsonProperty]
        public string BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the distance between a rectangle and the gradient direction.
        /// </summary>
        /// <value> The OffSet is double</value>
        [JsonProperty]
        public double OffSet { get; set; }

        /// <summary>
        /// Gets or sets the intensity of the color transition.
        /// </summary>
        /// <value> The Intensity is double</value>
        [JsonProperty]
        public double Intensity { get; set; }

        /// <summary>
        /// Gets or sets the style of the font.
        /// </summary>
        /// <value> The FontStyle is DOM.FontStyle</value>
        [JsonProperty]
        public FontStyle FontStyle { get; set; }

        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>The FontSize is double</value>
        [JsonProperty]
        public double FontSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to emphasize the appearance of the font by making it bold.
        /// </summary>
        /// <value>The bold value is boolean</value>
        [JsonProperty]
        public bool Bold { get; set; }   

        /// <summary>
        /// Gets or sets a value indicating whether the font italic character is Italic.
        /// </summary>
        /// <value>The Italic is boolean.</value>
        [JsonProperty]
        public bool Italic { get; set; }

        /// <summary>
        /// Gets or sets the brush hatch style for the fonts.
        /// </summary>
        /// <value>The FontBrush is string</value>
        [JsonProperty]
        public string FontBrush { get; set; }

        /// <summary>
        /// Gets or sets the size effect on the fonts.
        /// </summary>
        /// <value>The FontEffect is string</value>
        [JsonProperty]
        public string FontEffect { get; set; }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        /// <value>The FontFamily is a string</value>
        [JsonProperty]
        public string FontFamily { get; set; }

        /// <summary>
        /// Gets or sets the font weight.
        /// </summary>
        /// <value> The FontWeight is DOM.FontWeight</value>        
        [JsonProperty]
        public FontWeight FontWeight { get; set; }
    }

    /// <summary>
    /// Class to hold the IndicatorState expression condition.
    /// </summary>
    [JsonObject]
    internal class IndicatorStateExp
    {
        /// <summary>
        /// Gets or sets a color to be applied to the indicator.
        /// </summary>
        /// <value>The FillColor is string</value>
        [JsonProperty]
        public string FillColor { get; set; }

        /// <summary>
        /// Gets or sets an input value for the indicator model to define the start value of the state indicator area.
        ///  The start value must be calculated before the visualization is shown in the report.
        /// </summary>
        /// <value>The StartValue is GaugeInputValueExp</value>
        [JsonProperty]
        public GaugeInputValueExp StartValue { get; set; }
        
        /// <summary>
        /// Gets or sets an input value for the indicator model to define the end value of the state indicator area.
        /// The end value must be calculated before the visualization is shown in the report.
        /// </summary>
        /// <value>The EndValue is GaugeInputValueExp</value>
        [JsonProperty]
        public GaugeInputValueExp EndValue { get; set; }

        /// <summary>
        /// Gets or sets the style of the indicator.
        /// </summary>
        /// <value>The IndicatorStyle is string</value>
        [JsonProperty]
        public string IndicatorStyle { get; set; }

        /// <summary>
        /// Gets or sets a scale factor to be applied to the indicator for achieving different sizes of indicators.
        /// </summary>
        /// <value>The ScaleValue is string</value>
        [JsonProperty]
        public string ScaleValue { get; set; }

        /// <summary>
        /// Gets or sets a value for resizing the given indicator type.
        /// </summary>
        /// <value>The ScaleFactor is string</value>
        [JsonProperty]
        public string ScaleFactor { get; set; }

        /// <summary>
        /// Gets or sets an image as the background of state indicator, when the given state matches the current value.
        /// </summary>
        /// <value>The StateImage is BaseImageExp</value>
        [JsonProperty]
        public BaseImageExp StateImage { get; set; }

        /// <summary>
        /// Gets or sets a value for resize the indicator based on the "ScaleFactor" value.
        /// </summary>
        /// <value>The ResizeMode is string</value>
        [JsonProperty]
        public string ResizeMode { get; set; }

        /// <summary>
        /// Gets or sets a value that allows to control auto-coloring of geometries.
        /// </summary>
        /// <value>The HugeColor is string</value>
        [JsonProperty]
        public string HugeColor { get; set; }

        /// <summary>
        /// Gets or sets the amount of see-through effect of the indicator.
        /// </summary>
        /// <value>The Transparency is string</value>
        [JsonProperty]
        public string Transparency { get; set; }
    }

    /// <summary>
    /// Class to hold the GaugeInputValue expression condition.
    /// </summary>
    [JsonObject]
    internal class GaugeInputValueExp
    {
        /// <summary>
        /// Gets or sets Scale factor to be applied to the value coming from the data model.
        /// </summary>
        /// <value>The Multiplier is string</value>
        [JsonProperty]
        public string Multiplier { get; set; }

        /// <summary>
        ///  Gets or sets a value from the data model that provides the input value for a given scale/reader.
        /// </summary>
        /// <value>The  DataElementName is string</value>
        [JsonProperty]
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets an additive constant applied to the value coming from the data model.
        /// </summary>
        /// <value>The AddConstant is string</value>
        [JsonProperty]
        public string AddConstant { get; set; }

        /// <summary>
        /// Gets or sets the type of input value being used in the model.
        /// </summary>
        /// <value>The DataElementOutput is string</value>
        [JsonProperty]
        public string DataElementOutput { get; set; }

        /// <summary>
        /// Gets or sets an optional formula for generating values for Pointers or Indicators or ranges.
        /// </summary>
        /// <value>The Formula is string</value>
        [JsonProperty]
        public string Formula { get; set; }

        /// <summary>
        /// Gets or sets the maximum value applied to scale in percent terms.
        /// </summary>
        /// <value>The MaxPercent is string</value>
        [JsonProperty]
        public string MaxPercent { get; set; }

        /// <summary>
        /// Gets or sets the minimum value applied to scale in percent terms.
        /// </summary>
        /// <value>The MinPercent is string</value>
        [JsonProperty]
        public string MinPercent { get; set; }

        /// <summary>
        /// Gets or sets the final numeric input value to the gauge reader.
        /// </summary>
        /// <value>The Value is string</value>
        [JsonProperty]
        public string Value { get; set; }
    }

    /// <summary>
    /// Class to hold GaugeLabel expression values.
    /// </summary>
    [JsonObject]
    internal class GaugeLabelExp
    {
        /// <summary>
        /// Gets or sets the name of the labels that is labeled with text and position to indicate location inside the gauge.
        /// </summary>
        /// <value>The Name is string</value>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        ///  Gets or sets the label style that is appearance of gauge labels.
        /// </summary>
        /// <value>The LabelStyle is GaugeStyleExp</value>   
        [JsonProperty]
        public GaugeStyleExp LabelStyle { get; set; }

        /// <summary>
        /// Gets or sets the angle of the gauge label.
        /// </summary>
        /// <value>The Angle is string</value>
        [JsonProperty]
        public string Angle { get; set; }

        /// <summary>
        /// Gets or sets whether to resize the font based on size of gauge.
        /// </summary>
        /// <value>The ResizeMode is string</value>
        [JsonProperty]
        public string ResizeMode { get; set; }

        /// <summary>
        ///  Gets or sets the value of gauge label.
        /// </summary>
        /// <value>The Text is string</value>
        [JsonProperty]
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets whether to use gauge font size based on calculated size of label.
        /// </summary>
        /// <value>The UseFontPercent is bool</value>
        [JsonProperty]
        public bool UseFontPercent { get; set; }

        /// <summary>
        /// Gets or sets a value from the data model that provides the input value for a given label.
        /// </summary>
        /// <value>The ParentItem is string</value>
        [JsonProperty]
        public string ParentItem { get; set; }

        /// <summary>
        /// Gets or sets the hyperlink action.
        /// </summary>
        /// <value>The ActionInfo is Collection </value>
        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the position from the top edge of the report item to the top edge of the enclosing item.
        /// </summary>
        /// <value>The Top is string</value>
        [JsonProperty]
        public string Top { get; set; }

        /// <summary>
        /// Gets or sets the position from the left edge of the report item to the left edge of the enclosing item.
        /// </summary>
        /// <value>The Left is string</value>
        [JsonProperty]
        public string Left { get; set; }

        /// <summary>
        /// Gets or sets the height of the report item.
        /// </summary>
        /// <value>The Height is string</value>
        [JsonProperty]
        public string Height { get; set; }

        /// <summary>
        /// Gets or sets the width of the report item.
        /// </summary>
        /// <value>The Width is string</value>
        [JsonProperty]
        public string Width { get; set; }

        /// <summary>
        /// Gets or sets the virtual dimension of the report item along the z-axis.
        /// </summary>
        /// <value>The ZIndex is string</value>
        [JsonProperty]
        public string ZIndex { get; set; }

        /// <summary>
        /// Gets or sets the tooltip text of the text box that is used for hover over action.
        /// </summary>
        /// <value>The ToolTip is string </value>
        [JsonProperty]
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether hide the scale label or not.
        /// </summary>
        /// <value>The Hidden is string</value>
        [JsonProperty]
        public string Hidden { get; set; }

        /// <summary>
        /// Gets or sets the horizontal alignment of the gauge label.
        /// </summary>
        /// <value>The TextAlign is string</value>
        [JsonProperty]
        public string TextAlign { get; set; }

        /// <summary>
        /// Gets or sets the formatting applied to the gauge label.
        /// </summary>
        /// <value>The TextDecoration is string</value>
        [JsonProperty]
        public string TextDecoration { get; set; }

        /// <summary>
        /// Gets or sets the hexadecimal code or named color of the gauge labels.
        /// </summary>
        /// <value>The TextColor is string</value>
        [JsonProperty]
        public string TextColor { get; set; }

        /// <summary>
        /// Gets or sets the length of the shadow in addition to any existing gauge label shadow.
        /// </summary>
        /// <value>The TextShadowOffset is string</value>
        [JsonProperty]
        public string TextShadowOffset { get; set; }

        /// <summary>
        /// Gets or sets the vertical alignment for the gauge label.
        /// </summary>
        /// <value>The VerticalAlign is string</value>
        [JsonProperty]
        public string VerticalAlign { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether display the start and end scale labels.
        /// </summary>
        /// <value>The ShowEndLabels is string</value>
        [JsonProperty]
        public string ShowEndLabels { get; set; }  

        /// <summary>
        /// Gets or sets the format pattern that converts the number displayed in the gauge label.
        /// </summary>
        /// <value>The FormatString is string</value>
        [JsonProperty]
        public string FormatString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether allow labels to flip to the other side of the gauge.
        /// </summary>
        /// <value>The AllowUpsideDown is bool</value>
        [JsonProperty]
        public bool AllowUpsideDown { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the labels must stay in the vertical orientation.
        /// </summary>
        /// <value>The RotateLabels is string</value>
        [JsonProperty]
        public string RotateLabels { get; set; }

        /// <summary>
        /// Gets or sets the placement of the label inside the scale.
        /// </summary>
        /// <value>The ScalePlacement is string</value>
        [JsonProperty]
        public string ScalePlacement { get; set; }

        /// <summary>
        /// Gets or sets the distance of the label from the scale.
        /// </summary>
        /// <value>The ScaleDistance is string</value>
        [JsonProperty]
        public string ScaleDistance { get; set; }

        /// <summary>
        /// Gets or sets the respective value of the label in the scale interval sequense.
        /// </summary>
        /// <value>The LabelInterval is string</value>
        [JsonProperty]
        public string LabelInterval { get; set; }

        /// <summary>
        /// Gets or sets the label interval offset value.
        /// </summary>
        /// <value>The LabelIntervalOffset is string</value>
        [JsonProperty]
        public string LabelIntervalOffset { get; set; }

        /// <summary>
        /// Gets or sets the angle of the label text
        /// </summary>
        /// <value>The FontAngle is string</value>
        [JsonProperty]
        public string FontAngle { get; set; }
    }

    /// <summary>
    /// Class to hold GaugeProperties expression values.
    /// </summary>
    [JsonObject]
    internal class GaugePropertiesExp
    {
        /// <summary>
        /// Gets or sets the identifier gauge.
        /// </summary>
        /// <value>The Name is string</value>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the plain text tool tip for the jauge.
        /// </summary>
        /// <value>The GaugeTooltip is string</value>
        [JsonProperty]
        public string GaugeTooltip { get; set; }

        /// <summary>
        /// Gets or sets the width of a scale.
        /// </summary>
        /// <value>The GaugeWidth is string</value>
        [JsonProperty]
        public string GaugeWidth { get; set; }

        /// <summary>
        /// Gets or sets the height of a scale.
        /// </summary>
        /// <value>The GaugeHeight is string</value>
        [JsonProperty]
        public string GaugeHeight { get; set; }

        /// <summary>
        /// Gets or sets the ratio value of the gauge.
        /// </summary>
        /// <value>The AspectRatio is string</value>
        [JsonProperty]
        public string AspectRatio { get; set; }

        /// <summary>
        ///  Gets or sets the background style of the jauge area.
        /// </summary>
        /// <value>The GaugeStyle is GaugeStyleExp</value>
        [JsonProperty]
        public GaugeStyleExp GaugeStyle { get; set; }

        /// <summary>
        /// Gets or sets the style that applies to the border.
        /// </summary>
        /// <value>The GaugeFrame is FramePropertiesExp</value> 
        [JsonProperty]
        public FramePropertiesExp GaugeFrame { get; set; }

        /// <summary>
        /// Gets or sets whether to display the contents that extend beyond the bounds of the report item.
        /// </summary>
        /// <value>The ClipContent is boolean</value>
        [JsonProperty]
        public bool ClipContent { get; set; }

        /// <summary>
        /// Gets or sets the  position to the scale.
        /// </summary>
        /// <value>The GaugeScales is a list of GaugeScalePropertiesExp</value>
        [JsonProperty]
        public List<GaugeScalePropertiesExp> GaugeScales { get; set; }

        /// <summary>
        /// Gets or sets the hyperlink action.
        /// </summary>
        /// <value>The ActionInfo is Collection</value>
        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the position from the top edge of the report item to the top edge of the enclosing item.
        /// </summary>
        /// <value>The Top is string</value>
        [JsonProperty]
        public string Top { get; set; }

        /// <summary>
        /// Gets or sets the position from the left edge of the report item to the left edge of the enclosing item.
        /// </summary>
        /// <value>The Left is string</value>
        [JsonProperty]
        public string Left { get; set; }

        /// <summary>
        /// Gets or sets the virtual dimension of the report item along the z-axis.
        /// </summary>
        /// <value>The ZIndex is string</value>
        [JsonProperty]
        public string ZIndex { get; set; }
        
        /// <summary>
        /// Gets or sets the gauge opaque image to be used as the top most image for the specified gauge.
        /// </summary>
        /// <value>The GaugeTopImage is ItemModel.BaseImageExp</value>
        [JsonProperty]
        public BaseImageExp GaugeTopImage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether hide the gauge or not.
        /// </summary>
        /// <value>The Hidden is string</value>
        [JsonProperty]
        public string Hidden { get; set; }

        /// <summary>
        /// Gets or sets the relative x-coordinate of the gauge position.
        /// </summary>
        /// <value>The Xposition is string</value>
        [JsonProperty]
        public string Xposition { get; set; }

        /// <summary>
        /// Gets or sets the relative y-coordinate of the gauge position.
        /// </summary>
        /// <value>The Yposition is string</value>
        [JsonProperty]
        public string Yposition { get; set; }

        /// <summary>
        /// Gets or sets the orientation of the gauge.
        /// </summary>
        /// <value>The Orientation is string</value>
        [JsonProperty]
        public string Orientation { get; set; }
    }

    /// <summary>
    /// Class to hold GaugeFrameProperties expression values.
    /// </summary>
    [JsonObject]
    internal class FramePropertiesExp
    {
        /// <summary>
        /// Gets or sets the parent style of frame.
        /// </summary>
        /// <value>The FrameStyle is string.</value>
        [JsonProperty]
        public string FrameStyle { get; set; }

        /// <summary>
        /// Gets or sets the preferred frame shape to be drawn.
        /// </summary>
        /// <value>The FrameShape is string</value>
        [JsonProperty]
        public string FrameShape { get; set; }

        /// <summary>
        /// Gets or sets the preferred size of frame to be drawn.
        /// </summary>
        /// <value>The FrameWidth is string</value>
        [JsonProperty]
        public string FrameWidth { get; set; }

        /// <summary>
        /// Gets or sets the preffered glass effect to be drawn.
        /// </summary>
        /// <value>The FrameGlassEffect is string</value>
        [JsonProperty]
        public string FrameGlassEffect { get; set; }

        /// <summary>
        /// Gets or sets the appearance of a back frame to be drawn.
        /// </summary>
        /// <value>The BackFrameStyle is GaugeStyleExp</value>
        [JsonProperty]
        public GaugeStyleExp BackFrameStyle { get; set; }

        /// <summary>
        /// Gets or sets the preffered frame image to be drawn.
        /// </summary>
        /// <value>The FrameImage is ItemModel.BaseImageExp</value>
        [JsonProperty]
        public BaseImageExp FrameImage { get; set; }

        /// <summary>
        /// Gets or sets the appearance of a frame to be drawn.
        /// </summary>
        /// <value>The FrameProperty is GaugeStyleExp</value>
        [JsonProperty]
        public GaugeStyleExp FrameProperty { get; set; }
    }

    /// <summary>
    /// Class to hold IndicatorimageSource expression.
    /// </summary>
    [JsonObject]
    internal class BaseImageExp
    {
        /// <summary>
        /// Gets or sets a value indicating whether to crop the image to fit in its container or edit.
        /// </summary>
        /// <value>The ClipImage is boolean</value>
        [JsonProperty]
        public bool ClipImage { get; set; }

        /// <summary>
        /// Gets or sets the hexadecimal code or named color for the tint color of the image.
        /// </summary>
        /// <value>The HueColor is string</value>
        [JsonProperty]
        public string HueColor { get; set; }

        /// <summary>
        /// Gets or sets the amount of see-through effect of the image.
        /// </summary>
        /// <value>The Transparency is string</value>
        [JsonProperty]
        public string Transparency { get; set; }

        /// <summary>
        /// Gets or sets the MIME type for the image.
        /// </summary>
        /// <value>The MIMEType is string</value>
        [JsonProperty]
        public string MIMEType { get; set; }

        /// <summary>
        /// Gets or sets the source location for the image.
        /// </summary>
        /// <value>The Source is string</value>
        [JsonProperty]
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the color to make transparent in the image.
        /// </summary>
        /// <value>The TransparentColor is string</value>
        [JsonProperty]
        public string TransparentColor { get; set; }

        /// <summary>
        /// Gets or sets the explicit value for the image.
        /// </summary>
        /// <value>The Value is string</value>
        [JsonProperty]
        public string Value { get; set; }
    }
}
