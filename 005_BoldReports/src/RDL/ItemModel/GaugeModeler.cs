/*
 * Translates the gauge parts of a report item's object model (scale pins, tick marks, radial
 * scales, back frames, whole radial gauges, scale ranges, pointers and pointer images) into the
 * flat Exp property objects this model class works with. Each private helper takes one source
 * part, creates a fresh Exp object and fills it field by field. Text, number and enumeration
 * values are passed through GetExpressionKey, boolean flags are copied as they are, and most
 * background colors are additionally run through ReportUtil.GetARGBColorString. The helpers do not
 * call one another and write only to the object they return.
 */
using System;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Data;
using Newtonsoft.Json;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.ItemModel
{
    internal partial class GaugeModel : ReportItemModeler
    {
        #region RadialGauge


        /// <summary>
        /// Builds the minimum-pin settings of a scale. When the scale has no MinimumPin the
        /// returned ScalePinExp is new and untouched, so this method never assigns PinLabel or
        /// Location in that case. When the pin exists, PinLabel and its LabelStyle are always
        /// created, even if the pin has no label, and are filled only as far as the source label
        /// and its style exist.
        /// </summary>
        private ScalePinExp GetRadialMinPinExp(GaugeScale gaugescale)
        {
            ScalePinExp scalePin = new ScalePinExp();
            if (gaugescale.MinimumPin != null)
            {
                // Location is turned into a string with ToString before it is passed to
                // GetExpressionKey.
                scalePin.Location = GetExpressionKey(gaugescale.MinimumPin.Location.ToString());
                scalePin.Enable = gaugescale.MinimumPin.Enable;
                // The label object is created before checking the source label, so the LabelStyle
                // assignment further down always has a PinLabel to write into, even when the
                // source pin has no label.
                scalePin.PinLabel = new GaugeLabelExp();
                if (gaugescale.MinimumPin.PinLabel != null)
                {
                    scalePin.PinLabel.AllowUpsideDown = gaugescale.MinimumPin.PinLabel.AllowUpsideDown;
                    scalePin.PinLabel.ScaleDistance = GetExpressionKey(gaugescale.MinimumPin.PinLabel.DistanceFromScale);
                    scalePin.PinLabel.FontAngle = GetExpressionKey(gaugescale.MinimumPin.PinLabel.FontAngle);
                    scalePin.PinLabel.ScalePlacement = GetExpressionKey(gaugescale.MinimumPin.PinLabel.Placement);
                    scalePin.PinLabel.UseFontPercent = gaugescale.MinimumPin.PinLabel.UseFontPercent;
                    scalePin.PinLabel.Text = GetExpressionKey(gaugescale.MinimumPin.PinLabel.Text);
                    scalePin.PinLabel.RotateLabels = gaugescale.MinimumPin.PinLabel.RotateLabel;
                    // TextDecoration needs only a Style. TextColor also needs Style.Color to be
                    // non-null, so a style without a color leaves TextColor unassigned rather than
                    // passing a null color on.
                    if (gaugescale.MinimumPin.PinLabel.Style != null)
                    {
                        scalePin.PinLabel.TextDecoration = GetExpressionKey(gaugescale.MinimumPin.PinLabel.Style.TextDecoration);
                        if (gaugescale.MinimumPin.PinLabel.Style.Color != null)
                        {
                            scalePin.PinLabel.TextColor = GetExpressionKey(gaugescale.MinimumPin.PinLabel.Style.Color);
                        }
                    }
                }
                // LabelStyle is created whenever the pin exists, so a pin without a styled label
                // still yields an empty style object. Its font members are filled only when both
                // the label and its style are present.
                scalePin.PinLabel.LabelStyle = new GaugeStyleExp();
                if (gaugescale.MinimumPin != null && gaugescale.MinimumPin.PinLabel != null && gaugescale.MinimumPin.PinLabel.Style != null)
                {
                    // FontSize is a size object whose size member is the value looked up. When the
                    // style has no FontSize, null is stored rather than dereferencing it.
                    scalePin.PinLabel.LabelStyle.FontSize = gaugescale.MinimumPin.PinLabel.Style.FontSize != null ? GetExpressionKey(gaugescale.MinimumPin.PinLabel.Style.FontSize.size) : null;
                    scalePin.PinLabel.LabelStyle.FontStyle = GetExpressionKey(gaugescale.MinimumPin.PinLabel.Style.FontStyle);
                    scalePin.PinLabel.LabelStyle.FontWeight = GetExpressionKey(gaugescale.MinimumPin.PinLabel.Style.FontWeight);
                    scalePin.PinLabel.LabelStyle.FontFamily = GetExpressionKey(gaugescale.MinimumPin.PinLabel.Style.FontFamily);
                }
            }
            return scalePin;
        }

        /// <summary>
        /// Builds the maximum-pin settings in the same shape as the minimum-pin helper: an
        /// untouched ScalePinExp when MaximumPin is null, otherwise a PinLabel and LabelStyle that
        /// are always created and filled as far as the source label and style go. Here Location is
        /// passed to GetExpressionKey directly, without ToString.
        /// </summary>
        private ScalePinExp GetRadialMaxPinExp(GaugeScale gaugescale)
        {
            ScalePinExp scalePin = new ScalePinExp();
            if (gaugescale.MaximumPin != null)
            {
                scalePin.Location = GetExpressionKey(gaugescale.MaximumPin.Location);
                scalePin.Enable = gaugescale.MaximumPin.Enable;
                scalePin.PinLabel = new GaugeLabelExp();
                if (gaugescale.MaximumPin.PinLabel != null)
                {
                    scalePin.PinLabel.AllowUpsideDown = gaugescale.MaximumPin.PinLabel.AllowUpsideDown;
                    scalePin.PinLabel.ScaleDistance = GetExpressionKey(gaugescale.MaximumPin.PinLabel.DistanceFromScale);
                    scalePin.PinLabel.FontAngle = GetExpressionKey(gaugescale.MaximumPin.PinLabel.FontAngle);
                    scalePin.PinLabel.ScalePlacement = GetExpressionKey(gaugescale.MaximumPin.PinLabel.Placement);
                    scalePin.PinLabel.UseFontPercent = gaugescale.MaximumPin.PinLabel.UseFontPercent;
                    scalePin.PinLabel.Text = GetExpressionKey(gaugescale.MaximumPin.PinLabel.Text);
                    scalePin.PinLabel.RotateLabels = gaugescale.MaximumPin.PinLabel.RotateLabel;
                    if (gaugescale.MaximumPin.PinLabel.Style != null)
                    {
                        // As for the minimum pin, TextColor is only set when the label style
                        // carries a color, while TextDecoration is read from any style present.
                        scalePin.PinLabel.TextDecoration = GetExpressionKey(gaugescale.MaximumPin.PinLabel.Style.TextDecoration);
                        if (gaugescale.MaximumPin.PinLabel.Style.Color != null)
                        {
                            scalePin.PinLabel.TextColor = GetExpressionKey(gaugescale.MaximumPin.PinLabel.Style.Color);
                        }
                    }
                }
                scalePin.PinLabel.LabelStyle = new GaugeStyleExp();
                // This check is inside the MaximumPin block already, so it only has to confirm
                // that the label and its style exist before the font members are read.
                if (gaugescale.MaximumPin.PinLabel != null && gaugescale.MaximumPin.PinLabel.Style != null)
                {
                    scalePin.PinLabel.LabelStyle.FontSize = gaugescale.MaximumPin.PinLabel.Style.FontSize != null ? GetExpressionKey(gaugescale.MaximumPin.PinLabel.Style.FontSize.size) : null;
                    scalePin.PinLabel.LabelStyle.FontStyle = GetExpressionKey(gaugescale.MaximumPin.PinLabel.Style.FontStyle);
                    scalePin.PinLabel.LabelStyle.FontWeight = GetExpressionKey(gaugescale.MaximumPin.PinLabel.Style.FontWeight);
                    scalePin.PinLabel.LabelStyle.FontFamily = GetExpressionKey(gaugescale.MaximumPin.PinLabel.Style.FontFamily);
                }
            }
            return scalePin;
        }

        /// <summary>
        /// Builds the minor tick-mark settings of a scale. With no GaugeMinorTickMarks the returned
        /// TickMarksExp is left as constructed. Otherwise the interval, length, placement, shape
        /// and width values are always copied, and the style and image parts are filled only as far
        /// as the source provides them.
        /// </summary>
        private TickMarksExp GetRadialScaleMinorTickMarkExp(GaugeScale gaugescale)
        {
            TickMarksExp gaugeMinorTickMark = new TickMarksExp();
            if (gaugescale.GaugeMinorTickMarks != null)
            {
                gaugeMinorTickMark.GradientDensity = GetExpressionKey(gaugescale.GaugeMinorTickMarks.GradientDensity);
                gaugeMinorTickMark.HideTickMark = gaugescale.GaugeMinorTickMarks.Hidden;
                gaugeMinorTickMark.Interval = GetExpressionKey(gaugescale.GaugeMinorTickMarks.Interval);
                gaugeMinorTickMark.IntervalOffset = GetExpressionKey(gaugescale.GaugeMinorTickMarks.IntervalOffset);
                gaugeMinorTickMark.Length = GetExpressionKey(gaugescale.GaugeMinorTickMarks.Length);
                gaugeMinorTickMark.TickMarkPlacement = GetExpressionKey(gaugescale.GaugeMinorTickMarks.Placement);
                gaugeMinorTickMark.TickMarkShape = GetExpressionKey(gaugescale.GaugeMinorTickMarks.Shape);
                gaugeMinorTickMark.Width = GetExpressionKey(gaugescale.GaugeMinorTickMarks.Width);
                // In this method DistanceFromScale, EnableGradient and FillColor are set only when
                // the tick marks carry a Style, so a minor tick-mark section without a style
                // leaves those three unassigned. The major tick-mark helper sets the first two
                // unconditionally.
                if (gaugescale.GaugeMinorTickMarks.Style != null)
                {
                    gaugeMinorTickMark.DistanceFromScale = GetExpressionKey(gaugescale.GaugeMinorTickMarks.DistanceFromScale);
                    gaugeMinorTickMark.EnableGradient = gaugescale.GaugeMinorTickMarks.EnableGradient;
                    // The background color is first resolved through GetExpressionKey and then
                    // converted by GetARGBColorString into the ARGB string form used for fill
                    // colors. Border colors in this method skip that conversion.
                    gaugeMinorTickMark.FillColor = ReportUtil.GetARGBColorString(GetExpressionKey(
                        gaugescale.GaugeMinorTickMarks.Style.BackgroundColor));
                }
                // TickMarkStyle is always created for existing tick marks. Border color and style
                // need both Style and Style.Border, and the width additionally needs Border.Width,
                // because its size member is what gets looked up.
                gaugeMinorTickMark.TickMarkStyle = new GaugeStyleExp();
                if (gaugescale.GaugeMinorTickMarks.Style != null && gaugescale.GaugeMinorTickMarks.Style.Border != null)
                {
                    gaugeMinorTickMark.TickMarkStyle.BorderColor = GetExpressionKey(gaugescale.GaugeMinorTickMarks.Style.Border.Color);
                    gaugeMinorTickMark.TickMarkStyle.BorderStyle = GetExpressionKey(gaugescale.GaugeMinorTickMarks.Style.Border.Style);
                    if (gaugescale.GaugeMinorTickMarks.Style.Border.Width != null)
                    {
                        gaugeMinorTickMark.TickMarkStyle.BorderWidth = GetExpressionKey(gaugescale.GaugeMinorTickMarks.Style.Border.Width.size);
                    }
                }
                // TickMarkImage is always created for existing tick marks and is filled with MIME
                // type, source, transparent color, value and hue color only when the source
                // defines a tick-mark image.
                gaugeMinorTickMark.TickMarkImage = new BaseImageExp();
                if (gaugescale.GaugeMinorTickMarks.TickMarkImage != null)
                {
                    gaugeMinorTickMark.TickMarkImage.MIMEType = GetExpressionKey(gaugescale.GaugeMinorTickMarks.TickMarkImage.MIMEType);
                    gaugeMinorTickMark.TickMarkImage.Source = GetExpressionKey(gaugescale.GaugeMinorTickMarks.TickMarkImage.Source);
                    gaugeMinorTickMark.TickMarkImage.TransparentColor = GetExpressionKey(gaugescale.GaugeMinorTickMarks.TickMarkImage.TransparentColor);
                    gaugeMinorTickMark.TickMarkImage.Value = GetExpressionKey(gaugescale.GaugeMinorTickMarks.TickMarkImage.Value);
                    gaugeMinorTickMark.TickMarkImage.HueColor = GetExpressionKey(gaugescale.GaugeMinorTickMarks.TickMarkImage.HueColor);
                }
            }
            return gaugeMinorTickMark;
        }

        /// <summary>
        /// Builds the major tick-mark settings of a scale. It returns an untouched TickMarksExp
        /// when GaugeMajorTickMarks is null. Otherwise it copies the same set of values as the
        /// minor helper and creates TickMarkStyle and TickMarkImage the same way.
        /// </summary>
        private TickMarksExp GetRadialScaleMajorTickMarkExp(GaugeScale gaugescale)
        {
            TickMarksExp gaugeMajorTickMark = new TickMarksExp();
            if (gaugescale.GaugeMajorTickMarks != null)
            {
                // Unlike the minor helper, DistanceFromScale and EnableGradient are copied here
                // whether or not the tick marks have a Style.
                gaugeMajorTickMark.DistanceFromScale = GetExpressionKey(gaugescale.GaugeMajorTickMarks.DistanceFromScale);
                gaugeMajorTickMark.EnableGradient = gaugescale.GaugeMajorTickMarks.EnableGradient;
                gaugeMajorTickMark.GradientDensity = GetExpressionKey(gaugescale.GaugeMajorTickMarks.GradientDensity);
                gaugeMajorTickMark.HideTickMark = gaugescale.GaugeMajorTickMarks.Hidden;
                gaugeMajorTickMark.Interval = GetExpressionKey(gaugescale.GaugeMajorTickMarks.Interval);
                gaugeMajorTickMark.IntervalOffset = GetExpressionKey(gaugescale.GaugeMajorTickMarks.IntervalOffset);
                gaugeMajorTickMark.Length = GetExpressionKey(gaugescale.GaugeMajorTickMarks.Length);
                gaugeMajorTickMark.TickMarkPlacement = GetExpressionKey(gaugescale.GaugeMajorTickMarks.Placement);
                gaugeMajorTickMark.TickMarkShape = GetExpressionKey(gaugescale.GaugeMajorTickMarks.Shape);
                gaugeMajorTickMark.Width = GetExpressionKey(gaugescale.GaugeMajorTickMarks.Width);
                if (gaugescale.GaugeMajorTickMarks.Style != null)
                {
                    // Only the fill color depends on the Style being present. It is converted to
                    // ARGB form after GetExpressionKey resolves it.
                    gaugeMajorTickMark.FillColor = ReportUtil.GetARGBColorString(GetExpressionKey(gaugescale.GaugeMajorTickMarks.Style.BackgroundColor));
                }
                gaugeMajorTickMark.TickMarkStyle = new GaugeStyleExp();
                if (gaugescale.GaugeMajorTickMarks.Style != null && gaugescale.GaugeMajorTickMarks.Style.Border != null)
                {
                    gaugeMajorTickMark.TickMarkStyle.BorderColor = GetExpressionKey(gaugescale.GaugeMajorTickMarks.Style.Border.Color);
                    gaugeMajorTickMark.TickMarkStyle.BorderStyle = GetExpressionKey(gaugescale.GaugeMajorTickMarks.Style.Border.Style);
                    if (gaugescale.GaugeMajorTickMarks.Style.Border.Width != null)
                    {
                        gaugeMajorTickMark.TickMarkStyle.BorderWidth = GetExpressionKey(gaugescale.GaugeMajorTickMarks.Style.Border.Width.size);
                    }
                }
                gaugeMajorTickMark.TickMarkImage = new BaseImageExp();
                if (gaugescale.GaugeMajorTickMarks.TickMarkImage != null)
                {
                    gaugeMajorTickMark.TickMarkImage.MIMEType = GetExpressionKey(gaugescale.GaugeMajorTickMarks.TickMarkImage.MIMEType);
                    gaugeMajorTickMark.TickMarkImage.Source = GetExpressionKey(gaugescale.GaugeMajorTickMarks.TickMarkImage.Source);
                    gaugeMajorTickMark.TickMarkImage.TransparentColor = GetExpressionKey(gaugescale.GaugeMajorTickMarks.TickMarkImage.TransparentColor);
                    gaugeMajorTickMark.TickMarkImage.Value = GetExpressionKey(gaugescale.GaugeMajorTickMarks.TickMarkImage.Value);
                    gaugeMajorTickMark.TickMarkImage.HueColor = GetExpressionKey(gaugescale.GaugeMajorTickMarks.TickMarkImage.HueColor);
                }
            }
            return gaugeMajorTickMark;
        }

        /// <summary>
        /// Builds the properties of a radial scale: its range settings, angles, radius and width,
        /// then its style and its label settings. The scale's Style is read once into a local and
        /// checked before any of its members are used. ScaleStyle and ScaleLabel are always
        /// created, even when the source has no style or labels.
        /// </summary>
        private GaugeScalePropertiesExp GetRadialScalePropertiesExp(RadialScale gaugescale)
        {
            GaugeScalePropertiesExp scaleProperties = new GaugeScalePropertiesExp();
            Style scaleStyle = gaugescale.Style;

            // These scalar values are copied regardless of whether the scale has a Style or
            // ScaleLabels. Hidden, Logarithmic, Reversed and TickMarksOnTop are taken as they are,
            // and the rest go through GetExpressionKey.
            scaleProperties.Hidden = gaugescale.Hidden;
            scaleProperties.LabelMultiplier = GetExpressionKey(gaugescale.Multiplier);
            scaleProperties.LogBase = GetExpressionKey(gaugescale.LogarithmicBase);
            scaleProperties.LogrithmicScale = gaugescale.Logarithmic;
            scaleProperties.ReverseDirection = gaugescale.Reversed;
            scaleProperties.ScaleInterval = GetExpressionKey(gaugescale.Interval);
            scaleProperties.ScaleIntervaloffset = GetExpressionKey(gaugescale.IntervalOffset);
            scaleProperties.StartAngle = GetExpressionKey(gaugescale.StartAngle);
            scaleProperties.SweepAngle = GetExpressionKey(gaugescale.SweepAngle);
            scaleProperties.Radius = GetExpressionKey(gaugescale.Radius);
            scaleProperties.TickMarksonTop = gaugescale.TickMarksOnTop;
            scaleProperties.ToolTip = GetExpressionKey(gaugescale.ToolTip);
            scaleProperties.ScaleWidth = GetExpressionKey(gaugescale.Width);
            // ScaleStyle is created before the null check on the source style, so a scale without
            // a Style still gets an empty style object whose members are left unassigned here.
            scaleProperties.ScaleStyle = new GaugeStyleExp();
            if (scaleStyle != null)
            {
                // Border style needs only a Border. Color and width each have their own null
                // check, and width is read through its size member.
                if (scaleStyle.Border != null)
                {
                    scaleProperties.ScaleStyle.BorderStyle = GetExpressionKey(scaleStyle.Border.Style);
                    if (scaleStyle.Border.Color != null)
                    {
                        scaleProperties.ScaleStyle.BorderColor = GetExpressionKey(scaleStyle.Border.Color);
                    }
                    if (scaleStyle.Border.Width != null)
                    {
                        scaleProperties.ScaleStyle.BorderWidth = GetExpressionKey(scaleStyle.Border.Width.size);
                    }
                }
                // The background color is converted to ARGB form only when one is set. The
                // gradient and hatch values below are passed on as soon as the style exists.
                if (scaleStyle.BackgroundColor != null)
                {
                    scaleProperties.ScaleStyle.BackgroundColor = ReportUtil.GetARGBColorString(GetExpressionKey(scaleStyle.BackgroundColor));
                }
                scaleProperties.ScaleStyle.BackgroundGradientEndcolor = GetExpressionKey(scaleStyle.BackgroundGradientEndColor);
                scaleProperties.ScaleStyle.BackgroundGradientType = GetExpressionKey(scaleStyle.BackgroundGradientType);
                scaleProperties.ScaleStyle.BackgroundHatchType = GetExpressionKey(scaleStyle.BackgroundHatchType);
                // The shadow offset is stored as OffSet using the size member of ShadowOffset, and
                // only when an offset is defined.
                if (scaleStyle.ShadowOffset != null)
                {
                    scaleProperties.ScaleStyle.OffSet = GetExpressionKey(scaleStyle.ShadowOffset.size);
                }
            }
            // ScaleLabel is created even when the scale has no ScaleLabels. In that case none of
            // its members, including LabelStyle, are assigned here.
            scaleProperties.ScaleLabel = new GaugeLabelExp();
            if (gaugescale.ScaleLabels != null)
            {
                scaleProperties.ScaleLabel.FontAngle = GetExpressionKey(gaugescale.ScaleLabels.FontAngle);
                // FormatString comes from the label style's Format and is null when the labels
                // have no Style. TextDecoration further down follows the same rule.
                scaleProperties.ScaleLabel.FormatString = gaugescale.ScaleLabels.Style != null ? GetExpressionKey(gaugescale.ScaleLabels.Style.Format) : null;
                scaleProperties.ScaleLabel.Hidden = GetExpressionKey(gaugescale.ScaleLabels.Hidden);
                scaleProperties.ScaleLabel.LabelInterval = GetExpressionKey(gaugescale.ScaleLabels.Interval);
                scaleProperties.ScaleLabel.LabelIntervalOffset = GetExpressionKey(gaugescale.ScaleLabels.IntervalOffset);
                scaleProperties.ScaleLabel.ScalePlacement = GetExpressionKey(gaugescale.ScaleLabels.Placement);
                scaleProperties.ScaleLabel.RotateLabels = gaugescale.ScaleLabels.RotateLabels;
                scaleProperties.ScaleLabel.ShowEndLabels = gaugescale.ScaleLabels.ShowEndLabels;
                // TextColor is set only when both the label style and its color exist, so it stays
                // unassigned rather than null otherwise.
                if (gaugescale.ScaleLabels.Style != null && gaugescale.ScaleLabels.Style.Color != null)
                {
                    scaleProperties.ScaleLabel.TextColor = GetExpressionKey(gaugescale.ScaleLabels.Style.Color);
                }
                scaleProperties.ScaleLabel.TextDecoration = gaugescale.ScaleLabels.Style != null ? GetExpressionKey(gaugescale.ScaleLabels.Style.TextDecoration) : null;
                scaleProperties.ScaleLabel.UseFontPercent = gaugescale.ScaleLabels.UseFontPercent;
                scaleProperties.ScaleLabel.AllowUpsideDown = gaugescale.ScaleLabels.AllowUpsideDown;
                scaleProperties.ScaleLabel.ScaleDistance = GetExpressionKey(gaugescale.ScaleLabels.DistanceFromScale);
                // LabelStyle is always created for existing labels. Its font members are filled
                // only when the labels carry a Style.
                scaleProperties.ScaleLabel.LabelStyle = new GaugeStyleExp();
                if (gaugescale.ScaleLabels.Style != null)
                {
                    scaleProperties.ScaleLabel.LabelStyle.FontFamily = GetExpressionKey(gaugescale.ScaleLabels.Style.FontFamily);
                    // FontSizeValue receives the raw FontSize object, while FontSize receives the
                    // looked-up value of its size member, or null when no font size is set. Both
                    // come from the same source field.
                    scaleProperties.ScaleLabel.LabelStyle.FontSizeValue = gaugescale.ScaleLabels.Style.FontSize;
                    scaleProperties.ScaleLabel.LabelStyle.FontSize = gaugescale.ScaleLabels.Style.FontSize != null ? GetExpressionKey(gaugescale.ScaleLabels.Style.FontSize.size) : null;
                    scaleProperties.ScaleLabel.LabelStyle.FontStyle = GetExpressionKey(gaugescale.ScaleLabels.Style.FontStyle);
                    scaleProperties.ScaleLabel.LabelStyle.FontWeight = GetExpressionKey(gaugescale.ScaleLabels.Style.FontWeight);
                }
            }
            return scaleProperties;
        }

        /// <summary>
        /// Builds the back-frame settings of a gauge from its BackFrame. With no BackFrame the
        /// returned FramePropertiesExp is left as constructed. Otherwise the shape, style, width
        /// and glass effect are copied, and FrameImage and BackFrameStyle are always created and
        /// then filled as far as the source provides.
        /// </summary>
        private FramePropertiesExp GetRadialGaugeFrameExp(Gauge radialgauge)
        {
            FramePropertiesExp gaugefraame = new FramePropertiesExp();
            if (radialgauge.BackFrame != null)
            {
                gaugefraame.FrameShape = GetExpressionKey(radialgauge.BackFrame.FrameShape);
                gaugefraame.FrameStyle = GetExpressionKey(radialgauge.BackFrame.FrameStyle);
                gaugefraame.FrameWidth = GetExpressionKey(radialgauge.BackFrame.FrameWidth);
                gaugefraame.FrameGlassEffect = GetExpressionKey(radialgauge.BackFrame.GlassEffect);
                // FrameImage carries more members than the tick-mark images, namely Transparency
                // and ClipImage. ClipImage is copied as a plain flag.
                gaugefraame.FrameImage = new BaseImageExp();
                if (radialgauge.BackFrame.FrameImage != null)
                {
                    gaugefraame.FrameImage.MIMEType = GetExpressionKey(radialgauge.BackFrame.FrameImage.MIMEType);
                    gaugefraame.FrameImage.HueColor = GetExpressionKey(radialgauge.BackFrame.FrameImage.HueColor);
                    gaugefraame.FrameImage.Source = GetExpressionKey(radialgauge.BackFrame.FrameImage.Source);
                    gaugefraame.FrameImage.Transparency = GetExpressionKey(radialgauge.BackFrame.FrameImage.Transparency);
                    gaugefraame.FrameImage.TransparentColor = GetExpressionKey(radialgauge.BackFrame.FrameImage.TransparentColor);
                    gaugefraame.FrameImage.Value = GetExpressionKey(radialgauge.BackFrame.FrameImage.Value);
                    gaugefraame.FrameImage.ClipImage = radialgauge.BackFrame.FrameImage.ClipImage;
                }
                gaugefraame.BackFrameStyle = new GaugeStyleExp();
                // The background values of BackFrameStyle come from FrameBackground.Style. Both
                // FrameBackground and its Style must exist, and the background color is converted
                // to ARGB form.
                if (radialgauge.BackFrame.FrameBackground != null && radialgauge.BackFrame.FrameBackground.Style != null)
                {
                    gaugefraame.BackFrameStyle.BackgroundColor = ReportUtil.GetARGBColorString(GetExpressionKey(radialgauge.BackFrame.FrameBackground.Style.BackgroundColor));
                    gaugefraame.BackFrameStyle.BackgroundGradientEndcolor = GetExpressionKey(radialgauge.BackFrame.FrameBackground.Style.BackgroundGradientEndColor);
                    gaugefraame.BackFrameStyle.BackgroundGradientType = GetExpressionKey(radialgauge.BackFrame.FrameBackground.Style.BackgroundGradientType);
                    gaugefraame.BackFrameStyle.BackgroundHatchType = GetExpressionKey(radialgauge.BackFrame.FrameBackground.Style.BackgroundHatchType);
                    // The shadow offset is read from BackFrame.Style rather than
                    // FrameBackground.Style. It is written only when the frame background checks
                    // above passed and BackFrame.Style also has a ShadowOffset.
                    if (radialgauge.BackFrame.Style != null && radialgauge.BackFrame.Style.ShadowOffset != null)
                    {
                        gaugefraame.BackFrameStyle.OffSet = GetExpressionKey(radialgauge.BackFrame.Style.ShadowOffset.size);
                    }
                }
            }
            return gaugefraame;
        }

        /// <summary>
        /// Builds the top-level properties of a radial gauge: name, visibility, clipping, tooltip,
        /// aspect ratio, pivot, size and position. It then builds the gauge style from the back
        /// frame's own Style and the top image. GaugeStyle and GaugeTopImage are always created and
        /// are left empty when their source parts are missing.
        /// </summary>
        private GaugePropertiesExp GetRadialGaugePropertiesExp(RadialGauge radialgauge)
        {
            GaugePropertiesExp radialGauge = new GaugePropertiesExp();
            // Name is copied directly, while every other value here except ClipContent goes
            // through GetExpressionKey.
            radialGauge.Name = radialgauge.Name;
            radialGauge.Hidden = GetExpressionKey(radialgauge.Hidden);
            radialGauge.ClipContent = radialgauge.ClipContent;
            radialGauge.GaugeTooltip = GetExpressionKey(radialgauge.ToolTip);
            radialGauge.AspectRatio = GetExpressionKey(radialgauge.AspectRatio);
            // The pivot coordinates PivotX and PivotY are stored as Xposition and Yposition.
            radialGauge.Xposition = GetExpressionKey(radialgauge.PivotX);
            radialGauge.Yposition = GetExpressionKey(radialgauge.PivotY);
            radialGauge.GaugeHeight = GetExpressionKey(radialgauge.Height);
            radialGauge.GaugeWidth = GetExpressionKey(radialgauge.Width);
            radialGauge.Left = GetExpressionKey(radialgauge.Left);
            radialGauge.Top = GetExpressionKey(radialgauge.Top);
            radialGauge.GaugeTooltip = GetExpressionKey(radialgauge.ToolTip);
            radialGauge.GaugeStyle = new GaugeStyleExp();
            // GaugeStyle is filled from BackFrame.Style, the same style GetRadialGaugeFrameExp
            // uses only for its shadow offset. Both the frame and its style must exist, and the
            // background color is converted to ARGB form.
            if (radialgauge.BackFrame != null && radialgauge.BackFrame.Style != null)
            {
                radialGauge.GaugeStyle.BackgroundColor = ReportUtil.GetARGBColorString(GetExpressionKey(radialgauge.BackFrame.Style.BackgroundColor));
                radialGauge.GaugeStyle.BackgroundGradientEndcolor = GetExpressionKey(radialgauge.BackFrame.Style.BackgroundGradientEndColor);
                radialGauge.GaugeStyle.BackgroundGradientType = GetExpressionKey(radialgauge.BackFrame.Style.BackgroundGradientType);
                radialGauge.GaugeStyle.BackgroundHatchType = GetExpressionKey(radialgauge.BackFrame.Style.BackgroundHatchType);
                if (radialgauge.BackFrame.Style.ShadowOffset != null)
                {
                    radialGauge.GaugeStyle.OffSet = GetExpressionKey(radialgauge.BackFrame.Style.ShadowOffset.size);
                }
                // Within the border, color and width each have their own null check, and width is
                // read through its size member. Border style only needs the Border to exist.
                if (radialgauge.BackFrame.Style.Border != null)
                {
                    if (radialgauge.BackFrame.Style.Border.Color != null)
                    {
                        radialGauge.GaugeStyle.BorderColor = GetExpressionKey(radialgauge.BackFrame.Style.Border.Color);
                    }
                    radialGauge.GaugeStyle.BorderStyle = GetExpressionKey(radialgauge.BackFrame.Style.Border.Style);
                    if (radialgauge.BackFrame.Style.Border.Width != null)
                    {
                        radialGauge.GaugeStyle.BorderWidth = GetExpressionKey(radialgauge.BackFrame.Style.Border.Width.size);
                    }
                }
            }
            // The top image keeps hue color, MIME type, source, transparent color and value, and
            // only when the gauge defines a TopImage.
            radialGauge.GaugeTopImage = new BaseImageExp();
            if (radialgauge.TopImage != null)
            {
                radialGauge.GaugeTopImage.HueColor = GetExpressionKey(radialgauge.TopImage.HueColor);
                radialGauge.GaugeTopImage.MIMEType = GetExpressionKey(radialgauge.TopImage.MIMEType);
                radialGauge.GaugeTopImage.Source = GetExpressionKey(radialgauge.TopImage.Source);
                radialGauge.GaugeTopImage.TransparentColor = GetExpressionKey(radialgauge.TopImage.TransparentColor);
                radialGauge.GaugeTopImage.Value = GetExpressionKey(radialgauge.TopImage.Value);
            }
            return radialGauge;
        }

        #endregion
        #region Linear

        /// <summary>
        /// Builds the settings of one scale range. The placement and width values and the in-range
        /// colors for bar, label and tick marks are always copied. RangeStyle, StartValue and
        /// EndValue are always created and filled only from the source parts that exist. Unlike the
        /// pin and tick-mark helpers, there is no check on the range itself before its members are
        /// read.
        /// </summary>
        private ScaleRangeExp GetRangeExp(ScaleRange scalerange)
        {
            ScaleRangeExp gaugeScaleRange = new ScaleRangeExp();
            // The range Style is read once into a local and checked before any style member is
            // used.
            Style rangeStyle = scalerange.Style;
            gaugeScaleRange.Hidden = scalerange.Hidden;
            gaugeScaleRange.InRangeBarColor = GetExpressionKey(scalerange.InRangeBarPointerColor);
            gaugeScaleRange.InRangeLabelColor = GetExpressionKey(scalerange.InRangeLabelColor);
            gaugeScaleRange.InRangeTickmarkColor = GetExpressionKey(scalerange.InRangeTickMarksColor);
            gaugeScaleRange.ToolTip = GetExpressionKey(scalerange.ToolTip);
            gaugeScaleRange.EndWidth = GetExpressionKey(scalerange.EndWidth);
            gaugeScaleRange.RangePlacement = GetExpressionKey(scalerange.Placement);
            gaugeScaleRange.ScaleDistance = GetExpressionKey(scalerange.DistanceFromScale);
            gaugeScaleRange.StartWidth = GetExpressionKey(scalerange.StartWidth);
            gaugeScaleRange.RangeStyle = new GaugeStyleExp();
            // Once the range has a Style, its background color is converted to ARGB form and the
            // gradient and hatch values are copied. OffSet depends on ShadowOffset, and the border
            // values depend on Border, with width also needing Border.Width.
            if (rangeStyle != null)
            {
                if (rangeStyle.ShadowOffset != null)
                {
                    gaugeScaleRange.RangeStyle.OffSet = GetExpressionKey(rangeStyle.ShadowOffset.size);
                }
                gaugeScaleRange.RangeStyle.BackgroundColor = ReportUtil.GetARGBColorString(GetExpressionKey(rangeStyle.BackgroundColor));
                gaugeScaleRange.RangeStyle.BackgroundGradientEndcolor = GetExpressionKey(rangeStyle.BackgroundGradientEndColor);
                gaugeScaleRange.RangeStyle.BackgroundGradientType = GetExpressionKey(rangeStyle.BackgroundGradientType);
                gaugeScaleRange.RangeStyle.BackgroundHatchType = GetExpressionKey(rangeStyle.BackgroundHatchType);
                if (rangeStyle.Border != null)
                {
                    gaugeScaleRange.RangeStyle.BorderColor = GetExpressionKey(rangeStyle.Border.Color);
                    gaugeScaleRange.RangeStyle.BorderStyle = GetExpressionKey(rangeStyle.Border.Style);
                    if (rangeStyle.Border.Width != null)
                    {
                        gaugeScaleRange.RangeStyle.BorderWidth = GetExpressionKey(rangeStyle.Border.Width.size);
                    }
                }
            }
            // StartValue is always created. When the source start value exists, all eight
            // input-value members are passed through GetExpressionKey: add constant, data element
            // name and output, formula, min and max percent, multiplier and value.
            gaugeScaleRange.StartValue = new GaugeInputValueExp();
            if (scalerange.StartValue != null)
            {
                gaugeScaleRange.StartValue.AddConstant = GetExpressionKey(scalerange.StartValue.AddConstant);
                gaugeScaleRange.StartValue.DataElementName = GetExpressionKey(scalerange.StartValue.DataElementName);
                gaugeScaleRange.StartValue.DataElementOutput = GetExpressionKey(scalerange.StartValue.DataElementOutput);
                gaugeScaleRange.StartValue.Formula = GetExpressionKey(scalerange.StartValue.Formula);
                gaugeScaleRange.StartValue.MaxPercent = GetExpressionKey(scalerange.StartValue.MaxPercent);
                gaugeScaleRange.StartValue.MinPercent = GetExpressionKey(scalerange.StartValue.MinPercent);
                gaugeScaleRange.StartValue.Multiplier = GetExpressionKey(scalerange.StartValue.Multiplier);
                gaugeScaleRange.StartValue.Value = GetExpressionKey(scalerange.StartValue.Value);
            }
            // EndValue follows the same rule as StartValue, so a range always returns two
            // input-value objects that are empty when the source lacks them.
            gaugeScaleRange.EndValue = new GaugeInputValueExp();
            if (scalerange.EndValue != null)
            {
                gaugeScaleRange.EndValue.AddConstant = GetExpressionKey(scalerange.EndValue.AddConstant);
                gaugeScaleRange.EndValue.DataElementName = GetExpressionKey(scalerange.EndValue.DataElementName);
                gaugeScaleRange.EndValue.DataElementOutput = GetExpressionKey(scalerange.EndValue.DataElementOutput);
                gaugeScaleRange.EndValue.Formula = GetExpressionKey(scalerange.EndValue.Formula);
                gaugeScaleRange.EndValue.MaxPercent = GetExpressionKey(scalerange.EndValue.MaxPercent);
                gaugeScaleRange.EndValue.MinPercent = GetExpressionKey(scalerange.EndValue.MinPercent);
                gaugeScaleRange.EndValue.Multiplier = GetExpressionKey(scalerange.EndValue.Multiplier);
                gaugeScaleRange.EndValue.Value = GetExpressionKey(scalerange.EndValue.Value);
            }
            return gaugeScaleRange;
        }

        /// <summary>
        /// Builds the thermometer-specific settings of a linear pointer. Every member, including
        /// PointerType, is written only inside the Thermometer check, so a pointer without a
        /// Thermometer returns an untouched LinearPointerExp and no pointer type is set here.
        /// </summary>
        private LinearPointerExp GetLinearGaugeLinearPointerExp(LinearPointer gaugepointer)
        {
            LinearPointerExp gaugeLinearPointer = new LinearPointerExp();
            if (gaugepointer.Thermometer != null)
            {
                gaugeLinearPointer.BulbOffset = GetExpressionKey(gaugepointer.Thermometer.BulbOffset);
                gaugeLinearPointer.BulbSize = GetExpressionKey(gaugepointer.Thermometer.BulbSize);
                gaugeLinearPointer.ThermometerStyle = GetExpressionKey(gaugepointer.Thermometer.ThermometerStyle);
                gaugeLinearPointer.PointerType = GetExpressionKey(gaugepointer.Type);
                // ThermometerProperty is created whenever the thermometer exists. It receives the
                // ARGB-converted background color and the gradient and hatch values only if the
                // thermometer has a Style.
                gaugeLinearPointer.ThermometerProperty = new GaugeStyleExp();
                if (gaugepointer.Thermometer.Style != null)
                {
                    gaugeLinearPointer.ThermometerProperty.BackgroundColor = ReportUtil.GetARGBColorString(GetExpressionKey(gaugepointer.Thermometer.Style.BackgroundColor));
                    gaugeLinearPointer.ThermometerProperty.BackgroundGradientEndcolor = GetExpressionKey(gaugepointer.Thermometer.Style.BackgroundGradientEndColor);
                    gaugeLinearPointer.ThermometerProperty.BackgroundGradientType = GetExpressionKey(gaugepointer.Thermometer.Style.BackgroundGradientType);
                    gaugeLinearPointer.ThermometerProperty.BackgroundHatchType = GetExpressionKey(gaugepointer.Thermometer.Style.BackgroundHatchType);
                }
            }
            return gaugeLinearPointer;
        }

        /// <summary>
        /// Builds the image settings of a pointer. The image offsets become PivotX and PivotY
        /// through the size members of OffsetX and OffsetY. The image fields, including
        /// Transparency, are copied into a newly created PointerImage. Without a source
        /// PointerImage the result is left as constructed.
        /// </summary>
        private PointerImageExp GetPointerImageExp(GaugePointer gaugepointer)
        {
            PointerImageExp pointerImage = new PointerImageExp();
            if (gaugepointer.PointerImage != null)
            {
                pointerImage.PivotX = GetExpressionKey(gaugepointer.PointerImage.OffsetX.size);
                pointerImage.PivotY = GetExpressionKey(gaugepointer.PointerImage.OffsetY.size);
                pointerImage.PointerImage = new BaseImageExp();
                if (gaugepointer.PointerImage != null)
                {
                    pointerImage.PointerImage.HueColor = GetExpressionKey(gaugepointer.PointerImage.HueColor);
                    pointerImage.PointerImage.MIMEType = GetExpressionKey(gaugepointer.PointerImage.MIMEType);
                    pointerImage.PointerImage.Source = GetExpressionKey(gaugepointer.PointerImage.Source);
                    pointerImage.PointerImage.Transparency = GetExpressionKey(gaugepointer.PointerImage.Transparency);
                    pointerImage.PointerImage.TransparentColor = GetExpressionKey(gaugepointer.PointerImage.TransparentColor);
                    pointerImage.PointerImage.Value = GetExpressionKey(gaugepointer.PointerImage.Value);
                }
            }
            return pointerImage;
        }

        /// <summary>
        /// Builds the general settings shared by pointers: visibility, snapping, tooltip, distance
        /// from scale, placement, width, bar start and marker values. It then builds PointerStyle
        /// and the input Value, both of which are always created and filled only from the source
        /// parts that exist.
        /// </summary>
        private PointerExp GetPointerExp(GaugePointer gaugepointer)
        {
            PointerExp linearGaugePointer = new PointerExp();
            linearGaugePointer.Hidden = gaugepointer.Hidden;
            linearGaugePointer.SnappingInterval = GetExpressionKey(gaugepointer.SnappingInterval);
            linearGaugePointer.SnappingEnabled = gaugepointer.SnappingEnabled;
            linearGaugePointer.PointerTooltip = GetExpressionKey(gaugepointer.ToolTip);
            linearGaugePointer.ScaleDistance = GetExpressionKey(gaugepointer.DistanceFromScale);
            linearGaugePointer.Placement = GetExpressionKey(gaugepointer.Placement);
            linearGaugePointer.PointerWidth = GetExpressionKey(gaugepointer.Width);
            linearGaugePointer.BarStart = GetExpressionKey(gaugepointer.BarStart);
            linearGaugePointer.MarkerLength = GetExpressionKey(gaugepointer.MarkerLength);
            linearGaugePointer.MarkerStyle = GetExpressionKey(gaugepointer.MarkerStyle);
            linearGaugePointer.PointerStyle = new GaugeStyleExp();
            // All style members need the pointer to have a Style. The background color is
            // converted to ARGB form, and the gradient and hatch values are copied as soon as the
            // style exists.
            if (gaugepointer.Style != null)
            {
                Style pointerStyle = gaugepointer.Style;
                linearGaugePointer.PointerStyle.BackgroundColor = ReportUtil.GetARGBColorString(GetExpressionKey(pointerStyle.BackgroundColor));
                linearGaugePointer.PointerStyle.BackgroundGradientEndcolor = GetExpressionKey(pointerStyle.BackgroundGradientEndColor);
                linearGaugePointer.PointerStyle.BackgroundGradientType = GetExpressionKey(pointerStyle.BackgroundGradientType);
                linearGaugePointer.PointerStyle.BackgroundHatchType = GetExpressionKey(pointerStyle.BackgroundHatchType);
                // Border color and style need only a Border. Border width needs both Border and
                // Border.Width and is read through its size member.
                if (pointerStyle.Border != null)
                {
                    linearGaugePointer.PointerStyle.BorderColor = GetExpressionKey(pointerStyle.Border.Color);
                    linearGaugePointer.PointerStyle.BorderStyle = GetExpressionKey(pointerStyle.Border.Style);
                }
                // The shadow offset becomes OffSet through its size member and is set only when
                // the style defines one.
                if (gaugepointer.Style.ShadowOffset != null)
                {
                    linearGaugePointer.PointerStyle.OffSet = GetExpressionKey(gaugepointer.Style.ShadowOffset.size);
                }
                if (pointerStyle.Border != null && pointerStyle.Border.Width != null)
                {
                    linearGaugePointer.PointerStyle.BorderWidth = GetExpressionKey(pointerStyle.Border.Width.size);
                }
            }
            // Value is always created. When the pointer has a GaugeInputValue, the seven other
            // input members are passed through GetExpressionKey unconditionally, while Value.Value
            // is written only when the source value is not null and is otherwise left unassigned.
            linearGaugePointer.Value = new GaugeInputValueExp();
            if (gaugepointer.GaugeInputValue != null)
            {
                linearGaugePointer.Value.AddConstant = GetExpressionKey(gaugepointer.GaugeInputValue.AddConstant);
                linearGaugePointer.Value.DataElementName = GetExpressionKey(gaugepointer.GaugeInputValue.DataElementName);
                linearGaugePointer.Value.DataElementOutput = GetExpressionKey(gaugepointer.GaugeInputValue.DataElementOutput);
                linearGaugePointer.Value.Formula = GetExpressionKey(gaugepointer.GaugeInputValue.Formula);
                linearGaugePointer.Value.MaxPercent = GetExpressionKey(gaugepointer.GaugeInputValue.MaxPercent);
                linearGaugePointer.Value.MinPercent = GetExpressionKey(gaugepointer.GaugeInputValue.MinPercent);
                linearGaugePointer.Value.Multiplier = GetExpressionKey(gaugepointer.GaugeInputValue.Multiplier);
                if (gaugepointer.GaugeInputValue.Value != null)
                {
                    linearGaugePointer.Value.Value = GetExpressionKey(gaugepointer.GaugeInputValue.Value);
                }
            }
            return linearGaugePointer;
        }


        #endregion
    }
}
