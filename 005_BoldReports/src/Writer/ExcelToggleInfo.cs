namespace BoldReports.Writer
{
    /// <summary>
    /// Defines an Excel toggle
    /// </summary>
    internal class ExcelToggleInfo
    {
        /// <summary>
        /// Check if the toggled item is a table row
        /// </summary>
        public bool IsRowtoggle { get; set; }
        /// <summary>
        /// Check if the toggle is initially visible
        /// </summary>
        public bool InitialToggle { get; set; }
        /// <summary>
        /// Check if the toggled cell is updated
        /// </summary>
        public bool IsCellUpdated { get; set; }
        /// <summary>
        /// Height of the toggled row
        /// </summary>
        public double ToggleRowHeight { get; set; }
        /// <summary>
        /// Start index of the toggled row
        /// </summary>
        public int ToggleStartIndex { get; set; }
    }
}
