/*
 * Holds the data model of a gauge panel: its frame, its radial and linear gauges with their
 * scales, pointers, ranges, tick marks and labels, free-standing labels, and state indicators.
 * Most appearance settings are strings. Every class here except Parameter implements
 * IReportDispose. Disposing the panel walks the tree from the top: each parent calls Dispose on
 * its nested models and lists, then sets its own references to null. After that the graph is
 * detached, while numeric and boolean properties keep their values. A second call finds the nested
 * references already null, so it only sets the strings to null again.
 */
#define CODE_ANALYSIS
using BoldReports.ItemModels;
using BoldReports.RDL.DOM;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;

namespace BoldReports.Serialization.JsonModels
{
    /// <summary>
    /// Root of the gauge tree. Radial and linear gauges share the GaugeProperties shape and sit in
    /// separate lists. GaugeLabel and Indicator hold items placed on the panel itself rather than
    /// on a scale.
    /// </summary>
    public class GaugePanelModel : IReportDispose
    {
        public string BackgroundColor { get; set; }
        public BorderVal Border { get; set; }
        public FrameProperties GaugeFrame { get; set; }
        public List<GaugeProperties> RadialGauges { get; set; }
        public List<GaugeProperties> LinearGauges { get; set; }
        public List<GaugeLabelProperties> GaugeLabel { get; set; }
        public List<IndicatorProperties> Indicator { get; set; }
        public string ToolTip { get; set; }
        public string Bookmark { get; set; }
        public string DocumentMapModel { get; set; }
        public string PageName { get; set; }
        public string AntiAliasing { get; set; }
        /// <summary>
        /// Clears the panel's own strings first, then the frame, the border and the four lists, in
        /// that order. Each nested object is disposed before the reference to it is dropped, so its
        /// own children are released too.
        /// </summary>
        public void Dispose()
        {
            this.BackgroundColor = null;
            this.ToolTip = null;
            this.Bookmark = null;
            this.DocumentMapModel = null;
            this.PageName = null;
            this.AntiAliasing = null;

            if (this.GaugeFrame != null)
            {
                this.GaugeFrame.Dispose();
                this.GaugeFrame = null;
            }

            if (this.Border != null)
            {
                this.Border.Dispose();
                this.Border = null;
            }

            // Each list follows the same steps: dispose every non-null element, null every slot,
            // Clear, then null the field. A null entry is skipped for Dispose but its slot is
            // still set to null. An empty list goes straight to Clear.
            if (this.RadialGauges != null)
            {
                for (int i = 0; i < this.RadialGauges.Count; i++)
                {
                    if (this.RadialGauges[i] != null)
                    {
                        this.RadialGauges[i].Dispose();
                    }
                    this.RadialGauges[i] = null;
                }
                this.RadialGauges.Clear();
                this.RadialGauges = null;
            }

            if (this.LinearGauges != null)
            {
                for (int i = 0; i < this.LinearGauges.Count; i++)
                {
                    if (this.LinearGauges[i] != null)
                    {
                        this.LinearGauges[i].Dispose();
                    }
                    this.LinearGauges[i] = null;
                }
                this.LinearGauges.Clear();
                this.LinearGauges = null;
            }
            if (this.GaugeLabel != null)
            {
                for (int i = 0; i < this.GaugeLabel.Count; i++)
                {
                    if (this.GaugeLabel[i] != null)
                    {
                        this.GaugeLabel[i].Dispose();
                    }
                    this.GaugeLabel[i] = null;
                }
                this.GaugeLabel.Clear();
                this.GaugeLabel = null;
            }

            if (this.Indicator != null)
            {
                for (int i = 0; i < this.Indicator.Count; i++)
                {
                    if (this.Indicator[i] != null)
                    {
                        this.Indicator[i].Dispose();
                    }
                    this.Indicator[i] = null;
                }
                this.Indicator.Clear();
                this.Indicator = null;
            }
        }
    }

    /// <summary>
    /// Describes one state indicator on the panel: its position and size, its fill and icon set,
    /// and the list of IndicatorState ranges it can show. IndicatorData holds the input value the
    /// indicator reads.
    /// </summary>
    public class IndicatorProperties : IReportDispose
    {
        public bool Hidden { get; set; }
        public string IconSet { get; set; }
        public List<ReportActionInfoExpVal> ActionInfo { get; set; }
        public string ToolTip { get; set; }
        public GaugeInputValueModel IndicatorData { get; set; }

        public string Name { get; set; }
        public double Angle { get; set; }
        public int ZIndex { get; set; }
        public string FillColor { get; set; }
        public string GaugeIndicatorStyle { get; set; }
        public double ScaleFactor { get; set; }
        public List<IndicatorState> IndicatorState { get; set; }
        public double Height { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }
        public string TransformationType { get; set; }
        public BaseImage StateImage { get; set; }

        /// <summary>
        /// Only strings, the ActionInfo reference, the state list, the state image and the input
        /// model are released. Hidden, Angle, ZIndex, the size and the position values stay as they
        /// were.
        /// </summary>
        public void Dispose()
        {
            this.ActionInfo = null;
            this.FillColor = null;
            this.GaugeIndicatorStyle = null;
            this.IconSet = null;
            this.Name = null;
            this.ToolTip = null;
            this.TransformationType = null;
            // Every state is disposed, which also disposes its StartValue, EndValue and
            // StateImage, before the list is cleared and dropped.
            if (this.IndicatorState != null)
            {
                for (int i = 0; i < this.IndicatorState.Count; i++)
                {
                    if (this.IndicatorState[i] != null)
                    {
                        this.IndicatorState[i].Dispose();
                    }
                    this.IndicatorState[i] = null;
                }
                this.IndicatorState.Clear();
                this.IndicatorState = null;
            }
            if (this.StateImage != null)
            {
                this.StateImage.Dispose();
                this.StateImage = null;
            }

            // The input model is disposed last. Its Dispose clears only its strings, so Value and
            // the other numbers stay on the detached object.
            if (IndicatorData != null) {
                IndicatorData.Dispose();
                IndicatorData = null;
            }
        }
    }

    /// <summary>
    /// One band of an indicator, bounded by two GaugeInputValueModel instances for the start and
    /// the end. It also carries the fill, style, scale and image used for that band.
    /// </summary>
    public class IndicatorState : IReportDispose
    {
        public string FillColor { get; set; }
        public GaugeInputValueModel StartValue { get; set; }
        public GaugeInputValueModel EndValue { get; set; }
        public string IndicatorStyle { get; set; }
        public int ScaleValue { get; set; }
        public double ScaleFactor { get; set; }
        public BaseImage StateImage { get; set; }
        public string ResizeMode { get; set; }
        public string HugeColor { get; set; }
        public double Transparency { get; set; }

        /// <summary>
        /// Clears the four string settings, then disposes the two bounds and the image. Each is
        /// checked for null first, so a state built with only some of these set can still be
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            this.FillColor = null;
            this.HugeColor = null;
            this.IndicatorStyle = null;
            this.ResizeMode = null;
            if (this.StartValue != null) {
                this.StartValue.Dispose();
                this.StartValue = null;
            }
            if (this.EndValue != null)
            {
                this.EndValue.Dispose();
                this.EndValue = null;
            }
            if (this.StateImage != null) {
                this.StateImage.Dispose();
                this.StateImage = null;
            }

        }
    }

    /// <summary>
    /// A value fed into a gauge or indicator. Value and the numeric settings stay put on Dispose;
    /// only the four string properties are cleared.
    /// </summary>
    public class GaugeInputValueModel : IReportDispose
    {
        public string FillColor { get; set; }
        public double Value { get; set; }
        public float AddConstant { get; set; }
        public string DataElementName { get; set; }
        public string DataElementOutput { get; set; }
        public string Formula { get; set; }
        public double MaxPercent { get; set; }
        public double MinPercent { get; set; }
        public double Multiplier { get; set; }

        public void Dispose()
        {
            this.DataElementName = null;
            this.DataElementOutput = null;
            this.FillColor = null;
            this.Formula = null;
        }
    }

    /// <summary>
    /// Image data for an indicator state, kept entirely as strings. Dispose therefore resets every
    /// property on the object.
    /// </summary>
    public class BaseImage : IReportDispose
    {
        public string HueColor { get; set; }
        public string MIMEType { get; set; }
        public string Source { get; set; }
        public string TransparentColor { get; set; }
        public string Value { get; set; }
        public void Dispose()
        {
            this.HueColor = null;
            this.MIMEType = null;
            this.Source = null;
            this.TransparentColor = null;
            this.Value = null;
        }
    }

    /// <summary>
    /// Name, value and omit setting kept as plain data. Unlike the other models it has no Dispose,
    /// and Value is typed object, so any kind of value can be stored.
    /// </summary>
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public string Omit { get; set; }
    }

    /// <summary>
    /// Frame settings shared by the panel and by each gauge. The width values are doubles and are
    /// left alone by Dispose; all eight strings are cleared.
    /// </summary>
    public class FrameProperties : IReportDispose
    {
        public double FrameWidth { get; set; }
        public string FrameColor { get; set; }
        public string FrameImage { get; set; }
        public string FrameShape { get; set; }
        public string FrameStyle { get; set; }
        public string BackgroundGradientEndcolor { get; set; }
        public string BackgroundGradientType { get; set; }
        public string BackgroundHatchType { get; set; }
        public string BorderColor { get; set; }
        public double BorderWidth { get; set; }

        public void Dispose() 
        {
            this.BackgroundGradientEndcolor = null;
            this.BackgroundGradientType = null;
            this.BackgroundHatchType = null;
            this.BorderColor = null;
            this.FrameColor = null;
            this.FrameImage = null;
            this.FrameShape = null;
            this.FrameStyle = null;
        }
    }

    /// <summary>
    /// Used for both radial and linear gauges; Orientation and the pivot coordinates are carried
    /// whatever the kind of gauge. A gauge can hold several scales, each disposed along with it.
    /// </summary>
    public class GaugeProperties : IReportDispose
    {
        public string BackgroundColor { get; set; }
        public string Name { get; set; }
        public string Orientation { get; set; }
        public List<GaugeScaleProperties> ScaleProperties { get; set; }
        public FrameProperties GaugeFrame { get; set; }
        public ReportActionInfoExpVal ActionInfo { get; set; }
        public string ToolTip { get; set; }
        public bool Hidden { get; set; }
        public double Width {get;set;}
        public double Height { get; set; }
        public double Top { get; set; }
        public double Left { get; set; }
        public double PivotX { get; set; }
        public double PivotY { get; set; }

        /// <summary>
        /// The strings are cleared, then the frame, then each scale. Disposing a scale in turn
        /// disposes its label, tick marks, pointers and ranges.
        /// </summary>
        public void Dispose() 
        {
            this.BackgroundColor = null;
            this.Name = null;
            this.Orientation = null;
            this.ToolTip = null;
            if (this.GaugeFrame != null) 
            {
                this.GaugeFrame.Dispose();
                this.GaugeFrame = null;
            }
            if (this.ScaleProperties != null) 
            {
                for (int i = 0; i < this.ScaleProperties.Count; i++)
                {
                    if(this.ScaleProperties[i] != null) 
                    {
                        this.ScaleProperties[i].Dispose();
                    }
                    this.ScaleProperties[i] = null;
                }
                this.ScaleProperties.Clear();
                this.ScaleProperties = null;
            }
        }
    }

    /// <summary>
    /// One scale on a gauge. It has separate lists for linear and radial pointers, a list of
    /// colored ranges, and a single tick-mark and label setting. Minimum, Maximum, the angles and
    /// Reversed describe the scale's extent and direction.
    /// </summary>
    public class GaugeScaleProperties : IReportDispose
    {
        public List<LinearPointerProperties> LinearPointer { get; set; }
        public List<RadialPointerProperties> RadialPointer { get; set; }
        public List<RangeProperties> Range { get; set; }
        public string ScaleInterval { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public string BackgroundColor { get; set; }
        public double ShadowOffset { get; set; }
        public string BorderColor { get; set; }
        public double BorderWidth { get; set; }
        public string PointerType { get; set; }
        public TickMarkProperties TickMark { get; set; }
        public LabelProperties Label { get; set; }
        public double SweepAngle { get; set; }
        public double ScaleWidth { get; set; }
        public double ScaleRadius { get; set; }
        public double StartAngle { get; set; }
        public string Position { get; set; }
        public bool Reversed { get; set; }

        /// <summary>
        /// Label and TickMark are disposed before the three lists. ScaleInterval is not among the
        /// strings cleared here.
        /// </summary>
        public void Dispose()
        {

            this.BackgroundColor = null;
            this.BorderColor = null;
            this.PointerType = null;
            this.Position = null;
            if(this.Label != null) 
            {
                this.Label.Dispose();
                this.Label = null;
            }
            if (this.TickMark != null)
            {
                this.TickMark.Dispose();
                this.TickMark = null;
            }
            // Unlike the other list loops in this file, a slot is set to null only when it held an
            // element. The end state is the same, because Clear empties the list right after.
            if(this.LinearPointer != null) 
            {
                for(int i = 0; i < this.LinearPointer.Count; i++) 
                {
                    if(this.LinearPointer[i] != null) 
                    {
                        this.LinearPointer[i].Dispose();
                        this.LinearPointer[i] = null;
                    }
                }
                this.LinearPointer.Clear();
                this.LinearPointer = null;
            }
            if(this.RadialPointer != null) 
            {
                for(int i = 0; i < this.RadialPointer.Count; i++) 
                {
                    if(this.RadialPointer[i] != null) 
                    {
                        this.RadialPointer[i].Dispose();
                        this.RadialPointer[i] = null;
                    }
                }
                this.RadialPointer.Clear();
                this.RadialPointer = null;
            }
            if(this.Range != null) 
            {
                for(int i = 0; i < this.Range.Count; i++) 
                {
                    if(this.Range[i] != null) 
                    {
                        this.Range[i].Dispose();
                        this.Range[i] = null;
                    }
                }
                this.Range.Clear();
                this.Range = null;
            }
        }
    }

    /// <summary>
    /// A colored band on a scale from StartValue to EndValue, with start and end widths. These
    /// numbers remain on Dispose; only the strings and the ActionInfo reference are cleared.
    /// </summary>
    public class RangeProperties : IReportDispose
    {
        public double DistanceFromScale {get; set;}
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public double StartWidth { get; set; }
        public double EndWidth { get; set; }
        public double BorderWidth { get; set; }
        public string BackgroundColor { get; set; }
        public string BorderColor { get; set; }
        public string BackgroundGradientEndcolor { get; set; }
        public string BackgroundGradientType { get; set; }
        public string BackgroundHatchType { get; set; }
        public bool Hidden { get; set; }
        public ReportActionInfoExpVal ActionInfo { get; set; }
        public string ToolTip { get; set; }
        public string RangePlacement { get; set; }

        public void Dispose() 
        {
            this.ActionInfo = null;
            this.BackgroundColor = null;
            this.BackgroundGradientEndcolor = null;
            this.BackgroundGradientType = null;
            this.BackgroundHatchType = null;
            this.BorderColor = null;
            this.RangePlacement = null;
            this.ToolTip = null;
        }
    }

    /// <summary>
    /// One pointer on a linear scale, with its marker, size, offset from the scale and pointed
    /// value.
    /// </summary>
    public class LinearPointerProperties : IReportDispose
    {
        public string MarkerStyle { get; set; }
        public double MarkerLength { get; set; }
        public double Width { get; set; }
        public double BorderWidth { get; set; }
        public double DistanceFromScale { get; set; }
        public double Value { get; set; }
        /// <summary>
        /// SuppressMessageAttribute is conditional on the CODE_ANALYSIS symbol. The define at the
        /// top of the file is what keeps this attribute in the compiled type.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public string Type { get; set; }
        public string Placement { get; set; }
        public string BackgroundColor { get; set; }
        public string BorderColor { get; set; }

        /// <summary>
        /// Clears BackgroundColor, BorderColor and MarkerStyle only; Type and Placement keep their
        /// strings.
        /// </summary>
        public void Dispose() 
        {
            this.BackgroundColor = null;
            this.BorderColor = null;
            this.MarkerStyle = null;
        }
    }
    /// <summary>
    /// Text settings for the labels along a scale, including placement and the end-label and
    /// rotation switches. Dispose clears the five string settings; sizes, offsets and flags stay.
    /// </summary>
    public class LabelProperties : IReportDispose
    {
        public double FontSize { get; set; }

        public string FontFamily { get; set; }

        public string FontStyle { get; set; }

        public double DistanceFromScale { get; set; }

        public string Color { get; set; }

        public string FontWeight { get; set; }

        public bool Hidden { get; set; }

        public string LabelPlacement { get; set; }
        public bool ShowEndLabels { get; set; }
        public bool RotateLabels { get; set; }

        public void Dispose() 
        {
            this.Color = null;
            this.FontFamily = null;
            this.FontStyle = null;
            this.FontWeight = null;
            this.LabelPlacement = null;
        }
    }
    /// <summary>
    /// Major and minor tick marks carry matching sets of settings, each with distance, color,
    /// length, width, hide flag, interval and placement. Intervals are strings, not numbers.
    /// </summary>
    public class TickMarkProperties : IReportDispose
    {
        public double MajorTickDistanceFromScale { get; set; }
        public string MajorTickColor { get; set; }
        public double MajorTickLength { get; set; }
        public double MajorTickWidth { get; set; }
        public bool MajorTickHide { get; set; }
        public string MajorTickInterval { get; set; }
        public string MajorTickPlacement { get; set; }

        public double MinorTickDistanceFromScale { get; set; }
        public string MinorTickColor { get; set; }
        public double MinorTickLength { get; set; }
        public double MinorTickWidth { get; set; }
        public bool MinorTickHide { get; set; }
        public string MinorTickInterval { get; set; }
        public string MinorTickPlacement { get; set; }

        /// <summary>
        /// Only the colors and placements are cleared; the two interval strings keep their values.
        /// </summary>
        public void Dispose() 
        {
            this.MajorTickColor = null;
            this.MajorTickPlacement = null;
            this.MinorTickColor = null;
            this.MinorTickPlacement = null;
        }
    }
    /// <summary>
    /// Border settings for a free-standing gauge label. The style property is spelled Borderstyle;
    /// a member named exactly BorderStyle would not compile inside this class.
    /// </summary>
    public class BorderStyle : IReportDispose
    {
        public string BorderColor { get; set; }
        public double BorderWidth { get; set; }
        public string Borderstyle { get; set; }
        public void Dispose() 
        {
            this.BorderColor = null;
            this.Borderstyle = null;
        }

    }
    /// <summary>
    /// A text label placed on the panel at a given position and size. ParentItem holds a string
    /// naming the item it relates to. Its border and font are nested models that are disposed
    /// together with it.
    /// </summary>
    public class GaugeLabelProperties : IReportDispose
    {
        public double Height { get; set; }
        public double Width { get; set; }
        public double Top { get; set; }
        public double Left { get; set; }
        public double ZIndex { get; set; }
        public string BackgroundColor { get; set; }
        public string Text { get; set; }
        public BorderStyle Style { get; set; }
        public FontStyleModel Font { get; set; }
        public string TextDecoration { get; set; }
        public string TextAlign { get; set; }
        public string TextColor { get; set; }
        public string Name { get; set; }
        public string ToolTip { get; set; }
        public string BackgroundGradientEndcolor { get; set; }
        public string BackgroundGradientType { get; set; }
        public string BackgroundHatchType { get; set; }
        public bool Hidden { get; set; }
        public ReportActionInfoExpVal ActionInfo { get; set; }
        public bool UseFontPercent { get; set; }
        public string ParentItem { get; set; }
        public string VerticalAlignment { get; set; }
        /// <summary>
        /// The strings and ActionInfo are cleared first, then Font and Style are disposed and
        /// dropped. ParentItem is not among the strings cleared.
        /// </summary>
        public void Dispose() 
        {
            this.ActionInfo = null;
            this.BackgroundColor = null;
            this.BackgroundGradientEndcolor = null;
            this.BackgroundGradientType = null;
            this.BackgroundHatchType = null;
            this.Name = null;
            this.Text = null;
            this.TextAlign = null;
            this.TextColor = null;
            this.TextDecoration = null;
            this.ToolTip = null;
            this.VerticalAlignment = null;
            if (this.Font != null) 
            {
                this.Font.Dispose();
                this.Font = null;
            }
            if (this.Style != null) 
            {
                this.Style.Dispose();
                this.Style = null;
            }
        }
    }

    /// <summary>
    /// Font and text settings of a gauge label. It also holds background, hidden, action and
    /// vertical-alignment values that repeat fields found on GaugeLabelProperties.
    /// </summary>
    public class FontStyleModel : IReportDispose {
        public string FontStyle { get; set; }
        public string FontFamily { get; set; }
        public double FontSize { get; set; }
        public string FontWeight { get; set; }
        public string BackgroundGradientEndcolor { get; set; }
        public string BackgroundGradientType { get; set; }
        public string BackgroundHatchType { get; set; }
        public bool Hidden { get; set; }
        /// <summary>
        /// Specify action settings.
        /// </summary>
        public List<ReportActionInfoExpVal> ActionInfo { get; set; }
        /// <summary>
        /// Specify font size considering as percentage. 
        /// </summary>
        public bool UseFontPercent { get; set; }
        /// <summary>
        /// A string setting, cleared on Dispose along with the font and background strings.
        /// </summary>
        public string VerticalAlignment { get; set; }

        public void Dispose() 
        {
            this.ActionInfo = null;
            this.BackgroundGradientEndcolor = null;
            this.BackgroundGradientType = null;
            this.BackgroundHatchType = null;
            this.FontFamily = null;
            this.FontStyle = null;
            this.FontWeight = null;
            this.VerticalAlignment = null;
        }
    }
}
