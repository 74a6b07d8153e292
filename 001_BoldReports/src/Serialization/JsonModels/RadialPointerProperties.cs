/*
 * Holds the display settings of one radial gauge pointer as plain properties for serialization:
 * its marker, needle, sizes, distance from the scale, value and colors.
 */
using BoldReports.RDL.DOM;

namespace BoldReports.Serialization.JsonModels
{
    /// <summary>
    /// Represents a pointer of a radial gauge scale, as LinearPointerProperties does for a linear one.
    /// </summary>
    public class RadialPointerProperties : IReportDispose
    {
        public string MarkerStyle { get; set; }
        public double MarkerLength { get; set; }
        public double Width { get; set; }
        public double BorderWidth { get; set; }
        public double DistanceFromScale { get; set; }
        public double Value { get; set; }
        public string Type { get; set; }
        public string NeedleStyle { get; set; }
        public string Placement { get; set; }
        public string BackgroundColor { get; set; }
        public string BorderColor { get; set; }

        /// <summary>
        /// Clears only the four color and style strings; Type, Placement and all the numbers keep
        /// their values.
        /// </summary>
        public void Dispose()
        {
            this.BackgroundColor = null;
            this.BorderColor = null;
            this.MarkerStyle = null;
            this.NeedleStyle = null;
        }
    }
}
