namespace BoldReports.Web.ReportDesigner.Internal
{
    /// <summary>
    /// Defines the position of the cellInfo class.
    /// </summary>
    internal class CellPosInfo
    {
        /// <summary>
        /// Gets or sets the rowNo
        /// </summary>
        public int RowNo { get; set; }

        /// <summary>
        ///  Gets or sets the ColNo
        /// </summary>
        public int ColNo { get; set; }

    }
}
