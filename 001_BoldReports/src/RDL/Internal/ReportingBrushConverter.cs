/*
 * Converts report style strings into WPF brushes, font weights and font styles, and builds
 * gradient and embedded-image brushes. The two colour converters first normalise "LightGrey" and
 * "No Color", then hand the string to BrushConverter. They fall back to a transparent brush when
 * the value is empty or cannot be converted. GradientColorConverter turns both colours through
 * ConvertFromString and places them as linear gradient stops chosen by the gradient type.
 * ImageBrushUtil finds an image among the report's embedded images by name and wraps its decoded
 * bitmap in a stretching ImageBrush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BoldReports.RDL.Internal
{
    internal class ReportingBrushConverter
    {
        /// <summary>
        /// Null or empty input, and strings the converter rejects, give Brushes.Transparent instead
        /// of an exception. Only the exact spelling "LightGrey" is remapped, while "No Color"
        /// matches in any case. Spaces are stripped after these checks, so "Light Blue" reaches the
        /// converter as "LightBlue".
        /// </summary>
        public static Brush ConvertFromString(string color)
        {
            if (!string.IsNullOrEmpty(color))
            {
                if (color.Equals("LightGrey"))
                {
                    // Colors.LightGray.ToString() gives the hex form "#FFD3D3D3", which
                    // BrushConverter accepts.
                    color = Colors.LightGray.ToString();
                }

                if (color.ToLower() == "no color")
                {
                    color = "Transparent";
                }
            }

            // The null-conditional keeps a null input from throwing here; a null value then fails
            // the empty check below.
            color = color?.Replace(" ", "");

            if (!string.IsNullOrEmpty(color))
            {
                BrushConverter converter = new BrushConverter();
                // IsValid is checked first, so an unknown name such as "Bluish" falls through to
                // the transparent return instead of throwing.
                if (converter.IsValid(color))
                {
                    return (Brush)converter.ConvertFromString(color);
                }
            }

            return Brushes.Transparent;
        }

        /// <summary>
        /// Unlike ConvertFromString, this method keeps spaces and screens the input before
        /// converting it. A name must be a known System.Drawing colour, and a "#" value may be at
        /// most 9 characters long ("#AARRGGBB"); anything else is swapped for Transparent. Anything
        /// the converter still rejects is logged and also gives Transparent.
        /// </summary>
        public static Brush ConvertFromInvariantString(string color)
        {
            Brush selectedBrush = Brushes.Transparent;
            if (!string.IsNullOrEmpty(color))
            {
                try
                {
                    if (color.Equals("LightGrey"))
                    {
                        color = Colors.LightGray.ToString();
                    }

                    if (color.ToLower() == "no color")
                    {
                        color = "Transparent";
                    }
                    else
                    {
                        if (!color.StartsWith("#"))
                        {
                            System.Drawing.Color sysColor = System.Drawing.Color.FromName(color);
                            // FromName does not throw for an unknown name; it returns a colour
                            // whose IsKnownColor is false, so "Bluish" becomes Transparent here.
                            if (!sysColor.IsKnownColor)
                            {
                                color = Colors.Transparent.ToString();
                            }
                        }
                        else if (color.StartsWith("#") && color.Length > 9)
                        {
                            color = Colors.Transparent.ToString();
                        }
                    }

                    selectedBrush = (Brush)new BrushConverter().ConvertFromInvariantString(color);
                }
                catch (Exception ae)
                {
                    // Covers malformed hex such as "#GG0000" and anything else the converter
                    // throws on.
                    ReportUtil.LogUnknownException(null, "RE0582", "color string", ae, "ConvertFromInvariantString", "ReportingBrushConverter");
                    selectedBrush = Brushes.Transparent;
                }
            }
            else
            {
                return Brushes.Transparent;
            }

            return selectedBrush;
        }

        /// <summary>
        /// Both colours go through ConvertFromString, so an empty or unknown value contributes a
        /// transparent stop. The end colour always fills the first stop added and the start colour
        /// a later one. The gradient type picks the offsets and the start and end points of the
        /// axis.
        /// </summary>
        public static Brush GradientColorConverter(string color, string gradientEndColor, BoldReports.RDL.DOM.BackgroundGradientTypes gradientType)
        {
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            GradientStopCollection gradientStops = new GradientStopCollection();
            GradientStop gradientCollection = new GradientStop();
            // The Canvas is only a holder: each converted brush is assigned to its Background and
            // read back as a SolidColorBrush to take its Color.
            Canvas backcolor = new Canvas();
            backcolor.Background = ConvertFromString(gradientEndColor);
            var colorgred = (SolidColorBrush)backcolor.Background;
            Color cr = colorgred.Color;
            gradientCollection.Color = colorgred.Color;
            // DiagonalLeft puts the end colour at offset 0.053 and the start colour at 0.696,
            // along the diagonal from the top-left corner (0,0) to the bottom-right corner (1,1).
            if (gradientType == BoldReports.RDL.DOM.BackgroundGradientTypes.DiagonalLeft)
            {
                gradientCollection.Offset = 0.053;
                gradientStops.Add(gradientCollection);
                gradientCollection = new GradientStop();
                backcolor.Background = ConvertFromString(color);
                colorgred = (SolidColorBrush)backcolor.Background;
                gradientCollection.Color = colorgred.Color;
                gradientCollection.Offset = 0.696;
                gradientStops.Add(gradientCollection);
                linearGradientBrush.GradientStops = gradientStops;
                linearGradientBrush.EndPoint = new Point(1, 1);
                linearGradientBrush.StartPoint = new Point(0, 0);
            }
            else if (gradientType == BoldReports.RDL.DOM.BackgroundGradientTypes.DiagonalRight)
            {
                // DiagonalRight puts the start colour near 0 (0.001) and the end colour at 1, on
                // an axis from near the bottom-left corner up to near the top-right corner.
                gradientCollection.Offset = 1;
                gradientStops.Add(gradientCollection);
                gradientCollection = new GradientStop();
                backcolor.Background = ConvertFromString(color);
                colorgred = (SolidColorBrush)backcolor.Background;
                gradientCollection.Color = colorgred.Color;
                gradientCollection.Offset = 0.001;
                gradientStops.Add(gradientCollection);
                linearGradientBrush.GradientStops = gradientStops;
                linearGradientBrush.EndPoint = new Point(0.981, 0.024);
                linearGradientBrush.StartPoint = new Point(0.008, 0.996);
            }
            else if (gradientType == BoldReports.RDL.DOM.BackgroundGradientTypes.HorizontalCenter)
            {
                // HorizontalCenter uses the end colour at both 0.050 and 0.927, with the start
                // colour at 0.464 between them. The axis is nearly vertical, so the start colour
                // peaks midway between top and bottom.
                gradientCollection.Offset = 0.050;
                gradientStops.Add(gradientCollection);
                GradientStop gradientCollection1 = new GradientStop();
                gradientCollection1.Color = gradientCollection.Color;
                gradientCollection1.Offset = 0.927;
                gradientStops.Add(gradientCollection1);
                gradientCollection = new GradientStop();
                backcolor.Background = ConvertFromString(color);
                colorgred = (SolidColorBrush)backcolor.Background;
                gradientCollection.Color = colorgred.Color;
                gradientCollection.Offset = 0.464;
                gradientStops.Add(gradientCollection);
                linearGradientBrush.GradientStops = gradientStops;
                linearGradientBrush.EndPoint = new Point(0.389, 0.972);
                linearGradientBrush.StartPoint = new Point(0.386, 0.058);
            }
            else if (gradientType == BoldReports.RDL.DOM.BackgroundGradientTypes.VerticalCenter)
            {
                // VerticalCenter uses the same three stops on a horizontal axis at y 0.617, so the
                // start colour peaks midway between the left and right edges.
                gradientCollection.Offset = 0.050;
                gradientStops.Add(gradientCollection);
                GradientStop gradientCollection1 = new GradientStop();
                gradientCollection1.Color = gradientCollection.Color;
                gradientCollection1.Offset = 0.927;
                gradientStops.Add(gradientCollection1);
                gradientCollection = new GradientStop();
                backcolor.Background = ConvertFromString(color);
                colorgred = (SolidColorBrush)backcolor.Background;
                gradientCollection.Color = colorgred.Color;
                gradientCollection.Offset = 0.464;
                gradientStops.Add(gradientCollection);
                linearGradientBrush.GradientStops = gradientStops;
                linearGradientBrush.EndPoint = new Point(0.975, 0.617);
                linearGradientBrush.StartPoint = new Point(0.014, 0.617);
            }
            else if (gradientType == BoldReports.RDL.DOM.BackgroundGradientTypes.TopBottom)
            {
                // TopBottom puts the start colour at the top (offset 0) and the end colour at the
                // bottom (offset 1).
                gradientCollection.Offset = 1;
                gradientStops.Add(gradientCollection);
                gradientCollection = new GradientStop();
                backcolor.Background = ConvertFromString(color);
                colorgred = (SolidColorBrush)backcolor.Background;
                gradientCollection.Color = colorgred.Color;
                gradientCollection.Offset = 0;
                gradientStops.Add(gradientCollection);
                linearGradientBrush.GradientStops = gradientStops;
                linearGradientBrush.EndPoint = new Point(0.50, 1);
                linearGradientBrush.StartPoint = new Point(0.50, 0);
            }
            else
            {
                // Every other gradient type puts the start colour at 0.042 and the end colour at
                // 1. The axis is near-horizontal, from just left of the left edge (x -0.028) to
                // near the right edge, so colours run left to right.
                gradientCollection.Offset = 1;
                gradientStops.Add(gradientCollection);
                gradientCollection = new GradientStop();
                backcolor.Background = ConvertFromString(color);
                colorgred = (SolidColorBrush)backcolor.Background;
                gradientCollection.Color = colorgred.Color;
                gradientCollection.Offset = 0.042;
                gradientStops.Add(gradientCollection);
                linearGradientBrush.GradientStops = gradientStops;
                linearGradientBrush.EndPoint = new Point(0.981, 0.482);
                linearGradientBrush.StartPoint = new Point(-0.028, 0.494);
            }

            return linearGradientBrush;
        }
    }

    internal class ReportingFontWeightConverter
    {
        private FontWeightConverter converter = new FontWeightConverter();

        /// <summary>
        /// Null, "default" and "none" in any case map to FontWeights.Normal. Any other text goes to
        /// the WPF converter, and a value it cannot parse surfaces as that converter's exception.
        /// </summary>
        public FontWeight ConvertFromString(string text)
        {
            if (text != null && !(text.ToLower().Equals("default") || text.ToLower().Equals("none")))
            {
                return (FontWeight)converter.ConvertFromString(text);
            }

            return FontWeights.Normal;
        }

        /// <summary>
        /// Same rules as ConvertFromString, but parsed with the invariant culture.
        /// </summary>
        public FontWeight ConvertFromInvariantString(string text)
        {
            if (text != null && !(text.ToLower().Equals("default") || text.ToLower().Equals("none")))
            {
                return (FontWeight)converter.ConvertFromInvariantString(text);
            }

            return FontWeights.Normal;
        }
    }

    internal class ReportingFontStyleConverter
    {
        private FontStyleConverter converter = new FontStyleConverter();

        /// <summary>
        /// Only null and "default" map to FontStyles.Normal here; unlike the weight converter,
        /// "none" is passed on to the WPF converter.
        /// </summary>
        public FontStyle ConvertFromString(string text)
        {
            if (text != null && !text.ToLower().Equals("default"))
            {
                return (FontStyle)converter.ConvertFromString(text);
            }

            return FontStyles.Normal;
        }

        public FontStyle ConvertFromInvariantString(string text)
        {
            if (text != null && !text.ToLower().Equals("default"))
            {
                return (FontStyle)converter.ConvertFromInvariantString(text);
            }

            return FontStyles.Normal;
        }
    }

    internal class ImageBrushUtil
    {
        /// <summary>
        /// Scans the report's embedded images in order and returns a brush for the first one whose
        /// name matches. Inside a subreport the name is prefixed, so with SubReportName "Sales" the
        /// image "Logo" must be requested as "Sales_Logo". Returns null when the model has no
        /// report or no name matches.
        /// </summary>
        internal static Brush GetImageBrush(BoldReports.RDL.Data.ReportModel model, string imageName)
        {
            if (model.Report != null)
            {
                foreach (BoldReports.RDL.DOM.EmbeddedImage embImage in model.Report.EmbeddedImages)
                {
                    string finalName = model.IsSubReport ? model.SubReportName + "_" + embImage.Name : embImage.Name;
                    if (finalName == imageName)
                    {
                        string imageData = embImage.ImageData;
                        BitmapImage finalImage = new BitmapImage();
                        Base64ImageConverter img = new Base64ImageConverter();
                        finalImage = img.ConvertToImage(imageData);

                        ImageBrush imgBrush = new ImageBrush();
                        imgBrush.ImageSource = finalImage;
                        // Fill stretches the bitmap over the whole painted area without keeping
                        // its aspect ratio.
                        imgBrush.Stretch = Stretch.Fill;
                        return imgBrush;
                    }
                }
            }

            return null;
        }
    }
}
