/*
 * Two JSON-serialized data holders: CoveredCellRange describes a block of tablix cells with its
 * cell info, indices, position, spans and size, and TablixSpanCell records a row, column and span
 * index.
 */
using Newtonsoft.Json;
namespace BoldReports.RDL.Internal
{
    [JsonObject]
    class CoveredCellRange
    {
        [JsonProperty]
        public TablixCellInfo CellInfo
        {
            get;
            set;
        }
        [JsonProperty]
        public int CellColumnIndex
        {
            get;
            set;
        }
        [JsonProperty]
        public int CellRowIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike the other indices, this starts at -1 after construction rather than 0.
        /// </summary>
        [JsonProperty]
        public int CellStartRowIndex
        {
            get;
            set;
        }
        [JsonProperty]
        public int Top
        {
            get;
            set;
        }
        [JsonProperty]
        public int Left
        {
            get;
            set;
        }
        [JsonProperty]
        public int RowSpan
        {
            get;
            set;
        }
        [JsonProperty]
        public int ColumnSpan
        {
            get;
            set;
        }
        [JsonProperty]
        public double Height
        {
            get;
            set;
        }
        [JsonProperty]
        public double Width
        {
            get;
            set;
        }
        [JsonProperty]
        public bool IsExcelToggleHeaderCell
        {
            get;
            set;
        }
        /// <summary>
        /// Spans default to 1, so a range whose spans are never set covers just its own single
        /// cell; CellStartRowIndex defaults to -1, which no zero-based row index can equal.
        /// </summary>
        public CoveredCellRange()
        {
            RowSpan = 1;
            ColumnSpan = 1;
            CellStartRowIndex = -1;
        }
    }
    [JsonObject]
    class TablixSpanCell
    {
        [JsonProperty]
        public int Row
        {
            get;
            set;
        }
        [JsonProperty]
        public int Col
        {
            get;
            set;
        }
        [JsonProperty]
        public int SpanIndex
        {
            get;
            set;
        }
    }
}
