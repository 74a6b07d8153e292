/*
 * Turns a report tablix definition into a table laid out page by page, with data pulled in batches
 * instead of all at once. The constructor scans the definition to fill a QueryBuilderModel with
 * field types, query text, aggregate fields, groups and sorts. Evaluate resets the batch counters
 * and fetches the first batch; PopulateTableOnDemand turns each batch into TablixRow entries in
 * Data, keyed by absolute row index, and evaluates their cells to get row heights and group-header
 * row spans. UpdateWidth splits ColumnWidths into horizontal pages, and UpdateHeight splits rows
 * into vertical pages, fetching further batches through OnDemandUpdateGroupHeight until
 * rowEndProcessed is set. GetBatchData and GetCoveredCellRanges let rendering read rows from
 * earlier batches and find spans that cross page or batch edges, while CSV export turns rows
 * straight into text lines.
 */
using System;
using System.Drawing;
using System.Linq;
using System.IO;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.RDL.Layout;
using BoldReports.RDL.OnDemand;
using BoldReports.RDL.OnDemand.Internal;
using BoldReports.Windows.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Collections.Generic;
using System.Threading.Tasks;
using BoldReports.RDL.ItemModel;
using Newtonsoft.Json;
using TablixRow = BoldReports.RDL.OnDemand.Internal.TablixRow;

namespace BoldReports.RDL.OnDemand.ItemModel
{
    /// <summary>
    /// Serialized with Newtonsoft.Json. JsonProperty also brings private and internal members into
    /// serialization, and JsonIgnore keeps the live Data rows out. Dispose releases the row caches,
    /// the group state and the page lists.
    /// </summary>
    [JsonObject]
    internal class TablixModel : ReportItemModeler, IDisposable
    {
        /// <summary>
        /// Replaced with a new empty list each time UpdateHeight gets past the base check;
        /// otherwise this code only clears it in Dispose.
        /// </summary>
        [JsonProperty]
        internal List<int> resetPageNumbers = null;

        /// <summary>
        /// The parsed Tablix definition. ParseTablixPropertiesOndemand reads it again from the
        /// report item if it or its body is null.
        /// </summary>
        [JsonProperty]
        internal Tablix tablixItem;

        /// <summary>
        /// Copied from the constructor argument. It is separate from the inherited KeepTogether,
        /// which comes from the tablix definition and is what GetModel receives.
        /// </summary>
        [JsonProperty]
        private bool IsKeepTogether;

        /// <summary>
        /// Maps a cell column index to "rowIndex-cellIndex" of the latest group header met with
        /// RowSpan &gt; 1. UpdateGroupHeight points it at the normal or print dictionary for the
        /// current mode, so writing to it also updates that mode's dictionary, and UpdateEndPage
        /// clearing it clears that dictionary as well.
        /// </summary>
        [JsonProperty]
        internal Dictionary<int, string> currentRowGroupHeaderInfo;

        /// <summary>
        /// Header positions kept for normal layout between batches, so the next UpdateGroupHeight
        /// pass still knows which header a span continues from.
        /// </summary>
        [JsonProperty]
        private Dictionary<int, string> normalLayoutGroupHeaderInfo;

        /// <summary>
        /// The same as the normal-layout dictionary, kept separately for print layout.
        /// </summary>
        [JsonProperty]
        private Dictionary<int, string> printLayoutGroupHeaderInfo;

        /// <summary>
        /// Copy of currentRowGroupHeaderInfo taken when AddPage closes a page. It becomes
        /// FirstRowGroupHeaderInfo of the next page, so a page that starts in the middle of a span
        /// can find its header cell.
        /// </summary>
        [JsonProperty]
        private Dictionary<int, string> previousRowGroupHeaderInfo;

        /// <summary>
        /// Read only by GetHeaderIndexRange, which takes column indices from this list for rows and
        /// row indices from columnHeaderInfo for columns.
        /// </summary>
        [JsonProperty]
        private List<CoveredCellRange> rowHeaderInfo;

        [JsonProperty]
        private List<CoveredCellRange> columnHeaderInfo;

        /// <summary>
        /// Sum of the heights of all closed pages; each page's pageHeight is added to it just
        /// before AddPage runs.
        /// </summary>
        [JsonProperty]
        internal double actualHeight;

        /// <summary>
        /// Running height of the page still being filled. AddPage resets it to zero, and zero also
        /// marks the start of a fresh page for repeated rows.
        /// </summary>
        [JsonProperty]
        internal double pageHeight;

        /// <summary>
        /// Grows by one for each TablixPageInfo added, so one vertical page cut into three column
        /// pages adds 3. While it is zero the item's top offset counts against the page height.
        /// </summary>
        [JsonProperty]
        private int pageCount;

        /// <summary>
        /// Rows of the open page as index plus rounded height. AddPage gives this same list to
        /// every column page it creates and then starts a new one.
        /// </summary>
        [JsonProperty]
        internal List<SizeWH> pageRowIndices;

        /// <summary>
        /// Horizontal page split made by UpdateWidth for the current view mode; UpdateHeight picks
        /// the print or normal list.
        /// </summary>
        [JsonProperty]
        internal List<ColumnInfo> pageColumnSizes;

        /// <summary>
        /// Pages built in the current pass. It can hold null entries for pages closed with zero
        /// height.
        /// </summary>
        [JsonProperty]
        internal List<TablixPageInfo> pageSizes;

        [JsonProperty]
        public TablixBody TablixBody { get; set; } = new TablixBody();

        /// <summary>
        /// Holds the row and column hierarchies and body from tablixItem, set by
        /// ParseTablixPropertiesOndemand. Nearly every layout method reads it, and Dispose disposes
        /// it and sets it to null.
        /// </summary>
        [JsonProperty]
        public TableModel TableModel { get; set; }
        /// <summary>
        /// Gets or sets the Toggle Persistance state via toggle expand/collapse 
        /// </summary>
        [JsonProperty]
        public Dictionary<string, bool> ToggleGroupsState { get; set; }


        /// <summary>
        /// Holds the entire data set when data fetching is performed in batch.
        /// </summary>
        [JsonIgnore]
        public SortedList<int, TablixRow> Data { get; set; }

        /// <summary>
        /// Rows from earlier batches that GetBatchData loaded when a requested index lies before
        /// the first key of Data. New batches are merged in without replacing keys already present.
        /// </summary>
        [JsonProperty]
        public SortedList<int, TablixRow> TempData { get; set; }

        /// <summary>
        /// Holds the entire data set when data fetching is performed in batch.
        /// </summary>
        [JsonProperty]
        public Dictionary<int, SortedList<int, TablixRow>> InMemoryData { get; set; }

        /// <summary>
        /// Holds entries in the form "startRow-column-rowSpan" for a group header that started in
        /// an earlier batch and is still growing. EvaluateTableOnDemand replaces the whole list
        /// with one entry, so only the latest is kept, and GetBatchData applies it again through
        /// UpdateSpanCount.
        /// </summary>
        [JsonProperty]
        public List<string> PreviousBatchGroupInfo { get; set; }

        /// <summary>
        /// One comma-terminated text line per row during CSV export, appended by EvaluateCsvData.
        /// </summary>
        [JsonProperty]
        public List<string> CsvTextData { get; set; }
        /// <summary>
        /// When positive, the row index where the next CSV batch starts; otherwise
        /// PopulateCsvTableOnDemand starts at CsvTextData.Count.
        /// </summary>
        [JsonProperty]
        public int LastExportFetchCount { get; set; }
        /// <summary>
        /// Running total of records received in all batches. OnDemandUpdateGroupHeight passes it as
        /// the start offset of the next fetch, and Evaluate resets it to zero.
        /// </summary>
        [JsonProperty]
        public int LastFetchDataCount { get; set; }
        /// <summary>
        /// Last row index laid out in normal mode; the next UpdateGroupHeight pass in that mode
        /// starts one row after it.
        /// </summary>
        [JsonProperty]
        public int LastNormalLayoutFetchCount { get; set; }

        /// <summary>
        /// Last row index laid out in print mode, used in the same way as the normal-mode count.
        /// </summary>
        [JsonProperty]
        public int LastPrintLayoutFetchCount { get; set; }

        /// <summary>
        /// Gets or sets value that indicates no rows message.
        /// </summary>
        [JsonProperty]
        public string NoRowsMessage { get; set; }

        /// <summary>
        /// Gets or sets value that indicates no rows message.
        /// </summary>
        [JsonProperty]
        public string NoRowsMessageExp { get; set; }

        /// <summary>
        /// Set once a batch comes back empty or smaller than DataFetchLimitPerBatch.
        /// UpdateGroupHeight then closes the last partly filled page instead of waiting for more
        /// rows.
        /// </summary>
        [JsonProperty]
        public bool rowEndProcessed { get; set; } = false;

        /// <summary>
        /// The normal-layout copy of rowEndProcessed, stored at the end of each normal
        /// UpdateGroupHeight pass.
        /// </summary>
        [JsonProperty]
        public bool normalLayoutRowEndProcessed { get; set; } = false;

        /// <summary>
        /// The print-layout copy of rowEndProcessed, stored at the end of each print
        /// UpdateGroupHeight pass.
        /// </summary>
        [JsonProperty]
        public bool printLayoutRowEndProcessed { get; set; } = false;
        /// <summary>
        /// Normal-mode pages published after a layout pass. UpdateHeight resets it to null at the
        /// start of a normal pass.
        /// </summary>
        public List<TablixPageInfo> PageSizes { get; set; }

        /// <summary>
        /// Set by PopulateGroupInformation when the report has toggle items, and passed into the
        /// query's toggle information.
        /// </summary>
        [JsonProperty]
        public bool IsToggle { get; set; }

        /// <summary>
        /// Gets whether the file storage cache is enabled.
        /// </summary>
        [JsonProperty]
        public bool IsFileStorageEnable => false;

        //Expressions
        [JsonProperty]
        public BorderExpval BorderExpVal { get; set; }

        /// <summary>
        /// Evaluated text of BackGroundColorExp, filled by EvaluateTablixProperties.
        /// </summary>
        [JsonProperty]
        public string BackGroundColorExpVal { get; set; }

        /// <summary>
        /// Get the row heights of the tablix.
        /// </summary>
        [JsonProperty]
        internal List<double> RowHeights { get; set; }

        /// <summary>
        /// Get the column widths of the tablix.
        /// </summary>
        [JsonProperty]
        internal List<double> ColumnWidths { get; set; }

        /// <summary>
        /// Get the total number of columns in the tablix.
        /// </summary>
        [JsonProperty]
        internal int ColumnCount { get; set; } = 0;

        /// <summary>
        /// LastProcessedRowCount after each batch, in ascending order. GetBatchData counts how many
        /// of these boundaries lie below an index to find its batch: with [49, 99, 149], index 75
        /// passes 49 but not 99, so it belongs to the batch ending at row 99.
        /// </summary>
        [JsonProperty]
        internal List<int> ProcessedDataCountList { get; set; }

        /// <summary>
        /// Key of the last row in Data after evaluation; the next batch starts at this value plus
        /// one. Zero is read as nothing processed yet.
        /// </summary>
        [JsonProperty]
        internal int LastProcessedRowCount { get; set; } = 0;

        /// <summary>
        /// Width added up by UpdateGroupWidth over all column pages.
        /// </summary>
        [JsonProperty]
        internal double actualWidth { get; set; } = 0;

        //Expressions
        [JsonProperty]
        internal string HiddenExpKey { get; set; }

        /// <summary>
        /// Border expressions from the tablix style; EvaluateTablixProperties evaluates them into
        /// BorderExpVal unless border evaluation is turned off.
        /// </summary>
        [JsonProperty]
        internal BorderExp BorderExp { get; set; }

        /// <summary>
        /// Expression key for the background color, evaluated into BackGroundColorExpVal.
        /// </summary>
        [JsonProperty]
        internal string BackGroundColorExp { get; set; }

        /// <summary>
        /// Width of the column page still being filled. AddPageWidth resets it to zero.
        /// </summary>
        [JsonProperty]
        private double pageColumnWidth { get; set; } = 0;

        /// <summary>
        /// Columns of the open column page while UpdateWidth runs; set to null again when it
        /// finishes.
        /// </summary>
        [JsonProperty]
        internal List<BoldReports.RDL.Internal.SizeWH> pageColumnIndices { get; set; }

        /// <summary>
        /// Column pages collected while UpdateWidth runs, then handed to the print or normal field.
        /// </summary>
        [JsonProperty]
        internal List<BoldReports.RDL.Internal.ColumnInfo> pageColumnInfos { get; set; }

        /// <summary>
        /// Normal-mode pages cast to ReportPageInfo, kept next to PageSizes.
        /// </summary>
        [JsonProperty]
        private List<ReportPageInfo> pageSizesList { get; set; }

        /// <summary>
        /// Column pages computed for normal mode by the last UpdateWidth.
        /// </summary>
        [JsonProperty]
        private List<ColumnInfo> pageColumnInfo { get; set; }

        /// <summary>
        /// One slot per row-group level. Item1 is the row where the current group value began, and
        /// Item2 is a one-entry map from that group's header text to its header cell, whose RowSpan
        /// grows while later rows repeat the text. The list lives across batches so a group can
        /// continue into the next batch.
        /// </summary>
        [JsonProperty]
        private List<Tuple<int, SortedList<string, TablixCellInfo>>> GroupStateList { get; set; }

        /// <summary>
        /// Print-mode pages cast to ReportPageInfo.
        /// </summary>
        [JsonProperty]
        private List<ReportPageInfo> printPageSizesList { get; set; }

        /// <summary>
        /// Print-mode pages published after a layout pass.
        /// </summary>
        [JsonProperty]
        internal List<TablixPageInfo> PrintPageSizes { get; set; }

        /// <summary>
        /// Column pages computed for print mode; its count also becomes PrintPageColumnCount.
        /// </summary>
        [JsonProperty]
        private List<ColumnInfo> printPageColumnInfo { get; set; }

        /// <summary>
        /// Set by ExtractGroupFields to the position of the grouped or details member.
        /// GenerateMatrixTemplate uses the body row at this position as the detail template, and
        /// EvaluateTableOnDemand binds records only to rows at or after it.
        /// </summary>
        [JsonProperty]
        private int GroupMemberStartIndex { get; set; } = 0;

        /// <summary>
        /// Set when a member has a Group but no usable group expression, so the detail template is
        /// still expanded when no group fields exist.
        /// </summary>
        [JsonProperty]
        private bool hasDetailsGroup { get; set; } = false;

        /// <summary>
        /// Set when any row member is marked to repeat on each new page.
        /// </summary>
        [JsonProperty]
        private bool EnableRepeatOnNewPage { get; set; }

        /// <summary>
        /// Maps the index of a repeating member to its row height. The heights are filled from Data
        /// once, and UpdateGroupHeight adds these rows to the top of every page after the first.
        /// </summary>
        [JsonProperty]
        private Dictionary<int, double> TableRepeatRowList { get; set; }

        /// <summary>
        /// Keeps the repeat-row heights from being read again on later batches.
        /// </summary>
        [JsonProperty]
        internal bool IsTableRepeatRowListPrepared { get; set; } = false;

        /// <summary>
        /// Query description built in the constructor from the dataset and the tablix definition,
        /// and passed to GenerateQuery for every batch fetch.
        /// </summary>
        [JsonProperty]
        public QueryBuilderModel QueryBuilderModel { get; set; } = new QueryBuilderModel();


        /// <summary>
        /// Copies the named dataset's field types and command text into the query model. If the
        /// name or the dataset list is empty, or no dataset matches, the model keeps an empty
        /// field-type dictionary and its old query. ToDictionary throws if two valid fields share
        /// the same DataField.
        /// </summary>
        internal void GetCommandText(QueryBuilderModel queryBuilderModel, string dataSetName, DataSets reportDataSets)
        {
            if (queryBuilderModel != null)
            {
                if (queryBuilderModel.DataSetFieldTypes == null)
                    queryBuilderModel.DataSetFieldTypes = new Dictionary<string, string>();
                if (!string.IsNullOrWhiteSpace(dataSetName) && reportDataSets != null && reportDataSets.Count > 0)
                {
                    // Retrieve dataset by name
                    var dataset = reportDataSets.FirstOrDefault(dataset => dataset?.Name == dataSetName);

                    // Ensure dataset and fields are valid
                    if (dataset != null && dataset.Fields != null)
                    {
                        // Convert valid fields to dictionary
                        queryBuilderModel.DataSetFieldTypes = dataset.Fields
                            .Where(fields => !string.IsNullOrWhiteSpace(fields?.DataField) &&
                                             !string.IsNullOrWhiteSpace(fields?.TypeName))
                            .ToDictionary(field => field.DataField, field => field.TypeName);

                        // An empty string when the dataset has no query.
                        queryBuilderModel.Query = dataset.Query?.CommandText ?? string.Empty;
                    }
                }
            }
        }
        internal TablixModel() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="TablixModel"/> class.
        /// </summary>
        /// <param name="reportItem">The ReportItem parser object.</param>
        /// <param name="reportModel">The ReportModel.</param>
        internal TablixModel(ReportItem reportItem, ReportModel reportModel, bool isTablixChild, bool isKeepTogether)
        {
            // Initialize the Model and ReportItem
            tablixItem = reportItem as Tablix;
            // reportItem must be a Tablix, because tablixItem.DataSetName is read here before any
            // null check. This call does not use Model, so it can run before Model is assigned.
            GetCommandText(QueryBuilderModel, tablixItem.DataSetName, reportModel.ReportDataSets);
            Model = reportModel;
            ReportItem = reportItem;
            IsTablixChild = true;
            IsKeepTogether = isKeepTogether;
            DataSetName = tablixItem.DataSetName;

            // Update TablixBody location and size from the ReportItem properties
            if (ReportItem.Top != null) Top = ReportItem.Top.PixelValue;
            if (ReportItem.Left != null) Left = ReportItem.Left.PixelValue;
            if (ReportItem.Width != null) Width = ReportItem.Width.PixelValue;
            if (ReportItem.Height != null) Height = ReportItem.Height.PixelValue;

            // Update hidden expression key if visibility settings are present
            if (tablixItem != null && tablixItem.Visibility != null)
                HiddenExpKey = UpdateVisibility(tablixItem.Visibility);
            KeepTogether = tablixItem.KeepTogether;
            try
            {
                // The body-cell aggregate scan and the group/sort scan run at the same time. Both
                // write into QueryBuilderModel.AggregationFields, which is why
                // PopulateAggregatedFieldInformation locks that list.
                Task[] tasks = new Task[2];
                tasks[0] = System.Threading.Tasks.Task.Run(() =>
                {
                    FetchTablixCellContent(QueryBuilderModel);
                });
                tasks[1] = System.Threading.Tasks.Task.Run(() =>
                {
                    PopulateGroupInformation(QueryBuilderModel);
                });

                // Any task failure comes back as an AggregateException, which the catch below
                // writes out and rethrows.
                Task.WaitAll(tasks);

                // Builds TableModel, which every later batch and layout method needs.
                ParseTablixPropertiesOndemand(reportItem);
            }
            catch (Exception ex)
            {
                // The message goes to the console and the exception is rethrown, so construction
                // fails.
                Console.WriteLine("Error initializing TablixModel: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// This method used for parse the tablix body and row column header.
        /// <param name="reportItem">reportItem.</param>
        /// </summary>
        internal void ParseTablixPropertiesOndemand(ReportItem reportItem)
        {
            // Falls back to the report item when the stored definition or its body is missing.
            if (tablixItem == null || tablixItem.TablixBody == null)
                tablixItem = reportItem as Tablix;
            this.TableModel = new TableModel()
            {
                RowHierarchies = tablixItem.TablixRowHierarchy,
                ColumnHierarchies = tablixItem.TablixColumnHierarchy,
                TablixBody = tablixItem.TablixBody
            };
            if (tablixItem.Style != null)
            {
                // Style key from custom properties; when it is present the background expression
                // is built even without an explicit color.
                var key = Model.GetStyleKey(tablixItem.CustomProperties, true);
                var style = tablixItem.Style;
                if (style.BackgroundColor != null || !string.IsNullOrEmpty(key))
                    BackGroundColorExp = GetExpressionKey(Model.EvaluateStylePropValue(style.BackgroundColor, key, "background-color"));
                //Update BorderStyle
                BorderExp = GetBorderExp(style, key);
            }
        }

        /// <summary>
        /// This function used to fetch column width.
        /// </summary>
        internal void FetchColumnWidth()
        {
            // Only the first call builds the list; later calls keep it as it is.
            if (ColumnWidths == null)
            {
                ColumnWidths = new List<double>();

                // Add column group header width.
                if (this.TableModel?.RowHierarchies?.TablixMembers != null)
                {
                    // Group header widths come first, so group columns take the lowest indices.
                    // For example, one 100px group header and three 80px body columns give [100,
                    // 80, 80, 80] and ColumnCount 4.
                    List<double> groupHeaderColumnWidth = GetGroupHeaderColumnWidths(this.TableModel.RowHierarchies.TablixMembers);
                    ColumnWidths.AddRange(groupHeaderColumnWidth);
                }

                // Add column width.
                if (this.TableModel?.TablixBody?.TablixColumns != null)
                {
                    foreach (TablixColumn column in this.TableModel.TablixBody.TablixColumns)
                    {
                        // Each TablixColumn must have a Width.
                        ColumnWidths.Add(column.Width.PixelValue);
                    }
                }

                ColumnCount = ColumnWidths.Count;
            }
        }

        /// <summary>
        /// Gets the column widths from nested column group.
        /// </summary>
        /// <param name="members">The column hierarchy.</param>
        internal List<double> GetGroupHeaderColumnWidths(List<TablixMember> members)
        {
            // Walks one level at a time: it adds the header widths of members until it finds one
            // with children, adds that member's subtree widths and stops, so later siblings are
            // skipped. A header with no Width counts as 0. For example, [A(100) with child B(60)]
            // gives [100, 60].
            List<double> columnWidths = new List<double>();
            foreach (TablixMember member in members)
            {
                if (member.TablixHeader?.CellContents != null)
                {
                    double width = member.TablixHeader.CellContents.ReportItem.Width?.PixelValue ?? 0.0;
                    columnWidths.Add(width);
                }
                if (member.TablixMembers != null && member.TablixMembers.Count > 0)
                {
                    columnWidths.AddRange(GetGroupHeaderColumnWidths(member.TablixMembers));
                    break;
                }
            }
            return columnWidths;
        }

        internal void PopulateTableOnDemand(List<ReportData> reportDataList, ReportModel reportModel)
        {
            // A missing or empty batch, or a missing model, is taken as the end of data.
            if (reportDataList == null || reportDataList.Count == 0 || this.TableModel == null || this.TableModel.TablixBody == null)
            {
                // If there are no data, or the table model or table body is null, return.
                rowEndProcessed = true; // Mark row processing as complete.
                return;
            }

            // A batch shorter than the limit must be the last one; for example, a limit of 500 and
            // 120 records ends the data.
            if (Model.PerformanceSetting != null && reportDataList.Count < Model.PerformanceSetting.DataFetchLimitPerBatch)
            {
                rowEndProcessed = true; // if data records fetched less than perfomance setting row fetch limit, mark row processing as complete.
            }
            // Initialize Tablix.Data and rowindex if it is null.
            if (this.Data == null)
            {
                this.Data = new SortedList<int, TablixRow>();
            }

            if (InMemoryData == null)
            {
                InMemoryData = new Dictionary<int, SortedList<int, TablixRow>>();
            }

            if (RowHeights == null)
            {
                RowHeights = new List<double>();
            }

            if (ProcessedDataCountList == null)
            {
                ProcessedDataCountList = new List<int>();
            }

            if (ColumnWidths == null)
            {
                FetchColumnWidth(); // Fetch column widths if not already set
            }

            // First batch starts at 0, later batches one row after the last key; if the last key
            // was 49, the next rows are keyed from 50.
            int startingRowCount = LastProcessedRowCount == 0 ? 0 : LastProcessedRowCount + 1;
            // Export runs skip this; CSV export goes through PopulateCsvTableOnDemand instead.
            if (!Model.IsExport)
            {
                GenerateMatrixTemplate(reportDataList, reportModel, startingRowCount);
                EvaluateTableOnDemand(reportDataList, reportModel, startingRowCount);
                // A snapshot of Data is stored under the batch's last row key; ContainsKey keeps a
                // batch that is seen again from being added twice.
                if (IsFileStorageEnable)
                    SaveCurrentBatchData();
                else if (!InMemoryData.ContainsKey(LastProcessedRowCount))
                    InMemoryData.Add(LastProcessedRowCount, new SortedList<int, TablixRow>(this.Data));
                // Batch boundary for GetBatchData; it is appended after evaluation, so the list
                // stays ascending.
                ProcessedDataCountList.Add(LastProcessedRowCount);
            }
        }

        internal void GenerateMatrixTemplate(List<ReportData> reportDataList, ReportModel reportModel, int batchRowStartIndex)
        {
            var rowMembers = this.TableModel?.RowHierarchies?.TablixMembers;
            List<string> groupFields = null;
            bool hasGroups = false;
            // Reset here because the ExtractGroupFields call below sets them again.
            GroupMemberStartIndex = 0;
            hasDetailsGroup = false;
            double MaxRowHeight = 0;

            // Counts every record received, whatever rows are built from it.
            LastFetchDataCount += reportDataList.Count;

            // Extract group fields from row hierarchy
            if (rowMembers != null && rowMembers.Count > 0)
            {
                groupFields = ExtractGroupFields(rowMembers);
                hasGroups = groupFields != null && groupFields.Count > 0;
            }

            // Build header rows only if starting from the beginning.
            if (batchRowStartIndex == 0 && this.TableModel?.TablixBody?.TablixRows.Count > 0)
            {
                for (int rowIndex = 0; rowIndex < this.TableModel.TablixBody.TablixRows.Count; rowIndex++)
                {
                    // Each static row starts with its template height; EvaluateTableOnDemand later
                    // replaces it.
                    MaxRowHeight = this.TableModel.TablixBody.TablixRows[rowIndex].Height.PixelValue;
                    // hasDetailsGroup has just been set by ExtractGroupFields, so a details-only
                    // tablix also reaches the expansion.
                    if (hasGroups || hasDetailsGroup)
                    {
                        if (GroupMemberStartIndex == rowIndex)
                        {
                            UpdateDetailsRow(reportDataList, reportModel, rowIndex, MaxRowHeight, hasGroups, groupFields, GroupMemberStartIndex);
                            continue;
                        }
                    }
                    var tablixRow = new TablixRow
                    {
                        CellInfo = new List<TablixCellInfo>(),
                        MaxRowHeight = MaxRowHeight
                    };
                    // Generate group header cells.
                    if (hasGroups && groupFields.Count > 0)
                    {
                        // Group header cells for a static row come from the row member at the same
                        // index.
                        List<TablixCellInfo> groupCellInfo = BuildGroupHeaderRow(reportModel, rowMembers[rowIndex]);
                        tablixRow.CellInfo.AddRange(groupCellInfo);
                    }

                    var rowCells = this.TableModel.TablixBody.TablixRows[rowIndex];
                    for (int colIndex = 0; colIndex < rowCells.TablixCells.Count; colIndex++)
                    {
                        TablixCell templateCell = rowCells.TablixCells[colIndex];

                        var itemModelInfo = CreateHeaderCell(templateCell, reportModel, colIndex);

                        // A spanning cell is stored once and followed by null placeholders, so
                        // CellInfo positions stay lined up with columns. The index then skips the
                        // template cells the span covers.
                        if (itemModelInfo?.ColumnSpan > 1)
                        {
                            AddColSpannedCells(tablixRow.CellInfo, itemModelInfo, itemModelInfo.ColumnSpan);
                            colIndex += itemModelInfo.ColumnSpan - 1;
                        }
                        else
                        {
                            tablixRow.CellInfo.Add(itemModelInfo);
                        }
                    }

                    // In CSV export a header row becomes text right away and is not stored in
                    // Data.
                    if (Model.CommonProperties != null && Model.CommonProperties.ReportWriter != null && Model.CommonProperties.ReportWriter.ExportFormat.ToLower() == "csv")
                    {
                        EvaluateCsvData(tablixRow);
                    }
                    else if (this.Data != null && !this.Data.ContainsKey(rowIndex))
                    {
                        this.Data.Add(rowIndex, tablixRow);
                    }
                }

                // On the first batch the detail expansion above has already handled the records.
                return;
            }

            // Generate detail rows from data
            UpdateDetailsRow(reportDataList, reportModel, batchRowStartIndex, MaxRowHeight, hasGroups, groupFields, GroupMemberStartIndex);
        }

        /// <summary>
        /// The defaultRowHeight argument is replaced by the detail template height. Each record
        /// gives one row made of one cell per group field followed by the body cells of the detail
        /// template.
        /// </summary>
        public void UpdateDetailsRow(List<ReportData> reportDataList, ReportModel reportModel, int batchRowStartIndex, double defaultRowHeight, bool hasGroups, List<string> groupFields, int HasGroupStartingRowCount)
        {
            var tablixDetailTemplateRow = this.TableModel.TablixBody.TablixRows[HasGroupStartingRowCount];
            defaultRowHeight = tablixDetailTemplateRow.Height.PixelValue;
            for (int i = 0; i < reportDataList.Count; i++)
            {
                var tablixRow = new TablixRow
                {
                    CellInfo = new List<TablixCellInfo>(),
                    MaxRowHeight = defaultRowHeight
                };
                if (hasGroups)
                {
                    for (int j = 0; j < groupFields.Count; j++)
                    {
                        var groupCellInfo = PopulateGroupCellInfo(reportModel, j);
                        tablixRow.CellInfo.Add(groupCellInfo);
                    }
                }

                for (int colIndex = 0; colIndex < this.TableModel.TablixBody.TablixColumns.Count; colIndex++)
                {
                    TablixCell templateCell = tablixDetailTemplateRow.TablixCells[colIndex];
                    // GetModel and expression evaluation see the flag only while the detail cell's
                    // model is being created.
                    Model.ExpressionEngine.IsDetailRow = true; // Set the flag to indicate that this is a detail row.
                    var itemModelInfo = CreateHeaderCell(templateCell, reportModel, colIndex);

                    if (itemModelInfo?.ColumnSpan > 1)
                    {
                        AddColSpannedCells(tablixRow.CellInfo, itemModelInfo, itemModelInfo.ColumnSpan);
                        colIndex += itemModelInfo.ColumnSpan - 1;
                    }
                    else
                    {
                        tablixRow.CellInfo.Add(itemModelInfo);
                    }
                    Model.ExpressionEngine.IsDetailRow = false; // Reset the flag after processing the cell.
                }
                // In CSV export each record is bound, turned into text and disposed along with its
                // row, so nothing is kept in Data. Model.CommonProperties must be non-null here.
                if (Model.CommonProperties.ReportWriter != null && Model.CommonProperties.ReportWriter.ExportFormat.ToLower() == "csv")
                {
                    var reportData = reportDataList[i];
                    Model.ExpressionEngine.Data = reportData;
                    EvaluateCsvData(tablixRow);
                    reportData.Dispose();
                    tablixRow.Dispose();
                    reportData = null;
                    tablixRow = null;
                }
                else if (this.Data != null && !this.Data.ContainsKey(batchRowStartIndex + i))
                {
                    this.Data.Add(batchRowStartIndex + i, tablixRow);
                }
            }
        }

        /// <summary>
        /// Depth first: the member's own header cell, then the cells of all its descendants in
        /// order, so a two-level group gives [outer, inner].
        /// </summary>
        internal List<TablixCellInfo> BuildGroupHeaderRow(
                                        ReportModel reportModel,
                                        TablixMember member)
        {
            var cellList = new List<TablixCellInfo>();
            if (member != null)
            {
                if (member.TablixHeader?.CellContents?.ReportItem != null)
                {
                    var model = reportModel.GetModel(member.TablixHeader.CellContents.ReportItem, IsTablixChild, KeepTogether, DataSetName);
                    cellList.Add(new TablixCellInfo
                    {
                        ItemModel = model,
                        Height = model.Height,
                        Width = model.Width
                    });
                }
            }
            if (member.TablixMembers != null && member.TablixMembers.Count > 0)
            {
                foreach (var tablixMember in member.TablixMembers)
                {
                    cellList.AddRange(BuildGroupHeaderRow(reportModel, tablixMember));
                }

            }
            return cellList;
        }
        internal void EvaluateTableOnDemand(List<ReportData> reportDataList, ReportModel reportModel, int batchRowStartIndex)
        {
            // Nothing to evaluate without built rows or records.
            if (this.Data == null || this.Data.Count == 0 || reportDataList == null)
            {
                return; // No data to evaluate
            }
            // Extract group fields from row hierarchy
            var rowMembers = this.TableModel?.RowHierarchies?.TablixMembers;
            int groupCount = 0;
            double height = 0;

            // GroupStateList is created once with an empty slot per group level and then kept
            // across batches, so a group value that runs into the next batch keeps growing the
            // same header's RowSpan.
            if (rowMembers != null)
            {
                groupCount = ExtractGroupFields(rowMembers).Count;
                if (groupCount > 0 && GroupStateList == null)
                {
                    GroupStateList = new List<Tuple<int, SortedList<string, TablixCellInfo>>>();
                    for (int rowIndex = 0; rowIndex < groupCount; rowIndex++)
                    {
                        GroupStateList.Add(Tuple.Create(0, (SortedList<string, TablixCellInfo>)null));
                    }
                }
            }
            // Later batches have no static header rows, so records bind from the first row. This
            // runs after ExtractGroupFields has set the index again.
            if (batchRowStartIndex != 0)
            {
                GroupMemberStartIndex = 0;
            }
            if (this.TableModel.TablixBody.TablixRows.Count > 0 && this.Data.Count > 0)
            {
                // i counts rows and batchRowStartIndex walks the Data keys in step. Rows before
                // GroupMemberStartIndex keep the current binding; for example, with one header
                // row, i=0 is the header and i=1 binds record 0.
                for (int i = 0; i < this.Data.Count;)
                {
                    height = 0;
                    var cellRow = this.Data[batchRowStartIndex];
                    // Table data update
                    if (i >= GroupMemberStartIndex) // Check if the row shoulld be updated with data..
                        Model.ExpressionEngine.Data = reportDataList[i - GroupMemberStartIndex];

                    for (var cellIndex = 0; cellIndex < cellRow.CellInfo.Count; cellIndex++)
                    {
                        var cellInfo = cellRow.CellInfo[cellIndex];
                        if (cellInfo == null || cellInfo.ItemModel == null)
                            continue;

                        var itemModeler = cellInfo.ItemModel;
                        if (itemModeler == null)
                            continue;

                        // A model with no size yet gets its height and width from
                        // UpdateTablixCells before it is evaluated.
                        if (itemModeler.Height == 0 && itemModeler.Width == 0)
                            UpdateTablixCells(cellInfo, 1, cellIndex, groupCount);

                        itemModeler.Evaluate();

                        // Runs after Evaluate because size depends on the evaluated text.
                        itemModeler.UpdateSize(); //we need to call after the Evaluate to get the sizes
                        if (itemModeler is TextboxModel tm)
                        {
                            //paragraph row span calculation
                            string text = null;
                            // The first run of the first paragraph is used as the group value for
                            // comparison.
                            if (tm.ParaExpval != null && tm.ParaExpval.Count > 0)
                            {
                                var para = tm.ParaExpval[0];
                                if (para?.Runs != null && para.Runs.Count > 0)
                                {
                                    text = para.Runs[0].RunText?.ToString();
                                }
                            }
                            //build row group header widths
                            if (cellIndex < groupCount)
                            {
                                // Same text as the current group at this level: the cell is
                                // removed and the group's first cell grows by one row. For
                                // example, "East", "East", "West" in column 0 give the first row
                                // RowSpan 2, a null cell in the second row, and a new header with
                                // RowSpan 1 in the third.
                                if ((GroupStateList[cellIndex] is Tuple<int, SortedList<string, TablixCellInfo>> groupValue) && !string.IsNullOrEmpty(text) && groupValue.Item2?.ContainsKey(text) == true)
                                {
                                    cellRow.CellInfo[cellIndex] = null;
                                    var groupRow = groupValue.Item2.Values.First();
                                    if (groupRow != null)
                                        groupRow.RowSpan += 1;

                                    if (GroupStateList != null)
                                    {
                                        // If this is a new batch
                                        if ((Data != null && Data.Count > 0) && GroupStateList[cellIndex].Item1 < Data.Keys.First())
                                        {
                                            PreviousBatchGroupInfo = new List<string>() { $"{GroupStateList[cellIndex].Item1}-{cellIndex}-{groupRow.RowSpan}" };
                                        }
                                    }
                                }
                                else
                                {
                                    // A new group value starts a new slot with this row's cell.
                                    // IsHeader matters because UpdateGroupHeight reads spans only
                                    // from header rows.
                                    GroupStateList[cellIndex] = Tuple.Create(batchRowStartIndex, new SortedList<string, TablixCellInfo>() { { text ?? string.Empty, this.Data[batchRowStartIndex].CellInfo[cellIndex] } });
                                    this.Data[batchRowStartIndex].IsHeader = true;
                                    var cell = this.Data[batchRowStartIndex].CellInfo[cellIndex];
                                    if (cell != null)
                                    {
                                        cell.RowSpan = 1;
                                        // Toggle state is applied only to rows bound to a record.
                                        if (i >= GroupMemberStartIndex)
                                        {
                                            // Hide and Toggle Action
                                            UpdateGroupToggleCell(cell, Model.ExpressionEngine.Data as ReportData, cellIndex, groupCount, itemModeler);
                                        }
                                    }

                                    // Deeper levels are cleared, so an inner value that repeats
                                    // under a new outer value starts a new span.
                                    for (int nestedRow = cellIndex + 1; nestedRow < groupCount; nestedRow++)
                                    {
                                        GroupStateList[nestedRow] = Tuple.Create(i, (SortedList<string, TablixCellInfo>)null);
                                    }
                                }
                            }
                            // Set the height based on the calculated size (will be used for column group header height)
                            tm.Height = itemModeler.ActualHeight;
                            if (tm.Height > height)
                            {
                                height = tm.Height;
                            }
                        }
                    }
                    // RowHeights gains one entry per evaluated row, across all batches.
                    RowHeights.Add(height);
                    cellRow.MaxRowHeight = height;
                    i++;
                    batchRowStartIndex++;
                }
            }
            // Repeat-row heights are read once, from rows whose keys equal the repeating member
            // indices.
            if (!IsTableRepeatRowListPrepared && EnableRepeatOnNewPage && TableRepeatRowList != null && TableRepeatRowList.Count > 0)
            {
                for (int i = 0; i < this.TableModel?.RowHierarchies?.TablixMembers.Count; i++)
                {
                    if (TableRepeatRowList.ContainsKey(i))
                    {
                        TableRepeatRowList[i] = this.Data[i].MaxRowHeight;
                    }
                }
                IsTableRepeatRowListPrepared = true;
            }
            // Data is not empty here because of the first check, so Last() has a row to return.
            LastProcessedRowCount = this.Data.Last().Key;
        }
        internal void UpdateGroupToggleCell(TablixCellInfo cellInfo, ReportData reportData, int columnIndex, int groupFieldCount, IReportItemModeler itemModel)
        {
            if (cellInfo.ItemModel != null && reportData != null)
            {
                // Joins ToggleGroupKey1 up to ToggleGroupKeyN from the record, where N is the
                // column index plus one; missing keys are skipped. Column 1 with values "A" and
                // "B" gives "A-B".
                var key = string.Join("-", Enumerable.Range(1, columnIndex + 1).Where(i => reportData.HashTable.ContainsKey("ToggleGroupKey" + i)).Select(i => reportData.HashTable["ToggleGroupKey" + i].ToString()));
                if (key != null)
                {
                    cellInfo.ToggleGroupKey = key;
                }
                // A saved expand or collapse state for this key sets the cell item's toggle.
                if (ToggleGroupsState != null && ToggleGroupsState.ContainsKey(cellInfo.ToggleGroupKey))
                    itemModel.IsToggle = ToggleGroupsState[cellInfo.ToggleGroupKey];
            }
        }
        /// <summary>
        /// Height comes from the body row at rowIndex. Width comes from the top-level member's
        /// header Size for a group column, or from the body column at colIndex minus groupCount;
        /// with groupCount 2, colIndex 3 uses column 1.
        /// </summary>
        internal void UpdateTablixCells(TablixCellInfo cellInfo, int rowIndex, int colIndex, int groupCount)
        {
            if (cellInfo == null || cellInfo.ItemModel == null || tablixItem?.TablixBody?.TablixRows == null)
                return;

            if (rowIndex < tablixItem.TablixBody.TablixRows.Count)
            {
                var currentRow = tablixItem.TablixBody.TablixRows[rowIndex];
                if (currentRow?.Height != null)
                {
                    cellInfo.ItemModel.Height = currentRow.Height.PixelValue;
                }
            }

            if (colIndex < groupCount)
            {
                var columnGroups = this.TableModel?.RowHierarchies?.TablixMembers;

                if (columnGroups != null && colIndex < columnGroups.Count)
                {
                    var currentGroup = columnGroups[colIndex];
                    var currentGroupSize = currentGroup?.TablixHeader?.Size;

                    if (currentGroupSize != null)
                    {
                        cellInfo.ItemModel.Width = currentGroupSize.PixelValue;
                    }
                }
            }
            else
            {
                var columnList = this.TableModel?.TablixBody?.TablixColumns;
                int correctedColumnIndex = colIndex - groupCount;
                if (columnList != null && correctedColumnIndex < columnList.Count)
                {
                    var currentGroupSize = columnList[correctedColumnIndex]?.Width;
                    if (currentGroupSize != null)
                    {
                        cellInfo.ItemModel.Width = currentGroupSize.ToPixels();
                    }
                }
            }
        }



        internal TablixCellInfo CreateHeaderCell(
                                TablixCell templateCell,
                                ReportModel reportModel,
                                int colIndex)
        {
            // Returns null for an empty cell; callers store the null as a blank position.
            if (templateCell?.CellContents?.ReportItem == null) return null;

            ReportItem reportItemInfo = templateCell.CellContents.ReportItem;

            var model = reportModel.GetModel(reportItemInfo, IsTablixChild, KeepTogether, DataSetName);

            var cell = new TablixCellInfo
            {
                ItemModel = model,
                Height = model != null ? model.Height : 0,
                Width = ColumnWidths[ColumnWidths.Count - this.TableModel.TablixBody.TablixColumns.Count + colIndex],
            };

            // ColumnSpan is set only for spans greater than one; other cells keep the default.
            if (templateCell.CellContents.ColSpan > 1)
                cell.ColumnSpan = templateCell.CellContents.ColSpan;

            return cell;
        }

        /// <summary>
        /// Covered positions hold null, which evaluation and CSV output skip.
        /// </summary>
        private void AddColSpannedCells(List<TablixCellInfo> targetList,
                                        TablixCellInfo cellInfo,
                                        int colSpan)
        {
            targetList.Add(cellInfo);

            for (int c = 1; c < colSpan; c++)
            {
                targetList.Add(null);
            }
        }

        /// <summary>
        /// Depth first, so a parent's field comes before its children's. Besides the field list it
        /// sets GroupMemberStartIndex, hasDetailsGroup and the repeat-row list, which later layout
        /// reads.
        /// </summary>
        internal List<string> ExtractGroupFields(List<TablixMember> members)
        {
            List<string> groupFields = new List<string>();

            for (int index = 0; index < members.Count; index++)
            {
                var member = members[index];
                string group = ExtractGroupField(member);

                if (!string.IsNullOrEmpty(group))
                {
                    groupFields.Add(group);
                }

                // Check for nested rows inside each top-level row
                if (member.TablixMembers != null && member.TablixMembers.Count > 0)
                {
                    groupFields.AddRange(ExtractGroupFields(member.TablixMembers)); // Recursively add nested group fields
                }

                // This runs after the recursion, so the outer member's position wins over any
                // nested position written during it.
                if (!string.IsNullOrEmpty(group))
                {
                    GroupMemberStartIndex = index;
                }
                else if (member.Group != null)
                {
                    hasDetailsGroup = true;
                    GroupMemberStartIndex = index;
                }

                // Build Repeat OnNewPage
                if (member.RepeatOnNewPage)
                {
                    EnableRepeatOnNewPage = true;
                    if (TableRepeatRowList == null)
                    {
                        TableRepeatRowList = new Dictionary<int, double>();
                    }
                    // Keyed by the member's index within its own list, so a nested member and a
                    // top-level member at the same position share one key.
                    if (!TableRepeatRowList.ContainsKey(index))
                    {
                        TableRepeatRowList.Add(index, 0);
                    }
                }
            }

            return groupFields;
        }

        /// <summary>
        /// Starts at the first top-level member that has a Group and goes down through first
        /// children `level` times, stopping early at a leaf, so a deeper level than exists reuses
        /// the deepest header. The group name used for evaluation is always that of the top member.
        /// </summary>
        internal TablixCellInfo PopulateGroupCellInfo(ReportModel reportModel, int level)
        {
            TablixRowHierarchy hierarchy = this.TableModel?.RowHierarchies;

            if (hierarchy == null || hierarchy.TablixMembers.Count == 0)
                return new TablixCellInfo() { };

            TablixMember member = hierarchy.TablixMembers.Where(cs => cs.Group != null).ToList().FirstOrDefault();
            Model.ExpressionEngine.CurrentGroupName = member?.Group?.Name;
            // Traverse down to the required level
            for (int i = 0; i < level; i++)
            {
                if (member?.TablixMembers == null || member.TablixMembers.Count == 0)
                    break;
                member = member.TablixMembers[0]; // Go deeper
            }

            // The member reached must have a TablixHeader with CellContents.
            var reportItem = member.TablixHeader.CellContents.ReportItem;
            IReportItemModeler model = null;

            if (reportItem != null)
                model = reportModel.GetModel(reportItem, IsTablixChild, KeepTogether, DataSetName); // Correct nested level item

            return new TablixCellInfo
            {
                ItemModel = model,
                Height = model != null ? model.Height : 0,
                Width = model != null ? model.Width : 0
            };
        }

        internal string ExtractGroupField(TablixMember member)
        {
            if (member == null) return null;

            var group = member.Group;
            if (group == null) return null;

            GroupExpressions groupExpressions = group.GroupExpressions;
            if (groupExpressions == null) return null;

            // Uses only the first group expression: "=Fields!Region.Value" becomes "Region". Other
            // expressions come back with only those two parts removed.
            return groupExpressions.FirstOrDefault()?.Value?.Replace("=Fields!", "")?.Replace(".Value", "");
        }


        /// <summary>
        /// Runs on a worker task in the constructor and adds the aggregates found in every body
        /// cell to the query model.
        /// </summary>
        internal void FetchTablixCellContent(QueryBuilderModel queryBuilderModel)
        {
            // Ensure tablix body is available
            if (tablixItem == null || tablixItem.TablixBody == null || tablixItem.TablixBody.TablixRows == null)
                return;

            var tablixRows = tablixItem.TablixBody.TablixRows;

            // Iterate through all rows
            for (int rowIndex = 0; rowIndex < tablixRows.Count; rowIndex++)
            {
                var cells = tablixRows[rowIndex].TablixCells;

                // Iterate through all cells in the row
                for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
                {
                    PopulateAggregatedFieldInformation(cells[cellIndex].CellContents, queryBuilderModel);
                }
            }
        }

        internal void PopulateAggregatedFieldInformation(CellContents TablixCellContents, QueryBuilderModel queryBuilderModel)
        {
            // Only textboxes are scanned, covering every run of every paragraph.
            if (TablixCellContents?.ReportItem is TextBox tb)
            {
                var paragraphs = tb.Paragraphs;
                for (int paramIndex = 0; paramIndex < paragraphs.Count; paramIndex++)
                {
                    var textRuns = paragraphs[paramIndex].TextRuns;
                    for (int runIndex = 0; runIndex < textRuns.Count; runIndex++)
                    {
                        List<AggregationField> aggregationFields = ValidateExpression(textRuns[runIndex].Value);
                        if (aggregationFields != null && aggregationFields.Count > 0)
                        {
                            // Ensure no duplicate FieldName+AggregationType is added
                            lock (queryBuilderModel.AggregationFields)
                            foreach (var field in aggregationFields)
                            {
                                if (!queryBuilderModel.AggregationFields.Any(existing =>
                                        string.Equals(existing.FieldName, field.FieldName, StringComparison.OrdinalIgnoreCase) &&
                                        string.Equals(existing.AggregationType.ToString(), field.AggregationType.ToString(), StringComparison.OrdinalIgnoreCase)))
                                {
                                    queryBuilderModel.AggregationFields.Add(field);
                                }
                            }
                        }
                    }
                }
            }
        }

        private List<AggregationField> ValidateExpression(string expression)
        {
            // The regex check avoids calling the expression engine for plain expressions. A null
            // result means there is nothing to add.
            if (!HasAggregateFunctions(expression))
                return null;

            var fields = Model.ExpressionEngine.ExtractDataExtension(expression);
            if (fields.Count() <= 0)
                return null;

            return fields;
        }

        /// <summary>
        /// Matches a known aggregate name, then Fields!Name.Value, an optional quoted scope, and a
        /// closing bracket. "=Sum(Fields!Amount.Value)" and "Sum(Fields!Amount.Value, "DS1")"
        /// match; "=Fields!Amount.Value" and "=Sum(Fields!Amount.Value * 2)" do not.
        /// </summary>
        public bool HasAggregateFunctions(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return false;

            // Remove leading '=' if present and trim whitespace
            expression = expression.TrimStart('=').Trim();

            // Regex to match aggregate functions with Fields!<FieldName>.Value pattern, ignoring template patterns
            string aggregatePattern = @"\b(Sum|Avg|Count|CountDistinct|CountRows|Max|Min|StDev|StDevP|Var|VarP|First|Last|Previous|RunningValue|RowNumber|Aggregate|Union)\s*\(\s*Fields!([^.]+)\.Value(?:\s*,\s*""([^""]+)"")?\s*\)";
            return Regex.IsMatch(expression, aggregatePattern, RegexOptions.IgnoreCase);
        }

        // Populate Group Information for both Rows and Columns Group
        private void PopulateGroupInformation(QueryBuilderModel queryBuilderModel)
        {
            // Only the row hierarchy is scanned. Toggle tracking starts if any toggle items exist
            // after the scan, and a saved toggle state dictionary is kept if one already exists.
            ProcessTablixMembers(tablixItem?.TablixRowHierarchy?.TablixMembers, queryBuilderModel, false);
            if (Model.ToggleItems.Count > 0 && queryBuilderModel != null)
            {
                IsToggle = true;
                if (ToggleGroupsState == null)
                    ToggleGroupsState = new Dictionary<string, bool>();
            }
        }

        // Recursively Process Nested Hierarchies for Group & Column Group Information
        internal void ProcessTablixMembers(IEnumerable<TablixMember> tablixMembers, QueryBuilderModel queryBuilderModel, bool isChildGroup)
        {
            if (tablixMembers == null) return;

            var members = tablixMembers.ToList();
            for (int index = 0; index < members.Count; index++)
            {
                var member = members[index];
                // A member with group expressions is added with the given child flag; a member
                // with sort expressions is added as a top-level entry.
                if (member.Group != null && member.Group.GroupExpressions != null && member.Group.GroupExpressions.Count > 0)
                    queryBuilderModel.AddGroupModel(member, queryBuilderModel.GroupExpressions, isChildGroup);


                if (member.SortExpressions != null && member.SortExpressions.Count > 0)
                    queryBuilderModel.AddGroupModel(member, queryBuilderModel.GroupExpressions, false);

                if (member.TablixHeader != null && member.TablixHeader.CellContents != null)
                {
                    PopulateAggregatedFieldInformation(member.TablixHeader.CellContents, queryBuilderModel);
                }

                //Toggle Visibility Item
                if (Model.ToggleItems != null && member.Visibility != null && !string.IsNullOrEmpty(member.Visibility.ToggleItem))
                    Model.ToggleItems.Add(member.Visibility.ToggleItem);

                // Nested members are added as child groups; TablixMembers must be non-null on
                // every member.
                if (member.TablixMembers.Count > 0)
                    ProcessTablixMembers(member.TablixMembers, queryBuilderModel, true);
            }
        }

        internal void SaveCurrentBatchData()
        {
            try
            {
                var key = LastProcessedRowCount;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error Saving Cache data: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Each cell is evaluated against the current record, and its text plus a comma is
        /// appended; a non-textbox cell adds only the comma, so cells "A" and "B" give "A,B,". Cell
        /// models are released right after, to keep memory low during export. CsvTextData must
        /// already exist.
        /// </summary>
        internal void EvaluateCsvData(TablixRow tablixRow)
        {
            string csvRowData = string.Empty;
            if (tablixRow != null && tablixRow.CellInfo != null)
            {
                for (var cellIndex = 0; cellIndex < tablixRow.CellInfo.Count; cellIndex++)
                {
                    var cellInfo = tablixRow.CellInfo[cellIndex];
                    if (cellInfo == null || cellInfo.ItemModel == null)
                        continue;

                    cellInfo.ItemModel.Evaluate();
                    csvRowData += (cellInfo.ItemModel as TextboxModel)?.GetTablixCellText(cellInfo.ItemModel) + ",";

                    // Dispose after CSV export
                    cellInfo.ItemModel.DisposeReportItemObj();
                    cellInfo.ItemModel.DisposeClonedReportItemObj();
                    cellInfo.ItemModel = null;
                }
            }
            CsvTextData.Add(csvRowData);
        }

        internal void EvaluateTablixProperties()
        {
            // Hidden tablixes keep their previous style values.
            if (Hidden)
                return;

            //Evaluate BackGroundColor
            if (BackGroundColorExp != null)
                BackGroundColorExpVal = GetEvalExpressionString(BackGroundColorExp);

            //Evaluate BorderStyle
            if (!Model.DisableBorderEval)
            {
                if (this.BorderExp != null)
                {
                    // The result of GetBorderEval replaces the object created just before.
                    if (BorderExpVal == null)
                        BorderExpVal = new BorderExpval();
                    BorderExpVal = GetBorderEval(this.BorderExp);
                }
            }
        }
        /// <summary>
        /// Builds CSV rows from a batch through the same template code that normal layout uses; the
        /// CSV check inside it turns rows into text instead of storing them.
        /// </summary>
        public void PopulateCsvTableOnDemand(List<ReportData> reportDataList, ReportModel reportModel, bool isCsvExport)
        {
            if (reportDataList == null || reportDataList.Count == 0 || this.TableModel == null || this.TableModel.TablixBody == null)
                return;
            if (CsvTextData == null)
                CsvTextData = new List<string>();
            int startingRowCount = LastExportFetchCount > 0 ? LastExportFetchCount : CsvTextData.Count;
            GenerateMatrixTemplate(reportDataList, reportModel, startingRowCount);
        }

        /// <summary>
        /// The order matters: visibility first, then old batches and group state are released,
        /// counters are set to zero, and the first batch is fetched from row 0 before the style
        /// properties are evaluated.
        /// </summary>
        public override void Evaluate()
        {
            //If error occurred during data fetching and parsing
            if (HasError())
            {
                base.Evaluate();
                return;
            }

            if (IsItemHidden())
                Hidden = true;

            if (!Hidden)
            {
                // Evaluate Hidden property
                if (!string.IsNullOrEmpty(HiddenExpKey))
                    Hidden = TryParse<bool>(GetEvalExpressionString(HiddenExpKey));
                else
                    Hidden = false;
                if (!IsFileStorageEnable)
                    DeleteInMemoryData();

                if (GroupStateList != null)
                {
                    // Group header cells held in the state are disposed before the state is
                    // dropped, so the new evaluation starts without open groups.
                    foreach (Tuple<int, SortedList<string, TablixCellInfo>> tuple in GroupStateList)
                    {
                        if (tuple.Item2 == null)
                            continue;
                        foreach (KeyValuePair<string, TablixCellInfo> nestedPair in tuple.Item2)
                        {
                            nestedPair.Value?.Dispose();
                        }
                    }
                    GroupStateList.Clear();
                    GroupStateList = null;
                }


                // Matrix Batch Data Source Reset
                LastFetchDataCount = 0;
                LastNormalLayoutFetchCount = 0;
                LastPrintLayoutFetchCount = 0;
                Model.LastStorageDataCount = 0;
                LastProcessedRowCount = 0;

                //Matrix Data Reset
                UpdateTableDataFetch(LastFetchDataCount);
                // Evaluate rest of the items
                EvaluateItemProperties();
            }
        }

        /// <inheritdoc/>
        public override void EvaluateItemProperties()
        {
            EvaluateTablixProperties();
        }

        /// <inheritdoc/>
        public override bool UpdateSize()
        {
            // If the base class has handled sizing, nothing more is done. Otherwise the tablix's
            // data and dataset engine are pushed so expressions in its cells resolve against its
            // own dataset.
            if (base.UpdateSize())
                return true;

            Model.PushData();
            Model.PushReportDataSetEngine(DataSetName);
            Model.ExpressionEngine.DataSetName = DataSetName;  // Update DataSetName to ExpressionEngine
            IsUpdateSizeStarted = true;

            return true;
        }

        /// <inheritdoc/>
        public override bool UpdateWidth(double firstPageWidth, LayoutReportItemModel locationInfo, double preferredWidth, ReportItemViewMode itemViewMode)
        {
            // Column pages are built only when no no-rows message is set; with a message the page
            // lists stay empty. The result is stored per view mode and the working lists are set
            // to null.
            if (base.UpdateWidth(firstPageWidth, locationInfo, preferredWidth, itemViewMode))
                return true;
            pageColumnWidth = 0;
            pageColumnInfos = new List<ColumnInfo>();
            pageColumnIndices = new List<SizeWH>();

            if (string.IsNullOrEmpty(NoRowsMessageExp) && string.IsNullOrEmpty(NoRowsMessage))
                UpdateGroupWidth(preferredWidth, locationInfo, itemViewMode);

            if (itemViewMode == ReportItemViewMode.Print)
            {
                PrintPageColumnCount = pageColumnInfos.Count;
                printPageColumnInfo = pageColumnInfos;
            }
            else
            {
                pageColumnInfo = pageColumnInfos;
            }
            pageColumnInfos = null;
            pageColumnIndices = null;

            return true;
        }

        /// <inheritdoc/>
        public override bool UpdateHeight(double firstPageHeight, LayoutReportItemModel locationInfo, double preferredHeight, ReportItemViewMode itemViewMode)
        {
            // Last results for this mode are cleared before the base check, so a pass the base
            // class handles leaves them null.
            if (itemViewMode == ReportItemViewMode.Normal)
            {
                PageSizes = null;
                pageSizesList = null;
            }
            else
            {
                PrintPageSizes = null;
                printPageSizesList = null;
            }

            if (base.UpdateHeight(firstPageHeight, locationInfo, preferredHeight, itemViewMode))
                return true;
            resetPageNumbers = new List<int>();
            actualHeight = 0;
            pageCount = 0;
            this.pageHeight = 0;
            pageRowIndices = new List<SizeWH>();
            pageSizes = new List<TablixPageInfo>();
            // Uses the column pages that UpdateWidth produced for the same mode, so UpdateWidth
            // must run first.
            pageColumnSizes = itemViewMode == ReportItemViewMode.Print ? printPageColumnInfo : pageColumnInfo ;

            if (string.IsNullOrEmpty(NoRowsMessage))
            {
                // After a drill-down every batch is fetched and laid out again; otherwise the rows
                // already in Data are laid out.
                if (Model.IsDrillDown)
                    UpdateToggleData(itemViewMode, locationInfo, preferredHeight);
                else
                    UpdateGroupHeight(itemViewMode, locationInfo, preferredHeight);
            }
            locationInfo.TotalPages = pageSizes.Count;
            List<ReportPageInfo> reportPageInfo = null;
            reportPageInfo = pageSizes.Cast<ReportPageInfo>().ToList<ReportPageInfo>();

            if (itemViewMode == ReportItemViewMode.Print)
            {
                PrintPageSizes = pageSizes;
                printPageSizesList = reportPageInfo;
            }
            else if (itemViewMode == ReportItemViewMode.Normal)
            {
                PageSizes = pageSizes;
                pageSizesList = reportPageInfo;
            }
            // With a no-rows message the item keeps its own height; otherwise it takes the full
            // preferred height.
            if (!string.IsNullOrEmpty(NoRowsMessage))
                locationInfo.ActualHeight = ActualHeight;
            else
                locationInfo.ActualHeight = preferredHeight;

            return true;
        }

        /// <summary>
        /// Lays out the rows of the current batch onto pages, continuing the page left open by the
        /// previous batch in the same mode. abortHeight is the usable page height.
        /// </summary>
        public bool UpdateGroupHeight(ReportItemViewMode itemViewMode, LayoutReportItemModel locationInfo, double abortHeight)
        {
            int lastFetchDataCount = 0;
            currentRowGroupHeaderInfo = new Dictionary<int, string>();
            if (itemViewMode == ReportItemViewMode.Print)
            {
                if (printLayoutGroupHeaderInfo == null)
                    printLayoutGroupHeaderInfo = new Dictionary<int, string>();
                lastFetchDataCount = LastPrintLayoutFetchCount;
                currentRowGroupHeaderInfo = printLayoutGroupHeaderInfo;
            }
            else if (itemViewMode == ReportItemViewMode.Normal)
            {
                if (normalLayoutGroupHeaderInfo == null)
                    normalLayoutGroupHeaderInfo = new Dictionary<int, string>();
                lastFetchDataCount = LastNormalLayoutFetchCount;
                currentRowGroupHeaderInfo = normalLayoutGroupHeaderInfo;
            }
            // Starts one row after the last row laid out in this mode; for example, 49 gives 50.
            int startCount = lastFetchDataCount == 0 ? lastFetchDataCount : lastFetchDataCount + 1;
            int rowCount = this.Data != null && this.Data.Count > 0 ? this.Data.Count : LastFetchDataCount;
            for (int i = 0; i < rowCount; i++)
            {
                double bodyTop = 0;
                // A row not found in any loaded batch is skipped, but the index still moves on.
                var RowProperty = GetBatchData(startCount);
                if (RowProperty != null)
                {
                    // Populate Row Group Header Information
                    if (RowProperty.IsHeader && RowProperty.CellInfo != null && RowProperty.CellInfo.Count > 0)
                    {
                        for (var cellIndex = 0; cellIndex < RowProperty.CellInfo.Count; cellIndex++)
                        {
                            if (RowProperty.CellInfo[cellIndex] != null && RowProperty.CellInfo[cellIndex].ItemModel != null)
                            {
                                var cellInfo = RowProperty.CellInfo[cellIndex];

                                // If cell has Rowspan, need to populate the row group header width details.
                                if (cellInfo.RowSpan > 1)
                                {
                                    string key = startCount.ToString() + "-" + cellIndex;
                                    if (!currentRowGroupHeaderInfo.ContainsKey(cellIndex))
                                        currentRowGroupHeaderInfo.Add(cellIndex, key);
                                    else
                                        currentRowGroupHeaderInfo[cellIndex] = key;
                                }
                            }
                        }
                    }

                    // The item's top offset counts only on the first page.
                    if (pageCount == 0)
                    {
                        bodyTop = locationInfo.ActualTop;
                    }
                    // When the row does not fit, it is still added to the current page before the
                    // page closes. With abortHeight 500, pageHeight 480 and a 30px row, 510 > 500,
                    // so the page closes at 510.
                    if (pageHeight + RowProperty.MaxRowHeight + bodyTop > abortHeight)
                    {
                        UpdatePageHeight(startCount, RowProperty.MaxRowHeight);
                        actualHeight += pageHeight;
                        AddPage();
                    }
                    else if (EnableRepeatOnNewPage && pageCount != 0 && pageHeight == 0 && TableRepeatRowList.Count > 0)
                    {
                        foreach (var repeatItem in TableRepeatRowList)
                        {
                            UpdatePageHeight(repeatItem.Key, repeatItem.Value);
                        }
                        UpdatePageHeight(startCount, RowProperty.MaxRowHeight);
                    }
                    else
                    {
                        UpdatePageHeight(startCount, RowProperty.MaxRowHeight);
                    }
                }
                startCount++;
            }

            // Update last record size
            if (rowEndProcessed && pageHeight > 0)
            {
                UpdateEndPage(true);
            }
            // State is saved back to the print or normal fields so the next pass in the same mode
            // continues from here.
            if (itemViewMode == ReportItemViewMode.Print)
            {
                printLayoutGroupHeaderInfo = currentRowGroupHeaderInfo;
                printLayoutRowEndProcessed = rowEndProcessed;
                if (this.Data != null && this.Data.Count > 0)
                {
                    Model.LastStorageDataCount = LastPrintLayoutFetchCount = LastProcessedRowCount;
                }
            }
            else if (itemViewMode == ReportItemViewMode.Normal)
            {
                normalLayoutGroupHeaderInfo = currentRowGroupHeaderInfo;
                if (this.Data != null)
                {
                    Model.LastStorageDataCount = LastNormalLayoutFetchCount = LastProcessedRowCount;
                }
                normalLayoutRowEndProcessed = rowEndProcessed;
            }
            return true;
        }

        /// <summary>
        /// Copies the toggle state into the query, fetches the dataset from startIndex, and builds
        /// and evaluates rows from the result. A result that is not a List of ReportData becomes
        /// null, which is treated as the end of data.
        /// </summary>
        public void UpdateTableDataFetch(long startIndex, long endIndex = 0)
        {
            if (QueryBuilderModel != null)
            {
                QueryBuilderModel.ToggleInformation.CurrentToggleGroupKey = Model.CurrentToggleGroupKey;
                QueryBuilderModel.ToggleInformation.HasToggle = IsToggle;
                QueryBuilderModel.ToggleInformation.ToggleGroupsState = ToggleGroupsState;
                QueryBuilderModel.ItemType = ModelType.TablixModel;
            }

            Model.ProcessedData.UpdateDataSet(DataSetName, startIndex, 0, Model.ProcessedData.GenerateQuery(QueryBuilderModel, DataSetName));
            // The pending toggle key applies to one fetch only.
            Model.CurrentToggleGroupKey = null;

            var processedData = Model.ProcessedData.DataSourceObjects[DataSetName] as List<ReportData>;
            PopulateTableOnDemand(processedData, Model);
        }

        public void DeleteCacheFile()
        {
        }
        /// <summary>
        /// Disposes every stored row before dropping the batch cache.
        /// </summary>
        public void DeleteInMemoryData()
        {
            if (InMemoryData != null && InMemoryData.Count > 0)
            {
                foreach (var outerKeyValues in InMemoryData)
                {
                    foreach (var nestedKeyValues in outerKeyValues.Value)
                    {
                        nestedKeyValues.Value?.Dispose();
                    }
                }
                InMemoryData.Clear();
                InMemoryData = null;
            }
        }
        /// <summary>
        /// TablixModel On Demand Drill up and down update the date with last start count.
        /// </summary>
        /// <param name="itemViewMode">The item view mode.</param>
        /// <param name="locationInfo">The location info model.</param>
        /// <param name="abortHeight">The height.</param>
        public void UpdateToggleData(ReportItemViewMode itemViewMode, LayoutReportItemModel locationInfo, double abortHeight)
        {
            // A batch size is used only for server processing; otherwise it is 0 and the whole
            // earlier range is fetched in one pass.
            int dataFetchLimitPerBatch = Model.PerformanceSetting != null && Model.PerformanceSetting.ProcessingEngine == ProcessingEngine.ServerProcessing ? Model.PerformanceSetting.DataFetchLimitPerBatch : 0;
            // Row count reached before the drill-down; this local hides the property of the same
            // name, which is reset below.
            int LastFetchDataCount = this.LastProcessedRowCount;

            GroupStateList = null;
            normalLayoutGroupHeaderInfo = null;
            TempData = null;
            this.LastFetchDataCount = 0;
            LastPrintLayoutFetchCount = 0;
            LastNormalLayoutFetchCount = 0;
            ProcessedDataCountList = null;
            LastProcessedRowCount = 0;

            if (IsFileStorageEnable)
                DeleteCacheFile();
            else
                DeleteInMemoryData();
            QueryBuilderModel _queryBuilderModel = new QueryBuilderModel();
            GetCommandText(_queryBuilderModel, tablixItem.DataSetName, Model.ReportDataSets);
            // Steps by the batch size, or by the whole count when there is none. 1200 rows with
            // batch 500 fetch from 0, 500 and 1000; with 0 rows the loop does not run.
            for (int index = 0; index < LastFetchDataCount; index += dataFetchLimitPerBatch > 0 ? dataFetchLimitPerBatch : LastFetchDataCount)
            {
                // Data is cleared before each fetch, so each pass keeps only its own batch.
                this.Data = null;
                OnDemandPopulateTable(index, dataFetchLimitPerBatch, itemViewMode, locationInfo, abortHeight);
                if (index > 0 && this.Data != null)
                {
                    LastProcessedRowCount += this.Data.Count;
                }
            }
            Model.IsDrillDown = false;
        }

        /// <summary>
        /// Populates the tablix table on demand with the specified start and end count values, Item view mode, locationInfo, pageHeight.
        /// </summary>
        /// <param name="startIndex">The start count.</param>
        /// <param name="endIndex">The end count.</param>
        /// <param name="itemViewMode">The view Mode of the item.</param>
        /// <param name="locationInfo">The locationInfo Model of the item.</param>
        /// <param name="abortHeight">The pageHeight of the item.</param>
        public void OnDemandPopulateTable(long startIndex, long endIndex, ReportItemViewMode itemViewMode, LayoutReportItemModel locationInfo, double abortHeight)
        {
            try
            {
                //Update TablixModel with data
                UpdateTableDataFetch(startIndex, endIndex);

                UpdateGroupHeight(itemViewMode, locationInfo, abortHeight);

                List<ReportPageInfo> reportPageInfo = null;
                reportPageInfo = pageSizes.Cast<ReportPageInfo>().ToList<ReportPageInfo>();

                locationInfo.TotalPages = pageSizes.Count();

                if (itemViewMode == ReportItemViewMode.Print)
                {
                    // Print layout begins its pages after those already in the print page
                    // dictionary.
                    Model.PageModelFactory.LayoutTopStartPage = Model.PageModelFactory.PrintLayoutPageDictionary.Count;
                    PrintPageSizes = pageSizes;
                    printPageSizesList = reportPageInfo;
                }
                else if (itemViewMode == ReportItemViewMode.Normal)
                {
                    PageSizes = pageSizes;
                    pageSizesList = reportPageInfo;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error populating the ondemand table data: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Updates the group height for the specified ondemand Item view mode, locationInfo, and Height.
        /// </summary>
        /// <param name="itemViewMode">The item view mode.</param>
        /// <param name="locationInfo">The location info model.</param>
        /// <param name="abortHeight">The height.</param>
        public void OnDemandUpdateGroupHeight(ReportItemViewMode itemViewMode, LayoutReportItemModel locationInfo, double abortHeight)
        {
            List<ReportPageInfo> _pageSizesList;
            if (!rowEndProcessed)
            {
                QueryBuilderModel.ItemType = ModelType.TablixModel;
                Model.ProcessedData.UpdateDataSet(DataSetName, LastFetchDataCount, 0, Model.ProcessedData.GenerateQuery(QueryBuilderModel, DataSetName));
                var queryResult = Model.ProcessedData.DataSourceObjects[DataSetName] as List<ReportData>;

                PopulateTableOnDemand(queryResult, Model);

                if (queryResult != null && queryResult.Count > 0)
                {
                    UpdateGroupHeight(itemViewMode, locationInfo, abortHeight);
                }
                else if (rowEndProcessed)
                {
                    UpdateEndPage(true);
                }
            }
            _pageSizesList = null;
            _pageSizesList = pageSizes.Cast<ReportPageInfo>().ToList<ReportPageInfo>();
            locationInfo.TotalPages = pageSizes.Count;

            if (itemViewMode == ReportItemViewMode.Print)
            {
                Model.PageModelFactory.LayoutTopStartPage = Model.PageModelFactory.PrintLayoutPageDictionary.Count;
                PrintPageSizes = pageSizes;
                printPageSizesList = _pageSizesList;
            }
            else if (itemViewMode == ReportItemViewMode.Normal)
            {
                PageSizes = pageSizes;
                pageSizesList = _pageSizesList;
            }
        }

        internal void UpdatePageHeight(int rowIndex, double size)
        {
            // The page height uses the rounded value only when RoundLayoutMeasures is set, but the
            // stored row size is always the rounded value.
            double roundedHeight = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, size, 0);
            var indexSize = new SizeWH();
            indexSize.Index = rowIndex;
            indexSize.Size = roundedHeight;
            pageRowIndices.Add(indexSize);

            pageHeight += Model.RoundLayoutMeasures ? roundedHeight : size;
        }

        /// <summary>
        /// Closes the open page; the header map is cleared because no span can go on past the end
        /// of data.
        /// </summary>
        internal void UpdateEndPage(bool rowEndProcessed)
        {
            if (rowEndProcessed)
            {
                actualHeight += pageHeight;
                AddPage();
                currentRowGroupHeaderInfo.Clear();
            }
        }

        /// <summary>
        /// Returns, for each row position on the page, a map from column position to the number of
        /// the page's rows a spanning cell covers, or null when there are no rows. A span that
        /// started on an earlier page is found on the first row through FirstRowGroupHeaderInfo.
        /// For example, a header at row 10 with RowSpan 5 and a page starting at row 12 gives
        /// previousIndex 10, previousSpan 2 and totalSpan 15, so the loop stops at 3 rows (12 to
        /// 14).
        /// </summary>
        internal Dictionary<int, Dictionary<int, int>> GetCoveredCellRanges(TablixPageInfo pageInfo)
        {
            if (pageInfo != null)
            {
                var rowIndices = pageInfo.RowIndices;
                var colIndices = pageInfo.ColumnIndices;
                var firstGroupHeaderInfo = pageInfo.FirstRowGroupHeaderInfo;
                if (rowIndices != null && rowIndices.Count > 0)
                {
                    var rowSpanHeader = new Dictionary<int, Dictionary<int, int>>();
                    for (int rowIndex = 0; rowIndex < rowIndices.Count; rowIndex++)
                    {
                        var rowSpanInfo = new Dictionary<int, int>();
                        var cellInfoRowIndex = rowIndices[rowIndex];
                        var batchRow = GetBatchData(cellInfoRowIndex.Index);
                        if (colIndices != null && colIndices.Count > 0)
                        {
                            for (int col = 0; col < colIndices.Count; col++)
                            {
                                TablixCellInfo cellInfo = null;
                                int previousIndex = 0;
                                int previousSpan = 0;
                                var colIndex = colIndices[col];
                                if (batchRow != null && batchRow.CellInfo != null && batchRow.CellInfo[colIndex.Index] != null)
                                {
                                    cellInfo = batchRow.CellInfo[colIndex.Index];
                                    previousIndex = cellInfoRowIndex.Index;
                                }
                                // To get rowspanning previous batch cell, should check from start cell of top
                                else if (rowIndex == 0 && firstGroupHeaderInfo != null && firstGroupHeaderInfo.ContainsKey(col))
                                {
                                    var previousCellInfoIndex = firstGroupHeaderInfo[col];
                                    if (previousCellInfoIndex != null)
                                    {
                                        var previousCellInfos = previousCellInfoIndex.Split('-');
                                        if (previousCellInfos.Count() > 0 && previousCellInfoIndex != null)
                                        {
                                            // The stored "row-col" string points to the header
                                            // cell, which may lie in an earlier batch loaded
                                            // through GetBatchData.
                                            cellInfo = GetBatchData(Convert.ToInt32(previousCellInfos[0])).CellInfo[Convert.ToInt32(previousCellInfos[1])];
                                            previousIndex = Convert.ToInt32(previousCellInfos[0]);
                                            previousSpan = cellInfoRowIndex.Index - previousIndex;
                                        }
                                    }
                                }
                                if (cellInfo != null && cellInfo.RowSpan > 1)
                                {
                                    int totalSpan = cellInfo.RowSpan + previousIndex;
                                    int rowSpan = 0;

                                    for (int rowLayoutIndex = rowIndex; rowLayoutIndex < rowIndices.Count; rowLayoutIndex++)
                                    {
                                        rowSpan++;

                                        // For a header on this page previousSpan is 0, so the
                                        // count stops at RowSpan or at the page's last row: row 20
                                        // with RowSpan 4 and two remaining rows gives 2.
                                        if ((rowSpan + previousIndex + previousSpan) >= totalSpan)
                                            break;
                                    }

                                    rowSpanInfo.Add(col, rowSpan);
                                }
                            }
                        }
                        if (rowSpanInfo.Count > 0)
                        {
                            rowSpanHeader.Add(rowIndex, rowSpanInfo);
                        }
                    }
                    return rowSpanHeader;
                }
            }
            return null;
        }

        internal void AddPage()
        {
            List<ReportPageInfo> tablixPageInfoList = new List<ReportPageInfo>();
            // One TablixPageInfo is made per column page, all sharing the same row list. A page
            // with zero height is recorded as a null entry. Each page height has 1 added.
            if (pageHeight != 0)
            {
                foreach (var columnSize in pageColumnSizes)
                {
                    var tablixPageInfo = new TablixPageInfo()
                    {
                        Height = pageHeight + 1,
                        RowIndices = pageRowIndices,
                        ColumnIndices = columnSize != null ? columnSize.ColumnIndices : null,
                        Width = columnSize != null ? columnSize.Width : 0,
                        FirstRowGroupHeaderInfo = this.previousRowGroupHeaderInfo
                    };
                    tablixPageInfoList.Add(tablixPageInfo);
                    pageSizes.Add(tablixPageInfo);
                    pageCount++;
                }
            }
            else
            {
                pageSizes.Add(null);
                pageCount++;
            }
            if (tablixPageInfoList != null)
            {
                tablixPageInfoList.Clear();
                tablixPageInfoList = null;
            }
            // A separate copy, because currentRowGroupHeaderInfo keeps changing while the next
            // page fills.
            previousRowGroupHeaderInfo = currentRowGroupHeaderInfo.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            pageHeight = 0;
            // A new list, so closed pages keep the rows they were given.
            pageRowIndices = new List<SizeWH>();
        }

        private bool UpdateGroupWidth(double abortWidth, LayoutReportItemModel locationInfo, ReportItemViewMode itemViewMode)
        {
            // Adds each column to the open page and closes the page when the test width exceeds
            // abortWidth. The test adds the current column's width on top of pageColumnWidth,
            // which already includes it. With abortWidth 600, left 0 and three 200px columns, the
            // third column gives 600 + 200 = 800, closing one page with all three. A column wider
            // than abortWidth never closes a page.
            if (ColumnWidths != null && ColumnWidths.Count > 0)
            {
                for (int i = 0; i < ColumnWidths.Count; i++)
                {
                    double columnWidth = ColumnWidths[i];
                    pageColumnIndices.Add(new SizeWH { Index = i, Size = columnWidth });
                    pageColumnWidth += columnWidth;
                    double ColRectWidth = locationInfo.ActualLeft;
                    ColRectWidth = ReportUtil.GetRoundValue(Model.RoundLayoutMeasures, pageColumnWidth + columnWidth + ColRectWidth);

                    if (ColRectWidth > abortWidth && columnWidth <= abortWidth)
                    {
                        if (itemViewMode == ReportItemViewMode.Print)
                        {
                            // In print mode a closed column page counts as the full usable width,
                            // minus the left offset when there is one.
                            if (locationInfo.ActualLeft == 0)
                            {
                                actualWidth += abortWidth;
                            }
                            else
                            {
                                actualWidth += (abortWidth - locationInfo.ActualLeft);
                            }
                        }
                        else
                        {
                            actualWidth += pageColumnWidth;
                        }
                        AddPageWidth();
                    }
                }
                // Adds the columns left after the last break; this adds 0 if the last column just
                // closed a page.
                actualWidth += pageColumnWidth;
                if (pageColumnIndices.Count > 0)
                    AddPageWidth();
            }
            return true;
        }

        /// <summary>
        /// Closes the open column page; a new list keeps the closed page's indices separate.
        /// </summary>
        public void AddPageWidth()
        {
            pageColumnInfos.Add(new ColumnInfo
            {
                Width = pageColumnWidth,
                ColumnIndices = pageColumnIndices
            });
            pageColumnWidth = 0;
            pageColumnIndices = new List<SizeWH>();

        }
        /// <summary>
        /// Returns null when no header ranges are recorded.
        /// </summary>
        public HeaderRange GetHeaderIndexRange(bool isRow)
        {
            var coveredHeaderInfo = isRow ? rowHeaderInfo : columnHeaderInfo;
            if (coveredHeaderInfo != null && coveredHeaderInfo.Count() > 0)
            {
                var headerRange = new HeaderRange();
                if (coveredHeaderInfo.First() != null)
                    headerRange.StartIndex = isRow ? coveredHeaderInfo.First().CellColumnIndex : coveredHeaderInfo.First().CellRowIndex;
                if (coveredHeaderInfo.Last() != null)
                    headerRange.EndIndex = isRow ? coveredHeaderInfo.Last().CellColumnIndex : coveredHeaderInfo.Last().CellRowIndex;

                return headerRange;
            }
            return null;
        }

        /// <summary>
        /// Gets the data based on the specified page index, depending on whether jumping to a page or dynamic pagination has been performed.
        /// </summary>
        /// <param name="pageIndex">The current page index.</param>
        /// <returns>Returns the <see cref="TablixRow"/> at the index, or null if it is not loaded.</returns>
        public TablixRow GetBatchData(int pageIndex)
        {
            //If all data are in  buffer, use buffer for faster retrieval
            if (this.Data != null && this.Data.ContainsKey(pageIndex))
                return this.Data[pageIndex];

            bool checkFiletTempData = false;
            #region Check Data Context

            if (this.Data == null || this.Data.Count == 0)
            {
                checkFiletTempData = true;
            }
            else if (this.Data.Count > 0 && pageIndex < this.Data.Keys.First())
            {
                checkFiletTempData = true;
            }
            #endregion

            //Load data if last time not loaded from same range
            if (checkFiletTempData)
            {
                #region Check Datacontext
                if (TempData == null)
                {
                    // Indices past the last processed row give -1, and nothing is loaded for them.
                    int BatchIndex = pageIndex <= LastProcessedRowCount ? ProcessedDataCountList.TakeWhile(boundary => pageIndex > boundary).Count() : -1;
                    if (ProcessedDataCountList.Count > 0 && BatchIndex != -1)
                      TempData = FetchBatchData(ProcessedDataCountList[BatchIndex]);
                }
                else
                {
                    if (!TempData.ContainsKey(pageIndex))
                    {
                        int BatchIndex = pageIndex <= LastProcessedRowCount ? ProcessedDataCountList.TakeWhile(boundary => pageIndex > boundary).Count() : -1;
                        if (ProcessedDataCountList.Count > 0 && BatchIndex != -1)
                        {
                            var data = FetchBatchData(ProcessedDataCountList[BatchIndex]);
                            if (data != null)
                            {
                                foreach (var datum in data)
                                {
                                    if (!TempData.ContainsKey(datum.Key))
                                        TempData.Add(datum.Key, datum.Value);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            // Refresh Row Span Values
            if (PreviousBatchGroupInfo != null)
            {
                foreach (var item in PreviousBatchGroupInfo)
                {
                    var previousCellInfoIndex = item.Split('-');
                    UpdateSpanCount(previousCellInfoIndex, TempData);
                }
            }
            if (TempData == null || !TempData.ContainsKey(pageIndex))
                return null;
            return TempData[pageIndex];
        }

        private SortedList<int, TablixRow> FetchBatchData(int firstIndex)
        {
            return null;
        }

        /// <summary>
        /// Parses "row-col-span" and sets that header cell's RowSpan when its row is loaded. All
        /// three parts must be integers.
        /// </summary>
        private void UpdateSpanCount(string[] previousCellInfoIndex, SortedList<int, TablixRow> batchData)
        {
            int previousBatchRowIndex = Convert.ToInt32(previousCellInfoIndex[0]);
            int previousBatchColIndex = Convert.ToInt32(previousCellInfoIndex[1]);
            int previousBatchRowSpan = Convert.ToInt32(previousCellInfoIndex[2]);

            if (batchData != null && batchData.Count > 0 && batchData.ContainsKey(previousBatchRowIndex))
            {
                TablixCellInfo groupRow = batchData[previousBatchRowIndex].CellInfo[previousBatchColIndex];
                if (groupRow != null && groupRow.RowSpan != previousBatchRowSpan)
                {
                    groupRow.RowSpan = previousBatchRowSpan;
                }
            }
        }

        /// <summary>
        /// Disposes the stored rows, the group state cells and TableModel, and clears the lists.
        /// Layout methods cannot run again afterwards, because TableModel is null. It ends by
        /// forcing two full garbage collections with pending finalizers run in between.
        /// </summary>
        public void Dispose()
        {
            if (this.Data != null)
            {
                foreach (var row in this.Data.Values)
                {
                    row?.Dispose();
                }
                this.Data.Clear();
                this.Data = null;
            }
            if (TempData != null)
            {
                foreach (var row in TempData.Values)
                {
                    row?.Dispose();
                }
                TempData.Clear();
                TempData = null;
            }
            if (InMemoryData != null)
            {
                DeleteInMemoryData();
            }

            if (this.TableModel != null)
            {
                this.TableModel.Dispose();
                this.TableModel = null;
            }
            if (GroupStateList != null)
            {
                foreach (Tuple<int, SortedList<string, TablixCellInfo>> tuple in GroupStateList)
                {
                    if (tuple.Item2 != null)
                    {
                        foreach (KeyValuePair<string, TablixCellInfo> nestedPair in tuple.Item2)
                        {
                            nestedPair.Value?.Dispose();
                        }
                    }
                }
                GroupStateList.Clear();
                GroupStateList = null;
            }
            if (TableRepeatRowList != null)
            {
                TableRepeatRowList.Clear();
                TableRepeatRowList = null;
            }
            if (ToggleGroupsState != null)
            {
                ToggleGroupsState.Clear();
                ToggleGroupsState = null;
            }
            if (ProcessedDataCountList != null)
            {
                ProcessedDataCountList.Clear();
                ProcessedDataCountList = null;
            }
            if (RowHeights != null)
            {
                RowHeights.Clear();
                RowHeights = null;
            }
            if (ColumnWidths != null)
            {
                ColumnWidths.Clear();
                ColumnWidths = null;
            }
            if (pageColumnInfos != null)
            {
                pageColumnInfos.Clear();
                pageColumnInfos = null;
            }
            if (pageColumnIndices != null)
            {
                pageColumnIndices.Clear();
                pageColumnIndices = null;
            }
            if (pageRowIndices != null)
            {
                pageRowIndices.Clear();
                pageRowIndices = null;
            }
            if (PageSizes != null)
            {
                PageSizes.Clear();
                PageSizes = null;
            }
            if (pageColumnSizes != null)
            {
                pageColumnSizes.Clear();
                pageColumnSizes = null;
            }
            if (pageColumnInfo != null)
            {
                pageColumnInfo.Clear();
                pageColumnInfo = null;
            }
            if (pageRowIndices != null)
            {
                pageRowIndices.Clear();
                pageRowIndices = null;
            }
            if (resetPageNumbers != null)
            {
                resetPageNumbers.Clear();
                resetPageNumbers = null;
            }
            if (previousRowGroupHeaderInfo != null)
            {
                previousRowGroupHeaderInfo.Clear();
                previousRowGroupHeaderInfo = null;
            }
            if (currentRowGroupHeaderInfo != null)
            {
                currentRowGroupHeaderInfo.Clear();
                currentRowGroupHeaderInfo = null;
            }
            if (printLayoutGroupHeaderInfo != null)
            {
                printLayoutGroupHeaderInfo.Clear();
                printLayoutGroupHeaderInfo = null;
            }
            if (normalLayoutGroupHeaderInfo != null)
            {
                normalLayoutGroupHeaderInfo.Clear();
                normalLayoutGroupHeaderInfo = null;
            }
            pageColumnWidth = 0;
            pageHeight = 0;
            pageCount = 0;
            EnableRepeatOnNewPage = false;
            IsTableRepeatRowListPrepared = false;
            GC.SuppressFinalize(this);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Releasing the report item object disposes the whole tablix state.
        /// </summary>
        public override void DisposeReportItemObj()
        {
            Dispose();
        }
    }
}
