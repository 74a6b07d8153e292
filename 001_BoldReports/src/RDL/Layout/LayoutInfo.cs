/*
 * Defines serializable layout data: item sizes, page-break points, per-page dimensions and
 * content, item positions and edge thicknesses. Each type is marked JsonObject and its members
 * JsonProperty, so Newtonsoft.Json writes them, including the internal HasVisualizationItem field.
 * None of the types computes anything. Their only logic is construction and the reset in
 * ReportPageInfo.Dispose.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoldReports.RDL.Layout
{
    /// <summary>
    /// LayoutSize class
    /// </summary>
    [JsonObject]
    internal class LayoutSize
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutSize" /> class.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="isLineFeed">if set to <c>true</c> [is line feed].</param>
        public LayoutSize(double width, double height, bool isLineFeed)
        {
            this.Height = height;
            this.Width = width;
            this.IsLineFeed = isLineFeed;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutSize" /> class.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public LayoutSize(double width, double height)
        {
            // IsLineFeed is not set here, so it stays false.
            this.Height = height;
            this.Width = width;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is line feed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is line feed; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty]
        public bool IsLineFeed { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        [JsonProperty]
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        [JsonProperty]
        public double Width { get; set; }
    }

    /// <summary>
    /// Holds one break point. Value starts at 0 and both flags start false until a caller sets
    /// them.
    /// </summary>
    [JsonObject]
    internal class PageBreakInfo
    {
        [JsonProperty]
        public double Value { get; set; }

        [JsonProperty]
        public bool HasBreak { get; set; }

        [JsonProperty]
        public bool IsWidthInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageBreakInfo"/> class.
        /// </summary>
        public PageBreakInfo()
        {
            // Setting 0 explicitly matches the default for a double, so a new instance has no
            // break and a zero position.
            this.Value = 0d;
        }
    }

    /// <summary>
    /// Report page size
    /// </summary>
    [JsonObject]
    internal class ReportPageInfo
    {
        /// <summary>
        /// Gets or sets the width of th epage
        /// </summary>
        [JsonProperty]
        public double Width { get; set; }

        /// <summary>
        /// Holds the data index of the start position of a layout page.
        /// </summary>
        [JsonProperty]
        public double PreviousPageDataIndex { get; set; }

        /// <summary>
        /// Holds the data index of the end position of a layout pages.
        /// </summary>
        [JsonProperty]
        public double CurrentPageDataIndex { get; set; }

        /// <summary>
        /// Gets or sets the height of page
        /// </summary>
        [JsonProperty]
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the width of the column
        /// </summary>
        [JsonProperty]
        public double ColumnWidth { get; set; }

        /// <summary>
        /// Gets or sets the page name.
        /// </summary>
        public string PageName{ get; set; }
        
        /// <summary>
        /// Contains the co-ordinates and html elements of each report item.
        /// </summary>
        [JsonProperty]
        public RDL.Data.ReportModelContentCollection ReportModelCollection { get; set; }

        /// <summary>
        /// A field rather than a property, and internal, so it needs JsonProperty to be serialized;
        /// it starts false.
        /// </summary>
        [JsonProperty]
        internal bool HasVisualizationItem = false;

        /// <summary>
        /// Resets the page for reuse or release without implementing IDisposable, so nothing calls
        /// it automatically. PreviousPageDataIndex and CurrentPageDataIndex are left unchanged.
        /// </summary>
        public void Dispose()
        {
            this.Width = 0;
            this.Height = 0;
            this.ColumnWidth = 0;
            this.PageName = null;
            this.HasVisualizationItem = false;
            if (this.ReportModelCollection != null)
            {
                // Clearing before dropping the reference empties the collection for any other
                // holder of the same instance, not just this page.
                this.ReportModelCollection.Clear();
                this.ReportModelCollection = null;
            }
        }
    }

    /// <summary>
    /// Represents the size information of layout report item when we are run client side report processing.
    /// </summary>
    [JsonObject]
    internal class LayoutReportItemModel
    {
        /// <summary>
        /// Gets or sets the actual top position.
        /// </summary>
        [JsonProperty]
        public double ActualTop { get; set; }

        /// <summary>
        /// Gets or sets the actual left position.
        /// </summary>
        [JsonProperty]
        public double ActualLeft { get; set; }

        /// <summary>
        /// Gets or sets the actual width of report item.
        /// </summary>
        [JsonProperty]
        public double ActualWidth { get; set; }

        /// <summary>
        /// Gets or sets the actual height of report item.
        /// </summary>
        [JsonProperty]
        public double ActualHeight { get; set; }

        /// <summary>
        /// Contains the data index value. Say report item is exists in page number 10 to 15, then it will be storing 10 as start value.
        /// </summary>
        [JsonProperty]
        public Dictionary<int, int> BelongsTo { get; set; }
        /// <summary>
        /// Gets or sets the total page number that report item holds.
        /// </summary>
        [JsonProperty]
        public int TotalPages { get; set; }
    }

    /// <summary>
    /// Padding info for layout
    /// </summary>
    [JsonObject]
    internal class LayoutThicknessInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutThicknessInfo" /> class.
        /// </summary>
        /// <param name="uniformLength">The inform length.</param>
        [JsonConstructorAttribute]
        public LayoutThicknessInfo(double uniformLength)
        {
            // JsonConstructor makes Newtonsoft.Json use this constructor. No uniformLength value
            // is written, so deserialization passes 0 and then assigns Bottom, Left, Right and Top
            // from the JSON. Derived ReportItemLocationInfo also starts from this constructor.
            this.Bottom = this.Left = this.Right = this.Top = uniformLength;
        }

        /// <summary>
        /// Arguments follow left, top, right, bottom order, e.g. (1, 2, 3, 4) gives Left 1, Top 2,
        /// Right 3, Bottom 4. Deserialization does not use this constructor.
        /// </summary>
        public LayoutThicknessInfo(double left, double top, double right, double bottom)
        {
            this.Bottom = bottom;
            this.Left = left;
            this.Right = right;
            this.Top = top;
        }

        /// <summary>
        /// Gets or sets the bottom.
        /// </summary>
        /// <value>
        /// The bottom.
        /// </value>
        [JsonProperty]
        public double Bottom { get; set; }
        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        /// <value>
        /// The left.
        /// </value>
        [JsonProperty]
        public double Left { get; set; }
        /// <summary>
        /// Gets or sets the right.
        /// </summary>
        /// <value>
        /// The right.
        /// </value>
        [JsonProperty]
        public double Right { get; set; }
        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        /// <value>
        /// The top.
        /// </value>
        [JsonProperty]
        public double Top { get; set; }
    }

    /// <summary>
    /// Report item location information.
    /// </summary>
    [JsonObject]
    internal class ReportItemLocationInfo : LayoutThicknessInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportItemLocationInfo" /> class.
        /// </summary>
        /// <param name="uniformLength">Actual location length (Left, Top, Width and Height).</param>
        public ReportItemLocationInfo(double uniformLength) : base (uniformLength)
        {

        }

        /// <summary>
        /// Gets or sets the height of report item.
        /// </summary>
        [JsonProperty]
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the width of report item.
        /// </summary>
        [JsonProperty]
        public double Width { get; set; }
    }
}
