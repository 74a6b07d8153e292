using System.Collections.Generic;

namespace BoldReports.RDL.Layout
{
    #region LayoutSize
    /// <summary>
    /// Portrait layout size
    /// </summary>
    [Newtonsoft.Json.JsonObjectAttribute]
    internal class LayoutSize
    {
        /// <summary>
        /// Initialize a new instance of layout size
        /// </summary>
        public LayoutSize(double width, double height, bool isLineFeed)
        {
            this.Height = height;
            this.Width = width;
            this.IsLineFeed = isLineFeed;
        }

        public LayoutSize(double width, double height)
        {
            this.Height = height;
            this.Width = width;
        }
        /// <summary>
        /// Whether the layout ends with a line feed
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public bool IsLineFeed { get; set; }
        /// <summary>
        /// Size of portrait Height 
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public double Height { get; set; }
        /// <summary>
        /// Size of portrait width.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public double Width { get; set; }
    }
    #endregion LayoutSize

    #region PageBreakInfo
    /// <summary>
    /// PageBreak information
    /// </summary>
    [Newtonsoft.Json.JsonObjectAttribute]
    internal class PageBreakInfo
    {
        [Newtonsoft.Json.JsonPropertyAttribute]
        public double Value { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute]
        public bool HasBreak { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute]
        public bool IsWidthInfo { get; set; }

        public PageBreakInfo()
        {
            Value = 0;
        }
    }
    #endregion PageBreakInfo

    #region ReportPageInfo

    [Newtonsoft.Json.JsonObjectAttribute]
    internal class ReportPageInfo
    {
        /// <summary>
        /// Width of the report page
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public double Width { get; set; }

        /// <summary>
        /// PreviousPageData index to be rendered in current or next page 
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public double PreviousPageDataIndex { get; set; }

        /// <summary>
        /// Row group header's info 
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public Dictionary<int, string> FirstRowGroupHeaderInfo { get; set; }

        /// <summary>
        /// CurrentPageData index to be rendered
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public double CurrentPageDataIndex { get; set; }

        /// <summary>
        /// Height of the report page
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public double Height { get; set; }

        /// <summary>
        /// Item width of the report page
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public double ColumnWidth { get; set; }

        /// <summary>
        /// PageName of the report page
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// Report model's collection used to store the model definition and model currently in page
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        public BoldReports.RDL.Data.ReportModelContentCollection ReportModelCollection { get; set; }

        /// <summary>
        /// Flag to check report model has visualization (spark line) item 
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        internal bool HasVisualizationItem = false;

        /// <summary>
        /// Dispose page's data
        /// </summary>
        public void Dispose()
        {
            // dispose member's object references
            this.Width = 0;
            this.Height = 0;
            this.ColumnWidth = 0;
            this.PageName = null;
            this.HasVisualizationItem = false;

            if (this.ReportModelCollection != null)
            {
                this.ReportModelCollection.Clear();
                this.ReportModelCollection = null;
            }

            if(this.FirstRowGroupHeaderInfo!= null)
            {
                this.FirstRowGroupHeaderInfo.Clear();
                this.FirstRowGroupHeaderInfo = null;
            }
        }
    }
    #endregion ReportPageInfo

    #region LayoutReportItemModel
    [Newtonsoft.Json.JsonObjectAttribute]
    internal class LayoutReportItemModel
    {
        [Newtonsoft.Json.JsonPropertyAttribute]
        public double ActualTop { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute]
        public double ActualLeft { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute]
        public double ActualWidth { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute]
        public double ActualHeight { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute]
        public Dictionary<int, int> BelongsTo { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute]
        public int TotalPages { get; set; }
    }
    #endregion LayoutReportItemModel
}
