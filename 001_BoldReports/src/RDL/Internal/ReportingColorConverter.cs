/*
 * Converts between report colour strings and WPF brushes and colours, and maps report border
 * styles to WPF dash styles for on-screen drawing.
 */
namespace BoldReports.RDL.Internal
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    internal class ReportingColorConverter
    {
        /// <summary>
        /// Uses the brush's text form, for example #FF112233 for a solid brush, and strips the
        /// alpha through the string overload; a null brush gives Transparent.
        /// </summary>
        public static string GetColorString(Brush brush)
        {
            if (brush != null)
                return GetColorString(brush.ToString());
            return "Transparent";
        }

        /// <summary>
        /// Null or empty becomes Transparent. A 9-character string containing # is treated as
        /// #AARRGGBB and loses its alpha pair, so #80FF0000 gives #FF0000; other strings pass
        /// through unchanged.
        /// </summary>
        public static string GetColorString(string color)
        {
            if (string.IsNullOrEmpty(color))
                return "Transparent";
            else if (color.Contains("#") && color.Length == 9)
                return "#" + color.Substring(3);

            return color;
        }

        /// <summary>
        /// Maps LightGrey to the LightGray value and "no color" (any case) to Transparent before
        /// WPF parsing, so an unknown name still makes ColorConverter throw; null or empty yields
        /// Transparent.
        /// </summary>
        public static Color ConvertFromString(string color)
        {
            if (!string.IsNullOrEmpty(color))
            {
                if (color.Equals("LightGrey"))
                    color = Colors.LightGray.ToString();
                if (color.ToLower() == "no color")
                    color = "Transparent";
                return (Color)ColorConverter.ConvertFromString(color);
            }
            return Colors.Transparent;
        }

        /// <summary>
        /// Only the four dashed styles get a pattern; Double, None, Default and any unlisted value
        /// are drawn as a solid line.
        /// </summary>
        public static DashStyle ConvertToDashStyle(BoldReports.RDL.DOM.BorderStyles borderStyles)
        {
            switch (borderStyles)
            {
                case RDL.DOM.BorderStyles.DashDot:
                    return DashStyles.DashDot;
                case RDL.DOM.BorderStyles.DashDotDot:
                    return DashStyles.DashDotDot;
                case RDL.DOM.BorderStyles.Dashed:
                    return DashStyles.Dash;
                case RDL.DOM.BorderStyles.Dotted:
                    return DashStyles.Dot;
                case RDL.DOM.BorderStyles.Default:
                case RDL.DOM.BorderStyles.None:
                case RDL.DOM.BorderStyles.Double:
                case RDL.DOM.BorderStyles.Solid:
                default:
                    return DashStyles.Solid;
            }
        }
    }
}
