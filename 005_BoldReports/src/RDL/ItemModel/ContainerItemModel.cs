/*
 * Computes the laid-out size of a container report item (a rectangle or a subreport) from its
 * child items in Normal, Flow and Print view modes, and keeps one list of page heights and one of
 * page widths per mode. UpdateGaps first records the empty space to the right of and below the
 * children. UpdateWidth and UpdateHeight then measure only the children whose ContainerModel is
 * this instance, add that gap or fill the remaining whitespace, and split the result into
 * page-sized entries. Children must be measured before their container, and in Print mode
 * UpdateWidth must run before UpdateHeight, because the height split iterates PrintPageWidths.
 * GetEvalItems moves the page lists out into a ContainerEvaluationItems and clears them, and
 * SetEvalItems moves them back; further helpers evaluate border and background-image style
 * expressions into value objects.
 */
namespace BoldReports.RDL.ItemModel
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Resources;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.FormatParser;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.Layout;
    using Newtonsoft.Json;

    #endregion

    /// <summary>
    /// Represents the ReportItemModeler that can contain multiple ReportItemModeler recursively.
    /// </summary>
    [JsonObjectAttribute]
    internal class ContainerItemModel : ReportItemModeler
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerItemModel"/> class.
        /// </summary>
        internal ContainerItemModel()
        {
        }

        #endregion

        #region Properties

        #region publicProperties
        /// <summary>
        /// Gets or Sets the BottomGap
        /// </summary>
        [JsonProperty]
        internal double BottomGap { get; set; }
        /// <summary>
        /// Gets or Sets the RightGap
        /// </summary>
        [JsonProperty]
        internal double RightGap { get; set; }
        /// <summary>
        /// Gets or Sets the PageSizes
        /// </summary>
        [JsonProperty]
        internal List<ReportPageInfo> PageSizes { get; set; }
        /// <summary>
        /// Gets or Sets the PageWidths
        /// </summary>
        [JsonProperty]
        internal List<Double> PageWidths { get; set; }
        /// <summary>
        /// Gets or Sets the PrintPageSizes
        /// </summary>
        [JsonProperty]
        internal List<ReportPageInfo> PrintPageSizes { get; set; }
        /// <summary>
        /// Gets or Sets the PrintPageWidths
        /// </summary>
        [JsonProperty]
        internal List<Double> PrintPageWidths { get; set; }
        /// <summary>
        /// Gets or Sets the FlowPageSizes
        /// </summary>
        [JsonProperty]
        internal List<ReportPageInfo> FlowPageSizes { get; set; }
        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the evaluated items from the report items.
        /// </summary>
        /// <param name="evalitem">Container evaluation items.</param>
        public override void GetEvalItems(ReportItemEvaluationItems evalitem)
        {
            // A null argument leaves the page lists untouched and skips the base call.
            if (evalitem == null)
            {
                return;
            }

            // The argument is expected to be a ContainerEvaluationItems, because the page lists
            // are written into it further down.
            ContainerEvaluationItems evalitems = evalitem as ContainerEvaluationItems;
            base.GetEvalItems(evalitems);

            // A hidden container hands null lists to the evaluation object, so nothing is restored
            // for it later.
            if (this.Hidden)
            {
                this.PageSizes = null;
                this.PageWidths = null;
                this.PrintPageSizes = null;
                this.PrintPageWidths = null;
                this.FlowPageSizes = null;
            }

            // The lists are moved, not rebuilt: the evaluation object receives the same list
            // instances this model held.
            evalitems.PageSizes = PageSizes;
            evalitems.PageWidths = PageWidths;
            evalitems.PrintPageSizes = PrintPageSizes;
            evalitems.PrintPageWidths = PrintPageWidths;
            evalitems.FlowPageSizes = FlowPageSizes;

            // After this point the lists exist only in the evaluation object, so SetEvalItems has
            // to run before GetPageInfo or the Print branch of GetPageWidths can return them
            // again.
            this.PageSizes = null;
            this.PageWidths = null;
            this.PrintPageSizes = null;
            this.PrintPageWidths = null;
            this.FlowPageSizes = null;
        }

        /// <summary>
        /// Sets the evaluated items from the report items.
        /// </summary>
        /// <param name="evalitem">Container evaluation items.</param>
        public override void SetEvalItems(ReportItemEvaluationItems evalitem)
        {
            // A null argument is ignored, which mirrors GetEvalItems.
            if (evalitem == null)
            {
                return;
            }

            ContainerEvaluationItems evalitems = evalitem as ContainerEvaluationItems;
            base.SetEvalItems(evalitems);

            // A hidden container keeps its lists null, as GetEvalItems left them, and only the
            // base members are restored.
            if (this.Hidden)
            {
                return;
            }

            // Restores the list instances exactly as GetEvalItems stored them.
            PageSizes = evalitems.PageSizes;
            PageWidths = evalitems.PageWidths;
            PrintPageSizes = evalitems.PrintPageSizes;
            PrintPageWidths = evalitems.PrintPageWidths;
            FlowPageSizes = evalitems.FlowPageSizes;
        }
        /// <summary>
        /// Gets the evaluation items from the container modeler.
        /// </summary>
        public override ReportItemEvaluationItems GetReportItemEvaluationItems()
        {
            // The fresh evaluation object is filled through the override above, so this call also
            // empties this instance's page lists.
            ContainerEvaluationItems evalitems = new ContainerEvaluationItems();
            GetEvalItems(evalitems);
            return evalitems;
        }
        #endregion

        #region Internal Methods

        #region public

        /// <summary>
        /// Gets the report item model.
        /// </summary>
        /// <returns>Report item model.</returns>
        public override IReportItemModeler GetModel()
        {
            // Builds a new model of the same concrete kind as this one, chosen by ModelType, and
            // copies the members that belong to that kind.
            ContainerItemModel newItem = null;
            if (this.ModelType == ModelType.RectangleModel)
            {
                RectangleModel item = new RectangleModel();
                UpdateModel(item);

                // The rectangle-specific expression member is copied from this instance to the new
                // one.
                item.rectItemExpPro = (this as RectangleModel).rectItemExpPro;
                newItem = item;
            }
            else if (this.ModelType == ModelType.SubReportModel)
            {
                // A subreport copy carries over the subreport definition, its report model and its
                // expression member.
                SubReportModel item = new SubReportModel();
                UpdateModel(item);

                item.SubReport = (this as SubReportModel).SubReport;
                item.SubreportReportModel = (this as SubReportModel).SubreportReportModel;
                item.subReportItemExp = (this as SubReportModel).subReportItemExp;

                newItem = item;
            }

            // The gaps computed by UpdateGaps are copied explicitly so the new model does not have
            // to recompute them.
            newItem.RightGap = this.RightGap;
            newItem.BottomGap = this.BottomGap;

            UpdateModel(newItem);
            return newItem;
        }
        /// <summary>
        /// Dispose all the IStyleValues and IExpValues.
        /// </summary>
        public override void DisposeReportItemObj()
        {
            // Releases the members that belong to the concrete kind first, then the page model
            // factory, and finally the base members.
            if (this.ModelType == ModelType.RectangleModel)
            {
                (this as RectangleModel).rectItemExpPro = null;
            }
            else if (this.ModelType == ModelType.SubReportModel)
            {
                (this as SubReportModel).SubReport = null;
                (this as SubReportModel).SubreportReportModel = null;
            }

            // Dropping the factory reference comes before the base disposal runs.
            this.PageModelFactory = null;

            base.DisposeReportItemObj();
        }
        /// <summary>
        /// Dispose all the EvalValue Objects
        /// </summary>
        public override void DisposeEvalObjects()
        {
            base.DisposeEvalObjects();
        }
        /// <summary>
        /// Updates the report item size for the preview as in the the layout structure.
        /// </summary>
        /// <returns>True if updated or hidden else false.</returns>
        public override bool UpdateSize()
        {
            // When the base reports that it handled the item (updated or hidden), the children are
            // not resized.
            if (base.UpdateSize())
            {
                return true;
            }

            if (this.ReportItemModelers != null)
            {
                // The whole child collection is resized in one call, not only the direct children.
                this.ReportItemModelers.UpdateSize();
            }

            // This override returns true on every path.
            return true;
        }
        /// <summary>
        /// Updates the page break for the report item model.
        /// </summary>
        /// <param name="breakInfo">Page break info</param>
        /// <param name="isWidthCall">True to update width else false</param>
        /// <param name="start">Start length in points.</param>
        /// <param name="layoutMode">Report item view mode.</param>
        /// <returns>True if updated of hidden else false.</returns>
        public override bool UpdatePageBreak(PageBreakInfo breakInfo, bool isWidthCall, double start, ReportItemViewMode layoutMode)
        {
            // If the base has already handled this item, its result stands and the children are
            // not examined.
            if (base.UpdatePageBreak(breakInfo, isWidthCall, start, layoutMode))
            {
                return true;
            }

            // Value starts at zero, so a stale value from the caller's earlier use cannot leak
            // into the result.
            breakInfo.Value = 0;
            // Without children, the extent is just the gap. For a rectangle with no children
            // UpdateGaps sets RightGap to Width and BottomGap to Height, so the full designed size
            // is reported.
            if (this.ReportItemModelers == null)
            {
                if (isWidthCall)
                {
                    breakInfo.Value = this.RightGap;
                }
                else
                {
                    breakInfo.Value = this.BottomGap;
                }
                return true;
            }

            double maxBottomLength = 0, maxRightLength = 0;
            // Only direct children take part; deeper items are measured through their own
            // container's call.
            foreach (IReportItemModeler itemModeler in this.ReportItemModelers.Where(item => item.ContainerModel == this))
            {
                // Each child gets a fresh PageBreakInfo, so one child's flags and extent do not
                // carry into the next.
                PageBreakInfo itemBreakInfo = new PageBreakInfo();
                // The child is measured from the container's start plus the child's Top.
                itemModeler.UpdatePageBreak(itemBreakInfo, isWidthCall, start + itemModeler.Top, layoutMode);
                // The container reports a break if any child reports one, or if a child's own
                // PageBreak setting is Start or StartAndEnd.
                if (itemBreakInfo.HasBreak)
                {
                    breakInfo.HasBreak = true;
                }
                else if (itemModeler.PageBreak == BreakLocation.StartAndEnd || itemModeler.PageBreak == BreakLocation.Start)
                {
                    breakInfo.HasBreak = true;
                }

                // Children with no positive extent are skipped. Otherwise the farthest edge is
                // tracked; for example, Left 10, start 0 and Value 50 give a right edge of 60.
                if (itemBreakInfo.Value > 0)
                {
                    if (isWidthCall)
                    {
                        if (itemModeler.Left + start + itemBreakInfo.Value > maxRightLength)
                        {
                            maxRightLength = itemModeler.Left + start + itemBreakInfo.Value;
                        }
                    }
                    else
                    {
                        if (itemModeler.Top + start + itemBreakInfo.Value > maxBottomLength)
                        {
                            maxBottomLength = itemModeler.Top + start + itemBreakInfo.Value;
                        }
                    }
                }
            }

            // The result is the farthest child edge measured from start, plus either the
            // whitespace up to the designed size or the fixed gap. With Width 200 and a farthest
            // edge of 60, consuming whitespace gives 200; otherwise the result is 60 + RightGap.
            if (isWidthCall)
            {
                breakInfo.Value = maxRightLength - start;
                if (this.Model.ConsumeContainerWhitespace)
                {
                    double whiteSpaceLength = this.Width - breakInfo.Value;
                    if (whiteSpaceLength > 0)
                    {
                        breakInfo.Value += whiteSpaceLength;
                    }
                }
                else
                {
                    breakInfo.Value += this.RightGap;
                }
            }
            else
            {
                breakInfo.Value = maxBottomLength - start;
                if (this.Model.ConsumeContainerWhitespace)
                {
                    double whiteSpaceLength = this.Height - breakInfo.Value;
                    if (whiteSpaceLength > 0)
                    {
                        breakInfo.Value += whiteSpaceLength;
                    }
                }
                else
                {
                    breakInfo.Value += this.BottomGap;
                }
            }

            // Any case that reaches this point reports itself as handled.
            return true;
        }
        /// <summary>
        /// Updates the report item height for the report model.
        /// </summary>
        /// <param name="firstPageHeight">First page height of the report.</param>
        /// <param name="locationInfo">Layout report item model.</param>
        /// <param name="preferredHeight">Preferred height of the report.</param>
        /// <param name="itemViewMode">Report item view mode.</param>
        /// <returns>True if updated or hidden else false.</returns>
        public override bool UpdateHeight(double firstPageHeight, LayoutReportItemModel locationInfo, double preferredHeight, ReportItemViewMode itemViewMode)
        {
            // Reset the page info and compute the available height of the report item
            if (itemViewMode == ReportItemViewMode.Flow)
            {
                // The list for the current mode is cleared first, so if the base handles the item
                // (for example when it is hidden), that mode's list stays null.
                this.FlowPageSizes = null;
            }
            else if (itemViewMode == ReportItemViewMode.Normal)
            {
                this.PageSizes = null;
            }
            else
            {
                this.PrintPageSizes = null;
            }

            // When the base returns true, no page list is built and the cleared list stays null.
            if (base.UpdateHeight(firstPageHeight, locationInfo, preferredHeight, itemViewMode))
            {
                return true;
            }

            // Collects one ReportPageInfo per page; in Print mode there is one per page column in
            // each page row.
            List<ReportPageInfo> availableHeight = new List<ReportPageInfo>();
            // ActualHeight is rebuilt from zero for every branch below.
            locationInfo.ActualHeight = 0;

            bool isRoundLayoutMeasures = this.Model.RoundLayoutMeasures;
            bool isBlankSubreport = false;
            // A subreport with a NoRowItemModel is treated as blank: its designed Height is used
            // and its children are not measured.
            if (this.ModelType == ModelType.SubReportModel && (this as SubReportModel).NoRowItemModel != null)
            {
                isBlankSubreport = true;
                locationInfo.ActualHeight = this.Height;
            }

            // Only the Print branch reads this list; in Print mode it is PrintPageWidths, which
            // UpdateWidth fills in Print mode.
            List<double> pageWidths = itemViewMode == ReportItemViewMode.Normal ? this.PageWidths : this.PrintPageWidths;
            if (itemViewMode == ReportItemViewMode.Print)
            {
                // For Print View.
                if (!isBlankSubreport)
                {
                    // maxHeight is the lowest child bottom in absolute layout coordinates, where
                    // each page step counts as preferredHeight.
                    double maxHeight = 0;
                    if (this.ReportItemModelers != null)
                    {
                        foreach (IReportItemModeler item in this.ReportItemModelers.Where(item => item.ContainerModel == this))
                        {
                            double layoutHeight = 0;
                            List<ReportPageInfo> localAvailableHeight = item.GetPageInfo(itemViewMode);
                            // PrintPageColumnCount comes from the child's Print width split, and a
                            // count of 0 is treated as 1 so the division below is safe.
                            int columnCount = item.PrintPageColumnCount == 0 ? 1 : item.PrintPageColumnCount;
                            if (localAvailableHeight != null && localAvailableHeight.Count > 0 && localAvailableHeight.Last() != null)
                            {
                                // Entries divided by columns gives page rows. Example:
                                // LayoutPageTopNumber 2, 6 entries over 2 columns is 3 rows, so
                                // with preferredHeight 1000 and a last height of 300 the result is
                                // (2 + 3 - 1) * 1000 + 300 = 4300.
                                layoutHeight = ((item.LayoutPageTopNumber + ((localAvailableHeight.Count / columnCount) - 1)) * preferredHeight) + localAvailableHeight.Last().Height;
                                // When the child occupies a single row of pages, its ActualTop on
                                // that page is added to the height of its last entry.
                                if ((localAvailableHeight.Count / columnCount) == 1)
                                {
                                    layoutHeight += item.PrintPageInfo.ActualTop;
                                }
                            }
                            else
                            {
                                // A child without a page list contributes its start page offset
                                // plus its top and height from PrintPageInfo.
                                layoutHeight = (item.LayoutPageTopNumber * preferredHeight) + item.PrintPageInfo.ActualTop + item.PrintPageInfo.ActualHeight;
                            }

                            maxHeight = layoutHeight > maxHeight ? layoutHeight : maxHeight;
                        }
                    }

                    if ((maxHeight) > 0)
                    {
                        // Converts the absolute bottom back into a height from the container's own
                        // start page and top. Example: 4300 - 2 * 1000 - 150 = 2150.
                        double layoutHeight = maxHeight - (this.LayoutPageTopNumber * preferredHeight) - locationInfo.ActualTop;
                        locationInfo.ActualHeight = layoutHeight;
                        // The whitespace is filled only when the content reaches into the bottom
                        // gap zone. Example: Height 500, BottomGap 50 and content 470 (more than
                        // 450) give 30 of whitespace, for 500; content 300 gives 300 + 50 = 350.
                        if (this.Model.ConsumeContainerWhitespace && layoutHeight > this.Height - this.BottomGap)
                        {
                            double whiteSpaceHeight = this.Height - layoutHeight;
                            if (whiteSpaceHeight > 0)
                            {
                                locationInfo.ActualHeight += whiteSpaceHeight;
                            }
                        }
                        else
                        {
                            locationInfo.ActualHeight += this.BottomGap;
                        }
                    }
                    else
                    {
                        // When no child gives a positive bottom, the height is just the bottom
                        // gap.
                        locationInfo.ActualHeight = this.BottomGap;
                    }
                }

                // Rounding is applied before the split, so the page entries add up to the rounded
                // height.
                locationInfo.ActualHeight = ReportUtil.GetRoundValue(isRoundLayoutMeasures, locationInfo.ActualHeight);
                double localPrefHeight = preferredHeight;
                int localCounter = 0;
                double avalHeight = locationInfo.ActualHeight;
                bool exitLoop = false;

                // The first row of pages is limited by firstPageHeight, and every later row by
                // preferredHeight.
                bool isFirstpage = false;
                while (!exitLoop)
                {
                    if (isFirstpage == false)
                    {
                        // One entry is added for each page column width. PageName walks
                        // GroupPageNames with a running counter, repeats the last name once the
                        // counter passes the end, and is null when there are no names.
                        foreach (double width in pageWidths)
                        {
                            availableHeight.Add(new ReportPageInfo
                            {
                                Height = (firstPageHeight < avalHeight ? firstPageHeight : avalHeight),
                                Width = width,
                                PageName = this.Model.GroupPageNames == null ? null : (this.Model.GroupPageNames.Count > 0 && this.Model.GroupPageNames.Count > localCounter) ? this.Model.GroupPageNames[localCounter] : this.Model.GroupPageNames.LastOrDefault(),
                            });

                            localCounter++;
                        }

                        // Example: height 2500, firstPageHeight 800, preferredHeight 1000 and two
                        // widths give rows of 800, 1000 and 700, which is six entries. A height of
                        // exactly 800 stops after the first row.
                        if (avalHeight > firstPageHeight)
                        {
                            avalHeight -= firstPageHeight;
                        }
                        else
                        {
                            exitLoop = true;
                        }

                        isFirstpage = true;
                    }
                    else
                    {
                        double height = localPrefHeight;
                        // The final row receives only the remaining height, not a full
                        // preferredHeight.
                        if (avalHeight <= localPrefHeight)
                        {
                            exitLoop = true;
                            height = avalHeight;
                        }

                        foreach (double width in pageWidths)
                        {
                            availableHeight.Add(new ReportPageInfo
                            {
                                Height = height,
                                Width = width,
                                PageName = this.Model.GroupPageNames == null ? null : (this.Model.GroupPageNames.Count > 0 && this.Model.GroupPageNames.Count > localCounter) ? this.Model.GroupPageNames[localCounter] : this.Model.GroupPageNames.LastOrDefault(),
                            });

                            localCounter++;
                        }

                        // The subtraction runs even on the last row; the loop has already been
                        // told to stop, so the negative remainder is never used.
                        avalHeight = avalHeight - localPrefHeight;
                    }
                }
            }
            else if ((this.ReportItemModelers == null || this.ReportItemModelers.Count == 0) | isBlankSubreport)
            {
                // For Normal and Flow View.
                locationInfo.ActualHeight = ReportUtil.GetRoundValue(isRoundLayoutMeasures, this.Height);
                // Normal or Flow view with no children, or a blank subreport, gives a single page
                // of the designed Height at the current ActualWidth; only ActualHeight is rounded
                // here.
                availableHeight.Add(new ReportPageInfo
                {
                    Height = this.Height,
                    Width = locationInfo.ActualWidth,
                });
            }
            else
            {
                // Gives the number of extra pages that the children reach past the container's
                // start page. Example: the container starts on page 3 and the children reach page
                // 5, so totalPages is 2 and the loop runs for pages 3, 4 and 5.
                int totalPages = GetMaxPageNumber(itemViewMode) - this.LayoutPageTopNumber;
                for (int i = 0; i <= totalPages; i++)
                {
                    IReportItemModeler lastReportItem;
                    // Gives the lowest bottom that any direct child reaches on that layout page.
                    double height = GetMaximumHeight(this.LayoutPageTopNumber + i, this.ReportItemModelers, itemViewMode, out lastReportItem);

                    // Child bottoms on the first page include the container's top offset, so that
                    // offset is taken off only there.
                    if (i == 0)
                    {
                        height -= locationInfo.ActualTop;
                    }

                    // Each page height is rounded before it is added to the total, while the page
                    // entry keeps the unrounded height.
                    locationInfo.ActualHeight += ReportUtil.GetRoundValue(isRoundLayoutMeasures, height);
                    availableHeight.Add(new ReportPageInfo
                    {
                        Height = height,
                        Width = locationInfo.ActualWidth,
                        PageName = this.Model.GroupPageNames == null ? null : (this.Model.GroupPageNames.Count > 0 && this.Model.GroupPageNames.Count > i) ? this.Model.GroupPageNames[i] : this.Model.GroupPageNames.LastOrDefault(),
                    });
                }

                // Uses the same rule as Print mode, applied once. Example: Height 500, BottomGap
                // 40 and total 480 (more than 460) add 20; a total of 520 gives a negative
                // difference, clamped to 0; a total of 300 adds the 40 gap.
                double whitespaceLength = 0;
                if (this.Model.ConsumeContainerWhitespace && locationInfo.ActualHeight > this.Height - this.BottomGap)
                {
                    whitespaceLength = this.Height - locationInfo.ActualHeight;
                    if (whitespaceLength < 0)
                    {
                        whitespaceLength = 0;
                    }
                }
                else
                {
                    whitespaceLength += this.BottomGap;
                }

                locationInfo.ActualHeight += whitespaceLength;
                // The last page grows by the same amount as the total, so the page entries stay in
                // step with ActualHeight.
                availableHeight.Last().Height += whitespaceLength;
                locationInfo.ActualHeight = ReportUtil.GetRoundValue(isRoundLayoutMeasures, locationInfo.ActualHeight);
            }

            // TotalPages is taken before an empty list is turned into null, so it can be 0.
            locationInfo.TotalPages = availableHeight.Count;
            if (availableHeight != null && availableHeight.Count == 0)
            {
                availableHeight = null;
            }

            // Set the available height in HeightPageCollection
            if (itemViewMode == ReportItemViewMode.Print)
            {
                // The finished list replaces the one cleared at the start for this mode.
                this.PrintPageSizes = availableHeight;
            }
            else if (itemViewMode == ReportItemViewMode.Normal)
            {
                this.PageSizes = availableHeight;
            }
            else
            {
                this.FlowPageSizes = availableHeight;
            }

            return true;
        }

        /// <summary>
        /// Updates the report item width for the report model.
        /// </summary>
        /// <param name="firstPageWidth">First page width of the report.</param>
        /// <param name="locationInfo">Layout report item model.</param>
        /// <param name="preferredWidth">Preferred width of the report.</param>
        /// <param name="itemViewMode">Report item view mode.</param>
        /// <returns>True if updated or hidden else false.</returns>
        public override bool UpdateWidth(double firstPageWidth, LayoutReportItemModel locationInfo, double preferredWidth, ReportItemViewMode itemViewMode)
        {
            // Compute the available width of the report item
            if (base.UpdateWidth(firstPageWidth, locationInfo, preferredWidth, itemViewMode))
            {
                // When the base handles the item, no width list is rebuilt.
                return true;
            }

            bool isBlankSubreport = false;
            // For a blank subreport the child measuring is skipped and the ActualWidth already
            // held by locationInfo is used.
            if (this.ModelType == ModelType.SubReportModel && (this as SubReportModel).NoRowItemModel != null)
            {
                isBlankSubreport = true;
            }

            // Normal and Flow views produce a single width; only Print view splits it into page
            // columns.
            if (itemViewMode != ReportItemViewMode.Print)
            {
                if (!isBlankSubreport)
                {
                    double maxWidth = 0;
                    if (this.ReportItemModelers != null && this.ReportItemModelers.Count > 0)
                    {
                        foreach (IReportItemModeler item in this.ReportItemModelers.Where(item => item.ContainerModel == this))
                        {
                            double layoutWidth = 0;
                            if (itemViewMode == ReportItemViewMode.Normal)
                            {
                                // The child's right edge is read from PageInfo in Normal view and
                                // from FlowLayoutInfo in Flow view.
                                layoutWidth = item.PageInfo.ActualLeft + item.PageInfo.ActualWidth;
                            }
                            else
                            {
                                layoutWidth = item.FlowLayoutInfo.ActualLeft + item.FlowLayoutInfo.ActualWidth;
                            }

                            maxWidth = layoutWidth > maxWidth ? layoutWidth : maxWidth;
                        }
                    }

                    if (maxWidth > 0)
                    {
                        // Example: a child right edge of 380 and ActualLeft 20 give 360. With
                        // Width 400 and RightGap 30, 360 is not past 370, so the result is 360 +
                        // 30 = 390; a width of 375 would be filled up to 400.
                        locationInfo.ActualWidth = maxWidth - locationInfo.ActualLeft;
                        if (this.Model.ConsumeContainerWhitespace && locationInfo.ActualWidth > this.Width - this.RightGap)
                        {
                            double whiteSpaceWidth = this.Width - locationInfo.ActualWidth;
                            if (whiteSpaceWidth > 0)
                            {
                                locationInfo.ActualWidth += whiteSpaceWidth;
                            }
                        }
                        else
                        {
                            locationInfo.ActualWidth += this.RightGap;
                        }
                    }
                    else
                    {
                        // With no measured child edge, the width is just the right gap.
                        locationInfo.ActualWidth = this.RightGap;
                    }
                }

                locationInfo.ActualWidth = ReportUtil.GetRoundValue(this.Model.RoundLayoutMeasures, locationInfo.ActualWidth);
                // The single width is stored in PageWidths in both Normal and Flow views.
                this.PageWidths = new List<double> { locationInfo.ActualWidth };
            }
            else
            {
                if (!isBlankSubreport)
                {
                    double maxWidth = 0;
                    // In Print view the child right edges are found in absolute coordinates, where
                    // each page column step counts as preferredWidth.
                    if (this.ReportItemModelers != null)
                    {
                        foreach (IReportItemModeler item in this.ReportItemModelers.Where(item => item.ContainerModel == this))
                        {
                            double layoutWidth = 0;
                            List<double> localAvailableWidth = item.GetPageWidths(itemViewMode);
                            if (localAvailableWidth != null)
                            {
                                // Example: LayoutPageLeftNumber 1, three widths, preferredWidth
                                // 600 and a last width of 250 give (1 + 3 - 1) * 600 + 250 = 2150.
                                layoutWidth = ((item.LayoutPageLeftNumber + localAvailableWidth.Count - 1) * preferredWidth) + localAvailableWidth.Last();
                                // A child in a single column also adds its ActualLeft from
                                // PrintPageInfo.
                                if (localAvailableWidth.Count == 1)
                                {
                                    layoutWidth += item.PrintPageInfo.ActualLeft;
                                }
                            }
                            else
                            {
                                // A child without a width list uses its start column offset plus
                                // its left and width from PrintPageInfo.
                                layoutWidth = (item.LayoutPageLeftNumber * preferredWidth) + item.PrintPageInfo.ActualLeft + item.PrintPageInfo.ActualWidth;
                            }

                            maxWidth = layoutWidth > maxWidth ? layoutWidth : maxWidth;
                        }
                    }

                    if (maxWidth > 0)
                    {
                        // Converts back to a width from the container's own left and start column.
                        // Example: 2150 - (40 + 1 * 600) = 1510.
                        locationInfo.ActualWidth = maxWidth - (locationInfo.ActualLeft + (this.LayoutPageLeftNumber * preferredWidth));
                        // Unlike the Normal and Flow branch, the whitespace here is filled without
                        // checking against Width - RightGap.
                        if (this.Model.ConsumeContainerWhitespace)
                        {
                            double whiteSpaceWidth = this.Width - locationInfo.ActualWidth;
                            if (whiteSpaceWidth > 0)
                            {
                                locationInfo.ActualWidth += whiteSpaceWidth;
                            }
                        }
                        else
                        {
                            locationInfo.ActualWidth += this.RightGap;
                        }
                    }
                    else
                    {
                        locationInfo.ActualWidth = this.RightGap;
                    }

                    locationInfo.ActualWidth = ReportUtil.GetRoundValue(this.Model.RoundLayoutMeasures, locationInfo.ActualWidth);
                }

                // For Print View.
                double localPrefWidth = preferredWidth;
                // A NaN firstPageWidth means there is no first-page limit, so the whole width
                // stays in one column.
                bool isFirstpage = !double.IsNaN(firstPageWidth);
                // The list is attached to this model before it is filled, so the entries added
                // below are stored directly.
                List<double> widths = new List<double>();
                if (itemViewMode == ReportItemViewMode.Normal)
                {
                    this.PageWidths = widths;
                }
                else
                {
                    this.PrintPageWidths = widths;
                }

                double avalWidth = locationInfo.ActualWidth;
                // One column is used when the width fits on the first page or when no first-page
                // limit applies.
                if (isFirstpage && avalWidth <= firstPageWidth || !isFirstpage)
                {
                    widths.Add(avalWidth);
                }
                else
                {
                    // Example: width 1510, firstPageWidth 500 and preferredWidth 600 give columns
                    // of 500, 600 and 410.
                    bool splitPage = false;
                    bool exitLoop = false;

                    while (!exitLoop)
                    {
                        double width = localPrefWidth;
                        if (!splitPage)
                        {
                            width = firstPageWidth;
                            avalWidth = avalWidth - firstPageWidth;
                            splitPage = true;
                        }
                        else
                        {
                            if (avalWidth <= localPrefWidth)
                            {
                                exitLoop = true;
                                width = avalWidth;
                            }

                            // After the last column this remainder goes to zero or below, but the
                            // loop has already been told to stop.
                            avalWidth = avalWidth - localPrefWidth;
                        }

                        widths.Add(width);
                    }
                }

                // The column count is what a parent's Print UpdateHeight uses to turn this item's
                // entry count into page rows.
                this.PrintPageColumnCount = widths.Count;
            }

            return true;
        }
        /// <summary>
        /// Gets the available height of the report item in the corresponding view mode.
        /// </summary>
        /// <param name="updateMode">Report item view mode</param>
        /// <returns>Page info collection.</returns>
        public override List<ReportPageInfo> GetPageInfo(ReportItemViewMode updateMode)
        {
            // Returns the stored list for the mode; any mode that is neither Flow nor Normal is
            // served from PrintPageSizes. The list can be null when it was never built, was
            // emptied, or has been moved out by GetEvalItems.
            if (updateMode == ReportItemViewMode.Flow)
            {
                return this.FlowPageSizes;
            }

            return updateMode == ReportItemViewMode.Normal ? this.PageSizes : this.PrintPageSizes;
        }

        /// <summary>
        /// Gets the available width's of the report item in the corresponding view mode.
        /// </summary>
        /// <param name="updateMode">Report item view mode</param>
        /// <returns>Page width collection</returns>
        public override List<double> GetPageWidths(ReportItemViewMode updateMode)
        {
            // Only Print widths are kept by this override; the other modes go to the base
            // implementation.
            if (updateMode == ReportItemViewMode.Print)
            {
                return this.PrintPageWidths;
            }

            return base.GetPageWidths(updateMode);
        }
        /// <summary>
        /// Gets the maximum height of the report item in the corresponding page.
        /// </summary>
        /// <param name="layoutPageNumber">Layout page number.</param>
        /// <param name="newPageModelContentCollection">Report item collection.</param>
        /// <param name="updateMode">Report item view mode.</param>
        /// <param name="lastReportItem">Last child report item modeler.</param>
        /// <returns>Maximum height.</returns>
        public double GetMaximumHeight(int layoutPageNumber, ReportModelContentCollection newPageModelContentCollection, ReportItemViewMode updateMode, out IReportItemModeler lastReportItem)
        {
            // Returns the lowest bottom any direct child reaches on one layout page, and returns
            // through lastReportItem the child that reaches it, or null if none does.
            double maxHeight = 0;
            lastReportItem = null;
            if (newPageModelContentCollection != null)
            {
                foreach (IReportItemModeler itemModel in newPageModelContentCollection.Where(itemModel => itemModel.ContainerModel == this))
                {
                    double tempMaxHeight = 0;
                    List<ReportPageInfo> tempPageInfo = itemModel.GetPageInfo(updateMode);
                    // The page count comes from FlowLayoutInfo in Flow view and from PageInfo
                    // otherwise.
                    int tempTotalPage = updateMode == ReportItemViewMode.Flow ? itemModel.FlowLayoutInfo.TotalPages : itemModel.PageInfo.TotalPages;
                    // Applies to a child that spans several pages, including the requested one.
                    // Example: a child starting on page 2 with 3 pages, asked for page 3, uses
                    // entry pos 1.
                    if (tempPageInfo != null && tempPageInfo.Count > 1 && itemModel.LayoutPageTopNumber <= layoutPageNumber
                        && (itemModel.LayoutPageTopNumber + tempTotalPage - 1) >= layoutPageNumber)
                    {
                        int pos = layoutPageNumber - itemModel.LayoutPageTopNumber;
                        if (tempPageInfo[pos] != null)
                        {
                            tempMaxHeight = tempPageInfo[pos].Height;
                        }

                        // For the first height check with the corresponding item
                        if (pos == 0)
                        {
                            // Print view adds no top offset on this path.
                            if (updateMode == ReportItemViewMode.Normal)
                            {
                                tempMaxHeight = tempMaxHeight + itemModel.PageInfo.ActualTop;
                            }
                            else if (updateMode == ReportItemViewMode.Flow)
                            {
                                tempMaxHeight = tempMaxHeight + itemModel.FlowLayoutInfo.ActualTop;
                            }
                        }
                    }
                    else if (layoutPageNumber == itemModel.LayoutPageTopNumber)
                    {
                        // A single-page child counts only on its start page, as top plus height;
                        // children that neither span nor start on this page add 0, and Print view
                        // also yields 0 here.
                        if (updateMode == ReportItemViewMode.Normal)
                        {
                            tempMaxHeight = itemModel.PageInfo.ActualTop + itemModel.PageInfo.ActualHeight;
                        }
                        else if (updateMode == ReportItemViewMode.Flow)
                        {
                            tempMaxHeight = itemModel.FlowLayoutInfo.ActualTop + itemModel.FlowLayoutInfo.ActualHeight;
                        }
                    }

                    // The strict comparison keeps the first child found among several with equal
                    // bottoms.
                    if (tempMaxHeight > maxHeight)
                    {
                        maxHeight = tempMaxHeight;
                        lastReportItem = itemModel;
                    }
                }
            }

            return maxHeight;
        }
        #endregion

        #region private

        /// <summary>
        /// Gets the Maximum page number of the child report item modelers in the container.
        /// </summary>
        /// <param name="updateMode">Report item view mode.</param>
        /// <returns>Maximum page number.</returns>
        private int GetMaxPageNumber(ReportItemViewMode updateMode)
        {
            // Starting from the container's own page keeps the result at or above it, so the
            // caller's page span is never negative.
            int maxTopPageNumber = this.LayoutPageTopNumber;
            if (this.ReportItemModelers != null)
            {
                foreach (IReportItemModeler item in this.ReportItemModelers.Where(item => item.ContainerModel == this))
                {
                    // FlowLayoutInfo is used in every mode except Normal, which reads PageInfo.
                    LayoutReportItemModel locationInfo = item.FlowLayoutInfo;
                    if (updateMode == ReportItemViewMode.Normal)
                    {
                        locationInfo = item.PageInfo;
                    }

                    // The last page a child reaches is its start page plus its pages minus one.
                    // Example: start page 3 with 4 pages gives page 6; a child with no pages
                    // counts only its start page.
                    if (locationInfo.TotalPages > 0)
                    {
                        maxTopPageNumber = (item.LayoutPageTopNumber + locationInfo.TotalPages - 1) > maxTopPageNumber ? (item.LayoutPageTopNumber + locationInfo.TotalPages - 1) : maxTopPageNumber;
                    }
                    else
                    {
                        maxTopPageNumber = item.LayoutPageTopNumber > maxTopPageNumber ? item.LayoutPageTopNumber : maxTopPageNumber;
                    }
                }
            }

            return maxTopPageNumber;
        }

        /// <summary>
        /// Updates the gaps in the container to check the whitespaces in the container.
        /// </summary>
        internal void UpdateGaps()
        {
            // A subreport takes its gaps from the body of its own report model instead of from its
            // children.
            if (this is SubReportModel)
            {
                this.BottomGap = (this as SubReportModel).SubreportReportModel.BodyBottomGap;
                this.RightGap = (this as SubReportModel).SubreportReportModel.BodyRightGap;
                return;
            }

            // With no children, the gaps are the full designed Height and Width.
            this.BottomGap = this.Height;
            this.RightGap = this.Width;
            if (this.ReportItemModelers != null && this.ReportItemModelers.Count > 0)
            {
                // Each gap is the smallest distance from a direct child's far edge to the
                // container's edge. Example: Height 300 and child bottoms at 200 and 260 give
                // min(100, 40) = 40.
                this.BottomGap = this.ReportItemModelers.Where(item => this == item.ContainerModel).Select(topItem => this.Height - (topItem.Top + topItem.Height)).Min();
                this.RightGap = this.ReportItemModelers.Where(item => this == item.ContainerModel).Select(leftItem => this.Width - (leftItem.Left + leftItem.Width)).Min();

                // A child reaching past the container gives a negative distance, which is clamped
                // to 0.
                if (this.BottomGap < 0)
                {
                    this.BottomGap = 0;
                }

                if (this.RightGap < 0)
                {
                    this.RightGap = 0;
                }
            }

            // Rounding follows the model's RoundLayoutMeasures setting, as the layout sizes above
            // do.
            this.BottomGap = ReportUtil.GetRoundValue(this.Model.RoundLayoutMeasures, this.BottomGap);
            this.RightGap = ReportUtil.GetRoundValue(this.Model.RoundLayoutMeasures, this.RightGap);
        }
        /// <summary>
        /// Get the EvalBackgroundImage style from the specified style and the styleKey
        /// </summary>
        /// <param name="style">The specified Style</param>
        /// <param name="styleKey">The specified styleKey from the datarow corresponding to the report item.</param>
        /// <returns>Evaluated BackGroundImageExp.</returns>
        internal BackGroundImageExp GetImage(Style style, string styleKey = null)
        {
            // Each image property is evaluated when the style sets it or when a styleKey for the
            // data row is given; EvaluateStylePropValue receives the design value, the key and a
            // property name.
            BackGroundImageExp backGroundImg = new BackGroundImageExp();
            if (style.BackgroundImage != null || !string.IsNullOrEmpty(styleKey))
            {
                if ((style.BackgroundImage != null && !string.IsNullOrEmpty(style.BackgroundImage.BackgroundRepeat)) || !string.IsNullOrEmpty(styleKey))
                    backGroundImg.BackgroundRepeat = GetExpressionKey(this.Model.EvaluateStylePropValue((style.BackgroundImage != null) ? style.BackgroundImage.BackgroundRepeat : null, styleKey, "background-repeat"));
                if ((style.BackgroundImage != null && !string.IsNullOrEmpty(style.BackgroundImage.MIMEType)) || !string.IsNullOrEmpty(styleKey))
                    backGroundImg.MimeType = GetExpressionKey(this.Model.EvaluateStylePropValue((style.BackgroundImage != null) ? style.BackgroundImage.MIMEType : null, styleKey, "background-image-mimetype"));

                // Position keeps "Default" unless the style or the key supplies one.
                backGroundImg.Position = "Default";
                // With a BackgroundImage present, Position is evaluated only when it is non-null;
                // without one, only when a styleKey exists, and "Default" is passed as the design
                // value.
                if (style.BackgroundImage != null ? style.BackgroundImage.Position != null : !string.IsNullOrEmpty(styleKey))
                    backGroundImg.Position = GetExpressionKey(this.Model.EvaluateStylePropValue((style.BackgroundImage != null) ? style.BackgroundImage.Position.ToString() : "Default", styleKey, "background-image-position"));

                // The Source result is stored as evaluated, without the GetExpressionKey step that
                // the other properties go through.
                if (style.BackgroundImage != null ? style.BackgroundImage.Source != null : !string.IsNullOrEmpty(styleKey))
                    backGroundImg.Source = this.Model.EvaluateStylePropValue((style.BackgroundImage != null) ? style.BackgroundImage.Source.ToString() : null, styleKey, "background-image-source");

                if ((style.BackgroundImage != null && !string.IsNullOrEmpty(style.BackgroundImage.Value)) || !string.IsNullOrEmpty(styleKey))
                    backGroundImg.Value = GetExpressionKey(this.Model.EvaluateStylePropValue((style.BackgroundImage != null) ? style.BackgroundImage.Value : null, styleKey, "background-image-value"));

                if ((style.BackgroundImage != null && !string.IsNullOrEmpty(style.BackgroundImage.TransparentColor)) || !string.IsNullOrEmpty(styleKey))
                    backGroundImg.TransparentColor = GetExpressionKey(this.Model.EvaluateStylePropValue((style.BackgroundImage != null) ? style.BackgroundImage.TransparentColor : null, styleKey, "background-color"));
            }
            // The result is null unless both Source and Value ended up set, so callers treat a
            // partial image as having no image.
            return (backGroundImg.Source != null && backGroundImg.Value != null) ? backGroundImg : null;
        }
        /// <summary>
        /// Get the EvalBorder from the Specified Styles
        /// </summary>
        /// <param name="style">The Styles which available in the report item</param>
        /// <returns>EvalBorder</returns>
        internal BorderExpval GetEdgesBorder(BorderExp style)
        {
            // Each edge that the style defines gets its own property object, and hasBorder records
            // whether any edge was present.
            BorderExpval borderValue = new BorderExpval();
            bool hasBorder = false;

            if (style.Default != null)
            {
                hasBorder = true;
                // The default edge starts with BorderStyle None, so a default edge without a style
                // expression draws no line.
                borderValue.Default = new BorderExpvalProperties();
                borderValue.Default.BorderStyle = BorderStyles.None;
                string borderBrush = null;
                if (style.Default.BorderBrush != null)
                {
                    borderBrush = GetEvalExpressionString(style.Default.BorderBrush);
                }

                if (style.Default.BorderStyle != null)
                {
                    borderValue.Default.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.Default.BorderStyle));
                }

                if (style.Default.Thickness != null)
                {
                    // The thickness expression is evaluated to text and then converted to pixels
                    // through Size.
                    borderValue.Default.Thickness = new Size(GetEvalExpressionString(style.Default.Thickness)).PixelValue;
                }                

                if (borderBrush != null)
                {
                    borderValue.Default.BorderBrush = borderBrush;
                }
            }

            // The bottom, top, left and right edges follow the same pattern as the default edge,
            // without the None starting style.
            if (style.BottomBorder != null)
            {
                hasBorder = true;
                borderValue.BottomBorder = new BorderExpvalProperties();
                if (style.BottomBorder.BorderBrush != null)
                {
                    borderValue.BottomBorder.BorderBrush = GetEvalExpressionString(style.BottomBorder.BorderBrush);
                }

                if (style.BottomBorder.BorderStyle != null)
                {
                    borderValue.BottomBorder.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.BottomBorder.BorderStyle));
                }

                if (style.BottomBorder.Thickness != null)
                {
                    borderValue.BottomBorder.Thickness = new Size(GetEvalExpressionString(style.BottomBorder.Thickness)).PixelValue;
                }
            }

            if (style.TopBorder != null)
            {
                hasBorder = true;
                borderValue.TopBorder = new BorderExpvalProperties();
                if (style.TopBorder.BorderBrush != null)
                {
                    borderValue.TopBorder.BorderBrush = GetEvalExpressionString(style.TopBorder.BorderBrush);
                }

                if (style.TopBorder.BorderStyle != null)
                {
                    borderValue.TopBorder.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.TopBorder.BorderStyle));
                }

                if (style.TopBorder.Thickness != null)
                {
                    borderValue.TopBorder.Thickness = new Size(GetEvalExpressionString(style.TopBorder.Thickness)).PixelValue;
                }
            }

            if (style.LeftBorder != null)
            {
                hasBorder = true;
                borderValue.LeftBorder = new BorderExpvalProperties();
                if (style.LeftBorder.BorderBrush != null)
                {
                    borderValue.LeftBorder.BorderBrush = GetEvalExpressionString(style.LeftBorder.BorderBrush);
                }

                if (style.LeftBorder.BorderStyle != null)
                {
                    borderValue.LeftBorder.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.LeftBorder.BorderStyle));
                }

                if (style.LeftBorder.Thickness != null)
                {
                    borderValue.LeftBorder.Thickness = new Size(GetEvalExpressionString(style.LeftBorder.Thickness)).PixelValue;
                }
            }

            if (style.RightBorder != null)
            {
                hasBorder = true;
                borderValue.RightBorder = new BorderExpvalProperties();
                if (style.RightBorder.BorderBrush != null)
                {
                    borderValue.RightBorder.BorderBrush = GetEvalExpressionString(style.RightBorder.BorderBrush);
                }

                if (style.RightBorder.BorderStyle != null)
                {
                    borderValue.RightBorder.BorderStyle = ReportUtil.GetBorderStyles(GetEvalExpressionString(style.RightBorder.BorderStyle));
                }

                if (style.RightBorder.Thickness != null)
                {
                    borderValue.RightBorder.Thickness = new Size(GetEvalExpressionString(style.RightBorder.Thickness)).PixelValue;
                }
            }
            // Returns null when the style defines no edge at all, rather than an empty border
            // object.
            if (hasBorder)
            {
                return borderValue;
            }
            return null;
        }
        /// <summary>
        /// Get the Evalbackgroundimageexpval.
        /// </summary>
        /// <param name="style">The specified Styles</param>
        /// <returns>EvalbackgroundimgaeExp value</returns>
        internal BackGroundImageExpVal GetImage(BackGroundImageExp style)
        {
            // Evaluates every expression of the image; Position and Source are evaluated as text
            // and then parsed into their enums through TryEnum.
            BackGroundImageExpVal backGroundImgValue = new BackGroundImageExpVal();
            backGroundImgValue.BackgroundRepeat = GetEvalExpressionString(style.BackgroundRepeat);
            backGroundImgValue.MimeType = (GetEvalExpressionString(style.MimeType));
            backGroundImgValue.Position = this.TryEnum<Position>(GetEvalExpressionString(style.Position.ToString()));
            backGroundImgValue.Source = this.TryEnum<Source>(GetEvalExpressionString(style.Source.ToString()));
            backGroundImgValue.Value = GetEvalExpressionString(style.Value);
            backGroundImgValue.TransparentColor = GetEvalExpressionString(style.TransparentColor);

            if (backGroundImgValue.Source == Source.Embedded)
            {
                // Embedded images are checked against the model by item name and value, with no
                // log entries passed in.
                this.Model.ValidateEmbeddedImage(ReportItem.Name, backGroundImgValue.Value, logEntries: null);
                if (backGroundImgValue.Value != null)
                {
                    // While rendering the nested subreport, the images are duplicated in the resource dictionaryEntries.
                    var imageName = this.Model.IsSubReport ? this.Model.SubReportName + "_" + backGroundImgValue.Value.ToString() : backGroundImgValue.Value;
                    // Example: in a subreport named Sales, an image value Logo becomes Sales_Logo;
                    // outside a subreport the value is kept as it is.
                    backGroundImgValue.Value = imageName;
                }
            }
            else if (backGroundImgValue.Source == Source.Database)
            {
                // For a database source, the evaluated Value expression is kept as the image data.
                backGroundImgValue.DataBaseImageData = GetEvalExpression(style.Value);
            }

            // Only the exact MIME type text "image/svg" marks this item as having a visualization.
            if (backGroundImgValue.MimeType == "image/svg")
            {
                this.HasVisualization = true;
            }

            return backGroundImgValue;
        }
        #endregion

        #endregion
    }
}
