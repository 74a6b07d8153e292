/*
 * Renders evaluated charts, gauges and maps to PNG streams with System.Drawing. Each entry point
 * picks the item's background color and passes a drawing callback to Draw. Draw creates a bitmap
 * of the item's rounded size, clears it, gives the callback a plot rectangle inset 5% on every
 * side, and returns the encoded PNG rewound to its start. Helpers turn point values into doubles,
 * color strings into Colors with a fallback, and gauge values into clamped ratios. The only state
 * shared between calls is the read-only default palette.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using BoldReports.ItemModels;
using BoldReports.RDL.DOM;
using Color = System.Drawing.Color;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Draws an evaluated chart, gauge or map as a PNG image, for the writers that have no image of it from the viewer.
    /// </summary>
    internal static class VisualizationImage
    {
        /// <summary>
        /// Series colors used when the chart defines no palette colors. A series index past the end
        /// wraps around modulo the count.
        /// </summary>
        private static readonly string[] Palette = { "#4472C4", "#ED7D31", "#A5A5A5", "#FFC000", "#5B9BD5", "#70AD47", "#264478", "#9E480E" };

        /// <summary>
        /// Draws the series of the first chart area: columns or bars side by side per category, lines for line and area
        /// series.
        /// </summary>
        internal static Stream DrawChart(ChartModel chart)
        {
            // Only the first chart area is drawn. Missing properties or areas leave the series
            // list empty, so the image shows just the background.
            ChartAreasExpVal area = chart.ChartProperties != null && chart.ChartProperties.ChartAreas != null ? chart.ChartProperties.ChartAreas.FirstOrDefault() : null;
            // Hidden series and series without point values are dropped before colors are
            // assigned, so they use up no palette entries.
            List<ChartSeriesExpVal> series = area != null && area.ChartSeries != null ? area.ChartSeries.Where(item => !item.Hidden && item.PointValues != null).ToList() : new List<ChartSeriesExpVal>();
            List<string> colors = chart.ChartProperties != null && chart.ChartProperties.PaletteColors != null && chart.ChartProperties.PaletteColors.Count > 0
                ? chart.ChartProperties.PaletteColors : Palette.ToList();
            return Draw(chart.Width, chart.Height, chart.ChartProperties != null ? GetFill(chart.ChartProperties.ChartStyle) : null, (graphics, bounds) =>
            {
                // The longest series sets the category count, and each category gets one
                // equal-width slot across the plot.
                int count = series.Count > 0 ? series.Max(item => item.PointValues.Count) : 0;
                // Values that are null, empty or unparsable come back as NaN and are skipped. If
                // every value is NaN, nothing is drawn beyond the background.
                List<double> values = series.SelectMany(item => item.PointValues).Select(point => ToDouble(point.Y)).Where(value => !double.IsNaN(value)).ToList();
                if (count == 0 || values.Count == 0)
                {
                    return;
                }
                // Both bounds are pushed to include zero so bars always grow from a zero baseline.
                // For example, values from 20 to 80 give min 0 and max 80.
                double max = Math.Max(values.Max(), 0);
                double min = Math.Min(values.Min(), 0);
                // All-zero values would give a range of 0, so 1 is used instead to avoid dividing
                // by zero.
                double range = max - min == 0 ? 1 : max - min;
                // Maps min to bounds.Bottom and max to bounds.Top. With top 10, height 100, min 0
                // and max 80, the value 40 maps to 110 - 0.5 * 100 = 60.
                Func<double, float> toY = value => (float)(bounds.Bottom - (value - min) / range * bounds.Height);
                float slot = bounds.Width / count;
                // Column and bar series share each slot. A series' position in this list picks its
                // sub-column within the slot.
                List<ChartSeriesExpVal> columns = series.Where(item => !IsLine(item.Type)).ToList();
                for (int index = 0; index < series.Count; index++)
                {
                    using (Brush brush = new SolidBrush(ParseColor(colors[index % colors.Count], Color.SteelBlue)))
                    using (Pen pen = new Pen(brush, 2))
                    {
                        List<PointF> line = new List<PointF>();
                        for (int point = 0; point < series[index].PointValues.Count; point++)
                        {
                            double value = ToDouble(series[index].PointValues[point].Y);
                            if (double.IsNaN(value))
                            {
                                continue;
                            }
                            if (IsLine(series[index].Type))
                            {
                                // Line points sit at the horizontal center of their category slot.
                                line.Add(new PointF(bounds.Left + slot * (point + 0.5f), toY(value)));
                            }
                            else
                            {
                                // Columns fill the middle 80% of the slot, split evenly between
                                // the column series. With a slot of 50 and two column series, each
                                // is 20 wide, and the second starts 5 + 20 past the slot's left
                                // edge.
                                float width = slot * 0.8f / columns.Count;
                                float left = bounds.Left + slot * (point + 0.1f) + width * columns.IndexOf(series[index]);
                                // For negative values, toY(value) lies below the baseline, so
                                // taking the smaller y makes the rectangle start at the baseline
                                // in both cases.
                                float top = Math.Min(toY(value), toY(0));
                                graphics.FillRectangle(brush, left, top, width, Math.Abs(toY(value) - toY(0)));
                            }
                        }
                        // A line needs at least two points, so a series with one valid value draws
                        // nothing. NaN points are skipped, so the line joins their neighbors
                        // across the gap.
                        if (line.Count > 1)
                        {
                            graphics.DrawLines(pen, line.ToArray());
                        }
                    }
                }
                // The zero baseline is drawn last, over all series.
                graphics.DrawLine(Pens.Gray, bounds.Left, toY(0), bounds.Right, toY(0));
            });
        }

        /// <summary>
        /// Draws each radial gauge as the arc of its first scale with a needle at each pointer's value, and each linear
        /// gauge as a bar with a marker at each pointer's value.
        /// </summary>
        internal static Stream DrawGauge(GaugeModel gauge)
        {
            GaugePanelExpVal panel = gauge.GaugePanelProperties;
            return Draw(gauge.Width, gauge.Height, panel != null ? panel.BackgroundColor : null, (graphics, bounds) =>
            {
                if (panel == null)
                {
                    return;
                }
                foreach (GaugePropertiesExpVal radial in (panel.RadialGauges ?? new List<GaugePropertiesExpVal>()).Where(item => !item.Hidden))
                {
                    // GetGaugeBounds places each gauge within the plot using its percentage
                    // layout.
                    RectangleF area = GetGaugeBounds(radial, bounds);
                    // The dial is a square of 90% of the shorter side, centered in the gauge area.
                    float size = Math.Min(area.Width, area.Height) * 0.9f;
                    RectangleF circle = new RectangleF(area.Left + (area.Width - size) / 2, area.Top + (area.Height - size) / 2, size, size);
                    foreach (GaugeScalePropertiesExpVal scale in radial.GaugeScales ?? new List<GaugeScalePropertiesExpVal>())
                    {
                        // In GDI+, angles run clockwise from the positive x-axis. Adding 90 makes
                        // a scale start angle of 0 point straight down.
                        double startAngle = scale.StartAngle + 90;
                        graphics.DrawArc(Pens.DimGray, circle, (float)startAngle, (float)scale.SweepAngle);
                        foreach (PointerExpVal pointer in (scale.ScalePointer ?? new List<PointerExpVal>()).Where(item => !item.Hidden && item.Value != null))
                        {
                            // Example: start angle 0 becomes 90. With a sweep of 180, a value of
                            // 75 on a 0 to 100 scale gives a ratio of 0.75, so the angle is 90 +
                            // 135 = 225 degrees, converted to radians for Math.Cos and Math.Sin.
                            double angle = (startAngle + GetRatio(scale, pointer.Value.Value) * scale.SweepAngle) * Math.PI / 180;
                            PointF center = new PointF(circle.Left + size / 2, circle.Top + size / 2);
                            using (Pen pen = new Pen(ParseColor(pointer.PointerStyle != null ? pointer.PointerStyle.BackgroundColor : null, Color.Firebrick), 3))
                            {
                                // The needle length is 0.45 of the dial size, just short of the
                                // arc's radius of 0.5.
                                graphics.DrawLine(pen, center, new PointF(center.X + (float)Math.Cos(angle) * size * 0.45f, center.Y + (float)Math.Sin(angle) * size * 0.45f));
                            }
                        }
                    }
                }
                foreach (GaugePropertiesExpVal linear in (panel.LinearGauges ?? new List<GaugePropertiesExpVal>()).Where(item => !item.Hidden))
                {
                    RectangleF area = GetGaugeBounds(linear, bounds);
                    // Auto orientation turns vertical only when the gauge area is taller than it
                    // is wide.
                    bool vertical = linear.Orientation == Orientation.Vertical || (linear.Orientation == Orientation.Auto && area.Height > area.Width);
                    foreach (GaugeScalePropertiesExpVal scale in linear.GaugeScales ?? new List<GaugeScalePropertiesExpVal>())
                    {
                        // The bar spans the middle 20% across the gauge and 90% along it.
                        RectangleF bar = vertical ? new RectangleF(area.Left + area.Width * 0.4f, area.Top + area.Height * 0.05f, area.Width * 0.2f, area.Height * 0.9f)
                            : new RectangleF(area.Left + area.Width * 0.05f, area.Top + area.Height * 0.4f, area.Width * 0.9f, area.Height * 0.2f);
                        graphics.DrawRectangle(Pens.DimGray, bar.Left, bar.Top, bar.Width, bar.Height);
                        foreach (PointerExpVal pointer in (scale.ScalePointer ?? new List<PointerExpVal>()).Where(item => !item.Hidden && item.Value != null))
                        {
                            // Each pointer fills the fraction of the bar given by its ratio,
                            // growing up from the bottom when vertical. Later pointers paint over
                            // earlier ones.
                            float ratio = (float)GetRatio(scale, pointer.Value.Value);
                            using (Brush brush = new SolidBrush(ParseColor(pointer.PointerStyle != null ? pointer.PointerStyle.BackgroundColor : null, Color.Firebrick)))
                            {
                                if (vertical)
                                {
                                    graphics.FillRectangle(brush, bar.Left, bar.Bottom - bar.Height * ratio, bar.Width, bar.Height * ratio);
                                }
                                else
                                {
                                    graphics.FillRectangle(brush, bar.Left, bar.Top, bar.Width * ratio, bar.Height);
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Draws the ranges of the color rules of the map's polygon layers as a legend of colored boxes.
        /// </summary>
        internal static Stream DrawMap(MapModel map)
        {
            MapPropertiesExpVal properties = map.MapProperties;
            return Draw(map.Width, map.Height, properties != null && properties.Background != null ? properties.Background.BackgroundColor : null, (graphics, bounds) =>
            {
                if (properties == null || properties.MapVectorLayers == null)
                {
                    return;
                }
                // One running y position stacks the legend rows 16 pixels apart, continuing across
                // layers rather than restarting for each one.
                float top = bounds.Top;
                using (Font font = new Font(FontFamily.GenericSansSerif, 8))
                {
                    foreach (MapPolygonLayerExpVal layer in properties.MapVectorLayers.OfType<MapPolygonLayerExpVal>())
                    {
                        MapColorRuleExpVal rule = layer.MapPolygonRules != null ? layer.MapPolygonRules.MapColorRule : null;
                        if (rule == null || rule.DistributionResult == null)
                        {
                            continue;
                        }
                        foreach (DistributionResult result in rule.DistributionResult)
                        {
                            // The match value is read as a color only when it is a string.
                            // Anything else is drawn light gray.
                            using (Brush brush = new SolidBrush(ParseColor(result.MatchValue as string, Color.LightGray)))
                            {
                                graphics.FillRectangle(brush, bounds.Left, top, 12, 12);
                            }
                            // Labels are formatted with the current culture, while point values in
                            // charts are parsed with the invariant culture.
                            graphics.DrawString(Convert.ToString(result.Value, CultureInfo.CurrentCulture), font, Brushes.Black, bounds.Left + 16, top);
                            top += 16;
                        }
                    }
                }
            });
        }

        private static Stream Draw(double width, double height, string background, Action<Graphics, RectangleF> draw)
        {
            // Sizes are rounded and kept at least 1 pixel, so a zero or negative size still yields
            // a valid bitmap.
            int pixelWidth = Math.Max(1, (int)Math.Round(width));
            int pixelHeight = Math.Max(1, (int)Math.Round(height));
            using (Bitmap bitmap = new Bitmap(pixelWidth, pixelHeight))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    graphics.Clear(ParseColor(background, Color.White));
                    // The callback gets a plot rectangle inset 5% on each side.
                    draw(graphics, new RectangleF(pixelWidth * 0.05f, pixelHeight * 0.05f, pixelWidth * 0.9f, pixelHeight * 0.9f));
                }
                // The stream is returned undisposed and rewound to position 0, so the caller owns
                // it and can read it from the start.
                MemoryStream stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                return stream;
            }
        }

        private static RectangleF GetGaugeBounds(GaugePropertiesExpVal gauge, RectangleF bounds)
        {
            // A non-positive width or height means the gauge uses the whole plot area. Otherwise
            // Left, Top, GaugeWidth and GaugeHeight are percentages of it. For example, Left 50
            // and GaugeWidth 50 on a 200-wide plot give x + 100 and width 100.
            if (gauge.GaugeWidth <= 0 || gauge.GaugeHeight <= 0)
            {
                return bounds;
            }
            return new RectangleF(bounds.Left + bounds.Width * (float)gauge.Left / 100, bounds.Top + bounds.Height * (float)gauge.Top / 100,
                bounds.Width * (float)gauge.GaugeWidth / 100, bounds.Height * (float)gauge.GaugeHeight / 100);
        }

        private static double GetRatio(GaugeScalePropertiesExpVal scale, double value)
        {
            // Missing bounds default to a 0 to 100 scale.
            double minimum = scale.MinimumValue != null ? scale.MinimumValue.Value : 0;
            double maximum = scale.MaximumValue != null ? scale.MaximumValue.Value : 100;
            // A scale whose maximum is not above its minimum yields 0. Out-of-range values are
            // clamped, so 150 on a 0 to 100 scale gives 1. Reversing turns that into 0.
            double ratio = maximum > minimum ? (value - minimum) / (maximum - minimum) : 0;
            ratio = Math.Max(0, Math.Min(1, ratio));
            return scale.ReverseDirection ? 1 - ratio : ratio;
        }

        private static bool IsLine(VisualizationType type)
        {
            // Area series are drawn as unfilled lines, the same as line series.
            return type == VisualizationType.Line || type == VisualizationType.Area;
        }

        private static string GetFill(ItemStyleExpVal style)
        {
            return style != null && style.FillStyle != null ? style.FillStyle.BackgroundColor : null;
        }

        private static double ToDouble(object value)
        {
            try
            {
                // Null and empty strings become NaN, and so do failed conversions through the
                // catch, so bad values are skipped instead of throwing.
                return value == null || value is string && string.IsNullOrEmpty((string)value) ? double.NaN : Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }

        private static Color ParseColor(string color, Color defaultColor)
        {
            // Transparent counts as no color, so a transparent background is drawn with the
            // default, which is white in Draw.
            if (string.IsNullOrEmpty(color) || string.Equals(color, "Transparent", StringComparison.OrdinalIgnoreCase))
            {
                return defaultColor;
            }
            try
            {
                // ColorTranslator.FromHtml accepts hex and named colors. Any string it rejects
                // falls back to the default.
                return ColorTranslator.FromHtml(color);
            }
            catch (Exception)
            {
                return defaultColor;
            }
        }
    }
}
