using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Document object for TablixCell Range for CoveredCell
    /// </summary>
    [JsonObject]
    internal class CoveredCellRange
    {
        /// <summary>
        /// Table Cell info
        /// </summary>
        [JsonProperty]
        public TablixCellInfo CellInfo { get; set; }

        /// <summary>
        ///  Gets or sets CellColumnIndex of the Table.
        /// </summary>
        [JsonProperty]
        public int CellColumnIndex { get; set; }

        /// <summary>
        /// Gets or sets  CellRowIndex of the Table Cell.
        /// </summary>
        [JsonProperty]
        public int CellRowIndex { get; set; }

        /// <summary>
        /// Gets or sets CellStartRowIndex of the Table Cell.
        /// </summary>
        [JsonProperty]
        public int CellStartRowIndex { get; set; }

        /// <summary>
        /// Gets or sets Top position of the Table Cell
        /// </summary>
        [JsonProperty]
        public int Top { get; set; }

        /// <summary>
        /// Gets or sets Left position of the Table Cell
        /// </summary>
        [JsonProperty]
        public int Left { get; set; }

        /// <summary>
        /// Gets or sets RowSpan of the Table Cell.
        /// </summary>
        [JsonProperty]
        public int RowSpan { get; set; }

        /// <summary>
        /// Gets or sets Column span of the Table Cell.
        /// </summary>
        [JsonProperty]
        public int ColumnSpan { get; set; }

        /// <summary>
        /// Gets or sets Height of the Table Cell.
        /// </summary>
        [JsonProperty]
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets Width of the Table Cell.
        /// </summary>
        [JsonProperty]
        public double Width { get; set; }

        /// <summary>
        /// Initializes an instance of <see cref="CoveredCellRange" /> class
        /// </summary>
        public CoveredCellRange()
        {
            RowSpan = 1;
            ColumnSpan = 1;
            CellStartRowIndex = -1;
        }
    }
}
