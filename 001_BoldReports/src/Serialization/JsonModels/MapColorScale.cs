using BoldReports.RDL.DOM;

namespace BoldReports.Serialization.JsonModels
{
    /// <summary>
    /// Represents the color scale of a map: the colors of the color rules shown as a bar with labels.
    /// </summary>
    public class MapColorScale : MapDockableSubItemVal, IReportDispose
    {
        /// <summary>
        /// Length of the tick marks of the bar
        /// </summary>
        public Size TickMarkLength { get; set; }

        /// <summary>
        /// Border color of the color bar
        /// </summary>
        public string ColorBarBorderColor { get; set; }

        /// <summary>
        /// Number of ranges between two labels
        /// </summary>
        public int LabelInterval { get; set; }

        /// <summary>
        /// Format of the labels
        /// </summary>
        public string LabelFormat { get; set; }

        /// <summary>
        /// Placement of the labels relative to the bar
        /// </summary>
        public string LabelPlacement { get; set; }

        /// <summary>
        /// Whether the labels show the bounds or the middle of the ranges
        /// </summary>
        public string LabelBehaviour { get; set; }

        /// <summary>
        /// Whether the labels of the first and last range are hidden
        /// </summary>
        public bool HideEndLabels { get; set; }

        /// <summary>
        /// Color of the gaps between the ranges
        /// </summary>
        public string RangeGapColor { get; set; }

        /// <summary>
        /// Text shown for the elements that have no data
        /// </summary>
        public string NoDataText { get; set; }

        /// <summary>
        /// Performs memory dispose operation for MapColorScale
        /// </summary>
        public void Dispose()
        {
            if (Style != null)
            {
                Style.Dispose();
                Style = null;
            }
            if (Border != null)
            {
                Border.Dispose();
                Border = null;
            }
            if (BackGround != null)
            {
                BackGround.Dispose();
                BackGround = null;
            }
            ColorBarBorderColor = null;
            LabelFormat = null;
            LabelPlacement = null;
            LabelBehaviour = null;
            RangeGapColor = null;
            NoDataText = null;
            ToolTip = null;
            ActionInfo = null;
            MapLocation = null;
            MapSize = null;
        }
    }

    /// <summary>
    /// Position of a map element, relative to the map in the given unit.
    /// </summary>
    public class MapLocation
    {
        /// <summary>
        /// Distance from the left of the map
        /// </summary>
        public float Left { get; set; }

        /// <summary>
        /// Distance from the top of the map
        /// </summary>
        public float Top { get; set; }

        /// <summary>
        /// Unit of the distances
        /// </summary>
        public Unit Unit { get; set; }
    }

    /// <summary>
    /// Size of a map element in the given unit.
    /// </summary>
    public class MapSize
    {
        /// <summary>
        /// Width of the element
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// Height of the element
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// Unit of the width and height
        /// </summary>
        public Unit Unit { get; set; }
    }
}
