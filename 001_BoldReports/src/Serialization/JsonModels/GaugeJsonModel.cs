/*
 * Converts an evaluated gauge panel into a tree of plain property objects for the client. GetModel
 * fills the common item fields and bounds and returns early on missing properties or an error.
 * Otherwise it builds a GaugePanelModel whose radial and linear gauge lists both come from
 * GetGauges. The isRadial flag passed there flows down into GetScale and decides which pointer
 * list each scale gets. GetScale, GetFrame, GetLabel and GetTickMarkColor are stateless helpers
 * that copy fields, turn enums into strings and fill defaults for missing values, and Dispose
 * disposes the panel.
 */
namespace BoldReports.Serialization.JsonModels
{
    using System.Collections.Generic;
    using System.Globalization;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.ItemModel;

    /// <summary>
    /// Serializes a gauge panel of a rendered page as a <see cref="GaugePanelModel"/>: its radial and linear gauges with
    /// their scales, ranges and pointers, and its labels, which the client draws.
    /// </summary>
    internal class GaugeJsonModel : ReportItemBaseModel
    {
        public GaugePanelModel GaugePanel { get; set; }

        /// <summary>
        /// Expects a GaugeModel, because its bookmark and panel properties are read from the cast
        /// result without a null check. The bounds helper receives isPrintMode.
        /// </summary>
        internal ReportItemBaseModel GetModel(IReportItemModeler model, bool isPrintMode)
        {
            GaugeModel gaugeModel = model as GaugeModel;
            GaugeJsonModel instance = new GaugeJsonModel();
            instance.Name = model.Name;
            instance.ItemName = model.ItemName;
            instance.ItemType = "GaugeModel";
            instance.Hidden = model.Hidden;
            instance.IsTablixChild = model.IsTablixChild;
            instance.IsTablixInnerChild = model.IsTablixInnerChild;
            // EmbedImageData comes from this serializer instance, not from the item.
            instance.EmbedImageData = this.EmbedImageData;
            instance.ErrorInformation = model.ErrorInformation;
            instance.Bookmark = gaugeModel.Bookmark;
            LineJsonModel.SetBounds(instance, model, isPrintMode);
            GaugePanelExpVal properties = gaugeModel.GaugePanelProperties;
            // On this path GaugePanel stays null, while name, bounds and error information are
            // still sent.
            if (properties == null || model.HasError(model.ErrorInformation))
            {
                return instance;
            }
            GaugePanelModel panel = new GaugePanelModel();
            panel.BackgroundColor = properties.BackgroundColor;
            panel.ToolTip = properties.ToolTip;
            panel.PageName = properties.PageName;
            // The bookmark is set both on the item and on the panel.
            panel.Bookmark = gaugeModel.Bookmark;
            if (properties.Border != null)
            {
                panel.Border = TablixJsonModel.GetBorderModel(properties.Border);
            }
            // Each list is built separately, and a null source list gives a null list. The true or
            // false argument selects radial or linear pointers for every scale under these gauges.
            panel.RadialGauges = GetGauges(properties.RadialGauges, true);
            panel.LinearGauges = GetGauges(properties.LinearGauges, false);
            // GaugeLabel stays null when there are no labels, while an empty source gives an empty
            // list.
            if (properties.GaugeLabels != null)
            {
                panel.GaugeLabel = new List<GaugeLabelProperties>();
                // Each label is converted by GetLabel in source order.
                foreach (GaugeLabelExpVal label in properties.GaugeLabels)
                {
                    panel.GaugeLabel.Add(GetLabel(label));
                }
            }
            instance.GaugePanel = panel;
            return instance;
        }

        /// <summary>
        /// Maps each gauge to a GaugeProperties, keeping the source order. Returns null, not an
        /// empty list, for a null input.
        /// </summary>
        private static List<GaugeProperties> GetGauges(List<GaugePropertiesExpVal> gauges, bool isRadial)
        {
            if (gauges == null)
            {
                return null;
            }
            List<GaugeProperties> result = new List<GaugeProperties>();
            foreach (GaugePropertiesExpVal gauge in gauges)
            {
                // BackgroundColor is null when the gauge has no style. ScaleProperties starts
                // empty, so a gauge without scales is sent with an empty list rather than null.
                GaugeProperties properties = new GaugeProperties()
                {
                    Name = gauge.Name,
                    ToolTip = gauge.GaugeTooltip,
                    Hidden = gauge.Hidden,
                    Width = gauge.GaugeWidth,
                    Height = gauge.GaugeHeight,
                    Top = gauge.Top,
                    Left = gauge.Left,
                    Orientation = gauge.Orientation.ToString(),
                    BackgroundColor = gauge.GaugeStyle != null ? gauge.GaugeStyle.BackgroundColor : null,
                    ActionInfo = gauge.ActionInfo,
                    GaugeFrame = GetFrame(gauge.GaugeFrame),
                    ScaleProperties = new List<GaugeScaleProperties>()
                };
                // isRadial is passed unchanged, so every scale of one gauge uses the same pointer
                // kind.
                if (gauge.GaugeScales != null)
                {
                    foreach (GaugeScalePropertiesExpVal scale in gauge.GaugeScales)
                    {
                        properties.ScaleProperties.Add(GetScale(scale, isRadial));
                    }
                }
                result.Add(properties);
            }
            return result;
        }

        /// <summary>
        /// Builds one scale with its style, tick marks, label, ranges and pointers, adding each
        /// section only when its source is present.
        /// </summary>
        private static GaugeScaleProperties GetScale(GaugeScalePropertiesExpVal scale, bool isRadial)
        {
            // A missing minimum or maximum falls back to 0 and 100, so a scale with neither set
            // runs from 0 to 100. Interval and position are formatted with the invariant culture,
            // so the strings do not depend on the server's culture settings.
            GaugeScaleProperties properties = new GaugeScaleProperties()
            {
                Minimum = scale.MinimumValue != null ? scale.MinimumValue.Value : 0,
                Maximum = scale.MaximumValue != null ? scale.MaximumValue.Value : 100,
                ScaleInterval = scale.ScaleInterval.ToString(CultureInfo.InvariantCulture),
                StartAngle = scale.StartAngle,
                SweepAngle = scale.SweepAngle,
                ScaleWidth = scale.ScaleWidth,
                ScaleRadius = scale.Radius,
                Position = scale.Position.ToString(CultureInfo.InvariantCulture),
                Reversed = scale.ReverseDirection,
                Range = new List<RangeProperties>()
            };
            // Without a scale style the colors and border width keep their defaults.
            if (scale.ScaleStyle != null)
            {
                properties.BackgroundColor = scale.ScaleStyle.BackgroundColor;
                properties.BorderColor = scale.ScaleStyle.BorderColor;
                properties.BorderWidth = scale.ScaleStyle.BorderWidth;
            }
            // TickMark is created only if at least one of the two tick sets exists. When only one
            // set exists, the other set's fields keep their defaults.
            if (scale.MajorTickMarks != null || scale.MinorTickMarks != null)
            {
                properties.TickMark = new TickMarkProperties();
                if (scale.MajorTickMarks != null)
                {
                    properties.TickMark.MajorTickColor = GetTickMarkColor(scale.MajorTickMarks);
                    properties.TickMark.MajorTickLength = scale.MajorTickMarks.Length;
                    properties.TickMark.MajorTickWidth = scale.MajorTickMarks.Width;
                    properties.TickMark.MajorTickHide = scale.MajorTickMarks.HideTickMark;
                    // Tick intervals use the invariant culture, like the scale interval.
                    properties.TickMark.MajorTickInterval = scale.MajorTickMarks.Interval.ToString(CultureInfo.InvariantCulture);
                    properties.TickMark.MajorTickPlacement = scale.MajorTickMarks.TickMarkPlacement;
                    properties.TickMark.MajorTickDistanceFromScale = scale.MajorTickMarks.DistanceFromScale;
                }
                if (scale.MinorTickMarks != null)
                {
                    // The minor set mirrors the major set field for field, including the same
                    // color rule.
                    properties.TickMark.MinorTickColor = GetTickMarkColor(scale.MinorTickMarks);
                    properties.TickMark.MinorTickLength = scale.MinorTickMarks.Length;
                    properties.TickMark.MinorTickWidth = scale.MinorTickMarks.Width;
                    properties.TickMark.MinorTickHide = scale.MinorTickMarks.HideTickMark;
                    properties.TickMark.MinorTickInterval = scale.MinorTickMarks.Interval.ToString(CultureInfo.InvariantCulture);
                    properties.TickMark.MinorTickPlacement = scale.MinorTickMarks.TickMarkPlacement;
                    properties.TickMark.MinorTickDistanceFromScale = scale.MinorTickMarks.DistanceFromScale;
                }
            }
            // Label remains null when the scale has no label, and its font fields are set only if
            // the label has a style.
            if (scale.ScaleLabel != null)
            {
                properties.Label = new LabelProperties()
                {
                    Color = scale.ScaleLabel.TextColor,
                    Hidden = scale.ScaleLabel.Hidden,
                    ShowEndLabels = scale.ScaleLabel.ShowEndLabels,
                    RotateLabels = scale.ScaleLabel.RotateLabels,
                    LabelPlacement = scale.ScaleLabel.ScalePlacment,
                    DistanceFromScale = scale.ScaleLabel.ScaleDistance
                };
                if (scale.ScaleLabel.LabelStyle != null)
                {
                    properties.Label.FontFamily = scale.ScaleLabel.LabelStyle.FontFamily;
                    properties.Label.FontSize = scale.ScaleLabel.LabelStyle.FontSize;
                    properties.Label.FontStyle = scale.ScaleLabel.LabelStyle.FontStyle.ToString();
                    properties.Label.FontWeight = scale.ScaleLabel.LabelStyle.FontWeight.ToString();
                }
            }
            // Range always exists on the result and gets one entry per source range, in order.
            if (scale.ScaleRange != null)
            {
                foreach (ScaleRangeExpVal range in scale.ScaleRange)
                {
                    // Unlike the scale bounds, a missing start or end value falls back to 0 for
                    // both, so a range with neither set spans 0 to 0.
                    RangeProperties rangeProperties = new RangeProperties()
                    {
                        StartValue = range.StartValue != null ? range.StartValue.Value : 0,
                        EndValue = range.EndValue != null ? range.EndValue.Value : 0,
                        StartWidth = range.StartWidth,
                        EndWidth = range.EndWidth,
                        DistanceFromScale = range.ScaleDistance,
                        RangePlacement = range.RangePlacement,
                        Hidden = range.Hidden,
                        ToolTip = range.ToolTip,
                        ActionInfo = range.ActionInfo
                    };
                    if (range.RangeStyle != null)
                    {
                        rangeProperties.BackgroundColor = range.RangeStyle.BackgroundColor;
                        rangeProperties.BackgroundGradientEndcolor = range.RangeStyle.BackgroundGradientEndcolor;
                        // Gradient and hatch types are sent as strings.
                        rangeProperties.BackgroundGradientType = range.RangeStyle.BackgroundGradientType.ToString();
                        rangeProperties.BackgroundHatchType = range.RangeStyle.BackgroundHatchType.ToString();
                        rangeProperties.BorderColor = range.RangeStyle.BorderColor;
                        rangeProperties.BorderWidth = range.RangeStyle.BorderWidth;
                    }
                    properties.Range.Add(rangeProperties);
                }
            }
            // Only the pointer list that matches isRadial is created, and the other stays null.
            // With no pointers at all, both lists stay null.
            if (scale.ScalePointer != null)
            {
                if (isRadial)
                {
                    properties.RadialPointer = new List<RadialPointerProperties>();
                }
                else
                {
                    properties.LinearPointer = new List<LinearPointerProperties>();
                }
                foreach (PointerExpVal pointer in scale.ScalePointer)
                {
                    // These values are shared by both pointer kinds. A missing value counts as 0,
                    // and without a pointer style the colors are null and the border width is 0.
                    double value = pointer.Value != null ? pointer.Value.Value : 0;
                    string backgroundColor = pointer.PointerStyle != null ? pointer.PointerStyle.BackgroundColor : null;
                    string borderColor = pointer.PointerStyle != null ? pointer.PointerStyle.BorderColor : null;
                    double borderWidth = pointer.PointerStyle != null ? pointer.PointerStyle.BorderWidth : 0;
                    // The flag is checked again for each pointer to pick the list created above.
                    if (isRadial)
                    {
                        // Pointer type and needle style are null when the pointer has no radial
                        // settings.
                        properties.RadialPointer.Add(new RadialPointerProperties()
                        {
                            Value = value,
                            Type = pointer.RadialPointer != null ? pointer.RadialPointer.PointerType.ToString() : null,
                            NeedleStyle = pointer.RadialPointer != null ? pointer.RadialPointer.NeedleStyle.ToString() : null,
                            MarkerStyle = pointer.MarkerStyle,
                            MarkerLength = pointer.MarkerLength,
                            Width = pointer.PointerWidth,
                            DistanceFromScale = pointer.ScaleDistance,
                            Placement = pointer.Placement,
                            BackgroundColor = backgroundColor,
                            BorderColor = borderColor,
                            BorderWidth = borderWidth
                        });
                    }
                    else
                    {
                        // Linear pointers carry no needle style, and their type is null without
                        // linear settings.
                        properties.LinearPointer.Add(new LinearPointerProperties()
                        {
                            Value = value,
                            Type = pointer.LinearPointer != null ? pointer.LinearPointer.PointerType.ToString() : null,
                            MarkerStyle = pointer.MarkerStyle,
                            MarkerLength = pointer.MarkerLength,
                            Width = pointer.PointerWidth,
                            DistanceFromScale = pointer.ScaleDistance,
                            Placement = pointer.Placement,
                            BackgroundColor = backgroundColor,
                            BorderColor = borderColor,
                            BorderWidth = borderWidth
                        });
                    }
                }
            }
            return properties;
        }

        /// <summary>
        /// Prefers a non-empty background color from the tick style and otherwise uses the fill
        /// color. For example, a style color "Red" wins, while an empty style color or a missing
        /// style gives FillColor.
        /// </summary>
        private static string GetTickMarkColor(TickMarksExpVal tickMarks)
        {
            return tickMarks.TickMarkStyle != null && !string.IsNullOrEmpty(tickMarks.TickMarkStyle.BackgroundColor) ? tickMarks.TickMarkStyle.BackgroundColor : tickMarks.FillColor;
        }

        /// <summary>
        /// Returns null for a missing frame, and FrameImage is null when no image is given. The
        /// frame color comes from the frame style's background color. The gradient, hatch and
        /// border fields are set only when that style exists.
        /// </summary>
        private static FrameProperties GetFrame(FramePropertiesExpVal frame)
        {
            if (frame == null)
            {
                return null;
            }
            FrameProperties properties = new FrameProperties()
            {
                FrameWidth = frame.FrameWidth,
                FrameShape = frame.FrameShape.ToString(),
                FrameStyle = frame.FrameStyle.ToString(),
                FrameImage = frame.FrameImage != null ? frame.FrameImage.Value : null
            };
            if (frame.FrameProperty != null)
            {
                properties.FrameColor = frame.FrameProperty.BackgroundColor;
                properties.BackgroundGradientEndcolor = frame.FrameProperty.BackgroundGradientEndcolor;
                properties.BackgroundGradientType = frame.FrameProperty.BackgroundGradientType.ToString();
                properties.BackgroundHatchType = frame.FrameProperty.BackgroundHatchType.ToString();
                properties.BorderColor = frame.FrameProperty.BorderColor;
                properties.BorderWidth = frame.FrameProperty.BorderWidth;
            }
            return properties;
        }

        /// <summary>
        /// Copies a label's placement, text and display settings, turning enums into strings via
        /// ToString. Font and BackgroundColor stay null when the label has no style.
        /// </summary>
        private static GaugeLabelProperties GetLabel(GaugeLabelExpVal label)
        {
            GaugeLabelProperties properties = new GaugeLabelProperties()
            {
                Name = label.Name,
                Text = label.Text,
                Top = label.Top,
                Left = label.Left,
                Width = label.Width,
                Height = label.Height,
                ZIndex = label.ZIndex,
                ToolTip = label.ToolTip,
                Hidden = label.Hidden,
                ActionInfo = label.ActionInfo,
                TextAlign = label.TextAlign.ToString(),
                TextColor = label.TextColor,
                TextDecoration = label.TextDecoration.ToString(),
                VerticalAlignment = label.VerticalAlign.ToString(),
                UseFontPercent = label.UseFontPercent,
                ParentItem = label.ParentItem
            };
            if (label.LabelStyle != null)
            {
                properties.BackgroundColor = label.LabelStyle.BackgroundColor;
                properties.Font = new FontStyleModel()
                {
                    FontFamily = label.LabelStyle.FontFamily,
                    FontSize = label.LabelStyle.FontSize,
                    FontStyle = label.LabelStyle.FontStyle.ToString(),
                    FontWeight = label.LabelStyle.FontWeight.ToString()
                };
            }
            return properties;
        }

        /// <summary>
        /// Disposes and drops the panel, then runs the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            if (this.GaugePanel != null)
            {
                this.GaugePanel.Dispose();
                this.GaugePanel = null;
            }
            base.Dispose();
        }
    }
}
