/*
 * Tablix evaluation state. It adds the row data, a two-dimensional grid of evaluated cells with
 * its row and column counts and sizes, and column info for page and print. It keeps two sets of
 * page-size lists, one of TablixPageInfo and one of ReportPageInfo, each in page, flow and print
 * form. It also holds the row and column group hierarchies, header counts and covered header
 * ranges, visible column indexes and the indexes where page numbering resets.
 */
using BoldReports.RDL.Internal;
using BoldReports.RDL.Layout;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class TablixEvaluationItems : ReportItemEvaluationItems
    {
        [JsonProperty]
        internal TablixRows Data { get; set; }

        [JsonProperty]
        internal bool IsEmptyDataSource { get; set; }

        /// <summary>
        /// Newtonsoft.Json writes this multidimensional array as nested JSON arrays, one inner
        /// array per first-dimension index.
        /// </summary>
        [JsonProperty]
        internal TablixCellEvalInfo[,] EvaluatedCellData { get; set; }

        /// <summary>
        /// These counts are separate properties, and nothing in this class ties them to the
        /// dimensions of EvaluatedCellData.
        /// </summary>
        [JsonProperty]
        internal int RowCount { get; set; }

        [JsonProperty]
        internal int ColumnCount { get; set; }

        [JsonProperty]
        internal List<double> RowHeights { get; set; }

        [JsonProperty]
        internal List<double> ColumnWidths { get; set; }

        [JsonProperty]
        internal List<ColumnInfo> PageColumnInfo { get; set; }

        [JsonProperty]
        internal List<ColumnInfo> PrintPageColumnInfo { get; set; }

        [JsonProperty]
        internal List<TablixPageInfo> PageSizes { get; set; }

        [JsonProperty]
        internal List<TablixPageInfo> FlowPageSizes { get; set; }

        [JsonProperty]
        internal List<TablixPageInfo> PrintPageSizes { get; set; }

        /// <summary>
        /// This is the second form of the page-size lists, using ReportPageInfo like the other item
        /// kinds rather than TablixPageInfo.
        /// </summary>
        [JsonProperty]
        internal List<ReportPageInfo> PageSizesList { get; set; }

        [JsonProperty]
        internal List<ReportPageInfo> PrintPageSizesList { get; set; }

        [JsonProperty]
        internal List<ReportPageInfo> FlowPageSizesList { get; set; }

        [JsonProperty]
        public List<TablixGroupInfo> RowCollection { get; set; }

        [JsonProperty]
        public List<TablixGroupInfo> ColumnCollection { get; set; }

        /// <summary>
        /// No name is given to [JsonProperty], so these lower-case names appear unchanged as JSON
        /// keys.
        /// </summary>
        [JsonProperty]
        public int columnHeaderCount { get; set; }

        [JsonProperty]
        public int rowHeaderCount { get; set; }

        [JsonProperty]
        public bool hasToggleGroup { get; set; }

        [JsonProperty]
        public List<int> visibleColumn { get; set; }

        [JsonProperty]
        public List<int> resetPageNumbers { get; set; }

        [JsonProperty]
        public List<CoveredCellRange> rowHeaderInfo { get; set; }

        [JsonProperty]
        public List<CoveredCellRange> columnHeaderInfo { get; set; }
    }
}
